/*
 * Edits the annotations attached to a single PI value inside a COM-visible WinForms user control.
 * The annotations come in through the Annotations property, either as a PIAnnotations collection
 * or as one old-style value. They are copied into a DataTable that is bound to the DataGridView,
 * and each row keeps its PIAnnotation (or the old-style value) in the hidden PIObj column.
 * Old-style values are shown in a single text box instead of the grid. The Load handler, or
 * assigning CurrentValue after load, calls updPIValueData, which fills the toolstrip fields and
 * then updateAnnotations, which rebuilds the table while isLoading keeps the change handlers
 * quiet. After that, grid edits, deletions, imports and drops set isTableDirty and call
 * setButtonsAndMenus, and errors go to the host's errorEvent or, when nobody subscribes, to an
 * ErrorProvider.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using PITimeServer;
using PISDK;
using PISDKCommon;
using System.Runtime.InteropServices;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// controls the annotations of PIValue class
	/// </summary>
	[ComVisible(true)]
	[Guid("E1498B7E-BF63-3A4B-91EB-D502553D3E62")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public partial class PIAnnotationEditor : System.Windows.Forms.UserControl
	{

		#region Public Events
		/// <summary>
		/// attaches a function to be called when a display error occurs
		/// </summary>
		[Description("This is used to report internal errors to the host.")]
		public event ErrEventHandler errorEvent=null;
		#endregion

		/// <summary>
		/// AnnotationChangedEventHandler
		/// </summary>
		[ComVisible(true)]
		public delegate void AnnotationChangedEventHandler(object sender, AnnotationChangedEventArgs e);
		#region AnnotationChangedEvent Objects
		/// <summary>
		/// Annotation Changed event. This is fired when the user modifies and saves the annotation
		/// </summary>
		[Description("Annotation Changed event. This is fired when the user modifies and saves the annotation")]
		public event AnnotationChangedEventHandler annotationChanged=null;

		/// <summary>
		/// AnnotationChangedEventArgs
		/// </summary>
		[ComVisible(true)]
		public struct AnnotationChangedEventArgs
		{
			/// <summary>
			/// the PIValue
			/// </summary>
			public PIValue piValue;
			/// <summary>
			/// the ChangeAction
			/// </summary>
			public ChangeAction changeAction;
		}
		/// <summary>
		/// the change action
		/// </summary>
		[Description("The type of modification")]
		public enum ChangeAction : int
		{
			/// <summary>
			/// Result first Time
			/// </summary>
		    CreateNew, 
			/// <summary>
			/// Modified Result
			/// </summary>
		    EditExisting,
			/// <summary>
			/// Deleting all results
			/// </summary>
		    DeleteAll};
		#endregion

		#region Private resources declarations
		/// <summary>
		/// Fallback texts for the error dialog title, the generic error and the details labels.
		/// loadResources overwrites every one of them in the constructor.
		/// </summary>
		private string errDlgTitle="PI Annotation Editor Error";
		private string genErrText="Generic Error";
		private string detailsButHide="Hide Details";
		private string detailsButShow="Show Details";
		private string detailsCreated="Created:";
		private string detailsModified="Modified";
		/// <summary>
		/// Header captions for the grid and for the table's type column, replaced by localized
		/// strings in loadResources.
		/// </summary>
		private string dcCaptionValue="Value";
		private string dcCaptionValueType="Value Type";
		private string dcCaptionDescr="Description";
		private string dcCaptionSigned="Signed?";
		private string dcCaptionType="Type";
		#endregion

		#region Public declarations
		#endregion

		#region Private declarations
		//control variables
		private bool readOnly;
		/// <summary>
		/// The value being edited. Its Value and TimeStamp fill the toolstrip; its annotations are
		/// not read from it but from piAnnotations or oldAnnotations.
		/// </summary>
		private global::PISDK.PIValue piValue = null;
		private global::PISDK.PIValue piValueOld = null;
		/// <summary>
		/// Save stays disabled while this is null. When useServerTime is set, its server supplies
		/// the time zone for timestamps and dropped data.
		/// </summary>
		private global::PISDK.PIPoint piPoint=null;
		/// <summary>
		/// True until the Load handler finishes, and again while updateAnnotations refills the
		/// table. While it is set, the table and grid change handlers return early, so refilling
		/// never marks rows dirty.
		/// </summary>
		private bool isLoading=true;
		/// <summary>
		/// Set by edits, deletions, imports and drops, and cleared whenever annotations are
		/// reloaded. Save and Undo are enabled only while it is true.
		/// </summary>
		private bool isTableDirty=false;
		/// <summary>
		/// Reported through DataChanged together with isTableDirty; cleared on a full reload and in
		/// resetAll.
		/// </summary>
		private bool dataChanged=false;
		private bool allowNavigation=false;
		/// <summary>
		/// When false, Save and Undo stay disabled no matter what edits are pending.
		/// </summary>
		private bool updateArchValue=true;
		/// <summary>
		/// When set and a point is known, timestamps and dropped data are interpreted in the point
		/// server's time zone.
		/// </summary>
		private bool useServerTime=false;
		/// <summary>
		/// Set when an assigned collection contains at least one file annotation. The Annotations
		/// setter never resets it.
		/// </summary>
		private bool existingHasFiles=false;

		//annotation values
		private global::PISDK.PIAnnotations piAnnotations = null;
		/// <summary>
		/// Holds an assigned annotation that is not a PIAnnotations collection. Annotations returns
		/// it in preference to piAnnotations.
		/// </summary>
		private object oldAnnotations=null;
		/// <summary>
		/// These lists record the annotation objects removed from the table and the ones created by
		/// grid edits. updPIValueData recreates both for each value, and the closing routine sets
		/// them to null.
		/// </summary>
		private ArrayList deletedAnnotations=null;
		private ArrayList addedAnnotations=null;

		/// <summary>
		/// Data object built from the dragged row's annotation value; it is placed both on the
		/// clipboard and into the drag operation.
		/// </summary>
		private IDataObject dragSource;

		//points to the row that has been added, but not ready to show up in datagrid
		//this is needed to prevent validation when clicking on the datagrid
		//and the current cell has the new row
		private int newRowIndex = -1;

		//index of the row where drag has started
		private int draggedRow = -1;
		//the rectangle 
		private Rectangle dragBoxFromMouseDown = Rectangle.Empty;

		/// <summary>
		/// Taken from a per-user registry value in initDataTables. Any nonzero value makes it true;
		/// a missing key leaves it false.
		/// </summary>
		private bool overrideUpdValue = false;
		/// <summary>
		/// Swaps the display order of the type and description columns, and sets a minimum width
		/// for the split in annotList_Resize.
		/// </summary>
		private bool viewModeUI = false;
		/// <summary>
		/// Created in initDataTables. It resolves string tag paths in PITag and is passed to the
		/// buffering check.
		/// </summary>
		private PISDKClass piSDK = null;
		private TagSearch tSearch = null;
		/// <summary>
		/// Index of the grid's current row as of the last CurrentCellChanged, or -1.
		/// menuDelete_Click removes this row.
		/// </summary>
		private int currentRow = -1;
		/// <summary>
		/// The style actually shown; true means the text box replaces the grid. It can differ from
		/// userIsOldStyle, which keeps the host's request, because loaded annotations of the other
		/// kind force their own style.
		/// </summary>
		private bool isOldStyle=false;
		private bool userIsOldStyle = false;
		private bool showValueAndTypeOnly=false;
		/// <summary>
		/// Named-value set with a single entry "All" set to 1, built in initDataTables.
		/// </summary>
		private NamedValues retrAttributes=null;
		/// <summary>
		/// True only while a drag that started in this grid is in progress, so DragOver and
		/// DragDrop take the value straight from the dragged row.
		/// </summary>
		private bool dragSourceIsInternal = false;
		private DataMergeConstants mergeConstants=DataMergeConstants.dmNone;
		private bool useReplacevalue=false;
		/// <summary>
		/// Counter for generated annotation names "N1", "N2", and so on. updateAnnotations seeds it
		/// from the loaded names so that new names do not repeat existing ones.
		/// </summary>
		private int nextNameNum = 0;
		/// <summary>
		/// Cap on the shared cache; reaching it drops the oldest 5000 entries.
		/// </summary>
		private const int MaximumCachedValues = 10000;
		/// <summary>
		/// Static, so one list is shared by every instance of the control in the process. Entries
		/// are matched by timestamp and value.
		/// </summary>
		private static List<PIValue> _cachedValuesWithChangedAnnotations = new List<PIValue>();
		#endregion

		#region control declarations
		//data sources and data tables
		private System.Data.DataTable dTable;
		//controls
		private System.Windows.Forms.DataGridView annotList;
		private System.Windows.Forms.ContextMenu mnuRowHeader;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.MenuItem menuImport;
		private System.Windows.Forms.MenuItem menuDetails;
		private System.Windows.Forms.OpenFileDialog importDialog;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuExport;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.TextBox annotText;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.SaveFileDialog exportDialog;
		private System.Windows.Forms.TextBox detailsPane;
		private System.Windows.Forms.HelpProvider annHelpProvider;
		private System.Windows.Forms.ImageList imageList2;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private ToolStripButton tsSaveButton;
		private ToolStripButton tsUndoButton;
		private ToolStripButton tsDeleteButton;
		private ToolStripButton tsImportButton;
		private ToolStripButton tsExportButton;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator tsSepForImp;
		private ToolStripSeparator tsSepForProps;
		private ToolTip toolTip1;

		/// <summary>
		/// Pairs a type name from Utility.TypeNameArray (ShortName) with its localized display text
		/// (LongName). The grid's type drop-down lists the LongName values.
		/// </summary>
		private struct CBItem
		{
			public string LongName;
			public string ShortName;
			public CBItem(string initVal)
			{
				ShortName=initVal;
				LongName="";
			}
		}

		/// <summary>
		/// Built in loadResources, one entry per position of Utility.TypeNameArray; the constant
		/// indices below pick entries from it.
		/// </summary>
		private CBItem[] itemTypes=null;

		/// <summary>
		/// Index 0 is the type given to new and plain string rows, and index 8 is the type given to
		/// file rows.
		/// </summary>
		private const int STRTYPEINDEX		=0;
		private const int FILETYPEINDEX		=8;
		private const int OBJTYPEINDEX		=10;

		private ToolStripDropDownButton tsDetailsButton;
		private ToolStripMenuItem showDetailsMnuItem;
		private ToolStrip piTagToolStrip;
		private ToolStripTextBox tagName;
		private ToolStripButton tagSearchBut;
		private ToolStripButton prevEventBut;
		private ToolStripButton nextEventBut;
		private ToolStripLabel tsTagPictLbl;
		/// <summary>
		/// Grid columns bound by DataPropertyName to the Value, ValueType and Description columns
		/// of dTable.
		/// </summary>
		private DataGridViewTextBoxColumn Value;
		private DataGridViewComboBoxColumn ValueType;
		private DataGridViewTextBoxColumn Description;
		private ToolStrip piValueToolStrip;
		private ToolStripTextBox timeStamp;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripTextBox dataValue;
		private ToolStripSeparator toolStripSeparator2;
		private Panel panel1;
		/// <summary>
		/// Shows error text next to errTxtBox when no host handles errorEvent.
		/// </summary>
		private ErrorProvider errorProvider1;
		private TextBox errTxtBox;
		#endregion

		/// <summary>
		/// This constructor calls method that loads resorce strings and creates data sources
		/// </summary>
		public PIAnnotationEditor()
		{
			// The order matters. loadResources reads menuDetails.Text and fills the combo column,
			// so the controls must exist first. initDataTables uses itemTypes for a column
			// default, so the resources must be loaded before it runs.
			InitializeComponent();
			loadResources();
			initDataTables();
		}
		#region Protected properties
		/// <summary>
		/// clean used resources
		/// </summary>
		/// <param name="disposing">is true if called from Dispose()</param>
		protected override void Dispose( bool disposing )
		{
			// Unbinds the grid before clearing the table, so the grid does not react to rows
			// disappearing. It then releases each COM wrapper the control holds.
			if(disposing)
			{			
				// A pending cell edit may fail to commit at this point; the error is ignored
				// because the control is being torn down.
				try
				{
					//cancel edit on the datagrid and clear rows
					annotList.EndEdit();
				}
				catch (Exception){}
				//reset  datasource for the datagrid
				annotList.Enabled=false;
				annotList.DataSource=null;
				dTable.Rows.Clear();
				dTable.Reset();

				// ReleaseComObject is applied only to runtime-callable wrappers; assigned objects
				// that are not COM objects are left alone.
				if(piValue != null && Marshal.IsComObject(piValue)) Marshal.ReleaseComObject(piValue);
				if(piValueOld != null && Marshal.IsComObject(piValueOld)) Marshal.ReleaseComObject(piValueOld);
				if(piPoint != null && Marshal.IsComObject(piPoint)) Marshal.ReleaseComObject(piPoint);
				if(piAnnotations!=null && Marshal.IsComObject(piAnnotations)) Marshal.ReleaseComObject(piAnnotations);
				if(retrAttributes != null && Marshal.IsComObject(retrAttributes)) Marshal.ReleaseComObject(retrAttributes);
				if(piSDK!=null && Marshal.IsComObject(piSDK)) Marshal.ReleaseComObject(piSDK);

				tSearch = null;
				
				if(piAnnotations!=null && Marshal.IsComObject(piAnnotations)) Marshal.ReleaseComObject(piAnnotations);
				// oldAnnotations can hold any object; it is released only when it is a COM
				// PIAnnotations.
				if(oldAnnotations is PIAnnotations && Marshal.IsComObject((PIAnnotations)oldAnnotations)) Marshal.ReleaseComObject((PIAnnotations)oldAnnotations);

				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// This method takes care visual presentation of the form and
		/// assignes events to the methods
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIAnnotationEditor));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			imageList1 = new System.Windows.Forms.ImageList(components);
			annotList = new System.Windows.Forms.DataGridView();
			Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ValueType = new System.Windows.Forms.DataGridViewComboBoxColumn();
			Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
			mnuRowHeader = new System.Windows.Forms.ContextMenu();
			menuDelete = new System.Windows.Forms.MenuItem();
			menuItem1 = new System.Windows.Forms.MenuItem();
			menuImport = new System.Windows.Forms.MenuItem();
			menuExport = new System.Windows.Forms.MenuItem();
			menuItem3 = new System.Windows.Forms.MenuItem();
			menuDetails = new System.Windows.Forms.MenuItem();
			importDialog = new System.Windows.Forms.OpenFileDialog();
			annotText = new System.Windows.Forms.TextBox();
			exportDialog = new System.Windows.Forms.SaveFileDialog();
			detailsPane = new System.Windows.Forms.TextBox();
			annHelpProvider = new System.Windows.Forms.HelpProvider();
			panel1 = new System.Windows.Forms.Panel();
			toolStrip1 = new System.Windows.Forms.ToolStrip();
			tsSaveButton = new System.Windows.Forms.ToolStripButton();
			tsUndoButton = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			tsDeleteButton = new System.Windows.Forms.ToolStripButton();
			tsSepForImp = new System.Windows.Forms.ToolStripSeparator();
			tsImportButton = new System.Windows.Forms.ToolStripButton();
			tsExportButton = new System.Windows.Forms.ToolStripButton();
			tsSepForProps = new System.Windows.Forms.ToolStripSeparator();
			tsDetailsButton = new System.Windows.Forms.ToolStripDropDownButton();
			showDetailsMnuItem = new System.Windows.Forms.ToolStripMenuItem();
			piTagToolStrip = new System.Windows.Forms.ToolStrip();
			tsTagPictLbl = new System.Windows.Forms.ToolStripLabel();
			tagName = new System.Windows.Forms.ToolStripTextBox();
			tagSearchBut = new System.Windows.Forms.ToolStripButton();
			piValueToolStrip = new System.Windows.Forms.ToolStrip();
			timeStamp = new System.Windows.Forms.ToolStripTextBox();
			toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			dataValue = new System.Windows.Forms.ToolStripTextBox();
			toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			prevEventBut = new System.Windows.Forms.ToolStripButton();
			nextEventBut = new System.Windows.Forms.ToolStripButton();
			imageList2 = new System.Windows.Forms.ImageList(components);
			toolTip1 = new System.Windows.Forms.ToolTip(components);
			errorProvider1 = new System.Windows.Forms.ErrorProvider(components);
			errTxtBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.annotList)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.piTagToolStrip.SuspendLayout();
			this.piValueToolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			// 
			// annotList
			// 
			this.annotList.AllowDrop = true;
			resources.ApplyResources(this.annotList, "annotList");
			this.annotList.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.annotList.BackgroundColor = System.Drawing.SystemColors.Window;
			this.annotList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Value,
            this.ValueType,
            this.Description});
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.annotList.DefaultCellStyle = dataGridViewCellStyle3;
			this.annHelpProvider.SetHelpKeyword(this.annotList, resources.GetString("annotList.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this.annotList, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("annotList.HelpNavigator"))));
			this.annotList.Name = "annotList";
			this.annHelpProvider.SetShowHelp(this.annotList, ((bool)(resources.GetObject("annotList.ShowHelp"))));
			this.annotList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.annotList_MouseDown);
			this.annotList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.annotList_MouseMove);
			this.annotList.DragOver += new System.Windows.Forms.DragEventHandler(this.annotList_DragOver);
			this.annotList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.annotList_MouseUp);
			this.annotList.CurrentCellChanged += new System.EventHandler(this.annotList_CurrentCellChanged);
			this.annotList.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.annotList_DataError);
			this.annotList.Resize += new System.EventHandler(this.annotList_Resize);
			this.annotList.DragDrop += new System.Windows.Forms.DragEventHandler(this.annotList_DragDrop);
			// 
			// Value
			// 
			this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Value.DataPropertyName = "Value";
			resources.ApplyResources(this.Value, "Value");
			this.Value.Name = "Value";
			this.Value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// ValueType
			// 
			this.ValueType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.ValueType.DataPropertyName = "ValueType";
			this.ValueType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			resources.ApplyResources(this.ValueType, "ValueType");
			this.ValueType.Name = "ValueType";
			// 
			// Description
			// 
			this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Description.DataPropertyName = "Description";
			resources.ApplyResources(this.Description, "Description");
			this.Description.Name = "Description";
			// 
			// mnuRowHeader
			// 
			this.mnuRowHeader.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuDelete,
            this.menuItem1,
            this.menuImport,
            this.menuExport,
            this.menuItem3,
            this.menuDetails});
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 0;
			resources.ApplyResources(this.menuDelete, "menuDelete");
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// menuImport
			// 
			this.menuImport.Index = 2;
			resources.ApplyResources(this.menuImport, "menuImport");
			this.menuImport.Click += new System.EventHandler(this.menuImport_Click);
			// 
			// menuExport
			// 
			this.menuExport.Index = 3;
			resources.ApplyResources(this.menuExport, "menuExport");
			this.menuExport.Click += new System.EventHandler(this.menuExport_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 4;
			resources.ApplyResources(this.menuItem3, "menuItem3");
			// 
			// menuDetails
			// 
			this.menuDetails.Index = 5;
			resources.ApplyResources(this.menuDetails, "menuDetails");
			this.menuDetails.Click += new System.EventHandler(this.detailsBut_Click);
			// 
			// annotText
			// 
			this.annotText.AcceptsReturn = true;
			this.annotText.AcceptsTab = true;
			this.annotText.AllowDrop = true;
			resources.ApplyResources(this.annotText, "annotText");
			this.annHelpProvider.SetHelpKeyword(this.annotText, resources.GetString("annotText.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this.annotText, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("annotText.HelpNavigator"))));
			this.annotText.Name = "annotText";
			this.annHelpProvider.SetShowHelp(this.annotText, ((bool)(resources.GetObject("annotText.ShowHelp"))));
			this.annotText.DoubleClick += new System.EventHandler(this.annotText_DoubleClick);
			this.annotText.TextChanged += new System.EventHandler(this.annotText_TextChanged);
			this.annotText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.annotText_MouseDown);
			this.annotText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.annotText_KeyPress);
			this.annotText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.annotText_MouseUp);
			// 
			// detailsPane
			// 
			resources.ApplyResources(this.detailsPane, "detailsPane");
			this.detailsPane.BackColor = System.Drawing.SystemColors.ControlLight;
			this.annHelpProvider.SetHelpKeyword(this.detailsPane, resources.GetString("detailsPane.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this.detailsPane, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("detailsPane.HelpNavigator"))));
			this.detailsPane.Name = "detailsPane";
			this.detailsPane.ReadOnly = true;
			this.annHelpProvider.SetShowHelp(this.detailsPane, ((bool)(resources.GetObject("detailsPane.ShowHelp"))));
			// 
			// annHelpProvider
			// 
			resources.ApplyResources(this.annHelpProvider, "annHelpProvider");
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.annHelpProvider.SetShowHelp(this.panel1, ((bool)(resources.GetObject("panel1.ShowHelp"))));
			// 
			// toolStrip1
			// 
			this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.toolStrip1.CanOverflow = false;
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.annHelpProvider.SetHelpKeyword(this.toolStrip1, resources.GetString("toolStrip1.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this.toolStrip1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("toolStrip1.HelpNavigator"))));
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSaveButton,
            this.tsUndoButton,
            this.toolStripSeparator1,
            this.tsDeleteButton,
            this.tsSepForImp,
            this.tsImportButton,
            this.tsExportButton,
            this.tsSepForProps,
            this.tsDetailsButton});
			this.toolStrip1.Name = "toolStrip1";
			this.annHelpProvider.SetShowHelp(this.toolStrip1, ((bool)(resources.GetObject("toolStrip1.ShowHelp"))));
			this.toolStrip1.Stretch = true;
			// 
			// tsSaveButton
			// 
			this.tsSaveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsSaveButton, "tsSaveButton");
			this.tsSaveButton.Name = "tsSaveButton";
			this.tsSaveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// tsUndoButton
			// 
			this.tsUndoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsUndoButton, "tsUndoButton");
			this.tsUndoButton.Name = "tsUndoButton";
			this.tsUndoButton.Click += new System.EventHandler(this.undoButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// tsDeleteButton
			// 
			this.tsDeleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsDeleteButton, "tsDeleteButton");
			this.tsDeleteButton.Name = "tsDeleteButton";
			this.tsDeleteButton.Click += new System.EventHandler(this.delAnnBut_Click);
			// 
			// tsSepForImp
			// 
			this.tsSepForImp.Name = "tsSepForImp";
			resources.ApplyResources(this.tsSepForImp, "tsSepForImp");
			// 
			// tsImportButton
			// 
			this.tsImportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsImportButton, "tsImportButton");
			this.tsImportButton.Name = "tsImportButton";
			this.tsImportButton.Click += new System.EventHandler(this.importBut_Click);
			// 
			// tsExportButton
			// 
			this.tsExportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tsExportButton, "tsExportButton");
			this.tsExportButton.Name = "tsExportButton";
			this.tsExportButton.Click += new System.EventHandler(this.exportBut_Click);
			// 
			// tsSepForProps
			// 
			this.tsSepForProps.Name = "tsSepForProps";
			resources.ApplyResources(this.tsSepForProps, "tsSepForProps");
			// 
			// tsDetailsButton
			// 
			this.tsDetailsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsDetailsButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showDetailsMnuItem});
			resources.ApplyResources(this.tsDetailsButton, "tsDetailsButton");
			this.tsDetailsButton.Name = "tsDetailsButton";
			// 
			// showDetailsMnuItem
			// 
			this.showDetailsMnuItem.CheckOnClick = true;
			this.showDetailsMnuItem.Name = "showDetailsMnuItem";
			resources.ApplyResources(this.showDetailsMnuItem, "showDetailsMnuItem");
			this.showDetailsMnuItem.Click += new System.EventHandler(this.detailsBut_Click);
			// 
			// piTagToolStrip
			// 
			this.piTagToolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.piTagToolStrip.CanOverflow = false;
			this.piTagToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.annHelpProvider.SetHelpKeyword(this.piTagToolStrip, resources.GetString("piTagToolStrip.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this.piTagToolStrip, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("piTagToolStrip.HelpNavigator"))));
			this.piTagToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.piTagToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsTagPictLbl,
            this.tagName,
            this.tagSearchBut});
			this.piTagToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			resources.ApplyResources(this.piTagToolStrip, "piTagToolStrip");
			this.piTagToolStrip.Name = "piTagToolStrip";
			this.annHelpProvider.SetShowHelp(this.piTagToolStrip, ((bool)(resources.GetObject("piTagToolStrip.ShowHelp"))));
			this.piTagToolStrip.TabStop = true;
			// 
			// tsTagPictLbl
			// 
			this.tsTagPictLbl.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsTagPictLbl.Image = global::OSIsoft.PISDK.Controls.StringResources.Tag_Green;
			this.tsTagPictLbl.Name = "tsTagPictLbl";
			resources.ApplyResources(this.tsTagPictLbl, "tsTagPictLbl");
			// 
			// tagName
			// 
			resources.ApplyResources(this.tagName, "tagName");
			this.tagName.Name = "tagName";
			this.tagName.ReadOnly = true;
			// 
			// tagSearchBut
			// 
			this.tagSearchBut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.tagSearchBut, "tagSearchBut");
			this.tagSearchBut.Name = "tagSearchBut";
			// 
			// piValueToolStrip
			// 
			this.piValueToolStrip.BackColor = System.Drawing.Color.Transparent;
			this.piValueToolStrip.CanOverflow = false;
			resources.ApplyResources(this.piValueToolStrip, "piValueToolStrip");
			this.piValueToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.annHelpProvider.SetHelpKeyword(this.piValueToolStrip, resources.GetString("piValueToolStrip.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this.piValueToolStrip, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("piValueToolStrip.HelpNavigator"))));
			this.piValueToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.timeStamp,
            this.toolStripSeparator5,
            this.dataValue,
            this.toolStripSeparator2,
            this.prevEventBut,
            this.nextEventBut});
			this.piValueToolStrip.Name = "piValueToolStrip";
			this.annHelpProvider.SetShowHelp(this.piValueToolStrip, ((bool)(resources.GetObject("piValueToolStrip.ShowHelp"))));
			// 
			// timeStamp
			// 
			resources.ApplyResources(this.timeStamp, "timeStamp");
			this.timeStamp.Name = "timeStamp";
			this.timeStamp.ReadOnly = true;
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// dataValue
			// 
			resources.ApplyResources(this.dataValue, "dataValue");
			this.dataValue.Name = "dataValue";
			this.dataValue.ReadOnly = true;
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// prevEventBut
			// 
			this.prevEventBut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.prevEventBut, "prevEventBut");
			this.prevEventBut.Name = "prevEventBut";
			// 
			// nextEventBut
			// 
			this.nextEventBut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.nextEventBut, "nextEventBut");
			this.nextEventBut.Name = "nextEventBut";
			// 
			// imageList2
			// 
			this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
			this.imageList2.TransparentColor = System.Drawing.Color.Silver;
			this.imageList2.Images.SetKeyName(0, "");
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 1000;
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// errTxtBox
			// 
			this.errTxtBox.BackColor = System.Drawing.SystemColors.Control;
			this.errTxtBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.errTxtBox, "errTxtBox");
			this.errTxtBox.Name = "errTxtBox";
			this.errTxtBox.ReadOnly = true;
			// 
			// PIAnnotationEditor
			// 
			this.Controls.Add(this.errTxtBox);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.piValueToolStrip);
			this.Controls.Add(this.annotList);
			this.Controls.Add(this.annotText);
			this.Controls.Add(this.piTagToolStrip);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.detailsPane);
			resources.ApplyResources(this, "$this");
			this.annHelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this.annHelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.Name = "PIAnnotationEditor";
			this.annHelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.Load += new System.EventHandler(this.PIAnnotationEditor_Load);
			((System.ComponentModel.ISupportInitialize)(this.annotList)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.piTagToolStrip.ResumeLayout(false);
			this.piTagToolStrip.PerformLayout();
			this.piValueToolStrip.ResumeLayout(false);
			this.piValueToolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Control properties
		/// <summary>
		/// Gets/sets the read-only mode for control
		/// </summary>
		[DefaultValue(false)]
		[Description("Sets or get the read-only mode")]
		public bool ReadOnly
		{
			get {return readOnly;}
			set 
			{
				readOnly = value;
				// Buttons are recomputed for the current row because Save, Delete and Import all
				// depend on readOnly.
				setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);
				annotList.ReadOnly = readOnly; 					
			}
		}

		/// <summary>
		/// Gets the PIValue that is used to gets the annotations
		/// </summary>
		[DefaultValue(null)]
		[Description("Sets or get the PIValue object whose annotations will be viewed/edited")]
		public PIValue CurrentValue
		{
			get {return piValue;}
			set
			{
				// Before load the value is only stored, and the Load handler displays it later.
				// After load it is displayed at once, with annotations reloaded from piAnnotations
				// or oldAnnotations, so a host should assign Annotations before CurrentValue.
				piValue = value;
				if(!isLoading && piValue != null)
					updPIValueData();
			}
		}

		/// <summary>
		/// Gets/sets the flag for AllowNavigation
		/// Next/Prev/Qval buttons appear disabled if this property is false
		/// </summary>
		[DefaultValue(false)]
		[Description("NOT IMPLEMENTED - Enables/disables the navigation features, such as next/prev event and tagserach")]
		public bool AllowNavigation
		{
			get {return allowNavigation;}
			set {}
		}

		/// <summary>
		/// Gets/sets the value that determines if the value should be updated in the PI archives.
		/// </summary>
		[DefaultValue(true)]
		[Description("Determines if the changes in the annotations should be commited to the archive")]
		public bool UpdateArchValue
		{
			get{return updateArchValue;}
			set 
			{
				updateArchValue = value;
				// Unlike setButtonsAndMenus this does not require piPoint, so the next full
				// recompute may disable Save again when no point is set.
				tsSaveButton.Enabled=isTableDirty && !readOnly && value;
				tsUndoButton.Enabled = tsSaveButton.Enabled;
			}
		}

		/// <summary>
		/// Returns true is any change in annotations data has been made since last control load
		/// to prevent showing the update archive question when changes are null
		/// </summary>
		[DefaultValue(true)]
		[Description("Gets a value that indicates if any changes were made to the PIAnnotations")]
		public bool DataChanged
		{
			get{return dataChanged || isTableDirty;}
		}

		/// <summary>
		/// Gets the value indicating if there are changes made to the values
		/// </summary>
		[Description("Gets a value that indicates if there are pending changes")]
		public bool IsDirty
		{
			get {return isTableDirty;}
		}

		/// <summary>
		/// Gets/sets the pi point object that is use with the annotations
		/// </summary>
		[DefaultValue(null)]
		[Description("Sets of sets the object that resolves to PIPoint object.")]
		public object PITag
		{
			get {return piPoint;}
			set 
			{
				// proceed becomes true only when a point was obtained. null clears the point and
				// disables buttons; a value of any other type leaves the current point in place.
				bool proceed=false;
				try
				{
					if(value is PIPoint)
					{
						piPoint = ((PIPoint)value);
						proceed=true;
					}
					else if(value is PIAlias)
					{
						piPoint = ((PIAlias)value).DataSource;
						proceed=true;
					}
					else if(value is string && ((string)value).IndexOf("\\\\")==0)
					{
						piPoint = piSDK.GetPoint((string)value);
						proceed=true;
					}
					else if(value==null)
					{
						piPoint=null;
						setButtonsAndMenus(-1);
					}
				}
				catch(Exception e) 
				{
					// Any failure while resolving, such as an unknown path, reaches the caller as
					// an ArgumentException naming "tag".
					throw (new ArgumentException(e.Message, "tag"));
				}
				if(proceed)
				{
					bool originalIsWriteable=isWriteable();
					useReplacevalue=false;
					int vMajor = 0;
					int vMinor = 0;
					int vSubMinor = 0;
					int vBuild = 0;
					// useReplacevalue becomes true for a server at version 3.4 or later that is
					// not a collective member. For a collective member it becomes true only when
					// SDK buffering is off. Older servers or a failed version query leave it
					// false; for example, a standalone 3.4 server gives true and a 3.3 server
					// gives false.
					if (Utility.getServerVersion(piPoint.Server, ref vMajor, ref vMinor, ref vSubMinor, ref vBuild))
					{
						if (vMajor > 3 || (vMajor == 3 && vMinor >= 4))
						{
							IPICollective pc = (IPICollective)piPoint.Server;
							if (pc.IsCollectiveMember)
							{
								useReplacevalue = !PIArchiveEditor.IsSDKBufferingEnabled(piSDK);
							}
							else
							{
								useReplacevalue = true;
							}
						}
					}

					// The tag is shown even before load; buttons are refreshed only once a value
					// is loaded.
					tsTagPictLbl.Enabled=true;
					tagName.Text=piPoint.Name;

					if(!isLoading && piValue!=null)
						setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Annotations object (used with new UI only).
		/// </summary>
		[DefaultValue(null)]
		[Description("An alternative method to define the current annotation. This property should be used only for new values")]
		public object Annotations
		{
			get
			{
				// When both are present, an old-style value takes precedence over a collection.
				if(oldAnnotations!=null)
					return oldAnnotations;
				else
					return piAnnotations;
			}
			set
			{
				// Both slots are cleared first, so only the kind assigned last is kept.
				piAnnotations = null;
				oldAnnotations=null;
				if(value is PIAnnotations)
				{
					// The collection kept for editing is the object restored from the assigned
					// collection's persisted string. The check for file annotations walks the
					// assigned collection itself.
					string tPStr = ((PISDKCommon.IPIPersist)value).Persist();
					PIGlobalRestorer tPIGR = new PIGlobalRestorer();
					piAnnotations = (PIAnnotations)tPIGR.RestoreObject(tPStr, null);
					foreach(PIAnnotation piA in (PIAnnotations)value)
					{
						if(piA.IsFile)
						{
							existingHasFiles=true;
							break;
						}
					}
				}
				else
				{
					// Values that are not collections become old-style annotations. An empty
					// string is kept only when the control is already in old style; otherwise it
					// leaves oldAnnotations null.
					if(isOldStyle || value == null || !(value is string) || (value is string && (string)value != ""))
						oldAnnotations=value;
				}

				// Re-applies the style the host asked for. The IsOldStyle setter may refuse it
				// again if it conflicts with the annotations just assigned.
				if(isOldStyle!=userIsOldStyle)
					this.IsOldStyle = userIsOldStyle;
			}
		}

		/// <summary>
		/// DataMergeConstants
		/// </summary>
		[DefaultValue(DataMergeConstants.dmNone)]
		[Description("Gets or sets the value that determines how to merge the events when updating data")]
		public DataMergeConstants MergeConstants
		{
			get{return mergeConstants;}
			set{mergeConstants=value;}
		}

		/// <summary>
		/// Gets or sets the value that determines if all annotations have to be 'old style' variants instead of PIAnnotations
		/// </summary>
		[DefaultValue(false)]
		[Description("Determines if all annotations have to be 'old style' variants instead of PIAnnotations")]
		public bool IsOldStyle				
		{
			get
			{
				return isOldStyle;
			}
			set
			{
				// A requested style is refused when annotations of the other kind are already
				// loaded for a value. For example, asking for old style while piAnnotations is set
				// keeps new style. The request is still stored in userIsOldStyle, and the
				// Annotations setter applies it again.
				bool isOld=value;
				userIsOldStyle=isOld;
				if(isOld!=isOldStyle)
				{
					if(isOld && piValue!=null && piAnnotations!=null)
					{
						//cannot change new annotations to old ones
						isOld=false;
					}
					else if(!isOld && piValue!=null && oldAnnotations!=null)
					{
						//could not change old annotations to new ones
						isOld=true;
					}
				
					if(isOld!=isOldStyle)
					{
						// Switching style swaps the grid and the text box, then rebuilds the table
						// in the new style.
						isOldStyle=isOld;
						setUIMode(isOldStyle);						
						updateAnnotations(piValue, false);
						// updateAnnotations can flip isOldStyle itself, so its result is the value
						// kept.
						isOld=isOldStyle;
					}
				}
				isOldStyle=isOld;
			}
		}


		/// <summary>
		/// When set, the datagrid will show only value and type columns
		/// </summary>
		[DefaultValue(false)]
		[Description("Get or sets the value that determines if the datagrid contains only value and type columns")]
		public bool ShowValueAndTypeOnly
		{
			get
			{
				return showValueAndTypeOnly;
			}
			set
			{
				// Hiding the description column gives its width to the value column in the resize
				// call that follows.
				if(showValueAndTypeOnly!=value)
				{
					showValueAndTypeOnly=value;
					annotList.Columns["Description"].Visible=!value;
					annotList_Resize(this, new System.EventArgs());
				}
			}
		}
	
		/// <summary>
		/// Sets the new 'View Mode' UI with value column shifted left.
		/// </summary>
		[DefaultValue(false)]
		[Description("Get or sets the value that determines if the datagrid columns are arranged for 'mostly view-only' usage mode.")]
		public bool ViewModeUI
		{
			get {return viewModeUI;}
			set 
			{
				viewModeUI=value;
				if(value)
				{
					// Only the display order changes; column indices elsewhere stay 0 value, 1
					// type, 2 description.
					annotList.Columns[1].DisplayIndex=2;
					annotList.Columns[2].DisplayIndex=1;
				}
				else
				{
					annotList.Columns[1].DisplayIndex=1;
					annotList.Columns[2].DisplayIndex=2;
				}
			}
		}

		/// <summary>
		/// Sets the flag forcing the control to show server time, if the editor is loaded outside PISDK environment
		/// </summary>
		[DefaultValue(false)]
		[Description("Gets or sets the value that determines all date/times are based on server timezone")]
		public bool UseServerTime
		{
			get {return useServerTime;}
			set {useServerTime=value;}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// SaveChanges to the value
		/// </summary>
		/// <returns>True is data saved successfully</returns>
		public bool SaveChanges()
		{
			// Exceptions from saveChanges reach the caller; true is returned whenever it
			// completes.
			saveChanges();
			return true;
		}

		/// <summary>
		/// Resets whole control back to original state
		/// </summary>
		public void resetAll()
		{ 
			// isLoading is forced on for the reset, so clearing the properties neither marks rows
			// dirty nor triggers change handling; the original flag is restored at the end.
			bool origLoading=this.isLoading;
			dTable.Rows.Clear();
			//set initial values
			isTableDirty=false;
			dataChanged=false;
			isLoading=true;
			// Assigning through the properties runs their side effects: a null PITag disables
			// buttons, ReadOnly recomputes them, and IsOldStyle false can switch the UI back to
			// the grid.
			this.Annotations=null;
			this.PITag=null;
			this.piValue=null;
			this.ReadOnly=false;
			this.IsOldStyle=false;
			this.oldAnnotations=null;
			this.piAnnotations=null;
			this.deletedAnnotations=null;
			// Restores the grid layout and its tools directly, whichever style was shown before.
			annotList.Visible=tsDetailsButton.Visible=tsImportButton.Visible=tsExportButton.Visible=tsSepForImp.Visible=tsSepForProps.Visible=true;
			annotText.Visible=false;
			annotList.Visible=true;
			isLoading=origLoading;
			
		}

		/// <summary>
		/// force the control data to reload
		/// </summary>
		/// <param name="forceReload">If set to true, all data will be reloaded regardless if it's already loaded or not</param>
		/// <returns>true is the control did loaded</returns>
		public bool forceControlLoad(bool forceReload)
		{
			// Runs the Load handler once if it has not run yet, and returns true when loading has
			// finished.
			if(isLoading)
			{
				this.PIAnnotationEditor_Load(this, new System.EventArgs());
			}
			return !isLoading;
		}
		#endregion

		#region Private helper methods
		/// <summary>
		/// get references to the resource strings
		/// </summary>
		private void loadResources()
		{
			// Load resources from file
			System.Resources.ResourceManager resMan = new System.Resources.ResourceManager("OSIsoft.PISDK.Controls.StringResources", System.Reflection.Assembly.GetExecutingAssembly());
			errDlgTitle = resMan.GetString("AEErrorTitle");
			genErrText = resMan.GetString("ERR_GenError");
			// The show-details text comes from the menu item's own resource text, not from the
			// string table.
			detailsButShow=menuDetails.Text;
			detailsButHide=resMan.GetString("Details_Hide");
			detailsCreated=resMan.GetString("DetailsPane_Created");
			detailsModified=resMan.GetString("DetailsPane_Modified");
			
			dcCaptionValue =resMan.GetString("DT_Value");
			dcCaptionValueType =resMan.GetString("DT_ValueType");
			dcCaptionDescr =resMan.GetString("DT_Description");
			dcCaptionSigned =resMan.GetString("DT_Signed");
			dcCaptionType=resMan.GetString("DT_Type");

			// LongName for index i comes from resource key "VTI" + i (VTI0, VTI1, and so on). It
			// is appended to the grid's type drop-down in the same order, so drop-down position
			// equals the TypeNameArray index.
			itemTypes= new CBItem[Utility.TypeNameArray.Length];
			for(int i=0;i<Utility.TypeNameArray.Length;i++)
			{
				itemTypes[i]=new CBItem(Utility.TypeNameArray[i]);
				itemTypes[i].LongName=resMan.GetString("VTI"+i.ToString());
				((DataGridViewComboBoxColumn)annotList.Columns[1]).Items.Add(itemTypes[i].LongName);
			}
			
		}

		/// <summary>
		/// Creates the data table, binds it to the datagrid and initializes the PISDK objects
		/// </summary>
		void initDataTables()
		{
			// Column order is relied on elsewhere. Ordinals 1 to 3 (Value, ValueType, Description)
			// are the edits dTable_ColChanged reacts to, and the row array in annotList_DragDrop
			// follows this order up to PIObj.
			dTable=new System.Data.DataTable("Annotations");

			DataColumn dColName = dTable.Columns.Add();
			dColName.ColumnName="Name";
			dColName.DataType = System.Type.GetType("System.String");
			dColName.Unique=false;
			dColName.ColumnMapping=System.Data.MappingType.Hidden;
			
			DataColumn dColVal = dTable.Columns.Add();
			dColVal.ColumnName="Value";
			// Object-typed so file names, strings and display text can all be stored; the empty
			// default keeps new rows from starting as DBNull.
			dColVal.DataType = System.Type.GetType("System.Object");
			dColVal.DefaultValue="";

			DataColumn dColType = dTable.Columns.Add();
			dColType.ColumnName="ValueType";
			dColType.Caption = dcCaptionType;
			dColType.DataType = System.Type.GetType("System.String");
			// The default is the first type's short name, while rows created by editing get the
			// first type's long name in dTable_ColChanged.
			dColType.DefaultValue=itemTypes[0].ShortName;

			DataColumn dColDescr = dTable.Columns.Add();
			dColDescr.ColumnName="Description";
			dColDescr.DataType = System.Type.GetType("System.String");
			dColDescr.DefaultValue="";

			DataColumn dColValType = dTable.Columns.Add();
			dColValType.ColumnName="Type";
			dColValType.DataType = System.Type.GetType("System.String");
			dColValType.DefaultValue="";
			dColValType.ColumnMapping=System.Data.MappingType.Hidden;
			
			DataColumn dColFile = dTable.Columns.Add();
			dColFile.ColumnName="IsFile";
			dColFile.DefaultValue=false;
			dColFile.DataType = System.Type.GetType("System.Boolean");
			dColFile.ColumnMapping=System.Data.MappingType.Hidden;
			
			DataColumn dColDirty = dTable.Columns.Add();
			dColDirty.ColumnName="Dirty";
			dColDirty.DataType = System.Type.GetType("System.Boolean");
			dColDirty.ColumnMapping=System.Data.MappingType.Hidden;
			dColDirty.DefaultValue=false;

			// Holds the PIAnnotation behind each row, or the old-style value. DBNull marks a row
			// with no annotation object yet, which dTable_ColChanged treats as a row just started
			// in the grid.
			DataColumn dColPIObj = dTable.Columns.Add();
			dColPIObj.ColumnName="PIObj";
			dColPIObj.ColumnMapping=System.Data.MappingType.Hidden;
			dColPIObj.DataType = System.Type.GetType("System.Object");
			dColPIObj.DefaultValue= System.DBNull.Value;

			DataColumn dColSigned = dTable.Columns.Add();
			dColSigned.ColumnName="Signed";
			dColSigned.DefaultValue=false;
			dColSigned.DataType = System.Type.GetType("System.Boolean");
			dColSigned.ColumnMapping=System.Data.MappingType.Hidden;
			
			//init DataGrid column headers
			annotList.Columns[0].HeaderText=dcCaptionValue;
			annotList.Columns[1].HeaderText=dcCaptionValueType;
			annotList.Columns[2].HeaderText=dcCaptionDescr;
			
			// isLoading stays true until Load, so the handlers attached next ignore changes made
			// during setup.
			annotList.DataSource=dTable;
			
			dTable.ColumnChanged+=new DataColumnChangeEventHandler(dTable_ColChanged);
			dTable.RowDeleting +=new DataRowChangeEventHandler(row_Deleting);

			//Init PISDK object
			piSDK = new PISDKClass();
			retrAttributes = new PISDKCommon.NamedValuesClass();
			object trueVal = 1;
			retrAttributes.Add("All",ref trueVal);
			
			try
			{
				// If the key or value is missing, or the value is not an int, an exception is
				// thrown and swallowed, and overrideUpdValue stays false.
				Microsoft.Win32.RegistryKey tSecKey;
				tSecKey=Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\PISystem\\PI-SDK\\1.0");
				int uvalue = (int)tSecKey.GetValue("Annotations_UseReplaceValue");
				// Any nonzero value turns the setting on, for example 1 or -1.
				overrideUpdValue = (uvalue != 0);
				tSecKey.Close();
			}
			catch(Exception){}

		}
		
		/// <summary>
		/// Initial creations and fill of the annotations
		/// </summary>
		private void PIAnnotationEditor_Load(object sender, System.EventArgs e)
		{
			//connect application to the Help file and use F1 command
			annHelpProvider.HelpNamespace=Utility.getHelpFile();

			//set focus
			if (annotList.Visible && annotList.Enabled)
				annotList.Focus();
			else
				annotText.Focus();

			//set values and state of the buttons
			if(piValue != null)
				updPIValueData();
			else setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);
			
			//reset the flag
			this.isLoading=false;
			// Cleared once loading has finished; reportError reports through the ErrorProvider and
			// does not write this text.
			this.errTxtBox.Text = "";
			// Resize returns early while isLoading is true, so this is the first time the column
			// widths are computed.
			annotList_Resize(sender, e);
		}
	
		private void annotList_Resize(object sender, System.EventArgs e)
		{
			if(isLoading || !this.annotList.Visible)
				return;
			
			int valTypeW = this.annotList.Columns["ValueType"].Width;
			// Width shared by the value and description columns: the grid width minus 30 and minus
			// the type column.
			int totW = this.annotList.Width-30-valTypeW;
			if(!this.annotList.Columns["Description"].Visible)
			{
				this.annotList.Columns["Value"].Width = totW;
				return;
			}
			// In view mode the split never works with less than 210, even when the grid is
			// narrower.
			if(viewModeUI)
				if(totW<210) totW=210;
			int dW;
			int vW=this.annotList.Columns["Value"].Width;
			// Value gets 140 up to a total of 250, then 140 plus two thirds of the excess up to
			// 360, then a fixed 250; description takes the rest. For example, totW 310 gives vW
			// 60*2/3+140 = 180 and dW 130, and totW 100 gives vW 140 and dW 0.
			if(totW<140)
			{
				dW=0; vW=140;
			}
			else if(totW<250)
			{
				vW=140;
				dW=totW-vW;
			}
			else if(totW<360)
			{
				vW=(totW-250)*2/3+140;
				dW=totW-vW;
			}
			else
			{
				vW=250;
				dW=totW-vW;
			}
			this.annotList.Columns["Value"].Width=vW;
			this.annotList.Columns["Description"].Width=dW;

		}
		/// <summary>
		/// Removes the annotations added since the last load from the collection, newest first,
		/// then drops both tracking lists. undoButton_Click calls it before reloading.
		/// </summary>
		private void PIAnnotationEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(addedAnnotations != null && piAnnotations != null)
			{
				for(int i=this.addedAnnotations.Count-1;i>=0;i--)
				{
					piAnnotations.Remove(this.addedAnnotations[i]);
				}
				this.addedAnnotations.Clear();

			}
			this.addedAnnotations=null;
			this.deletedAnnotations=null;
		}

		/// <summary>
		/// Update annotation only if tmpAnnDirty
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Saves only when edits are pending and Save is enabled.
			if(tsSaveButton.Enabled && isTableDirty)
				saveButton_Click(sender, e);
		}

		/// <summary>
		/// Update annotations
		/// </summary>
		private void saveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Errors are shown through reportError instead of reaching the caller, unlike
				// SaveChanges.
				saveChanges();
			}
			catch(Exception ex){reportError(ex, "Save");}
		}
	
		/// <summary>
		/// Undo changes to the old values
		/// </summary>
		private void undoButton_Click(object sender, System.EventArgs e)
		{		
			// Annotations added since the last save are taken out of the collection again, as on
			// closing, so that the reload does not show them.
			PIAnnotationEditor_Closing(sender, new CancelEventArgs());
			// In old style, typing into an empty text box can create piAnnotations through
			// dTable_ColChanged. Dropping it keeps updateAnnotations from switching to grid style
			// on the reload.
			if(isOldStyle)
			{
				piAnnotations=null;
				dTable.Rows.Clear();
			}
			// Requires piValue to be non-null, because updPIValueData reads its value and
			// timestamp.
			updPIValueData();
		}

		/// <summary>
		/// Delete annotation from the list
		/// </summary>
		private void delAnnBut_Click(object sender, System.EventArgs e)
		{
			//delete the value from UI
			if(!isOldStyle)
			{
				// Selected rows are collected from the bottom up, so removing them in that order
				// keeps the remaining indices valid; for example, selections 1 and 3 are removed
				// as 3, then 1.
				ArrayList toDelete=new ArrayList();
				int curIndex;
				for(int i=dTable.Rows.Count-1;i>=0;i--)
				{
					if(annotList.Rows[i].Selected)
						toDelete.Add(i);
				}
				foreach(int i in toDelete)
				{
					dTable.Rows.RemoveAt(i);
				}

				// When nothing is selected, the current row is removed instead, if it is a table
				// row.
				curIndex = annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index;
				if(toDelete.Count == 0 && curIndex < dTable.Rows.Count && curIndex >= 0)
					this.dTable.Rows.RemoveAt(curIndex);

				dTable.AcceptChanges();
				// If that emptied the table, buttons are reset as if no row were current.
				if(dTable.Rows.Count==0) 
					setButtonsAndMenus(-1);
			}
			else
			{
				// Old style has one row. Blanking the text goes through annotText_TextChanged,
				// which stores the empty value and sets the dirty flag.
				annotText.Text="";
				// If there was no original value (null or an empty string), blanking it is not
				// treated as a pending change.
				if(oldAnnotations==null || ((oldAnnotations as string)==""))
					isTableDirty=false;
				// DBNull in PIObj is what setButtonsAndMenus reads to disable Delete in old style.
				dTable.Rows[0]["PIObj"]=System.DBNull.Value;
				setButtonsAndMenus(-1);
			}
		}

		/// <summary>
		/// Show/hide details pane
		/// </summary>
		private void detailsBut_Click(object sender, System.EventArgs e)
		{
			
			if(detailsPane.Visible)
			{
				menuDetails.Text = this.detailsButShow;
				detailsPane.Visible = false;
				// The grid gives up or regains the pane's height plus one pixel, so the combined
				// height stays the same.
				annotList.Height=annotList.Height+detailsPane.Height+1;

				// Keeps the toolbar check mark in step when the toggle came from the context menu.
				if(showDetailsMnuItem.Checked)
					showDetailsMnuItem.Checked=false;
			}
			else
			{
				detailsPane.Visible = true;
				menuDetails.Text = this.detailsButHide;
				annotList.Height=annotList.Height-detailsPane.Height-1;
				// Fills the pane for the current row as soon as it appears.
				annotList_CurrentCellChanged(sender, e);
				if(!showDetailsMnuItem.Checked)
					showDetailsMnuItem.Checked=true;
			}
		}

		/// <summary>
		/// Unimplemented
		/// </summary>
		private void prevEventBut_Click(object sender, System.EventArgs e)
		{}
		/// <summary>
		/// Unimplemented
		/// </summary>
		private void nextEventBut_Click(object sender, System.EventArgs e)
		{}

		/// <summary>
		/// Raises dirty flag
		/// </summary>
		private void annotText_TextChanged(object sender, System.EventArgs e)
		{
			// Row 0 always exists in old style because updateAnnotations adds one. Copying the
			// text there lets dTable_ColChanged react as it does to a grid edit.
			if(!isLoading)
			{
				isTableDirty=true;
				dTable.Rows[0]["Dirty"]=true;
				if(annotText.Text!=null)
					dTable.Rows[0]["Value"]=annotText.Text;
			}
		}
		/// <summary>
		/// Prevent enter in the text
		/// </summary>
		private void annotText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Return (character 13) is swallowed so the annotation stays on one line even though
			// AcceptsReturn is set.
			if(e.KeyChar == (char)13)
				e.Handled = true;
			else
				e.Handled = false;
		}



		/// <summary>
		/// Activates update flag for the archive and raises dirty flag
		/// </summary>
		private void dTable_ColChanged(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			if(isLoading)
				return;

			if(readOnly)
				return;
			// Only ordinals 1 to 3 count as user edits. Changes to Name and the hidden columns,
			// including those this handler makes itself, return here.
			if(e.Column.Ordinal>3 || e.Column.Ordinal<1)
				return;

			if(e.Column.Ordinal==1)		//value column was changed
			{
				// A cleared value cell becomes an empty string rather than DBNull.
				if(e.ProposedValue==System.DBNull.Value)
					e.Row["Value"]="";
			}

			isTableDirty=true;
			// Dirty is Boolean; 1 is stored as true.
			e.Row["Dirty"]=1;

			// A row without an annotation object was just started in the grid. A string annotation
			// named with the next counter value is added to the collection (created if missing)
			// and recorded in addedAnnotations; for example, a counter of 3 gives "N4".
			if(e.Row["PIObj"]==System.DBNull.Value)
			{
				try
				{
					if(piAnnotations == null)
						piAnnotations = new PIAnnotationsClass();

					// The row being added is not in the table yet, so the row count is its future
					// index; for example, 2 rows give 2. annotList_CurrentCellChanged leaves the
					// buttons alone while the grid stays on it.
					newRowIndex=dTable.Rows.Count;
					e.Row["PIObj"]=piAnnotations.Add("N"+(++nextNameNum).ToString(),"","",false,"string");
					addedAnnotations.Add(e.Row["PIObj"]);
					tsSaveButton.Enabled=!readOnly && updateArchValue;
					tsUndoButton.Enabled = tsSaveButton.Enabled;
					tsDeleteButton.Enabled=!readOnly;
					// Details and Export stay off for the new row, which has no creation data and
					// is not a file.
					tsDetailsButton.Enabled=false;
					tsImportButton.Enabled=true;
					tsExportButton.Enabled=false;

					e.Row["Dirty"]=1;
					e.Row["Name"]="N"+(nextNameNum).ToString();
					e.Row["ValueType"]=this.itemTypes[0].LongName;
					// Adds the grid's pending row to the table and ends the edit, so the row is
					// committed at once.
					this.dTable.Rows.Add(e.Row);
					annotList.EndEdit();
					return;
				}
				catch(Exception){}
			}

			//address the issue when the file is changed to a string
			if(e.Column.Ordinal==1 && ((bool)e.Row["IsFile"]) && e.ProposedValue is string && ((string)e.ProposedValue).IndexOf(":\\")<0)
			{
				// Typing text without ":\" into a file row turns it back into a string annotation.
				// Replacing "C:\a.txt" with "note" clears IsFile and stores "note" in the
				// annotation, while text containing ":\" leaves it a file.
				e.Row["IsFile"]=false;
				e.Row["ValueType"]=this.itemTypes[0].LongName;
				((PIAnnotation)e.Row["PIObj"]).Value=e.ProposedValue;
			}
			// While a new row is still current, button updates are left to
			// annotList_CurrentCellChanged.
			if(newRowIndex<0)
			{
				setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);
			}
		}
		/// <summary>
		/// Activates update flag for the archive and raises dirty flag when row was deleted
		/// </summary>
		private void row_Deleting(object sender, System.Data.DataRowChangeEventArgs e)
		{
			// Only deletions after load in write mode are tracked. deletedAnnotations is null
			// before the first value is shown, so nothing is recorded then.
			if(!readOnly && !this.isLoading && (object)this.piAnnotations!=null)
			{
				if(e.Row["PIObj"] != System.DBNull.Value && this.deletedAnnotations != null)
				{
					this.deletedAnnotations.Add(e.Row["PIObj"]);
				}
				isTableDirty=true;
				setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);
			}		
		}

		#region Mouse Handling
		/// <summary>
		/// Shows context menu
		/// </summary>
		private void annotList_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing any button ends a pending drag.
			this.dragBoxFromMouseDown = Rectangle.Empty;
			this.dragSourceIsInternal=false;
			if(e.Button == System.Windows.Forms.MouseButtons.Right && dTable.Rows.Count>0)	//right click=context menu
			{
				DataGridView.HitTestInfo ht = annotList.HitTest(e.X,e.Y);
				DataGridViewHitTestType htType = ht.Type;
				//if we clicked on a cell we need to make it current first
				if(DataGridViewHitTestType.RowHeader == htType || DataGridViewHitTestType.Cell == htType)
				{
					// The grid's extra new-row line has an index equal to the row count and gets
					// no menu.
					if(ht.RowIndex < dTable.Rows.Count)
					{
						// The clicked row is made current first, which updates the toolbar
						// buttons; the menu items are then enabled the same way as those buttons.
						annotList.CurrentCell = annotList.Rows[ht.RowIndex].Cells[0];
						menuExport.Enabled = this.tsExportButton.Enabled;
						this.menuDelete.Enabled = this.tsDeleteButton.Enabled; 
						this.menuDetails.Enabled = this.tsDetailsButton.Enabled; 
						this.menuImport.Enabled = this.tsImportButton.Enabled;
						this.mnuRowHeader.Show((System.Windows.Forms.Control)this.annotList, new Point(e.X,e.Y));
					}
				}
			}
		}

		#region Store current row data
		/// <summary>
		/// Updates the data when changing current cell - resets the dirty flag
		/// </summary>
		private void annotList_CurrentCellChanged(object sender, System.EventArgs e)
		{
			if(isLoading)
				return;

			currentRow = annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index;
			// Leaving the row just created in dTable_ColChanged clears newRowIndex and recomputes
			// the buttons; staying on it changes nothing.
			if(newRowIndex!=currentRow)
			{
				newRowIndex=-1;
				setButtonsAndMenus(currentRow);
			}

			// Details text is built only while the pane is visible; detailsBut_Click calls this
			// handler when it opens the pane.
			if(detailsPane.Visible && !isOldStyle)
			{
				String strDisp="";
				if(currentRow < dTable.Rows.Count && currentRow>=0)
				{
					strDisp = detailsCreated;	//"Created:";
					PIAnnotation tmpPIObj = null;
					try
					{
						// The cast fails for a row whose PIObj is DBNull; the error is reported
						// and the pane shows only the Created label.
						tmpPIObj = (PIAnnotation)dTable.Rows[currentRow]["PIObj"];
					}
					catch (Exception ex)
					{
						reportError(ex, "CellChanged");
					}
					if (tmpPIObj != null && tmpPIObj.CreationDate!=null)
					{
						// Creation date and creator are shown in local time, followed by the
						// Modified label and, when present, the modification date and modifier.
						strDisp += " " + tmpPIObj.CreationDate.LocalDate.ToString() + " " + tmpPIObj.Creator;
						strDisp +=  "  " + detailsModified; //Modified
						if(null!= tmpPIObj.ModifyDate)
							strDisp +=  " " + tmpPIObj.ModifyDate.LocalDate.ToString()+ " " + tmpPIObj.Modifier;
					}
				}
				detailsPane.Text =strDisp;
			}

		}
		#endregion

		/// <summary>
		/// Commit errors on existing rows are suppressed; every other data error, and any error on
		/// the new-row line, is rethrown.
		/// </summary>
		private void annotList_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
		{
			//throw exceptions for all but commit errors on existing rows
			if(e.RowIndex >= dTable.Rows.Count || e.Context != DataGridViewDataErrorContexts.Commit)
				e.ThrowException = true;
		}
		#region Popup menu handlers
		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// Removes the row recorded by the last CurrentCellChanged; the right-click handler
			// makes the clicked row current before showing this menu.
			dTable.Rows.RemoveAt(this.currentRow);
			if(dTable.Rows.Count ==0)
				setButtonsAndMenus(-1);
		}

		/// <summary>
		/// Imports the file into PI
		/// </summary>
		private void menuImport_Click(object sender, System.EventArgs e)
		{
			this.importDialog.Multiselect=false;
			DialogResult result = importDialog.ShowDialog(this);
			if(result == DialogResult.OK || result == DialogResult.Yes)
			{
				// Imports into the current row's annotation, so CurrentRow must be set and its
				// PIObj must be a PIAnnotation.
				DataRow dRow = dTable.Rows[annotList.CurrentRow.Index];
				PIAnnotation tmpPiAnnotation=(PIAnnotation)dRow["PIObj"];
				tmpPiAnnotation.Import(importDialog.FileName);
				// The row is redisplayed from the annotation after import: IsFile and Value come
				// from it, and the type is set to the file entry.
				dRow["IsFile"]=tmpPiAnnotation.IsFile;
				dRow["ValueType"]= itemTypes[FILETYPEINDEX].LongName;
				dRow["Value"]=tmpPiAnnotation.Value;
				dRow["Dirty"]=true;
				isTableDirty=true;
				tsExportButton.Enabled=tmpPiAnnotation.IsFile;
			}
		}

		/// <summary>
		/// Exports the file annotation of the current row
		/// </summary>
		private void menuExport_Click(object sender, System.EventArgs e)
		{
			
			if(annotList.CurrentRow != null && annotList.CurrentRow.Index < dTable.Rows.Count)
			{
				DataRow dRow = dTable.Rows[annotList.CurrentRow.Index];
				PIAnnotation tmpPiAnnotation=(PIAnnotation)dRow["PIObj"];
				if(tmpPiAnnotation!=null && tmpPiAnnotation.IsFile)
				{
					// The file annotation's value is offered as the default file name.
					exportDialog.FileName = (string)tmpPiAnnotation.Value;
					DialogResult result = exportDialog.ShowDialog(this);
					if(result == DialogResult.Yes || result == DialogResult.OK)
					{
						tmpPiAnnotation.Export(exportDialog.FileName);
					}
				}
			}
		}

		/// <summary>
		/// EvenHandler for pressing the Import button
		/// </summary>
		private void importBut_Click(object sender, System.EventArgs e)
		{
			this.menuImport_Click(sender, e);
		}

		/// <summary>
		/// EvenHandler for pressing the Export button
		/// </summary>
		private void exportBut_Click(object sender, System.EventArgs e)
		{
			this.menuExport_Click(sender, e);
		}

		/// <summary>
		/// Event Handler when details menu item is selected
		/// </summary>
		private void menuDetails_Click(object sender, System.EventArgs e)
		{
			this.detailsBut_Click(sender, e);
		}
		#endregion

		#region Drag/drop handlers
		/// <summary>
		/// CMouseDown event handler
		/// </summary>
		private void annotList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGridView.HitTestInfo ht = annotList.HitTest(e.X,e.Y);
			DataGridViewHitTestType htType = ht.Type;

			// A drag can start only from a value-column cell of an existing row.
			if(DataGridViewHitTestType.Cell == htType && ht.ColumnIndex==0 && ht.RowIndex>=0 && ht.RowIndex<dTable.Rows.Count)
			{
			
				Size dragSize = SystemInformation.DragSize;
				this.draggedRow = ht.RowIndex;
				// A box of the system drag size centred on the press point; the drag begins once
				// the mouse leaves it. For example, with a 4x4 drag size, a press at (100,50)
				// gives a box starting at (98,48).
				this.dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
			}
		}

		/// <summary>
		/// MouseMove event handler - initiates drag in case if dragged far enough
		/// </summary>
		private void annotList_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// If the mouse moves outside the rectangle, start the drag.
			if((e.Button & MouseButtons.Left) == MouseButtons.Left &&	//Mouse is pressed
				draggedRow>=0 && draggedRow<this.dTable.Rows.Count	&&	//the dragged row is in the table
				(this.dragBoxFromMouseDown != Rectangle.Empty) &&		//there is a row to drag
				!this.dragBoxFromMouseDown.Contains(e.X,e.Y))			//and the mouse moved away
			{
					// A null result from makeDataObject (disposed control or failed persist)
					// cancels the drag.
					this.dragSource=this.makeDataObject(((PIAnnotation)dTable.Rows[this.draggedRow]["PIObj"]).Value);
					if(dragSource == null)
						return;
					this.dragSourceIsInternal=true;
					Clipboard.SetDataObject(dragSource);
					// DoDragDrop blocks until the drop ends, so dragSourceIsInternal stays true
					// through this grid's own DragOver and DragDrop.
					DragDropEffects dropEffect = annotList.DoDragDrop(dragSource, DragDropEffects.Copy);
					this.dragSourceIsInternal=false;
				}
		}
		/// <summary>
		/// Drops the data in the datagrid
		/// </summary>
		private void annotList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drop coordinates arrive in screen space and are converted to grid coordinates before
			// hit testing.
			Point pt = annotList.PointToClient(new Point(e.X,e.Y)); 
			DataGridView.HitTestInfo ht = annotList.HitTest(pt.X,pt.Y);
			DataGridViewHitTestType htType = ht.Type;
			bool dropingFile=false;
			// Dropping onto the row being dragged does nothing.
			if(DataGridViewHitTestType.Cell == htType && ht.RowIndex != this.draggedRow)
			{
				try
				{
					object data=null;
				
					// Sources are checked in this order: this grid's dragged row, a persisted SDK
					// object, plain text, then a file name list.
					if(this.dragSourceIsInternal)
					{
						data=((PIAnnotation)this.dTable.Rows[this.draggedRow]["PIObj"]).Value;
					}
					else if(e.Data.GetDataPresent(DAndDFormats.PERSISTENCE))
					{
						string strData=(string)e.Data.GetData(DAndDFormats.PERSISTENCE);

						PIGlobalRestorer tRestorer = null;
						object restoredObj = null;
						tRestorer = new PIGlobalRestorerClass();
						// The restorer is released right after use; only the restored object is
						// kept.
						restoredObj =  tRestorer.RestoreObject(strData, null);
						if (Marshal.IsComObject(tRestorer)) Marshal.ReleaseComObject(tRestorer);
						data=restoredObj;	
					}
					else if(e.Data.GetDataPresent("System.String",true))
					{
						data=e.Data.GetData("System.String");
					}
					
					else if(e.Data.GetDataPresent("FileNameW",true))
					{
						string [] tmpA=(string[])e.Data.GetData("FileNameW",true);
						// Only the first file is used when several are dropped.
						data=tmpA[0];
						dropingFile=true;
					}
					else
						return;

					string valueType;
					string valueString;
					string sourceServer;
					string sourceTag;
					bool isSampled;
					
					if(dropingFile)
					{
						// Files are shown by their path and typed as files. Other data is
						// described by Utility.getObjectInfo, whose type name is mapped through
						// getValueTypeString.
						valueType=this.itemTypes[FILETYPEINDEX].LongName;
						valueString = (string)data;
					}
					else
					{
						PITimeZoneInfo destTZ=null;
						if(useServerTime && piPoint != null)
							destTZ=piPoint.Server.PITimeZoneInfo;
					
						valueType=OSIsoft.PISDKControls.Utility.getObjectInfo(data, destTZ, out sourceServer, out sourceTag, out isSampled);
						valueType=this.getValueTypeString(valueType, false);
						// The text shown is sourceServer when it is non-empty, otherwise
						// sourceTag.
						valueString=sourceServer==""?sourceTag:sourceServer;
					}

					// A drop on an existing row replaces its annotation's value and, for a file,
					// imports it. A drop on the new-row line, whose index equals the row count,
					// creates an annotation instead.
					if(ht.RowIndex != this.dTable.Rows.Count)
					{
						((PIAnnotation)dTable.Rows[ht.RowIndex]["PIObj"]).Value=data;
						dTable.Rows[ht.RowIndex]["Value"]=valueString;
						dTable.Rows[ht.RowIndex]["ValueType"]= valueType; 
						if(dropingFile)
							((PIAnnotation)dTable.Rows[ht.RowIndex]["PIObj"]).Import(valueString);
					}
					else
					{
						if(piAnnotations==null)
							piAnnotations=new PIAnnotationsClass();
						
						// Named with the next counter value, for example "N5" after "N4". The row
						// array follows dTable's column order: Name, Value, ValueType,
						// Description, Type, IsFile, Dirty, PIObj.
						PIAnnotation tmpAnnotation=piAnnotations.Add("N"+(++nextNameNum).ToString(),"",data,false,"");
						if(dropingFile)
							tmpAnnotation.Import(valueString);
						dTable.Rows.Add(new object[]{"N"+nextNameNum.ToString(),
														valueString,
														valueType,
														"",
														false,
														dropingFile,
														true,
														tmpAnnotation});
						
					}					
					isTableDirty=true;
					setButtonsAndMenus(ht.RowIndex);
				}
				catch(Exception ex)
				{
					this.reportError(ex, "DragDrop");
				}
			}
			// Reset after every drop, so a later drop is not mistaken for one from this row.
			this.draggedRow=-1;
		}
		/// <summary>
		/// Activates copy to annotlist
		/// </summary>
		private void annotList_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			DragDropEffects dropEffectLoc = DragDropEffects.None;
			Point pt = this.annotList.PointToClient(new Point(e.X,e.Y)); 
			DataGridView.HitTestInfo ht = annotList.HitTest(pt.X,pt.Y);
			DataGridViewHitTestType htType = ht.Type;
			
			// Unlike the press handler, this accepts the new-row line (index equal to the row
			// count), so a drop there can create an annotation.
			if(DataGridViewHitTestType.Cell == htType && ht.ColumnIndex==0 && ht.RowIndex>=0 && ht.RowIndex<=dTable.Rows.Count)
			{
				if(this.dragSourceIsInternal && this.draggedRow != ht.RowIndex)
				{
					dropEffectLoc=DragDropEffects.Copy;
				}
				else if(!this.dragSourceIsInternal)
				{
					// External drops are accepted for persisted SDK objects, text and file lists,
					// always as a copy.
					if(e.Data.GetDataPresent(DAndDFormats.PERSISTENCE) ||
						e.Data.GetDataPresent("System.String",true) ||
						e.Data.GetDataPresent(DataFormats.FileDrop))
						dropEffectLoc = DragDropEffects.Copy;
				}
			}
			e.Effect=dropEffectLoc;							
		}
		/// <summary>
		/// MouseDown on the text box. This implemented to avoid conflicts with the form's mouse handler
		/// </summary>
		private void annotText_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Passes text box mouse events on as the control's own, so the host sees them as
			// events of the editor.
			this.OnMouseDown(e);
		}
		/// <summary>
		/// MouseUp on the text box. This implemented to avoid conflicts with the form's mouse handler
		/// </summary>
		private void annotText_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseUp(e);
		}
		/// <summary>
		/// MouseDoubleClick on the text box. This implemented to avoid conflicts with the form's mouse handler
		/// </summary>
		private void annotText_DoubleClick(object sender, System.EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		#endregion
		#endregion
		#endregion
		#region Value data handling
		/// <summary>
		/// Update Data in the form for the current PIValue
		/// </summary>
		private void updPIValueData()
		{
			// Digital states are shown by name and other values by ToString.
			if(piValue.Value is global::PISDK.DigitalState)
				this.dataValue.Text=((global::PISDK.DigitalState)piValue.Value).Name;
			else
				this.dataValue.Text=piValue.Value.ToString();

			PITimeServer.PITimeFormat tmPF = new PITimeServer.PITimeFormatClass();
			
			if(piPoint != null)
			{
				this.tagName.Text = piPoint.Name;
				if(useServerTime)
				{
					tmPF.TimeZoneInfo=this.piPoint.Server.PITimeZoneInfo;
				}
			}
			// Formatted from UTC seconds, in the server's zone when useServerTime is set and a
			// point is known, otherwise in the formatter's default zone.
			tmPF.UTCSeconds = piValue.TimeStamp.UTCSeconds;

			this.timeStamp.Text = tmPF.OutputString;

			//Update the PIAnnotation Collection with annotations from the PIValue 
			this.deletedAnnotations=new ArrayList();
			// The tracking lists start empty for each value shown.
			this.addedAnnotations=new ArrayList();
			// The annotations shown come from piAnnotations or oldAnnotations, set through
			// Annotations; piValue is used only to decide the style.
			updateAnnotations(piValue, false);
		}

		/// <summary>
		/// Updates the annotation data depending on style of the annotations
		/// </summary>
		private void updateAnnotations(PIValue piVal, bool partialUpdate)
		{
			// Clears any error shown for the previous value.
			errorProvider1.SetError(errTxtBox, "");
			// Keeps dTable_ColChanged, row_Deleting and cell-change handling quiet while the rows
			// are rebuilt.
			this.isLoading=true;
			nextNameNum = 0;

			//table and lists should be cleaned up prior to the switching the style
			this.dTable.Rows.Clear();
		
			//entering new value 
			if(!partialUpdate)
			{
				//new value has annotations
				if(isOldStyle && piVal != null && piAnnotations!=null)
				{
					// On a full update the style follows the data: a collection forces new style
					// and an old-style value forces old style. With neither, the current style is
					// kept.
					isOldStyle = false;
				}
				else if(!isOldStyle && piVal != null && oldAnnotations!=null)
				{
					isOldStyle = true;
				}
				if(isOldStyle)
					this.setUIMode(isOldStyle);
				else
				{
					annotText.Visible=false;
					annotList.Visible=true;
				}
			}

			if(piAnnotations != null)
			{
				// Seeded with the count, then raised to the largest numeric suffix of a name
				// starting with N. For example, names N1, N2 and N7 give 7, so the next generated
				// name is N8; a name like "Note" fails to parse and is skipped.
				nextNameNum=piAnnotations.Count;
				
				foreach(PIAnnotation p in piAnnotations)
				{
					try
					{
						string sourceServer, sourceTag;
						bool isSampled;
						string longTypeName = OSIsoft.PISDKControls.Utility.getObjectInfo(p.Value, null, out sourceTag, out sourceServer, out isSampled);

						System.Data.DataRow dRow=dTable.NewRow();
						dRow["Name"]=p.Name;
						dRow["Description"]=p.Description;
						// File annotations always get the file type entry, whatever getObjectInfo
						// reports.
						if(p.IsFile)
							dRow["ValueType"]=this.itemTypes[FILETYPEINDEX].LongName; 
						else
							dRow["ValueType"]=getValueTypeString(longTypeName, false); 
			
						dRow["IsFile"]=p.IsFile; 
						// A type name getValueTypeString cannot match leaves ValueType empty, and
						// the row then shows the unrecognized-type message instead of the value.
						if(string.IsNullOrEmpty(dRow["ValueType"].ToString()))
							dRow["Value"]= PISDK.Controls.StringResources.Err_UnrecognizedType; 
						else
							dRow["Value"]=sourceTag.Equals(string.Empty)?sourceServer:sourceTag; 
						
						// Each row keeps its own PIAnnotation, which later edits, imports and
						// drops write to.
						dRow["PIObj"]=p;
						dTable.Rows.Add(dRow);
						string pName=p.Name;
						if(pName[0] == 'N')
						{
							try
							{
								int i = int.Parse(pName.Substring(1));
								if(i>nextNameNum)
									nextNameNum=i;
							}
							catch(Exception){}
						}

					}
					catch(Exception ex)
					{
						// A failing annotation is reported and skipped; the remaining ones still
						// load.
						reportError(ex, "UpdateAnnotations");
					}
				}
			}
			else if(isOldStyle)
			{
				// Old style always produces exactly one row, even with no value, so the text box
				// and row 0 stay in step. With no oldAnnotations, that row shows empty text typed
				// as the first entry.
				string strDisp = "";
				string sourceTag="";
				string valueType=itemTypes[STRTYPEINDEX].ShortName;
				bool isSampled;
				if(oldAnnotations!=null)
				{
					valueType=OSIsoft.PISDKControls.Utility.getObjectInfo(oldAnnotations, null, out sourceTag, out strDisp, out isSampled);
					// With isTranslated true the short name is matched and the long display name
					// returned.
					valueType=this.getValueTypeString(valueType, true);
					// When no display text comes back, the type name is shown instead.
					if(strDisp.Equals(string.Empty) && !valueType.Equals(string.Empty))
						strDisp=valueType;
				}

				System.Data.DataRow dRow=dTable.NewRow();
				dRow["Name"]="";
				dRow["Value"]=strDisp;
				if(oldAnnotations != null)
					dRow["PIObj"]=oldAnnotations; 
				dRow["ValueType"]=valueType; 
				// Setting the text here does not mark the table dirty, because isLoading is still
				// true.
				this.annotText.Text=strDisp;
				dTable.Rows.Add(dRow);
			}

			this.isLoading=false;
			// The dirty flag is cleared after the rows are in, so a freshly loaded value has
			// nothing pending.
			isTableDirty=false;
			setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);
			newRowIndex=-1;
			if(!partialUpdate)
			{
				// A partial update keeps dataChanged and does not refresh the details pane.
				dataChanged=false;
				this.annotList_CurrentCellChanged(this, new System.EventArgs());
			}

		}
		#endregion

		/// <summary>
		/// Clear cached annotations
		/// </summary>
		internal static void ClearCachedAnnotations()
		{
			_cachedValuesWithChangedAnnotations.Clear();
		}


		private void AddValueToCache(PIValue newValue)
		{
			// Once 10000 values are held, the oldest 5000 are dropped before adding, leaving 5001.
			if (_cachedValuesWithChangedAnnotations.Count >= MaximumCachedValues)
				_cachedValuesWithChangedAnnotations.RemoveRange(0, 5000);				
			_cachedValuesWithChangedAnnotations.Add(newValue); 
		}

		private PIValue GetValueFromCache(PIValue currentValue)
		{
			foreach (PIValue testValue in _cachedValuesWithChangedAnnotations)
			{
				// A linear search; the first cached value with the same UTC seconds and an
				// Equals-equal data value is returned, otherwise null.
				if ((testValue.TimeStamp.UTCSeconds == currentValue.TimeStamp.UTCSeconds)
					&& (testValue.Value.Equals(currentValue.Value)))
					return testValue;
			}
			return null;
		}
		/// <summary>
		/// remove empty annotations
		/// </summary>
		private void RemoveEmptyAnnotations()
		{
			// Walks the 1-based collection from Count down to 1, so removals do not shift
			// positions still to be visited. Annotations whose value is null or renders as empty
			// text are removed.
			if (piAnnotations != null && piAnnotations.Count > 0)
			{
				//clean up the list
				for (int i = piAnnotations.Count; i >= 1; i--)
				{
					if (piAnnotations[i].Value == null || string.IsNullOrEmpty(piAnnotations[i].Value.ToString()))
						piAnnotations.Remove(piAnnotations[i]);
				}
			}
		}

		#region Help methods
		/// <summary>
		/// Sets the enable property for buttons
		/// </summary>
		/// <param name="rIndex">current row number</param>
		private void setButtonsAndMenus(int rIndex)
		{
			// rIndex counts as a selection only inside the table; -1 and the new-row line select
			// nothing.
			bool isCellSelected = rIndex >= 0 && rIndex < dTable.Rows.Count;

			#region Buttons
			bool noRows = !isOldStyle && dTable.Rows.Count == 0;
			// Save and Undo need pending edits, write mode, archive updating enabled and a known
			// point.
			this.tsSaveButton.Enabled=!readOnly && isTableDirty && updateArchValue && piPoint!=null;
			tsUndoButton.Enabled=tsSaveButton.Enabled;
			
			// In old style only Delete is recomputed, enabled while row 0 still holds a value
			// object.
			if(!isOldStyle)
			{
				this.tsDeleteButton.Enabled= !readOnly && !noRows && isCellSelected;
				this.tsDetailsButton.Enabled= !noRows && isCellSelected;
				// Import needs a selected row, so a new annotation must exist before a file can be
				// imported into it.
				this.tsImportButton.Enabled= !readOnly && !isOldStyle && isCellSelected;

				bool tExportEnabled=false;
				if(isCellSelected)
				{
					try
					{
						// Export follows the selected row's IsFile flag; any failure reading it
						// leaves Export off.
						DataRow dRow=dTable.Rows[rIndex];
						if((bool)dRow["IsFile"])
						{
							tExportEnabled = true;
						}
					}
					catch (Exception){}
				}
				this.tsExportButton.Enabled=tExportEnabled && !isOldStyle;
			}
			else
				this.tsDeleteButton.Enabled= dTable.Rows.Count>0 && dTable.Rows[0]["PIObj"]!=System.DBNull.Value;

			#endregion
		}

		/// <summary>
		/// Sets/reset the visibility and enabling of the controls depending on whether
		/// the table style is old or new
		/// </summary>
		/// <param name="isOld">false is new style, true if old</param>
		private void setUIMode(bool isOld)
		{
			// New style shows the grid with its details, import and export tools; old style shows
			// only the text box.
			annotList.Visible=!isOld;
			tsDetailsButton.Visible=!isOld;
			tsImportButton.Visible=!isOld;
			tsExportButton.Visible=!isOld;

			annotText.Visible=isOld;
			annotList.Visible=!isOld;
			tsSepForImp.Visible=tsSepForProps.Visible=!isOld;
			
		}
		/// <summary>
		/// Creates dataObject to pass in as an argument for doDragDrop 
		/// </summary>
		private IDataObject makeDataObject(object source)
		{
			DAndDData o = null;

			// Returns null after disposal or when persisting fails, which cancels the drag in
			// annotList_MouseMove.
			if(IsDisposed)
				return o;
			try
			{
				string toStore="";
				o=new DAndDData();
				// Objects that can persist themselves travel as their persisted string in the SDK
				// persistence format; anything else as its ToString text. A null source fails
				// here, is reported, and also gives null.
				if(source is PISDKCommon.IPIPersist)
				{					
					toStore=((PISDKCommon.IPIPersist)source).Persist();
					o.SetData(DAndDFormats.PERSISTENCE, toStore);
				}
				else
				{
					toStore=source.ToString();
					o.SetData("System.String", toStore);
				}
			}
			catch(Exception e)
			{
				reportError(e, "IDataObject:makeDataObject");
				o=null;
			}
			return o;
		}
		#endregion
		/// <summary>
		/// Verity value type from the string or vise versa 
		/// </summary>
		/// <param name="valType">either short or log value type string</param>
		/// <param name="isTranslated">if true - valType has a long string</param>
		/// <returns></returns>
		private string getValueTypeString(string valType, bool isTranslated)
		{
			// Returns an empty string when nothing matches. With isTranslated false it matches
			// Utility.TypeNameArray and returns ShortName, which holds the same text because
			// ShortName is copied from that array.
			string ret=string.Empty;
			for(int i=0;i<Utility.TypeNameArray.Length;i++)
			{
				if(isTranslated && itemTypes[i].ShortName.Equals(valType))
				{
					ret=itemTypes[i].LongName;
					break;
				}
				if(!isTranslated && Utility.TypeNameArray[i].Equals(valType))
				{
					ret=itemTypes[i].ShortName;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Reports error to the user either throu the error provider or raise an event
		/// </summary>
		private void reportError(Exception e, string source)
		{
			ErrEventArgs eventInfo;
			// A null exception produces a generic message with error code -1.
			if (e != null)
			{
				eventInfo = new ErrEventArgs(e);
				eventInfo.sender = "PIAnnotationEditor";
				eventInfo.origin = source;
			}
			else
			{
				eventInfo = new ErrEventArgs("PIAnnotationEditor", genErrText, source, -1);
			}

			// When the host subscribes to errorEvent, the error is passed on and is not shown in
			// the control.
			if (this.errorEvent != null) //FireEvent
			{
				this.errorEvent(this, eventInfo);
			}
			else	//Report inside it's own w/o tooltip
			{
				// Builds "source - message", plus " (code) " when the code is nonzero; for
				// example, source "Save", message "Failed" and code 5 give "Save - Failed (5) ".
				string outStr = "";
				if (source != string.Empty)
					outStr = source + " - ";
				outStr += eventInfo.message;
				if (eventInfo.errCode != 0)
					outStr += " (" + eventInfo.errCode.ToString() + ") ";
				errorProvider1.SetError(errTxtBox, outStr);
			}
		}

		/// <summary>
		/// returns true if the point security allows to write the value to
		/// </summary>
		private bool isWriteable()
		{
			bool ret=true;
			string pSec = (string)piPoint.PointAttributes["dataaccess"].Value;
			string[] toks=pSec.Split(new char[]{' ', ':'});
			
			return ret;
		}
	}
}
