using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    /// <summary>
    /// The explorer's main window: the plug-in host. It creates the explorer plug-ins that
    /// <see cref="PluginServices.FindPlugins"/> found (each one finds the window's menus, strips, browser,
    /// viewer and palette panels by name and adds its navigators and palettes), hands them the database,
    /// shows the navigator and object the command line names, keeps the navigation history, and checks
    /// in or undoes the changes of the database.
    /// </summary>
    public partial class frmAFExplorer : Form, ITrendHost, IPaletteInfo, IPlugInNavigation
    {
        private readonly List<AFExplorerPlugIn> mPlugIns = new List<AFExplorerPlugIn>();
        private readonly List<AFHistoryItem> mHistory = new List<AFHistoryItem>();
        private int mHistoryIndex = -1;
        private bool mNavigatingHistory;
        private AFDatabase mDatabase;
        private readonly string mNavigator;
        private readonly string mPath;
        private readonly string mSelection;
        private readonly bool mLoadTestingDatabase;
        private readonly bool mLanguagePackInstalled;
        private string mChannelID;
        private OSIsoft.AF.UI.PropertyPage.AFTrendPage.TrendCriteria mTrendCriteria;

        /// <summary>
        /// Creates the window over <paramref name="database"/> (null: no database) and loads the plug-ins.
        /// <paramref name="navigator"/> (a navigator's name or text), <paramref name="path"/> (the path of
        /// the object to show) and <paramref name="selection"/> come from the command line and are applied
        /// once the window shows.
        /// </summary>
        public frmAFExplorer(AFDatabase database, string navigator, string path, string selection, bool loadTestingDatabase, bool languagePackInstalled)
        {
            InitializeComponent();
            this.Icon = null;
            mNavigator = navigator;
            mPath = path;
            mSelection = selection;
            mLoadTestingDatabase = loadTestingDatabase;
            mLanguagePackInstalled = languagePackInstalled;
            ShowPalette(Program.GetRegistryBool("ShowPalette", false));
            LoadPlugIns();
            Database = database;
        }

        /// <summary>The explorer plug-ins the window hosts.</summary>
        internal IList<AFExplorerPlugIn> PlugIns
        {
            get { return mPlugIns; }
        }

        /// <summary>The database shown; setting it hands it to every plug-in.</summary>
        internal AFDatabase Database
        {
            get { return mDatabase; }
            set
            {
                mDatabase = value;
                foreach (AFExplorerPlugIn plugIn in mPlugIns)
                {
                    try
                    {
                        plugIn.Database = value;
                    }
                    catch (Exception ex)
                    {
                        DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
                    }
                }
                UpdateTitle();
                if (value != null)
                {
                    Program.SetRegistryString("PISystem", value.PISystem.Name);
                    Program.SetRegistryString("AFDatabase", value.Name);
                }
            }
        }

        private void LoadPlugIns()
        {
            if (PluginServices.PlugIns == null)
                return;
            foreach (PluginServices.AvailablePlugin available in PluginServices.PlugIns)
            {
                DateTime start = DateTime.UtcNow;
                AFExplorerPlugIn plugIn = PluginServices.CreateInstance(available);
                if (plugIn == null)
                    continue;
                try
                {
                    plugIn.Initialize(this);
                    plugIn.InitializationTime = available.AssemblyLoadTime + (DateTime.UtcNow - start);
                    plugIn.HistoryAdded += PlugIn_HistoryAdded;
                    mPlugIns.Add(plugIn);
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
                }
            }
            if (mPlugIns.Count > 0)
                PluginServices.ActivePlugIn = mPlugIns[0];

            // Every navigator button starts in the navigator; the spine moves them by size from here on.
            Dictionary<ToolStripItem, MovableItemState> itemState = new Dictionary<ToolStripItem, MovableItemState>();
            foreach (ToolStripItem item in browserSpine.ToolStripItems)
                itemState[item] = MovableItemState.InNavigator;
            browserSpine.UpdateItems(itemState, false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The browser keeps a fixed width; the palette, when shown, takes a fixed width at the right.
            // The palette's width is set while it shows: Mono keeps a collapsed panel at its old width.
            splitContainer1.SplitterDistance = Math.Min(260, Math.Max(splitContainer1.Panel1MinSize, splitContainer1.Width / 3));
            bool paletteCollapsed = splitContainer2.Panel2Collapsed;
            splitContainer2.Panel2Collapsed = false;
            splitContainer2.SplitterDistance = Math.Max(splitContainer2.Panel1MinSize, splitContainer2.Width - 260);
            splitContainer2.Panel2Collapsed = paletteCollapsed;
            if (mDatabase != null)
            {
                mChannelID = AFCopyData.GetAFExplorerChannelID(mDatabase.PISystem.Name, mDatabase.Name);
                AFCopyData.SetProperty(this.Handle, mChannelID);
            }
            // Runs when the message loop picks it up, after the window and the plug-ins' controls exist.
            BeginInvoke(new MethodInvoker(ShowStartObject));
        }

        /// <summary>Shows the navigator and object of the command line once the window is up.</summary>
        private void ShowStartObject()
        {
            try
            {
                ActivateNavigator();
                if (mLoadTestingDatabase)
                    LoadTestingDatabase.LoadDatabaseTim1(mDatabase);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
        }

        /// <summary>
        /// Shows the navigator the command line names (else the first one) and, with a path, the object
        /// at that path in its navigator.
        /// </summary>
        private void ActivateNavigator()
        {
            AFNavigatorPlugIn navigator = null;
            foreach (AFExplorerPlugIn plugIn in mPlugIns)
            {
                if (!string.IsNullOrEmpty(mNavigator))
                    navigator = plugIn.GetNavigatorPlugIn(mNavigator);
                if (navigator != null)
                    break;
            }
            if (navigator == null && browserSpine.ToolStripItems.Count > 0)
                navigator = browserSpine.ToolStripItems[0].Tag as AFNavigatorPlugIn;

            object afobject = null;
            if (!string.IsNullOrEmpty(mPath))
            {
                afobject = (mDatabase != null) ? AFObject.FindObject(mPath, mDatabase) : AFObject.FindObject(mPath);
            }
            object selection = null;
            if (!string.IsNullOrEmpty(mSelection))
                selection = (mDatabase != null) ? AFObject.FindObject(mSelection, mDatabase) : AFObject.FindObject(mSelection);

            if (afobject != null && ShowObject(navigator, afobject, mPath, selection))
                return;
            if (navigator != null && !string.IsNullOrEmpty(mPath))
            {
                // A path the database does not resolve is handed to the navigator, which reads it
                // relative to its own collection (an element path, a template path...).
                navigator.HostPlugIn.ActivateNavigatorPlugIn(navigator, null, null, mPath, selection);
                return;
            }
            if (navigator != null)
                navigator.Activate();
        }

        /// <summary>
        /// Shows the object in <paramref name="navigator"/> when it takes such objects, else in the navigator
        /// of the object's type. False when no navigator takes it.
        /// </summary>
        private bool ShowObject(AFNavigatorPlugIn navigator, object afobject, string path, object selection)
        {
            foreach (AFExplorerPlugIn plugIn in mPlugIns)
            {
                AFNavigatorPlugIn objectNavigator = (navigator != null && plugIn.PlugInSupportsObject(navigator, afobject)) ? navigator : plugIn.GetNavigatorPlugIn(afobject.GetType());
                if (objectNavigator != null)
                {
                    plugIn.ActivateNavigatorPlugIn(objectNavigator, afobject, null, path, selection);
                    return true;
                }
            }
            return false;
        }

        private void UpdateTitle()
        {
            if (mDatabase != null)
                this.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_AFExplorer, mDatabase.PISystem.Name, mDatabase.Name);
            else
                this.Text = Properties.Resources.TITLE_PISystemExplorer;
        }

        #region palette

        /// <summary>Shows the palette (splitContainer2's second panel) and brings the palette forward.</summary>
        public void ActivatePalette()
        {
            ShowPalette(true);
            dragPanel.Focus();
        }

        /// <summary>Shows or hides the palette.</summary>
        public void ShowPalette(bool visible)
        {
            splitContainer2.Panel2Collapsed = !visible;
            menuItemShowPalette.Checked = visible;
        }

        /// <summary>Shows or hides the palette and keeps that choice for the next start.</summary>
        public void ShowPaletteAndChangeSetting(bool visible)
        {
            ShowPalette(visible);
            Program.SetRegistryString("ShowPalette", visible.ToString(CultureInfo.InvariantCulture));
        }

        private void menuItemShowPalette_Click(object sender, EventArgs e)
        {
            ShowPaletteAndChangeSetting(splitContainer2.Panel2Collapsed);
        }

        #endregion

        #region changes

        /// <summary>
        /// Asks every navigator to apply the changes pending in its pages (an edit in progress) before
        /// another navigator or object is shown. False when a navigator cancels, so the caller stays.
        /// With <paramref name="showErrors"/> a failure is shown; else it cancels silently.
        /// </summary>
        public bool ApplyPendingChanges(bool showErrors)
        {
            CancelEventArgs args = new CancelEventArgs();
            foreach (ToolStripItem item in browserSpine.ToolStripItems)
            {
                AFNavigatorPlugIn navigator = item.Tag as AFNavigatorPlugIn;
                if (navigator == null || !navigator.IsActive)
                    continue;
                try
                {
                    navigator.OnApplyChanges(this, args);
                }
                catch (Exception ex)
                {
                    args.Cancel = true;
                    if (showErrors)
                        DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
                }
                if (args.Cancel)
                    return false;
            }
            return true;
        }

        /// <summary>Lets every plug-in commit its pending work, then checks in the database's changes.</summary>
        private void menuItemCheckIn_Click(object sender, EventArgs e)
        {
            if (!ApplyPendingChanges(true))
                return;
            CancelEventArgs args = new CancelEventArgs();
            foreach (AFExplorerPlugIn plugIn in mPlugIns)
            {
                plugIn.OnCommit(this, args);
                if (args.Cancel)
                    return;
            }
            if (mDatabase == null)
                return;
            try
            {
                AFOperations.ShowCheckInDialog(this, mDatabase, true);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
            RefreshNavigators();
        }

        private void menuItemUndoCheckOut_Click(object sender, EventArgs e)
        {
            if (mDatabase == null)
                return;
            try
            {
                AFOperations.ShowUndoCheckOutDialog(this, mDatabase, true);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
            RefreshNavigators();
        }

        private void menuItemRefresh_Click(object sender, EventArgs e)
        {
            if (!ApplyPendingChanges(true))
                return;
            if (mDatabase != null)
            {
                try
                {
                    mDatabase.Refresh();
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
                }
            }
            RefreshNavigators();
        }

        /// <summary>Shows the database again in every navigator (after a check-in, undo or refresh); the shown
        /// navigator keeps the place it showed.</summary>
        private void RefreshNavigators()
        {
            ToolStripButton checkedButton = browserSpine.CheckedButton;
            AFNavigatorPlugIn navigator = (checkedButton != null) ? checkedButton.Tag as AFNavigatorPlugIn : null;
            AFHistoryItem state = (navigator != null) ? navigator.AFCurrentState : null;
            Database = mDatabase;
            if (navigator != null)
            {
                // Selected again: its menus are reverted first, else they merge a second time.
                navigator.OnDeselected(this, EventArgs.Empty);
                navigator.OnSelected(this, EventArgs.Empty);
                navigator.AFCurrentState = state;
            }
        }

        /// <summary>
        /// Asks to check in the database's pending changes before the window closes (Yes checks them in,
        /// No undoes them, Cancel keeps the window open).
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || mDatabase == null)
                return;
            try
            {
                if (!ApplyPendingChanges(true))
                {
                    e.Cancel = true;
                    return;
                }
                if (mDatabase.IsDirty)
                {
                    DialogResult answer = MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_SaveChanges, mDatabase.Name),
                        this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (answer == DialogResult.Cancel)
                        e.Cancel = true;
                    else if (answer == DialogResult.Yes)
                        mDatabase.CheckIn();
                    else
                        mDatabase.UndoCheckOut(false);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
                e.Cancel = true;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (AFExplorerPlugIn plugIn in mPlugIns)
            {
                try
                {
                    plugIn.OnClosed(this, e);
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrEmpty(mChannelID))
                AFCopyData.RemoveProperty(this.Handle, mChannelID);
            base.OnFormClosed(e);
            // Program.Main runs the message loop without a form: closing the window ends it.
            Application.ExitThread();
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region database and connections

        private void menuItemDatabase_Click(object sender, EventArgs e)
        {
            if (!ApplyPendingChanges(true))
                return;
            try
            {
                PISystem system = (mDatabase != null) ? mDatabase.PISystem : new PISystems().DefaultPISystem;
                AFDatabase database = AFOperations.SelectDatabase(this, system, mDatabase);
                if (database != null && database != mDatabase)
                {
                    Database = database;
                    RefreshNavigators();
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
        }

        private void menuItemPISystems_Click(object sender, EventArgs e)
        {
            try
            {
                AFOperations.ShowPISystems(this, (mDatabase != null) ? mDatabase.PISystem : null, false);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
        }

        private void menuItemNavigationPaneOptions_Click(object sender, EventArgs e)
        {
            using (NavigationPaneOptions options = new NavigationPaneOptions())
            {
                options.BrowserSpine = browserSpine;
                options.NavigationButtons = browserSpine.ToolStripItems;
                if (options.ShowDialog(this) != DialogResult.OK)
                    return;
                // The spine keeps the chosen states, which the dialog reads back the next time it opens.
                Dictionary<ToolStripItem, MovableItemState> itemState = new Dictionary<ToolStripItem, MovableItemState>();
                foreach (ToolStripItem item in browserSpine.ToolStripItems)
                    itemState[item] = options.GetItemState(item);
                browserSpine.UpdateItems(itemState, true);
            }
        }

        private void menuItemAuditTrail_Click(object sender, EventArgs e)
        {
            try
            {
                AFOperations.PerformCommand(this, AFMenu.MenuCommand.AuditTrail, mDatabase);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            using (frmAbout about = new frmAbout(mPlugIns.ToArray(), mDatabase))
            {
                about.ShowDialog(this);
            }
        }

        #endregion

        #region history

        private void PlugIn_HistoryAdded(object sender, HistoryEventArgs e)
        {
            if (mNavigatingHistory || e == null || e.HistoryItem == null)
                return;
            if (mHistoryIndex >= 0 && mHistoryIndex < mHistory.Count && mHistory[mHistoryIndex].PrettyMuchEqual(e.HistoryItem))
                return;
            // A new place drops the places ahead of the current one.
            if (mHistoryIndex + 1 < mHistory.Count)
                mHistory.RemoveRange(mHistoryIndex + 1, mHistory.Count - mHistoryIndex - 1);
            mHistory.Add(e.HistoryItem);
            mHistoryIndex = mHistory.Count - 1;
            UpdateHistoryButtons();
        }

        private void UpdateHistoryButtons()
        {
            btnBack.Enabled = menuItemBack.Enabled = mHistoryIndex > 0;
            btnForward.Enabled = menuItemForward.Enabled = mHistoryIndex + 1 < mHistory.Count;
        }

        private void GoToHistory(int index)
        {
            if (index < 0 || index >= mHistory.Count || !ApplyPendingChanges(true))
                return;
            AFHistoryItem item = mHistory[index];
            mHistoryIndex = index;
            mNavigatingHistory = true;
            try
            {
                if (item.PlugIn != null)
                {
                    item.PlugIn.Activate();
                    item.PlugIn.AFCurrentState = item;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.TITLE_Error, null, ex);
            }
            finally
            {
                mNavigatingHistory = false;
            }
            UpdateHistoryButtons();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            GoToHistory(mHistoryIndex - 1);
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            GoToHistory(mHistoryIndex + 1);
        }

        #endregion

        #region IPaletteInfo, IPlugInNavigation

        /// <summary>The palette last chosen in the palette panel.</summary>
        public AFPalettePlugIn LastPalettePlugInLoaded
        {
            get { return dragPanel.LastPalettePluginLoaded; }
        }

        /// <summary>The navigator shown now (its button is checked in the spine).</summary>
        private AFNavigatorPlugIn CurrentNavigator
        {
            get
            {
                ToolStripButton checkedButton = browserSpine.CheckedButton;
                return (checkedButton != null) ? checkedButton.Tag as AFNavigatorPlugIn : null;
            }
        }

        /// <summary>The tab control of the viewer shown now (null when the viewer has no tabs).</summary>
        private TabControl CurrentViewTabControl
        {
            get
            {
                foreach (Control control in splitContainer2.Panel1.Controls)
                {
                    if (control.Visible && control is AFViewControl)
                        return control.Controls["tabControl"] as TabControl;
                }
                return null;
            }
        }

        /// <summary>Shows the navigator of that name (or text).</summary>
        public void SetCurrentPlugIn(string plugInName)
        {
            foreach (AFExplorerPlugIn plugIn in mPlugIns)
            {
                AFNavigatorPlugIn navigator = plugIn.GetNavigatorPlugIn(plugInName);
                if (navigator != null)
                {
                    navigator.Activate();
                    return;
                }
            }
        }

        /// <summary>Shows the object in the current navigator (else in its own), then calls <paramref name="completed"/>.</summary>
        public void SetCurrentBrowserSelection(object afobject, BrowserSelectionCompleted completed, object userData)
        {
            if (afobject != null)
                ShowObject(CurrentNavigator, afobject, null, null);
            if (completed != null)
                completed(this, userData);
        }

        /// <summary>The tabs of the viewer shown now, by their text, with the page each holds.</summary>
        public void GetCurrentViewTabs(out Dictionary<string, object> tabs)
        {
            tabs = new Dictionary<string, object>();
            TabControl tabControl = CurrentViewTabControl;
            if (tabControl == null)
                return;
            foreach (TabPage tab in tabControl.TabPages)
                tabs[tab.Text] = (tab.Controls.Count > 0) ? tab.Controls[0] : null;
        }

        /// <summary>Shows the viewer's tab of that text.</summary>
        public void SetCurrentPlugInTab(string tabName)
        {
            TabControl tabControl = CurrentViewTabControl;
            if (tabControl == null)
                return;
            foreach (TabPage tab in tabControl.TabPages)
            {
                if (tab.Text == tabName)
                {
                    tabControl.SelectedTab = tab;
                    return;
                }
            }
        }

        /// <summary>The page of the viewer's tab shown now (null when none).</summary>
        public object GetCurrentPlugInTabControl()
        {
            TabControl tabControl = CurrentViewTabControl;
            TabPage tab = (tabControl != null) ? tabControl.SelectedTab : null;
            return (tab != null && tab.Controls.Count > 0) ? tab.Controls[0] : null;
        }

        /// <summary>The current navigator's viewer menu opens or an item of it is clicked.</summary>
        public event EventHandler<MenuEventEventArgs> ViewerMenuActive
        {
            add
            {
                AFNavigatorPlugIn navigator = CurrentNavigator;
                if (navigator != null)
                    navigator.ViewerMenuActive += value;
            }
            remove
            {
                AFNavigatorPlugIn navigator = CurrentNavigator;
                if (navigator != null)
                    navigator.ViewerMenuActive -= value;
            }
        }

        #endregion

        #region ITrendHost

        /// <summary>The database the explorer shows (for the trend and search dialogs).</summary>
        public AFDatabase GetCurrentDatabase()
        {
            return mDatabase;
        }

        /// <summary>Plots the attribute in the explorer's (non-modal) trend window.</summary>
        public void PlotAttribute(AFAttribute attribute, bool newTrace)
        {
            AFOperations.PlotAttribute(this, attribute, newTrace, true, ref mTrendCriteria);
        }

        #endregion
    }
}
