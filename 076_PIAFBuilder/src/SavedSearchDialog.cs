/*
 * Lets the user pick a saved transfer or event frame search, run it against an AF database and
 * return the chosen results. The constructor picks the database and the search kind
 * (ListIdentity), and OnLoad fills the search list from the names UserSettings holds for that
 * kind. Selecting a search shows its existing results. The execute button runs it and shows fresh
 * results. The OK button is enabled only once a search has run, and the caller reads
 * SelectedResults after the dialog closes. ListIdentity decides the label text, the result list's
 * item type, the help topic and which search collection is loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using PIAFBuilder.Properties;
using System.ComponentModel;
using OSIsoft.AF.EventFrame;

namespace PIAFBuilder
{
    public partial class SavedSearchDialog: AFFormBase
    {
        /// <summary>
        /// Create a new instance of the SavedSearchDialog
        /// </summary>
        public SavedSearchDialog() : this(null, 0) { }
        /// <summary>
        /// Create a new instance of the SavedSearchDialog
        /// </summary>
        /// <param name="dbToUse">An AFDatabase, may be null.</param>
        /// <param name="searchResultIdentity">An AFIdentity value indicating which types of AFSearches to load.  Currently supports only AFIdentity.Transfer or AFIdentity.EventFrame.</param>
        internal SavedSearchDialog(AFDatabase dbToUse, AFIdentity searchResultIdentity)
        {
            // The controls must exist before the ListIdentity setter below writes to
            // searchListLabel.
            InitializeComponent();
            this.SetDefaultRegistryKey();
            // With no database given, the dialog uses the default database of the default PI
            // system. If either is missing, db stays null and PopulateSearchList later loads
            // nothing.
            if (dbToUse == null)
            {
                PISystems systems = new PISystems();
                if (systems != null)
                {
                    PISystem defaultPISystem = systems.DefaultPISystem;
                    if (defaultPISystem != null && defaultPISystem.Databases != null)
                    {
                        this.db = defaultPISystem.Databases.DefaultDatabase;
                    }
                }
            }
            else
            {
                this.db = dbToUse;
            }
            // Assigned through the property so the list label matches the kind. The parameterless
            // constructor passes 0; if that matches neither case, the label keeps its designer
            // text.
            this.ListIdentity = searchResultIdentity;
        }

        internal AFIdentity ListIdentity
        {
            get
            {
                return this.listIdentity;
            }
            set
            {
                this.listIdentity = value;

                // Identities other than Transfer and EventFrame leave the label unchanged.
                switch (this.listIdentity)
                {
                    case AFIdentity.Transfer:
                        this.searchListLabel.Text = Resources.LABEL_SavedTransferSearches;
                        break;
                    case AFIdentity.EventFrame:
                        this.searchListLabel.Text = Resources.LABEL_SavedEventFrameSearches;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets a collection of the selected results of the search. May be null.
        /// </summary>
        internal IAFList SelectedResults
        {
            get 
            {
                // There are three outcomes. With nothing selected, the whole result list is
                // returned. A selection that is already a list is returned as is. A single
                // selected object is wrapped in a one-item list of the identity's type.
                if (this.searchResultsViewControl != null)
                {
                    object selection = this.searchResultsViewControl.AFSelection;
                    IAFList filteredSelection = null;
                    if (selection == null)
                    {
                        // The execute button clears the selection, so after a fresh search this
                        // path returns every result.
                        filteredSelection = this.searchResultsViewControl.AFObject as IAFList;
                    }
                    else
                    {
                        filteredSelection = selection as IAFList;
                        if (filteredSelection == null)
                        {
                            // For any other identity, filteredSelection stays null. A selection of
                            // the wrong object type yields an empty list rather than null.
                            switch (this.ListIdentity)
                            {
                                case AFIdentity.EventFrame:
                                    {
                                        AFEventFrame ef = selection as AFEventFrame;
                                        AFNamedCollectionList<AFEventFrame> efList = new AFNamedCollectionList<AFEventFrame>();
                                        if (efList != null && ef != null)
                                        {
                                            efList.Add(ef);
                                        }
                                        filteredSelection = efList;
                                    } 
                                    break;
                                case AFIdentity.Transfer:
                                    {
                                        AFTransfer tr = selection as AFTransfer;
                                        AFNamedCollectionList<AFTransfer> trList = new AFNamedCollectionList<AFTransfer>();
                                        if (trList != null && tr != null)
                                        {
                                            trList.Add(tr);
                                        }
                                        filteredSelection = trList;
                                    }
                                    break;
                            }
                        }
                    }

                    return filteredSelection;
                }
                return null;
            }
        }
        #region Protected
        /// <summary>
        /// Perform the initialization when the form is loading.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                //Initialize the parameters
                base.OnLoad(e);

                // The search list is filled before the result list is reset to an empty list of
                // the right type. OK stays off until a search has run.
                PopulateSearchList();

                ClearSearchResultsList();
                btnOK.Enabled = false;

                // Both handlers cancel BeforeOpening, so the context menus of the two views never
                // open.
                AFMenu menu = this.searchesViewControl.ContextMenuStrip as AFMenu;
                if (menu != null)
                {
                    menu.BeforeOpening += new CancelEventHandler(searchContextMenu_BeforeOpening);
                }

                AFMenu resMenu = this.searchResultsViewControl.ContextMenuStrip as AFMenu;
                if (resMenu != null)
                {
                    resMenu.BeforeOpening += new CancelEventHandler(resultContextMenu_BeforeOpening);
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        void searchContextMenu_BeforeOpening(object sender, CancelEventArgs e)
        {
            if (sender is AFMenu && e != null)
            {
                e.Cancel = true;
            }
        }

        void resultContextMenu_BeforeOpening(object sender, CancelEventArgs e)
        {
            if (sender is AFMenu && e != null)
            {
                e.Cancel = true;
            }
        }

        private void refreshSearchesBtn_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Reloads the persisted searches, so searches saved elsewhere since the dialog
                // opened appear in the list.
                PopulateSearchList();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void searchesViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                AFSearchBase search = e.SelectedObject as AFSearchBase;
                if (search != null)
                {
                    this.executeSearchBtn.Enabled = true;
                    // OK is enabled as soon as the search has run before; unlike
                    // executeSearchBtn_Click, the result count is not checked here.
                    if (search.SearchExecuted)
                    {
                        this.executeSearchBtn.Text = Resources.LABEL_SearchAgain;
                        this.btnOK.Enabled = true;
                    }
                    else
                    {
                        this.executeSearchBtn.Text = Resources.LABEL_Search;
                        this.btnOK.Enabled = false;
                    }
                    //show the results
                    this.searchResultsViewControl.AFSetObject(search.SearchResults);
                }
                else
                {
                    // Selecting something that is not a search empties the results and disables
                    // both buttons.
                    this.ClearSearchResultsList();
                    this.executeSearchBtn.Enabled = false;
                    this.btnOK.Enabled = false;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void executeSearchBtn_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                AFSearchBase searchObj = this.searchesViewControl.AFSelection as AFSearchBase;
                if (searchObj != null)
                {
                    // The search is pointed at the dialog's database before it runs, so it queries
                    // db whatever database it held before.
                    searchObj.Database = this.db;
                    searchObj.DoSearch(false, new SearchUpdatedEventArgs(this));
                    IAFList searchResults = searchObj.SearchResults;
                    this.searchResultsViewControl.AFSetObject(searchResults);
                    // Clearing the selection makes SelectedResults return the whole list until the
                    // user picks one item.
                    this.searchResultsViewControl.AFSelection = null;
                    this.executeSearchBtn.Text = Resources.LABEL_SearchAgain;

                    // OK needs at least one result. For example, a search that finds 0 items shows
                    // an empty list, relabels the button to search again and leaves OK disabled.
                    if (searchResults == null)
                    {
                        this.btnOK.Enabled = false;
                        return;
                    }

                    if (searchResults.Count == 0)
                    {
                        this.btnOK.Enabled = false;
                        return;
                    }
                    this.btnOK.Enabled = true;
                    return;
                }
                else
                {
                    this.ClearSearchResultsList();
                    this.btnOK.Enabled = false;
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// When the help button is pressed.
        /// </summary>
        /// <param name="hevent">Help Event args</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            string chmContext = AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm");
            string context = "GUID-FBEA1671-FF32-46B4-BDAB-E7307FA7A5C2.html";
            // Identities other than EventFrame and Transfer keep the first, general topic.
            if (this.listIdentity == AFIdentity.EventFrame)
            {
                context = "GUID-89669A0F-EDDF-4647-9B0B-C5E88552C2ED.html";
            }
            else if (this.listIdentity == AFIdentity.Transfer)
            {
                context = "GUID-A280DA32-6BAB-4CBE-BB67-A5D7747BEC76.html";
            }
            AFHelp.ShowHelpTopic(chmContext, context);
            if (hevent != null)
            {
                // Marking the event handled stops the base form from processing the help request
                // further.
                hevent.Handled = true;
            }
        }
        #endregion

        #region Private
        private void PopulateSearchList()
        {
            // With no database the method does nothing, so any list already shown stays.
            if (this.db != null)
            {
                AFIdentity ident = this.ListIdentity;
                //clear out any old list
                this.searchesViewControl.AFSetObject(null);

                // Only the first saved collection name is used; when there are none, the view
                // stays empty after the reset above.
                List<string> searchList = UserSettings.GetSearchCollectionNames(ident);
                if (searchList != null && searchList.Count > 0)
                {
                    Object searchObj = null;

                    switch (ident)
                    {
                        case AFIdentity.Transfer:
                            {
                                AFBaseSearches searches = new AFTransferSearches(searchList[0], this.db);
                                if (searches != null)
                                {
                                    // The persisted searches are read from db into the new
                                    // collection before it is bound to the view.
                                    searches.LoadPersistedSearches(this.db);
                                    searchObj = searches;
                                }
                            }
                            break;
                        case AFIdentity.EventFrame:
                            {
                                AFBaseSearches searches = new AFEventFrameSearches(searchList[0], this.db);
                                if (searches != null)
                                {
                                    searches.LoadPersistedSearches(this.db);
                                    searchObj = searches;
                                }
                            }
                            break;
                    }

                    if (searchObj != null)
                    {
                        this.searchesViewControl.MultiSelect = false;
                        this.searchesViewControl.ReadOnly = true;
                        this.searchesViewControl.AFSetObject(searchObj);
                    }
                }
            }
        }
        private void ClearSearchResultsList()
        {
            // Binds an empty list typed to the identity; for any other identity the result view is
            // left as it is.
            if (this.ListIdentity == AFIdentity.EventFrame)
            {
                AFNamedCollectionList<AFEventFrame> efList = new AFNamedCollectionList<AFEventFrame>();
                this.searchResultsViewControl.AFSetObject(efList);
            }
            else if (this.ListIdentity == AFIdentity.Transfer)
            {
                AFNamedCollectionList<AFTransfer> trList = new AFNamedCollectionList<AFTransfer>();
                this.searchResultsViewControl.AFSetObject(trList);
            }
        }
        #endregion

    }
}
