/*
 * Shows an element search page in a modal dialog with OK, Close and Reset buttons, sizes the
 * window around that page, and turns the user's selection or search into the element list the
 * caller reads back. Layout work is deferred: handlers set the Relayout, UpdateThePanels or
 * SaveWindowStateImmediately flags, setting one to true calls SetPostProcessEvent, and
 * ExecutePostProcessEvent later runs each pending job once. Callers pass a database through
 * ShowDialog, which hands it to the page before the base dialog runs; InitializeShowDialog then
 * fills the list, and EndShowDialog builds Elements from the selection when the result is OK. Size
 * and content events do nothing until OnLoad has finished and set mOnLoadCompleted.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Collections;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.PropertyPage;
using System.Resources;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Summary description for ElementQueryDialog.
	/// </summary>
	/// <exclude/>
	internal class ElementQueryDialog : AFDialogForm
	{
		/// <summary>
		/// Saves the designer's minimum and maximum sizes and the Reset button's right and bottom
		/// margins before any resizing, because PositionControls, ButtonTop and LayoutControls
		/// compute positions from these saved values rather than from the current ones.
		/// </summary>
		public ElementQueryDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            SetDefaultRegistryKey();

            mOldMinimum = this.MinimumSize;
            mOldMaximum = this.MaximumSize;

            // The gap below the OK button minus the page's height, floored at
            // kMinimumBottomBorder; for example a 20 pixel gap and a 5 pixel page give 15.
            // UpdatePanels reserves this much space under the page.
            mBottomBorder = Math.Max(kMinimumBottomBorder, ClientSize.Height - btnOK.Bottom + (elementSearchPage1.Top - elementSearchPage1.Bottom));
            
            // The dialog saves the criteria buttons itself, in btnOK_Click, and only when the
            // CriteriaButtonStateChanged handler has set mCriteriaButtonStateChanged.
            elementSearchPage1.HandleCriteriaButtonPersistence = false;
            elementSearchPage1.ContentsSizeChanged += new EventHandler<ContentsSizeChangedArgs>(this.elementSearchPage1_ContentsSizeChanged);
            elementSearchPage1.CriteriaButtonStateChanged += new EventHandler<EventArgs>(this.elementSearchPage1_CriteriaButtonStateChange);
            elementSearchPage1.SearchChanged += new ElementSearchPage.SearchChangedHandler(this.elementSearchPage1_SearchChanged);

            // Sets the starting page height, which LayoutControls uses while the results are
            // expanded, before OnLoad or OnSizeChanged replace it.
            LastElementSearchPageHeight = elementSearchPage1.Height;
            mResetButtonRightMargin = ClientSize.Width - btnReset.Right;
            mResetButtonBottomMargin = ClientSize.Height - btnReset.Bottom;
            elementSearchPage1.SkipDefaultEntries = true;
        }
        
        /// <summary>
        /// Height of the frame and title bar, which is Height minus ClientSize.Height. OnLoad
        /// measures it, and it stays 0 until then; LayoutControls and UpdatePanels add it to sums
        /// based on the client area to get a full window height.
        /// </summary>
        int mOuterWindowHeight;
        /// <summary>
        /// While true, every caption change clears OriginalText so UpdateTitle stops replacing the
        /// caption. InitializeShowDialog turns it off before the dialog is shown.
        /// </summary>
        protected bool mTestForOriginalText;
        private AFNamedCollectionList<AFElement> mElements;
        private AFElementSearch mElementSearchObject;
        private bool mbReturnEntireQuery;
        private bool mUserMustSelectBeforeLeaving;
        /// <summary>
        /// Window height with the results shown. SaveTheWindowState stores it instead of the
        /// current height, so a dialog closed while collapsed reopens at its expanded size.
        /// </summary>
        protected int mExpandedHeight;
        protected int mBottomBorder;
        private const int kMinimumBottomBorder = 15;
        private int mResetButtonRightMargin;
        private int mResetButtonBottomMargin;
        /// <summary>
        /// Set when the user toggles the criteria buttons; btnOK_Click saves them only when this is
        /// set.
        /// </summary>
        private bool mCriteriaButtonStateChanged;
        private int mLastElementSearchPageHeight;
        private bool mRelayout;
        private Size mOldMinimum;
        private Size mOldMaximum;
        private bool mUpdateThePanels;
        private bool mSaveWindowStateImmediately;
        /// <summary>
        /// False until the last step of OnLoad. It keeps ContentsSizeChanged and OnSizeChanged from
        /// doing anything, and keeps the Database setter from rebuilding the list, while the form
        /// is still being set up.
        /// </summary>
        private bool mOnLoadCompleted;
        private bool mShowConnections;
        private bool mResultsInitiallyClosed;
        private bool mCriteriaInitiallyOpened;
        /// <summary>
        /// Set by btnOK_Click when pressing OK ran a search. EndShowDialog then keeps the page's
        /// own Elements and does not build a list from the selection.
        /// </summary>
        private bool mSearchDoneOnOKPress;
        protected bool mOriginalText = true;
        protected bool mShowElementCriteriaOnly = true;
        private bool mbPISystemEnabled = true;
        private bool mbDatabaseEnabled = true;
        protected bool mSearchOnOKPress = true;

        /// <summary>
        /// Any edit to the search means OK is no longer pressed straight after load, so btnOK_Click
        /// then searches only if a field was updated or the whole query is returned.
        /// </summary>
        private void elementSearchPage1_SearchChanged(object sender, EventArgs e)
        {
            OKPressedImmediately = false;
        }

        private void elementSearchPage1_CriteriaButtonStateChange(object sender, EventArgs e)
        {
            mCriteriaButtonStateChanged = true;
        }


        protected int LastElementSearchPageHeight
        {
            get
            {
                return mLastElementSearchPageHeight;
            }
            set
            {
                mLastElementSearchPageHeight = value;
            }
        }

        /// <summary>
        /// Setting true schedules a post-process pass. ExecutePostProcessEvent clears the flag
        /// before it calls LayoutControls, so several requests made before that pass produce a
        /// single layout.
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
                if (value == true)
                    SetPostProcessEvent();
            }
        }
        /// <summary>
        /// Places the controls for the current client size: the page at the origin at full width,
        /// Reset at the right keeping its designer margin, Close and then OK chained to its left on
        /// the same row, and the page stretched down to the buttons. For example a 500 wide client
        /// with no padding, a right margin of 3, a button width of 75 and a saved margin of 12 puts
        /// Reset at x = 410.
        /// </summary>
        private void PositionControls()
        {
            try
            {
                // The state is restored in the finally block even if layout throws. OnSizeChanged
                // and UpdatePanels skip their work while Initializing is true, so moving controls
                // here does not start them.
                SaveInitializingState(true);
                this.SuspendLayout();

                Size size = this.ClientSize;

                elementSearchPage1.Location = new Point(0, 0);
                elementSearchPage1.Width = size.Width;

                int x = Math.Max(0, size.Width - this.Padding.Right - btnReset.Margin.Right - btnReset.Width - mResetButtonRightMargin);

                int y = ButtonTop();
                btnReset.Left = x;
                btnReset.Top = y;

                AFHelper.SetToTheLeftOf(btnReset, btnClose);
                btnClose.Top = y;
                AFHelper.SetToTheLeftOf(btnClose, btnOK);
                btnOK.Top = y;

                // The page ends just above the OK button's top margin, so the page and the buttons
                // do not overlap.
                elementSearchPage1.Height = btnOK.Top - btnOK.Margin.Top - elementSearchPage1.Margin.Bottom;

                LastElementSearchPageHeight = elementSearchPage1.Height;
            }
            catch (System.Exception ex)
            {
                ex.GetType();
            }
            finally
            {
                this.ResumeLayout();
                RestoreInitializingState();
            }
        }
        /// <summary>
        /// Top edge of the button row, measured up from the bottom of the client area by the
        /// padding, the Reset margin, the button height and the saved bottom margin. For example a
        /// client height of 400, no padding, a margin of 3, a height of 23 and a saved margin of 12
        /// give 374 - 12 = 362. The saved margin is subtracted after the floor of zero, so a very
        /// small client area can give a negative top.
        /// </summary>
        private int ButtonTop()
        {
            int buttonTop = Math.Max(0, ClientSize.Height - this.Padding.Bottom - btnReset.Margin.Bottom - btnReset.Height);
            return buttonTop - mResetButtonBottomMargin;
        }
        /// <summary>
        /// Sets the window height to fit the page. While the results are collapsed it uses the
        /// height of the page contents; otherwise it uses the last expanded page height. For
        /// example a frame of 39, a page of 300 at top 0, a page margin of 3, a button of 23 with
        /// margins of 3 and 3, and no padding give 371.
        /// </summary>
        private void LayoutControls()
        {
            try
            {
                this.SuspendLayout();
                SaveInitializingState(true);

                bool bCollapsed = elementSearchPage1.ResultsCollapsed;

                int availablePageHeight = (bCollapsed ? elementSearchPage1.ContentsSize.Height : LastElementSearchPageHeight) + elementSearchPage1.Top;

                int minimumHeight = mOuterWindowHeight + availablePageHeight + elementSearchPage1.Margin.Bottom + btnOK.Height + btnOK.Margin.Top + btnOK.Margin.Bottom + this.Padding.Bottom;

                // The minimum height drops to the computed height when that is below the designer
                // minimum; otherwise the designer minimum stays. The width always keeps the
                // designer value.
                if (minimumHeight < mOldMinimum.Height)
                    this.MinimumSize = new System.Drawing.Size(mOldMinimum.Width, minimumHeight);
                else
                    this.MinimumSize = mOldMinimum;

                this.MaximumSize = mOldMaximum;
                // The limits are set first, so the new height is not clamped by the limits left
                // over from an earlier collapsed layout.
                this.Height = minimumHeight;

                elementSearchPage1.Height = availablePageHeight;
                btnOK.Top = ClientSize.Height - btnOK.Height - btnOK.Margin.Bottom;
                btnReset.Top = btnOK.Top;
                btnClose.Top = btnOK.Top;
                // While collapsed, the maximum height is pinned to the current height, so the user
                // can widen the window but not make it taller.
                if (bCollapsed)
                    this.MaximumSize = new Size(int.MaxValue, this.Height);
            }
            catch (System.Exception ex)
            {
                ex.GetType();
            }
            finally
            {
                RestoreInitializingState();
                this.ResumeLayout();

                // Runs after RestoreInitializingState, because UpdatePanels returns at once while
                // Initializing is set.
                UpdatePanels();
            }
        }
        /// <summary>
        /// Changes to the contents during load are ignored, because OnLoad runs its own layout
        /// sequence; later changes schedule a deferred relayout.
        /// </summary>
        private void elementSearchPage1_ContentsSizeChanged(object sender, ContentsSizeChangedArgs e)
        {
            if (!mOnLoadCompleted)
                return;
            
            Relayout = true;
        }


        /// <summary>
        /// Runs the pending work in a fixed order: panels, then layout, then saving the window
        /// state. Each flag is cleared before its work runs, so a setter that fires during the work
        /// schedules another pass instead of being lost.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            if (UpdateThePanels)
            {
                UpdateThePanels = false;
                UpdatePanels();
            }
            if (Relayout)
            {
                Relayout = false;
                LayoutControls();
            }
            if (SaveWindowStateImmediately)
            {
                SaveWindowStateImmediately = false;
                SaveTheWindowState();
            }
        }

        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            try
            {
                // Stretches the page to just above the OK button, then lets LayoutControls fit the
                // window height around it.
                elementSearchPage1.Height = btnOK.Top - elementSearchPage1.Margin.Bottom - btnOK.Margin.Top;
                LayoutControls();
            }
            catch (System.Exception eX)
            {
                eX.GetType();
            }
        }
        /// <summary>
        /// Setting true schedules a post-process pass, which calls UpdatePanels once and clears the
        /// flag.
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
                    SetPostProcessEvent();
            }
        }
        /// <summary>
        /// Setting true schedules a post-process pass, which writes the window position and size
        /// once and clears the flag.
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
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Records sizes only after load and outside initializing layout. The page height and
        /// ExpandedHeight change only while the results are shown, so collapsing the results does
        /// not overwrite the size to restore. The window state is saved only once a window handle
        /// exists.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            
            if (Initializing)
                return;
            
            if (!mOnLoadCompleted)
                return;

            if (elementSearchPage1.ResultsCollapsed == false)
                LastElementSearchPageHeight = elementSearchPage1.Height;

            if (this.IsHandleCreated)
            {
                if (!elementSearchPage1.ResultsCollapsed)
                    ExpandedHeight = this.Height;
                
                SaveWindowStateImmediately = true;
            }
            UpdateThePanels = true;
            GeneralWorkRequired = true;

        }
        /// <summary>
        /// If the form is narrower than the page's right edge, the minimum scroll width becomes
        /// that edge plus kMinimumBottomBorder. The scroll minimum applies only while AutoScroll is
        /// on.
        /// </summary>
        private void UpdateHeight(int minimumWidth, int minimumHeight, int height)
        {
            if (this.Width < elementSearchPage1.Right)
                minimumWidth = elementSearchPage1.Right + kMinimumBottomBorder;

            if (this.AutoScroll)
                this.AutoScrollMinSize = new Size(minimumWidth, minimumHeight);
            this.Height = height;
        }
        /// <summary>
        /// Turns on AutoScroll when the screen area for this form is narrower than the form's
        /// minimum or current width, or shorter than the required height. Otherwise it clears the
        /// scroll minimum and turns scrolling off.
        /// </summary>
        private void CheckIfAutoScrollNeeded(int minimumHeight)
        {
            Rectangle rScreen = DrawingHelper.GetScreenRectangle(this);
            if (rScreen.Width < this.MinimumSize.Width || rScreen.Width < this.Width || rScreen.Height < minimumHeight)
            {
                this.AutoScroll = true;
            }
            else
            {
                this.AutoScrollMinSize = new Size(0, 0);
                this.AutoScroll = false;
            }
        }
        /// <summary>
        /// Finds the window height needed to show the page at its minimum size, then lets
        /// CheckIfAutoScrollNeeded decide on scrolling. For example a page minimum of 200 at top 0,
        /// a border of 15, a button of 23 and a frame of 39 need 277.
        /// </summary>
        private void UpdatePanels()
        {
            if (Initializing)
                return;

            try
            {
                SaveInitializingState(true);

                int onScreenHeight = elementSearchPage1.MinimumSize.Height + elementSearchPage1.Top;
                int minimumHeight;

                //if we have AutoScroll is True, need to take AutoScrollPosition of VerticalScroll into account
                if (this.AutoScroll)
                    minimumHeight = onScreenHeight + this.VerticalScroll.Value + mBottomBorder + btnOK.Height + mOuterWindowHeight;
                else
                    minimumHeight = onScreenHeight + mBottomBorder + btnOK.Height + mOuterWindowHeight;

                CheckIfAutoScrollNeeded(minimumHeight);
            }
            catch (System.Exception exception)
            {
                // Errors here are shown to the user, not hidden like the other layout errors.
                DisplayErrorMessage(exception);
            }
            finally
            {
                this.ResumeLayout();
                RestoreInitializingState();
            }
        }
        /// <summary>
        /// Passes straight through to the page, so the setting lives on the page and not in a field
        /// of the dialog.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(false)]
		[Browsable(true)]
        [Category("AF")]
        [Description("Used to Enable/Disable the context menu for search result list items.")]
		public bool EnableResultListContextMenu
		{
			get
			{
				return (elementSearchPage1.EnableResultListContextMenu);
			}
			set
			{
				elementSearchPage1.EnableResultListContextMenu = value;
			}
		}
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFElementCriteria ElementCriteria
        {
            get
            {
                return (elementSearchPage1.ElementCriteria);
            }
            set
            {
                elementSearchPage1.ElementCriteria = value;
            }
        }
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
        /// <summary>
        /// Restores the saved window size, clamped to the screen height. The restored height
        /// becomes both the expanded height and the last page height, and then the controls are
        /// positioned.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!RestoredWindowSize.IsEmpty)
            {
                ExpandedHeight = RestoredWindowSize.Height;
                Rectangle screenRectangle = DrawingHelper.GetScreenRectangle(this);
                if (this.ExpandedHeight > screenRectangle.Height)
                    this.ExpandedHeight = screenRectangle.Height;
                if (this.Height > screenRectangle.Height)
                    this.Height = screenRectangle.Height;
                LastElementSearchPageHeight = ExpandedHeight;
            }

            PositionControls();

            // Measured after PositionControls and before UpdatePanels, which needs the frame
            // height.
            mOuterWindowHeight = this.Height - this.ClientSize.Height;

			// Connect to the PISystem, so we are ready to display the results.
			var myPISystems = AFHelper.PISystems;

			GeneralWorkRequired = true;

            UpdateTitle();
            UpdatePanels();

            AdjustControlsForLocalization = true;
            CheckOKEnable();
            // These two are set last, so search changes and size events raised during load do not
            // clear OKPressedImmediately or start a relayout.
            OKPressedImmediately = true;
            mOnLoadCompleted = true;
        }

        private void PISystemEnableChange(bool bEnabled)
        {
            elementSearchPage1.EnablePISystem = bEnabled;
        }

        private void DatabaseEnableChange(bool bEnabled)
        {
            elementSearchPage1.EnableDatabase = bEnabled;
        }

        /// <summary>
        /// The setter stores the value and passes it to the page; the getter returns the stored
        /// copy.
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
        /// The database is set before the base dialog is shown, so the page already has it when the
        /// list is rebuilt.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window window, AFDatabase database)
        {
            InitializeDatabase(database);
            return base.ShowDialog(window);
        }

        public DialogResult ShowDialog(AFDatabase database)
        {
            InitializeDatabase(database);
            return base.ShowDialog();
        }
        /// <summary>
        /// A null argument keeps the current Database. In both cases the page is given the dialog's
        /// database.
        /// </summary>
        protected void InitializeDatabase(AFDatabase database)
        {
            if (database != null)
                this.Database = database;
            elementSearchPage1.Database = Database;
        }
        /// <summary>
        /// Lazily takes the page's list while no list is cached. EndShowDialog clears the cache and
        /// may replace it with a list built from the selection.
        /// </summary>
        public AFNamedCollectionList<AFElement> Elements
        {
            get
            {
                if (mElements == null)
                    mElements = elementSearchPage1.Elements;
                return (mElements);
            }
            set
            {
                elementSearchPage1.Elements = value;
                // Caches whatever the page holds after the assignment.
                mElements = elementSearchPage1.Elements;
            }
        }
        public AFElementSearch ElementSearchObject
        {
            get
            {
                return (elementSearchPage1.ElementSearchObject);
            }
            set
            {
                elementSearchPage1.ElementSearchObject = value;
                mElementSearchObject = elementSearchPage1.ElementSearchObject;
            }
        }
        public bool ShowConnections
        {
            get
            {
                return mShowConnections;
            }
            set
            {
                mShowConnections = value;
                elementSearchPage1.ShowConnections = value;
            }
        }
        /// <summary>
        /// Saves the page's criteria together with the selected PI system and database.
        /// </summary>
        public override void SaveSearchCriteria()
        {
            elementSearchPage1.SaveSearchCriteria();
            SavePISystemToRegistry();
            SaveAFDatabaseToRegistry();
        }

		/// <summary>
		/// The registry is read only when no PISystem is set, so a system the caller chose is not
		/// overwritten.
		/// </summary>
		public override void CollectSearchCriteria()
		{
            elementSearchPage1.CollectSearchCriteria();
            if (this.PISystem == null)
            {
                GetPISystemFromRegistry();
                GetAFDatabaseFromRegistry();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            if (!mTestForOriginalText)
                return;

            OriginalText = false;
        }
        /// <summary>
        /// Stops caption tracking before the base setup runs, then fills the list while
        /// initializing so that size handlers stay quiet.
        /// </summary>
        protected override void InitializeShowDialog()
        {
            mTestForOriginalText = false;
            base.InitializeShowDialog();
            try
            {
                SaveInitializingState(true);
                RebuildList();
            }
            catch (System.Exception ex)
            {
                ex.GetType();
            }
            finally
            {
                RestoreInitializingState();
            }
        }
        /// <summary>
        /// Sets the result directly, so a double click skips btnOK_Click: no search on OK and no
        /// saving of the criteria buttons.
        /// </summary>
        private void elementSearchPage1_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// On OK, when a selection exists, the whole query is not requested and OK did not run a
        /// search, Elements becomes a new list of the selected elements. Every other case falls
        /// back to the page's Elements. Cleanup runs for every result.
        /// </summary>
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);

            if (dr == DialogResult.OK)
            {
                try
                {
                    mElements = null;
                    object o = elementSearchPage1.AFSelection;

                    if (!this.ReturnEntireQuery && o != null)
                    {
                        if (SearchDoneOnOKPress == false)
                        {
                            // With the new list cached, the Elements getter returns it, so the Add
                            // calls below fill this list.
                            mElements = new AFNamedCollectionList<AFElement>(Database);
                            if (o != null)
                            {
                                // The selection may be an array, an IList or a single AFElement;
                                // entries that are not elements are skipped.
                                if (o is Array)
                                {
                                    Array oArray = o as Array;
                                    if (oArray != null && oArray.Length > 0)
                                    {
                                        for (int i = 0; i < oArray.Length; i++)
                                        {
                                            AFElement tempElement = oArray.GetValue(i) as AFElement;
                                            if (tempElement != null)
                                                Elements.Add(tempElement);
                                        }
                                    }
                                }
                                else if (o is IList)
                                {
                                    IList myIList = o as IList;
                                    if (myIList != null && myIList.Count > 0)
                                    {
                                        for (int i = 0; i < myIList.Count; i++)
                                        {
                                            AFElement tempElement = myIList[i] as AFElement;
                                            if (tempElement != null)
                                                Elements.Add(tempElement);
                                        }
                                    }
                                }
                                else if (o is AFElement)
                                    Elements.Add(o as AFElement);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    ex.GetType();
                }
                finally
                {
                    if (mElements == null)
                        mElements = elementSearchPage1.Elements;
                }
            }
            Cleanup();
        }

        /// <summary>
        /// Clears the list only when the system is not connected. Setting Database to null passes
        /// null to the page and does not rebuild the list.
        /// </summary>
        protected override void ClearList(PISystem system)
        {
            if (!AFHelper.Connected(system))
            {
                Elements.Clear();
                Database = null;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override AFDatabase Database
        {
            get
            {
                return base.Database;
            }
            set
            {
                // Compared before the assignment, because the rebuild below runs only when the
                // database changes to a value that is not null.
                bool bChanged = !object.Equals(base.Database, value);

                base.Database = value;
                elementSearchPage1.Database = value;

                if (bChanged == true && value != null)
                {
                    // Before load, the cached list is dropped only if it is empty, so a list the
                    // caller supplied survives. After load, any change drops the cache and
                    // rebuilds the list from the new database.
                    if (mOnLoadCompleted || (mElements != null && mElements.Count <= 0))
                    {
                        // Force a new search...
                        mElements = null;

                        if (mOnLoadCompleted)
                            RebuildList();
                    }
                }
            }
        }
        public bool MultiSelect
        {
            get
            {
                return elementSearchPage1.MultiSelect;
            }
            set
            {
                elementSearchPage1.MultiSelect = value;
            }
        }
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

        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool ResultsInitiallyClosed
        {
            get
            {
                return mResultsInitiallyClosed;
            }
            set
            {
                mResultsInitiallyClosed = value;
                elementSearchPage1.ResultsInitiallyClosed = value;
            }
        }

        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool CriteriaInitiallyOpened
        {
            get
            {
                return mCriteriaInitiallyOpened;
            }
            set
            {
                mCriteriaInitiallyOpened = value;
                elementSearchPage1.CriteriaInitiallyOpened = value;
            }
        }



        public void Search(AFDatabase database)
        {
            elementSearchPage1.Search(database);
        }
        private void RebuildList()
        {
            try
            {
                elementSearchPage1.AFSetObject(Elements, Database, null, null);
            }
            catch (System.Exception exception)
            {
                base.DisplayErrorMessage((string)null, exception);
            }
        }
        /// <summary>
        /// OK stays enabled unless UserMustSelectBeforeLeaving is set and the page has no
        /// selection; it is checked after load and on each item selection.
        /// </summary>
        private void CheckOKEnable()
        {
            bool bEnable = true;
            if (UserMustSelectBeforeLeaving == true)
            {
                bEnable = (elementSearchPage1.AFSelection != null);
            }
            btnOK.Enabled = bEnable;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool SearchDone
        {
            get
            {
                return elementSearchPage1.SearchDone;
            }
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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        internal bool ReturnSearchObject { get; set; }

        private bool OKPressedImmediately { get; set; }

        /// <summary>
        /// Searches when SearchOnOKPress is set and no search has run yet, or when a search has run
        /// but nothing is selected. Invalid criteria return early and leave the dialog open.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if ((SearchOnOKPress == true && elementSearchPage1.SearchDone == false) ||
                (elementSearchPage1.SearchDone == true && elementSearchPage1.AFSelection == null))
            {
                if (elementSearchPage1.ValidCriteria() == false)
                    return;

                // Set this so that the contents is set on the search object
                // so it can be returned when ReturnSearchObject is true.
                if (OKPressedImmediately == true || elementSearchPage1.UserUpdatedField || this.ReturnEntireQuery == true)
                {
                    elementSearchPage1.ReturnSearchObject = this.ReturnSearchObject;
                    this.Search(Database);
                    SearchDoneOnOKPress = true;
                }
            }
            if (mCriteriaButtonStateChanged)
                elementSearchPage1.SaveCriteriaButtons();
            // The designer gives btnOK no result, so this assignment is what closes the
            // dialog with OK. Enter reaches this path too, because btnOK is the AcceptButton.
            DialogResult = DialogResult.OK;
        }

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
        /// Writes only when saving is enabled and the registry key is not empty. A known expanded
        /// height replaces the current height, so a collapsed window is stored at full size.
        /// </summary>
        protected override void SaveTheWindowState()
        {
            try
            {
                if (SaveWindowState && !AFFormBase.Empty(RegistryKey))
                {
                    Size size = this.Size;

                    if (ExpandedHeight > 0)
                        size = new Size(this.Width, ExpandedHeight);
                    UserSettings.SavePositionInformation(RegistryKey, Location, size, WindowState);
                }
            }
            catch (System.Exception ex)
            {
                ex.GetType();
            }
        }
        /// <summary>
        /// Changes the caption only while OriginalText holds, so a caption set by the caller is
        /// kept. It picks the search title when the page is visible and the criteria title
        /// otherwise.
        /// </summary>
        private void UpdateTitle()
        {
            if (OriginalText)
            {
                if (elementSearchPage1.Visible)
                    Text = global::OSIsoft.AF.UI.Properties.Resources.TITLE_ElementSearch;
                else
                    Text = global::OSIsoft.AF.UI.Properties.Resources.TITLE_ElementSearchCriteria;
            }
        }
        /// <summary>
        /// Handlers from the base class and events get the first chance; the dialog opens its help
        /// topic only if none of them handled the request.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
                return;
            AFHelp.ShowHelpTopic("AF.chm", "GUID-7A0C90C4-B61A-4C87-BB9C-325388EEE8C1.html");
            hevent.Handled = true;
        }
        private void elementSearchPage1_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            CheckOKEnable();
        }

        /// <summary>
        /// Replaces the criteria with fresh criteria for the current database that search the full
        /// hierarchy, then resets the page to match them.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                AFElementCriteria criteria = new AFElementCriteria(Database);

                criteria.SearchFullHierarchy = true;

                elementSearchPage1.ElementCriteria = criteria;
                elementSearchPage1.ResetPage();
            }
            catch (System.Exception exception)
            {
                exception.GetType();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
       /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ElementQueryDialog));
            this.btnOK = new Button();
            this.btnClose = new Button();
            this.elementSearchPage1 = new ElementSearchPage();
            this.btnReset = new Button();
            base.SuspendLayout();
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.None;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            resources.ApplyResources(this.elementSearchPage1, "elementSearchPage1");
            this.elementSearchPage1.HelpContext = 0L;
            this.elementSearchPage1.Name = "elementSearchPage1";
            this.elementSearchPage1.ItemSelected += new ItemSelectedEventHandler(this.elementSearchPage1_ItemSelected);
            this.elementSearchPage1.ItemDoubleClick += new ItemDoubleClickEventHandler(this.elementSearchPage1_ItemDoubleClick);
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            base.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnClose;
            base.Controls.Add(this.btnReset);
            base.Controls.Add(this.elementSearchPage1);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnClose);
            base.Cursor = Cursors.Default;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ElementQueryDialog";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
		#endregion

        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Button btnClose;
        private ElementSearchPage elementSearchPage1;
        private Button btnReset;
    }
}
