/*
 * Provides a navigator for event frames and transfers: it builds a browser tree of persisted
 * search collections, keeps the search mode in step with the selection, and adds new search nodes
 * from the advanced, text and attribute searches. Load rebuilds the tree only while resetDatabase
 * is set, and it puts the event frame collection at the root only when the PI system supports
 * event frames. Every search path hands its new search to GetNode, which finds the matching
 * top-level collection node, gives the search a numbered name and adds it there before the browser
 * creates its node. Static criteria fields hold the last accepted criteria for all instances and
 * are saved and restored under fixed keys. The designer form is built on first use, its menus are
 * trimmed, and the tree organizations are restored from user settings then and saved again on
 * close.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
// The search nodes of the browser (the core library's searches share these names).
using AFEventFrameSearch = OSIsoft.AF.UI.AFEventFrameSearch;
using AFTransferSearch = OSIsoft.AF.UI.AFTransferSearch;
using AFAttributeSearch = OSIsoft.AF.UI.AFAttributeSearch;

namespace AFPlugInAssets
{

  #region Plug In Class

  /// <summary>
  /// The attribute names both the event frame and transfer types in one semicolon-separated string.
  /// </summary>
  [AFDisplaysTypeAttribute("OSIsoft.AF.EventFrame.AFEventFrame;OSIsoft.AF.EventFrame.AFTransfer")]
  internal class TransfersNavigatorPlugIn : BaseNavigatorPlugIn
  {
    #region Gets

    /// <summary>
    /// Runs a pending reload before returning the field; Load returns at once when resetDatabase is
    /// already false, so repeated reads cost little.
    /// </summary>
    internal AFNamedCollectionList<AFTransfer> Transfers
    {
      get
      {
        if (resetDatabase)
          Load();
        return transfers;
      }
    }

    #endregion

    #region Plug In Legacy Methods

    /// <summary>
    /// Starts in event frame mode, so F3 opens the event frame dialog until a transfer selection
    /// switches SearchIdentity.
    /// </summary>
    public TransfersNavigatorPlugIn(AFExplorerPlugIn parent)
      : base(parent, "EventFrames", Properties.Resources.TITLE_EventFrames, Properties.Resources.IMAGE_eventFrame, 200)
    {
      SearchIdentity = AFIdentity.EventFrame;
      HeaderColor = Color.FromArgb(255, 153, 204, 102);
    }

    #endregion

    #region Save/Restore State Methods

    /// <summary>
    /// The current browser values are passed as defaults, so a missing setting leaves that
    /// organization as it is. Both reads share one try, so if the stored event frame value fails to
    /// parse, the transfer organization is not restored either.
    /// </summary>
    void LoadState()
    {
      try
      {
        string s;

        // Event Frame Organization
        s = UserSettings.GetRegistryString("\\AFExplorer", "EventFrameOrganization", DesignerForm.AFBrowser.EventFrameOrganization.ToString());
        // Enum.Parse is called with ignoreCase true, so stored text matches an enum name in any
        // letter case; text that matches no name throws and is swallowed below.
        DesignerForm.AFBrowser.EventFrameOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), s, true);

        // Transfer Organization
        s = UserSettings.GetRegistryString("\\AFExplorer", "TransferOrganization", DesignerForm.AFBrowser.TransferOrganization.ToString());
        DesignerForm.AFBrowser.TransferOrganization = (AFTreeOrganization)Enum.Parse(typeof(AFTreeOrganization), s, true);
      }
      catch { }
    }

    /// <summary>
    /// Values are written as enum names, the form LoadState parses back. Reading DesignerForm here
    /// builds the form, which also runs LoadState, if it did not exist yet; failures are swallowed
    /// so closing goes on.
    /// </summary>
    void SaveState()
    {
      try
      {
        // Event Frame Organization
        UserSettings.SaveRegistryString("\\AFExplorer", "EventFrameOrganization", DesignerForm.AFBrowser.EventFrameOrganization.ToString());

        // Transfer Organization
        UserSettings.SaveRegistryString("\\AFExplorer", "TransferOrganization", DesignerForm.AFBrowser.TransferOrganization.ToString());

      }
      catch { }
    }

    #endregion

    #region Load

    AFNamedCollectionList<AFTransfer> transfers = null;
    /// <summary>
    /// Set on each full reload from the PI system's event frame support; it decides whether the
    /// event frame collection is built and whether its browser display and buttons are shown.
    /// </summary>
    bool mShowEventFrames = false;

    /// <summary>
    /// Rebuilds the tree only while resetDatabase is true. The flag is cleared before the work, so
    /// a nested call, for example through Transfers, returns at once; on failure it is set back so
    /// the next call tries again.
    /// </summary>
    protected override void Load()
    {
      if (resetDatabase == false)
        return;

      try
      {
        // Show the user the wait cursor because this might take a while
        HostPlugIn.ParentForm.Cursor = Cursors.WaitCursor;

        // We're refreshing data
        resetDatabase = false;

        // With no database, the else branch clears both the browser root and the viewer instead.
        if (Database != null)
        {
          // Search for event frames or not based on system settings
          mShowEventFrames = AFHelper.EventFramesSupported(Database.PISystem);

          // Show or hide event frames in the browser
          if (DesignerForm != null)
          {
            // This overrides the ShowEventFrames value that the DesignerForm getter turned on, so
            // unsupported systems hide event frames again.
            if (DesignerForm.AFBrowser != null)
              DesignerForm.AFBrowser.ShowEventFrames = mShowEventFrames;
            DesignerForm.ShowEventFramesButtons(mShowEventFrames);
          }

          // Read-only when security is unavailable or the user cannot write
          readOnly = Database.Security == null || !Database.Security.CanWrite;
          DesignerForm.ReadOnly = readOnly;

          // Insert the search root
          object searchRoot = null;
          // Clears the viewer first so it does not keep showing an object from the previous
          // database while the tree is replaced.
          DesignerForm.AFViewer.AFSetObject(null, null, null, null);
          TreeNode e = null; // Event Frame Searches tree node

          // Create event frame searches
          if (mShowEventFrames)
          {
            // Any failure while building the event frame collection is swallowed here; searchRoot
            // and e then stay null, and the transfer collection becomes the root below.
            try
            {
              AFBaseSearches eventFrameSearches = new AFEventFrameSearches(Properties.Resources.TITLE_EventFrameSearches, 
                Database);
              eventFrameSearches.LoadPersistedSearches(Database);
              UserSettings.AddSearchCollectionName(Properties.Resources.TITLE_EventFrameSearches, AFIdentity.EventFrame);
              // When no saved searches exist, a default search is added. Its criteria are loaded
              // if saved data exists and saved otherwise, and the collection is persisted so the
              // next Load finds Count above zero and skips this block.
              if (eventFrameSearches.Count <= 0)
              {
                // Add a search that displays all event frames if none exists
                AFEventFrameSearch eventFrameAllSearch = new AFEventFrameSearch(Database, true);
                eventFrameAllSearch.Name = Properties.Resources.TITLE_DefaultEventFrameSearch;
                eventFrameSearches.Add(eventFrameAllSearch);
                if (eventFrameAllSearch.PersistedDataExists)
                  eventFrameAllSearch.LoadPersistedCriteria();
                else
                  eventFrameAllSearch.PersistCriteria();
                eventFrameSearches.PersistSearches();
              }
              eventFrameSearches.Sort(new SimpleAFSearchBaseSorter(true));

              searchRoot = eventFrameSearches;
              // SetAFRoot replaces the whole tree, so Nodes[0] is this collection's node; on an
              // empty tree the indexer throws and the catch below leaves e null.
              DesignerForm.AFBrowser.SetAFRoot(eventFrameSearches, null, null);
              e = DesignerForm.AFBrowser.Nodes[0];
              if (e != null)
                e.Expand();
            }
            catch (NotSupportedException)
            {

            }
            catch (Exception)
            {

            }
          }

          // Create transfer searches
          AFTransferSearches transferSearches = new AFTransferSearches(Properties.Resources.TITLE_TransferSearches, 
            Database);
          UserSettings.AddSearchCollectionName(Properties.Resources.TITLE_TransferSearches, AFIdentity.Transfer);
          transferSearches.LoadPersistedSearches(Database);
          // Same default-search logic as for event frames: one search is added, its criteria
          // loaded or saved, and the collection persisted.
          if (transferSearches.Count <= 0)
          {
            // Add a search that displays all transfers if none exists
            AFTransferSearch transferAllSearch = new AFTransferSearch(Database, true);
            transferAllSearch.Name = Properties.Resources.TITLE_DefaultTransferSearch;
            transferSearches.Add(transferAllSearch);
            if (transferAllSearch.PersistedDataExists)
              transferAllSearch.LoadPersistedCriteria();
            else
              transferAllSearch.PersistCriteria();
            transferSearches.PersistSearches();
          }
          transferSearches.Sort(new SimpleAFSearchBaseSorter(true));

          // A null searchRoot means no event frame root was set, so transfers take the root;
          // otherwise Create with a null parent adds the transfer collection beside the event
          // frame root without replacing it.
          if (searchRoot == null)
          {
            DesignerForm.AFBrowser.SetAFRoot(transferSearches, null, null);
            TreeNode t = DesignerForm.AFBrowser.Nodes[0];
            if (t != null)
              t.Expand();
          }
          else
          {
            TreeNode t = DesignerForm.AFBrowser.Create(null, transferSearches);
            if (t != null)
              t.Expand();
          }

          // Reselect the Event Frame Searches
          if (e != null)
            e.EnsureVisible();

        }
        else
        {
          DesignerForm.AFBrowser.SetAFRoot(null, null, null);
          DesignerForm.AFViewer.AFSetObject(null, null, null, null);
        }
      }
      catch (Exception ex)
      {
        // Marks the reload as still pending so the next Load retries, then shows the exception
        // text; the finally block restores the cursor on success and on failure alike.
        resetDatabase = true;
        MessageBox.Show(ex.Message, Properties.Resources.TITLE_EventFrames);
      }
      finally
      {
        // Show the user the normal cursor
        HostPlugIn.ParentForm.Cursor = Cursors.Default;
      }

    }

    #endregion

    #region Browser Events

    /// <summary>
    /// Selections that resolve to event frames, transfers or analysis templates switch the search
    /// mode; any other kind returns early. Anything but Transfer counts as event frame, so
    /// selecting an analysis template sets event frame mode. Exceptions are swallowed so a
    /// selection never fails.
    /// </summary>
    public override void BrowserAfterSelectCalled(object selection)
    {
      base.BrowserAfterSelectCalled(selection);
      if (DesignerForm == null) 
        return;
      try
      {
        AFIdentity identity = GetSelectionIdentity(selection);
        if (identity != AFIdentity.EventFrame && identity != AFIdentity.Transfer &&
            identity != AFIdentity.AnalysisTemplate)
          return;

        bool isEventFrame = identity != AFIdentity.Transfer;

        AssetsDesignerForm designerForm = DesignerForm;
        if (designerForm != null)
        {
          if (isEventFrame)
            SearchIdentity = AFIdentity.EventFrame;
          else
            SearchIdentity = AFIdentity.Transfer;
          // The two setters always get opposite values, so exactly one search kind is active on
          // the form.
          designerForm.SetSearchEventFrame(isEventFrame);
          designerForm.SetSearchTransfer(!isEventFrame);
        }

      }
      catch (Exception) { }
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Order matters: a search collection reports the identity of its items, a single search
    /// reports what it finds, and only other objects report their own identity. Selecting the
    /// transfer collection thus yields Transfer, not a search identity. Null yields None, which
    /// BrowserAfterSelectCalled ignores.
    /// </summary>
    AFIdentity GetSelectionIdentity(object selection)
    {
      if (selection == null)
        return AFIdentity.None;

      // Because this navigator can have both event frame searches and transfer searches selected
      AFBaseSearches eventFrameSearches = selection as AFBaseSearches;
      if (eventFrameSearches != null)
        return eventFrameSearches.ItemIdentity;

      AFSearchBase searchBase = selection as AFSearchBase;
      if (searchBase != null)
        return searchBase.SearchContentsIdentity;

      return AFHelper.GetIdentity(selection);
    }

    #endregion

    #region Designer Form

    /// <summary>
    /// The first access builds the form, turns on event frame and transfer display, removes menu
    /// items and toolbar buttons by key, and restores state; later accesses return the same
    /// instance. The field is assigned before LoadState runs, so LoadState's own reads of
    /// DesignerForm reuse this form and do not build a second one.
    /// </summary>
    protected override AssetsDesignerForm DesignerForm
    {
      get
      {
        if (designerForm == null)
        {
          designerForm = new AssetsDesignerForm(this);

          // Need to indicate to the browser that events frames and transfers are objects to display
          AFTreeView browser = designerForm.AFBrowser;
          browser.ShowTransfers = true;
          browser.ShowEventFrames = true;

          // Remove the items we don't want from the menu
          MenuStrip ms = designerForm.Controls["menuStrip1"] as MenuStrip;
          // Controls lookup by name gives null when no such control exists, and RemoveByKey does
          // nothing for a missing key, so forms without these items pass through unchanged.
          if (ms != null)
          {
            ToolStripMenuItem fileItem = ms.Items["fileToolStripMenuItem"] as ToolStripMenuItem;
            if (fileItem != null)
            {
              fileItem.DropDownItems.RemoveByKey("menuItemNewElement");
              fileItem.DropDownItems.RemoveByKey("menuItemNewModel");
              fileItem.DropDownItems.RemoveByKey("menuItemNewCategory");
              fileItem.DropDownItems.RemoveByKey("menuItemNewElementTemplate");
              fileItem.DropDownItems.RemoveByKey("menuItemNewEnumerationSet");
              fileItem.DropDownItems.RemoveByKey("menuItemNewReferenceType");
              fileItem.DropDownItems.RemoveByKey("menuItemNewTable");
              fileItem.DropDownItems.RemoveByKey("menuItemNewTableConnection");
            }

            ToolStripMenuItem searchItem = ms.Items["searchToolStripMenuItem"] as ToolStripMenuItem;
            if (searchItem != null)
            {
              searchItem.DropDownItems.RemoveByKey("menuItemSearchElements");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchModels");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchCategories");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchElementTemplates");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchEnumerations");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchTables");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchTableConnections");
              searchItem.DropDownItems.RemoveByKey("menuItemSearchAnalysisTemplates");
              searchItem.DropDownItems.RemoveByKey("menuItemElementSearch");
              // IndexOfKey returns -1 for a missing key; each of the four event frame and transfer
              // entries that exists is forced visible.
              int index = searchItem.DropDownItems.IndexOfKey("menuItemEventFrameAttributeSearch");
              if (index >= 0)
              {
                searchItem.DropDownItems[index].Visible = true;
              }
              index = searchItem.DropDownItems.IndexOfKey("menuItemTransferAttributeSearch");
              if (index >= 0)
              {
                searchItem.DropDownItems[index].Visible = true;
              }
              index = searchItem.DropDownItems.IndexOfKey("menuItemEventFrameSearch");
              if (index >= 0)
              {
                searchItem.DropDownItems[index].Visible = true;
              }
              index = searchItem.DropDownItems.IndexOfKey("menuItemTransferSearch");
              if (index >= 0)
              {
                searchItem.DropDownItems[index].Visible = true;
              }
              searchItem.DropDownItems.RemoveByKey("menuItemTagSearch");
              // Hides the whole search menu when every entry has been removed.
              searchItem.Visible = searchItem.DropDownItems.Count > 0;
            }
          }

          ToolStrip ts = designerForm.Controls["toolStrip1"] as ToolStrip;
          if (ts != null)
          {
            ts.Items.RemoveByKey("btnNewElement");
            ts.Items.RemoveByKey("btnNewLibrary");
          }

          // Restore the state that was persisted
          LoadState();
        }

        // Return the Designer Form
        return designerForm;
      }
    }

    #endregion

    #region Advanced Search
    
    /// <summary>
    /// Returns one more than the highest number suffix among child nodes whose text starts with the
    /// prefix. With children "Results", "Results 2" and "Results 5", the bare "Results" fails to
    /// parse, 2 gives 3, then 5 gives 6, so 6 is returned. A node with no children gives 1 and an
    /// empty prefix gives 0. Suffixes below the running maximum, such as 0, are ignored, and
    /// StartsWith uses the current culture.
    /// </summary>
    int FindNextSearchTextNumber(AFTreeNode treeNode, string beginningText)
    {
      if (treeNode == null || treeNode.Nodes.Count <= 0)
        return 1;
      if (string.IsNullOrEmpty(beginningText))
        return 0;

      int currentMax = 1;
      foreach (TreeNode node in treeNode.Nodes)
      {
        if (node != null && node.Text.StartsWith(beginningText, StringComparison.CurrentCulture))
        {
          string temp = node.Text.Substring(beginningText.Length).Trim();
          int tempInt = currentMax;
          if (Int32.TryParse(temp, out tempInt))
          {
            if (tempInt >= currentMax)
              currentMax = tempInt + 1;
          }
        }
      }
      return currentMax;
    }

    /// <summary>
    /// Checks only top-level nodes for a search collection whose Name equals name exactly. On a
    /// match it names searchBase from its Text plus the next free number, sets Text when
    /// UseNameForText is false, and adds it to that collection. An empty name or no match returns
    /// null; searchBase then stays unnamed and unadded, and callers pass null as the parent to
    /// Create.
    /// </summary>
    AFTreeNode GetNode(string name, AFSearchBase searchBase)
    {
      if (string.IsNullOrEmpty(name))
        return null;

      AFTreeNode searchTreeNode = null;
      for (int i = 0; i < DesignerForm.AFBrowser.Nodes.Count; i++)
      {
        AFTreeNode treeNode = DesignerForm.AFBrowser.Nodes[i] as AFTreeNode;
        if (treeNode != null && treeNode.AFObject is AFBaseSearches)
        {
          AFBaseSearches searches = treeNode.AFObject as AFBaseSearches;
          if (searches != null && string.Equals(name, searches.Name, StringComparison.CurrentCulture))
          {
            if (searchBase != null)
            {
              searchBase.Name = string.Format(Properties.Resources.FMT_SearchName, searchBase.Text, 
                FindNextSearchTextNumber(treeNode, searchBase.Text));
              if (!searchBase.UseNameForText)
                searchBase.Text = searchBase.Name;
              searches.Add(searchBase, false);
            }
            searchTreeNode = treeNode;
            break;
          }
        }
      }

      return searchTreeNode;
    }

    /// <summary>
    /// Opens the chosen search dialog; a null result means the dialog was cancelled or failed, and
    /// nothing is added. Otherwise the results and criteria are wrapped in a new search, which goes
    /// under the matching collection node and is then selected and expanded.
    /// </summary>
    public void AdvancedSearch(bool searchForEventFrames)
    {
      if (Database == null) 
        return;

      Form window = HostPlugIn != null ? HostPlugIn.ParentForm : null;

      IAFList results = null;
      AFEventFrameCriteria eventFrameCriteria = null;
      AFTransferCriteria transferCriteria = null;
      // The browser's selection is passed as the root only when it resolves to an event frame;
      // otherwise the as cast gives null.
      if (searchForEventFrames)
        results = AdvancedEventFrameSearch(window, Database, 
          AFHelper.GetTransactableObject(DesignerForm.AFBrowser.AFSelection) as AFEventFrame, out eventFrameCriteria);
      else
        results = AdvancedTransferSearch(window, Database, out transferCriteria);

      if (results != null)
      {
        AFSearchBase newSearch = null;

        if (searchForEventFrames)
        {
          newSearch = new AFEventFrameSearch(eventFrameCriteria.Database, true);
          ((AFEventFrameSearch)newSearch).BaseSearchCriteria = eventFrameCriteria;
        }
        else
        {
          newSearch = new AFTransferSearch(transferCriteria.Database, true);
          ((AFTransferSearch)newSearch).BaseSearchCriteria = transferCriteria;
        }
        newSearch.SetSearchResults(results, true);

        // Name this search
        string name = searchForEventFrames ? 
          Properties.Resources.LABEL_EventFrameSearchResults : 
          Properties.Resources.LABEL_TransferSearchResults;
        // This label is only a starting point: when GetNode finds the collection node, it replaces
        // Name with a numbered form built from the search's Text.
        newSearch.Name = name;
        if (!newSearch.UseNameForText)
          newSearch.Text = name;

        // Figure out the tree node to use for the search
        AFTreeNode searchTreeNode = GetNode(searchForEventFrames ? 
          Properties.Resources.TITLE_EventFrameSearches : Properties.Resources.TITLE_TransferSearches, newSearch);
        TreeNode t = DesignerForm.AFBrowser.Create(searchTreeNode, newSearch);
        if (t != null)
        {
          DesignerForm.AFBrowser.SelectedNode = t;
          t.Expand();
        }
      }
    }

    #region Search Criteria

    /// <summary>
    /// Static, so the last accepted criteria are shared by every instance in the process; the
    /// constants are the keys used to save and restore them.
    /// </summary>
    static AFEventFrameCriteria mAFEventFrameCriteria;
    protected static AFEventFrameCriteria AFEventFrameCriteria { get { return mAFEventFrameCriteria; } set { mAFEventFrameCriteria = value; } }
    const string kEventFrameName = "AdvancedEventFrameCriteria";
    static AFTransferCriteria mAFTransferCriteria;
    protected static AFTransferCriteria AFTransferCriteria { get { return mAFTransferCriteria; } set { mAFTransferCriteria = value; } }
    const string kTransferName = "AdvancedTransferCriteria";

    #endregion
    
    /// <summary>
    /// Uses the criteria accepted earlier in this process, or new ones restored from the saved key.
    /// After OK, only valid event frames are kept, and the criteria are stored and saved. The out
    /// parameter is set before the dialog, so after a cancel it still holds criteria while the
    /// method returns null. After an exception the error is shown and any list built so far is
    /// returned.
    /// </summary>
    internal static AFNamedCollectionList<AFEventFrame> AdvancedEventFrameSearch(IWin32Window window, 
      AFDatabase database, AFEventFrame root, out AFEventFrameCriteria eventFrameCriteria)
    {
      eventFrameCriteria = null;
      AFNamedCollectionList<AFEventFrame> eventFrames = null;

      try
      {
        if (database != null)
        {
          if ((eventFrameCriteria = AFEventFrameCriteria) == null)
          {
            eventFrameCriteria = new AFEventFrameCriteria(database, true);
            eventFrameCriteria.RestoreCriteria(kEventFrameName);
          }

          AFNamedCollectionList<AFEventFrame> searchResults = null;
          // The criteria are passed by ref, so the dialog can hand back another criteria object,
          // which is the one stored below.
          if (AFOperations.FindEventFrames(null, database, ref eventFrameCriteria, true, false, false, true, 
            out searchResults, false, false, null, null, true, false, true, false) == DialogResult.OK)
          {
            eventFrames = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame);
            if (searchResults != null)
            {
              foreach (AFEventFrame eventFrame in searchResults)
              {
                if (AFHelper.AFValid(eventFrame))
                  eventFrames.Add(eventFrame);
              }
            }

            if (eventFrameCriteria != null)
            {
              AFEventFrameCriteria = eventFrameCriteria;
              eventFrameCriteria.SaveCriteria(kEventFrameName);
            }
          }
        }
      }
      catch (Exception ex)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, ex);
      }

      return eventFrames;
    }

    /// <summary>
    /// Same flow as the event frame search but with its own dialog. The out parameter is set only
    /// after OK, so it is null whenever null is returned. The dialog is disposed in finally on
    /// every path.
    /// </summary>
    internal static AFNamedCollectionList<AFTransfer> AdvancedTransferSearch(IWin32Window window, 
      AFDatabase database, out AFTransferCriteria transferCriteria)
    {
      transferCriteria = null;
      AFNamedCollectionList<AFTransfer> transfers = null;

      TransferSearchDialog transferSearchDialog = null;
      try
      {
        transferSearchDialog = new TransferSearchDialog();
        if (AFTransferCriteria == null)
        {
          AFTransferCriteria = new AFTransferCriteria(database);
          AFTransferCriteria.RestoreCriteria(kTransferName);
        }

        if (database != null && AFTransferCriteria != null)
        {
          transferSearchDialog.PISystem = database.PISystem;
          transferSearchDialog.Database = database;
          transferSearchDialog.TransferCriteria = AFTransferCriteria;
          transferSearchDialog.ReturnEntireQuery = true;
          transferSearchDialog.ShowSearch = true;
          transferSearchDialog.EnableResultListContextMenu = false;
          if (transferSearchDialog.ShowDialog() == DialogResult.OK)
          {
            transfers = new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer);
            if (transferSearchDialog.Transfers != null)
            {
              foreach (AFTransfer transfer in transferSearchDialog.Transfers)
              {
                if (AFHelper.AFValid(transfer))
                  transfers.Add(transfer);
              }
            }
            // Takes the criteria back from the dialog so edits made there become the stored and
            // saved criteria.
            AFTransferCriteria = transferSearchDialog.TransferCriteria;
            if (AFTransferCriteria != null)
              AFTransferCriteria.SaveCriteria(kTransferName);
            transferCriteria = AFTransferCriteria;
          }
        }
      }
      catch (Exception ex)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, ex);
      }
      finally
      {
        if (transferSearchDialog != null)
        {
          transferSearchDialog.Dispose();
          transferSearchDialog = null;
        }
      }

      return transfers;
    }

    #endregion

    #region Text Search

    /// <summary>
    /// Runs a quick search with no dialog: the query passes through the search options into the
    /// name filter, the time range is turned off, and the search goes backward from
    /// AFTime.MaxValue. An empty result shows a message and adds no node; otherwise the search is
    /// named and placed like an advanced search.
    /// </summary>
    public void EventFrameTextSearch(string simpleQueryString, SearchOptions searchOptions)
    {
      if (Database == null) 
        return;

      AFEventFrameSearch newSearch = new AFEventFrameSearch(Database, true);
      AFEventFrameCriteria eventFrameCriteria = new AFEventFrameCriteria(Database, true);
      eventFrameCriteria.NameFilter = searchOptions.ApplySearchOption(simpleQueryString);
      eventFrameCriteria.SearchFullHierarchy = searchOptions.IncludeChildren;
      eventFrameCriteria.SearchUsingTimeRange = false;
      eventFrameCriteria.EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
      eventFrameCriteria.AFStartTimeString = AFTime.MaxValue.ToString();
      eventFrameCriteria.TextSearchField = searchOptions.AFSearchField;
      newSearch.AFEventFrameCriteria = eventFrameCriteria;

      newSearch.DoSearch(false, new SearchUpdatedEventArgs(this));
      if (newSearch.SearchResults == null || newSearch.SearchResults.Count <= 0)
      {
        MessageBox.Show(Properties.Resources.MSG_NoEventFramesFound, Properties.Resources.TITLE_FindEventFrames);
        return;
      }

      // Name this search
      newSearch.Name = Properties.Resources.LABEL_QuickEventFrameSearchResults;
      if (!newSearch.UseNameForText)
        newSearch.Text = Properties.Resources.LABEL_QuickEventFrameSearchResults;

      // Figure out the tree node to use for the search
      AFTreeNode searchTreeNode = GetNode(Properties.Resources.TITLE_EventFrameSearches, newSearch);
      TreeNode t = DesignerForm.AFBrowser.Create(searchTreeNode, newSearch);
      if (t != null)
      {
        DesignerForm.AFBrowser.SelectedNode = t;
        t.Expand();
      }
    }

    /// <summary>
    /// Mirrors EventFrameTextSearch for transfers, except that the IncludeChildren option is not
    /// applied to the criteria.
    /// </summary>
    public void TransferTextSearch(string simpleQueryString, SearchOptions searchOptions)
    {
      if (Database == null) 
        return;

      AFTransferSearch newSearch = new AFTransferSearch(Database, true);
      AFTransferCriteria transferCriteria = new AFTransferCriteria(Database);
      transferCriteria.NameFilter = searchOptions.ApplySearchOption(simpleQueryString);
      transferCriteria.SearchUsingTimeRange = false;
      transferCriteria.EventFrameSearchMode = AFEventFrameSearchMode.BackwardFromStartTime;
      transferCriteria.AFStartTimeString = AFTime.MaxValue.ToString();
      transferCriteria.TextSearchField = searchOptions.AFSearchField;
      newSearch.AFTransferCriteria = transferCriteria;

      newSearch.DoSearch(false, new SearchUpdatedEventArgs(this));
      if (newSearch.SearchResults == null || newSearch.SearchResults.Count <= 0)
      {
        MessageBox.Show(Properties.Resources.MSG_NoTransfersFound, Properties.Resources.TITLE_FindTransfers);
        return;
      }

      // Name this search
      newSearch.Name = Properties.Resources.LABEL_QuickTransferSearchResults;
      if (!newSearch.UseNameForText)
        newSearch.Text = Properties.Resources.LABEL_QuickTransferSearchResults;

      // Figure out the tree node to use for the search
      AFTreeNode searchTreeNode = GetNode(Properties.Resources.TITLE_TransferSearches, newSearch);
      TreeNode t = DesignerForm.AFBrowser.Create(searchTreeNode, newSearch);
      if (t != null)
      {
        DesignerForm.AFBrowser.SelectedNode = t;
        t.Expand();
      }
    }

    #endregion
    
    #region Attribute Search
   
    /// <summary>
    /// The stored criteria are created once, with nested event frame criteria, and restored from
    /// the saved key. The dialog edits a clone, so a cancel leaves the stored criteria untouched;
    /// the out parameter then holds the clone while null is returned. On OK the dialog's criteria
    /// replace the stored ones and are saved. The PI system and database pickers are disabled, so
    /// the search stays in the given database.
    /// </summary>
    internal static AFNamedCollectionList<AFAttribute> EventFrameAttributeSearch(IWin32Window window, 
      AFDatabase database, out AFAttributeCriteria attributeCriteria)
    {
      AFNamedCollectionList<AFAttribute> foundAttributes = null;
      attributeCriteria = null;

      try
      {
        if (mAFEventFrameAttributeCriteria == null)
        {
          mAFEventFrameAttributeCriteria = new AFAttributeCriteria(database);
          mAFEventFrameAttributeCriteria.EventFrameCriteria = new AFEventFrameCriteria(database, true);
          mAFEventFrameAttributeCriteria.RestoreCriteria(kEventFrameAttributeName);
        }

        attributeCriteria = mAFEventFrameAttributeCriteria.Clone();
        attributeCriteria.Database = database;
      
        using (EventFrameAttributeSearchDialog attributeSearchDialog = new EventFrameAttributeSearchDialog(false))
        {
          attributeSearchDialog.EnablePISystem = false;
          attributeSearchDialog.EnableDatabase = false;
          attributeSearchDialog.Database = database;
          attributeSearchDialog.AFAttributeCriteria = attributeCriteria;
          attributeSearchDialog.MultiSelect = true;

          if (DialogResult.OK == attributeSearchDialog.ShowDialog(window))
          {
            // Only valid attributes are copied into a list bound to the dialog's database.
            foundAttributes = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute, attributeSearchDialog.Database);
            if (attributeSearchDialog.Attributes != null)
            {
              foreach (AFAttribute attribute in attributeSearchDialog.Attributes)
              {
                if (AFHelper.AFValid(attribute))
                  foundAttributes.Add(attribute);
              }
            }

            mAFEventFrameAttributeCriteria = attributeSearchDialog.AFAttributeCriteria;
            if (mAFEventFrameAttributeCriteria != null)
              mAFEventFrameAttributeCriteria.SaveCriteria(kEventFrameAttributeName);
            attributeCriteria = mAFEventFrameAttributeCriteria;
          }
        }
      }
      catch (Exception ex)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, ex);
      }

      return foundAttributes;
    }

    /// <summary>
    /// Wraps the attribute results in a search qualified as event frame, so the node is treated as
    /// event frame attributes, and places it under the event frame collection. Text is set whatever
    /// UseNameForText says, and GetNode then numbers the name from it.
    /// </summary>
    void GetEventFrameAttributeResults()
    {
      AFAttributeCriteria attributeCriteria = null;
      IAFList searchResults = EventFrameAttributeSearch(DesignerForm, Database, out attributeCriteria);
      if (searchResults != null)
      {
        AFSearchBase newSearch = new AFAttributeSearch(attributeCriteria.Database, true);
        newSearch.QualifiedIdentity = AFIdentity.EventFrame;
        newSearch.SetSearchResults(searchResults, true);
        if (newSearch.SearchResults != null)
        {
          newSearch.Name = Properties.Resources.LABEL_EventFrameAttributeSearchResults;
          newSearch.Text = Properties.Resources.LABEL_EventFrameAttributeSearchResults;
          ((AFAttributeSearch)newSearch).BaseSearchCriteria = attributeCriteria;

          // Figure out the tree node to use for the search
          AFTreeNode searchTreeNode = GetNode(Properties.Resources.TITLE_EventFrameSearches, newSearch);
          TreeNode t = DesignerForm.AFBrowser.Create(searchTreeNode, newSearch);
          if (t != null)
          {
            DesignerForm.AFBrowser.SelectedNode = t;
            t.Expand();
          }
        }
      }
    }

    /// <summary>
    /// Mirrors EventFrameAttributeSearch, with nested transfer criteria, its own dialog and its own
    /// saved key.
    /// </summary>
    internal static AFNamedCollectionList<AFAttribute> TransferAttributeSearch(IWin32Window window, 
      AFDatabase database, out AFAttributeCriteria attributeCriteria)
    {
      AFNamedCollectionList<AFAttribute> foundAttributes = null;
      attributeCriteria = null;

      try
      {
        if (mAFTransferAttributeCriteria == null)
        {
          mAFTransferAttributeCriteria = new AFAttributeCriteria(database);
          mAFTransferAttributeCriteria.TransferCriteria = new AFTransferCriteria(database);
          mAFTransferAttributeCriteria.RestoreCriteria(kTransferAttributeName);
        }

        attributeCriteria = mAFTransferAttributeCriteria.Clone();
        attributeCriteria.Database = database;

        using (TransferAttributeSearchDialog attributeSearchDialog = new TransferAttributeSearchDialog(false))
        {
          attributeSearchDialog.EnablePISystem = false;
          attributeSearchDialog.EnableDatabase = false;
          attributeSearchDialog.Database = database;
          attributeSearchDialog.AFAttributeCriteria = attributeCriteria;
          attributeSearchDialog.MultiSelect = true;

          if (DialogResult.OK == attributeSearchDialog.ShowDialog(window))
          {
            foundAttributes = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute, attributeSearchDialog.Database);
            if (attributeSearchDialog.Attributes != null)
            {
              foreach (AFAttribute attribute in attributeSearchDialog.Attributes)
              {
                if (AFHelper.AFValid(attribute))
                  foundAttributes.Add(attribute);
              }
            }

            mAFTransferAttributeCriteria = attributeSearchDialog.AFAttributeCriteria;
            if (mAFTransferAttributeCriteria != null)
              mAFTransferAttributeCriteria.SaveCriteria(kTransferAttributeName);
            attributeCriteria = mAFTransferAttributeCriteria;
          }
        }
      }
      catch (Exception ex)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, ex);
      }

      return foundAttributes;
    }

    /// <summary>
    /// Mirrors GetEventFrameAttributeResults, qualifying the search as transfer and placing it
    /// under the transfer collection.
    /// </summary>
    void GetTransferAttributeResults()
    {
      AFAttributeCriteria attributeCriteria = null;
      IAFList searchResults = TransferAttributeSearch(DesignerForm, Database, out attributeCriteria);
      if (searchResults != null)
      {
        AFSearchBase newSearch = new AFAttributeSearch(attributeCriteria.Database, true);
        newSearch.QualifiedIdentity = AFIdentity.Transfer;
        newSearch.SetSearchResults(searchResults, true);
        if (newSearch.SearchResults != null)
        {
          newSearch.Name = Properties.Resources.LABEL_TransferAttributeSearchResults;
          newSearch.Text = Properties.Resources.LABEL_TransferAttributeSearchResults;
          ((AFAttributeSearch)newSearch).BaseSearchCriteria = attributeCriteria;

          // Figure out the tree node to use for the search
          AFTreeNode searchTreeNode = GetNode(Properties.Resources.TITLE_TransferSearches, newSearch);
          TreeNode t = DesignerForm.AFBrowser.Create(searchTreeNode, newSearch);
          if (t != null)
          {
            DesignerForm.AFBrowser.SelectedNode = t;
            t.Expand();
          }
        }
      }
    }

    public void SearchForAttributes(bool eventFrame)
    {
      if (eventFrame)
        GetEventFrameAttributeResults();
      else
        GetTransferAttributeResults();
    }

    static AFAttributeCriteria mAFEventFrameAttributeCriteria;
    const string kEventFrameAttributeName = "EventFrameAttributeCriteria";
    static AFAttributeCriteria mAFTransferAttributeCriteria;
    const string kTransferAttributeName = "TransferAttributeCriteria";

    #endregion

    #region AFExplorerPlugIn Events

    /// <summary>
    /// The new database is stored in the base first so Load reads it; Load runs only while this
    /// navigator is active, and even then only rebuilds while resetDatabase is set.
    /// </summary>
    public override AFDatabase Database
    {
      set
      {
        base.Database = value;
        if (IsActive)
          this.Load();
      }
    }

    /// <summary>
    /// When activated, the navigator loads and limits the element template palette to transfer
    /// templates. The cast assumes the host is an AssetsExplorerPlugIn and throws
    /// InvalidCastException for any other host type.
    /// </summary>
    public override void OnSelected(System.Object sender, System.EventArgs e)
    {
      base.OnSelected(sender, e);
      if (IsActive)
      {
        Load();

        // Show only the templates that apply to transfers in the template palette
        AssetsExplorerPlugIn aep = ((AssetsExplorerPlugIn)HostPlugIn);
        aep.ElementTemplatePalette.ShowTransfersOnly = true;
        aep.ElementTemplatePalette.Activate();
      }
    }

    #endregion

    #region Host Windows Events

    /// <summary>
    /// State is saved before the base handles the close, while the form's browser settings can
    /// still be read.
    /// </summary>
    public override void OnClosed(System.Object sender, System.EventArgs e)
    {
      // Save the state that is used for the Designer Form
      SaveState();

      base.OnClosed(sender, e);   // don't forget to call base class
    }

    // Hook events to Parent cause this window must be active to see the event
    public override void WantsKeyUp(KeyEventArgs e)
    {
      // Only F3 presses that no other handler has taken are used; the advanced search kind follows
      // SearchIdentity, which the last selection set, and marking the key handled stops later
      // handlers from acting on it.
      base.WantsKeyUp(e);

      // Must have been initialized to be useful
      if (DesignerForm == null)
        return;

      // ** Don't test to see if this is the active window
      // ** because the HandTool might have it
      if (e.Handled)
        return;

      if (e.KeyData == Keys.F3)
      {
        AdvancedSearch(SearchIdentity == AFIdentity.EventFrame);
        e.Handled = true;
      }
    }

    const Keys kAdvancedSearch = Keys.F3;

    // Get the form operating to show help (or not)
    public override bool ShowHelp()
    {
      // Uses the field rather than the DesignerForm property, so asking for help never builds the
      // form.
      return designerForm.ShowHelp();
    }

    #endregion

  }

  #endregion

}
