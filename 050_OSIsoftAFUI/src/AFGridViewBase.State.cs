using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The view options and state flags of the grid: how rows are grouped and indented, which
    /// columns of a kind are shown, the styles rows are drawn with and the flags the input handling
    /// and the post processing exchange.
    /// </summary>
    public partial class AFGridViewBase
    {
        /// <summary>Window message the grid reacts to besides the mouse and keyboard events.</summary>
        private enum Messages
        {
            WM_CONTEXTMENU = 0x007B,
        }

        /// <summary>
        /// These constants are compared with the item identity of the shown list (an element or
        /// event frame list), so they carry the values of those identities.
        /// </summary>
        protected const int kiImageIndexElement = (int)AFIdentity.Element;
        protected const int kiImageIndexEventFrame = (int)AFIdentity.EventFrame;
        protected const int kiImageIndexEventFrameNoType = (int)AFIdentity.EventFrame;

        private DataGridViewCellStyle mHeaderStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle mRowStyle = new DataGridViewCellStyle();
        private bool mLoadComplete;
        private bool mErrorOccurred;
        private bool mShowAnalysisBitmapColumn = true;

        #region tree and indentation

        /// <summary>Whether rows with children are drawn as a tree with open and close glyphs.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseLikeATree
        {
            get { return mbUseLikeATree; }
            set
            {
                if (mbUseLikeATree == value)
                    return;
                mbUseLikeATree = value;
                AdjustShiftWidth();
                UpdateScrollbars = true;
            }
        }

        /// <summary>The width in pixels left of the first column for the tree glyphs or the row header.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ShiftWidth
        {
            get { return mShiftWidth; }
            set { mShiftWidth = Math.Max(0, value); }
        }

        /// <summary>The gap left of the tree glyphs.</summary>
        public int OpenedClosedLeftMargin
        {
            get { return kiOpenedClosedLeftMargin; }
        }

        /// <summary>Whether the columns start right of a row header column (tree glyphs or row header).</summary>
        public bool ShiftOverForRowHeader
        {
            get { return ShiftWidth > 0 && (UseLikeATree || RowHeaderVisible || GroupingIsSet); }
        }

        /// <summary>Whether the rows are shown as a flat list even when they have children.</summary>
        [DefaultValue(false), Category("AF")]
        public bool ShowFlatList
        {
            get { return mShowFlatList; }
            set
            {
                mShowFlatList = value;
                if (value)
                    UseLikeATree = false;
            }
        }

        /// <summary>Whether any shown row has child rows.</summary>
        protected bool RowsContainChildren
        {
            get
            {
                if (ShowFlatList)
                    return false;
                AFGridViewRows rows = Rows;
                if (rows == null)
                    return false;
                for (int i = 0; i < rows.Count; i++)
                {
                    AFGridViewRow row = rows[i];
                    if (row != null && !row.IsGroupRow && (row.HasChildren || row.ParentRow != null && !row.ParentRow.IsGroupRow))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sets the indentation: the row header width with a row header or tree glyphs, one indent
        /// level for group rows, none for a plain list.
        /// </summary>
        protected void AdjustShiftWidth()
        {
            if (UseLikeATree || GroupingIsSet)
                ShiftWidth = kiShiftWidth;
            else if (RowHeaderVisible)
                ShiftWidth = RowHeaderWidth > 0 ? RowHeaderWidth : kiShiftWidth;
            else
                ShiftWidth = 0;
        }

        /// <summary>The width of the image columns at the left of the grid.</summary>
        internal int BitmapColumnWidth()
        {
            int width = 0;
            AFGridViewColumns columns = Columns;
            if (columns == null)
                return 0;
            int last = Math.Min(columns.LastBitmapColumnIndex, columns.Count - 1);
            for (int i = 0; i <= last; i++)
            {
                AFGridViewColumn column = columns[i];
                if (column != null && column.Visible)
                    width += column.Width;
            }
            return width;
        }

        #endregion

        #region images

        public Image OpenedImage
        {
            get
            {
                if (mTreeOpenedImage == null)
                    mTreeOpenedImage = GetGridImage(kiImageIndexTreeOpened);
                return mTreeOpenedImage;
            }
        }

        public Image ClosedImage
        {
            get
            {
                if (mTreeClosedImage == null)
                    mTreeClosedImage = GetGridImage(kiImageIndexTreeClosed);
                return mTreeClosedImage;
            }
        }

        public Image AscendingImage
        {
            get
            {
                if (mAscendingImage == null)
                    mAscendingImage = GetGridImage(kiImageIndexSortAscending);
                return mAscendingImage;
            }
        }

        public Image DescendingImage
        {
            get
            {
                if (mDescendingImage == null)
                    mDescendingImage = GetGridImage(kiImageIndexSortDescending);
                return mDescendingImage;
            }
        }

        #endregion

        #region grouping options

        /// <summary>Whether attribute templates are shown with the inherited templates of the base templates.</summary>
        [DefaultValue(false), Category("AF")]
        public bool IncludeInherited
        {
            get { return mIncludeInherited; }
            set { mIncludeInherited = value; }
        }

        /// <summary>Whether the rows are grouped by their template.</summary>
        [DefaultValue(false), Category("AF")]
        public bool ShowTemplates
        {
            get { return mbShowTemplates; }
            set { mbShowTemplates = value; }
        }

        /// <summary>Whether the rows are grouped by their reference type.</summary>
        [DefaultValue(false), Category("AF")]
        public bool ShowReferenceTypes
        {
            get { return mbShowReferenceTypes; }
            set { mbShowReferenceTypes = value; }
        }

        /// <summary>Whether the elements of a model are grouped by their layer.</summary>
        [DefaultValue(false), Category("AF")]
        public bool ShowLayers
        {
            get { return mShowLayers; }
            set { mShowLayers = value; }
        }

        /// <summary>Whether attribute and template rows have a column marking those an analysis writes.</summary>
        [DefaultValue(true), Category("AF")]
        public bool ShowAnalysisBitmapColumn
        {
            get { return mShowAnalysisBitmapColumn; }
            set { mShowAnalysisBitmapColumn = value; }
        }

        /// <summary>The grouping chosen before a filter was applied, put back when the filter is removed.</summary>
        internal GroupRowsBy GroupRowsByBeforeFilterApplied
        {
            get { return mGroupRowsBy; }
            set { mGroupRowsBy = value; }
        }

        /// <summary>Remembers the active grouping, so it can be put back after a filter.</summary>
        internal void SaveGrouping()
        {
            if (ShowCategories)
                mGroupRowsBy = GroupRowsBy.Category;
            else if (ShowTemplates)
                mGroupRowsBy = GroupRowsBy.Template;
            else if (ShowReferenceTypes)
                mGroupRowsBy = GroupRowsBy.ReferenceType;
            else if (ShowLayers)
                mGroupRowsBy = GroupRowsBy.Layers;
            else if (IncludeInherited)
                mGroupRowsBy = GroupRowsBy.IncludeInherited;
            else
                mGroupRowsBy = GroupRowsBy.None;
            mbIsGroupingEnabledBeforeFilterApplied = mGroupRowsBy != GroupRowsBy.None;
        }

        /// <summary>Turns every grouping off and drops the group rows.</summary>
        public void RemoveGrouping()
        {
            ShowCategories = false;
            ShowTemplates = false;
            ShowReferenceTypes = false;
            ShowLayers = false;
            IncludeInherited = false;
            if (mGroupRows != null)
                mGroupRows.Clear();
        }

        /// <summary>The text shown above the rows when a grouped list has several pages.</summary>
        internal string GroupByMessage
        {
            get { return mGroupByMessage; }
            set { mGroupByMessage = value; }
        }

        #endregion

        #region styles

        /// <summary>The style of the column headers.</summary>
        public DataGridViewCellStyle HeaderStyle
        {
            get { return mHeaderStyle; }
            set
            {
                mHeaderStyle = value ?? new DataGridViewCellStyle();
                CheckTheHeightFontChange = true;
            }
        }

        /// <summary>The style of a highlighted row.</summary>
        public DataGridViewCellStyle RowStyle
        {
            get { return mRowStyle; }
            set
            {
                mRowStyle = value ?? new DataGridViewCellStyle();
                CheckTheHeightFontChange = true;
            }
        }

        /// <summary>The style of the group (category, template...) rows.</summary>
        public DataGridViewCellStyle GroupRowStyle
        {
            get { return mDataGridViewGroupRowStyle; }
            set
            {
                mDataGridViewGroupRowStyle = value;
                CheckTheHeightFontChange = true;
            }
        }

        #endregion

        #region selection and input state

        /// <summary>Whether several rows can be highlighted with Shift and Control.</summary>
        public override bool MultiSelect
        {
            get { return base.MultiSelect; }
            set
            {
                base.MultiSelect = value;
                if (!value && SelectedRowCount > 1)
                    ClearHighlightedRows(true);
            }
        }

        /// <summary>Set when the selection changed; the post processing raises the selection events.</summary>
        protected bool SelectionChanged
        {
            get { return mbSelectionChanged; }
            set
            {
                mbSelectionChanged = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Set while all rows are highlighted at once (Control+A).</summary>
        protected bool HighlightAll
        {
            get { return mhighlightAll; }
            set { mhighlightAll = value; }
        }

        /// <summary>Set while many rows change their highlight together, so the rows do not report each change.</summary>
        internal bool MassHighlightChange
        {
            get { return mMassHighlightChange; }
            set { mMassHighlightChange = value; }
        }

        /// <summary>Set while the mouse button went down in the grid, until it is released.</summary>
        protected bool ClickedInGrid
        {
            get { return mbClickedInGrid; }
            set { mbClickedInGrid = value; }
        }

        /// <summary>Set when the context menu was asked for with the application key.</summary>
        protected bool ApplicationKeyPressed
        {
            get { return mbApplicationKeyPressed; }
            set { mbApplicationKeyPressed = value; }
        }

        /// <summary>Whether the Alt key is down.</summary>
        protected bool AltOn
        {
            get { return (ModifierKeys & Keys.Alt) == Keys.Alt; }
        }

        /// <summary>Set when writing an edited value failed, so the editor gets the focus back.</summary>
        protected bool ErrorOccurred
        {
            get { return mErrorOccurred; }
            set
            {
                mErrorOccurred = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>The area the mouse must leave before a drag starts.</summary>
        protected Rectangle DragBoxFromMouseDown
        {
            get { return mDragBoxFromMouseDown; }
            set { mDragBoxFromMouseDown = value; }
        }

        /// <summary>When the mouse went down for a possible drag.</summary>
        protected DateTime DragStart
        {
            get { return mDragStart; }
            set { mDragStart = value; }
        }

        /// <summary>Whether the grid or one of its editors has the focus.</summary>
        public bool HasFocus
        {
            get { return ContainsFocus; }
        }

        #endregion

        #region loading state

        /// <summary>Set when the grid finished showing its collection.</summary>
        protected bool LoadComplete
        {
            get { return mLoadComplete; }
            set { mLoadComplete = value; }
        }

        /// <summary>Set for collections too large to update row by row as they are added.</summary>
        protected bool DelayUpdateRows
        {
            get { return mDelayUpdateRows; }
            set { mDelayUpdateRows = value; }
        }

        /// <summary>The column the rows are sorted by when the sort column holds equal values.</summary>
        protected int SecondarySortColumn
        {
            get { return mSecondarySortColumn; }
            set { mSecondarySortColumn = value; }
        }

        /// <summary>The depth of nested SaveSelectedState calls; the selection is restored by the outermost.</summary>
        protected int SaveSelectedStateNesting
        {
            get { return mSaveSelectedStateNesting; }
            set { mSaveSelectedStateNesting = Math.Max(0, value); }
        }

        /// <summary>Set while the open rows are remembered, so rows opened meanwhile are not saved twice.</summary>
        protected bool ExpandedSaveInProgress
        {
            get { return mExpandedSaveInProgress; }
            set { mExpandedSaveInProgress = value; }
        }

        /// <summary>The number of open rows remembered by the last save.</summary>
        protected int SavedExpandedRowCount
        {
            get { return mSavedExpandedRowCount; }
            set { mSavedExpandedRowCount = value; }
        }

        /// <summary>Set when the row header must be shown or hidden again at the next paint.</summary>
        protected bool UpdateTheRowHeaderVisible
        {
            get { return mUpdateTheRowHeaderVisible; }
            set
            {
                mUpdateTheRowHeaderVisible = value;
                if (value)
                    SafeInvalidate();
            }
        }

        /// <summary>Shows the row header when rows are grouped or the header was asked for.</summary>
        protected void UpdateRowHeaderVisible()
        {
            bool visible = mbRowHeaderVisible || GroupingIsSet;
            if (RowHeaderVisible != visible)
            {
                RowHeaderVisible = visible;
                AdjustShiftWidth();
                UpdateScrollbars = true;
            }
        }

        /// <summary>Set when value editors were added that still need their editing type checked.</summary>
        protected bool ProcessTheValueEditorCheckList
        {
            get { return mProcessTheValueEditorCheckList; }
            set
            {
                mProcessTheValueEditorCheckList = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Set when the attributes written by analyses must be looked up again.</summary>
        protected bool FindTheAnalysisOuputs
        {
            get { return mFindTheAnalysisOuputs; }
            set
            {
                mFindTheAnalysisOuputs = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>The database of the shown collection or object.</summary>
        protected AFDatabase AFDatabase
        {
            get
            {
                AFDatabase database = AFValid(AFList) ? AFList.Database : null;
                if (database == null)
                    database = AFHelper.GetDatabase(CollectionParent ?? AFObject);
                return database;
            }
        }

        #endregion
    }
}
