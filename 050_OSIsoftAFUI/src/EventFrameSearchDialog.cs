using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary class="EventFrameSearchDialog" autogen='true'>
	/// Provides a dialog which will display an Event Frame Search dialog box. 
	/// </summary>
	public class EventFrameSearchDialog : AFDialogForm
	{
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Create the event frame search dialog 
		/// </summary>
		public EventFrameSearchDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			afViewControl.GridRegistryLocation = Name;
			afViewControl.DoNotApplyGridPaging = true;
			afViewControl.DisallowEmptyListLinks = true;

			// From here on, a title the caller sets marks OriginalText false, so the dialog keeps
			// it. The title text applied by InitializeComponent above comes earlier and does not
			// count.
			mTestForOriginalText = true;

			// This is measured from the designer layout before any resizing, so the gap stays
			// fixed when the panel is resized.
			PanelBottomDifference = btnOK.Top - searchPanel.Bottom;  // pick best OK button height
			mMinimumPanelHeight = searchPanel.Height;
			SetDefaultRegistryKey();

			searchPanel.VisibleChanged += new EventHandler(searchPanel_VisibleChanged);

			// Frame height is the title bar and borders, added back when the minimum window height
			// is worked out.
			mOuterWindowHeight = Height - ClientSize.Height;
			// The border is never less than kMinimumBottomBorder (15).
			mBottomBorder = Math.Max(kMinimumBottomBorder, ClientSize.Height - btnOK.Bottom + (searchPanel.Top - btnShowHide.Bottom));

			// These labels will be grouped and aligned according to the longest label.
			Label[] labels =
			{
				label11, label10
			};
			AddNewLabelColumn(labels, true);

			labels = new Label[]
			{
				label2
			};
			AddNewLabelColumn(labels, true);

			eventFrameSearchCriteria.AllowFindEventFrameByAttributes = true;
			eventFrameSearchCriteria.FieldUpdated += eventFrameSearchCriteria_FieldUpdated;

			eventFrameSearchCriteria.IncludeFullSearchChoices = true;
		}

		#region Variables
		/// <summary>
		/// RestoreDefaults uses these. mStartTime and mEndTime start with the same values.
		/// </summary>
		private const string kStartTime = "*-30d";
		private const string kEndTime = "*+1d";
		private const bool kDefaultSearchFullHierarchy = false;
		private const bool kDefaultFindEventFramesByAttribute = false;
		private const AFSearchMode kDefaultSearchMode = AFSearchMode.Overlapped;
		/// <summary>
		/// The default for searching by the maximum count
		/// </summary>
		protected const bool kDefaultSearchUsingMaxCount = false;
		/// <summary>
		/// The default for searching by the time range
		/// </summary>
		protected const bool kDefaultSearchUsingTimeRange = true;
		/// <summary>
		/// The registry entry holding the attribute value queries
		/// </summary>
		protected const string ksAttributeValueQueriesRegistryEntry = "AttributeValueQueries";
		private static string kDefaultNameFilter = string.Empty;
		private static string kDefaultDescriptionFilter = string.Empty;
		private static string kDefaultAFStartTimeString = string.Empty;
		private static string kDefaultTemplateName = string.Empty;
		private static string kDefaultOriginalText = string.Empty;
		private static string kDefaultCategory = string.Empty;
		private static AFEventFrame kDefaultSearchRoot = null;
		private string mNameFilter = kDefaultNameFilter;
		private string mDescriptionFilter = kDefaultNameFilter;
		/// <summary>
		/// This is the old start time 
		/// </summary>
		private string mStartTime = "*-30d";
		/// <summary>
		/// This is the old end time
		/// </summary>
		private string mEndTime = "*+1d";
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// This is the new start time.  Not backward compatible. 
		/// </summary>
		protected string mAFStartTimeString = kDefaultAFStartTimeString;
		/// <summary>
		/// The event frames found by the search.
		/// </summary>
		private AFNamedCollectionList<AFEventFrame> mEventFrames;
		/// <summary>
		/// The template name for the query
		/// </summary>
		protected string mTemplateName = kDefaultTemplateName;
		/// <summary>
		/// The category for the query
		/// </summary>
		protected string mCategory = kDefaultCategory;
		private const int kDefaultMaximumQueryCount = 1000;
		/// <summary>
		/// The maximum query count
		/// </summary>
		protected int mMaximumQueryCount = kDefaultMaximumQueryCount;
		/// <summary>
		/// If the text is still the original then we can change it
		/// </summary>
		protected bool mOriginalText = true;
		/// <summary>
		/// If changes of the text should mark the original text as replaced
		/// </summary>
		protected bool mTestForOriginalText;
		/// <summary>
		/// If the Entire Query Buffer is to be returned
		/// </summary>
		private bool mbReturnEntireQuery;
		/// <summary>
		/// If the search has been done
		/// </summary>
		private bool mbSearchDone;
		/// <summary>
		/// If the start showdialog was called
		/// </summary>
		private bool mbShowDialogCalled;
		/// <summary>
		/// If the user must select items before leaving
		/// </summary>
		private bool mUserMustSelectBeforeLeaving;
		/// <summary>
		/// The time range 
		/// </summary>
		protected bool mSearchUsingTimeRange = kDefaultSearchUsingTimeRange;
		/// <summary>
		/// This is true if only the event frame criteria should be shown
		/// </summary>
		protected bool mShowEventFrameCriteriaOnly = true;
		/// <summary>
		/// Use the Query Count Box 
		/// </summary>
		protected bool mSearchUsingMaxCount = kDefaultSearchUsingMaxCount;
		/// <summary>
		/// This is the max count
		/// </summary>
		protected int mMaxCount = 30;
		/// <summary>
		/// Search the data forward if true
		/// </summary>
		protected bool mForward;
		/// <summary>
		/// The event frame search mode to use.
		/// </summary>
		protected AFEventFrameSearchMode mEventFrameSearchMode = AFEventFrameSearchMode.None;
		/// <summary>
		/// This is used to show the advanced search section
		/// </summary>
		protected bool mShowSearch; 
		/// <summary>
		/// The search mode
		/// </summary>
		private AFSearchMode mSearchMode = kDefaultSearchMode;
		/// <summary>
		/// This is the minimum height
		/// </summary>
		protected int mMinimumPanelHeight;
		/// <summary>
		/// The difference between the show search button and the OK button
		/// </summary>
		protected int mPanelBottomDifference;
		/// <summary>
		/// The expanded hight
		/// </summary>
		protected int mExpandedHeight;
		/// <summary>
		/// The bottom border
		/// </summary>
		protected int mBottomBorder;

		private const int kMinimumBottomBorder = 15;
		private int mOuterWindowHeight;
		
		/// <summary>
		/// The current filter
		/// </summary>
		protected AFEventFrameCriteria mEventFrameCriteria;
		#region Flags
		/// <summary>
		/// If the user has updated a field
		/// </summary>
		private bool mUserUpdatedField;
		/// <summary>
		/// If the OK button should be repositioned
		/// </summary>
		private bool mRelocateOKButton;
		/// <summary>
		/// If the panels have been updated
		/// </summary>
		private bool mUpdateThePanels;
		#endregion
		/// <summary>
		/// If the find event frames by attribute value should be used
		/// </summary>
		private bool mFindEventFramesByAttributeSetByUser;
		/// <summary>
		/// If the find event frames by attribute value should be used
		/// </summary>
		private bool mFindEventFramesByAttribute;
		/// <summary>
		/// If searching by full hierarchy should be used
		/// </summary>
		protected bool mSearchFullHierarchy;
		/// <summary>
		/// The total number of event frames that met the criteria
		/// </summary>
		private int mTotalCount;
		/// <summary>
		/// If the on load event ended without error
		/// </summary>
		private bool mOnLoadCompleted;
		/// <summary>
		/// List of child controls to ignore changes from
		/// </summary>
		private List<Control> mIgnoreChildControlChanges;

		private bool AttributeValueQueriesSetByUser;
		private AFAttributeValueQuery[] mAttributeValueQueries;

		private AFBaseEventFrameCriteria.EventFrameSearchType mSearchType;
		private bool mSearchDoneOnOKPress;
		private bool mbPISystemEnabled = true;
		private bool mbDatabaseEnabled = true;
		private bool mEnableListContextMenu = true;
		#endregion
		private Control mCurrentFocus;

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Show if the search value is true (used when the search panel is hidden)
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
		]
		public bool SearchDone
		{
			get { return mbSearchDone; }
		}

		/// <summary>
		/// Any field edit marks the search as stale. Setting AttributeValueQueries here also marks
		/// the queries as user-set, so a later criteria assignment does not overwrite them.
		/// </summary>
		private void eventFrameSearchCriteria_FieldUpdated(object sender, EventArgs e)
		{
			mbSearchDone = false;
			// this will simplify the logic.
			// we don't have to check if the filters are the same or not.
			if (eventFrameSearchCriteria.EventFrameCriteria != null)
			{
				EventFrameCriteria = eventFrameSearchCriteria.EventFrameCriteria;
			}

			mFindEventFramesByAttribute = eventFrameSearchCriteria.SearchByAttributes;
			AttributeValueQueries = eventFrameSearchCriteria.AttributeValueQueries;

			mUserUpdatedField = true;
		}

		#region Layout Management

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// If the OK, Cancel buttons should be moved
		/// </summary>
		protected bool RelocateTheOKCancelButton
		{
			get { return mRelocateOKButton; }
			set 
			{
				mRelocateOKButton = value;
				if (value)
				{
					// Setting true only queues the work. HandlePostProcessEvent runs it later and
					// clears the flag first.
					SetPostProcessEvent();
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// If the panels should be updated
		/// </summary>
		protected bool UpdateThePanels
		{
			get { return mUpdateThePanels; }
			set 
			{
				mUpdateThePanels = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		private void RelocateOKCancelButtons()
		{
			try
			{
				int clientHeight = ClientSize.Height;
				if (AutoScroll)
				{
					// With scrolling on, buttons are placed relative to the scrollable height so
					// they stay below the content.
					clientHeight = Math.Max(clientHeight, AutoScrollMinSize.Height);
				}
				// Buttons sit the minimum border above the bottom. For example, client height 400
				// and button height 23 put the top at 362.
				int bottom = clientHeight - btnOK.Height - kMinimumBottomBorder;
				btnOK.Top = bottom;
				btnClose.Top = bottom;
				btnRestoreDefaults.Top = bottom;
			}
				// catch any exception so that things are safe
			catch (Exception)
			{
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Handle the post processing and update the buttons and panels
		/// </summary>
		protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();
			// Panels are updated before buttons are moved because UpdatePanels sets
			// RelocateTheOKCancelButton. The relocation then runs in this same pass.
			if (UpdateThePanels)
			{
				UpdateThePanels = false;
				UpdatePanels();
			}
			if (RelocateTheOKCancelButton)
			{
				RelocateTheOKCancelButton = false;
				RelocateOKCancelButtons();
			}
		}

		private void AdjustWindowHeight()
		{
			try
			{
				SuspendLayout();
				searchPanel.SuspendLayout();
				if (ShowSearch)
				{
					btnShowHide.Text = Properties.Resources.TITLE_HideSearch;
					// The panel fills the space between the show/hide button and OK, less the gap
					// measured in the constructor.
					searchPanel.Height = btnOK.Top - btnShowHide.Bottom - PanelBottomDifference;
					// The result list is clamped to 0 so a very small panel never gets a negative
					// height.
					afViewControl.Height = Math.Max(0, searchPanel.ClientSize.Height - afViewControl.Top - 1);
				}
				else
				{
					btnShowHide.Text = Properties.Resources.TITLE_ShowSearch;
				}

				// both buttons have the same contents; ensure they can display their contents
				CorrectButtonSizes(btnSearch, btnShowHide, true);

			}
				// catch any exception so that things are safe
			catch (Exception)
			{
			}
			finally
			{
				searchPanel.ResumeLayout();
				ResumeLayout();
			}

		}

		private void SetMinimumSize(int minimumWidth, int minimumHeight, int height)
		{
			if (Width < btnShowHide.Right)
			{
				// The minimum width is widened so the show/hide button stays fully visible, plus a
				// 15-pixel margin.
				minimumWidth = btnShowHide.Right + kMinimumBottomBorder;
			}

			if (AutoScroll)
			{
				AutoScrollMinSize = new System.Drawing.Size(minimumWidth, minimumHeight);
			}

			MinimumSize = new System.Drawing.Size(minimumWidth, minimumHeight);
			Height = height;
		}

		private void CheckIfAutoScrollNeeded(int minimumHeight)
		{
			Rectangle r = DrawingHelper.GetScreenRectangle(this);
			// Scrolling is turned on when the screen is narrower than the dialog or shorter than
			// the needed height. Otherwise scrolling is turned off and its size reset.
			if ((r.Width < MinimumSize.Width) || (r.Width < Width) || (r.Height < minimumHeight))
			{
				AutoScroll = true;
				return;
			}

			AutoScrollMinSize = new System.Drawing.Size(0, 0);
			AutoScroll = false;
		}

		private void UpdatePanels()
		{
			// The guard prevents re-entry, since setting Height inside triggers OnSizeChanged,
			// which calls back here.
			if ((searchPanel == null) || (Initializing))
			{
				return;
			}

			try
			{
				Initializing = true;

				// base the height off of the buttons
				int minimumHeight = (AutoScroll ? btnShowHide.Bottom + VerticalScroll.Value : btnShowHide.Bottom)
					 + mBottomBorder + btnOK.Height + mOuterWindowHeight;

				// Suspend the layout.
				SuspendLayout();
				if (ShowSearch)
				{
					try
					{
						// Hide the search panel while calculating the minimum size.
						// Calculating with the search panel visible will result in a size
						// taller than the desktop and no FitToScreen call will fix it.
						searchPanel.Visible = false;

						// The panel's own minimum height is added on top of the button area.
						minimumHeight = Math.Max(minimumHeight, minimumHeight + searchPanel.MinimumSize.Height);
					}
					finally
					{					
						CheckIfAutoScrollNeeded(minimumHeight);

						// Ensure the height can never be any larger than the desktop height.
						MaximumSize = new System.Drawing.Size(0, 0);
						SetMinimumSize(MinimumSize.Width, minimumHeight, ExpandedHeight);
					}
				}
				else
				{
					CheckIfAutoScrollNeeded(minimumHeight);
					Rectangle r = DrawingHelper.GetTotalScreenRectangle();
					// When collapsed, the maximum height equals the minimum height, so only the
					// width can be resized.
					MaximumSize = new System.Drawing.Size(r.Width, minimumHeight);
					SetMinimumSize(MinimumSize.Width, minimumHeight, minimumHeight);
				}
			}
				// Have to catch any exceptions
			catch (Exception ex)
			{
				this.DisplayErrorMessage(ex);
			}
			finally
			{
				// Resume the layout.
				ResumeLayout();

				RelocateTheOKCancelButton = true;
				Initializing = false;
				SaveTheWindowState();
				// Panel visibility is restored here because it was hidden above only for
				// measuring.
				searchPanel.Visible = ShowSearch;
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Detect Size change so that the dialog can be fit to the screen
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (Initializing)
			{
				return;
			}
			if (IsHandleCreated)
			{
				// Only user resizes are recorded. Sizes set by UpdatePanels arrive while
				// Initializing is true and return above.
				ExpandedHeight = Height;
				UpdatePanels();
				AdjustWindowHeight();
			}
			AdjustControlsForLocalization = true;
		}

		private void searchPanel_VisibleChanged(object sender, EventArgs e)
		{
			if (!IsHandleCreated)
			{
				return;
			}
			if (Initializing)
			{
				return;
			}
			AdjustWindowHeight();
		}

		/// <summary class="TransferSearchDialog" autogen='true'>
		///  The current total count
		/// </summary>
		protected int TotalCount
		{
			get { return mTotalCount; }
		}

		#endregion

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Handle the On Handle Created cal
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Have to catch everything so that layout if possible
			try
			{
				SetContextMenuStrip();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Set the context menu strip for the dialog.
		/// </summary>
		protected void SetContextMenuStrip()
		{
			if (!EnableResultListContextMenu)
			{
				// This runs only at handle creation, so the flag has to be set before the dialog
				// is shown.
				afViewControl.ContextMenuStrip = null;
			}
		}
		/// <summary>
		/// Gets or sets the flag indicating if the result list context menu should be enabled.
		/// </summary>
		[
		DefaultValue(true),
		Description("Used to Enable/Disable the context menu for search result list items."),
		Category("AF"),
		Bindable(false),
		Browsable(true)
		]
		public bool EnableResultListContextMenu
		{
			get { return mEnableListContextMenu; }
			set { mEnableListContextMenu = value; }
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The current event frame filter selection
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
		]
		public AFEventFrameCriteria EventFrameCriteria
		{
			// Every read copies the dialog's own fields into the stored criteria and resets
			// StartingIndex to 0. A value set directly on the returned object survives only if the
			// getter does not overwrite that member; SearchByAttributes is one such member. The
			// criteria is created on first read, so this getter never returns null.
			get 
			{ 
				if (mEventFrameCriteria == null)
				{
					mEventFrameCriteria = new AFEventFrameCriteria(Database, true);
				}

				if (mEventFrameCriteria != null)
				{
					mEventFrameCriteria.Database = Database;
					mEventFrameCriteria.SearchMode = SearchMode;
					mEventFrameCriteria.StartTime = StartTime;
					mEventFrameCriteria.EndTime = EndTime;
					mEventFrameCriteria.NameFilter = NameFilter;
					mEventFrameCriteria.DescriptionFilter = DescriptionFilter;
					mEventFrameCriteria.SearchUsingTimeRange = SearchUsingTimeRange;
					UpdateEventFrameSearchMode(mForward);
					mEventFrameCriteria.EventFrameSearchMode = EventFrameSearchMode;
					mEventFrameCriteria.AFStartTimeString = AFStartTimeString;
					mEventFrameCriteria.TemplateName = TemplateName;
					mEventFrameCriteria.Category = Category;
					mEventFrameCriteria.MaximumQueryCount = MaximumQueryCount;
					mEventFrameCriteria.SearchFullHierarchy = SearchFullHierarchy;
					mEventFrameCriteria.AttributeValueQueries =  AttributeValueQueries;
					mEventFrameCriteria.StartingIndex = 0;
					mEventFrameCriteria.TotalCount = TotalCount;
					mEventFrameCriteria.UseEventFrameSearchType = true;
					mEventFrameCriteria.SearchType = SearchType;
				}
				return mEventFrameCriteria; 
			}
			set 
			{
				// The stored criteria is a clone, so later edits to the caller's object do not
				// reach it. The fields below are then copied out one by one, so the dialog's
				// properties match the assigned criteria.
				mEventFrameCriteria = value != null ? value.Clone() : null;

				if (value != null)
				{
					if (Database == null)
					{
						Database = value.Database;
					}

					eventFrameSearchCriteria.SearchByAttributes = value.SearchByAttributes;

					if (!value.UseEventFrameSearchType)
					{
						AFBaseEventFrameCriteria.EventFrameSearchType searchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(value.SearchMode);
						value.SearchType = searchType;
					}

					SearchMode = value.SearchMode;
					SearchType = value.SearchType;
					StartTime = value.StartTime;
					EndTime = value.EndTime;
					NameFilter = value.NameFilter;
					DescriptionFilter = value.DescriptionFilter;
					SearchUsingTimeRange = value.SearchUsingTimeRange;
					EventFrameSearchMode = value.EventFrameSearchMode;
					AFStartTimeString = value.AFStartTimeString;
					TemplateName = value.TemplateName;
					Category = value.Category;
					MaximumQueryCount = value.MaximumQueryCount;
					SearchFullHierarchy = value.SearchFullHierarchy;

					// only update the attribute value queries if the user has 
					// not already set a specific one.
					if (!AttributeValueQueriesSetByUser)
					{
						mAttributeValueQueries = value.AttributeValueQueries;
					}
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Indicates if a string for the title should be set
		/// </summary>
		protected bool OriginalText
		{
			get{ return mOriginalText; }
			set{ mOriginalText = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Proivdes the difference between the show search button and OK Cancel button
		/// </summary>
		protected int PanelBottomDifference
		{
			get { return mPanelBottomDifference; }
			set { mPanelBottomDifference = value; }
		}

		#region Layout Management
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Adjust the dialog's controls for localization if needed.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();

			if (!AutoLayoutChildren)
			{
				return;
			}

			try
			{
				SuspendLayout();

				afDatabasePicker.MakeCombosEqualWidth(afSystemPicker);

				DrawingHelper.LayoutFromHorizontalRight(new Control[] { btnOK, btnClose, btnRestoreDefaults });

				// Ensure the controls don't overlap.
				if (DrawingHelper.OverlappingHorizontalControlsExist(new Control[] { label2, txtMaximumQueryCount, btnShowHide }))
				{
					// The count box starts right after its label and is shrunk to end before the
					// show/hide button. It is never made narrower than
					// DrawingHelper.MinimumControlWidth.
					int left = label2.Right + label2.Margin.Right;
					txtMaximumQueryCount.Left = left;
					txtMaximumQueryCount.Width = Math.Max(DrawingHelper.MinimumControlWidth, btnShowHide.Left - btnShowHide.Margin.Left - left);
				}
			}
				// Have to catch exceptions so that things update correctly.
			catch (Exception)
			{
			}
			finally
			{
				ResumeLayout();
			}
		}
		#endregion

		#region Event Processing

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The On Load event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			// this should be set.  If it is not set correctly then the layout will not work correctly
			// when the dialog is transfered between computers.
			searchPanel.Anchor &= ~AnchorStyles.Bottom;

			if (!RestoredWindowSize.IsEmpty)
			{
				// The saved window height becomes the expanded height, so the first layout uses
				// it.
				ExpandedHeight = RestoredWindowSize.Height;
			}

			// Then update the dialog for the first time.
			UpdateTitle();
			UpdatePanels();

			AFBaseEventFrameCriteria.EventFrameSearchType mySearchType = SearchType;

			if (mEventFrameCriteria != null)
			{
				if (!mEventFrameCriteria.UseEventFrameSearchType)
				{
					AFSearchMode mySearchMode = SearchMode;
					AFBaseEventFrameCriteria.EventFrameSearchType searchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(mEventFrameCriteria.SearchMode);
				}
				else
				{
					mySearchType = mEventFrameCriteria.SearchType;
				}
			}

			// Show the correct event frame controls
			CheckShowEventFrameCriteriaOnly();
			searchPanel.Visible = ShowSearch;

			AdjustControlsForLocalization = true;
			StartListeningToControlChanges = true;

			// This is the same time-range rule used by UpdateDialog. The fields are refreshed
			// after it changes.
			eventFrameSearchCriteria.AllowFindEventFrameByAttributes = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(GetSearchType());
			eventFrameSearchCriteria.UpdateTheFields();

			// Load itself raises field updates, so the user-edit flag is cleared only after
			// everything is set.
			mOnLoadCompleted = true;
			mUserUpdatedField = false;
		}
		private bool StartListeningToControlChanges
		{
			get;
			set;
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Handle the Control Changed event
		/// </summary>
		/// <param name="sender">The control sending the event</param>
		protected override void ChildControlChanged(object sender)
		{
			base.ChildControlChanged(sender);
			// Not ready to check for changes yet
			if (!StartListeningToControlChanges)
			{
				return;
			}
			if (Initializing)
			{
				return;
			}

			// check and see if it is one if the controls we should ignore
			Control control = sender as Control;

			if (control == null)
			{
				return;
			}

			// Button clicks are not edits to the criteria.
			if (control is Button)
			{
				return;
			}

			// on demand creation of controls to ignore during a change
			if (mIgnoreChildControlChanges == null)
			{
				Control[] controls = 
					{
						txtFoundCount, afViewControl
					};
				mIgnoreChildControlChanges = new List<Control>(controls);
			}

			// if the items are not in the list then they are not expected to change
			if (mIgnoreChildControlChanges != null && mIgnoreChildControlChanges.Contains(control))
			{
				return;
			}

			mbSearchDone = false;
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Handle the control changed event
		/// </summary>
		protected override void ControlChanged()
		{
			base.ControlChanged();
		}

		private void PISystemEnableChange(bool bEnabled)
		{
			afSystemPicker.Enabled = bEnabled;
		}

		private void DatabaseEnableChange(bool bEnabled)
		{
			afDatabasePicker.Enabled = bEnabled;
		}
		#endregion

		#region Properties
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Used to enable and disable the PI System part of the dialog, this is convenient to disable when running in PI System Explorer.
		/// </summary>
		public bool EnablePISystem
		{
			get { return mbPISystemEnabled; }
			set
			{
				mbPISystemEnabled = value;
				PISystemEnableChange(mbPISystemEnabled);
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Used to enable and disable the AF Database part of the dialog, this is convenient to disable when running in AF Explorer.
		/// </summary>
		public bool EnableDatabase
		{
			get { return mbDatabaseEnabled; }
			set
			{
				mbDatabaseEnabled = value;
				DatabaseEnableChange(mbDatabaseEnabled);
			}
		}
		#endregion

		#region Show event frame search criteria Dialog
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// This function will show the dialog on top of the owner window and mark 
		/// the owner as disabled.  It will return when the dialog box is deactivated.
		/// </summary>
		/// <returns class="EventFrameSearchDialog" autogen='true'>DialogResult</returns>
		public DialogResult ShowDialog(IWin32Window window, AFDatabase database)
		{
			InitializeDatabase(database);
			return ShowDialog(window);
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// This function will show the dialog with no parent window.  It will
		/// return when the dialog box is deactivated.
		/// </summary>
		/// <returns class="EventFrameSearchDialog" autogen='true'>DialogResult</returns>
		public DialogResult ShowDialog(AFDatabase database)
		{
			InitializeDatabase(database);
			return ShowDialog();
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Initialize the database and database name
		/// </summary>
		/// <param name="database">The AF Database</param>
		protected void InitializeDatabase(AFDatabase database)
		{
			// A null database keeps the current one. The criteria control is given the dialog's
			// database either way.
			if (database != null)
			{
				Database = database;
			}
			eventFrameSearchCriteria.Database = Database;
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Provides access to the searched items
		/// </summary>
		public AFNamedCollectionList<AFEventFrame> EventFrames
		{
			get
			{
				// create the item if it is not already created
				if (mEventFrames == null)
				{
					mEventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
				}
				return mEventFrames;
			}
			set
			{
				if (value != null)
				{
					// The items are copied into a new list owned by the dialog, so later changes
					// to the caller's collection do not affect it. Marking the search as done
					// stops OK from replacing these frames with a new search.
					mEventFrames = new AFNamedCollectionList<AFEventFrame>(value.Database);
					mEventFrames.AddRange(value);
				}
				else
				{
					mEventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
				}
				mbSearchDone = true;
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Used to show the advanced event frame critiria only of the entire search dialog
		/// </summary>
		public bool ShowEventFrameCriteriaOnly
		{
			get { return mShowEventFrameCriteriaOnly; }
			set { mShowEventFrameCriteriaOnly = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Used to show the advanced event frame critiria
		/// </summary>
		public bool ShowSearch
		{
			get { return mShowSearch; }
			set { mShowSearch = value; }
		}
		/// <summary>
		/// The attribute value queries to use.
		/// </summary>
		[
		DefaultValue(null),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("Gets or sets the array of attribute value queries. Currently the maximum length accepted is 3."),
		Category("AF"),
		Bindable(false),
		Browsable(false)
		]
		public AFAttributeValueQuery[] AttributeValueQueries
		{
			get { return mAttributeValueQueries; }
			set 
			{
				mAttributeValueQueries = value;
				AttributeValueQueriesSetByUser = true;
			}
		}
		#endregion

		#region Save and Restore State Information
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Asks the attribute and event frame filters to save their search criteria to the registry for use later
		/// </summary>
		public override void SaveSearchCriteria()
		{
			// filters can both be null in the case that the user has not done 
			// a search or entered a filter.
			if (EventFrameCriteria != null)
			{
				// only save the find by attribute value if it was set by the user. 
				// this preserves the previous behaviour
				if (mFindEventFramesByAttributeSetByUser)
				{
					// SearchByAttributes is not among the members the getter rewrites, so this
					// value is still in place when the next read at SaveCriteria saves it.
					EventFrameCriteria.SearchByAttributes = FindEventFramesByAttribute;
				}
				EventFrameCriteria.SaveCriteria(FullRegistryLocation);
			}

			// these are stored at this level
			SavePISystemToRegistry();
			SaveAFDatabaseToRegistry();
			UserSettings.SaveAttributeValueQueries(FullRegistryLocation, ksAttributeValueQueriesRegistryEntry, AttributeValueQueries);
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Asks the attribute and event frame filters to save their criteria from the registry
		/// </summary>
		public override void CollectSearchCriteria()
		{
			if (EventFrameCriteria != null)
			{
				// force a restore
				EventFrameCriteria.RestoreCriteria(FullRegistryLocation);
				// update the event frame
				EventFrameCriteria = mEventFrameCriteria;
			}

			// these are stored here in the registry
			if (PISystem == null)
			{
				// Server and database come from the registry only when no system is set yet, so a
				// caller-supplied system wins.
				GetPISystemFromRegistry();
				GetAFDatabaseFromRegistry();
			}

			// Assigning the field leaves the user-set flag alone, so restored queries can still be
			// replaced by an assigned criteria.
			mAttributeValueQueries = UserSettings.RestoreAttributeValueQueries(FullRegistryLocation, ksAttributeValueQueriesRegistryEntry, default(AFAttributeValueQuery));
		}
		#endregion

		#region Update Controls
		/// <summary>
		/// Order of precedence for the server: the database's system, then the picker's system. A
		/// default database is taken only from a connected system. Both pickers are cleared when no
		/// system is found.
		/// </summary>
		protected void InitializeAFControls()
		{
			lock (mLockObject)
			{
				// update the PI Server if it is not set
				if (PISystem == null && Database != null)
				{
					PISystem = Database.PISystem;
				}

				if (PISystem == null && afSystemPicker.PISystem != null)
				{
					PISystem = afSystemPicker.PISystem;
				}

				if (PISystem != null)
				{
					// get the updated AF server name
					if (!PISystem.Equals(afSystemPicker.PISystem))
					{
						afSystemPicker.PISystem = PISystem;
					}
					// always update the AF Database Picker if this happens.
					if (!PISystem.Equals(afDatabasePicker.PISystem))
					{
						afDatabasePicker.PISystem = PISystem;
					}
				}
				else
				{
					// clear out the values
					if (afSystemPicker.AFSelection != null)
					{
						afSystemPicker.Selection = String.Empty;
					}
					afDatabasePicker.PISystem = null;
				}

				// update the default server name
				if (Database == null)
				{
					if (OSIsoft.AF.UI.AFHelper.Connected(PISystem))
					{
						Database = PISystem.Databases.DefaultDatabase;
					}
				}

				// update the database if it is not set
				if (Database != null)
				{
					// update the AF Database name if it is not correct.
					if (!Database.Equals(afDatabasePicker.AFDatabase))
					{
						afDatabasePicker.AFDatabase = Database;
					}
				}
				else
				{
					if (afDatabasePicker.AFSelection != null)
					{
						afDatabasePicker.Selection = String.Empty;
					}
				}
			}
		}
		#endregion
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The text for the form was set - we are now done with the original 
		/// text of the form
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (!mTestForOriginalText)
			{
				return;
			}
			OriginalText = false;
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Initialize the state of the controls
		/// </summary>
		protected override void InitializeShowDialog()
		{
			// This is cleared before any setup so that titles the dialog sets itself do not count
			// as caller titles.
			mTestForOriginalText = false;
			SearchDoneOnOKPress = false;
			base.InitializeShowDialog();
			try
			{
				SaveInitializingState(true);
				mbShowDialogCalled = true;

				if (Database != null)
				{
					afSystemPicker.PISystem = Database.PISystem;
					afDatabasePicker.AFDatabase = Database;
				}
				else
				{
					Database = afDatabasePicker.AFDatabase;
				}

				InitializeAFControls();

				mbSearchDone = false;

				SetConnected();

				// Set the search mode correctly. If the Forward criteria is set then it should
				// be used to set the search mode.

				if (EventFrameCriteria != null)
				{
					eventFrameSearchCriteria.EventFrameCriteria = EventFrameCriteria;
				}
				else
				{
					eventFrameSearchCriteria.SearchUsingTimeRange = SearchUsingTimeRange;

					UpdateEventFrameSearchMode(mForward);

					eventFrameSearchCriteria.EventFrameSearchMode = EventFrameSearchMode;
					eventFrameSearchCriteria.SearchMode = SearchMode;
					eventFrameSearchCriteria.StartTime = StartTime;
					eventFrameSearchCriteria.AFStartTimeString = AFStartTimeString;
					eventFrameSearchCriteria.EndTime = EndTime;
					eventFrameSearchCriteria.NameFilter = NameFilter;
					eventFrameSearchCriteria.EventFrameDescription = DescriptionFilter;
					eventFrameSearchCriteria.MaximumQueryCount = MaximumQueryCount;
				}

				// start with the name filter
				eventFrameSearchCriteria.ActiveControl = eventFrameSearchCriteria.txtStartTime;

				RebuildList();

				// data members - separate from vars
				txtMaximumQueryCount.Value = (int)eventFrameSearchCriteria.MaximumQueryCount;

			}
				// have to catch exceps
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}
		private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
		{
			// Double-click closes with OK without going through btnOK_Click, so no search runs
			// first.
			DialogResult = DialogResult.OK;
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// When one of the return radio buttons is clicked handle it
		/// </summary>
		/// <param name="radio">The radio button which was clicked</param>
		protected void SetRadio(RadioButton radio)
		{
			if (radio != null)
			{
				radio.Checked = true;
				// Beyond setting Checked, this raises the radio button's Click handlers as a user
				// click would.
				radio.PerformClick();
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Provides a way to determine if the search was executed
		/// </summary>
		/// <param name="dr">The show dialog of the dialog</param>
		protected override void EndShowDialog(DialogResult dr)
		{
			base.EndShowDialog(dr);
			if (dr == DialogResult.OK)
			{
				// The criteria is taken from the control before the selection is read, so saved
				// criteria reflect the last edit even without a search.
				EventFrameCriteria = eventFrameSearchCriteria.EventFrameCriteria;
				object obj = afViewControl.AFSelection;
				// The selection replaces the results only when the caller did not ask for the
				// whole query, something is selected, and OK did not itself run the search.
				// Otherwise EventFrames keeps the last search result.
				if ((!ReturnEntireQuery) && (obj != null) && (!SearchDoneOnOKPress))
				{
					// Assigning through the property also sets mbSearchDone. The items are then
					// added to the new list through the field.
					EventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
					if (obj != null)
					{
						if (obj is System.Array)
						{
							// Add the array elements
							System.Array thisArray = obj as System.Array;
							if (thisArray != null)
							{
								if (thisArray.Length > 0)
								{
									for (int i = 0; i < thisArray.Length; ++i)
									{
										AFEventFrame tempObj = thisArray.GetValue(i) as AFEventFrame;
										if (tempObj != null)
										{
											mEventFrames.Add(tempObj);
										}
									}
								}
							}
						}
						else if (obj is IList)
						{
							// Add the array elements
							IList thisArray = obj as IList;
							if (thisArray != null)
							{
								if (thisArray.Count > 0)
								{
									for (int i = 0; i < thisArray.Count; ++i)
									{
										AFEventFrame tempObj = thisArray[i] as AFEventFrame;
										if (tempObj != null)
										{
											mEventFrames.Add(tempObj);
										}
									}
								}
							}
						}
						else if (obj is AFEventFrame)
						{
							mEventFrames.Add(obj as AFEventFrame);
						}
					}
				}
			}

			// Resetting the flag lets a later Search call outside ShowDialog clean up after
			// itself.
			Cleanup();
			this.mbShowDialogCalled = false;
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Clear the tree if it has changed
		/// </summary>
		/// <param name="system">the old server</param>
		protected override void ClearList(PISystem system)
		{
			// Results and database are dropped only when the old server is no longer connected.
			if (!AFHelper.Connected(system))
			{
				EventFrames.Clear();
				Database = null;
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Provides access to the search database
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
		]
		public override AFDatabase Database
		{
			get { return base.Database; }
			set
			{
				// object.Equals treats two nulls as equal, so assigning null twice is not counted
				// as a change.
				bool dbChange = !Equals(base.Database, value);
				base.Database = value;
				afViewControl.AFContext = value;

				// reset the list when the database changed
				if (dbChange && (value != null))
				{
					// A changed database discards the current results after load. Before load,
					// only an empty list is discarded, so frames a caller assigned through
					// EventFrames before showing the dialog are kept. The list control is rebuilt
					// only once load has completed.
					if (mOnLoadCompleted || (mEventFrames != null && mEventFrames.Count <= 0))
					{
						mEventFrames = null;
						if (mOnLoadCompleted)
						{
							RebuildList();
						}
					}
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// AF Start time string
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false),
		Browsable(false)
		]
		public string AFStartTimeString
		{
			get { return mAFStartTimeString; }
			set { mAFStartTimeString = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Maximum Query Count for the AF Search
		/// </summary>
		[
		DefaultValue(kDefaultMaximumQueryCount),
		Description("The maximum query count to return from the query. Only values greater than 0 will be accepted."),
		Category("AF"),
		Bindable(false),
		Browsable(true)
		]
		public int MaximumQueryCount
		{
			get { return mMaximumQueryCount; }
			set 
			{ 
				// Zero or negative values are ignored, and the previous count is kept.
				if (value > 0)
				{
					mMaximumQueryCount = value;
					eventFrameSearchCriteria.MaximumQueryCount = value;
				}
			}
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The maximum count 
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), 
		Browsable(false)
		]
		public int MaxCount
		{
			get { return mMaxCount; }
			set { mMaxCount = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// SearchUsingMaxCount
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), 
		Browsable(false)
		]
		public bool SearchUsingMaxCount
		{
			get { return mSearchUsingMaxCount; }
			set 
			{
				mSearchUsingMaxCount = value;
				// SearchUsingMaxCount and SearchUsingTimeRange are always kept opposite.
				mSearchUsingTimeRange = !value;
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// SearchUsingTimeRange
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), 
		Browsable(false)
		]
		public bool SearchUsingTimeRange
		{
			get { return mSearchUsingTimeRange; }
			set 
			{ 
				mSearchUsingTimeRange = value; 
				mSearchUsingMaxCount = !value;

				// if we are searching by time range and the EventFrameSearchMode mode does not
				// conform to it, then update it.
				if (value)
				{
					// Turning on the time range forces ForwardFromStartTime, even over a mode the
					// caller set.
					EventFrameSearchMode = AFEventFrameSearchMode.ForwardFromStartTime;
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Start in forward mode
		/// </summary>
		[
		Browsable(false), 
		Obsolete("Use EventFrameSearchMode instead"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false)
		]
		public bool Forward
		{
			get { return mForward; }
			set
			{
				mForward = value;
				// this is used to override this parameter since it is older
				// and not as complete
				UpdateEventFrameSearchMode(value);
			}
		}

		private void UpdateEventFrameSearchMode(bool forward)
		{
			// Forward only fills in a mode when none is set, so an explicit EventFrameSearchMode
			// always wins.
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

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Event frame search mode backward.
		/// </summary>
		[
		DefaultValue(AFEventFrameSearchMode.None),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), 
		Browsable(false)
		]
		public AFEventFrameSearchMode EventFrameSearchMode
		{
			get{ return mEventFrameSearchMode; }
			set 
			{
				mEventFrameSearchMode = value;
				// Only try to update this control.
				if (eventFrameSearchCriteria != null)
				{
					eventFrameSearchCriteria.EventFrameSearchMode = value;
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Used when the entire search is set and the user is responsible for 
		/// the save and restore
		/// </summary>
		[
		Localizable(true)
		]
		public string NameFilter
		{
			get { return mNameFilter; }
			set { mNameFilter = value; }
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Gets or sets the Event Frame Description Filter to the passed in value.  The Event Frame 
		/// Description Filter is used when the entire search is set and the user is responsible 
		/// for the save and restore.
		/// </summary>
		[
		Localizable(true)
		]
		public string DescriptionFilter
		{
			get { return mDescriptionFilter; }
			set { mDescriptionFilter = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The acceptable template name for the search
		/// </summary>
		[
		Localizable(true)
		]
		public string TemplateName
		{
			get { return mTemplateName; }
			set { mTemplateName = value; }
		}
		/// <summary>
		/// Provides a way to search by attributes.
		/// </summary>
		[
		DefaultValue(false),
		Description("Gets or sets the flag indicating if the find event frames by attribute search should be used."),
		Category("AF"),
		Bindable(false),
		Browsable(true)
		]
		public bool FindEventFramesByAttribute
		{
			get { return mFindEventFramesByAttribute; }
			set
			{
				mFindEventFramesByAttribute = value;
				mFindEventFramesByAttributeSetByUser = true;
			}
		}
		/// <summary>
		/// Get/Set for the boolean to search full hierarchy
		/// </summary>
		public bool SearchFullHierarchy
		{
			get { return mSearchFullHierarchy; }
			set { mSearchFullHierarchy = value; }
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Starting time of the search
		/// </summary>
		[
		Localizable(true)
		]
		public string StartTime
		{
			get { return mStartTime; }
			set { mStartTime = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// End time to stop the search
		/// </summary>
		[
		Localizable(true)
		]
		public string EndTime
		{
			get { return mEndTime; }
			set { mEndTime = value; }
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Returns the search type for the search.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Bindable(false), 
		Browsable(false)
		]
		public AFBaseEventFrameCriteria.EventFrameSearchType SearchType
		{
			get
			{
				return mSearchType;
			}
			set
			{
				mSearchType = value;
				// Before load completes the type is only stored. The control is not updated from
				// here.
				if (mOnLoadCompleted)
				{
					if (eventFrameSearchCriteria != null)
					{
						eventFrameSearchCriteria.SearchType = value;
					}
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// SearchMode
		/// </summary>
		public AFSearchMode SearchMode
		{
			get 
			{
				// The criteria control holds the current mode, so each read refreshes the field
				// from it.
				if (eventFrameSearchCriteria != null)
				{
					mSearchMode = eventFrameSearchCriteria.SearchMode;
				}
				return mSearchMode;
			}
			set 
			{
				if (eventFrameSearchCriteria != null)
				{
					eventFrameSearchCriteria.SearchMode = value;
				}
				mSearchMode = value;
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Category of the searched data
		/// </summary>
		[
		Localizable(true)
		]
		public string Category
		{
			get { return mCategory; }
			set { mCategory = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// If multi select is set on the tree view
		/// </summary>
		public bool MultiSelect
		{
			get { return afViewControl.MultiSelect; }
			set { afViewControl.MultiSelect = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The user must select something before leaving the dialog
		/// </summary>
		public bool UserMustSelectBeforeLeaving
		{
			get{ return mUserMustSelectBeforeLeaving; }
			set{ mUserMustSelectBeforeLeaving = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// retrun the entire query, this will remove the entire array above
		/// </summary>
		public bool ReturnEntireQuery
		{
			get { return mbReturnEntireQuery; }
			set { mbReturnEntireQuery = value; }
		}

		#region Search Database
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Perform a query into AF Server database
		/// </summary>
		/// <param name="database">The AF Database.</param>
		public void Search(AFDatabase database)
		{
			AFEventFrameCriteria eventFrameCriteria = null;
			try
			{
				SetWaitCursor(this, true);

				if (database != null)
				{
					Database = database;
				}

				if (Database != null)
				{
					UpdateTextBoxInvoke(txtFoundCount, OSIsoft.AF.UI.Properties.Resources.TITLE_Searching);

					eventFrameCriteria = eventFrameSearchCriteria.EventFrameCriteria;

					// ensures the databases are the same.
					if (eventFrameCriteria.Database != Database)
					{
						eventFrameCriteria.Database = Database;
					}

					AFNamedCollectionList<AFEventFrame> eventFrames = null;

					// NOTE: the check for if the user has set the search criteria is important
					// to ensure the previous behaviour is preserved. In previous iterations of this 
					// control, if this flag was not set it would not search by attributes.
					bool bFindByAttribute = FindEventFramesByAttribute && mFindEventFramesByAttributeSetByUser;

					// Search by attribute value only if the user has specified they want to
					if (!bFindByAttribute || !eventFrameSearchCriteria.SearchByAttributes)
					{
						eventFrames = AFEventFrameSearchCriteria.FindEventFrames(eventFrameCriteria);
					}
					else if (!FindTheEventFramesByAttribute(eventFrameCriteria, out eventFrames))
					{
						// Invalid queries end the search here. The finally block still clears
						// selections, restores the cursor, moves focus to the offending value
						// control and copies TotalCount. The previous results and mbSearchDone
						// stay as they were, and the Cleanup step below is skipped.
						return;
					}

					mEventFrames = eventFrames;
					if (mEventFrames == null)
					{
						mEventFrames = new AFNamedCollectionList<AFEventFrame>(Database);
					}

					int iFound = (EventFrames != null) ? EventFrames.Count : 0;
					string sMessage = null;
					// A total is shown only when some frames were returned and the server reports
					// more. For example, TotalCount 2500 with 1000 returned shows both numbers.
					// TotalCount 800 with 800 returned shows the plain count.
					if (iFound > 0 && eventFrameCriteria.TotalCount > iFound)
					{
						// The attribute-specific wording is used only for an attribute search
						// whose total stayed below MaximumQueryCount.
						if (eventFrameCriteria.TotalCount >= eventFrameCriteria.MaximumQueryCount || !bFindByAttribute)
						{
							sMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.FMT_FoundCountAndTotal, eventFrameCriteria.TotalCount, OSIsoft.AF.UI.Properties.Resources.IDENTITY_EventFrames, iFound);
						}
						else
						{
							sMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.FMT_FoundCountAndTotalByAttributes, eventFrameCriteria.TotalCount, OSIsoft.AF.UI.Properties.Resources.IDENTITY_EventFrames, iFound);
						}
					}
					else
					{
						sMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.FMT_FoundCount, iFound, OSIsoft.AF.UI.Properties.Resources.IDENTITY_EventFrames);
					}
					UpdateTextBoxInvoke(txtFoundCount, sMessage);

					RebuildList();

					mbSearchDone = true;
				}
			}
				// Display the error and show it in the found count
			catch (System.Exception ex)
			{
				DisplayErrorMessage(null, ex);
				UpdateTextBoxInvoke(txtFoundCount, ex.Message);
			}
			finally
			{
				ClearSelections(afViewControl);
				SetWaitCursor(this, false);
				if (mCurrentFocus != null)
				{
					mCurrentFocus.Focus();
					mCurrentFocus = null;
				}
				if (eventFrameCriteria != null)
				{
					// The total is kept even when the search throws. The TotalCount getter feeds
					// it back into the criteria on the next read.
					mTotalCount = eventFrameCriteria.TotalCount;
				}
			}

			// Inside ShowDialog, EndShowDialog does the cleanup. A Search call made without the
			// dialog shown has to do it itself.
			if (!mbShowDialogCalled)
			{
				Cleanup();
			}
		}

		/// <summary>
		/// This method will validate the attribute value queries and then search the event frames by attribute
		/// </summary>
		/// <param name="criteria">The event frame criteria to use.</param>
		/// <param name="eventFrames">The event frames found.</param>
		/// <returns>False if a query is invalid, true otherwise.</returns>
		private bool FindTheEventFramesByAttribute(AFEventFrameCriteria criteria, out AFNamedCollectionList<AFEventFrame> eventFrames)
		{
			// Initiialize the output parameter.
			eventFrames = new AFNamedCollectionList<AFEventFrame>();
			// This is reset so a focus target left over from an earlier failed validation is not
			// used again.
			mCurrentFocus = null;

			try
			{
				if (criteria == null)
				{
					// A null criteria counts as success with an empty list.
					return true;
				}

				List<AFAttributeValueQuery> queries = new List<AFAttributeValueQuery>();
				mAttributeValueQueries = criteria.AttributeValueQueries;

				// Null or empty query arrays skip validation and go straight to the attribute
				// search.
				if (mAttributeValueQueries != null && mAttributeValueQueries.Length > 0)
				{
					string errMsg = null;
					AFAttributeValueQuery invalidQuery = default(AFAttributeValueQuery);
					// validate queries
					if (!AFSearchOperationCtrl.ValidQueries(mAttributeValueQueries, ref errMsg, out queries, out invalidQuery))
					{
						errMsg = String.Format(Properties.Resources.ERR_InvalidQueryValue, invalidQuery.AttributeTemplate.Name);
						DisplayErrorMessage(null, errMsg);

						// take the focus to the nearest value control
						mCurrentFocus = eventFrameSearchCriteria.GetValueControl(invalidQuery);
						UpdateTextBoxInvoke(txtFoundCount, errMsg);

						return false;
					}
				}

				eventFrames = criteria.FindEventFramesByAttribute() as AFNamedCollectionList<AFEventFrame>;
				if (eventFrames == null)
				{
					eventFrames = new AFNamedCollectionList<AFEventFrame>();
				}
			}
			
			catch (Exception)
			{
			}
			// This also returns true after an exception in the search. eventFrames then holds
			// whatever was assigned last, which starts as the empty list.
			return true;
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Determine if the criteria is a valid event frame criteria
		/// </summary>
		/// <returns class="EventFrameSearchDialog" autogen='true'>true if the criteria is valid</returns>
		private bool ValidCriteria()
		{
			return eventFrameSearchCriteria.ValidCriteria();
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Rebuild the list with the search results
		/// </summary>
		private void RebuildList()
		{
			try
			{
				afViewControl.AFSetObject(EventFrames, Database, null, null);
			}
				// Have to catch exceptions so that the window can be displayed.
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Set the controls state for the search
		/// </summary>
		/// <param name="bBlockForThread">blocking is needed for the search to be done</param>
		private void SetThreadState(bool bBlockForThread)
		{
			// To block for a thread - disable almost everything
			if (bBlockForThread)
			{
				Cursor = Cursors.WaitCursor;
				btnOK.Enabled = false;
				btnClose.Enabled = false;
				btnSearch.Enabled = false;
				eventFrameSearchCriteria.ReadOnly = true;
				PISystemEnableChange(false);
				DatabaseEnableChange(false);
				txtMaximumQueryCount.ReadOnly = true;
			}
			else
			{
				Cursor = Cursors.Default;
				// Set Search button state - true if it can be hit
				btnSearch.Enabled = true;
				// After a search, Enter runs Search again instead of OK.
				AcceptButton = btnSearch;
				btnOK.Enabled = true;
				btnClose.Enabled = true;
				eventFrameSearchCriteria.ReadOnly = false;
				// Pickers return to the caller's chosen enable state rather than simply to
				// enabled.
				PISystemEnableChange(this.EnablePISystem);
				DatabaseEnableChange(this.EnableDatabase);
				txtMaximumQueryCount.ReadOnly = false;
			}
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Do the search 
		/// </summary>
		/// <param name="sender">The object which sent the event</param>
		/// <param name="e">The event which was passed</param>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// do not perform the search if the critera is bad
			if (!ValidCriteria())
			{
				return;
			}

			try
			{
				Cursor = Cursors.WaitCursor;
				SetThreadState(true);
				Search(Database);		// Preform the search.
			}
			finally
			{
				Cursor = Cursors.Default;
				SetThreadState(false);
			}

			// If nothing is found, display a dialog box that tell them so.
			if (EventFrames.Count == 0)
			{
				DrawingHelper.DisplayErrorMessage(this,
					Properties.Resources.TITLE_SearchResults,
					null,
					Properties.Resources.ERR_NoDataMatchingSearchCriteria);
			}

			Cursor = Cursors.Default;
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Validate the OK button is only enabled when there is data selected
		/// </summary>
		private void CheckOKEnable()
		{
			bool bAllow = true;
			// If we are requiring a selection to leave then allow it only if there is a selection
			if (UserMustSelectBeforeLeaving)
			{
				// When a selection is required, OK is enabled only while the list has one.
				bAllow = (afViewControl.AFSelection != null);
			}

			btnOK.Enabled = bAllow;
		}

		/// <summary>
		/// Since search can be done in more than one place, this flag indicates that search was done on OK btn press.
		/// </summary>
		protected bool SearchDoneOnOKPress
		{
			get { return mSearchDoneOnOKPress; }
			set { mSearchDoneOnOKPress = value; }
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The OK button press handling
		/// </summary>
		/// <param name="sender">The object which sent the event</param>
		/// <param name="e">The event which was passed</param>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// With no current search and valid criteria, OK searches only if the user changed a
			// field, the results panel is shown, or the whole query is to be returned. Otherwise
			// it closes without searching. Invalid criteria keep the dialog open.
			if (!mbSearchDone)
			{
				if (ValidCriteria())
				{
					if (mUserUpdatedField || searchPanel.Visible || ReturnEntireQuery)
					{
						Search(Database);
						// This flag tells EndShowDialog to keep the search result instead of
						// replacing it with the selection.
						SearchDoneOnOKPress = true;
					}
				}
				else
				{
					return;
				}
			}

			DialogResult = DialogResult.OK;
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The selection for the AF Server has changed.
		/// </summary>
		/// <param name="sender">The object which sent the event</param>
		/// <param name="e">The event which was passed</param>
		private void afSystemPicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
		{
			UpdatePISystem(afSystemPicker.PISystem, false);
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Update the database and tool strip status label
		/// </summary>
		protected override void UpdateDialog()
		{
			base.UpdateDialog();
			if (Database == null)
			{
				Database = afDatabasePicker.AFDatabase;
			}
			else
			{
				afDatabasePicker.AFDatabase = Database;
			}
			if (Database != null)
			{
				afSystemPicker.PISystem = Database.PISystem;
			}

			InitializeAFControls();

			// set the event frame filter
			AFEventFrameCriteria eventFrameCriteria = mEventFrameCriteria;

			if (eventFrameCriteria == null)
			{
				eventFrameCriteria = EventFrameCriteria;
			}

			// Update the event frame filter
			if (eventFrameCriteria != null)
			{
				eventFrameSearchCriteria.EventFrameCriteria = eventFrameCriteria;
			}
			if (eventFrameSearchCriteria.Database != Database)
			{
				eventFrameSearchCriteria.Database = Database;
			}

			// Display the first one that is enabled
			eventFrameSearchCriteria.ActiveControl = eventFrameSearchCriteria.txtStartTime;

			// Only values the caller set explicitly are pushed to the control. Otherwise the
			// restored criteria keeps its own values.
			if (mFindEventFramesByAttributeSetByUser)
			{
				eventFrameSearchCriteria.SearchByAttributes = FindEventFramesByAttribute;
			}

			if (AttributeValueQueriesSetByUser)
			{
				eventFrameSearchCriteria.AttributeValueQueries = AttributeValueQueries;
			}

			RebuildList();

			CheckShowEventFrameCriteriaOnly();

			// data members - separate from vars
			txtMaximumQueryCount.Value = (int) eventFrameSearchCriteria.MaximumQueryCount;

			// Attribute search is offered only for search types that use a time range. The same
			// rule is applied in OnLoad.
			eventFrameSearchCriteria.AllowFindEventFrameByAttributes = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(GetSearchType());
			eventFrameSearchCriteria.UpdateTheFields();
		}

		private AFBaseEventFrameCriteria.EventFrameSearchType GetSearchType()
		{
			AFEventFrameCriteria eventFrameCriteria = EventFrameCriteria;
			if (eventFrameCriteria != null)
			{
				return eventFrameCriteria.SearchType;
			}
			// With no criteria, ActiveBetween is the search type assumed.
			return AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;
		}

		private void CheckShowEventFrameCriteriaOnly()
		{
			// Show only the event frame panel
			if (!ShowEventFrameCriteriaOnly)
			{
				ShowSearch = false;
				ToggleSearchPanel();
				btnShowHide.Visible = false;

				afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewControl_ItemDoubleClick);
			}
			else
			{
				// The default title is used only when the caller has not set one.
				if (OriginalText)
				{
					Text = Properties.Resources.TITLE_EventFrameSearchCriteria;
				}
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Call UpdateDialog only if connection are OK
		/// </summary>
		protected override void SetConnected()
		{
			try
			{
				// OK and Search are enabled only for a connected system. The dialog is still
				// updated when there is none.
				if (PISystem != null)
				{
					if (PISystem.ConnectionInfo.IsConnected)
					{ // server connected, then buttons are ok
						btnOK.Enabled = true;
						btnSearch.Enabled = true;
					}
					else // if server is not connected OK and Search should be disabled
					{
						btnOK.Enabled = false;
						btnSearch.Enabled = false;
					}
				}
				else // incase of null PI System
				{
					btnOK.Enabled = false;
					btnSearch.Enabled = false;
				}

				UpdateDialog();
			}
			catch
			{
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Call Connect() only if update is called for a diff server or if force
		/// update to update the status lamps
		/// </summary>
		/// <param name="afSystem">The server name</param>
		/// <param name="bForceUpdate">the strict arguments to update the dialog always</param>
		protected override void UpdatePISystem(PISystem afSystem, bool bForceUpdate)
		{
			UpdatePISystem(afSystem, bForceUpdate, afSystemPicker, afDatabasePicker);
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// The selection for the database has chacged
		/// </summary>
		/// <param name="sender">The object which sent the event</param>
		/// <param name="e">The event which was passed</param>
		private void afDatabasePicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				Database = afDatabasePicker.AFDatabase;
				if (Database != null)
				{
					PISystem = Database.PISystem;
				}
				UpdateDialog();
			}
				// Have to catch all exceptions so that the cursor is set back.
			catch (Exception)
			{
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Used to capture the expanded height
		/// </summary>
		protected int ExpandedHeight
		{
			get { return mExpandedHeight; }
			set { mExpandedHeight = value; }
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Save the window information
		/// </summary>
		protected override void SaveTheWindowState()
		{
			// if this is set then save the store the window information
			try
			{
				if (SaveWindowState && !AFFormBase.Empty(RegistryKey))
				{
					System.Drawing.Size size = Size;
					// The expanded height is saved in place of the current height, so a dialog
					// closed collapsed still reopens at its expanded size.
					if (ExpandedHeight > 0)
					{
						size = new System.Drawing.Size(Width, ExpandedHeight);
					}
					UserSettings.SavePositionInformation(RegistryKey, Location, size, WindowState);
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Show More / Show Less

		private void ToggleSearchPanel()
		{
			try
			{
				SuspendLayout();
				searchPanel.SuspendLayout();
				ShowSearch = !ShowSearch;
				searchPanel.Visible = ShowSearch;
				UpdatePanels();
			}
			finally
			{
				searchPanel.ResumeLayout();
				ResumeLayout();
			}
		}

		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Show / Hide the advanced settings
		/// </summary>
		/// <param name="sender">The object which sent the event</param>
		/// <param name="e">The event which was passed</param>
		private void btnShowHide_Click(object sender, System.EventArgs e)
		{
			ToggleSearchPanel();
		}

		private void UpdateTitle()
		{
			if (OriginalText)
			{
				if (afViewControl.Visible)
				{
					Text = OSIsoft.AF.UI.Properties.Resources.TITLE_EventFrameSearch;
				}
				else
				{
					Text = OSIsoft.AF.UI.Properties.Resources.TITLE_EventFrameSearchCriteria;
				}
			}
		}
		#endregion

		#region Time and Event Frame Criteria
		/// <summary>
		/// This is the largest AFTime, formatted for the current culture.
		/// </summary>
		internal static string GetMaxTime()
		{
			AFTime af = AFTime.MaxValue;
			return af.ToString(System.Globalization.CultureInfo.CurrentCulture);
		}

		internal static string GetMinTime()
		{
			var af = AFTime.MinValue;
			return af.ToString(System.Globalization.CultureInfo.CurrentCulture);
		}
		#endregion

		#region Criteria Changed
		private void eventFrameSearchCriteria_CriteriaChanged(object sender, EventArgs e)
		{
			EventFrameCriteria = eventFrameSearchCriteria.EventFrameCriteria;
			mbSearchDone = false;
			mUserUpdatedField = true;
		}
		#endregion

		private void txtMaximumQueryCount_ValueChanged(object sender, EventArgs e)
		{
			// A value of zero or less typed here leaves MaximumQueryCount unchanged.
			MaximumQueryCount = txtMaximumQueryCount.Value;
		}

		#region Help
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Provides an Override to capture the F1 and launch the help file in a 
		/// read-only mode
		/// </summary>
		/// <param name="hevent">The help event</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (hevent.Handled)
			{
				return;
			}
			AFHelp.ShowHelpTopic("AF.chm", "GUID-14891636-159E-4917-96B2-03B28ADE630E.html");
			hevent.Handled = true;
		}
		#endregion

		private void afViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
		{
			CheckOKEnable();
		}


		/// <summary>
		/// Restore the defaults
		/// </summary>
		private void RestoreDefaults()
		{
			MaximumQueryCount = kDefaultMaximumQueryCount;
			Category = kDefaultCategory;
			NameFilter = kDefaultNameFilter;
			DescriptionFilter = kDefaultDescriptionFilter;
			StartTime = kStartTime;
			EndTime = kEndTime;
			SearchFullHierarchy = kDefaultSearchFullHierarchy;
			if (EventFrameCriteria != null)
			{
				EventFrameCriteria.SearchRoot = kDefaultSearchRoot;
			}
			TemplateName = kDefaultTemplateName;
			SearchMode = kDefaultSearchMode;
			SearchType = AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore;
            AFStartTimeString = TransferSearchDialog.GetMaxTime();
            // SearchUsingMaxCount = false already turns the time range on. The next line repeats
            // it and also sets ForwardFromStartTime.
            SearchUsingMaxCount = kDefaultSearchUsingMaxCount;
            SearchUsingTimeRange = kDefaultSearchUsingTimeRange;

			// Three default entries, matching the maximum of 3 stated on AttributeValueQueries.
			// Setting them through the property marks them as user-set, so UpdateDialog pushes
			// them into the control.
			AttributeValueQueries = new AFAttributeValueQuery[3];	// default constructor will return a query with an empty value (result of of viewing the attribute value queries saved in the registry).
			// The field is set directly, so whether FindEventFramesByAttribute counts as user-set
			// is unchanged.
			mFindEventFramesByAttribute = kDefaultFindEventFramesByAttribute;
			// UpdateDialog copies the restored values into the controls. The count box is then
			// refreshed from the control afterwards.
			UpdateDialog();
			if (eventFrameSearchCriteria != null)
			{
				txtMaximumQueryCount.Value = (int)eventFrameSearchCriteria.MaximumQueryCount;
			}
		}
		/// <summary class="EventFrameSearchDialog" autogen='true'>
		/// Restore all Advanced Search Criteria to default
		/// </summary>
		/// <param name="sender">The object which sent the event</param>
		/// <param name="e">The event which was passed</param>
		private void btnRestoreDefaults_Click(object sender, EventArgs e)
		{
			RestoreDefaults();
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label11;
		private PISystemPicker afSystemPicker;
		private AFDatabasePicker afDatabasePicker;
		private System.Windows.Forms.Label label10;
		private AFIntegerTextBoxCtrl txtMaximumQueryCount;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel searchPanel;
		private System.Windows.Forms.TextBox txtFoundCount;
		private AFViewControl afViewControl;
		private System.Windows.Forms.Button btnSearch;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnShowHide;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnClose;
		private AFEventFrameSearchCriteria eventFrameSearchCriteria;
		private System.Windows.Forms.ContextMenu contextMenuTimeHelp;
		private System.Windows.Forms.MenuItem menuItemTimeCurrent;
		private System.Windows.Forms.MenuItem menuItemTimeToday;
		private System.Windows.Forms.MenuItem menuItemTimeYesterday;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItemTimePast;
		private System.Windows.Forms.MenuItem menuItemTimeFuture;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItemTimeDay;
		private System.Windows.Forms.MenuItem menuItemTimeHour;
		private System.Windows.Forms.MenuItem menuItemMinute;
		private System.Windows.Forms.MenuItem menuItemTimeSecond;
		private System.Windows.Forms.ImageList imageListDate;
		private System.Windows.Forms.ToolTip toolTip;
		private AFButton btnRestoreDefaults;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventFrameSearchDialog));
			this.label11 = new System.Windows.Forms.Label();
			this.afSystemPicker = new PISystemPicker();
			this.afDatabasePicker = new AFDatabasePicker();
			this.label10 = new System.Windows.Forms.Label();
			this.txtMaximumQueryCount = new AFIntegerTextBoxCtrl();
			this.label2 = new System.Windows.Forms.Label();
			this.searchPanel = new System.Windows.Forms.Panel();
			this.btnSearch = new System.Windows.Forms.Button();
			this.txtFoundCount = new System.Windows.Forms.TextBox();
			this.afViewControl = new AFViewControl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.btnShowHide = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.eventFrameSearchCriteria = new AFEventFrameSearchCriteria();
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
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.btnRestoreDefaults = new AFButton();
			this.searchPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// afSystemPicker
			// 
			resources.ApplyResources(this.afSystemPicker, "afSystemPicker");
			this.afSystemPicker.Cursor = System.Windows.Forms.Cursors.Default;
			this.afSystemPicker.EnableNavigation = false;
			this.afSystemPicker.LoginPromptSetting = PISystemPicker.LoginPromptSettingOptions.Default;
			this.afSystemPicker.Name = "afSystemPicker";
			this.afSystemPicker.ShowBegin = false;
			this.afSystemPicker.ShowDelete = false;
			this.afSystemPicker.ShowEnd = false;
			this.afSystemPicker.ShowFind = false;
			this.afSystemPicker.ShowNavigation = false;
			this.afSystemPicker.ShowNew = false;
			this.afSystemPicker.ShowNext = false;
			this.afSystemPicker.ShowPrevious = false;
			this.afSystemPicker.SelectionCommitted += new SelectionCommittedEventHandler(this.afSystemPicker_SelectionCommitted);
			// 
			// afDatabasePicker
			// 
			resources.ApplyResources(this.afDatabasePicker, "afDatabasePicker");
			this.afDatabasePicker.EnableNavigation = false;
			this.afDatabasePicker.Name = "afDatabasePicker";
			this.afDatabasePicker.ShowBegin = false;
			this.afDatabasePicker.ShowDelete = false;
			this.afDatabasePicker.ShowEnd = false;
			this.afDatabasePicker.ShowFind = false;
			this.afDatabasePicker.ShowNavigation = false;
			this.afDatabasePicker.ShowNew = false;
			this.afDatabasePicker.ShowNext = false;
			this.afDatabasePicker.ShowPrevious = false;
			this.afDatabasePicker.SelectionCommitted += new SelectionCommittedEventHandler(this.afDatabasePicker_SelectionCommitted);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// txtMaximumQueryCount
			// 
			resources.ApplyResources(this.txtMaximumQueryCount, "txtMaximumQueryCount");
			this.txtMaximumQueryCount.DefaultInteger = kDefaultMaximumQueryCount;
			this.txtMaximumQueryCount.Name = "txtMaximumQueryCount";
			this.txtMaximumQueryCount.Value = kDefaultMaximumQueryCount;
			this.txtMaximumQueryCount.ValueChanged += new AFIntegerTextBoxCtrl.ValueChangeEventHandler(this.txtMaximumQueryCount_ValueChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// searchPanel
			// 
			resources.ApplyResources(this.searchPanel, "searchPanel");
			this.searchPanel.Controls.Add(this.btnSearch);
			this.searchPanel.Controls.Add(this.txtFoundCount);
			this.searchPanel.Controls.Add(this.afViewControl);
			this.searchPanel.Controls.Add(this.panel1);
			this.searchPanel.Controls.Add(this.label4);
			this.searchPanel.Name = "searchPanel";
			// 
			// btnSearch
			// 
			resources.ApplyResources(this.btnSearch, "btnSearch");
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// txtFoundCount
			// 
			resources.ApplyResources(this.txtFoundCount, "txtFoundCount");
			this.txtFoundCount.Name = "txtFoundCount";
			this.txtFoundCount.ReadOnly = true;
			this.txtFoundCount.TabStop = false;
			// 
			// afViewControl
			// 
			resources.ApplyResources(this.afViewControl, "afViewControl");
			this.afViewControl.BackColor = System.Drawing.Color.Transparent;
			this.afViewControl.DisplayPathLabel = false;
			this.afViewControl.HelpContext = 0L;
			this.afViewControl.Name = "afViewControl";
			this.afViewControl.ItemSelected += new ItemSelectedEventHandler(this.afViewControl_ItemSelected);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Name = "panel1";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// btnShowHide
			// 
			resources.ApplyResources(this.btnShowHide, "btnShowHide");
			this.btnShowHide.Name = "btnShowHide";
			this.btnShowHide.UseVisualStyleBackColor = true;
			this.btnShowHide.Click += new System.EventHandler(this.btnShowHide_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.CausesValidation = false;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			// 
			// eventFrameSearchCriteria
			// 
			resources.ApplyResources(this.eventFrameSearchCriteria, "eventFrameSearchCriteria");
			this.eventFrameSearchCriteria.Name = "eventFrameSearchCriteria";
			this.eventFrameSearchCriteria.ReadOnly = true;
			this.eventFrameSearchCriteria.SearchMode = AFSearchMode.Overlapped;
			this.eventFrameSearchCriteria.SearchRoot = null;
			this.eventFrameSearchCriteria.CriteriaChanged += new AFEventFrameSearchCriteria.CriteriaChangedEventHandler(this.eventFrameSearchCriteria_CriteriaChanged);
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
			// btnRestoreDefaults
			// 
			resources.ApplyResources(this.btnRestoreDefaults, "btnRestoreDefaults");
			this.btnRestoreDefaults.Name = "btnRestoreDefaults";
			this.toolTip.SetToolTip(this.btnRestoreDefaults, resources.GetString("btnRestoreDefaults.ToolTip"));
			this.btnRestoreDefaults.UseVisualStyleBackColor = true;
			this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
			// 
			// EventFrameSearchDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.btnShowHide);
			this.Controls.Add(this.btnRestoreDefaults);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.txtMaximumQueryCount);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.searchPanel);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.afSystemPicker);
			this.Controls.Add(this.afDatabasePicker);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.eventFrameSearchCriteria);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EventFrameSearchDialog";
			this.searchPanel.ResumeLayout(false);
			this.searchPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
