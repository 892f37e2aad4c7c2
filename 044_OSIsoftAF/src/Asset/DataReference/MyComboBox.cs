/*
 * Widens its drop-down list to fit the widest item text and adds a read-only mode. Before the list
 * opens, OnDropDown calls UpdateDropDownWidth, which measures each item's ToString text, caps the
 * result at the screen working-area width and only ever grows DropDownWidth. Setting ReadOnly
 * disables the control, and WndProc then drops left clicks and double-clicks and repaints the face
 * as plain text on the control background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class MyComboBox : ComboBox
    {
        /// <summary>
        /// Extra space to add to DropDownWidth
        /// </summary>
        private const int kDropDownSpacing = 21;

        protected bool mbReadOnly = false;

        #region Override Methods

        protected override void OnDropDown(EventArgs e)
        {
            // When the control is hidden, neither the width update nor the base drop-down handling
            // runs.
            if (!this.Visible)
                return;

            this.UpdateDropDownWidth();
            base.OnDropDown(e);
        }

        public void UpdateDropDownWidth()
        {
            // An empty list leaves DropDownWidth unchanged.
            if (Items.Count <= 0)
                return;

            Graphics g = this.CreateGraphics();
            try
            {
                //Get current size
                int curWidth = this.DropDownWidth;

                //Get list screen area width
                var screen = Screen.GetWorkingArea(this);
                var screenWidth = screen.Width;

                //Compute scrollbar size (if it will be needed)
                int listHeight = Items.Count * ItemHeight;
                // Total list height is item count times ItemHeight; if it reaches the working-area
                // height, kDropDownSpacing is added to every measured width as room for a
                // scrollbar. Example: 40 items at 15 px gives 600, below a 1040 px screen, so
                // nothing is added.
                int listScrollbarWidth = 0;
                if (listHeight >= screen.Height)
                {
                    listScrollbarWidth = kDropDownSpacing;
                }

                foreach (object item in Items)
                {
                    string itemAsString = item.ToString();

                    int width = TextRenderer.MeasureText(g, itemAsString, this.Font).Width + listScrollbarWidth;
                    // Starting from the current DropDownWidth means the result is never smaller
                    // than it.
                    curWidth = Math.Max(curWidth, width);
                }

                if (curWidth > screenWidth)
                {
                    curWidth = screenWidth;
                }

                // The width only grows; narrower items never shrink an earlier, wider setting.
                if (curWidth > this.DropDownWidth)
                {
                    this.DropDownWidth = curWidth;
                }
            }
            catch (Exception)
            {
                // Any measuring failure leaves the width as it was, while finally still disposes
                // the graphics object.
                return;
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

        #region Windows Form Designer

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyComboBox));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion

        #region Private/Protected Fields

        public bool ReadOnly
        {
            get
            {
                return this.mbReadOnly;
            }
            set
            {
                if (this.mbReadOnly != value)
                {
                    this.mbReadOnly = value;
                    // Invalidate forces a repaint so the WM_PAINT branch below draws the read-only
                    // look at once.
                    this.Enabled = !value;
                    this.Invalidate();
                }
            }
        }

        #endregion

        #region Protected Functions

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case 0x201: //WM_LBUTTONDOWN
                        // Returning before base.WndProc means the control never sees these clicks,
                        // so the list cannot be opened with the mouse.
                        if (this.ReadOnly) return;
                        break;
                    case 0x0203: //WM_LBUTTONDBLCLK
                        if (this.ReadOnly) return;
                        break;
                    case 0x0F: //WM_PAINT
                        if (this.ReadOnly)
                        {
                            try
                            {
                                // The base paints first, then a rectangle inset 2 px from each
                                // edge is filled with the control colour and Text is drawn
                                // left-aligned and vertically centred.
                                base.WndProc(ref m);
                                using (Graphics g = this.CreateGraphics())
                                using (StringFormat f = new StringFormat())
                                {
                                    f.LineAlignment = StringAlignment.Center;
                                    f.Alignment = StringAlignment.Near;

                                    Rectangle outerRect = new Rectangle(2, 2, this.Width - 4, this.Height - 4);
                                    g.FillRectangle(SystemBrushes.Control, outerRect);
                                    g.DrawString(this.Text, this.Font, SystemBrushes.ControlText, this.ClientRectangle, f);
                                }
                            }
                            catch (Exception)
                            {

                            }
                            // Returning here keeps base.WndProc from handling the same paint
                            // message twice.
                            return;
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
            // Every other message, and any message while not read-only, reaches the base handler.
            base.WndProc(ref m);
        }

        #endregion
	}
}
