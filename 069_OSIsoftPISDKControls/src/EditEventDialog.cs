/*
 * Lets a user edit one event of a point, either as typed text or as a digital state. The caller
 * sets editPoint, and optionally EditValue for the current event and NewValue for a pending entry,
 * before the form is shown. On Load the form fills the System state list and lays out its
 * controls. For a non-digital point it offers a text box or a System state; for a digital point it
 * offers the point's own state set or the System set. The radio handlers keep one input enabled at
 * a time, and the OK handler stores the choice in newValue for the caller to read through
 * NewValue.
 */
using System;
using System.Data;
using System.Windows.Forms;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
    public class EditEventDialog : Form
    {
        /// <summary>
        /// Current event of the point; its Value may be a DigitalState, which decides which input
        /// starts selected.
        /// </summary>
        private PIValue piValue = null;
        private PIPoint piPoint = null;
        /// <summary>
        /// Stays false until Load finishes, so list and text changes made while filling the
        /// controls do not enable OK.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Pending entry that takes precedence over piValue when preselecting; okButton_Click
        /// overwrites it with the user's choice.
        /// </summary>
        object newValue = null;

        public EditEventDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// With no point set, only isLoaded changes and every input keeps its designer state.
        /// </summary>
        private void EditEventDialog_Load(object sender, EventArgs e)
        {
            if (piPoint != null)
            {
                tagNameText.Text = piPoint.Name;
                // Drops the first five characters of the enum name, so pttypDigital is shown as
                // "Digital".
                typeNameText.Text = piPoint.PointType.ToString().Substring(5);
                // The System set is always listed, because both layouts fall back to it.
                StateSet ss = piPoint.Server.StateSets["System"];

                foreach (DigitalState ds in ss)
                    sysSetDropDown.Items.Add(ds.Name);

                if (piPoint.PointType != PointTypeConstants.pttypDigital)
                {
                    bool isDigital = false;

                    valueTextBox.Select();

                    if (newValue != null)
                    {
                        try
                        {
                            // If newValue does not name a System state, the lookup throws and the
                            // catch below shows newValue as text instead.
                            sysSetDropDown.SelectedItem = ss[newValue].Name;
                            isDigital = true;
                            sysSetDropDown.Select();
                        }
                        catch (Exception)
                        {
                            valueTextBox.Text = (string)(newValue);
                        }
                    }
                    else
                    {
                        if (piValue != null)
                        {
                            // A non-digital point can still hold a System state, such as a status
                            // in place of a number.
                            isDigital = piValue.Value is DigitalState;
                            if (!isDigital)
                            {
                                valueTextBox.Text = piValue.Value.ToString();
                            }
                            else
                            {
                                // Relies on the list index of each state matching its Code, since
                                // items were added in enumeration order.
                                sysSetDropDown.SelectedIndex = ((DigitalState)piValue.Value).Code;
                                sysSetDropDown.Select();
                            }
                        }
                    }

                    digitalRadioBut.Visible = analogRadioBut.Visible = true;
                    sysSetDropDown.Visible = valueTextBox.Visible = true;
                    sysSetRadioBut.Visible = digSetDropDown.Visible = digSetRadioBut.Visible = false;


                    analogRadioBut.Checked = valueTextBox.Enabled = !isDigital;
                    digitalRadioBut.Checked = sysSetDropDown.Enabled = isDigital;
                    // The System list takes the text box's position and width, so the two inputs
                    // line up side by side.
                    sysSetDropDown.Left = valueTextBox.Left;
                    sysSetDropDown.Width = valueTextBox.Width;
                }
                else
                {
                    digitalRadioBut.Visible = analogRadioBut.Visible = valueTextBox.Visible = false;
                    sysSetDropDown.Visible = digSetDropDown.Visible = true;
                    sysSetRadioBut.Visible = digSetRadioBut.Visible = true;
                    // In the digital layout the System list lines up under the point's own state
                    // list.
                    sysSetDropDown.Left = digSetDropDown.Left;
                    sysSetDropDown.Width = digSetDropDown.Width;

					// Name of the state set assigned to this digital point, compared below without
					// regard to case.
					string stateSetName = (string) piPoint.PointAttributes["DigitalSet"].Value;
					
					digSetDropDown.Select();

                    if (stateSetName.Equals("system", StringComparison.OrdinalIgnoreCase))
                    {
                        sysSetRadioBut.Checked = sysSetDropDown.Enabled = true;
                        digSetDropDown.Enabled = false;

                        if (newValue == null)
                        {
                            if (piValue != null)
                                sysSetDropDown.SelectedIndex = ((DigitalState)piValue.Value).Code;
                        }
                        else
                        {
                            sysSetDropDown.SelectedItem = ss[newValue].Name;
                        }

                        sysSetDropDown.Select();
                    }
                    else
                    {
                        // The radio handlers act only on enabled buttons, so this lets the user
                        // switch between the two sets.
                        digSetRadioBut.Enabled = true;
                        digSetDropDown.Enabled = sysSetDropDown.Enabled = false;

                        StateSet dstateset = piPoint.Server.StateSets[stateSetName];
                        string pointDigName = string.Empty;

                        // pointDigName is the state to look for in the point's set; it stays empty
                        // if neither value is set.
                        if (newValue != null)
                            pointDigName = (string)newValue;
                        else if (piValue != null)
                            pointDigName = ((DigitalState)piValue.Value).Name;

                        bool dsFound = false;

                        // Fills the list and marks dsFound on the first name that matches. An
                        // empty pointDigName matches the first item, so the point's own set wins.
                        // For example, states Open and Closed with pointDigName "closed" are found
                        // on the second item.
                        foreach (DigitalState ds in dstateset)
                        {
                            digSetDropDown.Items.Add(ds.Name);
                            if ((!dsFound) && ds.Name.Equals(pointDigName, StringComparison.OrdinalIgnoreCase))
                            {
                                dsFound = true;
                                digSetRadioBut.Checked = true;
                            }

                            if ((!dsFound) && pointDigName.Equals(string.Empty))
                            {
                                dsFound = true;
                                digSetRadioBut.Checked = true;
                            }
                        }

                        // Any exception while selecting leaves the controls as set so far, and the
                        // dialog still opens.
                        try
                        {
                            if (dsFound)
                            {
                                if (newValue == null)
                                {
                                    if (piValue != null)
                                        digSetDropDown.SelectedIndex = ((DigitalState)piValue.Value).Code;
                                }
                                else if (newValue != null)
                                {
                                    digSetDropDown.SelectedItem = dstateset[newValue].Name;
                                }

                                digSetDropDown.Enabled = true;
                            }
                            else
                            {
                                // The name was not in the point's set, so it is looked up in the
                                // System set instead.
                                if (newValue == null)
                                {
                                    if (piValue != null)
                                        sysSetDropDown.SelectedIndex = ss[pointDigName].Code;
                                }
                                else
                                {
                                    sysSetDropDown.SelectedItem = ss[newValue].Name;
                                }

                                sysSetDropDown.Enabled = true;
                                sysSetRadioBut.Checked = true;
                                sysSetDropDown.Select();
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            // Set last so the change events raised while filling the controls above are ignored.
            isLoaded = true;
        }

        public PIValue EditValue
        {
            set
            {
                piValue = value;
            }
            get
            {
                return(piValue);
            }
        }
        public PIPoint editPoint
        {
            set
            {
                piPoint = value;
            }
            get
            {
                return piPoint;
            }
        }
        /// <summary>
        /// DBNull and the empty string are both stored as null, which makes Load preselect from
        /// EditValue.
        /// </summary>
        public object NewValue
        {
            set
            {
                if ((value != null) && ((value is DBNull) || (value is string && ((string)value).Equals(string.Empty))))
                    newValue = null;
                else newValue = value;
            }
            get { return newValue; }
        }
        /// <summary>
        /// Needs editPoint to be set. It only switches inputs for non-digital points, where this
        /// radio pairs with analogRadioBut.
        /// </summary>
        private void digitalRadioBut_CheckedChanged(object sender, EventArgs e)
        {
            if (piPoint.PointType != PointTypeConstants.pttypDigital)
            {
                sysSetDropDown.Enabled = digitalRadioBut.Checked;
                valueTextBox.Enabled = !digitalRadioBut.Checked;
            }
        }

        /// <summary>
        /// Bound to Click, and the button has AutoCheck off, so this toggles the state by hand. For
        /// example, clicking it while unchecked checks it and enables its list, then unchecks
        /// sysSetRadioBut and disables the System list.
        /// </summary>
        private void digSetRadioBut_CheckedChanged(object sender, EventArgs e)
        {
            if (digSetRadioBut.Enabled)
            {
                digSetRadioBut.Checked = digSetDropDown.Enabled = !digSetRadioBut.Checked;
                sysSetRadioBut.Checked = sysSetDropDown.Enabled = !digSetRadioBut.Checked;
            }
        }

        /// <summary>
        /// Mirror of the handler above for the System-set radio, keeping the two buttons opposite.
        /// </summary>
        private void sysSetRadioBut_CheckedChanged(object sender, EventArgs e)
        {
            if (sysSetRadioBut.Enabled)
            {
                sysSetRadioBut.Checked = sysSetDropDown.Enabled = !sysSetRadioBut.Checked;
                digSetRadioBut.Checked = digSetDropDown.Enabled = !sysSetRadioBut.Checked;
            }
        }

        /// <summary>
        /// Shared by both lists and the value text box, so any edit after loading enables OK.
        /// </summary>
        private void digSetDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isLoaded)
            {
                okButton.Enabled = true;
            }
        }

        /// <summary>
        /// Runs before the dialog closes with OK. If no list item is selected, newValue keeps
        /// whatever it held before.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (piPoint.PointType != PointTypeConstants.pttypDigital)
            {
                if (analogRadioBut.Checked)
                {
                    // Typed text is returned as a string with no parsing or range check here.
                    newValue = valueTextBox.Text;
                }
                else
                {
                    // A non-string point gets the state name; a string point gets the DigitalState
                    // object itself from the System set.
                    if (piPoint.PointType != PointTypeConstants.pttypString)
                    {
                        if (sysSetDropDown.SelectedIndex >= 0)
                            newValue = sysSetDropDown.SelectedItem;
                    }
                    else if (sysSetDropDown.SelectedIndex >= 0)
                    {
                        StateSet ssSys = piPoint.Server.StateSets["System"];
                        newValue = ssSys[sysSetDropDown.SelectedItem];
                    }
                }
            }
            else
            {
                // For digital points the checked radio decides which list the value comes from.
                if (digSetRadioBut.Checked && digSetDropDown.SelectedIndex >= 0)
                {
                    newValue = digSetDropDown.SelectedItem;
                }
                else if (sysSetRadioBut.Checked && sysSetDropDown.SelectedIndex >= 0)
                {
                    newValue = sysSetDropDown.SelectedItem;
                }
            }

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when disposing; the form's own teardown follows
            // in base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditEventDialog));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.tagNameLabel = new System.Windows.Forms.Label();
            this.typeNameLabel = new System.Windows.Forms.Label();
            this.typeNameText = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.sysSetDropDown = new System.Windows.Forms.ComboBox();
            this.digSetDropDown = new System.Windows.Forms.ComboBox();
            this.valueTextBox = new System.Windows.Forms.TextBox();
            this.sysSetRadioBut = new System.Windows.Forms.RadioButton();
            this.digSetRadioBut = new System.Windows.Forms.RadioButton();
            this.digitalRadioBut = new System.Windows.Forms.RadioButton();
            this.analogRadioBut = new System.Windows.Forms.RadioButton();
            this.tagNameText = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // tagNameLabel
            // 
            resources.ApplyResources(this.tagNameLabel, "tagNameLabel");
            this.tagNameLabel.Name = "tagNameLabel";
            // 
            // typeNameLabel
            // 
            resources.ApplyResources(this.typeNameLabel, "typeNameLabel");
            this.typeNameLabel.Name = "typeNameLabel";
            // 
            // typeNameText
            // 
            resources.ApplyResources(this.typeNameText, "typeNameText");
            this.typeNameText.Name = "typeNameText";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.sysSetDropDown);
            this.groupBox1.Controls.Add(this.digSetDropDown);
            this.groupBox1.Controls.Add(this.valueTextBox);
            this.groupBox1.Controls.Add(this.sysSetRadioBut);
            this.groupBox1.Controls.Add(this.digSetRadioBut);
            this.groupBox1.Controls.Add(this.digitalRadioBut);
            this.groupBox1.Controls.Add(this.analogRadioBut);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // sysSetDropDown
            // 
            resources.ApplyResources(this.sysSetDropDown, "sysSetDropDown");
            this.sysSetDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sysSetDropDown.Name = "sysSetDropDown";
            this.sysSetDropDown.SelectedIndexChanged += new System.EventHandler(this.digSetDropDown_SelectedIndexChanged);
            // 
            // digSetDropDown
            // 
            resources.ApplyResources(this.digSetDropDown, "digSetDropDown");
            this.digSetDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.digSetDropDown.FormattingEnabled = true;
            this.digSetDropDown.Name = "digSetDropDown";
            this.digSetDropDown.SelectedIndexChanged += new System.EventHandler(this.digSetDropDown_SelectedIndexChanged);
            // 
            // valueTextBox
            // 
            resources.ApplyResources(this.valueTextBox, "valueTextBox");
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.TextChanged += new System.EventHandler(this.digSetDropDown_SelectedIndexChanged);
            // 
            // sysSetRadioBut
            // 
            this.sysSetRadioBut.AutoCheck = false;
            resources.ApplyResources(this.sysSetRadioBut, "sysSetRadioBut");
            this.sysSetRadioBut.Name = "sysSetRadioBut";
            this.sysSetRadioBut.TabStop = true;
            this.sysSetRadioBut.UseVisualStyleBackColor = true;
            this.sysSetRadioBut.Click += new System.EventHandler(this.sysSetRadioBut_CheckedChanged);
            // 
            // digSetRadioBut
            // 
            this.digSetRadioBut.AutoCheck = false;
            resources.ApplyResources(this.digSetRadioBut, "digSetRadioBut");
            this.digSetRadioBut.Name = "digSetRadioBut";
            this.digSetRadioBut.TabStop = true;
            this.digSetRadioBut.UseVisualStyleBackColor = true;
            this.digSetRadioBut.Click += new System.EventHandler(this.digSetRadioBut_CheckedChanged);
            // 
            // digitalRadioBut
            // 
            resources.ApplyResources(this.digitalRadioBut, "digitalRadioBut");
            this.digitalRadioBut.Name = "digitalRadioBut";
            this.digitalRadioBut.TabStop = true;
            this.digitalRadioBut.UseVisualStyleBackColor = true;
            this.digitalRadioBut.CheckedChanged += new System.EventHandler(this.digitalRadioBut_CheckedChanged);
            // 
            // analogRadioBut
            // 
            resources.ApplyResources(this.analogRadioBut, "analogRadioBut");
            this.analogRadioBut.Name = "analogRadioBut";
            this.analogRadioBut.TabStop = true;
            this.analogRadioBut.UseVisualStyleBackColor = true;
            // 
            // tagNameText
            // 
            resources.ApplyResources(this.tagNameText, "tagNameText");
            this.tagNameText.Name = "tagNameText";
            this.tagNameText.ReadOnly = true;
            // 
            // EditEventDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.tagNameText);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.typeNameText);
            this.Controls.Add(this.typeNameLabel);
            this.Controls.Add(this.tagNameLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Name = "EditEventDialog";
            this.Load += new System.EventHandler(this.EditEventDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label tagNameLabel;
        private System.Windows.Forms.Label typeNameLabel;
        private System.Windows.Forms.Label typeNameText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton analogRadioBut;
        private System.Windows.Forms.TextBox tagNameText;
        private System.Windows.Forms.TextBox valueTextBox;

        private System.Windows.Forms.RadioButton sysSetRadioBut;
        private System.Windows.Forms.RadioButton digSetRadioBut;
        private System.Windows.Forms.RadioButton digitalRadioBut;
        /// <summary>
        /// Used in both layouts and moved at load time to sit where the active input belongs.
        /// </summary>
        private System.Windows.Forms.ComboBox sysSetDropDown;
        private System.Windows.Forms.ComboBox digSetDropDown;
    }
}
