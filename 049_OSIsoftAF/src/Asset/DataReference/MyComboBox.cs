/*
 * A WinForms ComboBox that widens its drop-down list to fit its longest item and can be switched
 * to a read-only mode. Each time the list drops down while the control is visible,
 * UpdateDropDownWidth measures every item's text and grows DropDownWidth, capped at the width of
 * the screen's working area. Setting ReadOnly disables the control and forces a repaint. While
 * read-only, WndProc drops two message codes before the base control sees them. For a third code,
 * it lets the base run and then paints the text over a control-coloured box.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    class MyComboBox : ComboBox
    {
        /// <summary>
        /// Pixels added to every measured item width when the list is tall enough to need a scroll
        /// bar.
        /// </summary>
        private const int kDropDownSpacing = 21;

        protected bool mbReadOnly = false;

        protected override void OnDropDown(EventArgs e)
        {
            //Cannot use base.Visible within the override

            if (this.Visible == false)
                return;

            // The width is set before base.OnDropDown raises the DropDown event, so handlers see
            // the final width; a hidden control skips both steps.
            this.UpdateDropDownWidth();

            base.OnDropDown(e);
        }

        public void UpdateDropDownWidth()
        {
            // An empty list leaves DropDownWidth as it is.
            if (this.Items.Count <= 0)
                return;

            Graphics g = this.CreateGraphics();
            try
            {
                // Starting from the current width means the result can only grow. Example: width
                // 120 and a widest item measuring 150 give 150; a widest item of 1500 on a
                // 1280-wide working area is capped at 1280.
                int iWidth = this.DropDownWidth;

                //work with the current screen when computing width                
                Rectangle screenRect = Screen.GetWorkingArea(this);

                //width can't be more than the screen width
                int iScreenWidth = screenRect.Width;

                //if there's going to be a scroll bar, make room for it
                int iTotalHeight = this.Items.Count * this.ItemHeight;

                int iSpacing = 0;

                // For example, 80 items of height 15 total 1200, which on a working area 1040
                // pixels high adds the 21-pixel spacing to each measured width.
                if (iTotalHeight >= screenRect.Height)
                {
                    iSpacing += kDropDownSpacing;
                }

                foreach (object s in this.Items)
                {
                    string sValue = s.ToString();

                    int iWidthTmp = TextRenderer.MeasureText(g, sValue, this.Font).Width + iSpacing;

                    iWidth = Math.Max(iWidth, iWidthTmp);
                }

                //make sure our width isn't more than the screen width
                if (iWidth > iScreenWidth)
                {
                    iWidth = iScreenWidth;
                }

                //set our width
                if (iWidth > this.DropDownWidth)
                    this.DropDownWidth = iWidth;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // The Graphics from CreateGraphics is disposed on every path; an exception while
                // measuring is swallowed, and DropDownWidth keeps its old value.
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyComboBox));
            this.SuspendLayout();
            // 
            // MyComboBox
            // 
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        public bool ReadOnly
        {
            get
            {
                return mbReadOnly;
            }
            set
            {
                // Only a real change does anything: Enabled becomes the opposite of the flag, and
                // Invalidate forces a repaint so WndProc can draw the read-only look.
                if (mbReadOnly != value)
                {
                    mbReadOnly = value;
                    this.Enabled = !value;
                    this.Invalidate();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                // In read-only mode, 0x201 and 0x203 return here and never reach the base control;
                // all other messages fall through to base.WndProc at the end.
                switch (m.Msg)
                {
                    case 0x201: if (this.ReadOnly) { return; }
                        break;
                    case 0x203: if (this.ReadOnly) { return; }
                        break;
                    case 0x000F: if (this.ReadOnly)
                        {
                            try
                            {
                                // The base paints first. Then a rectangle inset 2 pixels on each
                                // side is filled with the control colour, and Text is drawn
                                // left-aligned and vertically centred over it. The return below
                                // prevents a second base call.
                                base.WndProc(ref m);
                                using (Graphics gfx = this.CreateGraphics())
                                using (StringFormat gfxstr = new StringFormat())
                                {
                                    gfxstr.LineAlignment = StringAlignment.Center;
                                    gfxstr.Alignment = StringAlignment.Near;
                                    Rectangle newBounds = new Rectangle(2, 2, this.Width - 4, this.Height - 4);
                                    gfx.FillRectangle(SystemBrushes.Control, newBounds);
                                    gfx.DrawString(this.Text, this.Font, SystemBrushes.ControlText, this.ClientRectangle, gfxstr);
                                }
                            }
                            catch (System.Exception)
                            {

                            }
                            return;
                        }
                        break;
                }
            }
            catch (System.Exception)
            {
            }
            // Also reached after an exception in the switch, so the message still goes to the base
            // control.
            base.WndProc(ref m);
        }
    }
}
