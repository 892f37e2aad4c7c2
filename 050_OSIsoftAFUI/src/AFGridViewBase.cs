using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Windows.Media;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Specialized user control to display and edit a grid of name-value pairs.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, ISelectionProvider, ITableProvider, IGridProvider
    {
        #region GridViewBase Constants

        /// <summary>
        /// This registry key stores the grid settings for the element attributes view.
        /// kShowFullPathsRegistryKey is the value read under it.
        /// </summary>
        private const string kElementAttributesRegistryKey = "ElementAttributesGridViewBase";

        private const string kShowFullPathsRegistryKey = "ShowFullPaths";

        /// <summary>
        /// This is an upper bound on how many parent levels are walked, so a deep or cyclic parent
        /// chain cannot loop forever.
        /// </summary>
        private const int kMaxParentLevels = 10;

        /// <summary>
        /// Name used for columns that identify a PIPoint DataReference.
        /// </summary>
        protected const string kPIPointDataReferenceName = "PI Point";

        /// <summary>
        /// Timezone column name
        /// </summary>
        protected const string ksTimeZone = "TimeZone";
        protected const string ksUOM = "UOM";
        /// <summary>
        /// Column name to identify the UseImage RuleID attribute configured in the element template.
        /// </summary>
        protected const string ksUseImage = "UseImage";

        /// <summary>
        /// No key press indication. 
        /// </summary>
        protected const char kNoKeyPress = '\0';

        /// <summary>
        /// Match any single character.
        /// </summary>
        protected const char kRegExAnySingleCharacter = '.';

        /// <summary>
        /// Match with the beginning of the line.
        /// </summary>
        protected const char kRegExMatchAtStartCharacter = '^';

        /// <summary>
        /// Match with the end of the line.
        /// </summary>
        protected const char kRegExMatchAtEndCharacter = '$';

        /// <summary>
        /// Do not match with the beginning of the line.
        /// </summary>
        protected const char kRegExNotEndCharacter = '^';

        /// <summary>
        /// Wildcard any single character.
        /// </summary>
        protected const char kAnySingleCharacter = '?';

        /// <summary>
        /// Should not match pattern.
        /// </summary>
        protected const char kNotCharacter = '!';

        /// <summary>
        /// This margin in pixels is added so the last row or column can be scrolled fully into
        /// view.
        /// </summary>
        protected const int kiExtraScrollMargin = 2;

        protected const int kiOpenedClosedLeftMargin = 4;
        /// <summary>
        /// Mouse wheel deltas come in multiples of this value, so one notch is one unit of this
        /// size and scrolls by kiChangePerWheelData lines; a high-resolution wheel can report a
        /// smaller delta, which is a fraction of a notch.
        /// </summary>
        protected const int kiWheelData = 120; // The exact value from which the scroll change is based.
        protected const int kiChangePerWheelData = 3;

        /// <summary>
        /// These counts are matched to the layout the grid expects. Change them only together with
        /// the code that builds the columns and rows.
        /// </summary>
        protected const int kiColumnCount = 5;
        protected const int kiRowCount = 4;
        protected const int kiGroupRowCount = 4;
        /// <summary>
        /// Each item uses this many sub-rows when rows are split for drawing.
        /// </summary>
        protected const int kiSubRowCount = 2;

        /// <summary>
        /// These are the pixel dimensions of the tree open and close glyphs.
        /// kiOpenedClosedLeftMargin sets the gap to their left.
        /// </summary>
        protected const int kiImageWidth = 9;
        protected const int kiImageHeight = 13;

        /// <summary>
        /// This is the indentation in pixels added for each nesting level of rows that are drawn as
        /// a tree.
        /// </summary>
        protected const int kiShiftWidth = 20;

        /// <summary>
        /// These are the positions of the left and right items in the context menu. Inserting menu
        /// items ahead of them would shift these positions.
        /// </summary>
        protected const int kiLeftMenuIndex = 2;
        protected const int kiRightMenuIndex = 3;

        protected const int kiImageIndexEmpty = 0;
        protected const int kiImageIndexAdjusted = 1;
        protected const int kiImageIndexAdjustedInput = 2;
        protected const int kiImageIndexAdjustedOutput = 3;
        protected const int kiImageIndexConfigurationItem = 4;
        protected const int kiImageIndexDirty = 5;
        protected const int kiImageIndexQuality = 6;
        protected const int kiImageIndexQualityBad = 7;
        protected const int kiImageIndexQualityQuestionable = 8;
        protected const int kiImageIndexQualitySubstituted = 9;
        protected const int kiImageIndexQualityAnnotated = 10;
        protected const int kiImageIndexResult = 11;
        protected const int kiImageIndexResultInput = 12;
        protected const int kiImageIndexResultOutput = 13;
        protected const int kiImageIndexTreeOpened = 14;
        protected const int kiImageIndexTreeClosed = 15;
        protected const int kiImageIndexSortAscending = 16;
        protected const int kiImageIndexSortDescending = 17;
        protected const int kiImageIndexNew = 18;
        protected const int kiImageIndexAttributeTemplate = 19;
        /// <summary>
        /// This index is the same as kiImageIndexIndexedValueItem, so both kinds of value draw the
        /// same image. Index 20 is skipped in this list.
        /// </summary>
        protected const int kiImageIndexIndexedValue = 21;
        protected const int kiImageIndexIndexedValueItem = 21;
        protected const int kiImageIndexAnalysisItem = 22;
        protected const int kiImageIndexQualitySystemState = 23;
        protected const int kiImageIndexCreateConfig = 24;
        protected const int kiImageIndexAutoPointCreate = 25;
        protected const int kiImageIndexConfigMismatch = 26;
        protected const int kiImageIndexIsClosed = 27;
        protected const int kiImageIndexIsCaptured = 28;
        protected const int kiImageIndexIsClosedAndCaptured = 29;
        /// <summary>
        /// Index 30 is skipped in this list. Any new image added to the image list must keep the
        /// existing positions so these indexes stay valid.
        /// </summary>
        protected const int kiImageIndexHidden = 31;
        protected const int kiImageIndexAttributeTemplateExcluded = 32;
        /// <summary>
        /// This is the same index as kiImageIndexQualityAnnotated, so annotated items and annotated
        /// quality share one image.
        /// </summary>
        protected const int kiImageIndexIsAnnotated = 10;
        protected const int kiImageIndexNotAcknowledged = 33;
        protected const int kiImageIndexIsAcknowledged = 34;

        /// <summary>
        /// This width is used for a column until the columns are fitted to their contents.
        /// </summary>
        protected const int kiDefaultColumnWidth = 90;

        /// <summary>
        /// This is the width in pixels around a column border within which the mouse counts as
        /// being on the border for resizing.
        /// </summary>
        protected const int kiSizeRange = 6;
        /// <summary>
        /// Columns are never resized narrower than this many pixels, so a column cannot disappear
        /// and become impossible to grab again.
        /// </summary>
        protected const int kiMinimumColumnWidth = 4;

        /// <summary>
        /// Merge indexes for the column menu items start here, so they cannot collide with the
        /// indexes of the fixed menu items.
        /// </summary>
        protected const int kiColumnMergeIndexStart = 0x2000;
        /// <summary>
        /// The group index is carried in the bits above the base, so each base is combined with a
        /// group index rather than added to it. Keep group indexes small enough to stay inside
        /// those bits.
        /// </summary>
        protected const int kiExpandAllMergeIndex = 0x2100;              // bits 8 to 13 indicate the group being expanded.
        /// <summary>
        /// Uses the same bit layout as kiExpandAllMergeIndex and differs from it only in the 0x0100
        /// bit. For example, 0x2200 and 0x2100 separate collapse from expand before the group bits
        /// are read.
        /// </summary>
        protected const int kiCollapseAllMergeIndex = 0x2200;            // bits 8 to 13 indicate which group is to be collapsed.

        /// <summary>
        /// This many pixels are added when the height of a row or control is computed, to leave
        /// room for padding.
        /// </summary>
        protected const int kHeightAdjustment = 10;

        protected const string ksDataColumnsIdentityString = "DataColumns";

        /// <summary>
        /// A null ErrorProvider constant is passed wherever the existing error markers need to be
        /// cleared.
        /// </summary>
        protected const ErrorProvider kEmptyErrorProvider = null; // This is used to clear the errorProvider of error indicators.
        #endregion

        #region GridView Internal Variables

        protected AFGridViewRows mFilterRows;

        /// <summary>
        /// Cell that currently has the focus.
        /// </summary>
        protected IGridCellBase mCurrentSelection;

        /// <summary>
        /// Cell that last was the focus.
        /// </summary>
        protected IGridCellBase mPriorSelection;
        /// <summary>
        /// The current selection is kept as a restore record, not as a cell reference, because
        /// cells are recycled when rows are rebuilt.
        /// </summary>
        private RestoreCell mSavedCurrentSelection;

        /// <summary>
        /// Last hit test information from last mouse move.  Saved to refresh.
        /// </summary>
        protected AFHitTestInfo mLastHitInfo = null;

        /// <summary>
        /// This nesting depth allows save and restore of the selected state to be nested. Only the
        /// outermost level should actually save or restore the state.
        /// </summary>
        protected int mSaveSelectedStateNesting;

        /// <summary>
        /// This is a count rather than a flag, because several cells can show a wait icon at the
        /// same time. Animation should stop only when the count returns to zero.
        /// </summary>
        protected int mNumWaitIconsActive;

        protected bool mbRowHeaderVisible;

        protected bool mbShowCategories;

        protected bool mbShowTemplates;

        /// <summary>
        /// Used to remember the grouping setting before filtering was applied. The intention of this field
        /// is so that to display filter rows we don't need to have group rows enabled and so if the user
        /// enabled filtering the grouping setting is temporarily set to false. When the filter is removed than
        /// the remembered setting is restored to the UI.
        /// </summary>
        protected bool mbIsGroupingEnabledBeforeFilterApplied = false;

        /// <summary>
        /// Flag indicating if data reference types should be shown on elements and element templates. Empty data
        /// reference columns will not be considered when determining on whether the reference should appear on
        /// the element/element template it being showm at runtime.
        /// </summary>
        protected bool mbShowReferenceTypes;

        private bool mShowLayers;

        private bool mIncludeInherited;

        /// <summary>
        /// Whether or not to highlight all rows or just the even rows.
        /// </summary>
        protected bool mhighlightAll;

        /// <summary>
        /// Indicates if nodes in the tree, combined with their attributes, should actual LIKE a tree.  If true, the user will see branch nodes that they 
        /// can open and close just like a tree.  If false, the nodes will be drawn differently so the user will see a regular grid.
        /// </summary>
        protected bool mbUseLikeATree;

        /// <summary>
        /// Did a selection action just occur.  True is so, false if not.
        /// </summary>
        protected bool mbSelectionChanged;

        protected bool mbUpdateScrollbars = false;

        /// <summary>
        /// Allow the user to double click on a cell to begin editing it.
        /// </summary>
        protected bool mbDoubleClickBeginsEdit;

        /// <summary>
        /// This variable is used to remember when to turn off the paint when
        /// scrolling for a given column.
        /// </summary>
        protected bool mbRedrawTheContents;

        /// <summary>
        /// This variable is used to indicate that something caused the contents to
        /// change.  The result is to exit edit mode when the focus goes away.
        /// </summary>
        protected bool mbContentsChanged;

        /// <summary>
        /// Is this page the Define Table page on an element or event frame.
        /// </summary>
        protected bool mbIsDefineTablePage;

        /// <summary>
        /// Do we have extended properties changes to save?
        /// </summary>
        protected bool mbExtendedPropertiesChanged;

        /// <summary>
        /// This variable is set when we are in the process of resizing a column.
        /// </summary>
        protected bool mbResizingColumn;

        protected bool mbClickedInGrid;

        /// <summary>
        /// The application key has been pressed and so displays the appropriate context menu.
        /// </summary>
        protected bool mbApplicationKeyPressed;

        /// <summary>
        /// This variable is set when we are in the process of potentially dragging values.
        /// </summary>
        protected bool mbDoDragStarted;

        protected bool mContainsChildren;

        /// <summary>
        /// Attribute are displayed in columns and there is column for templates.
        /// We need to know if there is a template column to allow proper disabling of the containing element.
        /// </summary>
        protected bool mHasTemplateColumn;

        /// <summary>
        /// Indicates if we have a right button pressed.
        /// </summary>
        protected bool mRightButtonPressed;

        /// <summary>
        /// When we are in the process of validating up front (called by the container when the ok button is selected),
        /// the grid might show up and the scrollbar may then get updated.  This results in focus changes when
        /// there shouldn't be any.  
        /// </summary>
        protected bool mResizeOccurred;

        /// <summary>
        /// Flag to check if the "True Expanded Save" is in progress. When the save button is pressed the update of
        /// attribute values are done in the database.  In the case of analysis rules, they are necessary to know the 
        /// set of valid data references that should be used when an OnUpdated is done from within the analysis plugin.
        /// </summary>
        protected bool mExpandedSaveInProgress;

        /// <summary>
        /// Used to indicate if we should do a final sort before we process pending
        /// changes. The user may have clicked on a sort button and then closed
        /// the sheet. This causes the sort to get lost because the values are all recomputed
        /// during the hide/show of the tab.
        /// </summary>
        protected bool mDoInitialSort = false;

        protected bool mRowWasAdded;

        /// <summary>
        /// While updating some of the text controls may update themselves due to a Select called from within a method. As a result we will end up in a deadlock.
        /// </summary>
        protected bool mUpdatingControlRegion;

        /// <summary>
        /// Indicates that we may have filter rows.
        /// </summary>
        protected bool mbFilterActive;

        protected bool mAddingFilterRowsBack;

        protected bool mIncludeGroupsInItemSelectedArguments;

        protected bool mResetTheScroll;

        /// <summary>
        /// Used to mark that while leaving the control we should not try to update the caller
        /// with a clear. Particularly because that might occur because the abort occured and
        /// we do not want the caller to clear that value.
        /// </summary>
        protected bool mIgnoreClearOfControl;

        /// <summary>
        /// If we are replacing a control then set the mLastSelectedItem before
        /// the control is cleared.
        /// </summary>
        protected bool mbSetLastSelectedItem;

        #endregion

        #region GridView Private Members

        /// <summary>
        /// Field whether to show attribute path or just name
        /// </summary>
        private bool mShowPath;

        /// <summary>
        /// Indicates if the attribute is being checked-out at this time. This is used to indicate that
        /// it really is just a lock.
        /// </summary>
        private bool mInitiatingCheckOut;

        /// <summary>
        /// Remember the last operation was cut. If it is not cut then we need to clear the clipboard.
        /// </summary>
        private bool mbLastOperationWasCopy;

        private bool mCancelEditing;

        /// <summary>
        /// This is a flag to indicate that all rows should be reloaded from
        /// the database even if IsDirty is false.  This is used because the rows may
        /// have not been loaded in the attribute rule rules grid in full expanded mode.
        /// </summary>
        protected bool mUpdateAllTheRows;

        /// <summary>
        /// When this is set the listed item is pre-selected for the user when the form
        /// is loaded.
        /// </summary>
        protected object mInitiallySelectedItem;

        protected AFTable mAFTable;

        protected AFTableConnection mAFTableConnection;

        protected DataTable mDataTable;

        /// <summary>
        /// This is the graphical image displayed for grouping rows in groups that are opened.
        /// </summary>
        protected string mGroupRowImageKey;

        protected AFIdentity mListGroupIdentity;

        protected object mSelectedItems;

        private DataGridViewCellStyle mDefaultDataGridViewColumnStyle;
        private DataGridViewCellStyle mDefaultDataGridViewRowStyle;
        private DataGridViewCellStyle mDefaultDataGridViewCellStyle;
        private DataGridViewCellStyle mDefaultDataGridViewGroupRowStyle;
        private DataGridViewCellStyle mDefaultDataGridViewPageRowStyle;

        protected System.Windows.Forms.Control mControl;

        protected AFGridViewRow mNewlyAddedRow;

        protected AFGridViewColumn mSavedSortColumn;
        protected AFGridViewColumn mSavedSortColumnBeforeFilter;

        protected SortOrder mSavedSortOrder;
        protected SortOrder mSavedSortOrderBeforeFilter;

        protected Image mNullImage = null;

        protected Image mTreeOpenedImage = null;

        protected Image mTreeClosedImage = null;

        protected Image mAscendingImage = null;

        protected Image mDescendingImage = null;

        protected string mNullString = null;

        protected ImageList imageList;

        /// <summary>
        /// If we are adding a row, then which rule set should we use.
        /// </summary>
        protected AFUIRuleType mRuleType;

        /// <summary>
        /// This is set to the search owner whenever a Search Dialog is created for the grid or one of its cells.
        /// The goal was to set an owner so that when the Alt-Tab is used the Search does not end up behind the 
        /// main form.
        /// </summary>
        private AFSearchBase mEventAFSearch = null;

        /// <summary>
        /// This is the column that is to be displayed through the use of a gantt chart.
        /// </summary>
        private AFGridViewColumn mGanttColumn;

        /// <summary>
        /// Needed to allow the editing of text boxes.
        /// </summary>
        private System.Drawing.Font mDataGridViewColumnStyleFont;
        private System.Drawing.Font mDataGridViewRowStyleFont;
        private System.Drawing.Font mDataGridViewCellStyleFont;
        private System.Drawing.Font mDataGridViewGroupRowStyleFont;
        private System.Drawing.Font mDataGridViewPageRowStyleFont;

        /// <summary>
        /// A single ChangeDuration instance is reused for every duration edit made in this grid.
        /// </summary>
        private ChangeDuration changeDuration = new ChangeDuration();

        /// <summary>
        /// Group the list by what? 
        /// This is used by AF Forms Explorer and OSIsoft Vision.
        /// </summary>
        private GroupRowsBy mGroupRowsBy;

        /// <summary>
        /// There are many places where AFGridViewCellEditText is checking mDataCurrentTraits.Contains.
        /// The result is slow performance when there are a variety of traits.  The solution here is to
        /// not check it two or more times in a row when a single value can represent it.
        /// </summary>
        private bool disableChangingTraitRowBecauseItIsDoneAlready;

        /// <summary>
        /// The color of the text on help surfaces.
        /// </summary>
        private System.Drawing.Color mHelpForeColor;

        /// <summary>
        /// The color set on help surfaces.
        /// </summary>
        private System.Drawing.Color mHelpBackColor;

        /// <summary>
        /// When this is set to true and update occurs and will trigger a check of the
        /// heights of all of the rows. This is done in case a text format (eg Bold) is
        /// applied and thus changes the height.
        /// </summary>
        private bool mCheckTheHeightFontChange;

        /// <summary>
        /// This is set to indicate that highlighted rows are manually updated rather than
        /// letting the UpdateControlRegionArgs.GridSelectionType handle things.
        /// </summary>
        private bool mClearTheHighlightedRows;

        /// <summary>
        /// The columns that are allowed to be displayed.  If null, then any column allowed.
        /// </summary>
        private List<GridViewColumnNameIDs> mValidColumnsToDisplay;

        private bool mIssueOnItemSelectedImmediately;

        private bool mInSearchDialog;

        bool mUpdatedShowFullPathInNameColumnFromRegistry;
        bool mUserSetShowFullPathInNameColumn;
        bool mShowFullPathInNameColumn;

        /// <summary>
        /// Used by the AF Picker Dialog to indicate that a particular grid allows empty
        /// product lists to be links.
        /// </summary>
        private bool mAllowEmptyListLinks;
        /// <summary>
        /// Used by the AF Picker Dialog to indicate that a particular grid DOES NOT allow empty
        /// product lists to be links.
        /// </summary>
        private bool mDisallowEmptyListLinks;

        /// <summary>
        /// Used by the AF Forms Explorer to update the ProgressLabel status text.
        /// </summary>
        private string mLastSelectedGroupRow;

        private List<object> mFilteredGridRows;

        /// <summary>
        /// The context menu strip associated with this control is an internal ContextMenuStrip object.
        /// We need to remember it because we must respond to default menu level changes by adding in the
        /// appropriate sub-menu.  The menu is created dynamically because each cell can have different context
        /// menu strips.
        /// </summary>
        protected ContextMenuStrip mOldContextMenuStrip;

        private bool mAutomationClientSubscribed;

        private string mGroupByMessage = null;

        /// <summary>
        /// For each AFList control that was previously loaded into the grid remember its starting
        /// location. If we do not remember this, then as we switch pages the wrong items will be
        /// loaded into the list at a higher level using the OnSetList from below.
        /// 
        /// Although AFList has it own version of SetStartingPageIndex remembering all of them
        /// keeps the saved state for each until the grid is destroyed.
        /// </summary>
        private Dictionary<IAFList, int> mStartingPageIndexes;

        private bool mDelayUpdateRows;

        private bool mLastUseSourceUOMInAttributeDisplay;
        private UOMGroup mLastDisplayUOMGroup;
        private List<AFAttributeTrait> mTraits;
        private bool mDisplayingTraits;
        private IDictionary<string, object> mExtendedProperties;
        private List<AFAnnotation> mAnnotations;
        private bool mDisplayingAnnotations;
        private bool mDisplayingExtendedProperties;
        private bool mTreatAsAnalysisRule;
        private AFAnalysisRule mAnalysisRuleParent;
        private bool mTreatAsTimeRule;
        private AFTimeRule mAFTimeRuleParent;

        /// <summary>
        /// The current error status ie., "No data available".
        /// </summary>
        private string mErrorStatus;

        /// <summary>
        /// Used to indicate to the tree tab that settings have changed and can call CheckTabs.
        /// </summary>
        private AFSearchBase mAFSearchBase;

        /// <summary>
        /// This variable is used to avoid the overuse of the refresh that causes the Explorer
        /// to reload content due to a change to a symbol combo box.
        /// </summary>
        private bool mRefillUOMComboCompleted;

        /// <summary>
        /// This is used with the DisplayMode (currently used in the Template Explorer
        /// for element extended properties and analysis rule variables to not show the grid hierarchy.
        /// </summary>
        private bool mShowFlatList;

        /// <summary>
        /// Used to see how many rows were expanded the last time the nested state was saved.
        /// </summary>
        protected int mSavedExpandedRowCount;

        /// <summary>
        /// Removed extended property names are grouped under the key of their owner, so the
        /// removals can be applied when the changes are saved.
        /// </summary>
        private Dictionary<string, List<string>> mRemovedExtendedProperties;

        private bool mEventGeneratedChange;

        private bool mFindTheAnalysisOuputs;

        /// <summary>
        /// This is the case context.
        /// </summary>
        protected AFCase mCaseContext;

        /// <summary>
        /// This field was created to improve the performance of the drawing of the Attribute grid because the Value/Typed cells
        /// were checking to see if they needed to update themselves.  Each of these cells were then against the real underlying 
        /// value of the owning attribute to see if it had changed.  The problem occured when one of these cells raised the event
        /// to the container and it checks to see what must be done to each of the other controls in return.  This check often 
        /// causes the Update of the Value or Typed cell to get called again.  Now when the cell is check the underlying value
        /// it cannot be altered by the data context.
        /// 
        /// Create at the time of the control region update, so that the in memory values match.  This is then updated 
        /// in memory by the first cell to process the request and other cells then either cycle through or may not have changed
        /// </summary>
        private Dictionary<AFGridViewCell, object> mValueEditorCheckList;

        /// <summary>
        /// Only process the checklist when the request originates within the Value Editor. The result is when the value is processed
        /// keep the remaining cells unchanged until the editor no longer has the focus.
        /// </summary>
        private bool mProcessTheValueEditorCheckList = false;

        /// <summary>
        /// This is called when the values are updated due to mProcessTheValueEditorCheckList being true. 
        /// This is used to ensure that an override of the ValueTypedSymbol does not process this request.
        /// </summary>
        protected bool mUpdatingTheValueField = false;

        /// <summary>
        /// Should attribute values be displayed in the top half of the Attribute Explorer Grid?
        /// </summary>
        private bool mDisplayAttributeValues;

        private bool mShowAttributeValuesChecked;

        protected string mCategoriesBaseElementAttributesFilter;
        protected string mAttributesBaseElementAttributesFilter;

        /// <summary>
        /// These are the types of element attribute that are offered when no other set is given.
        /// </summary>
        private List<System.Type> mDefaultElementAttributeTypes;

        private const string kAFTraitsDialog = "AFTraitsDialog";
        private const string kAFTraitValue = "TraitValue";
        private const string kAFTraitName = "TraitName";
        private const string kAFTraitEnum = "TraitEnum";

        /// <summary>
        /// This text is shown as the health reason when no value is available.
        /// </summary>
        private const string DEFAULT_HEALTH_REASON_CODE_VALUE = "No Data";

        private int mLastPageNumber;

        #endregion

        #region Wait Icons

        private Image mWaitIcon;

        private EventHandler mImageAnimateEvent;

        private bool mCurrentlyAnimatingWaitIcon;

        private long mInitialDelayWaitIconPeriod;

        private int mWaitIconFrameCount;

        private int mCurrentWaitIconFrame;

        private List<Image> mWaitIcons;

        /// <summary>
        /// The value is in 100-nanosecond ticks, as used by DateTime and TimeSpan, so 2,000,000
        /// ticks is 0.2 seconds.
        /// </summary>
        const long kInitialDelayWaitIconPeriod = 2000000;        // 200 ms

        #endregion

        #region GridView Protected Members This Class Only

        /// <summary>
        /// This special version of RefreshAll is used with the Analysis Explorer form of the tree tab. It is used when the user clicks through
        /// the analysis plugins in the tree.  If an override is defined, the result can affect the data displayed in the grid.
        /// </summary>
        protected bool mRefeshAll;

        private object mLastPastedObject;

        /// <summary>
        /// This variable is used for circumstances when the page size is exceeded but the
        /// grid control page logic must be avoided (eg copy/paste).
        /// </summary>
        private bool mDoNotApplyGridPaging;

        protected object mSavedParent;

        bool mMassHighlightChange;

        bool mUpdateTheRowHeaderVisible;

        #region Bleeding Off Events After Canceled (modal dialog possibly)

        /// <summary>
        /// On a sound recording there is a visibility rule which indicates that it should be visible
        /// only when the server type is PI. On canceled controls this results poor AF SDK interaction
        /// that is easily avoided simply by ignoring all interactions with the particular attribute
        /// rows.
        /// </summary>
        private bool mBleedingOffEvents;

        #endregion

        #region Control region processing

        /// <summary>
        /// This flag is used to cause the WriteComplete/cancel to result in the saving of the changes
        /// to the local variable as opposed to doing so to the source element. This is done at the container level
        /// along with a call to MarkControlUpdated.
        /// </summary>
        private bool mControlUpdated;

        /// <summary>
        /// This is now readonly auto text box behavior that we are trying to track down. While expanding 
        /// the list of all attributes at the Collection/DataTable/Analysis pages we recycle the lines and
        /// we need to know when this occurs.
        /// </summary>
        internal bool mChangingCells;

        /// <summary>
        /// When this is set the description field is made readonly during the control region.
        /// </summary>
        private bool mDialogTextReadOnly = false;

        #endregion

        /// <summary>
        /// This flag moderates the behavior of OnFontChanged.  This solves three potential
        /// problems.  One, OnFontChanged is called in the constructor before any mDataGridView
        /// are available.  Two, this keeps OnFontChanged (and therefore BestFitColumns) from
        /// being called twice for two different reasons.  Three, this reduces the number of times
        /// that BestFitColumns is called since it can cause flashing.
        /// </summary>
        private bool mCellControlWasPresent = false;

        #region Paging

        /// <summary>
        /// Used to indicate that a page row was selected.
        /// </summary>
        private const int kFirstPageRow = 0x01;
        private const int kLastPageRow = 0x02;
        private const int kNoPageRow = 0x00;

        private int mSelectedPageRow;

        /// <summary>
        /// This is the saved copy of what was stored in the row header after it was calculated.
        /// This is needed to restore the values in the header after highlighting a row when mouseover.
        /// </summary>
        private object mSelectedPageRowTag;

        /// <summary>
        /// Check to see if the paging row is there and if so, should the Prior or Next button be hilighted.
        /// </summary>
        private bool mPaging;

        #endregion

        /// <summary>
        /// The value is in milliseconds, so 2500 is 2.5 seconds.
        /// </summary>
        private const int kMessageToolTipDuration = 2500; // 2.5 seconds

        private DateTime mStartOfToolTip;

        private PreservedLastSelectedItem mThePreservedLastSelectedItem;
        private bool mAlreadyUpdatedDueToDependencies;

        /// <summary>
        /// This is used to force a redraw despite the fact that we filter rows
        /// when there is no discernible need to.
        /// </summary>
        internal bool forceRedrawOnNextFilterChange;

        /// <summary>
        /// This holds the selection together with the grouping mode and filter state that were
        /// active when it was saved, so the selection can be restored after a regroup or a filter
        /// change.
        /// </summary>
        private class PreservedLastSelectedState
        {
            public object mPreservedLastSelectedItem;
            public GroupRowsBy mGroupRowsBy;
            public Boolean mFilterChanged;
        }

        #endregion

        #region Automation Variables

        /// <summary>
        /// This is the forced selection usage.  It is used currently for AFTable row selection only.  It occurs when an inherited
        /// value is expanded and the child row is selected from the table after the user uses the context menu.  The goal was to
        /// have the same modify dialog operate both in the table explorer indirectly and in the attribute explorer directly.
        /// </summary>
        private object mForceSelectionObject;

        private AFGridViewBaseControlAccessibleObject mAFGridViewBaseControlAccessibleObject;

        private bool mDisplayingMessageTooltip;

        #endregion

        private AFGridViewCells mSelectedCells;
        private AFGridViewPageRow mPageRowHit;
        private string mActiveLinkString;
        internal bool SelectAllColumnState;
        internal bool OwningAttributeIsFromATemplate;
        private bool mRestoringOpenState;
        private bool mPasteInProgress;
        private AFGridViewPageRow mLastPageRow;
        private bool mTextEditorCursorFailed;
        private System.Windows.Forms.Cursor mTextEditorCursor;
        private IFloatingForm mLastFloatingForm;
        private AFGridViewCellBase mLastFloatingFormCell;
        private bool mOverUri;
        /// <summary>
        /// This is the number of points by which the scrollbar tooltip font differs from the grid
        /// font.
        /// </summary>
        private const int mToolTipScrollbarFontAdjustment = 4;
        private bool mTreatAsPagedCollection;
        private bool mUpdateTheVerticalScrollTooltip;
        private bool mIgnoreScrollValue;
        private AccessibleObject mSelectedAccessibilityObject;
        /// <summary>
        /// These column settings are cached per list identity, so each list keeps its own set of
        /// attribute columns.
        /// </summary>
        private Dictionary<AFIdentity, PropertyPage.ElementAttributeColumnList> mGridElementAttributesMap;
        private bool mIgnoreCheckChange;
        private PropertyPage.ElementAttributeColumnList mPassedAttributeColumnList;
        /// <summary>
        /// The ID-to-name and name-to-ID maps must be kept in step with each other.
        /// mAlternateColumnToIDMap lets a second name resolve to the same column ID.
        /// </summary>
        private Dictionary<GridViewColumnNameIDs, string> mGridViewColumnMap;
        private List<string> mGridViewColumnNames;
        private Dictionary<string, GridViewColumnNameIDs> mColumnToIDMap;
        private Dictionary<string, GridViewColumnNameIDs> mAlternateColumnToIDMap;
        private UIAHeaderRow mUIAHeaderRow;
        private bool mEditCellIsCurrentSelection;

        #region Links

        /// <summary>
        /// This is the left offset in pixels of the help links that are added.
        /// </summary>
        private const int kLinkLeft = 20;
        private List<LinkLabel> mAddedLinks;
        private bool mSetFocusAfterLinkSelection;
        private bool mCheckTheLinksButtons;
        /// <summary>
        /// This is the timer interval in milliseconds used to check the link buttons after a link
        /// is selected.
        /// </summary>
        private const int kLinksTimeInterval = 10;
        private System.Windows.Forms.Timer mLinksTimer;

        #endregion

        /// <summary>
        /// This dictionary is static, so the expanded or collapsed state of category group rows is
        /// shared by every grid in the process and lasts for the lifetime of the process.
        /// </summary>
        private static Dictionary<string, bool> mCategoryGroupRowExpansionState;

        private IContainer components;
        private int mLastHorizontalScrollValue;
        private int mLastVerticalScrollValue;

        #region Designer Controls

        private HScrollBar scrHorizontal;
        private VScrollBar scrVertical;
        private System.Windows.Forms.ToolTip toolTip;
        private AFDateTimePickerCtrl afDateTimePicker;
        private AFComboBox afComboBoxCtrl;
        private AFValueCell afValueCell;
        private AFValueTypedCell afValueTypedCell;
        private AFTextButtonCtrl afTextButtonCtrl;
        private AFCategoriesCtrl afCategories;
        private AFNumericUpDown afNumericUpDown;
        private AFUOMDropDown afUOMDropDown;
        private AFTypesDropDown afTypesDropDown;
        private AFTypesDropDown afEnumOnlyTypesDropDown;
        private AFElementTypeCtrl afElementTypeCtrl;
        public ErrorProvider errorProvider;
        private ContextMenuStrip contextMenuStripDataTable;
        private ToolStripMenuItem toolStripMenuItemDelete;
        private ToolStripMenuItem toolStripMenuItemInsert;
        private ToolStripMenuItem toolStripMenuItemMoveDown;
        private ToolStripMenuItem toolStripMenuItemMoveUp;
        private ContextMenuStrip contextMenuStripAnalysis;
        private ToolStripMenuItem toolStripMenuItemSettings;
        private ToolStripMenuItem toolStripMenuItemMoveAnalysisRuleUp;
        private ToolStripMenuItem toolStripMenuItemMoveAnalysisRuleDown;
        private ToolStripMenuItem toolStripMenuItemAddPlugIn;
        private ToolStripMenuItem toolStripMenuItemDeletePlugIn;
        private ToolStripMenuItem toolStripMenuItemAddChildPlugIn;
        private ToolStripSeparator toolStripSeparatorAdd;
        private ToolStripSeparator toolStripSeparatorMove;
        private ToolStripSeparator toolStripSeparatorSettings;
        private ToolStripMenuItem toolStripMenuItemCopy;
        private ToolStripMenuItem toolStripMenuItemPaste;
        private AFElementFindCtrl afElementFindCtrl;
        private System.Windows.Forms.ToolTip toolTipScrollbar;
        private System.Windows.Forms.Timer refreshTimer;
        private AFDropDownButtonCtrl afDropDownAttributeValueColumns;
        private ContextMenuStrip contextMenuStripShowAttributes;
        private ToolStripMenuItem toolStripMenuItemShowAttributes;
        private ToolStripMenuItem attributeColumnsToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemSelectAttributes;
        private System.Windows.Forms.Timer timerEditStart;
        private LinkLabel linkMore;
        private System.Windows.Forms.Label labelHelp;
        private AFCheckBox afCheckBox;

        #endregion

        #region Automation State

        /// <summary>
        /// This counter is static and shared by all instances. It is used to give each grid its own
        /// automation ID, which is kept in mInstanceAutomationID.
        /// </summary>
        private static int mAutomationID;
        private string mInstanceAutomationID;
        /// <summary>
        /// These flags batch UI Automation change notifications so they can be raised together.
        /// mRaisingAutomationEvent guards against raising an event again from inside a handler.
        /// </summary>
        private HashSet<AFGridViewCell> mCellSelectionChanged;
        private bool mAutomationFocusChange;
        private bool mRaisingAutomationEvent;
        private bool mAutomationStructureAddChange;
        private bool mAutomationStructureRemoveChange;
        private bool mAutomationStructureInvalidatedChange;
        private bool mAutomationStructureReorderedChange;
        private bool mAutomationSelectionChanged;
        private bool mAutomationAddedToSelectionChanged;
        private bool mAutomationRemovedFromSelectionChanged;

        #endregion


        #region AFGridViewBase Properties and Methods

        #region Automation NOT ON

        /// <summary>
        /// These static accessors expose the private image indexes to other types in the assembly
        /// without making the constants themselves visible.
        /// </summary>
        internal static int IsCloseImageIndex => kiImageIndexIsClosed;

        internal static int IsAnnotatedImageIndex => kiImageIndexIsAnnotated;

        internal static int IsCapturedImageIndex => kiImageIndexIsCaptured;

        internal static int IsClosedAndCapturedindex => kiImageIndexIsClosedAndCaptured;

        #endregion

    }

    #endregion
}
