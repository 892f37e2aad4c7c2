/*
 * List box that lets a caller lay its own control over one row to edit that row in place.
 * StartEditing maps the row rectangle into the editor's parent coordinates, shows and focuses the
 * editor, and records it together with the row index. EndEditing optionally copies the editor's
 * text back into that row, hides the editor and resets both fields. When owner-drawn, rows switch
 * between highlight drawing and a dotted outline as focus changes. Sort rebuilds the items in
 * ListBoxCompareClass order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ListBoxEx
{
    /// <summary>
    /// List box whose rows can be edited in place by laying another control over a row. Starting
    /// and ending an edit both call UpdatePreview on the parent (the String Builder editor) where it has one.
    /// </summary>
    public class ListBoxEx : System.Windows.Forms.ListBox
    {
        private System.ComponentModel.Container components;
        /// <summary>
        /// This flag is set only while EndEditing runs, and any call that arrives in that window
        /// returns at once.
        /// </summary>
        private bool mbCurrentlyEnding;
        #region DLL Imports
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(
            IntPtr hWnd,
            int msg,
            IntPtr wPar,
            IntPtr lPar);

        private const int LVM_FIRST = 0x1000;
        private const int LVM_GETCOLUMNORDERARRAY = (LVM_FIRST + 59);
        private const int WM_HSCROLL = 0x114, WM_VSCROLL = 0x115, WM_SIZE = 0x05, WM_NOTIFY = 0x004E;
        // header drag and drop codes 
        private const int HDN_FIRST = -300;
        private const int HDN_BEGINDRAG = -310;
        private const int HDN_ITEMCHANGINGA = -300;
        private const int HDN_ITEMCHANGINGW = -320;
        private struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public Int32 code; // NM_ code
            public NMHDR(IntPtr hwndFrom, int idFrom, int code)
            {
                this.hwndFrom = hwndFrom;
                this.idFrom = new IntPtr(idFrom);
                this.code = code;
            }
        };
        #endregion DLL Imports

        /// <summary>
        /// _editingControl holds the overlay control of the active edit and is null when there is
        /// none. _editItem holds its row and is -1 after an edit ends.
        /// </summary>
        Control _editingControl;
        int _editItem;

        public ListBoxEx()
            : base()
        {
            // This call is required by the Windows.Forms Designer
            InitializeComponent();
            // The base list does not reorder items as they are added; ordering happens only when
            // Sort is called.
            Sorted = false;
        }

        /// <summary>
        /// Returns true for null or zero-length text; the comparer uses it to keep empty rows at
        /// the end.
        /// </summary>
        internal static bool Empty(string str)
        {
            return (str == null) || (!(str.Length > 0));
        }


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Any exception raised while painting a row is discarded, so the remaining rows still
            // draw.
            try
            {
                if ((e == null) ||
                    (e.Index < 0) ||
                    (e.Index > Items.Count))
                {
                    return;
                }

                // Get text
                string text = Items[e.Index].ToString();
                //draw the background
                if (Focused)
                {
                    e.DrawBackground();
                }
                // The background and the highlight brush are used only while the list has focus.
                // When the list is unfocused, a selected row keeps plain text and gets a dotted
                // outline instead.
                bool selected = (e.State & DrawItemState.Selected) != 0;
                System.Drawing.Brush cl = System.Drawing.SystemBrushes.WindowText;
                //if focused
                if (Focused)
                {
                    //if selected
                    if (selected)
                    {
                        cl = System.Drawing.SystemBrushes.HighlightText;
                    }
                }

                // draw the text
                e.Graphics.DrawString(text, Font, cl,
                    e.Bounds.X, e.Bounds.Y);

                //if its selected and the control does not have focus,
                //draw a dotted rectangle
                if ((selected) && (!Focused))
                {
                    System.Drawing.Rectangle myBounds = e.Bounds;
                    // The outline is shrunk by one pixel on each side so it stays inside the row
                    // bounds.
                    myBounds.Inflate(-1, -1);
                    using (System.Drawing.Pen myPen = new System.Drawing.Pen(System.Drawing.SystemColors.WindowText))
                    {
                        myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        e.Graphics.DrawRectangle(myPen, myBounds);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every row is repainted when focus changes, because focus decides between highlight
        /// drawing and the dotted outline; this is done only for OwnerDrawFixed.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            //if drawmode is owner draw control
            if (DrawMode == DrawMode.OwnerDrawFixed)
            {
                //refresh the whole control
                Invalidate();
            }
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            //if drawmode is owner draw control
            if (DrawMode == DrawMode.OwnerDrawFixed)
            {
                //refresh the whole control
                Invalidate();
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Copies each item's ToString text, sorts the copies with ListBoxCompareClass and refills
        /// the list with those strings, so non-string items are replaced by their text. TopIndex is
        /// saved first and restored afterwards so the scroll position survives Items.Clear.
        /// </summary>
        internal void Sort(bool bDoNotSortEmptyRows)
        {
            int nTopIndex = TopIndex;
            ArrayList arrList = new ArrayList();
            for (int nList = 0; nList < Items.Count; nList++)
            {
                string strName = Items[nList].ToString();
                arrList.Add(strName);
            }
            IComparer myComparer = new ListBoxCompareClass(bDoNotSortEmptyRows);
            arrList.Sort(myComparer);
            Items.Clear();
            for (int nList = 0; nList < arrList.Count; nList++)
            {
                Items.Add((string)arrList[nList]);
            }
            if (nTopIndex >= 0)
            {
                TopIndex = nTopIndex;
            }
        }
#region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new System.ComponentModel.Container();
        }
#endregion Windows Form Designer generated code
        #region Windows message processing

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            // Scroll and resize messages, and header drag or resize notifications arriving in
            // WM_NOTIFY, move focus to the list box before default processing.
            if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_SIZE)
            {
                Focus();
            }
            else if (m.Msg == WM_NOTIFY)
            {
                // handle dragging and dropping of headers 
                NMHDR hdr = (NMHDR)System.Runtime.InteropServices.Marshal.PtrToStructure(m.LParam,
                                                                                         typeof(NMHDR));
                // The code field of the NMHDR read from LParam is compared with the header
                // begin-drag code and with both the ANSI and Unicode item-changing codes.
                if (hdr.code == ListBoxEx.HDN_BEGINDRAG ||
                    hdr.code == ListBoxEx.HDN_ITEMCHANGINGA ||
                    hdr.code == ListBoxEx.HDN_ITEMCHANGINGW)
                {
                    Focus();
                }
            }
            try
            {
                base.WndProc(ref m);
            }
            catch (OutOfMemoryException)
            {
            }
        }

        /// <summary>
        /// Does nothing for a null control or for an index outside 0..Items.Count-1. Both this list
        /// box and the editor must have parents, because their screen origins are used in the
        /// mapping.
        /// </summary>
        public void StartEditing(Control control, int index, string startingText)
        {
            if (control == null ||
                index < 0 ||
                index >= Items.Count)
            {
                return;
            }
            // Determine right location for the specified cell
            Rectangle cellBounds = GetItemRectangle(index);
            // GetItemRectangle is relative to the list box client area. Adding Left plus the 3D
            // border width, and Top, moves it into the parent's coordinates. Example: Left 10, Top
            // 20, border 2 and a row at (0,45) give (12,65).
            cellBounds.Offset(Left + SystemInformation.Border3DSize.Width, Top);
            Point delta = new Point(0, 0);
            Point thisFormPoint = Parent.PointToScreen(delta);
            Point controlFormPoint = control.Parent.PointToScreen(delta);
            // Shifts the rectangle by the difference between the two parents' screen origins so it
            // lands in the editor's own parent. Continuing the example, origins (100,100) and
            // (90,80) add (10,20), giving (22,85).
            cellBounds.Offset(thisFormPoint.X - controlFormPoint.X, thisFormPoint.Y - controlFormPoint.Y);

            // Assign bounds
            control.PreviewKeyDown += new PreviewKeyDownEventHandler(control_KeyDownEventHandler);
            control.Bounds = cellBounds;
            control.Text = startingText;
            control.Visible = true;
            control.BringToFront();
            control.Focus();

            // Store the control reference and subitem for later release by user
            _editingControl = (Control)control;
            _editItem = index;
            UpdateParentPreview();
        }

        private void control_KeyDownEventHandler(object sender, PreviewKeyDownEventArgs e)
        {
        }
        /// <summary>
        /// Starts editing with the row's current text. Out-of-range indexes are dropped here,
        /// before the other overload is reached.
        /// </summary>
        public void StartEditing(Control control, int index)
        {
            if (index >= 0 && index < Items.Count)
            {
                StartEditing(control, index, Items[index].ToString());
            }
        }

        // The Formula editor (043) shares this list box and has no preview.
        private void UpdateParentPreview()
        {
            // Looks up a public method named UpdatePreview on the parent's runtime type and
            // invokes it with no arguments. With no parent, or no such method, nothing happens.
            Parent?.GetType().GetMethod("UpdatePreview")?.Invoke(Parent, null);
        }

        /// <summary>
        /// Returns true only when a visible VScrollBar is among this control's child controls.
        /// </summary>
        public bool VerticalScrollBarPresent()
        {
            foreach (Control control in Controls)
            {
                if (control is VScrollBar && control.Visible)
                {
                    return true;
                }
            }
            return false;
        }

        #region Editing functions
        /// <summary>
        /// The parent preview is refreshed on entry, before any checks, so it also runs when no
        /// edit is open. With acceptChanges, the editor's text replaces the row. Either way the
        /// editor is hidden and the fields reset to null and -1. The flag is cleared in finally so
        /// an exception does not block later calls.
        /// </summary>
        public void EndEditing(bool acceptChanges)
        {
            UpdateParentPreview();
            if (_editingControl == null)
            {
                return;
            }
            if (mbCurrentlyEnding)
            {
                return;
            }
            mbCurrentlyEnding = true;
            try
            {
                // The stored index is checked against the current count because items may have
                // been removed, or the list rebuilt by Sort, since editing began.
                if (acceptChanges &&
                    _editingControl != null &&
                    _editItem >= 0 &&
                    _editItem >= 0 &&
                    _editItem < this.Items.Count)

                {
                    Items[_editItem] = _editingControl.Text;
                }
                _editingControl.Visible = false;
                _editingControl = null;
                _editItem = -1;
            }
            finally
            {
                mbCurrentlyEnding = false;
            }
        }
        #endregion
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        protected override void OnDoubleClick(System.EventArgs e)
        {
            base.OnDoubleClick(e);
        }
        #endregion Windows message processing
    }
}
