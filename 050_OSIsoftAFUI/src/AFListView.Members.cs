using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Fields, properties and events of the AFListView that the other parts of the class use.
    /// </summary>
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        #region Constants

        /// <summary>Width of the icon columns (locked, annotated) of event frame and case lists.</summary>
        private const int kBitmapWidth = 22;

        /// <summary>
        /// Delay in milliseconds of the link check after a change; it lets the change finish before the
        /// empty-list links are rebuilt. Also the number of parent levels loaded when paths are shown.
        /// </summary>
        private const int kLinksTimeInterval = 10;

        /// <summary>Number of queued change events above which the whole list is reloaded instead.</summary>
        private const int maxRefreshItems = 100;

        #endregion

        #region Fields

        // Header and cell icons of event frame and case lists, cloned from the grid image list.
        private Image mClosedImage;
        private Image mCapturedImage;
        private Image mClosedAndCapturedImage;
        private Image mAnnotatedImage;

        // Column visibility choices per collection identity.
        private Dictionary<AFIdentity, SearchColumnList> mSearchColumns;

        // Background workers that read the buffer status of PI Data Archives.
        private AbortableBackgroundWorker[] workers;
        private bool workersRemaining = true;
        private List<ItemPIServerPair> itemPISystemPairsToCheck;
        private bool inRefresh;

        // Searches whose events this list follows.
        private HashSet<AFBaseSearches> mAFBaseSearchesEvents;
        private HashSet<AFSearchBase> mAFSearchBaseEvents;

        // Filtering: the rows shown before the filter (FilterItems) and the tags that passed it.
        private List<ListViewItem> mFilterRows;
        private List<object> mFilteredListRows;
        private bool appliedFilter;
        private ListViewItemCollectionHolder mPreviousItems;

        // Timers of the empty-list links and of the column visibility button.
        private System.Windows.Forms.Timer mLinksTimer;
        private System.Windows.Forms.Timer mShowColumnVisibilityButtonTimer;
        private List<LinkLabel> mAddedLinks;
        private bool mCheckTheLinksButtons;
        private bool mDisallowEmptyListLinks;

        // In-place editing of a sub item.
        private Control _editingControl;
        private ListViewItem _editItem;
        private int _editSubItem = -1;
        private bool mbCurrentlyEnding;
        private bool? beforeEditFired;
        private bool firstClick;

        // Checked/selected synchronisation.
        private Array previousCollection;
        private bool itemChecked;

        // Rows waiting to be added to Items on the next post process.
        private List<ListViewItem> mItems;

        private ComboResourceCollection mAFStatusCollection;
        private static List<string> mAFPIPointAttributes;
        private Font mItalicFont;

        // Post processing requests.
        private bool mbPostProcessEventSet;
        private bool mbInPostProcess;
        private bool mCallItemsChanged;
        private bool mCallSelectionChanged;
        private int mEnsureVisibleIndex = -1;
        private object mEnsureVisibleTag;

        // Sorting.
        private bool mListIsSorted;
        private int mDefaultSortColumn;
        private bool mAllowColumnSorting = true;
        private IComparer mListComparer;
        private bool mCheckSorting;
        private int mSavedSortColumn = -1;
        private SortOrder mSavedSortOrder = SortOrder.None;

        private bool mFilterChecked;
        private bool mExcludePISystems;
        private bool mRefreshBufferStatus = true;
        private bool mPIServerAndSystemCollection;
        private bool mPIPointCollection;

        // Drawing options.
        private bool mDrawHighContrastBackground;
        private bool mDrawIndeterminateCheckBoxes;
        private HashSet<object> mIndeterminateTags;
        private bool mDetermineMinimumTextWidth;

        // Designer controls.
        private AFDropDownButtonCtrl afDropDownAttributeValueColumns;
        private ContextMenuStrip contextMenuStripShowColumnVisibility;
        private Label labelHelp;

        #endregion

        #region Events

        /// <summary>Raised when an edit started with <see cref="StartEditing"/> changed the text of a sub item.</summary>
        public event EventHandler<SubitemClickEventArgs> SubitemChanged;

        /// <summary>Raised when the user clicks a sub item of a selected row (in details view).</summary>
        public event EventHandler<SubitemClickEventArgs> SubitemClicked;

        /// <summary>Raised before the text of an in-place edit is taken; handlers may reject it.</summary>
        public event EventHandler<ValidEditEventArgs> ValidEdit;

        /// <summary>Raised with progress text, e.g. while the buffer status of servers is read.</summary>
        internal event EventHandler<StatusArgs> UpdateStatus;

        /// <summary>Raised for Ctrl+C / Ctrl+V before the list copies or pastes; handlers may take over.</summary>
        public event EventHandler<ClipboardEventArgs> ClipboardRequested;

        protected virtual void OnClipboardRequested(ClipboardEventArgs e)
        {
            EventHandler<ClipboardEventArgs> handler = ClipboardRequested;
            if (handler != null)
                handler(this, e);
        }

        private void OnUpdateStatus(string status, bool complete)
        {
            EventHandler<StatusArgs> handler = UpdateStatus;
            if (handler == null)
                return;
            StatusArgs args = new StatusArgs();
            args.StatusToShow = status;
            args.Complete = complete;
            handler(this, args);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The object (or, with several rows selected, an array of the objects) of the selected rows.
        /// Setting it selects the rows that show the object(s); null clears the selection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public object AFSelection
        {
            get
            {
                // A selection requested before the rows were added counts as the selection.
                if (mInitiallySelectedItem != null && SelectedIndices.Count == 0)
                    return mInitiallySelectedItem;

                int count = SelectedIndices.Count;
                if (count == 0)
                    return null;
                if (count == 1)
                    return Items[SelectedIndices[0]].Tag;

                ArrayList tags = new ArrayList(count);
                foreach (int index in SelectedIndices)
                {
                    object tag = Items[index].Tag;
                    if (tag != null)
                        tags.Add(tag);
                }
                if (tags.Count == 0)
                    return null;
                if (tags.Count == 1)
                    return tags[0];
                return tags.ToArray();
            }
            set
            {
                SetSelection(value);
            }
        }

        /// <summary>The collection the list shows.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public IList AFCollection
        {
            get { return mCollection; }
            set { SetAFCollection(value, mAFContext, mAFPath, mAFFilter); }
        }

        /// <summary>The context the collection was reached by (e.g. the case of a list of elements).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public object AFContext
        {
            get { return mAFContext; }
            set { mAFContext = value; }
        }

        /// <summary>The path the collection was reached by.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public string AFPath
        {
            get { return mAFPath; }
            set { mAFPath = value; }
        }

        /// <summary>The filter given with the collection (an AFListFilter, a list of PI point attributes...).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public object AFFilter
        {
            get { return mAFFilter; }
            set
            {
                mAFFilter = value;
                FilterChecked = false;
            }
        }

        /// <summary>The path of the selection, which is the path the list was reached by.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public string AFSelectedPath
        {
            get { return mAFPath ?? string.Empty; }
        }

        /// <summary>Only the name column is shown.</summary>
        [DefaultValue(false), Category("AF"), Description("Shows only the name column.")]
        public bool ShowNameOnly
        {
            get { return mbShowNameOnly; }
            set
            {
                if (mbShowNameOnly == value)
                    return;
                mbShowNameOnly = value;
                if (mCollection != null && !Initializing)
                    RefreshCollection();
            }
        }

        /// <summary>Element lists show a path column.</summary>
        [DefaultValue(false), Category("AF"), Description("Shows the path of elements in an extra column.")]
        public bool ShowPath
        {
            get { return mbShowPath; }
            set
            {
                if (mbShowPath == value)
                    return;
                mbShowPath = value;
                if (mCollection != null && !Initializing)
                    RefreshCollection();
            }
        }

        /// <summary>The user cannot change anything through the list (rename, delete, paste, links).</summary>
        [DefaultValue(false), Category("AF"), Description("Prevents changes through the list.")]
        public bool ReadOnly
        {
            get { return mbReadOnly; }
            set
            {
                if (mbReadOnly == value)
                    return;
                mbReadOnly = value;
                ReadOnlyUpdated();
                CheckTheLinksButtons = true;
            }
        }

        /// <summary>The user's rights on the shown objects allow no changes.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public bool IsSecurityReadOnly
        {
            get { return mbIsSecurityReadOnly; }
            set
            {
                if (mbIsSecurityReadOnly == value)
                    return;
                mbIsSecurityReadOnly = value;
                ReadOnlyUpdated();
                CheckTheLinksButtons = true;
            }
        }

        /// <summary>Prefix of the registry keys (column widths, visibility) of this list.</summary>
        [DefaultValue(""), Category("AF"), Description("Prefix of the registry keys of this list.")]
        public string RegistryID
        {
            get { return mRegistryID; }
            set
            {
                mRegistryID = value ?? string.Empty;
                mBaseRegistryString = null;
            }
        }

        /// <summary>The list page that hosts this list (search box, status line).</summary>
        internal AFListPage AFListPage
        {
            get { return mAFListPage; }
            set { mAFListPage = value; }
        }

        /// <summary>The list shows parents of the context object (icons show the relation to it).</summary>
        [DefaultValue(false), Category("AF"), Description("The list shows the parents of the context object.")]
        public bool IsParentList
        {
            get { return mbIsParentList; }
            set { mbIsParentList = value; }
        }

        /// <summary>The list mixes PI Data Archives and PI AF Servers (PI connections).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public bool PIServerAndSystemCollection
        {
            get { return mPIServerAndSystemCollection; }
            set { mPIServerAndSystemCollection = value; }
        }

        /// <summary>A list of PI points is shown with the point attribute columns (name, server, attributes).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public bool PIPointCollection
        {
            get { return mPIPointCollection; }
            set { mPIPointCollection = value; }
        }

        /// <summary>
        /// An object to select once its row is in the list (rows are added on the next post process).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
        public object InitiallySelectedItem
        {
            get { return mInitiallySelectedItem; }
            set
            {
                mInitiallySelectedItem = value;
                if (value != null)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Row index to scroll into view on the next post process (-1: none).</summary>
        protected int EnsureVisibleIndex
        {
            get { return mEnsureVisibleIndex; }
            set
            {
                mEnsureVisibleIndex = value;
                if (value >= 0)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Object whose row is scrolled into view on the next post process (survives a re-sort).</summary>
        protected object EnsureVisibleTag
        {
            get { return mEnsureVisibleTag; }
            set
            {
                mEnsureVisibleTag = value;
                if (value != null)
                    SetPostProcessEvent();
            }
        }

        /// <summary>No "add ..." links are offered when the list is empty.</summary>
        [DefaultValue(false), Category("AF"), Description("Hides the links offered when the list is empty.")]
        public bool DisallowEmptyListLinks
        {
            get { return mDisallowEmptyListLinks; }
            set
            {
                mDisallowEmptyListLinks = value;
                CheckTheLinksButtons = true;
            }
        }

        /// <summary>Selected rows keep the highlight colours when the list does not have the focus (high contrast).</summary>
        [DefaultValue(false), Category("AF"), Description("Draws selected rows with the highlight colours when the list has no focus.")]
        public bool DrawHighContrastBackground
        {
            get { return mDrawHighContrastBackground; }
            set
            {
                mDrawHighContrastBackground = value;
                if (value)
                    OwnerDraw = true;
            }
        }

        /// <summary>Check boxes of rows added with <see cref="AddIndeterminateTag"/> are drawn indeterminate.</summary>
        [DefaultValue(false), Category("AF"), Description("Draws indeterminate check boxes for the rows marked so.")]
        public bool DrawIndeterminateCheckBoxes
        {
            get { return mDrawIndeterminateCheckBoxes; }
            set
            {
                mDrawIndeterminateCheckBoxes = value;
                if (value)
                    OwnerDraw = true;
                Invalidate();
            }
        }

        /// <summary>Columns are widened so the longest text of each column fits.</summary>
        [DefaultValue(false), Category("AF"), Description("Widens the columns so the longest text fits.")]
        public bool DetermineMinimumTextWidth
        {
            get { return mDetermineMinimumTextWidth; }
            set
            {
                mDetermineMinimumTextWidth = value;
                if (value)
                    UpdateLastColumn = true;
            }
        }

        /// <summary>Requests fitting the last column to the client width on the next post process.</summary>
        protected bool UpdateLastColumn
        {
            get { return mbUpdateLastColumn; }
            set
            {
                mbUpdateLastColumn = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>PI Data Archive rows read their buffer status again (instead of copying the last one).</summary>
        protected bool RefreshBufferStatus
        {
            get { return mRefreshBufferStatus; }
            set { mRefreshBufferStatus = value; }
        }

        /// <summary>False when the server of the collection does not support the shown kind of object.</summary>
        protected bool SystemSupportsObject
        {
            get { return _systemSupportsObject; }
            set { _systemSupportsObject = value; }
        }

        /// <summary>This list follows the shared update timer of the event manager.</summary>
        protected bool TimerArmed
        {
            get { return mTimerArmed; }
            set { mTimerArmed = value; }
        }

        /// <summary>All rows while a text filter is applied (null without a filter).</summary>
        protected List<ListViewItem> FilterItems
        {
            get { return mFilterRows; }
        }

        /// <summary>Copies of the rows before a full refresh, used to keep the buffer status text.</summary>
        protected ListView.ListViewItemCollection PreviousItems
        {
            get
            {
                if (mPreviousItems == null)
                    mPreviousItems = new ListViewItemCollectionHolder();
                return mPreviousItems.Items;
            }
        }

        #endregion

        /// <summary>
        /// A list view that is never shown, holding the copies of the rows kept for
        /// <see cref="PreviousItems"/> (a ListViewItemCollection needs an owning ListView).
        /// </summary>
        private sealed class ListViewItemCollectionHolder : IDisposable
        {
            private readonly ListView mHolder = new ListView();

            public ListView.ListViewItemCollection Items
            {
                get { return mHolder.Items; }
            }

            public void Dispose()
            {
                mHolder.Dispose();
            }
        }
    }
}
