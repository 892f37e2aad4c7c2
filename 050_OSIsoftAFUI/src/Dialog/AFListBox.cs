using OSIsoft.AF.UI.Win32;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Dialog
{
    /// <summary>
    /// List box for search within text box
    /// </summary>
    internal class AFListBox : ListBox
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public AFListBox()
            : base()
        {
        }

        /// <summary>
        /// Test to see if this dropdown contains the given point in screen coordinates
        /// </summary>
        /// <param name="pt">The point in screen coordinates to test against</param>
        /// <returns>True or False depending on whether its over the listbox</returns>
        internal bool ContainsPoint(Point pt)
        {
            // Tests against this list box's own screen rectangle.
            return ContainsPoint(pt, this);
        }

        /// <summary>
        /// Determines if the mouse is over the vertical scrollbar
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        internal bool VerticalScrollbarContainsPoint(Point pt)
        {
            // With no visible vertical scrollbar, no point can lie on it.
            bool vertScrollBarVis = User32.VerticalScrollBarVisible(this);
            if (!vertScrollBarVis)
            {
                return false;
            }

            // If it does, then we need to find the screen rectangle of the scrollbar.
            return RectangleToScreen(
                new Rectangle(
                    Width - SystemInformation.VerticalScrollBarWidth,
                    0,
                    SystemInformation.VerticalScrollBarWidth,
                    Height
                ))
                .Contains(pt);
        }

        /// <summary>
        /// Determines if the given screen point is contained in the given Control
        /// </summary>
        /// <param name="pt">Screen Points</param>
        /// <param name="control">The Control to check</param>
        /// <returns></returns>
        protected bool ContainsPoint(Point pt, Control control)
        {
            if (control != null && control.Visible)
            {
                // The rectangle is built from the client origin and this list box's size. A hidden control
                // always returns false.
                Point conPoint = new Point(0, 0);
                Size conSize = new Size(Width, Height);

                Rectangle rect = control.RectangleToScreen(new Rectangle(conPoint, conSize));
                return rect.Contains(pt);
            }

            return false;
        }

        /// <summary>
        /// Highlights an item on the list box, given a point.
        /// </summary>
        /// <param name="screenPoint"></param>
        public int HighlightItem(Point screenPoint)
        {
            int highlightIndex = -1;

            if (TopIndex >= 0 && ContainsPoint(screenPoint))
            {
                // Make point of mouse relative to the client area and find index
                Point clientPoint = this.PointToClient(screenPoint);

                int currentTopIndex = TopIndex;
                // The row is computed from the height of the top visible item. Example: TopIndex
                // 4, item height 15 and client Y 47 give 4 + 47 / 15 = 7.
                int itemHeight = this.GetItemHeight(currentTopIndex);

                if (itemHeight > 0)
                {
                    int index = currentTopIndex + (clientPoint.Y / itemHeight);

                    // See if we have a legit index as, possibly, the last entry
                    // displayed may only be showing a portion of the entry
                    if (index >= 0 && index < this.Items.Count)
                    {
                        // Setting SelectedIndex raises SelectedIndexChanged, which the dropdown
                        // forwards to its own subscribers.
                        this.SelectedIndex = index;
                        highlightIndex = index;
                    }
                }
            }

            return highlightIndex;
        }

        /// <summary>
        /// Is the given text the only item in the list?
        /// </summary>
        public bool ContainsThisTextOnly(string text)
        {
            // True only for a single item equal to the text in the current culture, ignoring case,
            // so "abc" matches "ABC".
            if (Items.Count <= 0 || Items.Count != 1 || text == null)
                return false;

            bool match = false;

            try
            {
                match = System.String.Equals(text, Items[0].ToString(), System.StringComparison.CurrentCultureIgnoreCase);
            }
            catch (System.Exception)
            {

            }

            return match;
        }

        /// <summary>
        /// This method allows us to ignore any messages the listbox is receiving
        /// so we do not lose control flow.
        /// </summary>
        internal void EatWndProc(ref System.Windows.Forms.Message m)
        {
            // The message is retargeted to this list box's handle and processed by the ListBox
            // default WndProc.
            m.HWnd = Handle;
            base.WndProc(ref m);
        }

        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }
    }
}
