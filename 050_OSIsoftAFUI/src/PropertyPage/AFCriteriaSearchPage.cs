using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The search page of the element and event frame search dialogs: the search box with its
    /// criteria buttons (<see cref="AFAdvancedSearchCtrl"/>) and a Search button at the top, the found
    /// objects below and a line with how many were found. The results can start closed until the
    /// first search; the page then reports the height it needs through <see cref="ContentsSizeChanged"/>.
    /// The criteria and the open state of the criteria can be kept in the user settings.
    /// </summary>
    public abstract class AFCriteriaSearchPage : AFPropertyPage
    {
        private const int kMargin = 3;
        private const string ksCriteriaOpened = "CriteriaOpened";

        protected readonly AFAdvancedSearchCtrl afSearch;
        protected readonly AFButton btnSearch;
        protected readonly AFViewControl afViewControl;
        protected readonly Label lblStatus;

        private AFDatabase mDatabase;
        private bool mSearchDone;
        private bool mUserUpdatedField;
        private bool mResultsCollapsed;
        private bool mResultsInitiallyClosed;
        private bool mCriteriaInitiallyOpened;
        private bool mHandleCriteriaButtonPersistence = true;
        private bool mEnableResultListContextMenu = true;
        private bool mEnablePISystem = true;
        private bool mEnableDatabase = true;
        private bool mPageLoaded;

        /// <summary>The height the page needs changed (the results were opened or closed, the criteria grew).</summary>
        public event EventHandler<ContentsSizeChangedArgs> ContentsSizeChanged;

        /// <summary>The criteria of the search box were opened or closed by the user.</summary>
        public event EventHandler<EventArgs> CriteriaButtonStateChanged;

        protected AFCriteriaSearchPage(AFIdentity searchIdentity)
        {
            SuspendLayout();
            afSearch = new AFAdvancedSearchCtrl();
            afSearch.Name = "afSearch";
            afSearch.DisplayExpandedMode = true;
            afSearch.ExpandedModeAFIdentity = searchIdentity;
            afSearch.AFUITextSearchOption = AFUITextSearchOption.StartsWith;
            afSearch.SearchChanged += new AFAdvancedSearchCtrl.SearchChangedEventHandler(afSearch_SearchChanged);
            afSearch.EnterKeyPressed += new AFAdvancedSearchCtrl.EnterKeyPressedEventHandler(afSearch_EnterKeyPressed);
            afSearch.CriteriaVisibilityChanged += new AFAdvancedSearchCtrl.CriteriaVisibilityChangedEventHandler(afSearch_CriteriaVisibilityChanged);
            afSearch.SizeChanged += delegate { LayoutPage(); };

            btnSearch = new AFButton();
            btnSearch.Name = "btnSearch";
            btnSearch.Text = Properties.Resources.LABEL_Search;
            btnSearch.AutoSize = true;
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += delegate { if (ValidCriteria()) Search(Database); };

            afViewControl = new AFViewControl();
            afViewControl.Name = "afViewControl";
            afViewControl.BorderStyle = BorderStyle.FixedSingle;
            afViewControl.DisplayPathLabel = false;
            afViewControl.HideSearchControl = true;
            afViewControl.PreferListView = true;
            afViewControl.ReadOnly = true;
            afViewControl.ItemSelected += new ItemSelectedEventHandler(afViewControl_ItemSelected);
            afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewControl_ItemDoubleClick);

            lblStatus = new Label();
            lblStatus.Name = "lblStatus";
            lblStatus.AutoEllipsis = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;

            Controls.Add(afSearch);
            Controls.Add(btnSearch);
            Controls.Add(afViewControl);
            Controls.Add(lblStatus);
            Size = new Size(520, 360);
            MinimumSize = new Size(320, 160);
            ResumeLayout(false);
        }

        #region settings

        /// <summary>The page keeps the open state of the criteria itself whenever the user changes it (else the host calls <see cref="SaveCriteriaButtons"/>).</summary>
        [DefaultValue(true), Category("AF")]
        public bool HandleCriteriaButtonPersistence
        {
            get { return mHandleCriteriaButtonPersistence; }
            set { mHandleCriteriaButtonPersistence = value; }
        }

        /// <summary>The search box starts empty rather than with the match-all text.</summary>
        [DefaultValue(false), Category("AF")]
        public bool SkipDefaultEntries { get; set; }

        /// <summary>The results stay closed until the first search.</summary>
        [DefaultValue(false), Category("AF")]
        public bool ResultsInitiallyClosed
        {
            get { return mResultsInitiallyClosed; }
            set
            {
                mResultsInitiallyClosed = value;
                if (!mPageLoaded)
                    SetResultsCollapsed(value && !mSearchDone);
            }
        }

        /// <summary>The criteria of the search box are open when the page is shown.</summary>
        [DefaultValue(false), Category("AF")]
        public bool CriteriaInitiallyOpened
        {
            get { return mCriteriaInitiallyOpened; }
            set { mCriteriaInitiallyOpened = value; }
        }

        /// <summary>The found objects offer their context menu.</summary>
        [DefaultValue(true), Category("AF")]
        public bool EnableResultListContextMenu
        {
            get { return mEnableResultListContextMenu; }
            set
            {
                mEnableResultListContextMenu = value;
                ApplyResultListContextMenu();
            }
        }

        /// <summary>Another PI System may be searched (the host offers the choice).</summary>
        [DefaultValue(true), Category("AF")]
        public bool EnablePISystem
        {
            get { return mEnablePISystem; }
            set { mEnablePISystem = value; }
        }

        /// <summary>Another database may be searched (the host offers the choice).</summary>
        [DefaultValue(true), Category("AF")]
        public bool EnableDatabase
        {
            get { return mEnableDatabase; }
            set { mEnableDatabase = value; }
        }

        /// <summary>The found objects are shown with their connections.</summary>
        [DefaultValue(false), Category("AF")]
        public bool ShowConnections { get; set; }

        /// <summary>A search also builds the saved-search object (<c>...SearchObject</c>) for the host.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReturnSearchObject { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool MultiSelect
        {
            get { return afViewControl.MultiSelect; }
            set
            {
                base.MultiSelect = value;
                afViewControl.MultiSelect = value;
            }
        }

        #endregion

        #region state

        /// <summary>The database searched.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual AFDatabase Database
        {
            get { return mDatabase; }
            set
            {
                if (object.Equals(mDatabase, value))
                    return;
                mDatabase = value;
                afSearch.PISystem = value == null ? null : value.PISystem;
                afSearch.Database = value;
                AFBaseSearchCriteria criteria = Criteria;
                if (criteria != null && value != null)
                    criteria.Database = value;
                SearchDone = false;
            }
        }

        /// <summary>A search was done for the current criteria.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SearchDone
        {
            get { return mSearchDone; }
            protected set { mSearchDone = value; }
        }

        /// <summary>The user changed the search since the last search.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UserUpdatedField
        {
            get { return mUserUpdatedField; }
        }

        /// <summary>The found objects are not shown (the page shows only the search box).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ResultsCollapsed
        {
            get { return mResultsCollapsed; }
        }

        /// <summary>The size of the page without the found objects.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size ContentsSize
        {
            get { return new Size(Width, afSearch.Bottom + kMargin); }
        }

        /// <summary>The selected found object(s).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFSelection
        {
            get { return afViewControl.AFSelection; }
            set { afViewControl.AFSelection = value; }
        }

        #endregion

        #region what the derived pages search

        /// <summary>The criteria of the search box (kept by the derived page).</summary>
        protected abstract AFBaseSearchCriteria Criteria { get; }

        /// <summary>Takes the criteria of the search box for the next search.</summary>
        protected abstract AFBaseSearchCriteria ReadCriteria();

        /// <summary>Finds the objects of the criteria and keeps them (and the search object when asked).</summary>
        protected abstract IList FindObjects(AFBaseSearchCriteria criteria);

        /// <summary>The plural name of the found objects, for the status line.</summary>
        protected abstract string ObjectsName { get; }

        /// <summary>The key of the user settings under which the criteria are kept.</summary>
        protected virtual string SettingsName
        {
            get { return GetType().Name + RegistryID; }
        }

        #endregion

        #region search

        /// <summary>Whether the search can be done: a database is chosen and the search box can be read.</summary>
        public bool ValidCriteria()
        {
            if (Database == null)
            {
                DisplayErrorMessage(Caption, Properties.Resources.ERR_InvalidDatabase);
                return false;
            }
            try
            {
                return ReadCriteria() != null;
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
                return false;
            }
        }

        /// <summary>Searches the database with the criteria of the search box and shows what was found.</summary>
        public void Search(AFDatabase database)
        {
            if (database != null)
                Database = database;
            if (Database == null)
                return;

            Cursor cursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                AFBaseSearchCriteria criteria = ReadCriteria();
                if (criteria == null)
                    return;
                criteria.Database = Database;
                criteria.StartingIndex = 0;
                criteria.TotalCount = 0;
                IList found = FindObjects(criteria);
                int count = found == null ? 0 : found.Count;
                ShowResults(found);
                string status = criteria.GetErrorStatus();
                if (string.IsNullOrEmpty(status))
                {
                    status = (criteria.TotalCount > count)
                        ? string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_FoundCountAndTotal, criteria.TotalCount, ObjectsName, count)
                        : string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_FoundCount, count, ObjectsName);
                }
                lblStatus.Text = status;
                mSearchDone = true;
                mUserUpdatedField = false;
                SetResultsCollapsed(false);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
            finally
            {
                Cursor = cursor;
            }
        }

        /// <summary>Shows the objects as the found objects.</summary>
        protected void ShowResults(IList found)
        {
            afViewControl.AFSetObject(found, Database, null, null);
            ApplyResultListContextMenu();
        }

        /// <summary>Shows the given objects (a list of found objects) in the page.</summary>
        public override void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
        {
            mAFObject = afobject;
            mAFContext = afcontext;
            mAFPath = afpath;
            mAFFilter = affilter;
            AFDatabase database = afcontext as AFDatabase;
            if (database != null)
                Database = database;
            ShowResults(afobject as IList);
        }

        /// <summary>Empties the search box, the criteria and the found objects.</summary>
        public override void ResetPage()
        {
            base.ResetPage();
            afSearch.Reset();
            ApplyCriteria();
            if (!SkipDefaultEntries)
                afSearch.Query = AFAdvancedSearchCtrl.AppendMatchAll(string.Empty);
            ShowResults(null);
            lblStatus.Text = string.Empty;
            mSearchDone = false;
            mUserUpdatedField = false;
        }

        /// <summary>Shows the criteria kept by the derived page in the search box.</summary>
        protected abstract void ApplyCriteria();

        #endregion

        #region settings kept for the user

        /// <summary>Keeps the criteria (and, when the page handles it, the open state of the criteria).</summary>
        public void SaveSearchCriteria()
        {
            AFBaseSearchCriteria criteria = ReadCriteria();
            if (criteria != null)
                criteria.SaveCriteria(SettingsName);
            if (HandleCriteriaButtonPersistence)
                SaveCriteriaButtons();
        }

        /// <summary>Reads the kept criteria back into the search box.</summary>
        public void CollectSearchCriteria()
        {
            AFBaseSearchCriteria criteria = Criteria;
            if (criteria != null && criteria.PersistedDataExists(SettingsName))
            {
                criteria.RestoreCriteria(SettingsName);
                if (Database != null)
                    criteria.Database = Database;
                ApplyCriteria();
            }
            mCriteriaInitiallyOpened = UserSettings.GetBool(SettingsName, ksCriteriaOpened, mCriteriaInitiallyOpened);
        }

        /// <summary>Keeps whether the criteria of the search box are open.</summary>
        public void SaveCriteriaButtons()
        {
            UserSettings.SaveBool(SettingsName, ksCriteriaOpened, afSearch.PanelOpened);
        }

        #endregion

        #region events

        private void afSearch_SearchChanged(object sender, EventArgs e)
        {
            if (Initializing)
                return;
            mUserUpdatedField = true;
            mSearchDone = false;
            OnSearchChanged(e);
        }

        /// <summary>The user changed the search.</summary>
        protected virtual void OnSearchChanged(EventArgs e)
        {
        }

        private void afSearch_EnterKeyPressed(object sender, CancelEventArgs e)
        {
            if (ValidCriteria())
                Search(Database);
            e.Cancel = true;
        }

        private void afSearch_CriteriaVisibilityChanged(object sender, EventArgs e)
        {
            if (HandleCriteriaButtonPersistence && mPageLoaded)
                SaveCriteriaButtons();
            EventHandler<EventArgs> handler = CriteriaButtonStateChanged;
            if (handler != null)
                handler(this, e);
            LayoutPage();
        }

        private void afViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            OnItemSelected(e);
        }

        private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            OnItemDoubleClick(e);
        }

        #endregion

        #region layout

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SaveInitializingState(true);
            try
            {
                ApplyCriteria();
                if (!SkipDefaultEntries && string.IsNullOrEmpty(afSearch.Query))
                    afSearch.Query = AFAdvancedSearchCtrl.AppendMatchAll(string.Empty);
                if (mCriteriaInitiallyOpened)
                    afSearch.PanelOpened = true;
            }
            finally
            {
                RestoreInitializingState();
            }
            mPageLoaded = true;
            SetResultsCollapsed(mResultsInitiallyClosed && !mSearchDone);
            LayoutPage();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutPage();
        }

        private void SetResultsCollapsed(bool collapsed)
        {
            bool changed = collapsed != mResultsCollapsed;
            mResultsCollapsed = collapsed;
            afViewControl.Visible = !collapsed;
            lblStatus.Visible = !collapsed;
            LayoutPage();
            if (changed)
            {
                EventHandler<ContentsSizeChangedArgs> handler = ContentsSizeChanged;
                if (handler != null)
                    handler(this, new ContentsSizeChangedArgs(ContentsSize, collapsed));
            }
        }

        /// <summary>Search box and button in a row at the top, the found objects below, the status line at the bottom.</summary>
        private void LayoutPage()
        {
            if (afSearch == null || btnSearch == null || afViewControl == null || lblStatus == null)
                return;
            Size client = ClientSize;
            Size buttonSize = btnSearch.GetPreferredSize(Size.Empty);
            btnSearch.Size = new Size(Math.Max(75, buttonSize.Width), Math.Max(23, buttonSize.Height));
            btnSearch.Location = new Point(Math.Max(kMargin, client.Width - kMargin - btnSearch.Width), kMargin);
            afSearch.Location = new Point(kMargin, kMargin);
            afSearch.Width = Math.Max(0, btnSearch.Left - 2 * kMargin);
            int statusHeight = lblStatus.PreferredHeight + kMargin;
            lblStatus.SetBounds(kMargin, Math.Max(0, client.Height - statusHeight), Math.Max(0, client.Width - 2 * kMargin), statusHeight - kMargin);
            int top = Math.Max(afSearch.Bottom, btnSearch.Bottom) + kMargin;
            afViewControl.SetBounds(kMargin, top, Math.Max(0, client.Width - 2 * kMargin), Math.Max(0, lblStatus.Top - kMargin - top));
        }

        private void ApplyResultListContextMenu()
        {
            if (!mEnableResultListContextMenu)
                afViewControl.ContextMenuStrip = null;
        }

        #endregion
    }
}
