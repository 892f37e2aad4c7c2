/*
 * List view that edits any cell in place by laying a caller-supplied control over it, and reports
 * clicks and edits per column. StartEditing sizes the editor from the cell bounds, found by
 * walking the columns in on-screen order from GetColumnOrder. It then shows the editor and arms
 * Leave and key handlers, plus Accepted/Canceled handlers for an EditControlWithCompletionAid.
 * Enter, Escape, losing focus and those completion events all lead to EndEditing, which consults
 * ValidEdit, writes the text, raises SubitemChanged, then disarms and hides the editor. A Tab
 * accept sets flags that Application_Idle later uses to move focus to the next control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using OSIsoft.AF.UI;
using OSIsoft.AF.Diagnostics;

namespace ListViewEx
{
    #region ListViewEx

    public class ListViewEx : System.Windows.Forms.ListView
    {
        #region DLL Imports
        const int WM_HSCROLL = 0x114, WM_VSCROLL = 0x115, WM_SIZE = 0x05, WM_NOTIFY = 0x004E;

        // header drag and drop codes 
        const int HDN_FIRST = -300;
        const int HDN_BEGINDRAG = -310;
        const int HDN_ITEMCHANGINGA = -300;
        const int HDN_ITEMCHANGINGW = -320;

        /// <summary>
        /// Managed copy of the Win32 NMHDR header that begins every WM_NOTIFY payload. The field
        /// order and pointer-sized types must match the native layout for PtrToStructure to read
        /// code correctly.
        /// </summary>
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

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(
            IntPtr hWnd,
            int msg,
            IntPtr wPar,
            IntPtr lPar);

        /// <summary>
        /// LVM_GETCOLUMNORDERARRAY asks the native list view for the column indexes in their
        /// displayed order.
        /// </summary>
        private const int LVM_FIRST = 0x1000;
        private const int LVM_GETCOLUMNORDERARRAY = (LVM_FIRST + 59);
        private System.ComponentModel.Container components;
        /// <summary>
        /// True only while EndEditing runs. Both EndEditing and the Leave handler check it, so
        /// nested calls return at once.
        /// </summary>
        private bool mbCurrentlyEnding;
        /// <summary>
        /// Set by a Tab accept and consumed by Application_Idle, which clears it and selects the
        /// next control. mForward picks the direction and is false when Shift was held.
        /// </summary>
        private bool mSelectTheNextControl = false;
        private bool mForward = true;
        /// <summary>
        /// Tracks whether the handlers are attached to _editingControl, so ArmEvents attaches and
        /// detaches each set only once.
        /// </summary>
        private bool mbEventsArmed;

        protected bool SelectTheNextControl
        {
            get { return mSelectTheNextControl; }
            set { mSelectTheNextControl = value; }
        }
        protected bool Forward
        {
            get { return mForward; }
            set { mForward = value; }
        }
        #endregion DLL Imports

        /// <summary>
        /// The active editor and the row and column it covers. They are null, null and -1 when no
        /// edit is open.
        /// </summary>
        Control _editingControl;
        ListViewItem _editItem;
        int _editSubItem;

        /// <summary>
        /// ValidEdit lets handlers veto an accepted edit by clearing Accept. SubitemClicked fires
        /// on mouse up over a cell. SubitemChanged fires only when an accepted edit actually
        /// changes the cell text.
        /// </summary>
        public event System.EventHandler<ValidEditEventArgs> ValidEdit;
        public event System.EventHandler<SubitemClickEventArgs> SubitemClicked;
        public event System.EventHandler<SubitemClickEventArgs> SubitemChanged;

        public ListViewEx()
            : base()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // Subscribes to the application-wide Idle event. Dispose removes the handler, since
            // the static event would otherwise keep this control reachable.
            System.Windows.Forms.Application.Idle += new EventHandler(Application_Idle);

        }

        /// <summary>
        /// Performs a deferred Tab move. The flag is cleared before the lookup so the move happens
        /// once, and the next control is taken from the form's tab order relative to this list
        /// view. Errors are logged through AFTrace instead of propagating out of the idle loop.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectTheNextControl == true)
                {
                    SelectTheNextControl = false;
                    Form form = this.FindForm();
                    if (form != null)
                    {
                        Control control = form.GetNextControl(this, Forward);
                        if (control != null)
                        {
                            control.Select();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message);
            }
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                System.Windows.Forms.Application.Idle -= new EventHandler(Application_Idle);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Windows constructor
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListViewEx));
            this.SuspendLayout();
            //
            // ListViewEx
            //
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        #endregion Windows constructor

        #region Misc
        /// <summary>
        /// Allocates an unmanaged buffer of one int per column, sends LVM_GETCOLUMNORDERARRAY,
        /// copies the result into a managed array and frees the buffer on both paths. Returns null
        /// when the message returns zero. Example: with three columns where the third was dragged
        /// to the front, the array is {2, 0, 1}.
        /// </summary>
        public int[] GetColumnOrder()
        {
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Columns.Count);
            IntPtr res = SendMessage(Handle,
                                     LVM_GETCOLUMNORDERARRAY,
                                     new IntPtr(Columns.Count),
                                     lParam);
            if (res.ToInt32() == 0)
            {  // Fail
                Marshal.FreeHGlobal(lParam);
                return null;
            }
            else
            {
                int[] orderArray = new int[Columns.Count];
                Marshal.Copy(lParam,
                             orderArray, 0, Columns.Count);
                Marshal.FreeHGlobal(lParam);

                return orderArray;
            }
        }

        /// <summary>
        /// Returns true only when a visible VScrollBar is among the child controls.
        /// </summary>
        public bool VerticalScrollBarPresent()
        {
            for (int nControl = 0; nControl < Controls.Count; nControl++)
            {
                VScrollBar vScroll = Controls[nControl] as VScrollBar;
                if (vScroll != null)
                {
                    if (vScroll.Visible)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the specified index of the string within the lsitview
        /// </summary>
        /// <param name="inStr">String to find</param>
        /// <param name="subItemIndex">The column item index to search in</param>
        /// <returns>Index of found item</returns>
        public int FindString(string inStr, int subItemIndex)
        {
            // Returns the index of the first row whose chosen subitem text equals inStr by exact,
            // case-sensitive string equality, or -1 if none matches. A subItemIndex outside a
            // row's subitems falls back to comparing that row's own Text.
            int result = -1;
            for (int i = 0; i < Items.Count; i++)
            {
                ListViewItem item = Items[i];
                if (item != null)
                {
                    if (subItemIndex >= 0 && subItemIndex < item.SubItems.Count)
                    {
                        if (item.SubItems[subItemIndex].Text == inStr)
                        {
                            result = i;
                            break;
                        }
                    }
                    else
                    {
                        if (item.Text == inStr)
                        {
                            result = i;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the row under the point, then walks the columns in displayed order, adding widths
        /// from the row's left edge. The first column whose right edge lies beyond x wins, and its
        /// Index is returned. Example: order {2, 0, 1} with widths 50, 80, 60 and x = 100 spans
        /// 0–50, then 50–130, so 0 is returned. Returns -1 with no row, no column order, or x past
        /// the last column.
        /// </summary>
        public int GetSubItemAt(int x, int y, out ListViewItem item)
        {
            item = GetItemAt(x, y);

            if (item != null)
            {
                int[] columnOrder = GetColumnOrder();

                Rectangle rectItem = item.GetBounds(ItemBoundsPortion.Entire);
                int left = rectItem.Left;
                for (int nColumn = 0; columnOrder != null && nColumn < columnOrder.Length; nColumn++)
                {
                    ColumnHeader columnHeader = Columns[columnOrder[nColumn]];
                    if (x < (left + columnHeader.Width))
                    {
                        return columnHeader.Index;
                    }
                    left += columnHeader.Width;
                }
            }
            return -1;
        }

        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        protected override void WndProc(ref Message msg)
        {
            // Scrolling, resizing and header drag or resize move focus to the list view before
            // default processing. While an edit is open, the editor loses focus and its Leave
            // handler commits the edit through EndEditing(true).
            switch (msg.Msg)
            {
                case WM_NOTIFY:
                    // handle dragging and dropping of headers 
                    NMHDR hdr = (NMHDR)System.Runtime.InteropServices.Marshal.PtrToStructure(
                        msg.LParam, typeof(NMHDR));
                    if (hdr.code == ListViewEx.HDN_BEGINDRAG ||
                        hdr.code == ListViewEx.HDN_ITEMCHANGINGA ||
                        hdr.code == ListViewEx.HDN_ITEMCHANGINGW)
                    {
                        Focus();
                    }
                    break;
                case WM_HSCROLL:
                case WM_VSCROLL:
                case WM_SIZE:
                    Focus();
                    break;
            }
            base.WndProc(ref msg);
        }

        /// <summary>
        /// Walks the columns in displayed order, summing widths from the row's left edge until
        /// reaching the column whose Index equals subitem. Returns a rectangle of that column's
        /// width at the row's top and height. Throws when subitem is not below the column count or
        /// when item is null.
        /// </summary>
        public Rectangle GetSubitemBounds(ListViewItem item, int subitem)
        {
            int[] order = GetColumnOrder();
            Rectangle subItemRect = Rectangle.Empty;

            if (subitem >= order.Length)
            {
                throw new ArgumentOutOfRangeException("subitem");
            }

            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Rectangle lviBounds = item.GetBounds(ItemBoundsPortion.Entire);
            int subItemX = lviBounds.Left;

            ColumnHeader col;
            int i;
            for (i = 0; i < order.Length; i++)
            {
                col = Columns[order[i]];
                if (col.Index == subitem)
                    break;
                subItemX += col.Width;

            }

            return new Rectangle(subItemX, lviBounds.Top, Columns[order[i]].Width, lviBounds.Height);
        }

        #endregion Misc

        #region Editing functions
        /// <summary>
        /// Attaches or detaches the editor handlers and does nothing when they are already in the
        /// requested state. Detaching must happen while _editingControl still refers to the same
        /// control, which is why EndEditing calls it before clearing the field. The flag is set in
        /// finally even if a subscription throws.
        /// </summary>
        private void ArmEvents(bool bArm)
        {
            if (bArm && !mbEventsArmed)
            {
                EditControlWithCompletionAid edit = _editingControl as EditControlWithCompletionAid;
                try
                {
                    //wire up event handlers
                    _editingControl.Leave += new System.EventHandler(this._editControl_Leave);
                    _editingControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this._editControl_KeyDown);
                    _editingControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._editControl_KeyPress);
                    // Accepted and Canceled exist only on EditControlWithCompletionAid. Other
                    // editors rely on Leave and key presses alone.
                    if (edit != null)
                    {
                        edit.Accepted += new EditControlWithCompletionAid.AcceptedEventHandler(this.edit_Accepted);
                        edit.Canceled += new EditControlWithCompletionAid.CancelEventHandler(edit_Canceled);
                    }
                }
                finally
                {
                    mbEventsArmed = true;
                }
            }
            else if (!bArm && mbEventsArmed)
            {
                EditControlWithCompletionAid edit = _editingControl as EditControlWithCompletionAid;
                try
                {
                    _editingControl.Leave -= new System.EventHandler(this._editControl_Leave);
                    _editingControl.KeyDown -= new System.Windows.Forms.KeyEventHandler(this._editControl_KeyDown);
                    _editingControl.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this._editControl_KeyPress);
                    if (edit != null)
                    {
                        edit.Accepted -= new EditControlWithCompletionAid.AcceptedEventHandler(this.edit_Accepted);
                        edit.Canceled -= new EditControlWithCompletionAid.CancelEventHandler(edit_Canceled);
                    }
                }
                finally
                {
                    mbEventsArmed = false;
                }
            }
        }

        /// <summary>
        /// A cancel from the completion editor discards the text and returns focus to the list
        /// view.
        /// </summary>
        private void edit_Canceled(object sender)
        {
            //hide edit control
            this.EndEditing(false);
            this.Focus();
        }

        /// <summary>
        /// An accept made with Tab records the direction from the Shift key at this moment.
        /// Application_Idle then moves to the next control after this handler has returned.
        /// </summary>
        private void edit_Accepted(object sender, AcceptedEventArgs e)
        {
            //hide edit control
            this.EndEditing(true);
            this.Focus();
            if (e.Tabbing)
            {
                Forward = ((Control.ModifierKeys & (Keys.Shift)) == 0);
                SelectTheNextControl = true;
            }
        }

        /// <summary>
        /// Clips the cell to the visible width, maps it into the editor's parent coordinates, shows
        /// and focuses the editor, and arms the handlers before recording the cell. Both this
        /// control and the editor need parents.
        /// </summary>
        public void StartEditing(Control control, ListViewItem item, int subitem, string startingText)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            // Determine right location for the specified cell
            Rectangle cellBounds = GetSubitemBounds(item, subitem);
            // A column scrolled partly off the left edge is clipped. Example: X -30, Width 100
            // becomes X 0, Width 70.
            if (cellBounds.X < 0)
            {
                cellBounds.Width += cellBounds.X;
                cellBounds.X = 0;
            }

            // The right edge is cut at the list view width. Example: X 250, Width 100 in a
            // 300-wide view gives Width 50.
            if ((cellBounds.X + cellBounds.Width) > Width)
            {
                cellBounds.Width = Width - cellBounds.Left;
            }

            // Adding Left plus the 3D border width, and Top, reaches the parent's coordinates. The
            // difference between the two parents' screen origins then converts them into the
            // editor's parent.
            cellBounds.Offset(Left + SystemInformation.Border3DSize.Width, Top);
            Point delta = new Point(0, 0);
            Point thisFormPoint = Parent.PointToScreen(delta);
            Point controlFormPoint = control.Parent.PointToScreen(delta);
            cellBounds.Offset(thisFormPoint.X - controlFormPoint.X, thisFormPoint.Y - controlFormPoint.Y);

            // Assign bounds
            control.Bounds = cellBounds;
            control.Text = startingText;
            control.Visible = true;
            control.BringToFront();
            control.Focus();

            // Store the control reference and subitem for later release by user
            _editingControl = (Control)control;
            ArmEvents(true);
            _editItem = item;
            _editSubItem = subitem;
        }
        /// <summary>
        /// Starts with the cell's current text. Throws for a null control or item, and the SubItems
        /// indexer throws when subitem is out of range.
        /// </summary>
        public void StartEditing(Control control, ListViewItem item, int subitem)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            StartEditing(control, item, subitem, item.SubItems[subitem].Text);
        }
        #region private functions
        /// <summary>
        /// Losing focus commits the edit, unless EndEditing is already running.
        /// </summary>
        private void _editControl_Leave(object sender, EventArgs e)
        {
            if (!mbCurrentlyEnding)
            {
                EndEditing(true);
            }
        }

        private void _editControl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case (Keys.Up):
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Enter commits the edit and Escape (character 27) cancels it.
        /// </summary>
        private void _editControl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '\r':
                    {
                        EndEditing(true);
                        break;
                    }
                case (char)27:
                    {
                        EndEditing(false);
                        break;
                    }
            }
        }
        #endregion private functions

        /// <summary>
        /// Raises ValidEdit with Accept preset to true, and with Canceled set when changes are
        /// being discarded. When accepting, a handler that clears Accept keeps the editor open and
        /// focused, and the method returns without disarming. Otherwise the text is written, with
        /// SubitemChanged raised only if it differs. When discarding, the editor text is reset to
        /// the cell's text. Handlers are disarmed before the editor is hidden, so hiding it does
        /// not route Leave back into this method.
        /// </summary>
        public void EndEditing(bool acceptChanges)
        {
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
                ValidEditEventArgs evnt = new ValidEditEventArgs(_editingControl.Text, true, !acceptChanges);
                if (this.ValidEdit != null)
                {
                    this.ValidEdit(this, evnt);
                }
                if (acceptChanges)
                {
                    if (!evnt.Accept)
                    {
                        if (!_editingControl.ContainsFocus)
                        {
                            _editingControl.Focus();
                        }
                        return;
                    }

                    if (_editItem.SubItems[_editSubItem].Text != _editingControl.Text)
                    {
                        _editItem.SubItems[_editSubItem].Text = _editingControl.Text;
                        if (SubitemChanged != null)
                        {
                            this.SubitemChanged(this, new SubitemClickEventArgs(_editItem, _editSubItem));
                        }
                    }
                }
                else
                {
                    _editingControl.Text = _editItem.SubItems[_editSubItem].Text;
                }
                ArmEvents(false);
                _editingControl.Visible = false;
                _editingControl = null;
                _editItem = null;
                _editSubItem = -1;
            }
            finally
            {
                mbCurrentlyEnding = false;
            }
        }
        #endregion Editing functions
        /// <summary>
        /// While the editor is visible, presses on the list view are swallowed without base
        /// handling. A second click over empty space also raises DoubleClick through the base
        /// method.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (_editingControl != null)
            {
                if (_editingControl.Visible)
                {
                    return;
                }
            }
            base.OnMouseDown(e);
            if (e.Clicks == 2)
            {
                if (this.GetItemAt(e.X, e.Y) == null)
                {
                    EventArgs arg = new EventArgs();
                    base.OnDoubleClick(arg);
                }
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (_editingControl != null)
            {
                if (_editingControl.Visible)
                {
                    return;
                }
            }
            // After base handling, the column under the pointer is resolved, and SubitemClicked is
            // raised only when a column was hit.
            base.OnMouseUp(e);
            ListViewItem item;
            int subItemIndex = GetSubItemAt(e.X, e.Y, out item);
            if (subItemIndex >= 0)
            {
                if (this.SubitemClicked != null)
                {
                    this.SubitemClicked(this, new SubitemClickEventArgs(item, subItemIndex));
                }
            }
        }
        protected override void OnDoubleClick(System.EventArgs e)
        {
            base.OnDoubleClick(e);
        }
    }
    #endregion ListViewEx
    #region SubitemClickEventArgs

    /// <summary>
    /// Carries the row and the column's Index (not its display position) for a click or a change.
    /// </summary>
    public class SubitemClickEventArgs : System.EventArgs
    {
        ListViewItem _item;
        int _subitemIndex = -1;

        public SubitemClickEventArgs(ListViewItem item, int subitem)
            : base()
        {
            _subitemIndex = subitem;
            _item = item;
        }

        public int Subitem
        {
            get { return _subitemIndex; }
        }
        public ListViewItem Item
        {
            get { return _item; }
        }
    }
    #endregion SubitemClickEventArgs
    #region ValidEditEventArgs
    /// <summary>
    /// Passed to ValidEdit handlers. Text and Canceled are fixed at creation, while Accept may be
    /// cleared by a handler to reject the edit.
    /// </summary>
    public class ValidEditEventArgs : System.EventArgs
    {
        bool _canceled;
        string _text = string.Empty;
        bool _accept = true;

        public ValidEditEventArgs(string text, bool accept, bool canceled)
        {
            _text = text;
            _accept = accept;
            this._canceled = canceled;
        }
        public string Text
        {
            get { return this._text; }
        }
        public bool Accept
        {
            get { return this._accept; }
            set { _accept = value; }
        }
        public bool Canceled
        {
            get { return this._canceled; }
        }

    }
    #endregion ValidEditEventArgs
}
