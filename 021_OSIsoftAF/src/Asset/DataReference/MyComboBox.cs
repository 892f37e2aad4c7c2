/*
 * Combo box whose drop-down list widens to fit its longest item text and which offers a read-only
 * mode. Opening the list measures every item, adds room for a scroll bar when the items would be
 * taller than the screen, caps the width at the screen's working area and only ever grows
 * DropDownWidth. ReadOnly disables the control, drops left clicks at the message loop and paints
 * the current text over the disabled look.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
    /// Class to handle dropping down ComboBox with more width than the ComboBox
	/// </summary>
    internal class MyComboBox : ComboBox
    {
        /// <summary>
        /// Backs ReadOnly; WndProc reads it on every mouse and paint message.
        /// </summary>
        protected bool mbReadOnly;

        protected override void OnDropDown(EventArgs e)
        {
            // Measuring needs a visible control, so a hidden box opens with no width change and no
            // drop-down event.
            if (!this.Visible)
                return;

            UpdateDropDownWidth();
            base.OnDropDown(e);
        }

        #region Public Methods

        /// <summary>
        /// Extra width added to every item when a vertical scroll bar is expected.
        /// </summary>
        const int kDropDownSpacing = 21;

        public void UpdateDropDownWidth()
        {
            if (Items.Count <= 0)
            {
                return;
            }

            Graphics g = this.CreateGraphics();

            try
            {
                // Starting from the current width means the result is never narrower than the
                // existing drop-down.
                int width = this.DropDownWidth;
                Rectangle screenSize = Screen.GetWorkingArea(this);
                int screenWidth = screenSize.Width;

                // For example 30 items of 15 pixels give 450, below a 1040-pixel working area, so
                // no scroll bar allowance is added.
                int totalItemHeight = Items.Count * ItemHeight;
                int verticalScrollBarWidth = 0;
                if (totalItemHeight >= screenSize.Height)
                {
                    verticalScrollBarWidth = kDropDownSpacing;
                }

                foreach (object objItem in Items)
                {
                    String s = objItem.ToString();

                    int itemWidth = TextRenderer.MeasureText(g, s, this.Font).Width + verticalScrollBarWidth;

                    width = Math.Max(width, itemWidth);
                }

                // A very long item is clipped to the working area width of the screen showing the
                // control.
                if (width > screenWidth)
                {
                    width = screenWidth;
                }

                // Only widening is applied, so removing long items later leaves the wider
                // drop-down in place.
                if (width > this.DropDownWidth)
                {
                    this.DropDownWidth = width;
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyComboBox));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion
        #region Custom Readonly Property

        [Description("If true, input to combo box will be disabled"),
        Category("Appearance")]

        public bool ReadOnly
        {
            get { return mbReadOnly; }
            set
            {
                // Setting the same value again skips the Enabled change and the repaint.
                if (mbReadOnly != value)
                {
                    mbReadOnly = value;
                    this.Enabled = !value;
                    this.Invalidate();
                }
            }
        }

        const int WM_LBUTTONDBLCLK = 0x0203;
        const int WM_LBUTTONDOWN = 0x0201;
        const int WM_PAINT = 0x000F;

        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    // Returning without calling base discards the message, so the control ignores
                    // the click.
                    case WM_LBUTTONDOWN:                        // invalidate mouse clicks if readonly
                        if (ReadOnly) return;
                        break;
                    case WM_LBUTTONDBLCLK:                      // invalidate double clicks if readonly
                        if (ReadOnly) return;
                        break;
                    case WM_PAINT:
                        if (ReadOnly)
                        {
                            // ComboBox::DrawString throws null reference exception when text is not specified in ComboBox.
                            try
                            {
                                // The normal paint runs first and the read-only look is drawn over
                                // it inside a 2-pixel inset.
                                base.WndProc(ref m);

                                // manually paint the readonly appearance of the combo
                                using (Graphics g = this.CreateGraphics())
                                using (StringFormat sf = new StringFormat())
                                {
                                    sf.LineAlignment = StringAlignment.Center;
                                    sf.Alignment = StringAlignment.Near;
                                    var clientRect = new Rectangle(2, 2, this.Width - 4, this.Height - 4);
                                    g.FillRectangle(SystemBrushes.Control, clientRect);
                                    g.DrawString(this.Text, this.Font, SystemBrushes.ControlText, this.ClientRectangle, sf);
                                }
                            }
                            catch (Exception)
                            {
                                // do nothing
                            }

                            // Returning here keeps the final base call from painting a second time
                            // over the custom drawing.
                            return;                     // stop processing paint
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // do nothing
            }

            base.WndProc(ref m);
        }

        #endregion
    }
}
