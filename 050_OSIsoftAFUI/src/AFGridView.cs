using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Data;
using System.Drawing;
using System.Globalization;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// User control AFGridView
    /// </summary>
    public partial class AFGridView : AFPropertyPage
    {
    #region GridView Constants

        /// <summary>
        /// Registry name for the splitter distance.
        /// </summary>
        protected const string ksSplitterDistance = "SplitterDistance";

        /// <summary>
        /// Registry name for the properties state.
        /// </summary>
        protected const string ksPropertiesState = "PropertiesState";

        /// <summary>
        /// Shrink sensitivity.
        /// </summary>
        protected const int kiShowHideMoveTolerance = 3;

        /// <summary>
        /// Shrink sensitivity.
        /// </summary>
        protected const int kiShowHideHighlightWidth = 2;

        /// <summary>
        /// Registry name for the search preferences sub tree.
        /// </summary>
        protected const string ksSearchPreferences = "SearchPreferences";

        /// <summary>
        /// Registry name for the text search option.
        /// </summary>
        protected const string ksAFTextSearchOption = "AFUITextSearchOption";

        /// <summary>
        /// Registry name for the search preference include children.
        /// </summary>
        protected const string ksIncludeChildren = "IncludeChildren";

    #endregion

    #region GridView Members

        /// <summary>
        /// Header height for the subgrid.
        /// </summary>
        protected int mHeaderHeight = AFOperations.ScaleInt(22);

        /// <summary>
        /// Row height for the subgrid.
        /// </summary>
        protected int mRowHeight = 22;

        /// <summary>
        /// Show/Hide the property subwindow.
        /// </summary>
        protected bool mbShowPropertiesSubwindow = true;

        /// <summary>
        /// Splitter distance
        /// </summary>
        protected int mSplitterDistance;

        /// <summary>
        /// Ignore splitter changes flag
        /// </summary>
        protected bool mbIgnoreSplitterChange;

        /// <summary>
        /// Initialize the collapse state flag.
        /// </summary>
        protected bool mbInitializeCollapseState;

        /// <summary>
        /// Flag that we are updating but ignoring cancel
        /// </summary>
        protected bool mbUpdateIgnoreCancel;

        /// <summary>
        /// Subgrid header visibility.
        /// </summary>
        protected bool mbHeaderVisible = true;

        /// <summary>
        /// Flag that a double click will begin edit.
        /// </summary>
        protected bool mbDoubleClickBeginsEdit;

        /// <summary>
        /// Show/Hide the properties subwindow state.
        /// </summary>
        protected bool mbCollapsePropertiesWindow = true;

        /// <summary>
        /// Show/Hide the baseElements categories.
        /// </summary>
        protected bool mbShowCategories;

        /// <summary>
        /// Show/Hide the baseElements templates.
        /// </summary>
        protected bool mbShowTemplates;

        /// <summary>
        /// Show/Hide the baseElements layers.
        /// </summary>
        private bool mShowLayers;

        /// <summary>
        /// Show/Hide the object reference types
        /// </summary>
        protected bool mbShowReferenceTypes;

        /// <summary>
        /// Flag that the distance has been set for initialization.
        /// </summary>
        protected bool mbDistanceInitialized;

        /// <summary>
        /// Flag that a search is active.
        /// </summary>
        protected bool mbSearching;

        /// <summary>
        /// Flag that the Full Selection Grouprow mode is active
        /// </summary>
        protected bool mFullGroupRowSelection = true;

        /// <summary>
        /// Flag that the word ellipsis is set.
        /// </summary>
        protected bool mShowWordEllipsis = true;

        /// <summary>
        /// Grid registry location.
        /// </summary>
        protected string mRegistryLocation = string.Empty;

        /// <summary>
        /// Show the read only background
        /// </summary>
        protected bool mShowReadOnlyBackground = true;

        /// <summary>
        /// Flag to Persist the collapse state in the registry.
        /// </summary>
        private bool mPersistCollapseState = false;

        private bool mHideSearchControl = false;

        private bool mShowSearchControl = false;

        /// <summary>
        /// Search registry name.
        /// </summary>
        protected string mSearchRegistryName = string.Empty;

        protected Color mGridLineColor = Color.DarkGray;

        /// <summary>
        /// Color of the category rows.
        /// </summary>
        protected Color mCategoryColor = Color.Wheat;

        /// <summary>
        /// List of the search columns
        /// </summary>
        protected SearchColumnList mSearchColumnList = new SearchColumnList();

        /// <summary>
        /// Header Cell Style
        /// </summary>
        protected DataGridViewCellStyle mHeaderStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Row Cell Style
        /// </summary>
        protected DataGridViewCellStyle mRowStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Cell Cell Style
        /// </summary>
        protected DataGridViewCellStyle mCellStyle = new DataGridViewCellStyle();

        /// <summary>
        /// List containing the ignore change splitter state.
        /// </summary>
        protected List<bool> mIgnoreSplitterChangeStates = new List<bool>();

        private DataGridViewCellStyle mDefaultHeaderStyle;
        private DataGridViewCellStyle mDefaultRowStyle;
        private DataGridViewCellStyle mDefaultCellStyle;

    #endregion

        protected object mAFSelection;

        private OSIsoft.AF.UI.PropertyPage.AFGeneralElementPage afGeneralElementPage;
        private OSIsoft.AF.UI.PropertyPage.AFAttributeTemplatesPage afAttributeTemplatesPage;
        private OSIsoft.AF.UI.PropertyPage.AFAttributesPage afAttributesPage;
        private AFGridViewBase afGridViewBase;

        /// <summary>
        /// Show or hide the select attribute items on the subgrid menu.
        /// </summary>
        private bool mShowSelectAttributeMenuItems = true;

        /// <summary>
        /// Show or hide the select attribute items on the subgrid menu.
        /// </summary>
        private bool mShowDropDownAttributeValueColumns = true;

        private int mPreviousFontHeight = 0;

        private bool mDoNotApplyGridPaging = false;

        private List<GridViewColumnNameIDs> mValidColumnsToDisplay = null;

        private bool mShowFlatList = false;

        private bool mShowPath = false;

        private bool mUserSetShowFullPathInNameColumn = false;

        private bool mShowFullPathInNameColumn = false;

        private bool mShowIncludeChildrenOptionForSearchResults = false;

        private bool mIssueOnItemSelectedImmediately = false;

        private bool mDisplayElementAttributes = false;

        /// <summary>
        /// Flag indicating to AND or OR the result of the expressions for the element attribute filter.
        /// </summary>
        private bool mAndOperationOnExpressions = true;

        /// <summary>
        /// Filter from which the attribute categories for this element is based.
        /// </summary>
        protected string mCategoriesElementAttributesFilter;

        /// <summary>
        /// Filter from which the attributes for this element is based.
        /// </summary>
        protected string mAttributesElementAttributesFilter;

        private bool mAllowEmptyListLinks = false;

        private PropertyPage.ElementAttributeColumnList mPassedAttributeColumnList = null;

        private bool mInSearchDialog = false;

        private bool mDisallowEmptyListLinks = false;

        private bool mUserSetCollapseState;

        private bool mIncludeInherited;

        private string mDelayedSetSearchLabel;

        private string mTraitContext = String.Empty;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnShow;
        private System.Windows.Forms.Panel propertyPanel;
        private System.Windows.Forms.ToolTip toolTip;
        private AFSplitContainer splitContainer;
        private System.Windows.Forms.Button btnHide;
        private System.Windows.Forms.Panel panelShow;
        private AFSimpleSearchInputCtrl afSimpleSearchInputCtrl;
        private AFSplitContainer splitSubGrid;

        
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        public AFGridView()
        {
          // One style object is changed step by step and copied at each stage. CellStyle gets
          // window colours with active-caption selection. RowStyle gets inactive-caption selection
          // with black text. HeaderStyle also gets control colours. The order of these lines
          // matters.
          DataGridViewCellStyle inStyle = new DataGridViewCellStyle();

          inStyle.BackColor = System.Drawing.SystemColors.Window;
          inStyle.ForeColor = System.Drawing.SystemColors.WindowText;
          inStyle.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
          inStyle.SelectionForeColor = System.Drawing.SystemColors.ActiveCaptionText;

          CellStyle = new DataGridViewCellStyle(inStyle);

          inStyle.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
          inStyle.SelectionForeColor = Color.Black;

          RowStyle = new DataGridViewCellStyle(inStyle);

          inStyle.BackColor = System.Drawing.SystemColors.Control;
          inStyle.ForeColor = System.Drawing.SystemColors.ControlText;

          HeaderStyle = new DataGridViewCellStyle(inStyle);

          AFPerformance.MyPerformance p1 = new AFPerformance.MyPerformance();
          p1.DisplayDebugText = false;

          p1.MarkStart("AFGridView");

          InitializeComponent();

          p1.WriteDifference("After InitializeComponent");

          this.btnHide.ImageList = AFImageList.ImageListSmallButton;
          this.btnHide.ImageIndex = (int)AFImageList.SmallButtonIndex.HidePane;
          this.btnShow.ImageList = AFImageList.ImageListSmallButton;
          this.btnShow.ImageIndex = (int)AFImageList.SmallButtonIndex.ShowPane;

          p1.WriteDifference("After ImageLists");

          this.splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer_SplitterMoved);

          p1.WriteDifference("After event arming");

          this.DoubleBuffered = false;

          this.DoSecurityCheck = false;

          // The grid in Panel2 comes before the search box in Panel1 in tab order.
          this.splitSubGrid.Panel1.TabIndex = 1;
          this.splitSubGrid.Panel2.TabIndex = 0;

          this.AllowDrop = true;

          // The search box stays usable when the page's check-out rules would otherwise disable
          // its controls.
          this.AddNoCheckOutControl(afSimpleSearchInputCtrl);

          this.splitContainer.Paint += new System.Windows.Forms.PaintEventHandler(splitContainer_Paint);
          this.splitSubGrid.Paint += new System.Windows.Forms.PaintEventHandler(splitContainer_Paint);

          // This is the baseline for OnFontChanged, which grows the header by the change in font
          // height.
          mPreviousFontHeight = this.Font.Height;

          NoLayoutAdjustmentRequired = true;

          this.splitContainer.Panel2.VisibleChanged += new EventHandler(Panel2_VisibleChanged);


          // The default references are taken after the styles are built. ShouldSerialize and Reset
          // compare and restore by reference, not by value.
          mDefaultHeaderStyle = mHeaderStyle;
          mDefaultRowStyle = mRowStyle;
          mDefaultCellStyle = mCellStyle;

        }

        #region Trait methods
        internal AFGridViewRows TraitRows
        {
            get { return afGridViewBase.TraitRows; }
        }


        internal void UpdateTraitRow(AFGridViewRow row, AFAttributeTrait trait, AFAttribute attribute, bool skipName, bool updateList)
        {
            afGridViewBase.UpdateTraitRow(row, trait, attribute, skipName, updateList);
        }



    #endregion
    #region Properties

        private void Panel2_VisibleChanged(object sender, EventArgs e)
        {
          // The hide button and the show strip are tied to Panel2 visibility. Both stay hidden
          // when the properties sub-window is not allowed.
          this.btnHide.Visible = this.splitContainer.Panel2.Visible && this.ShowPropertiesSubwindow;
          this.panelShow.Visible = !this.splitContainer.Panel2.Visible && this.ShowPropertiesSubwindow;
        }

        private void splitContainer_Paint(object sender, PaintEventArgs e)
        {
          // Painting of either split container also drives the deferred post-process work, in the
          // same way WM_PAINT does for the control.
          this.HandlePostProcessEvent();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
          base.OnSizeChanged(e);
        }

        internal override void RefreshData()
        {
          if (afGridViewBase != null)
          {
            afGridViewBase.RefreshData();
          }
        }

        internal IAFList GetFilteredList()
        {
          if (afGridViewBase != null)
          {
            return afGridViewBase.GetFilteredList(); 
          }

          return null;
        }

        /// <summary>
        /// Flag to disable any internal grid paging from being applied to any child pages
        /// </summary>
        internal bool DoNotApplyGridPaging
        {
          // The value is kept here as well, so a grid created later starts with the same setting.
          get { return mDoNotApplyGridPaging; }
          set 
          {
            if (afGridViewBase != null)
            {
              afGridViewBase.DoNotApplyGridPaging = value;
            }
            mDoNotApplyGridPaging = value; 
          }
        }

        internal string GroupByMessage
        {
          get
          {
            return (afGridViewBase != null) ? afGridViewBase.GroupByMessage : null;
          }
        }


        internal object GetRowOrderedHighlight()
        {
          if (afGridViewBase != null)
          {
            return afGridViewBase.GetRowOrderedHighlight();
          }

          return null;
        }

        internal IAFList GetRowOrderedList()
        {
          if (afGridViewBase != null)
          {
            return afGridViewBase.GetRowOrderedList(); 
          }

          return null;
        }

        internal List<GridViewColumnNameIDs> ValidColumnsToDisplay 
        {
          get { return mValidColumnsToDisplay; }
          set 
          {
            mValidColumnsToDisplay = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.ValidColumnsToDisplay = value;
            }
          }
        }

        internal bool ShowFlatList
        {
          get { return mShowFlatList; } 
          set 
          {
            mShowFlatList = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.ShowFlatList = value;
            }
          }
        }

        /// <summary>
        /// Set or get the show select attribute in menu.
        /// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowSelectAttributeMenuItems
        {
          get { return mShowSelectAttributeMenuItems; }
          set
          {
            mShowSelectAttributeMenuItems = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.ShowSelectAttributeMenuItems = value;
            }
          }
        }

        /// <summary>
        /// Set or get the show select attribute in menu.
        /// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowDropDownAttributeValueColumns
        {
          get { return mShowDropDownAttributeValueColumns; }
          set
          {
            mShowDropDownAttributeValueColumns = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.ShowDropDownAttributeValueColumns = value;
            }
          }
        }

        internal bool ShowPath
        {
          get { return mShowPath; }
          set 
          {
            mShowPath = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.ShowPath = value;
            }
          }
        }

        internal virtual void BeginBaseUpdate()
        {
          if (afGridViewBase != null)
          {
            afGridViewBase.BeginUpdate();
          }
        }

        internal virtual void EndBaseUpdate()
        {
          if (afGridViewBase != null)
          {
            afGridViewBase.EndUpdate();
          }
        }

        /// <summary>
        /// Set or get the show category column setting.
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowFullPathInNameColumn
        {
          get { return mShowFullPathInNameColumn; }
          set
          {
            mShowFullPathInNameColumn = value;

            // From now on InitializeGridViewBase pushes this value through the full setter rather
            // than the initialise path.
            mUserSetShowFullPathInNameColumn = true;

            if (afGridViewBase != null)
            {
              afGridViewBase.ShowFullPathInNameColumn = value;
            }
          }
        }

        /// <summary>
        /// This stores the value without marking it as set by the caller, unlike the public setter.
        /// </summary>
        internal void InitializeShowFullPathInNameColumn(bool showFullPathInNameColumn)
        {
          mShowFullPathInNameColumn = showFullPathInNameColumn;
        }

        /// <summary>
        /// Set or get the show 'Include Children' search option in menu.
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ShowIncludeChildrenOptionForSearchResults
        {
          get { return mShowIncludeChildrenOptionForSearchResults; }
          set
          {
            mShowIncludeChildrenOptionForSearchResults = value;
          }
        }

        internal bool IssueOnItemSelectedImmediately
        {
          get { return mIssueOnItemSelectedImmediately; }
          set
          {
            mIssueOnItemSelectedImmediately = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.IssueOnItemSelectedImmediately = value;
            }
          }
        }

        internal bool DisplayElementAttributes
        {
          get { return mDisplayElementAttributes; }
          set
          {
            mDisplayElementAttributes = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.DisplayAttributeValues = value;
            }
          }
        }

        /// <summary>
        /// Flag indicating to AND or not the result of the expressions for the element attribute filter.
        /// </summary>
        internal bool AndOperationOnExpressions
        {
          get { return mAndOperationOnExpressions; }
          set
          {
            mAndOperationOnExpressions = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.AndOperationOnExpressions = value;
            }
          }
        }

        /// <summary>
        /// Filter from which the attribute categories for this baseElements is based.
        /// </summary>
        internal string CategoriesElementAttributesFilter
        {
          get { return mCategoriesElementAttributesFilter; }
          set
          {
            mCategoriesElementAttributesFilter = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.CategoriesBaseElementAttributesFilter = value;
            }
          }
        }

        /// <summary>
        /// Filter from which the attributes for this baseElements is based.
        /// </summary>
        internal string AttributesElementAttributesFilter
        {
          get { return mAttributesElementAttributesFilter; }
          set
          {
            mAttributesElementAttributesFilter = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.AttributesBaseElementAttributesFilter = value;
            }
          }
        }

        /// <summary>
        /// Flag that lets the caller know that grid has highlighted items.
        /// </summary>
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override bool ListHasSelectedItems
        {
          get
          {
            return (afGridViewBase != null) ? afGridViewBase.ListHasSelectedItems : false;
          }
        }

        /// <summary>
        /// Clear all highlight rows.
        /// </summary>
        public override void ClearAllHighlightedRows()
        {
          if (afGridViewBase != null)
          {
            afGridViewBase.ClearAllHighlightedRows();
          }
        }


        /// <summary>
        /// Gets or sets a value indicating whether drag-and-drop is allowed anywhere in boundaries of the control.
        /// </summary>
        [DefaultValue(true)]
        public override bool AllowDrop
        {
          get
          {
            return base.AllowDrop;
          }
          set
          {
            base.AllowDrop = value;

            if (afGridViewBase != null)
            {
              afGridViewBase.AllowDrop = value;
            }
          }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the grids search control is hidden.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("If true the search control is hidden.")]
        [Category("AF")]
        public bool HideSearchControl
        {
          get { return mHideSearchControl; }
          set
          {
            mHideSearchControl = value;
            // The two flags are kept opposite when set through this property. Hiding still wins,
            // because the panel check tests both.
            this.ShowSearchControl = !value;
          }
        }

        /// <summary>
        /// Returns the UsingDefaultSearchLabel property from AFSimpleSearchInputCtrl.
        /// </summary>
        private bool UsingDefaultSearchLabel
        {
          get
          {
            return afSimpleSearchInputCtrl.UsingDefaultSearchLabel;
          }
        }

        /// <summary>
        /// Gets or sets the search label displayed in an empty search text box.
        /// </summary>
        /// <remarks>
        /// You should not normally set these properties to a value other than an empty string to maintain localization.
        /// </remarks>
        /// <seealso cref="RecentSearchesLabel"/>"/>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the search label displayed in an empty search text box.")]
        public string SearchLabel
        {
          get { return afSimpleSearchInputCtrl.SearchLabel; }
          set { afSimpleSearchInputCtrl.SearchLabel = value; }
        }

        /// <summary>
        /// Gets or sets the recent searches label displayed in the dropdown.
        /// </summary>
        /// <remarks>
        /// You should not normally set these properties to a value other than an empty string to maintain localization.
        /// </remarks>
        /// <seealso cref="SearchLabel"/>"/>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the recent searches label displayed in the dropdown.")]
        public string RecentSearchesLabel
        {
          get { return afSimpleSearchInputCtrl.RecentSearchesLabel; }
          set { afSimpleSearchInputCtrl.RecentSearchesLabel = value; }
        }

    #region Grid View Properties

    /// <summary>
    /// Gets or sets a value indicating whether a hatch pattern background will be drawn on non-editable cells or empty editable cells.
    /// </summary>
    /// <returns>true to draw hatched background; false to not draw hatched background. The default is true.</returns>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Enables or disables the display of hatched background for read-only cells.")]
    [Category("AF")]
    public bool ShowReadOnlyBackground
    {
      get { return mShowReadOnlyBackground; }
      set
      {
        mShowReadOnlyBackground = value;
        if (afGridViewBase != null)
        {
          afGridViewBase.ShowReadOnlyBackground = value;
        }
      }
    }


    /// <summary>
    /// Window procedure that handles the paint message before the default processing.
    /// </summary>
    /// <param name="m">
    /// The window message.
    /// </param>
    protected override void WndProc(ref Message m)
    {
      bool bDefWndProc = true;
      // Listen for operating system messages.
      try
      {
        switch (m.Msg)
        {
          // 0x000F is WM_PAINT. Painting is the hook that runs the deferred post-process work, and
          // the default procedure still runs afterwards.
          case 0x00f: // WM_PAINT
            {
              HandlePostProcessEvent();
              break;
            }
          default:
            {
              bDefWndProc = true;
              break;
            }
        }
      }
      catch (Exception exc)
      {

      }

      if (bDefWndProc)
      {
        // Call the default window procedure.
        base.WndProc(ref m);
      }
    }

    /// <summary>
    /// Called when its ok to dispose the class members.
    /// </summary>
    /// <param name="disposing">
    /// Flag indicating to dispose members of the class or not.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The splitter distance is saved before the children are disposed, while Width and the
        // handle are still valid.
        SaveDistanceToRegistry();

        if (btnHide != null)
        {
          btnHide.ImageList = null;
        }

        if (btnShow != null)
        {
          btnShow.ImageList = null;
        }

        if (components != null)
        {
          components.Dispose();
        }
      }
      
      base.Dispose(disposing);
    }

    /// <summary>
    /// Property defining to update and ignore cancel.
    /// </summary>
    protected bool UpdateIgnoreCancel
    {
      get { return mbUpdateIgnoreCancel; }
      set 
      { 
        mbUpdateIgnoreCancel = value;

        // A true value schedules a post-process pass, and setting false only clears the flag.
        if (value)
        {
          SetPostProcessEvent();
        }
      }
    }

    /// <summary>
    /// Property defining to initialize the collapse state after a setup process.
    /// </summary>
    protected bool InitializeCollapseState
    {
      get { return mbInitializeCollapseState; }
      set 
      {
        mbInitializeCollapseState = value;

        // A true value schedules a post-process pass, and setting false only clears the flag.
        if (value)
        {
          SetPostProcessEvent();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the label control for the "selected path" UI element should be displayed.
    /// </summary>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Flag indicating if the label control containing the parent name (where applicable) should be displayed or not.")]
    [Category("AF")]
    public override bool DisplayPathLabel
    {
      get
      {
        return base.DisplayPathLabel;
      }
      set
      {
        base.DisplayPathLabel = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.DisplayPathLabel = value;
        }
      }
    }

    public override ContextMenuStrip ContextMenuStrip
    {
      get { return base.ContextMenuStrip; }
      set
      {
        base.ContextMenuStrip = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.ContextMenuStrip = value;
        }
      }
    }


    /// <summary>
    /// A null argument leaves the current grid in place. The old grid is unhooked, removed and
    /// disposed before the new one is set up.
    /// </summary>
    public void SetAFGridViewBase(AFGridViewBase inAFGridViewBase)
    {
      if (inAFGridViewBase == null)
      {
        return;
      }

      if (afGridViewBase != null)
      {
        this.RemoveGridViewBaseEvents(afGridViewBase);

        int iIndex = splitSubGrid.Panel2.Controls.IndexOf(afGridViewBase);
        if (iIndex >= 0)
        {
          splitSubGrid.Panel2.Controls.RemoveAt(iIndex);
        }

        afGridViewBase.Dispose();
        afGridViewBase = null;
      }

      // The field stays null while the new grid is initialised. Getters such as AFPath and
      // PassedAttributeColumnList therefore return the values stored in this control rather than
      // the old grid's values.
      this.InitializeGridViewBase(inAFGridViewBase);

      afGridViewBase = inAFGridViewBase;
    }


    /// <summary>
    /// Gets the search control used by the object.
    /// </summary>
    public AFSimpleSearchInputCtrl SearchControl
    {
      get { return afSimpleSearchInputCtrl; }
    }

    /// <summary>
    /// Execute the post process events on the control.
    /// </summary>
    protected override void ExecutePostProcessEvent()
    {
      base.ExecutePostProcessEvent();

      try
      {
        // Clearing through the property is safe because setting false does not schedule another
        // post-process pass. Only true values schedule one.
        if (UpdateIgnoreCancel)
        {
          UpdateIgnoreCancel = false;
          SetIgnoreCancel(this.afAttributeTemplatesPage, false);
          SetIgnoreCancel(this.afAttributesPage, false);
        }

        // The flag is cleared before acting on it. UpdateSplitter returns early while it is true,
        // so the UpdateSplitter call further down would otherwise do nothing.
        if (InitializeCollapseState)
        {
          InitializeCollapseState = false;
          bool bCollapse = GetPropertiesWindowState();

          if (ShowPropertiesSubwindow)
          {
            CollapseThePropertiesWindow(bCollapse);
          }
          else
          {
            // The panel stays collapsed whenever the properties sub-window is not allowed,
            // whatever state was saved.
            splitContainer.Panel2Collapsed = true;
          }

          // The show strip is visible only when the panel is collapsed but may be opened.
          this.SetPanelShowVisiblity((splitContainer.Panel2Collapsed && ShowPropertiesSubwindow));

          // if were not showing the panel, we need to update the splitter.
          if (!panelShow.Visible)
          {
            UpdateSplitter();
          }
        }

        // The search label is set here, after loading, so that a label the caller chose is not
        // overwritten. A label the control set itself may be replaced.
        if (DelayedSetSearchLabel != null)
        {
          // When the search control uses a caller-supplied label it is kept, and the pending value
          // is thrown away.
          if (afSimpleSearchInputCtrl.UsingDefaultSearchLabel)
          {
            afSimpleSearchInputCtrl.InternalSearchLabel = DelayedSetSearchLabel;
          }

          DelayedSetSearchLabel = null;
        }
      }
      catch (Exception exc)
      {
      }
    }

    /// <summary>
    /// Event for getting the AFGridViewBase item double click.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afGridViewBase_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
    {
      this.OnItemDoubleClick(e);
    }

    /// <summary>
    /// Event for getting the AFGridViewBase item selected.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afGridViewBase_ItemSelected(object sender, SelectionChangeEventArgs e)
    {
      this.OnItemSelected(e);
    }

    /// <summary>
    /// Reset the page.
    /// </summary>
    public override void ResetPage()
    {
      base.ResetPage();

      if (afGridViewBase != null)
      {
        afGridViewBase.ResetPage();
      }

      if (afAttributesPage != null)
      {
        afAttributesPage.ResetPage();
      }

      if (afAttributeTemplatesPage != null)
      {
        afAttributeTemplatesPage.ResetPage();
      }

      if (afGeneralElementPage != null)
      {
        afGeneralElementPage.ResetPage();
      }
    }

    /// <summary>
    /// Returns the selected path that was passed for generic control.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override string AFSelectedPath
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.AFSelectedPath : base.AFSelectedPath;
      }
    }

    /// <summary>
    /// Disable all of the controls on the form.
    /// </summary>
    /// <param name="controls"></param>
    /// <param name="bLocked"></param>
    protected override void OnUpdateSecurity(ControlCollection controls, bool bLocked)
    {
    }

    /// <summary>
    /// Fill in the fields in the base form.
    /// </summary>
    protected override void FillInFields()
    {
    }

    internal string ExcludedLabelString()
    {
      return this.afGridViewBase.ExcludedLabelString();
    }

    #endregion

    #region Events

    /// <summary>
    /// Selection change event.
    /// </summary>
    [Description("Event raised when the selection has changed.")]
    [Category("AF")]
    public event SelectionChangeEventHandler SelectionChange;
    /// <summary>
    /// Event on selection change.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnSelectionChange(EventArgs e)
    {
      if (SelectionChange != null)
      {
        SelectionChange(this, e);
      }
    }

    /// <summary>
    /// Selection change event.
    /// </summary>
    [Description("Event raised when the collection is redrawn.")]
    [Category("AF")]
    public event CollectionRedrawnEventHandler CollectionRedrawnEvent;
    /// <summary>
    /// Event on selection change.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnCollectionRedrawnEvent(EventArgs e)
    {
      if (CollectionRedrawnEvent != null)
      {
        CollectionRedrawnEvent(this, e);
      }
    }

    /// <summary>
    /// Selection change event.
    /// </summary>
    [Description("Event raised when the search state changes.")]
    [Category("AF")]
    public event SearchChangedEventHandler SearchChanged;
    /// <summary>
    /// Event on selection change.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnSearchChanged(SearchChangeEventArgs e)
    {
      mbSearching = e.Searching;

      if (SearchChanged != null)
      {
        SearchChanged(this, e);
      }
    }

    /// <summary>
    /// Event for when the grid view settings change.
    /// </summary>
    [Description("Event Handler for settings change.")]
    [Category("AF")]
    public event SettingsChangeEventHandler SettingsChange;
    /// <summary>
    /// When the settings change this is the event handler.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnSettingsChange(SettingChangeEventArgs e)
    {
      if (SettingsChange != null)
      {
        SettingsChange(this, e);
      }
    }

    #endregion

    #region GridView Properties

    /// <summary>
    /// Gets or sets a value that causes characters that don't fit in the cell to be replaced by a space and an ellipsis at the first word break.  Otherwise, no ellipsis is shown and the text just gets a clipped in the cell.
    /// </summary>
    /// <returns>
    /// true if the characters that don't fit are replaced by space and an ellipsis; otherwise, false. The default is true.
    /// </returns>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Shows the ellipsis at a word break if the cell isn't large enough to display the whole text.")]
    [Category("AF")]
    public bool ShowWordEllipsis
    {
      get { return mShowWordEllipsis; }
      set
      {
        mShowWordEllipsis = value;
        if (afGridViewBase != null)
        {
          afGridViewBase.ShowWordEllipsis = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a double click on an editable field begins editing immediately.
    /// </summary>
    /// <returns>true to begin editing on double click; false otherwise</returns>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("If set, a double click on an editable field will begin editing immediately.")]
    [Category("AF")]
    public bool DoubleClickBeginsEdit
    {
      get
      {
        return mbDoubleClickBeginsEdit;
      }
      set
      {
        mbDoubleClickBeginsEdit = value;

        if (this.AFGridViewBase != null)
        {
          this.AFGridViewBase.DoubleClickBeginsEdit = value;
        }
      }
    }
    
    /// <summary>
    /// Sets the groups single click row selection mode
    /// </summary>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Enables or disables the full group selection with the mouse to expand or collapse a group row.")]
    [Category("AF")]
    public bool FullGroupRowSelection
    {
      get 
      { 
        return this.mFullGroupRowSelection; 
      }
      set
      {
        this.mFullGroupRowSelection = value;

        if (this.afGridViewBase != null)
        {
          this.afGridViewBase.FullGroupRowSelection = value;
        }

      }
    }

    /// <summary>
    /// Flag to indicate to allow multi-select or not.
    /// </summary>
    [DefaultValue(true)]
    [Bindable(false)]
    [Browsable(true)]
    [Description("Used to control multi-select on a list contained within the property pages.")]
    [Category("AF")]
    public override bool MultiSelect
    {
      get
      {
        return base.MultiSelect;
      }
      set
      {
        base.MultiSelect = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.MultiSelect = value;
        }
      }
    }

    internal List<object> GetTagsInRowOrder(Type type, bool highlightedOnly)
    {
      if (afGridViewBase != null)
      {
        return afGridViewBase.GetTagsInRowOrder(type, highlightedOnly); 
      }

      // Without a grid this returns an empty list, not null.
      return new List<object>();
    }

    /// <summary>
    /// Get the array of highlighted rows.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public ArrayList HighlightedRows(Type type)
    {
      // This overload does not return the per-row flags, so null is passed.
      List<bool> ignoreCacheOnUpdateValues = null;
      return (afGridViewBase != null) ? afGridViewBase.HighlightedRows(type, ref ignoreCacheOnUpdateValues) : null;
    }


    internal object SelectedRowTag
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.SelectedRowTag : null;
      }
    }

    /// <summary>
    /// Retrieve the minimum size and add the vertical scrollbar width and the horizontal scroll bar height to the minimums.
    /// </summary>
    /// <param name="inSize"></param>
    /// <returns></returns>
    protected Size AddScrollBarMinimums(Size inSize)
    {
      Size outSize = new Size(inSize.Width + SystemInformation.VerticalScrollBarWidth,
                              inSize.Height + SystemInformation.HorizontalScrollBarHeight);

      return outSize;
    }

    /// <summary>
    /// Override minimum size
    /// </summary>
    /// <returns></returns>
    public override Size GetMinimumSize()
    {
      // Child minimums are only used once a handle exists. Before that the base size is returned.
      if (this.IsHandleCreated)
      {
        Size currentMinimum = new Size(0, 0);

        Size attributeSize = new Size(0, 0);
        if (afAttributesPage != null)
        {
          attributeSize = afAttributesPage.GetMinimumSize();
        }

        // Each page minimum is widened and heightened by one scroll bar. For example, 200x150 with
        // 17-pixel bars becomes 217x167.
        attributeSize = this.AddScrollBarMinimums(attributeSize);

        Size templateSize = new Size(0, 0);
        if (afAttributeTemplatesPage != null)
        {
          templateSize = afAttributeTemplatesPage.GetMinimumSize();
        }

        templateSize = this.AddScrollBarMinimums(templateSize);

        Size elementSize = new Size(0, 0);
        if (afGeneralElementPage != null)
        {
          elementSize = afGeneralElementPage.GetMinimumSize();
        }

        elementSize = this.AddScrollBarMinimums(elementSize);

        // A panel with no page still needs room for both scroll bars.
        Size panel = new Size(0, 0);
        panel = this.AddScrollBarMinimums(panel);

        currentMinimum.Width = Math.Max(attributeSize.Width,  currentMinimum.Width);
        currentMinimum.Width = Math.Max(templateSize.Width,   currentMinimum.Width);
        currentMinimum.Width = Math.Max(panel.Width,          currentMinimum.Width);
        
        currentMinimum.Height = Math.Max(attributeSize.Height,  currentMinimum.Height);
        currentMinimum.Height = Math.Max(templateSize.Height,   currentMinimum.Height);
        currentMinimum.Height = Math.Max(panel.Height,          currentMinimum.Height);

        Size gridViewSize = new Size(0, 0);
        if (afGridViewBase != null)
        {
          gridViewSize = afGridViewBase.GetMinimumSize();
        }

        if (gridViewSize.Height > currentMinimum.Height)
        {
          currentMinimum.Height = gridViewSize.Height;
        }

        // The grid sits beside the properties panel, so widths add while heights take the maximum.
        // For example, a 217-wide panel and a 300x400 grid give 517x400.
        currentMinimum.Width += gridViewSize.Width;

        return currentMinimum;
      }
      else
      {
        return base.GetMinimumSize();
      }
    }

    /// <summary>
    /// Set and get the registry entry key ID.
    /// </summary>
    [DefaultValue("")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Sets an additional registry entry identifier")]
    [Category("AF")]
    public override string RegistryID
    {
      get
      {
        return base.RegistryID;
      }
      set
      {
        base.RegistryID = value;
        UpdateRegistryID();
      }
    }

    /// <summary>
    /// Selected an item in the list.
    /// </summary>
    /// <param name="item"></param>
    public void Select(object item)
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.Select(item);
      }
    }

    /// <summary>
    /// Property used to set the AF selection for this grid view.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override object AFSelection
    {
      get
      {
        // The getter reports the grid's selection. The setter also keeps a copy so that a grid
        // created later starts with it.
        return (afGridViewBase != null) ? afGridViewBase.AFSelection : null;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.AFSelection = value;
        }
        mAFSelection = value;
      }
    }

    internal object AFSelectionParent
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.AFSelectionParent : null;
      }
    }

    /// <summary>
    /// Set or get the AF context for this grid view.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override object AFContext
    {
      get
      {
        return mAFContext;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.AFContext = value;
        }
        mAFContext = value;
      }
    }

    /// <summary>
    /// Property used to set the AF path for this grid view.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override string AFPath
    {
      get
      {
        // This falls back to the stored path until a grid exists.
        return (afGridViewBase != null) ? afGridViewBase.AFPath : mAFPath;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.AFPath = value;
        }
        mAFPath = value;
      }
    }

    /// <summary>
    /// Flag defining if the grid is dirty.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override bool IsDirty
    {
      get
      {
        if ((afGridViewBase != null) && (afGridViewBase.IsDirty))
          return true;

        if ((afAttributesPage != null) && (afAttributesPage.IsDirty))
          return true;

        if ((afAttributeTemplatesPage != null) && (afAttributeTemplatesPage.IsDirty))
          return true;

        return false;
      }
    }

    /// <summary>
    /// Routine to update the registry ID for all of the pages.
    /// </summary>
    protected void UpdateRegistryID()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.RegistryID = RegistryID;
      }

      if (afAttributesPage != null)
      {
        afAttributesPage.RegistryID = RegistryID;
      }

      if (afAttributeTemplatesPage != null)
      {
        afAttributeTemplatesPage.RegistryID = RegistryID;
      }

      if (afGeneralElementPage != null)
      {
        afGeneralElementPage.RegistryID = RegistryID;
      }
    }

    public override bool Save()
    {
      // Nothing is saved when validation fails. Otherwise every page is saved even after one
      // fails, and the result is false if any of them failed.
      if (!this.Validate(true))
      {
        return false;
      }

      bool bReturn = true;

      if (afGridViewBase != null)
      {
        if (!afGridViewBase.Save())
        {
          bReturn = false;
        }
      }

      if (afAttributesPage != null)
      {
        if (!afAttributesPage.Save())
        {
          bReturn = false;
        }
      }

      if (afAttributeTemplatesPage != null)
      {
        if (!afAttributeTemplatesPage.Save())
        {
          bReturn = false;
        }
      }

      if (afGeneralElementPage != null)
      {
        if (!afGeneralElementPage.Save())
        {
          bReturn = false;
        }
      }

      return bReturn;
    }

    /// <summary>
    /// Persists information on a shutdown event.
    /// </summary>
    public override void SaveStateInformation()
    {
      base.SaveStateInformation();

      // Only visible parts are persisted, refreshed or cleared, so hidden pages keep their
      // previous state.
      if (afGridViewBase != null && afGridViewBase.Visible)
      {
        afGridViewBase.SaveStateInformation();
      }

      if (afAttributesPage != null && afAttributesPage.Visible)
      {
        afAttributesPage.SaveStateInformation();
      }

      if (afAttributeTemplatesPage != null && afAttributeTemplatesPage.Visible)
      {
        afAttributeTemplatesPage.SaveStateInformation();
      }

      if (afGeneralElementPage != null && afGeneralElementPage.Visible)
      {
        afGeneralElementPage.SaveStateInformation();
      }
    }

    public override void Refresh()
    {
      if (afGridViewBase != null && afGridViewBase.Visible)
      {
        afGridViewBase.Refresh();
      }

      if (afAttributesPage != null && afAttributesPage.Visible)
      {
        afAttributesPage.Refresh();
      }

      if (afAttributeTemplatesPage != null && afAttributeTemplatesPage.Visible)
      {
        afAttributeTemplatesPage.Refresh();
      }

      if (afGeneralElementPage != null && afGeneralElementPage.Visible)
      {
        afGeneralElementPage.Refresh();
      }

      // The control itself is refreshed after its child pages.
      base.Refresh();
    }
      

    /// <summary>
    /// Gets or sets a flag so that the whole page is in read only mode.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the read-only flag.")]
    [Category("AF")]
    public override bool ReadOnly
    {
      get
      {
        return base.ReadOnly;
      }
      set
      {
        base.ReadOnly = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.ReadOnly = value;
        }

        if (afAttributesPage != null)
        {
          afAttributesPage.ReadOnly = value;
        }

        if (afAttributeTemplatesPage != null)
        {
          afAttributeTemplatesPage.ReadOnly = value;
        }

        if (afGeneralElementPage != null)
        {
          afGeneralElementPage.ReadOnly = value;
        }
      }
    }

    /// <summary>
    /// Property to allow read only or not.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override bool IsSecurityReadOnly
    {
      get
      {
        return base.IsSecurityReadOnly;
      }
      set
      {
        base.IsSecurityReadOnly = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.IsSecurityReadOnly = value;
        }

        if (afAttributesPage != null)
        {
          afAttributesPage.IsSecurityReadOnly = value;
        }

        if (afAttributeTemplatesPage != null)
        {
          afAttributeTemplatesPage.IsSecurityReadOnly = value;
        }

        if (afGeneralElementPage != null)
        {
          afGeneralElementPage.IsSecurityReadOnly = value;
        }
      }
    }

    private void control_DirtyChange(object sender, EventArgs e)
    {
      OnDirtyChange(e);
    }

    /// <summary>
    /// Reset the control focus.
    /// </summary>
    public override void ResetControlFocus()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.ResetControlFocus();
      }
    }

    /// <summary>
    /// A routine to redraw all of the contents of the list.
    /// </summary>
    internal void RedrawTheGrid()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.RedrawTheContents = true;
      }
    }

    internal void RefreshTheCollection() 
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.RefreshTheCollection();
      }
    }

    internal AFGridViewBase AFGridViewBase
    {
      get { return afGridViewBase; }
    }

    internal void GetGridSortInformation(out AFGridViewColumn savedSortColumn, out SortOrder savedSortOrder)
    {
      savedSortColumn = null;
      savedSortOrder = SortOrder.None;

      if (afGridViewBase != null)
      {
        afGridViewBase.GetCollectionSortInformation(out savedSortColumn, out savedSortOrder); 
      }
    }

    internal void SetSortColumn(AFGridViewColumn col, SortOrder sortOrder)
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.SetCollectionSortColumn(col, sortOrder);
      }
    }

    /// <summary>
    /// Property defining to allow empty list links when out of PI System Explorer.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the flag indicating the empty list links are allowed even if the parent application isn't PI system explorer.")]
    [Category("AF")]
    public bool AllowEmptyListLinks
    {
      get
      {
        return mAllowEmptyListLinks;
      }
      set
      {
        mAllowEmptyListLinks = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.AllowEmptyListLinks = value;
        }
      }
    }

    /// <summary>
    /// Property for the passed list of columns to display for the element attributes on the main grid view.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public PropertyPage.ElementAttributeColumnList PassedAttributeColumnList
    {
      get
      {
        // The stored list is returned only until a grid exists, and after that the grid's own list
        // is returned.
        return (afGridViewBase != null) ? afGridViewBase.PassedAttributeColumnList : mPassedAttributeColumnList;
      }
      set
      {
        mPassedAttributeColumnList = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.PassedAttributeColumnList = value;
        }
      }
    }

    /// <summary>
    /// A flag indicating that this grid is in a dialog for searching a non-AFSDK based model (ie. SDN point source).
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    internal bool InSearchDialog
    {
      get
      {
        return mInSearchDialog;
      }
      set
      {
        mInSearchDialog = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.InSearchDialog = value;
        }
      }
    }

    /// <summary>
    /// Property defining to not allow any empty list links to be displayed.
    /// </summary>
    internal bool DisallowEmptyListLinks
    {
      get
      {
        return mDisallowEmptyListLinks;
      }
      set
      {
        mDisallowEmptyListLinks = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.DisallowEmptyListLinks = value;
        }
      }
    }


    /// <summary>
    /// Gets or sets a flag so that the properties window will be hidden completely (not allowed to show).
    /// </summary>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Show or hide the properties sub-window.")]
    [Category("AF")]
    public bool ShowPropertiesSubwindow
    {
      get
      {
        return mbShowPropertiesSubwindow;
      }
      set
      {
        mbShowPropertiesSubwindow = value;

        // Any change, even to the same value, schedules a new collapse-state pass.
        this.InitializeCollapseState = true;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that the properties window is collapsed on initialization.
    /// </summary>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Collapse or open the properties sub-window.")]
    [Category("AF")]
    public bool CollapsePropertiesWindow
    {
      get
      {
        return mbCollapsePropertiesWindow;
      }
      set
      {
        mbCollapsePropertiesWindow = value;
        // This marks the value as chosen by the caller, so the next collapse-state read uses it
        // instead of the saved state, unless PersistCollapseState is set.
        this.InitializeCollapseState = true;
        this.UserSetCollapseState = true;
      }
    }

    /// <summary>
    /// User set collapse state - if set by the user we do not handle the persist collapse state.
    /// </summary>
    private bool UserSetCollapseState
    {
      get
      {
        return mUserSetCollapseState;
      }
      set
      {
        mUserSetCollapseState = value;
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      base.OnPaintBackground(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
    }

    internal void UpdateTheValueField()
    {
      if (afAttributesPage != null)
      {
        afAttributesPage.UpdateTheValueField();
      }
    }

    internal bool UpdatedValuesReady 
    {
      get 
      { 
        return afGridViewBase != null ? afGridViewBase.UpdatedValuesReady : false; 
      }
    }

    internal void UpdateAFValueCache(AFAttribute attribute)
    {
      this.UpdateTheAFValueCache(attribute);
    }

    protected override void UpdateTheAFValueCache(OSIsoft.AF.Asset.AFAttribute attribute)
    {
      // Invalid attributes are ignored and never reach the grid's value cache.
      if (!AFHelper.AFValid(attribute))
        return;

      if (afGridViewBase != null)
      {
        afGridViewBase.UpdateAFValueCache(attribute);
      }
    }

    internal AFValues GetAFValues(AFAttributeList list)
    {
      if (afGridViewBase != null)
      {
        return afGridViewBase.GetAFValues(list);
      }

      return null;
    }

    /// <summary>
    /// Menu is about to open event (called before OnMenuOpening) - here the user can perform last minute changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public override void OnMenuBeforeOpening(object sender, CancelEventArgs e)
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.OnMenuBeforeOpening(sender, e);
      }
    }

    /// <summary>
    /// Menu is opening event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public override void OnMenuOpening(object sender, CancelEventArgs e)
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.OnMenuOpening(sender, e);
      }
    }

    /// <summary>
    /// Menu item clicked event.
    /// </summary>
    /// <param name="e"></param>
    public override void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.OnMenuItemClicked(sender, e);
      }
    }

    /// <summary>
    /// Menu item clicked event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    internal override void OnAfterMenuItemClicked(object sender, MenuItemClickedEventArgs e)
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.OnAfterMenuItemClicked(sender, e);
      }
    }

    /// <summary>
    /// Raises the resize event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);

      try
      {
        if (this.Font != null && this.Font.Height != mPreviousFontHeight)
        {
          // The search panel must stay at least as tall as the search box, which grows with the
          // font.
          this.splitSubGrid.Panel1MinSize = this.afSimpleSearchInputCtrl.Height;

          // Header height follows the font. For example, a font height change from 13 to 16 adds 3
          // to HeaderHeight.
          int fontGrowth = this.Font.Height - mPreviousFontHeight;
          mPreviousFontHeight = this.Font.Height;

          this.HeaderHeight += fontGrowth;
        }
      }
      catch (Exception exc)
      {

      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      try
      {
        this.splitSubGrid.Panel1MinSize = this.afSimpleSearchInputCtrl.Height;

        // Fixing Panel2 keeps the properties panel width while the control is resized, which
        // matches the right-edge distance that is stored.
        this.splitContainer.FixedPanel = FixedPanel.Panel2;
      }
      catch (Exception exc)
      {
      }

      //set the accessible name
      this.AccessibilityObject.Name = OSIsoft.AF.UI.Properties.Resources.AC_AFGridViewName;
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // Becoming visible re-applies the saved splitter and clears the page for the current
      // collection, since the width may have changed while hidden.
      if (Visible)
      {
        // Decide if we should move the splitter distance to correct
        // the total width of the form.
        UpdateSplitter();
        ClearPropertyWindow();
      }
    }

    protected bool IgnoreSplitterChange
    {
      get { return mbIgnoreSplitterChange; }
      set { mbIgnoreSplitterChange = value; }
    }

    protected void ClearAttributes()
    {
      if (afAttributesPage != null)
      {
        // Clearing also syncs read-only from this control, so a page shown later starts with the
        // current state.
        afAttributesPage.ReadOnly = ReadOnly;
        afAttributesPage.Attributes = null;

        if (afAttributesPage.Visible)
        {
          afAttributesPage.Visible = false;
        }
      }
    }

    protected void UpdateAttributePropertyWindow()
    {
      // A grid is created on demand, because the page's content is taken from its highlighted
      // rows.
      this.AddGridViewBase();

      if (afGridViewBase == null)
      {
        return;
      }

      this.AddAttributePage();

      if (afAttributesPage == null)
      {
        return;
      }

      if (this.afAttributesPage.Dock != DockStyle.Fill)
      {
        this.afAttributesPage.Dock = DockStyle.Fill;
      }

      if (!this.afAttributesPage.Visible)
      {
        this.afAttributesPage.Visible = true;
      }

      // The panel minimum leaves room for the page, the hide button, 2 pixels and a vertical
      // scroll bar. For example, 228 + 20 + 2 + 17 = 267.
      this.propertyPanel.AutoScrollMinSize = new Size(this.afAttributesPage.MinimumSize.Width, this.afAttributesPage.MinimumSize.Height);
      this.splitContainer.Panel2MinSize = this.afAttributesPage.MinimumSize.Width
                                        + this.btnHide.Width + 2
                                        + SystemInformation.VerticalScrollBarWidth;

      ArrayList arrAttributes = this.afGridViewBase.HighlightedRows(typeof(AFAttribute));

      try
      {
        // Check-out is tied to the list's parent only when the list is valid. Otherwise the page
        // keeps its previous check-out object.
        if (AFValid(this.AFList))
        {
          afAttributesPage.SetAFParentCheckOutObject(this.AFList.Parent);
        }

        // An empty selection gives an empty array, not null, so the page shows no attributes.
        object[] attributesArray = arrAttributes.ToArray();

        this.afAttributesPage.Attributes = attributesArray;
        this.afAttributesPage.AFContext = this.afGridViewBase.AFContext;
      }
      catch (Exception exc)
      {
      }
    }

    protected void ClearTemplatePropertyWindow()
    {

      if (afAttributeTemplatesPage != null)
      {
        afAttributeTemplatesPage.ReadOnly = ReadOnly;
        afAttributeTemplatesPage.AttributeTemplates = null;

        if (afAttributeTemplatesPage.Visible)
        {
          afAttributeTemplatesPage.Visible = false;
        }
      }
    }

    protected void UpdateAttributeTemplatePropertyWindow()
    {
      this.AddGridViewBase();

      if (afGridViewBase == null)
      {
        return;
      }

      this.AddAttributeTemplatesPage();

      if (afAttributeTemplatesPage == null)
      {
        return;
      }

      if (this.afAttributeTemplatesPage.Dock != DockStyle.Fill)
      {
        this.afAttributeTemplatesPage.Dock = DockStyle.Fill;
      }

      if (!this.afAttributeTemplatesPage.Visible)
      {
        this.afAttributeTemplatesPage.Visible = true;
      }

      this.propertyPanel.AutoScrollMinSize = new Size(this.afAttributeTemplatesPage.MinimumSize.Width, this.afAttributeTemplatesPage.MinimumSize.Height);
      this.splitContainer.Panel2MinSize = this.afAttributeTemplatesPage.MinimumSize.Width
                                        + this.btnHide.Width + 2
                                        + SystemInformation.VerticalScrollBarWidth;

      // call the AFGridView to retrieve the highlighted attribute templates
      List<bool> ignoreCacheOnUpdate = new List<bool>();

      ArrayList arrAttributeTemplates = afGridViewBase.HighlightedRows(typeof(AFAttributeTemplate), ref ignoreCacheOnUpdate);

      try
      {
        if (AFValid(this.AFList))
        {
          afAttributeTemplatesPage.SetAFParentCheckOutObject(this.AFList.Parent);
        }

        object[] attrArray = new object[arrAttributeTemplates.Count];
        arrAttributeTemplates.CopyTo(attrArray);

        // give the AFAttributeTemplatePage the attribute templates and the context
        this.afAttributeTemplatesPage.AttributeTemplates = attrArray;
        this.afAttributeTemplatesPage.AFContext = this.afGridViewBase.AFContext;
        this.afAttributeTemplatesPage.ReadOnly = ReadOnly;

        // If the afAttributeTemplatesPage isn't already read only, check what the GridView set.
        if (!afAttributeTemplatesPage.ReadOnly
            && ignoreCacheOnUpdate != null
            && ignoreCacheOnUpdate.Count > 0)
        {
          // If any row type says content not updatable then we better send this page as Read-Only.
          foreach (bool rowType in ignoreCacheOnUpdate)
          {
            if (rowType)
            {
              afAttributeTemplatesPage.ReadOnly = true;
              break;
            }
          }
        }
      }
      catch (Exception exc)
      {
      }
    }

    protected void ClearElementPropertyWindow()
    {
      if (afGeneralElementPage != null)
      {
        afGeneralElementPage.ReadOnly = ReadOnly;
        afGeneralElementPage.Elements = null;

        if (afGeneralElementPage.Visible)
        {
          afGeneralElementPage.Visible = false;
        }
      }
    }

    protected void UpdateElementPropertyWindow()
    {
      this.AddGridViewBase();

      if (afGridViewBase == null)
      {
        return;
      }

      this.AddElementPage();

      if (afGeneralElementPage == null)
      {
        return;
      }

      if (this.afGeneralElementPage.Dock != DockStyle.Fill)
      {
        this.afGeneralElementPage.Dock = DockStyle.Fill;
      }

      if (!this.afGeneralElementPage.Visible)
      {
        this.afGeneralElementPage.Visible = true;
      }

      this.propertyPanel.AutoScrollMinSize = new Size(this.afGeneralElementPage.MinimumSize.Width, this.afGeneralElementPage.MinimumSize.Height);
      this.splitContainer.Panel2MinSize = this.afGeneralElementPage.MinimumSize.Width
                                        + this.btnHide.Width + 2
                                        + SystemInformation.VerticalScrollBarWidth;

      // call the AFGridView to retrieve the highlighted elements
      ArrayList arrElements = afGridViewBase.HighlightedRows(typeof(AFElement));

      try
      {
        // An empty selection gives an empty array, so the page clears its fields.
        object[] elementsArray = new object[arrElements.Count];
        arrElements.CopyTo(elementsArray);

        // give the element page the elements and the context
        this.afGeneralElementPage.Elements = elementsArray;
        this.afGeneralElementPage.AFContext = this.afGridViewBase.AFContext;
      }
      catch (Exception exc)
      {
      }
    }

    /// <summary>
    /// Create an instance of and add the element page.
    /// </summary>
    protected void AddElementPage()
    {
      if (this.afGeneralElementPage == null)
      {
        this.afGeneralElementPage = new OSIsoft.AF.UI.PropertyPage.AFGeneralElementPage();

        // A freshly constructed page is never null, so the code below always runs.
        if (this.afGeneralElementPage != null)
        {
          this.propertyPanel.Controls.Add(this.afGeneralElementPage);

          this.afGeneralElementPage.Dock = System.Windows.Forms.DockStyle.Fill;
          this.afGeneralElementPage.MultiSelect = true;
          this.afGeneralElementPage.Location = new System.Drawing.Point(0, 0);
          this.afGeneralElementPage.Name = "afGeneralElementPage";
          this.afGeneralElementPage.ReadOnly = this.ReadOnly;
          this.afGeneralElementPage.Size = new System.Drawing.Size(290, 134);
          this.afGeneralElementPage.TabIndex = 1;
          this.afGeneralElementPage.Title = "General";
          this.afGeneralElementPage.DirtyChange += new DirtyChangeEventHandler(control_DirtyChange);
          this.afGeneralElementPage.GridViewParent = this;
          this.afGeneralElementPage.WriteChangesImmediately = true;
          this.afGeneralElementPage.IsSecurityReadOnly = this.IsSecurityReadOnly;
          // Edits on child pages are written at once, and their dirty changes are reported through
          // this control.
          this.afGeneralElementPage.AlwayUpdateImmediately = true;
        }
      }
    }

    /// <summary>
    /// Clean out the elements page.
    /// </summary>
    protected void RemoveElementPage()
    {
      if (this.afGeneralElementPage != null)
      {
        // The handler is detached before disposal, so a disposed page cannot raise dirty changes.
        this.afGeneralElementPage.DirtyChange -= new DirtyChangeEventHandler(control_DirtyChange);

        this.propertyPanel.Controls.Remove(this.afGeneralElementPage);

        this.afGeneralElementPage.Dispose();
        this.afGeneralElementPage = null;
      }
    }

    /// <summary>
    /// Create an instance of and add the attribute templates page.
    /// </summary>
    protected void AddAttributeTemplatesPage()
    {
      if (this.afAttributeTemplatesPage == null)
      {
        this.afAttributeTemplatesPage = new OSIsoft.AF.UI.PropertyPage.AFAttributeTemplatesPage();

        this.propertyPanel.Controls.Add(this.afAttributeTemplatesPage);

        this.afAttributeTemplatesPage.Dock = System.Windows.Forms.DockStyle.Fill;
        this.afAttributeTemplatesPage.Cursor = System.Windows.Forms.Cursors.Default;
        this.afAttributeTemplatesPage.MultiSelect = true;
        this.afAttributeTemplatesPage.Location = new System.Drawing.Point(0, 20);
        this.afAttributeTemplatesPage.Margin = new System.Windows.Forms.Padding(1);
        this.afAttributeTemplatesPage.Name = "afAttributeTemplatesPage";
        this.afAttributeTemplatesPage.ReadOnly = this.ReadOnly;
        this.afAttributeTemplatesPage.Size = new System.Drawing.Size(236, 254);
        this.afAttributeTemplatesPage.TabIndex = 1;
        this.afAttributeTemplatesPage.Title = string.Empty;
        this.afAttributeTemplatesPage.Visible = false;

        this.afAttributeTemplatesPage.DirtyChange += new DirtyChangeEventHandler(this.control_DirtyChange);
        this.afAttributeTemplatesPage.GridViewParent = this;
        this.afAttributeTemplatesPage.WriteChangesImmediately = true;
        this.afAttributeTemplatesPage.IsSecurityReadOnly = this.IsSecurityReadOnly;
        this.afAttributeTemplatesPage.AlwayUpdateImmediately = true;
      }
    }

    /// <summary>
    /// Clean out the attributes template page.
    /// </summary>
    protected void RemoveAttributeTemplatesPage()
    {
      if (this.afAttributeTemplatesPage != null)
      {
        this.afAttributeTemplatesPage.DirtyChange -= new DirtyChangeEventHandler(this.control_DirtyChange);

        this.propertyPanel.Controls.Remove(this.afAttributeTemplatesPage);

        this.afAttributeTemplatesPage.Dispose();
        this.afAttributeTemplatesPage = null;
      }
    }

    /// <summary>
    /// Create an instance of and add the attributes page.
    /// </summary>
    protected void AddAttributePage()
    {
      if (this.afAttributesPage == null)
      {
        this.afAttributesPage = new OSIsoft.AF.UI.PropertyPage.AFAttributesPage();

        this.afAttributesPage.Cursor = System.Windows.Forms.Cursors.Default;
        this.afAttributesPage.Dock = System.Windows.Forms.DockStyle.Fill;
        this.afAttributesPage.MultiSelect = true;
        this.afAttributesPage.Location = new System.Drawing.Point(0, 0);
        this.afAttributesPage.Name = "afAttributesPage";
        this.afAttributesPage.ReadOnly = this.ReadOnly;
        this.afAttributesPage.Size = new System.Drawing.Size(228, 254);
        this.afAttributesPage.TabIndex = 1;
        this.afAttributesPage.Title = string.Empty;
        this.afAttributesPage.Visible = false;

        // This page is added after its properties are set, unlike the other pages, which are added
        // first. It starts hidden until an update makes it visible.
        this.propertyPanel.Controls.Add(this.afAttributesPage);
        this.afAttributesPage.DirtyChange += new DirtyChangeEventHandler(this.control_DirtyChange);
        this.afAttributesPage.GridViewParent = this;
        this.afAttributesPage.WriteChangesImmediately = true;
        this.afAttributesPage.IsSecurityReadOnly = this.IsSecurityReadOnly;
        this.afAttributesPage.AlwayUpdateImmediately = true;
      }
    }

    /// <summary>
    /// Clean out the attributes page.
    /// </summary>
    protected void RemoveAttributePage()
    {
      if (this.afAttributesPage != null)
      {
        this.afAttributesPage.DirtyChange -= new DirtyChangeEventHandler(this.control_DirtyChange);

        this.propertyPanel.Controls.Remove(this.afAttributesPage);

        this.afAttributesPage.Dispose();
        this.afAttributesPage = null;
      }
    }

    /// <summary>
    /// Add the events from the GridViewBase.
    /// </summary>
    /// <param name="inAFGridViewBase"></param>
    protected void AddGridViewBaseEvents(AFGridViewBase inAFGridViewBase)
    {
      if (inAFGridViewBase == null)
      {
        return;
      }

      inAFGridViewBase.SettingsChange += new AFGridViewBase.SettingsChangeEventHandler(afGridViewBase_SettingsChange);
      inAFGridViewBase.SelectionChange += new AFGridViewBase.SelectionChangeEventHandler(afGridViewBase_SelectionChange);
      inAFGridViewBase.DirtyChange += new DirtyChangeEventHandler(control_DirtyChange);
      inAFGridViewBase.ItemSelected += new ItemSelectedEventHandler(afGridViewBase_ItemSelected);
      inAFGridViewBase.ItemDoubleClick += new ItemDoubleClickEventHandler(afGridViewBase_ItemDoubleClick);
      inAFGridViewBase.CollectionRedrawnEvent += new AFGridViewBase.CollectionRedrawnEventHandler(inAFGridViewBase_CollectionRedrawnEvent);
      inAFGridViewBase.ColumnVisibleChangeEvent += new AFGridViewBase.ColumnVisibleChangeEventHandler(inAFGridViewBase_ColumnVisibleChangeEvent);
      inAFGridViewBase.LoadCompleted += new LoadCompletedHandler(inAFGridViewBase_LoadCompleted);
    }

    private void inAFGridViewBase_LoadCompleted(object sender, EventArgs e)
    {
      this.OnLoadCompleted(e);
    }

    /// <summary>
    /// Remove the events from the GridViewBase.
    /// </summary>
    /// <param name="inAFGridViewBase"></param>
    protected void RemoveGridViewBaseEvents(AFGridViewBase inAFGridViewBase)
    {
      if (inAFGridViewBase == null)
      {
        return;
      }

      inAFGridViewBase.SelectionChange -= afGridViewBase_SelectionChange;
      inAFGridViewBase.DirtyChange -= control_DirtyChange;
      inAFGridViewBase.ItemSelected -= afGridViewBase_ItemSelected;
      inAFGridViewBase.ItemDoubleClick -= afGridViewBase_ItemDoubleClick;
      // Removing with a new delegate instance works because delegates to the same method on the
      // same target compare equal.
      inAFGridViewBase.CollectionRedrawnEvent -= new AFGridViewBase.CollectionRedrawnEventHandler(inAFGridViewBase_CollectionRedrawnEvent);
      inAFGridViewBase.ColumnVisibleChangeEvent -= new AFGridViewBase.ColumnVisibleChangeEventHandler(inAFGridViewBase_ColumnVisibleChangeEvent);
      inAFGridViewBase.LoadCompleted -= new LoadCompletedHandler(inAFGridViewBase_LoadCompleted);
      inAFGridViewBase.SettingsChange -= new AFGridViewBase.SettingsChangeEventHandler(afGridViewBase_SettingsChange);
    }

    /// <summary>
    /// Initialize the gridview base.
    /// </summary>
    /// <param name="inAFGridViewBase"></param>
    protected void InitializeGridViewBase(AFGridViewBase inAFGridViewBase)
    {
      if (inAFGridViewBase == null)
      {
        return;
      }

      this.splitSubGrid.Panel2.Controls.Add(inAFGridViewBase);
      inAFGridViewBase.Dock = System.Windows.Forms.DockStyle.Fill;
      inAFGridViewBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      inAFGridViewBase.Font = this.Font;
      inAFGridViewBase.Location = new System.Drawing.Point(0, 0);
      inAFGridViewBase.Margin = new System.Windows.Forms.Padding(0);
      inAFGridViewBase.Name = "inAFGridViewBase";
      inAFGridViewBase.ReadOnly = this.ReadOnly;
      inAFGridViewBase.Size = new System.Drawing.Size(263, 311);
      inAFGridViewBase.TabIndex = 0;
      inAFGridViewBase.Title = string.Empty;

      inAFGridViewBase.DoubleClickBeginsEdit = this.DoubleClickBeginsEdit;
      // The field is used because the AFSelection getter asks the grid, which is not set at this
      // point.
      inAFGridViewBase.AFSelection = this.mAFSelection;
      inAFGridViewBase.AFPath = this.AFPath;
      inAFGridViewBase.AFContext = this.AFContext;
      // Row height is scaled for DPI here. The RowHeight setter passes its value on as given.
      inAFGridViewBase.RowHeight = AFOperations.ScaleInt(this.RowHeight);
      inAFGridViewBase.HeaderHeight = this.HeaderHeight;
      inAFGridViewBase.HeaderVisible = this.HeaderVisible;
      inAFGridViewBase.ShowCategories = this.ShowCategories;
      inAFGridViewBase.ShowTemplates = this.ShowTemplates;

      inAFGridViewBase.HeaderStyle.ApplyStyle(this.HeaderStyle);
      inAFGridViewBase.RowStyle.ApplyStyle(this.RowStyle);
      inAFGridViewBase.CellStyle.ApplyStyle(this.CellStyle);

      inAFGridViewBase.GridLineColor = this.GridLineColor;
      inAFGridViewBase.GridViewParent = this;
      inAFGridViewBase.IsSecurityReadOnly = this.IsSecurityReadOnly;
      inAFGridViewBase.ContextMenuStrip = this.ContextMenuStrip;
      inAFGridViewBase.MultiSelect = this.MultiSelect;
      inAFGridViewBase.FullGroupRowSelection = this.FullGroupRowSelection;
      inAFGridViewBase.ShowWordEllipsis = this.ShowWordEllipsis;
      inAFGridViewBase.AllowDrop = this.AllowDrop;
      inAFGridViewBase.RegistryLocation = this.RegistryLocation;
      inAFGridViewBase.ShowReadOnlyBackground = this.ShowReadOnlyBackground;
      inAFGridViewBase.DisplayPathLabel = this.DisplayPathLabel;

      inAFGridViewBase.DisplayAttributeValues = this.DisplayElementAttributes;
      inAFGridViewBase.IssueOnItemSelectedImmediately = this.IssueOnItemSelectedImmediately;

      inAFGridViewBase.CategoriesBaseElementAttributesFilter = this.CategoriesElementAttributesFilter;
      inAFGridViewBase.AttributesBaseElementAttributesFilter = this.AttributesElementAttributesFilter;
      inAFGridViewBase.AllowEmptyListLinks = this.AllowEmptyListLinks;
      inAFGridViewBase.DisallowEmptyListLinks = this.DisallowEmptyListLinks;
      inAFGridViewBase.InSearchDialog = this.InSearchDialog;
      inAFGridViewBase.PassedAttributeColumnList = this.PassedAttributeColumnList;

      inAFGridViewBase.ShowPath = this.ShowPath;

      // A value set by the caller goes through the full setter. A value set only for
      // initialisation goes through the Initialize call, so it does not count as set by the user.
      if (!mUserSetShowFullPathInNameColumn)
        inAFGridViewBase.InitializeShowFullPathInNameColumn(this.ShowFullPathInNameColumn);
      else
        inAFGridViewBase.ShowFullPathInNameColumn = this.ShowFullPathInNameColumn;

      inAFGridViewBase.ShowDropDownAttributeValueColumns = this.ShowDropDownAttributeValueColumns;
      inAFGridViewBase.ShowFlatList = this.ShowFlatList;
      inAFGridViewBase.ValidColumnsToDisplay = this.ValidColumnsToDisplay;
      inAFGridViewBase.DoNotApplyGridPaging = this.DoNotApplyGridPaging;

      // Events are wired last, so settings applied during setup do not raise them back into this
      // control.
      this.AddGridViewBaseEvents(inAFGridViewBase);
    }

    /// <summary>
    /// Gridview base settings changed event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afGridViewBase_SettingsChange(object sender, SettingChangeEventArgs e)
    {
      this.OnSettingsChange(e);
    }

    /// <summary>
    /// Create an instance of and add the AFGridViewBase.
    /// </summary>
    protected void AddGridViewBase()
    {
      if (this.afGridViewBase == null)
      {
        AFGridViewBase newAFGridViewBase = new AFGridViewBase();

        // The new grid is stored only after it is fully set up, so property getters read this
        // control's stored values during setup.
        InitializeGridViewBase(newAFGridViewBase);

        this.afGridViewBase = newAFGridViewBase;
      }
    }

    /// <summary>
    /// Clean out the property window
    /// </summary>
    protected void ClearPropertyWindow()
    {
      if (afGridViewBase == null)
      {
        return;
      }

      // Clearing pages changes their visibility, which must not be taken as a user moving the
      // splitter.
      try
      {
        // Ignore any splitter changes
        SaveIgnoreSplitterChangeState(true);

        switch (afGridViewBase.CollectionIdentity)
        {
          case AFIdentity.Attributes:
          case AFIdentity.AttributeSecurityRef:
            {
              ClearAttributes();
              break;
            }
          case AFIdentity.AttributeTemplates:
            {
              //this map to AttributeTemplate
              ClearTemplatePropertyWindow();
              break;
            }
          case AFIdentity.Elements:
            {
              ClearElementPropertyWindow();
              break;
            }
          case AFIdentity.AttributeTraitSecurityRef:
            {

              break;
            }
          case AFIdentity.TraitAttributeSecurityRef:
            {

              break;
            }
          default:
            {
              break;
            }
        }
      }
      catch (Exception exc)
      {
        // nothing can fail.
      }
      finally
      {
        //We need to make sure that the sub-control isn't uninitialized.
        this.UpdateRegistryID();

        RestoreIgnoreSplitterChangeState();
      }
    }

    /// <summary>
    /// Force a redraw of the parent properties sub-window.
    /// </summary>
    internal void ForceParentPropertiesRedraw()
    {
      if (afAttributesPage != null && afAttributesPage.Visible)
      {
        afAttributesPage.ForcePropertiesRedraw();
      }

      if (afGeneralElementPage != null && afGeneralElementPage.Visible)
      {
        afGeneralElementPage.ForcePropertiesRedraw();
      }

      if (afAttributeTemplatesPage != null && afAttributeTemplatesPage.Visible)
      {
        afAttributeTemplatesPage.ForcePropertiesRedraw();
      }
    }

    /// <summary>
    /// Update the property window.
    /// </summary>
    protected void UpdatePropertyWindow()
    {
      // When the sub-window is not allowed no page is ever created, so ShowPropertiesKey opens a
      // separate properties dialog instead.
      if (!ShowPropertiesSubwindow)
      {
        return;
      }

      try
      {
        // Ignore any splitter changes
        SaveIgnoreSplitterChangeState(true);

        // Only one kind of property page is kept in the panel. The pages for other collection
        // kinds are disposed before the matching one is created or refreshed.
        switch (this.afGridViewBase.CollectionIdentity)
        {
          case AFIdentity.Attributes:
          case AFIdentity.AttributeSecurityRef:
            {
              //Lets clean-up any remains first (if any).
              RemoveElementPage();
              RemoveAttributeTemplatesPage();

              UpdateAttributePropertyWindow();
              break;
            }
          case AFIdentity.AttributeTemplates:
            {
              //Lets clean-up any remains first (if any).
              RemoveElementPage();
              RemoveAttributePage();

              UpdateAttributeTemplatePropertyWindow();
              break;
            }
          case AFIdentity.Elements:
            {
              //Lets clean-up any remains first (if any).
              RemoveAttributeTemplatesPage();
              RemoveAttributePage();

              //Update the UI
              UpdateElementPropertyWindow();
              break;
            }
          case AFIdentity.AttributeTraitSecurityRef:
            {

              break;
            }
          case AFIdentity.TraitAttributeSecurityRef:
            {

              break;
            }
          default:
            {
              break;
            }
        }
      }
      catch (Exception ex)
      {
        // nothing can fail.
      }
      finally
      {
        //We need to make sure that the sub-control isn't uninitialized.
        this.UpdateRegistryID();

        RestoreIgnoreSplitterChangeState();
      }
    }

    /// <summary>
    /// Selection change event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afGridViewBase_SelectionChange(object sender, EventArgs e)
    {
      // While a collection is being loaded the property window is not rebuilt for each selection
      // event. Subscribers are still notified.
      if (!this.Initializing)
      {
        UpdatePropertyWindow();
      }
      this.OnSelectionChange(e);
    }

    /// <summary>
    /// Gets or sets a flag so that the properties window can collapse will be remembered through application instances.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the flag indicating to persist the collapse state in the registry.")]
    [Category("AF")]
    public bool PersistCollapseState
    {
      get
      {
        return mPersistCollapseState;
      }
      set
      {
        mPersistCollapseState = value;
      }
    }


    /// <summary>
    /// Gets or sets a flag so that the row height is propagated.
    /// </summary>
    [DefaultValue(22)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the height of the row header.")]
    [Category("AF")]
    public int RowHeight
    {
      get
      {
        return mRowHeight;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.RowHeight = value;
        }
        mRowHeight = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that the header height is propagated.
    /// </summary>
    [DefaultValue(22)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the height of the header.")]
    [Category("AF")]
    public int HeaderHeight
    {
      get
      {
        return mHeaderHeight;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.HeaderHeight = value;
        }
        mHeaderHeight = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that the header visibility is propagated.
    /// </summary>
    [DefaultValue(true)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the visibility of the header.")]
    [Category("AF")]
    public bool HeaderVisible
    {
      get
      {
        return mbHeaderVisible;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.HeaderVisible = value;
        }
        mbHeaderVisible = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that the object reference types visibility is propagated.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the visibility of the reference types.")]
    [Category("AF")]
    public bool ShowReferenceTypes
    {
      get
      {
        return mbShowReferenceTypes;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.ShowReferenceTypes = value;
        }
        mbShowReferenceTypes = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that the baseElements categories visibility is propagated.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the visibility of the categories.")]
    [Category("AF")]
    public bool ShowCategories
    {
      get
      {
        return mbShowCategories;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.ShowCategories = value;
        }
        mbShowCategories = value;
      }
    }

    /// <summary>
    /// A flag indicating what the user selected to "group by" that can be used by a filter.
    /// </summary>
    internal GroupRowsBy GroupRowsByBeforeFilterApplied 
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.GroupRowsByBeforeFilterApplied : GroupRowsBy.None;
      }
      set
      {
        // This setter needs a grid to exist. With none it throws, unlike the getter, which returns
        // None.
        afGridViewBase.GroupRowsByBeforeFilterApplied = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that the baseElements templates visibility is propagated.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the visibility of the baseElements templates.")]
    [Category("AF")]
    public bool ShowTemplates
    {
      get
      {
        return mbShowTemplates;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.ShowTemplates = value;
        }
        mbShowTemplates = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag so that inherited attributes visibility is propagated.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(false)]
    [Browsable(false)]
    [Description("Gets or sets the visibility of the inherited objects.")]
    [Category("AF")]
    public bool IncludeInherited
    {
      get
      {
        return mIncludeInherited;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.IncludeInherited = value;
        }
        mIncludeInherited = value;
      }
    }

    internal bool IsMenuCommandEnabled(AFMenu.MenuCommand command)
    {
      // All commands are allowed unless inherited items are shown. Only then does the grid decide.
      if (!IncludeInherited)
        return true;

      if (afGridViewBase == null)
      {
        return true;
      }

      return afGridViewBase.IsMenuCommandEnabled(command);
    }

    /// <summary>
    /// Gets or sets a flag so that the baseElements layers visibility is propagated.
    /// </summary>
    [DefaultValue(false)]
    [Bindable(false)]
    [Browsable(false)]
    [Description("Gets or sets the visibility of the baseElements layers.")]
    [Category("AF")]
    internal bool ShowLayers
    {
      get
      {
        return mShowLayers;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.ShowLayers = value;
        }
        mShowLayers = value;
      }
    }

    public void RemoveGrouping()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.RemoveGrouping();
      }
    }

    /// <summary>
    /// Save and remove any grouping.
    /// </summary>
    protected void SaveGrouping()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.SaveGrouping();
      }
    }

    /// <summary>
    /// Gets or sets a flat so that the background color may be gotten or sert.
    /// </summary>
    [AmbientValue(typeof(DataGridViewCellStyle), "BackColor=Color [Control], ForeColor=Color [ControlText], SelectionBackColor=Color [Control], " +
                  "SelectionForeColor=Color [ControlText], Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the styles of the header.")]
    [Category("AF")]
    public DataGridViewCellStyle HeaderStyle
    {
      get { return mHeaderStyle; }
      set { mHeaderStyle = value; }
    }

    /// <summary>
    /// Resets the centent selection area Style settings to the default
    /// </summary>
    public void ResetPageHeaderStyle()
    {
      // This puts back the reference taken in the constructor, so ShouldSerializeHeaderStyle
      // returns false again. A grid that already exists does not pick up the change.
      mHeaderStyle = mDefaultHeaderStyle;
    }

    /// <summary>
    /// Checks to see if the property should be serialized
    /// </summary>
    /// <returns></returns>
    public bool ShouldSerializeHeaderStyle()
    {
      // The comparison is by reference, so an equal but separate style object still counts as
      // changed and is serialised.
      return mHeaderStyle != mDefaultHeaderStyle;
    }


    /// <summary>
    /// Gets or sets a flat so that the background color may be gotten or sert.
    /// </summary>
    [AmbientValue(typeof(DataGridViewCellStyle), "BackColor=Color [Window], ForeColor=Color [WindowText], SelectionBackColor=Color [Control], SelectionForeColor=Color [ControlText], " +
                  "Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the styles of the rows.")]
    [Category("AF")]
    public DataGridViewCellStyle RowStyle
    {
      get { return mRowStyle; }
      set { mRowStyle = value; }
    }

    /// <summary>
    /// Resets the centent selection area Style settings to the default
    /// </summary>
    public void ResetRowStyle()
    {
      mRowStyle = mDefaultRowStyle;
    }

    /// <summary>
    /// Checks to see if the property should be serialized
    /// </summary>
    /// <returns></returns>
    public bool ShouldSerializeRowStyle()
    {
      // The comparison is by reference, so an equal but separate style object still counts as
      // changed and is serialised.
      return mRowStyle != mDefaultRowStyle;
    }


    /// <summary>
    /// Gets or sets a flat so that the background color may be gotten or sert.
    /// </summary>
    [AmbientValue(typeof(DataGridViewCellStyle), "BackColor=Color [Window], ForeColor=Color [WindowText], SelectionBackColor=Color [Highlight], SelectionForeColor=Color [HighlightText], " +
                  "Font=[Font: Name=Microsoft Sans Serif, Size=8.25, Units=3, GdiCharSet=0, GdiVerticalFont=False], WrapMode=False, Alignment=MiddleLeft")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the styles of the cells.")]
    [Category("AF")]
    public DataGridViewCellStyle CellStyle
    {
      get { return mCellStyle; }
      set { mCellStyle = value; }
    }

    /// <summary>
    /// Resets the centent selection area Style settings to the default
    /// </summary>
    public void ResetCellStyle()
    {
      mCellStyle = mDefaultCellStyle;
    }

    /// <summary>
    /// Checks to see if the property should be serialized
    /// </summary>
    /// <returns></returns>
    public bool ShouldSerializeCellStyle()
    {
      // The comparison is by reference, so an equal but separate style object still counts as
      // changed and is serialised.
      return mCellStyle != mDefaultCellStyle;
    }

    /// <summary>
    /// Gets or sets a flat so that the background color may be gotten or sert.
    /// </summary>
    [DefaultValue(typeof(Color), "DarkGray")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Gets or sets the color of the grid lines.")]
    [Category("AF")]
    public Color GridLineColor
    {
      get
      {
        return mGridLineColor;
      }
      set
      {
        if (afGridViewBase != null)
        {
          afGridViewBase.GridLineColor = value;
        }
        mGridLineColor = value;
      }
    }

    /// <summary>
    /// Sets or gets a flag to keep track of the grid regidty location.
    /// </summary>
    [DefaultValue("")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Location to persist grid data in the registry.")]
    [Category("AF")]
    public string RegistryLocation
    {
      get
      {
        return mRegistryLocation;
      }
      set
      {
        mRegistryLocation = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.RegistryLocation = value;
        }
      }
    }

    /// <summary>
    /// Method to set the AF collection used in the grid view.
    /// </summary>
    /// <param name="afList"></param>
    public void SetAFCollection(IAFList afList, object afcontext, string afpath, object affilter)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        // Pages are cleared before the list changes, while CollectionIdentity still describes the
        // old collection.
        ClearPropertyWindow();

        this.afSimpleSearchInputCtrl.ResetSearch();

        this.SaveInitializingState(true);

        this.AFList = afList;

        // Zero stands for no identity when the list is not valid, and then none of the checks
        // below match.
        AFIdentity listIdentity = AFValid(this.AFList) ? AFList.Identity : 0;
        AFIdentity listItemIdentity = AFValid(this.AFList) ? AFList.ItemIdentity : 0;

        bool isSearchResult = listIdentity == AFIdentity.SearchResult
                           || listIdentity == AFIdentity.SearchResultSecurity;
        bool isEventFrameItemType = listItemIdentity == AFIdentity.EventFrame
                                 || listItemIdentity == AFIdentity.EventFrameSearch;
        bool isAFObjectItemType = listItemIdentity == AFIdentity.AFObject
                               || listItemIdentity == AFIdentity.AFObjectSecurity;

        // The maximum-query-size option appears only for event-frame lists that are not search
        // results.
        bool setMaximumQuerySize = !isSearchResult && isEventFrameItemType;
        // Include-children is offered for non-search event-frame lists. It is offered for
        // event-frame search results only when that option is enabled. For AFObject lists it is
        // offered when they are not search results, or when the option is enabled. For example, an
        // AFObject search result with the option off gets neither menu item.
        bool setIncludeChildren = setMaximumQuerySize
                               || (ShowIncludeChildrenOptionForSearchResults && (isEventFrameItemType || listItemIdentity == AFIdentity.EventFrameSecurity))
                               || ((ShowIncludeChildrenOptionForSearchResults || !isSearchResult) && isAFObjectItemType);

        this.afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = setIncludeChildren;
        this.afSimpleSearchInputCtrl.AddSetMaximumQuerySizeToMenu = setMaximumQuerySize;

        this.AFObject = afList;

        if (this.AFObject != null)
        {
          UpdateSplitter();
        }

        // If no collapse pass is pending, one is scheduled only when the sub-window is not
        // allowed, so the panel is forced shut. If one is pending, setting it again schedules
        // another post-process pass.
        if (!this.InitializeCollapseState)
        {
          this.InitializeCollapseState = !this.ShowPropertiesSubwindow;
        }
        else
        {
          this.InitializeCollapseState = true;
        }

        AddGridViewBase();

        if (afGridViewBase != null)
        {
          afGridViewBase.SetAFCollection(afList, afcontext, afpath, affilter);

          // do we have data?
          if (AFValid(afList) && afList.Count == 0)
          {
            UpdatePropertyWindow();
          }

          // Loading a new collection removes any filter still applied to the grid.
          this.afGridViewBase.RowFilter = string.Empty;
        }

        // Hiding wins over showing. The search panel is open only when ShowSearchControl is true
        // and HideSearchControl is false.
        this.splitSubGrid.Panel1Collapsed = this.HideSearchControl ? true : !this.ShowSearchControl;
      }
      finally
      {
        // This runs even on failure, so the initializing state, the cursor and the deferred label
        // and cancel work are always put back or scheduled.
        RestoreInitializingState();
        this.SetDelayedSetSearchLabel();

        Cursor = Cursors.Default;
        // Setting true schedules a post-process pass, which clears ignore-cancel on the attribute
        // and template pages.
        UpdateIgnoreCancel = true;
      }
    }

    private void AddCollection(AFNamedCollectionList<AFBaseElement> collection, IAFList children)
    {
      if (collection == null || children == null)
      {
        return;
      }

      // Invalid children and children already present are skipped, so a repeated child is added
      // only once.
      foreach (AFBaseElement currentChild in children)
      {
        if (AFValid(currentChild))
        {
          if (!collection.Contains(currentChild))
          {
            collection.Add(currentChild);
          }
        }
      }
    }

    /// <summary>
    /// This returns the parent first, then its direct children, with no duplicates. An invalid
    /// parent gives an empty list, and a parent of any other type gives only an empty list bound to
    /// that parent.
    /// </summary>
    private AFNamedCollectionList<AFBaseElement> AddBaseElements(AFObject parent)
    {
      if (!AFValid(parent))
      {
        return new AFNamedCollectionList<AFBaseElement>();
      }

      AFNamedCollectionList<AFBaseElement> collection = null;

      collection = new AFNamedCollectionList<AFBaseElement>(parent);

      AFElement element = parent as AFElement;
      if (element != null)
      {
        if (!collection.Contains(element))
        {
          collection.Add(element);
        }

        AddCollection(collection, element.Elements);

        return collection;
      }

      AFModel model = parent as AFModel;
      if (model != null)
      {
        if (!collection.Contains(model))
        {
          collection.Add(model);
        }

        AddCollection(collection, model.Elements);

        return collection;
      }

      AFCase analysisCase = parent as AFCase;
      if (analysisCase != null)
      {
        if (!collection.Contains(analysisCase))
        {
          collection.Add(analysisCase);
        }

        AddCollection(collection, analysisCase.Elements);

        return collection;
      }

      AFEventFrame eventFrame = parent as AFEventFrame;
      if (eventFrame != null)
      {
        if (!collection.Contains(eventFrame))
        {
          collection.Add(eventFrame);
        }

        // An event frame lists its child event frames and then its referenced elements. An item
        // found in both appears once.
        AddCollection(collection, eventFrame.EventFrames);
        AddCollection(collection, eventFrame.ReferencedElements);

        return collection;
      }

      return collection;
    }

    /// <summary>
    /// Method to set the AF collection used in the grid view.
    /// </summary>
    internal void SetAttributeValueParent(AFObject parent, object afcontext, string afpath, object affilter)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        ClearPropertyWindow();

        this.afSimpleSearchInputCtrl.ResetSearch();

        this.SaveInitializingState(true);

        IAFList listItems = AddBaseElements(parent);

        this.AFList = listItems;

        AFIdentity listIdentity = AFValid(this.AFList) ? AFList.Identity : 0;

        this.afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = false;
        this.afSimpleSearchInputCtrl.AddSetMaximumQuerySizeToMenu = false;

        this.AFObject = parent;

        if (this.AFObject != null)
        {
          UpdateSplitter();
        }

        if (!this.InitializeCollapseState)
        {
          this.InitializeCollapseState = !this.ShowPropertiesSubwindow;
        }
        else
        {
          this.InitializeCollapseState = true;
        }

        AddGridViewBase();

        if (afGridViewBase != null)
        {
          // An empty element list is passed as all nulls, so the grid shows nothing instead of an
          // empty collection bound to this parent.
          if (listItems != null && listItems.Count > 0)
          {
            afGridViewBase.SetAFCollection(listItems, afcontext, afpath, affilter);
          }
          else
          {
            afGridViewBase.SetAFCollection(null, null, null, null);
          }

          // do we have data?
          if (AFValid(listItems) && listItems.Count == 0)
          {
            UpdatePropertyWindow();
          }

          this.afGridViewBase.RowFilter = string.Empty;
        }

        this.splitSubGrid.Panel1Collapsed = this.HideSearchControl ? true : !this.ShowSearchControl;
      }
      finally
      {
        RestoreInitializingState();
        this.SetDelayedSetSearchLabel();

        Cursor = Cursors.Default;
        UpdateIgnoreCancel = true;
      }
    }

    private void SetDelayedSetSearchLabel()
    {
      // The label reads Search when the grid searches and Filter when it only filters. Assigning a
      // non-null value schedules the post-process pass that applies it.
      this.DelayedSetSearchLabel = 
        (afGridViewBase != null && afGridViewBase.SearchFilterType)
                                ? OSIsoft.AF.UI.Properties.Resources.LABEL_Search
                                : OSIsoft.AF.UI.Properties.Resources.LABEL_Filter;
    }
    /// <summary>
    /// Method to set the class with an extended properties object.
    /// </summary>
    /// <param name="parent"></param>
    public void SetExtendedProperties(AFObject parent)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        this.afSimpleSearchInputCtrl.ResetSearch();

        this.SaveInitializingState(true);

        this.AFList = null;
        this.afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = false;

        this.AFObject = parent;

        if (this.AFObject != null)
        {
          UpdateSplitter();
        }

        if (!this.InitializeCollapseState)
        {
          this.InitializeCollapseState = !this.ShowPropertiesSubwindow;
        }

        AddGridViewBase();

        if (afGridViewBase != null)
        {
          afGridViewBase.SetExtendedProperties(parent);
          this.afGridViewBase.RowFilter = string.Empty;
        }

        this.splitSubGrid.Panel1Collapsed = this.HideSearchControl ? true : !this.ShowSearchControl;
      }
      finally
      {
        RestoreInitializingState();

        Cursor = Cursors.Default;
        UpdateIgnoreCancel = true;
      }
    }


    /// <summary>
    /// Method to set the class with an AFAnnotations so that it can display AF SDK object annotations.
    /// </summary>
    /// <param name="parent"></param>
    public void SetAnnotations(AFObject parent)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        this.afSimpleSearchInputCtrl.ResetSearch();

        this.SaveInitializingState(true);

        this.AFList = null;
        this.afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = false;

        this.AFObject = parent;

        // The annotation page is read-only when the current object does not allow creating
        // annotations.
        IsSecurityReadOnly = !AFHelper.CanCreateAnnotation(this.AFObject);

        if (this.AFObject != null)
        {
          UpdateSplitter();
        }

        if (!this.InitializeCollapseState)
        {
          this.InitializeCollapseState = !this.ShowPropertiesSubwindow;
        }

        AddGridViewBase();

        if (afGridViewBase != null)
        {
          afGridViewBase.SetAnnotations(parent);
          this.afGridViewBase.RowFilter = string.Empty;
        }

        this.splitSubGrid.Panel1Collapsed = this.HideSearchControl ? true : !this.ShowSearchControl;
      }
      finally
      {
        RestoreInitializingState();

        Cursor = Cursors.Default;
        UpdateIgnoreCancel = true;
      }
    }

    public void SetTraits(AFObject parent)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        this.afSimpleSearchInputCtrl.ResetSearch();

        this.SaveInitializingState(true);

        this.AFList = null;
        this.afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = false;

        this.AFObject = parent;

        if (this.AFObject != null)
        {
          UpdateSplitter();
        }

        if (!this.InitializeCollapseState)
        {
          this.InitializeCollapseState = !this.ShowPropertiesSubwindow;
        }

        AddGridViewBase();

        if (afGridViewBase != null)
        {
          // AFContext must hold a trait class here. Any other non-null context makes this cast
          // throw.
          afGridViewBase.SetTraits(parent, (AFAttributeTraitClass)this.AFContext);
          this.afGridViewBase.RowFilter = string.Empty;
        }

        this.splitSubGrid.Panel1Collapsed = this.HideSearchControl ? true : !this.ShowSearchControl;
      }
      finally
      {
        RestoreInitializingState();

        Cursor = Cursors.Default;
        UpdateIgnoreCancel = true;
      }
    }

    internal void DeleteUnusedTempTraitAttributes(bool deleteAll)
    {
      afGridViewBase.DeleteUnusedTempTraitAttributes(deleteAll);
    }

    internal void AddTrait(AFAttributeTrait trait)
    {
      afGridViewBase.AddTrait(trait);
    }

    internal string TraitContext
    {
      get { return mTraitContext; }
      set { mTraitContext = value; }
    }

    /// <summary>
    /// Method to set the AF search used in the grid view.
    /// </summary>
    /// <param name="search"></param>
    public void SetAFSearchBase(AFSearchBase search, object afcontext, string afpath, object affilter)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        ClearPropertyWindow();

        this.afSimpleSearchInputCtrl.ResetSearch();

        this.SaveInitializingState(true);

        IAFList list = (search != null) ? search.SearchResults : null;
        this.AFList = list;

        AFIdentity listItemIdentity = AFValid(this.AFList) ? AFList.ItemIdentity : 0;

        bool isEventFrameOrDerived = listItemIdentity == AFIdentity.EventFrame
                                  || listItemIdentity == AFIdentity.EventFrameSearch
                                  || listItemIdentity == AFIdentity.EventFrameSecurity;
        bool isAFObjectItemType = listItemIdentity == AFIdentity.AFObject
                               || listItemIdentity == AFIdentity.AFObjectSecurity;

        // Include-children is offered for event-frame results only when that option is enabled,
        // but always for valid AFObject results.
        this.afSimpleSearchInputCtrl.AddIncludeChildrenToMenu = 
          (this.ShowIncludeChildrenOptionForSearchResults && isEventFrameOrDerived) 
          || AFValid(this.AFList) && isAFObjectItemType;

        // Security event-frame results never get the maximum-query-size option.
        this.afSimpleSearchInputCtrl.AddSetMaximumQuerySizeToMenu = isEventFrameOrDerived && AFValid(this.AFList) && listItemIdentity != AFIdentity.EventFrameSecurity;

        this.AFObject = search;

        if (this.AFObject != null)
        {
          UpdateSplitter();
        }

        if (!this.InitializeCollapseState)
        {
          this.InitializeCollapseState = !this.ShowPropertiesSubwindow;
        }

        AddGridViewBase();

        if (afGridViewBase != null)
        {
          afGridViewBase.SetAFSearchBase(search, afcontext, afpath, affilter);

          // do we have data?
          if (AFValid(list) && list.Count == 0)
          {
            UpdatePropertyWindow();
          }

          this.afGridViewBase.RowFilter = string.Empty;
        }

        this.splitSubGrid.Panel1Collapsed = this.HideSearchControl ? true : !this.ShowSearchControl;
      }
      finally
      {
        RestoreInitializingState();
        SetDelayedSetSearchLabel();

        Cursor = Cursors.Default;
        UpdateIgnoreCancel = true;
      }
    }


    public void SetAnalysisRule(AFAnalysisRule analysisRule, AFUIRuleType allowedRuleType, object afcontext, string afpath, object affilter)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        this.SaveInitializingState(true);
        // Rule views never show the properties panel. Because of this setting, the
        // UpdatePropertyWindow calls below return at once.
        this.ShowPropertiesSubwindow = false;

        AddGridViewBase();

        this.AFList = null;

        if (afGridViewBase != null)
        {
          afGridViewBase.SetAnalysisRule(analysisRule, allowedRuleType, afcontext, afpath, affilter);
          UpdatePropertyWindow();

          this.afGridViewBase.RowFilter = string.Empty;
        }

        UpdatePropertyWindow();
      }
      finally
      {
        RestoreInitializingState();

        Cursor = Cursors.Default;
      }
    }


    public void SetTimeRule(AFTimeRule timeRule, object afcontext, string afpath, object affilter)
    {
      try
      {
        Cursor = Cursors.WaitCursor;

        this.SaveInitializingState(true);
        this.ShowPropertiesSubwindow = false;

        AddGridViewBase();

        this.AFList = null;

        if (afGridViewBase != null)
        {
          afGridViewBase.SetTimeRule(timeRule, afcontext, afpath, affilter);
          UpdatePropertyWindow();

          this.afGridViewBase.RowFilter = string.Empty;
        }

        UpdatePropertyWindow();
      }
      finally
      {
        RestoreInitializingState();

        Cursor = Cursors.Default;
      }
    }


    public void MoveAnalysisRuleUp()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.MoveAnalysisRuleUp();
      }
    }
    public void MoveAnalysisRuleDown()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.MoveAnalysisRuleDown();
      }
    }
    public bool MoveAnalysisRuleUpAllowed
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.MoveAnalysisRuleUpAllowed : false;
      }
    }
    public bool MoveAnalysisRuleDownAllowed
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.MoveAnalysisRuleDownAllowed : false;
      }
    }
    public bool PlugInSettingsEnabled
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.PlugInSettingsEnabled : false;
      }
    }
    public void ShowSettings()
    {
      if (afGridViewBase != null)
      {
        afGridViewBase.ShowSettings();
      }
    }




    public bool DeleteEnabled
    {
      get
      {
        return (afGridViewBase != null) ? afGridViewBase.DeleteEnabled : false;
      }
    }

    internal bool GetSecurityReadOnly(object inObj)
    {
      // A null argument checks the control's own AFObject.
      if(inObj == null)
      {
        inObj = AFObject;
      }

      return this.IsTheSecurityReadOnly(inObj);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public override object AFObject
    {
      get
      {
        // The base value is set even when a grid exists. This keeps it available if the grid is
        // replaced, although the getter reads the grid first.
        return (afGridViewBase != null) ? afGridViewBase.AFObject : base.AFObject;
      }
      set
      {
        base.AFObject = value;

        if (afGridViewBase != null)
        {
          afGridViewBase.AFObject = value;
        }
      }
    }

    /// <summary>
    /// Flag to display the search control
    /// </summary>
    [DefaultValue(false)]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Flag to display the search control")]
    [Category("AF")]
    public bool ShowSearchControl
    {
      get { return mShowSearchControl; }
      set
      {
        mShowSearchControl = value;
        // HideSearchControl overrides this, so setting true does not open the panel while it is
        // hidden.
        this.splitSubGrid.Panel1Collapsed = !value || this.mHideSearchControl;
      }
    }

    /// <summary>
    /// Sets or gets a flag to keep track of the grid regidty location for searching.
    /// </summary>
    [DefaultValue("")]
    [Bindable(true)]
    [Browsable(true)]
    [Description("Name to use for storing search information in the registry. If the collection is an AF SDK type then string is not needed unless an override is desired.")]
    [Category("AF")]
    public string SearchRegistryName
    {
      get
      {
        return mSearchRegistryName;
      }
      set
      {
        mSearchRegistryName = value;
      }
    }

    protected string DelayedSetSearchLabel
    {
      get { return mDelayedSetSearchLabel; }
      set 
      { 
        mDelayedSetSearchLabel = value;

        // Only a non-null label schedules work, and the post-process pass sets the field back to
        // null once it is applied.
        if (value != null)
        {
          this.SetPostProcessEvent();
        }
      }
    }

    /// <summary>
    /// Show the properties window.
    /// </summary>
    private void ShowThePropertiesWindow()
    {
      // The state is read before expanding. A panel opened for the first time, with no distance
      // applied yet, needs a second splitter update once it is visible.
      bool bCollapsed = this.splitContainer.Panel2Collapsed;
      try
      {
        // Ignore any splitter changes
        SaveIgnoreSplitterChangeState(true);
        // The show strip is hidden before Panel2 expands. UpdateSplitter returns early while the
        // strip is visible.
        SetPanelShowVisiblity(false);
        splitContainer.Panel2Collapsed = false;
        btnHide.Visible = true;
        UpdateSplitter();
        SavePropertiesWindowState(false);
      }
      catch (Exception exc)
      {
        //nothing can fail - best effort to open and save the state.
      }
      finally
      {
        RestoreIgnoreSplitterChangeState();
      }

      if (bCollapsed && !mbDistanceInitialized)
      {
        UpdateSplitter();
      }
    }

    /// <summary>
    /// Button show - expand the properties sub-window.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnShow_Click(object sender, EventArgs e)
    {
      this.ShowThePropertiesWindow();
    }

    /// <summary>
    /// Set the tool tip for the button.
    /// </summary>
    protected void SetBtnShowToolTip(string newToolTip)
    {
      toolTip.SetToolTip(btnShow, newToolTip);
    }

    /// <summary>
    /// Collapse the properties sub-window.
    /// </summary>
    private void HideThePropertiesWindow()
    {
      // Collapse the bottom panel
      splitContainer.Panel2Collapsed = true;
      SetPanelShowVisiblity(true);
      btnHide.Visible = false;
      SavePropertiesWindowState(true);
    }

    /// <summary>
    /// Window hide - collapse the panel.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnHide_Click(object sender, EventArgs e)
    {
      this.HideThePropertiesWindow();
    }

    /// <summary>
    /// Toggles the properties sub-window.
    /// </summary>
    /// <param name="bCollapse"></param>
    protected void CollapseThePropertiesWindow(bool bCollapse)
    {
      if (ShowPropertiesSubwindow)
      {
        // Each branch acts only when the panel is in the opposite state and the matching button is
        // enabled. The requested state is still saved when no toggle happens.
        if (!bCollapse
          && splitContainer.Panel2Collapsed
          && btnShow.Enabled)
        {
          ShowThePropertiesWindow();
        }
        else if (bCollapse
               && !splitContainer.Panel2Collapsed
               && btnHide.Enabled)
        {
          HideThePropertiesWindow();
        }

        SavePropertiesWindowState(bCollapse);
      }
    }

    /// <summary>
    /// Toggles the properties sub-window if just the Alt-Enter keys are pressed.
    /// </summary>
    /// <param name="keyData"></param>
    /// <returns></returns>
    protected bool ShowPropertiesKey(Keys keyData)
    {
      // This fires only for Enter with Alt alone. Ctrl+Alt+Enter and similar combinations pass
      // through.
      if (StripModifierKeys(keyData) == Keys.Enter
        && ModifierKeys == Keys.Alt)
      {
        // Without a properties panel, Alt+Enter opens a separate properties dialog for the
        // selection. Inherited read-only rows force it read-only even when the grid is editable.
        if (!ShowPropertiesSubwindow)
        {
          try
          {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            object selection = AFSelection;

            if (selection != null)
            {
              bool readOnly = ReadOnly || IsSecurityReadOnly;

              if (IncludeInherited
                && (!readOnly)
                && (afGridViewBase != null))
              {
                readOnly = afGridViewBase.ReadOnlyHighligtedRowsExist();
              }

              AFOperations.ShowProperties(this, selection, AFContext, AFPath, AFFilter, readOnly);
            }
          }
          catch (Exception ex)
          {
            // nothing can fail
          }
          finally
          {
            Cursor = System.Windows.Forms.Cursors.Default;
          }
        }
        else
        {
          CollapseThePropertiesWindow(!splitContainer.Panel2Collapsed);
        }

        // The key counts as handled even when there is no selection or the dialog fails, so it
        // does not reach other handlers.
        return true;
      }
      return false;
    }

    /// <summary>
    /// Handle the properties key before the dialog processing.
    /// </summary>
    /// <param name="keyData"></param>
    /// <returns></returns>
    [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
    protected override bool ProcessDialogKey(Keys keyData)
    {
      // The same check runs from ProcessCmdKey. Whichever sees the key first handles it and stops
      // further processing.
      if (ShowPropertiesKey(keyData))
      {
        return true;
      }

      // Let base class have a chance to handle this.
      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Process the command key.
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="keyData"></param>
    /// <returns></returns>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (ShowPropertiesKey(keyData))
      {
        return true;
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    public override void ClearAllPendingEvents()
    {
      base.ClearAllPendingEvents();

      if (afGridViewBase != null && afGridViewBase.Visible)
      {
        afGridViewBase.ClearAllPendingEvents();
      }

      if (afAttributesPage != null && afAttributesPage.Visible)
      {
        afAttributesPage.ClearAllPendingEvents();
      }

      if (afAttributeTemplatesPage != null && afAttributeTemplatesPage.Visible)
      {
        afAttributeTemplatesPage.ClearAllPendingEvents();
      }

      if (afGeneralElementPage != null && afGeneralElementPage.Visible)
      {
        afGeneralElementPage.ClearAllPendingEvents();
      }
    }

    /// <summary>
    /// Gets the base registry string.
    /// </summary>
    /// <value>The registry string.</value>
    protected override string BaseRegistryString
    {
      get
      {
        // The string is built once and cached. Later changes to AFObject or RegistryID do not
        // change it unless mBaseRegistryString is cleared.
        if (string.IsNullOrEmpty(mBaseRegistryString))
        {
          string sRegistryString = string.Empty;
          if (AFObject != null)
          {
            // The string takes the form "<RegistryID>_<base>_<identity>", and each part is left
            // out when its value is empty or null.
            sRegistryString = string.Format(CultureInfo.InvariantCulture,
                                            "{0}_{1}",
                                            base.BaseRegistryString,
                                            AFHelper.GetIdentity(AFObject));
          }
          else
          {
            sRegistryString = base.BaseRegistryString;
          }

          if (!string.IsNullOrEmpty(RegistryID))
          {
            mBaseRegistryString = RegistryID + "_" + sRegistryString;
          }
          else
          {
            mBaseRegistryString = sRegistryString;
          }
        }

        return mBaseRegistryString;
      }
    }

    protected void SetPanelShowVisiblity(bool bVisible)
    {
      try
      {
        // Ignore any splitter changes
        SaveIgnoreSplitterChangeState(true);
        // Showing or hiding the strip relayouts the split container, which must not be saved as a
        // user splitter move.
        panelShow.Visible = bVisible;
      }
      catch (Exception exc)
      {
        //nothing can fail - best effort to open and save the state.
      }
      finally
      {
        RestoreIgnoreSplitterChangeState();
      }
    }

    /// <summary>
    /// Method to update the splitter distance.  First we need to check
    /// if our distance from the width makes the Minimum size fail and then
    /// set the splitter distance appropriately.
    /// </summary>
    /// <param name="distance">New splitter distance.</param>
    protected void SetSplitterDistance(int distance)
    {
      // The stored value counts back from the right edge, so it is turned into a left-panel width
      // first. For example, Width 800 and a stored 250 give 550. If the properties panel needs
      // 600, the cap of 800 - 600 = 200 wins. The result is never below 1, even when the control
      // is narrower than the panel's minimum.
      if (IsHandleCreated)
      {
        distance = Width - distance;
        Size minSize = GetMinimumSize();

        // Adjust the distance to allow for the minimum size of the properties panel (minSize
        // also counts the grid, which is the left panel itself)
        distance = Math.Min(Width - splitContainer.Panel2MinSize, distance);

        // Make sure the distance is greater than 0
        distance = Math.Max(1, distance);

        // A collapsed Panel2 cannot take a splitter distance, so the clamped value is only
        // remembered. It is applied when the panel is shown again through UpdateSplitter.
        if (!splitContainer.Panel2Collapsed)
        {
          // Adjust the splitter
          splitContainer.SplitterDistance = distance;
        }
        else
        {
          // Save the increased distance and no need to save it to registry since adding panel2 to view sll update the registry
          SaveSplitterDistance(distance);
        }
      }
    }

    /// <summary>
    /// Update the distance between the top and bottom panels according to the
    /// total width of the child control.
    /// </summary>
    protected void UpdateSplitter()
    {
      // Sanity check
      if (!this.IsHandleCreated)
      {
        return;
      }

      // Make sure we check for a change of width
      if (IgnoreSplitterChange)
      {
        return;
      }

      // While a collapse-state pass is pending the layout is not final. ExecutePostProcessEvent
      // clears the flag before it calls here, so this call is not lost.
      if (InitializeCollapseState)
      {
        return;
      }

      if (panelShow.Visible)
      {
        // we can't set the distance unless the bottom panel is visible
        //  So, save the distance until the bottom panel is visible
        return;
      }

      try
      {
        // Ignore any splitter changes
        SaveIgnoreSplitterChangeState(true);

        // If there is no stored width then use the current width
        int backup = UserSettings.GetInt(BaseRegistryString, ksSplitterDistance, SplitterDistance);
        SetSplitterDistance(backup);

        // ShowThePropertiesWindow reads this to decide whether a second splitter update is needed
        // after the panel first expands.
        mbDistanceInitialized = true;

      }
      catch
      {
        // nothing can fail - best effort to update
      }
      finally
      {
        RestoreIgnoreSplitterChangeState();
      }
    }

    /// <summary>
    /// Save the window state (collapse or not)
    /// </summary>
    /// <param name="bCollapsed"></param>
    protected void SavePropertiesWindowState(bool bCollapsed)
    {
      // Without a handle, BaseRegistryString may be built before AFObject is known, so nothing is
      // written.
      if (!this.IsHandleCreated)
      {
        return;
      }

      try
      {
        UserSettings.SaveBool(BaseRegistryString, ksPropertiesState, bCollapsed);
      }
      catch (Exception exc)
      {
        // we silently catch this exception
      }
    }

    protected bool GetPropertiesWindowState()
    {
      bool bState = CollapsePropertiesWindow;

      try
      {
        // If the user set the collapse state we do not handle the persist collapse state.
        if (UserSetCollapseState && !PersistCollapseState)
        {
          UserSetCollapseState = false;
        }
        else
        {
          // If nothing is saved yet, the current CollapsePropertiesWindow value is used.
          bState = UserSettings.GetBool(BaseRegistryString, ksPropertiesState, bState);
        }
      }
      catch (Exception exc)
      {
        // we silently catch this exception  
      }

      return bState;
    }

    /// <summary>
    /// Save the distance for the windows to registry
    /// </summary>
    protected void SaveDistanceToRegistry()
    {
      // Make sure we do this to registry and for only the columns that we save selected
      if (!this.IsHandleCreated)
      {
        return;
      }

      try
      {
        // Zero means no splitter position has been recorded yet, so nothing is written and any
        // earlier saved value stays.
        if (SplitterDistance > 0)
        {
          // Save by the increased width of the user control so that future width
          // change will stop saving.
          int distance = Width - SplitterDistance;
          // Just to make sure, we don't save a negative number due to race conditions
          distance = Math.Max(distance, 0);
          UserSettings.SaveInt(BaseRegistryString, ksSplitterDistance, distance);
        }
      }
      catch (Exception exc)
      {
        // do nothing we will continue to shutdown gracefully.
      }
    }

    /// <summary>
    /// Set the splitter width for the user control.  This is the
    /// distance from the right edge of the control to the left edge
    /// of the splitter.
    /// </summary>
    protected int SplitterDistance
    {
      get { return mSplitterDistance; }
      set { mSplitterDistance = value; }
    }

    /// <summary>
    /// Event handler for splitter move that saves the distance.
    /// </summary>
    /// <param name="sender">Object performing this function.</param>
    /// <param name="e">Splitter event arguments.</param>
    private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
    {
      if (IgnoreSplitterChange)
      {
        return;
      }
      SaveSplitterDistance(splitContainer.SplitterDistance);
    }

    /// <summary>
    /// Save the distance set by the splitter.
    /// </summary>
    /// <param name="distance"></param>
    private void SaveSplitterDistance(int distance)
    {
      // SplitterMoved passes the left-panel width taken from the split container, and
      // SetSplitterDistance passes a value it has already clamped. Both are kept here and stored
      // as Width minus this value.
      SplitterDistance = distance;
      SaveDistanceToRegistry();
    }

    /// <summary>
    /// Stack/push the flag that lets us know that we want to ignore changes.
    /// </summary>
    protected void SaveIgnoreSplitterChangeState(bool bIgnoreSplitterChange)
    {
      // The ignore flags form a stack with the newest entry at index 0. Every Save must be matched
      // by a Restore in a finally block, or the flag stays set and later splitter moves are no
      // longer saved.
      mIgnoreSplitterChangeStates.Insert(0, IgnoreSplitterChange);
      IgnoreSplitterChange = bIgnoreSplitterChange;
    }

    /// <summary>
    /// Unstack/pop the flag that lets us know that we may want to ignore changes.
    /// </summary>
    protected void RestoreIgnoreSplitterChangeState()
    {
      // An unmatched Restore on an empty stack does nothing and leaves the current flag as it is.
      if (mIgnoreSplitterChangeStates.Count > 0)
      {
        IgnoreSplitterChange = mIgnoreSplitterChangeStates[0];
        mIgnoreSplitterChangeStates.RemoveAt(0);
      }
    }

    /// <summary>
    /// Flag showing that you are setup to search.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Bindable(false)]
    [Browsable(false)]
    public bool Searching
    {
      get { return mbSearching; }
    }

    /// <summary>
    /// Property to get the AF list type.
    /// </summary>
    protected AFIdentity CollectionIdentity
    {
      get
      {
        return AFValid(this.AFList) ? this.AFList.Identity : 0;
      }
    }

    /// <summary>
    /// Event for when the search control clears the filter.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afSimpleSearchInputCtrl_SearchCleared(object sender, System.EventArgs e)
    {
      if (afGridViewBase != null)
      {
        // All rows are shown again before subscribers hear that searching has stopped.
        afGridViewBase.RestoreRowsVisibility();
      }
      OnSearchChanged(new SearchChangeEventArgs(false));
    }

    internal bool IncludingChildren
    {
      get
      {
        // This is true when the box is checked, or whenever the search-results option is enabled,
        // even if the box is clear.
        return (IncludeChildren || ShowIncludeChildrenOptionForSearchResults);
      }
    }

    protected bool IncludeChildren
    {
      get 
      {
        return afSimpleSearchInputCtrl.IncludeChildrenChecked;
      }
      set
      {
        afSimpleSearchInputCtrl.IncludeChildrenChecked = value;
      }
    }

    /// <summary>
    /// Routine to apply the filter.
    /// </summary>
    protected void ApplyFilter()
    {
      try
      {
        Cursor = System.Windows.Forms.Cursors.WaitCursor;

        // We have to save the grouping info because when you are changing the
        // row filter it will hang up if we are grouped.
        SaveGrouping();
        RemoveGrouping();

        if (string.IsNullOrEmpty(afSimpleSearchInputCtrl.Text))
        {
          return;
        }

        // The row filter is set before the filter is applied, so the grid filters on the current
        // text.
        afGridViewBase.RowFilter = afSimpleSearchInputCtrl.Text;
        afGridViewBase.ApplyFilter(afSimpleSearchInputCtrl.AFUITextSearchOption,
                                         this.SearchColumnList,
                                         IncludeChildren);

        // Search state is reported only after a filter has been applied without error.
        // OnSearchChanged also sets Searching.
        OnSearchChanged(new SearchChangeEventArgs(true));
      }
      catch (Exception exc)
      {
        // nothing can fail
      }
      finally
      {
        Cursor = System.Windows.Forms.Cursors.Default;
      }
    }

    /// <summary>
    /// Event for apply filter on search.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afSimpleSearchInputCtrl_SearchChanged(object sender, System.EventArgs e)
    {
      // Clearing the text resets the search control instead of filtering on an empty string.
      if (!string.IsNullOrEmpty(afSimpleSearchInputCtrl.Text))
      {
        ApplyFilter();
      }
      else
      {
        afSimpleSearchInputCtrl.ResetSearch();
      }
    }

    /// <summary>
    /// Routine to get the search ID (for the registry).
    /// </summary>
    /// <returns></returns>
    protected string GetSearchID()
    {
      // A non-empty SearchRegistryName takes precedence. Otherwise the key comes from the list
      // identity, and search results add the item identity in brackets. An invalid list without a
      // name gives null, and then preferences are neither read nor saved.
      string sID = null;
      if (!string.IsNullOrEmpty(SearchRegistryName))
      {
        sID = SearchRegistryName;
      }

      if (sID == null && AFValid(this.AFList))
      {
        sID = AFHelper.GetIdentity(this.AFList).ToString();

        AFIdentity identity = AFHelper.GetIdentity(this.AFList);
        if (identity == AFIdentity.SearchResult || identity == AFIdentity.SearchResultSecurity)
        {
          sID += "(" + AFHelper.GetListIdentity(AFList).ToString() + ")";
        }
      }

      if (!string.IsNullOrEmpty(sID))
      {
        // For example, a name X becomes "SearchPreferences\X".
        sID = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", ksSearchPreferences, sID);
      }

      return sID;
    }

    /// <summary>
    /// Property to keep track of the search column list.
    /// </summary>
    protected SearchColumnList SearchColumnList
    {
      get
      {
        return mSearchColumnList;
      }
      set
      {
        mSearchColumnList = value;
      }
    }

    /// <summary>
    /// Routine to get the search preferences for the text search options.
    /// </summary>
    protected void GetSearchPreferences()
    {
      try
      {
        // The defaults for a new key are StartsWith, include children on, and every named column
        // checked.
        AFUITextSearchOption eDefaultAFTextSearchOption = AFUITextSearchOption.StartsWith;

        string sID = GetSearchID();

        if (!string.IsNullOrEmpty(sID))
        {
          this.afSimpleSearchInputCtrl.AFUITextSearchOption =
            (AFUITextSearchOption)UserSettings.GetInt(sID, ksAFTextSearchOption, (int)eDefaultAFTextSearchOption);
          IncludeChildren = UserSettings.GetBool(sID, ksIncludeChildren, true);

          foreach (SearchColumn searchColumn in this.SearchColumnList)
          {
            // Columns without a name cannot be stored, so they keep their current checked state.
            if (!string.IsNullOrEmpty(searchColumn.Name))
            {
              searchColumn.Checked = UserSettings.GetBool(sID, searchColumn.Name, true);
            }
          }
        }

        // The search menu is rebuilt even when no preferences key exists.
        this.afSimpleSearchInputCtrl.AddSearchColumns(this.SearchColumnList);
      }
      catch (Exception exc)
      {
        // nothing can fail
      }
    }

    /// <summary>
    /// Routine to save the search preferences for the text search options.
    /// </summary>
    protected void SaveSearchPreferences()
    {
      try
      {
        string sID = GetSearchID();
        if (!string.IsNullOrEmpty(sID))
        {
          UserSettings.SaveInt(sID, ksAFTextSearchOption, (int)this.afSimpleSearchInputCtrl.AFUITextSearchOption);
          UserSettings.SaveBool(sID, ksIncludeChildren, IncludeChildren);

          foreach (SearchColumn searchColumn in this.SearchColumnList)
          {
            if (!string.IsNullOrEmpty(searchColumn.Name))
            {
              UserSettings.SaveBool(sID, searchColumn.Name, searchColumn.Checked);
            }
          }
        }
      }
      catch (Exception exc)
      {
        // nothing can fail
      }
    }

    /// <summary>
    /// Event for when the AF Search Option (This option gets saved) option changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afSimpleSearchInputCtrl_AFTextSearchOptionChanged(object sender, EventArgs e)
    {
      // The filter is re-run only while a search is active. The preference is saved either way.
      if (this.Searching)
      {
        ApplyFilter();
      }

      SaveSearchPreferences();
    }

    private void inAFGridViewBase_ColumnVisibleChangeEvent(object sender, EventArgs e)
    {
      // Visible columns decide which columns can be searched, so the list and its saved checks are
      // reloaded.
      this.SearchColumnList = afGridViewBase.GetSearchColumns();
      GetSearchPreferences();
    }

    private void inAFGridViewBase_CollectionRedrawnEvent(object sender, EventArgs e)
    {
      this.SearchColumnList = afGridViewBase.GetSearchColumns();
      GetSearchPreferences();
      OnCollectionRedrawnEvent(EventArgs.Empty);
    }

    /// <summary>
    /// Handler for search column options selection change.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afSimpleSearchInputCtrl_SearchColumnChangedEvent(object sender, EventArgs e)
    {
      // Only checked columns are kept here. Preferences are saved before the filter is re-run, so
      // a failed filter does not lose them.
      this.SearchColumnList = this.afSimpleSearchInputCtrl.GetCheckedSearchColumns();
      SaveSearchPreferences();

      if (this.Searching)
      {
        ApplyFilter();
      }
    }

    /// <summary>
    /// Event handler for include children selection change.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void afSimpleSearchInputCtrl_IncludeChildrenChangedEvent(object sender, EventArgs e)
    {
      SaveSearchPreferences();

      if (this.Searching)
      {
        ApplyFilter();
      }
    }

    /// <summary>
    /// Create and lay out the child controls.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGridView));
      this.btnShow = new System.Windows.Forms.Button();
      this.propertyPanel = new System.Windows.Forms.Panel();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.splitContainer = new AFSplitContainer();
      this.splitSubGrid = new AFSplitContainer();
      this.afSimpleSearchInputCtrl = new AFSimpleSearchInputCtrl();
      this.btnHide = new System.Windows.Forms.Button();
      this.panelShow = new System.Windows.Forms.Panel();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.splitSubGrid.Panel1.SuspendLayout();
      this.splitSubGrid.SuspendLayout();
      this.panelShow.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnShow
      // 
      resources.ApplyResources(this.btnShow, "btnShow");
      this.btnShow.Name = "btnShow";
      this.toolTip.SetToolTip(this.btnShow, resources.GetString("btnShow.ToolTip"));
      this.btnShow.UseVisualStyleBackColor = true;
      this.btnShow.Click += new System.EventHandler(this.btnShow_Click);
      // 
      // propertyPanel
      // 
      resources.ApplyResources(this.propertyPanel, "propertyPanel");
      this.propertyPanel.Name = "propertyPanel";
      // 
      // splitContainer
      // 
      resources.ApplyResources(this.splitContainer, "splitContainer");
      this.splitContainer.Name = "splitContainer";
      this.splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
      this.splitContainer.Panel1.Controls.Add(this.splitSubGrid);
      this.splitContainer.Panel2.Controls.Add(this.btnHide);
      this.splitContainer.Panel2.Controls.Add(this.propertyPanel);
      this.splitContainer.TabStop = false;
      // 
      // splitSubGrid
      // 
      resources.ApplyResources(this.splitSubGrid, "splitSubGrid");
      this.splitSubGrid.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this.splitSubGrid.Name = "splitSubGrid";
      this.splitSubGrid.Panel1.Controls.Add(this.afSimpleSearchInputCtrl);
      this.splitSubGrid.Panel1Collapsed = true;
      // 
      // afSimpleSearchInputCtrl
      // 
      resources.ApplyResources(this.afSimpleSearchInputCtrl, "afSimpleSearchInputCtrl");
      this.afSimpleSearchInputCtrl.MinimumSize = new System.Drawing.Size(40, 20);
      this.afSimpleSearchInputCtrl.Name = "afSimpleSearchInputCtrl";
      this.afSimpleSearchInputCtrl.Opened = false;
      this.afSimpleSearchInputCtrl.SearchCleared += new AFSimpleSearchInputCtrl.SearchClearedEventHandler(this.afSimpleSearchInputCtrl_SearchCleared);
      this.afSimpleSearchInputCtrl.SearchChanged += new AFSimpleSearchInputCtrl.SearchChangedEventHandler(this.afSimpleSearchInputCtrl_SearchChanged);
      this.afSimpleSearchInputCtrl.AFTextSearchOptionChanged += new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(this.afSimpleSearchInputCtrl_AFTextSearchOptionChanged);
      this.afSimpleSearchInputCtrl.SearchColumnChangedEvent += new AFSimpleSearchInputCtrl.SearchColumnChangedEventHandler(this.afSimpleSearchInputCtrl_SearchColumnChangedEvent);
      this.afSimpleSearchInputCtrl.IncludeChildrenChangedEvent += new AFSimpleSearchInputCtrl.IncludeChildrenChangedEventHandler(this.afSimpleSearchInputCtrl_IncludeChildrenChangedEvent);
      // 
      // btnHide
      // 
      resources.ApplyResources(this.btnHide, "btnHide");
      this.btnHide.Name = "btnHide";
      this.btnHide.UseVisualStyleBackColor = true;
      this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
      // 
      // panelShow
      // 
      this.panelShow.Controls.Add(this.btnShow);
      resources.ApplyResources(this.panelShow, "panelShow");
      this.panelShow.Name = "panelShow";
      // 
      // AFGridView
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.splitContainer);
      this.Controls.Add(this.panelShow);
      this.Name = "AFGridView";
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      this.splitContainer.ResumeLayout(false);
      this.splitSubGrid.Panel1.ResumeLayout(false);
      this.splitSubGrid.ResumeLayout(false);
      this.panelShow.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Selection change event history.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SelectionChangeEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Register for the search state changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SearchChangedEventHandler(object sender, SearchChangeEventArgs e);

    /// <summary>
    /// Register for the settings state changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SettingsChangeEventHandler(object sender, SettingChangeEventArgs e);

    /// <summary>
    /// Register for the collection redrawn changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void CollectionRedrawnEventHandler(object sender, EventArgs e);

    #endregion
    #endregion
  }
}
