/*
 * Implements a modal WinForms dialog that searches an AF database for transfers and hands back
 * either the selected transfers or the whole result list. A caller can set properties such as
 * TransferCriteria, Database, Source or MaximumQueryCount, or pass a database to ShowDialog.
 * InitializeShowDialog then reaches SetConnected and UpdateDialog, which sync the system and
 * database pickers and push a criteria object into the embedded AFTransferSearchCriteria control.
 * Search runs AFTransferSearchCriteria.FindTransfers and loads the result into afViewControl, and
 * EndShowDialog turns the OK outcome into the Transfers list. The mbSearchDone flag is cleared by
 * control and criteria changes and decides whether OK searches first. The mIgnoreUserSet counter
 * separates programmatic Source/Destination writes from a caller's writes, and layout work is
 * deferred through flags that HandlePostProcessEvent consumes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using System.Globalization;
using System.Threading;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This dialog is used to allow the user to search for and select transfers.
    /// </summary>
    public class TransferSearchDialog : AFDialogForm
    {
        #region AF3.0 UI Update
        // The key used in the registry to save/restore the last settings used for this
        // search.
        private const string ksTransferSearchDialogPath = "TransferSearchDialog";

        #endregion AF3.0 UI Update

        #region Private Variables
        // New defaults
        private static readonly string	kDefaultNameFilter = string.Empty;
        /// <summary>
        /// Empty-string defaults; RestoreDefaults writes these back through the public properties,
        /// so every restored text filter ends up as an empty string.
        /// </summary>
        private static readonly string	kDefaultAFStartTimeString = string.Empty;
        private static readonly string	kDefaultTemplateName = string.Empty;
        private static readonly string	kDefaultOriginalText = string.Empty;
        private static readonly string  kDefaultCategory = string.Empty;
        /// <summary>
        /// Null source and destination defaults; when RestoreDefaults assigns them through the
        /// Source/Destination setters outside any mIgnoreUserSet section, the dialog records them
        /// as caller choices.
        /// </summary>
        private static readonly AFElement kDefaultSource = null;
        private static readonly AFElement kDefaultDestination = null;
        /// <summary>
        /// Search type that RestoreDefaults puts back into SearchType, and through it into the
        /// criteria control once OnLoad has finished.
        /// </summary>
        private static readonly AFBaseEventFrameCriteria.EventFrameSearchType mDefaultSearchType = AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;
        /// <summary>
        /// Backing field for NameFilter, copied into the criteria on every read of
        /// TransferCriteria.
        /// </summary>
        private string                  mNameFilter = kDefaultNameFilter;
        /// <summary>
        /// Starts from the relative time expressions below: thirty days before now to one day after
        /// now, in AF time syntax where * is the current time.
        /// </summary>
        private string                  mStartTime = kStartTime;
        private string                  mEndTime = kEndTime;
        /// <summary>
        /// Cached copy of the criteria control's mode; the SearchMode getter refreshes it from that
        /// control whenever the control exists.
        /// </summary>
        private AFSearchMode            mSearchMode = kDefaultSearchMode;
        /// <summary>
        /// Copied into the criteria's AFStartTimeString; RestoreDefaults sets it to the
        /// culture-formatted AFTime.MaxValue string rather than this empty default.
        /// </summary>
        protected string                mAFStartTimeString = kDefaultAFStartTimeString;
        /// <summary>
        /// Template filter passed through to the criteria object; the dialog itself never
        /// interprets it.
        /// </summary>
        protected string                mTemplateName = kDefaultTemplateName;
        /// <summary>
        /// To hold the window text from the subclass, if it was set.
        /// </summary>
        protected string                mOriginalText = kDefaultOriginalText;
        /// <summary>
        /// Category filter, copied into the criteria on every TransferCriteria read and taken back
        /// from it on every TransferCriteria assignment.
        /// </summary>
        protected string                mCategory = kDefaultCategory;

        /// <summary>
        /// Declared below the fields that use it, which works because constants are compile-time
        /// values and have no initialization order.
        /// </summary>
        private const string kStartTime = "*-30d";
        private const string kEndTime = "*+1d";
        /// <summary>
        /// Serves as the designer default for MaximumQueryCount and the text box; RestoreDefaults
        /// uses UserSettings.MaximumQueryCount instead of this value.
        /// </summary>
        private const int kDefaultMaximumQueryCount = 1000;
        /// <summary>
        /// Also assigned to the criteria control's SearchMode in InitializeComponent, so the
        /// control and mSearchMode start out equal.
        /// </summary>
        private const AFSearchMode kDefaultSearchMode = AFSearchMode.StartInclusive;
        /// <summary>
        /// These two defaults are opposites because the SearchUsingMaxCount and
        /// SearchUsingTimeRange setters always keep their fields opposite.
        /// </summary>
        protected const bool kDefaultSearchUsingMaxCount = false;
        protected const bool kDefaultSearchUsingTimeRange = true;
        /// <summary>
        /// Only positive values ever reach this field; the MaximumQueryCount setter drops zero and
        /// negatives.
        /// </summary>
        protected int mMaximumQueryCount = kDefaultMaximumQueryCount;
        /// <summary>
        /// Stays null until Transfers is read, a search runs or OK builds a selection; the Database
        /// setter can set it back to null so the next read creates an empty list for the new
        /// database.
        /// </summary>
        private AFNamedCollectionList<AFTransfer> mTransfers = null;
        /// <summary>
        /// Caller-visible source element; the TransferCriteria getter may fill it from the
        /// criteria's saved source when both source and destination are null.
        /// </summary>
        protected AFElement mSource = kDefaultSource;
        protected AFElement mDestination = kDefaultDestination;
        /// <summary>
        /// Remembered enable states; SetThreadState disables both pickers during a search and
        /// afterwards restores them from these values, not simply to enabled.
        /// </summary>
        private bool mbPISystemEnabled = true;
        private bool mbDatabaseEnabled = true;
        protected bool mSearchUsingTimeRange = kDefaultSearchUsingTimeRange;
        protected bool mSearchUsingMaxCount = kDefaultSearchUsingMaxCount;
        /// <summary>
        /// When true, EndShowDialog leaves Transfers holding the full search result instead of
        /// replacing it with the list-view selection.
        /// </summary>
        private bool mbReturnEntireQuery = false;
        /// <summary>
        /// Read by CheckShowTransferCriteriaOnly: true keeps the show/hide button and only retitles
        /// the window; false opens the results panel for good.
        /// </summary>
        protected bool mShowTransferCriteriaOnly = true;
        /// <summary>
        /// True after Search finds results for a database or after Transfers is assigned; cleared
        /// by InitializeShowDialog, relevant child-control changes and CriteriaChanged. btnOK_Click
        /// searches first only while it is false.
        /// </summary>
        private bool mbSearchDone = false;
        protected int mMaxCount = 30;

        #region AF3.0 UI Update
        /// <summary>
        /// True from InitializeShowDialog until EndShowDialog; Search calls Cleanup itself only
        /// when it runs outside that window, since EndShowDialog cleans up when the dialog closes.
        /// </summary>
        private bool mbShowDialogCalled = false;
        #endregion AF3.0 UI Update

        // For Transfers we see if the search has a forward Time Filter
        protected bool mForward = false;
        /// <summary>
        /// None means no direction chosen yet; UpdateEventFrameSearchMode replaces only None, so an
        /// explicit value set by a caller is never overwritten.
        /// </summary>
        protected AFEventFrameSearchMode mEventFrameSearchMode = AFEventFrameSearchMode.None;

        /// <summary>
        /// Show AF Trait Selection Search Criteria on startup.
        /// </summary>
        protected bool mShowSearch = false;
        /// <summary>
        /// Read once the window handle exists; false removes the result list's context menu strip.
        /// </summary>
        private bool mEnableListContextMenu = true;

        /// <summary>
        /// Designer height of searchPanel, captured in the constructor before any resizing;
        /// UpdatePanel uses it as the panel's baseline when computing a minimum window height.
        /// </summary>
        protected int mMinimumPanelHeight;
        /// <summary>
        /// Vertical gap between the bottom of searchPanel and the top of btnOK, kept when
        /// AdjustWindowHeight stretches the panel.
        /// </summary>
        protected int mPanelBottomDifference;
        /// <summary>
        /// Window height with the search panel open; saved to the registry in place of the current
        /// height, so a collapsed window reopens at its expanded size.
        /// </summary>
        protected int mExpandedHeight;
        /// <summary>
        /// Space kept below the OK button, never less than kMinimumBottomBorder.
        /// </summary>
        protected int mBottomBorder;
        /// <summary>
        /// Holds a clone of whatever criteria was assigned; the TransferCriteria getter overwrites
        /// its fields from the dialog properties on each read.
        /// </summary>
        protected AFTransferCriteria mTransferCriteria;
        /// <summary>
        /// Minimum pixel margin under the bottom buttons and to the right of btnShowHide.
        /// </summary>
        private const int kMinimumBottomBorder = 15;

        #endregion
        // Extra window height: outer window height - client area height:
        private int mOuterWindowHeight;

        /// <summary>
        /// Set through RelocateTheOKCancelButton; setting it true schedules a post-process event,
        /// and HandlePostProcessEvent clears it and moves the buttons.
        /// </summary>
        private bool mRelocateOKButton;
        /// <summary>
        /// Set through UpdateThePanels; handled the same deferred way as the button flag, and
        /// panels are handled before buttons.
        /// </summary>
        private bool mUpdateThePanels;
        
        /// <summary>
        /// Makes the picker-height scaling in AdjustTheControlsForLocalization happen once; without
        /// it every localization pass would scale the already scaled heights again.
        /// </summary>
        private bool scaled = false;

        /// <summary>
        /// Controls whose changes do not invalidate a search, because they change as a result of a
        /// search; built lazily on the first relevant ChildControlChanged call.
        /// </summary>
        private System.Collections.Generic.List<System.Windows.Forms.Control> mIgnoreChildControlChanges;
        /// <summary>
        /// Set at the end of OnLoad; until then the Database setter does not reload the view, and
        /// SearchType is not pushed into the criteria control.
        /// </summary>
        private bool mOnLoadCompleted = false;
        /// <summary>
        /// Nesting counter rather than a bool: each section increments it and decrements it in
        /// finally, so inner sections do not end the suppression of an outer one. While it is above
        /// zero, Source and Destination writes are not recorded as caller choices.
        /// </summary>
        private int mIgnoreUserSet = 0;
        /// <summary>
        /// Once true, the TransferCriteria getter stops copying the criteria's restored source into
        /// Source.
        /// </summary>
        private bool mUserSetSource = false;
        private bool mUserSetDestination = false;
        /// <summary>
        /// Backing field for SearchType; the TransferCriteria getter copies it into the criteria
        /// with UseEventFrameSearchType forced on.
        /// </summary>
        private AFBaseEventFrameCriteria.EventFrameSearchType mSearchType;
        /// <summary>
        /// Set when btnOK_Click had to run the search itself; EndShowDialog then keeps the full
        /// result instead of the selection, since nothing could have been selected yet.
        /// </summary>
        private bool mSearchDoneOnOKPress = false;
        #region Windows Form Designer generated code
            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.Button btnSearch;
            private System.Windows.Forms.Button btnClose;
            private System.Windows.Forms.Button btnOK;
            private System.Windows.Forms.Panel panel1;
            private System.Windows.Forms.ImageList imageListDate;
            private System.Windows.Forms.Label label4;
            private System.Windows.Forms.MenuItem menuItem10;
            private System.Windows.Forms.MenuItem menuItem11;
            private System.Windows.Forms.ContextMenu contextMenuTimeHelp;
            private System.Windows.Forms.MenuItem menuItemTimeCurrent;
            private System.Windows.Forms.MenuItem menuItemTimeToday;
            private System.Windows.Forms.MenuItem menuItemTimeYesterday;
            private System.Windows.Forms.MenuItem menuItemTimePast;
            private System.Windows.Forms.MenuItem menuItemTimeFuture;
            private System.Windows.Forms.MenuItem menuItemTimeDay;
            private System.Windows.Forms.MenuItem menuItemTimeHour;
            private System.Windows.Forms.MenuItem menuItemMinute;
            private System.Windows.Forms.MenuItem menuItemTimeSecond;
            private PISystemPicker afSystemPicker;
            private System.Windows.Forms.Label label10;
            private AFDatabasePicker afDatabasePicker;
            private System.Windows.Forms.Label label11;
            private System.Windows.Forms.Button btnShowHide;
            /// <summary>
            /// Container for the search button, results view and found-count box; shown or hidden
            /// as a unit by ShowSearch.
            /// </summary>
            private System.Windows.Forms.Panel searchPanel;
            /// <summary>
            /// Result list; Search and ReloadViewControl load Transfers into it, and its
            /// AFSelection is read on OK.
            /// </summary>
            private AFViewControl afViewControl;
            private AFIntegerTextBoxCtrl txtMaximumQueryCount;
            private System.Windows.Forms.Label label2;
            /// <summary>
            /// Read-only status box showing "searching", the found count or an exception message.
            /// </summary>
            private System.Windows.Forms.TextBox txtFoundCount;
            /// <summary>
            /// Embedded editor that owns the live criteria; the dialog pulls its TransferCriteria
            /// on search, on OK and on CriteriaChanged.
            /// </summary>
            private AFTransferSearchCriteria transferSearchCriteria;
            private AFButton btnRestoreDefaults;
            private System.Windows.Forms.ToolTip toolTip;
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// TransferSearchDialog class constructor
        /// </summary>
        public TransferSearchDialog() : base()
        {
            // InitializeComponent will fill in the member variables we hold on to for the controls we need throughout the life of the dialog.
            //
            InitializeComponent();

            // Create and initialize View control
            //
            afViewControl.GridRegistryLocation = this.Name;
            // View-control options set in code before any data is bound in OnLoad.
            afViewControl.DoNotApplyGridPaging = true;
            afViewControl.DisallowEmptyListLinks = true;
            afViewControl.InSearchDialog = true;

            // Measured from the designer layout before any code resizes the panel, so the gap
            // reflects the intended spacing.
            PanelBottomDifference = btnOK.Top - searchPanel.Bottom;
            mMinimumPanelHeight = searchPanel.Height;

            #region AF3.0 UI Update

            // Registry key set before OriginalText and the size measurements below are captured.
            SetDefaultRegistryKey();

            #endregion AF3.0 UI Update

            // Captures the resource-applied title so CheckShowTransferCriteriaOnly can tell
            // whether a caller has since changed Text.
            OriginalText = this.Text;
            // Attached here rather than in InitializeComponent; the handler ignores events until
            // the handle exists and Initializing is false.
            searchPanel.VisibleChanged += new System.EventHandler(searchPanel_VisibleChanged);
            // Non-client height (title bar and borders); for example Height 500 and
            // ClientSize.Height 461 give 39, added to client heights when computing window
            // minimums.
            mOuterWindowHeight = this.Height - this.ClientSize.Height;
            // Space under OK plus the gap between btnShowHide and searchPanel; for example client
            // height 461, btnOK.Bottom 440 and a 6-pixel gap give 27, and Math.Max(15, 27) keeps
            // 27.
            mBottomBorder = Math.Max(kMinimumBottomBorder, this.ClientSize.Height - btnOK.Bottom + (searchPanel.Top - btnShowHide.Bottom));

            // label2 sits outside the normal layout pass; PriorToRelayOutLabelsAndControls gives
            // it its own label column.
            AddExcludedFromLayoutAdjustmentControl(label2);

            // Set once here, before the criteria control is filled in UpdateDialog.
            transferSearchCriteria.IncludeFullSearchChoices = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns TRUE if the Search has been done (e.g. transfers are available in the property 
        /// Transfers for ItemPicker).
        /// </summary>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SearchDone 
        {
            get 
            { 
                // Not reset when results are cleared by ClearList; only the members listed on
                // mbSearchDone change it.
                return mbSearchDone;
            }
        }

        #region Auto Layout of Labels and Controls

        /// <summary>
        /// Runs before each relayout and makes sure label2 has a label column of its own; the check
        /// stops a second column being added on later passes, and any exception is swallowed so
        /// layout cannot stop the dialog.
        /// </summary>
        protected override void PriorToRelayOutLabelsAndControls()
        {
            base.PriorToRelayOutLabelsAndControls();
            // We know the entire window is going to scroll vertically when the bottom buttons go below the visual area for 
            // the window that is visible.
            try
            {
                if (!this.LabelColumnsContainLabel(label2))
                {
                    this.AddNewLabelColumn(label2);
                }
            }
            catch(System.Exception)
            {
            }
        }

        /// <summary>
        /// Get whether to finish the window size adjustment
        /// </summary>
        private bool FinishAdjustment { get; set; }

        /// <summary>
        /// Get/Set whether to relocate the OK and Cancel buttons after the next windows message pump completes.
        /// </summary>
        protected bool RelocateTheOKCancelButton
        {
            // Getter only reports the pending flag; it does not trigger any work.
            get
            {
                return mRelocateOKButton;
            }
            set
            {
                // Only a true value schedules the post-process event; setting false just cancels
                // work not yet done.
                mRelocateOKButton = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Get/Set whether to update the panels
        /// </summary>
        protected bool UpdateThePanels
        {
            get
            {
                return mUpdateThePanels;
            }
            set
            {
                // Same pattern as RelocateTheOKCancelButton: true stores the flag and schedules a
                // post-process event.
                mUpdateThePanels = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Puts OK, Close and Restore Defaults on one row 15 pixels above the usable bottom. With a
        /// 400-pixel client area, no auto scroll and a 23-pixel button, the row sits at 400 - 23 -
        /// 15 = 362; with AutoScroll and an AutoScrollMinSize height of 520 it sits at 482.
        /// </summary>
        private void RelocateOKCancelButtons()
        {
            try
            {
                int buttonTop = this.ClientSize.Height;

                if (this.AutoScroll)
                {
                    // If the window is auto scrolling, use the autoscroll height if larger than the client size. This
                    // really tells us where the control should be placed.
                    //
                    buttonTop = Math.Max(buttonTop, this.AutoScrollMinSize.Height);
                }

                // subtract the buttins height and bottom margin.
                //
                int position = buttonTop - btnOK.Height - kMinimumBottomBorder;

                // move the buttons
                //
                btnOK.Top = position;
                btnClose.Top = position;
                btnRestoreDefaults.Top = position;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Flags are cleared before their work runs, because UpdatePanels itself sets
        /// RelocateTheOKCancelButton in its finally block. Running panels first means that request
        /// is seen and handled in this same pass, right after the resize.
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();

            if (this.UpdateThePanels) 
            {
                this.UpdateThePanels = false;
                this.UpdatePanels();
            }

            if (RelocateTheOKCancelButton)
            {
                RelocateTheOKCancelButton = false;
                RelocateOKCancelButtons();
            }
        }

        /// <summary>
        /// AdjustWindowHeight().
        /// </summary>
        private void AdjustWindowHeight()
        {
            // With the search shown, the panel is stretched from under btnShowHide to
            // PanelBottomDifference above OK. For example btnOK.Top 500, btnShowHide.Bottom 120
            // and a gap of 8 give a 372-pixel panel, and the view control fills the panel below
            // its own top, clamped at 0. Only the button text changes when the search is hidden.
            try
            {
                // Layout is suspended on form and panel together and resumed in finally, so one
                // relayout follows all the size changes even if an exception is swallowed.
                this.SuspendLayout();
                searchPanel.SuspendLayout();

                if (ShowSearch)
                {
                    btnShowHide.Text = Properties.Resources.TITLE_HideSearch;

                    searchPanel.Height = btnOK.Top - btnShowHide.Bottom - PanelBottomDifference;
                    afViewControl.Height = Math.Max(0, (searchPanel.ClientSize.Height - afViewControl.Top - 1));
                }
                else
                {
                    btnShowHide.Text = Properties.Resources.TITLE_ShowSearch;
                }

                // Make sure the buttons are the right size for their text.
                //
                CorrectButtonSizes(btnSearch, btnShowHide, true);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                searchPanel.ResumeLayout();
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Minimum width becomes btnShowHide.Right plus 15 when the window is narrower than that
        /// button's right edge; otherwise the passed width is kept. AutoScrollMinSize follows the
        /// minimum only while scrolling, and Height is set last so WinForms clamps it against the
        /// new MinimumSize and MaximumSize.
        /// </summary>
        private void SetMinimumSize(int minimumWidth, int minimumHeight, int height)
        {
            if (this.Width < btnShowHide.Right)
            {
                minimumWidth = btnShowHide.Right + kMinimumBottomBorder;
            }

            if (this.AutoScroll)
            {
                this.AutoScrollMinSize = new System.Drawing.Size(minimumWidth, minimumHeight);
            }

            this.MinimumSize = new System.Drawing.Size(minimumWidth, minimumHeight);
            this.Height = height;
        }

        /// <summary>
        /// Turns AutoScroll on when the window, its minimum width or the requested minimum height
        /// does not fit the rectangle from DrawingHelper.GetScreenRectangle. Turning it off also
        /// resets AutoScrollMinSize, so a stale scroll size cannot bring the scrollbars back.
        /// </summary>
        private void CheckIfAutoScrollNeeded(int minimumHeight)
        {
            System.Drawing.Rectangle totalBounds = DrawingHelper.GetScreenRectangle(this);

            // If the screen is too small for the window, turn on AutoScroll. Otherwise make sure it is off
            // since it is convenient.
            //
            if (totalBounds.Width < this.MinimumSize.Width || totalBounds.Width < this.Width || totalBounds.Height < minimumHeight)
            {
                this.AutoScroll = true;
            }
            else
            {
                this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
                this.AutoScroll = false;
            }
        }

        /// <summary>
        /// Recomputes window limits for the current ShowSearch state. It sets Initializing while it
        /// resizes, so the OnSizeChanged and VisibleChanged events it causes return early instead
        /// of reentering.
        /// </summary>
        private void UpdatePanels()
        {
            if (this.searchPanel == null || Initializing)
                return;
            try
            {
                this.Initializing = true;

                // Minimum window height is the bottom of btnShowHide (shifted by the scroll offset
                // when scrolled) plus bottom border, OK height and non-client height; for example
                // 120 + 27 + 23 + 39 = 209.
                int newMinimumWindowHeight = (this.AutoScroll ? btnShowHide.Bottom + this.VerticalScroll.Value : btnShowHide.Bottom) + mBottomBorder + btnOK.Height + mOuterWindowHeight;

                SuspendLayout();

                if (this.ShowSearch)
                {
                    try
                    {
                        // Panel hidden while sizes change; the finally block below sets its
                        // visibility back from ShowSearch.
                        searchPanel.Visible = false;
                        // For a non-negative panel minimum this is simply the sum; a 150-pixel
                        // panel minimum turns 209 into 359.
                        newMinimumWindowHeight = Math.Max(newMinimumWindowHeight, newMinimumWindowHeight + searchPanel.MinimumSize.Height);

                    }
                    finally
                    {
                        // Check if the window needs to auto-scroll in order to show the needed controls on the window.
                        CheckIfAutoScrollNeeded(newMinimumWindowHeight);
                        // A zero MaximumSize removes the height cap so the user can enlarge the
                        // expanded window.
                        this.MaximumSize = new System.Drawing.Size(0, 0);
                        // Restores the remembered expanded height; WinForms raises it to the new
                        // minimum when it is smaller.
                        SetMinimumSize(MinimumSize.Width, newMinimumWindowHeight, ExpandedHeight);
                    }
                }
                else
                {
                    // Check if the window needs to auto-scroll in order to show the needed controls on the window.
                    CheckIfAutoScrollNeeded(newMinimumWindowHeight);

                    // Set the maximum height to the total height.
                    //
                    System.Drawing.Rectangle totalBounds = DrawingHelper.GetTotalScreenRectangle();
                    // Collapsed state: maximum and minimum height are equal, so only the width can
                    // be resized and the window fits the controls above the panel exactly.
                    this.MaximumSize = new System.Drawing.Size(totalBounds.Width, newMinimumWindowHeight);
                    SetMinimumSize(MinimumSize.Width, newMinimumWindowHeight, newMinimumWindowHeight);
                }
            }
            catch (System.Exception exc)
            {
                // Errors are shown to the user rather than swallowed, unlike most layout helpers
                // here.
                DisplayErrorMessage(exc);
            }
            finally
            {
                ResumeLayout();

                // Schedules the buttons to move to the new bottom after this pass.
                RelocateTheOKCancelButton = true;

                Initializing = false;

                // Saved only after Initializing is cleared, and SaveTheWindowState stores
                // ExpandedHeight instead of the collapsed height.
                SaveTheWindowState();

                searchPanel.Visible = ShowSearch;
            }
        }

        /// <summary>
        /// When the panel is visible, takes the current height as ExpandedHeight and fits the panel
        /// into it. For example height 600, OK height 23, margin Math.Max(3, 3) = 3, panel top 130
        /// and border 27 give 600 - 26 - 130 - 27 = 417. When hidden and FinishAdjustment is set,
        /// it locks the height.
        /// </summary>
        private void UpdatePanel()
        {
            if (this.searchPanel == null || Initializing)
                return;

            try
            {
                // Guard flag set so the size changes below do not run the OnSizeChanged path
                // again.
                this.Initializing = true;

                if (searchPanel.Visible)
                {
                    try
                    {
                        searchPanel.Visible = false;
                        searchPanel.SuspendLayout();

                        ExpandedHeight = this.Height;
                        // Uses the larger of OK's top margin and the panel's bottom margin, so
                        // neither control's spacing is cut.
                        int searchPanelBottomMargin = Math.Max(btnOK.Margin.Top, searchPanel.Margin.Bottom);
                        searchPanel.Height = Math.Max(0, ExpandedHeight - (btnOK.Height + searchPanelBottomMargin) - searchPanel.Top - mBottomBorder);

                        // Minimum height is the current height less what the panel has grown past
                        // its designer height; with a 417-pixel panel and a 200-pixel baseline,
                        // 600 - 217 = 383.
                        if (FinishAdjustment)
                        {
                            // Reset the minimum width too, since the ResizeColumnsIfDesired() will have set it to 0 on us due to the layouts.
                            this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, (this.Height - (searchPanel.Height - mMinimumPanelHeight)));
                        }
                        // search the size of the views control.
                        afViewControl.Height = Math.Max(0, (searchPanel.ClientSize.Height -  afViewControl.Top - 1));

                        SaveTheWindowState();
                    }
                    finally
                    {
                        searchPanel.ResumeLayout();
                        searchPanel.Visible = true;
                    }
                }
                else
                {
                    // Collapsed case: minimum and maximum height both become the current height,
                    // while width may grow to the whole screen rectangle.
                    if (FinishAdjustment)
                    {
                        this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.Height);
                        System.Drawing.Rectangle totalBounds = DrawingHelper.GetTotalScreenRectangle();
                        this.MaximumSize = new System.Drawing.Size(totalBounds.Width, this.Height);
                    }
                }

            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (FinishAdjustment)
                {
                    this.ResumeLayout();
                }
                // Clear the Finish Adjustment flag so we only do the ResizeColumnsIfDesired if requested.
                FinishAdjustment = false;

                // Cleared last so every resize made above is ignored by OnSizeChanged.
                Initializing = false;
            }
        }
        #endregion Auto Layout of Labels and Controls

        /// <summary>
        /// User or system resizes refresh ExpandedHeight and relayout, but only once the handle
        /// exists and not while a layout helper holds Initializing. The localization flag is raised
        /// on every non-initializing resize, even before the handle exists.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged (e);

            if (Initializing)
            {
                return;
            }

            if (this.IsHandleCreated)
            {
                // Any user resize counts as the expanded height, whichever state the panel is in.
                ExpandedHeight = this.Height;

                // If the user changes the size, we need to update the panels.
                UpdatePanels();
                AdjustWindowHeight();
            }
            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Visibility changes made while Initializing is true, such as those inside UpdatePanels,
        /// are ignored so the height is not adjusted twice.
        /// </summary>
        private void searchPanel_VisibleChanged(object sender, System.EventArgs e)
        {
            if (!this.IsHandleCreated || Initializing)
            {
                return;
            }
            AdjustWindowHeight();
        }
        
        /// <summary>
        /// Returns the main dialog window text (e.g. what the subclass set for the window Text).
        /// </summary>
        protected string OriginalText
        {
            get
            {
                return mOriginalText;
            }
            set
            {
                mOriginalText = value;
            }
        }

        protected int PanelBottomDifference
        {
            get
            {
                return mPanelBottomDifference;
            }
            set
            {
                mPanelBottomDifference = value;
            }
        }

        #region AF3.0 UI Update

        #region Localization Layout

        /// <summary>
        /// Runs after the base pass and only when AutoLayoutChildren is set. It scales the picker
        /// heights once, right-aligns the three bottom buttons, and equalizes the picker combo
        /// widths. At a non-default scale it also widens the criteria control by hand.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            if (!this.AutoLayoutChildren)
            {
                return;
            }

            // Layout the labels and non-scaleable controls.
            //
            try
            {
                this.SuspendLayout();

                if (!this.scaled)
                {
                    this.afSystemPicker.Height = AFOperations.ScaleInt(this.afSystemPicker.Height);
                    this.afDatabasePicker.Height = AFOperations.ScaleInt(this.afDatabasePicker.Height);
                    this.scaled = true;
                }
                DrawingHelper.LayoutFromHorizontalRight(new Control[] { btnOK, btnClose, btnRestoreDefaults });

                afDatabasePicker.MakeCombosEqualWidth(afSystemPicker);

                if (AFOperations.scaleFactor != 1.0f) // if not default
                {
                    // Right anchoring is removed so the explicit width below is not stretched
                    // again when the form resizes.
                    this.transferSearchCriteria.Anchor = transferSearchCriteria.Anchor & ~AnchorStyles.Right;
                    this.transferSearchCriteria.BackColor = Color.Transparent;

                    // Right edge is taken left of btnSearch's margin, and the scaled button width
                    // is added on top. For example X 500 and margin 3 give 497; with a left edge
                    // of 10 the width is 487 plus ScaleInt(btnSearch.Width).
                    int rightWithoutScaling = btnSearch.Location.X - btnSearch.Margin.Left;
                    int left = transferSearchCriteria.Location.X;
                    int width = rightWithoutScaling - left + AFOperations.ScaleInt(btnSearch.Width);

                    // Assigns only on a real change, avoiding an extra layout and resize event.
                    if (width != transferSearchCriteria.Width)
                    {
                        transferSearchCriteria.Width = width;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        #endregion

        /// <summary>
        /// Stays false until OnLoad has finished, so values set during construction and loading
        /// never clear mbSearchDone.
        /// </summary>
        private bool StartListeningToControlChanges { get; set; }

        /// <summary>
        /// Capture any changes to the control where we know that the search needs to be redone.
        /// </summary>
        /// <param name="sender">The control that changed.</param>
        protected override void ChildControlChanged(object sender)
        {
            // The base handler always runs first. The search is marked stale only for non-button
            // controls outside the ignore list, and only after loading while nothing is
            // initializing.
            base.ChildControlChanged(sender);

            if (!this.StartListeningToControlChanges)
            {
                return;
            }
            if (this.Initializing)
            {
                return;
            }

            Control senderAsControl = sender as System.Windows.Forms.Control;

            if (senderAsControl == null)
            {
                return;
            }

            // Clicking buttons does not cause a change.
            //
            if (senderAsControl is Button)
            {
                return;
            }

            // The two ignored controls change whenever a search finishes; counting them would undo
            // mbSearchDone right after Search sets it.
            if (mIgnoreChildControlChanges == null)
            {
                mIgnoreChildControlChanges = new System.Collections.Generic.List<System.Windows.Forms.Control>(new System.Windows.Forms.Control[] { txtFoundCount, afViewControl });
            }

            if (mIgnoreChildControlChanges != null)
            {
                if (mIgnoreChildControlChanges.Contains(senderAsControl))
                {
                    return;
                }
            }

            mbSearchDone = false;
        }

        #endregion AF3.0 UI Update

        /// <summary>
        /// Prepares the dialog after the base load. It fixes the panel anchoring, recomputes panel
        /// limits, applies the criteria-only mode, enables change tracking and binds the result
        /// list with the criteria's attribute columns.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad (e);

            // Without the bottom anchor the panel does not stretch with the form; UpdatePanels and
            // AdjustWindowHeight set its height themselves.
            searchPanel.Anchor = searchPanel.Anchor & ~AnchorStyles.Bottom;

            AFBaseEventFrameCriteria.EventFrameSearchType searchType = this.SearchType;

            // Set search if transfer critera set.
            if (this.mTransferCriteria != null)
            {
                if (!this.mTransferCriteria.UseEventFrameSearchType)
                {
                    AFSearchMode mode = this.SearchMode;
                    searchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(this.mTransferCriteria.SearchMode);
                }
                else
                {
                    searchType = mTransferCriteria.SearchType;
                }
            }

            // A non-empty RestoredWindowSize supplies the expanded height, so UpdatePanels opens
            // the window at that size.
            if (!this.RestoredWindowSize.IsEmpty)
            {
                ExpandedHeight = this.RestoredWindowSize.Height;
            }

            UpdatePanels();

            // May open the search panel and hide the show/hide button when
            // ShowTransferCriteriaOnly is false.
            CheckShowTransferCriteriaOnly();

            // Show the search part if ShowSearch is set.
            //
            searchPanel.Visible = ShowSearch;

            // Adjust the label locations and/or widths if localization has changed anything.
            //
            AdjustControlsForLocalization = true;

            // Both flags are set only now, so every control change made above left mbSearchDone
            // alone and the Database setter did not reload early.
            StartListeningToControlChanges = true;
            mOnLoadCompleted = true;

            // An empty column list is the fallback when no criteria was assigned, so the view
            // control always receives a list.
            ElementAttributeColumnList attributeColumnList = new ElementAttributeColumnList();
            if (this.mTransferCriteria != null)
            {
                attributeColumnList = mTransferCriteria.GetAttributeColumnList();
            }
            this.afViewControl.PassedAttributeColumnList = attributeColumnList;
            // Binds Transfers (an empty list if nothing was searched yet) together with the
            // current database.
            ReloadViewControl();
        }

        #region AF3.0 UI Update
        /// <summary>
        /// Called when the windows handle has been created. Allows us to attach a context menu to the afViewControl that will be carried into the base class afViewControl.
        /// </summary>
        /// <param name="e">Event args of the event.</param>
        protected override void OnHandleCreated(System.EventArgs e)
        {
            // The menu strip can only be changed here once the handle exists; exceptions are
            // swallowed so handle creation always completes.
            base.OnHandleCreated(e);

            try
            {
                SetContextMenuStrip();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Only clears the strip when the property is false; when it is true the view control's
        /// existing strip is left as it is.
        /// </summary>
        protected void SetContextMenuStrip()
        {
            // Do not allow an empty context menu to be displayed.
            //
            if (!this.EnableResultListContextMenu)
            {
                this.afViewControl.ContextMenuStrip = null;
            }
        }

        #region ITransferDialog Specific

        /// <summary>
        /// Get/Set whether to enable the event frame context menu
        /// </summary>
        [
            DefaultValue(true),
            Bindable(false),
            Browsable(true),
            Description("Used to Enable/Disable the context menu for search result list items."),
            Category("AF")
        ]
        public bool EnableResultListContextMenu
        {
            get
            {
                // Read when the handle is created; changing it afterwards does not touch the strip
                // until SetContextMenuStrip runs again.
                return this.mEnableListContextMenu;

            }
            set
            {
                this.mEnableListContextMenu = value;
            }
        }

        #endregion ITransferDialog Specific

        #region TransferSearchDialog Specific

        /// <summary>
        /// Used to show only the Transfer Criteria control.  Default is true.
        /// </summary>
        public bool ShowTransferCriteriaOnly
        {
            get
            {
                // Applied by CheckShowTransferCriteriaOnly during OnLoad and UpdateDialog.
                return this.mShowTransferCriteriaOnly;
            }
            set
            {
                this.mShowTransferCriteriaOnly = value;
            }
        }

        /// <summary>
        /// Used to Show/Hide the search Transfer Criteria and results.
        /// </summary>
        public bool ShowSearch
        {
            get
            {
                // Changing this only records the state; UpdatePanels, AdjustWindowHeight or
                // ToggleSearchPanel apply it to the window.
                return mShowSearch;
            }
            set
            {
                mShowSearch = value;
            }
        }

        #endregion TransferSearchDialog Specific

        #endregion AF3.0 UI Update

        /// <summary>
        /// Registry path for saved criteria: a RegistryLocation of "Plant1" gives
        /// TransferSearchDialog\Plant1, an empty one gives just TransferSearchDialog.
        /// </summary>
        protected override string FullRegistryLocation
        {
            get
            {
                if (!AFFormBase.Empty(this.RegistryLocation))
                {
                    return 
                        TransferSearchDialog.ksTransferSearchDialogPath + @"\" + RegistryLocation;
                }
                return TransferSearchDialog.ksTransferSearchDialogPath;
            }
        }

        #region Saving and Restoring UI Components
        /// <summary>
        /// Save Search settings
        /// </summary>
        public override void SaveSearchCriteria()
        {
             // Reading TransferCriteria first refreshes the criteria from the dialog properties,
             // so the saved values are the dialog's current ones; system and database are saved in
             // addition.
             if (TransferCriteria != null)
             {
                TransferCriteria.SaveCriteria(FullRegistryLocation);
             }
             this.SavePISystemToRegistry();
             this.SaveAFDatabaseToRegistry();
        }

        /// <summary>
        /// Collect dialog settings into search criteria
        /// </summary>
        public override void CollectSearchCriteria()
        {
            // Reloads saved criteria and, only when no PI System is set yet, the saved system and
            // database. The counter keeps the Source/Destination writes made during the reload
            // from counting as caller choices.
            try
            {
                ++this.mIgnoreUserSet;

                if (TransferCriteria != null)
                {
                    // Restores into the object the getter returned, then assigns it back; the
                    // setter clones it and copies each restored field into the dialog's own
                    // properties.
                    TransferCriteria.RestoreCriteria(this.FullRegistryLocation);
                    TransferCriteria = this.mTransferCriteria;
                }
                if (this.PISystem == null)
                {
                    GetPISystemFromRegistry();
                    GetAFDatabaseFromRegistry();
                }
            }
            finally
            {
                --this.mIgnoreUserSet;
            }
        }

        /// <summary>
        /// Update the AF specific controls
        /// </summary>
        protected void InitializeAFControls()
        {
            // Fills in the missing PI System: first from the database's system, then from the
            // picker's system. It then makes both pickers show it, assigning only when they
            // differ, and picks the system's default database when none is set and the system is
            // connected. Runs under mLockObject.
            lock (mLockObject)
            {
                if (this.PISystem == null && this.Database != null)
                {
                    // Database system over-rides PISystem because it is more specific
                    this.PISystem = this.Database.PISystem;
                }
                if (this.PISystem == null && afSystemPicker.PISystem != null)
                {
                    this.PISystem = afSystemPicker.PISystem;
                }
                if (this.PISystem != null)
                {
                    if (!this.PISystem.Equals(afSystemPicker.PISystem))
                    {
                        // Legacy SelectedPISystem syncronized with AF PISystem picker
                        afSystemPicker.PISystem = this.PISystem;
                    }
                    if (!this.PISystem.Equals(this.afDatabasePicker.PISystem))
                    {
                        // Legacy SelectedPISystem syncronized with AF Database picker
                        this.afDatabasePicker.PISystem = this.PISystem;
                    }
                }
                else
                {
                    // Make sure selection is empty
                    if (afSystemPicker.AFSelection != null)
                    {
                        afSystemPicker.Selection = string.Empty;
                    }
                    // Clear PISystem in picker so it doesn't make a selection
                    this.afDatabasePicker.PISystem = null;
                }
                // A default database is used only when no database is set and AFHelper reports the
                // system connected.
                if (this.Database == null)
                {
                    if (AFHelper.Connected(this.PISystem))
                    {
                        this.Database = this.PISystem.Databases.DefaultDatabase;
                    }
                }
                if (this.Database != null)
                {
                    // Database picker updated only on a real difference, as with the system picker
                    // above.
                    if (!this.Database.Equals(this.afDatabasePicker.AFDatabase))
                    {
                        // Legacy AFDatabase syncronized with AF Databse picker
                        afDatabasePicker.AFDatabase = this.Database;
                    }
                }
                else
                {
                    // Make sure selection is empty
                    if (afDatabasePicker.AFSelection != null)
                    {
                        afDatabasePicker.Selection = string.Empty;
                    }
                }
            }
        }

        #endregion

        #region ShowDialog Overrides

        /// <summary>
        /// Initialize the dialog before run
        /// </summary>
        protected override void InitializeShowDialog()
        {
            // Prepares each showing of the dialog. The search is marked stale so OK will search
            // again, the database is pushed into or taken from the pickers, and SetConnected
            // (which calls UpdateDialog) runs. All of this is bracketed by the saved initializing
            // state, and exceptions are swallowed.
            base.InitializeShowDialog();

            try
            {
                SaveInitializingState(true);
                // Tells Search not to call Cleanup itself while the dialog is open.
                this.mbShowDialogCalled = true;

                // Reset this flag, so that it renews the search.
                mbSearchDone = false;
                this.SearchDoneOnOKPress = false;

                // Initialize the AF controls.
                //
                if (this.Database != null)
                {
                    this.afSystemPicker.PISystem = this.Database.PISystem;
                    this.afDatabasePicker.AFDatabase = this.Database;
                }
                else
                {
                    this.Database = this.afDatabasePicker.AFDatabase;
                }

                SetConnected();
            }
            catch (System.Exception)
            {
            }
            finally 
            {
                RestoreInitializingState();
            }
        }

        #region AF3.0 UI Update
        /// <summary>
        /// Double-click closes with OK; this handler is attached only by
        /// CheckShowTransferCriteriaOnly when ShowTransferCriteriaOnly is false.
        /// </summary>
        private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        #endregion AF3.0 UI Update

        /// <summary>
        /// Set radio button state
        /// </summary>
        /// <param name="radio">Radio button to set</param>
        protected void SetRadio(RadioButton radio)
        {
            // Checks the button and then clicks it, so its Click handlers run as if the user had
            // picked it; a null radio does nothing.
            if (radio != null)
            {
                radio.Checked = true;
                radio.PerformClick();
            }
        }

        #region Methods Overriden or Implemented to allow for AF Database Picker and AF Database support.

        /// <summary>
        /// Initiallize the search database.
        /// </summary>
        /// <param name="database">The database to use for the search.</param>
        protected void InitializeDatabase(AFDatabase database)
        {
            // A null argument keeps the current database, but the criteria control is still given
            // the dialog's database.
            if (database != null)
            {
                this.Database = database;
            }

            this.transferSearchCriteria.Database = this.Database;
        }

        /// <summary>
        /// Implemented version of the method that was using AFDatabase but now does not.
        /// </summary>
        /// <param name="window">The window to display the dialog over.</param>
        /// <param name="database">The database to search on.</param>
        /// <returns>A dialog result describing the reaction of the window.</returns>
        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window window, AFDatabase database)
        {
            // The database is applied before base.ShowDialog, so InitializeShowDialog already sees
            // it and pushes it into the pickers.
            InitializeDatabase(database);

            return base.ShowDialog(window);
        }

        /// <summary>
        /// Implemented version of the method that was using AFDatabase but now does not.
        /// </summary>
        /// <param name="database">The database to search on.</param>
        /// <returns>A dialog result describing the reaction of the window.</returns>
        public System.Windows.Forms.DialogResult ShowDialog(AFDatabase database)
        {
            // Same order as the owner-window overload: the database first, then the modal loop.
            InitializeDatabase(database);

            return base.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Override of the AFDialogForm.EndShowDialog method to allow handling of the dialog result in subclasses.
        /// </summary>
        /// <param name="dr">The dialog result to handle.</param>
        protected override void EndShowDialog(DialogResult dr)
        {
            // On OK, copies the criteria from the control and, unless ReturnEntireQuery or
            // SearchDoneOnOKPress applies, replaces Transfers with the selected transfers. Cleanup
            // runs whatever the result, and the shown flag is cleared.
            base.EndShowDialog(dr);
            if (dr == DialogResult.OK)
            {
                TransferCriteria = transferSearchCriteria.TransferCriteria;

                object selection = afViewControl.AFSelection;

                // A null selection leaves Transfers as the search result; ReturnEntireQuery and
                // SearchDoneOnOKPress likewise keep the full list.
                if (!this.ReturnEntireQuery && selection != null && !this.SearchDoneOnOKPress)
                {
                    // Assigning through Transfers replaces the results with an empty list bound to
                    // the dialog's database and marks the search done.
                    Transfers = new AFNamedCollectionList<AFTransfer>(this.Database);

                    if (selection != null)
                    {
                        // Selection can be an array, an IList (multi-select) or a single transfer;
                        // in the list forms, items that are not AFTransfer are skipped.
                        if (selection is System.Array)
                        {
                            System.Array selectionAsArray = selection as System.Array;
                            if ((selectionAsArray != null) && (selectionAsArray.Length > 0))
                            {
                                for (int selectionIndex = 0; selectionIndex < selectionAsArray.Length; ++selectionIndex)
                                {
                                    AFTransfer selectionAsTransfer = selectionAsArray.GetValue(selectionIndex) as AFTransfer;
                                    if (selectionAsTransfer != null)
                                    {
                                        this.mTransfers.Add(selectionAsTransfer);
                                    }                                
                                }
                            }
                        }
                        else if (selection is System.Collections.IList)
                        {
                            // MultiSelect property of AFViewControl: multi-select / control-click
                            System.Collections.IList selectionAsIList = selection as System.Collections.IList;
                            if ((selectionAsIList != null) && (selectionAsIList.Count > 0))
                            {
                                for (int selectionIndex = 0; selectionIndex < selectionAsIList.Count; ++selectionIndex)
                                {
                                    AFTransfer selectionAsTransfer = selectionAsIList[selectionIndex] as AFTransfer;
                                    if (selectionAsTransfer != null)
                                    {
                                        this.mTransfers.Add(selectionAsTransfer);
                                    }
                                }
                            }
                        }
                        else if (selection is AFTransfer)
                        {
                            this.mTransfers.Add(selection as AFTransfer);
                        }
                    }
                }
            }
            // Runs for OK and Cancel alike.
            Cleanup();

            #region AF3.0 UI Update
            this.mbShowDialogCalled = false;
            #endregion AF3.0 UI Update
        }

        #endregion ShowDialog Overrides

        /// <summary>
        /// Clear the event frame list.
        /// </summary>
        /// <param name="system"></param>
        protected override void ClearList(PISystem system)
        {
            // Results and database are dropped only when the given system is not connected; a
            // connected system keeps both.
            if (!AFHelper.Connected(system))
            {
                Transfers.Clear();
                Database = null;
            }
        }

        #region Get/Set methods for Public properties

        /// <summary>
        /// Get/Set the current AF Database.  
        /// </summary>
        /// <remarks>
        /// If event frame search criteria exists, the 
        /// AF Database of the search criteria will be returned.
        /// </remarks>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFDatabase Database
        {
            // Database setter: always updates the base value and the view's context. On a change
            // to a non-null database it discards the old results when loading has finished, or
            // when an existing result list is empty, and reloads the view only after load.
            // Example: before load, five results set by the caller survive a database change;
            // after load they are dropped.
            get
            {
                return  base.Database;
            }
            set
            {
                try
                {
                    // Raised around the whole set so writes that reach Source or Destination here
                    // are not taken as caller choices.
                    ++this.mIgnoreUserSet;

                    // Compared before assignment; after it base.Database would already equal
                    // value.
                    bool dbChange = !object.Equals(base.Database, value);

                    base.Database = value;

                    afViewControl.AFContext = value;

                    if (dbChange && value != null)
                    {
                        if (mOnLoadCompleted || (this.mTransfers != null && this.mTransfers.Count <= 0))
                        {
                            this.mTransfers = null;
                            if (this.mOnLoadCompleted)
                            {
                                ReloadViewControl();
                            }
                        }
                    }
                }
                finally
                {
                    --this.mIgnoreUserSet;
                }
            }
        }

        /// <summary>
        /// Private method to enable/disable the PI System control
        /// </summary>
        /// <param name="bEnabled">TRUE to enable, FALSE to disable</param>
        private void PISystemEnableChange(bool bEnabled)
        {
            // Direct enable change; EnablePISystem stores the caller's wish before calling this,
            // so SetThreadState can restore it later.
            afSystemPicker.Enabled = bEnabled;
        }

        /// <summary>
        /// Private method to enable/disable the Database control
        /// </summary>
        /// <param name="bEnabled">TRUE to enable, FALSE to disable</param>
        private void DatabaseEnableChange(bool bEnabled)
        {
            afDatabasePicker.Enabled = bEnabled;
        }

        /// <summary>
        /// Public property to enable/disable the PI System control
        /// </summary>
        public bool EnablePISystem
        {
            get
            {
                return mbPISystemEnabled;
            }
            set
            {
                mbPISystemEnabled = value;
                PISystemEnableChange(mbPISystemEnabled);
            }
        }

        /// <summary>
        /// Public property to enable/disable the Database control
        /// </summary>
        public bool EnableDatabase
        {
            get
            {
                return mbDatabaseEnabled;
            }
            set
            {
                mbDatabaseEnabled = value;
                DatabaseEnableChange(mbDatabaseEnabled);
            }
        }

        /// <summary>
        /// Public property to return the AFStartTime string.
        /// </summary>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AFStartTimeString
        {
            get
            {
                return mAFStartTimeString;
            }
            set
            {
                mAFStartTimeString = value;
            }
        }

        /// <summary>
        /// Public property to get/set MaxCount
        /// </summary>
        [
            DefaultValue(kDefaultMaximumQueryCount),
            Bindable(false),
            Browsable(true),
            Description("The maximum query count to return from the query. Only values greater than 0 will be accepted."),
            Category("AF")
        ]        
        public int MaximumQueryCount
        {
            get
            {
                return mMaximumQueryCount;
            }
            set
            {
                // Zero or negative input is dropped without error, so setting 0 keeps the previous
                // value, for example 1000; accepted values also go to the criteria control.
                if (value > 0)
                {
                    mMaximumQueryCount = value;
                    this.transferSearchCriteria.MaximumQueryCount = value;
                }
            }
        }

        /// <summary>
        /// Stored and returned only; no search in this class reads it.
        /// </summary>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaxCount
        {
            get
            {
                return mMaxCount;
            }
            set
            {
                mMaxCount = value;
            }
        }

        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SearchUsingMaxCount
        {
            get
            {
                return mSearchUsingMaxCount;
            }
            // The two search flags are kept opposite: true here sets SearchUsingTimeRange false.
            set
            {
                mSearchUsingMaxCount = value;
                mSearchUsingTimeRange = !value;
            }
        }
        
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SearchUsingTimeRange
        {
            get
            {
                return mSearchUsingTimeRange;
            }
            set
            {
                // Setting true also picks a search direction while EventFrameSearchMode is None:
                // UpdateEventFrameSearchMode(true) yields ForwardFromStartTime.
                mSearchUsingTimeRange = value;
                mSearchUsingMaxCount = !value;
                if (value)
                {
                    UpdateEventFrameSearchMode(value);
                }
            }
        }

        /// <summary>
        /// The EventFrameSearchMode is used when searching for event frames using
        /// a time range that is forward.
        /// </summary>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.Obsolete("Use EventFrameSearchMode instead")]
        public bool Forward
        {
            get
            {
                return mForward;
            }
            set
            {
                // Only chooses a direction when none is set; once EventFrameSearchMode holds a
                // value, later Forward changes leave it untouched.
                mForward = value;
                UpdateEventFrameSearchMode(value);
            }
        }

        [DefaultValue(AFEventFrameSearchMode.None)]
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrameSearchMode EventFrameSearchMode
        {
            get
            {
                return mEventFrameSearchMode;
            }
            set
            {
                mEventFrameSearchMode = value;
                // Pushed into the criteria control when it exists, so the control and the dialog
                // agree.
                if (transferSearchCriteria != null)
                {
                    transferSearchCriteria.EventFrameSearchMode = value;
                }
            }
        }

        /// <summary>
        /// Turns None into ForwardFromStartTime for true or BackwardFromStartTime for false; any
        /// other mode stays.
        /// </summary>
        private void UpdateEventFrameSearchMode(bool forward)
        {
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

        #region AF2.3.0 Update
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFTransferCriteria TransferCriteria
        {
            // Each read rebuilds the stored criteria from the dialog properties, so a read has
            // side effects: it may fill Source/Destination, may fix EventFrameSearchMode and
            // always forces UseEventFrameSearchType on. It never returns null.
            get
            {
                if (this.mTransferCriteria == null)
                {
                    // Created lazily for the current database on first read.
                    this.mTransferCriteria = new AFTransferCriteria(this.Database);
                }
                try
                {
                    ++this.mIgnoreUserSet;

                    if (this.mTransferCriteria != null)
                    {
                        this.mTransferCriteria.Database = this.Database;
                        this.mTransferCriteria.SearchMode = this.SearchMode;
                        this.mTransferCriteria.StartTime = this.StartTime;
                        this.mTransferCriteria.EndTime = this.EndTime;
                        this.mTransferCriteria.NameFilter = this.NameFilter;
                        this.mTransferCriteria.AttributeColumnList = this.afViewControl.PassedAttributeColumnList;
                        this.mTransferCriteria.AttributeColumns = ElementAttributeColumnList.PersistString(this.afViewControl.PassedAttributeColumnList);

                        // Only when both ends are empty are the criteria's saved source and
                        // destination restored; each is copied back into the dialog unless the
                        // caller set it explicitly.
                        if (this.Source == null && this.Destination == null)
                        {
                            this.mTransferCriteria.RestoreSourceAndDestination();

                            if (!this.mUserSetSource)
                            {
                                this.Source = this.mTransferCriteria.Source;
                            }

                            if (!this.mUserSetDestination)
                            {
                                this.Destination = this.mTransferCriteria.Destination;
                            }
                        }

                        this.mTransferCriteria.Source = this.Source;
                        this.mTransferCriteria.Destination = this.Destination;
                        this.mTransferCriteria.SearchUsingTimeRange = this.SearchUsingTimeRange;

                        // Uses the legacy forward flag: with mode None and mForward false the
                        // criteria gets BackwardFromStartTime.
                        UpdateEventFrameSearchMode(this.mForward);

                        this.mTransferCriteria.EventFrameSearchMode = this.EventFrameSearchMode;
                        this.mTransferCriteria.AFStartTimeString = this.AFStartTimeString;
                        this.mTransferCriteria.TemplateName = this.TemplateName;

                        this.mTransferCriteria.Category = Category;
                        
                        this.mTransferCriteria.MaximumQueryCount = this.MaximumQueryCount;
                        // Forced on so that the SearchType copied next decides the search, not the
                        // SearchMode set above.
                        this.mTransferCriteria.UseEventFrameSearchType = true;
                        this.mTransferCriteria.SearchType = this.SearchType;
                    }
                }
                finally
                {
                    --this.mIgnoreUserSet;
                }

                return this.mTransferCriteria;
            }
            // Stores a clone, so the getter's later refreshes write into the clone, then copies
            // every field of value into the dialog properties inside a counted section; null
            // clears the stored criteria and nothing else.
            set
            {
                this.mTransferCriteria = (value != null) ? value.Clone() : null;

                if (value != null)
                {
                    try
                    {
                        ++this.mIgnoreUserSet;

                        // A database in the criteria is adopted only when the dialog has none.
                        if (this.Database == null)
                        {
                            this.Database = value.Database;
                        }

                        // Criteria that do not use a search type get one derived from their
                        // SearchMode; the assignment is made on value, after the clone was taken.
                        if (!value.UseEventFrameSearchType)
                        {
                            AFBaseEventFrameCriteria.EventFrameSearchType setSearchType = AFBaseEventFrameCriteria.GetEventFrameSearchType(value.SearchMode);
                            value.SearchType = setSearchType;
                        }

                        this.SearchMode = value.SearchMode;
                        this.SearchType = value.SearchType;
                        this.StartTime = value.StartTime;
                        this.EndTime = value.EndTime;
                        this.NameFilter = value.NameFilter;
                        this.Source = value.Source;
                        this.Destination = value.Destination;
                        // Goes through the setter, so a true value may also fix
                        // EventFrameSearchMode before the explicit mode below overrides it.
                        this.SearchUsingTimeRange = value.SearchUsingTimeRange;
                        this.EventFrameSearchMode = value.EventFrameSearchMode;
                        this.AFStartTimeString = value.AFStartTimeString;
                        this.TemplateName = value.TemplateName;
                        this.Category = value.Category;
                        // Through the property setter, so a non-positive count in the criteria
                        // leaves the dialog's count unchanged.
                        this.MaximumQueryCount = value.MaximumQueryCount;
                    }
                    finally
                    {
                        --this.mIgnoreUserSet;
                    }
                }
            }
        }
        #endregion AF2.3.0 Update

        /// <summary>
        /// Public property to get/set Transfer name filter.
        /// </summary>
        [Localizable(true)]
        public string NameFilter
        {
            get
            {
                return mNameFilter;
            }
            set
            {
                // Plain store; the value reaches the criteria on the next TransferCriteria read.
                mNameFilter = value;
            }
        }

        /// <summary>
        /// Public property to get/set TemplateName 
        /// </summary>
        [Localizable(true)]
        public string TemplateName
        {
            get
            {
                return mTemplateName;
            }
            set
            {
                mTemplateName = value;
            }
        }

        /// <summary>
        /// Public property to get/set search time constraint
        /// </summary>
        [Localizable(true)]
        public string StartTime
        {
            get
            {
                return mStartTime;
            }
            set
            {
                // Plain store of a time expression; it is not parsed or checked here.
                mStartTime = value;
            }
        }

        /// <summary>
        /// Public property to get/set end time constraint
        /// </summary>
        [Localizable(true)]
        public string EndTime
        {
            get
            {
                return mEndTime;
            }
            set
            {
                mEndTime = value;
            }
        }

        public AFElement Source
        {
            get
            {
                return mSource;
            }
            // Records a caller choice only outside counted sections; for example the
            // TransferCriteria setter writing value.Source does not set mUserSetSource.
            set
            {
                mSource = value;
                if (this.mIgnoreUserSet <= 0)
                {
                    this.mUserSetSource = true;
                }
            }
        }

        public AFElement Destination
        {
            get
            {
                return mDestination;
            }
            set
            {
                // Same rule as Source: writes inside mIgnoreUserSet sections do not set
                // mUserSetDestination.
                mDestination = value;
                if (this.mIgnoreUserSet <= 0)
                {
                    this.mUserSetDestination = true;
                }
            }
        }

#region AF2.3.0 Update
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFBaseEventFrameCriteria.EventFrameSearchType SearchType
        {
            get
            {
                return mSearchType;
            }
            set
            {
                mSearchType = value;
                // Forwarded to the criteria control only after OnLoad; earlier values reach it
                // through the TransferCriteria pushed in UpdateDialog.
                if (this.mOnLoadCompleted && this.transferSearchCriteria != null)
                {
                    transferSearchCriteria.SearchType = value;
                }
            }
        }
#endregion AF2.3.0 Update

        /// <summary>
        /// Get/Set Search mode, e.g. StartInclusive, StartExclusive, EndInclusive, EndExclusive, etc.
        /// </summary>
        public AFSearchMode SearchMode
        {
            // Reads the mode from the criteria control whenever it exists, so the user's choice in
            // the control beats the cached field.
            get
            {
                if (transferSearchCriteria != null)
                {
                    mSearchMode = (AFSearchMode)transferSearchCriteria.SearchMode;
                }
                return mSearchMode;
            }
            set
            {
                // Writes the control first, then the cache, keeping them equal.
                if (transferSearchCriteria != null)
                {
                    transferSearchCriteria.SearchMode = (AFSearchMode)value;
                }
                mSearchMode = value;
            }
        }

        /// <summary>
        /// Public property to get/set category
        /// </summary>
        [Localizable(true)]
        public string Category
        {
            get
            {
                return mCategory;
            }
            set
            {
                mCategory = value;
            }
        }

        /// <summary>
        /// Public property to get/set multi-select mode
        /// </summary>
        public bool MultiSelect
        {
            // Not stored by the dialog; it reads and writes the view control's own setting.
            get
            {
                return this.afViewControl.MultiSelect;
            }
            set
            {
                this.afViewControl.MultiSelect = value;
            }
        }

        /// <summary>
        /// Return the entire Query as Transfers (e.g. ignore selection)
        /// </summary>
        public bool ReturnEntireQuery
        {
            get
            {
                return mbReturnEntireQuery;
            }
            set
            {
                mbReturnEntireQuery = value;
            }
        }

        /// <summary>
        /// Public property to get/set the array of found Transfers.
        /// </summary>
        public AFNamedCollectionList<AFTransfer> Transfers
        {
            get
            {
                // Lazily creates an empty list bound to the current database, so callers never get
                // null.
                if (this.mTransfers == null)
                {
                    this.mTransfers = new AFNamedCollectionList<AFTransfer>(this.Database);
                }
                return mTransfers;
            }
            set
            {
                // Copies the items into a new list bound to the database of the passed list (read
                // through IAFList); null yields an empty list for the dialog's database. Both
                // paths mark the search done.
                if (value != null)
                {
                    this.mTransfers = new AFNamedCollectionList<AFTransfer>(((IAFList)value).Database);
                    this.mTransfers.AddRange(value);
                }
                else
                {
                    this.mTransfers = new AFNamedCollectionList<AFTransfer>(this.Database);
                }

                mbSearchDone = true;
            }
        }

#endregion Get/Set methods for Public properties

        /// <summary>
        /// Search (using critera)
        /// </summary>
        /// <param name="database">If not NULL, this Database is used as criteria, also. If NULL, the current Database will be tested </param>
        public void Search(AFDatabase database)
        {
            // Runs the search for the given or current database. On success it fills Transfers
            // (never null), shows the count, reloads the view and marks the search done. With no
            // database nothing is searched, yet the selection is still cleared. Errors go to a
            // message box and the status box.
            try
            {
                SetWaitCursor(this, true);

                // A non-null argument goes through the Database setter, which may discard the old
                // results.
                if (database != null)
                {
                    Database = database;
                }

                if (this.Database != null)
                {
                    #region AF3.0 UI Update
                    UpdateTextBoxInvoke(txtFoundCount, Properties.Resources.TITLE_Searching);

                    // The criteria are built from the control, not from the dialog properties, and
                    // are pointed at the dialog's database when they differ.
                    AFTransferCriteria criteria = transferSearchCriteria.TransferCriteria;
                    if (criteria.Database != this.Database)
                    {
                        criteria.Database = this.Database;
                    }

                    this.mTransfers = AFTransferSearchCriteria.FindTransfers(criteria);
                    // A null result is replaced by an empty list, so later code may use Count
                    // safely.
                    if (this.mTransfers == null)
                    {
                        // Ensure that we Database member is kept syncronized with actual search database
                        // and that the mTransfers collection will not be null.
                        this.mTransfers = new AFNamedCollectionList<AFTransfer>(this.Database);
                    }

                    int foundCount = ((this.Transfers != null) ? this.Transfers.Count : 0);
                    // Formats the status from resources with the current culture, for example the
                    // found count followed by the transfers label.
                    string foundCountText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_FoundCount, 
                        foundCount, Properties.Resources.IDENTITY_Transfers);


                    UpdateTextBoxInvoke(this.txtFoundCount, foundCountText);

                    // Shows the new results before the search is marked done.
                    ReloadViewControl();
                    #endregion AF3.0 UI Update
                    mbSearchDone = true;
                }

                ClearSelections(this.afViewControl);
            }
            catch (System.Exception exc)
            {
                DisplayErrorMessage(null, exc);

                #region AF3.0 UI Update
                // The exception message replaces the "searching" text so the status box does not
                // stay stale.
                UpdateTextBoxInvoke(txtFoundCount, exc.Message);
                #endregion AF3.0 UI Update
            }
            finally
            {
                SetWaitCursor(this, false);
            }

            // Outside a shown dialog nothing else would call Cleanup, so the search does it
            // itself.
            if (!this.mbShowDialogCalled)
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Check if valid search criteria
        /// </summary>
        /// <returns></returns>
        private bool ValidCriteria()
        {
            // validate the search criteria
            return transferSearchCriteria.ValidCriteria();
        }

        /// <summary>
        /// Reload view control based on search properties.
        /// </summary>
        private void ReloadViewControl()
        {                
            try
            {
                // Reads Transfers through its getter, so the view always receives a list, even an
                // empty one.
                afViewControl.AFSetObject(Transfers, Database);
            }
            catch (System.Exception exc)
            {
                DisplayErrorMessage(null, exc);
            }
        }
        #region AF3.0 UI Update
        /// <summary>
        /// Set the thread state of the dialog to indicate whether the search is in progress or not.
        /// </summary>
        /// <param name="bBlockForThread">If true the search is in progress. If false the search is complete.</param>
        private void SetThreadState(bool bBlockForThread)
        {
            // True locks the dialog: wait cursor, the three main buttons disabled, criteria and
            // count read-only, pickers disabled. False undoes this and restores the pickers from
            // EnablePISystem and EnableDatabase.
            if (bBlockForThread)
            {
                this.Cursor = Cursors.WaitCursor;

                btnOK.Enabled = false;
                btnClose.Enabled = false;
                btnSearch.Enabled = false;

                transferSearchCriteria.ReadOnly = true;

                PISystemEnableChange(false);
                DatabaseEnableChange(false);

                txtMaximumQueryCount.ReadOnly = true;
            }
            else
            {
                this.Cursor = Cursors.Default;

                btnSearch.Enabled = true;

                // After a search Enter triggers Search rather than OK, because AcceptButton is
                // moved to btnSearch.
                AcceptButton = btnSearch;

                btnOK.Enabled = true;
                btnClose.Enabled = true;

                transferSearchCriteria.ReadOnly = false;

                PISystemEnableChange(this.EnablePISystem);
                DatabaseEnableChange(this.EnableDatabase);

                txtMaximumQueryCount.ReadOnly = false;
            }
        }

        #endregion AF3.0 UI Update

        /// <summary>
        /// Handle user click on search button, e.g. set search properties then invoke search.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Invalid criteria end the click before anything is locked; ValidCriteria delegates
            // the check to the criteria control.
            if (!ValidCriteria())
            {
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                #region AF3.0 UI Update
                SetThreadState(true);
                System.Threading.Thread.Sleep(1000);
                #endregion AF3.0 UI Update

                // Runs with the dialog's own database; Search handles a null database without
                // searching.
                Search(Database);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                #region AF3.0 UI Update
                SetThreadState(false);
                #endregion AF3.0 UI Update
            }
            // Checked after the controls are unlocked; the Transfers getter guarantees a list, so
            // Count is safe even after a failed search.
            if (Transfers.Count <= 0)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_SearchResults, null, Properties.Resources.ERR_NoDataMatchingSearchCriteria);
            }
            this.Cursor = Cursors.Default;
        }

        protected bool SearchDoneOnOKPress
        {
            get 
            { 
                return mSearchDoneOnOKPress; 
            }
            set 
            {
                mSearchDoneOnOKPress = value;
            }
        }

        /// <summary>
        /// Handle clicking OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // OK searches first only when no current search exists, the criteria are valid and the
            // panel is visible; invalid criteria keep the dialog open. With the panel hidden it
            // closes without searching, and EndShowDialog uses whatever is selected.
            if (!mbSearchDone)
            {
                if (!ValidCriteria())
                {
                    return;
                }
                if (searchPanel.Visible)
                {
                    Search(Database);
                    // Set after Search so EndShowDialog keeps the full result rather than an empty
                    // selection.
                    this.SearchDoneOnOKPress = true;
                }
            }

            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Handle user selection changed event for pi system name combo box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void afSystemPicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
        {
            // Hands the committed system to the base logic with both pickers, without forcing an
            // update.
            UpdatePISystem(this.afSystemPicker.PISystem, false);
        }

        /// <summary>
        /// Update controls to reflect the active database
        /// </summary>
        protected override void UpdateDialog()
        {
            // Makes the dialog, pickers and criteria control agree: the dialog's database wins
            // when set, otherwise the picker's is adopted. It then reloads the view and pushes the
            // dialog's criteria into the control before refreshing the control's fields.
            base.UpdateDialog();

            if (this.Database == null)
            {
                this.Database = this.afDatabasePicker.AFDatabase;
            }
            else
            {
                this.afDatabasePicker.AFDatabase = this.Database;
            }
            if (this.Database != null)
            {
                this.afSystemPicker.PISystem = this.Database.PISystem;
            }
            // Runs after the database sync so it can derive the PI System from the database just
            // chosen.
            InitializeAFControls();

            // must be done after setting database on the full dialog.
            //
            if (this.transferSearchCriteria.Database != this.Database)
            {
                // Set only after the dialog's database is final, as the comment above requires.
                this.transferSearchCriteria.Database = this.Database;
            }
            transferSearchCriteria.ActiveControl = transferSearchCriteria.txtStartTime;

            ReloadViewControl();

            CheckShowTransferCriteriaOnly();

            // Fill in the max count control.
            //
            txtMaximumQueryCount.Value = transferSearchCriteria.MaximumQueryCount;

            // The counter covers the getter, which may write Source and Destination when building
            // a criteria object for the first time.
            try
            {
                ++this.mIgnoreUserSet;

                AFTransferCriteria useTransferCriteria = this.mTransferCriteria;
                if (useTransferCriteria == null)
                {
                    useTransferCriteria = this.TransferCriteria;
                }
                if (useTransferCriteria != null)
                {
                    transferSearchCriteria.TransferCriteria = useTransferCriteria;
                }
            }
            finally
            {
                --this.mIgnoreUserSet;
            }
            // Refreshes the control's fields after the new criteria are assigned.
            transferSearchCriteria.UpdateTheFields();
        }


        #region AF3.0 UI Update
        /// <summary>
        /// Reads SearchType from the refreshed criteria, which the getter has just set to the
        /// dialog's own SearchType.
        /// </summary>
        private AFBaseEventFrameCriteria.EventFrameSearchType GetSearchType()
        {
            AFTransferCriteria criteria;

            criteria = TransferCriteria;

            if (criteria != null)
            {
                return criteria.SearchType;
            }

            return AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;
        }
        #endregion AF3.0 UI Update

        /// <summary>
        /// Determine whether to show only the Template criteria
        /// </summary>
        private void CheckShowTransferCriteriaOnly()
        {
            // In criteria-only mode the title is replaced only when Text still equals
            // OriginalText, so a caller's custom title survives. Otherwise ShowSearch is set false
            // and toggled to true, the search panel opens, the show/hide button is hidden and
            // double-click is wired to OK.
            if (this.ShowTransferCriteriaOnly)
            {
                if (string.Equals(this.OriginalText, this.Text, System.StringComparison.CurrentCulture))
                {
                    this.Text = Properties.Resources.TITLE_TransferSearchCriteria;
                }
            }
            else
            {
                // Because the SearchCriteria is now taking a larger space, the dialog box should be opened up, so that all the controls are visible.
                ShowSearch = false;
                ToggleSearchPanel();
                btnShowHide.Visible = false;

                #region AF3.0 UI Update
                afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewControl_ItemDoubleClick);
                #endregion AF3.0 UI Update
            }
        }

        /// <summary>
        /// Set connected state of controls using PISystem property
        /// </summary>
        protected override void SetConnected()
        {
            // OK and Search are enabled only when a PI System is set and its connection reports
            // connected; the dialog is then refreshed through UpdateDialog, and exceptions are
            // swallowed.
            try
            {
                if (this.PISystem != null)
                {
                    if (this.PISystem.ConnectionInfo.IsConnected)
                    {
                        btnOK.Enabled = true;
                        btnSearch.Enabled = true;
                    }
                    else
                    {
                        btnOK.Enabled = false;
                        btnSearch.Enabled = false;
                    }
                }
                else
                {
                    btnOK.Enabled = false;
                    btnSearch.Enabled = false;
                }
                UpdateDialog();
            }
            catch
            {
                ;
            }
        }

        /// <summary>
        /// Update PI System pick list, including asset server
        /// </summary>
        /// <param name="afSystem"></param>
        protected override void UpdatePISystem(PISystem afSystem, bool bForceUpdate)
        {
            // Passes this dialog's two pickers to the base overload that does the work.
            UpdatePISystem(afSystem, bForceUpdate, afSystemPicker, this.afDatabasePicker);
        }

        /// <summary>
        /// Handle user changing Asset Database selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void afDatabasePicker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
        {
            // A committed database also sets the PI System to the database's own system before the
            // whole dialog is refreshed; errors are swallowed and the cursor is always reset.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.Database = this.afDatabasePicker.AFDatabase;
                if (this.Database != null)
                {
                    this.PISystem = this.Database.PISystem;
                }
                UpdateDialog();
            }
            catch (System.Exception)
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        #region AF3.0 UI Update
        /// <summary>
        /// The expanded height of the window.
        /// </summary>
        protected int ExpandedHeight
        {
            // Zero until the first resize or restore; SaveTheWindowState falls back to the current
            // size while it is not positive.
            get 
            { 
                return mExpandedHeight;
            }
            set 
            { 
                mExpandedHeight = value;
            }
        }

        /// <summary>
        /// Save state of main window on exit
        /// </summary>
        protected override void SaveTheWindowState()
        {
            // Saves position only when SaveWindowState is on and a registry key exists. The height
            // saved is ExpandedHeight when positive, so a collapsed 209-pixel window with
            // ExpandedHeight 600 is saved as width by 600. Errors are swallowed.
            try
            {
                // Handle the window size and location.
                //
                if (this.SaveWindowState && !AFFormBase.Empty(RegistryKey))
                {
                    System.Drawing.Size saveSize = this.Size;
                    if (ExpandedHeight > 0)
                    {
                        saveSize = new System.Drawing.Size(this.Width, this.ExpandedHeight);
                    }
                    UserSettings.SavePositionInformation(this.RegistryKey, this.Location, saveSize, this.WindowState);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Toggle the state of the search panel.
        /// </summary>
        private void ToggleSearchPanel()
        {
            bool showSearchState = this.ShowSearch;

            // Flips the state, shows or hides the panel, then recomputes the window limits for the
            // new state.
            ShowSearch = !ShowSearch;
            searchPanel.Visible = ShowSearch;
            UpdatePanels();
        }

        /// <summary>
        /// Handle the user toggling the visibility of the search criteria and results panel.
        /// </summary>
        /// <param name="sender">The control firing the event.</param>
        /// <param name="e">The event being fired.</param>
        private void btnShowHide_Click(object sender, System.EventArgs e)
        {
            ToggleSearchPanel();
        }

        /// <summary>
        /// Get if the event frame search searches using a time range.
        /// </summary>
        /// <returns>True if the time range is used. False if not.</returns>
        private bool SearchByTimeRange()
        {
            // True for the four search types that start from a time range: active between,
            // starting before, starting after and starting between.
            AFBaseEventFrameCriteria.EventFrameSearchType searchType = this.SearchType;

            if (searchType == AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween ||
                searchType == AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore ||
                searchType == AFBaseEventFrameCriteria.EventFrameSearchType.StartingAfter ||
                searchType == AFBaseEventFrameCriteria.EventFrameSearchType.StartingBetween)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get if the in progress option is visible.
        /// </summary>
        /// <returns>True if visible. False if not.</returns>
        private bool InProgressVisible()
        {
            // False for the four ending-based types (ending before, after, between, and entirely
            // between); every other type shows the option.
            AFBaseEventFrameCriteria.EventFrameSearchType searchType = this.SearchType;

            if (searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore ||
                searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter ||
                searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween ||
                searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the maximum time as a string.
        /// </summary>
        internal static string GetMaxTime()
        {
            // Formatted with the current culture; RestoreDefaults stores it in AFStartTimeString.
            AFTime dateTime = AFTime.MaxValue;

            return dateTime.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Get the minimum time as a string.
        /// </summary>
        internal static string GetMinTime()
        {
            AFTime dateTime = AFTime.MinValue;

            // Same formatting as GetMaxTime, but for AFTime.MinValue.
            return dateTime.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Respond to the criteria changed event to ensure that changes are passed down to the embedded control.
        /// </summary>
        /// <param name="sender">The control firing the event.</param>
        /// <param name="e">The event arguments of the event being fired.</param>
        private void transferSearchCriteria_CriteriaChanged(object sender, System.EventArgs e)
        {
            // The setter clones the control's criteria and copies each field into the dialog, then
            // the search is marked stale.
            TransferCriteria = transferSearchCriteria.TransferCriteria;
            mbSearchDone = false;
        }

        /// <summary>
        /// Update the Maximum Query Count of the search criteria being built and used to search for event frames.
        /// </summary>
        /// <param name="sender">The control firing the event.</param>
        /// <param name="e">The event being fired.</param>
        private void txtMaximumQueryCount_ValueChanged(object sender, System.EventArgs e)
        {
            // Routed through MaximumQueryCount, so non-positive entries do not change the count.
            MaximumQueryCount = txtMaximumQueryCount.Value;
        }
        #endregion AF3.0 UI Update

        #region Help

        #region AF3.0 UI Update
        /// <summary>
        /// The base handler gets the first chance; only an unhandled request opens the dialog's
        /// topic in AF.chm and marks the event handled.
        /// </summary>
        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
            {
                return;
            }
            
            // Redirected to TransferSearchDialog Help Topic.
            //
            AFHelp.ShowHelpTopic("AF.chm", "GUID-5EA4BA96-A057-46A5-8132-133BC38F564A.html");

            hevent.Handled = true;
        }
        #endregion AF3.0 UI Update

        #endregion

        #region Restore Default Criteria

        /// <summary>
        /// Restore defaults.
        /// </summary>
        private void RestoreDefaults()
        {
            // Resets every property through its setter, then clears the stored criteria so the
            // next read rebuilds it from these values. The max count comes from UserSettings and
            // is kept only if positive.
            MaximumQueryCount = UserSettings.MaximumQueryCount;
            Category = kDefaultCategory;
            NameFilter = kDefaultNameFilter;
            StartTime = kStartTime;
            EndTime = kEndTime; 
            TemplateName = kDefaultTemplateName;
            // Clearing OriginalText means that, while Text is not empty,
            // CheckShowTransferCriteriaOnly will no longer replace the title.
            OriginalText = kDefaultOriginalText;
            // Assigned outside a counted section, so Source and Destination now count as caller
            // choices and later criteria reads will not fill them from saved values.
            Source = kDefaultSource;
            Destination = kDefaultDestination;
            SearchMode = kDefaultSearchMode;
            SearchType = mDefaultSearchType;
            AFStartTimeString = GetMaxTime();
            // Both flags are written in turn; the second assignment wins, leaving time range on
            // and max count off, and it may set a forward search mode when the mode is still None.
            SearchUsingMaxCount = kDefaultSearchUsingMaxCount;
            SearchUsingTimeRange = kDefaultSearchUsingTimeRange;
            // Clears the stored criteria; reading TransferCriteria on the next line creates a
            // fresh one from the restored properties and hands it to the control.
            TransferCriteria = null;
            this.transferSearchCriteria.TransferCriteria = TransferCriteria;
            // Resyncs pickers, view and criteria control with the restored values.
            UpdateDialog();
            if (transferSearchCriteria != null)
            {
                // The text box is refreshed from the control after UpdateDialog has pushed the new
                // criteria.
                txtMaximumQueryCount.Value = transferSearchCriteria.MaximumQueryCount;
            }
        }

        /// <summary>
        /// Restore default criteria for searching event frames. 
        /// </summary>
        /// <param name="sender">The control firing the event.</param>
        /// <param name="e">The event being fired.</param>
        private void btnRestoreDefaults_Click(object sender, System.EventArgs e)
        {
            // No confirmation is asked; the defaults apply immediately.
            RestoreDefaults();
        }

        #endregion Restore Defaults

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only on explicit disposal, then lets the
            // base release the form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support - do not modify the contents of this method in the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransferSearchDialog));
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.imageListDate = new System.Windows.Forms.ImageList(this.components);
            this.label4 = new System.Windows.Forms.Label();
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
            this.afSystemPicker = new OSIsoft.AF.UI.PISystemPicker();
            this.label10 = new System.Windows.Forms.Label();
            this.afDatabasePicker = new AFDatabasePicker();
            this.label11 = new System.Windows.Forms.Label();
            this.btnShowHide = new System.Windows.Forms.Button();
            this.searchPanel = new System.Windows.Forms.Panel();
            this.txtFoundCount = new System.Windows.Forms.TextBox();
            this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.txtMaximumQueryCount = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.transferSearchCriteria = new AFTransferSearchCriteria();
            this.btnRestoreDefaults = new OSIsoft.AF.UI.AFButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.searchPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSearch
            // 
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Name = "panel1";
            // 
            // imageListDate
            // 
            this.imageListDate.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageListDate, "imageListDate");
            this.imageListDate.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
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
            // afSystemPicker
            // 
            resources.ApplyResources(this.afSystemPicker, "afSystemPicker");
            this.afSystemPicker.Cursor = System.Windows.Forms.Cursors.Default;
            this.afSystemPicker.EnableNavigation = false;
            this.afSystemPicker.LoginPromptSetting = OSIsoft.AF.UI.PISystemPicker.LoginPromptSettingOptions.Default;
            this.afSystemPicker.Name = "afSystemPicker";
            this.afSystemPicker.ShowBegin = false;
            this.afSystemPicker.ShowDelete = false;
            this.afSystemPicker.ShowEnd = false;
            this.afSystemPicker.ShowFind = false;
            this.afSystemPicker.ShowNavigation = false;
            this.afSystemPicker.ShowNew = false;
            this.afSystemPicker.ShowNext = false;
            this.afSystemPicker.ShowPrevious = false;
            this.afSystemPicker.SelectionCommitted += new OSIsoft.AF.UI.SelectionCommittedEventHandler(this.afSystemPicker_SelectionCommitted);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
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
            this.afDatabasePicker.SelectionCommitted += new OSIsoft.AF.UI.SelectionCommittedEventHandler(this.afDatabasePicker_SelectionCommitted);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // btnShowHide
            // 
            resources.ApplyResources(this.btnShowHide, "btnShowHide");
            this.btnShowHide.Name = "btnShowHide";
            this.btnShowHide.UseVisualStyleBackColor = true;
            this.btnShowHide.Click += new System.EventHandler(this.btnShowHide_Click);
            // 
            // searchPanel
            // 
            resources.ApplyResources(this.searchPanel, "searchPanel");
            this.searchPanel.Controls.Add(this.txtFoundCount);
            this.searchPanel.Controls.Add(this.afViewControl);
            this.searchPanel.Controls.Add(this.btnSearch);
            this.searchPanel.Controls.Add(this.panel1);
            this.searchPanel.Controls.Add(this.label4);
            this.searchPanel.Name = "searchPanel";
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
            this.afViewControl.HelpContext = ((long)(0));
            this.afViewControl.Name = "afViewControl";
            // 
            // txtMaximumQueryCount
            // 
            resources.ApplyResources(this.txtMaximumQueryCount, "txtMaximumQueryCount");
            this.txtMaximumQueryCount.DefaultInteger = kDefaultMaximumQueryCount;
            this.txtMaximumQueryCount.Name = "txtMaximumQueryCount";
            this.txtMaximumQueryCount.Value = kDefaultMaximumQueryCount;
            this.txtMaximumQueryCount.ValueChanged += new OSIsoft.AF.UI.AFIntegerTextBoxCtrl.ValueChangeEventHandler(this.txtMaximumQueryCount_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // transferSearchCriteria
            // 
            resources.ApplyResources(this.transferSearchCriteria, "transferSearchCriteria");
            this.transferSearchCriteria.Name = "transferSearchCriteria";
            this.transferSearchCriteria.SearchMode = kDefaultSearchMode;
            this.transferSearchCriteria.CriteriaChanged += new AFTransferSearchCriteria.CriteriaChangedEventHandler(this.transferSearchCriteria_CriteriaChanged);
            // 
            // btnRestoreDefaults
            // 
            resources.ApplyResources(this.btnRestoreDefaults, "btnRestoreDefaults");
            this.btnRestoreDefaults.Name = "btnRestoreDefaults";
            this.toolTip.SetToolTip(this.btnRestoreDefaults, resources.GetString("btnRestoreDefaults.ToolTip"));
            this.btnRestoreDefaults.UseVisualStyleBackColor = true;
            this.btnRestoreDefaults.Click += new System.EventHandler(this.btnRestoreDefaults_Click);
            // 
            // TransferSearchDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnRestoreDefaults);
            this.Controls.Add(this.txtMaximumQueryCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.searchPanel);
            this.Controls.Add(this.btnShowHide);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.afSystemPicker);
            this.Controls.Add(this.afDatabasePicker);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.transferSearchCriteria);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ksTransferSearchDialogPath;
            this.searchPanel.ResumeLayout(false);
            this.searchPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
