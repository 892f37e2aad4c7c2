/*
 * A WinForms user control that gathers the criteria for finding AF transfers and turns them into
 * an AFTransferCriteria, which the static FindTransfers runs against the database. The criteria
 * are name, description, source and destination elements, template, category, search type, and
 * either a start/end range or a single start time. Values are kept in m-prefixed fields apart from
 * the child controls. UpdateTheFields pushes the fields into the controls, while ValidCriteria and
 * the event handlers copy edits back and raise CriteriaChanged. Refreshes are deferred: the
 * UpdateFields and InitializeControls flags schedule a post-process event, and each pass re-arms
 * its flag while the control is hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using OSIsoft.AF.Data;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using System.ComponentModel;

namespace OSIsoft.AF.UI
{
	//*****************************************************************
	internal class AFTransferSearchCriteria : AFBaseEventControl
	//*****************************************************************
	{
		public delegate void CriteriaChangedEventHandler(object sender, System.EventArgs e);
		[Category("AF"),
		Description("Event raised when the user changes one or more of the criteria.")]
		public event CriteriaChangedEventHandler CriteriaChanged;

		//*****************************************************************
		protected virtual void OnCriteriaChanged(System.EventArgs e)
		//*****************************************************************
		{
			// Handlers receive this control as the sender; with no subscribers nothing happens.
			if (CriteriaChanged != null)
				CriteriaChanged(this, e);
		}

		/// <summary>
		/// Defaults. An empty name or description filter means no filter, and FindTransfers adds no
		/// name token for it. The start and end defaults are AF relative times: thirty days before
		/// now through one day after now.
		/// </summary>
		protected const string kNameFilter = "";
		protected const string kDescriptionFilter = "";
		protected const string kStartTime = "*-30d";
		protected const string kEndTime = "*+1d";

		//*****************************************************************
		public AFTransferSearchCriteria()
		//*****************************************************************
		{
			// Must run first, because every following line touches controls that the designer code
			// creates.
			InitializeComponent();
			txtStartTime.ShowTimesHelpContext = true;
			txtEndTime.ShowTimesHelpContext = true;

			// Seeds the pickers with the same defaults that mStartTime and mEndTime start with, so
			// controls and fields agree before the first refresh.
			txtStartTime.Text = kStartTime;
			txtEndTime.Text = kEndTime;

			txtStartTime.IssueCancelIfEditing = true;
			txtEndTime.IssueCancelIfEditing = true;

			// The element pickers only announce a change here; the chosen element is read on
			// demand through the Source and Destination properties.
			txtSource.AFElementUpdated += new AFElementFindCtrl.AFElementUpdatedEventHandler(txtSource_AFElementUpdated);
			txtDestination.AFElementUpdated += new AFElementFindCtrl.AFElementUpdatedEventHandler(txtDestination_AFElementUpdated);

			// Groups labels into columns for the base class's layout handling. The returned list
			// may be null, hence the checks before adding to it.
			var labels = AddNewLabelColumn(label2);
			if (labels != null)
				labels.Add(labelSearchEnd);

			labels = AddNewLabelColumn(label1);

			labels = AddNewLabelColumn(label8);
			if (labels != null)
			{
				labels.Add(label9);
				labels.Add(label3);
				labels.Add(label4);
			}

			// label7 and the listed labels are excluded from the base layout adjustment;
			// AdjustTheControlsForLocalization positions several of them itself, using label7's
			// right edge as the anchor.
			AddExcludedFromLayoutAdjustmentControl(label7);

			AddExcludedFromLayoutAdjustmentControl(new Control[] {label2, labelSearchEnd, label1, label8, label9, label3, label4});
		}

		/// <summary>
		/// Repositions after localized text has resized the labels. First the label column is
		/// pushed right of label7 if they overlap. Then the inputs are pushed right of the widest
		/// label. Finally any input is shrunk so it ends where cmbSearch ends. Example:
		/// label7.Right 120 with margin 3 gives 123; if label1.Left is 110, every listed label
		/// moves to Left 123.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			var right = label7.Right + label7.Margin.Right;

			var labels = new List<Control>() { label1, labelDescription, label8, label9, label3, label4 };
			var labelRight = 0;
			// Labels move only when label7 actually reaches into their column; in either branch
			// the widest label's right edge is recorded.
			if (right > label1.Left)
			{
				foreach (var label in labels)
				{
					label.Left = right;
					if (label.Right > labelRight)
						labelRight = label.Right;
				}
			}
			else
			{
				foreach (var label in labels)
				{
					if (label.Right > labelRight)
						labelRight = label.Right;
				}
			}

			// Example: the widest label ends at 200 and the margin is 3, so the inputs must start
			// at 203 or later.
			labelRight = labelRight + label1.Margin.Right;

			var controls = new List<Control>() { txtName, txtDescription, txtSource, txtDestination, cmbTemplate, comboCategory };
			// Only txtDescription is tested, and all six inputs then move together to the same
			// left edge.
			if (labelRight > txtDescription.Left)
			{
				foreach (var tb in controls)
				{
					tb.Left = labelRight;
				}
			}

			// Clamps widths to cmbSearch's right edge. Example: cmbSearch.Right 400 and a control
			// ending at 415 loses 15 pixels of width.
			foreach (var control in controls)
			{
				if (control.Right > cmbSearch.Right)
					control.Width = control.Width - (control.Right - cmbSearch.Right);
			}
		}

		protected bool mEnableNameField = true;

		protected string mNameFilter = AFTransferSearchCriteria.kNameFilter;
		protected string mDescriptionFilter = AFTransferSearchCriteria.kDescriptionFilter;

		/// <summary>
		/// The single start time used when the search is not a time range; mStartTime holds the
		/// range start instead. The start picker shows one or the other depending on
		/// IsSearchUsingTimeRange.
		/// </summary>
		protected string mAFStartTimeString = string.Empty;

		protected string mStartTime = AFTransferSearchCriteria.kStartTime;

		protected string mEndTime = AFTransferSearchCriteria.kEndTime;
		protected string mTemplateName = string.Empty;
		protected string mCategory = string.Empty;

		/// <summary>
		/// The SearchUsingTimeRange and SearchUsingMaxCount setters keep these two flags opposite
		/// to each other.
		/// </summary>
		protected bool mSearchUsingTimeRange = true;
		protected bool mSearchUsingMaxCount;

		/// <summary>
		/// Passed inverted to SetSearchCombo when the control loads, so it must be set before
		/// OnLoad to change the choices offered.
		/// </summary>
		bool mIncludeFullSearchChoices = false;

		internal bool IncludeFullSearchChoices
		{
			get { return mIncludeFullSearchChoices; }
			set { mIncludeFullSearchChoices = value;  }
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// Flags the base class to redo its general layout work after the font or size changes.
			GeneralWorkRequired = true;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			GeneralWorkRequired = true;
		}

		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();
		}

		//*****************************************************************
		protected bool mUpdateFields = true;
		//*****************************************************************
		protected bool UpdateFields
		{
			get
			{
				return mUpdateFields;
			}

			// Setting true schedules a post-process event; setting false only clears the flag.
			set
			{
				mUpdateFields = value;
				if (value != false)
					SetPostProcessEvent();
			}
		}

		//*****************************************************************
		protected override void ExecutePostProcessEvent()
		//*****************************************************************
		{
			// Each flag is cleared before its work runs, so the work can set it again.
			// UpdateTheFields always sets InitializeControls, which makes InitializeTheControls
			// run in this same pass, right after it. Exceptions are swallowed and leave both flags
			// cleared.
			base.ExecutePostProcessEvent();
			try
			{
				if (UpdateFields)
				{
					UpdateFields = false;
					UpdateTheFields();
				}

				if (InitializeControls)
				{
					InitializeControls = false;
					InitializeTheControls();
                }
			}
			catch (Exception)
			{
			}
		}

		//*****************************************************************
		protected bool mInitializeControls = false;
		//*****************************************************************
		protected bool InitializeControls
		{
			get
			{
				return mInitializeControls;
			}

			set
			{
				mInitializeControls = value;
				if (value != false)
					SetPostProcessEvent();
			}
		}

		//*****************************************************************
		protected void InitializeTheControls()
		//*****************************************************************
		{
			// Outside time-range mode there is no end time, so the end label and picker are
			// hidden. They are shown again when a range search is chosen.
			if (this.Visible)
			{
				if (IsSearchUsingTimeRange)
				{
					labelSearchEnd.Visible = true;
					txtEndTime.Visible = true;
                }
				else
				{
					labelSearchEnd.Visible = false;
					txtEndTime.Visible = false;
                }

				// Asks the base class to lay the controls out again, because their visibility may
				// have changed.
				GeneralWorkRequired = true;
			}
			else
			{
				// Do this work later when the control is made visible
				InitializeControls = true;
			}
		}

		//*****************************************************************
		protected AFDatabase mDatabase = null;
		//*****************************************************************
		[
			Browsable(false),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		//*****************************************************************
		public AFDatabase Database
		{
			get
			{
				return mDatabase;
			}

			set
			{
                mDatabase = value;
				txtSource.Database = value;
				txtDestination.Database = value;
            }
		}

		//*****************************************************************
		[Description("Sets the enabled state of the name field."), Category("AF"),
		Browsable(true),
		Bindable(true),
		DefaultValue(true)]
		//*****************************************************************
		public bool EnableNameField
		{
			get
			{
				return mEnableNameField;
			}

			set
			{
				mEnableNameField = value;
				// The field stays as set; only the text box's enabled state follows it.
				txtName.Enabled = mEnableNameField;
			}
		}

		//*****************************************************************
		protected void UpdateElement(AFTextButtonCtrl textButton, string persist, ref AFElement setElement)
		//*****************************************************************
		{
			// Restores an element from its persisted string. A null result, or a result that is
			// not an AFElement, sets the ref to null and makes the button show the "Any" label
			// with a null Tag.
			AFElement element = AFHelper.AFRestore(persist) as AFElement;
			setElement = element;
			if (element != null)
			{
				if (textButton != null)
				{
					textButton.Tag = element;
					textButton.Text = element.Name;
				}
			}
			else if (textButton != null)
			{
				textButton.Tag = element;
				textButton.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Any;
            }
		}

		#region Start and End Time Properties

		//*****************************************************************
		[Description("The string to use as the start time."),
		Category("AF"),
		Browsable(true),
		Bindable(true),
		Localizable(true),
		DefaultValue(kStartTime)]
		//*****************************************************************
		public string StartTime
		{
			get
			{
				return mStartTime;
			}

			set
			{
				// Null becomes empty, so ValidCriteria's emptiness check catches it. The syntax is
				// not checked here; only the picker's Validating handler parses the time.
				if (value == null)
					value = String.Empty;
				mStartTime = value;
			}
		}

		//*****************************************************************
		[
			Description("The string to use as the end time."),
			Category("AF"),
			Localizable(true),
			Bindable(true),
			Browsable(true),
			DefaultValue(kEndTime)
		]
		//*****************************************************************
		public string EndTime
		{
			get
			{
				return mEndTime;
			}

			set
			{
				if (value == null)
					value = String.Empty;
				mEndTime = value;
			}
		}

		#endregion //Start and End Time Properties



		#region Description Properties 

		//*****************************************************************
		[Description("The transfer name field value."),
		Category("AF"),
		Localizable(true),
		Bindable(true),
		Browsable(true),
		DefaultValue(AFTransferSearchCriteria.kNameFilter)]
		//*****************************************************************
		public string NameFilter
		{
			// Stored untrimmed but returned trimmed. Example: "  pump " reads back as "pump", and
			// a value of only spaces reads back as empty, which FindTransfers treats as no name
			// filter.
			get
			{
				if (mNameFilter != null)
					return mNameFilter.Trim();
				return mNameFilter;
			}

			set
			{
				if (value == null)
					value = String.Empty;
				mNameFilter = value;
			}
		}

		//*****************************************************************
		[Description("The transfer description field value."),
		Category("AF"),
		Localizable(true),
		Bindable(true),
		Browsable(true),
		DefaultValue(AFTransferSearchCriteria.kDescriptionFilter)]
		//*****************************************************************
		public string DescriptionFilter
		{
			get
			{
				if (mDescriptionFilter != null)
					return mDescriptionFilter.Trim();
				return mDescriptionFilter;
			}

			set
			{
				if (value == null)
					value = String.Empty;
				mDescriptionFilter = value;
			}
		}

		#endregion Description Properties


		#region  Ancillary Properties and Methods 

		//*****************************************************************
		[
			Browsable(false),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		//*****************************************************************
		public AFElement Source
		{
			// No backing field; the element picker itself is the store, so the value always
			// reflects the control.
			get
			{
				return txtSource.AFElement;
			}

			set
			{
				txtSource.AFElement = value;
			}
		}


		//*****************************************************************
		[
			Browsable(false),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		//*****************************************************************
		public AFElement Destination
		{
			get
			{
				return txtDestination.AFElement;
			}

			set
			{
				txtDestination.AFElement = value;
			}
		}

		//*****************************************************************
		[
			Browsable(false),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		//*****************************************************************
		public string TemplateName
		{
			// Not normalized: a null here is passed through to the criteria unchanged.
			get
			{
				return mTemplateName;
			}

			set
			{
				mTemplateName = value;
			}
		}
		//*****************************************************************
		[
			Browsable(false),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		//*****************************************************************
		public AFTransferCriteria TransferCriteria
		{
			// The first read builds the criteria from the current fields. Later reads overwrite
			// that same instance, so a caller holding an earlier result sees the updates.
			get
			{
				if (mAFTransferCriteria == null)
				{
					mAFTransferCriteria = new AFTransferCriteria(
						Database, 
						SearchMode, 
						StartTime, 
						EndTime, 
						NameFilter, 
						DescriptionFilter, 
						Source, 
						Destination, 
						TemplateName, 
						MaximumQueryCount
					);
				}
				else
				{
					mAFTransferCriteria.Database = Database;
					mAFTransferCriteria.SearchMode = SearchMode;
					mAFTransferCriteria.StartTime = StartTime;
					mAFTransferCriteria.EndTime = EndTime;
					mAFTransferCriteria.NameFilter = NameFilter;
					mAFTransferCriteria.DescriptionFilter = DescriptionFilter;
					mAFTransferCriteria.Source = Source;
					mAFTransferCriteria.Destination = Destination;
					mAFTransferCriteria.TemplateName = TemplateName;
					mAFTransferCriteria.MaximumQueryCount = MaximumQueryCount;
				}
				
				mAFTransferCriteria.SearchUsingTimeRange = IsSearchUsingTimeRange;
				// Falls back to the obsolete Forward flag only while no event-frame mode is
				// chosen. Forward false gives BackwardFromStartTime. The choice is written to the
				// control's own property, so it persists.
				if (EventFrameSearchMode == AFEventFrameSearchMode.None)
				{
					if (mForward)
					{
						EventFrameSearchMode = AFEventFrameSearchMode.ForwardFromStartTime;
					}
					else
					{
						EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
					}
				}
				mAFTransferCriteria.EventFrameSearchMode = EventFrameSearchMode;
				mAFTransferCriteria.AFStartTimeString = AFStartTimeString;
				mAFTransferCriteria.Category = Category;
				mAFTransferCriteria.SearchType = SearchType;
				return mAFTransferCriteria;
			}

			set
			{
				// A null value is replaced by an empty criteria for the current database, so the
				// copying below always has a source.
				if (value == null)
				{
					value = new AFTransferCriteria(Database);
				}
				mAFTransferCriteria = value;
				// The SearchUsingTimeRange setter may fill EventFrameSearchMode, so the next line
				// must follow it to restore the criteria's own mode.
				SearchUsingTimeRange = value.SearchUsingTimeRange;
                EventFrameSearchMode = value.EventFrameSearchMode;
				// A database already on the control wins; the criteria's database is adopted only
				// when the control has none.
				if (Database == null)
				{
					Database = value.Database;
                }
				StartTime = value.StartTime;
                EndTime = value.EndTime;
                NameFilter = value.NameFilter;
                DescriptionFilter = value.DescriptionFilter;
				SearchType = value.SearchType;
                SearchMode = value.SearchMode;

				// Called before Source and Destination are read from the criteria. The pickers get
				// the database before the elements are assigned to them.
				value.RestoreSourceAndDestination();
				if (txtSource.Database != Database)
				{
					txtSource.Database = Database;
				}
				Source = value.Source;
                if (txtDestination.Database != Database)
                {
                    txtDestination.Database = Database;
                }
				Destination = value.Destination;
				
                AFStartTimeString = value.AFStartTimeString;
				TemplateName = value.TemplateName;
				Category = value.Category;
				mSearchType = value.SearchType;
				MaximumQueryCount = value.MaximumQueryCount;

				// Refills both combos so that they select the TemplateName and Category just
				// copied in.
				FillTemplatesCombo();
				FillCategoryCombo(Database);
			}
		}

        /// <summary>
        /// False until a criteria object exists. After that, the criteria decides whether
        /// SearchType overrides the stored mode and time-range flags.
        /// </summary>
        private bool UseSearchType
        {
            get
            {
                if (mAFTransferCriteria == null)
                    return false;
                return mAFTransferCriteria.UseEventFrameSearchType;
            }
        }

    	protected void FillTemplatesCombo()
    	{
    		// Without a database the template combo is left empty.
    		cmbTemplate.Items.Clear();

    		if (Database != null)
    		{
    			var alist = AFHelper.TransferTemplates(Database.ElementTemplates, true);
    			cmbTemplate.InitializeObject(alist);
    			cmbTemplate.AFSelection = TemplateName;

    			if (cmbTemplate.AFSelection == null)
    				cmbTemplate.AFSelection = null;
    		}
    	}

		// filter for the element category combo
		//*****************************************************************
		private void FillCategoryCombo(AFDatabase database)
		//*****************************************************************
		{
			// Shares mLockObject with the Category property, so Category cannot change while the
			// list is rebuilt. A null database leaves the combo empty.
			lock (mLockObject)
			{
				comboCategory.Items.Clear();

				if (database == null)
					return;

				// The "All" entry is always at index 0 and is the fallback selection when Category
				// is empty.
				comboCategory.Items.Add(OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
				comboCategory.SelectedIndex = 0;

				if (database != null)
				{
					comboCategory.PrepareSort(database.ElementCategories);
					foreach (AFCategory cat in database.ElementCategories)
					{
						comboCategory.Items.Add(cat.Name);
					}
				}

				string toSelect = string.Empty;
				if (Category != null && Category.Length > 0)
				{
					toSelect = Category;
				}
				else
				{
					toSelect = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
				}
				SelectIndex(comboCategory, toSelect);
			}
		}

		#endregion //  Ancillary Properties and Methods 

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// cmbSearch_SelectedIndexChanged ignores changes until this flag is set. Reading
			// TransferCriteria on the next line also creates mAFTransferCriteria if it does not
			// exist yet.
			mOnLoadCompleted = true;
			InitializeSearchCombo(SearchMode, TransferCriteria);
		}

		/// <summary>
		/// Fills and selects the search-type combo. A criteria's SearchMode overrides the mode
		/// parameter. The type comes from the mode, unless the criteria asks for its stored
		/// SearchType. The initializing state suppresses the index-change handler during the fill,
		/// and errors are swallowed.
		/// </summary>
		private void InitializeSearchCombo(AFSearchMode searchMode, AFTransferCriteria criteria)
		{
			try
			{
				SaveInitializingState(true);

                if (criteria != null)
					searchMode = criteria.SearchMode;

                AFBaseEventFrameCriteria.EventFrameSearchType eventFrameSearchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(searchMode);
                if (this.UseSearchType)
                    eventFrameSearchType = this.SearchType;
                AFEventFrameSearchCriteriaFull.SetSearchCombo(
					cmbSearch,
					eventFrameSearchType,
                    !IncludeFullSearchChoices
					);
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Copies the fields into the controls. The start picker shows StartTime in range mode and
		/// AFStartTimeString otherwise. The end picker always gets EndTime even if hidden. When not
		/// Initializing, writing the name and description texts fires their TextChanged handlers,
		/// which raise CriteriaChanged.
		/// </summary>
		public void UpdateTheFields()
		{
			if (this.Visible)
			{
				cmbSearch.AFSelection = SearchType;

				if (IsSearchUsingTimeRange)
					txtStartTime.Text = StartTime;
				else
					txtStartTime.Text = AFStartTimeString;
				txtEndTime.Text = EndTime;

				txtName.Text = NameFilter;

				EnableDescription();
				FillTemplatesCombo();

				FillCategoryCombo(Database);
			}
			else
			{
				// Come back and do this later when necessary
				this.UpdateFields = true;
            }

			// Set whether or not the controls were updated, so end-time visibility is always
			// recomputed on the next pass.
			InitializeControls = true;
		}

		private void EnableDescription()
		{
			// The description filter is offered only when the database's PI System is at least
			// version 2.7 according to AFHelper. Otherwise the filter is cleared, so an older
			// server never receives it.
			if (Database == null || !AFHelper.PISystemVersionIsMinimum(Database.PISystem, new Version(2, 7)))
			{
				DescriptionFilter = string.Empty;
				this.txtDescription.Enabled = false;
			}
			else
			{
				this.txtDescription.Enabled = true;
			}
			this.txtDescription.Text = DescriptionFilter;
		}

		//*****************************************************************
		public void ResetElements()
		//*****************************************************************
		{
			// Clears the pickers' Tag and shows the "Any" label; the pickers' AFElement property
			// is not assigned here.
			txtSource.Tag = null;
			txtSource.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Any;
			txtDestination.Tag = null;
			txtDestination.Text = OSIsoft.AF.UI.Properties.Resources.LABEL_Any;
		}

		/// <summary>
		/// Returns false on the first empty time and focuses the offending picker, before
		/// committing anything. The start check reads the StartTime field, while the end check
		/// reads the picker text, even when that picker is hidden.
		/// </summary>
		public bool ValidCriteria()
		{
			if (string.IsNullOrEmpty(this.StartTime))
			{
				DrawingHelper.ShowErrorMessage(this, null, OSIsoft.AF.UI.Properties.Resources.TITLE_TransferCriteria, OSIsoft.AF.UI.Properties.Resources.ERR_StartTimeCannotBeEmpty);
				txtStartTime.Focus();
				txtStartTime.SelectAll();
				return false;
			}

			if (string.IsNullOrEmpty(txtEndTime.Text))
			{
				DrawingHelper.ShowErrorMessage(this, null, OSIsoft.AF.UI.Properties.Resources.TITLE_TransferCriteria, OSIsoft.AF.UI.Properties.Resources.ERR_EndTimeCannotBeEmpty);
				txtEndTime.Focus();
				txtEndTime.SelectAll();
				return false;
			}


			// "All" and empty text both mean no category, stored as an empty string.
			if (comboCategory.Text.Length > 0 && comboCategory.Text != OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry)
                Category = comboCategory.Text.Trim();
            else
                Category = string.Empty;

			// The combo's search type is converted with inProgress false. This overwrites any mode
			// set through the Only… properties.
			AFSearchMode searchMode = AFBaseEventFrameCriteria.GetSearchMode(AFEventFrameSearchCriteriaFull.GetEventFrameSearchType(cmbSearch), false);
			SearchMode = searchMode;

			NameFilter = txtName.Text;
            DescriptionFilter = txtDescription.Text;
			return true;
		}

		private bool IsSearchUsingTimeRange
		{
			get
			{
				// Uses the stored flag unless the criteria requires SearchType to decide, in which
				// case the flag is derived from the search type.
				bool useTimeRange = mSearchUsingTimeRange;
                if (UseSearchType)
                    useTimeRange = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(SearchType);
                return useTimeRange;
            }
		}

		/// <summary>
		/// The three static helpers share one rule: return the criteria's stored value, unless
		/// UseEventFrameSearchType is set. In that case the value is derived from SearchType, and,
		/// for the two modes, from InProgress. A null criteria gives false, Overlapped or None.
		/// </summary>
		private static bool GetSearchUsingTimeRange(AFTransferCriteria criteria)
		{
			if (criteria == null)
				return false;

			var timeRange = criteria.SearchUsingTimeRange;
			if (criteria.UseEventFrameSearchType)
			{
				timeRange = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(criteria.SearchType);
			}
			return timeRange;
		}

		private static AFSearchMode GetSearchMode(AFTransferCriteria criteria)
		{
			if (criteria == null)
				return AFSearchMode.Overlapped;

			var mode = criteria.SearchMode;
			if (criteria.UseEventFrameSearchType)
			{
				mode = AFBaseEventFrameCriteria.GetSearchMode(criteria.SearchType, criteria.InProgress);
			}
			return mode;
		}

		private static AFEventFrameSearchMode GetEventFrameSearchMode(AFTransferCriteria criteria)
		{
			if (criteria == null)
				return AFEventFrameSearchMode.None;
			var mode = criteria.EventFrameSearchMode;
			if (criteria.UseEventFrameSearchType)
			{
				mode = AFBaseEventFrameCriteria.GetEventFrameSearchMode(criteria.SearchType, criteria.InProgress);
			}
			return mode;
		}

		/// <summary>
		/// Populates a list of transfers given a search criteria
		/// </summary>
		//*****************************************************************
		public static AFNamedCollectionList<AFTransfer> FindTransfers(AFTransferCriteria criteria)
		//*****************************************************************
		{
			// Returns an empty list, with no search run, when the criteria or its database is null
			// or TheDatabaseDependentObjectFailed is set.
			AFNamedCollectionList<AFTransfer> transfers = new AFNamedCollectionList<AFTransfer>(criteria != null ? criteria.Database : null);

			if (criteria?.Database == null)
				return transfers;

			if (criteria.TheDatabaseDependentObjectFailed)
				return transfers;

			bool finishedSortingRetrievedData = false;

			// Capacity 6 matches the most tokens possible: name, source, destination, category,
			// template, and the transfer-template token that is always added.
			var searchTokens = new List<AFSearchTokenBase>(6);

			if (!string.IsNullOrEmpty(criteria.NameFilter))
			{
				AFSearchFilterToken nameFilterToken = new AFSearchFilterToken(
					AFSearchFilter.Name,
					criteria.NameFilter,
					AFSearchOperator.Equal
				);
				searchTokens.Add(nameFilterToken);
			}

			if (criteria.Source != null)
			{
				// Element, category and template filters use paths relative to the criteria's
				// database and must match exactly.
				AFSearchFilterToken sourceFilterToken = new AFSearchFilterToken(
					AFSearchFilter.Source,
					criteria.Source.GetPath(criteria.Database),
					AFSearchOperator.Equal
				);
				searchTokens.Add(sourceFilterToken);
			}

			if (criteria.Destination != null)
			{
				AFSearchFilterToken destinationFilterToken = new AFSearchFilterToken(
					AFSearchFilter.Destination,
					criteria.Destination.GetPath(criteria.Database),
					AFSearchOperator.Equal
				);
				searchTokens.Add(destinationFilterToken);
			}

			if (criteria.ElementCategory != null)
			{
				AFSearchFilterToken categoryFilterToken = new AFSearchFilterToken(
					AFSearchFilter.Category,
					criteria.ElementCategory.GetPath(criteria.Database),
					AFSearchOperator.Equal
				);
				searchTokens.Add(categoryFilterToken);
			}

			if (criteria.ElementTemplate != null)
			{
				AFSearchFilterToken templateFilterToken = new AFSearchFilterToken(
					AFSearchFilter.Template,
					criteria.ElementTemplate.GetPath(criteria.Database),
					AFSearchOperator.Equal
				);
				searchTokens.Add(templateFilterToken);
			}

            // Always filter on the transfer template
			AFSearchFilterToken teplateFilterToken = new AFSearchFilterToken(
				AFSearchFilter.TemplateIsTransfer,
				bool.TrueString,
				AFSearchOperator.Equal
			);
			searchTokens.Add(teplateFilterToken);

            OSIsoft.AF.Search.AFTransferSearch search;
			// A range search uses both parsed times and the AFSearchMode. Otherwise only the
			// AFStartTime and the event-frame mode, forward or backward, define the search.
			if (GetSearchUsingTimeRange(criteria))
			{
				search = new OSIsoft.AF.Search.AFTransferSearch(
					criteria.Database,
					string.Empty,
					GetSearchMode(criteria),
					new AFTime(criteria.StartTime),
					new AFTime(criteria.EndTime),
					searchTokens
				);
			}
			else
			{
				finishedSortingRetrievedData = true;
				search = new OSIsoft.AF.Search.AFTransferSearch(
					criteria.Database,
					string.Empty,
					GetEventFrameSearchMode(criteria),
					criteria.AFStartTime,
					searchTokens
				);
			}
			// Search results are cached for five minutes. The using block disposes the search once
			// enumeration ends or breaks.
			search.CacheTimeout = TimeSpan.FromMinutes(5);

			using (search)
			{
				foreach (AFTransfer transfer in search.FindObjects())
				{
					transfers.Add(transfer);
					// The count is checked after each add, so with the default of 1000 the loop
					// stops right after the 1000th transfer.
					if (transfers.Count >= criteria.MaximumQueryCount)
					{
						break;
					}
				}
			}

			// Only single-start results are re-sorted with NumericStringComparer; range results
			// keep the order the search returned.
			if (finishedSortingRetrievedData && transfers.Count > 0)
			{
				transfers.Sort(new NumericStringComparer<AFTransfer>());
			}
			return transfers;
		}

		#region Criteria Event Handlers

		private void cmbSearch_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Ignores selections before OnLoad and during programmatic changes, including those
			// this handler makes itself.
			if (!mOnLoadCompleted || Initializing)
				return;
			try
			{
				SaveInitializingState(true);

                AFBaseEventFrameCriteria.EventFrameSearchType searchType = AFEventFrameSearchCriteriaFull.GetEventFrameSearchType(cmbSearch);

                bool adjusted = false;
				switch (searchType)
				{
                    case AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween:
    					SearchType = searchType;
                        StartTime = mStartTime;
                        AFStartTimeString = AFStartTimeString;
                        break;
                    case AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore:
                    case AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore:
						// Before and After searches switch to max-count mode, which also turns off
						// time-range mode. The start string is checked against AFTime.MinValue,
						// and is rebuilt by UpdateStartTime with "+" and GetMaxTime() if invalid
						// or adjusted. The After cases mirror this with MaxValue, "-" and
						// GetMinTime().
						SearchUsingMaxCount = true;
						SearchUsingMaxCount = SearchUsingMaxCount;

						if (!AFEventFrameSearchCriteriaFull.IsValidDateTime(AFStartTimeString, AFTime.MinValue, out adjusted) || adjusted)
							AFStartTimeString = AFEventFrameSearchCriteriaFull.UpdateStartTime(AFStartTimeString, "+", EventFrameSearchDialog.GetMaxTime());

						SearchType = searchType;
						AFStartTimeString = AFStartTimeString;
                        StartTime = StartTime;
						break;
                    case AFBaseEventFrameCriteria.EventFrameSearchType.StartingAfter:
                    case AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter:
						SearchUsingMaxCount = true;
						SearchUsingMaxCount = SearchUsingMaxCount;

						if (!AFEventFrameSearchCriteriaFull.IsValidDateTime(AFStartTimeString, AFTime.MaxValue, out adjusted) || adjusted)
							AFStartTimeString = AFEventFrameSearchCriteriaFull.UpdateStartTime(this.AFStartTimeString, "-", EventFrameSearchDialog.GetMinTime());

                        SearchType = searchType;
						AFStartTimeString = AFStartTimeString;
                        StartTime = StartTime;
						break;
                    case AFBaseEventFrameCriteria.EventFrameSearchType.FallingWithinDuration:
                    case AFBaseEventFrameCriteria.EventFrameSearchType.FallingWithinStartTime:
                    case AFBaseEventFrameCriteria.EventFrameSearchType.FallingWithinEndTime:
						SearchType = searchType;
                        StartTime = mStartTime;
                        AFStartTimeString = AFStartTimeString;
                        break;
				}

				AFSearchMode mode = AFBaseEventFrameCriteria.GetSearchMode(AFEventFrameSearchCriteriaFull.GetEventFrameSearchType(cmbSearch), false);
				SearchMode = mode;
                // Sets the two Only… fields by ref rather than through their properties, so
                // UpdateSearchMode does not run and replace the mode just chosen.
                AFEventFrameSearchCriteria.GetCheckStates(mode,
                    ref mOnlyTransfersBeginningInSearchRange, ref mOnlyTransfersEndingInSearchRange);


    			// Runs while Initializing is still set, so the text boxes it writes do not
    			// re-enter their change handlers.
    			UpdateTheFields();
			}
			finally
			{
				RestoreInitializingState();
				// In the finally block, so listeners are notified even if the update above throws.
				OnCriteriaChanged(System.EventArgs.Empty);
			}
		}

		private void txtName_TextChanged(object sender, System.EventArgs e)
		{
			if (Initializing)
				return;

			// Stores the raw text; the NameFilter getter trims it when read.
			NameFilter = txtName.Text;
			if (NameFilter == null)
				NameFilter = string.Empty;

			OnCriteriaChanged(System.EventArgs.Empty);
		}

		private void txtDescription_TextChanged(object sender, System.EventArgs e)
		{
			if (Initializing)
				return;

			DescriptionFilter = txtDescription.Text;
			if (DescriptionFilter == null)
				DescriptionFilter = string.Empty;

			OnCriteriaChanged(System.EventArgs.Empty);
		}

		/// <summary>
		/// Both element pickers only notify listeners; Source and Destination read the pickers
		/// directly.
		/// </summary>
		void txtSource_AFElementUpdated(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OnCriteriaChanged(System.EventArgs.Empty);
		}

		void txtDestination_AFElementUpdated(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OnCriteriaChanged(System.EventArgs.Empty);
		}

		/// <summary>
		/// Falls back to defaultTime when the string does not parse, for example, "bad" returns
		/// defaultTime unchanged.
		/// </summary>
		protected AFTime GetAFTime(string time, AFTime defaultTime)
		{
			AFTime afTime = defaultTime;
			try
			{
				afTime = new AFTime(time);
			}
			catch (System.Exception)
			{
			}
			return afTime;
		}

		/// <summary>
		/// A missing picker counts as valid. The parsed time is discarded; only whether AFTime
		/// accepts the text matters, and a failure shows the exception under the given caption.
		/// </summary>
		protected bool CheckTime(AFDateTimePickerCtrl picker, string caption)
		{
			if (picker == null)
				return true;
			bool success = false;
			try
			{
				new AFTime(picker.Text);
				success = true;
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(caption, ex);
			}

			return success;
		}

		private void txtStartTime_Validating(object sender, CancelEventArgs e)
		{
			if (Initializing)
				return;

			// Cancelling keeps focus in the picker, because its AutoValidate is
			// EnablePreventFocusChange. A valid text goes to StartTime or AFStartTimeString
			// depending on the mode, and only then is CriteriaChanged raised.
			if (!CheckTime(txtStartTime, OSIsoft.AF.UI.Properties.Resources.TITLE_SearchStart))
			{
				e.Cancel = true;
			}
			else
			{
				if (IsSearchUsingTimeRange)
					StartTime = txtStartTime.Text;
				else
					AFStartTimeString = txtStartTime.Text;
			}

			if (!e.Cancel)
				OnCriteriaChanged(System.EventArgs.Empty);
		}

		private void txtEndTime_Validating(object sender, CancelEventArgs e)
		{
			if (Initializing)
				return;

			if (!CheckTime(txtEndTime, OSIsoft.AF.UI.Properties.Resources.TITLE_SearchEnd))
			{
				e.Cancel = true;
			}
			else
			{
				// In single-start mode the end picker's text is checked but not stored.
				if (IsSearchUsingTimeRange)
					EndTime = txtEndTime.Text;
			}

			if (!e.Cancel)
				OnCriteriaChanged(System.EventArgs.Empty);
		}

		private void txtStartTime_CancelEdit(object sender, System.EventArgs e)
		{
			// Discards the edit by restoring whichever stored start value the picker shows in the
			// current mode.
			if (IsSearchUsingTimeRange)
				txtStartTime.Text = StartTime;
			else
				txtStartTime.Text = AFStartTimeString;
		}

		private void txtEndTime_CancelEdit(object sender, System.EventArgs e)
		{
			txtEndTime.Text = EndTime;
		}

		private void cmbTemplate_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			string template = cmbTemplate.EditedObjectString;
            // An empty selection or the "All" label clears the template filter. The comparison is
            // culture-sensitive.
            if (!string.IsNullOrEmpty(template) && string.Equals(cmbTemplate.EditedObjectString, OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry, System.StringComparison.CurrentCulture) == false)
			{
				TemplateName = template;
			}
			else
			{
				TemplateName = string.Empty;
			}
			OnCriteriaChanged(System.EventArgs.Empty);
		}

		private void comboCategory_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			int selIndex = comboCategory.SelectedIndex;
			if (0 <= selIndex)
			{
				// Stores the item text as-is, including the "All" label; ValidCriteria later maps
				// that label to an empty category.
				Category = comboCategory.Items[selIndex].ToString();
			}
			OnCriteriaChanged(System.EventArgs.Empty);
		}
		#endregion


		#region Windows generated
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are disposed here; base disposal always runs.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(AFTransferSearchCriteria));
            this.txtName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.labelSearchEnd = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuTimeHelp = new System.Windows.Forms.ContextMenu();
            this.menuItemTimeCurrent = new System.Windows.Forms.MenuItem();
            this.menuItemTimeToday = new System.Windows.Forms.MenuItem();
            this.menuItemTimeYesterday = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuItemTimePast = new System.Windows.Forms.MenuItem();
            this.menuItemTimeFuture = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItemTimeDay = new System.Windows.Forms.MenuItem();
            this.menuItemTimeHour = new System.Windows.Forms.MenuItem();
            this.menuItemMinute = new System.Windows.Forms.MenuItem();
            this.menuItemTimeSecond = new System.Windows.Forms.MenuItem();
            this.imageListDate = new System.Windows.Forms.ImageList(this.components);
            this.txtDestination = new OSIsoft.AF.UI.AFElementFindCtrl();
            this.txtSource = new OSIsoft.AF.UI.AFElementFindCtrl();
            this.txtStartTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.txtEndTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbTemplate = new OSIsoft.AF.UI.AFComboBox();
            this.comboCategory = new OSIsoft.AF.UI.AFComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbSearch = new OSIsoft.AF.UI.AFComboBox();
            this.labelSearch = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // labelSearchEnd
            // 
            resources.ApplyResources(this.labelSearchEnd, "labelSearchEnd");
            this.labelSearchEnd.Name = "labelSearchEnd";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // contextMenuTimeHelp
            // 
            this.contextMenuTimeHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTimeCurrent,
            this.menuItemTimeToday,
            this.menuItemTimeYesterday,
            this.menuItem11,
            this.menuItemTimePast,
            this.menuItemTimeFuture,
            this.menuItem10,
            this.menuItemTimeDay,
            this.menuItemTimeHour,
            this.menuItemMinute,
            this.menuItemTimeSecond});
            // 
            // menuItemTimeCurrent
            // 
            this.menuItemTimeCurrent.Index = 0;
            resources.ApplyResources(this.menuItemTimeCurrent, "menuItemTimeCurrent");
            // 
            // menuItemTimeToday
            // 
            this.menuItemTimeToday.Index = 1;
            resources.ApplyResources(this.menuItemTimeToday, "menuItemTimeToday");
            // 
            // menuItemTimeYesterday
            // 
            this.menuItemTimeYesterday.Index = 2;
            resources.ApplyResources(this.menuItemTimeYesterday, "menuItemTimeYesterday");
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 3;
            resources.ApplyResources(this.menuItem11, "menuItem11");
            // 
            // menuItemTimePast
            // 
            this.menuItemTimePast.Index = 4;
            resources.ApplyResources(this.menuItemTimePast, "menuItemTimePast");
            // 
            // menuItemTimeFuture
            // 
            this.menuItemTimeFuture.Index = 5;
            resources.ApplyResources(this.menuItemTimeFuture, "menuItemTimeFuture");
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 6;
            resources.ApplyResources(this.menuItem10, "menuItem10");
            // 
            // menuItemTimeDay
            // 
            this.menuItemTimeDay.Index = 7;
            resources.ApplyResources(this.menuItemTimeDay, "menuItemTimeDay");
            // 
            // menuItemTimeHour
            // 
            this.menuItemTimeHour.Index = 8;
            resources.ApplyResources(this.menuItemTimeHour, "menuItemTimeHour");
            // 
            // menuItemMinute
            // 
            this.menuItemMinute.Index = 9;
            resources.ApplyResources(this.menuItemMinute, "menuItemMinute");
            // 
            // menuItemTimeSecond
            // 
            this.menuItemTimeSecond.Index = 10;
            resources.ApplyResources(this.menuItemTimeSecond, "menuItemTimeSecond");
            // 
            // imageListDate
            // 
            this.imageListDate.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageListDate, "imageListDate");
            this.imageListDate.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // txtDestination
            // 
            this.txtDestination.AllowEmptyText = true;
            resources.ApplyResources(this.txtDestination, "txtDestination");
            this.txtDestination.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtDestination.Name = "txtDestination";
            this.txtDestination.ShowAnyButton = true;
            // 
            // txtSource
            // 
            this.txtSource.AllowEmptyText = true;
            resources.ApplyResources(this.txtSource, "txtSource");
            this.txtSource.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtSource.Name = "txtSource";
            this.txtSource.ShowAnyButton = true;
            // 
            // txtStartTime
            // 
            resources.ApplyResources(this.txtStartTime, "txtStartTime");
            this.txtStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtStartTime.ImageIndex = 1;
            this.txtStartTime.Name = "txtStartTime";
            this.txtStartTime.CancelEdit += new OSIsoft.AF.UI.CancelEditEventHandler(this.txtStartTime_CancelEdit);
            this.txtStartTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtStartTime_Validating);
            // 
            // txtEndTime
            // 
            resources.ApplyResources(this.txtEndTime, "txtEndTime");
            this.txtEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtEndTime.ImageIndex = 1;
            this.txtEndTime.Name = "txtEndTime";
            this.txtEndTime.CancelEdit += new OSIsoft.AF.UI.CancelEditEventHandler(this.txtEndTime_CancelEdit);
            this.txtEndTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtEndTime_Validating);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbTemplate
            // 
            resources.ApplyResources(this.cmbTemplate, "cmbTemplate");
            this.cmbTemplate.DropDownHeight = 1200;
            this.cmbTemplate.FormattingEnabled = true;
            this.cmbTemplate.Name = "cmbTemplate";
            this.cmbTemplate.SelectionChangeCommitted += new System.EventHandler(this.cmbTemplate_SelectionChangeCommitted);
            // 
            // comboCategory
            // 
            resources.ApplyResources(this.comboCategory, "comboCategory");
            this.comboCategory.DropDownHeight = 1200;
            this.comboCategory.FormattingEnabled = true;
            this.comboCategory.Name = "comboCategory";
            this.comboCategory.SelectionChangeCommitted += new System.EventHandler(this.comboCategory_SelectionChangeCommitted);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbSearch
            // 
            resources.ApplyResources(this.cmbSearch, "cmbSearch");
            this.cmbSearch.DropDownHeight = 1200;
            this.cmbSearch.FormattingEnabled = true;
            this.cmbSearch.Name = "cmbSearch";
            this.cmbSearch.Sorted = false;
            this.cmbSearch.SelectedIndexChanged += new System.EventHandler(this.cmbSearch_SelectedIndexChanged);
            // 
            // labelSearch
            // 
            resources.ApplyResources(this.labelSearch, "labelSearch");
            this.labelSearch.Name = "labelSearch";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // AFTransferSearchCriteria
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.cmbSearch);
            this.Controls.Add(this.comboCategory);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbTemplate);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtEndTime);
            this.Controls.Add(this.txtStartTime);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtDestination);
            this.Controls.Add(this.txtSource);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.labelSearchEnd);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label9);
            this.Name = "AFTransferSearchCriteria";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion

		#region  Class Members and Controls 

		/// <summary>
		/// Cached criteria, created lazily by the TransferCriteria getter or replaced by its
		/// setter. The SearchType and MaximumQueryCount setters write through to it when it exists.
		/// </summary>
		protected AFTransferCriteria mAFTransferCriteria = null;

		private bool mOnLoadCompleted = false;

		#region  Variable Declarations 

		private System.ComponentModel.IContainer components;

		public TextBox txtName;
		private Label label8;

		private Label label7;
		private Label labelSearchEnd;

		private Label label2;
		private Label label9;
		private Label label1;
		private ContextMenu contextMenuTimeHelp;
		private MenuItem menuItemTimeCurrent;
		private MenuItem menuItemTimeToday;
		private MenuItem menuItemTimeYesterday;
		private MenuItem menuItem11;
		private MenuItem menuItemTimePast;
		private MenuItem menuItemTimeFuture;
		private MenuItem menuItem10;
		private MenuItem menuItemTimeDay;
		private MenuItem menuItemTimeHour;
		private MenuItem menuItemMinute;
		private MenuItem menuItemTimeSecond;
		private ImageList imageListDate;
		public AFElementFindCtrl txtSource;
		public AFElementFindCtrl txtDestination;
		public AFDateTimePickerCtrl txtStartTime;
		public AFDateTimePickerCtrl txtEndTime;
		private Label label3;
		private AFComboBox cmbTemplate;
		private AFComboBox comboCategory;
		private Label label4;
        internal AFComboBox cmbSearch;
		private Label labelSearch;

		private TextBox txtDescription;
		private Label labelDescription;
		#endregion

		#region  General Member Functions 



		// the mode to use for the query
		protected AFSearchMode mSearchMode = AFSearchMode.Overlapped;
		/// <summary>
		/// Set by ValidCriteria, the search combo handler, UpdateSearchMode and the
		/// TransferCriteria setter; the last one to run wins.
		/// </summary>
		public AFSearchMode SearchMode
		{
			get { return mSearchMode; }
			set { mSearchMode = value; }
		}

		protected int mMaximumQueryCount = 1000;
		[
			DefaultValue(1000),
			Description("The maximum query count to return from the query. Only values greater than 0 will be accepted."),
			Category("AF"),
			Bindable(false),Browsable(true)
		]
		public int MaximumQueryCount
		{
			get
			{
				return mMaximumQueryCount;
			}
			set
			{
				// Values of zero or below are ignored, so assigning 0 keeps the previous count.
				// Accepted values are also pushed into the cached criteria.
				if (value > 0)
				{
					mMaximumQueryCount = value;
					if (mAFTransferCriteria != null)
					{
						mAFTransferCriteria.MaximumQueryCount = value;
					}
				}
			}
		}

		#endregion

		#region  General Member Functions 

		//*****************************************************************
		protected bool mForward = false;
		//*****************************************************************
		[Obsolete("Use EventFrameSearchMode instead")]
		[
			Browsable(false),
			Bindable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		//*****************************************************************
		public bool Forward
		{
			get
			{
				return mForward;
			}

			set
			{
				mForward = value;
				// Only affects EventFrameSearchMode while it is still None; once a mode is chosen,
				// changing Forward no longer changes it.
				UpdateEventFrameSearchMode(value);
			}
		}

        //*****************************************************************
        protected AFEventFrameSearchMode mEventFrameSearchMode = AFEventFrameSearchMode.None;
        //*****************************************************************
        [
            DefaultValue(AFEventFrameSearchMode.None),
            Browsable(false),
            Bindable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        //*****************************************************************
        public AFEventFrameSearchMode EventFrameSearchMode
        {
            get
            {
                return mEventFrameSearchMode;
            }

            set
            {
                mEventFrameSearchMode = value;
            }
        }

		private void UpdateEventFrameSearchMode(bool forward)
		{
			// Shared by Forward and SearchUsingTimeRange: an already chosen mode is never
			// overwritten here.
			if (EventFrameSearchMode == AFEventFrameSearchMode.None)
			{
				if (forward)
				{
					EventFrameSearchMode = AFEventFrameSearchMode.ForwardFromStartTime;
				}
				else
				{
					EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
				}
			}
		}

		#endregion
		#endregion

        private AFBaseEventFrameCriteria.EventFrameSearchType mSearchType;
        [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFBaseEventFrameCriteria.EventFrameSearchType SearchType
        {
            get
            {
                return mSearchType;
            }
            set
            {
                // Written through to the cached criteria, and schedules a refresh so end-time
                // visibility follows the new type.
                mSearchType = value;
                if (mAFTransferCriteria != null)
                    mAFTransferCriteria.SearchType = value;
                this.InitializeControls = true;
            }
        }

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string AFStartTimeString
		{
			get
			{
				return mAFStartTimeString;
			}

			set
			{
				// Stored as given with no null normalization, unlike StartTime and EndTime.
				mAFStartTimeString = value;
            }
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SearchUsingMaxCount
		{
			get
			{
				return mSearchUsingMaxCount;
            }
			set
			{
				mSearchUsingMaxCount = value;
                // Turning max-count on turns time-range off, and the reverse, then schedules a
                // visibility refresh.
                mSearchUsingTimeRange = !value;
				this.InitializeControls = true;
			}
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SearchUsingTimeRange
		{
			get
			{
				return mSearchUsingTimeRange;
			}
			set
			{
				mSearchUsingTimeRange = value;
				mSearchUsingMaxCount = !value;
				// Enabling the time range passes true, so a mode that is still None becomes
				// ForwardFromStartTime, regardless of mForward.
				if (value)
                    UpdateEventFrameSearchMode(value);
				this.InitializeControls = true;
			}
		}

		[Localizable(true)]
		public string Category
		{
			get
			{
				lock (mLockObject)
				{
					return mCategory;
				}
			}
			set
			{
				// Guarded by the same lock as FillCategoryCombo, so reads and writes do not
				// interleave with a rebuild of the list.
				lock (mLockObject)
				{
					mCategory = value;
				}
			}
		}

        #region Complementary Filters

        protected bool mOnlyTransfersBeginningInSearchRange = false;
		/// <summary>
		/// Gets and sets whether the search will show transfers whose start time falls within the search range when true. 
		/// </summary>
		[Category("AF"), Bindable(true), Browsable(true)]
		[Description("If set, include only transfers that begin in the search range.")]
		[DefaultValue(false)]
		public bool OnlyTransfersBeginningInSearchRange
		{
			get
			{
                return mOnlyTransfersBeginningInSearchRange;
            }
			set
			{
                mOnlyTransfersBeginningInSearchRange = value;
				// In the designer only the flag is stored; at run time SearchMode is recomputed at
				// once.
				if (!DesignMode)
				{
					UpdateSearchMode();
				}
			}
		}

        protected bool mOnlyTransfersEndingInSearchRange = false;
		/// <summary>
		/// Gets and sets whether the search will show transfers whose end time falls within the search range when true. 
		/// </summary>
		[Category("AF"), Bindable(true), Browsable(true)]
		[Description("If set, include only transfers that end in the search range.")]
		[DefaultValue(false)]
		public bool OnlyTransfersEndingInSearchRange
		{
			get
			{
                return mOnlyTransfersEndingInSearchRange;
            }
			set
			{
                mOnlyTransfersEndingInSearchRange = value;
				if (!DesignMode)
				{
					UpdateSearchMode();
				}
			}
		}

		/// <summary>
		/// Maps the two flags to a mode: both set gives Inclusive, beginning only gives
		/// StartInclusive, ending only gives EndInclusive, and neither gives Overlapped.
		/// </summary>
		protected void UpdateSearchMode()
		{
			bool mobtbsir = OnlyTransfersBeginningInSearchRange;
			bool motebsir = OnlyTransfersEndingInSearchRange;
			AFSearchMode mode = AFSearchMode.Overlapped;

			if (mobtbsir && motebsir)
			{
				mode = AFSearchMode.Inclusive;
			}
			else if (mobtbsir)
			{
				mode = AFSearchMode.StartInclusive;
			}
			else if (motebsir)
			{
				mode = AFSearchMode.EndInclusive;
			}
			SearchMode = mode;
		}


		#endregion
	}
}
