/*
 * Provides an expandable panel for editing event-frame search criteria: a search-type combo, start
 * and end time pickers, a preset time-range combo and "in progress" and "full hierarchy" check
 * boxes. Criteria come in through the EventFrameCriteria setter, which fills the backing fields,
 * and UpdateTheFields copies those fields into the controls; user edits flow back through the
 * Validating, CheckedChanged and SelectedIndexChanged handlers into the fields and raise
 * CriteriaChanged. The EventFrameCriteria getter builds a fresh criteria object from the advanced
 * search control when one is attached, or else from the fields. Work that must wait, such as
 * refreshing fields, control visibility, the preset selection or raising FieldUpdated, is recorded
 * in flags that call SetPostProcessEvent, and ExecutePostProcessEvent and HandlePostProcessEvent
 * later act on them. The search-type and check-box handlers do nothing until OnLoad has run.
 */
#pragma warning disable 1591 // RESHARPER disable all
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Also acts as an ICriteriaPanel: controls a host adds are placed in the area below
	/// afSplitter2, whose position PanelLocation reports.
	/// </summary>
	internal class AFEventFrameSearchCriteriaFull : AFExpanderControl, ICriteriaPanel
	{
		private const string ksSearchBackwardStartRange = "*+365d";
		private const string ksForwardStartRange = "*-365d";
		/// <summary>
		/// Starting value of mMaximumQueryCount and the designer default for MaximumQueryCount.
		/// </summary>
		private const int kDefaultMaximumQueryCount = 1000;
		/// <summary>
		/// Default start and end strings, put into the time pickers by the constructor and used as
		/// the initial values of mStartTime and mEndTime.
		/// </summary>
		private const string kStartTime = "*-30d";
		private const string kEndTime = "*+1d";
		protected const string kNameFilter = "";
		protected const string kReferencedElementNameFilter = "";
		/// <summary>
		/// Gap in pixels used both between txtEndTime and afSplitter2 in DoGeneralWork and between
		/// afSplitter2 and PanelLocation.
		/// </summary>
		private const int kSplitterSpacing = 3;

		public delegate void CriteriaChangedEventHandler(object sender, EventArgs e);

		public delegate void FieldUpdatedEventHandler(object sender, EventArgs e);

		[Category("AF"), Description("Event raised when the user changes one or more of the criteria.")]
		public event CriteriaChangedEventHandler CriteriaChanged;

		/// <summary>
		/// An exception thrown by any subscriber is caught and dropped here, so raising the event
		/// never throws back into the UI handler that raised it.
		/// </summary>
		protected virtual void OnCriteriaChanged(EventArgs e)
		{
			try
			{
				if (CriteriaChanged != null)
					CriteriaChanged(this, e);
			}
			catch (Exception)
			{
			}
		}

		protected AFDatabase mDatabase;
		protected OSIsoft.AF.EventFrame.AFEventFrame mSearchRoot;
		protected bool mSearchFullHierarchy;

		protected bool mInProgress;
		protected bool mOnlyEventFramesEndingInSearchRange;
		protected bool mSearchUsingMaxCount;
		protected bool mForward;
		protected bool mInitializeControls;

		protected OSIsoft.AF.EventFrame.AFEventFrameSearchMode mEventFrameSearchMode;

		private const AFSearchOperator kMinimumSearchOperator = AFSearchOperator.GreaterThan;

		private const AFSearchOperator kMaximumSearchOperator = AFSearchOperator.GreaterThanOrEqual;

		protected bool mEnableNameField = true;
		/// <summary>
		/// Snapshot of each child's Enabled value, taken while the expander is disabled; null means
		/// no snapshot is held.
		/// </summary>
		private Dictionary<Control, bool> mEnabledState;

		/// <summary>
		/// Pending request to raise FieldUpdated, acted on by HandlePostProcessEvent.
		/// </summary>
		private bool mIssueFieldUpdated = false;

		/// <summary>
		/// True only while UpdateTheFields(false) runs, so the check-box and search-combo handlers
		/// ignore changes made by code rather than by the user.
		/// </summary>
		private bool mDontIssueEvents;

		protected string mNameFilter = String.Empty;
		protected string mReferencedElementNameFilter = String.Empty;

		protected string mAFStartTimeString = string.Empty;
		protected string mStartTime = kStartTime;
		protected string mEndTime = kEndTime;
		protected string mTemplateName = String.Empty;
		protected string mCategory = String.Empty;
		protected bool mSearchUsingTimeRange = true;
		protected bool mUpdateFields = true;

		/// <summary>
		/// Width in pixels that fits the longest preset label; 0 means it has not been measured
		/// yet.
		/// </summary>
		private int cmbPreCannedTimesWidthNeeded = 0;

		[DefaultValue(kDefaultMaximumQueryCount), Bindable(false), Browsable(true),
		 Description("The maximum query count to return from the query. Only values greater than 0 will be accepted."),
		 Category("AF")]
		protected int MaximumQueryCount
		{
			get { return mMaximumQueryCount; }
			set
			{
				// Zero and negative values are ignored and the previous count is kept.
				if (value > 0)
				{
					mMaximumQueryCount = value;
					EventFrameCriteria.MaximumQueryCount = value;
				}
			}
		}

		protected int mMaximumQueryCount = kDefaultMaximumQueryCount;

		private bool mSearchByAttributes;

		private OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType mSearchType;
		protected OSIsoft.AF.Asset.AFSearchMode mSearchMode = AFSearchMode.EventFrameQuery;

		/// <summary>
		/// The start and end labels get their own label column and are excluded from the base
		/// layout adjustment, because DoGeneralWork uses their widths itself to decide where the
		/// input controls begin.
		/// </summary>
		public AFEventFrameSearchCriteriaFull()
		{
			InitializeComponent();

			txtStartTime.ShowTimesHelpContext = true;
			txtEndTime.ShowTimesHelpContext = true;

			txtStartTime.Text = AFEventFrameSearchCriteriaFull.kStartTime;
			txtEndTime.Text = AFEventFrameSearchCriteriaFull.kEndTime;

			txtStartTime.IssueCancelIfEditing = true;
			txtEndTime.IssueCancelIfEditing = true;

			cmbSearch.ReturnComboResourceItem = false;
			cmbSearch.SelectedIndexChanged += new EventHandler(cmbSearch_SelectedIndexChanged);

			cmbSearch.Sorted = false;

			List<Control> newLabelColumn = AddNewLabelColumn(labelSearchStart);
			if (newLabelColumn != null)
				newLabelColumn.Add(labelSearchEnd);

			AddExcludedFromLayoutAdjustmentControl(labelSearchStart);
			AddExcludedFromLayoutAdjustmentControl(labelSearchEnd);

			cmbPreCannedTimes.SelectedIndexChanged += new EventHandler(cmbPreCannedTimes_SelectedIndexChanged);
			cmbPreCannedTimes.Sorted = false;
			cmbPreCannedTimes.DropDown += new EventHandler(cmbPreCannedTimes_DropDown);
			cmbPreCannedTimes.DropDownClosed += new EventHandler(cmbPreCannedTimes_DropDownClosed);

			ExpansionControl.EnabledChanged += new EventHandler(ExpansionControl_EnabledChanged);
		}

		/// <summary>
		/// Runs when the expander is disabled: records each child's Enabled value, except the
		/// expander and open/close button, and then disables the child.
		/// </summary>
		private void SaveEnableState()
		{
			// A snapshot already exists, so a second disable must not overwrite the saved values
			// with the false values set last time.
			if (mEnabledState != null)
			{
				return;
			}

			mEnabledState = new Dictionary<Control, bool>();

			foreach (Control control in this.Controls)
			{
				if (control == null ||
					object.Equals(control, ExpansionControl) ||
					object.Equals(control, OpenCloseButton))
				{
					continue;
				}

				mEnabledState[control] = control.Enabled;

				control.Enabled = false;
			}
		}

		/// <summary>
		/// Runs when the expander is re-enabled and puts back the Enabled values saved by
		/// SaveEnableState.
		/// </summary>
		private void RestoreEnableState()
		{
			if (mEnabledState == null ||
				mEnabledState.Count <= 0)
			{
				mEnabledState = null;
				return;
			}

			foreach (var kv in mEnabledState)
			{
				if (kv.Key == null)
				{
					continue;
				}

				try
				{
					kv.Key.Enabled = kv.Value;
				}
				catch (Exception)
				{
				}
			}

			// Cleared so the next disable takes a fresh snapshot.
			mEnabledState = null;
		}

		private void ExpansionControl_EnabledChanged(object sender, EventArgs e)
		{
			if (ExpansionControl.Enabled)
			{
				RestoreEnableState();
			}
			else
			{
				SaveEnableState();
			}
		}

		void MoveChildrenToPanel()
		{
			List<Control> children = new List<Control>();

			foreach (Control control in this.Controls)
			{
				if (control == null ||
					object.Equals(control, ExpansionControl) ||
					object.Equals(control, OpenCloseButton))
				{
					continue;
				}

				children.Add(control);
			}

		}

		/// <summary>
		/// Overrides the base hook with an empty body, so no dirty-tracking handlers are attached
		/// to child controls through it; this control reports changes through its own handlers.
		/// </summary>
		protected override void AddControlDirtyEvent(Control control)
		{
		}

		/// <summary>
		/// Setting true schedules a post-process pass, where HandlePostProcessEvent raises
		/// FieldUpdated once, so several updates in one pass lead to a single event.
		/// </summary>
		protected bool IssueFieldUpdated
		{
			get { return mIssueFieldUpdated; }
			set
			{
				mIssueFieldUpdated = value;
				if (value)
					SetPostProcessEvent();
			}
		}
		#region Properties

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// True only for AFSearchOperator.GreaterThan; IsMaximumSearchOperator is true only for
		/// GreaterThanOrEqual.
		/// </summary>
		internal static bool IsMinimumSearchOperator(OSIsoft.AF.Search.AFSearchOperator searchOperator)
		{
			return (searchOperator == kMinimumSearchOperator);
		}
		internal static bool IsMaximumSearchOperator(OSIsoft.AF.Search.AFSearchOperator searchOperator)
		{
			return (searchOperator == kMaximumSearchOperator);
		}
		/// <summary>
		/// Given a time value as a string, determine if it is a valid timestamp (vs. 
		/// relative time).  If it is a timestamp and it is equal to the one that is 
		/// provided, set timestampMatches to true.
		/// </summary>
		internal static bool IsValidDateTime(string timestampStr, AFTime compareToTime, out bool timestampMatches)
		{
			// DateTime.TryParse uses the current culture, so relative AF strings such as "*-30d"
			// fail to parse and return false with timestampMatches left false.
			timestampMatches = false;
			DateTime tryDateTime;
			if (DateTime.TryParse(timestampStr, out tryDateTime))
			{
				AFTime tryTime = new AFTime(tryDateTime);
				timestampMatches = compareToTime.Equals(tryTime);
				return true;
			}

			return false;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			// Forces DoGeneralWork to run again, because label and control sizes depend on the
			// font.
			GeneralWorkRequired = true;
		}

		private bool SearchValueSet(OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchValue)
		{
			return SearchValueSet(cmbSearch, searchValue);
		}

		/// <summary>
		/// False when nothing is selected or the selection is not an EventFrameSearchType value,
		/// and otherwise true only when it equals searchValue.
		/// </summary>
		internal static bool SearchValueSet(AFComboBox cmbSearch, OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchValue)
		{
			object selection = cmbSearch.AFSelection;
			if (!(selection is OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType))
			{
				return false;
			}

			OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType currentValue = (OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType)selection;
			return (searchValue == currentValue);
		}

		/// <summary>
		/// Runs inside SaveInitializingState/RestoreInitializingState so that
		/// cmbSearch_SelectedIndexChanged, which returns while Initializing is set, does not react
		/// to this change. It also resets the preset combo to show each item's Label.
		/// </summary>
		private void SetSearchCombo(OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchValue)
		{
			try
			{
				SaveInitializingState(true);

				SetSearchCombo(cmbSearch, searchValue, false);

				AFHelper.PreCannedComboBoxItem temp = new AFHelper.PreCannedComboBoxItem();
				cmbPreCannedTimes.DisplayMember = AFAdvancedSearchCtrl.NameOf<AFHelper.PreCannedComboBoxItem>.Property<string>(e => temp.Label);
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		internal static void SetSearchCombo(AFComboBox cmbSearch, OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchValue, bool excludeSingleTimes)
		{
			try
			{
				// Items are loaded only into an empty combo, so repeated calls do not add the
				// search types twice; any exception, such as from an unknown value, is dropped.
				if (cmbSearch.Items.Count <= 0)
					AFHelper.FillAFEventFrameSearchTypeCombo(cmbSearch, excludeSingleTimes);

				cmbSearch.AFSelection = searchValue;
			}
			catch (Exception)
			{
			}
		}

		private void SetPreCannedTimesCombo(OSIsoft.AF.UI.Search.PreCannedTime preCannedTime)
		{
			try
			{
				// Initializing makes cmbPreCannedTimes_SelectedIndexChanged return at once, so
				// choosing a preset here does not overwrite the time text boxes.
				Initializing = true;

				if (cmbPreCannedTimes.Items.Count <= 0)
					AFHelper.FillPreCannedCombo(cmbPreCannedTimes);

				cmbPreCannedTimes.AFSelection = preCannedTime;
			}
			catch (Exception)
			{
			}
			finally
			{
				Initializing = false;
				// Schedules CheckCustomTimes, which may replace the selection set above with the
				// preset whose times match the text boxes.
				CheckTheCustomTimes = true;
			}
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			GeneralWorkRequired = true;
		}

		/// <summary>
		/// Places rightControl just after leftControl; for example Right 100,
		/// leftControl.Margin.Left 3 and rightControl.Margin.Right 3 give Left 106.
		/// </summary>
		void AdjustToRight(Control leftControl, Control rightControl)
		{
			if (leftControl == null || rightControl == null)
				return;

			rightControl.Left = leftControl.Right + leftControl.Margin.Left + rightControl.Margin.Right;
		}

		/// <summary>
		/// Lays out the fixed controls in three columns: labels, inputs starting after the widest
		/// label, and a right column holding chkInProgress, chkSearchFullHierarchy and
		/// cmbPreCannedTimes.
		/// </summary>
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			if (!AutoLayoutChildren)
				return;

			try
			{
				this.SuspendLayout();

				try
				{
					Control anchor = labelSearch;
					if (labelSearchStart.Width > anchor.Width)
						anchor = labelSearchStart;
					if (labelSearchEnd.Width > anchor.Width)
						anchor = labelSearchEnd;

					AdjustToRight(anchor, cmbSearch);
					AdjustToRight(cmbSearch, chkInProgress);

					// The time pickers are re-aligned to cmbSearch only when their right edges
					// differ, and the right-hand controls then follow the pickers.
					if (cmbSearch.Right != txtStartTime.Right)
					{
						txtStartTime.Left = cmbSearch.Left;
						txtStartTime.Width = cmbSearch.Width;
						txtEndTime.Left = cmbSearch.Left;
						txtEndTime.Width = cmbSearch.Width;
						chkSearchFullHierarchy.Left = txtStartTime.Right + txtStartTime.Margin.Right + chkSearchFullHierarchy.Margin.Left;
						cmbPreCannedTimes.Left = txtEndTime.Right + txtEndTime.Margin.Right + cmbPreCannedTimes.Margin.Left;
					}

					// All three right-column controls move to the largest of their Left values, so
					// they line up without overlapping the widest input.
					int left = Math.Max(cmbPreCannedTimes.Left, Math.Max(chkInProgress.Left, chkSearchFullHierarchy.Left));
					chkInProgress.Left = left;
					chkSearchFullHierarchy.Left = left;
					cmbPreCannedTimes.Left = left;

					DrawingHelper.CenterInVertical(chkInProgress, cmbSearch);
					DrawingHelper.CenterInVertical(chkSearchFullHierarchy, txtStartTime);
					DrawingHelper.CenterInVertical(cmbPreCannedTimes, txtEndTime);

					// The splitter spans the client width with 8 pixels on each side; a
					// ClientSize.Width of 400 gives a width of 384.
					afSplitter2.Top = txtEndTime.Bottom + kSplitterSpacing;
					afSplitter2.Left = 8;
					afSplitter2.Width = ClientSize.Width - 2 * afSplitter2.Left;
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				this.ResumeLayout();
			}
		}

		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			if (!AutoLayoutChildren)
				return;

			try
			{
				// Suspend the layout...
				this.SuspendLayout();

				try
				{
					GeneralWorkRequired = true;
				}
				catch (Exception)
				{
				}

				// Each preset label is measured with the combo's font, plus 20 pixels scaled for
				// the display; the largest result is cached. If the combo has no items yet the
				// value stays 0 and is measured again on the next call.
				if (cmbPreCannedTimesWidthNeeded == 0)
				{
					for (int i = 0; i < cmbPreCannedTimes.Items.Count; i++)
					{
						int width = TextRenderer.MeasureText(cmbPreCannedTimes.Items[i].ToString(), cmbPreCannedTimes.Font).Width + AFOperations.ScaleInt(20);
						if (width > cmbPreCannedTimesWidthNeeded)
							cmbPreCannedTimesWidthNeeded = width;
					}
				}

				cmbPreCannedTimes.Width = cmbPreCannedTimesWidthNeeded;
			}
			catch (Exception)
			{
			}
			finally
			{
				// Resume the layout...
				this.ResumeLayout();
			}
		}

		protected OSIsoft.AF.EventFrame.AFEventFrame SearchRoot
		{
			get { return mSearchRoot; }
			set { mSearchRoot = value; }
		}
		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string AFStartTimeString
		{
			get { return mAFStartTimeString; }
			set { mAFStartTimeString = value; }
		}
		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool SearchByAttributes
		{
			get { return mSearchByAttributes; }
			set
			{
				mSearchByAttributes = value;
			}
		}
		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool SearchUsingMaxCount
		{
			// A maximum-count search and a time-range search exclude each other, so setting one
			// clears the other and visibility is refreshed.
			get { return mSearchUsingMaxCount; }
			set
			{
				mSearchUsingMaxCount = value;
				// It can't use a maximum count and time range...
				mSearchUsingTimeRange = (!value);
				InitializeTheControls();
			}
		}

		[Category("AF"), Description("Event Handler for when one of the fields is updated by the user.")]
		public event FieldUpdatedEventHandler FieldUpdated;
		protected virtual void OnFieldUpdated(EventArgs e)
		{
			// Nothing is raised before the window handle exists; exceptions from subscribers are
			// dropped.
			if (!this.IsHandleCreated)
				return;

			try
			{
				if (FieldUpdated != null)
					FieldUpdated(this, e);
			}
			catch (Exception)
			{
			}
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AFDatabase Database
		{
			get { return mDatabase; }
			set
			{
				mDatabase = value;
			}
		}
		[DefaultValue(kStartTime), Bindable(true), Browsable(true),
		Description("The string to use as the start time."),
		Category("AF"),
		Localizable(true)]
		protected string StartTime
		{
			get { return mStartTime; }
			set
			{
				// Null is stored as an empty string; EndTime, ReferencedElementNameFilter and
				// NameFilter below follow the same rule.
				if (value == null)
					value = String.Empty;

				mStartTime = value;
			}
		}
		[DefaultValue(kEndTime), Bindable(true), Browsable(true),
		Description("The string to use as the end time."),
		Category("AF"),
		Localizable(true)]
		protected string EndTime
		{
			get { return mEndTime; }
			set
			{
				if (value == null)
					value = String.Empty;

				mEndTime = value;
			}
		}
		[DefaultValue(""), Bindable(true), Browsable(true),
		Description("The eventFrame referenced name field value."),
		Category("AF"),
		Localizable(true)]
		protected string ReferencedElementNameFilter
		{
			get { return mReferencedElementNameFilter; }
			set
			{
				if (value == null)
					value = String.Empty;

				mReferencedElementNameFilter = value;
			}
		}
		[DefaultValue(""), Bindable(true), Browsable(true),
		Description("The eventFrame name field value."),
		Category("AF"),
		Localizable(true)]
		public String NameFilter
		{
			get { return mNameFilter; }
			set
			{
				if (value == null)
					value = String.Empty;

				mNameFilter = value;
			}
		}
		protected bool SearchFullHierarchy
		{
			get { return mSearchFullHierarchy; }
			set { mSearchFullHierarchy = value; }
		}
		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string TemplateName
		{
			get { return mTemplateName; }
			set
			{
				mTemplateName = value;
			}
		}
		protected OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType SearchType
		{
			get { return mSearchType; }
			set
			{
				mSearchType = value;
			}
		}
		#endregion

		#region Methods

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AFEventFrameCriteria EventFrameCriteria
		{
			// Each read builds a new object, and the check-box values come straight from the
			// controls rather than from the backing fields.
			get
			{
				AFEventFrameCriteria eventFrame = GetCriteria(true);

				eventFrame.SearchType = SearchType;
				eventFrame.AFStartTimeString = AFStartTimeString;
				// ensure that the search type is reflected in the criteria search type
				eventFrame.UseEventFrameSearchType = true;
				eventFrame.SearchFullHierarchy = chkSearchFullHierarchy.Checked;
				eventFrame.InProgress = chkInProgress.Checked;

				return eventFrame;
			}
			set
			{
				// A null value is replaced by new criteria for the current Database, so the steps
				// below always have an object to read.
				if (value == null)
					value = new AFEventFrameCriteria(this.Database, true);

				if (AdvancedSearchCtrl != null)
					AdvancedSearchCtrl.AFEventFrameCriteria = value.Clone() as AFEventFrameCriteria;

				SearchByAttributes = ValidAttributeQueries(value.AttributeValueQueries);

				chkSearchFullHierarchy.Checked = value.SearchFullHierarchy;
				value.UseEventFrameSearchType = true;
				SearchType = value.SearchType;
				if (Database == null)
					Database = value.Database;

				StartTime = value.StartTime;
				EndTime = value.EndTime;
				InProgress = value.InProgress;
				AFStartTimeString = value.AFStartTimeString;

				// Before OnLoad the combo is set by OnLoad itself, so only a loaded control sets
				// it here.
				if (mOnLoadCompleted)
					SetSearchCombo(GetSearchValue());

				// Pushes the new values into the controls without raising FieldUpdated, then
				// resets the preset combo and schedules a check for a matching preset.
				UpdateTheFields(issueEvents:false);
				SetPreCannedTimesCombo(OSIsoft.AF.UI.Search.PreCannedTime.CurrentSettings);
			}
		}

		/// <summary>
		/// Prefers criteria from the advanced search control, overwriting Database and both times
		/// with this panel's values. If no control is attached or it returns null, new
		/// EventFrameQuery criteria are built from the fields.
		/// </summary>
		private AFEventFrameCriteria GetCriteria(bool updateFromAdvancedSearchControl)
		{
			AFEventFrameCriteria eventFrame = null;

			if (updateFromAdvancedSearchControl && AdvancedSearchCtrl != null)
			{
				eventFrame = AdvancedSearchCtrl.GetEventFrameCriteria(true, null, null);
				if (eventFrame != null)
				{
					// transfer sevreal items from the criteria.
					eventFrame.Database = Database;
					eventFrame.StartTime = StartTime;
					eventFrame.EndTime = EndTime;
				}
			}

			// We couldn't get an advanced search control or it had an error.
			if (eventFrame == null)
				eventFrame = new AFEventFrameCriteria(Database, AFSearchMode.EventFrameQuery, StartTime, EndTime, NameFilter, TemplateName, MaximumQueryCount);

			return eventFrame;
		}

		/// <summary>
		/// False for null or empty input; otherwise true only when
		/// AFSearchOperationCtrl.ValidQueries accepts the array. The error message and the split
		/// into valid and invalid queries are not used.
		/// </summary>
		private static bool ValidAttributeQueries(AFAttributeValueQuery[] queries)
		{
			if (queries == null ||
			    queries.Length == 0)
			{
				return false;
			}

			string errorMessage = null;
			List<AFAttributeValueQuery> validQueries;
			AFAttributeValueQuery invalidQuery;
			if (AFSearchOperationCtrl.ValidQueries(queries, ref errorMessage, out validQueries, out invalidQuery))
				return true;

			return false;
		}

		protected bool InProgress
		{
			get { return mInProgress; }
			set
			{
				mInProgress = value;
				// Skipped in the designer, where the search mode is not updated.
				if (!this.DesignMode)
					UpdateSearchMode();
			}
		}
		/// <summary>
		/// True for the four "Between" types, which use both StartTime and EndTime; the Before and
		/// After types use the single time kept in AFStartTimeString.
		/// </summary>
		private bool SearchByTimeRange()
		{
			OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchType = SearchType;

			switch (searchType)
			{
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween:
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.StartingBetween:
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween:
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween:
					return true;

				default:
					return false;
			}
		}
		/// <summary>
		/// False for the types that filter on an event frame's end, so the in-progress box is
		/// hidden for them.
		/// </summary>
		private bool InProgressVisible()
		{
			OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchType = SearchType;

			switch (searchType)
			{
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore:
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter:
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween:
				case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween:
					return false;

				default:
					return true;
			}
		}
		/// <summary>
		/// Copies the fields into the controls while visible. While hidden, it defers the copy
		/// through UpdateFields, but only when issueEvents is true.
		/// </summary>
		internal void UpdateTheFields(bool issueEvents)
		{
			try
			{
				if (!issueEvents)
					mDontIssueEvents = true;

				if (this.Visible)
				{
					// A range search shows StartTime in the start box, while a Before or After
					// search shows AFStartTimeString there.
					if (SearchByTimeRange())
						txtStartTime.Text = this.StartTime;
					else
						txtStartTime.Text = this.AFStartTimeString;

					txtEndTime.Text = this.EndTime;
					chkInProgress.Checked = this.InProgress;

					SetSearchChecks();
				}
				else
				{
					if (issueEvents)
						UpdateFields = true;
				}

				InitializeTheControls();
			}
			catch (Exception)
			{
			}
			finally
			{
				// Reset in finally so an exception cannot leave the change handlers muted.
				mDontIssueEvents = false;
				CheckTheCustomTimes = true;
			}
			if (issueEvents)
				IssueFieldUpdated = true;
		}
		/// <summary>
		/// Calls UpdateTheFields with issueEvents set to true
		/// </summary>
		public void UpdateTheFields()
		{
			UpdateTheFields(true);
		}

		private string mStartTimeText;

		private string StartTimeText
		{
			get { return mStartTimeText; }
			set { mStartTimeText = value; }
		}

		private string mEndTimeText;

		private string EndTimeText
		{
			get { return mEndTimeText; }
			set { mEndTimeText = value; }
		}

		/// <summary>
		/// Saves the user's own start and end text, but only while nothing is saved yet; picking a
		/// second preset therefore does not replace the text saved before the first. Nothing here
		/// clears the saved text.
		/// </summary>
		private void SaveAnytimeText()
		{
			if (!String.IsNullOrEmpty(StartTimeText) || !String.IsNullOrEmpty(EndTimeText))
				return;

			StartTimeText = txtStartTime.Text;
			EndTimeText = txtEndTime.Text;
		}

		/// <summary>
		/// Used when Anytime is chosen: puts back the text saved by SaveAnytimeText, if any.
		/// </summary>
		private void RestoreAnytimeText()
		{
			if (String.IsNullOrEmpty(StartTimeText) && String.IsNullOrEmpty(EndTimeText))
				return;

			txtStartTime.Text = StartTimeText;
			txtEndTime.Text = EndTimeText;
		}

		/// <summary>
		/// Switches the display back to each item's Label once the list closes. Initializing is
		/// cleared before the saved selection is put back, so any SelectedIndexChanged this raises
		/// reaches the handler.
		/// </summary>
		private void cmbPreCannedTimes_DropDownClosed(object sender, EventArgs eventArgs)
		{
			var selection = cmbPreCannedTimes.AFSelection;
			try
			{
				Initializing = true;
				AFHelper.PreCannedComboBoxItem temp = new AFHelper.PreCannedComboBoxItem();
				cmbPreCannedTimes.DisplayMember = AFAdvancedSearchCtrl.NameOf<AFHelper.PreCannedComboBoxItem>.Property<string>(e => temp.Label);
			}
			catch (Exception)
			{
			}
			finally {
				try
				{
					Initializing = false;
					cmbPreCannedTimes.AFSelection = selection;
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// While the list is open, items are shown by their PreCannedValue instead of their Label.
		/// </summary>
		private void cmbPreCannedTimes_DropDown(object sender, EventArgs eventArgs)
		{
			AFHelper.PreCannedComboBoxItem temp = new AFHelper.PreCannedComboBoxItem();
			cmbPreCannedTimes.DisplayMember = AFAdvancedSearchCtrl.NameOf<AFHelper.PreCannedComboBoxItem>.Property<OSIsoft.AF.UI.Search.PreCannedTime>(e => temp.PreCannedValue);
		}

		internal class CustomTimes : List<CustomTime>
		{
			/// <summary>
			/// Index of the first non-null entry with the given preset, or -1 when none has it.
			/// </summary>
			public int FindIndex(OSIsoft.AF.UI.Search.PreCannedTime preCannedTime)
			{
				for (int i = 0; i < Count; i++)
				{
					var current = this[i];
					if (current == null)
					{
						continue;
					}

					if (current.PreCannedTime == preCannedTime)
					{
						return i;
					}
				}

				return -1;
			}
		}

		/// <summary>
		/// A preset and the start and end strings it stands for.
		/// </summary>
		internal class CustomTime
		{
			private OSIsoft.AF.UI.Search.PreCannedTime mPreCannedTime;
			public OSIsoft.AF.UI.Search.PreCannedTime PreCannedTime
			{
				get { return mPreCannedTime; }
				set { mPreCannedTime = value; }
			}

			private string mStart;
			public string Start
			{
				get { return mStart; }
				set { mStart = value; }
			}
			private string mEnd;
			public string End
			{
				get { return mEnd; }
				set { mEnd = value; }
			}

			public CustomTime(OSIsoft.AF.UI.Search.PreCannedTime preCannedTime, string start, string end)
			{
				PreCannedTime = preCannedTime;
				Start = start;
				End = end;
			}

			/// <summary>
			/// Ordinal comparison, so matching is exact and case-sensitive: "t" does not match "T".
			/// </summary>
			public bool MatchesTime(string start, string end)
			{
				return (String.Equals(Start, start, StringComparison.Ordinal) &&
						String.Equals(End, end, StringComparison.Ordinal));
			}
		}

		private CustomTimes mCustomTimes;

		/// <summary>
		/// Built on first use and reused. Anytime and CurrentSettings have no entry, so a preset
		/// lookup for them finds nothing.
		/// </summary>
		private CustomTimes GetCustomTimes()
		{
			if (mCustomTimes == null)
				mCustomTimes = new CustomTimes()
				{
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.Today, "T", "T+1d"),
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.Yesterday, "Y", "T"),
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.PastWeek, "*-1w", "*"),
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.PastMonth, "*-1mo", "*"),
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.PastYear, "*-1y", "*"),
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.PastDay, "*-1d", "*"),
					new CustomTime(OSIsoft.AF.UI.Search.PreCannedTime.PastEightHours, "*-8h", "*"),
				};

			return mCustomTimes;
		}

		private void cmbPreCannedTimes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Changes made by code while Initializing is set are ignored; only user picks reach
			// the code below.
			if (Initializing)
				return;

			object selection = cmbPreCannedTimes.AFSelection;
			if (!(selection is AFHelper.PreCannedComboBoxItem))
			{
				return;
			}

			try
			{
				SaveInitializingState(true);

				SaveAnytimeText();

				OSIsoft.AF.UI.Search.PreCannedTime preCannedTime = ((AFHelper.PreCannedComboBoxItem)selection).PreCannedValue;

				CustomTimes customTimes = GetCustomTimes();

				int index = customTimes.FindIndex(preCannedTime);
				// A preset from the table writes its strings into both text boxes and fields, then
				// returns; the finally block still restores state and raises CriteriaChanged.
				if (index >= 0)
				{
					var customTime = customTimes[index];
					if (customTime != null)
					{
						this.txtStartTime.Text = customTime.Start;
						this.txtEndTime.Text = customTime.End;

						this.StartTime = txtStartTime.Text;
						this.EndTime = txtEndTime.Text;
						return;
					}
				}

				// Anytime puts back the saved user text. Any other value not in the table, such as
				// CurrentSettings, leaves the text as it is but still raises CriteriaChanged.
				if (preCannedTime == OSIsoft.AF.UI.Search.PreCannedTime.Anytime)
				{
					RestoreAnytimeText();

					this.StartTime = txtStartTime.Text;
					this.EndTime = txtEndTime.Text;
				}
			}
			finally
			{
				RestoreInitializingState();
				OnCriteriaChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Selects the first preset whose strings match start and end exactly, or CurrentSettings
		/// when none does; for example "T" and "T+1d" select Today. Initializing stays set
		/// meanwhile so the preset handler does not rewrite the text.
		/// </summary>
		private void CheckCustomTimes(string start, string end)
		{
			try
			{
				SaveInitializingState(true);

				CustomTimes customTimes = GetCustomTimes();
				if (customTimes != null &&
					customTimes.Count > 0)
				{
					OSIsoft.AF.UI.Search.PreCannedTime preCannedTime = OSIsoft.AF.UI.Search.PreCannedTime.CurrentSettings;
					foreach (var customTime in customTimes)
					{
						if (customTime == null)
						{
							continue;
						}
						if (customTime.MatchesTime(start, end))
						{
							preCannedTime = customTime.PreCannedTime;
							break;
						}
					}
					this.cmbPreCannedTimes.AFSelection = preCannedTime;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		internal static OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType GetEventFrameSearchType(AFComboBox cmbSearch)
		{
			// ActiveBetween is returned when the combo is null or its selection is not a search
			// type.
			OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchType = OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;
			if (cmbSearch == null)
				return searchType;

			object selection = cmbSearch.AFSelection;
			if (!(selection is OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType))
				return searchType;

			searchType = (OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType)selection;
			return searchType;
		}

		/// <summary>
		/// An empty start gives defaultStartTime. With a relativeChange, the result of
		/// AFTextButtonCtrl.TimeHelpRelative is used only when it differs from startTime, ignoring
		/// case; an unchanged result also gives the default. Without a relativeChange the input is
		/// returned as it is.
		/// </summary>
		internal static string UpdateStartTime(string startTime, string relativeChange, string defaultStartTime)
		{
			if (String.IsNullOrEmpty(startTime))
				return defaultStartTime;

			if (!String.IsNullOrEmpty(relativeChange))
			{
				string result = AFTextButtonCtrl.TimeHelpRelative(relativeChange, startTime, true);
				if (!String.Equals(result, startTime, StringComparison.CurrentCultureIgnoreCase))
					return result;

				return defaultStartTime;
			}

			return startTime;
		}

		private void cmbSearch_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored before OnLoad, while code is changing the combo, and during
			// UpdateTheFields(false).
			if (!mOnLoadCompleted || Initializing || mDontIssueEvents)
				return;

			try
			{
				SaveInitializingState(true);

				OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType searchType = GetEventFrameSearchType(cmbSearch);
				bool timestampMatches = false;
				switch (searchType)
				{
					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore:
					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore:
						this.SearchUsingMaxCount = true;
						SearchUsingMaxCount = SearchUsingMaxCount;
						// For a Before type the single time must be an absolute timestamp other
						// than AFTime.MinValue. Otherwise it is replaced; for example an empty
						// AFStartTimeString fails to parse, and UpdateStartTime returns
						// AFTime.MaxValue as text.
						if (!IsValidDateTime(AFStartTimeString, AFTime.MinValue, out timestampMatches) ||
							timestampMatches)
						{
							AFStartTimeString = UpdateStartTime(AFStartTimeString, "+", AFTime.MaxValue.ToString(CultureInfo.CurrentCulture));
						}
						SearchType = searchType;
						StartTime = this.StartTime;
						break;

					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.StartingAfter:
					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter:
						this.SearchUsingMaxCount = true;
						SearchUsingMaxCount = SearchUsingMaxCount;
						// After types mirror the Before case: a relative string, or one equal to
						// AFTime.MaxValue, is replaced, with AFTime.MinValue as the default.
						if (!IsValidDateTime(AFStartTimeString, AFTime.MaxValue, out timestampMatches) ||
							timestampMatches)
						{
							AFStartTimeString = UpdateStartTime(AFStartTimeString, "-", AFTime.MinValue.ToString(CultureInfo.CurrentCulture));
						}
						SearchType = searchType;
						StartTime = this.StartTime;
						break;

					// Range types keep the existing start and single time and only record the new
					// search type.
					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween:
						this.SearchType = searchType;
						this.StartTime = mStartTime;
						this.AFStartTimeString = AFStartTimeString;
						break;

					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.StartingBetween:
						this.SearchType = searchType;
						this.StartTime = mStartTime;
						this.AFStartTimeString = AFStartTimeString;
						break;

					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween:
						this.SearchType = searchType;
						this.StartTime = mStartTime;
						this.AFStartTimeString = AFStartTimeString;
						break;

					case OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween:
						this.SearchType = searchType;
						this.StartTime = mStartTime;
						this.AFStartTimeString = AFStartTimeString;
						break;
				}

				// Refreshes the controls for the new type and schedules a FieldUpdated event.
				UpdateTheFields();
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		protected override void PriorToRelayOutLabelsAndControls()
		{
			base.PriorToRelayOutLabelsAndControls();
		}

		protected override void HandlePostProcessEvent()
		{
			// The flag is cleared before the event is raised, so a subscriber that sets it again
			// schedules one more pass instead of being lost.
			base.HandlePostProcessEvent();
			if (IssueFieldUpdated)
			{
				IssueFieldUpdated = false;
				OnFieldUpdated(EventArgs.Empty);
			}
		}
		private OSIsoft.AF.UI.Search.AFBaseEventFrameCriteria.EventFrameSearchType GetSearchValue()
		{
			return SearchType;
		}
		private System.Drawing.Size mInitialMinimumSize;
		protected System.Drawing.Size InitialMinimumSize
		{
			get { return mInitialMinimumSize; }
			set { mInitialMinimumSize = value; }
		}

		private bool mOnLoadCompleted = false;
		private bool mCheckTheCustomTimes = false;

		/// <summary>
		/// mOnLoadCompleted is set first, so later EventFrameCriteria assignments set the search
		/// combo themselves. The combos are then filled, the fields pushed to the controls, and the
		/// panel size at load recorded.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			mOnLoadCompleted = true;


			SetSearchCombo(GetSearchValue());
			SetPreCannedTimesCombo(OSIsoft.AF.UI.Search.PreCannedTime.CurrentSettings);

			UpdateTheFields();

			InitialMinimumSize = PanelSize;
			CheckTheCustomTimes = true;
		}

		/// <summary>
		/// Setting true schedules CheckCustomTimes on the next post-process pass; UpdateFields and
		/// InitializeControls below work the same way for their own steps.
		/// </summary>
		protected bool CheckTheCustomTimes
		{
			get { return mCheckTheCustomTimes; }
			set
			{
				mCheckTheCustomTimes = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		protected bool UpdateFields
		{
			get { return mUpdateFields; }
			set
			{
				mUpdateFields = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Runs pending work in a fixed order: fields, then control visibility, then preset
		/// matching, so the match reads the text that UpdateTheFields has just written. Each flag
		/// is cleared before its work, because that work can set flags again.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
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
				if (CheckTheCustomTimes)
				{
					CheckTheCustomTimes = false;
					CheckCustomTimes(txtStartTime.Text, txtEndTime.Text);
				}
			}
			catch (Exception)
			{
			}
		}

		protected bool InitializeControls
		{
			get { return mInitializeControls; }
			set
			{
				mInitializeControls = value;
				if (value)
					SetPostProcessEvent();
			}
		}
		/// <summary>
		/// Shows the end time and presets only for range searches and the in-progress box only
		/// where InProgressVisible allows. While hidden it defers the work through
		/// InitializeControls.
		/// </summary>
		protected void InitializeTheControls()
		{
			if (this.Visible)
			{

				try
				{
					this.SuspendLayout();

					if (SearchByTimeRange())
					{
						labelSearchEnd.Visible = true;
						txtEndTime.Visible = true;
						cmbPreCannedTimes.Visible = true;
					}
					else
					{
						labelSearchEnd.Visible = false;
						txtEndTime.Visible = false;
						cmbPreCannedTimes.Visible = false;
					}
					chkInProgress.Visible = InProgressVisible();
				}
				finally
				{
					this.ResumeLayout();
				}

			}
			else
			{
				InitializeControls = true;
			}
		}
		/// <summary>
		/// Restores an element from its persisted string. setElement receives it, or null when it
		/// is not an element, and the button shows the element's name or the "Any" label.
		/// </summary>
		protected void UpdateElement(AFTextButtonCtrl textButton, string persist, ref OSIsoft.AF.Asset.AFElement setElement)
		{
			var updateThis = AFHelper.AFRestore(persist) as OSIsoft.AF.Asset.AFElement;
			setElement = updateThis as AFElement;
			if (updateThis != null)
			{
				if (textButton != null)
				{
					textButton.Tag = updateThis;
					textButton.Text = updateThis.Name;
				}
			}
			else if (textButton != null)
			{
				textButton.Tag = updateThis;
				textButton.Text = Properties.Resources.LABEL_Any;
			}
		}

		[Localizable(true)]
		protected string Category
		{
			get
			{
				// Reads and writes go through mLockObject.
				lock (mLockObject)
				{
					return mCategory;
				}
			}
			set
			{
				lock (mLockObject)
				{
					mCategory = value;
				}
			}
		}

		/// <summary>
		/// Checks the start text and then the end text; the first empty one gets an error message,
		/// focus and full selection, and false is returned. The end box is checked even when it is
		/// hidden.
		/// </summary>
		public bool ValidCriteria()
		{
			if (String.IsNullOrEmpty(txtStartTime.Text))
			{
				DrawingHelper.ShowErrorMessage(this, null,
					Properties.Resources.TITLE_EventFrameCriteria, Properties.Resources.ERR_StartTimeCannotBeEmpty);
				txtStartTime.Focus();
				txtStartTime.SelectAll();
				return false;
			}

			if (String.IsNullOrEmpty(txtEndTime.Text))
			{
				DrawingHelper.ShowErrorMessage(this, null,
					Properties.Resources.TITLE_EventFrameCriteria, Properties.Resources.ERR_EndTimeCannotBeEmpty);
				txtEndTime.Focus();
				txtEndTime.SelectAll();
				return false;
			}

			return true;
		}

		public static AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> FindEventFrames(AFEventFrameCriteria criteria)
		{
			AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> afEventFrames = new AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame>();

			// An empty list is returned without searching when there are no criteria or no
			// database.
			if (criteria == null ||
				criteria.Database == null)
			{
				return afEventFrames;
			}

			// A negative StartingIndex is treated as 0.
			afEventFrames = criteria.Find(criteria.StartingIndex >= 0 ? criteria.StartingIndex : 0) as AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame>;
			return afEventFrames;
		}
		protected void SetSearchChecks()
		{
			try
			{
				SaveInitializingState(true);
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}
		protected void UpdateSearchMode()
		{
		}
		private void chkInProgress_CheckedChanged(object sender, EventArgs e)
		{
			// Ignored before OnLoad and while UpdateTheFields(false) sets the box by code.
			if (!mOnLoadCompleted || mDontIssueEvents)
				return;

			InProgress = chkInProgress.Checked;
			UpdateSearchMode();
			OnCriteriaChanged(EventArgs.Empty);
			IssueFieldUpdated = true;
		}

		private void chkSearchFullHierarchy_CheckedChanged(object sender, EventArgs e)
		{
			if (!mOnLoadCompleted || mDontIssueEvents)
				return;

			SearchFullHierarchy = chkSearchFullHierarchy.Checked;
			OnCriteriaChanged(EventArgs.Empty);
			IssueFieldUpdated = true;
		}

		/// <summary>
		/// Returns defaultTime when AFTime cannot parse the string.
		/// </summary>
		protected AFTime GetAFTime(string time, AFTime defaultTime)
		{
			AFTime setTime = defaultTime;
			try
			{
				setTime = new AFTime(time);
			}
			catch (Exception)
			{
			}
			return setTime;
		}

		/// <summary>
		/// A null picker counts as valid; a parse failure shows an error under the given caption
		/// and returns false.
		/// </summary>
		protected bool CheckTime(AFDateTimePickerCtrl picker, string caption)
		{
			if (picker == null)
				return true;

			bool retVal = false;

			try
			{
				AFTime time = new AFTime(picker.Text);
				retVal = true;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(caption, ex);
			}

			return retVal;
		}

		private void txtStartTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Initializing)
				return;

			// A cancelled validation keeps focus in the box, since the pickers use
			// AutoValidate.EnablePreventFocusChange. Valid text goes to StartTime for range
			// searches and to AFStartTimeString otherwise.
			if (!CheckTime(txtStartTime, Properties.Resources.TITLE_SearchStart))
				e.Cancel = true;
			else
			{
				if (SearchByTimeRange())
					this.StartTime = txtStartTime.Text;
				else
					this.AFStartTimeString = txtStartTime.Text;
			}

			if (!e.Cancel)
			{
				OnCriteriaChanged(EventArgs.Empty);
				CheckTheCustomTimes = true;
			}
		}

		private void txtEndTime_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Initializing)
				return;

			if (!CheckTime(txtEndTime, Properties.Resources.TITLE_SearchEnd))
				e.Cancel = true;
			else
			{
				// The end text is stored only for range searches, because it is hidden for the
				// others.
				if (SearchByTimeRange())
					this.EndTime = txtEndTime.Text;
			}

			if (!e.Cancel)
			{
				OnCriteriaChanged(EventArgs.Empty);
				CheckTheCustomTimes = true;
			}
		}

		/// <summary>
		/// Puts back the stored value when editing is cancelled, using the same field choice as the
		/// validating handler.
		/// </summary>
		private void txtStartTime_CancelEdit(object sender, EventArgs e)
		{
			if (SearchByTimeRange())
				txtStartTime.Text = this.StartTime;
			else
				txtStartTime.Text = this.AFStartTimeString;

			CheckTheCustomTimes = true;
		}

		private void txtEndTime_CancelEdit(object sender, EventArgs e)
		{
			txtEndTime.Text = this.EndTime;

			CheckTheCustomTimes = true;
		}

		#endregion

		#region Advanced Search Support

		private AFAdvancedSearchCtrl mAdvancedSearchCtrl;

		internal AFAdvancedSearchCtrl AdvancedSearchCtrl
		{
			get { return mAdvancedSearchCtrl; }
			set { mAdvancedSearchCtrl = value; }
		}

		#endregion


		#region Internal Methods
		/// <summary>
		/// Moves toAdjust below adjustFrom: a Bottom of 50 with margins of 3 and 3 gives a Top of
		/// 56. It never moves left of adjustFrom and takes its width unless toAdjust sizes itself.
		/// </summary>
		private void AdjustPositionAndWidth(Control toAdjust, Control adjustFrom, bool visible)
		{
			if (toAdjust == null ||
				adjustFrom == null)
				return;

			if (toAdjust.Left < adjustFrom.Left)
				toAdjust.Left = adjustFrom.Left;

			if (!toAdjust.AutoSize)
				toAdjust.Width = adjustFrom.Width;

			toAdjust.Top = adjustFrom.Bottom + adjustFrom.Margin.Bottom + toAdjust.Margin.Top;
			toAdjust.Visible = visible;
		}

		private void AdjustLabelPosition(Control toAdjust, Control adjustFrom, bool visible)
		{
			if (toAdjust == null ||
				adjustFrom == null)
				return;

			if (toAdjust.Left < adjustFrom.Left)
				toAdjust.Left = adjustFrom.Left;

			toAdjust.Visible = visible;
		}

		#endregion

		#region ICriteriaPanel Implementation

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Size PanelInitialMinimumSize
		{
			get { return this.InitialMinimumSize; }
			set { this.InitialMinimumSize = value; }
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Point PanelLocation
		{
			// The host's area starts under the splitter, left-aligned with labelSearch; a splitter
			// Bottom of 90 gives a Y of 93.
			get
			{
				var tempCombo = afSplitter2;
				return new System.Drawing.Point(labelSearch.Left, tempCombo.Bottom + kSplitterSpacing);
			}
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Size PanelSize
		{
			get
			{
				// The height below PanelLocation: with Y 93 and Height 200 the panel is 107 high.
				// The setter clamps negative heights to 0.
				return new System.Drawing.Size(this.Width, this.Height - PanelLocation.Y);
			}
			set
			{
				this.Height = PanelLocation.Y + Math.Max(0, value.Height);
			}
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Control.ControlCollection PanelControls
		{
			get { return this.Controls; }
		}

		[Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool PanelOpened
		{
			get
			{
				return Expanded;
			}
			set
			{
				Expanded = value;
			}
		}

		/// <summary>
		/// Adds the control to the end of the control collection. This
		/// requires autolayout to be set properly
		/// </summary>
		public bool AddControl(System.Windows.Forms.Control control)
		{
			// Returns false for null or for a control already present, so no control is added
			// twice.
			if (control == null)
				return false;

			// Ensure that the control isn't already added to the collection
			if (this.Controls.Contains(control))
				return false;

			this.Controls.Add(control);

			return true;
		}

		public void RemoveControl(System.Windows.Forms.Control control)
		{
			if (control == null)
				return;

			if (this.Controls.Contains(control))
				this.Controls.Remove(control);
		}

		/// <summary>
		/// Resizes the parent control to a minimum size where the
		/// panel and other controls wouldn't overlap when this control
		/// was opened.
		/// </summary>
		public void SetParentMinimumHeight(int height)
		{
			// Zero or negative heights do nothing, and the minimum is raised only when the space
			// below PanelLocation is too small.
			if (height <= 0)
				return;

			// Only needed if the panel controls are within the parent control.
			int heightSpace = Math.Max(0, this.Height - PanelLocation.Y);
			if (heightSpace < height)
			{
				// Works out to PanelLocation.Y + height + 1; with Y 93 and height 100 the new
				// minimum height is 194, and the minimum width is kept.
				int newHeight = heightSpace + PanelLocation.Y + height - heightSpace + 1;
				this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, newHeight);
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Designer layout: resources supply positions and text, the pickers are wired to their
		/// Validating and CancelEdit handlers, and each SetChildIndex(…, 0) moves a control to the
		/// front, so afSplitter2, set last, ends frontmost.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFEventFrameSearchCriteriaFull));
            this.labelSearch = new System.Windows.Forms.Label();
            this.cmbSearch = new OSIsoft.AF.UI.AFComboBox();
            this.labelSearchStart = new System.Windows.Forms.Label();
            this.labelSearchEnd = new System.Windows.Forms.Label();
            this.chkInProgress = new System.Windows.Forms.CheckBox();
            this.txtStartTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.txtEndTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.cmbPreCannedTimes = new OSIsoft.AF.UI.AFComboBox();
            this.chkSearchFullHierarchy = new System.Windows.Forms.CheckBox();
            this.afSplitter2 = new OSIsoft.AF.UI.AFSplitter();
            this.SuspendLayout();
            // 
            // labelSearch
            // 
            resources.ApplyResources(this.labelSearch, "labelSearch");
            this.labelSearch.Name = "labelSearch";
            // 
            // cmbSearch
            // 
            resources.ApplyResources(this.cmbSearch, "cmbSearch");
            this.cmbSearch.DropDownHeight = 1200;
            this.cmbSearch.FormattingEnabled = true;
            this.cmbSearch.Name = "cmbSearch";
            this.cmbSearch.Sorted = false;
            // 
            // labelSearchStart
            // 
            resources.ApplyResources(this.labelSearchStart, "labelSearchStart");
            this.labelSearchStart.Name = "labelSearchStart";
            // 
            // labelSearchEnd
            // 
            resources.ApplyResources(this.labelSearchEnd, "labelSearchEnd");
            this.labelSearchEnd.Name = "labelSearchEnd";
            // 
            // chkInProgress
            // 
            resources.ApplyResources(this.chkInProgress, "chkInProgress");
            this.chkInProgress.Name = "chkInProgress";
            this.chkInProgress.CheckedChanged += new System.EventHandler(this.chkInProgress_CheckedChanged);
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
            // cmbPreCannedTimes
            // 
            resources.ApplyResources(this.cmbPreCannedTimes, "cmbPreCannedTimes");
            this.cmbPreCannedTimes.DropDownHeight = 1200;
            this.cmbPreCannedTimes.FormattingEnabled = true;
            this.cmbPreCannedTimes.Name = "cmbPreCannedTimes";
            // 
            // chkSearchFullHierarchy
            // 
            resources.ApplyResources(this.chkSearchFullHierarchy, "chkSearchFullHierarchy");
            this.chkSearchFullHierarchy.Name = "chkSearchFullHierarchy";
            this.chkSearchFullHierarchy.CheckedChanged += new System.EventHandler(this.chkSearchFullHierarchy_CheckedChanged);
            // 
            // afSplitter2
            // 
            resources.ApplyResources(this.afSplitter2, "afSplitter2");
            this.afSplitter2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.afSplitter2.Name = "afSplitter2";
            // 
            // AFEventFrameSearchCriteriaFull
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.afSplitter2);
            this.Controls.Add(this.chkSearchFullHierarchy);
            this.Controls.Add(this.cmbPreCannedTimes);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.cmbSearch);
            this.Controls.Add(this.txtEndTime);
            this.Controls.Add(this.txtStartTime);
            this.Controls.Add(this.chkInProgress);
            this.Controls.Add(this.labelSearchEnd);
            this.Controls.Add(this.labelSearchStart);
            this.Expanded = true;
            this.Name = "AFEventFrameSearchCriteriaFull";
            this.ReadOnly = true;
            this.Controls.SetChildIndex(this.labelSearchStart, 0);
            this.Controls.SetChildIndex(this.labelSearchEnd, 0);
            this.Controls.SetChildIndex(this.chkInProgress, 0);
            this.Controls.SetChildIndex(this.txtStartTime, 0);
            this.Controls.SetChildIndex(this.txtEndTime, 0);
            this.Controls.SetChildIndex(this.cmbSearch, 0);
            this.Controls.SetChildIndex(this.labelSearch, 0);
            this.Controls.SetChildIndex(this.cmbPreCannedTimes, 0);
            this.Controls.SetChildIndex(this.chkSearchFullHierarchy, 0);
            this.Controls.SetChildIndex(this.afSplitter2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private Label labelSearch;
		/// <summary>
		/// Internal so the static helpers SearchValueSet, SetSearchCombo and
		/// GetEventFrameSearchType can take it as a parameter.
		/// </summary>
		internal AFComboBox cmbSearch;
		private Label labelSearchStart;
		private Label labelSearchEnd;
		public CheckBox chkInProgress;
		public AFDateTimePickerCtrl txtStartTime;
		public AFDateTimePickerCtrl txtEndTime;
		private AFComboBox cmbPreCannedTimes;
		public CheckBox chkSearchFullHierarchy;

		private AFSplitter afSplitter2;
	}
}
#pragma warning restore 1591 // RESHARPER restore all
