/*
 * A ComboBox that widens its drop-down list to fit the longest item each time the list opens, and
 * that adds a read-only mode. Setting ReadOnly disables the control, and WndProc enforces it
 * again: it drops left clicks and double-clicks and repaints the face as plain text on the control
 * background.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class MyComboBox : ComboBox
    {
        #region Members

        /// <summary>
        /// Backing field for ReadOnly; it is changed only through the property, so Enabled and the
        /// painted look stay in step with it.
        /// </summary>
        protected bool mbReadOnly = false;

        const int kDropDownSpacing = 21;

        #endregion

        #region Overrides
        /// <summary>
        /// Skipped while the control is hidden, so an invisible control does no text measuring.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            if (!Visible)
                return;
            UpdateDropDownWidth();
            base.OnDropDown(e);
        }

        #endregion

        #region Functions

        public void UpdateDropDownWidth()
        {
            // An empty list keeps its current DropDownWidth.
            if (Items.Count <= 0)
                return;

            Graphics g = CreateGraphics();

            try
            {
                int nCurrentWidth = DropDownWidth;

                Rectangle workingRectangle = Screen.GetWorkingArea(this);
                int workingAreaWidth = workingRectangle.Width;
                // Example: 40 items of height 15 give 600 pixels, so on a working area 560 pixels
                // tall every measured width gets 21 extra pixels.
                int totalItemsHeight = Items.Count * ItemHeight;
                int spacing = 0;
                if (totalItemsHeight >= workingRectangle.Height)
                {
                    spacing += kDropDownSpacing;
                }

                foreach (object obj in Items)
                {
                    string sItem = obj.ToString();

                    int nStringWidth = TextRenderer.MeasureText(g, sItem, Font).Width + spacing;

                    nCurrentWidth = Math.Max(nCurrentWidth, nStringWidth);
                }

                // The width is clamped to the working area of the screen that holds the control.
                if (nCurrentWidth > workingAreaWidth)
                {
                    nCurrentWidth = workingAreaWidth;
                }

                // The width only ever grows, so the list stays wide after long items are removed.
                if (nCurrentWidth > DropDownWidth)
                {
                    DropDownWidth = nCurrentWidth;
                }
            }
            catch (System.Exception) { }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MyComboBox));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        public bool ReadOnly
        {
            get { return mbReadOnly; }
            set
            {
                    // Assigning the same value again does nothing.
                    if (mbReadOnly != value)
                    {
                        mbReadOnly = value;
                        Enabled = !value;
                        Invalidate();
                    }
            }
        }
        #endregion

        #region WndProc

        #region Constants

        private const int WM_PAINT = 0xF;
        private const int WM_LBUTTONDBLCLK = 0x203;
        private const int WM_LBUTTONDOWN = 0x201;
        #endregion

        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    // While read-only, mouse presses never reach the base control, so clicking
                    // can't open the list.
                    case WM_LBUTTONDOWN: if (ReadOnly) return; break;
                    case WM_LBUTTONDBLCLK: if (ReadOnly) return; break;
                    case WM_PAINT:
                        if (ReadOnly)
                        {
                            try
                            {
                                // The base painting runs first and the custom drawing then covers
                                // it; the return below stops a second base call at the end of the
                                // method.
                                base.WndProc(ref m);
                                using (Graphics g = CreateGraphics())
                                using (StringFormat sf = new StringFormat())
                                {
                                    sf.LineAlignment = StringAlignment.Center;
                                    sf.Alignment = StringAlignment.Near;

                                    // Leaves a 2-pixel margin on each side, e.g. a 120x21 control
                                    // fills the rectangle at (2,2) sized 116x17.
                                    Rectangle rectgl = new Rectangle(2, 2, Width - 4, Height - 4);
                                    g.FillRectangle(SystemBrushes.Control, rectgl);

                                    g.DrawString(Text, Font, SystemBrushes.ControlText, ClientRectangle, sf);
                                }
                            }
                            catch (System.Exception) { }
                            return;
                        }
                        break;
                }
            }
            catch (Exception) { }

            base.WndProc(ref m);
        }
        #endregion
    }
}
