/*
 * Keeps "newly added" search nodes for event frames and transfers the current user has checked
 * out, and runs deferred tree maintenance. SetPostProcessEvent raises a pending flag, and
 * HandlePostProcessEvent then runs ExecutePostProcessEvent. That pass drains queued refresh and
 * redraw nodes, places queued new transfers and event frames under their starting nodes, and
 * selects NextObjectToShow. GetNewlyAddedEventFramesNode builds the event-frame node lazily and
 * keeps it just before the transfer-search collection. Add-in types are discovered in a folder
 * taken from the registry, the environment or the executable's location, loaded by reflection,
 * then instantiated and closed as a list. Many steps catch and ignore exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;

using System.Reflection;
using System.IO;
using System.Collections;
using System.Globalization;

using Microsoft.Win32;

namespace OSIsoft.AF.UI
{
    public partial class AFTreeView : TreeView
    {
        #region Internal Methods

        //      Used to find the index in the tree node where a new node should be added
        internal static int GetNewlyAddedIndexLocation(AFTreeView afTreeView, AFIdentity identity)
        {
            // Returns the top-level index a newly added node should take. A missing tree gives 0.
            // An event-frame search gets the position of the transfer-search collection, so the
            // new node sits just above it. Anything else gets Nodes.Count, the end. Example:
            // top-level nodes [A, B, T] with T as the transfer-search collection give 2 for
            // EventFrameSearch.
            if (afTreeView == null) return 0;
            TreeNodeCollection nodes = afTreeView.Nodes;
            if (nodes == null)
            {
                return 0;
            }
            // the newly added event frames node goes before the transfer time frame search node
            else if (identity == AFIdentity.EventFrameSearch)
            {
                AFTreeNodeBaseSearchCollection baseCollectionNode = afTreeView.FindBaseSearchCollection(AFIdentity.TransferSearches);
                if (baseCollectionNode != null)
                {
                    // IndexOf gives -1 when the collection is not a direct child of the tree, and
                    // the end index is used instead.
                    int i = nodes.IndexOf(baseCollectionNode);
                    if (i >= 0)
                    {
                        return i;
                    }
                }
            }
            return nodes.Count;
        }

        /// <summary>
        /// Looks only at the tree's top-level nodes and matches by object.Equals on AFObject, so a
        /// search shown deeper in the tree is not found. A null search or no match returns null.
        /// </summary>
        internal AFTreeNode FindSearchNode(AFSearchBase search)
        {
            if ((search != null) && (this.Nodes.Count > 0))
            {
                foreach (AFTreeNode treeNode in this.Nodes)
                {
                    if ((treeNode != null) && object.Equals(treeNode.AFObject, search))
                    {
                        return treeNode;
                    }
                }
            }
            return null;
        }

        //      Move the specified node to the specified index in the TreeNodeCollection
        internal static void RelocateNode(TreeNodeCollection nodes, int index, TreeNode node)
        {
            if (node == null) return;
            if (nodes == null || nodes.Count <= 0) return;
            // Only indexes from 0 to Count-1 are accepted, and anything else leaves the collection
            // unchanged. That includes Count itself, which GetNewlyAddedIndexLocation returns when
            // there is no transfer-search collection.
            if (index >= nodes.Count)
            {
                return;
            }
            if (index < 0)
            {
                return;
            }

            // The index means "place before the node now at index", so a node already sitting at
            // index-1 is in position. Example: [A, X, T] with X at 1 and index 2 returns at once.
            int currentIndex = nodes.IndexOf(node);
            if ((currentIndex >= 0) && (currentIndex == (index - 1)))          // already in position
            {
                return;
            }

            // Removing the node shifts every later node down by one, so a target past the node's
            // old position is decremented. Example: [X, A, B, T] with X at 0 and index 3 becomes
            // [A, B, T] with index 2, and the insert gives [A, B, X, T], X just before T. A node
            // not yet in the collection is simply inserted.
            if (currentIndex >= 0)
            {
                bool bGoingDown = currentIndex > index;
                nodes.RemoveAt(currentIndex);
                if (!bGoingDown)
                {
                    index--;
                }
            }
            // After the removal the target can equal the new Count, and then the node is appended.
            if ((index >= 0) && (index < nodes.Count))
            {
                nodes.Insert(index, node);
            }
            else
            {
                nodes.Add(node);
            }
        }



        /// <summary>
        /// Keeps the event-frame "newly added" search in step with the database. With no search
        /// yet, it acts only if the database has items checked out to the user. With refresh, the
        /// node's children and cached results are discarded, checked-out event frames are added
        /// again without a reload, and InvokeSearchUpdated is called. Without refresh, a missing
        /// search or one bound to another database is dropped and rebuilt by
        /// AddNewlyAddedEventFrames with a reload. A search already bound to this database is left
        /// alone.
        /// </summary>
        internal void UpdateExistingNewEventFrameSearchTreeNode(AFDatabase database, bool refresh)
        {
            if (mNewEventFrameSearchTreeNode == null)
            {
                if ((database == null) || (!database.HasItemsCheckedOutToMe))
                {
                    return;
                }
            }
            if (refresh && (mNewEventFrameSearchTreeNode != null))
            {
                AFTreeNode treeNode = FindSearchNode(mNewEventFrameSearchTreeNode);
                if (treeNode != null)
                {
                    treeNode.Nodes.Clear();
                }
                mNewEventFrameSearchTreeNode.SearchResults = null;
                AddNewlyAddedEventFrames(null, false);
                if (mNewEventFrameSearchTreeNode != null)
                {
                    mNewEventFrameSearchTreeNode.InvokeSearchUpdated(null);
                }
            }
            else if ((mNewEventFrameSearchTreeNode == null) || (mNewEventFrameSearchTreeNode.Database != database))
            {
                mNewEventFrameSearchTreeNode = null;
                AddNewlyAddedEventFrames(null, true);
            }
        }

        /// <summary>
        /// Returns the tree node for the newly added event frames, creating the search and its node
        /// when needed. It returns null when there is no event-frame search collection, or whatever
        /// was built so far if an exception occurs. The search is bound to the collection's
        /// database and is created only when that database has items checked out to the user.
        /// </summary>
        private AFTreeNodeEventFrameSearch GetNewlyAddedEventFramesNode()
        {
            AFTreeNodeEventFrameSearch ret = null;
            try
            {
                AFTreeNodeBaseSearchCollection baseCollectionNode = FindBaseSearchCollection(AFIdentity.EventFrameSearches);
                if (baseCollectionNode == null)
                {
                    return null;
                }
                if (mNewEventFrameSearchTreeNode == null)
                {
                    AFDatabase database = baseCollectionNode.Database;
                    if ((database == null) || (!database.HasItemsCheckedOutToMe))
                    {
                        return null;
                    }
                    ret = FindSearchNode(mNewEventFrameSearchTreeNode) as AFTreeNodeEventFrameSearch;
                    if (ret == null)
                    {
                        // The new search is named from the resource title and flagged
                        // SpecialInternalUse before CreateEventFrameSearch builds its tree node.
                        mNewEventFrameSearchTreeNode = new AFEventFrameSearch(database, true);
                        mNewEventFrameSearchTreeNode.Name = OSIsoft.AF.UI.Properties.Resources.TITLE_NewlyAddedEventFrames;
                        mNewEventFrameSearchTreeNode.SpecialInternalUse = true;
                        ret = CreateEventFrameSearch(null, mNewEventFrameSearchTreeNode) as AFTreeNodeEventFrameSearch;
                    }
                }
                else
                {
                    // An existing search whose node is no longer at the top level gets a new node,
                    // but the same search object is reused.
                    ret = FindSearchNode(mNewEventFrameSearchTreeNode) as AFTreeNodeEventFrameSearch;
                    if (ret == null)
                    {
                        ret = CreateEventFrameSearch(null, mNewEventFrameSearchTreeNode) as AFTreeNodeEventFrameSearch;
                    }
                }
                // Runs on every call, so the node is moved back above the transfer-search
                // collection even if other nodes were added in between.
                RelocateNode(Nodes, GetNewlyAddedIndexLocation(this, AFIdentity.EventFrameSearch), ret);
            }
            catch (System.Exception) { }
            return ret;
        }


        /// <summary>
        /// Adds each frame without expanding, then expands the shared node at most once. That
        /// happens only when at least one frame was added and the node reports NeedToExpand. Null
        /// or empty input returns false. Example: three frames with one temporary give two adds and
        /// a true result.
        /// </summary>
        internal bool AddNewEventFrames(List<AFEventFrame> eventFrames, bool expand)
        {
            if ((eventFrames == null) || (eventFrames.Count <= 0))
            {
                return false;
            }
            bool bAdded = false;
            try
            {
                foreach (AFEventFrame eventFrame in eventFrames)
                {
                    // The |= keeps the loop going past frames that were not added and records
                    // whether any succeeded.
                    bAdded |= AddNewEventFrame(eventFrame, false);
                }
                if (expand && bAdded)
                {
                    AFTreeNodeEventFrameSearch treeNode = GetNewlyAddedEventFramesNode();
                    if (treeNode != null&& treeNode.NeedToExpand)
                    {
                        treeNode.ExpandTheNode();
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return bAdded;
        }


        /// <summary>
        /// Rejects frames failing AFValid and temporary ones, then fetches or creates the newly
        /// added node, which may create the search itself. Returns true only when that node exists
        /// and AddOrRemove did not throw.
        /// </summary>
        internal bool AddNewEventFrame(AFEventFrame eventFrame, bool expand)
        {
            if (!AFValid(eventFrame))
            {
                return false;
            }
            if (eventFrame.IsTemporary)
            {
                return false;
            }
            AFTreeNodeEventFrameSearch treeNode = GetNewlyAddedEventFramesNode();
            try
            {
                if (treeNode != null)
                {
                    treeNode.AddOrRemove(eventFrame, true, false);
                    if (expand && treeNode.NeedToExpand)
                    {
                        treeNode.ExpandTheNode();
                    }
                    return true;

                }
            }
            catch (System.Exception)
            {
            }
            return false;

        }
        #endregion

        #region AFElementSearch Based
        /// <summary>
        /// The element search whose SearchUpdated event this tree is subscribed to. Set it through
        /// AddEventAFElementSearch so the handler moves with it.
        /// </summary>
        protected AFElementSearch EventAFElementSearch
        {
            get { return mEventAFElementSearch; }
            set { mEventAFElementSearch = value; }
        }

        /// <summary>
        /// Passing the instance already held does nothing, which avoids a second subscription. A
        /// different instance first unsubscribes the old search, and passing null only
        /// unsubscribes.
        /// </summary>
        protected virtual void AddEventAFElementSearch(AFElementSearch newElementSearch)
        {
            if (EventAFElementSearch != newElementSearch)
            {
                RemoveEventAFElementSearch();
                EventAFElementSearch = newElementSearch;
                if (EventAFElementSearch != null)
                {
                    EventAFElementSearch.SearchUpdated += new OSIsoft.AF.UI.AFSearchBase.SearchUpdatedEventHandler(AFElementSearch_SearchUpdated);
                }
            }
        }

        /// <summary>
        /// Updates that arrive while a search is running are ignored. If CheckBaseSearchesUpdate
        /// reports that it handled the change, nothing more happens; otherwise the selected
        /// AFTreeNode is refreshed.
        /// </summary>
        internal void AFElementSearch_SearchUpdated(object sender, System.EventArgs e)
        {
            if (DoingSearch)
            {
                return;
            }
            if (CheckBaseSearchesUpdate(sender as AFSearchBase))
            {
                return;
            }
            if (SelectedNode is AFTreeNode)
            {
                RefreshNode(SelectedNode as AFTreeNode, false, false, false);
            }
        }

        protected virtual void RemoveEventAFElementSearch()
        {
            try
            {
                if (EventAFElementSearch != null)
                {
                    // A newly built delegate can remove the handler because delegates compare
                    // equal when their target and method match.
                    EventAFElementSearch.SearchUpdated -= new OSIsoft.AF.UI.AFSearchBase.SearchUpdatedEventHandler(AFElementSearch_SearchUpdated);
                    EventAFElementSearch = null;
                }
            }
            catch (System.Exception) { }
        }

        internal AFTreeNode ElementsStartingNode
        {
            get { return mElementsStartingNode; }
            set { mElementsStartingNode = value; }
        }

        protected AFNamedCollectionList<OSIsoft.AF.Asset.AFElement> NewlyAddedElements
        {
            get { return mNewlyAddedElements; }
            set { mNewlyAddedElements = value; }
        }

        /// <summary>
        /// Same entry rule as the event-frame version. The refresh path only clears the node's
        /// children and cached results and calls InvokeSearchUpdated. A database change just drops
        /// the search without rebuilding it.
        /// </summary>
        internal void UpdateExistingNewElementSearchTreeNode(AFDatabase database, bool refresh)
        {
            if (mNewElementSearchTreeNode == null)
            {
                if ((database == null) || (!database.HasItemsCheckedOutToMe))
                {
                    return;
                }
            }
            if (refresh && (mNewElementSearchTreeNode != null))
            {
                AFTreeNode treeNode = FindSearchNode(mNewElementSearchTreeNode);
                if (treeNode != null)
                {
                    treeNode.Nodes.Clear();
                }
                mNewElementSearchTreeNode.SearchResults = null;
                if (mNewElementSearchTreeNode != null)
                {
                    mNewElementSearchTreeNode.InvokeSearchUpdated(null);
                }
            }
            else if ((mNewElementSearchTreeNode == null) || (mNewElementSearchTreeNode.Database != database))
            {
                mNewElementSearchTreeNode = null;
            }
        }

        /// <summary>
        /// Assigning a non-null object schedules post-processing, which selects that object and
        /// then resets this property to null. Assigning null schedules nothing.
        /// </summary>
        internal object NextObjectToShow
        {
            get { return mNextObjectToShow; }
            set
            {
                mNextObjectToShow = value;
                if (value != null)
                {
                    SetPostProcessEvent();
                }
            }
        }

        #endregion

        #region Utility




        #region Newly Added Events and Event Frames
        /// <summary>
        /// Returns null when the database is null, has nothing checked out to the user, or the
        /// lookup throws. Callers treat null and an empty list the same.
        /// </summary>
        private IList<OSIsoft.AF.IAFTransactable> GetCheckedOutItems(AFDatabase database)
        {
            IList<OSIsoft.AF.IAFTransactable> items = null;
            try
            {
                if ((database != null) && (database.HasItemsCheckedOutToMe))
                {
                    items = database.FindCheckedOutItems(true);
                }
            }
            catch (System.Exception) { }
            return items;
        }

        /// <summary>
        /// Add any event frames that have been checked out to the tree
        /// </summary>
        private void AddNewlyAddedEventFrames(IList<OSIsoft.AF.IAFTransactable> checkedOutDatabaseItems, bool reloadAfterAdd)
        {
            // With no list supplied, the items are fetched from the database of the event-frame
            // search collection.
            if (checkedOutDatabaseItems == null)
            {
                // find any database items that are checked out
                AFTreeNodeBaseSearchCollection baseCollectionNode = FindBaseSearchCollection(AFIdentity.EventFrameSearches);
                if (baseCollectionNode != null)
                {
                    AFDatabase database = baseCollectionNode.Database;
                    if ((database != null) && (database.HasItemsCheckedOutToMe))
                    {
                        checkedOutDatabaseItems = GetCheckedOutItems(database);
                    }
                }
            }
            if ((checkedOutDatabaseItems == null) || (checkedOutDatabaseItems.Count <= 0))
            {
                return;
            }

            List<AFEventFrame> eventFrames = new List<AFEventFrame>();

            foreach (OSIsoft.AF.IAFTransactable item in checkedOutDatabaseItems)
            {
                // The as-cast yields null for items that are not event frames, and
                // AFHelper.IsActualEventFrame decides which items are kept.
                AFEventFrame eventFrame = item as OSIsoft.AF.EventFrame.AFEventFrame;
                if (AFHelper.IsActualEventFrame(eventFrame))
                {
                    eventFrames.Add(eventFrame);
                }
            }

            if (eventFrames.Count > 0)
            {
                // Frames are added with expansion. When reloadAfterAdd is set, the node is also
                // reloaded and expanded if it is collapsed.
                AddNewEventFrames(eventFrames, true);
                if (reloadAfterAdd)
                {
                    AFTreeNode treeNode = GetNewlyAddedEventFramesNode();
                    if (treeNode != null)
                    {
                        treeNode.Reload();
                        if (!treeNode.IsExpanded)
                        {
                            treeNode.Expand();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add any transfers that have been checked out to the tree
        /// </summary>
        private void AddNewlyAddedTransfers(IList<OSIsoft.AF.IAFTransactable> checkedOutDatabaseItems, bool reloadAfterAdd)
        {
            // Mirrors AddNewlyAddedEventFrames for transfers. It takes its database from the
            // transfer-search collection and uses AddNewTransfers and GetNewlyAddedTransfersNode.
            if (checkedOutDatabaseItems == null)
            {
                // find any database items that are checked out
                AFTreeNodeBaseSearchCollection baseCollectionNode = FindBaseSearchCollection(AFIdentity.TransferSearches);
                if (baseCollectionNode != null)
                {
                    AFDatabase database = baseCollectionNode.Database;
                    if ((database != null) && (database.HasItemsCheckedOutToMe))
                    {
                        checkedOutDatabaseItems = GetCheckedOutItems(database);
                    }
                }
            }
            if ((checkedOutDatabaseItems == null) || (checkedOutDatabaseItems.Count <= 0))
            {
                return;
            }

            List<OSIsoft.AF.EventFrame.AFTransfer> transfers = new List<OSIsoft.AF.EventFrame.AFTransfer>();

            foreach (OSIsoft.AF.IAFTransactable item in checkedOutDatabaseItems)
            {
                OSIsoft.AF.EventFrame.AFTransfer transfer = item as OSIsoft.AF.EventFrame.AFTransfer;
                if (transfer != null)
                {
                    transfers.Add(transfer);
                }
            }

            if (transfers.Count > 0)
            {
                AddNewTransfers(transfers, true);
                if (reloadAfterAdd)
                {
                    AFTreeNode treeNode = GetNewlyAddedTransfersNode();
                    if (treeNode != null)
                    {
                        treeNode.Reload();
                        if (!treeNode.IsExpanded)
                        {
                            treeNode.Expand();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fills both newly added nodes from one checked-out lookup. The list fetched for the
        /// event-frame collection's database is reused for transfers rather than queried again.
        /// Each part runs only when its collection exists and its database has items checked out to
        /// the user.
        /// </summary>
        private void AddNewlyAddedObjects()
        {
            IList<OSIsoft.AF.IAFTransactable> checkedOutDatabaseItems = null;
            try
            {
                AFTreeNodeBaseSearchCollection baseCollectionNode = FindBaseSearchCollection(AFIdentity.EventFrameSearches);
                if (baseCollectionNode != null)
                {
                    AFDatabase database = baseCollectionNode.Database;
                    if ((database != null) && (database.HasItemsCheckedOutToMe))
                    {
                        if (checkedOutDatabaseItems == null)
                        {
                            checkedOutDatabaseItems = GetCheckedOutItems(database);
                        }
                        AddNewlyAddedEventFrames(checkedOutDatabaseItems, true);
                    }
                }

                baseCollectionNode = FindBaseSearchCollection(AFIdentity.TransferSearches);
                if (baseCollectionNode != null)
                {
                    AFDatabase database = baseCollectionNode.Database;
                    if ((database != null) && (database.HasItemsCheckedOutToMe))
                    {
                        if (checkedOutDatabaseItems == null)
                        {
                            checkedOutDatabaseItems = GetCheckedOutItems(database);
                        }
                        AddNewlyAddedTransfers(checkedOutDatabaseItems, true);
                    }
                }
            }
            catch (System.Exception) { }
        }

        #endregion


        #region Post Processing
        private void RefreshAllTopLevelNodes()
        {
            // Called off the UI thread, it re-enters itself through Invoke, which waits until the
            // UI thread has run it.
            if (this.InvokeRequired)
            {
                RefreshAllTopLevelNodesDelegate del = new RefreshAllTopLevelNodesDelegate(RefreshAllTopLevelNodes);
                this.Invoke(del);
            }
            else
            {
                if (Nodes == null || Nodes.Count <= 0)
                {
                    return;
                }
                // Queues every top-level AFTreeNode for refresh, adds newly added objects, then
                // schedules post-processing. Separate try blocks keep a failure in one step from
                // skipping the next.
                try
                {
                    foreach (TreeNode treeNode in Nodes)
                    {
                        if (treeNode is AFTreeNode)
                        {
                            AddRefreshNode(treeNode as AFTreeNode);
                        }
                    }
                }
                catch (System.Exception) { }
                try
                {
                    AddNewlyAddedObjects();
                }
                catch (System.Exception) { }
                SetPostProcessEvent();
            }
        }


        /// <summary>
        /// Runs the deferred work in a fixed order: queued refreshes, queued redraws, newly added
        /// transfers and then event frames, and finally the pending selection, which therefore
        /// works on the updated tree.
        /// </summary>
        protected virtual void ExecutePostProcessEvent()
        {
            lock (refreshNodes)
                if (refreshNodes.Count > 0)
                {
                    // Copying and clearing before the loop means that a node queued again while
                    // refreshing stays for the next pass instead of changing the collection being
                    // enumerated. The lock is re-entrant on the same thread.
                    AFTreeNode[] array = new AFTreeNode[refreshNodes.Count];
                    refreshNodes.Values.CopyTo(array, 0);
                    refreshNodes.Clear();
                    try
                    {
                        // BeginUpdate suppresses repainting during the batch, and EndUpdate in the
                        // finally block restores it even if the loop throws.
                        BeginUpdate();
                        for (int i = 0; i < array.GetLength(0); i++)
                        {
                            AFTreeNode treeNode = array[i];
                            // A node whose TreeView is null has left the tree since it was queued
                            // and is skipped.
                            if ((treeNode != null) && (treeNode.TreeView != null))
                            {
                                try
                                {
                                    RefreshNode(treeNode, false);
                                }
                                catch
                                {
                                    // A failed refresh removes the node only when its AFObject is
                                    // an AFObject marked deleted. Other failures leave the node as
                                    // it was.
                                    if ((treeNode.AFObject != null) && (treeNode.AFObject is AFObject) && (treeNode.AFObject as AFObject).IsDeleted)
                                    {
                                        treeNode.Remove();
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        EndUpdate();
                        try
                        {
                            // After the batch, the selected node is scrolled into view if it is
                            // not visible.
                            if (SelectedNode != null)
                            {
                                if (!SelectedNode.IsVisible)
                                {
                                    SelectedNode.EnsureVisible();
                                }
                            }
                        }
                        catch (System.Exception) { }
                    }
                }

            lock (redrawNodes)
                if (redrawNodes.Count > 0)
                {
                    try
                    {
                        BeginUpdate();
                        // Redraws use the same copy-then-clear pattern and the same removal rule
                        // for deleted objects.
                        AFTreeNode[] array = new AFTreeNode[redrawNodes.Count];
                        redrawNodes.Values.CopyTo(array, 0);
                        redrawNodes.Clear();
                        for (int i = 0; i < array.GetLength(0); i++)
                        {
                            AFTreeNode treeNode = array[i];
                            if ((treeNode != null) && (treeNode.TreeView != null))
                            {
                                try
                                {
                                    treeNode.Redraw();
                                }
                                catch
                                {
                                    if ((treeNode.AFObject != null) && (treeNode.AFObject is AFObject) && (treeNode.AFObject as AFObject).IsDeleted)
                                    {
                                        treeNode.Remove();
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        EndUpdate();
                    }
                }

            // Transfers are handled before event frames, and an exception in the first call skips
            // the second for this pass.
            try
            {
                HandleNewlyAddedTransfers();
                HandleNewlyAddedEventFrames();
            }
            catch (System.Exception) { }

            if (NextObjectToShow != null)
            {
                try
                {
                    // IgnoreSelectionChange is cleared so the selection made by AFSelect is not
                    // ignored.
                    IgnoreSelectionChange = false;
                    AFSelect(NextObjectToShow, AFContext, AFFilter, mNextPathToShow);
                }
                catch { }
                finally
                {
                    // Cleared in the finally block, so a failed selection is not retried on the
                    // next pass.
                    NextObjectToShow = null;
                    mNextPathToShow = null;
                }
            }
        }


        /// <summary>
        /// Cleared by ExecutePostProcessEvent just before it selects NextObjectToShow.
        /// </summary>
        protected bool IgnoreSelectionChange
        {
            get { return ignoreSelectionChange; }
            set { ignoreSelectionChange = value; }
        }

        /// <summary>
        /// Snapshots mNewlyAddedTransfers and nulls the field before processing. Each transfer not
        /// found by ID under TransfersStartingNode is shown. A transfer-search starting node is
        /// refreshed so the search brings the transfer in; any other starting node gets a new child
        /// through Create. A created node causes the starting node to expand, and the last node
        /// assigned is selected if the tree has focus.
        /// </summary>
        private void HandleNewlyAddedTransfers()
        {
            if (NewlyAddedTransfersExist)
            {
                TreeNode treeNode = null;
                try
                {
                    AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer> newlyAddedTransfers = new AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer>(mNewlyAddedTransfers);
                    mNewlyAddedTransfers = null;
                    foreach (OSIsoft.AF.EventFrame.AFTransfer transfer in newlyAddedTransfers)
                    {
                        try
                        {
                            // The per-item try keeps one failing transfer from stopping the rest.
                            if (FindNode(transfer.ID, TransfersStartingNode, null, null, true) == null)
                            {
                                // if the search node is not expanded, then refresh it and that will cause the item to be shown
                                if (TransfersStartingNode is AFTreeNodeTransferSearch)
                                {
                                    AFTreeNodeTransferSearch eventFrameSearch = TransfersStartingNode as AFTreeNodeTransferSearch;
                                    if (eventFrameSearch != null)
                                    {
                                        RefreshSearchNodes(eventFrameSearch);
                                    }
                                }
                                else
                                {
                                    // Only this branch assigns treeNode, so a search refresh alone
                                    // expands and selects nothing.
                                    treeNode = Create(TransfersStartingNode, transfer);
                                }
                                if ((treeNode != null) && (TransfersStartingNode != null))
                                {
                                    if (!TransfersStartingNode.IsExpanded)
                                    {
                                        TransfersStartingNode.Expand();
                                    }
                                }
                            }
                        }
                        catch (System.Exception) { }
                    }
                }
                catch (System.Exception) { }
                finally
                {
                    if (treeNode != null)
                    {
                        if (ContainsFocus)
                        {
                            SelectedNode = treeNode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as HandleNewlyAddedTransfers, using mNewlyAddedEventFrames and
        /// EventFramesStartingNode.
        /// </summary>
        private void HandleNewlyAddedEventFrames()
        {
            if (NewlyAddedEventFramesExist)
            {
                TreeNode treeNode = null;
                try
                {
                    AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> newlyAddedEventFrames = new AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame>(mNewlyAddedEventFrames);
                    mNewlyAddedEventFrames = null;
                    foreach (OSIsoft.AF.EventFrame.AFEventFrame eventFrame in newlyAddedEventFrames)
                    {
                        try
                        {
                            if (FindNode(eventFrame.ID, EventFramesStartingNode, null, null, true) == null)
                            {
                                // if the search node is not expanded, then refresh it and that will cause the item to be shown
                                if (EventFramesStartingNode is AFTreeNodeEventFrameSearch)
                                {
                                    AFTreeNodeEventFrameSearch eventFrameSearch = EventFramesStartingNode as AFTreeNodeEventFrameSearch;
                                    if (eventFrameSearch != null)
                                    {
                                        RefreshSearchNodes(eventFrameSearch);
                                    }
                                }
                                else
                                {
                                    // treeNode keeps the last value Create returned across the
                                    // loop, so a later null result clears an earlier node.
                                    treeNode = Create(EventFramesStartingNode, eventFrame);
                                }
                                if ((treeNode != null) && (EventFramesStartingNode != null))
                                {
                                    if (!EventFramesStartingNode.IsExpanded)
                                    {
                                        EventFramesStartingNode.Expand();
                                    }
                                }
                            }
                        }
                        catch (System.Exception) { }
                    }
                }
                catch (System.Exception) { }
                finally
                {
                    if (treeNode != null)
                    {
                        if (ContainsFocus)
                        {
                            SelectedNode = treeNode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread with a blocking Invoke, then refreshes the selected node if it
        /// is an AFTreeNode. All exceptions are swallowed.
        /// </summary>
        private void RefreshSelectedNode()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    RefreshSelectedNodeDelegate del = new RefreshSelectedNodeDelegate(RefreshSelectedNode);
                    this.Invoke(del);
                }
                else
                {
                    AFTreeNode treeNode = SelectedNode as AFTreeNode;
                    if (treeNode != null)
                    {
                        RefreshNode(treeNode, false);
                    }
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Requests a repaint of the whole control, marshalled to the UI thread when needed.
        /// </summary>
        private void InvalidateAll()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    InvalidateAllDelegate del = new InvalidateAllDelegate(InvalidateAll);
                    this.Invoke(del);
                }
                else
                {
                    this.Invalidate();
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Set when deferred work is pending and cleared by HandlePostProcessEvent just before each
        /// pass. The setter has no side effects.
        /// </summary>
        protected bool PostProcessEventSet
        {
            get { return mbPostProcessEventSet; }
            set
            {
                if (value != mbPostProcessEventSet)
                {
                    mbPostProcessEventSet = value;
                }
            }
        }

        /// <summary>
        /// Off the UI thread, every call restarts the AFControlEventManager timer. The flag is
        /// raised once, and while it stays set, later calls only restart the timer. A repaint is
        /// requested only on the UI thread, with a created handle, and when no pass is running,
        /// because a running pass rechecks the flag itself.
        /// </summary>
        protected virtual void SetPostProcessEvent()
        {
            if (this.InvokeRequired)
            {
                AFOperations.AFControlEventManager.RestartTimer();
            }
            if (!PostProcessEventSet)
            {
                PostProcessEventSet = true;
                if (this.IsHandleCreated && (!AlreadyPostProcessing) && (!this.InvokeRequired))
                {
                    InvalidateAll();
                }
            }
        }

        /// <summary>
        /// Guards HandlePostProcessEvent against re-entry and is reset in its finally block.
        /// </summary>
        protected bool AlreadyPostProcessing
        {
            get { return mAlreadyPostProcessing; }
            set
            {
                mAlreadyPostProcessing = value;
            }
        }

        /// <summary>
        /// Runs only when work is pending and the control has a handle and is visible; otherwise
        /// the flag stays set. The flag is cleared before each pass so that work requested during a
        /// pass sets it again, giving up to three passes per call, the third under
        /// BeginIgnoreRefresh. Example: a pass that schedules more work triggers a second pass, and
        /// if that one schedules again, a third runs. Anything requested after the third pass stays
        /// pending.
        /// </summary>
        protected virtual void HandlePostProcessEvent()
        {
            if (AlreadyPostProcessing) return;
            try
            {
                AlreadyPostProcessing = true;
                if (PostProcessEventSet && this.IsHandleCreated && this.Visible)
                {
                    PostProcessEventSet = false;
                    ExecutePostProcessEvent();
                    if (PostProcessEventSet)
                    {
                        PostProcessEventSet = false;
                        ExecutePostProcessEvent();
                        if (PostProcessEventSet)
                        {
                            bool bSet = BeginIgnoreRefresh();
                            PostProcessEventSet = false;
                            ExecutePostProcessEvent();
                            if (!bSet)
                            {
                                EndIgnoreRefresh();
                            }
                        }
                    }
                }
            }
            catch (System.Exception) { }
            finally
            {
                AlreadyPostProcessing = false;
            }
        }

        #endregion

        #region Search Based
        /// <summary>
        /// The PI point search whose SearchUpdated event this tree is subscribed to. Change it
        /// through AddEventPIPointSearch.
        /// </summary>
        protected PIPointSearch EventPIPointSearch
        {
            get { return mEventPIPointSearch; }
            set { mEventPIPointSearch = value; }
        }

        /// <summary>
        /// Same subscription rules as AddEventAFElementSearch.
        /// </summary>
        protected virtual void AddEventPIPointSearch(PIPointSearch newPIPointSearch)
        {
            if (EventPIPointSearch != newPIPointSearch)
            {
                RemoveEventPIPointSearch();
                EventPIPointSearch = newPIPointSearch;
                if (EventPIPointSearch != null)
                {
                    EventPIPointSearch.SearchUpdated +=new AFSearchBase.SearchUpdatedEventHandler(PIPointSearch_SearchUpdated);
                }
            }
        }

        /// <summary>
        /// Unlike the element handler, nothing further happens after CheckBaseSearchesUpdate,
        /// whatever it returns.
        /// </summary>
        internal void PIPointSearch_SearchUpdated(object sender, System.EventArgs e)
        {
            if (DoingSearch)
            {
                return;
            }
            CheckBaseSearchesUpdate(sender as AFSearchBase);
        }

        protected virtual void RemoveEventPIPointSearch()
        {
            try
            {
                if (EventPIPointSearch != null)
                {
                    EventPIPointSearch.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(PIPointSearch_SearchUpdated);
                    EventPIPointSearch = null;
                }
            }
            catch (System.Exception) { }
        }

        internal AFTreeNode PIPointsStartingNode
        {
            get { return mPIPointsStartingNode; }
            set { mPIPointsStartingNode = value; }
        }

        /// <summary>
        /// Same rules as UpdateExistingNewElementSearchTreeNode, applied to the PI point search.
        /// </summary>
        internal void UpdateExistingNewPIPointSearchTreeNode(AFDatabase database, bool refresh)
        {
            if (mNewPIPointSearchTreeNode == null)
            {
                if ((database == null) || (!database.HasItemsCheckedOutToMe))
                {
                    return;
                }
            }
            if (refresh && (mNewPIPointSearchTreeNode != null))
            {
                AFTreeNode treeNode = FindSearchNode(mNewPIPointSearchTreeNode);
                if (treeNode != null)
                {
                    treeNode.Nodes.Clear();
                }
                mNewPIPointSearchTreeNode.SearchResults = null;
                if (mNewPIPointSearchTreeNode != null)
                {
                    mNewPIPointSearchTreeNode.InvokeSearchUpdated(null);
                }
            }
            else if ((mNewPIPointSearchTreeNode == null) || (mNewPIPointSearchTreeNode.Database != database))
            {
                mNewPIPointSearchTreeNode = null;
            }
        }
        #endregion

        #region Exception support methods
        /// <summary>
        /// Turns the exception into text with DrawingHelper.ErrorMessage and defers to the string
        /// overload.
        /// </summary>
        protected bool ContinueErrorMessage(string caption, string name, Exception ex, ref bool bIgnoreFutureErrors)
        {
            string message = DrawingHelper.ErrorMessage(ex, false);
            return ContinueErrorMessage(caption, name, message, ref bIgnoreFutureErrors);
        }

        /// <summary>
        /// Passes along the dialog title and check-box text held by the tree, and returns whatever
        /// DrawingHelper.ContinueErrorMessage returns. bIgnoreFutureErrors is by ref, so a caller
        /// looping over items keeps the user's choice between calls.
        /// </summary>
        protected bool ContinueErrorMessage(string caption, string name, string message, ref bool bIgnoreFutureErrors)
        {
            return DrawingHelper.ContinueErrorMessage(this, caption, name, message, mContinueTitle, mContinueCheckBoxText, ref bIgnoreFutureErrors);
        }
        #endregion

        #endregion

        #region Registry operations

        /// <summary>
        /// Reads a value under the current user's key named by UserSettings.AFExplorerRegistryKey,
        /// opened read-only. An empty name, a missing key, a missing value or any exception returns
        /// defaultEntry. A value that is found is converted to a string with the invariant culture.
        /// </summary>
        internal static string GetRegistryString(string name, string defaultEntry)
        {
            if (string.IsNullOrEmpty(name))
                return defaultEntry;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    if (key != null)
                    {
                        defaultEntry = Convert.ToString(key.GetValue(name, defaultEntry), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (System.Exception) { }
            return defaultEntry;
        }

        /// <summary>
        /// Same lookup, converted with Convert.ToBoolean. A string "True" or "false" parses, and a
        /// DWORD is true when nonzero. A string such as "1" throws FormatException, which is
        /// caught, so defaultEntry is returned.
        /// </summary>
        internal static bool GetRegistryBool(string name, bool defaultEntry)
        {
            if (string.IsNullOrEmpty(name))
                return defaultEntry;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    if (key != null)
                    {
                        defaultEntry = Convert.ToBoolean(key.GetValue(name, defaultEntry), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (System.Exception) { }
            return defaultEntry;
        }

        #endregion

        #region Add-In Operations
        /// <summary>
        /// Discovery runs once, because mTreeViewAddInTypes becomes non-null as soon as
        /// FindTreeViewAddIns starts. The list stays null, and the next call checks again, in the
        /// designer, when LoadSubstitutePages is false (default true), or when an exception occurs
        /// before the search.
        /// </summary>
        private void SetupTreeViewAddIns()
        {
            if (mTreeViewAddInTypes != null)
                return;

            if (DesignMode)
                return;

            if (!GetRegistryBool(UserSettings.LoadSubstitutePages, true))
            {
                return;
            }
            try
            {
                // The folder is taken from the registry PlugInPath value, then from an environment
                // variable of the same name, then from the executable's folder. A configured
                // folder that does not exist also falls back to the executable's folder.
                string registryPlugInPath = GetRegistryString(UserSettings.PlugInPath, "");
                if (string.IsNullOrEmpty(registryPlugInPath))
                {
                    registryPlugInPath = Environment.GetEnvironmentVariable(UserSettings.PlugInPath);
                }
                if (string.IsNullOrEmpty(registryPlugInPath))
                {
                    registryPlugInPath = Path.GetDirectoryName(Application.ExecutablePath);
                }
                else if (!Directory.Exists(registryPlugInPath))
                {
                    registryPlugInPath = Path.GetDirectoryName(Application.ExecutablePath);
                }

                FindTreeViewAddIns(registryPlugInPath);
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Returns null for an empty or missing folder. Otherwise it returns the distinct entries
        /// matching kPlugInFileID, a list that may be empty and may include matching directories,
        /// since GetFileSystemEntries returns those as well.
        /// </summary>
        private List<string> FindAddInFiles(string path)
        {
            // Then loop through all of the assemblies in the path

            List<string> addInPaths = new List<string>();

            if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return null;

            string[] fileEntries = Directory.GetFileSystemEntries(path, kPlugInFileID);
            if (fileEntries != null && fileEntries.Length > 0)
            {
                for (int index = 0; index < fileEntries.Length; index++)
                {
                    string subdir = fileEntries[index];
                    if (!string.IsNullOrEmpty(subdir) && !addInPaths.Contains(subdir))
                    {
                        addInPaths.Add(subdir);
                    }
                }
            }
            return addInPaths;
        }

        /// <summary>
        /// Resets the type list to empty first, so a folder without add-ins still counts as
        /// searched. Each file must pass DrawingHelper.AssemblyOKToLoad before Assembly.LoadFrom,
        /// and a failure on one file is caught so the scan moves on.
        /// </summary>
        private void FindTreeViewAddIns(string path)
        {
            mTreeViewAddInTypes = new List<Type>();

            if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return;

            List<string> files = FindAddInFiles(path);
            if (files != null && files.Count > 0)
            {
                foreach (string fileName in files)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(fileName)) continue;
                        if (!DrawingHelper.AssemblyOKToLoad(fileName))
                        {
                            continue;
                        }
                        Assembly objDLL = Assembly.LoadFrom(fileName);
                        ExamineAssembly(objDLL);
                    }
                    catch (System.Exception) { }
                }
            }
        }

        /// <summary>
        /// GetTypes throws if any type cannot be loaded. That exception reaches the caller's
        /// per-file catch, and no type from that assembly is kept.
        /// </summary>
        private void ExamineAssembly(Assembly objDLL)
        {
            if (objDLL == null) return;

            foreach (Type tt in objDLL.GetTypes())
            {
                // Skip if class is null
                if (tt == null) continue;
                // Matches by the interface's full name, case-sensitively, so abstract classes also
                // pass; they fail later in Activator.CreateInstance and are skipped there.
                // Contains keeps one entry per type.
                if (tt.GetInterface("OSIsoft.AF.UI.IAFTreeViewAddIn", false) == null) continue;
                if (mTreeViewAddInTypes == null)
                {
                    mTreeViewAddInTypes = new List<Type>();
                }
                if ((mTreeViewAddInTypes != null) && (!mTreeViewAddInTypes.Contains(tt)))
                {
                    mTreeViewAddInTypes.Add(tt);
                }
            }
        }

        /// <summary>
        /// Creates each type through its public parameterless constructor. The as-cast yields null
        /// when the instance does not convert to IAFTreeViewAddIn, and such types are skipped. An
        /// add-in is kept only after Initialize(this) succeeds, so one whose Initialize throws is
        /// never closed.
        /// </summary>
        private void InitializeTreeViewAddIns()
        {
            if (mTreeViewAddInTypes == null || mTreeViewAddInTypes.Count <= 0)
            {
                return;
            }
            foreach (Type type in mTreeViewAddInTypes)
            {
                if (type == null) continue;
                try
                {
                    IAFTreeViewAddIn treeViewAddIn = Activator.CreateInstance(type) as IAFTreeViewAddIn;
                    if (treeViewAddIn != null)
                    {
                        treeViewAddIn.Initialize(this);
                        if (mTreeViewAddIns == null)
                        {
                            mTreeViewAddIns = new List<IAFTreeViewAddIn>();
                        }
                        mTreeViewAddIns.Add(treeViewAddIn);
                    }
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Closes each add-in in its own try so one failure does not stop the others, then drops
        /// the list, so a second call does nothing.
        /// </summary>
        private void CloseTreeViewAddIns()
        {
            if (mTreeViewAddIns == null || mTreeViewAddIns.Count <= 0)
            {
                return;
            }
            foreach (IAFTreeViewAddIn treeViewAddIn in mTreeViewAddIns)
            {
                if (treeViewAddIn != null)
                {
                    try
                    {
                        treeViewAddIn.Close(this);
                    }
                    catch (System.Exception) { }
                }
            }
            mTreeViewAddIns = null;
        }

        #endregion

        #region Custom Initialization methods
        /// <summary>
        /// Sets HideSelection to false so the selected node stays highlighted when the tree loses
        /// focus, and sets black connector lines. It then applies the resources stored for this
        /// control under "$this", and ResumeLayout(false) skips an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFTreeView));
		this.SuspendLayout();
		this.HideSelection = false;
		this.LineColor = Color.Black;
		resources.ApplyResources(this, "$this");
		this.ResumeLayout(false);
        }
        #endregion
    }
}
