/*
 * Extends the WinForms ListView with AF-specific column visibility, sorting and check-box
 * behaviour. The constructor installs a ListViewColumnSorter as the item sorter, wires the
 * column-click, label-edit, import and refresh handlers, and builds a hidden drop-down button
 * whose context menu shows or hides columns. Hiding a column stores its width in mLastColumnWidth
 * and sets the width to 0, and showing it reads that width back; VisibleColumnCount therefore
 * counts any column wider than 0 as visible. Sorting uses two flags, mAllowSorting (requested) and
 * mSortingIsAllowed (in effect); while DelayApplyingSort is set, turning sorting on waits for
 * CheckTheSorting to bring the two flags back in line. The mSyncing flag marks bulk
 * checked/selected updates so SetSelectAllColumnState skips them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Win32;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Displays the results of searches.
    /// </summary>
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        #region Constants
        /// <summary>
        /// Caption.
        /// </summary>
        private const string kCaption = "Error";

        /// <summary>
        /// Starting number of EventHandles.
        /// </summary>
        private const int kiStartingEventHandlerCount = 1;

        /// <summary>
        /// Minimum width of columns.
        /// </summary>
        private const int mMinimumColumnWidth = 90;

        /// <summary>
        /// String for registry for column width data.
        /// </summary>
        private const string ksDataColumnsIdentityString = "DataColumns";

        /// <summary>
        /// Format used to saved column visibility
        /// </summary>
        private const string kVisibilityColumnsFormat = @"AFListView_{0}\ColumnVisibility";
        #endregion Constants

        #region Members

        /// <summary>
        /// the read only property for the entire control
        /// </summary>
        private bool mbReadOnly = false;

        /// <summary>
        /// Starting value of both sorting flags, mAllowSorting and mSortingIsAllowed, and the
        /// designer default of AllowSorting.
        /// </summary>
        private const bool kAllowSorting = true;

        /// <summary>
        /// Control for changing sort column/direction.
        /// </summary>
        private ListViewColumnSorter mLvwColumnSorter = null;

        /// <summary>
        /// The list behind the view: GetListObject returns it, and AppendToList only adds to it
        /// when it is non-null and its type matches the incoming list.
        /// </summary>
        private IList mCollection = null;

        /// <summary>
        /// Key into mSearchColumns, so each collection identity keeps its own column visibility
        /// list.
        /// </summary>
        private AFIdentity mCollectionIdentity;

        private object mAFContext = null;

        private string mAFPath = null;

        private object mAFFilter = null;

        private ArrayList mFilterItems = new ArrayList();

        private bool mbRefreshAll = false;

        private bool mbUpdateLastColumn = false;

        private bool mbInitializing = false;

        private bool mbShowPath = false;

        private bool mbIsParentList = false;

        private bool mbShowNameOnly = false;

        private bool mAddingColumn = false;

        private bool mInsertActive = false;

        private bool mbIsSecurityReadOnly = false;

        private bool mTimerArmed = false;

        private string mBaseRegistryString = null;

        private object mCollectionParent = null;

        private object mNextSelectionAfterRemove = null;

        private AFListPage mAFListPage = null;

        private AFSearchBase mEventAFSearch = null;

        private AFSearchBase mAFSearchBase = null;

        private bool mDoDragStarted;

        private HybridDictionary mEventHandlerObjects = new HybridDictionary();

        private HybridDictionary mConnectChangedEventHandlerObjects = new HybridDictionary();

        private bool mLoadComplete = false;

        private HybridDictionary mListViewItemList = new HybridDictionary();

        private object mInitiallySelectedItem = null;

        private string mRegistryID = string.Empty;

        private object mSavedSelection = null;

        private object mMenuItemSelection = null;

        private string mContinueTitle = Properties.Resources.TITLE_Continue;

        private string mContinueCheckBoxText = Properties.Resources.Q_DontShowDialogAgain;

        private bool mRenameSelection = false;

        private List<bool> mInitializingStates = new List<bool>();

        private List<InstanceAndElementType> mElementTypes = new List<InstanceAndElementType>();

        private List<InstanceAndElementType> mInstanceAndElementTypes = new List<InstanceAndElementType>();

        private LinkLabel linkMore;

        private ToolTip toolTip;

        private IContainer components;

        /// <summary>
        /// The list of the columns that should be sorted as numerically
        /// </summary>
        private List<int> mNumericSortColumns = new List<int>();

        private List<int> mTagSortColumns = new List<int>();

        /// <summary>
        /// The list of the columns that should be sorted alphanumerically
        /// </summary>
        private List<int> _mAlphaNumericSortColumns = new List<int>();

        private string mRowFilter = string.Empty;

        private DateTime mDragStart = DateTime.MinValue;
        
        private Rectangle mDragBoxFromMouseDown = Rectangle.Empty;

        private List<ObjectChanges> refreshEvents = new List<ObjectChanges>();

        private int mSavedIndex = -1;

        private bool mInLabelEdit = false;

        private bool _systemSupportsObject = true;

        private List<ListViewItem> selectedItemList = new List<ListViewItem>();

        private object bufferStatusLock = new object();

        /// <summary>
        /// Captures the data values of a point.
        /// </summary>
        private bool mGetPointDataValues = true;
        /// <summary>
        /// Backing field for Forward; starts true.
        /// </summary>
        private bool mForward = true;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OSIsoft.AF.UI.AFListView"/> class.
        /// </summary>
        public AFListView()
        {
            // One sorter object is kept in mLvwColumnSorter and also assigned as
            // ListViewItemSorter, so both names refer to the same instance.
            mLvwColumnSorter = new ListViewColumnSorter();
            this.ListViewItemSorter = mLvwColumnSorter;
            this.ColumnClick += new ColumnClickEventHandler(listResults_ColumnClick);
            this.FullRowSelect = true;
            this.View = View.Details;
            this.HideSelection = false;
            this.SmallImageList = AFImageList.ImageListAFObject20;
            this.SnapLastColumnToListView = true;
            this.ShowItemToolTips = true;
            TreatDoubleClickAsShowProperties = false;
            base.AllowDrop = true;
            // Runs before labelHelp and linkMore are used just below.
            InitializeComponent();
            this.Controls.Add(labelHelp);             //Make sure the label is above the list.

            linkMore.LinkClicked += new LinkLabelLinkClickedEventHandler(link_Click);

            // ReadOnly is read only once here: label editing and both label-edit handlers are
            // wired only if it is false at construction, and the LabelEdit setter afterwards still
            // masks any request with !ReadOnly.
            if (!ReadOnly)
            {
                base.LabelEdit = true;
                this.BeforeLabelEdit += new LabelEditEventHandler(AFListView_BeforeLabelEdit);
                this.AfterLabelEdit += new LabelEditEventHandler(AFListView_AfterLabelEdit);
            }
            // Double buffering lowers flicker when rows and owner-drawn headers repaint.
            DoubleBuffered = true;

            ElementTypes = AFHelper.GetElementTypes();
            InstanceAndElementTypes = AFHelper.GetElementAndInstanceTemplateTypes();

            this.HideSelection = false;

            // These handlers stay attached to the shared AFOperations.AFControlEventManager until
            // they are removed, so they can still be raised after this control is gone.
            AFOperations.AFControlEventManager.RefreshEvent += new AFControlEventManager.RefreshEventHandler(AFControlEventManager_RefreshEvent);
            AFOperations.AFControlEventManager.ImportEvent += new AFControlEventManager.ImportEventHandler(AFControlEventManager_ImportEvent);

            // The drop-down button must exist before anything reads
            // afDropDownAttributeValueColumns. SetSelectAllColumnState then returns at once unless
            // SelectAllCheckBox is already true.
            AddDropDownButton();
            SetSelectAllColumnState();
        }
        #endregion Constructors

        /// <summary>
        /// Sorting state the caller asked for through AllowSorting.
        /// </summary>
        private bool mAllowSorting = kAllowSorting;
        
        /// <summary>
        /// Sorting state in effect; while DelayApplyingSort is set it may lag behind mAllowSorting
        /// until CheckTheSorting runs.
        /// </summary>
        private bool mSortingIsAllowed = kAllowSorting;

        private bool mSelectTheNextControl;

        private bool mChangingColumnVisibility;

        private bool mHasAnnotationsColumn;

        private bool mShowColumnVisibilityDropDown;

        /// <summary>
        /// Created on first use; maps a column key to the last positive width it had before
        /// HideColumn set it to 0.
        /// </summary>
        private Dictionary<string, int> mLastColumnWidth;

        private bool mDelayApplyingSort;
        private bool mSelectAllCheckBox;

        private bool mSelectAllColumnState;

        private bool mSyncCheckedandSelected = false;

        /// <summary>
        /// True while checked/selected states are being changed in bulk; SetSelectAllColumnState
        /// returns early while it is set.
        /// </summary>
        private bool mSyncing;

       internal bool GetPointDataValues
        {
            get { return mGetPointDataValues;  }
            set { mGetPointDataValues = value; }
        }

        /// <summary>
        /// Sets the select-all header state to whether every item is checked, and repaints only
        /// when that state changes. Example: 5 items with 5 checked gives true, 5 items with 4
        /// checked gives false. Nothing happens when SelectAllCheckBox is off or during a bulk
        /// sync.
        /// </summary>
        void SetSelectAllColumnState()
        {
            if (SelectAllCheckBox == false)
                return;
            if (mSyncing)
                return;

            // An empty list has 0 checked of 0 items, so it counts as all checked.
            bool checkStatus = (this.CheckedItems.Count == this.Items.Count);
            if (SelectAllColumnState != checkStatus)
            {
                SelectAllColumnState = checkStatus;
                base.Refresh();
            }
        }

        /// <summary>
        /// Null when no select-all click is pending; ApplyCheckedToAllRows resets it to null when
        /// it finishes.
        /// </summary>
        private bool? SelectAllCheckBoxChecked = null;

        /// <summary>
        /// Sets Checked and Selected together on every row inside BeginUpdate/EndUpdate. The
        /// finally block clears mSyncing, resets SelectAllCheckBoxChecked and ends the update even
        /// if a row throws, and it repaints once at the end.
        /// </summary>
        void ApplyCheckedToAllRows(bool allCheckedOrUnChecked)
        {
            try
            {
                mSyncing = true;
                BeginUpdate();
                  
                foreach (ListViewItem item in this.Items)
                {
                    item.Checked = allCheckedOrUnChecked;
                    item.Selected = allCheckedOrUnChecked;
                }     

                SelectAllColumnState = allCheckedOrUnChecked;
                 
                // Raised once for the whole batch and not once for each row.
                CallItemsChanged = true;
            }

            finally
            {
                mSyncing = false;
                SelectAllCheckBoxChecked = null;
                this.EndUpdate();
                base.Refresh();
            }
        }

        /// <summary>
        /// Builds the column-visibility button only once; the null check at the top makes later
        /// calls return at once, so the ItemClicked handler is attached only once as well.
        /// </summary>
        private void AddDropDownButton()
        {
            if (afDropDownAttributeValueColumns != null)
                return;
            
            try
            {
                afDropDownAttributeValueColumns = new AFDropDownButtonCtrl();
                afDropDownAttributeValueColumns.AccessibleName = OSIsoft.AF.UI.Properties.NonTranslatable.AC_DropDownButton;
                afDropDownAttributeValueColumns.Anchor = AnchorStyles.Right | AnchorStyles.Top;
                afDropDownAttributeValueColumns.Margin = new Padding(0, 0, 0, 0);
                afDropDownAttributeValueColumns.Size = new Size(18, 18);
                afDropDownAttributeValueColumns.TabIndex = 32767;
                afDropDownAttributeValueColumns.Name = "afDropDownAttributeValueColumns";
                afDropDownAttributeValueColumns.AccessibleRole = AccessibleRole.PushButton;
                afDropDownAttributeValueColumns.ButtonText = string.Empty;
                afDropDownAttributeValueColumns.BackColor = Color.Transparent;
                afDropDownAttributeValueColumns.TransparentColor = Color.Magenta;
                afDropDownAttributeValueColumns.ToggleOpenClose = true;
                afDropDownAttributeValueColumns.DropDownContextMenuStrip = contextMenuStripShowColumnVisibility;
                // Places the button in the top-right corner of the client area, and the Right|Top
                // anchor keeps it there on resize. Example: client width 300 and button width 18
                // give x = 282.
                afDropDownAttributeValueColumns.Location = new System.Drawing.Point(this.ClientSize.Width - afDropDownAttributeValueColumns.Width, 0);
                afDropDownAttributeValueColumns.TabStop = false;
                afDropDownAttributeValueColumns.UseSettingsIconWithDropdown = true;
                // Starts hidden; the item-click handler later sets Visible from
                // ShowColumnVisibilityDropDown.
                afDropDownAttributeValueColumns.Visible = false;
                this.Controls.Add(afDropDownAttributeValueColumns);
                afDropDownAttributeValueColumns.BringToFront();
                contextMenuStripShowColumnVisibility.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStripShowColumnVisibility_ItemClicked);
            }
            catch (System.Exception)
            { }
        }

        protected bool SelectTheNextControl
        {
            get { return mSelectTheNextControl;  }
            set { mSelectTheNextControl = value; }
        }

        protected bool Forward
        {
            get { return mForward; }
            set { mForward = value; }
        }

        /// <summary>
        /// Counts columns with a width above 0. HideColumn sets a hidden column's width to 0, so
        /// hidden columns are not counted. With no columns the result is 0.
        /// </summary>
        int VisibleColumnCount()
        {
            if (this.Columns == null || this.Columns.Count <= 0)
                return 0;

            int count = 0;

            foreach(ColumnHeader column in this.Columns)
            {
                if (column == null)
                    continue;

                if (column.Width > 0)
                    ++count;
            }

            return count;
        }

        /// <summary>
        /// Toggles the column named by the clicked menu item's Tag, saves the new state in the
        /// search column list under GetSearchColumnKey(), and refuses to hide the last visible
        /// column.
        /// </summary>
        void contextMenuStripShowColumnVisibility_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem is not ToolStripMenuItem menuItem)
                return;
            try
            {
                mChangingColumnVisibility = true;
                // The button is hidden while the columns change; the finally block restores it
                // even after the early return below.
                afDropDownAttributeValueColumns.Visible = false;
                // The menu item shows the current state, so a click asks for its inverse.
                bool checkedState = !menuItem.Checked;
                // Example: with 2 visible columns, hiding one passes the check. With 1 visible
                // column, hiding it shows the error and returns without changing the item or the
                // column.
                if (VisibleColumnCount() <= 1 && !checkedState)
                {
                    DrawingHelper.DisplayErrorMessage(this, null, null, Properties.Resources.ERR_AtLeastOneVisibleColumnMustBeChecked);
                    return;
                }
                menuItem.Checked = checkedState;
                // Tag must hold the column key that Columns.IndexOfKey matches in
                // FindColumnHeader; a null or empty Tag only flips the menu check.
                string columnName = menuItem.Tag as string;
                if (!string.IsNullOrEmpty(columnName))
                {
                    if (checkedState)
                        ShowColumn(columnName);
                    else
                        HideColumn(columnName);

                    // When the identity has no stored list, a new SearchColumnList is returned
                    // that is not placed in mSearchColumns; the change is still written through
                    // SaveSearchColumns.
                    SearchColumnList searchColumns = GetSearchColumnList();
                    SearchColumn column = searchColumns.Find(columnName);
                    if (column == null)
                    {
                        column = new SearchColumn(columnName, checkedState, checkedState);
                        searchColumns.Add(column);
                    }
                    else
                    {
                        column.Checked = checkedState;
                        column.Visible = checkedState;
                    }
                    string searchKey = GetSearchColumnKey();
                    searchColumns.SaveSearchColumns(searchKey, searchColumns);
                    // Only after showing a column are the saved widths reapplied; hiding leaves
                    // the other columns' widths as they are.
                    if (checkedState)
                        RestoreColumnWidths();
                }
            }
            catch (System.Exception)
            { }
            finally
            {
                // Runs on every exit, including the error return and a swallowed exception. It
                // also sets UpdateLastColumn so the last column's width is updated.
                afDropDownAttributeValueColumns.Visible = ShowColumnVisibilityDropDown;
                mChangingColumnVisibility = false;
                UpdateLastColumn = true;
            }
        }

        /// <summary>
        /// Creates mSearchColumns on first use and returns the list stored for mCollectionIdentity,
        /// or a fresh list that is not stored.
        /// </summary>
        private SearchColumnList GetSearchColumnList()
        {
            if (mSearchColumns == null)
                mSearchColumns = new Dictionary<AFIdentity, SearchColumnList>();

            SearchColumnList columns = null;
            if (mSearchColumns.ContainsKey(mCollectionIdentity))
                columns = mSearchColumns[mCollectionIdentity];
            else
                columns = new SearchColumnList();

            return columns;
        }

        /// <summary>
        /// The visible button is disabled while Focus() runs so it cannot take the focus, and the
        /// finally block enables it again even if Focus throws.
        /// </summary>
        protected void SetFocusHere()
        {
            try
            {
                if (afDropDownAttributeValueColumns.Visible)
                    afDropDownAttributeValueColumns.Enabled = false;
                this.Focus();
            }
            finally
            {
                if (afDropDownAttributeValueColumns.Visible)
                    afDropDownAttributeValueColumns.Enabled = true;
            }
        }

        /// <summary>
        /// Read from Control.ModifierKeys, which is the keyboard state at the time of the call and
        /// not the modifiers of the key being processed.
        /// </summary>
        protected bool AltOn
        {
            get { return (ModifierKeys & Keys.Alt) != 0; }
        }
        protected bool ShiftOn
        {
            get { return (ModifierKeys & Keys.Shift) != 0; }
        }
        protected bool ControlOn
        {
            get { return (ModifierKeys & Keys.Control) != 0; }
        }
        static internal Keys StripModifierKeys(Keys keyData, bool stripAlt)
        {
            return AFBaseUserControl.StripModifierKeys(keyData, stripAlt);
        }

        /// <summary>
        /// True when linkMore or any non-null entry in mAddedLinks is visible. While such a link
        /// shows, ProcessDialogKey leaves Tab to the base class.
        /// </summary>
        bool EmptyLinksVisible
        {
            get
            {
                bool linkVisible = linkMore.Visible;
                if (!linkVisible && mAddedLinks != null && mAddedLinks.Count > 0)
                {
                    foreach(LinkLabel linkAdded in mAddedLinks)
                    {
                        if (linkAdded == null)
                            continue;
                        if (linkAdded.Visible)
                            return true;
                    }
                }
                return linkVisible;
            }
        }


        /// <summary>
        /// Adds Tab and Shift+Tab moves between the list and the visible column button when no
        /// links are shown. Any other key, or Tab in any other state, goes to the base class.
        /// </summary>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Cursor cur = this.Cursor;            
            // Alt is left in place (stripAlt false); Shift is read separately through ShiftOn
            // below.
            var keyDataStrip = StripModifierKeys(keyData, false);
            if (keyDataStrip == Keys.Tab && afDropDownAttributeValueColumns.Visible && !EmptyLinksVisible)
            {
                if (!this.ShiftOn && !afDropDownAttributeValueColumns.ContainsFocus)
                {
                    afDropDownAttributeValueColumns.SetFocusAndMakeActive();
                    return true;    // indicate that you handled this keystroke
                }
                else if (this.ShiftOn && afDropDownAttributeValueColumns.ContainsFocus)
                {
                    SetFocusHere();
                    return true;    // indicate that you handled this keystroke
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Focus reached by Shift+Tab while the button is visible goes straight to the button;
        /// otherwise SetFocusHere keeps it on the list.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (ShiftOn && afDropDownAttributeValueColumns.Visible && User32.IsKeyPressed(Keys.Tab))
                afDropDownAttributeValueColumns.SetFocusAndMakeActive();
            else if (this.ContainsFocus)
                SetFocusHere();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can edit the labels of items in the control.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets a value indicating whether the user can edit the labels of items in the control.")]
        [Category("AF")]
        public new bool LabelEdit
        {
            get
            {
                return base.LabelEdit;
            }
            set
            {
                // Label editing is never turned on for a read-only control. Example: ReadOnly true
                // and value true give false.
                base.LabelEdit = value && !ReadOnly;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether clicking an item selects all of its sub-items.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets a value indicating whether clicking an item selects all of its sub-items.")]
        [Category("AF")]
        public new bool FullRowSelect
        {
            get
            {
                return base.FullRowSelect;
            }
            set
            {
                base.FullRowSelect = value;
            }
        }

        /// <summary>
        /// Set true in the constructor.
        /// </summary>
        internal bool SnapLastColumnToListView { get; set; }

        internal bool TreatDoubleClickAsShowProperties { get; set; }

        internal bool HasAnnotationsColumn
        {
            get { return mHasAnnotationsColumn; }
            set
            {
                    mHasAnnotationsColumn = value;
            }
        }

        /// <summary>
        /// Displays a drop down button to show/hide column visibility
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        internal bool ShowColumnVisibilityDropDown
        {
            get { return mShowColumnVisibilityDropDown;  }
            // Turning the drop-down on also turns OwnerDraw on; turning it off leaves OwnerDraw as
            // it is.
            set 
            { 
                mShowColumnVisibilityDropDown = value;
                if (value)
                    OwnerDraw = true;
            }
        }

        /// <summary>
        /// Resets the columns back to the default order
        /// </summary>
        internal void RestoreDefaultColumns()
        {
            // Does nothing unless a list is stored for the current identity. If one is, it deletes
            // the saved key and replaces the in-memory list with an empty one.
            if (mSearchColumns == null || mSearchColumns.Count <= 0)
                return;
            if (!mSearchColumns.ContainsKey(mCollectionIdentity))
                return;

            try
            {
                SearchColumnList searchColumns = new SearchColumnList();
                SearchColumnList.DeleteKey(GetSearchColumnKey());
                mSearchColumns[mCollectionIdentity] = new SearchColumnList();
            }
            catch (System.Exception)
            {}
        }

        /// <summary>
        /// Ignores an empty name and widths of 0 or less. Hiding a column that is already 0 wide
        /// therefore keeps its earlier remembered width.
        /// </summary>
        private void AddColumnWidth(string name, int width)
        {
            if (string.IsNullOrEmpty(name))
                return;
            if (width <= 0)
                return;

            if (mLastColumnWidth == null)
                mLastColumnWidth = new Dictionary<string, int>();
            mLastColumnWidth[name] = width;
        }

        /// <summary>
        /// Return the default column width
        /// </summary>
        private int GetDefaultColumnWidth()
        {
            // The width is split evenly over all columns, hidden ones included. Example: client
            // width 600 and 4 columns give 150; with no columns the result is 20.
            const int kLinkLeft = 20;
            if (Columns == null || Columns.Count <= 0)
                return kLinkLeft;
            return (this.ClientSize.Width / Columns.Count);
        }

        /// <summary>
        /// Get the column width from the dictionary, or if does not exist the default
        /// </summary>
        private int GetLastColumnWidth(string name)
        {
            // Uses the remembered width when there is one, and the even share from
            // GetDefaultColumnWidth otherwise.
            int defaultWidth = GetDefaultColumnWidth();
            if (string.IsNullOrEmpty(name))
                return defaultWidth;

            if (mLastColumnWidth == null || !mLastColumnWidth.ContainsKey(name))
                return defaultWidth;
            return mLastColumnWidth[name];
        }

        /// <summary>
        /// Like GetLastColumnWidth but with no fallback: it returns false and width 0 when nothing
        /// is remembered.
        /// </summary>
        private bool LastColumnWidthsContain(string name, out int width)
        {
            width = 0;
            if (string.IsNullOrEmpty(name))
                return false;

            if (mLastColumnWidth == null || !mLastColumnWidth.ContainsKey(name))
                return false;

            width = mLastColumnWidth[name];
            return true;
        }

        /// <summary>
        /// Hides the named column
        /// </summary>
        /// <param name="columnName">Name of column</param>
        internal bool HideColumn(string columnName)
        {
            // SaveInitializingState(true) is paired with RestoreInitializingState in finally, so
            // every exit restores the state, the early returns included.
            try
            {
                SaveInitializingState(true);
                if (string.IsNullOrEmpty(columnName))
                    return false;
                if (Columns == null || Columns.Count <= 0)
                    return false;
                ColumnHeader header = FindColumnHeader(columnName);
                if (header == null)
                    return false;
                // The width must be saved before it is zeroed, or ShowColumn would bring the
                // column back at the default share.
                AddColumnWidth(columnName, header.Width);
                header.Width = 0;
                return true;
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Shows the named column
        /// </summary>
        /// <param name="columnName">Name of column</param>
        internal bool ShowColumn(string columnName)
        {
            try
            {
                SaveInitializingState(true);
                if (string.IsNullOrEmpty(columnName))
                    return false;
                if (Columns == null || Columns.Count <= 0)
                    return false;
                ColumnHeader header = FindColumnHeader(columnName);
                if (header == null)
                    return false;
                // Uses the remembered width or the default share; the remembered entry is kept, so
                // later show/hide cycles reuse it.
                header.Width = GetLastColumnWidth(columnName);
                return true;
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Looks the column up by key (ColumnHeader.Name) through IndexOfKey, which returns -1 when
        /// no column matches; null is returned for that case.
        /// </summary>
        private ColumnHeader FindColumnHeader(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (Columns == null || Columns.Count <= 0)
                return null;
            int index = Columns.IndexOfKey(name);
            if (index >= 0)
                return Columns[index];
            return null;
        }

        internal bool DelayApplyingSort
        {
            get { return mDelayApplyingSort; }
            set { mDelayApplyingSort = value; }
        }

        bool SortingIsAllowed
        {
            get { return mSortingIsAllowed; }
            set { mSortingIsAllowed = value; }
        }

        internal bool SelectAllColumnState
        {
            get { return mSelectAllColumnState; }
            set { mSelectAllColumnState = value; }
        }

        /// <summary>
        /// Gets or sets the flag to allow or prevent adding a selectallcheckbox
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Adds a select all/none checkbox in the first header area.")]
        [Category("AF")]
        internal bool SelectAllCheckBox
        {
            get { return mSelectAllCheckBox; }
            set
            {
                mSelectAllCheckBox = value;
            }
        }

        /// <summary>
        /// Gets or sets the flag to allow or prevent syncing between checked and selected
        /// </summary>
        /// <remarks>This property should not be used when multi selection is on.</remarks>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Syncs whether an item is selected and checked.")]
        [Category("AF")]
        internal bool SyncCheckedandSelected
        {
            get { return mSyncCheckedandSelected; }
            // Any assignment, even false, makes every item's Checked follow its Selected state.
            set 
            {
                mSyncCheckedandSelected = value; 
                SyncSelectedItemsToCheckedItemsOnAllItems();
            }
        }

        /// <summary>
        /// Makes Selected follow Checked on every item under mSyncing, then raises one
        /// selection-changed notification with null EventArgs.
        /// </summary>
        internal void SyncCheckedtoSelectedItemsItemsOnAllItems()
        {
            mSyncing = true;
                       
            foreach (ListViewItem item in this.Items)           
                item.Selected = item.Checked;
                        
            mSyncing = false;
            
            base.OnSelectedIndexChanged(null);
        }

        /// <summary>
        /// Reverse direction of the method above: Checked follows Selected. It also repaints so the
        /// check boxes show the new states.
        /// </summary>
        void SyncSelectedItemsToCheckedItemsOnAllItems()
        {
            mSyncing = true;
                       
            foreach (ListViewItem item in this.Items)           
                item.Checked = item.Selected;
                        
            mSyncing = false;
            
            base.OnSelectedIndexChanged(null);
            base.Refresh();
        }

       

        /// <summary>
        /// Gets or sets the flag to allow or prevent sorting on the list.
        /// </summary>
        [DefaultValue(kAllowSorting)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the flag to allow or prevent sorting on the list.")]
        [Category("AF")]
        public new bool AllowSorting
        {
            // While DelayApplyingSort is set, reports the effective flag, which can still be false
            // after sorting was asked for.
            get
            {
                if (DelayApplyingSort)
                    return SortingIsAllowed;
                else
                    return mAllowSorting;
            }
            set
            {
                // True only for a false-to-true change of the requested value.
                bool bAllowSortingChanged = (mAllowSorting == false && value == true);
                // Disabling takes effect at once. While sorting is delayed, enabling leaves
                // SortingIsAllowed false until CheckTheSorting runs.
                if (!DelayApplyingSort || (value == false))
                    SortingIsAllowed = value;
                if (value == false)
                {
                    // The current sorter is kept in ListComparer so CheckTheSorting can put it
                    // back.
                    ListComparer = ListViewItemSorter;
                    ListViewItemSorter = null;
                }
                mAllowSorting = value;
                UpdateSorter(bAllowSortingChanged);
                // Example: with DelayApplyingSort set, AllowSorting false then true leaves
                // SortingIsAllowed false and sets CheckSorting, which calls SetPostProcessEvent.
                // CheckTheSorting later copies true into mSortingIsAllowed and passes changed =
                // true to UpdateSorter.
                if (DelayApplyingSort)
                    CheckSorting = value;
            }
        }

        internal bool AllowColumnSorting
        {
            get { return mAllowColumnSorting; }
            set { mAllowColumnSorting = value; }
        }

        /// <summary>
        /// Gets or sets the ListViewItemSorter
        /// </summary>
        protected IComparer ListComparer
        {
            get { return mListComparer;  }
            set { mListComparer = value; }
        }

        /// <summary>
        /// Used to change the sorting
        /// </summary>
        protected bool CheckSorting
        {
            get { return mCheckSorting; }
            // Setting true calls SetPostProcessEvent; setting false only clears the flag.
            set 
            { 
                mCheckSorting = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Checks whether the sorting needs to be updgraded or disabled
        /// </summary>
        protected void CheckTheSorting()
        {
            // Puts a parked comparer back and makes the effective sorting flag equal to the
            // requested one. It saves Sorting, sets it to None while the work runs, and restores
            // it at the end.
            bool disallowSorting = false;
            SortOrder sortingOrder = this.Sorting;
            try
            {
                this.Sorting = SortOrder.None;
                if (ListComparer != null)
                {
                    ListViewColumnSorter listSort = ListComparer as ListViewColumnSorter;
                    if (listSort != null)
                    {
                        disallowSorting = listSort.DisallowSorting;
                        // The comparer's DisallowSorting is raised around the reassignment, and
                        // the earlier value is put back in finally.
                        listSort.DisallowSorting = true;
                    }
                    ListViewItemSorter = ListComparer;
                }
                // Reports a change only when sorting goes from not in effect to requested.
                bool bAllowSortingChanged = ((mSortingIsAllowed == false) && mAllowSorting);
                mSortingIsAllowed = mAllowSorting;
                UpdateSorter(bAllowSortingChanged);
            }
            catch (System.Exception)
            { }
            finally
            {
                // Runs even after a swallowed exception: it restores DisallowSorting, clears
                // ListComparer so the parked sorter is used only once, and restores the saved
                // Sorting last.
                if (ListComparer is ListViewColumnSorter listSort)
                    listSort.DisallowSorting = disallowSorting;

                ListComparer = null;
                this.Sorting = sortingOrder;
            }
        }

        internal object GetListObject()
        {
            return mCollection;
        }

        /// <summary>
        /// Adds the items of list to the view through AddTheItem and to mCollection. It does
        /// nothing for a null or empty list or a null mCollection.
        /// </summary>
        internal void AppendToList(IList list)
        {
            if (list == null)
                return;
            if (list.Count <= 0)
                return;

            IList listItems = mCollection;

            if (listItems == null)
                return;
            try
            {
                // Two IAFList lists must have the same ItemIdentity. Otherwise the runtime types
                // must match exactly, or the incoming list must be a List<AFValue>.
                if (list is IAFList && listItems is IAFList)
                {
                    if (((IAFList)list).ItemIdentity != ((IAFList)listItems).ItemIdentity)
                        return;
                }
                else if (list.GetType() != listItems.GetType() && typeof(List<AFValue>) != list.GetType())
                    return;

                foreach(var item in list)
                {
                    AddTheItem(item);
                    try 
                    {
                        // An AFValue is stored in mCollection as its PIPoint. Example: appending a
                        // List<AFValue> of 3 values adds 3 PIPoint objects.
                        if (item is AFValue value)
                            listItems.Add(value.PIPoint);
                        else
                            listItems.Add(item);
                    }
                    catch (System.Exception)
                    { }
                }
            }
            catch (System.Exception)
            { }
        }

        private string mColumnWidthRegistryKey = null;

        /// <summary>
        /// Gets or sets the string used to save and restore column width data.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the string used to save and restore column width data.")]
        [Category("AF")]
        internal string ColumnWidthRegistryKey
        {
            get { return mColumnWidthRegistryKey;  }
            set { mColumnWidthRegistryKey = value; }
        }

        bool mUseCategoryDisplay = false;

        /// <summary>
        /// Gets or sets the flag indicating the display is a category display for the appropriate AF objects.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the flag indicating the display is a category display for the appropriate AF objects.")]
        [Category("AF")]
        internal bool UseCategoryDisplay
        {
            get { return mUseCategoryDisplay;  }
            set { mUseCategoryDisplay = value; }
        }

        /// <summary>
        /// Force the columns to use what has been saved in the registry.
        /// </summary>
        internal void RestoreTheColumnWidths()
        {
            RestoreColumnWidths();
        }

        bool mClearTheHighlightedRows = false;

        /// <summary>
        /// Gets or sets the flag requesting that the highlighted rows be cleared.
        /// </summary>
        protected bool ClearTheHighlightedRows
        {
            get { return mClearTheHighlightedRows; }
            set 
            { 
                // Setting true calls SetPostProcessEvent; the clearing itself is left to that
                // step.
                mClearTheHighlightedRows = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Clears all highlighted rows.
        /// </summary>
        public void ClearAllHighlightedRows()
        {
            // Only raises the request flag; rows are not cleared here.
            ClearTheHighlightedRows = true;
        }

        /// <summary>
        /// Gets whether the list has any selected items.
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ListHasSelectedItems
        {
            // True when at least one index is selected.
            get { return SelectedIndices.Count > 0; }
        }

        /// <summary>
        /// Occurs when an import has completed; requests a refresh of the whole list.
        /// </summary>
        /// <param name="sender">The object calling the event.</param>
        /// <param name="e">The EventArgs of the event.</param>
        private void AFControlEventManager_ImportEvent(object sender, EventArgs e)
        {
            // Only sets RefreshAll; the refresh itself happens where that property is handled.
            try
            {
                RefreshAll = true;
            }
            catch (Exception)
            {
                // Nothing to do. If we fail, it is likely because this object is disposed.
            }
        }

    }//end class
}//end namespace
