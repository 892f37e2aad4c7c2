/*
 * Shows a saved event frame search as an expandable tree node that runs the search on first
 * expansion. It lists the found event frames a page at a time, either sorted by end time, start
 * time or name, or split into one group node per template or category. The constructor subscribes
 * to the search's update, change and list-change events and to its database's changes, and
 * InternalClear detaches the same handlers. Later additions and removals reach the children
 * through AddOrRemove, and RefreshLater queues reloads on the tree view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node of a saved event frame search; its children are the event frames the search
    /// finds (a page at a time, optionally grouped by template or category). The special
    /// "newly added event frames" search shows the event frames checked out to the user.
    /// </summary>
    internal class AFTreeNodeEventFrameSearch : AFTreeNode
    {
        /// <summary>Identity of the group of event frames without template or category.</summary>
        private const AFIdentity IndependentEventFramesIdentity = AFIdentity.EventFrame;
        /// <summary>Identity passed for every group node built when results are grouped by template.</summary>
        private const AFIdentity TemplateArrangementIdentity = (AFIdentity)4179;
        /// <summary>Identity passed for every group node built when results are grouped by category.</summary>
        private const AFIdentity CategoryArrangementIdentity = (AFIdentity)34;

        /// <summary>
        /// Kept so that InternalClear can detach exactly the handler attached to the database.
        /// </summary>
        private EventHandler<AFChangedEventArgs> changedEventHandler;
        /// <summary>
        /// InternalLoad's sorted copy of the search's event frames; paging, grouping and
        /// ShowPageContaining read this copy, not the search's own list.
        /// </summary>
        private AFNamedCollectionList<AFEventFrame> mTheLoadedEventFrames;

        internal AFTreeNodeEventFrameSearch(AFTreeView treeview, TreeNode parentNode, AFEventFrameSearch afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            // A search's non-empty Text wins over its name for the label; a null search gives an
            // empty label.
            if (afobject != null && !string.IsNullOrEmpty(afobject.Text))
            {
                Text = afobject.Text;
            }
            else
            {
                Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            }

            // The placeholder child makes the node expandable before the search runs.
            Nodes.Add(new DummyNode());

            // GetNodes supplies the collection this node joins; a null result leaves the node
            // detached.
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);

            if (afobject != null)
            {
                IAFChangedEvent database = afobject.Database;
                if (database != null)
                {
                    changedEventHandler = new EventHandler<AFChangedEventArgs>(OnChangedEvent);
                    database.Changed += changedEventHandler;
                }

                // The newly-added search answers database changes itself in ChangedHandled.
                mTestForChangedHandled = afobject.SpecialInternalUse;
                if (treeview != null)
                {
                    // Search updates are routed to the tree view's handler, so a node built
                    // without a tree view receives none.
                    afobject.SearchUpdated += new AFSearchBase.SearchUpdatedEventHandler(treeview.AFEventFrameSearch_SearchUpdated);
                }
                // Changed relabels, removes or re-images the node; ListChanged passes single
                // additions and removals on to AddOrRemove.
                afobject.Changed += EventFrameSearch_Changed;
                afobject.ListChanged += EventFrameSearch_ListChanged;
            }
        }

        internal AFEventFrameSearch EventFrameSearch
        {
            get { return mAFObject as AFEventFrameSearch; }
        }

        /// <summary>Retrieves the full path of the node.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false), Browsable(false)]
        public override string AFPath
        {
            get { return FullPath; }
        }

        /// <summary>True for the node of the event frames newly added (checked out) by the user.</summary>
        internal bool IsPendingNode
        {
            get { return IsSpecialInternalUse; }
        }

        private bool IsSpecialInternalUse
        {
            get { return EventFrameSearch != null && EventFrameSearch.SpecialInternalUse; }
        }

        /// <summary>
        /// True when the node is collapsed, has no children, or holds only the placeholder child.
        /// </summary>
        internal bool NeedToExpand
        {
            get { return (!IsExpanded || Nodes.Count <= 0 || (Nodes.Count == 1 && (Nodes[0] is DummyNode))); }
        }

        /// <summary>
        /// Expands the node, redrawing the children first when they are not the current page of
        /// results.
        /// </summary>
        internal void ExpandTheNode()
        {
            IAFList pageList = GetPageList();
            int count = pageList != null ? pageList.Count : 0;
            // The children are compared with the whole result list. For example, three results
            // shown only by the placeholder (one node) mean the page was never drawn, so Redraw
            // runs before ExpandAll.
            bool unloadedChildren = (count != Nodes.Count);
            if (!unloadedChildren)
            {
                // Even when the counts match, a leftover placeholder means real children are
                // missing.
                foreach (object obj in Nodes)
                {
                    if (obj is DummyNode)
                    {
                        unloadedChildren = true;
                        break;
                    }
                }
            }
            if (unloadedChildren)
            {
                Redraw();
            }
            ExpandAll();
        }

        /// <summary>
        /// Keeps the children in step with one event frame added to or removed from the results.
        /// The dueToListChange flag is true when the search already holds the change.
        /// </summary>
        internal void AddOrRemove(AFEventFrame eventFrame, bool added, bool dueToListChange)
        {
            if (eventFrame == null)
            {
                return;
            }

            AFTreeNode frameNode = FindImmediateChild(eventFrame);
            if (added)
            {
                // A child is created only when none exists for the frame yet and the node is
                // expanded or already holds children.
                if (AFTreeView != null && frameNode == null && (IsExpanded || Nodes.Count > 0))
                {
                    TreeNode newNode = AFTreeView.Create(this, eventFrame);
                    if (newNode != null && isPaged)
                    {
                        try
                        {
                            // A next-page node stays last.
                            int pagingIndex = Nodes.Count - 2;
                            // Create appended the new node, so a next-page node sits second to
                            // last. For example, [prev, a, b, next, new] becomes [prev, a, b, new,
                            // next]. Any exception during the reorder is swallowed, and the node
                            // stays where Create put it.
                            if (pagingIndex > 0)
                            {
                                AFTreeNodeCollectionPaging pagingNode = Nodes[pagingIndex] as AFTreeNodeCollectionPaging;
                                if (pagingNode != null && !pagingNode.DirectionPrevious)
                                {
                                    Nodes.RemoveAt(Nodes.Count - 1);
                                    Nodes.RemoveAt(Nodes.Count - 1);
                                    Nodes.Add(newNode);
                                    Nodes.Add(pagingNode);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // When the call came from the search's own list event, the search already holds
                // the frame; only other callers add it to the results.
                if (!dueToListChange && EventFrameSearch != null)
                {
                    EventFrameSearch.AddToSearchResults(eventFrame, false);
                    // An empty newly-added node is queued for refresh so the frame shows up.
                    if (IsSpecialInternalUse && Nodes.Count <= 0)
                    {
                        RefreshLater();
                    }
                }

                // Frames added under any other search node are also handed to the tree view as new
                // pending objects.
                if (!IsSpecialInternalUse && AFTreeView != null)
                {
                    AFTreeView.AddNewPendingObject(eventFrame);
                }

                // More children than one page holds: reload so paging applies.
                if (IsSpecialInternalUse && !isPaged && Nodes.Count > UserSettings.MaximumTreeBranchPageSize)
                {
                    RefreshLater();
                }
            }
            else if (frameNode != null)
            {
                // Removing the last child queues a refresh rather than leaving an empty node.
                Nodes.Remove(frameNode);
                if (Nodes.Count <= 0)
                {
                    RefreshLater();
                }
            }
        }

        /// <summary>
        /// Defers the reload to the tree view's refresh queue; a node with no tree view reloads at
        /// once.
        /// </summary>
        private void RefreshLater()
        {
            if (AFTreeView != null)
            {
                AFTreeView.AddRefreshNode(this);
            }
            else
            {
                Reload();
            }
        }

        /// <summary>
        /// The newly-added search reacts to additions in its database through the tree view, without
        /// reloading itself: its own additions to its results are additions in the database too.
        /// </summary>
        protected override bool ChangedHandled(object sender, AFChangedEventArgs e)
        {
            // Only the newly-added search handles database changes here; for every other search
            // this returns false.
            AFEventFrameSearch search = EventFrameSearch;
            if (search == null || !search.SpecialInternalUse)
            {
                return false;
            }

            AFDatabase database = sender as AFDatabase;
            // An object added to a database has the tree view update that database's newly-added
            // search node, and the change is reported as handled. Other actions and senders return
            // false.
            if (database != null && e.Action == AFChangeAction.SubObjectAdd && AFTreeView != null)
            {
                AFTreeView.UpdateExistingNewEventFrameSearchTreeNode(search.Database, false);
                return true;
            }
            return false;
        }

        private void EventFrameSearch_ListChanged(object sender, AFSearchBase.ListChangedEventArgs e)
        {
            // Applies only changes raised by this node's own search object.
            if (!object.Equals(sender, AFObject))
                return;

            // The search already holds this change, so dueToListChange is true.
            AddOrRemove(e.ListObject as AFEventFrame, e.Added, true);
        }

        private void EventFrameSearch_Changed(object sender, AFSearchBase.ChangedEventArgs e)
        {
            // A property change only relabels the node and queues a redraw.
            if (e.ChangedEventType == AFSearchBase.ChangedEventType.PropertyChange)
            {
                if (EventFrameSearch != null)
                {
                    Text = EventFrameSearch.Text;
                    if (AFTreeView != null)
                    {
                        AFTreeView.AddRedrawNode(this);
                    }
                }
                return;
            }

            // Delete empties the node and takes it out of the tree, and Persisted only refreshes
            // its image; any other event type changes nothing.
            if (e.ChangedEventType == AFSearchBase.ChangedEventType.Delete)
            {
                Clear();
                Remove();
            }
            else if (e.ChangedEventType == AFSearchBase.ChangedEventType.Persisted)
            {
                UpdateImage(AFTreeView, Parent);
            }
        }

        internal override void Redraw()
        {
            // An empty search Text keeps the current label.
            if (EventFrameSearch != null && !string.IsNullOrEmpty(EventFrameSearch.Text))
            {
                Text = EventFrameSearch.Text;
            }
            base.Redraw();
        }

        protected override void InternalClear()
        {
            AFEventFrameSearch search = EventFrameSearch;
            // Detaches everything the constructor attached, so neither the database nor the search
            // keeps calling into a cleared node. The stored database handler is dropped even when
            // the search is null.
            if (changedEventHandler != null)
            {
                IAFChangedEvent database = search != null ? search.Database : null;
                if (database != null)
                {
                    database.Changed -= changedEventHandler;
                }
                changedEventHandler = null;
            }
            if (search != null)
            {
                if (AFTreeView != null)
                {
                    // A new delegate with the same target and method equals the one attached, so
                    // this removal works.
                    search.SearchUpdated -= new AFSearchBase.SearchUpdatedEventHandler(AFTreeView.AFEventFrameSearch_SearchUpdated);
                }
                search.Changed -= EventFrameSearch_Changed;
                search.ListChanged -= EventFrameSearch_ListChanged;
            }
            base.InternalClear();
        }

        /// <summary>
        /// A search replaces the represented object; a list of event frames replaces its results.
        /// </summary>
        internal override void UpdateAFObject(object afobject)
        {
            // Any other object type is ignored, and a result list is ignored when the node holds
            // no search.
            if (afobject is AFEventFrameSearch)
            {
                mAFObject = afobject;
            }
            else if (afobject is AFNamedCollectionList<AFEventFrame> && EventFrameSearch != null)
            {
                EventFrameSearch.SearchResults = afobject as AFNamedCollectionList<AFEventFrame>;
            }
        }

        internal override IAFList GetPageList()
        {
            AFEventFrameSearch search = EventFrameSearch;
            // Returns the search's full event frame list; paging is applied in InternalLoad, not
            // here.
            return search != null ? search.EventFrames : null;
        }

        internal override bool Contains(object afobject)
        {
            IAFList frames = GetPageList();
            // Gives false when the list fails AFValid.
            return AFValid(frames) && ((System.Collections.IList)frames).Contains(afobject);
        }

        internal override void ShowPageContaining(object afobject)
        {
            AFEventFrame eventFrame = afobject as AFEventFrame;
            if (!AFValid(eventFrame))
            {
                return;
            }
            // In the newly-added node, a frame that arrived after the last load is appended to the
            // loaded copy so that the page holding it can be found.
            if (IsSpecialInternalUse && mTheLoadedEventFrames != null && !mTheLoadedEventFrames.Contains(eventFrame))
            {
                mTheLoadedEventFrames.Add(eventFrame);
            }
            ShowPageContaining(afobject, mTheLoadedEventFrames);
        }

        /// <summary>
        /// Runs the search the first time and shows a page of the event frames it found, sorted or
        /// grouped the way the tree view organizes event frames.
        /// </summary>
        protected override void InternalLoad()
        {
            // Cleared first, and set again only when a paging node is created below.
            isPaged = false;
            AFEventFrameSearch search = EventFrameSearch;
            if (search == null || AFTreeView == null)
            {
                return;
            }

            // The search runs only once; later loads reuse its results.
            if (!search.SearchExecuted)
            {
                try
                {
                    // DoingSearch and the wait cursor are reset in finally even when DoSearch
                    // throws. The error is shown and loading carries on with whatever results the
                    // search holds.
                    AFTreeView.DoingSearch = true;
                    AFTreeView.Cursor = Cursors.WaitCursor;
                    search.DoSearch(true, new SearchUpdatedEventArgs(this));
                }
                catch (Exception ex)
                {
                    DrawingHelper.DisplayErrorMessage(AFTreeView, null, null, ex);
                }
                finally
                {
                    AFTreeView.DoingSearch = false;
                    AFTreeView.Cursor = Cursors.Default;
                }
            }

            // With no results nothing is shown, and the loaded copy keeps its earlier value.
            if (search.EventFrames == null)
            {
                return;
            }

            // A copy, so sorting leaves the search's own list alone.
            mTheLoadedEventFrames = new AFNamedCollectionList<AFEventFrame>(search.EventFrames);

            // Other organizations keep the search's order.
            AFTreeOrganization organization = AFTreeView.EventFrameOrganization;
            if (organization == AFTreeOrganization.ByEndTime)
            {
                mTheLoadedEventFrames.Sort(new SimpleAFEventFrameSorter(false, AFSortOrder.Ascending, AFSortField.EndTime));
            }
            else if (organization == AFTreeOrganization.ByStartTime)
            {
                mTheLoadedEventFrames.Sort(new SimpleAFEventFrameSorter(false, AFSortOrder.Ascending, AFSortField.StartTime));
            }
            else if (organization == AFTreeOrganization.ByName)
            {
                mTheLoadedEventFrames.Sort(new SimpleAFEventFrameSorter(false, AFSortOrder.Ascending, AFSortField.Name));
            }

            // Clamps the first shown index so that a full page fits. With a page size of 100 and
            // 250 frames, a start of 200 becomes 150 (frames 150 to 249); with 40 frames the start
            // becomes 0.
            int pageSize = UserSettings.MaximumTreeBranchPageSize;
            if (mTheLoadedEventFrames.Count < pageSize)
            {
                startingDisplayNode = 0;
            }
            if (startingDisplayNode >= (mTheLoadedEventFrames.Count - pageSize))
            {
                startingDisplayNode = mTheLoadedEventFrames.Count - pageSize;
            }
            if (startingDisplayNode < 0)
            {
                startingDisplayNode = 0;
            }

            // Grouping uses every loaded frame and ignores the page start.
            if (organization == AFTreeOrganization.ByTemplateInheritance || organization == AFTreeOrganization.ByCategory)
            {
                LoadGrouped(search, organization == AFTreeOrganization.ByCategory);
                return;
            }

            // With a start of 100, a page size of 100 and 250 valid frames, a previous-page node
            // comes first, then frames 100 to 199, and frame 200 (count 101) adds a next-page node
            // and ends the loop. Invalid frames are skipped without being counted.
            bool displayPaging = false;
            int count = 0;
            for (int i = startingDisplayNode; i < mTheLoadedEventFrames.Count; i++)
            {
                AFEventFrame eventFrame = mTheLoadedEventFrames[i];
                if (!AFValid(eventFrame))
                {
                    continue;
                }

                // The previous-page node is made only once, before the first valid frame, and only
                // when the page does not start at 0.
                if (!displayPaging && startingDisplayNode > 0)
                {
                    AFTreeView.Create(this, new CollectionPagingNode(true));
                    isPaged = true;
                    displayPaging = true;
                }

                count++;
                if (count > pageSize)
                {
                    AFTreeView.Create(this, new CollectionPagingNode(false));
                    isPaged = true;
                    break;
                }
                AFTreeView.CreateEventFrame(this, eventFrame);
            }
        }

        /// <summary>
        /// Shows the event frames in one group per template (or per category; an event frame with
        /// several categories is in each of their groups), after a group of those without one.
        /// </summary>
        private void LoadGrouped(AFEventFrameSearch search, bool byCategory)
        {
            // Created only when some frame has no key, so the group of frames without a template
            // or category appears only when needed.
            AFNamedCollectionList<AFEventFrame> independents = null;
            // Keyed by name and compared case-insensitively in the current culture, so group nodes
            // come out in name order and names differing only in case share one group.
            SortedDictionary<string, AFNamedCollectionList<AFEventFrame>> groups = new SortedDictionary<string, AFNamedCollectionList<AFEventFrame>>(StringComparer.CurrentCultureIgnoreCase);
            // Holds the template or category object first seen for each name; it becomes the group
            // object handed to the tree view.
            Dictionary<string, object> groupObjects = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);

            foreach (AFEventFrame eventFrame in mTheLoadedEventFrames)
            {
                if (!AFValid(eventFrame))
                {
                    continue;
                }

                // Category mode collects every valid category, so a frame with three categories
                // lands in three groups; template mode collects at most its one valid template.
                List<object> keys = new List<object>();
                if (byCategory)
                {
                    AFCategories categories = eventFrame.Categories;
                    if (categories != null)
                    {
                        foreach (AFCategory category in categories)
                        {
                            if (AFValid(category))
                            {
                                keys.Add(category);
                            }
                        }
                    }
                }
                else if (AFValid(eventFrame.Template))
                {
                    keys.Add(eventFrame.Template);
                }

                if (keys.Count == 0)
                {
                    if (independents == null)
                    {
                        independents = new AFNamedCollectionList<AFEventFrame>(IndependentEventFramesIdentity, search.Database);
                    }
                    independents.Add(eventFrame);
                    continue;
                }

                foreach (object key in keys)
                {
                    string name = AFHelper.GetName(key);
                    AFNamedCollectionList<AFEventFrame> members;
                    if (!groups.TryGetValue(name, out members))
                    {
                        // A new group's list uses the database of the frame that opened it.
                        members = new AFNamedCollectionList<AFEventFrame>(eventFrame.Database);
                        groups[name] = members;
                        groupObjects[name] = key;
                    }
                    members.Add(eventFrame);
                }
            }

            // Every group node, including the keyless group, gets the same arrangement identity.
            // The keyless group gets a null group object and is created before the named groups.
            AFIdentity arrangement = byCategory ? CategoryArrangementIdentity : TemplateArrangementIdentity;
            if (independents != null)
            {
                AFTreeView.CreateArrangedCollection(this, independents, arrangement, null);
            }
            foreach (KeyValuePair<string, AFNamedCollectionList<AFEventFrame>> group in groups)
            {
                AFTreeView.CreateArrangedCollection(this, group.Value, arrangement, groupObjects[group.Key]);
            }
        }
    }
}
