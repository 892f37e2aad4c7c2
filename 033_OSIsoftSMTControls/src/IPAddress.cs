/*
 * Builds a WinForms IPv4 entry control and a designer that gives it a text-baseline snapline. Four
 * borderless octet boxes sit on top of one bordered background box. Each octet's KeyPress handler
 * passes its own box to ValidateIPOctet, which filters the key and moves focus to a neighbouring
 * box. The Text property joins or splits the four box texts, and Octet1 to Octet4 read single
 * boxes as bytes. Text changes in any octet box are re-raised as this control's TextChanged event.
 */
namespace OSIsoft.SMT.Controls
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
    using System.Windows.Forms.Design.Behavior;

    /// <summary> 
    /// A control that can be placed on a form and allows the user to enter an IP address
    /// </summary>
    /// 
    /// <remarks>
    /// This control consists of 4 text boxes  for entering the IP address.
    /// Tab and Shift+tab can be used for navigating between the fields. 
    /// Typing a period or a third digit moves to the next field, and a 
    /// backspace at the start of a field moves to the previous one. 
    /// Only digits, periods and backspace are accepted, and a digit that 
    /// would make the field exceed 255 is ignored.
    ///</remarks>
    ///
    /// <example> 
    /// <code>
    /// public void MyForm_Load(object sernder, System.EventArgs e)
    /// {
    ///     ctlIPAddress.Text = "127.0.0.1";
    /// }
    /// </code>  
    /// </example> 

    [Designer(typeof(IPAddressSnaplineDesigner)), ToolboxBitmap(typeof(TextBox))]
    public class IPAddress : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Raised with this control as sender whenever any octet box's text changes, so setting
        /// Text can raise it once for each box whose text actually changes.
        /// </summary>
        public event TextChangedEventDelegate TextChanged;
        /// <summary>
        /// Bordered background box with no tab stop. It is added to Controls last, so it lies
        /// beneath the octet boxes, and a click on its exposed parts is routed to an octet by X
        /// position.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxIPAddress;
        private System.Windows.Forms.TextBox textBoxOctet1;
        private System.Windows.Forms.TextBox textBoxOctet2;
        private System.Windows.Forms.TextBox textBoxOctet3;
        private System.Windows.Forms.TextBox textBoxOctet4;
        /// <summary>
        /// Hidden label that exists only so IPAddressSnaplineDesigner can find it by name and place
        /// the baseline snapline from its position.
        /// </summary>
        private System.Windows.Forms.Label snapLineLabel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public IPAddress()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();           
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if ( components != null ) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxIPAddress = new System.Windows.Forms.TextBox();
            this.textBoxOctet1 = new System.Windows.Forms.TextBox();
            this.textBoxOctet2 = new System.Windows.Forms.TextBox();
            this.textBoxOctet3 = new System.Windows.Forms.TextBox();
            this.textBoxOctet4 = new System.Windows.Forms.TextBox();
            this.snapLineLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxIPAddress
            // 
            this.textBoxIPAddress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxIPAddress.Location = new System.Drawing.Point(0, 0);
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            this.textBoxIPAddress.Size = new System.Drawing.Size(138, 20);
            this.textBoxIPAddress.TabIndex = 0;
            this.textBoxIPAddress.TabStop = false;
            this.textBoxIPAddress.Text = "00000.00000.00000.00000";
            this.textBoxIPAddress.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBoxIPAddress_MouseDown);
            // 
            // textBoxOctet1
            // 
            this.textBoxOctet1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxOctet1.Location = new System.Drawing.Point(3, 3);
            this.textBoxOctet1.Name = "textBoxOctet1";
            this.textBoxOctet1.Size = new System.Drawing.Size(31, 13);
            this.textBoxOctet1.TabIndex = 1;
            this.textBoxOctet1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxOctet1.TextChanged += new System.EventHandler(txtOctet_TextChanged);
            this.textBoxOctet1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOctet1_KeyPress);
            // 
            // textBoxOctet2
            // 
            this.textBoxOctet2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxOctet2.Location = new System.Drawing.Point(36, 4);
            this.textBoxOctet2.Name = "textBoxOctet2";
            this.textBoxOctet2.Size = new System.Drawing.Size(31, 13);
            this.textBoxOctet2.TabIndex = 2;
            this.textBoxOctet2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxOctet2.TextChanged += new System.EventHandler(txtOctet_TextChanged);
            this.textBoxOctet2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOctet2_KeyPress);
            // 
            // textBoxOctet3
            // 
            this.textBoxOctet3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxOctet3.Location = new System.Drawing.Point(69, 4);
            this.textBoxOctet3.Name = "textBoxOctet3";
            this.textBoxOctet3.Size = new System.Drawing.Size(31, 13);
            this.textBoxOctet3.TabIndex = 3;
            this.textBoxOctet3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxOctet3.TextChanged += new System.EventHandler(txtOctet_TextChanged);
            this.textBoxOctet3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOctet3_KeyPress);
            // 
            // textBoxOctet4
            // 
            this.textBoxOctet4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxOctet4.Location = new System.Drawing.Point(102, 4);
            this.textBoxOctet4.Name = "textBoxOctet4";
            this.textBoxOctet4.Size = new System.Drawing.Size(31, 13);
            this.textBoxOctet4.TabIndex = 4;
            this.textBoxOctet4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxOctet4.TextChanged += new System.EventHandler(txtOctet_TextChanged);
            this.textBoxOctet4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOctet4_KeyPress);
            // 
            // snapLineLabel
            // 
            this.snapLineLabel.AutoSize = true;
            this.snapLineLabel.Location = new System.Drawing.Point(73, 3);
            this.snapLineLabel.Name = "snapLineLabel";
            this.snapLineLabel.Size = new System.Drawing.Size(0, 13);
            this.snapLineLabel.TabIndex = 5;
            this.snapLineLabel.Visible = false;
            // 
            // ctlIPAddress
            // 
            this.Controls.Add(this.snapLineLabel);
            this.Controls.Add(this.textBoxOctet4);
            this.Controls.Add(this.textBoxOctet3);
            this.Controls.Add(this.textBoxOctet2);
            this.Controls.Add(this.textBoxOctet1);
            this.Controls.Add(this.textBoxIPAddress);
            this.Name = "ctlIPAddress";
            this.Size = new System.Drawing.Size(137, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void IPAddress_Resize(object sender, System.EventArgs e)
        {
            this.Width = this.textBoxIPAddress.Width;
            this.Height = this.textBoxIPAddress.Height;
        }

        /// <summary>
        /// Key filter shared by all four octet boxes. Setting e.Handled to true swallows the key
        /// and false lets the box insert it. The box is compared by reference against the four
        /// fields to choose which neighbour gets focus.
        /// </summary>
        private void ValidateIPOctet(ref TextBox txtIPOctet,
                            ref KeyPressEventArgs e)
        {

            if (Char.IsDigit(e.KeyChar) || e.KeyChar == '.' || e.KeyChar == 8)
            {
                // BackSpace has the ASCII value of 8
                if (e.KeyChar != 8)
                {
                    // Swallowed by default so a period never enters the text. The digit branch
                    // clears this again only after the range check passes.
                    e.Handled = true;
                    if (e.KeyChar == '.')
                    {
                        if (txtIPOctet == textBoxOctet1)
                        {
                            // A period in an empty octet fills it with "0" before focus moves on,
                            // so typing "." first gives a first octet of 0. In the fourth box a
                            // period matches no branch and is just swallowed.
                            if (txtIPOctet.Text.Trim() == string.Empty)
                            {
                                txtIPOctet.Text = "0";
                            }
                            textBoxOctet2.Focus();
                            textBoxOctet2.SelectAll();
                        }
                        else if (txtIPOctet == textBoxOctet2)
                        {
                            if (txtIPOctet.Text.Trim() == string.Empty)
                            {
                                txtIPOctet.Text = "0";
                            }
                            textBoxOctet3.Focus();
                            textBoxOctet3.SelectAll();
                        }
                        else if (txtIPOctet == textBoxOctet3)
                        {
                            if (txtIPOctet.Text.Trim() == string.Empty)
                            {
                                txtIPOctet.Text = "0";
                            }
                            textBoxOctet4.Focus();
                            textBoxOctet4.SelectAll();
                        }
                    }

                    else
                    {
                        string strIPRange;
                        // Builds the text the box would have if the typed digit replaced the
                        // current selection. For example, with text "25", caret at 2 and nothing
                        // selected, '6' gives "256".
                        strIPRange = txtIPOctet.Text.Substring(0, txtIPOctet.SelectionStart) +
                                        e.KeyChar +
                                        txtIPOctet.Text.Substring(txtIPOctet.SelectionStart +
                                                                                 txtIPOctet.SelectionLength);

                        // "256" parses above 255, so the method returns with Handled still true
                        // and the digit is dropped.
                        if (int.Parse(strIPRange) > 255)
                        {
                            return;
                        }

                        // A candidate of three characters, such as "255" or "007", moves focus to
                        // the next box. The key is still left unhandled below so the digit is
                        // accepted.
                        if ((strIPRange).Length >= 3)
                        {
                            if (txtIPOctet == textBoxOctet1)
                            {
                                textBoxOctet2.Focus();
                                textBoxOctet2.SelectAll();
                            }
                            else if (txtIPOctet == textBoxOctet2)
                            {
                                textBoxOctet3.Focus();
                                textBoxOctet3.SelectAll();
                            }
                            else if (txtIPOctet == textBoxOctet3)
                            {
                                textBoxOctet4.Focus();
                                textBoxOctet4.SelectAll();
                            }
                        }
                        e.Handled = false;
                    }
                }

                else
                {
                    // Backspace with the caret at the very start and nothing selected steps back
                    // to the previous box instead of deleting. In the first box it is only
                    // swallowed. Any other backspace deletes as usual.
                    if (txtIPOctet.SelectionStart == 0 && txtIPOctet.SelectionLength == 0)
                    {
                        if (txtIPOctet == textBoxOctet2)
                        {
                            textBoxOctet1.Focus();
                            textBoxOctet1.SelectAll();
                        }
                        else if (txtIPOctet == textBoxOctet3)
                        {
                            textBoxOctet2.Focus();
                            textBoxOctet2.SelectAll();
                        }
                        else if (txtIPOctet == textBoxOctet4)
                        {
                            textBoxOctet3.Focus();
                            textBoxOctet3.SelectAll();
                        }
                        e.Handled = true;
                        return;
                    }
                    e.Handled = false;
                    return;
                }
            }

            else
            {
                // Every other character is swallowed, including control characters other than
                // backspace.
                e.Handled = true;
            }
        }

        private void textBoxOctet1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Each handler passes its own field, which ValidateIPOctet uses only for reference
            // comparison against the four octet boxes.
            this.ValidateIPOctet(ref this.textBoxOctet1, ref e);

        }
        private void textBoxOctet2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            this.ValidateIPOctet(ref this.textBoxOctet2, ref e);
        }


        private void textBoxOctet3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            this.ValidateIPOctet(ref this.textBoxOctet3, ref e);
        }
        private void textBoxOctet4_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            this.ValidateIPOctet(ref this.textBoxOctet4, ref e);
        }

        private void textBoxIPAddress_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The bounds 34, 68 and 102 split the background box into columns that line up with
            // the octet boxes at X 3, 36, 69 and 102. For example, a click at X = 50 focuses the
            // second octet.
            if (e.X < 34)
            {
                this.textBoxOctet1.Focus();
                this.textBoxOctet1.SelectAll();
                return;
            }
            if (e.X < 68)
            {
                this.textBoxOctet2.Focus();
                this.textBoxOctet2.SelectAll();
                return;
            }
            if (e.X < 102)
            {
                this.textBoxOctet3.Focus();
                this.textBoxOctet3.SelectAll();
                return;
            }
            this.textBoxOctet4.Focus();
            this.textBoxOctet4.SelectAll();
        }


        public override string Text
        {
            get
            {
                string strTemp = string.Empty;
                if (this.textBoxOctet1.Text == string.Empty)
                    strTemp = "0";
                else
                    strTemp = textBoxOctet1.Text;

                if (this.textBoxOctet2.Text == string.Empty)
                    strTemp += ".0";
                else
                    strTemp = strTemp + "." + textBoxOctet2.Text;

                if (this.textBoxOctet3.Text == string.Empty)
                    strTemp += ".0";
                else
                    strTemp = strTemp + "." + this.textBoxOctet3.Text;

                if (this.textBoxOctet4.Text == string.Empty)
                    strTemp += ".0";
                else
                    strTemp = strTemp + "." + textBoxOctet4.Text;

                return strTemp;
            }
            set
            {
                string[] nums;
                // Null or blank input clears the address to 0.0.0.0.
                if (value == null || value.Trim() == string.Empty)
                {
                    nums = new string[] { "0", "0", "0", "0" };
                }
                else
                {
                    nums = value.Split('.');
                }

                // Input that does not split into exactly four parts also becomes all zeros. For
                // example, "1.2.3" has upper bound 2 and gives 0.0.0.0.
                if (!nums.GetUpperBound(0).Equals(3))
                {
                    nums = new string[] { "0", "0", "0", "0" };
                }

                for (int i = 0; i <= nums.GetUpperBound(0); i++)
                {
                    // An empty part such as the second in "1..3.4" is skipped, so that box keeps
                    // its previous text.
                    if (nums[i] != null && nums[i] != string.Empty)
                    {
                        string strTemp = string.Empty;
                        // A numeric part outside 0 to 255, for example "300", is written as "0".
                        if (int.Parse(nums[i]) >= 0 && int.Parse(nums[i]) <= 255)
                        {
                            strTemp = nums[i];
                        }
                        else
                        {
                            strTemp = "0";
                        }

                        switch (i)
                        {
                            case 0:
                                this.textBoxOctet1.Text = strTemp;
                                break;
                            case 1:
                                textBoxOctet2.Text = strTemp;
                                break;
                            case 2:
                                this.textBoxOctet3.Text = strTemp;
                                break;
                            case 3:
                                textBoxOctet4.Text = strTemp;
                                break;
                        }
                        if (i.Equals(3))
                            break;
                    }
                }

                for (int i = nums.GetUpperBound(0); i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            this.textBoxOctet1.Text = "0";
                            break;
                        case 1:
                            this.textBoxOctet2.Text = "0";
                            break;
                        case 2:
                            this.textBoxOctet3.Text = "0";
                            break;
                        case 3:
                            this.textBoxOctet4.Text = "0";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// An empty box reads as 0; otherwise the text is converted with Convert.ToByte.
        /// </summary>
        public byte Octet1
        {
            get
            {
                if (textBoxOctet1.Text == string.Empty)
                    return Convert.ToByte(0);
                else
                    return Convert.ToByte(textBoxOctet1.Text);
            }
        }

        public byte Octet2
        {
            get
            {
                if (textBoxOctet2.Text == string.Empty)
                    return Convert.ToByte(0);
                else
                    return Convert.ToByte(textBoxOctet2.Text);
            }
        }

        public byte Octet3
        {
            get
            {
                if (textBoxOctet3.Text == string.Empty)
                    return Convert.ToByte(0);
                else
                    return Convert.ToByte(textBoxOctet3.Text);
            }
        }

        public byte Octet4
        {
            get
            {
                if (textBoxOctet4.Text == string.Empty)
                    return Convert.ToByte(0);
                else
                    return Convert.ToByte(textBoxOctet4.Text);
            }
        }

        private void txtOctet_TextChanged(object sender, System.EventArgs e)
        {
            if (TextChanged != null)
                TextChanged(this, e);
        }

    }

    /// <summary>
    /// Gives the control a baseline snapline so the form designer can align it with the text
    /// baselines of other controls.
    /// </summary>
    public class IPAddressSnaplineDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public override System.Collections.IList SnapLines
        {
            get
            {
                // Adds to the list returned by base.SnapLines, keeping the default snaplines
                // alongside the new baseline.
                ArrayList snapLines = base.SnapLines as ArrayList;
                // Looks the label up by its Name, so the name set in InitializeComponent must stay
                // "snapLineLabel".
                Control ctl = this.Control.Controls["snapLineLabel"];
                // This adds a snapline that represents the Label's text baseline.
                snapLines.Add(new SnapLine(SnapLineType.Baseline, ctl.Top + ctl.Height));
                return snapLines;
            }
        }
    }
}
