/*
 * Hosts one grid view under a strip made of a parent-name label, a "group by" label and five
 * mutually exclusive grouping check boxes, and forwards most page behaviour to that grid. Content
 * arrives through SetAFCollection, SetAFSearchBase, SetExtendedProperties, SetAnnotations or
 * SetTraits. Each of these clears the grid and stores the new list, context, path and filter, then
 * restores the check box saved in user settings and pushes the check states into the grid before
 * loading it. Many properties keep a copy in a field and also forward it to the grid.
 * UpdatingCheckBoxes guards the CheckedChanged handlers against reentry. Check box visibility is
 * chosen from the list's identity, the boxes are right-aligned, and the grid is placed below them,
 * with a deferred paint-time pass that repeats the placement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.PropertyPage;
using Resources = OSIsoft.AF.UI.Properties.Resources;

namespace OSIsoft.AF.UI.PropertyPage
{
	#region AFGridPage
	/// <summary>
	/// Property page whose overrides of AFPropertyPage members mostly delegate to the single
	/// afGridView child, so that field must exist before any of them is used.
	/// </summary>
	public class AFGridPage :
		AFPropertyPage
	{
		#region Private variables

		/// <summary>
		/// Value name under which the Name of the currently checked grouping box is stored, beneath
		/// the key built by RegistryCheckedString; RegistryChecked reads and writes it.
		/// </summary>
		protected const string ksCurrentCheckbox ="CurrentCheckbox";
		/// <summary>
		/// Backing field of UpdatingCheckBoxes; while true, every grouping CheckedChanged handler
		/// returns at once.
		/// </summary>
		protected bool mbUpdatingCheckBoxes;
		const string kElementAttributesRegistryKey = "ElementAttributes";
		const string kElementAttributesShowAttributesRegistryKey = "ElementAttributesShowAttributes";

		// persistence data items
		protected string mSearchLabel;			// text displayed in the simple search when the search text is empty
		protected string mRecentSearchesLabel;	// text displayed in the simple search dropdown as a section label for recent searches
		/// <summary>
		/// These fields keep a copy of values that their property setters also pass to the grid, so
		/// the getter still answers when the grid is null.
		/// </summary>
		private bool mPersistCollapseState;
		private bool mShowSearchControl;
		private Point mInitialGridViewLocation;
		private bool mAllowEmptyListLinks;
		/// <summary>
		/// Returned only when there is no grid; otherwise the getter asks the grid for its own
		/// list.
		/// </summary>
		private ElementAttributeColumnList mPassedAttributeColumnList;

		// none persisted data items
		private bool mInSearchDialog;				// to be set if the AFSearchDialog is the parent, adjusts some of the behavior of this control
		/// <summary>
		/// Internal counterpart of AllowEmptyListLinks; both are forwarded to the grid separately.
		/// </summary>
		private bool mDisallowEmptyListLinks;
		/// <summary>
		/// Search whose results are the current list; set by SetAFSearchBase, cleared by
		/// StandardReset, and tested for paging in PagedCollection.
		/// </summary>
		private AFSearchBase mAFSearchBase;
        /// <summary>
        /// True while the page shows extended properties, annotations or traits instead of a list;
        /// SetParentText uses it to pick the object-name branch.
        /// </summary>
        private bool mDisplayingExtendedProperties;
        private bool mDoNotApplyGridPaging;
        private bool mIssueOnItemSelectedImmediately;

        // pass through properties for AFGridView
        private Boolean mShowFlatList;

        // pass through properties for AFGridViewBase
        private List<GridViewColumnNameIDs> mValidColumnsToDisplay;
        /// <summary>
        /// These start true to match the DefaultValue(true) attributes on their properties, so the
        /// designer omits them when unchanged.
        /// </summary>
        protected bool mFullGroupRowSelection = true;
        protected bool mShowReadOnlyBackground = true;
        protected bool mShowWordEllipsis = true;

		/// <summary>
		/// Empty means RegistryCheckedString falls back to the page's type name as the settings
		/// key.
		/// </summary>
		protected string mRegistryLocation = string.Empty;
		/// <summary>
		/// Filled once in the constructor in a fixed order; that order decides which box
		/// RegistryChecked finds first and the right-to-left placement in UpdateCheckBoxPositions.
		/// </summary>
		protected List<CheckBox> mCheckBoxes = new List<CheckBox>();

		private bool mShowPath = false;
		private bool mShowFullPathInNameColumn = false;
		private bool mShowIncludeChildrenOptionForSearchResults = false;
	    /// <summary>
	    /// Backing field of CheckTheHeightFontChange; when set, the next post-process pass
	    /// re-places the grid.
	    /// </summary>
	    private bool mCheckTheHeightFontChange;
		#endregion

		#region Windows Form Designer generated code
		protected System.Windows.Forms.Label txtParentName;
		protected System.Windows.Forms.CheckBox chkShowCategories;
		protected OSIsoft.AF.UI.AFGridView afGridView;
		private System.Windows.Forms.Label labelGroupBy;
		protected System.Windows.Forms.CheckBox chkShowTemplates;
		protected System.Windows.Forms.CheckBox chkShowReferenceTypes;
		private System.Windows.Forms.ToolTip toolTip;
        protected System.Windows.Forms.CheckBox chkShowLayers;
		protected System.Windows.Forms.CheckBox chkIncludeInherited;
		private System.Windows.Forms.ErrorProvider errorProviderGroupBy;
	    private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelExcluded;
		#endregion

		#region Constructors

		/// <summary>
		/// InitializeComponent must run before anything else here, because every later step uses
		/// controls it creates.
		/// </summary>
		public AFGridPage()
			: base()
		{

			InitializeComponent();

			// The grid's starting point is kept so SetGridLocation can reuse its X while
			// recomputing Y from the label strip.
			this.InitialGridViewLocation = this.afGridView.Location;

			// Dispose removes each of these handlers again; any handler added here needs a
			// matching removal there.
			this.afGridView.DirtyChange += new DirtyChangeEventHandler(OnDirtyChange);
		    this.afGridView.ItemSelected += new ItemSelectedEventHandler(OnItemSelected);
            this.afGridView.ItemDoubleClick += new ItemDoubleClickEventHandler(OnItemDoubleClick);
			this.afGridView.SearchChanged += new AFGridView.SearchChangedEventHandler(OnSearchChanged);
			this.afGridView.LoadCompleted += new AFBaseUserControl.LoadCompletedHandler(OnLoadCompleted);
			this.afGridView.SelectionChange += new AFGridView.SelectionChangeEventHandler(OnAFGridView_SelectionChange);

			// At this point in the constructor both fields still hold their initial false values,
			// so the grid starts with these options off.
			this.afGridView.InitializeShowFullPathInNameColumn(ShowFullPathInNameColumn);
			this.afGridView.ShowIncludeChildrenOptionForSearchResults = ShowIncludeChildrenOptionForSearchResults;

			this.afGridView.CollectionRedrawnEvent += new AFGridView.CollectionRedrawnEventHandler(OnCollectionRedrawnEvent);

			// Registration order is categories, reference types, templates, layers, include
			// inherited; loops over CheckBoxes follow it.
			this.CheckBoxes.Add(this.chkShowCategories);
			this.CheckBoxes.Add(this.chkShowReferenceTypes);
			this.CheckBoxes.Add(this.chkShowTemplates);
			this.CheckBoxes.Add(this.chkShowLayers);
			this.CheckBoxes.Add(this.chkIncludeInherited);

			this.DoSecurityCheck = false;
			
			// The AllowDrop override also sets the grid's AllowDrop, so the grid accepts drops
			// too.
			this.AllowDrop = true;

			// The parent label and the grouping boxes only change how the grid is shown, so each
			// one is passed to AddNoCheckOutControl.
			this.AddNoCheckOutControl(this.txtParentName);
			this.AddNoCheckOutControl(this.chkShowCategories);
			this.AddNoCheckOutControl(this.chkShowReferenceTypes);
			this.AddNoCheckOutControl(this.chkShowTemplates);
			this.AddNoCheckOutControl(this.chkShowLayers);
			this.AddNoCheckOutControl(this.chkIncludeInherited);

			// Dispose removes this handler; as long as it stays subscribed, the event manager
			// holds a reference to this page.
			AFOperations.AFControlEventManager.RefreshEvent += new AFControlEventManager.RefreshEventHandler(ControlEventManager_RefreshEvent);

			// This control has the group boxes that will cause the connector lines to display incorrectly
			// if it is laid out during control layout.
			NoLayoutAdjustmentRequired = true;

            // The Info icon is used here because the error provider only shows the grid's
            // GroupByMessage beside the group-by label.
            this.errorProviderGroupBy.Icon = OSIsoft.AF.UI.Properties.Resources.Info;
		}

		/// <summary>
		/// Grid rows that hold attribute traits, taken straight from the grid; used together with
		/// UpdateTraitRow and AddTrait.
		/// </summary>
		internal AFGridViewRows TraitRows
		{
			get { return this.afGridView.TraitRows; }
		}

		internal void UpdateTraitRow(AFGridViewRow row, AFAttributeTrait trait, AFAttribute attribute, bool skipName, bool updateList)
		{
			this.afGridView.UpdateTraitRow(row, trait, attribute, skipName, updateList);
		}

		/// <summary>
		/// The excluded-attributes label text is refreshed from the grid before the page raises its
		/// own SelectionChange, so listeners see the new text.
		/// </summary>
		private void OnAFGridView_SelectionChange(object sender, EventArgs e)
		{
			this.ExcludedLabel = this.afGridView.ExcludedLabelString();

			OnSelectionChange(e);
		}

		/// <summary>
		/// After the grid redraws its collection, the group-by notice is shown or cleared again,
		/// since GroupByMessage may have changed.
		/// </summary>
		private void OnCollectionRedrawnEvent(object sender, EventArgs e)
		{
			CheckGroupByMessage();
		}

		void OnLoadCompleted(object sender, EventArgs e)
		{
			this.OnLoadCompleted(e);
		}

		/// <summary>
		/// Shows the grid's GroupByMessage as an icon beside labelGroupBy only when the message is
		/// non-empty and a visible grouping box is checked; otherwise clears the provider. It also
		/// runs whenever UpdatingCheckBoxes is set to false.
		/// </summary>
		private void CheckGroupByMessage()
		{
			// Before the window handle exists, SetError would act on a control not yet created, so
			// the call is skipped.
			if (!IsHandleCreated)
			{
				return;
			}
			if (this.afGridView != null &&
				!string.IsNullOrEmpty(this.afGridView.GroupByMessage) &&
				GroupByChecked())
			{
				this.errorProviderGroupBy.SetError(labelGroupBy, this.afGridView.GroupByMessage);
				this.errorProviderGroupBy.SetIconAlignment(labelGroupBy, ErrorIconAlignment.MiddleLeft);
			}
			else
			{
				this.errorProviderGroupBy.Clear();
			}
		}

		/// <summary>
		/// Starting point of the grid as placed by InitializeComponent; only its X is reused when
		/// the grid is placed again.
		/// </summary>
		protected Point InitialGridViewLocation
		{
			get { return mInitialGridViewLocation; }
			set { mInitialGridViewLocation = value; }
		}

		#endregion
		#region Events
		#region AFGridPage-supported events

		public delegate void SelectionChangeEventHandler(object sender, EventArgs e);

		[Category("AF"),
		Description("Event raised when the selection has changed.")]
		public event SelectionChangeEventHandler SelectionChange;
		/// <summary>
		/// Raised after OnAFGridView_SelectionChange has updated ExcludedLabel.
		/// </summary>
		protected virtual void OnSelectionChange(EventArgs e)
		{
			if (SelectionChange != null)
				SelectionChange(this, e);
		}
		#endregion
		#endregion
		#region Properties
		#region Overridden Base Properties
		/// <summary>
		/// This function is called to refresh the data on the page.
		/// </summary>
		internal override void RefreshData()
		{
			if (this.afGridView != null)
			{
				this.afGridView.RefreshData();
			}
		}

		internal IAFList GetFilteredList()
		{
			if (this.afGridView != null)
			{
				return this.afGridView.GetFilteredList();
			}
			return null;
		}

	    /// <summary>
	    /// Unlike GetFilteredList and HighlightedRows, which return null without a grid, this
	    /// returns an empty list.
	    /// </summary>
	    internal List<object> GetTagsInRowOrder(Type type, bool highlightedOnly)
	    {
	        if (this.afGridView != null)
	        {
	            return this.afGridView.GetTagsInRowOrder(type, highlightedOnly);
	        }

	        return new List<object>();
	    }

		public ArrayList HighlightedRows(Type type)
		{
			if (this.afGridView != null)
			{
				return this.afGridView.HighlightedRows(type);
			}
			return null;
		}

		/// <summary>
		/// A global refresh only re-evaluates which grouping boxes are shown; exceptions are
		/// swallowed inside UpdatePage.
		/// </summary>
		void ControlEventManager_RefreshEvent(object sender, ControlEventManagerEventArgs e)
		{
			UpdatePage();
		}

		/// <summary>
		/// On WM_PAINT, deferred work queued through the post-process mechanism runs before the
		/// base paints. Exceptions from it are swallowed so painting still happens, and
		/// base.WndProc is reached for every message.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			const int WM_PAINT = 0x000F;
			bool bDoBase = true;

			try
			{
				if (m.Msg == WM_PAINT)
				{
					HandlePostProcessEvent();
				} else
				{
					bDoBase = true;
				}

			} catch (Exception)
			{
				// do nothing
			}

			if (bDoBase)
			{
				base.WndProc(ref m);
			}
		}

		public override void ClearAllHighlightedRows()
		{
			if (afGridView != null)
			{
				afGridView.ClearAllHighlightedRows();
			}
		}
		#endregion


        /// <summary>Gets the <see cref="AFSimpleSearchInputCtrl"/> instance used to input search text</summary>
        public AFSimpleSearchInputCtrl SearchControl
        {
            // Null when there is no grid.
            get { return this.afGridView == null ? null : this.afGridView.SearchControl; }
        }

		[DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), Browsable(false),
		Description("Gets or sets the text of the label for excluded attributes")]
		public string ExcludedLabel
		{
			// Text comes from the grid on each SelectionChange and is shown only for trait lists
			// (see UpdateCheckBoxVisibility).
			get { return this.labelExcluded.Text; }
			set { this.labelExcluded.Text = value; }
		}

		[DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), Browsable(false),
		Description("Gets or sets the label for excluded attributes")]
		public bool ExcludedVisible
		{
			get { return this.labelExcluded.Visible; }
			set { this.labelExcluded.Visible = value; }
		}

		[DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false),
		Description("Gets or sets the search label displayed in an empty search text box.")]
		public string SearchLabel
		{
			get { return mSearchLabel; }
			set
			{
				// The value is kept even without a grid so the getter can return it.
				mSearchLabel = value;
				if (this.afGridView != null)
				{
					afGridView.SearchLabel = value;
				}
			}
		}

		[DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false),
		Description("Gets or sets the recent searches label displayed in the dropdown.")]
		public string RecentSearchesLabel
		{
			get { return mRecentSearchesLabel; }
			set
			{
				mRecentSearchesLabel = value;
				if (this.afGridView != null)
				{
					afGridView.RecentSearchesLabel = value;
				}
			}
		}

		[DefaultValue(false)]
		[Bindable(true), Browsable(true), Category("AF"),
		Description("Gets or sets the flag indicating the empty list links are allowed even if the parent application isn't PI system explorer.")]
		public bool AllowEmptyListLinks
		{
			get { return mAllowEmptyListLinks; }
			set
			{
				mAllowEmptyListLinks = value;
				if (this.afGridView != null)
				{
					afGridView.AllowEmptyListLinks = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public ElementAttributeColumnList PassedAttributeColumnList
		{
			// The grid's list wins when a grid exists; the cached field is only a fallback.
			get
			{
				if (this.afGridView != null)
				{
					return this.afGridView.PassedAttributeColumnList;
				}
				return mPassedAttributeColumnList;
			}
			set
			{
				mPassedAttributeColumnList = value;
				if (this.afGridView != null)
				{
					afGridView.PassedAttributeColumnList = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		internal bool InSearchDialog
		{
			get { return mInSearchDialog; }
			set
			{
				mInSearchDialog = value;
				if (this.afGridView != null)
				{
					afGridView.InSearchDialog = value;
				}
			}
		}

		internal bool DisallowEmptyListLinks
		{
			get { return mDisallowEmptyListLinks; }
			set
			{
				mDisallowEmptyListLinks = value;
				if (this.afGridView != null)
				{
					afGridView.DisallowEmptyListLinks = value;
				}
			}
		}

        [Description("Enables or disables the display of hatched background for read-only cells.")]
        [Category("AF")]
        [DefaultValue(true)]
        [Bindable(true), Browsable(true)]
        public bool ShowReadOnlyBackground
        {
            get { return mShowReadOnlyBackground; }
            set
            {
                mShowReadOnlyBackground = value;
                if (this.afGridView != null)
                {
                    this.afGridView.ShowReadOnlyBackground = value;
                }
            }
        }

        [Description("Flag indicating if the label control containing the parent name (where applicable) should be displayed or not.")]
		[Category("AF")]
		[DefaultValue(true)]
		[Bindable(true), Browsable(true)]
		public override bool DisplayPathLabel
		{
			get { return base.DisplayPathLabel; }
			set
			{
				// The base records the new value; the grid gets its own copy, and
				// HandlePostProcessEvent applies it to txtParentName later.
				base.DisplayPathLabel = value;
				if (this.afGridView != null)
				{
					this.afGridView.DisplayPathLabel = value;
				}

			}
		}

		[DefaultValue(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public override bool ListHasSelectedItems
		{
			// No null check: this getter needs the grid to exist.
			get { return this.afGridView.ListHasSelectedItems; }
		}

		/// <summary>
		/// Sets the AllowDrop property on the grid
		/// </summary>
		[DefaultValue(true)]
		public override bool AllowDrop
		{
			get { return base.AllowDrop; }
			set
			{
				// Called from the constructor after InitializeComponent, so the grid is always
				// present for this assignment there.
				base.AllowDrop = value;
				this.afGridView.AllowDrop = value;
			}
		}

        [Description("If true the search control is hidden.")]
        [Category("AF")]
        [DefaultValue(false)]
        [Bindable(true), Browsable(true)]
        public bool HideSearchControl
        {
            // Stored only in the grid; there is no cached field, so the grid must exist.
            get { return this.afGridView.HideSearchControl; }
            set { this.afGridView.HideSearchControl = value; }
        }
        #endregion

		#region Private Methods
		/// <summary>
		/// Hidden boxes don't count even if checked. Because Control.Visible reads false when any
		/// parent is hidden, this returns false while the page itself is hidden.
		/// </summary>
		private bool GroupByChecked()
		{
			for (int i = 0; i < this.CheckBoxes.Count; ++i)
			{
				CheckBox checkBox = CheckBoxes[i];
				if (checkBox != null && checkBox.Visible && checkBox.Checked)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Null entries in CheckBoxes are skipped.
		/// </summary>
		protected void EnableCheckBoxes(bool bEnable)
		{
			for (int i = 0; i < this.CheckBoxes.Count; ++i)
			{
				CheckBox checkBox = this.CheckBoxes[i];
				if (checkBox != null)
				{
					checkBox.Enabled = bEnable;
				}
			}
        }

		/// <summary>
		/// The guard keeps each box's handler from writing settings or regrouping while being
		/// cleared. Any exception is swallowed, and the guard always ends false, which triggers
		/// CheckGroupByMessage.
		/// </summary>
		protected void UncheckCheckBoxes()
		{
			try
			{
				this.UpdatingCheckBoxes = true;
				for (int i = 0; i < this.CheckBoxes.Count; ++i)
				{
					CheckBox checkBox = this.CheckBoxes[i];
					if (checkBox != null && checkBox.Checked)
					{
						checkBox.Checked = false;
					}
				}
			} catch (Exception)
			{
			} finally
			{
				this.UpdatingCheckBoxes = false;
			}
		}

		/// <summary>
		/// While a search is active, all grouping boxes are disabled and unchecked. When the search
		/// ends, the grid's GroupRowsByBeforeFilterApplied is used to recheck the box that was in
		/// force before the filter, and is then reset to None.
		/// </summary>
		private void OnSearchChanged(object sender, SearchChangeEventArgs e)
		{
			EnableCheckBoxes(!e.Searching);
			// UncheckCheckBoxes leaves UpdatingCheckBoxes false, so the rechecks below run the
			// box's CheckedChanged handler as well.
			UncheckCheckBoxes();

			if (!e.Searching)
			{
				if (this.afGridView != null)
				{
					switch (this.afGridView.GroupRowsByBeforeFilterApplied)
					{
						// Example: if the rows were grouped by Category before the search,
						// chkShowCategories is rechecked, its handler saves that choice and
						// unchecks the others, and the grid's ShowCategories is set to true again.
						case GroupRowsBy.Category:
							{
								this.chkShowCategories.Checked = true;
								this.afGridView.ShowCategories = true;
								this.afGridView.GroupRowsByBeforeFilterApplied = GroupRowsBy.None;
							}
							break;

						case GroupRowsBy.Template:
							{
								this.chkShowTemplates.Checked = true;
								this.afGridView.ShowTemplates = true;
								this.afGridView.GroupRowsByBeforeFilterApplied = GroupRowsBy.None;
							}
							break;

						case GroupRowsBy.ReferenceType:
							{
								this.chkShowReferenceTypes.Checked = true;
								this.afGridView.ShowReferenceTypes = true;
								this.afGridView.GroupRowsByBeforeFilterApplied = GroupRowsBy.None;
							}
							break;

                        case GroupRowsBy.Layers:
							{
								this.chkShowLayers.Checked = true;
								this.afGridView.ShowLayers = true;
								this.afGridView.GroupRowsByBeforeFilterApplied = GroupRowsBy.None;
							}
                            break;

						case GroupRowsBy.IncludeInherited:
							{
								this.chkIncludeInherited.Checked = true;
								this.afGridView.IncludeInherited = true;
								this.afGridView.GroupRowsByBeforeFilterApplied = GroupRowsBy.None;
							}
							break;

						// With no earlier grouping (None or any other value), every box and
						// matching grid flag is turned off.
						default:
							{
								this.chkShowCategories.Checked = false;
								this.chkShowTemplates.Checked = false;
								this.chkShowReferenceTypes.Checked = false;
                                this.chkShowLayers.Checked = false;
								this.chkIncludeInherited.Checked = false;
								this.afGridView.ShowCategories = false;
								this.afGridView.ShowTemplates = false;
								this.afGridView.ShowReferenceTypes = false;
                                this.afGridView.ShowLayers = false;
								this.afGridView.IncludeInherited = false;
								this.afGridView.GroupRowsByBeforeFilterApplied = GroupRowsBy.None;
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returned by reference; callers iterate it and subclasses may add to it.
		/// </summary>
		protected List<CheckBox> CheckBoxes
		{
			get
			{
				return mCheckBoxes;
			}
		}

		#endregion
		#region Protected and Internal Overrides

		/// <summary>
		/// Each removal builds a new delegate, which still matches the one added in the constructor
		/// because delegate equality compares target and method.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.afGridView != null)
				{
					this.afGridView.DirtyChange -= new DirtyChangeEventHandler(OnDirtyChange);
				    this.afGridView.ItemSelected -= new ItemSelectedEventHandler(OnItemSelected);
				    this.afGridView.ItemDoubleClick -= new ItemDoubleClickEventHandler(OnItemDoubleClick);
				    this.afGridView.SearchChanged -= new AFGridView.SearchChangedEventHandler(OnSearchChanged);
				    this.afGridView.LoadCompleted -= new AFBaseUserControl.LoadCompletedHandler(OnLoadCompleted);
				    this.afGridView.SelectionChange -= new AFGridView.SelectionChangeEventHandler(OnAFGridView_SelectionChange);
                    this.afGridView.CollectionRedrawnEvent -= new AFGridView.CollectionRedrawnEventHandler(OnCollectionRedrawnEvent);
                    // The grid is disposed here explicitly, after its handlers are detached.
                    this.afGridView.Dispose();
				}

				// Removed even when the grid is null, since this subscription belongs to the page,
				// not the grid.
				AFOperations.AFControlEventManager.RefreshEvent -= new AFControlEventManager.RefreshEventHandler(ControlEventManager_RefreshEvent);
			}

			base.Dispose(disposing);
		}



        /// <summary>
        /// These two handlers re-raise the grid's item events as the page's own, through the base
        /// class's OnItemDoubleClick and OnItemSelected.
        /// </summary>
        private void OnItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            OnItemDoubleClick(e);
        }

        private void OnItemSelected(object sender, SelectionChangeEventArgs e)
        {
            OnItemSelected(e);
        }


		[DefaultValue(false)]
		[Bindable(true), Browsable(true), Category("AF"),
		Description("Gets or sets the flag indicating to persist the collapse state in the registry.")]
		public bool PersistCollapseState
		{
			get { return mPersistCollapseState; }
			set
			{
				mPersistCollapseState = value;
				// No null check, unlike most forwarding setters here.
				this.afGridView.PersistCollapseState = value;
			}
		}

        #region Overrides From AFBaseForm

        /// <summary>
        /// Runs from WndProc on each paint. The UpdateDisplayLabel flag makes the parent-label
        /// visibility update a one-time action per request.
        /// </summary>
        protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();

			if (UpdateDisplayLabel)
			{
				UpdateDisplayLabel = false;

				this.txtParentName.Visible = DisplayPathLabel;
			}
		}

        #endregion

        #region Properties

		public override ContextMenuStrip ContextMenuStrip
		{
			get { return base.ContextMenuStrip; }
			set
			{
				// The grid gets the same menu strip, so right-clicking inside the grid shows the
				// page's menu.
				base.ContextMenuStrip = value;
				this.afGridView.ContextMenuStrip = value;
			}
		}
        #endregion

        #region Overridden base

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public override bool IsSecurityReadOnly
		{
			get
			{
				return base.IsSecurityReadOnly;
			}
			set
			{
				// The grid receives the same flag so its cells follow the page's security state.
				base.IsSecurityReadOnly = value;
				if (this.afGridView != null)
				{
					this.afGridView.IsSecurityReadOnly = value;
				}
			}
		}

		/// <summary>
		/// The base override is not called; the only effect here is turning the five grouping boxes
		/// back on.
		/// </summary>
		protected override void OnUpdateSecurity(System.Windows.Forms.Control.ControlCollection controls, bool bLocked)
		{
			// The intention here is to make the check boxes enabled in any locking case.
			this.chkShowCategories.Enabled = true;
			this.chkShowReferenceTypes.Enabled = true;
			this.chkShowTemplates.Enabled = true;
			this.chkShowLayers.Enabled = true;
			this.chkIncludeInherited.Enabled = true;
		}

		/// <summary>
		/// Passing null to UpdateCheckBoxControls makes it pick the first checked, visible box as
		/// the one to keep.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (this.Visible)
			{
				UpdateCheckBoxControls(null);
			}
		}

		#endregion

		#region GetMinimumSize
		/// <summary>
		/// The grid's own minimum size plus the height of the label strip above it. Example: grid
		/// Top 24, client top 0, grid minimum 200x150, result 200x174.
		/// </summary>
		public override Size GetMinimumSize()
		{
			int heightLabels = this.afGridView.Top - this.ClientRectangle.Top;
			Size sizePage = afGridView.GetMinimumSize();
			sizePage.Height += heightLabels;
			return sizePage;
		}
		#endregion

		#region AFSelection Methods
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false),
		 Bindable(false)]
		public override string AFSelectedPath
		{
			get { return this.afGridView.AFSelectedPath; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
		Browsable(false)]
		public override object AFSelection
		{
			get { return this.afGridView.AFSelection; }
			set { this.afGridView.AFSelection = value; }
		}

		#endregion

		#region Save
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
		 Browsable(false)]
		public override bool IsDirty
		{
			get { return this.afGridView.IsDirty; }
		}
		/// <summary>
		/// Validation failure returns false before the grid is asked to save anything.
		/// </summary>
		public override bool Save()
		{
			if (!this.Validate(true))
			{
				return false;
			}

			return this.afGridView.Save();
		}
		#endregion

		#region Refresh
		/// <summary>
		/// The grid refreshes first, then the page itself.
		/// </summary>
		public override void Refresh()
		{
			this.afGridView.Refresh();

			base.Refresh();
		}
		#endregion

		#region Save state information
		public override void SaveStateInformation()
		{
			base.SaveStateInformation();

			this.afGridView.SaveStateInformation();
		}

		public override void ResetControlFocus()
		{
			this.afGridView.ResetControlFocus();
		}
		#endregion

		#region OnDirtyChange
		private void OnDirtyChange(object sender, EventArgs e)
		{
			OnDirtyChange(e);
		}
		#endregion

		#region ExcludeCheckboxIfFromList

		/// <summary>
		/// Only chkShowCategories is excluded from dirty tracking. InitializeComponent adds the
		/// controls, so this test already runs during construction.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			if (e.Control != null && e.Control.Equals(this.chkShowCategories))
			{
				ExcludeDirtyEventControl(e.Control);
			}

			base.OnControlAdded(e);
		}

		#endregion

		#region SearchRegistryName
		[DefaultValue(""),
		Bindable(true), Browsable(true), Category("AF"),
		Description("Name to use for storing search information in the registry. If the collection is an AF SDK type then string is not needed unless an override is desired.")]
		public string SearchRegistryName
		{
			get { return this.afGridView.SearchRegistryName; }
			set { this.afGridView.SearchRegistryName = value; }
		}
		#endregion

		#region CollapsePropertiesWindow
		[DefaultValue(true),
		Bindable(true), Browsable(true), Category("AF"),
		Description("Collapse or open the properties sub-window.")]
		public bool CollapsePropertiesWindow
		{
			get { return this.afGridView.CollapsePropertiesWindow; }
			set { this.afGridView.CollapsePropertiesWindow = value; }
		}
		#endregion


		#region DoubleClickBeginsEdit

		[DefaultValue(false),
		Bindable(true), Browsable(true), Category("AF"),
		Description("If set, a double click on an editable field will begin editing immediately.")]
		public bool DoubleClickBeginsEdit
		{
			get { return this.afGridView.DoubleClickBeginsEdit; }
			set { this.afGridView.DoubleClickBeginsEdit = value; }
		}
		#endregion

		#region ShowPropertiesSubwindow
		
		[DefaultValue(true),
		Bindable(true), Browsable(true), Category("AF"),
		Description("Show or hide the properties sub-window.")]
		public bool ShowPropertiesSubwindow
		{
			get { return this.afGridView.ShowPropertiesSubwindow; }
			set { this.afGridView.ShowPropertiesSubwindow = value; }
				  
		}
		#endregion

        #region ShowWordEllipsis
        [Description("Shows the ellipsis at a word break if the cell isn't large enough to display the whole text.")]
        [Category("AF")]
        [DefaultValue(true)]
        [Bindable(true), Browsable(true)]
        public bool ShowWordEllipsis
        {
            get { return mShowWordEllipsis; }
            set
            {
                mShowWordEllipsis = value;
                if (this.afGridView != null)
                {
                    this.afGridView.ShowWordEllipsis = value;
                }
            }
        }
        #endregion

        #region FullGroupRowSelection
        [Description("Enables or disables the full group selection with the mouse to expand or collapse a group row.")]
        [Category("AF")]
        [DefaultValue(true)]
        [Bindable(true), Browsable(true)]
        public bool FullGroupRowSelection
        {
            get { return mFullGroupRowSelection; }
            set
            {
                mFullGroupRowSelection = value;
                if (this.afGridView != null)
                {
                    this.afGridView.FullGroupRowSelection = value;
                }
            }
        }
        #endregion

        #region MultiSelect
		[Description("Used to control multi-select on a list contained within the property pages.")]
		[Category("AF")]
		[DefaultValue(true)]
		[Bindable(false), Browsable(true)]
        public override bool MultiSelect
        {
            get { return base.MultiSelect; }
            set
            {
                base.MultiSelect = value;
                if (this.afGridView != null)
                {
                    this.afGridView.MultiSelect = value;
                }
            }
        }
        #endregion

		#region RegistryID
		[DefaultValue(""),
		Bindable(true), Browsable(true), Category("AF"),
		Description("Sets an additional registry entry identifier")]
		public override string RegistryID 
		{
			// The grid is given the identifier before the base stores it.
			get { return base.RegistryID; }
			set
			{ 
				this.afGridView.RegistryID = value; 
				base.RegistryID = value;
			}
		}
		#endregion

		#region ShowSearchControl
		[DefaultValue(false),
		Bindable(true), Browsable(true), Category("AF"),
		Description("Flag to display the search control")]
		public bool ShowSearchControl
		{
			get { return mShowSearchControl; }
			set
			{
				mShowSearchControl = value;
				if (this.afGridView != null)
				{
					this.afGridView.ShowSearchControl = value;
				}
			}
		}
		#endregion

		#region Registry location

		[DefaultValue(""),
		Bindable(true), Browsable(true), Category("AF"),
		Description("Location to persist grid data in the registry.")]
		public string RegistryLocation
		{
			get { return mRegistryLocation; }
			set
			{
				// No null check; the value also decides the settings key built by
				// RegistryCheckedString.
				mRegistryLocation = value;
				this.afGridView.RegistryLocation = value;
			}
		}
		#endregion

		#endregion

		#region Public Methods

		/// <summary>
		/// Clears the search and the extended-properties flag, then removes all object events
		/// through RemoveAllAFEvents; SetParentText later registers the new owner through
		/// AddObjectEvent.
		/// </summary>
		protected void StandardReset()
		{
			this.AFSearchBase = null;
			this.DisplayingExtendedProperties = false;

			RemoveAllAFEvents();
		}

		/// <summary>
		/// The current list, context, path and filter are read before SetAFCollection starts, so
		/// they are passed in even though the grid is cleared and reassigned during the call.
		/// </summary>
		public void RedrawCollection()
		{
			SetAFCollection(AFList, AFContext, AFPath, AFFilter);
		}

		/// <summary>
		/// Loads a list: it saves the initializing state, resets, clears the grid, stores context,
		/// path and filter, restores the saved grouping box, and pushes check states to the grid.
		/// Only then does it load the collection into the grid, update the parent text and apply
		/// the read-only state. The finally block always updates double-click editing, restores the
		/// initializing state and resets the cursor.
		/// </summary>
		public void SetAFCollection(IAFList collection, object afcontext, string afpath, object affilter)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Paired with RestoreInitializingState in the finally block, so the page leaves
				// the initializing state even if loading throws.
				this.SaveInitializingState(true);
				this.StandardReset();

				this.AFObject = collection;
				this.AFList = collection;

				if (this.afGridView != null)
				{
					// The grid is emptied before context, path and filter are assigned, because
					// those properties write straight into the grid.
					this.afGridView.SetAFCollection(null, null, null, null);
				}

				this.AFContext = afcontext;
				this.AFPath = afpath;
				this.AFFilter = affilter;

				// The saved grouping box is restored only for a valid list. The guard keeps the
				// box's handler from saving the setting again, and the earlier guard value is put
				// back afterwards.
				if (AFBaseUserControl.AFValid(this.AFList))
				{
					bool bSav = this.UpdatingCheckBoxes;
					try
					{
						this.UpdatingCheckBoxes = true;
						CheckBox regChecked = this.RegistryChecked;
						if (regChecked != null)
						{
							regChecked.Checked = true;
						}
						UpdateCheckBoxControls(regChecked);
					} finally
					{
						this.UpdatingCheckBoxes = bSav;
					}
				}

				// Grouping flags reach the grid before the collection does, so the first fill is
				// already grouped.
				PropagateGroupCheck();

				// A null collection leaves the grid empty after the clear above.
				if (this.afGridView != null && collection != null)
				{
					this.afGridView.SetAFCollection(collection, afcontext, afpath, affilter);
				}

				this.SetParentText();

				// Read-only if either the page is read-only or security makes it so.
				this.ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);

			} finally
			{
				UpdateDoubleClickBeginsEdit();

				this.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		internal AFGridViewColumns AFGridViewColumns()
		{
			if (this.afGridView != null)
			{
				// Null when the grid or its inner base view is missing.
				AFGridViewBase afgvb = this.afGridView.AFGridViewBase;
				if (afgvb != null)
				{
					return afgvb.Columns;
				}
			}
			return null;
		}

		/// <summary>
		/// Without a grid, the outputs stay null and SortOrder.None.
		/// </summary>
		internal void GetGridSortInformation(out AFGridViewColumn col, out SortOrder sortOrder)
		{
			col = null;
			sortOrder = SortOrder.None;

			if (this.afGridView != null)
			{
				this.afGridView.GetGridSortInformation(out col, out sortOrder);
			}
		}

		/// <summary>
		/// The sort is applied only when the inner view already has at least one column.
		/// </summary>
		internal void SetGridSortColumn(AFGridViewColumn col, SortOrder sortOrder)
		{
			AFGridViewBase afgvb = this.afGridView.AFGridViewBase;
			AFGridViewColumns afgvcs = afgvb != null ? afgvb.Columns : null;
			if (afgvcs != null && afgvcs.Count > 0)
			{
				if (this.afGridView != null)
				{
					this.afGridView.SetSortColumn(col, sortOrder);
				}
			}
		}

		/// <summary>
		/// Deleting the shown object can change which grouping boxes apply, so check box visibility
		/// is evaluated again.
		/// </summary>
		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			base.object_Changed(sender, e);

			if (e.Action == AFChangeAction.Delete)
			{
				this.UpdatePage();
			}
		}

		/// <summary>
		/// Same sequence as SetAFCollection, but with no list: context, path and filter are cleared
		/// and no saved grouping box is restored. DisplayingExtendedProperties is set true just
		/// before SetParentText, so the label shows the object's own name.
		/// </summary>
		public void SetExtendedProperties(AFObject parent)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// StandardReset also clears this flag; both happen before loading so the page is
				// in list mode while it loads.
				this.DisplayingExtendedProperties = false;
				this.SaveInitializingState(true);
				this.StandardReset();

				this.AFObject = parent;
				this.AFList = null;

				if (this.afGridView != null)
				{
					this.afGridView.SetExtendedProperties(null);
				}

				this.AFContext = null;
				this.AFPath = null;
				this.AFFilter = null;

				PropagateGroupCheck();

				if (this.afGridView != null)
				{
					this.afGridView.SetExtendedProperties(parent);
				}

				this.ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);

				this.DisplayingExtendedProperties = true;

				this.SetParentText();

			} finally
			{
				UpdateDoubleClickBeginsEdit();

				this.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Same as SetExtendedProperties, except that the grid is read-only when
		/// AFHelper.CanCreateAnnotation reports that annotations can't be created for the parent,
		/// not by the page's ReadOnly or security flags.
		/// </summary>
		public void SetAnnotations(AFObject parent)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				this.DisplayingExtendedProperties = false;
				this.SaveInitializingState(true);
				this.StandardReset();

				this.AFObject = parent;
				this.AFList = null;

				if (this.afGridView != null)
				{
					this.afGridView.SetAnnotations(null);
				}

				this.AFContext = null;
				this.AFPath = null;
				this.AFFilter = null;

				PropagateGroupCheck();

				if (this.afGridView != null)
				{
					this.afGridView.SetAnnotations(parent);
				}

				this.ReadOnlyUpdated(!AFHelper.CanCreateAnnotation(parent));

				this.DisplayingExtendedProperties = true;

				this.SetParentText();
			}
			finally
			{
				UpdateDoubleClickBeginsEdit();

				this.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Unlike SetExtendedProperties, this leaves AFContext as it was. SetParentText then checks
		/// that context for the Location trait class to decide whether to show a path.
		/// </summary>
		public void SetTraits(AFObject parent)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				this.DisplayingExtendedProperties = false;
				this.SaveInitializingState(true);
				this.StandardReset();

				this.AFObject = parent;
				this.AFList = null;

				if (this.afGridView != null)
				{
					this.afGridView.SetTraits(null);
				}

				this.AFPath = null;
				this.AFFilter = null;

				PropagateGroupCheck();

				if (this.afGridView != null)
				{
					this.afGridView.SetTraits(parent);
				}

				this.ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);

				this.DisplayingExtendedProperties = true;

				this.SetParentText();

			}
			finally
			{
				UpdateDoubleClickBeginsEdit();

				this.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		internal void DeleteUnusedTempTraitAttributes(bool deleteAll)
		{
			this.afGridView.DeleteUnusedTempTraitAttributes(deleteAll);
		}

		internal void AddTrait(AFAttributeTrait trait)
		{
			this.afGridView.AddTrait(trait);
		}

		/// <summary>
		/// Kept here and also pushed to the grid; the setter has no null check.
		/// </summary>
		private string mTraitContext = string.Empty;
		internal string TraitContext
		{
			get { return mTraitContext; }
            set
			{
                mTraitContext = value;
				this.afGridView.TraitContext = value;
			}
		}

		protected AFSearchBase AFSearchBase
		{
			get { return this.mAFSearchBase; }
			set { this.mAFSearchBase = value; }
		}

		/// <summary>
		/// Loads search results: the list becomes search.SearchResults, or null when search is
		/// null. The saved grouping box is restored before context, path and filter are set, which
		/// works because RegistryCheckedString depends only on AFList and RegistryLocation.
		/// </summary>
		public void SetAFSearchBase(AFSearchBase search, object afcontext, string afpath, object affilter)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				this.DisplayingExtendedProperties = false;
				this.SaveInitializingState(true);
				this.StandardReset();

				this.AFList = (search != null) ? search.SearchResults : null;
				this.AFSearchBase = search;
				this.AFObject = this.AFList;

				if (this.afGridView != null)
				{
					this.afGridView.SetAFCollection(null, null, null, null);
				}

				if (AFBaseUserControl.AFValid(this.AFList))
				{
					bool bSav = this.UpdatingCheckBoxes;
					try
					{
                        this.UpdatingCheckBoxes = true;
						CheckBox regChecked = this.RegistryChecked;
						if (regChecked != null)
						{
                            regChecked.Checked = true;
						}
                        UpdateCheckBoxControls(regChecked);
					} finally
					{
                        this.UpdatingCheckBoxes = bSav;
					}
				}

				this.AFContext = afcontext;
				this.AFPath = afpath;
				this.AFFilter = affilter;

				PropagateGroupCheck();

				if (this.afGridView != null)
				{
					this.afGridView.SetAFSearchBase(search, afcontext, afpath, affilter);
				}

				this.SetParentText();
				this.ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);

			} finally
			{
				UpdateDoubleClickBeginsEdit();

				this.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		protected bool DisplayingExtendedProperties
		{
			get { return mDisplayingExtendedProperties; }
			set { mDisplayingExtendedProperties = value; }
		}

		/// <summary>
		/// Builds the settings key as location, backslash, identity. Example: RegistryLocation
		/// "Pages\Grid" and identity string "Elements" give "Pages\Grid\Elements". When the list is
		/// null or the identity string is empty, the key is empty, which turns off both reading and
		/// writing of the saved box.
		/// </summary>
		protected string RegistryCheckedString
		{
			get
			{
				string name = string.Empty;
				string sIdentity = (this.AFList != null) ? AFHelper.GetIdentityString(this.AFList) : string.Empty;
				string st = string.IsNullOrEmpty(this.RegistryLocation) ? this.GetType().ToString() : this.RegistryLocation;
				if (!string.IsNullOrEmpty(sIdentity))
				{
					name = st + "\\" + sIdentity;
				}
				return name;
			}
		}

		/// <summary>
		/// Returns the registered box whose Name equals the stored value, ignoring case. Returns
		/// null when there is no key, no stored value, or no matching box.
		/// </summary>
		protected CheckBox RegistryChecked
		{
			get
			{
				CheckBox rc = null;
				string loc = this.RegistryCheckedString;
				if (string.IsNullOrEmpty(loc))
				{
					return null;
				}
				string val = UserSettings.GetRegistryString(loc, ksCurrentCheckbox, string.Empty);
				if (!string.IsNullOrEmpty(val))
				{
					for (int i = 0; i < this.CheckBoxes.Count; ++i)
					{
						CheckBox checkBox = this.CheckBoxes[i];
						if (checkBox != null && string.Equals(checkBox.Name, val, StringComparison.CurrentCultureIgnoreCase))
						{
							rc = checkBox;
							break;
						}
					}
				}
				return rc;
			}

			// Stores the box's Name only if it is checked; a null or unchecked box stores an empty
			// string. Example: unchecking chkShowLayers runs its handler, which sets this to that
			// box, now unchecked, so the saved choice is cleared.
			set
			{
				string val = string.Empty;
				string loc = this.RegistryCheckedString;
				if (!string.IsNullOrEmpty(loc))
				{
					if (value != null && value.Checked)
					{
						val = value.Name;
					}
					UserSettings.SaveRegistryString(loc, ksCurrentCheckbox, val);
				}
			}
		}

		/// <summary>
		/// Copies all five box states into the grid, checked or not; the loaders call this before
		/// handing content to the grid.
		/// </summary>
		protected void PropagateGroupCheck()
		{
			if (this.afGridView != null)
			{
				this.afGridView.ShowCategories = this.chkShowCategories.Checked;
				this.afGridView.ShowTemplates = this.chkShowTemplates.Checked;
				this.afGridView.ShowReferenceTypes = this.chkShowReferenceTypes.Checked;
				this.afGridView.ShowLayers = this.chkShowLayers.Checked;
				this.afGridView.IncludeInherited = this.chkIncludeInherited.Checked;
			}
		}

		/// <summary>
		/// Any exception from the visibility update is swallowed.
		/// </summary>
		protected void UpdatePage()
		{
			try
			{
				UpdateCheckBoxVisibility();
			} catch (Exception)
			{
			}
		}

		/// <summary>
		/// Keeps the given X and sets Y to 0 when neither the group-by label nor the path label is
		/// shown, or else to MinimumLabelAreaHeight. The height fills what is left. Example: client
		/// height 300 and label area 25 give the grid Y 25 and height 275.
		/// </summary>
		private void SetGridLocation(Point initialLocation)
		{
			try
			{
				SuspendLayout();

				if (!this.labelGroupBy.Visible && !DisplayPathLabel)
				{
					initialLocation = new Point(initialLocation.X, 0);
				} else
				{
					initialLocation = new Point(initialLocation.X, MinimumLabelAreaHeight);
				}
				this.afGridView.Height = (this.ClientSize.Height - initialLocation.Y);
				this.afGridView.Location = initialLocation;

			} catch (Exception)
			{
			} finally
			{
				ResumeLayout();
			}
		}

		/// <summary>
		/// Skipped before the handle exists. It sets CheckTheHeightFontChange, so a later paint
		/// places the grid again from its current position after layout has settled.
		/// </summary>
		protected void UpdateGridViewLocation()
		{
			if (!IsHandleCreated)
			{
				return;
			}
			var initialLocation = this.InitialGridViewLocation;

			try
			{
				SetGridLocation(initialLocation);

			} catch (Exception)
			{
			} finally
			{
			    CheckTheHeightFontChange = true;
				ResumeLayout();
			}
		}

		/// <summary>
		/// Chooses which grouping boxes apply to the current list's identity, unchecks boxes that
		/// become hidden, and ends by setting tooltips and re-placing the grid in a finally block,
		/// so those steps run even if an exception escapes.
		/// </summary>
		protected void UpdateCheckBoxVisibility()
		{
			string checkboxToolTip = string.Empty;
			try
			{
				if (AFBaseUserControl.AFValid(this.AFList))
				{
					bool showGroupBy = false;
					bool showTemplates = false;
					bool showReferenceTypes = false;
                    bool showLayers = false;
					bool showInherited = false;
					bool showExcludedLabel = false;
					bool enableInherited = false;

					AFIdentity identity = this.AFList.Identity;
					// Collection lists are judged by the identity of their items instead.
					if (identity == AFIdentity.CollectionList ||
						identity == AFIdentity.NamedCollectionList)
					{
						identity = this.AFList.ItemIdentity;
					}

					// Grouping by category is offered only when the list belongs to a database.
					bool bDatabaseAvailable = (this.AFList.Database != null);

					switch (identity)
					{
						// Element-type lists: templates are always offered. Reference types need
						// an owning base element that is not an event frame, and a context that is
						// not an AFCase. Layers need an owning AFModel.
						case AFIdentity.Element:
						case AFIdentity.Model:
						case AFIdentity.Elements:
						case AFIdentity.ElementTemplates:
							{
								showGroupBy = bDatabaseAvailable;
								showTemplates = true;
								AFBaseElement owningElement = AFHelper.GetOwningObject(this.AFList) as AFBaseElement;

								if (!(this.AFContext is AFCase))
								{
									showReferenceTypes = (owningElement != null) && !(owningElement is AFEventFrame);
								}
								showLayers = (owningElement as AFModel) != null;
							}
							break;

						case AFIdentity.EventFrame:
						case AFIdentity.EventFrames:
							{
								showGroupBy = bDatabaseAvailable;
								showTemplates = true;
								// Reference types are offered only when the list is owned by an
								// event frame.
								showReferenceTypes = AFHelper.GetOwningObject(this.AFList) as AFEventFrame != null;
							}
							break;

						// Attribute-type lists never group by template or reference type. Layers
						// lists also drop categories. Attribute templates and trait templates
						// offer include-inherited, and trait lists show the excluded label.
						case AFIdentity.AFAttributeAnalysisRules:
						case AFIdentity.Attributes:
						case AFIdentity.AttributeTraits:
						case AFIdentity.AFAttributeTraitTemplates:
						case AFIdentity.AFAttributeTemplatesSorted:
						case AFIdentity.AttributeTemplates:
						case AFIdentity.AFElementTemplateAttributes:
						case AFIdentity.AFVideoPanelLinks:
						case AFIdentity.AFEventFrameAttributes:
						case AFIdentity.AFModelHierarchy:
						case AFIdentity.Layers:
							{
								showGroupBy = bDatabaseAvailable;
								showTemplates = false;
								showReferenceTypes = false;

								if (identity == AFIdentity.Layers)
								{
									showGroupBy = false;
								}

								if (identity == AFIdentity.AttributeTemplates)
								{
									enableInherited = true;
									showInherited = true;
								} else if (identity == AFIdentity.AFAttributeTraitTemplates)
								{
									enableInherited = true;
									showInherited = true;
									showExcludedLabel = true;
								} else if (identity == AFIdentity.AttributeTraits)
								{
									showExcludedLabel = true;
								}
							}
							break;

						// Table column lists offer only include-inherited, and it is enabled.
						case AFIdentity.AFTableColumns:
						case AFIdentity.AFTableColumnTemplates:
							{
								enableInherited = true;
								showInherited = true;
							}
							break;

						case AFIdentity.AttributeTemplate:
							{
								showGroupBy = bDatabaseAvailable;
								showTemplates = true;
								showReferenceTypes = false;
							}
							break;

						default:
							{
								showGroupBy = false;
								showTemplates = false;
								showReferenceTypes = false;
							}
							break;
					}

					// The group-by label is shown whenever any grouping option applies.
					this.labelGroupBy.Visible = showGroupBy || showTemplates || showReferenceTypes || showLayers || showInherited;
					this.chkShowCategories.Visible = showGroupBy;
					// Hidden boxes are unchecked only while the page is visible, since in a hidden
					// page every box reads as not visible. When UpdatingCheckBoxes isn't set, each
					// such uncheck runs the box's handler.
					if (this.Visible && !this.chkShowCategories.Visible)
					{
						this.chkShowCategories.Checked = false;
					}
					this.chkShowTemplates.Visible = showTemplates;
					if (this.Visible && !this.chkShowTemplates.Visible)
					{
						this.chkShowTemplates.Checked = false;
					}
					this.chkShowReferenceTypes.Visible = showReferenceTypes;
					if (this.Visible && !this.chkShowReferenceTypes.Visible)
					{
						this.chkShowReferenceTypes.Checked = false;
					}
					this.chkShowLayers.Visible = showLayers;
					if (this.Visible && !this.chkShowLayers.Visible)
					{
						this.chkShowLayers.Checked = false;
					}
					this.chkIncludeInherited.Visible = showInherited;
					this.labelExcluded.Visible = showExcludedLabel;
					if (this.Visible)
					{
						// Include-inherited is also unchecked when it is shown but disabled. The
						// guard is set only when the box is visible, and it is forced back to
						// false afterwards.
						if (!this.chkIncludeInherited.Visible || !enableInherited)
						{
							try
							{
								this.UpdatingCheckBoxes = this.chkIncludeInherited.Visible;
								this.chkIncludeInherited.Checked = false;
							} finally
							{
								this.UpdatingCheckBoxes = false;
							}
						}
					}
					this.chkIncludeInherited.Enabled = enableInherited;

					bool bMayBeDirty = false;

					this.chkShowCategories.Enabled = !bMayBeDirty;
					this.chkShowTemplates.Enabled = !bMayBeDirty;
					this.chkShowReferenceTypes.Enabled = !bMayBeDirty;
					this.chkShowLayers.Enabled = !bMayBeDirty;

					checkboxToolTip = !bMayBeDirty
						? string.Empty
						: OSIsoft.AF.UI.Properties.Resources.TT_GroupingNotAllowed;
				} else
				{
					// Without a valid list every grouping control is hidden; labelExcluded keeps
					// its current visibility.
					this.labelGroupBy.Visible = false;
					this.chkShowCategories.Visible = false;
					this.chkShowTemplates.Visible = false;
					this.chkShowReferenceTypes.Visible = false;
					this.chkShowLayers.Visible = false;
					this.chkIncludeInherited.Visible = false;
				}
			} finally
			{
				// The tooltip on the page and the group-by label is replaced on every call, with
				// an empty string unless the branch above set one.
				this.toolTip.SetToolTip(this, checkboxToolTip);
				this.toolTip.SetToolTip(this.labelGroupBy, checkboxToolTip);
				UpdateGridViewLocation();
			}
		}

		/// <summary>
		/// True when the current search is paged, when the list exceeds the collection sort limit,
		/// or when AFHelper reports the list as paged.
		/// </summary>
		protected bool PagedCollection(IAFList list)
		{
			if (this.AFSearchBase != null)
			{
				if (this.AFSearchBase.Paged())
				{
					return true;
				}
			}

			if (this.PagedGridCollection(list) ||
				AFHelper.PagedCollection(list))
			{
				return true;
			}

			return false;
		}

		protected bool PagedGridCollection(IAFList list)
		{
			if (AFHelper.ExceedsCollectionSortLimit(list))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Keeps at most one grouping box checked. Given a box, every other box is unchecked. Given
		/// null, it recurses with the first checked, visible box in the order categories,
		/// templates, reference types, layers, include inherited, or unchecks all when none is.
		/// Example: templates and layers both checked with null gives a recursion with templates,
		/// and layers is unchecked.
		/// </summary>
		protected void UpdateCheckBoxControls(CheckBox checkBox)
		{
			bool bSav = this.UpdatingCheckBoxes;
			try
			{
				// Visibility is updated before the guard is set, so boxes hidden here can still
				// fire their handlers.
				UpdateCheckBoxVisibility();

				// The inner recursive call saves this true value and puts it back; only the
				// outermost call restores the caller's value.
				this.UpdatingCheckBoxes = true;
				if (checkBox != null)
				{
					if (this.CheckBoxes != null)
					{
						for (int i = 0; i < this.CheckBoxes.Count; ++i)
						{
							CheckBox cb = this.CheckBoxes[i];
							if (cb != null && !object.Equals(cb, checkBox))
							{
								cb.Checked = false;
							}
						}
					}
				} else if (Checked(this.chkShowCategories))
				{
					UpdateCheckBoxControls(this.chkShowCategories);
				} else if (Checked(this.chkShowTemplates))
				{
					UpdateCheckBoxControls(this.chkShowTemplates);
				} else if (Checked(this.chkShowReferenceTypes))
				{
					UpdateCheckBoxControls(this.chkShowReferenceTypes);
				} else if (Checked(this.chkShowLayers))
				{
					UpdateCheckBoxControls(this.chkShowLayers);
				} else if (Checked(this.chkIncludeInherited))
				{
					UpdateCheckBoxControls(this.chkIncludeInherited);
				} else
				{
					if (this.CheckBoxes != null)
					{
						for (int i = 0; i < this.CheckBoxes.Count; ++i)
						{
							CheckBox cb = this.CheckBoxes[i];
							if (cb != null)
							{
								cb.Checked = false;
							}
						}
					}
				}

				// Positions are recomputed after the check states settle; that step also drops
				// grid grouping when no visible box is checked.
				UpdateCheckBoxPositions();

			} catch (Exception)
			{
			} finally
			{
				this.UpdatingCheckBoxes = bSav;
			    CheckTheHeightFontChange = true;
			}
		}

		/// <summary>
		/// Right-aligns the visible boxes, puts the group-by label to their left and stretches the
		/// parent label up to it. Returns while the page is hidden, because every child would then
		/// read as not visible.
		/// </summary>
		protected void UpdateCheckBoxPositions()
		{
			if (!this.Visible)
			{
				return;
			}

			List<CheckBox> visibleCheckBoxes = new List<CheckBox>();

			// In case we're being called during the init cycle...
			if (this.CheckBoxes != null)
			{
				for (int i = 0; i < this.CheckBoxes.Count; ++i)
				{
					CheckBox c = this.CheckBoxes[i];
					if (c != null && c.Visible)
					{
						// Inserting at the front reverses registration order, so include-inherited
						// ends up rightmost and categories leftmost.
						visibleCheckBoxes.Insert(0, c);
					}
				}
			}

			bool bChecked = false;

			try
			{
				int rightMargin = this.ClientRectangle.Right;
				if (visibleCheckBoxes.Count > 0)
				{
					this.labelGroupBy.Visible = true;
					int horizMargin = 0;
					for (int nCheck = 0; nCheck < visibleCheckBoxes.Count; ++nCheck)
					{
						CheckBox c = visibleCheckBoxes[nCheck];
						if (c.Checked)
						{
							bChecked = true;
						}
						// Example: right edge 400 with visible widths 80 then 100 places the first
						// box at 319 and the second at 219. A 60-wide label then goes to 159, and
						// txtParentName becomes 158 wide.
						c.Location = new Point(rightMargin - c.Width - 1 - horizMargin, c.Top);
						horizMargin += c.Width;
					}
					this.labelGroupBy.Location = new Point(rightMargin - this.labelGroupBy.Width - 1 - horizMargin, this.labelGroupBy.Top);
					this.txtParentName.Width = this.labelGroupBy.Location.X - 1;
				} else
				{
					this.labelGroupBy.Visible = false;
					this.txtParentName.Top = 0;
					this.txtParentName.Width = rightMargin - 1;
				}
			} finally
			{
				// bChecked is set only by visible boxes, so grid grouping is removed whenever no
				// visible box is checked, including when no box is visible.
				if (!bChecked)
				{
					// Only turn off if no check boxes are visible.
					if (this.afGridView != null)
					{
						this.afGridView.RemoveGrouping();
					}
				}
				UpdateGridViewLocation();
			}
		}

		/// <summary>
		/// While the page is hidden, a box's own Checked value is trusted even though its Visible
		/// reads false. While the page is shown, a hidden box counts as unchecked, and a null box
		/// returns false.
		/// </summary>
		protected bool Checked(CheckBox checkBox)
		{
			if (checkBox != null)
			{
				if (!this.Visible || checkBox.Visible)
				{
					return checkBox.Checked;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns immediate double-click editing on for trait, attribute template, table column
		/// template and event frame attribute lists, and off for the element template and video
		/// panel link lists. Any other identity leaves the grid's setting as it is.
		/// </summary>
		protected void UpdateDoubleClickBeginsEdit()
		{
			if (this.afGridView == null)
			{
				return;
			}

			AFIdentity id = AFHelper.GetIdentity(this.AFList);
			switch (id)
			{
			case AFIdentity.AttributeTraits:
			case AFIdentity.AFAttributeTraitTemplates:
			case AFIdentity.AttributeTemplates:
			case AFIdentity.AFTableColumnTemplates:
			case AFIdentity.AFEventFrameAttributes:
				this.afGridView.DoubleClickBeginsEdit = true;
				break;

			// disable double click to open the edit form for elements since it was opening
			// for links.
			case AFIdentity.ElementTemplates:
			case AFIdentity.AFElementTemplateAttributes:
			case AFIdentity.AFVideoPanelLinks:
				this.afGridView.DoubleClickBeginsEdit = false;
				break;
			}
		}

		/// <summary>
		/// In list mode, the label shows the name of the object's owner or of the list's owner.
		/// Failing that, it shows AFPath, then the database name of the object or list, and
		/// otherwise nothing. In extended mode it shows the object's name, or its path for the
		/// Location trait class. Exceptions are swallowed.
		/// </summary>
		protected void SetParentText()
		{
			try
			{
				if (!DisplayingExtendedProperties)
				{
					object owner = AFHelper.GetOwningObject(mAFObject);
					if (owner == null)
					{
						owner = AFHelper.GetOwningObject(this.AFList);// so modeling type will work
					}

					if (owner != null)
					{
						txtParentName.Text = AFHelper.GetName(owner);
						// The owner is registered for object events so that changes to it reach
						// object_Changed.
						AddObjectEvent(owner);
						return;
					} else if (AFPath != null)
					{
						txtParentName.Text = AFPath;
						return;
					} else
					{
						AFDatabase db = AFHelper.GetDatabase(mAFObject);
						if (db == null)
						{
							db = AFHelper.GetDatabase(this.AFList); // Searching outside a database.
						}

						if (db != null)
						{
							txtParentName.Text = db.Name;
						} else
						{
							txtParentName.Text = string.Empty;
						}
					}
				} else
				{
					// The path is shown only when AFContext holds the Location trait class. Any
					// other value, including null, shows the object's name instead.
					if (AFContext is AFAttributeTraitClass && (AFAttributeTraitClass)AFContext == AFAttributeTraitClass.Location)
					{
						// The path is built relative to the attribute's element or to the
						// attribute template's element template; any other object gives an empty
						// path.
						AFAttribute attr = mAFObject as AFAttribute;
						AFAttributeTemplate attrt = mAFObject as AFAttributeTemplate;
						string path = string.Empty;
						if (attr != null)
						{
							path = attr.GetPath(attr.Element);
						} else if (attrt != null)
						{
							path = attrt.GetPath(attrt.ElementTemplate);
						}

						txtParentName.Text = path;
					} else
					{
						txtParentName.Text = AFHelper.GetName(mAFObject);
					}
					AddObjectEvent(mAFObject);
				}
			} catch (Exception)
			{
			}
		}

		/// <summary>
		/// The boxes are right-aligned to the client edge, so each resize moves them and the grid
		/// again.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			UpdateCheckBoxPositions();
		}

		public override void ClearAllPendingEvents()
		{
			base.ClearAllPendingEvents();

			if (this.afGridView != null)
			{
				this.afGridView.ClearAllPendingEvents();
			}
		}
		#endregion


		#region FillInFields
		/// <summary>
		/// Returns at once while initializing, so the loaders' own SetParentText call isn't
		/// repeated. The call is wrapped in an initializing state of its own.
		/// </summary>
		protected override void FillInFields()
		{
			if (this.Initializing)
			{
				return;
			}
			try
			{
				SaveInitializingState(true);

				SetParentText();

			} catch (Exception)
			{
			} finally
			{
				RestoreInitializingState();
			}
		}

		#endregion

		#region Defaults for properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
		Browsable(false)]
		public override object AFObject
		{
			// Reads come from the grid, while writes go to the base page; the grid receives its
			// object through its own Set… calls.
			get { return this.afGridView.AFObject; }
			set { base.AFObject = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
		Browsable(false)]
		public override object AFContext
		{
			// Context, path and filter are stored only in the grid, so these accessors require the
			// grid to exist.
			get { return this.afGridView.AFContext; }
			set { this.afGridView.AFContext = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
		Browsable(false)]
		public override string AFPath
		{
			get { return this.afGridView.AFPath; }
			set { this.afGridView.AFPath = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false),
		Browsable(false)]
		public override object AFFilter
		{
			get { return this.afGridView.AFFilter; }
			set { this.afGridView.AFFilter = value; }
		}

		#endregion

		#region Menu operations
		/// <summary>
		/// When focus is outside the grid, the menu is cancelled; otherwise the grid decides.
		/// </summary>
		public override void OnMenuBeforeOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.afGridView.ContainsFocus)
			{
				this.afGridView.OnMenuBeforeOpening(sender, e);
			} else
			{
				e.Cancel = true;
			}
		}

		public override void OnMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.afGridView.ContainsFocus)
			{
				this.afGridView.OnMenuOpening(sender, e);
			}
		}

		public override void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			this.afGridView.OnMenuItemClicked(sender, e);
		}

		internal override void OnAfterMenuItemClicked(object sender, MenuItemClickedEventArgs e)
		{
			this.afGridView.OnAfterMenuItemClicked(sender, e);
		}

		#endregion

		#region Security
		/// <summary>
		/// Only the grid's ReadOnly is changed; the grouping boxes stay usable (see
		/// OnUpdateSecurity).
		/// </summary>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			this.afGridView.ReadOnly = bReadOnly;
		}

		protected override void CheckNeedToClearSecurity(object value)
		{
		}
		#endregion

		#region chkShowCategories_CheckedChanged
		/// <summary>
		/// Ignored while the guard is set. Otherwise it saves this box as the user's choice and
		/// makes it the only checked box. The grid's ShowCategories is set only when checking;
		/// unchecking relies on UpdateCheckBoxPositions removing grid grouping.
		/// </summary>
		private void chkShowCategories_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.UpdatingCheckBoxes)
			{
				return;
			}

			try
			{
				this.RegistryChecked = chkShowCategories;
				this.Cursor = Cursors.WaitCursor;
				this.UpdatingCheckBoxes = true;

				UpdateCheckBoxControls(chkShowCategories);

				if (chkShowCategories.Checked)
				{
					this.afGridView.ShowCategories = chkShowCategories.Checked;
				}

			} catch (Exception)
			{
			} finally
			{
				this.UpdatingCheckBoxes = false;
				this.Cursor = Cursors.Default;
			}

		}
		#endregion

		#region chkIncludeInherited_CheckedChanged

		/// <summary>
		/// Like the other grouping handlers, but the grid's selection is kept first. The page
		/// reports an empty selection while the grid reloads, and the finally block puts the kept
		/// selection back on the grid.
		/// </summary>
		private void chkIncludeInherited_CheckedChanged(object sender, EventArgs e)
		{
			if (this.UpdatingCheckBoxes)
			{
				return;
			}

			object afObject = null;
			try
			{
				this.RegistryChecked = chkIncludeInherited;
				this.Cursor = Cursors.WaitCursor;

				afObject = afGridView.AFSelection; // Now refreshing.
				if (afObject != null)
				{
					// Listeners are told that nothing is selected during the refresh, so they
					// don't act on rows that are being rebuilt.
					this.OnItemSelected(new SelectionChangeEventArgs(null));
				}

				this.UpdatingCheckBoxes = true;

				UpdateCheckBoxControls(this.chkIncludeInherited);

				if (chkIncludeInherited.Checked)
				{
					this.afGridView.IncludeInherited = chkIncludeInherited.Checked;
				}

			} catch
			{
			} finally
			{
				if (afObject != null)
				{
					this.afGridView.AFSelection = afObject;
				}

				this.UpdatingCheckBoxes = false;
				this.Cursor = Cursors.Default;
			}
		}

		#endregion

		#region Layers
		/// <summary>
		/// Same pattern as chkShowCategories_CheckedChanged, applied to the grid's ShowLayers.
		/// </summary>
		private void chkShowLayers_CheckedChanged(object sender, EventArgs e)
		{
			if (this.UpdatingCheckBoxes)
			{
				return;
			}

			try
			{
				this.RegistryChecked = chkShowLayers;
				this.Cursor = Cursors.WaitCursor;
				this.UpdatingCheckBoxes = true;

				UpdateCheckBoxControls(this.chkShowLayers);

				if (chkShowLayers.Checked)
				{
					this.afGridView.ShowLayers = chkShowLayers.Checked;
				}

			} catch
			{
			} finally
			{
				UpdatingCheckBoxes = false;
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		#region chkShowTemplates_CheckedChanged
		/// <summary>
		/// Same pattern as chkShowCategories_CheckedChanged, applied to the grid's ShowTemplates.
		/// </summary>
		private void chkShowTemplates_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.UpdatingCheckBoxes)
			{
				return;
			}

			try
			{
				this.RegistryChecked = chkShowTemplates;
				this.Cursor = Cursors.WaitCursor;
				this.UpdatingCheckBoxes = true;

				UpdateCheckBoxControls(this.chkShowTemplates);

				if (chkShowTemplates.Checked)
				{
					this.afGridView.ShowTemplates = chkShowTemplates.Checked;
				}

			} catch
			{
			} finally
			{
				this.UpdatingCheckBoxes = false;
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		#region chkShowReferenceTypes_CheckedChanged
		/// <summary>
		/// Same pattern as chkShowCategories_CheckedChanged, applied to the grid's
		/// ShowReferenceTypes.
		/// </summary>
		private void chkShowReferenceTypes_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.UpdatingCheckBoxes)
			{
				return;
			}

			try
			{
				this.RegistryChecked = chkShowReferenceTypes;
				this.Cursor = Cursors.WaitCursor;
				this.UpdatingCheckBoxes = true;

				UpdateCheckBoxControls(this.chkShowReferenceTypes);

				if (chkShowReferenceTypes.Checked)
				{
					this.afGridView.ShowReferenceTypes = chkShowReferenceTypes.Checked;
				}

			} catch
			{
			} finally
			{
				this.UpdatingCheckBoxes = false;
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		/// <summary>
		/// Reentrancy guard for the grouping handlers. Each time it is set to false, the group-by
		/// notice is checked again, so ending an update also refreshes the error-provider icon.
		/// </summary>
		protected bool UpdatingCheckBoxes
		{
			get { return mbUpdatingCheckBoxes; }
			set
			{
				mbUpdatingCheckBoxes = value;
				if (!value)
				{
					CheckGroupByMessage();
				}
			}
		}

		#region BeginBaseUpdate/EndBaseUpdate
		/// <summary>
		/// Both calls pass straight to the grid and do nothing when it is null; callers pair them.
		/// </summary>
		internal virtual void BeginBaseUpdate()
		{
			if (afGridView != null)
			{
				afGridView.BeginBaseUpdate();
			}
		}
		internal virtual void EndBaseUpdate()
		{
			if (afGridView != null)
			{
				afGridView.EndBaseUpdate();
			}
		}

		#endregion

		#region RefreshTheCollection
		internal void RefreshTheCollection()
		{
			if (this.afGridView != null)
			{
				this.afGridView.RefreshTheCollection();
			}
		}

		#endregion

		#region DoNotApplyGridPaging
		internal bool DoNotApplyGridPaging
		{
			get
			{
				return mDoNotApplyGridPaging;
			}
			set
			{
				if (this.afGridView !=  null)
				{
					this.afGridView.DoNotApplyGridPaging = value;
				}
				mDoNotApplyGridPaging = value;
			}
		}
        #endregion

        #region IsMenuCommandEnabled
        /// <summary>
        /// Every command is allowed unless include-inherited is checked; then the grid decides, and
        /// a missing grid still allows it.
        /// </summary>
        internal bool IsMenuCommandEnabled(AFMenu.MenuCommand command)
		{
			if (!this.chkIncludeInherited.Checked)
			{
				return true;
			}

			return this.afGridView == null || this.afGridView.IsMenuCommandEnabled(command);
		}
        #endregion

        #region IssueOnItemSelectedImmediately property

        internal bool IssueOnItemSelectedImmediately
        {
            get
            {
                return mIssueOnItemSelectedImmediately;
            }
            set
            {
                mIssueOnItemSelectedImmediately = value;
                if (this.afGridView != null)
                {
                    this.afGridView.IssueOnItemSelectedImmediately = value;
                }
            }
        }

        #endregion IssueOnItemSelectedImmediately property

        #region ShowFlatList property

        internal bool ShowFlatList
        {
            get
            {
                return mShowFlatList;
            }
            set
            {
                mShowFlatList = value;
                if (this.afGridView != null)
                {
                    this.afGridView.ShowFlatList = value;
                }
            }
        }

        #endregion ShowFlatList property

        #region GetRowOrderedHighlight

		internal object GetRowOrderedHighlight()
		{
			if (this.afGridView != null)
			{
				return this.afGridView.GetRowOrderedHighlight();
			}
			return null;
		}
		#endregion

		#region GetRowOrderedList

		internal IAFList GetRowOrderedList()
		{
			if (this.afGridView != null)
			{
				return this.afGridView.GetRowOrderedList();
			}
			return null;
		}
		#endregion

		#region ValidColumnsToDisplay property

		internal List<GridViewColumnNameIDs> ValidColumnsToDisplay
		{
			get
			{
				return mValidColumnsToDisplay;
			}
			set
			{
				mValidColumnsToDisplay = value;
                if (afGridView != null)
                {
                    afGridView.ValidColumnsToDisplay = value;
                }
			}
		}

        #endregion ValidColumnsToDisplay property

        #region ShowSelectAttributeMenuItems
        private bool mShowSelectAttributeMenuItems = true;

        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public bool ShowSelectAttributeMenuItems
        {
            get
            {
                return mShowSelectAttributeMenuItems;
            }
            set
            {
                mShowSelectAttributeMenuItems = value;
                if (afGridView != null)
                {
                    afGridView.ShowSelectAttributeMenuItems = value;
                }
            }
        }
        #endregion

        #region ShowDropDownAttributeValueColumns
        private bool mShowDropDownAttributeValueColumns = true;

        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public bool ShowDropDownAttributeValueColumns
        {
            get
            {
                return mShowDropDownAttributeValueColumns;
            }
            set
            {
                mShowDropDownAttributeValueColumns = value;
                if (afGridView != null)
                {
                    afGridView.ShowDropDownAttributeValueColumns = value;
                }
            }
        }
        #endregion

        #region ShowPath

		internal bool ShowPath
		{
			get { return mShowPath; }
			set
			{
				mShowPath = value;
				if (afGridView != null)
				{
					afGridView.ShowPath = value;
				}
			}
		}
		#endregion Show Path

		#region show full path in name column

		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool ShowFullPathInNameColumn
		{
			get { return mShowFullPathInNameColumn; }
			set
			{
				mShowFullPathInNameColumn = value;
				if (afGridView != null)
				{
					afGridView.ShowFullPathInNameColumn = value;
				}
			}
		}

		/// <summary>
		/// Sets only the cached field, without passing the value to the grid as the property setter
		/// does.
		/// </summary>
		internal void InitializeShowFullPathInNameColumn(bool showFullPathInNameColumn)
		{
			this.mShowFullPathInNameColumn = showFullPathInNameColumn;
		}
		#endregion

		#region ShowIncludeChildrenInSearchOption
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool ShowIncludeChildrenOptionForSearchResults
		{
			get { return mShowIncludeChildrenOptionForSearchResults; }
			set
			{
				mShowIncludeChildrenOptionForSearchResults = value;
				if (afGridView != null)
				{
					afGridView.ShowIncludeChildrenOptionForSearchResults = value;
				}
			}
		}
		#endregion
        #region ShowHelp
        /// <summary>
        /// Returns false when the form overrides help, and uses the base behaviour when HelpFile is
        /// set. Otherwise the list's identity, or its item identity for collection lists, selects a
        /// file and topic. Attribute and table-column lists also look at the parent's identity.
        /// Identities not listed return false without showing help.
        /// </summary>
        internal override bool ShowHelp()
        {
            if (FormWantsToOverrideHelp())
            {
                return false;
            }

            if (string.IsNullOrEmpty(HelpFile))
            {
                string sFile = string.Empty;
                string sTopic = string.Empty;

                AFIdentity identity = AFHelper.GetIdentity(AFList);
                if (identity == AFIdentity.CollectionList ||
                    identity == AFIdentity.NamedCollectionList)
                {
                    identity = AFList.ItemIdentity;
                }
                switch (identity)
                {
                    case AFIdentity.AFAttributeTemplatesSorted:
                    case AFIdentity.AttributeTemplates:
                        sFile = "AF.chm";
                        sTopic = "GUID-F4BCE5C0-46BF-4E84-91A7-7B7063F38115.html";
                        break;

                    case AFIdentity.Attributes:
                    case AFIdentity.AttributeTraits:
                    case AFIdentity.AFAttributeTraitTemplates:
                        AFObject parent = AFHelper.GetParent(AFList);
                        if (parent != null && parent.Identity == AFIdentity.AttributeTemplate)
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-F4BCE5C0-46BF-4E84-91A7-7B7063F38115.html";
                        } else if (parent != null &&
                                   (parent.Identity == AFIdentity.EventFrame || parent.Identity == AFIdentity.EventFrameTemplate))
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-893CB19A-323F-46B4-B328-20149757B2E4.html";
                        } else
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-388ED895-A84C-4F70-80A4-B779EC61CCE2.html";
                        }
                        break;

                    case AFIdentity.AFTableColumns:
                    case AFIdentity.AFTableColumnTemplates:
                        AFObject parentOt = AFHelper.GetParent(AFList);
                        if (parentOt != null && parentOt.Identity == AFIdentity.ElementTemplate)
                        {
                            sFile = "AF.chm";
						    // For element-template parents, the topic depends on whether the
						    // template's InstanceType is AFTransfer.
						    var elementTemplate = parentOt as AFElementTemplate;
						    sTopic = (elementTemplate != null && elementTemplate.InstanceType == typeof(AFTransfer))
							    ? "GUID-0BEF841E-387A-4B2E-991D-29DCB824A80E.html"
							    : "GUID-80E3D91F-C030-43C6-B07C-D04FB31A298C.html";
                        } else if (parentOt != null && parentOt.Identity == AFIdentity.TransferTemplate)
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-80E3D91F-C030-43C6-B07C-D04FB31A298C.html";
                        } else if (parentOt != null && parentOt.Identity == AFIdentity.AttributeTemplate)
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-0BEF841E-387A-4B2E-991D-29DCB824A80E.html";
                        } else
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-80E3D91F-C030-43C6-B07C-D04FB31A298C.html";
                        }
                        break;

                    case AFIdentity.EventFrameAttribute:
                    case AFIdentity.AFEventFrameAttributes:
                        sFile = "AF.chm";
                        sTopic = "GUID-F4BCE5C0-46BF-4E84-91A7-7B7063F38115.html";
                        break;

                    case AFIdentity.Elements:
                    case AFIdentity.ElementTemplates:
                    case AFIdentity.Element:
                        AFObject parentElement = AFHelper.GetParent(AFList);
                        if (parentElement != null && parentElement.Identity == AFIdentity.Database)
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-430ABD41-0DFA-4C4F-806B-770FF7364A5F.html";
                        } else if (parentElement != null && parentElement.Identity == AFIdentity.EventFrame)
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-8EDE2B3E-0893-41E9-AB22-9688483AD2ED.html";
                        } else
                        {
                            sFile = "AF.chm";
                            sTopic = "GUID-430ABD41-0DFA-4C4F-806B-770FF7364A5F.html";
                        }
                        break;

                    case AFIdentity.ElementTemplate:
                    case AFIdentity.AFElementTemplateAttributes:
                        sFile = "AF.chm";
                        sTopic = "GUID-3DD3A980-4793-422C-B3FA-BD0590D32DF1.html";
                        break;

                    case AFIdentity.AFVideoPanelLink:
                    case AFIdentity.AFVideoPanelLinks:
                        sFile = "AF.chm";
                        sTopic = "GUID-724854F5-F7D2-4471-AE8A-E32DF5D104D1.html";
                        break;

                    case AFIdentity.AFLocationHierarchy:
                    case AFIdentity.Model:
                        sFile = "AF.chm";
                        sTopic = "GUID-3AC87AF5-1184-4638-A3B0-64C847B4CFE4.html";
                        break;

                    case AFIdentity.Layer:
                    case AFIdentity.Layers:
                        sFile = "AF.chm";
                        sTopic = "GUID-3AC87AF5-1184-4638-A3B0-64C847B4CFE4.html";
                        break;

                    case AFIdentity.EventFrames:
                        sFile = "AF.chm";
                        sTopic = "GUID-8EDE2B3E-0893-41E9-AB22-9688483AD2ED.html";
                        break;

                    case AFIdentity.EventFrameHierarchy:
                        sFile = "AF.chm";
                        sTopic = "GUID-8EDE2B3E-0893-41E9-AB22-9688483AD2ED.html";
                        break;

                    case AFIdentity.EventFrame:
                    case AFIdentity.AFEventFrameTemplateEventFrame:
                        sFile = "AF.chm";
                        sTopic = "GUID-8EDE2B3E-0893-41E9-AB22-9688483AD2ED.html";
                        break;

                    case AFIdentity.AttributeTemplate:
                    case AFIdentity.AFDatabaseAttributeTrait:
                        sFile = "AF.chm";
                        sTopic = "GUID-938401A1-715E-4DDC-9046-6DF101B91899.html";
                        break;
                }

                if (!string.IsNullOrEmpty(sFile))
                {
                    AFHelp.ShowHelpTopic(sFile, sTopic);
                    return true;
                }

                return false;
            }

            return base.ShowHelp();
        }

        #endregion ShowHelp

        #region Height and font change functions

        /// <summary>
        /// The flag is cleared before the check runs, so each request causes one re-placement.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            if (CheckTheHeightFontChange)
            {
                CheckTheHeightFontChange = false;
                CheckHeightFontChange();
            }
        }

        /// <summary>
        /// Setting true schedules a post-process pass; setting false only clears the flag.
        /// </summary>
        protected bool CheckTheHeightFontChange
        {
            get { return mCheckTheHeightFontChange; }
            set
            {
                mCheckTheHeightFontChange = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Initializing ends false afterwards whatever it was before, and any exception from the
        /// move is swallowed.
        /// </summary>
        protected void CheckHeightFontChange()
        {
            try
            {
                // If we don't do this the move causes the control 
                // to mark itself as dirty when laying out.
                this.Initializing = true;

                UpdateGridViewPosition();


            } catch (Exception)
            {
                // Do nothing
            }
            finally
            {
                this.Initializing = false;
            }
        }

        /// <summary>
        /// Re-places the grid from its current position, keeping X, and makes the grid visible at
        /// the end even if placement threw.
        /// </summary>
        protected void UpdateGridViewPosition()
        {
            try
            {
                this.SuspendLayout();

                SetGridLocation(this.afGridView.Location);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
                this.afGridView.Visible = true;
            }
        }
        #endregion Height and font change functions

        #region OnFontChanged override

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // A font change can change label heights, so grid placement is deferred to the next
            // post-process pass.
            CheckTheHeightFontChange = true;
        }
        #endregion

        #region AdjustTheControlsForLocalization

        /// <summary>
        /// Aligns the excluded and parent labels with the group-by label's top. The parent label's
        /// width ends at the group-by label's left edge less its own right margin. Example: label
        /// Left 250, parent Left 3, margin 3 give a width of 244.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            labelExcluded.Top = this.labelGroupBy.Top;
            txtParentName.Top = labelGroupBy.Top;
            txtParentName.Width = labelGroupBy.Left - txtParentName.Left - txtParentName.Margin.Right;
        }
        #endregion AdjustTheControlsForLocalization

        #region MinimumLabelAreaHeight

        /// <summary>
        /// Calculate the height of the label area based on the controls that are visible.
        /// If the controls are not visible they will not be included otherwise they
        /// are included with an offset of 1.
        /// </summary>
        protected int MinimumLabelAreaHeight
        {
            // Example: categories box bottom 22 and a non-empty parent label bottom 20 give 23;
            // with nothing visible the result is 0 and the grid starts at the top. Reading this
            // property also resizes txtParentName to its preferred height.
            get
            {
                int minimumHeight = 0;
                if (this.chkShowCategories.Visible)
                    minimumHeight = Math.Max(this.chkShowCategories.Bottom, minimumHeight);
                if (this.chkShowTemplates.Visible)
                    minimumHeight = Math.Max(this.chkShowTemplates.Bottom, minimumHeight);
                if (this.chkShowReferenceTypes.Visible)
                    minimumHeight = Math.Max(this.chkShowReferenceTypes.Bottom, minimumHeight);
                if (this.chkShowLayers.Visible)
                    minimumHeight = Math.Max(this.chkShowLayers.Bottom, minimumHeight);
                if (this.chkIncludeInherited.Visible)
                    minimumHeight = Math.Max(this.chkIncludeInherited.Bottom, minimumHeight);
                if (this.labelExcluded.Visible)
                    minimumHeight = Math.Max(this.labelExcluded.Bottom, minimumHeight);
                if (this.txtParentName.Visible && !string.IsNullOrEmpty(this.txtParentName.Text))
                {
                    this.txtParentName.Height = this.txtParentName.PreferredHeight;
                    minimumHeight = Math.Max(this.txtParentName.Bottom, minimumHeight);
                }
                if (this.labelGroupBy.Visible)
                    minimumHeight = Math.Max(this.labelGroupBy.Bottom, minimumHeight);
                if (minimumHeight > 0)
                    minimumHeight += 1;
                return minimumHeight;
            }
        }
        #endregion MinimumLabelAreaHeight

        /// <summary>
        /// Creates the child controls, applies their localized layout from resources and wires the
        /// four handlers for the grouping boxes that it subscribes here. Each Controls.Add call
        /// runs OnControlAdded. The error provider's BeginInit and EndInit bracket its setup.
        /// </summary>
        private void InitializeComponent()
        {
	        this.components = new System.ComponentModel.Container();
	        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGridPage));
	        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
	        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
	        System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
	        this.txtParentName = new System.Windows.Forms.Label();
	        this.chkShowCategories = new System.Windows.Forms.CheckBox();
	        this.labelGroupBy = new System.Windows.Forms.Label();
	        this.chkShowTemplates = new System.Windows.Forms.CheckBox();
	        this.chkShowReferenceTypes = new System.Windows.Forms.CheckBox();
	        this.afGridView = new OSIsoft.AF.UI.AFGridView();
	        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
	        this.chkShowLayers = new System.Windows.Forms.CheckBox();
	        this.chkIncludeInherited = new System.Windows.Forms.CheckBox();
	        this.errorProviderGroupBy = new System.Windows.Forms.ErrorProvider(this.components);
	        this.labelExcluded = new System.Windows.Forms.Label();
	        ((System.ComponentModel.ISupportInitialize)(this.errorProviderGroupBy)).BeginInit();
	        this.SuspendLayout();
	        // 
	        // txtParentName
	        // 
	        resources.ApplyResources(this.txtParentName, "txtParentName");
	        this.txtParentName.AutoEllipsis = true;
	        this.txtParentName.Name = "txtParentName";
	        // 
	        // chkShowCategories
	        // 
	        resources.ApplyResources(this.chkShowCategories, "chkShowCategories");
	        this.chkShowCategories.Name = "chkShowCategories";
	        this.chkShowCategories.UseVisualStyleBackColor = true;
	        this.chkShowCategories.CheckedChanged += new System.EventHandler(this.chkShowCategories_CheckedChanged);
	        // 
	        // labelGroupBy
	        // 
	        resources.ApplyResources(this.labelGroupBy, "labelGroupBy");
	        this.labelGroupBy.Name = "labelGroupBy";
	        // 
	        // chkShowTemplates
	        // 
	        resources.ApplyResources(this.chkShowTemplates, "chkShowTemplates");
	        this.chkShowTemplates.Name = "chkShowTemplates";
	        this.chkShowTemplates.UseVisualStyleBackColor = true;
	        this.chkShowTemplates.CheckedChanged += new System.EventHandler(this.chkShowTemplates_CheckedChanged);
	        // 
	        // chkShowReferenceTypes
	        // 
	        resources.ApplyResources(this.chkShowReferenceTypes, "chkShowReferenceTypes");
	        this.chkShowReferenceTypes.Name = "chkShowReferenceTypes";
	        this.chkShowReferenceTypes.UseVisualStyleBackColor = true;
	        this.chkShowReferenceTypes.CheckedChanged += new System.EventHandler(this.chkShowReferenceTypes_CheckedChanged);
	        // 
	        // afGridView
	        // 
	        resources.ApplyResources(this.afGridView, "afGridView");
	        this.afGridView.BackColor = System.Drawing.SystemColors.Control;
	        dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
	        dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
	        dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
	        dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ActiveCaptionText;
	        this.afGridView.CellStyle = dataGridViewCellStyle1;
	        this.afGridView.CollapsePropertiesWindow = false;
	        dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
	        dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
	        dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Control;
	        dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
	        this.afGridView.HeaderStyle = dataGridViewCellStyle2;
	        this.afGridView.HelpContext = ((long)(0));
	        this.afGridView.Name = "afGridView";
	        dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
	        dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
	        dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
	        dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
	        this.afGridView.RowStyle = dataGridViewCellStyle3;
	        this.afGridView.SearchRegistryName = null;
	        // 
	        // chkShowLayers
	        // 
	        resources.ApplyResources(this.chkShowLayers, "chkShowLayers");
	        this.chkShowLayers.Name = "chkShowLayers";
	        this.chkShowLayers.UseVisualStyleBackColor = true;
	        this.chkShowLayers.CheckedChanged += new System.EventHandler(this.chkShowLayers_CheckedChanged);
	        // 
	        // chkIncludeInherited
	        // 
	        resources.ApplyResources(this.chkIncludeInherited, "chkIncludeInherited");
	        this.chkIncludeInherited.Name = "chkIncludeInherited";
	        this.chkIncludeInherited.UseVisualStyleBackColor = true;
	        this.chkIncludeInherited.CheckedChanged += new System.EventHandler(this.chkIncludeInherited_CheckedChanged);
	        // 
	        // errorProviderGroupBy
	        // 
	        this.errorProviderGroupBy.ContainerControl = this;
	        // 
	        // labelExcluded
	        // 
	        resources.ApplyResources(this.labelExcluded, "labelExcluded");
	        this.labelExcluded.Name = "labelExcluded";
	        // 
	        // AFGridPage
	        // 
	        this.BackColor = System.Drawing.Color.Transparent;
	        this.Controls.Add(this.labelExcluded);
	        this.Controls.Add(this.chkIncludeInherited);
	        this.Controls.Add(this.chkShowLayers);
	        this.Controls.Add(this.chkShowTemplates);
	        this.Controls.Add(this.chkShowReferenceTypes);
	        this.Controls.Add(this.afGridView);
	        this.Controls.Add(this.labelGroupBy);
	        this.Controls.Add(this.chkShowCategories);
	        this.Controls.Add(this.txtParentName);
	        this.Name = "AFGridPage";
	        resources.ApplyResources(this, "$this");
	        ((System.ComponentModel.ISupportInitialize)(this.errorProviderGroupBy)).EndInit();
	        this.ResumeLayout(false);
	        this.PerformLayout();

        }
	}
	#endregion //AFGridPage
}
