using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Runtime.InteropServices;
using PISDK;
using PISDKCommon;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("E1C28A9A-4563-32FA-B20E-A019AD938909")]
    public partial class PIArchiveEditor : System.Windows.Forms.UserControl
    {
        //time format choices used to change the look of the displayed time strings
        public enum TimeFormats { PITime, WindowsTime };  
        /// <summary>
        /// Signature of handleAsynchEnd, used with BeginInvoke so the worker thread can run the
        /// end-of-retrieval cleanup on the UI thread.
        /// </summary>
        private delegate void endDelegate(bool hasErrors, RetrievalCompletionType retCode);
        /// <summary>
        /// Signature of updateArchData(int, int); uiUpdateWorker_DoWork invokes it through
        /// BeginInvoke once per chunk of values and waits for each chunk to finish.
        /// </summary>
        private delegate bool refreshDelegate(int s, int e);
        //max number of archive values retrieved each time
        private const int MAXRECORDCOUNT = 400;
        //PI time formater
        private PITimeFormat		pitimeFormat = new PITimeFormatClass();
        /// <summary>
        /// Active display style. Nearly every layout and input branch reads it, and it is changed
        /// through DisplayStyle, which also rebuilds the grid's flag columns.
        /// </summary>
        private PIArchEditDisplayStyle dispStyle;
        /// <summary>
        /// Filter mode passed to RecordedValues. Its integer value doubles as the index into
        /// cboShowFiltered.
        /// </summary>
        private FilteredViewConstants filteredView = FilteredViewConstants.fvAll;
        /// <summary>
        /// When false, UpdateReadOnlyRows makes rows with repeated timestamps read-only instead of
        /// letting them be saved through ReplaceValue.
        /// </summary>
        private bool	isReplaceValueCallSupported = true;
        /// <summary>
        /// Gates the delete item of the row context menu in eventList_MouseUp.
        /// </summary>
        private bool	isDeleteValueCallSupported = true;
        /// <summary>
        /// Backing field for UseSrvPickList. The property getter reports false in simple view
        /// whatever this holds.
        /// </summary>
        private bool    useSrvPickList;
        /// <summary>
        /// True from construction until PIArchiveEditor_Load finishes, and again while a retrieval
        /// fills the table. While set, table and grid handlers skip their edit logic and several
        /// setters skip starting a retrieval.
        /// </summary>
        private bool	isLoading = true;
        /// <summary>
        /// When true, AllowValueEdit and AllowAnnotations change their effective value without
        /// overwriting the saved host settings. HighLightedRows keeps the timestamp range, and
        /// eventList_RowStateChanged stays silent.
        /// </summary>
        private bool    internalSetting;
        /// <summary>
        /// Set while retrieved values are being pushed into the table. uiUpdateWorker_DoWork's
        /// chunk loop stops once abortButton_Click clears it.
        /// </summary>
        private bool	asynchInProgr=false;
        /// <summary>
        /// Set from the start of a retrieval until handleAsynchEnd. getArchEvents and the
        /// PIValuesCollection setter refuse new work while it is set.
        /// </summary>
        private bool	asynchRequestInProgr=false;
        /// <summary>
        /// Makes the worker report Completion_Abort instead of the code it computed. Reset once the
        /// worker reads it.
        /// </summary>
        private bool	asynchCallAborted=false;
        /// <summary>
        /// Records that setTimeRange arrived during a retrieval. handleAsynchEnd then skips the
        /// completion event and calls refreshData to run the new query.
        /// </summary>
        private bool	updateRequestPending=false;
        /// <summary>
        /// Marks that the tag text no longer matches piPoint, so refresh paths resolve the point
        /// again. updateArchData clears it after a fill.
        /// </summary>
        private bool	tagChanged = false;
        /// <summary>
        /// Set by any table edit, insertion or deletion. saveButton_Click only writes to the
        /// archive when it is set.
        /// </summary>
        private bool	isTableDirty = false;
        /// <summary>
        /// Next PKey handed to a row. After a load it is one past the highest index filled, so rows
        /// created later get keys above piValues.Count, which IsNewValue treats as not yet
        /// archived.
        /// </summary>
        private int		primaryKey = 1;
        /// <summary>
        /// Format applied to pitimeFormat in PITime mode and passed to DateTime.ToString in
        /// WindowsTime mode.
        /// </summary>
        private string	timeFormatString = string.Empty;
        /// <summary>
        /// Range start and end. checkStartEndTimes creates them on first use with the range "*-2h"
        /// to "*".
        /// </summary>
        private DynamicTime	startTime;
        private DynamicTime	endTime;
        /// <summary>
        /// External clock applied to startTime and endTime when server time is off.
        /// </summary>
        private IClockSource	clockSource;
        /// <summary>
        /// Time zone used for start/end parsing and for grid time text when server time is off.
        /// </summary>
        private PITimeZoneInfo		timeZoneInfo;
        /// <summary>
        /// SDK root used to open servers, find the default server and read the named constant
        /// tables.
        /// </summary>
        private global::PISDK.PISDKClass piSDK;
        /// <summary>
        /// Point whose archive is shown. A null value blocks retrieval and navigation.
        /// </summary>
        private PIPoint	piPoint;
        /// <summary>
        /// Set by EnableFwdButtonIfFutureTag from the point's "future" attribute. When set, the
        /// forward button may move the range past the current time.
        /// </summary>
        private bool    isFutureDataSupported;
        private PIValue piValue;
        /// <summary>
        /// Retrieved values, indexed from 1. The PKey of each table row points into this
        /// collection.
        /// </summary>
        private PIValues piValues;
        /// <summary>
        /// Table bound to the grid. Besides the five visible columns it carries PKey, Dirty,
        /// PIValue (the typed value) and PIObj (the annotation object).
        /// </summary>
        private DataTable dTable;
        private TagSearch tSearch;
        /// <summary>
        /// Retrieval attributes assigned to PIData before each query.
        /// </summary>
        private NamedValues	retrAttributes;
        /// <summary>
        /// Explicit server names. When null at load time the server pick list is used instead.
        /// </summary>
        private string[]    serverList = null;     
        /// <summary>
        /// Cached point lists keyed by lower-case server name. Filled by addServerTagList and
        /// refreshBut_Click, and read back to fill the tag combo when a server is picked.
        /// </summary>
        private SortedList   serverTagList = new SortedList();	
        /// <summary>
        /// Merge mode used on save; its integer value is also the cboMergeType index.
        /// </summary>
        private DataMergeConstants    mergeConstants;
        private DataRemovalConstants  removalConstants;
        /// <summary>
        /// Boundary mode passed to both retrieval calls; its integer value is also the
        /// cboBoundaryType index.
        /// </summary>
        private BoundaryTypeConstants boundaryType;
        /// <summary>
        /// Gates the annotation button and the annotation menu item.
        /// </summary>
        private bool        isSupportedServer = false;
        /// <summary>
        /// Holds the result of IsSDKBufferingEnabled, read once during load.
        /// </summary>
        private bool        isSDKBufferingEnabled;
        /// <summary>
        /// PKeys whose timestamp equals the previous value's. saveAllChanges writes edits to these
        /// through ReplaceValue so the intended duplicate is changed.
        /// </summary>
        private List<int> callReplaceValueRowKeys;
        /// <summary>
        /// When set, start/end times and grid times use the point server's time zone and clock
        /// instead of timeZoneInfo and clockSource.
        /// </summary>
        private bool        useServerTime = false;
        private bool        localeIndependent = false;
        /// <summary>
        /// While set, getArchEvents returns false without querying, so a host can set several
        /// properties before the first retrieval.
        /// </summary>
        private bool		suppressUpdates = false;
        /// <summary>
        /// Set on a double click of the tag search button, to be consumed by the search button's
        /// click handling.
        /// </summary>
        private bool		cancelNextClick = false;
        /// <summary>
        /// When not null, time-range queries run asynchronously with this status object, and
        /// asyncStatusChangeHandler picks up the result.
        /// </summary>
        private PIAsynchStatus piAsynchStatus;
        /// <summary>
        /// When set, endTimeTx holds a signed event count instead of a time.
        /// </summary>
        private bool        endTimeIsCount = false;
        /// <summary>
        /// PKeys to highlight; values are 1-based indexes into piValues. An array starting with 0,
        /// 0 clears the highlight.
        /// </summary>
        private int[]       highLitedRows;
        /// <summary>
        /// Effective annotation and value-edit permissions; the *Setting fields keep what the host
        /// asked for, so style changes made internally can be told apart.
        /// </summary>
        private bool		allowAnnotations = true;
        private bool        allowAnnotationsSettings = true;
        private bool		allowValueEdit = true;
        private bool        allowValueEditSetting = true;
        /// <summary>
        /// Grid bounds after construction. Restored when leaving simple view, which stretches the
        /// grid over the whole control.
        /// </summary>
        private Rectangle   evListBounds;        
        /// <summary>
        /// Highlight style created on first use from the grid default style; only its back colour
        /// is applied to rows.
        /// </summary>
        private DataGridViewCellStyle hiliteStyle = null;
        /// <summary>
        /// Timestamp range whose rows setHilitedRows turns into HighLightedRows. Cleared when the
        /// host sets row indexes directly.
        /// </summary>
        private PITime		hiliteStartTs = null;
        private PITime		hiliteEndTs = null;
        private int[]       colWidths = new int[5];
        /// <summary>
        /// Preferred LargeChange of vDetScrollBar. PIArchiveEditor_Resize reduces it for small
        /// tables or short scroll ranges.
        /// </summary>
        private int         vScrollLargeChange = 10;
        /// <summary>
        /// Suppresses scroll paging and nested highlighting while code, not the user, moves rows or
        /// selection.
        /// </summary>
        private bool        isInternalHiLite = false;
        /// <summary>
        /// Set while eventList_Scroll repositions rows itself, so the scroll it causes is not
        /// treated as user scrolling.
        /// </summary>
        private bool        isInternalScroll=false;
        private bool        hideRowStatusInfo = false;        
        /// <summary>
        /// Lowest and highest PKey currently present in dTable; both 0 mean nothing is loaded.
        /// Loading 1..400 and then 401..800 gives 1 and 800.
        /// </summary>
        private int         pvLowIdx = 0;
        private int         pvHighIdx = 0;
        /// <summary>
        /// Grid sort order when the first chunk was loaded. isReverseEventUpdate compares the
        /// current order with it to detect a user re-sort.
        /// </summary>
        private SortOrder   initSortOrder = SortOrder.None;
        private PIAnnotationEditor     piAnnotEditor = null;
        private Cursor      savedCursor = null;
        private bool        columdSortModeChanged = false;
        /// <summary>
        /// Incremented by every fireError. saveChanges compares it before and after saving to
        /// report success.
        /// </summary>
        private int         errCount = 0;
        /// <summary>
        /// Grid's internal horizontal scrollbar, if found. eventList_Resize subtracts its height
        /// when placing vDetScrollBar.
        /// </summary>
        private HScrollBar  hScrollBar = null;
        /// <summary>
        /// Set while eventList_ColumnHeaderMouseClick moves the current cell, so the cell and
        /// scroll handlers ignore that move.
        /// </summary>
        private bool        isInternalSelect = false;
        /// <summary>
        /// Help visibility read at load time, restored when leaving simple view, which turns help
        /// off.
        /// </summary>
        private bool        evListshowHelp=false;
        /// <summary>
        /// Built-in texts, replaced by localized ones in loadResources.
        /// </summary>
        private string		errDlgTitle = "PI Archive Editor Error";
        private string		tagErrText = "Please define a valid Tag";
        private string		timeErrText = "Empty string is not a valid time";
        private string      genErrText = "Generic Error";
        private string      dtCaptionValue = "Value";
        private string      dtCaptionTime = "Time";
        /// <summary>
        /// Index 0 holds the full caption, index 1 the short one. Simple view shows the short one
        /// as header and puts the full one in the tooltip.
        /// </summary>
        private string[]    dtCaptionQuest = { "Questionable", "Q" };
        private string[]    dtCaptionAnnot = { "Annotated", "A" };
        private string[]    dtCaptionSubst = { "Substituted", "S" };
        private string[]    dtCaptionStat = { "Status", "St" };
        private Icon        icoBlank;
        private Icon        icoError;
        private Icon        icoAnnot;
        private Icon        icoSubst;
        private Icon        icoQuest;
        /// <summary>
        /// Grid row where eventList_CellBeginEdit last placed the value edit button, or -1.
        /// valueEditBtn_Click edits that row instead of the current one.
        /// </summary>
        private int         lastValueEditButtonRowIdx = -1;
        /// <summary>
        /// Row the value edit button is aligned to when the Value column is resized.
        /// </summary>
        private int         currentValueButRowIdx;


        private System.Windows.Forms.ComboBox tagName;
        private System.Windows.Forms.TextBox startTimeTx;
        private System.Windows.Forms.TextBox endTimeTx;
        /// <summary>
        /// Grid bound to dTable in PIArchiveEditor_Load. Its first five columns sit at the
        /// DTC_IDX_* positions.
        /// </summary>
        private System.Windows.Forms.DataGridView eventList;
        private System.Windows.Forms.ContextMenu mnuRowHeader;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private ServPickList servPickList1;
        private System.Windows.Forms.ComboBox servers;
        private System.Windows.Forms.CheckBox oldStyleAnnot;
        private System.Windows.Forms.TextBox txtFilterExpression;
        private System.Windows.Forms.Label lblTag;
        private System.Windows.Forms.Label lblStartTime;
        private System.Windows.Forms.Label lbServer;
        private System.Windows.Forms.Label lblFiltExprs;
        private System.Windows.Forms.HelpProvider aeHelpProvider;
        private System.Windows.Forms.ToolTip toolTipRefr;
        private System.Windows.Forms.Label oldStyleLabel;
        private System.Windows.Forms.RadioButton rbEndTime;
        private System.Windows.Forms.RadioButton rbEventCount;
        /// <summary>
        /// In simple view this bar replaces the grid's vertical bar. Its range covers the whole
        /// piValues collection rather than only the loaded rows, so one position maps to one value
        /// index.
        /// </summary>
        private System.Windows.Forms.VScrollBar vDetScrollBar;
        private System.Windows.Forms.ToolStripTextBox smToolStripErrLbl;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton saveButton;
        private System.Windows.Forms.ToolStripButton undoButton;
        private System.Windows.Forms.ToolStripButton delButton;
        private System.Windows.Forms.ToolStripButton annoButton;
        private System.Windows.Forms.ToolStripButton abortButton;
        private System.Windows.Forms.ToolStripButton refreshBut;
        private System.Windows.Forms.ToolStripLabel lblEventCount;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripTextBox evtCount;
        private System.Windows.Forms.Label lblmergeType;
        private System.Windows.Forms.ComboBox cboMergeType;
        private System.Windows.Forms.ComboBox cboShowFiltered;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboBoundaryType;
        private System.Windows.Forms.Label lblBoundaryType;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripLabel lblEventsRetrieved;
        private System.Windows.Forms.ToolStripTextBox evtRetrieved;
        private System.Windows.Forms.ToolStripLabel lblRowIDx;
        private System.Windows.Forms.ToolStripTextBox rowIndex;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStrip smToolStrip;
        private ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.Panel panel2;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Grid column positions used by formatting, scrolling and read-only handling: Value, Time,
        /// Questionable, Annotated, Substituted.
        /// </summary>
        private const int DTC_IDX_VAL  = 0;
        private const int DTC_IDX_TIM  = 1;
        private const int DTC_IDX_QST  = 2;
        private const int DTC_IDX_ANN  = 3;
        private const int DTC_IDX_SBS  = 4;

        private System.Windows.Forms.Panel panel3;
        private TextBox errTxtBox;
        private ErrorProvider errorProvider1;
        
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.Button fwdButton;
        private System.Windows.Forms.Button goButton;
        private Button tagSearchBut;
        private ToolStripLabel smNumRowsLbl;
        private ToolStripTextBox smCurrRow;
        private ToolStripLabel smRowOfLbl;
        private ToolStripTextBox smNumRows;
        private ToolStripLabel smRetrievingMsg;
        /// <summary>
        /// Background worker that turns a finished retrieval into table rows without blocking the
        /// UI thread.
        /// </summary>
        private System.ComponentModel.BackgroundWorker uiUpdateWorker;
        private ErrorProvider inputErrProvider;
        private Button valueEditBtn;
        private MenuItem menuItem3;
        private DataGridViewTextBoxColumn Value;
        private DataGridViewTextBoxColumn Time;
        private DataGridViewCheckBoxColumn Questionable;
        private DataGridViewCheckBoxColumn Annotated;
        private DataGridViewCheckBoxColumn Substituted;
        
        #region Events
        /// <summary>
        /// This is used to report internal errors to the host
        /// </summary>
        [Description("This is used to report internal errors to the host.")]
        public event ErrEventHandler errorEvent;
        /// <summary>
        /// This can be used to access the data of the currently selected row.
        /// </summary>
        [Description("This can be used to access the data of the currently selected row.")]
        public event RowSelectedEventHandler rowSelectEvent;
        /// <summary>
        /// Use this event to determine when a data is available and stable.
        /// </summary>
        [Description("Use this event to determine when a data is available and stable.")]
        public event DataRetrievalCompleteHandler dataRetrievedEvent;

        /// <summary>
        /// Use this event to detect when user selects a new Tag/PIPoint.
        /// </summary>
        [Description("Use this event to detect when user selects a new Tag/PIPoint.")]
        public event TagChangedEventHandler tagChangedEvent;

        /// <summary>
        /// Use this event to detect when user selects a new Tag/PIPoint.
        /// </summary>
        [Description("Use this event to detect when user selects a new Tag/PIPoint.")]
        public event BeforeDataRetrievalHandler beforeDataRetrievalEvent;

        /// <summary>
        /// Type of the time formatting to be used in control's default table
        /// </summary>
        private TimeFormats timeFormatKind = TimeFormats.PITime;
        #endregion

        #region ctor and initializaton functions

        /// <summary>
        /// Builds the designer controls first, because loadResources reads the help provider they
        /// create. evListBounds is captured last, after localInit, as the bounds restored when
        /// leaving simple view.
        /// </summary>
        public PIArchiveEditor()
        {
            InitializeComponent();
            // Replaces built-in captions, error texts and icons with localized resources.
            loadResources();
            localInit();
            evListBounds = eventList.Bounds;
        }

        /// <summary>
        /// Loads captions, error texts and icons from the StringResources table of this assembly.
        /// The three flag images are stored as bitmaps and turned into icons through GetHicon,
        /// because simple view's image columns are set to show icons.
        /// </summary>
        private void loadResources()
        {
            System.Resources.ResourceManager resMan =
                new System.Resources.ResourceManager("OSIsoft.PISDK.Controls.StringResources", System.Reflection.Assembly.GetExecutingAssembly());
            dtCaptionValue = resMan.GetString("DT_Value");
            dtCaptionTime = resMan.GetString("EDT_Time");
            dtCaptionQuest[0] = resMan.GetString("EDT_Questionable");
            dtCaptionQuest[1] = resMan.GetString("EDTS_Questionable");
            dtCaptionAnnot[0] = resMan.GetString("EDT_Annotated");
            dtCaptionAnnot[1] = resMan.GetString("EDTS_Annotated");
            dtCaptionSubst[0] = resMan.GetString("EDT_Substituted");
            dtCaptionSubst[1] = resMan.GetString("EDTS_Substituted");
            dtCaptionStat[0] = resMan.GetString("EDT_Status");
            dtCaptionStat[1] = resMan.GetString("EDTS_Status");
            errDlgTitle = resMan.GetString("ARErrorTitle");
            tagErrText = resMan.GetString("ARInvalidTag");
            timeErrText = resMan.GetString("ARInvalidTime");
            genErrText = resMan.GetString("ERR_GenError");
            // Blank and error icons come in as Icon objects and need no conversion.
            icoBlank = (Icon)resMan.GetObject("IDI_BLANK");
            icoError = (Icon)resMan.GetObject("IDI_ERROR");
            Bitmap bmp = (Bitmap)(resMan.GetObject("IDI_ANNOTATED"));
            icoAnnot = System.Drawing.Icon.FromHandle(bmp.GetHicon());
            bmp = (Bitmap)(resMan.GetObject("IDI_SUBSTITUTED"));
            icoSubst = System.Drawing.Icon.FromHandle(bmp.GetHicon());
            bmp = (Bitmap)(resMan.GetObject("IDI_QUESTIONABLE"));
            icoQuest = System.Drawing.Icon.FromHandle(bmp.GetHicon());
            // Saves the help setting so DisplayStyle can restore it after simple view turned help
            // off.
            evListshowHelp = aeHelpProvider.GetShowHelp(this);
        }

        /// <summary>
        /// Sets up the grid for the current display style. With styleHasChanged it replaces the
        /// three flag columns: image columns showing icons for simple view, check box columns
        /// otherwise. Headers and tooltips are set on every call. For example, simple view uses
        /// captionIdx 1, so the Questionable header shows the short caption and the full caption
        /// goes into its tooltip.
        /// </summary>
        private void initDataGrid(bool styleHasChanged)
        {
            bool isSimpleView = (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView);
            int captionIdx = 0;

            // The old flag columns are dropped by name and new ones of the right cell type are
            // created and appended at the end, after Value and Time.
            if (styleHasChanged)
            {
                //cleaning up
                eventList.Columns.RemoveAt(eventList.Columns["Annotated"].Index);
                eventList.Columns.RemoveAt(eventList.Columns["Questionable"].Index);
                eventList.Columns.RemoveAt(eventList.Columns["Substituted"].Index);
                DataGridViewColumn dgvColQst, dgvColAnn, dgvColSbs;
                //set up initial properties and behaviors
                if (isSimpleView)
                {
                    captionIdx = 1;
                    // Shows Time before Value in simple view without changing column indexes;
                    // DTC_IDX_* still refer to the underlying order.
                    eventList.Columns[0].DisplayIndex = 1;
                    eventList.Columns[1].DisplayIndex = 0;
                    // ValuesAreIcons lets eventList_CellFormatting hand back the Icon objects that
                    // stand for the 0/1 ints simple view stores in these cells.
                    dgvColQst = new DataGridViewImageColumn();
                    ((DataGridViewImageColumn)(dgvColQst)).ValuesAreIcons = true;
                    dgvColAnn = new DataGridViewImageColumn();
                    ((DataGridViewImageColumn)(dgvColAnn)).ValuesAreIcons = true;
                    dgvColSbs = new DataGridViewImageColumn();
                    ((DataGridViewImageColumn)(dgvColSbs)).ValuesAreIcons = true;
                    eventList.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                else
                {
                    // Check box columns bind directly to the bool flags updateArchData stores
                    // outside simple view.
                    dgvColQst = new DataGridViewCheckBoxColumn();
                    dgvColAnn = new DataGridViewCheckBoxColumn();
                    dgvColSbs = new DataGridViewCheckBoxColumn();
                    eventList.Columns[0].DisplayIndex = 0;
                    eventList.Columns[1].DisplayIndex = 1;
                    eventList.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                }
                //initialize column names and data
                dgvColQst.Name = "Questionable";
                // Binding names must match the dTable column names, or the new columns would show
                // no data.
                dgvColQst.DataPropertyName = "Questionable";
                dgvColAnn.Name = "Annotated";
                dgvColAnn.DataPropertyName = "Annotated";
                dgvColSbs.Name = "Substituted";
                dgvColSbs.DataPropertyName = "Substituted";
                //set displayed columns read only and resizable
                dgvColQst.ReadOnly = !this.allowValueEdit;
                dgvColAnn.ReadOnly = (dgvColSbs.ReadOnly = true);
                dgvColQst.Resizable = dgvColAnn.Resizable = dgvColSbs.Resizable = DataGridViewTriState.True;
                //add columns to the datagridview
                eventList.Columns.Add(dgvColQst);
                eventList.Columns.Add(dgvColAnn);
                eventList.Columns.Add(dgvColSbs);

                // Simple view allows a single selected row; other styles allow several for
                // deletion.
                eventList.MultiSelect = !isSimpleView;

                // Simple view columns size to content and sort on header click, which
                // eventList_ColumnHeaderMouseClick and eventList_Scroll rely on; other styles keep
                // fixed widths and no sorting.
                foreach (DataGridViewColumn dgv in eventList.Columns)
                {
                    dgv.AutoSizeMode = isSimpleView ? DataGridViewAutoSizeColumnMode.AllCells : DataGridViewAutoSizeColumnMode.None;
                    dgv.SortMode = isSimpleView ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                }
            }
            //setup captions
            this.eventList.RowHeadersVisible = (captionIdx == 0);
            // Row headers are hidden in simple view, so whole-row selection is needed there for a
            // click on a cell to select its row.
            this.eventList.SelectionMode = eventList.RowHeadersVisible ? 
                DataGridViewSelectionMode.RowHeaderSelect : DataGridViewSelectionMode.FullRowSelect;

            eventList.Columns["Value"].HeaderText = dtCaptionValue;
            eventList.Columns["Time"].HeaderText = dtCaptionTime;
            eventList.Columns["Questionable"].HeaderText = dtCaptionQuest[captionIdx];
            eventList.Columns["Annotated"].HeaderText = dtCaptionAnnot[captionIdx];
            eventList.Columns["Substituted"].HeaderText = dtCaptionSubst[captionIdx];
            // Full captions move into tooltips only when headers show short captions.
            if (captionIdx == 1)
            {
                eventList.Columns["Questionable"].ToolTipText = dtCaptionQuest[0];
                eventList.Columns["Annotated"].ToolTipText = dtCaptionAnnot[0];
                eventList.Columns["Substituted"].ToolTipText = dtCaptionSubst[0];
            }
            else
            {
                eventList.Columns["Questionable"].ToolTipText = string.Empty; 
                eventList.Columns["Annotated"].ToolTipText = string.Empty; 
                eventList.Columns["Substituted"].ToolTipText = string.Empty; 
            }
        }
        #endregion

        #region 'Form Designer' generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(PIArchiveEditor));
            this.lblTag = new System.Windows.Forms.Label();
            this.tagName = new System.Windows.Forms.ComboBox();
            this.lblStartTime = new System.Windows.Forms.Label();
            this.startTimeTx = new System.Windows.Forms.TextBox();
            this.lbServer = new System.Windows.Forms.Label();
            this.rbEndTime = new System.Windows.Forms.RadioButton();
            this.endTimeTx = new System.Windows.Forms.TextBox();
            this.eventList = new System.Windows.Forms.DataGridView();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Questionable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Annotated = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Substituted = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.mnuRowHeader = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.servPickList1 = new OSIsoft.PISDK.Controls.ServPickList();
            this.servers = new System.Windows.Forms.ComboBox();
            this.oldStyleAnnot = new System.Windows.Forms.CheckBox();
            this.txtFilterExpression = new System.Windows.Forms.TextBox();
            this.lblFiltExprs = new System.Windows.Forms.Label();
            this.aeHelpProvider = new System.Windows.Forms.HelpProvider();
            this.oldStyleLabel = new System.Windows.Forms.Label();
            this.rbEventCount = new System.Windows.Forms.RadioButton();
            this.lblmergeType = new System.Windows.Forms.Label();
            this.cboMergeType = new System.Windows.Forms.ComboBox();
            this.cboShowFiltered = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboBoundaryType = new System.Windows.Forms.ComboBox();
            this.lblBoundaryType = new System.Windows.Forms.Label();
            this.smToolStrip = new System.Windows.Forms.ToolStrip();
            this.smNumRowsLbl = new System.Windows.Forms.ToolStripLabel();
            this.smCurrRow = new System.Windows.Forms.ToolStripTextBox();
            this.smRowOfLbl = new System.Windows.Forms.ToolStripLabel();
            this.smNumRows = new System.Windows.Forms.ToolStripTextBox();
            this.smToolStripErrLbl = new System.Windows.Forms.ToolStripTextBox();
            this.smRetrievingMsg = new System.Windows.Forms.ToolStripLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.errTxtBox = new System.Windows.Forms.TextBox();
            this.backButton = new System.Windows.Forms.Button();
            this.fwdButton = new System.Windows.Forms.Button();
            this.goButton = new System.Windows.Forms.Button();
            this.tagSearchBut = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.undoButton = new System.Windows.Forms.ToolStripButton();
            this.delButton = new System.Windows.Forms.ToolStripButton();
            this.annoButton = new System.Windows.Forms.ToolStripButton();
            this.abortButton = new System.Windows.Forms.ToolStripButton();
            this.refreshBut = new System.Windows.Forms.ToolStripButton();
            this.lblEventCount = new System.Windows.Forms.ToolStripLabel();
            this.evtCount = new System.Windows.Forms.ToolStripTextBox();
            this.lblEventsRetrieved = new System.Windows.Forms.ToolStripLabel();
            this.evtRetrieved = new System.Windows.Forms.ToolStripTextBox();
            this.lblRowIDx = new System.Windows.Forms.ToolStripLabel();
            this.rowIndex = new System.Windows.Forms.ToolStripTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.vDetScrollBar = new System.Windows.Forms.VScrollBar();
            this.valueEditBtn = new System.Windows.Forms.Button();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolTipRefr = new System.Windows.Forms.ToolTip(this.components);
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.uiUpdateWorker = new System.ComponentModel.BackgroundWorker();
            this.inputErrProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.eventList)).BeginInit();
            this.smToolStrip.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.inputErrProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTag
            // 
            this.lblTag.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblTag, "lblTag");
            this.lblTag.Name = "lblTag";
            this.aeHelpProvider.SetShowHelp(this.lblTag, ((bool)(resources.GetObject("lblTag.ShowHelp"))));
            // 
            // tagName
            // 
            resources.ApplyResources(this.tagName, "tagName");
            this.aeHelpProvider.SetHelpKeyword(this.tagName, resources.GetString("tagName.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.tagName, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tagName.HelpNavigator"))));
            this.tagName.Name = "tagName";
            this.aeHelpProvider.SetShowHelp(this.tagName, ((bool)(resources.GetObject("tagName.ShowHelp"))));
            this.tagName.SelectionChangeCommitted += new System.EventHandler(this.tagName_SelectedIndexChanged);
            this.tagName.Leave += new System.EventHandler(this.tagName_Leave);
            this.tagName.TextChanged += new System.EventHandler(this.tagName_TextChanged);
            this.tagName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tagName_KeyPress);
            // 
            // lblStartTime
            // 
            this.lblStartTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblStartTime, "lblStartTime");
            this.lblStartTime.Name = "lblStartTime";
            this.aeHelpProvider.SetShowHelp(this.lblStartTime, ((bool)(resources.GetObject("lblStartTime.ShowHelp"))));
            // 
            // startTimeTx
            // 
            resources.ApplyResources(this.startTimeTx, "startTimeTx");
            this.aeHelpProvider.SetHelpKeyword(this.startTimeTx, resources.GetString("startTimeTx.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.startTimeTx, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("startTimeTx.HelpNavigator"))));
            this.startTimeTx.Name = "startTimeTx";
            this.aeHelpProvider.SetShowHelp(this.startTimeTx, ((bool)(resources.GetObject("startTimeTx.ShowHelp"))));
            this.startTimeTx.TextChanged += new System.EventHandler(this.startTimeTx_TextChanged);
            this.startTimeTx.Leave += new System.EventHandler(this.startTimeTx_Leave);
            this.startTimeTx.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.startTimeTx_KeyPress);
            // 
            // lbServer
            // 
            this.lbServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lbServer, "lbServer");
            this.lbServer.Name = "lbServer";
            this.aeHelpProvider.SetShowHelp(this.lbServer, ((bool)(resources.GetObject("lbServer.ShowHelp"))));
            // 
            // rbEndTime
            // 
            this.rbEndTime.BackColor = System.Drawing.SystemColors.Control;
            this.rbEndTime.Checked = true;
            resources.ApplyResources(this.rbEndTime, "rbEndTime");
            this.aeHelpProvider.SetHelpKeyword(this.rbEndTime, resources.GetString("rbEndTime.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.rbEndTime, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("rbEndTime.HelpNavigator"))));
            this.rbEndTime.Name = "rbEndTime";
            this.aeHelpProvider.SetShowHelp(this.rbEndTime, ((bool)(resources.GetObject("rbEndTime.ShowHelp"))));
            this.rbEndTime.TabStop = true;
            this.rbEndTime.UseVisualStyleBackColor = false;
            // 
            // endTimeTx
            // 
            resources.ApplyResources(this.endTimeTx, "endTimeTx");
            this.aeHelpProvider.SetHelpKeyword(this.endTimeTx, resources.GetString("endTimeTx.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.endTimeTx, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("endTimeTx.HelpNavigator"))));
            this.endTimeTx.Name = "endTimeTx";
            this.aeHelpProvider.SetShowHelp(this.endTimeTx, ((bool)(resources.GetObject("endTimeTx.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.endTimeTx, resources.GetString("endTimeTx.ToolTip"));
            this.endTimeTx.TextChanged += new System.EventHandler(this.startTimeTx_TextChanged);
            this.endTimeTx.Leave += new System.EventHandler(this.startTimeTx_Leave);
            this.endTimeTx.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.startTimeTx_KeyPress);
            // 
            // eventList
            // 
            resources.ApplyResources(this.eventList, "eventList");
            this.eventList.BackgroundColor = System.Drawing.Color.White;
            this.eventList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.eventList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Value,
            this.Time,
            this.Questionable,
            this.Annotated,
            this.Substituted});
            this.aeHelpProvider.SetHelpKeyword(this.eventList, resources.GetString("eventList.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.eventList, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("eventList.HelpNavigator"))));
            this.aeHelpProvider.SetHelpString(this.eventList, resources.GetString("eventList.HelpString"));
            this.eventList.Name = "eventList";
            this.eventList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.aeHelpProvider.SetShowHelp(this.eventList, ((bool)(resources.GetObject("eventList.ShowHelp"))));
            this.eventList.Scroll += new System.Windows.Forms.ScrollEventHandler(this.eventList_Scroll);
            this.eventList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.eventList_MouseDown);
            this.eventList.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.eventList_CellBeginEdit);
            this.eventList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.eventList_ColumnHeaderMouseClick);
            this.eventList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.eventList_CellFormatting);
            this.eventList.DoubleClick += new System.EventHandler(this.eventList_DoubleClick);
            this.eventList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.eventList_MouseUp);
            this.eventList.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.eventList_RowsAdded);
            this.eventList.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.eventList_DataError);
            this.eventList.CurrentCellChanged += new System.EventHandler(this.eventList_CurrentCellChanged);
            this.eventList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.eventList_KeyDown);
            this.eventList.Resize += new System.EventHandler(this.eventList_Resize);
            this.eventList.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.eventList_ColumnWidthChanged);
            this.eventList.Click += new System.EventHandler(this.eventList_Click);
            this.eventList.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.eventList_RowStateChanged);
            // 
            // Value
            // 
            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Value.DataPropertyName = "Value";
            resources.ApplyResources(this.Value, "Value");
            this.Value.Name = "Value";
            this.Value.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Time
            // 
            this.Time.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Time.DataPropertyName = "Time";
            resources.ApplyResources(this.Time, "Time");
            this.Time.Name = "Time";
            this.Time.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Time.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Questionable
            // 
            this.Questionable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Questionable.DataPropertyName = "Questionable";
            resources.ApplyResources(this.Questionable, "Questionable");
            this.Questionable.Name = "Questionable";
            // 
            // Annotated
            // 
            this.Annotated.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Annotated.DataPropertyName = "Annotated";
            resources.ApplyResources(this.Annotated, "Annotated");
            this.Annotated.Name = "Annotated";
            this.Annotated.ReadOnly = true;
            // 
            // Substituted
            // 
            this.Substituted.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Substituted.DataPropertyName = "Substituted";
            resources.ApplyResources(this.Substituted, "Substituted");
            this.Substituted.Name = "Substituted";
            this.Substituted.ReadOnly = true;
            // 
            // mnuRowHeader
            // 
            this.mnuRowHeader.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            this.menuItem3.Click += new EventHandler(this.valueEditBtn_Click);
            // 
            // servPickList1
            // 
            this.servPickList1.ConnectOnSelect = false;
            resources.ApplyResources(this.servPickList1, "servPickList1");
            this.aeHelpProvider.SetHelpKeyword(this.servPickList1, resources.GetString("servPickList1.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.servPickList1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("servPickList1.HelpNavigator"))));
            this.servPickList1.Name = "servPickList1";
            this.servPickList1.SelectedServerName = "server01.example";
            this.servPickList1.ShowCollectiveMembers = false;
            this.aeHelpProvider.SetShowHelp(this.servPickList1, ((bool)(resources.GetObject("servPickList1.ShowHelp"))));
            this.servPickList1.picklistClick += new OSIsoft.PISDK.Controls.PickListClickEventHandler(this.servPickList1_picklistClick);
            // 
            // servers
            // 
            this.servers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.servers, "servers");
            this.aeHelpProvider.SetHelpKeyword(this.servers, resources.GetString("servers.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.servers, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("servers.HelpNavigator"))));
            this.servers.Name = "servers";
            this.aeHelpProvider.SetShowHelp(this.servers, ((bool)(resources.GetObject("servers.ShowHelp"))));
            this.servers.Sorted = true;
            this.servers.SelectedIndexChanged += new System.EventHandler(this.servers_SelectedIndexChanged);
            // 
            // oldStyleAnnot
            // 
            resources.ApplyResources(this.oldStyleAnnot, "oldStyleAnnot");
            this.aeHelpProvider.SetHelpKeyword(this.oldStyleAnnot, resources.GetString("oldStyleAnnot.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.oldStyleAnnot, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("oldStyleAnnot.HelpNavigator"))));
            this.oldStyleAnnot.Name = "oldStyleAnnot";
            this.aeHelpProvider.SetShowHelp(this.oldStyleAnnot, ((bool)(resources.GetObject("oldStyleAnnot.ShowHelp"))));
            // 
            // txtFilterExpression
            // 
            resources.ApplyResources(this.txtFilterExpression, "txtFilterExpression");
            this.aeHelpProvider.SetHelpKeyword(this.txtFilterExpression, resources.GetString("txtFilterExpression.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.txtFilterExpression, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("txtFilterExpression.HelpNavigator"))));
            this.txtFilterExpression.Name = "txtFilterExpression";
            this.aeHelpProvider.SetShowHelp(this.txtFilterExpression, ((bool)(resources.GetObject("txtFilterExpression.ShowHelp"))));
            this.txtFilterExpression.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilterExpression_KeyPress);
            // 
            // lblFiltExprs
            // 
            this.lblFiltExprs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblFiltExprs, "lblFiltExprs");
            this.lblFiltExprs.Name = "lblFiltExprs";
            this.aeHelpProvider.SetShowHelp(this.lblFiltExprs, ((bool)(resources.GetObject("lblFiltExprs.ShowHelp"))));
            // 
            // aeHelpProvider
            // 
            resources.ApplyResources(this.aeHelpProvider, "aeHelpProvider");
            // 
            // oldStyleLabel
            // 
            this.oldStyleLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.oldStyleLabel, "oldStyleLabel");
            this.aeHelpProvider.SetHelpKeyword(this.oldStyleLabel, resources.GetString("oldStyleLabel.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.oldStyleLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("oldStyleLabel.HelpNavigator"))));
            this.oldStyleLabel.Name = "oldStyleLabel";
            this.aeHelpProvider.SetShowHelp(this.oldStyleLabel, ((bool)(resources.GetObject("oldStyleLabel.ShowHelp"))));
            this.oldStyleLabel.UseMnemonic = false;
            // 
            // rbEventCount
            // 
            resources.ApplyResources(this.rbEventCount, "rbEventCount");
            this.aeHelpProvider.SetHelpKeyword(this.rbEventCount, resources.GetString("rbEventCount.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.rbEventCount, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("rbEventCount.HelpNavigator"))));
            this.rbEventCount.Name = "rbEventCount";
            this.aeHelpProvider.SetShowHelp(this.rbEventCount, ((bool)(resources.GetObject("rbEventCount.ShowHelp"))));
            this.rbEventCount.CheckedChanged += new System.EventHandler(this.rbEventCount_CheckedChanged);
            // 
            // lblmergeType
            // 
            this.lblmergeType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblmergeType, "lblmergeType");
            this.lblmergeType.Name = "lblmergeType";
            this.aeHelpProvider.SetShowHelp(this.lblmergeType, ((bool)(resources.GetObject("lblmergeType.ShowHelp"))));
            // 
            // cboMergeType
            // 
            this.cboMergeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMergeType.DropDownWidth = 260;
            resources.ApplyResources(this.cboMergeType, "cboMergeType");
            this.aeHelpProvider.SetHelpKeyword(this.cboMergeType, resources.GetString("cboMergeType.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.cboMergeType, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cboMergeType.HelpNavigator"))));
            this.cboMergeType.Items.AddRange(new object[] {
            resources.GetString("cboMergeType.Items"),
            resources.GetString("cboMergeType.Items1"),
            resources.GetString("cboMergeType.Items2"),
            resources.GetString("cboMergeType.Items3"),
            resources.GetString("cboMergeType.Items4"),
            resources.GetString("cboMergeType.Items5")});
            this.cboMergeType.Name = "cboMergeType";
            this.aeHelpProvider.SetShowHelp(this.cboMergeType, ((bool)(resources.GetObject("cboMergeType.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.cboMergeType, resources.GetString("cboMergeType.ToolTip"));
            this.cboMergeType.SelectedIndexChanged += new System.EventHandler(this.cboMergeType_SelectedIndexChanged);
            // 
            // cboShowFiltered
            // 
            this.cboShowFiltered.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboShowFiltered, "cboShowFiltered");
            this.aeHelpProvider.SetHelpKeyword(this.cboShowFiltered, resources.GetString("cboShowFiltered.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.cboShowFiltered, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cboShowFiltered.HelpNavigator"))));
            this.cboShowFiltered.Items.AddRange(new object[] {
            resources.GetString("cboShowFiltered.Items"),
            resources.GetString("cboShowFiltered.Items1"),
            resources.GetString("cboShowFiltered.Items2")});
            this.cboShowFiltered.Name = "cboShowFiltered";
            this.aeHelpProvider.SetShowHelp(this.cboShowFiltered, ((bool)(resources.GetObject("cboShowFiltered.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.cboShowFiltered, resources.GetString("cboShowFiltered.ToolTip"));
            this.cboShowFiltered.SelectedIndexChanged += new System.EventHandler(this.cboShowFiltered_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.aeHelpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // cboBoundaryType
            // 
            this.cboBoundaryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboBoundaryType, "cboBoundaryType");
            this.aeHelpProvider.SetHelpKeyword(this.cboBoundaryType, resources.GetString("cboBoundaryType.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.cboBoundaryType, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cboBoundaryType.HelpNavigator"))));
            this.aeHelpProvider.SetHelpString(this.cboBoundaryType, resources.GetString("cboBoundaryType.HelpString"));
            this.cboBoundaryType.Items.AddRange(new object[] {
            resources.GetString("cboBoundaryType.Items"),
            resources.GetString("cboBoundaryType.Items1"),
            resources.GetString("cboBoundaryType.Items2"),
            resources.GetString("cboBoundaryType.Items3")});
            this.cboBoundaryType.Name = "cboBoundaryType";
            this.aeHelpProvider.SetShowHelp(this.cboBoundaryType, ((bool)(resources.GetObject("cboBoundaryType.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.cboBoundaryType, resources.GetString("cboBoundaryType.ToolTip"));
            this.cboBoundaryType.SelectedIndexChanged += new System.EventHandler(this.cboBoundaryType_SelectedIndexChanged);
            // 
            // lblBoundaryType
            // 
            this.lblBoundaryType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblBoundaryType, "lblBoundaryType");
            this.lblBoundaryType.Name = "lblBoundaryType";
            this.aeHelpProvider.SetShowHelp(this.lblBoundaryType, ((bool)(resources.GetObject("lblBoundaryType.ShowHelp"))));
            // 
            // smToolStrip
            // 
            resources.ApplyResources(this.smToolStrip, "smToolStrip");
            this.smToolStrip.BackColor = System.Drawing.Color.Transparent;
            this.smToolStrip.CanOverflow = false;
            this.smToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.smToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smNumRowsLbl,
            this.smCurrRow,
            this.smRowOfLbl,
            this.smNumRows,
            this.smToolStripErrLbl,
            this.smRetrievingMsg});
            this.smToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.smToolStrip.Name = "smToolStrip";
            this.aeHelpProvider.SetShowHelp(this.smToolStrip, ((bool)(resources.GetObject("smToolStrip.ShowHelp"))));
            this.smToolStrip.TabStop = true;
            // 
            // smNumRowsLbl
            // 
            this.smNumRowsLbl.Name = "smNumRowsLbl";
            resources.ApplyResources(this.smNumRowsLbl, "smNumRowsLbl");
            // 
            // smCurrRow
            // 
            this.smCurrRow.Name = "smCurrRow";
            this.smCurrRow.ReadOnly = true;
            resources.ApplyResources(this.smCurrRow, "smCurrRow");
            // 
            // smRowOfLbl
            // 
            this.smRowOfLbl.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.smRowOfLbl.Name = "smRowOfLbl";
            resources.ApplyResources(this.smRowOfLbl, "smRowOfLbl");
            // 
            // smNumRows
            // 
            this.smNumRows.Name = "smNumRows";
            this.smNumRows.ReadOnly = true;
            resources.ApplyResources(this.smNumRows, "smNumRows");
            // 
            // smToolStripErrLbl
            // 
            resources.ApplyResources(this.smToolStripErrLbl, "smToolStripErrLbl");
            this.smToolStripErrLbl.BackColor = System.Drawing.SystemColors.Control;
            this.smToolStripErrLbl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.smToolStripErrLbl.Name = "smToolStripErrLbl";
            // 
            // smRetrievingMsg
            // 
            this.smRetrievingMsg.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.smRetrievingMsg.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            this.smRetrievingMsg.Name = "smRetrievingMsg";
            resources.ApplyResources(this.smRetrievingMsg, "smRetrievingMsg");
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            this.aeHelpProvider.SetShowHelp(this.panel3, ((bool)(resources.GetObject("panel3.ShowHelp"))));
            // 
            // errTxtBox
            // 
            this.errTxtBox.BackColor = System.Drawing.SystemColors.Control;
            this.errTxtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.errTxtBox, "errTxtBox");
            this.errTxtBox.Name = "errTxtBox";
            this.errTxtBox.ReadOnly = true;
            this.aeHelpProvider.SetShowHelp(this.errTxtBox, ((bool)(resources.GetObject("errTxtBox.ShowHelp"))));
            // 
            // backButton
            // 
            resources.ApplyResources(this.backButton, "backButton");
            this.aeHelpProvider.SetHelpKeyword(this.backButton, resources.GetString("backButton.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.backButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("backButton.HelpNavigator"))));
            this.backButton.Name = "backButton";
            this.aeHelpProvider.SetShowHelp(this.backButton, ((bool)(resources.GetObject("backButton.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.backButton, resources.GetString("backButton.ToolTip"));
            this.backButton.UseVisualStyleBackColor = true;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // fwdButton
            // 
            resources.ApplyResources(this.fwdButton, "fwdButton");
            this.aeHelpProvider.SetHelpKeyword(this.fwdButton, resources.GetString("fwdButton.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.fwdButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("fwdButton.HelpNavigator"))));
            this.fwdButton.Name = "fwdButton";
            this.aeHelpProvider.SetShowHelp(this.fwdButton, ((bool)(resources.GetObject("fwdButton.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.fwdButton, resources.GetString("fwdButton.ToolTip"));
            this.fwdButton.UseVisualStyleBackColor = true;
            this.fwdButton.Click += new System.EventHandler(this.fwdButton_Click);
            // 
            // goButton
            // 
            resources.ApplyResources(this.goButton, "goButton");
            this.aeHelpProvider.SetHelpKeyword(this.goButton, resources.GetString("goButton.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.goButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("goButton.HelpNavigator"))));
            this.goButton.Name = "goButton";
            this.aeHelpProvider.SetShowHelp(this.goButton, ((bool)(resources.GetObject("goButton.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.goButton, resources.GetString("goButton.ToolTip"));
            this.goButton.UseVisualStyleBackColor = true;
            this.goButton.Click += new System.EventHandler(this.refreshBut_Click);
            // 
            // tagSearchBut
            // 
            resources.ApplyResources(this.tagSearchBut, "tagSearchBut");
            this.aeHelpProvider.SetHelpKeyword(this.tagSearchBut, resources.GetString("tagSearchBut.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.tagSearchBut, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tagSearchBut.HelpNavigator"))));
            this.tagSearchBut.Name = "tagSearchBut";
            this.aeHelpProvider.SetShowHelp(this.tagSearchBut, ((bool)(resources.GetObject("tagSearchBut.ShowHelp"))));
            this.toolTipRefr.SetToolTip(this.tagSearchBut, resources.GetString("tagSearchBut.ToolTip"));
            this.tagSearchBut.UseVisualStyleBackColor = true;
            this.tagSearchBut.Click += new System.EventHandler(this.tagSearchBut_Click);
            this.tagSearchBut.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tagSearchBut_MouseDown);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.aeHelpProvider.SetHelpKeyword(this.toolStrip1, resources.GetString("toolStrip1.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this.toolStrip1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("toolStrip1.HelpNavigator"))));
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveButton,
            this.undoButton,
            this.delButton,
            this.annoButton,
            this.abortButton,
            this.refreshBut,
            this.lblEventCount,
            this.evtCount,
            this.lblEventsRetrieved,
            this.evtRetrieved,
            this.lblRowIDx,
            this.rowIndex});
            this.toolStrip1.Name = "toolStrip1";
            this.aeHelpProvider.SetShowHelp(this.toolStrip1, ((bool)(resources.GetObject("toolStrip1.ShowHelp"))));
            // 
            // saveButton
            // 
            this.saveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // undoButton
            // 
            this.undoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.undoButton, "undoButton");
            this.undoButton.Name = "undoButton";
            this.undoButton.Click += new System.EventHandler(this.refreshBut_Click);
            // 
            // delButton
            // 
            this.delButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.delButton, "delButton");
            this.delButton.Name = "delButton";
            this.delButton.Click += new System.EventHandler(this.delButton_Click);
            // 
            // annoButton
            // 
            this.annoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.annoButton, "annoButton");
            this.annoButton.Name = "annoButton";
            this.annoButton.Click += new System.EventHandler(this.annoButton_Click);
            // 
            // abortButton
            // 
            this.abortButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.abortButton, "abortButton");
            this.abortButton.Name = "abortButton";
            this.abortButton.Click += new System.EventHandler(this.abortButton_Click);
            // 
            // refreshBut
            // 
            this.refreshBut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.refreshBut, "refreshBut");
            this.refreshBut.Name = "refreshBut";
            this.refreshBut.Click += new System.EventHandler(this.refreshBut_Click);
            // 
            // lblEventCount
            // 
            resources.ApplyResources(this.lblEventCount, "lblEventCount");
            this.lblEventCount.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lblEventCount.Margin = new System.Windows.Forms.Padding(42, 1, 0, 2);
            this.lblEventCount.Name = "lblEventCount";
            // 
            // evtCount
            // 
            resources.ApplyResources(this.evtCount, "evtCount");
            this.evtCount.Name = "evtCount";
            this.evtCount.ReadOnly = true;
            // 
            // lblEventsRetrieved
            // 
            resources.ApplyResources(this.lblEventsRetrieved, "lblEventsRetrieved");
            this.lblEventsRetrieved.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lblEventsRetrieved.Name = "lblEventsRetrieved";
            // 
            // evtRetrieved
            // 
            resources.ApplyResources(this.evtRetrieved, "evtRetrieved");
            this.evtRetrieved.Name = "evtRetrieved";
            this.evtRetrieved.ReadOnly = true;
            // 
            // lblRowIDx
            // 
            resources.ApplyResources(this.lblRowIDx, "lblRowIDx");
            this.lblRowIDx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lblRowIDx.Name = "lblRowIDx";
            // 
            // rowIndex
            // 
            resources.ApplyResources(this.rowIndex, "rowIndex");
            this.rowIndex.Name = "rowIndex";
            this.rowIndex.ReadOnly = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.aeHelpProvider.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.goButton);
            this.panel2.Controls.Add(this.fwdButton);
            this.panel2.Controls.Add(this.backButton);
            this.panel2.Controls.Add(this.tagSearchBut);
            this.panel2.Controls.Add(this.rbEndTime);
            this.panel2.Controls.Add(this.lblTag);
            this.panel2.Controls.Add(this.oldStyleAnnot);
            this.panel2.Controls.Add(this.lbServer);
            this.panel2.Controls.Add(this.startTimeTx);
            this.panel2.Controls.Add(this.tagName);
            this.panel2.Controls.Add(this.rbEventCount);
            this.panel2.Controls.Add(this.servers);
            this.panel2.Controls.Add(this.servPickList1);
            this.panel2.Controls.Add(this.lblStartTime);
            this.panel2.Controls.Add(this.endTimeTx);
            this.panel2.Controls.Add(this.lblFiltExprs);
            this.panel2.Controls.Add(this.txtFilterExpression);
            this.panel2.Controls.Add(this.oldStyleLabel);
            this.panel2.Controls.Add(this.cboBoundaryType);
            this.panel2.Controls.Add(this.lblmergeType);
            this.panel2.Controls.Add(this.lblBoundaryType);
            this.panel2.Controls.Add(this.cboMergeType);
            this.panel2.Controls.Add(this.cboShowFiltered);
            this.panel2.Controls.Add(this.label1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.aeHelpProvider.SetShowHelp(this.panel2, ((bool)(resources.GetObject("panel2.ShowHelp"))));
            // 
            // vDetScrollBar
            // 
            resources.ApplyResources(this.vDetScrollBar, "vDetScrollBar");
            this.vDetScrollBar.Name = "vDetScrollBar";
            this.aeHelpProvider.SetShowHelp(this.vDetScrollBar, ((bool)(resources.GetObject("vDetScrollBar.ShowHelp"))));
            this.vDetScrollBar.Value = 50;
            this.vDetScrollBar.ValueChanged += new System.EventHandler(this.vDetScrollBar_ValueChanged);
            this.vDetScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.eventList_Scroll);
            // 
            // valueEditBtn
            // 
            resources.ApplyResources(this.valueEditBtn, "valueEditBtn");
            this.valueEditBtn.Name = "valueEditBtn";
            this.aeHelpProvider.SetShowHelp(this.valueEditBtn, ((bool)(resources.GetObject("valueEditBtn.ShowHelp"))));
            this.valueEditBtn.UseVisualStyleBackColor = true;
            this.valueEditBtn.Click += new System.EventHandler(this.valueEditBtn_Click);
            this.valueEditBtn.KeyDown += new KeyEventHandler(this.eventList_KeyDown);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolTipRefr
            // 
            this.toolTipRefr.ShowAlways = true;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // uiUpdateWorker
            // 
            this.uiUpdateWorker.WorkerSupportsCancellation = true;
            this.uiUpdateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.uiUpdateWorker_DoWork);
            // 
            // inputErrProvider
            // 
            this.inputErrProvider.ContainerControl = this;
            // 
            // PIArchiveEditor
            // 
            this.Controls.Add(this.valueEditBtn);
            this.Controls.Add(this.vDetScrollBar);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.smToolStrip);
            this.Controls.Add(this.errTxtBox);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.eventList);
            resources.ApplyResources(this, "$this");
            this.aeHelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.aeHelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.aeHelpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.Name = "PIArchiveEditor";
            this.aeHelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Load += new System.EventHandler(this.PIArchiveEditor_Load);
            this.Resize += new System.EventHandler(this.PIArchiveEditor_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.eventList)).EndInit();
            this.smToolStrip.ResumeLayout(false);
            this.smToolStrip.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.inputErrProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Data Properties
        /// <summary>
        /// Sets/gets the display style, UI options and capabilities of the control.
        /// </summary>
        [Description("Sets/gets the display style, UI options and capabilities of the control.")]
        [DefaultValue(PIArchEditDisplayStyle.DispStyleAdmin)]
        public PIArchEditDisplayStyle DisplayStyle 
        {
            // Changing the style adjusts permissions, help and layout, and rebuilds grid columns
            // when simple view is entered or left.
            get { return dispStyle; }
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                // Setting the same style again does nothing, so host settings are not reapplied.
                if (dispStyle != value)
                {
                    //determine if there's a need to intervene and update UI accordingly 
                    if (value == PIArchEditDisplayStyle.DispStyleAdmin)
                    {
                        //in case old one was disabled for some reason enable it now
                        AllowAnnotations = AllowValueEdit = true;
                        // Admin style turns editing and annotations back on and restores the help
                        // shown before simple view.
                        aeHelpProvider.SetShowHelp(this, evListshowHelp);
                        aeHelpProvider.SetShowHelp(eventList, evListshowHelp);
                        vDetScrollBar.Visible = false;
                    }
                    else if (value == PIArchEditDisplayStyle.DispStyleReadOnly)
                    {
                        // Read-only style keeps the layout but blocks edits and annotations.
                        AllowAnnotations = AllowValueEdit = false;
                        aeHelpProvider.SetShowHelp(this, evListshowHelp);
                        aeHelpProvider.SetShowHelp(eventList, evListshowHelp);
                        vDetScrollBar.Visible = false;
                    }
                    else
                    {
                        // Simple view turns off editing, annotations, the server pick list and
                        // context help, and shows the custom scrollbar that drives paging.
                        AllowAnnotations = AllowValueEdit = UseSrvPickList = false;
                        aeHelpProvider.SetShowHelp(this, false);
                        aeHelpProvider.SetShowHelp(eventList, false);
                        vDetScrollBar.Visible = true;
                    }
                    // Only a move into or out of simple view changes the layout. A switch between
                    // Admin and ReadOnly keeps the controls and column types and only refreshes
                    // captions in initDataGrid.
                    bool needsUpdate =  (dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView || 
                        value == PIArchEditDisplayStyle.DispStyleSimpleView);
                    if (needsUpdate)
                    {
                        // Simple view hides the input panel and toolbar. It shows the row status
                        // strip unless HideRowStatusInfo asks otherwise.
                        bool noSimpleView = (value != PIArchEditDisplayStyle.DispStyleSimpleView);
                        panel2.Visible = noSimpleView;
                        toolStrip1.Visible = noSimpleView;
                        smToolStrip.Visible = (!noSimpleView && !this.hideRowStatusInfo);
                        if (value == PIArchEditDisplayStyle.DispStyleSimpleView)
                        {
                            // The grid fills the control except for the status strip height and a
                            // 1-pixel margin.
                            eventList.Bounds = new Rectangle(1, 1, this.Width - 2, this.Height - smToolStrip.Height - 2);
                            // Only horizontal scrolling stays on the grid; vertical movement goes
                            // through vDetScrollBar, which covers the full value count rather than
                            // only the loaded rows.
                            eventList.ScrollBars = ScrollBars.Horizontal;
                            // The custom scrollbar is laid over the right edge of the grid, inset
                            // by 1 pixel.
                            vDetScrollBar.Top = eventList.Top + 1;
                            vDetScrollBar.Height = eventList.Height - 2;
                            vDetScrollBar.Left = eventList.Left + eventList.Width - vDetScrollBar.Width - 1;
                            // The bar is shown only when the table holds more rows than fit on
                            // screen. This line reads dTable, so the table must exist before the
                            // style is set.
                            vDetScrollBar.Visible = (dTable.Rows.Count > eventList.DisplayedRowCount(true));
                            // Looks for the grid's horizontal scrollbar among its child controls
                            // so eventList_Resize can allow for its height.
                            foreach (Control ctl in eventList.Controls)
                            {
                                if (ctl is System.Windows.Forms.HScrollBar)
                                    hScrollBar = (System.Windows.Forms.HScrollBar)ctl;
                                break;
                            }
                            // The designer LargeChange becomes the preferred step that
                            // PIArchiveEditor_Resize later adjusts.
                            vScrollLargeChange = this.vDetScrollBar.LargeChange;
                        }
                        else
                            eventList.Bounds = this.evListBounds;
                    }
                    // The new style is stored before initDataGrid, which reads dispStyle to choose
                    // column types.
                    this.dispStyle = value;
                    initDataGrid(needsUpdate);
                }
            }
        }
        /// <summary>
        /// Sets of gets the object that resolves to PIPoint object.
        /// </summary>
        [Description("Sets of gets the object that resolves to PIPoint object.")]
        [DefaultValue(null)]
        public object PITag
        {
            get { return piPoint; }
            // Accepts a PIPoint, a PIAlias, a PIProperty whose value is a point, or a string
            // "\\server\tag", and shows the point in the tag and server fields. Any failure,
            // including an unknown server, surfaces as ArgumentException named "tag". After load,
            // a resolved point starts a retrieval.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                bool reslovedToPoint = false;
                try 
                {
                    // Checked first so a direct point needs no conversion.
                    if (value is global::PISDK.PIPoint)
                    {
                        piPoint = (PIPoint)value;
                        reslovedToPoint = true;
                    }
                    else if (value is PIAlias)
                    {
                        // An alias resolves to the point it stands for.
                        piPoint = ((PIAlias)value).DataSource;
                        reslovedToPoint = true;
                    }
                    else if (value is PIProperty)
                    {
                        // A property is expected to hold a point; any other value makes the cast
                        // throw, which is rethrown as ArgumentException below.
                        piPoint = (PIPoint)(((PIProperty)value).Value);
                        reslovedToPoint = true;
                    }
                    else if (value is string && ((string)value).IndexOf(@"\\") == 0)
                    {
                        // A leading double backslash marks a full path. The server is opened from
                        // the whole string, and only the text after the last backslash is used as
                        // the point name.
                        global::PISDK.Server srv = Utility.openServerByName(piSDK, (string)value);
                        if (srv != null)
                        {
                            string tagname = (string)value;
                            // For "\\srvA\sinusoid", LastIndexOf finds the backslash before
                            // "sinusoid", and the substring after it is the name looked up.
                            tagname = tagname.Substring(tagname.LastIndexOf(@"\") + 1);
                            piPoint = srv.PIPoints[tagname];
                            reslovedToPoint = true;
                        }
                    }
                    if(reslovedToPoint)
                    {
                        // With the pick list, its server selection follows the point's server.
                        if (this.UseSrvPickList || this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                        {
                            servPickList1.SelectedServer = piPoint.Server;
                            tagName.Text = piPoint.Name;
                        }
                        else
                        {
                            // With an explicit server list, the point's server must already be in
                            // the combo. Otherwise the point is rejected, even though piPoint was
                            // already replaced.
                            if (servers.Items.Contains(piPoint.Server.Name))
                            {
                                tagName.Text = piPoint.Name;
                                servers.SelectedItem = piPoint.Server.Name;
                            }
                            else
                                reslovedToPoint = false;
                        }
                        // Under server time, the range is reinterpreted in the new point's server
                        // time zone.
                        if (useServerTime)
                        {
                            checkStartEndTimes(); 
                            startTime.TimeZoneInfo = endTime.TimeZoneInfo = piPoint.Server.PITimeZoneInfo;
                        }
                    }
                    // This exception is caught by the handler below and rethrown with the same
                    // message as ArgumentException.
                    if (!reslovedToPoint)
                        throw new ArgumentException("Argument doesn't resolve to a valid PIPoint/PIServer", "tag");
                } 
                catch (Exception e)
                {
                    throw new ArgumentException(e.Message, "tag");
                }

                if (reslovedToPoint)
                {
                    // Stored as "\\server\tag" from the server name and the shown tag text.
                    fullTagName = "\\\\" + piPoint.Server.Name + "\\" + tagName.Text;
                    // During load or setTagAndTimeRange, isLoading defers retrieval to the caller.
                    if (!isLoading)
                        getArchEvents();
                }
            }
        }

        /// <summary>
        /// Gets the current time range start time
        /// </summary>
        [Description("Get the currently defined start time as PITime.")]
        [DefaultValue(null)]
        public PITime StartTime
        {
                // Returns the range start as PITime; it stays null until checkStartEndTimes or
                // load has created the range objects.
                get { return (PITime)startTime; }
        }
        /// <summary>
        /// Gets the current time range end time.
        /// </summary>
        [Description("Get the currently defined end time as PITime.")]
        [DefaultValue(null)]
        public PITime EndTime
        {
                get { return (PITime)endTime; }
        }

        /// <summary>
        /// Full path of the last point set through PITag, in "\\server\tag" form.
        /// </summary>
        private string fullTagName = "";
        /// <summary>
        /// Gets or sets the value that determines if user can edit data values
        /// </summary>
        [Description("Gets or sets the value that determines if user can edit data values")]
        [DefaultValue(true)]
        public bool AllowValueEdit
        {
            get {return this.allowValueEdit;}
            // Switches grid editing, row adding and row deleting together. When not called
            // internally it also records the host's wish, so later internal changes can be told
            // apart.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                allowValueEdit = value;
                eventList.AllowUserToAddRows = eventList.AllowUserToDeleteRows = value;
                eventList.ReadOnly = !allowValueEdit;
                if (!internalSetting)
                {
                    allowValueEditSetting = value;
                }
                // Button states are only recomputed when a row is current. With an empty grid they
                // keep their previous state.
                if (eventList.CurrentRow != null)
                {
                    // Save and undo need both edit permission and unsaved changes; undo shares the
                    // save button's state.
                    saveButton.Enabled = this.allowValueEdit && this.isTableDirty;
                    undoButton.Enabled = this.saveButton.Enabled;
                    menuItem1.Enabled = this.allowValueEdit;
                    delButton.Enabled = this.allowValueEdit && (eventList.CurrentRow != null);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether annotation management is to be allowed or enabled
        /// </summary>
        [Description("Gets or sets the value that determines if the control can create/modify annotatins.")]
        [DefaultValue(false)]
        public bool AllowAnnotations
        {
            get { return this.allowAnnotations; }
            // Stores the effective permission, and, unless set internally, the host's wish.
            // annoButton_Click reads it to make the dialog read-only and to ignore its result.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                if (!internalSetting)
                {
                    allowAnnotationsSettings = value;
                }
                this.allowAnnotations = value;
            }
        }
        /// <summary>
        /// Determines if all annotations have to be 'old style' variants instead of 
        /// PIAnnotations
        /// </summary>
        [Description("Determines if all annotations have to be 'old style' variants instead of PIAnnotations")]
        [DefaultValue(false)]
        public bool IsOldStyle
        {
            // Reads and writes the check box directly; annoButton_Click passes its state to the
            // annotation dialog.
            get
            {
                return this.oldStyleAnnot.Checked;
            }
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                this.oldStyleAnnot.Checked = value;
            }
        }
        /// <summary>
        /// Determines if timerange end is defined as event count as opposed to a time
        /// </summary>
        [Description("Determines if timerange end is defined as event count as opposed to a time")]
        [DefaultValue(false)]
        public bool EndTimeIsCount
        {
            get {return endTimeIsCount; }
            // Switches the end field between a time and a count and resets its text to a default
            // of the new kind.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                // Returning early on an unchanged value keeps a count or time the user already
                // typed.
                if (endTimeIsCount == value)
                    return;
                endTimeIsCount = value;
                // Keeps both radio buttons consistent with the property.
                // rbEventCount_CheckedChanged sets the property again, but the early return above
                // ends that loop.
                rbEventCount.Checked = endTimeIsCount;
                rbEndTime.Checked = !(rbEventCount.Checked);
                if (endTimeIsCount)
                {
                    // getArchEvents reads "-100" as 100 events forward from the start time; a
                    // positive number reads backward from it.
                    endTimeTx.Text = "-100";
                }
                else
                {
                    // "*" stands for the current time as the end of the range.
                    endTimeTx.Text = "*";
                }
            }
        }
        /// <summary>
        /// Gets or sets the value that determines how to merge the events when updating data
        /// </summary>
        [Description("Gets or sets the value that determines how to merge the events when updating data")]
        [DefaultValue(DataMergeConstants.dmInsertNoReplace)]
        public DataMergeConstants MergeConstants
        {
            get { return this.mergeConstants; }
            // The combo index is set to the enum's integer value, relying on the combo listing the
            // merge constants in enum order, as load fills it from the SDK constant table.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                mergeConstants=value;
                this.cboMergeType.SelectedIndex = (int)value;
            }
        }
        /// <summary>
        /// Gets or sets the value that determines how to remove events
        /// </summary>
        [Description("Gets or sets the value that determines how to remove events")]
        [DefaultValue(DataRemovalConstants.drNormal)]
        public DataRemovalConstants RemovalConstants
        {
            get { return this.removalConstants; }
            // Only stored; saving decides removal through its own gap detection.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                removalConstants = value;
            }            
        }

        /// <summary>
        /// Gets or sets the value that defines the boundary type when gettings the data
        /// </summary>
        [Description("Gets or sets the value that defines the boundary type when gettings the data")]
        [DefaultValue(BoundaryTypeConstants.btInside)]
        public BoundaryTypeConstants BoundaryType
        {
            get { return this.boundaryType; }
            // Updating the combo index raises its change handler, which also starts a refresh.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                boundaryType=value;
                this.cboBoundaryType.SelectedIndex = (int)value;
            }
        }
        /// <summary>
        /// Gets or sets the value that defines the filter type when getting data
        /// </summary>
        [Description("Gets or sets the value that defines the filter type when getting data")]
        [DefaultValue(FilteredViewConstants.fvRemoveFiltered)]
        public FilteredViewConstants FilteredView
        {
            get { return this.filteredView; }
            // fvRemoveFiltered is stored as fvHideFiltered, so after a set the getter does not
            // report fvRemoveFiltered. The combo shows the stored value.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                if (value == FilteredViewConstants.fvRemoveFiltered)
                    this.filteredView = FilteredViewConstants.fvHideFiltered;
                else
                    filteredView = value;
                this.cboShowFiltered.SelectedIndex = (int)filteredView;
            }
        }
        /// <summary>
        /// Gets or sets the filter expression for recorded values
        /// </summary>
        [Description("Gets or sets the filter expression for recorded values")]
        [DefaultValue("")]
        public string FilterExpression
        {
            // The expression lives only in the text box, and getArchEvents reads it on each query.
            get { return this.txtFilterExpression.Text; }
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                this.txtFilterExpression.Text = value;
            }
        }
        /// <summary>
        /// Enables/Disables the PickList. User must set the ServerList property if picklist is disabled. 
        /// </summary>
        [Description("Enables/Disables the PickList. User must set the ServerList property if picklist is disabled.")]
        [DefaultValue(true)]
        public bool UseSrvPickList
        {
            // Simple view has no server selection, so it reports false whatever the stored flag
            // says.
            get 
            {
                if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                    return false;
                return this.useSrvPickList; 
            }
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                // Shows either the pick list or the server combo. The same assignment stores the
                // flag.
                this.servPickList1.Visible =  this.servPickList1.Enabled = useSrvPickList = value;
                this.servers.Visible = this.servers.Enabled = !value;
                // Tag search needs a server source: the pick list, or a non-empty explicit list.
                this.tagSearchBut.Enabled = value || (serverList != null && serverList.Length != 0);
                // After load, the pick list's capabilities are refreshed for the newly active
                // source.
                if (!isLoading)
                    updateServerCapabilites();
            }
        }
        /// <summary>
        /// Gets or sets a list of PIServers to be used. Setting this disables the PickList.
        /// </summary>
        [Description("Gets or sets a list of PIServers to be used. Setting this disables the PickList.")]
        [DefaultValue(null)]
        public string[] ServerList
        {
            get {return this.serverList;}
            // Replaces the combo contents with the given names and disables the pick list. The SDK
            // default server is preselected when present, otherwise the first name. Null clears
            // the combo and leaves the pick list setting as it was.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                serverList = value;
                // Clearing the text as well removes any stale selection shown in the combo.
                this.servers.Items.Clear();
                this.servers.Text="";
                if (serverList != null)
                {
                    bool foundDefault = false;
                    // The cached point lists belong to the old list and are discarded.
                    serverTagList.Clear();
                    foreach(string s in serverList)
                    {
                        this.servers.Items.Add(s);
                        // The default server is matched by exact, case-sensitive name; this line
                        // reads piSDK and its default server.
                        if (s.Equals(piSDK.Servers.DefaultServer.Name))
                        {
                            this.servers.SelectedItem = s;
                            foundDefault = true;
                        }
                    }
                    // With no default among the names, the first given name is selected.
                    if (this.servers.Items.Count > 0 && !foundDefault)
                        this.servers.SelectedItem = serverList[0];
                    // Going through the property also hides the pick list and refreshes server
                    // capabilities after load.
                    UseSrvPickList=false;
                }
                // Tag search is allowed only with at least one server.
                tagSearchBut.Enabled = serverList != null && serverList.Length != 0;
            }
        }
        /// <summary>
        /// Gets or sets the value that determines if PI Collectives are expanded to show members
        /// </summary>
        [Description("Gets or sets the value that determines if PI Collectives are expanded to show members")]
        [DefaultValue(false)]
        public bool ExpandCollectives
        {
            get { return this.servPickList1.ShowCollectiveMembers; }
            set { this.servPickList1.ShowCollectiveMembers = value; }
        }
        /// <summary>
        /// Gets or sets the value that determines all date/times are based on server timezone
        /// </summary>
        [Description("Gets or sets the value that determines all date/times are based on server timezone")]
        [DefaultValue(false)]
        public bool UseServerTime
        {
            get { return this.useServerTime;}
            // Turning server time off reapplies the stored local zone and clock through their
            // setters, which pass them on to startTime and endTime. Turning it on takes the zone
            // of the current point's server.
            set
            {
                useServerTime = value;
                if( !useServerTime )
                {
                    TimeZone = timeZoneInfo;	// also sets the timezone for startTime and endTime
                    ClockSource = clockSource;  // also sets the clocksource for the startTime and endTime
                }
                else
                {
                    // Without a point there is no server zone yet; PITag and refreshData apply it
                    // once a point resolves.
                    if (this.piPoint != null)
                    {
                        checkStartEndTimes();
                        bool useCurrentPoint = false;

                        try 
                        {
                            // Reading Connected can throw for a stale server object, so failure is
                            // treated like a disconnected server.
                            if (piPoint.Server.Connected)
                            {
                                useCurrentPoint = true;
                            }
                        } 
                        catch (Exception) 
                        {
                        }
    
                        if (!useCurrentPoint)
                        {
                            // A disconnected point is resolved again from the pick list server and
                            // the tag text; the argument is only a placeholder.
                            piPoint = getCurrentPIPoint("dummy");
                        }

                        // Both ends share the server's zone, so the range stays consistent.
                        startTime.TimeZoneInfo = piPoint.Server.PITimeZoneInfo;
                        endTime.TimeZoneInfo = startTime.TimeZoneInfo;
                    }
                }
            }
        }
 
        /// <summary>
        /// Gets the current event
        /// </summary>
        [Description("Get the currently selected PIValue object. The value may not exist in the server if new value was created but not committed to the database.Returns null if nothing is selected.")]
        [DefaultValue(null)]
        public PIValue CurrentValue
        {
            // Chooses a row in this order: first selected row, then the row of the first selected
            // cell, then the first grid row when values exist. An archived row returns the
            // collection's PIValue with attributes rebuilt from the row flags; a new row returns a
            // detached PIValue made from its cells.
            get
            {
                PIValue retVal = null;
                DataRow dRow = null;
                if (this.eventList.SelectedRows.Count > 0)
                    dRow = ((DataRowView)this.eventList.SelectedRows[0].DataBoundItem).Row;
                else if (this.eventList.SelectedCells.Count > 0)
                {
                    int rIdx = eventList.SelectedCells[0].RowIndex;
                    dRow = ((DataRowView)this.eventList.Rows[rIdx].DataBoundItem).Row;
                }
                else if (this.piValues != null && eventList.Rows.Count > 0)
                    dRow = ((DataRowView)this.eventList.Rows[0].DataBoundItem).Row;

                if (dRow != null)
                {
                    int pk = (int)(dRow["PKey"]);
                            
                    // Keys 1..piValues.Count refer to archived values. Higher keys belong to rows
                    // added in the grid, which have no PIValue yet.
                    if (pk > 0 && pk <= this.piValues.Count)
                    {
                        retVal = this.piValues[pk];
                        // Attributes are rebuilt from the grid, so unsaved changes to Questionable
                        // or annotations show up in the returned value.
                        NamedValues nv = new NamedValuesClass();
                        object objCellVal = dRow["Questionable"];
                        // Simple view stores flags as 0/1 ints, other styles as bools; both are
                        // turned into an int before testing.
                        if (objCellVal is bool)
                            objCellVal = ((bool)objCellVal) ? 1 : 0;
                        if (objCellVal != System.DBNull.Value && ((int)objCellVal) != 0)
                        {
                            object obj = true;
                            nv.Add("Questionable", ref obj);
                        }
                        objCellVal = dRow["Annotated"];
                        if (objCellVal is bool)
                            objCellVal = ((bool)objCellVal) ? 1 : 0;
                        if (objCellVal != System.DBNull.Value && ((int)objCellVal) != 0)
                        {
                            // The annotation object is taken from PIObj, which updateArchData or
                            // the annotation dialog filled.
                            object obj = dRow["PIObj"];
                            if (obj != null)
                                nv.Add("Annotations", ref obj);
                        }
                        // This replaces the attributes on the PIValue taken from piValues, not on
                        // a copy made here.
                        retVal.ValueAttributes = nv;
                    }
                    else
                    {
                        // A writable temporary collection is needed to create a PIValue for a row
                        // that has none in the archive.
                        PIValues tmpVal = new PIValuesClass();
                        tmpVal.ReadOnly = false;
                        retVal = tmpVal.Add(dRow["Time"], getObjectForCell(dRow["Value"], null), null);
                    }
                }
                return retVal;
            }
            set
            {
                // Selects the first row whose archived value and UTC seconds both equal the given
                // value's. Rows not loaded in the table, and new rows, cannot be matched.
                PIValue piVal = value;
                foreach (DataGridViewRow dgvr in this.eventList.Rows)
                {
                    DataRowView dRowView = (DataRowView)dgvr.DataBoundItem;
                    PIValue val = this.piValues[(int)(dRowView.Row)["PKey"]];
                    // Values and timestamps must both match; a duplicate timestamp with a
                    // different value is not selected.
                    if (piVal.Value.Equals(val.Value) && 
                        piVal.TimeStamp.UTCSeconds.Equals(val.TimeStamp.UTCSeconds))
                    {
                        //first clear the current selection
                        foreach (DataGridViewRow del in this.eventList.SelectedRows)
                            del.Selected = false;
                        // Only the first match is selected, after clearing any earlier selection.
                        this.eventList.Rows[dgvr.Index].Selected = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sets or gets the currently selected datagrid row
        /// </summary>
        [Description("Sets or gets the currently selected datagrid row")]
        public int SelectedRow
        {
            // Reports a 1-based grid position, with 0 for no selection; position 3 means grid row
            // index 2.
            get {
                if (this.eventList.SelectedRows.Count == 0)
                    return 0;
                else
                    return this.eventList.SelectedRows[0].Index + 1; 
                
            }
            // 0 clears the selection; values outside 0..Rows.Count are ignored and leave the
            // selection unchanged.
            set
            {
                int val = value;
                if (val >= 0 && val <= this.eventList.Rows.Count)
                {
                    foreach (DataGridViewRow del in this.eventList.SelectedRows)
                        del.Selected = false;
                    if (val > 0)
                        this.eventList.Rows[val - 1].Selected = true;
                }
            }
        }
        /// <summary>
        /// Gets the current archive event list
        /// </summary>
        [Description("Gets the current archive event list")]
        [DefaultValue(null)]
        public PIArchiveEventList EventList
        {
            get
            {
                // One entry per table row. The value and time come from piValues by PKey, or from
                // the row for a new one, and the flags and annotation from the row.
                PIArchiveEventList archEvntList = new PIArchiveEventList();
                if (this.dTable != null && this.dTable.Rows.Count > 0)
                {
                    try
                    {
                        foreach (DataRow dRow in this.dTable.Rows)
                        {
                            object piObj = null;
                            if (dRow["PIObj"] != System.DBNull.Value)
                                piObj = dRow["PIObj"];
                            int pk = (int)dRow["PKey"];
                            PIValue tmpValue;
                            // Archived rows take value and timestamp from piValues; new rows build
                            // them from the row cells.
                            if (!IsNewValue(pk))
                                tmpValue = this.piValues[pk];
                            else
                            {
                                PIValues tmpVals = new PIValuesClass();
                                tmpVals.ReadOnly = false;
                                tmpValue = tmpVals.Add(dRow["Time"], getObjectForCell(dRow["Value"], null), null);
                            }
                            // Flags are read through isFlagSet because simple view stores 0/1 ints
                            // and other styles store bools.
                            PIArchEventData piEvntData = new PIArchEventData(tmpValue.Value, tmpValue.TimeStamp,
                                isFlagSet(dRow["Substituted"]), isFlagSet(dRow["Questionable"]), piObj);
                            archEvntList.addEvent(piEvntData);
                        }
                    }
                    catch (Exception ex)
                    {
                        reportError(ex, "EventList Get");
                    }
				
                }
                return archEvntList;
            }
        }
        /// <summary>
        /// Gets or sets the current PIValues collection. Value may be null
        /// </summary>
        [Description("Gets or sets the current PIValues collection. Value may be null")]
        [DefaultValue(null)]
        public PIValues PIValuesCollection
        {
            get { return this.piValues; }
            // Lets the host supply values directly instead of querying. After load the table is
            // rebuilt synchronously from the whole collection and a success completion is raised.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                // A running retrieval owns piValues and the table, so the assignment is dropped.
                if (this.asynchRequestInProgr)
                {
                    // already busy
                    return;
                }
                // Null becomes an empty collection. If the current collection is already empty,
                // nothing needs clearing and the setter returns.
                if (value == null)
                {
                    if (this.piValues != null && this.piValues.Count == 0)
                        return;
                    piValues = new PIValuesClass();
                }
                else
                {
                    piValues = value;
                }
                // Before load only the collection is stored; load does not rebuild the table from
                // it.
                if (!isLoading)
                {
                    // The loaded window and key counter restart because the table is about to be
                    // emptied.
                    pvLowIdx = 0;
                    pvHighIdx = 0;
					// Blocks table and grid handlers during the rebuild.
					isLoading = true;
                    this.primaryKey = 1;
                    dTable.BeginLoadData();
                    dTable.Rows.Clear();
                    // Old error marks are cleared with the old data.
                    this.errorProvider1.SetError(this.errTxtBox, "");
                    this.errorProvider1.SetError(this.smToolStripErrLbl.TextBox, "");
                    if (this.piValues.Count > 0)
                    {
                        // Loads every value in one call, without the chunking and windowing used
                        // by retrieval.
                        updateArchData(1, this.piValues.Count);
                        fireRetrievalComplete(RetrievalCompletionType.Completion_Success);
                    }
                    else
                        dTable.EndLoadData();
                    // updateArchData clears isLoading itself, so this only matters when the
                    // collection was empty.
                    if (this.isLoading)
                        isLoading = false;
                }
            }
        }
        /// <summary>
        /// Gets or sets the highlighted row indices. Value may be null
        /// </summary>
        [Description("Gets or sets the highlighted row indices. Value may be null")]
        [DefaultValue(null)]
        public int[] HighLightedRows
        {
            get {return this.highLitedRows; }
            // Highlights the rows whose PKey is listed and scrolls the first one into view. A list
            // starting with 0, 0, or an empty or null list, resets the highlight to the first row.
            // In simple view with a partial table it first loads the window around a listed key
            // outside pvLowIdx..pvHighIdx.
            set
            {
                // A direct host call discards the timestamp range; setHilitedRows sets
                // internalSetting so its own calls keep it.
                if (!internalSetting)
                {
                    hiliteStartTs = null;
                    hiliteEndTs = null;
                }
                this.highLitedRows = value;
                int idx1 = 0;
                int idx2 = 0;
                if (highLitedRows != null && highLitedRows.Length > 0)
                {
                    idx1 = highLitedRows[0];
                    if (highLitedRows.Length > 1)
                        idx2 = highLitedRows[1];
                }
                // A reset selects and shows the first row and returns without repainting rows.
                if (idx1 == 0 && idx2 == 0)
                {
                    //This was a reset call (clear highlight)
                   if (this.eventList.Rows.Count > 0)
                   {
                        this.eventList.Rows[0].Selected = this.eventList.Rows[0].Visible = true;  
                   }
                   isInternalHiLite = false;
                   return;
                }
                    
                // The style is created once and reused; GridFontSize keeps its font in step.
                if (hiliteStyle == null)
                {
                    hiliteStyle = new DataGridViewCellStyle(eventList.DefaultCellStyle);
                    hiliteStyle.BackColor = System.Drawing.SystemColors.ActiveBorder;
                }

                int firstscrol = -1;
                int currIdx= -1;

                bool hiliteFirstset = false;
                bool scrolledFirst = false;
                ArrayList hiliteList = new ArrayList(highLitedRows);
                // Only partial tables need paging. Each listed key is checked and the search stops
                // at the first key found below or above the loaded window.
                if(dTable.Rows.Count < piValues.Count)
                {
                    //we need to retrieve more data
                    int sMinIdx = 0;
                    int sMaxIdx = 0;
                    foreach (int i in highLitedRows)
                    {
                        if (i < pvLowIdx)
                        {
                            sMinIdx = i;
                            break;
                        }
                        else if( i > pvHighIdx)
                        {
                            sMaxIdx = i;
                            break;
                        }
                    }
                    double roundDwn = 0;
                    isInternalHiLite = true;
                    // A key below the window loads up to MAXRECORDCOUNT values ending just before
                    // pvLowIdx. A farther key jumps instead: with 10000 values, pvLowIdx 5000 and
                    // key 1000, roundDwn is 0.9, so 360 is subtracted, giving 640..1039.
                    if (sMinIdx > 0)
                    {
                        sMaxIdx = pvLowIdx - 1;
                        if ((pvLowIdx - sMinIdx) > MAXRECORDCOUNT)
                        {
                            roundDwn = 1.0 - (((double)sMinIdx)/((double)piValues.Count));
                            sMinIdx -= (int)(roundDwn*400);
                            sMaxIdx = sMinIdx + MAXRECORDCOUNT - 1;
                        }
                        else
                            sMinIdx = sMaxIdx - MAXRECORDCOUNT + 1;
                        // Clamping keeps the window inside the collection and below the values
                        // already loaded.
                        if (sMinIdx < 1)
                            sMinIdx = 1;
                        if( sMaxIdx >= pvLowIdx)
                            sMaxIdx = pvLowIdx - 1;
                    }
                    else if (sMaxIdx > 0)
                    {
                        // A key above the window loads from just past pvHighIdx. A far key jumps
                        // instead: with 10000 values, pvHighIdx 800 and key 5000, roundDwn is 0.5,
                        // so 200 is added, giving 4801..5200.
                        sMinIdx = pvHighIdx + 1;
                        if (sMaxIdx > sMinIdx+MAXRECORDCOUNT)
                        {
                            roundDwn = 1.0 - (((double)sMaxIdx)/((double)piValues.Count));
                            sMaxIdx += (int)(roundDwn*400);
                            sMinIdx = sMaxIdx - MAXRECORDCOUNT + 1;
                        }
                        else
                            sMaxIdx = sMinIdx + MAXRECORDCOUNT - 1;
                        if (sMinIdx <= pvHighIdx)
                            sMinIdx = pvHighIdx;
                        if (sMaxIdx > piValues.Count)
                            sMaxIdx = piValues.Count;
                    }
                    // Final clamp to 1..piValues.Count before loading.
                    if (sMinIdx > 0 || sMaxIdx > 0)
                    {
                        if (sMinIdx < 1)
                            sMinIdx = 1;
                        if (sMaxIdx > piValues.Count)
                            sMaxIdx = piValues.Count;
                        // A nonzero roundDwn means the new window does not join the old one, so
                        // the table is emptied and the window reset, keeping rows contiguous.
                        if (roundDwn != 0)
                        {
                            dTable.BeginInit();
                            dTable.Rows.Clear();
                            pvHighIdx = pvLowIdx = 0;
                        }
                        // Loads under isInternalHiLite, so updateArchData does not start another
                        // highlight pass.
                        updateArchData(sMinIdx, sMaxIdx);

                    }
                    // When rows run opposite to the collection order, the scrollbar position is
                    // mirrored: key 10 of 1000 sits at 990.
                    scrolledFirst = (isReverseEventUpdate() & 1) == 1;
                    this.vDetScrollBar.Value = scrolledFirst ? piValues.Count - idx1 : idx1;
                    isInternalHiLite = false;
                }
                // Paints matching rows and remembers the first. Outside internal paging, other
                // rows get their default colour back; during internal paging the loop stops at the
                // first non-match after a match, since the listed keys form one block.
                foreach (DataGridViewRow dgvr in eventList.Rows )
                {
                    DataRow dRow = ((DataRowView)dgvr.DataBoundItem).Row;
                    if (currIdx == -1 && dgvr.Selected)
                        currIdx = dgvr.Index;
                    // Keys are stored in the table as ints, so a boxed PKey compares equal to a
                    // listed int.
                    if (hiliteList.Contains(dRow["PKey"]))
                    {
                        dgvr.DefaultCellStyle.BackColor = hiliteStyle.BackColor;
                        if (firstscrol == -1)
                            firstscrol = dgvr.Index;
                        hiliteFirstset = true;
                    }
                    else
                    {
                        if (!isInternalHiLite)
                        {
                            dgvr.DefaultCellStyle.BackColor = eventList.DefaultCellStyle.BackColor;
                            continue;
                        }
                        else if (hiliteFirstset)
                            break;
                    }
                }
                // With no highlighted row loaded, the currently selected row is kept in view.
                if (firstscrol < 0)
                    firstscrol = currIdx;
                // The grid's CurrentCell is moved to the Time column of the first highlighted row
                // so the grid scrolls to it.
                if (firstscrol > -1)
                {
                    isInternalHiLite = true;
                    internalSetting = false;
                    this.eventList.Rows[firstscrol].Selected = true;
                    this.eventList.Rows[firstscrol].Visible = true;
                    eventList.CurrentCell = eventList[1, firstscrol];
                    isInternalHiLite = false;
                    // The custom scrollbar only needs moving when the table does not fit on
                    // screen.
                    if (dTable.Rows.Count > eventList.DisplayedRowCount(true))
                    {
                        if (!scrolledFirst)
                            this.vDetScrollBar.Value = highLitedRows[0]; //set the VSB position
                        else
                            this.vDetScrollBar.Value = this.piValues.Count - highLitedRows[0];
                    }

                }
            }
        }
        /// <summary>
        /// Gets or sets the current datagrid font size
        /// </summary>
        [Description("Gets or sets the current datagrid font size")]
        [DefaultValue(null)]
        public float GridFontSize
        {
            get { return this.eventList.Font.Size; }
            // A new Font is built because a Font cannot be resized; the highlight style gets the
            // same font.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                eventList.Font = new Font(eventList.Font.FontFamily, value, eventList.Font.Style);
                if (hiliteStyle != null)
                    hiliteStyle.Font = eventList.Font;
            }
        }
        /// <summary>
        /// Gets or sets whether the row status strip is hidden
        /// </summary>
        [Description("Gets or sets the current datagrid font size")]
        [DefaultValue(null)]
        public bool HideRowStatusInfo
        {
            get { return hideRowStatusInfo; }
            // Only the simple view status strip is affected now. DisplayStyle applies the stored
            // value when entering simple view.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                hideRowStatusInfo = value;
                if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                    smToolStrip.Visible = !value;
            }
        }
        /// <summary>
        /// Gets or sets the a reference to an independent PIAnnotation editor
        /// </summary>
        [Description("Gets or sets the a reference to an independent PIAnnotation editor")]
        [DefaultValue(null)]
        public PIAnnotationEditor AnnotationEditorRef
        {
            get {return piAnnotEditor;}
            // The handler is removed from the old editor before being added to the new one, so
            // each editor gets at most one subscription from this control.
            set
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                if (piAnnotEditor != null)
                    piAnnotEditor.annotationChanged -= piAnnotationEditor_AnnotationChanged;
                piAnnotEditor = value;
                if (piAnnotEditor != null)
                    piAnnotEditor.annotationChanged += piAnnotationEditor_AnnotationChanged;
            }
        }
        /// <summary>
        /// Gets or sets the  active TimeZone that's is used in time formating/conversion routines
        /// </summary>
        [Description("Gets or sets the  active TimeZone that's is used in time formating/conversion routines")]
        [DefaultValue(null)]
        public PITimeZoneInfo TimeZone
        {
            get { return this.timeZoneInfo; }
            // The zone is stored in every mode but applied to the range only when server time is
            // off; UseServerTime reapplies it when that is turned off.
            set
            {
                this.timeZoneInfo = value;
                if (!this.useServerTime)
                {
                    checkStartEndTimes();
                    startTime.TimeZoneInfo = timeZoneInfo;
                    endTime.TimeZoneInfo = timeZoneInfo;
                }
            }
        }
        /// <summary>
        /// Gets or sets the clock source used by the time range
        /// </summary>
        [Description("Gets or sets the value that can be used to suppress the data updates when settings up the control ")]
        [DefaultValue(null)]
        public IClockSource ClockSource
        {
            // Like TimeZone, the clock reaches the range objects only when server time is off;
            // getArchEvents also applies it before each local-time query.
            set 
            { 
                clockSource = value;
                if (!this.useServerTime)
                {
                    checkStartEndTimes();
                    this.startTime.SetClockSource(value); 
                    this.endTime.SetClockSource(value); 
                }
            }
            get
            {
                return this.clockSource;
            }
        }
        /// <summary>
        /// Gets or sets the value that can be used to suppress the data updates when settings 
        /// up the control 
        /// </summary>
        [Description("Gets or sets the value that can be used to suppress the data updates when settings up the control ")]
        [DefaultValue(false)]
        public bool SuppressUpdates
        {
            // Only getArchEvents reads the flag, so setters and handlers still update fields and
            // text.
            get { return this.suppressUpdates; }
            set { this.suppressUpdates = value; }
        }
        /// <summary>
        /// Gets or sets the value that is used to format numbers in the datagrid
        /// </summary>
        [Description("Gets or sets the value that is used to format numbers in the datagrid")]
        [DefaultValue("")]
        public string FormatString
        {
            get { return this.eventList.DefaultCellStyle.Format; }
            // A .NET format string applied by the grid to formattable cell values; text cells are
            // shown unchanged.
            set
            {
                this.eventList.DefaultCellStyle.Format = value;
            }
        }
        /// <summary>
        /// Gets or sets the value that determines if times are locale independent
        /// </summary>
        [Description("Gets or sets the value that determines if times are locale independent")]
        [DefaultValue(false)]
        public bool LocaleIndependent
        {
            // Passed to the shared formatter now and applied again by updateArchData and
            // startTimeTx_Leave.
            set 
            {
                this.localeIndependent =  value;
                this.pitimeFormat.LocaleIndependent=value;
            }
            get {return this.localeIndependent;}
        }

        /// <summary>
        /// Gets or sets the value that specifies how time output is formated
        /// </summary>
        [Description("Gets or sets the value that specifies how time output is formated")]
        [DefaultValue(false)]
        public string TimeFormatString
        {
            // Also used with DateTime.ToString when TimeFormatKind is WindowsTime, so one string
            // may serve two format syntaxes.
            set
            {
                timeFormatString = value;
                pitimeFormat.FormatString = value;
            }
            get{ return this.timeFormatString;}
        }
        /// <summary>
        /// Used to set the grid's time column display format. If TimeFormatString properety isn't set
        /// the time will be displayed in it's native PI format( useful for determining the exact 
        /// value timestamp).This property is not intended for use in dialogs( such as PIAnnotationEditor) 
        /// since they use the user/system locale as a source of the predefined format information.
        /// </summary>
        public TimeFormats TimeFormatKind
        {
            // Read only when rows are filled; existing rows keep their text until the next
            // retrieval.
            get { return timeFormatKind; }
            set { timeFormatKind = value; }
        }
        /// <summary>
        /// Gets or sets the help namespace (full name of the help-file). Throws ObjectDisposedException.
        /// </summary>
        [Description("Gets or sets the help namespace (full name of the help-file). Throws ObjectDisposedException.")]
        public string HelpNamespace 
        { 
            // Both accessors reject a disposed control so a host cannot reach the help provider
            // after disposal.
            get 
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                return aeHelpProvider.HelpNamespace;
            }
            set 
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(Name);
                aeHelpProvider.HelpNamespace = value;
            }
        }
        #endregion

        #region Control methods

        /// <summary>
        /// Sets the Tag and the time range for the query. The tag can be set explicitly as PIPoint/PIAlias/PIProperty
        /// </summary>
        /// <param name="piTag">Must resolve to a valid PIPoint</param>
        /// <param name="rangeStart">The start timerange. Can be string, double (numbervalue of high resolution time), PITime, 
        /// PITimeFormatter, DynamicTime or DateTime</param>
        /// <param name="rangeEnd">The end timerange. Can be string, double(number value of high resolution time), PITime, 
        /// PITimeFormatter, DynamicTime or DateTime</param>
        public void setTagAndTimeRange(object piTag,object rangeStart,object rangeEnd)
        {
            // isLoading is forced on so the PITag setter does not retrieve, and setTimeRange then
            // runs one retrieval for point and range together. If the point is rejected, the
            // previous loading state is restored and the exception is rethrown.
            bool load = isLoading;
            this.isLoading = true;
            try
            {
                this.PITag = piTag;
            }
            catch (Exception ex)
            {
                if (!load)
                    isLoading = false;
                throw ex;
            }
            if(!load)
                isLoading = false;
            setTimeRange(rangeStart,rangeEnd);
        }
        /// <summary>
        /// Sets the timerange for the query
        /// </summary>
        /// <param name="rangeStart">The start timerange. Can be string, double (numbervalue of high resolution time), 
        /// PITime, PITimeFormatter, DynamicTime or DateTime</param>
        /// <param name="rangeEnd">The start timerange. Can be string, double (numbervalue of high resolution time),
        /// PITime, PITimeFormatter, DynamicTime or DateTime</param>
        public void setTimeRange(object rangeStart,object rangeEnd)
        {
            // Sets both ends from numbers (UTC seconds), PITime, PITimeFormat, DynamicTime,
            // DateTime or strings, writes the result into the text boxes, then starts or queues a
            // retrieval. An int end, or a string end that parses as an int, switches the range to
            // event count. Bad arguments throw ArgumentException named after the position.
            const string c_arg = "arg";
            if(IsDisposed)
                throw new ObjectDisposedException(Name);
            // Null and empty strings are rejected before any state changes.
            if(rangeStart == null || rangeEnd == null || 
                (rangeStart is string && ((string)rangeStart).Equals(String.Empty))||
                (rangeEnd is string && ((string)rangeEnd).Equals(String.Empty)))
                throw new ArgumentException("Illegal argument(null)", "setTimeRange()");

            DynamicTime time = this.startTime;
            object obj = rangeStart;
            bool isTimestamp = false;
            
            // Count mode is cleared up front and may be turned on again while the end is
            // processed. Whether an argument is numeric is decided from rangeStart alone, and that
            // choice is used for both ends.
            this.EndTimeIsCount = false;
            //check for number value
            if(rangeStart is double || rangeStart is int || rangeStart is long || rangeStart is float)
                isTimestamp = true;
            //used to set both timerange timestamps
            for (int i=0; i<2; i++)
            {
                // The same body handles start on pass 0 and end on pass 1. Clearing both inputs
                // first leaves no earlier setting behind.
                time.ReferenceTime = null;
                time.InputString = null;
                if( isTimestamp)
                {
                    //this must be a numeric value for high resolution time
                    PITime ts = new PITimeClass();
                    try
                    {
                        // The boxed number is unboxed to double; a failure is reported as an
                        // invalid type for arg0 or arg1.
                        ts.UTCSeconds = (double)obj;
                    }
                    catch (Exception)
                    {
                        throw new ArgumentException("Invalid type", c_arg + i.ToString());
                    }
                    time.ReferenceTime = ts;
                }
                else
                { 
                    // Probe whether the argument is a boxed int; only that case leaves val
                    // nonzero.
                    int val = 0;
                    try
                    {
                        val = (int)obj;
                    }
                    catch (Exception) {}

                    // DynamicTime is handled through the PITimeFormat interface. Its locale flag
                    // is copied, and its time zone only when neither server time nor a local zone
                    // is set.
                    if (obj is PITimeFormat || obj is DynamicTime)
                    {
                        PITimeFormat tFormat =(PITimeFormat)obj;
                        time.LocaleIndependent = tFormat.LocaleIndependent;
                        if(!this.useServerTime && this.timeZoneInfo == null)
                            time.TimeZoneInfo = tFormat.TimeZoneInfo;
                        // A DynamicTime always passes its input string, even if empty. A formatter
                        // passes it only when it has one.
                        if (obj is DynamicTime || !tFormat.InputString.Equals(string.Empty) )
                            time.InputString= tFormat.InputString;
                        // Without an input string, the formatter's absolute UTC seconds become a
                        // fixed reference time.
                        if (time.InputString.Equals(String.Empty))
                        {
                            PITime newTime = new PITimeClass();
                            newTime.UTCSeconds = tFormat.UTCSeconds;
                            time.ReferenceTime = newTime;
                        }
                    }
                    else if(obj is PITime)
                    {
                        // A fresh PITime holds the UTC seconds so the range does not share the
                        // caller's object.
                        PITime pitime = new PITimeClass();
                        pitime.UTCSeconds = ((PITime)obj).UTCSeconds;
                        time.ReferenceTime = pitime;
                    }
                    else if(obj is DateTime)
                    {
                        // DateTime is given as local time.
                        time.LocalDate = (DateTime)obj;
                    }
                    else if (i > 0 && val != 0)
                    {
                        //Count
                        this.EndTimeIsCount = true;
                        // A nonzero int is accepted as a count only for the end:
                        // setTimeRange("*-1d", 50) puts "50" in the end box and retrieves by
                        // count.
                        endTimeTx.Text = val.ToString();
                    }
                    else if(obj is string)
                    {
                        try
                        {
                            // Parsing happens when the input string is set, so a bad time string
                            // throws here.
                            time.InputString = (string)obj;
                        }
                        catch (Exception ex)
                        {
                            // An unparseable end string may still be a count, such as "-200",
                            // which switches to count mode; otherwise the parse error is rethrown
                            // with its message.
                            bool parseCount = false;
                            if (i > 0)
                            {
                                try
                                {
                                    int cnt = int.Parse((string)obj);
                                    parseCount = true;
                                    this.EndTimeIsCount = true;
                                    endTimeTx.Text = (string)obj;
                                }
                                catch(Exception) {}

                            }
                            if (!parseCount)
                                throw new ArgumentException(ex.Message," arg" + i.ToString());
                        }
                    }
                    else
                        throw new ArgumentException("Invalid type"," arg" + i.ToString());
                }
                // The end box is rewritten only for a time end; in count mode it already holds the
                // count.
                if(i==0 || !EndTimeIsCount)
                {
                    string dispString;
                    //write the result back to textfield
                    try
                    {
                        // Reading ReferenceTime throws for a purely relative input, which selects
                        // the input string for display instead of the formatted output.
                        double dTmp = time.ReferenceTime.UTCSeconds;
                        dispString =time.OutputString;
                    }
                    catch(Exception)
                    {
                        dispString = time.InputString;
                    }
                    if (i==0)
                    {
                        startTimeTx.Text = dispString;
                        inputErrProvider.SetError(startTimeTx, "");
                    }
                    else
                    {
                        inputErrProvider.SetError(endTimeTx, "");
                        endTimeTx.Text = dispString;
                    }
                }
                // The second pass processes the end argument into endTime.
                obj = rangeEnd;
                time = this.endTime;
            }			
            // Without a point only the range is stored.
            if(!(this.piPoint==null))
            {
                // A retrieval in progress is aborted and one follow-up refresh is queued;
                // handleAsynchEnd runs it with the new range. A second call while one is queued
                // only stores the range.
                if(asynchRequestInProgr)
                {
                    if(!updateRequestPending)
                    {
                        // stop current retrieval and starta call to this.getArchEvents
                        // after operation is completed
                        updateRequestPending = true;
                        this.abortButton_Click(this,new System.EventArgs());
                        return;
                    }
                }
                else if(!isLoading)
                {
                    // After load the range change refreshes the data; the back button follows the
                    // refresh button's state.
                    getArchEvents();
                    backButton.Enabled = refreshBut.Enabled;
                }
            }
        }
		
        /// <summary>
        /// Commit the changes to the pi archive if any
        /// </summary>
        /// <returns>True or False depending on the outcome of the operation</returns>
        public bool saveChanges()
        {
            // Runs the save path and reports success as no new errors. For example, errCount 3
            // before and 3 after returns true. Errors from the refresh that follows the save also
            // count.
            if(IsDisposed)
                throw new ObjectDisposedException(Name);
            int prevErrCount = errCount;
            this.saveButton_Click(this,new EventArgs());
            return errCount == prevErrCount;
        }
        /// <summary>
        /// Add or Remove a string server to/from an existing server string array. 
        /// NOTE: this disables the PickList if it is active.
        /// <param name="serverName">Server name</param>
        /// <param name="addServer">
        /// Indicates if the string should be added from the list or removed from the list</param>
        /// <returns>0 - no error, -1 - going to remove from an empty list, 
        /// -2 - going to remove a non-existent name, -3 - going to add existing name</returns>
        /// </summary>
        public int modifyServerList(string serverName, bool addServer)
        {
            // Adds or removes one server name in serverList and the server combo and returns a
            // status code. Names compare case-insensitively. When removal leaves nothing selected,
            // or the list was empty, the first remaining name is selected and collective
            // connections are adjusted.
            if(IsDisposed)
                throw new ObjectDisposedException(Name);
            // A null or empty name is a caller error, not a status code.
            if (serverName == null || serverName.Length == 0)
                throw new ArgumentException();
            // Removing from an empty list returns -1 before any search.
            if ((this.serverList == null || serverList.Length == 0))
                {
                    if (!addServer)
                    return -1;//can't remove if one doesn't exist
                }
            int index = -1;
            string[] newList;
            //check if such an object exists
            if (serverList != null && serverName.Length > 0)
            {
                // Case-insensitive search for an existing entry.
                for (int i=0; i < serverList.Length; i++)
                {
                    if (serverList[i] != null && serverList[i].Length != 0 
                        && serverList[i].ToLower().Equals(serverName.ToLower()))
                    {
                        index = i;
                        break;
                    }
                }
            }
            // Removing an unknown name gives -2; adding a known one gives -3. addServerTagList
            // treats -3 as acceptable.
            if (!addServer && index < 0)
                return -2; // was asked to remove a non-existant object
            if (addServer && index >=0)
                return -3; //was asked to add existing server


            //if we are here, modify the list
            int newSize = 0;
            // Adding grows the array by one; a null list starts with a single slot.
            if (addServer)
            {
                if (serverList == null)
                {
                    newList = new string[1];
                }
                else
                {
                    newSize = serverList.Length;
                    newList = new string[newSize + 1];
                    serverList.CopyTo(newList, 0);
                }
                // newSize is the old length, so the name lands in the new last slot, or slot 0 for
                // a new list.
                newList[newSize] = serverName;
                //add string to the combo box 
                servers.Items.Add(serverName);
            }
            else
            {
                // Removal copies every entry except the matched index into an array one shorter.
                int j = 0;
                newList = new string[serverList.Length - 1];
                for (int i = 0; i < serverList.Length; i++)
                {
                    if (i != index)
                        newList[j++] = serverList[i];
                }
                // Removing the selected server also clears the data and tag fields that belonged
                // to it.
                if (servers.SelectedItem.Equals(serverName))
                {
                    dTable.Rows.Clear();
                    tagName.Text = "";
                    tagName.Items.Clear();
                }
                servers.Items.Remove(serverName);
                try
                {
                    // The server's cached point list is dropped under its lower-case key; a
                    // missing key is ignored.
                    this.serverTagList.Remove(serverName.ToLower());
                }
                catch(Exception) {}
            }
            // The array is replaced before the SDK check below, so a -3 from that check still
            // leaves the name in the list and combo.
            serverList = newList;
            // Without collective expansion a newly added name must exist in the SDK's server
            // collection; a failing lookup returns -3.
            if (!ExpandCollectives & addServer)
            {
                try
                {
                    global::PISDK.Server srv = piSDK.Servers[serverName];
                }
                catch (Exception)
                {
                    return -3;
                }
            }

            // When nothing is selected in a non-empty list, the first entry is selected and the
            // pick list refreshed if needed.
            if (newList.Length != 0 && servers.SelectedIndex < 0)
            {
                bool reset = false;
                // A backslash after the first character marks a "collective\member" name.
                bool isMember = (serverName.IndexOf("\\") > 0);
                global::PISDK.Server srv = null;
                // For a plain name, the SDK server object of the first list entry is looked up; if
                // found, the name is not treated as a member.
                if (!isMember)
                {
                    try
                    {
                        srv = piSDK.Servers[newList[0]];
                    }
                    catch (Exception) { }
                }
                if (srv != null)
                    isMember = false;
                try
                {
                    global::PISDK.Server tmpSrv = srv;
                    // For a member, the collective part before the backslash is looked up instead.
                    if (isMember)
                    {
                        tmpSrv = piSDK.Servers[serverName.Substring(0, serverName.IndexOf('\\'))];
                    }

                    // A connected collective member is closed when its connection type does not
                    // match how it is named, so the next open connects in the intended way.
                    IPICollective coll = (IPICollective)tmpSrv;
                    if (coll.IsCollectiveMember && tmpSrv.Connected)
                    {
                        if ((coll.CollectiveConnectionType == pisdkCollectiveConnectionType.cctMember & isMember) ||
                            (coll.CollectiveConnectionType != pisdkCollectiveConnectionType.cctMember && !isMember))
                        {
                            tmpSrv.Close();
                        }
                    }
                }
                catch (Exception) { }

                // Pick list capabilities are refreshed when the pick list's server differs from
                // the found one, or when the only entry is a member.
                if (!UseSrvPickList)
                {
                    if (this.servPickList1.SelectedServer != srv || (servers.Items.Count <= 1 & isMember))
                        reset = true;
                }
                servers.SelectedItem = newList[0];
                if (reset)
                    this.updateServerCapabilites();
            }

            // Tag search needs a non-empty list.
            tagSearchBut.Enabled = serverList != null && serverList.Length != 0;
            return 0;
        }
        /// <summary>
        /// Adds a server name and a related collection of PIPoints to the cached server table 
        /// </summary>
        /// <param name="servName">the server name</param>
        /// <param name="pList">List of PIPoints</param>
        /// <returns>0-for success, see code for other positive values</returns>
        public int addServerTagList(string servName, PointList pList)
        {
            // Registers a server and caches its points so picking that server fills the tag combo.
            if (IsDisposed)
                throw new ObjectDisposedException(Name);
            // An existing server is accepted (code -3) and its cached point list is replaced.
            // Server keys are stored in lower case.
            int ec = modifyServerList(servName, true);
            // Any other nonzero code, such as -1 or -2, is returned unchanged.
            if (ec != 0 && -3 != ec)
                return ec;
            //delete existing key, if any
            if (-3 == ec)
            {
                    try
                    {
                        this.serverTagList.Remove(servName.ToLower());
                    }
                    catch (Exception){}
            }
            // Stored under the lower-case name, matching refreshBut_Click and
            // servPickList1_picklistClick lookups.
            this.serverTagList.Add(servName.ToLower(), pList);
            return 0;
        }
        /// <summary>
        /// Shortcut to call getArchEvents() externally. The operation doesn't stop OnFocus.
        /// Returns a negative value if one of the fields is empty, the tag doesn't resolve
        /// or retrieval couldn't be started, 0 otherwise.
        /// </summary>
        public int refreshData()
        {
            // Re-resolves the point if the tag text changed, reparses the typed times and
            // retrieves. Returns -1 for an empty field, the COM error code or -2 when resolving
            // fails, -3 when no point is known, -4 when getArchEvents declines, else 0.
            if (IsDisposed)
                throw new ObjectDisposedException(Name);
            int rc = 0;
            if (tagName.Text.Length == 0 || startTimeTx.Text.Length == 0 || endTimeTx.Text.Length == 0)
                rc = -1;
            else
            {
                // resolve tag
                if (this.tagChanged)
                {
                    try
                    {
                        // The server comes from the pick list selection, even when the server
                        // combo is shown; servers_SelectedIndexChanged keeps the two in step.
                        piPoint = this.getCurrentPIPoint(servPickList1.SelectedServerName);
                        // Under server time the range takes the new point's server zone.
                        if (useServerTime)
                            startTime.TimeZoneInfo = endTime.TimeZoneInfo = piPoint.Server.PITimeZoneInfo;
                    }
                    catch (Exception ex)
                    {
                        if (ex is System.Runtime.InteropServices.COMException)
                            rc = ((System.Runtime.InteropServices.COMException)ex).ErrorCode;
                        else
                            rc = -2;
                    }
                }
            }
            if (piPoint == null && rc == 0)
                rc = -3;
            if (rc == 0)
            {
                // can't just use startTime.ReferenceTime because
                // it won't use the modified startTimeTx.Text (may be last day of month)
                startTime.InputString = startTimeTx.Text;
                // In count mode the end box holds a number, and getArchEvents reads it directly.
                if (!endTimeIsCount)
                    endTime.InputString = endTimeTx.Text;
                // False also covers a suppressed or busy control, not only a failed query.
                if (!getArchEvents())
                    rc = -4;
            }
            return rc;
        }
        /// <summary>
        /// Highlight a range of rows.
        /// </summary>
        /// <param name="startTS">Timestamp for start of the range to highlight</param>
        /// <param name="endTS">Timestamp for end of the range to highlight</param>
        /// <param name="applyNow">Try applying the setting right away. If data is not yet 
        /// loaded highlighting may not be applied. If set to false the setting will be applied 
        /// after data is loaded.</param>
        public void setHiLiteRange(PITime startTS, PITime endTS, bool applyNow)
        {
            // Stores a timestamp range to highlight. It is applied now only when data is loaded
            // and applyNow is set; otherwise updateArchData applies it after a simple view fill.
            if (IsDisposed)
                throw new ObjectDisposedException(Name);
            this.hiliteStartTs = startTS;
            this.hiliteEndTs = endTS;
            if (!isLoading & applyNow)
                setHilitedRows();
        }
        /// <summary>
        /// Appends StandardToolStrip to the toolStrip passed in
        /// </summary>
        /// <param name="toolStrip">Toolstrip to merge the StandardToolStrip</param>
        /// <returns></returns>
        public bool appendToolsStrip(ToolStrip toolStrip)
        {
            if (IsDisposed)
                throw new ObjectDisposedException(Name);
            // ToolStripManager.Merge moves the toolbar's items into the given strip and reports
            // whether the merge happened.
            bool retVal = System.Windows.Forms.ToolStripManager.Merge(toolStrip, toolStrip1);
            return retVal;
        }
        /// <summary>
        /// Ensures that the control has performed it's initialization needed when settings 
        /// baseline properties such as the grid type or the SDK client name.
        /// </summary>
        /// <param name="forceReload">If data isn't loaded(loading in progress) the call will try to 
        /// call the load event on the control. </param>
        /// <returns>True if control is fully initialized and ready.</returns>
        public bool forceControlLoad( bool forceReload)
        {
            // Runs the load handler early when it has not yet run, so a host can finish setup
            // before the control is shown. Returns true once loading has finished.
            if (this.isLoading)
                PIArchiveEditor_Load(this,new EventArgs());
            return !isLoading;
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Performs initial setup.
        /// </summary>
        /// <param name="sender">Event sender as a user control</param>
        /// <param name="e">Event arguments</param>
        private void PIArchiveEditor_Load(object sender, System.EventArgs e)
        {
            // Order matters: the grid is bound and defaults set before the combos are filled and
            // before any retrieval runs. isLoading is cleared last so handlers raised during setup
            // skip their edit logic.
            aeHelpProvider.HelpNamespace = Utility.getHelpFile();			
            eventList.DataSource = dTable;
            errTxtBox.Text = "";
            // Error text is reported through the error provider icon next to this box, so the box
            // is collapsed to zero width.
            errTxtBox.Width = 0;
            this.valueEditBtn.Visible = false;
            this.servPickList1.Width = startTimeTx.Width;
            // Without an explicit server list the pick list is the only server source.
            if (serverList == null)
            {
                this.useSrvPickList = true;
            }
            // show/hide serverlist and pick list
            servers.Visible = !this.useSrvPickList;
            servPickList1.Visible = this.useSrvPickList;
			
            // Creates the default range if no caller set one, then shows its input strings.
            checkStartEndTimes();
            startTimeTx.Text = startTime.InputString;
            endTimeTx.Text = endTime.InputString;

            // Combos are positioned from the stored settings first, then refilled from the SDK
            // constant tables and positioned again, since Items.Clear drops the selection.
            cboBoundaryType.SelectedIndex = (int)boundaryType;
            cboMergeType.SelectedIndex = (int)mergeConstants;
            cboShowFiltered.SelectedIndex = (int)filteredView;
            if (this.UseSrvPickList)
            {
                // set server tag capabilities in pick list
                updateServerCapabilites();
            }
            // The buffering state is read once at load and not refreshed.
            isSDKBufferingEnabled = IsSDKBufferingEnabled(this.piSDK);

            // A point set before load is shown and retrieved now, since the PITag setter deferred
            // it.
            if (piPoint != null)
            {
                tagName.Text = piPoint.Name;
                servPickList1.SelectedServer = piPoint.Server;
                refreshBut.Enabled = goButton.Enabled = true;
                getArchEvents();
            }
            // Annotated and Substituted stay read-only whatever the style.
            eventList.Columns[DTC_IDX_ANN].ReadOnly = eventList.Columns[DTC_IDX_SBS].ReadOnly = true;
            // Combo entries come from the SDK constant table in its order; the selected index is
            // then treated as the enum value in the handlers.
            PIConstant pic = piSDK.PIConstants["DataMergeConstants"];
            cboMergeType.Items.Clear();
            foreach (NamedValue nv in pic)
            {
                cboMergeType.Items.Add(nv.Name);
            }
            cboMergeType.SelectedIndex = (int)mergeConstants;

            pic = piSDK.PIConstants["FilteredViewConstants"];
            cboShowFiltered.Items.Clear();
            foreach (NamedValue nv in pic)
            {
                cboShowFiltered.Items.Add(nv.Name);
            }
            cboShowFiltered.SelectedIndex = (int)filteredView;

            pic = piSDK.PIConstants["BoundaryTypeConstants"];
            cboBoundaryType.Items.Clear();
            foreach (NamedValue nv in pic)
            {
                cboBoundaryType.Items.Add(nv.Name);
            }
            cboBoundaryType.SelectedIndex = (int)boundaryType;
            
            tagName.Focus();
            isLoading = false;

        }

        /// <summary>
        /// In simple view shows vDetScrollBar only when rows overflow the grid, and picks a
        /// LargeChange that fits. With a preferred step of 10 and Maximum 12 the step becomes 4;
        /// with Maximum 1000, 800 rows and 25 visible rows it stays 10.
        /// </summary>
        private void PIArchiveEditor_Resize(object sender, System.EventArgs e)
        {
            if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
            {
                vDetScrollBar.Visible = (dTable.Rows.Count > eventList.DisplayedRowCount(false));
                if (vDetScrollBar.Visible)
                {
                    if (this.vScrollLargeChange > vDetScrollBar.Maximum / 2)
                        vDetScrollBar.LargeChange = vDetScrollBar.Maximum / 3;
                    else if (this.vScrollLargeChange > dTable.Rows.Count)
                        this.vDetScrollBar.LargeChange = dTable.Rows.Count;
                    else if (eventList.DisplayedRowCount(false) <= this.vScrollLargeChange)
                        vDetScrollBar.LargeChange = eventList.DisplayedRowCount(false) / 2;
                    else
                        vDetScrollBar.LargeChange = vScrollLargeChange;
                    // The step is kept at 1 or more, since short tables can make the computed
                    // value 0.
                    if (this.vDetScrollBar.LargeChange < 1)
                        vDetScrollBar.LargeChange = 1;
                }
            }
        }
        /// <summary>
        /// Reduces by one unit the current time range and 
        /// updates the event list.
        /// </summary>
        private void backButton_Click(object sender, System.EventArgs e)
        {
            if (this.piPoint != null)
            {
                PITime startPITime;
                try
                {
                    // A relative start may not resolve to ReferenceTime; in that case the resolved
                    // UTC seconds are pinned as an absolute reference.
                    startPITime = startTime.ReferenceTime;
                }
                catch (Exception)
                {
                    // startTime.ReferenceTime must not have been set -- this is unlikely.
                    startPITime = new PITimeClass();
                    startPITime.UTCSeconds = startTime.UTCSeconds;
                    startTime.InputString = null;
                    startTime.ReferenceTime = startPITime;
                }

                if (!endTimeIsCount)
                {
                    PITime endPITime;
                    try
                    {
                        endPITime = endTime.ReferenceTime;
                    }
                    catch (Exception)
                    {
                        // endTime.ReferenceTime must not have been set -- this is unlikely.
                        endPITime = new PITimeClass();
                        endPITime.UTCSeconds = endTime.UTCSeconds;
                        endTime.InputString = null;
                        endTime.ReferenceTime = endPITime;
                    }
                    double seconds = endPITime.UTCSeconds - startPITime.UTCSeconds;

                    // With end after start the old start becomes the new end. A range entered
                    // backwards is shifted by its (negative) width instead, keeping its direction.
                    if (seconds >= 0)
                    {
                        // end time is after or the same as start time
                        endPITime.UTCSeconds = startPITime.UTCSeconds;
                        startPITime.UTCSeconds = startPITime.UTCSeconds - seconds;
                    }
                    else
                    {
                        // end time is before start time
                        startPITime.UTCSeconds = startPITime.UTCSeconds + seconds;
                        endPITime.UTCSeconds = endPITime.UTCSeconds + seconds;
                    }

                    // The box shows the shifted end in the active format.
                    endTimeTx.Text = endTime.OutputString;
                }
                else
                {
                    // end time is an integer-- treat start time differently
                    if (piValues.Count > 0)
                    {
                        // piValues[1] and piValues[Count] are the two ends of the result; the
                        // smaller timestamp becomes the start, whichever way the values were
                        // returned.
                        if (piValues[1].TimeStamp.UTCSeconds >= piValues[piValues.Count].TimeStamp.UTCSeconds)
                        {
                            startPITime.UTCSeconds = piValues[piValues.Count].TimeStamp.UTCSeconds;
                        }
                        else
                        {
                            startPITime.UTCSeconds = piValues[1].TimeStamp.UTCSeconds;
                        }
                    }
                }
                // Both paths end by showing the new start and retrieving.
                startTimeTx.Text = startTime.OutputString;
                getArchEvents();
            }
            else
                // event source not specified
                MessageBox.Show(this, tagErrText,errDlgTitle);
        }

        /// <summary>
        /// Advances by one unit the current time range and 
        /// updates the event list.
        /// </summary>
        private void fwdButton_Click(object sender, System.EventArgs e)
        {
            if (this.piPoint != null)
            {
                PITime startPITime;
                try
                {
                    startPITime = startTime.ReferenceTime;
                }
                catch (Exception)
                {
                    // startTime.ReferenceTime must not have been set -- this is unlikely.
                    startPITime = new PITimeClass();
                    startPITime.UTCSeconds = startTime.UTCSeconds;
                    startTime.InputString = null;
                    startTime.ReferenceTime = startPITime;
                }

                if (!endTimeIsCount)
                {
                    PITime endPITime;
                    try
                    {
                        endPITime = endTime.ReferenceTime;
                    }
                    catch (Exception)
                    {
                        // endTime.ReferenceTime must not have been set -- this is unlikely.
                        endPITime = new PITimeClass();
                        endPITime.UTCSeconds = endTime.UTCSeconds;
                        endTime.InputString = null;
                        endTime.ReferenceTime = endPITime;
                    }
                    double seconds = endPITime.UTCSeconds - startPITime.UTCSeconds;

                    // The later of the two ends is the one that may pass the cap, and the width is
                    // made positive for the comparison.
                    double startSeconds = seconds >= 0 ? endPITime.UTCSeconds : startPITime.UTCSeconds;
                    seconds = Math.Abs(seconds);
                    if (!isFutureDataSupported)
                    {
                        PITimeFormat tf = new PITimeFormatClass();
                        tf.InputString = "*";
                        // The cap is "now" parsed through a PITimeFormat, plus 600 seconds.
                        double maxTime = tf.UTCSeconds + 600;//10min
                        if ((seconds + startSeconds) > maxTime)
                        {
                            seconds = maxTime - startSeconds;
                        }
                    }
                    startPITime.UTCSeconds = startPITime.UTCSeconds + seconds;
                    endPITime.UTCSeconds = endPITime.UTCSeconds + seconds;

                    endTimeTx.Text = endTime.OutputString;
                }
                else
                {
                    // end time is an integer-- treat start time differently
                    if (piValues.Count > 0)
                    {
                        // Only a positive count, which reads backward from the start, moves the
                        // start; it moves to the latest retrieved timestamp.
                        if (!endTimeTx.Text[0].Equals('-'))
                        {
                            if (piValues[piValues.Count].TimeStamp.UTCSeconds >= piValues[1].TimeStamp.UTCSeconds)
                            {
                                startPITime.UTCSeconds = piValues[piValues.Count].TimeStamp.UTCSeconds;
                            }
                            else
                            {
                                startPITime.UTCSeconds = piValues[1].TimeStamp.UTCSeconds;
                            }
                        }
                    }
                }
                startTimeTx.Text = startTime.OutputString;
                getArchEvents();
            }
            else
                MessageBox.Show(this, tagErrText,errDlgTitle);
        }

        /// <summary>
        /// Updates the eventList
        /// </summary>
        private void refreshBut_Click(object sender, System.EventArgs e)
        {
            // Handlers call this while the button is disabled; that happens when a field is empty
            // or the tag failed to resolve, and the click then does nothing.
            if (!refreshBut.Enabled)
                return;
            if (this.tagChanged )
            {
                try 
                {
                    string srvName = servPickList1.SelectedServerName;
                    piPoint = this.getCurrentPIPoint(srvName);
                    
                    //let's add the point name to the Tag combo list along with
                    //the PIPoint object to the collection of cached points for
                    //the related server object
                    PointList pl =(PointList)this.serverTagList[srvName.ToLower()];
                    if (pl == null)
                    {
                        pl = new PointListClass();
                        serverTagList.Add(srvName.ToLower(),pl);
                    }
                    try 
                    {
                        pl.Add(piPoint);
                        this.tagName.Items.Add(tagName.Text);
                    }
                    catch(Exception){}

                }
                catch (Exception ex) 
                {
                    // A failed resolve clears the grid and disables refresh until the tag text
                    // changes again.
                    this.primaryKey = 1;
                    this.dTable.Rows.Clear();
                    this.evtCount.Text = "";
                    this.reportError(ex,"Refresh");
                    piPoint = null;
                    refreshBut.Enabled = goButton.Enabled = false;
                }
            }
            if (piPoint != null)
            {
                try
                {
                    if (useServerTime)
                        startTime.TimeZoneInfo = endTime.TimeZoneInfo = piPoint.Server.PITimeZoneInfo;
                    // Clearing the references makes the range follow the typed text rather than an
                    // earlier absolute time.
                    startTime.ReferenceTime = endTime.ReferenceTime = null;
                    // can't just use startTime.ReferenceTime because
                    // it won't use the modified startTimeTx.Text (may be last day of month)
                    startTime.InputString = startTimeTx.Text;
                    if (!this.endTimeIsCount)
                        endTime.InputString = endTimeTx.Text;
                    else
                        int.Parse(this.endTimeTx.Text); //just to verify the field does contain a number. 
                    getArchEvents();
                    // The back button follows the refresh button's state.
                    backButton.Enabled = refreshBut.Enabled;
                    inputErrProvider.SetError(endTimeTx, "");
                    inputErrProvider.SetError(startTimeTx, "");
                }
                catch (Exception ex)
                {
                    this.reportError(ex,"Refresh");
                }
            }
            backButton.Enabled = refreshBut.Enabled;
        }
        /// <summary>
        /// Event handler that manages enable/disable state of the RefreshButton based on
        /// tagName or date field content. Alternatively invalid timerange strings are handled.
        /// </summary>
        private void startTimeTx_TextChanged(object sender, System.EventArgs e)
        {
            if (sender.Equals(endTimeTx))
            {
                // A time end of "*" leaves nothing later to move to, unless the point allows
                // future data.
                if (!EndTimeIsCount)
                    fwdButton.Enabled = !endTimeTx.Text.Equals("*") || isFutureDataSupported;
                else
                {
                    // In count mode forward needs a positive count and a fixed start; back needs a
                    // negative count.
                    fwdButton.Enabled = endTimeTx.Text.Length > 0
                        && !endTimeTx.Text[0].Equals('-') && !startTimeTx.Text.Equals("*");
                    backButton.Enabled = endTimeTx.Text.Length > 0 && endTimeTx.Text[0].Equals('-');
                }
            }
            if (sender.Equals(startTimeTx))
            {
                // A start of "*" is already "now", so moving forward is blocked.
                if (!EndTimeIsCount)
                    fwdButton.Enabled = !startTimeTx.Text.Equals("*") && !EndTimeIsCount;
                else
                    fwdButton.Enabled = endTimeTx.Text.Length > 0
                        && !endTimeTx.Text[0].Equals('-') && !startTimeTx.Text.Equals("*");
            }

            // During load the refresh state is left to PIArchiveEditor_Load.
            if (!isLoading)
            {
                if (this.tagName.Text.Length == 0 || this.startTimeTx.Text.Length == 0 ||
                    this.endTimeTx.Text.Length == 0)
                {
                    this.refreshBut.Enabled = goButton.Enabled = false;
                }
                else
                {
                    refreshBut.Enabled = goButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Event handler that triggers a refresh of the tag list if user has pressed <ENTER>
        /// </summary>
        private void startTimeTx_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {	
            // Enter runs a refresh because Leave does not fire while focus stays in the box.
            if(e.KeyChar=='\r')
            {
                //textbox leave doesn't get called when pressing enter and 
                // there is focus in the textboxx.
                try
                {
                    this.refreshBut_Click(sender,e);
                }
                catch (Exception ex){this.reportError(ex,"TimeRange change");}
            }
            else
                e.Handled = false;
        }

        /// <summary>
        /// Marks the box with an error icon when its text does not parse: as an int for a count
        /// end, as a time otherwise. An empty box gets the fixed empty-time message.
        /// </summary>
        private void startTimeTx_Leave(object sender, System.EventArgs e)
        {
            string strVal = string.Empty;
            try
            {
                if (this.endTimeIsCount && ((TextBox)sender).Name.Equals("endTimeTx"))
                    int.Parse(this.endTimeTx.Text);
                else
                {
                    // Setting InputString on a throwaway formatter parses the text and throws on
                    // invalid input, with the same locale rule used elsewhere.
                    PITimeFormat checkData = new PITimeFormatClass();
                    checkData.LocaleIndependent = this.localeIndependent;
                    checkData.InputString = ((TextBox)sender).Text;
                }
            }
            catch (Exception ex) 
            {
                strVal = ex.Message;
            }
            if (((TextBox)sender).Text.Length == 0)
                strVal = this.timeErrText;
            if (!strVal.Equals(string.Empty))
            {
                this.inputErrProvider.SetError((Control)sender, strVal);
            }
            else
                this.inputErrProvider.SetError((Control)sender, "");
        }

        /// <summary>
        /// Keeps the property in step with the radio button and recomputes the navigation buttons
        /// for the end field.
        /// </summary>
        private void rbEventCount_CheckedChanged(object sender, EventArgs e)
        {
            this.EndTimeIsCount = this.rbEventCount.Checked;
            this.startTimeTx_TextChanged(this.endTimeTx,new EventArgs());
        }
        /// <summary>
        /// A double click sets the flag that tells the following click to be ignored.
        /// </summary>
        private void tagSearchBut_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Clicks > 1)
                cancelNextClick = true;
        }
        /// <summary>
        /// Enables refresh, back and go only when tag, start and end have text and a server is
        /// chosen, and marks the tag for re-resolution when it is non-empty.
        /// </summary>
        private void tagName_TextChanged(object sender, System.EventArgs e)
        {
            if (!isLoading)
            {
                if (this.tagName.Text.Length == 0 || 
                    this.startTimeTx.Text.Length == 0 ||
                    this.endTimeTx.Text.Length == 0 || 
                    (!servPickList1.Visible && 
                     this.servers.Text.Length == 0))
                {
                    this.refreshBut.Enabled = false;
                    
                }
                else
                {
                    this.refreshBut.Enabled = true;
                }
                backButton.Enabled = goButton.Enabled = refreshBut.Enabled;
                tagSearchBut.Enabled = servPickList1.Visible || servers.Text.Length>0;
                // Without a usable range, forward is disabled too.
                if (!backButton.Enabled)
                    fwdButton.Enabled = false;
                if (tagName.Text.Length > 0)
                    this.tagChanged = true;
            }
        }
        /// <summary>
        /// Event handler for a tagName combobox's edit part. Triggers update (resolution) of the 
        /// tag only when user presses Enter
        /// </summary>
        private void tagName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.tagChanged && e.KeyChar=='\r')
            {
                e.Handled = true;
                // An empty tag is rejected with a message box instead of a query.
                if (this.tagName.Text.Length == 0)
                {
                    MessageBox.Show(this, tagErrText,errDlgTitle);
                    return;
                }
                this.refreshBut_Click(sender,e);
                this.EnableFwdButtonIfFutureTag();
                if (this.tagChangedEvent != null)
                    tagChangedEvent(this,new TagChangedEventArgs(piPoint));

            }
            else
                e.Handled = false;			
        }

        /// <summary>
        /// Event handler for the tagbox combo. Triggers update 
        /// </summary>
        private void tagName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.tagName.SelectedIndex >= 0 && tagName.Items.Count > 0)
            {
                this.tagChanged=true;
                this.refreshBut_Click(sender,e);
                EnableFwdButtonIfFutureTag();
                if (this.tagChangedEvent != null)
                    tagChangedEvent(this,new TagChangedEventArgs(piPoint));

            }
        }

        /// <summary>
        /// Leaving the box resolves a changed tag so forward navigation and the host's tag event
        /// are current, but does not retrieve.
        /// </summary>
        private void tagName_Leave(object sender, System.EventArgs e)
        {
            if (this.tagChanged & this.Visible & !IsDisposed)
            {
                try 
                {
                    this.piPoint = this.getCurrentPIPoint(tagName.Text);
                    EnableFwdButtonIfFutureTag();
                    if (this.tagChangedEvent != null)
                        tagChangedEvent(this,new TagChangedEventArgs(piPoint));

                }
                catch (Exception ex) {this.reportError(ex,"Check Tagname");}
            } 
        }

        /// <summary>
        /// Reads the point's "future" attribute; only the value "1" enables future data. A missing
        /// attribute or lookup error leaves it off. The forward button is then enabled unless the
        /// end is "*" without future support.
        /// </summary>
        private void EnableFwdButtonIfFutureTag()
        {
            isFutureDataSupported = false;
            if (this.piPoint != null)
            {
                try
                {
                    object futAttr = piPoint.PointAttributes["future"].Value;
                    if (futAttr != null && futAttr.ToString() == "1")
                        isFutureDataSupported = true;
                }
                catch (Exception) { }
            }
            fwdButton.Enabled = !this.endTimeTx.Text.Equals("*") || isFutureDataSupported;		
        }
        /// <summary>
        /// handle the selection change in the servers combo (when pick list is off)
        /// </summary>
        private void servers_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.servers.SelectedIndex >= 0)
            {
                // a new server has been selected
                try
                {
                    servPickList1.SelectedServerName = (String) this.servers.SelectedItem;
                }
                catch(Exception ex) { this.reportError(ex,"SrvPickList:IndexChanged");}
            }
        }

        /// <summary>
        /// A new server invalidates everything tied to the old one: the table, tags, search state
        /// and buttons are reset. The tag dropdown is then refilled from the server's cached point
        /// list.
        /// </summary>
        private void servPickList1_picklistClick(object sender, System.EventArgs e)
        {
            this.dTable.Rows.Clear();
            this.valueEditBtn.Visible = false;
            tagName.Items.Clear();
            tagName.Text = "";
            evtCount.Text = "";
            tSearch = null;
            this.refreshBut.Enabled = this.goButton.Enabled = false;
            backButton.Enabled = fwdButton.Enabled = false;
            this.annoButton.Enabled = this.saveButton.Enabled = this.delButton.Enabled = false;
            this.undoButton.Enabled = false;
            tagName.Items.Clear();
            string srvName = this.servPickList1.SelectedServerName;
            // The picked server object's own name wins over the pick list text when present.
            if (this.servPickList1.SelectedServer != null)
                srvName = this.servPickList1.SelectedServer.Name;
            if (String.IsNullOrEmpty(srvName))
                return;
            PointList pl = (PointList)this.serverTagList[srvName.ToLower()];
            if (pl != null)
            {
                foreach (PIPoint pt in pl)
                {
                    this.tagName.Items.Add(pt.Name);
                }
            }
            this.updateServerCapabilites();
        }

        /// <summary>
        /// The clicked item's Tag holds the boundary type as a numeric string; a refresh follows.
        /// </summary>
        private void toolStripSplitButton1_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (cboBoundaryType.SelectedIndex >= 0)
            {
                this.boundaryType = (BoundaryTypeConstants)(Int32.Parse((String)e.ClickedItem.Tag));
                this.refreshBut_Click(sender, e);
            }
        }

        /// <summary>
        /// The selected index is used as the boundary enum value, and the data is refreshed to
        /// apply it.
        /// </summary>
        private void cboBoundaryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboBoundaryType.SelectedIndex >= 0)
            {
                this.boundaryType = (BoundaryTypeConstants)(cboBoundaryType.SelectedIndex);
                this.refreshBut_Click(sender, e);
            }
        }

        /// <summary>
        /// Only stored; the merge mode takes effect on the next save.
        /// </summary>
        private void cboMergeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboMergeType.SelectedIndex >= 0)
            {
                this.mergeConstants = (DataMergeConstants)cboMergeType.SelectedIndex;
            }
        }

        /// <summary>
        /// The index is used as the filter enum value, and the data is refreshed.
        /// </summary>
        private void cboShowFiltered_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboShowFiltered.SelectedIndex >= 0)
            {
                this.filteredView = (FilteredViewConstants)(cboShowFiltered.SelectedIndex);
                this.refreshBut_Click(sender, e);
            }
        }

        /// <summary>
        /// Enter applies the filter by refreshing.
        /// </summary>
        private void txtFilterExpression_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.refreshBut_Click(sender, e);
            }
        }

        /// <summary>
        /// Tracks the first user edit of a clean row in the first three columns: it marks the row
        /// dirty, enables save and undo, gives new rows a PKey and keeps the typed value in
        /// PIValue. Nothing happens while loading, without edit permission or without a point.
        /// </summary>
        private void dTable_ColChanged(object sender, DataColumnChangeEventArgs e)
        {
            if ( piPoint != null && !isLoading && allowValueEdit && e.Column.Ordinal < 3 
                && (int)(e.Row["Dirty"]) == 0)
            {
                // Clearing a Value cell discards all pending table changes instead of storing an
                // empty value.
                if (e.Column.Ordinal == 0 && e.ProposedValue == System.DBNull.Value)
                {
                    this.dTable.RejectChanges();
                    return;
                }
                e.Row["Dirty"] = 1;
                this.isTableDirty = true;
                try
                {
                    // A detached row edited in the Value column is the grid's new row. It gets the
                    // next PKey and is added to the table when the current grid row is the new-row
                    // slot.
                    if (e.Row.RowState == DataRowState.Detached && e.Column.Ordinal == 0 
                                && e.Row["PKey"] == System.DBNull.Value)
                    {	// the new item( new row).
                        e.Row["PKey"] = this.primaryKey++;
                        if (eventList.CurrentRow.Index == dTable.Rows.Count)
                            dTable.Rows.Add(e.Row);
                        eventList.EndEdit();
                    }
                    else
                    {
                        DataRow tmpRow = ((DataRowView)this.eventList.CurrentRow.DataBoundItem).Row;
                        // For a non-string point, a Value edit is also copied to PIValue, which
                        // saveAllChanges prefers when it differs from the shown text; digital
                        // states keep the text.
                        if (e.Column.Ordinal == 0 && 
                            piPoint.PointType != PointTypeConstants.pttypString && 
                                    !(e.ProposedValue is DigitalState))
                            tmpRow["PIValue"] = e.ProposedValue;
                        else
                            tmpRow[e.Column.ColumnName] = e.ProposedValue;
                    }
                }
                catch (Exception) 
                {
                    // A failed new row gives back the key it took.
                    if (e.Row.RowState == DataRowState.Detached)
                        this.primaryKey--;
                    return;
                }
                this.saveButton.Enabled = this.undoButton.Enabled = true;
                this.delButton.Enabled = this.allowValueEdit && eventList.CurrentRow != null && dTable.Rows.Count > 0;
			}
        }

        /// <summary>
        /// Rows created by the user get the next key, above piValues.Count after a load, and start
        /// dirty, so saving inserts them. Rows created during loading are skipped.
        /// </summary>
        private void dTable_TableNewRow(object sender, System.Data.DataTableNewRowEventArgs e)
        {
            if (this.isLoading)
                return;
            this.isTableDirty = true;
            e.Row["PKey"] = primaryKey++;
            e.Row["Dirty"] = 1;
        }


        /// <summary>
        /// Deleting a row commits the deletion in the table at once. saveAllChanges later finds the
        /// missing PKey as a gap and removes that value from the archive.
        /// </summary>
        private void row_Deleting(object sender, System.Data.DataRowChangeEventArgs e)
        {
            if (allowValueEdit)
            {
                this.isTableDirty = true;
                this.saveButton.Enabled = this.undoButton.Enabled = true;
                this.annoButton.Enabled = this.dTable.Rows.Count > 0 &&
                    this.isSupportedServer && this.eventList.SelectedRows.Count < 2;
                this.delButton.Enabled = this.allowValueEdit && eventList.CurrentRow != null && dTable.Rows.Count > 0;
                this.dTable.AcceptChanges();
            }
        }

        /// <summary>
        /// Updates the annotation and delete buttons and the row number display for the new current
        /// cell, and hides the value edit button. When the cell moves because the user clicked that
        /// button, it returns early so the click handler still sees its row.
        /// </summary>
        private void eventList_CurrentCellChanged(object sender, System.EventArgs e)
        {
            bool annoEnabled = false;
            try
            {
                if (this.eventList.CurrentRow != null && this.eventList.CurrentRow.Index < this.dTable.Rows.Count)
                {
                    annoEnabled = true;
                    // A positive index means CellBeginEdit just placed the button on this row.
                    if (lastValueEditButtonRowIdx > 0)
                        return;  //don't do anything when user clicks on the valueEdit button
                }
                // On the new-row slot annotations are offered only in the flag columns.
                if (!annoEnabled && eventList.CurrentCell != null)
                    annoEnabled = eventList.CurrentCell.ColumnIndex > 1;
                if (eventList.CurrentCell != null && !isInternalSelect)
                {
                    DataRowView tmpVw = (DataRowView)this.eventList.CurrentRow.DataBoundItem;
                    if (tmpVw != null && tmpVw.Row.RowState != DataRowState.Detached && 
                        tmpVw.Row.RowState != DataRowState.Deleted)
                    {
                        DataRow tmpRow = tmpVw.Row;
                        if (!(tmpRow["PKey"] is DBNull))
                        {
                            int val = (int)tmpRow["PKey"];
                            // The shown row number is the PKey, i.e. the value's position in the
                            // whole result, not the grid position.
                            smCurrRow.Text = this.rowIndex.Text = val.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                reportError(ex, "DataGrid.CurrentCellChanged");
            }
            this.annoButton.Enabled = annoEnabled && this.isSupportedServer && 
                eventList.SelectedRows.Count < 2;
            delButton.Enabled = this.allowValueEdit & annoEnabled;
            lastValueEditButtonRowIdx = -1;
            // With an empty table and no current cell the visible button is left alone.
            if (this.valueEditBtn.Visible && dTable.Rows.Count == 0 && eventList.CurrentCell == null)
                return;
            this.valueEditBtn.Visible = false;
        }
        /// <summary>
        /// A right click on a data row selects it and, outside simple view, opens the row menu with
        /// delete, annotate and edit enabled as allowed. A right click in the Value cell of the
        /// new-row slot offers only the edit item. Unhandled clicks go to the control's own
        /// MouseUp.
        /// </summary>
        private void eventList_MouseUp(object sender, MouseEventArgs e)
        {
            bool handled = false;
            DataGridView.HitTestInfo hti = this.eventList.HitTest(e.X, e.Y);
            DataGridViewHitTestType type = hti.Type;
            if (DataGridViewHitTestType.RowHeader == type ||
                (DataGridViewHitTestType.Cell == type))
            {
                if (hti.RowIndex < this.dTable.Rows.Count)
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        // Right-clicking another row moves the selection to it, so menu actions
                        // apply to the clicked row.
                        int currIdx = this.eventList.CurrentRow == null ? -1 : this.eventList.CurrentRow.Index;
                        if (currIdx != hti.RowIndex)
                        {
                            if (currIdx >= 0)
                                this.eventList.Rows[currIdx].Selected = false;
                            this.eventList.Rows[hti.RowIndex].Selected = true;
                        }
                        this.annoButton.Enabled = this.isSupportedServer &&
                            this.eventList.SelectedRows.Count < 2;
                        if (this.dispStyle != PIArchEditDisplayStyle.DispStyleSimpleView)
                        {
                            try
                            {
                                int colIdx = hti.ColumnIndex < 0 ? 0 : hti.ColumnIndex;
                                this.eventList.CurrentCell = this.eventList[colIdx, hti.RowIndex];
                                this.eventList.CurrentCell.Selected = true;
                                menuItem1.Enabled = this.allowValueEdit && this.isDeleteValueCallSupported;
                                menuItem2.Enabled = annoButton.Enabled;
                                // Rows made read-only for duplicate timestamps cannot be edited
                                // from the menu.
                                if (this.eventList.Rows[hti.RowIndex].ReadOnly)
                                    menuItem3.Enabled = false;
                                else
                                    menuItem3.Enabled = annoButton.Enabled;
                                this.mnuRowHeader.Show(this.eventList, new Point(e.X, e.Y));
                                handled = true;
                            }
                            catch (Exception) { }
                        }
                    }
                    this.delButton.Enabled = this.allowValueEdit;
                }
                else
                {
                    this.delButton.Enabled = false;
                    this.annoButton.Enabled = hti.ColumnIndex > 1 && 
                        this.isSupportedServer && this.eventList.SelectedRows.Count < 2;
                    //offer the menu on the new row
                    if (hti.RowIndex == this.dTable.Rows.Count &&
                        hti.ColumnIndex == 0 &&
                        this.allowValueEdit)
                    {
                        switch (e.Button)
                        {
                            case MouseButtons.Right:    //handle menu
                                menuItem1.Enabled = menuItem2.Enabled = false;
                                // Edit is offered on the new-row slot once there is at least one
                                // other grid row.
                                menuItem3.Enabled = this.eventList.Rows.Count > 1;
                                this.mnuRowHeader.Show(this.eventList, new Point(e.X, e.Y));
                                handled = true;
                                break;
                        }
                    }
                }
            }
            // base.OnMouseUp raises this control's MouseUp for the host.
            if (!handled)
                base.OnMouseUp(e);
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            this.delButton_Click(sender, e);
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            this.annoButton_Click(sender, e);
        }

        /// <summary>
        /// Outside simple view: Apps or Alt+M opens the row menu at the current row, F5 refreshes,
        /// Ctrl+S saves, Ctrl+E edits the current Value cell, and Delete removes selected rows in
        /// Admin style. Unhandled keys go to the control's own KeyDown.
        /// </summary>
        private void eventList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this.dispStyle != PIArchEditDisplayStyle.DispStyleSimpleView &&
                ((e.KeyCode == Keys.Apps) ||
                 (e.KeyCode == Keys.M && e.Alt)))
            {
                if (this.eventList.CurrentRow != null && 
                    this.eventList.CurrentRow.Index < dTable.Rows.Count && this.eventList.CurrentRow.Index >= 0)
                {
                    // The menu is placed at the current row's Time cell; a row scrolled out of
                    // view has an empty rectangle and no menu.
                    Rectangle retBnd = this.eventList.GetCellDisplayRectangle(1, this.eventList.CurrentRow.Index,  true);
                    if (retBnd != Rectangle.Empty)
                    {
                        this.mnuRowHeader.Show(this.eventList, new Point(retBnd.X,retBnd.Y));
                        e.Handled = true;
                    }
                }
            }
            else if (this.dispStyle != PIArchEditDisplayStyle.DispStyleSimpleView)
            {
                if (e.KeyCode == Keys.F5 && this.refreshBut.Enabled)
                {
                    this.refreshBut_Click(this.refreshBut, new EventArgs());
                    e.Handled = true;
                }
                else if (e.Control && this.allowValueEdit)
                {
                    if (e.KeyCode == Keys.S && this.saveButton.Enabled)
                        saveButton_Click(sender, e);
                    else if (e.KeyCode == Keys.E && this.menuItem3.Enabled &&
                        this.eventList.CurrentCell.ColumnIndex==0 && 
                        this.dTable.Rows.Count >= this.eventList.CurrentRow.Index)
                        valueEditBtn_Click(sender, e);
                }
                else if(this.dispStyle == PIArchEditDisplayStyle.DispStyleAdmin && 
                        e.KeyCode == Keys.Delete && this.dTable.Rows.Count >0 && 
                        this.eventList.SelectedRows.Count > 0)
                {
                    delButton_Click(sender,e);
                    e.Handled = true;
                }
            }

            if (!e.Handled)
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Reports the selected row and its PIValue to the host.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void eventList_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Rows selected during loading or internal paging do not notify the host.
            if (this.internalSetting || this.isLoading)
                return;
            //process the first one only
            try
            {
                // Only selections are reported, not deselections or other state changes.
                if (e.StateChanged == DataGridViewElementStates.Selected && this.rowSelectEvent != null &&
                    e.Row.Selected && e.Row.Index >= 0)
                {
                    RowSelectedEventArgs ea = new RowSelectedEventArgs();
                    // Starts as the 1-based grid position and is replaced by the PKey when a value
                    // exists, so the host gets the value's index in the result.
                    ea.rowIndex = e.Row.Index + 1;
                    ea.piValue = null;
                    if (this.piValues != null && this.piValues.Count >= ea.rowIndex)
                    {
                        DataRowView drv = (DataRowView)e.Row.DataBoundItem;
                        DataRow tmpRow = drv.Row;
                        ea.piValue = this.piValues[(int)tmpRow["PKey"]];
                        ea.rowIndex = (int)tmpRow["PKey"];
                        smCurrRow.Text = this.rowIndex.Text = ea.rowIndex.ToString();
                    }
                    rowSelectEvent(this, ea);
                }
            }
            catch (Exception ex)
            {
                reportError(ex, "DataGrid.RowStateChanged");
            }
        }
        /// <summary>
        /// Simple view stores raw UTC seconds in Time and 0/1 ints in the flag columns. This
        /// formats the seconds through the shared formatter and swaps flag ints for the matching
        /// icon, or the blank icon when the flag is 0 or missing.
        /// </summary>
        private void eventList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView && this.piValues != null &&
                this.piValues.Count > 0)
            {
                try
                {
                    if (e.ColumnIndex == 1 && (e.Value is double))
                    {
                        //format time string
                        this.pitimeFormat.UTCSeconds = (double)e.Value;
                        e.Value = this.pitimeFormat.OutputString;
                    }
                    else if (e.ColumnIndex > 1)
                    {
                        if (e.Value is int || e.Value is DBNull)
                        {
                            if (e.Value is int && (int)e.Value != 0)
                            {
                                if (e.ColumnIndex == DTC_IDX_QST)
                                    e.Value = icoQuest;
                                else if (e.ColumnIndex == DTC_IDX_ANN)
                                    e.Value = icoAnnot;
                                else
                                    e.Value = icoSubst;
                            }
                            else
                            {
                                // simpleview still needs this blank icon set
                                e.Value = icoBlank;
                            }
                        }
                    }
                }
                catch (Exception ex) { reportError(ex, "DataGrid.CellFormatting"); }
            }
        }
        /// <summary>
        /// Keeps the custom scrollbar aligned with the grid's right edge and shortened by the
        /// horizontal scrollbar's height when that bar is visible.
        /// </summary>
        private void eventList_Resize(object sender, System.EventArgs e)
        {
            if (this.DisplayStyle == PIArchEditDisplayStyle.DispStyleSimpleView && this.isLoading == false)
            {
                int height = this.eventList.Height - 2;
                if (this.hScrollBar != null)
                {
                    if (this.hScrollBar.Visible)
                        height -= this.hScrollBar.Height;
                }
                this.vDetScrollBar.Top = this.eventList.Top + 1;
                this.vDetScrollBar.Left = this.eventList.Left + this.eventList.Width - this.vDetScrollBar.Width - 1;
                this.vDetScrollBar.Height = height;
            }
        }
        /// <summary>
        /// Splits the grid width among the five columns. A grid 525 pixels wide gives a base of 100
        /// and widths 113, 135, 85, 85 and 85. It also makes the two system-set flag columns
        /// read-only.
        /// </summary>
        private void resizeColumns()
        {
            int a = (this.eventList.Width - 25) / 5;
            
            colWidths[0] = this.eventList.Columns[0].Width = a + 13;
            this.eventList.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
            colWidths[1] = this.eventList.Columns[1].Width = a + 35;
            colWidths[2] = this.eventList.Columns[2].Width = a - 15;
            colWidths[3] = this.eventList.Columns[3].Width = a - 15;
            this.eventList.Columns[3].ReadOnly = true;
            colWidths[4] = this.eventList.Columns[4].Width = a - 15;
            this.eventList.Columns[4].ReadOnly = true;


        }

        /// <summary>
        /// Keeps the value edit button at the right edge of the Value cell it belongs to when that
        /// column is resized.
        /// </summary>
        private void eventList_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if( e.Column.Index == 0 && valueEditBtn.Visible && !isLoading && 
                currentValueButRowIdx >= 0 && 
                currentValueButRowIdx < this.eventList.RowCount)
            {
                Rectangle buttonBnds = this.eventList.GetCellDisplayRectangle(e.Column.Index,currentValueButRowIdx,true);
                valueEditBtn.Bounds = new Rectangle(
                    eventList.Left+buttonBnds.Right-valueEditBtn.Width-1,eventList.Top + buttonBnds.Top,
                    valueEditBtn.Width,valueEditBtn.Height);
            }
        }

        /// <summary>
        /// In simple view, decides whether a vertical scroll nears the edge of the loaded window
        /// and loads the next MAXRECORDCOUNT values, then sets the first shown row and the custom
        /// scrollbar. Scrolls caused by the code itself, sorting on a column other than Time, and
        /// tables of two rows or fewer are ignored.
        /// </summary>
        private void eventList_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView && !isInternalScroll && !isInternalHiLite && !isInternalSelect &&
                e.ScrollOrientation == ScrollOrientation.VerticalScroll && e.OldValue != e.NewValue &&
                dTable.Rows.Count > 2)
            {
                if (eventList.SortedColumn != null && eventList.SortedColumn.Index != DTC_IDX_TIM)
                    return;
                // Loading starts when the target is within two screens of the window edge: with 20
                // visible rows, a target 40 rows from the edge triggers a load.
                int mRecCount = this.eventList.DisplayedRowCount(false) * 2;
                int displayedRowCnt = this.eventList.DisplayedRowCount(false);
                int oldScrollPos = vDetScrollBar.Value;
                bool updRecords = false;
                try
                {
                    bool isMLeft = Control.MouseButtons.Equals(MouseButtons.Left);
                    bool isScrollingUp = false;
                    int sortdir = 0;
                    if (e.NewValue < e.OldValue)
                        isScrollingUp = true;
                    // A fully loaded table needs no paging; only positioning follows.
                    if (dTable.Rows.Count < piValues.Count)
                    {
                        sortdir = isReverseEventUpdate();// either Ascending or Descending  in either PI order
                        int index = e.NewValue;
                        SortOrder initSortDir = this.initSortOrder;
                        if (initSortOrder == SortOrder.None)
                            initSortDir = SortOrder.Ascending;
                        // Keyboard or wheel scrolling reports a grid row, which is turned into its
                        // PKey. Dragging the bar with the left button reports a value position,
                        // mirrored when rows run opposite to the collection.
                        if(!isMLeft && dTable.Rows.Count<piValues.Count)
                        {
                            DataRow tmpRow = ((DataRowView)eventList.Rows[index].DataBoundItem).Row;
                            index = (int)tmpRow["PKey"];
                        }
                        else if (isMLeft && (sortdir & 1) > 0)
                        {
                            index = piValues.Count - index;
                        }

                        // Scrolling down in collection order, or up in reversed order, nears
                        // pvHighIdx; the other cases near pvLowIdx. With window 1..800 and target
                        // 770, 770 + 40 passes 800, so 801..1200 is loaded next.
                        if (e.NewValue > e.OldValue)
                        {
                            if (sortdir == 0 | sortdir == 2)
                            {
                                if (pvHighIdx < this.piValues.Count && (index + mRecCount) > pvHighIdx)
                                    updRecords = true;
                            }
                            else if (sortdir == 1 | sortdir == 3)
                            {
                                if (pvLowIdx > 1 && (index - mRecCount) < pvLowIdx)
                                    updRecords = true;
                            }
                        }
                        else if (e.NewValue < e.OldValue)
                        {
                            if (sortdir == 0 | sortdir == 2)
                            {
                                if (pvLowIdx > 1 && (index - mRecCount) < pvLowIdx)
                                    updRecords = true;
                            }
                            else if (sortdir == 1 | sortdir == 3)
                            {
                                if (pvHighIdx < this.piValues.Count && (index + mRecCount) > pvHighIdx)
                                    updRecords = true;
                            }
                        }
                        if (updRecords)
                        {
                            // Loading moves the bar, so its earlier position is put back before
                            // positioning.
                            eventListScroll((sortdir & 1) > 0, isScrollingUp);
                            if (oldScrollPos != vDetScrollBar.Value)
                                vDetScrollBar.Value = oldScrollPos;
                        }
                    }
                    // Second phase: move the first displayed row by the scroll distance, clamped
                    // to the table, and set the custom bar to the matching value index.
                    isInternalScroll = true;
                    int newIndex = e.NewValue;
                    int idx = eventList.FirstDisplayedScrollingRowIndex;
                    try
                    {
                        if (newIndex < 1)
                            newIndex = 1;
                        // After a load a single move is limited to MAXRECORDCOUNT rows, the size
                        // of one load.
                        if (updRecords && newIndex - e.OldValue > MAXRECORDCOUNT)
                            newIndex = e.OldValue + MAXRECORDCOUNT - 1;
                        else if(updRecords && e.OldValue - newIndex > MAXRECORDCOUNT)
                            newIndex = e.OldValue - MAXRECORDCOUNT + 1;
                        idx = idx + (newIndex - e.OldValue);
                        if( idx < 0) 
                        {
                            if (!updRecords)
                                idx = 0;
                            else
                                idx = newIndex;
                        }
                        else if (idx >= this.dTable.Rows.Count)
                            idx = this.dTable.Rows.Count - 1;						

                        // Keyboard and wheel moves apply the new first row immediately. Near the
                        // end of the bar the last screen is shown, and near the top or at value 1
                        // the first row.
                        if (!isMLeft && (newIndex != e.OldValue))
                            eventList.FirstDisplayedScrollingRowIndex = idx;
                        else if (!isScrollingUp &&
                            vDetScrollBar.Maximum - vDetScrollBar.Value < mRecCount &&
                            (newIndex - e.OldValue) <= 1)
                            idx = dTable.Rows.Count - displayedRowCnt + 1;//1 was added for empty space
                        else if (isScrollingUp && eventList.FirstDisplayedScrollingRowIndex - displayedRowCnt <= 0)
                            idx = 0;
                        else if (newIndex == 1)
                            idx = 0;
                        // For keyboard or wheel scrolling on a partial table the bar follows the
                        // PKey of the target row, mirrored for reversed order.
                        if (!isMLeft && dTable.Rows.Count < piValues.Count)
                        {
                            DataRow tmpRow = ((DataRowView)eventList.Rows[newIndex].DataBoundItem).Row;
                            int newPKey = (int)tmpRow["PKey"];
                            if ((sortdir & 1) > 0)
                                vDetScrollBar.Value = (this.piValues.Count - newPKey);
                            else
                                vDetScrollBar.Value = newPKey;
                        }
                        else
                            vDetScrollBar.Value = newIndex;
                        // The bar is kept inside 1..piValues.Count - 1.
                        if (vDetScrollBar.Value < 0)
                            vDetScrollBar.Value = 1;
                        else if (vDetScrollBar.Value >= piValues.Count)
                            vDetScrollBar.Value = piValues.Count - 1;

                        this.eventList.FirstDisplayedScrollingRowIndex = idx;
                    }
                    catch (Exception) {}
                    isInternalScroll = false;

                }
                catch (Exception) {}
            }
        }

        /// <summary>
        /// On a partial table, when the bar comes within 1% of either end (100 positions for 10000
        /// values), it is pulled back just inside the loaded window, mirrored for reversed order,
        /// so a drag cannot show positions with no rows behind them.
        /// </summary>
        private void vDetScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (this.dTable.Rows.Count <= 2)
                return;
            int recRange = this.piValues.Count / 100;
            if (dTable.Rows.Count < piValues.Count)
            {
                if (pvHighIdx > 0 && pvLowIdx > 0 &&
                    (this.vDetScrollBar.Value > (this.vDetScrollBar.Maximum - recRange) ||
                    this.vDetScrollBar.Value < (this.vDetScrollBar.Minimum + recRange)))
                {
                    bool isRev = (isReverseEventUpdate() & 1) > 0;
                    if (!isRev)
                    {
                        if (this.vDetScrollBar.Value < this.pvLowIdx)
                            this.vDetScrollBar.Value = this.pvLowIdx + 1;
                        else if (pvHighIdx < this.piValues.Count && this.vDetScrollBar.Value > pvHighIdx)
                            this.vDetScrollBar.Value = this.pvHighIdx + 1;
                    }
                    else
                    {
                        int valIdx = this.piValues.Count - this.vDetScrollBar.Value;
                        if (valIdx < this.pvLowIdx)
                            this.vDetScrollBar.Value = this.piValues.Count - this.pvLowIdx;
                        else if (pvHighIdx < this.piValues.Count && valIdx > pvHighIdx)
                            this.vDetScrollBar.Value = this.piValues.Count - this.pvHighIdx;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the next MAXRECORDCOUNT values on the side the user is scrolling toward. Going
        /// down in collection order, or up in reversed order, continues after pvHighIdx; otherwise
        /// it fills in before pvLowIdx. With pvLowIdx 401 and a scroll up in collection order it
        /// loads 1..400.
        /// </summary>
        private void eventListScroll(bool isReverse, bool isScrollingUp)
        {
            int sMaxIdx;
            int sMinIdx;
            int bufRecCount = MAXRECORDCOUNT;
            sMinIdx = this.pvHighIdx+1;
            sMaxIdx = sMinIdx + bufRecCount - 1;

            //first check the sort order
            if (!(isReverse && isScrollingUp))
            {
                if (isScrollingUp || (isReverse && !isScrollingUp))
                {
                    sMinIdx = pvLowIdx - bufRecCount;
                    sMaxIdx = pvLowIdx - 1;
                }
            }
            // Both ends are clamped to 1..piValues.Count, so a load near an edge may be shorter
            // than MAXRECORDCOUNT.
            if (sMinIdx < 1)
                sMinIdx = 1;
            if (sMaxIdx < 1)
                sMaxIdx = 1;
            if (sMinIdx > this.piValues.Count)
                sMinIdx = this.piValues.Count;
            if (sMaxIdx > this.piValues.Count)
                sMaxIdx = this.piValues.Count;
            // Both flags stay set during the fill so highlighting and row-selection events do not
            // fire for the added rows.
            isInternalHiLite = true;
            internalSetting = true;
            try
            {
                updateArchData(sMinIdx, sMaxIdx);
            }
            catch (Exception) { }
            isInternalHiLite = false;
            internalSetting = false;
            smRetrievingMsg.Visible = false;
        }
        /// <summary>
        /// In simple view, clicking the Time header flips the sort. The first click only records
        /// the starting order. Later clicks mirror the selected row index and the custom bar so the
        /// same value stays current: with 800 rows, index 10 becomes 789.
        /// </summary>
        private void eventList_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == DTC_IDX_TIM && dTable.Rows.Count > 0 && dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
            {
                SortOrder sortDir = SortOrder.Ascending;
                if(this.eventList.SortedColumn.HeaderCell.SortGlyphDirection == SortOrder.Descending)
                    sortDir = SortOrder.Descending;
                if (this.initSortOrder == SortOrder.None)
                {
                    initSortOrder = sortDir;
                    return;
                }
                this.columdSortModeChanged = true;
                if (this.columdSortModeChanged)
                {
                    int idx = 0;
                    if (this.eventList.SelectedRows.Count > 0 )
                        idx = this.eventList.SelectedRows[0].Index;
                    else if (eventList.FirstDisplayedScrollingRowIndex > 0)
                        idx = eventList.FirstDisplayedScrollingRowIndex;
                    int ievUpd = this.isReverseEventUpdate();
                    bool isAsc = (ievUpd & 1) > 0;
                    idx = this.dTable.Rows.Count - idx - 1;
                    if (idx < 0)
                        idx = 0;
                    else if (idx >= this.dTable.Rows.Count)
                        idx = this.dTable.Rows.Count - 1;

                    // The bar value is mirrored against the value count, then clamped to
                    // 1..piValues.Count.
                    int valIdx = this.piValues.Count- vDetScrollBar.Value;
                    if (valIdx < 1)
                        valIdx = 1;
                    else if (valIdx > this.piValues.Count)
                        valIdx = this.piValues.Count;
                    vDetScrollBar.Value = valIdx;
                    this.isInternalSelect = true;
                    foreach (DataGridViewRow dgvr in eventList.SelectedRows)
                        dgvr.Selected = false;
                    this.eventList.CurrentCell = this.eventList[DTC_IDX_TIM, idx];
                    this.isInternalSelect = false;
                }
            }
  
        }

        /// <summary>
        /// In Admin style, starting an edit in the Value column puts the value edit button at the
        /// right edge of that cell and records its row for valueEditBtn_Click.
        /// </summary>
        private void eventList_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (this.dispStyle != PIArchEditDisplayStyle.DispStyleAdmin)
                return;
            bool isNewRow = e.RowIndex >= this.dTable.Rows.Count;
            if (e.ColumnIndex != 0)
                return;
            Rectangle retBnd = this.eventList.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
            this.valueEditBtn.Bounds = new Rectangle(eventList.Left + retBnd.Right-valueEditBtn.Width-1,
                eventList.Top + retBnd.Top,valueEditBtn.Width,valueEditBtn.Height);
            // The button is shown only when the table holds data; the row is still recorded for
            // the new-row slot.
            if (dTable.Rows.Count > 0)
            {
                this.valueEditBtn.Visible = true;
                this.valueEditBtn.BringToFront();
                this.currentValueButRowIdx = e.RowIndex;
            }
            lastValueEditButtonRowIdx = e.RowIndex;
        }

        /// <summary>
        /// Opens the value editor for the recorded or current row, passing the archived value and
        /// any pending edit. On OK the result is written to the row's PIValue and Value columns and
        /// the row is marked dirty. A string point showing a digital state displays its name.
        /// </summary>
        private void valueEditBtn_Click(object sender, EventArgs e)
        {
            if (this.PITag == null)
                return;
            int currIdx = this.eventList.CurrentRow == null ? -1 : this.eventList.CurrentRow.Index;
            // A row recorded by CellBeginEdit wins over the current row and becomes current again;
            // the record is cleared once used.
            if (this.lastValueEditButtonRowIdx > -1)
            {
                currIdx = this.lastValueEditButtonRowIdx;
                this.eventList.CurrentCell = this.eventList[0,lastValueEditButtonRowIdx];
            }
            this.lastValueEditButtonRowIdx = -1;
            int pKeyNum = -1;
            if ( currIdx >= 0 && currIdx < this.dTable.Rows.Count && 
                !(this.dTable.Rows[currIdx]["PKey"] is DBNull))
            {
                pKeyNum = (int)this.dTable.Rows[currIdx]["PKey"];
            }
            EditEventDialog ed = new EditEventDialog();
            if (pKeyNum > 0 && pKeyNum <= this.piValues.Count)
                ed.EditValue = this.piValues[pKeyNum];
            DataRow tmpRow = null;
            if(eventList.CurrentRow != null && (eventList.CurrentRow.DataBoundItem != null))
            {
                tmpRow = ((DataRowView)this.eventList.CurrentRow.DataBoundItem).Row;
                // A row already edited passes its pending value rather than the archived one, so
                // repeated edits build on each other.
                if ((int)tmpRow["Dirty"] > 0)
                {
                    if (piPoint.PointType == PointTypeConstants.pttypString &&
                        tmpRow["PIValue"] is DigitalState)
                        ed.NewValue = tmpRow["Value"];
                    else
                        ed.NewValue = tmpRow["PIValue"];
                }
            }
            ed.editPoint = this.piPoint;
            ed.StartPosition = FormStartPosition.CenterParent;
            if (DialogResult.OK == ed.ShowDialog())
            {
                object newVal = ed.NewValue;
                bool isDstateTag = (piPoint.PointType == PointTypeConstants.pttypString);
                bool isDstateVal = newVal is DigitalState;
                // Without a bound row the edit is on the new-row slot. Setting the current cell's
                // value creates the row, which is then filled the same way.
                if (ed.NewValue != null && tmpRow != null)
                {
                    tmpRow["PIValue"] = newVal;
                    if (!isDstateTag || !isDstateVal)
                        tmpRow["Value"] = newVal;
                    else
                        tmpRow["Value"] = ((DigitalState)newVal).Name;
                    tmpRow["Dirty"] = 1;
                }
                else if (ed.NewValue != null)
                {
                    this.dTable.AcceptChanges();
                    if (this.eventList.CurrentCell != null)
                    {
                        if (ed.NewValue is DigitalState)
                            this.eventList.CurrentCell.Value = ((DigitalState)newVal).Name;
                        else
                            this.eventList.CurrentCell.Value = ed.NewValue;
                        if (eventList.CurrentRow != null && (eventList.CurrentRow.DataBoundItem != null))
                        {
                            tmpRow = ((DataRowView)this.eventList.CurrentRow.DataBoundItem).Row;
                            tmpRow["PIValue"] = newVal;
                            if (!isDstateTag || !isDstateVal)
                                tmpRow["Value"] = newVal;
                            else
                                tmpRow["Value"] = ((DigitalState)newVal).Name;
                            tmpRow["Dirty"] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swallows the conversion errors the grid raises around the new-row slot and reports all
        /// others with the row index.
        /// </summary>
        private void eventList_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {			
            if(e.Context == DataGridViewDataErrorContexts.Commit &&
                e.RowIndex == dTable.Rows.Count - 1 &&
                eventList.RowCount > dTable.Rows.Count)
            {	// we're dealing with null value for new column. No problem.
                return;
            }
            else if(e.RowIndex == 0 && dTable.Rows.Count == 0)
            {	// we're dealing with an attempt to add new column but got repeating 
                // notification about Decimals. No problem.
                return;
            }
            else if(e.Context == DataGridViewDataErrorContexts.Display &&
                eventList.RowCount > dTable.Rows.Count+1)
            {	// we're dealing with null value for new column. No problem.
                return;
            }
            reportError(new Exception("Data conversion error: " + e.Exception.Message),
                "eventList row " + e.RowIndex.ToString());
        }

        /// <summary>
        /// Saves only when something changed, then refreshes from the archive. getArchEvents clears
        /// the error display, so the save error is put back if the refresh did not report its own.
        /// </summary>
        private void saveButton_Click(object sender, System.EventArgs e)
        {
            if(isTableDirty)
            {
                this.saveAllChanges();
                string tmpErrStr = string.Empty;
                if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                    tmpErrStr = this.errorProvider1.GetError(this.smToolStripErrLbl.TextBox);
                else
                    tmpErrStr = this.errorProvider1.GetError(this.errTxtBox);
                refreshBut_Click(this,e);
                if (!string.IsNullOrEmpty(tmpErrStr))
                {
                    if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                    {
                        if( string.IsNullOrEmpty(this.errorProvider1.GetError(this.smToolStripErrLbl.TextBox)))
                            this.errorProvider1.SetError(this.smToolStripErrLbl.TextBox,tmpErrStr);
                    }
                    else
                    {
                        if( string.IsNullOrEmpty(this.errorProvider1.GetError(this.errTxtBox)))
                            this.errorProvider1.SetError(this.errTxtBox,tmpErrStr);
                    }
                }
            }
        }

        /// <summary>
        /// Removes selected rows from the bottom up so each RemoveAt leaves the lower indexes
        /// valid; rows 2 and 5 are removed as 5 then 2. With nothing selected the current row is
        /// removed when deletion is enabled. Archive removal happens on save through gap detection.
        /// </summary>
        private void delButton_Click(object sender, System.EventArgs e)
        {
            ArrayList al = new ArrayList();
            for (int i = dTable.Rows.Count-1; i >= 0; i--)
            {
                if (eventList.Rows[i].Selected)
                {
                    al.Add(i);
                }
            }
            foreach (int val in al)
            {
                dTable.Rows.RemoveAt(val);
            }
            int currIdx = this.eventList.CurrentRow == null ? -1 : this.eventList.CurrentRow.Index;
            if (al.Count == 0 && currIdx < this.dTable.Rows.Count && currIdx >= 0 &&
                this.menuItem1.Enabled)
            {
                dTable.Rows.RemoveAt(currIdx);
            }
            this.dTable.AcceptChanges();
        }
        
        /// <summary>
        /// Opens the annotation dialog for the current row, for an archived value or a new row's
        /// detached value. It is read-only when annotations are not allowed or the row is
        /// read-only. On a confirmed change the annotation object goes to PIObj and the Annotated
        /// flag is set unless the result is an empty PIAnnotations collection.
        /// </summary>
        private void annoButton_Click(object sender, System.EventArgs e)
        {
            PIAnnotationEditDlg annEditDlg = new PIAnnotationEditDlg();
            annEditDlg.errorEvent += new ErrEventHandler(aeErrHandler);
            PIValue currVal = null;
            PIValues retVal = null;
            try
            {
                int currRow = this.eventList.CurrentRow == null ? -1 : this.eventList.CurrentRow.Index;
                int val = (int)dTable.Rows[currRow]["PKey"];
                // Keys within the collection update the archived value directly from the dialog;
                // new rows keep the result only in the table until saved.
                if (val > 0 && val <= this.piValues.Count)
                {//update existing
                    currVal = this.piValues[val];
                    annEditDlg.UpdateArchValue = true;
                }
                else
                {
                    retVal = new PIValuesClass();
                    retVal.ReadOnly = false;
                    currVal = retVal.Add(
                        dTable.Rows[currRow]["Time"],
                        getObjectForCell(dTable.Rows[currRow]["Value"],null), null);
                    annEditDlg.UpdateArchValue = false;
                }
                annEditDlg.CurrentValue = currVal;
                if (allowAnnotations && !eventList.CurrentRow.ReadOnly)
                    annEditDlg.ReadOnly = false;
                else
                {
                    annEditDlg.ReadOnly = true;
                    annEditDlg.UpdateArchValue = false;
                }
                if (dTable.Rows[currRow]["PIObj"] == DBNull.Value)
                { 
                    annEditDlg.Annotations = null;
                }
                else
                    annEditDlg.Annotations = dTable.Rows[currRow]["PIObj"];
                annEditDlg.PITag = piPoint;
                annEditDlg.IsOldStyle = this.oldStyleAnnot.Checked;
                annEditDlg.UseServerTime = this.useServerTime;
                annEditDlg.StartPosition = FormStartPosition.CenterParent;
                DialogResult dlgRet = annEditDlg.ShowDialog(this);
                if(dlgRet == DialogResult.OK && annEditDlg.DataChanged && this.allowAnnotations)
                {
                    bool annonA = false;
                    if (annEditDlg.Annotations == null)
                        dTable.Rows[currRow]["PIObj"] = DBNull.Value;
                    else
                        dTable.Rows[currRow]["PIObj"] = annEditDlg.Annotations;
                    

                    if (annEditDlg.Annotations != null)
                    {
                        // Old style annotations are not PIAnnotations collections and count as
                        // annotated whenever present.
                        if (!(annEditDlg.Annotations is PIAnnotations) || 
                            ((PIAnnotations)(annEditDlg.Annotations)).Count > 0)
                            annonA = true;
                    }
                    dTable.Rows[currRow]["Annotated"] = annonA;
                }
            }
            catch(Exception ex) { reportError(ex,"AnnotationButton");} 
        }

        /// <summary>
        /// Dialog errors go through this control's error routing and count in errCount.
        /// </summary>
        private void aeErrHandler(object sender, ErrEventArgs e)
        {
            this.fireError(e);
        }

        /// <summary>
        /// Passes grid mouse and click events on as the control's own events, so a host sees clicks
        /// anywhere in the control.
        /// </summary>
        private void eventList_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }
        private void eventList_Click(object sender, EventArgs e)
        {
            base.OnClick(e);
            try
            {
                this.valueEditBtn.Visible = false;
                // The Time cell is editable only when a single selected cell is on a new row;
                // archived timestamps cannot be changed in the grid.
                this.eventList.Columns[1].ReadOnly = false;
                if (this.eventList.SelectedCells != null && this.eventList.SelectedCells.Count == 1)
                {
                    int rIdx = this.eventList.SelectedCells[0].RowIndex;
                    if (rIdx < this.dTable.Rows.Count)
                    {
                        DataRow dRow = this.dTable.Rows[rIdx];
                        if (!IsNewValue((int)dRow["PKey"]))
                            this.eventList.Columns[1].ReadOnly = true;
                    }
                }
            }
            catch { }
        }
        private void eventList_DoubleClick(object sender, EventArgs e)
        {
            base.OnDoubleClick(e);
        }
        #endregion

        #region Async call handling and error reporting
        /// <summary>
        /// Processes the status updates from the PISDK
        /// </summary>
        /// <param name="csc"></param>
        private void asyncStatusChangeHandler(CallStatusConstants csc)
        {
            switch (csc)
            {
                case CallStatusConstants.csFailedToComplete:
                case CallStatusConstants.csComplete:
                case CallStatusConstants.csCompleteWithErrors:
                case CallStatusConstants.csCancelComplete:
                case CallStatusConstants.csCancelCompleteWithErrors:
                    //Allow update only if requested to by this instance
                    this.piValues = null;
                    if (csc == CallStatusConstants.csComplete ||
                        csc == CallStatusConstants.csCompleteWithErrors)
                    {
                        this.piValues = (PIValues)this.piAsynchStatus.Result;
                    }
                    //invoke forms thread to do UI update
                    uiUpdateWorker.RunWorkerAsync(csc);
                    break;
                default:
                    if (updateRequestPending)
                        this.piAsynchStatus.Cancel();
                    break;
            }
        }

        /// <summary>
        /// Update the graphical UI after retrieval process was completed.
        /// </summary>       
        private void uiUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // PISDK objects are COM objects, so the worker tries to run as STA. The actual row
            // filling is marshalled to the UI thread with BeginInvoke below.
            // Mono refuses the request on a running pool thread (ThreadStateException).
            try
            {
                if ( System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
                    System.Threading.Thread.CurrentThread.TrySetApartmentState(System.Threading.ApartmentState.STA);
            }
            catch (System.Threading.ThreadStateException) { }
            // Fills the table from piValues in chunks on the UI thread and then runs
            // handleAsynchEnd. Outside simple view every value is loaded 400 at a time, for
            // example 1..400, 401..800, 801..1000. Simple view loads only the first 800, or the
            // last 800 counting down when rows run reversed, and the rest come in while scrolling.
            RetrievalCompletionType retCode = RetrievalCompletionType.Completion_Success;
            bool hasErrors = false;
            CallStatusConstants csc = (CallStatusConstants)e.Argument;
            // Lower priority keeps the waiting loop from competing with the UI thread.
            System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;
            try
            {
                if (csc == CallStatusConstants.csComplete ||
                    csc == CallStatusConstants.csCompleteWithErrors)
                {
                    if (csc == CallStatusConstants.csCompleteWithErrors)
                        retCode = RetrievalCompletionType.Completion_Abort;
                    if (this.piValues != null)
                    {
                        refreshDelegate rDel = new refreshDelegate(this.updateArchData);
                        int startIdx = 1;
                        int maxCnt = MAXRECORDCOUNT;
                        
                        if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                            maxCnt*=2;
                        int endIdx = this.piValues.Count;
                        if (endIdx > maxCnt)
                        {
                            endIdx = maxCnt;
                        }
                        // Reversed order starts at the last value: with 1000 values in simple view
                        // it loads 1000 down to 201.
                        int isReverse = isReverseEventUpdate();
                        if (isReverse > 0)
                        {
                            startIdx = piValues.Count;
                            endIdx = startIdx - maxCnt+1;
                            if (endIdx < 1)
                                endIdx = 1;
                        }
                        pvLowIdx = pvHighIdx = 0;
                        
                        // Each chunk waits for the UI thread to finish before the next. Aborting
                        // clears asynchInProgr, and a queued update sets updateRequestPending;
                        // either stops the loop between chunks.
                        while (asynchInProgr && !updateRequestPending)
                        {
                            IAsyncResult ar = this.BeginInvoke(rDel, new object[] { startIdx, endIdx });
                            ar.AsyncWaitHandle.WaitOne();
                            if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView ||
                                endIdx >= this.piValues.Count)
                                break;
                            startIdx = endIdx + 1;
                            endIdx += maxCnt;
                            if (endIdx > this.piValues.Count)
                                endIdx = this.piValues.Count;
                            else
                                System.Threading.Thread.Sleep(10);
                        }
                    }
                }
                else
                {
                    hasErrors = true;
                    retCode = RetrievalCompletionType.Completion_Error;
                }
            }
            catch (Exception ex)
            {
                retCode = RetrievalCompletionType.Completion_Error;
                this.reportError(ex, "AsynchStatusHandler");
            }
            // An abort overrides the computed code, and the flag is consumed here.
            if ( this.asynchCallAborted)
                retCode = RetrievalCompletionType.Completion_Abort;
            asynchCallAborted = false;

            // On a worker or background thread the cleanup is posted to the UI thread; otherwise
            // it runs directly.
            if (System.Threading.Thread.CurrentThread.IsThreadPoolThread ||
                System.Threading.Thread.CurrentThread.IsBackground)
            {
                endDelegate endDel = new endDelegate(this.handleAsynchEnd);
                IAsyncResult ar = this.BeginInvoke(endDel, new object[] { hasErrors, retCode });
            }
            else
                handleAsynchEnd(hasErrors, retCode);
        }
        /// <summary>
        /// Post request cleanup.
        /// </summary>
        /// <param name="hasAsynchError">Set to true if retrieval completion code 
        /// wasn't error free</param>
        /// <param name="retCode">The reason for completion: CompletionType_Success,
        /// CompletionType_Abort - user aborted, CompletionType_Error Some error in the process 
        /// has occured</param>
        private void handleAsynchEnd(bool hasAsynchError, RetrievalCompletionType retCode)
        {
            try
            {
                this.smRetrievingMsg.Visible = false;
                this.abortButton.Enabled = this.isLoading = false;
                if (hasAsynchError)
                {
                    PIError err = null;
                    // The result holds either one PIError or a PIErrors collection whose first
                    // item is at index 1.
                    if (this.piAsynchStatus.Result is PIError)
                        err = (PIError)this.piAsynchStatus.Result;
                    else
                        err = ((PIErrors)this.piAsynchStatus.Result)[1];
                    this.reportError(
                        new Exception(err.Description + " (" + err.Number + ")"), "AsynchStatusHandler");
                }
            }
            catch (Exception ex)
            {
                this.reportError(
                    new Exception("Unknown error occured (" + ex.Message + ")"), "AsynchStatusHandler");
            }
            try
            {
                if (!this.updateRequestPending)
                    this.fireRetrievalComplete(retCode);
            }
            catch (Exception ex)
            {
                this.reportError(
                    new Exception("FireRetrievalComplete(" + retCode.ToString() + ") failed with error: " + ex.Message),
                    "AsynchStatusHandler");
            }
            // The busy flags are cleared before refreshData, because getArchEvents refuses to
            // start while asynchRequestInProgr is set.
            asynchRequestInProgr = asynchInProgr = false;
            if (updateRequestPending)
            {
                this.asynchCallAborted = false;
                this.updateRequestPending = false;
                refreshData();
                this.updateRequestPending = false;
            }
        }

        /// <summary>
        /// Abort the asynchronous retrieval process that's in progress
        /// </summary>		
        private void abortButton_Click(object sender, System.EventArgs e)
        {
            if (this.piAsynchStatus == null || !asynchInProgr)
                return;
            try
            {
                if (this.piAsynchStatus.Status == CallStatusConstants.csInProgress ||
                    this.piAsynchStatus.Status == CallStatusConstants.csInProgressWithErrors ||
                    this.piAsynchStatus.Status == CallStatusConstants.csInitial)
                {
                    this.smRetrievingMsg.Visible = false;
                    this.piAsynchStatus.Cancel();
                    this.isLoading = false;
                    asynchCallAborted = true; 
                }
                else if (this.piAsynchStatus.Status == CallStatusConstants.csComplete ||
                        this.piAsynchStatus.Status == CallStatusConstants.csCompleteWithErrors)
                {	
                    if (this.eventList.RowCount < this.piValues.Count)
                    {
                        // not all values are in the table yet
                        asynchCallAborted = true; 
                    }
                }
                
            }
            catch (Exception) {}
            asynchInProgr = false;
            this.abortButton.Enabled = false;
            Cursor.Current = this.savedCursor;
        }

        #endregion

        #region Utility methods
        /// <summary>
        /// Retrieves the archive events using current time- and tag definitions
        /// and populates the current event table with the data. Event handlers
        /// attached to RowSelected events may take further actions.
        /// </summary>
        /// <returns>true for succesful event retrieval, false otherwise</returns>
        private bool getArchEvents()
        {
            if (piPoint == null || suppressUpdates)
                return false;
            if (this.asynchRequestInProgr)
                return false;
            bool serverHasConnected = false;
            try
            {
                if (piPoint.Server.Connected)
                {
                    serverHasConnected = true;
                }
            }
            catch (Exception) { }

            // A point whose server no longer reports connected is resolved again from the pick
            // list and tag text.
            if (!serverHasConnected)
            {
                piPoint = getCurrentPIPoint("dummy");
            }
            this.errorProvider1.SetError(this.errTxtBox, "");
            this.errorProvider1.SetError(this.smToolStripErrLbl.TextBox, "");
            this.valueEditBtn.Visible = false;
            // Cached annotations belong to the previous result and are dropped.
            PIAnnotationEditor.ClearCachedAnnotations();
            asynchInProgr = this.asynchRequestInProgr = false;
            this.savedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if (this.smToolStrip.Visible)
            {
                smRetrievingMsg.Visible = true;
                smNumRows.Text = "0";
            }
            //disable the event(s) trigger(ed) by filling in the table.
            isLoading = true;
            // Table change events are suspended and keys restart at 1 before the old rows are
            // cleared.
            dTable.BeginLoadData();
            this.primaryKey = 1;
            dTable.Rows.Clear();
            try
            {
                PIData pd = piPoint.Data;
                //get the recorded values for StartTime-EndTime period
                PITime tmpTime = null;
                PITime endTimeTmp = null;
                pd.RetrievalAttributes = retrAttributes;
                // Server time uses the server as clock; otherwise the external clock, if set, is
                // used.
                if (this.useServerTime)
                {
                    startTime.SetClockSource((IClockSource)piPoint.Server);
                    endTime.SetClockSource((IClockSource)piPoint.Server);
                }
                else if (this.clockSource != null)
                {
                    this.startTime.SetClockSource(clockSource);
                    this.endTime.SetClockSource(clockSource);
                }
                else
                {
                    // save our start and end times in case they become multi-day,
                    // which could cause a problem in the server call
                    // (applies to US locale only)
                    try
                    {
                        tmpTime = startTime.ReferenceTime;
                    }
                    catch (Exception) { }
                    
                    try
                    {
                        endTimeTmp = endTime.ReferenceTime;
                    }
                    catch(Exception) { }
                    if(tmpTime != null)
                        startTime.ReferenceTime = tmpTime;
                    if(endTimeTmp != null)
                        endTime.ReferenceTime = endTimeTmp;
                }

                // A time range with a status object runs asynchronously and returns at once;
                // asyncStatusChangeHandler continues when the server finishes.
                if (!endTimeIsCount)
                {
                    if (piAsynchStatus != null)
                    {
                        this.abortButton.Enabled = true;
                        Cursor.Current = System.Windows.Forms.Cursors.AppStarting; 
                        this.asynchRequestInProgr = this.asynchInProgr = true;
                    }
                    piValues = pd.RecordedValues(startTime, endTime,
                        boundaryType, txtFilterExpression.Text, filteredView,
                        piAsynchStatus);
                    if (piAsynchStatus != null)
                        return true;
                }
                else
                {
                    int val = 0;
                    // The TryParse result only says the text is a number. A positive count reads
                    // backward from the start and a negative one forward, for the absolute number
                    // of events.
                    bool neg = int.TryParse(endTimeTx.Text, out val);
                    DirectionConstants dirEnum = DirectionConstants.dForward;
				
                    if (neg)
                    {
                        if (val > 0)
                            dirEnum = DirectionConstants.dBackward;
                        piValues = pd.RecordedValuesByCount(startTime, Math.Abs(val), dirEnum,
                            this.BoundaryType, txtFilterExpression.Text, filteredView, null);
                    }
                    else
                        piValues = pd.RecordedValues(startTime, endTime,
                            boundaryType, txtFilterExpression.Text, filteredView, null);
                }
                abortButton.Enabled = true;
                Cursor.Current = System.Windows.Forms.Cursors.AppStarting; 
                asynchInProgr = this.asynchRequestInProgr = true;

                // Synchronous results go through the same worker as asynchronous ones, with a
                // completed status.
                uiUpdateWorker.RunWorkerAsync(CallStatusConstants.csComplete);
            }
            catch (Exception ex)
            {
                dTable.EndLoadData();
                this.reportError(ex, "GetEvents");
                abortButton.Enabled = false;
                smRetrievingMsg.Visible = false;
                isLoading = false;
                asynchInProgr = this.asynchRequestInProgr = false;
                fireRetrievalComplete(RetrievalCompletionType.Completion_Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Synchronously fill in the datatable with archive data
        /// </summary>
        /// <returns>true for successful completion, false otherwise</returns>
        private bool updateArchData()
        {
            int piValCount = piValues.Count;
            errorProvider1.SetError(errTxtBox, "");
            errorProvider1.SetError(this.smToolStripErrLbl.TextBox, "");
            if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView && piValues.Count > MAXRECORDCOUNT)
                piValCount = MAXRECORDCOUNT;
            return updateArchData(1, piValCount);
        }
        /// <summary>
        /// Adds rows for values startIdx through endIdx inclusive; a startIdx above endIdx walks
        /// downward. It updates pvLowIdx/pvHighIdx, sets flags and annotations from each value's
        /// status bits, resets edit state and in simple view reapplies highlighting and the custom
        /// scrollbar. Returns false for an empty collection.
        /// </summary>
        private bool updateArchData(int startIdx, int endIdx)
        {
            bool success = false;
            if (this.beforeDataRetrievalEvent != null)
                this.beforeDataRetrievalEvent(this, null);
	
            Cursor.Current = System.Windows.Forms.Cursors.AppStarting; 
            if (this.smToolStrip.Visible)
                smRetrievingMsg.Visible = true;

            // Abort stays available while values remain beyond this chunk.
            abortButton.Enabled = ((endIdx < piValues.Count) && (startIdx < piValues.Count));
            delButton.Enabled = annoButton.Enabled = false;
            if (piValues == null || piValues.Count == 0)
                return false;
            //disable the event(s) trigger(ed) by filling in the table.
            isLoading = true;
            columdSortModeChanged = false;
            dTable.BeginLoadData();
            // On the first chunk the grid's sort order is recorded as the starting order and the
            // bar is reset.
            if (dTable.Rows.Count == 0)
            {
                initSortOrder = eventList.SortOrder;
                vDetScrollBar.Value = 1;
            }
            // The previous low edge tells whether this chunk lands before the rows already
            // present.
            int sIdx = pvLowIdx;
            try
            {
                switch (timeFormatKind)
                {
                    case TimeFormats.PITime:
                        pitimeFormat.LocaleIndependent = localeIndependent;
                        pitimeFormat.FormatString = timeFormatString;
                        if (this.useServerTime && piPoint != null)
                            pitimeFormat.TimeZoneInfo = piPoint.Server.PITimeZoneInfo;
                        else pitimeFormat.TimeZoneInfo = timeZoneInfo;
                        break;
                    case TimeFormats.WindowsTime:
                        break;
                }
                if (piValues.Count > 0)
                    this.evtCount.Text = piValues.Count.ToString();
                else
                    this.evtCount.Text = "<No Data>";
                
                if (this.smToolStrip.Visible)
                     smNumRows.Text = piValues.Count.ToString();
                
                // The window grows to cover the new chunk: window 401..800 plus chunk 1..400 gives
                // 1..800, and a first reversed chunk 1000..601 gives 601..1000.
                bool reverseOrder = startIdx > endIdx;
                if (pvLowIdx == 0)
                    pvLowIdx = Math.Min(startIdx, endIdx);
                else if (!reverseOrder)
                    pvLowIdx = Math.Min(pvLowIdx, startIdx);
                else pvLowIdx = Math.Min(pvLowIdx, endIdx);
                if (pvHighIdx == 0)
                    pvHighIdx = Math.Max(startIdx, endIdx);
                else if (!reverseOrder)
                    pvHighIdx = Math.Max(pvHighIdx, endIdx);
                else pvHighIdx = Math.Max(pvHighIdx, startIdx);
                
                // Rows to add: 1..400 gives 400, as does 1000 down to 601.
                int cnt = Math.Abs(endIdx - startIdx) + 1;
                int itr = startIdx;
                IPIValues2 pivValues = (IPIValues2)piValues;
                Array vals;
                Array timestamps;
                Array ValStats;
                // The arrays are 0-based while PKeys and PIValues indexes start at 1, hence itr -
                // 1.
                pivValues.GetValueArrays(out vals, out timestamps, out ValStats);
                object tmpVal;
                double tms;
                int propStat;
                DateTime tmpTS = new DateTime();

                while (cnt > 0)
                {
                    try
                    {
                        // A failing entry is skipped, and cnt and itr still advance past it so the
                        // loop does not spin on the same index.
                        tmpVal = vals.GetValue(itr - 1);
                        tms = (double)timestamps.GetValue(itr - 1);
                        propStat = (int)ValStats.GetValue(itr - 1);
                        System.Data.DataRow dRow = dTable.NewRow();
                        // The raw value goes to PIValue for saving; Value holds display text from
                        // getValueTypeString.
                        dRow["PIvalue"] = tmpVal;

                        dRow["Value"] = getValueTypeString(tmpVal);

                        // Non-simple views store formatted text; simple view stores raw UTC
                        // seconds, which sort numerically and are formatted in CellFormatting.
                        if (this.dispStyle != PIArchEditDisplayStyle.DispStyleSimpleView)
                        {
                            this.pitimeFormat.UTCSeconds = tms;
                            if (timeFormatKind.Equals(TimeFormats.PITime))
                                dRow["Time"] = this.pitimeFormat.OutputString;
                            else // convert to a local date, accounting for
                            // locale-dependence and timezone-dependence properties
                            {
                                tmpTS = this.pitimeFormat.LocalDate;
                                dRow["Time"] = tmpTS.ToString(timeFormatString);
                            }
                        }
                        else
                            dRow["Time"] = tms;
                        // PKey is the 1-based position in piValues, which links the row back to
                        // its value.
                        dRow["PKey"] = itr;
                        bool isSimpleView = (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView);
                        // Status bit 1 means annotated, 2 questionable, 4 substituted; a status of
                        // 5 sets Annotated and Substituted. Simple view stores 0/1 for the icon
                        // columns, other styles bools for check boxes.
                        if(isSimpleView)
                            dRow["Annotated"] = (propStat & 1) > 0 ? 1:0;
                        else
                            dRow["Annotated"] = (propStat & 1) > 0;

                        // The annotation object is fetched only for annotated values; others keep
                        // the default DBNull.
                        if((propStat & 1)>0) //annotated
                            dRow["PIObj"] = pivValues.GetItemAnnotation(itr);
                        // else set to DBNull by default

                        if( isSimpleView)
                            dRow["Questionable"] = (propStat & 2) > 0 ? 1:0;
                        else
                            dRow["Questionable"] = (propStat & 2) > 0;
                        if( isSimpleView)
                            dRow["Substituted"] = (propStat & 4) > 0 ? 1:0;
                        else
                            dRow["Substituted"] = (propStat & 4) > 0;
                        dTable.Rows.Add(dRow);
                    }
                    catch (Exception ex) 
                    {
                        string error = ex.Message;
                    }
                    --cnt;
                    if (reverseOrder)
                        --itr;
                    else
                        ++itr;
                }
                success = true;

                // The key counter continues past the highest index in this chunk, so user-added
                // rows get keys that IsNewValue reports as new.
                if (!reverseOrder)
                    primaryKey = endIdx + 1;
                else
                    primaryKey = startIdx + 1;

                tagChanged = false;
                this.isTableDirty = false;
                // An empty result outside simple view gets a blank placeholder row with time "*",
                // so the user has a row to type into.
                if (this.dTable.Rows.Count == 0 && this.dispStyle != PIArchEditDisplayStyle.DispStyleSimpleView)
                    dTable.Rows.Add(new object[] 
                        {String.Empty, "*", false, false, false,true, primaryKey,null });
                this.dTable.EndLoadData();
                // Mono's grid does not follow the table's reset at EndLoadData: bind it again when
                // its rows fall behind the table.
                if (eventList.DataSource == dTable && eventList.Rows.Count - (eventList.AllowUserToAddRows ? 1 : 0) != dTable.Rows.Count)
                {
                    this.BindingContext[dTable].CancelCurrentEdit();
                    eventList.DataSource = null;
                    eventList.DataSource = dTable;
                }
                // Duplicate timestamps are checked across every retrieved value, not only this
                // chunk.
                UpdateReadOnlyRows(timestamps);
                // A chunk added before existing rows sits after them in the table, so the grid is
                // re-sorted by Time when no other column is sorted.
                if (pvLowIdx < sIdx)
                {
                    ListSortDirection dir = (this.eventList.SortOrder == SortOrder.Descending) ? 
                        ListSortDirection.Descending : ListSortDirection.Ascending;
                    if ( this.eventList.SortedColumn == null ||
                         (this.eventList.SortedColumn.Name == "Time") )
                    {
                        DataGridViewColumn dgvCol = this.eventList.Columns["Time"];
                        this.eventList.Sort(dgvCol, dir);
                    }
                }
            }
            catch (Exception ex)
            {
                this.reportError(ex, "UpdateEvents");
            }
            // A fresh fill leaves nothing to save or undo.
            this.saveButton.Enabled = this.undoButton.Enabled = false;
            isLoading = false;
            eventList.ReadOnly = !allowValueEdit;

            // saveAllChanges compares this with the total count to know whether every value was
            // loaded.
            this.evtRetrieved.Text = endIdx.ToString();
            // Simple view reapplies highlighting, keeps the last row unselected, sets the bar
            // range to the full count, resizes, and restores the bar to the position the user was
            // at.
            if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
            {

                int idx = this.vDetScrollBar.Value;
                if (!isInternalHiLite && !this.isInternalScroll)
                {
                    isInternalHiLite = true;
                    setHilitedRows();
                    if (idx != vDetScrollBar.Value)
                        idx = this.vDetScrollBar.Value;
                    if (this.eventList.SelectedRows != null && eventList.RowCount > 1 &&
                        this.eventList.SelectedRows.Contains(eventList.Rows[eventList.RowCount - 1]))
                    {
                        eventList.Rows[eventList.RowCount - 1].Selected = false;
                        eventList.Rows[0].Selected = true;
                    }
                }

                vDetScrollBar.Maximum = piValues.Count;
                this.PIArchiveEditor_Resize(this, new EventArgs());
                isInternalHiLite = false;
                smRetrievingMsg.Visible = false;
                // After a refill at position 1, the selected row's PKey becomes the bar position;
                // the last value maps back to 1.
                if (this.eventList.SelectedRows != null && this.eventList.SelectedRows.Count > 0 && idx == 1)
                {
                    // we're highlighting at the first row after resizing, so it won't scroll down after all the data is in.
                    // make it work by keeping track of where the user has selected
                    try
                    {
                        DataRow drow = ((DataRowView)this.eventList.SelectedRows[0].DataBoundItem).Row;
                        idx = (int)drow["PKey"];
                        if (idx == this.piValues.Count)
                            idx = 1;
                    }
                    catch (Exception)
                    { }
                }
                try
                {
                    vDetScrollBar.Value = idx;
                }
                catch (Exception) { }
            }
            Cursor.Current = this.savedCursor;
            eventList.Columns[DTC_IDX_ANN].ReadOnly = eventList.Columns[DTC_IDX_SBS].ReadOnly = true;
            return success;
        }
        private void eventList_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
        }
		
        /// <summary>
        /// Collects the keys of values whose timestamp equals the previous one; for timestamps 10,
        /// 20, 20, 30 that is key 3. When ReplaceValue is not supported, the loaded rows with those
        /// keys become read-only with an explanatory tooltip.
        /// </summary>
        private void UpdateReadOnlyRows(Array utcSeconds)
        {
            callReplaceValueRowKeys = new List<int>();
            if (this.allowValueEdit && utcSeconds.Length > 0)
            {
                double curTS = Double.MaxValue;
                for (int i = 0; i < utcSeconds.Length; i++)
                {
                    double ts = (double)utcSeconds.GetValue(i);
                    if (ts == curTS)
                        callReplaceValueRowKeys.Add(i + 1);
                    curTS = ts;
                }
                if (callReplaceValueRowKeys.Count > 0 && !isReplaceValueCallSupported)
                {       // double check for server version support of this call
                    foreach (DataGridViewRow dgvr in eventList.Rows)
                    {
                        if (dgvr.DataBoundItem != null)
                        {
                            int k = (int)((DataRowView)dgvr.DataBoundItem).Row["PKey"];
                            if (callReplaceValueRowKeys.Contains(k))
                            {
                                dgvr.ReadOnly = true;
                                dgvr.Cells[0].ToolTipText = StringResources.EDT_CannotEditValueTooltip;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Commit the changes to the PI system.
        /// </summary>
        private void saveAllChanges()
        {
            int currIdx = 0;
            // A cell still in edit mode is committed first so its value is included.
            if (this.eventList.IsCurrentCellDirty && this.eventList.IsCurrentCellInEditMode)
                this.eventList.EndEdit();
            dTable.AcceptChanges();
            PIValues pivToAdd = new PIValuesClass();
            pivToAdd.ReadOnly = false;
            PIValues pivToUpd = new PIValuesClass();
            pivToUpd.ReadOnly = false;
            PITimeZoneInfo tzone = null;

            IPIData2 pd2 = null;
            PIValues pivToDel = new PIValuesClass();
            pivToDel.ReadOnly = false;
            if (this.useServerTime && this.piPoint != null)
                tzone = piPoint.Server.PITimeZoneInfo;
            // Rows are visited in table order with currIdx holding the previous PKey, which the
            // gap check below relies on.
            for (int i = 0; i < dTable.Rows.Count; i++)
            {
                DataRow dRow = dTable.Rows[i];
                int pkey = (int)dRow["PKey"];
                if (1 == (int)dRow["Dirty"])
                { // if it is an update call...
                    NamedValues pNV = new NamedValuesClass();
                    // Outside simple view the flags are bools; their Questionable and Annotated
                    // state becomes value attributes.
                    if (dRow["Questionable"] != DBNull.Value && (bool)dRow["Questionable"] == true)
                    {
                        object questionable = true;
                        pNV.Add("Questionable", ref questionable);
                    }
                    if (dRow["Annotated"] != DBNull.Value && (bool)dRow["Annotated"] == true)
                    {
                        object annotations = dRow["PIObj"];// could be blank
                        if (annotations != null)
                            pNV.Add("Annotations", ref annotations);
                    }
                    PITimeFormat dt = new PITimeFormatClass();
                    dt.TimeZoneInfo = tzone;
                    PIValue currPIValue = null;

                    // New rows take their timestamp from the typed Time text. Archived rows keep
                    // their archived timestamp, so only value and flags change.
                    bool isNew = IsNewValue(pkey);
                    try
                    {
                        if (isNew)
                        {
                            dt.InputString = (String) dRow["Time"];
                        }
                        else
                        {
                            currPIValue = piValues[pkey];
                            dt.UTCSeconds = currPIValue.TimeStamp.UTCSeconds;
                        }
                        string strCellName = "Value";
                        // The typed value in PIValue wins when it differs from the display text,
                        // as after editing a non-string point's Value cell.
                        if (dRow["PIValue"] != null && !(dRow["PIValue"] is DBNull) && !(dRow["Value"].Equals(dRow["PIValue"])))
                            strCellName = "PIValue";
                        object objVal = this.getObjectForCell(dRow[strCellName], currPIValue);
                        if (objVal != null)
                        {
                            if (isNew)
                            {
                                // New rows go to the insert list in insert-no-replace mode;
                                // otherwise to the update list, which uses the chosen merge mode.
                                if (this.mergeConstants == DataMergeConstants.dmInsertNoReplace)
                                    pivToAdd.Add(dt, dRow[strCellName], pNV);
                                else
                                    pivToUpd.Add(dt, dRow[strCellName], pNV);
                            }
                            else
                                if (this.callReplaceValueRowKeys.Contains(pkey))
                                {
                                    // A duplicate timestamp is edited through ReplaceValue, naming
                                    // the archived value to replace.
                                    PIValue pv = new PIValueClass();
                                    pv.TimeStamp = (PITime)dt;
                                    pv.Value = dRow[strCellName];
                                    pv.ValueAttributes = pNV;
                                    if (pd2 == null)
                                        pd2 = (IPIData2)this.piPoint.Data;
                                    try
                                    {
                                        pd2.ReplaceValue(pv, currPIValue, null);
                                    }
                                    catch (Exception ex)
                                    {
                                        reportError(ex, "ReplaceValue");
                                    }
                                }
                                else
                                    pivToAdd.Add(dt, dRow[strCellName], pNV);
                        }
                        // The row is clean once queued, so a failure later in the batch does not
                        // mark it dirty again.
                        dRow["Dirty"] = 0;
                    }
                    catch (Exception ex) { this.reportError(ex, "Time conversion"); }
                }
                // see if we don't have records in between.This happens when we've inserted value in
                // descending time call order. The missing records are the values after the last 
                // added but before the current one.
                if (piValues != null && pkey <= this.piValues.Count)
                {
                    // Keys between the previous row and this one are missing from the table and
                    // are queued for removal: keys 1, 2, 5 queue 3 and 4.
                    try
                    {
                        while (pkey - currIdx > 1)
                        {
                            pivToDel.Add(piValues[++currIdx].TimeStamp,
                                piValues[currIdx].Value, null);
                        }
                    }
                    catch (Exception ex) { this.reportError(ex, "Remove Values"); }
                }
                currIdx = pkey;	
            }	//end for.
            if (this.piValues != null)
            {
                int numVals;
                int numRecValues;
                // Trailing values are removed only when the whole result was loaded, i.e. evtCount
                // equals evtRetrieved; otherwise missing keys may just not be loaded yet.
                if (int.TryParse(evtCount.Text, out numVals) &&
                   int.TryParse(evtRetrieved.Text, out numRecValues) &&
                   numVals == numRecValues)
                {
                    try
                    {
                        while (currIdx < this.piValues.Count)
                        {
                            pivToDel.Add(piValues[++currIdx].TimeStamp,
                                piValues[currIdx].Value, null);
                        }
                    }
                    catch (Exception ex) { this.reportError(ex, "Remove Values"); }
                }
            }
            if (pivToDel != null && pivToDel.Count > 0)
            {
                try
                {
                    if (pd2 == null)
                        pd2 = (IPIData2)this.piPoint.Data;
                    // Removal runs before updates and inserts, so a replaced timestamp is cleared
                    // first.
                    pd2.RemoveSpecifiedValues(pivToDel, null);
                }
                catch (Exception ex) { this.reportError(ex, "Remove Values"); }
            }
            PIErrors pe = null;
            Exception currEx = null;
            if (pivToUpd.Count > 0)
            {
                try
                {
                    // New values go in with the chosen merge mode; a thrown error discards pending
                    // table changes.
                    pe = this.piPoint.Data.UpdateValues(pivToUpd, this.mergeConstants, null);
                }
                catch (Exception ex)
                {
                    currEx = ex;
                    reportError(ex, "Add New Values");
                    dTable.RejectChanges();
                }
            }
            if (pe != null && pe.Count > 0)
            {
                reportError(new Exception(pe[1].Description), "Data.UpdateValues (Add New Values)");
            }
            if (pivToAdd.Count > 0)
            {
                try
                {
                    // Remaining values are inserted without replacing existing events.
                    pe = this.piPoint.Data.UpdateValues(pivToAdd, DataMergeConstants.dmInsertNoReplace, null);
                }
                catch (Exception ex)
                {
                    currEx = ex;
                    reportError(ex, "Update Values");
                    dTable.RejectChanges();
                }
            }
            // pe holds the result of the last call that returned, so this checks the insert call
            // when both ran.
            if (pe != null && pe.Count > 0)
            {
                reportError(new Exception(pe[1].Description), "Data.UpdateValues");
            }
            else
            {
                this.isTableDirty = false;
                if (currEx == null)
                    dTable.AcceptChanges();
            }

            this.saveButton.Enabled = undoButton.Enabled = delButton.Enabled = false;
        }
        /// <summary>
        /// Turns a raw value into grid text: digital states show their name, PITime values are
        /// formatted (in server time when enabled), arrays show the "&lt;Blob&gt;" marker, and
        /// other values pass through.
        /// </summary>
        private object getValueTypeString(object piVal)
        {
            object retVal = piVal;
            if (retVal is global::PISDK.DigitalState)
                retVal = ((global::PISDK.DigitalState)retVal).Name;
            else if (retVal is PITime)
            {
                PITimeFormat tf = new PITimeFormatClass();
                if (this.useServerTime && piPoint != null)
                    tf.TimeZoneInfo = piPoint.Server.PITimeZoneInfo;
                tf.UTCSeconds = ((PITime)retVal).UTCSeconds;
                retVal = tf.OutputString;
            }
            else if (retVal is Array)
            {
                retVal = "<Blob>";
            }
            return retVal;
        }
        /// <summary>
        /// Maps a grid cell back to a value to write. For a blob point, or when piVal is an array,
        /// a string cell stands for the archived value rather than new text, so piVal's value is
        /// returned; for new rows that is null, which saveAllChanges skips.
        /// </summary>
        private object getObjectForCell(object cellData, PIValue piVal)
        {
            object retVal = cellData;
            object piObjVal = null;
            if (piVal != null)
                piObjVal = piVal.Value;
            if (cellData is string)
            {
                if ( piVal is System.Array || this.piPoint.PointType == PointTypeConstants.pttypBlob )
                    //conversion to string object hasn't been performed yet.
                    retVal = piObjVal;
            }
            return retVal;
        }
        /// <summary>
        /// Keys above the collection count, or any key when no collection exists, belong to rows
        /// not yet in the archive: with 500 values key 501 is new.
        /// </summary>
        private bool IsNewValue(int valueIndex)
        {
            return (this.piValues == null) || (valueIndex > piValues.Count);
        }
        /// <summary>
        /// Reads a flag cell holding either a bool or a 0/1 int.
        /// </summary>
        private static bool isFlagSet(object cellVal)
        {
            if (cellVal is bool)
                return (bool)cellVal;
            return cellVal is int && (int)cellVal != 0;
        }
        /// <summary>
        /// Resolves the client's tag selection to PIPoint. If PIPoint
        /// doesn't resolve it raises an exception
        /// </summary>
        private PIPoint getCurrentPIPoint(string selName)
        {
            PIPoint retPoint = null;
            global::PISDK.Server tServer = Utility.openServerByName(piSDK, this.servPickList1.SelectedServerName);
            if (tServer != null)
            {
                if( this.tagName.SelectedIndex<0 || this.tagName.SelectedItem == null )
                    retPoint = tServer.PIPoints[this.tagName.Text];
                else
                    retPoint = tServer.PIPoints[(String)this.tagName.SelectedItem];
            }
            return retPoint;
        }
		
        /// <summary>
        /// Converts the stored timestamp range into the PKeys of values inside it and passes them
        /// to HighLightedRows. Values at 100, 200, 300 and 400 with a range of 150 to 350 give keys
        /// 2 and 3. Without a range it reapplies the existing list.
        /// </summary>
        private void setHilitedRows()
        {
            bool prevLoad = this.isLoading;
            bool prevIntSett = this.internalSetting;
            try
            {
                // With no range set, an existing row list is applied again after a reload.
                if (hiliteStartTs == null || hiliteEndTs == null)
                {
                    if (highLitedRows != null && highLitedRows.Length > 0)
                        this.HighLightedRows = highLitedRows;
                    return;
                }
                if (this.piValues == null || this.piValues.Count == 0)
                    return;
                ArrayList al = new ArrayList();
                double maxT;
                double minT;
                // The two timestamps may be given in either order.
                if (this.hiliteStartTs.UTCSeconds >= hiliteEndTs.UTCSeconds)
                {
                    minT = this.hiliteEndTs.UTCSeconds;
                    maxT = this.hiliteStartTs.UTCSeconds;
                }
                else
                {
                    minT = this.hiliteStartTs.UTCSeconds;
                    maxT = this.hiliteEndTs.UTCSeconds;
                }
                double minT2 = 0;
                double maxT2 = 0;
                int findLow = 0;
                int findHigh = 0;
                int currIdx = 1;
                bool reverseSort = false;
                if (minT > 0 && maxT > 0)
                {
                    // Equal ends look for the value nearest that time instead of a span.
                    bool sameTime = minT == maxT;
                    foreach (PIValue piVal in piValues)
                    {
                        if (sameTime)
                        {
                            if (currIdx == 1)
                            {
                                // The first value's timestamp decides the scan direction; a target
                                // outside the result selects the first or last value.
                                reverseSort = piVal.TimeStamp.UTCSeconds >= minT;
                                double lastTs = piValues[piValues.Count].TimeStamp.UTCSeconds;
                                if (reverseSort && minT < lastTs ||
                                    !reverseSort && minT > lastTs)
                                {
                                    if (reverseSort)
                                        findLow = findHigh = currIdx;
                                    else
                                        findLow = findHigh = piValues.Count;
                                    break;
                                }
                            }
                            else if (reverseSort && piVal.TimeStamp.UTCSeconds <= minT ||
                                    !reverseSort && piVal.TimeStamp.UTCSeconds >= minT)
                            {
                                // Once the scan crosses the target, the index steps one further in
                                // the collection's direction, within bounds.
                                if (this.piValues.Direction == DirectionConstants.dBackward && reverseSort &&
                                    currIdx > 1)
                                    currIdx--;
                                else if (this.piValues.Direction == DirectionConstants.dForward && !reverseSort &&
                                    currIdx < this.piValues.Count)
                                    currIdx++;
                                findHigh = findLow = currIdx;
                                break;
                            }
                        }
                        else
                        {
                            if (piVal.TimeStamp.UTCSeconds >= minT &&
                                piVal.TimeStamp.UTCSeconds <= maxT)
                            {
                                // A range keeps the earliest and latest matching timestamps, so
                                // the list covers every index between them.
                                if (minT2 == 0 || piVal.TimeStamp.UTCSeconds <= minT2)
                                {
                                    minT2 = piVal.TimeStamp.UTCSeconds;
                                    findLow = currIdx;
                                }

                                if (maxT2 == 0 || piVal.TimeStamp.UTCSeconds >= maxT2)
                                {
                                    maxT2 = piVal.TimeStamp.UTCSeconds;
                                    findHigh = currIdx;
                                }
                            }
                        }
                        currIdx++;
                    }
                }
                int fRow = findLow;//first(Select)
                int lRow = findHigh;//Last(Select)
                if (fRow > lRow)
                {
                    fRow = findHigh;
                    lRow = findLow;
                }
                for (int i = fRow; i <= lRow; i++)
                {
                    al.Add(i);
                }
                // No match yields [0], which HighLightedRows treats as a reset.
                if (fRow == 0 && lRow == 0)
                    al.Add(lRow);
                // internalSetting is raised so HighLightedRows keeps the stored range.
                if (!prevIntSett)
                    this.internalSetting = true;
                this.HighLightedRows = (int[])al.ToArray(typeof(int));
                this.internalSetting = prevIntSett;
            }
            catch(Exception)
            {
                // A failure during loading resets isLoading and ends table loading, so the table
                // is not left suspended.
                if (!prevLoad && this.isLoading)
                {
                    this.isLoading = false;
                    this.dTable.EndLoadData();
                    this.internalSetting = prevIntSett;
                }
            }
        }
        /// <summary>
        /// Creates an instance of DataRetrievedEventArgs record and call
        /// the dataRetrievedEvent handler
        /// </summary>
        /// <param name="type">The type of completion</param>
        private void fireRetrievalComplete(RetrievalCompletionType type)
        {
            if (this.dataRetrievedEvent != null)
            {
                DataRetrievedEventArgs ev = new DataRetrievedEventArgs();
                ev.comletionType = type;
                ev.numValues = this.dTable.Rows.Count;
                if (ev.numValues <= 0)
                    ev.numValues = 1;
                this.dataRetrievedEvent(this, ev);
            }
        }
 
        /// <summary>
        /// Sets up the default time range '*-2h' -'*' if start and/or end times aren't set.
        /// </summary>		
        private void checkStartEndTimes()
        {
            if (startTime == null || endTime == null)
            {
                startTime = new DynamicTimeClass();
                startTime.InputString = "*-2h";
                endTime = new DynamicTimeClass();
                endTime.InputString = "*";
                fwdButton.Enabled = false;
            }
        }
        /// <summary>
        /// Detect if the rows are retrieved in reverse order relative to the PIValues collection.
        /// </summary>
        /// <returns>Bit 0 set for reverse order, bit 1 set if the sort order has changed</returns>
        private int isReverseEventUpdate()
        {
            int retVal = 0;
            if (this.dispStyle != PIArchEditDisplayStyle.DispStyleSimpleView)
                return retVal;
            int actualValCnt = this.piValues.Count;
            if (actualValCnt <= MAXRECORDCOUNT || actualValCnt <= this.dTable.Rows.Count)
                return retVal;
            // An empty grid has no user sort yet, so the current order becomes the starting order.
            if (this.eventList.RowCount == 0)
                this.initSortOrder = eventList.SortOrder;

            if (this.piValues.Direction == DirectionConstants.dForward)
            {
                if (this.eventList.SortOrder != SortOrder.Descending)
                    retVal = 1;
            }
            else
            {
                if (this.eventList.SortOrder == SortOrder.Descending)
                    retVal = 1;
            }
            if (this.eventList.SortOrder != this.initSortOrder)
                retVal += 2;
            return retVal;
        }
        

        #endregion
        #region ErrorEvent handling
        /// <summary>
        /// Routes the error to the default error dialog if errorEvent handler isn't defined
        /// by caller. 
        /// </summary>
        /// <param name="e">Exception triggered for instance in a try..catch block</param>
        /// <param name="source">String describing origin of the error</param>
        private void reportError(Exception e, string source)
        {
            ErrEventArgs eve;
            if (e != null)
            {
                eve = new ErrEventArgs(e);
                eve.sender = "PIArchiveEditor";
                eve.origin = source;
            }
            else
                eve = new ErrEventArgs("PIArchiveEditor", this.genErrText, source, -1);
            this.fireError(eve);
        }
        /// <summary>
        /// If errorEvent field is set, invokes the default handler otherwise
        /// displays the error next to the error field
        /// </summary>
        /// <param name="ea">Eror event record</param>
        private void fireError(ErrEventArgs ea)
        {
            ++errCount;
            if (this.errorEvent != null)
                errorEvent(this, ea);
            else
            {
                string dispMsg = "";
                if (ea.origin != String.Empty)
                    dispMsg = ea.origin + " - ";
                dispMsg += ea.message;
                if (ea.errCode != 0)
                    dispMsg += " (" + ea.errCode + ") ";
                if (this.dispStyle == PIArchEditDisplayStyle.DispStyleSimpleView)
                    this.errorProvider1.SetError(this.smToolStripErrLbl.TextBox, dispMsg);
                else
                    this.errorProvider1.SetError(errTxtBox, dispMsg);
            }
        }
        #endregion
    }
	
}
