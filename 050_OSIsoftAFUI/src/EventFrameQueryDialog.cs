namespace OSIsoft.AF.UI
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    using OSIsoft.AF;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.UI.PropertyPage;

    using OSIsoft.AF.EventFrame;
    
    /// <summary>
    /// The EventFrameQueryDialog class creates an event frame filtering and querying
    /// dialog window using EventFrameSearchPage.
    /// </summary>
    /// <remarks>
    /// The Reset button reverts the criteria to an empty criteria that searches
    /// the full hierarchy. Pressing OK may perform the search before the dialog
    /// closes, depending on the SearchOnOKPress property.
    /// The results list can be collapsed to allow users to select their own settings
    /// that can be used to restrict the search.</remarks>
    /// <seealso cref="PI.PISystem"/>
    /// <seealso cref="AF.AFDatabase"/>
    /// <seealso cref="EventFrameSearchPage"/>
    internal class EventFrameQueryDialog : OSIsoft.AF.UI.AFDialogForm
    {
        #region Local Variables

        //
        // Dialog sizing and moving variables
        //
        private int mOuterWindowHeight;
        
        //
        // UI Creation variables
        //
        protected bool mOriginalText = true;
        protected bool mTestForOriginalText;
        protected bool mShowEventFrameCriteriaOnly = true;

        //
        // Dialog variables 
        //
        private AFNamedCollectionList<AFEventFrame> mEventFrames;
        private AFEventFrameSearch mEventFrameSearchObject;
        private bool mbReturnEntireQuery;
        private bool mbPISystemEnabled = true;
        private bool mbDatabaseEnabled = true;
        private bool mUserMustSelectBeforeLeaving;
        protected int mExpandedHeight;
        protected bool mSearchOnOKPress = true;
        protected int mBottomBorder;
        private const int kMinimumBottomBorder = 15;
        private int mResetButtonRightMargin;
        private int mResetButtonBottomMargin;
        private bool mCriteriaButtonStateChanged;
        private int mLastEventFrameSearchPageHeight;
        private bool mRelayout;
        private Size mOldMinimum;
        private Size mOldMaximum;
        private bool mUpdateThePanels;
        private bool mSaveWindowStateImmediately;
        private bool mOnLoadCompleted;
        private bool mShowConnections;
        private bool mResultsInitiallyClosed;
        private bool mCriteriaInitiallyOpened;
        private bool mSearchDoneOnOKPress;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the EventFrameQueryDialog class.
        /// </summary>
        public EventFrameQueryDialog()
        {
            InitializeComponent();

            //
            // Initialize specific controls and variables
            //
            SetDefaultRegistryKey();

            // The designer limits are kept here because LayoutControls overwrites MinimumSize and
            // MaximumSize and restores them from these copies.
            mOldMinimum = MinimumSize;
            mOldMaximum = MaximumSize;

            // This is the gap below OK, minus the page height, floored at kMinimumBottomBorder.
            // For example, a client height of 400, OK bottom at 390 and a page 300 high give 10 -
            // 300 = -290, so the result is 15.
            mBottomBorder = Math.Max(kMinimumBottomBorder, ClientSize.Height - btnOK.Bottom +
                               (eventFrameSearchPage1.Top - eventFrameSearchPage1.Bottom));

            // Button persistence is taken away from the page here. btnOK_Click saves the button
            // state when mCriteriaButtonStateChanged is set.
            eventFrameSearchPage1.HandleCriteriaButtonPersistence = false;
            eventFrameSearchPage1.ContentsSizeChanged += eventFrameSearchPage1_ContentsSizeChanged;
            eventFrameSearchPage1.CriteriaButtonStateChanged += eventFrameSearchPage1_CriteriaButtonStateChange;

            eventFrameSearchPage1.SkipDefaultEntries = true;

            // This seeds the expanded page height so LayoutControls has a value before the first
            // resize is seen.
            LastEventFrameSearchPageHeight = eventFrameSearchPage1.Height;

            // The Reset margins are measured from the designer layout. PositionControls and
            // ButtonTop use them to keep Reset anchored to the bottom-right corner.
            mResetButtonRightMargin = ClientSize.Width - btnReset.Right;
            mResetButtonBottomMargin = ClientSize.Height - btnReset.Bottom;
        }

        private void eventFrameSearchPage1_CriteriaButtonStateChange(object sender, EventArgs e)
        {
            mCriteriaButtonStateChanged = true;
        }

        /// <summary>
        /// Last Height of the search page.
        /// </summary>
        protected int LastEventFrameSearchPageHeight
        {
            get
            {
                return mLastEventFrameSearchPageHeight;
            }
            set
            {
                mLastEventFrameSearchPageHeight = value;
            }
        }
        /// <summary>
        /// Flag used to indicate when the entire control needs to be reformatted.
        /// </summary>
        protected bool Relayout
        {
            get
            {
                return mRelayout;
            }
            set
            {
                mRelayout = value;
                // Setting true only schedules the work. LayoutControls actually runs in
                // ExecutePostProcessEvent.
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }
        }

        private void PositionControls()
        {
            try
            {
                SaveInitializingState(true);
                this.SuspendLayout();
                //
                // Get the current size of the client area of the window.
                //
                Size windowSize = ClientSize;

                // 
                // Position the search page.
                // It is always at the top of the dialog.
                //
                eventFrameSearchPage1.Location = new Point(0, 0);
                eventFrameSearchPage1.Width = windowSize.Width;

                //
                // Set the width and vertical position of the buttons.
                // The widths and vertical position are constant.
                //
                int resetButtonLeftPosition = Math.Max(0, windowSize.Width - this.Padding.Right -
                                    btnReset.Margin.Right - btnReset.Width - mResetButtonRightMargin);

                int buttonPosition = ButtonTop();

                btnReset.Left = resetButtonLeftPosition;
                btnReset.Top = buttonPosition;

                // Close is placed relative to Reset and OK relative to Close, so Reset must be
                // positioned first.
                AFHelper.SetToTheLeftOf(btnReset, btnClose);
                btnClose.Top = buttonPosition;

                AFHelper.SetToTheLeftOf(btnClose, btnOK);
                btnOK.Top = buttonPosition;

                // The page fills the space from the top down to the button row.
                eventFrameSearchPage1.Height = btnOK.Top - btnOK.Margin.Top - eventFrameSearchPage1.Margin.Bottom;
                LastEventFrameSearchPageHeight = eventFrameSearchPage1.Height;
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
                RestoreInitializingState();
            }
        }

        private int ButtonTop()
        {
            // For example, client height 400, padding 0, margin 3, button height 23 and a bottom
            // margin of 12 give 374 - 12 = 362.
            return Math.Max(0, ClientSize.Height - Padding.Bottom - btnReset.Margin.Bottom - btnReset.Height) - mResetButtonBottomMargin;
        }

        private void LayoutControls()
        {
            try
            {
                this.SuspendLayout();
                SaveInitializingState(true);
                bool resultsCollapsed = eventFrameSearchPage1.ResultsCollapsed;
                // With the results collapsed, the page is sized to its contents. Otherwise it uses
                // the last height it had while expanded. The page's Top is included either way.
                int searchPageHeight =(resultsCollapsed ? eventFrameSearchPage1.ContentsSize.Height : LastEventFrameSearchPageHeight) + eventFrameSearchPage1.Top;
                // The window height is the frame (title bar and borders) plus page plus button
                // row. For example, frame 39, page 250, margin 3, button 23, margins 3 + 3 and
                // padding 0 give 321.
                int dialogHeight = mOuterWindowHeight + searchPageHeight + eventFrameSearchPage1.Margin.Bottom +
                            btnOK.Height + btnOK.Margin.Top + btnOK.Margin.Bottom + Padding.Bottom;
                // The minimum is lowered only when the computed height is below the designer
                // minimum, so a collapsed dialog can shrink. Otherwise the designer minimum is put
                // back.
                if (dialogHeight < mOldMinimum.Height)
                {
                    MinimumSize = new Size(mOldMinimum.Width, dialogHeight);
                }
                else
                {
                    MinimumSize = mOldMinimum;
                }

                // The maximum is restored before Height is set, so an earlier collapsed lock
                // cannot clamp the new height.
                MaximumSize = mOldMaximum;

                Height = dialogHeight;

                eventFrameSearchPage1.Height = searchPageHeight;
                // The buttons are put at the bottom of the new client area directly, not via
                // ButtonTop.
                btnOK.Top = ClientSize.Height - btnOK.Height - btnOK.Margin.Bottom;
                btnReset.Top = btnOK.Top;
                btnClose.Top = btnOK.Top;

                // While collapsed, the maximum height is pinned to the current height, so the user
                // can resize only horizontally.
                if (resultsCollapsed)
                {
                    MaximumSize = new Size(Int32.MaxValue, Height);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
                this.ResumeLayout();
                // UpdatePanels runs after RestoreInitializingState, since it does nothing while
                // Initializing is true.
                UpdatePanels();
            }
        }

        /// <summary>
        /// Used to handle the resizing of contents on the page.
        /// </summary>
        /// <remarks>
        /// Must be non-event driven.
        /// </remarks>
        private void eventFrameSearchPage1_ContentsSizeChanged(object sender, ContentsSizeChangedArgs e)
        {
            //
            // Prevent a lot of excessive processing before the dialog box is completely set up
            //
            if (mOnLoadCompleted == false )
            {
               return;
            }

            //
            // Set the flag to indicate that we need to relayout the panels
            //
            Relayout = true;
        }

        /// <summary>
        /// Handles the needed post process resize events.  Used to allow the
        /// resizing to occur properly.
        /// </summary>
        /// <remarks>
        /// Must be non-event driven.
        /// </remarks>
        protected override void ExecutePostProcessEvent()
        {
            // The steps run in a fixed order: panels, then layout, then saving the window state.
            // Each flag is cleared before its work, so a flag set again during that work schedules
            // a fresh pass and is not lost.
            base.ExecutePostProcessEvent();

            //
            // Determine if we need to update the panel bounds
            //
            if (UpdateThePanels == true)
            {
                UpdateThePanels = false;
                UpdatePanels();
            }

            //
            // Check if we need to relayout the dialog
            //
            if (Relayout == true)
            {
                Relayout = false;
                LayoutControls();
            }

            //
            // Check if we need to save the window state
            //
            if (SaveWindowStateImmediately == true)
            {
                SaveWindowStateImmediately = false;
                SaveTheWindowState();
            }
        }

        /// <summary>
        /// Used to perform the general work required after an event has occurred.
        /// </summary>
        /// <remarks>
        /// Must be non-event driven.
        /// </remarks>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            try
            {
                // The page is stretched down to the button row before the dialog is laid out
                // again.
                eventFrameSearchPage1.Height = btnOK.Top - eventFrameSearchPage1.Margin.Bottom - btnOK.Margin.Top;
                LayoutControls();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Determines whether we are suppose to update our panels.
        /// </summary>
        protected bool UpdateThePanels
        {
            get
            {
                return mUpdateThePanels;
            }
            set
            {
                mUpdateThePanels = value;
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }

        }

        /// <summary>
        /// Determines whether we should save the window size immediately.
        /// </summary>
        protected bool SaveWindowStateImmediately
        {
            get
            {
                return mSaveWindowStateImmediately;
            }
            set
            {
                mSaveWindowStateImmediately = value;
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Overrides the window changed event to  reposition the controls
        /// when the form changes sizes.
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// Must be non-event driven.
        /// </remarks>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Size changes made while initializing, or before OnLoad has finished, are left to
            // OnLoad's own layout.
            if (Initializing == true)
            {
                return;
            }

            //
            // Prevent a lot of excessive processing before the dialog box is completely set up
            //
            if (mOnLoadCompleted == false )
            {
               return;
            }

            // The page height is remembered only while the results are open. Collapsed heights
            // must not replace the expanded value that LayoutControls restores.
            if (!eventFrameSearchPage1.ResultsCollapsed)
            {
                LastEventFrameSearchPageHeight = eventFrameSearchPage1.Height;
            }

            if (IsHandleCreated)
            {
                // ExpandedHeight is likewise updated only while the results are open.
                // SaveTheWindowState persists it in place of a collapsed height.
                if (!eventFrameSearchPage1.ResultsCollapsed)
                {
                    ExpandedHeight = Height;
                }
                // The save is deferred to ExecutePostProcessEvent rather than written on each size
                // step.
                SaveWindowStateImmediately = true;
            }

            //
            // Set up to reset the panels
            //
            UpdateThePanels = true;
            GeneralWorkRequired = true;
        }

        private void UpdateHeight(int minimumWidth, int minimumHeight, int height)
        {
            //
            // Verify that the width is greater than the search page.
            //
            if (Width < eventFrameSearchPage1.Right)
            {
                // When the form is narrower than the page, the scroll width is widened to the
                // page's right edge plus the border constant.
                minimumWidth =  eventFrameSearchPage1.Right + kMinimumBottomBorder;
            }
            if (AutoScroll == true)
            {
                AutoScrollMinSize = new Size(minimumWidth, minimumHeight);
            }
            Height = height;
        }

        private void CheckIfAutoScrollNeeded(int minimumHeight)
        {
            // Determine the size of the screen
            Rectangle screenRectangle = DrawingHelper.GetScreenRectangle(this);

            //
            // Allow scroll if the screen width is too small for proper display,
            // or if the screen height is too small.
            //
            if (screenRectangle.Width < MinimumSize.Width ||
                screenRectangle.Width < this.Width ||
                screenRectangle.Height < minimumHeight)
            {
                // Scrolling is turned on when the screen is narrower than the minimum or current
                // width, or shorter than the needed height.
                AutoScroll = true;
            }
            else
            {
                // The scroll minimum is cleared before scrolling is turned off, so no scroll
                // extent is left over.
                AutoScrollMinSize = new Size(0, 0);
                AutoScroll = false;
            }
        }

        /// <summary>
        /// Updates the scrolling state of the dialog panels.
        /// </summary>
        /// <remarks>
        /// Must be non-event driven.
        /// </remarks>
        private void UpdatePanels()
        {
            //
            // Prevent a lot of excessive processing before the dialog box is completely set up
            //
            if (Initializing == true)
            {
                return;
            }

            try
            {
                SaveInitializingState(true);
                // The estimate is the page's minimum height plus its Top, plus the scroll offset
                // while scrolling, plus the bottom border, the button and the frame.
                int bestHeight = eventFrameSearchPage1.MinimumSize.Height + eventFrameSearchPage1.Top;
                int height = AutoScroll ? bestHeight + VerticalScroll.Value :
                                             bestHeight;

                height += mBottomBorder;
                height += btnOK.Height;
                height += mOuterWindowHeight;

                CheckIfAutoScrollNeeded(height);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
            finally
            {
                ResumeLayout();
                RestoreInitializingState();
            }
        }

        #endregion

        #region Properties

        //
        // General properties
        //
        /// <summary>
        /// Used to Enable/Disable the context menu for search result list items.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("Used to Enable/Disable the context menu for search result list items.")]
        [System.ComponentModel.Category("AF")]
        public bool EnableResultListContextMenu
        {
            get
            {
                return eventFrameSearchPage1.EnableResultListContextMenu;
            }
            set
            {
                eventFrameSearchPage1.EnableResultListContextMenu = value;
            }
        }

        /// <summary>
        /// Used to set the Event Frame Search Criteria.  If the criteria is not set,
        /// then the dialog returns all of the entries without filtering using the
        /// information provided by the user.
        /// </summary>
        /// <seealso cref="EventFrameQueryDialog.EventFrameCriteria"/>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public AFEventFrameCriteria EventFrameCriteria
        {
            get
            {
                return eventFrameSearchPage1.EventFrameCriteria;
            }
            set
            {
                eventFrameSearchPage1.EventFrameCriteria = value;
                // The page's criteria are forced to use the event-frame search type whatever the
                // caller passed.
                eventFrameSearchPage1.EventFrameCriteria.UseEventFrameSearchType = true;
            }
        }

        /// <summary>
        /// Indicates if we should use the original text for the dialog.  When the title
        /// text is changed due to the user user pressing the manual search mode button,
        /// we need to change this to false so that we don't revert the changes back to
        /// their original values.
        /// </summary>
        /// <seealso cref="EventFrameQueryDialog.OnTextChanged"/>
        protected bool OriginalText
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
        #endregion

        #region Methods

        /// <summary>
        /// Handles the display of the dialog box and any specific items.
        /// </summary>
        /// <param name="e">Event parameter used for event handling</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A saved size is clamped to the screen height, both for the remembered expanded
            // height and for the current window height.
            if (!RestoredWindowSize.IsEmpty)
            {
                ExpandedHeight = RestoredWindowSize.Height;
                Rectangle screenRectangle = DrawingHelper.GetScreenRectangle(this);
                if (ExpandedHeight > screenRectangle.Height)
                {
                    ExpandedHeight = screenRectangle.Height;
                }

                if (Height > screenRectangle.Height)
                {
                    Height = screenRectangle.Height;
                }

                // The page height is seeded from the restored window height.
                LastEventFrameSearchPageHeight = ExpandedHeight;
            }

            // mOuterWindowHeight is measured after PositionControls and before GeneralWorkRequired
            // triggers LayoutControls, which depends on it. For example, Height 400 with
            // ClientSize.Height 361 gives 39 for the title bar and borders.
            PositionControls();
            mOuterWindowHeight = Height - ClientSize.Height;

            //
            // Set the required event triggering variable
            //
            PISystems systems = AFHelper.PISystems;

            GeneralWorkRequired = true;
            UpdateTitle();

            UpdatePanels();

            AdjustControlsForLocalization = true;
            CheckOKEnable();

            // This is set last, so size and content changes raised during OnLoad are not handled
            // as user changes.
            mOnLoadCompleted = true;
        }


        /// <summary>
        /// Called when the control has been changed.  Used to indicate that the control values
        /// should be rechecked and that the reset flag is set in the method.
        /// </summary>
        protected override void ControlChanged()
        {
            base.ControlChanged();
        }

        //
        // PI System connection Event handler functions.
        //
        private void PISystemEnableChange(bool bEnabled)
        {
            eventFrameSearchPage1.EnablePISystem = bEnabled;
        }

        private void DatabaseEnableChange(bool bEnabled)
        {
            eventFrameSearchPage1.EnableDatabase = bEnabled;
        }

        /// <summary>
        /// Used to Enable/Disable connections to PI systems by this user interface object.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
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
        /// Used to Enable/Disable connection to the database by this user interface object.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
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
        /// ShowDialog with Window and AFDatabase.
        /// </summary>
        /// <param name="window">The window</param>
        /// <param name="database">The database</param>
        public DialogResult ShowDialog(IWin32Window window, AFDatabase database)
        {
            InitializeDatabase(database);
            return base.ShowDialog(window);
        }

        /// <summary>
        /// ShowDialog with only AFDatabase.
        /// </summary>
        /// <param name="database">The database</param>
        public DialogResult ShowDialog(AFDatabase database)
        {
            InitializeDatabase(database);
            return base.ShowDialog();
        }

        /// <summary>
        /// Initializes the database.
        /// </summary>
        /// <param name="database">An AFDatabase.</param>
        protected void InitializeDatabase(AFDatabase database)
        {
            // A null argument keeps the current Database, but the page is always resynced to it.
            if (database != null)
            {
                Database = database;
            }
            eventFrameSearchPage1.Database = Database;
        }

        /// <summary>
        /// Event frame collection used to store the search results.
        /// </summary>
        /// <seealso cref="EventFrameQueryDialog.EventFrames"/>
        public AFNamedCollectionList<AFEventFrame> EventFrames
        {
            get
            {
                // The list is taken lazily from the page and cached. It is refreshed only when
                // mEventFrames is reset to null, as EndShowDialog and the Database setter do.
                if (mEventFrames == null)
                {
                    mEventFrames = eventFrameSearchPage1.EventFrames;
                }
                return mEventFrames;
            }
            set
            {
                eventFrameSearchPage1.EventFrames = value;
                mEventFrames = eventFrameSearchPage1.EventFrames;
            }
        }

        /// <summary>
        /// Search object used by the search page.
        /// </summary>
        /// <seealso cref="EventFrameQueryDialog.EventFrameSearchObject"/>
        public AFEventFrameSearch EventFrameSearchObject
        {
            get
            {
                return eventFrameSearchPage1.EventFrameSearchObject;
            }
            set
            {
                eventFrameSearchPage1.EventFrameSearchObject = value;
                mEventFrameSearchObject = eventFrameSearchPage1.EventFrameSearchObject;
            }
        }

        /// <summary>
        /// Used to indicate that Host and Server To Connect properties should be
        /// used to connect when OK is pressed.
        /// </summary>
        public bool ShowConnections
        {
            get
            {
                return mShowConnections;
            }
            set
            {
                mShowConnections = value;
                eventFrameSearchPage1.ShowConnections = value;
            }
        }

        #region Save Criteria

        /// <summary>
        /// Saves the search criteria to the registry by calling the user control property
        /// for saving the search criteria.
        /// </summary>
        public override void SaveSearchCriteria()
        {
            eventFrameSearchPage1.SaveSearchCriteria();

            SavePISystemToRegistry();
            SaveAFDatabaseToRegistry();
        }

        /// <summary>
        /// Collects all the search criteria data from the search page.  If no PI System
        /// is set, the PI System and database are read from the registry.
        /// </summary>
        public override void CollectSearchCriteria()
        {
            eventFrameSearchPage1.CollectSearchCriteria();

            // The registry is read only when no PI System is set. It supplies the database as well
            // as the system.
            if (PISystem == null)
            {
                GetPISystemFromRegistry();
                GetAFDatabaseFromRegistry();
            }
        }
        #endregion

        /// <summary>
        /// Raises the TextChanged event to handle the changing of the
        /// form caption bar.  Interesting issue with the title bar of
        /// dialogs and windows.
        /// </summary>
        /// <param name="e">Event parameter used for event handling</param>
        /// <remarks>
        /// Works for dialogs and windows.
        /// </remarks>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            //
            // Need to check to see if we are to handle the text change.
            //
            if (!mTestForOriginalText)
            {
                return;
            }
            OriginalText = false;
        }

        /// <summary>
        /// Initializes the dialog just before it's completely loaded into memory but
        /// prior to the dialog being shown. 
        /// </summary>
        protected override void InitializeShowDialog()
        {
            // Title tracking is turned off before the base setup, so titles set during setup do
            // not clear OriginalText.
            mTestForOriginalText = false;
            SearchDoneOnOKPress = false;
            base.InitializeShowDialog();
            try
            {
                SaveInitializingState(true);
                RebuildList();
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        private void eventFrameSearchPage1_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            // A double-click closes with OK directly. It skips btnOK_Click, so no search on OK and
            // no saving of the criteria buttons happens.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the termination of the show dialog.
        /// </summary>
        /// <param name="dr">Dialog result to test</param>
        ///
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);
            if (dr == DialogResult.OK)
            {
                try
                {
                    //
                    // Obtain the user selected event frames from the search page.
                    //
                    mEventFrames = null;
                    object treeNodes = eventFrameSearchPage1.AFSelection;
                    // The selection is collected only when the caller wants selected items and no
                    // search ran on OK. In every other case the finally block returns all results.
                    if (!ReturnEntireQuery && treeNodes != null && !SearchDoneOnOKPress)
                    {
                        // The list is created against Database, cast to AFObject.
                        mEventFrames = new AFNamedCollectionList<AFEventFrame>((AFObject)Database);
                        //
                        // Check the kinds of selections that are allowed.
                        //
                        if (treeNodes != null)
                        {
                            // AFSelection may be an array, an IList or a single event frame. Items
                            // that are not event frames are skipped.
                            if (treeNodes is Array)
                            {
                                Array items = treeNodes as Array;
                                if (items != null && items.Length > 0)
                                {
                                    for (int i = 0; i < items.Length; i++)
                                    {
                                        AFEventFrame element = items.GetValue(i) as AFEventFrame;
                                        if (element != null)
                                        {
                                            mEventFrames.Add(element);
                                        }
                                    }
                                }
                            }
                            else if (treeNodes is System.Collections.IList)
                            {
                                System.Collections.IList list = treeNodes as System.Collections.IList;
                                if (list != null && list.Count > 0)
                                {
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        AFEventFrame element = list[i] as AFEventFrame;
                                        if (element != null)
                                        {
                                            mEventFrames.Add(element);
                                        }
                                    }
                                }
                            }
                            else if (treeNodes is AFEventFrame)
                            {
                                mEventFrames.Add(treeNodes as AFEventFrame);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // If collection threw or was skipped, the result falls back to the page's full
                    // result list.
                    if (mEventFrames == null)
                    {
                        mEventFrames = eventFrameSearchPage1.EventFrames;
                    }
               }
            }
            // Cleanup runs for every dialog result, not only for OK.
            Cleanup();
        }

        protected override void ClearList(PISystem system)
        {
            // The results and the database are dropped only when the given system is not
            // connected.
            if (!AFHelper.Connected(system))
            {
                EventFrames.Clear();
                Database = null;
            }
        }

        /// <summary>
        /// Gets or sets AFDatabase property.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public override AFDatabase Database
        {
            get
            {
                return base.Database;
            }

            set
            {
                // The static Equals also handles a null current or new database.
                bool bFireChangedEvent = !Equals(base.Database, value);

                base.Database = value;
                eventFrameSearchPage1.Database = value;
                if (bFireChangedEvent && value != null)
                {
                    // After load, a change of database drops the cache and rebuilds the list.
                    // Before load, the cache is dropped only if it exists and is empty, and no
                    // rebuild runs.
                    if (mOnLoadCompleted == true || (mEventFrames != null && mEventFrames.Count <= 0))
                    {
                        mEventFrames = null;
                        if (mOnLoadCompleted == true)
                        {
                            RebuildList();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used to indicate if we can perform a multi-selection.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                return eventFrameSearchPage1.MultiSelect;
            }
            set
            {
                eventFrameSearchPage1.MultiSelect = value;
            }
        }

        /// <summary>
        /// Used to indicate that the user must select something from the results
        /// list before leaving the search dialog.  If nothing was selected in the
        /// results list then the OK button is disabled.
        /// </summary>
        public bool UserMustSelectBeforeLeaving
        {
            get
            {
                return mUserMustSelectBeforeLeaving;
            }
            set
            {
                mUserMustSelectBeforeLeaving = value;
            }
        }

        /// <summary>
        /// Used to ignore the check for selections within the results list and allows
        /// the control to return nothing, one, or multiple selections within the
        /// the results list.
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
        /// Used to indicate if the results list panel of the query should be initially closed or open.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool ResultsInitiallyClosed
        {
            get
            {
                return mResultsInitiallyClosed;
            }
            set
            {
                mResultsInitiallyClosed = value;
                eventFrameSearchPage1.ResultsInitiallyClosed = value;
            }
        }

        /// <summary>
        /// Used to indicate if the criteria panel of the query should be initially open or closed.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool CriteriaInitiallyOpened
        {
            get
            {
                return mCriteriaInitiallyOpened;
            }
            set
            {
                mCriteriaInitiallyOpened = value;
                eventFrameSearchPage1.CriteriaInitiallyOpened = value;
            }
        }
        /// <summary>
        /// Perform the actual database search for event frames. 
        /// </summary>
        /// <param name="database">AFDatabase to search</param>
        public void Search(AFDatabase database)
        {
            eventFrameSearchPage1.Search(database);
        }

        private void RebuildList()
        {
            try
            {
                eventFrameSearchPage1.AFSetObject(EventFrames, Database, null, null);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage((string)null, ex);
            }
        }

        private void CheckOKEnable()
        {
            bool enableOK = true;
            if (UserMustSelectBeforeLeaving)
            {
                // With UserMustSelectBeforeLeaving set, OK needs a non-null selection. Otherwise
                // OK is always enabled.
                enableOK = eventFrameSearchPage1.AFSelection != null;
            }
            btnOK.Enabled = enableOK;
        }

        /// <summary>
        /// Used to inidicate if the search operation has been performed.
        /// </summary>
        /// <seealso cref="EventFrameQueryDialog.SearchDone"/>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool SearchDone
        {
            get
            {
                return eventFrameSearchPage1.SearchDone;
            }
        }

        /// <summary>
        /// Used to inidicate when the search operation is performed.  This is if the Search
        /// on OK press is true and the search criteria has been changed.
        /// </summary>
        /// <seealso cref="EventFrameQueryDialog.SearchDoneOnOKPress"/>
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
         ///  Used to indicate that a search should be performed when the
         ///  OK button is pressed, prior to the dialog closing.  If the
         ///  value is false then no search is performed.  In addition,
         ///  if a search has been previously performed then the results
         ///  are returned.  If the results list contains no items, then
         ///  a check is performed to determine if there are any selections
         ///  in the criteria to perform the initial search.
         ///  </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public bool SearchOnOKPress
        {
            get
            {
                return mSearchOnOKPress;
            }
            set
            {
                mSearchOnOKPress = value;
            }
        }
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        internal bool ReturnSearchObject
        {
            get;set;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Because && binds tighter than ||, this block runs in two cases. The first is when
            // SearchOnOKPress is set and no search has run. The second is when a search has run
            // but nothing is selected, and that case applies whatever SearchOnOKPress holds.
            if (SearchOnOKPress && !eventFrameSearchPage1.SearchDone || (eventFrameSearchPage1.SearchDone && eventFrameSearchPage1.AFSelection == null))
            {
                if (eventFrameSearchPage1.ValidCriteria())
                {
                    // A search runs only if the user edited a criteria field or the caller wants
                    // the entire query. Otherwise the dialog closes with the results it already
                    // has.
                    if (eventFrameSearchPage1.UserUpdatedField || ReturnEntireQuery)
                    {
                        // This is copied to the page before Search so the page knows whether to
                        // hand back the search object along with the results.
                        eventFrameSearchPage1.ReturnSearchObject = ReturnSearchObject;
                        Search(Database);
                        // Setting this makes EndShowDialog skip collecting the selection and
                        // return the page's full EventFrames instead.
                        SearchDoneOnOKPress = true;
                    }
                }
                else
                {
                    // With invalid criteria the handler leaves without setting DialogResult to OK,
                    // so EndShowDialog collects no selection.
                    return;
                }
            }
            // The page does not persist its criteria buttons (see the constructor), so the dialog
            // saves them itself. It does this only when they changed and only on this OK path.
            if (mCriteriaButtonStateChanged)
            {
                eventFrameSearchPage1.SaveCriteriaButtons();
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Used to save or get the expanded height of the dialog box.
        /// </summary>
        protected int ExpandedHeight
        {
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
        /// Saves the window state of the form.
        /// </summary>
        /// <remarks>
        /// Must be non-event driven.
        /// </remarks>
        protected override void SaveTheWindowState()
        {
            try
            {
                // Nothing is saved when window-state saving is off or no registry key is set.
                if (SaveWindowState == true
                    && !AFFormBase.Empty(RegistryKey))
                {
                    Size savedSize = Size;
                    // A positive ExpandedHeight is stored instead of the current height, so a
                    // collapsed dialog reopens at its expanded size. 0 means no expanded height
                    // was recorded, so the current size is used.
                    if (ExpandedHeight > 0)
                        savedSize = new Size(Width, ExpandedHeight);
                    UserSettings.SavePositionInformation(RegistryKey, Location, savedSize, WindowState);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handler that checks if it needs to change the text on the form
        /// </summary>
        private void UpdateTitle()
        {
            // The title follows the page's visibility only while the caption is still the original
            // one.
            if (OriginalText)
            {
                if (eventFrameSearchPage1.Visible)
                {
                    Text = OSIsoft.AF.UI.Properties.Resources.TITLE_EventFrameSearch;
                }
                else
                {
                    Text = OSIsoft.AF.UI.Properties.Resources.TITLE_EventFrameSearchCriteria;
                }
            }
        }

        /// <summary>
        /// Intercepts HelpRequest and attempts to display a specific help topic.
        /// </summary>
        /// <param name="hevent"></param>
        /// <remarks>Intended for internal use.</remarks>
        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            // A handler of the base event may already have shown help.
            if (hevent.Handled)
                return;

            AFHelp.ShowHelpTopic("AF.chm",
                "GUID-14891636-159E-4917-96B2-03B28ADE630E.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// The OK state is rechecked on each selection change.
        /// </summary>
        private void eventFrameSearchPage1_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            CheckOKEnable();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Reset replaces the criteria with fresh ones for the current database that search
                // the full hierarchy, then clears the page.
                AFEventFrameCriteria clearGroupCriteria = new AFEventFrameCriteria(Database);
                clearGroupCriteria.SearchFullHierarchy = true;
                eventFrameSearchPage1.EventFrameCriteria = clearGroupCriteria;
                eventFrameSearchPage1.ResetPage();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Window Designer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private OSIsoft.AF.UI.PropertyPage.EventFrameSearchPage eventFrameSearchPage1;
        private System.Windows.Forms.Button btnReset;

        /// <summary>
        /// Required method for Designer support.
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventFrameQueryDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.eventFrameSearchPage1 = new OSIsoft.AF.UI.PropertyPage.EventFrameSearchPage();
            this.btnReset = new System.Windows.Forms.Button();
            this.SuspendLayout();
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
            // eventFrameSearchPage1
            // 
            resources.ApplyResources(this.eventFrameSearchPage1, "eventFrameSearchPage1");
            this.eventFrameSearchPage1.HelpContext = 0L;
            this.eventFrameSearchPage1.Name = "eventFrameSearchPage1";
            this.eventFrameSearchPage1.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.eventFrameSearchPage1_ItemSelected);
            this.eventFrameSearchPage1.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.eventFrameSearchPage1_ItemDoubleClick);
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // EventFrameQueryDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.eventFrameSearchPage1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EventFrameQueryDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
