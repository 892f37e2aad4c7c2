using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Loading a collection, the selection, deferred work (post processing) and following the
    /// change events of the shown objects.
    /// </summary>
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        #region Loading

        /// <summary>
        /// Shows a collection without context, path or filter.
        /// </summary>
        public void SetAFCollection(IList collection)
        {
            SetAFCollection(collection, null, null, null);
        }

        /// <summary>
        /// Shows a collection in a context, without path or filter.
        /// </summary>
        public void SetAFCollection(IList collection, object context)
        {
            SetAFCollection(collection, context, null, null);
        }

        /// <summary>
        /// Shows a collection of AF objects (or PI Data Archives, PI points, searches...).
        /// </summary>
        /// <param name="collection">The collection to show.</param>
        /// <param name="context">The context the collection was reached by.</param>
        /// <param name="path">The path the collection was reached by.</param>
        /// <param name="filter">A filter (AFListFilter, ShowConfigurationDatabase, list of PI point attributes...).</param>
        public void SetAFCollection(IList collection, object context, string path, object filter)
        {
            try
            {
                StartLoad(context, path, filter);

                // A collection replaces any search the list showed before.
                AFSearchBase = null;
                RemoveEventAFSearch();

                mCollection = collection;
                mAFContext = context;
                mAFPath = path;
                mAFFilter = filter;
                FilterChecked = false;

                PIServerAndSystemCollection = IsPIServerAndPISystemCollection(context);
                SystemSupportsObject = DetermineSystemSupportsObject(collection);

                if (collection == null)
                {
                    // Nothing to show: the list is emptied, columns included (owners that fill the
                    // list themselves reset it this way before adding their own columns).
                    Columns.Clear();
                    mCollectionIdentity = AFIdentity.Unknown;
                }
                else if (!SystemSupportsObject)
                {
                    // The server cannot hold these objects: only the name column is shown, and the
                    // empty-list text tells why.
                    Columns.Clear();
                    AddColumn(Properties.Resources.MENU_Name, GetColumnWidth(1));
                    mCollectionIdentity = AFHelper.GetPluralIdentity(AFHelper.GetListIdentity(collection));
                }
                else if (PIServerAndSystemCollection)
                {
                    DisplayCommonServer(collection);
                }
                else if (collection is PISystems)
                {
                    DisplayPISystems(collection as PISystems);
                }
                else if (collection is PIServers)
                {
                    DisplayPIServers(collection as PIServers);
                }
                else if (IsPIPointList(collection))
                {
                    PIPointCollection = true;
                    DisplayAFPIPoints(collection);
                }
                else if (collection is AFNamedCollectionList<AFCase>)
                {
                    mCollectionIdentity = AFIdentity.Case;
                    DisplayAFCases(collection as AFNamedCollectionList<AFCase>);
                }
                else if (collection is AFNamedCollectionList<AFTransfer>)
                {
                    mCollectionIdentity = AFIdentity.Transfer;
                    DisplayAFTransfers(collection as AFNamedCollectionList<AFTransfer>);
                }
                else if (collection is AFNamedCollectionList<AFEventFrame>)
                {
                    mCollectionIdentity = AFIdentity.EventFrames;
                    DisplayAFEventFrames(collection as AFNamedCollectionList<AFEventFrame>);
                }
                else if (collection is AFAnalysisTemplates)
                {
                    mCollectionIdentity = AFIdentity.AnalysisTemplates;
                    DisplayAFAnalysisTemplates(collection as AFAnalysisTemplates);
                }
                else
                {
                    // The typed collections are shown by their Display methods; any other list (or a
                    // collection whose kind has no Display method, which leaves no columns) is shown
                    // through the generic per-identity columns.
                    Columns.Clear();
                    if (collection is AFCollection || collection is AFBaseSearches)
                    {
                        SetAFCollection();
                    }
                    if (Columns.Count == 0)
                    {
                        SetList();
                    }
                }

                AFBaseSearches searches = collection as AFBaseSearches;
                if (searches != null)
                {
                    AddBaseSearchesEvent(searches);
                }

                // The object the list belongs to decides whether the user may change it.
                object owner = CollectionParent ?? AFHelper.GetOwningObject(collection);
                if (owner != null)
                {
                    IsSecurityReadOnly = AFHelper.IsSecurityReadOnly(owner);
                }

                RestoreColumnWidths();

                if (AFListPage != null)
                {
                    AFListPage.ListsSetAFCollectionCalled(mCollection);
                }
            }
            finally
            {
                FinishLoad();
            }
        }

        /// <summary>
        /// Starts showing a new collection: the rows, groups and events of the old one are dropped
        /// and the list counts as initializing until <see cref="FinishLoad"/>.
        /// </summary>
        private void StartLoad(object context, string path, object filter)
        {
            SaveInitializingState(true);
            mLoadComplete = false;

            // Hide an editor that is still open on a row that is about to go.
            if (_editingControl != null)
            {
                EndEditing(false);
            }

            RemoveAllEvents();
            ClearAllPendingEvents();

            BeginUpdate();
            try
            {
                mItems = null;
                mFilterRows = null;
                mFilteredListRows = null;
                appliedFilter = false;
                mListViewItemList.Clear();
                SelectedItems.Clear();
                Items.Clear();
                Groups.Clear();
                HasAnnotationsColumn = false;
                mListIsSorted = false;

                // The sort columns belong to the kind of collection: a list that showed another AF
                // collection before starts without them. Lists filled by their owner keep theirs.
                if (mCollection != null)
                {
                    NumericSortColumns.Clear();
                    TagSortColumns.Clear();
                    AlphaNumericSortColumns.Clear();
                }

                if (contextMenuStripShowColumnVisibility != null)
                {
                    contextMenuStripShowColumnVisibility.Items.Clear();
                }
            }
            finally
            {
                EndUpdate();
            }

            mAFContext = context;
            mAFPath = path;
            mAFFilter = filter;
            mEnsureVisibleIndex = -1;
            mEnsureVisibleTag = null;
        }

        /// <summary>
        /// Ends a load started by <see cref="StartLoad"/>: the rows are put into the list, sorted, and
        /// the links, column widths and selection are brought up to date.
        /// </summary>
        private void FinishLoad()
        {
            try
            {
                AddPendingItems();

                if (AllowSorting && !DelayApplyingSort && Items.Count > 0)
                {
                    UpdateSorter();
                    SortTheList();
                }

                if (ShowColumnVisibilityDropDown)
                {
                    RestoreColumnVisibilityDropDown();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
                LoadComplete = true;
                CheckTheLinksButtons = true;
                UpdateLastColumn = true;
                CallItemsChanged = true;
            }
        }

        /// <summary>
        /// Moves the rows made by AddToItemsCollection into the list in one step.
        /// </summary>
        private void AddPendingItems()
        {
            if (mItems == null || mItems.Count <= 0)
            {
                return;
            }

            List<ListViewItem> pending = mItems;
            mItems = null;

            ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
            bool disallowSorting = sorter != null && sorter.DisallowSorting;
            try
            {
                BeginUpdate();
                // Adding many rows with a sorter installed sorts once per row; the list is sorted
                // once afterwards instead.
                if (sorter != null)
                {
                    sorter.DisallowSorting = true;
                }

                List<ListViewItem> rows = new List<ListViewItem>(pending.Count);
                foreach (ListViewItem item in pending)
                {
                    // A row can already be in the list when it was found and updated in the meantime.
                    if (item != null && item.ListView == null)
                    {
                        rows.Add(item);
                    }
                }
                Items.AddRange(rows.ToArray());

                // While a text filter is applied the new rows also belong to the unfiltered rows.
                if (mFilterRows != null)
                {
                    mFilterRows.AddRange(rows);
                }
            }
            finally
            {
                if (sorter != null)
                {
                    sorter.DisallowSorting = disallowSorting;
                }
                EndUpdate();
            }

            if (AllowSorting && !DelayApplyingSort && !Initializing && Items.Count > 1)
            {
                Sort();
            }

            mCallItemsChanged = true;
            mCheckTheLinksButtons = true;
        }

        /// <summary>
        /// True for lists of PI points or of their values, which are shown with the point attributes.
        /// </summary>
        private static bool IsPIPointList(IList collection)
        {
            if (collection == null)
            {
                return false;
            }
            if (collection is List<PIPoint> || collection is PIPointList || collection is List<AFValue>)
            {
                return true;
            }
            if (collection is IAFList || collection.Count <= 0)
            {
                return false;
            }
            object first = collection[0];
            return first is PIPoint || (first is AFValue && ((AFValue)first).PIPoint != null);
        }

        /// <summary>
        /// Security identities and mappings exist only on servers that support them; for other
        /// collections the server supports what it returned.
        /// </summary>
        private static bool DetermineSystemSupportsObject(IList collection)
        {
            if (collection == null)
            {
                return true;
            }
            try
            {
                if (collection is AFSecurityIdentities || collection is AFSecurityMappings)
                {
                    PISystem system = AFHelper.GetPISystem(collection);
                    if (system != null && system.ConnectionInfo != null && system.ConnectionInfo.IsConnected)
                    {
                        return AFHelper.SupportsFeature(system, PISystemFeatures.SecurityIdentities);
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        #endregion

        #region Selection

        /// <summary>
        /// Selects the rows showing the object, or the objects of an array or list; null clears the
        /// selection. An object whose row is not in the list yet is selected once it is added.
        /// </summary>
        private void SetSelection(object value)
        {
            mInitiallySelectedItem = null;

            // Rows made but not yet added must be in the list to be selected.
            AddPendingItems();

            if (value == null)
            {
                SelectedItems.Clear();
                return;
            }

            List<ListViewItem> found = new List<ListViewItem>();
            ListViewItem single = FindTag(value);
            if (single != null)
            {
                found.Add(single);
            }
            else
            {
                ArrayList items = FindItems(value);
                if (items != null)
                {
                    foreach (object o in items)
                    {
                        ListViewItem item = o as ListViewItem;
                        if (item != null && item.ListView == this)
                        {
                            found.Add(item);
                        }
                    }
                }
            }

            if (found.Count == 0)
            {
                // Not shown (yet): selected by the post process when the row arrives.
                if (LoadComplete == false || (mItems != null && mItems.Count > 0))
                {
                    InitiallySelectedItem = value;
                }
                else
                {
                    SelectedItems.Clear();
                }
                return;
            }

            try
            {
                BeginUpdate();
                SelectedItems.Clear();
                foreach (ListViewItem item in found)
                {
                    item.Selected = true;
                }
                found[0].Focused = true;
            }
            finally
            {
                EndUpdate();
            }
            EnsureVisibleIndex = found[0].Index;
        }

        /// <summary>
        /// Selects and focuses a row (keeping other selected rows).
        /// </summary>
        protected void SelectListViewItem(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            if (item.ListView == null && mItems != null && mItems.Contains(item))
            {
                AddPendingItems();
            }
            if (item.ListView != this)
            {
                return;
            }
            item.Selected = true;
            item.Focused = true;
        }

        /// <summary>
        /// Finds the row that shows the object (also through an AFDisabledListViewItem wrapper),
        /// including rows still waiting to be added.
        /// </summary>
        public ListViewItem FindTag(object inObj)
        {
            if (inObj == null)
            {
                return null;
            }
            if (InvokeRequired)
            {
                return Invoke(new FindTagDelegate(FindTag), new object[] { inObj }) as ListViewItem;
            }

            foreach (ListViewItem item in Items)
            {
                if (item != null && ListItemOwnsTag(item, inObj))
                {
                    return item;
                }
            }
            if (mItems != null)
            {
                foreach (ListViewItem item in mItems)
                {
                    if (item != null && ListItemOwnsTag(item, inObj))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the row whose object has the ID (used for change events that name only the ID).
        /// </summary>
        private ListViewItem FindTagByID(Guid id)
        {
            if (id == Guid.Empty)
            {
                return null;
            }
            foreach (ListViewItem item in Items)
            {
                object tag = GetItemTag(item);
                if (tag != null && AFHelper.GetID(tag) == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The object a row shows; for an AFDisabledListViewItem the object it wraps.
        /// </summary>
        private static object GetItemTag(ListViewItem item)
        {
            if (item == null)
            {
                return null;
            }
            AFDisabledListViewItem disabled = item.Tag as AFDisabledListViewItem;
            return disabled != null ? disabled.Tag : item.Tag;
        }

        /// <summary>
        /// True when the row shows the object.
        /// </summary>
        protected bool ListItemOwnsTag(ListViewItem item, object tag)
        {
            if (item == null || tag == null)
            {
                return false;
            }
            if (object.Equals(item.Tag, tag))
            {
                return true;
            }
            AFDisabledListViewItem disabled = item.Tag as AFDisabledListViewItem;
            return disabled != null && object.Equals(disabled.Tag, tag);
        }

        /// <summary>
        /// Removes a row (also from the unfiltered rows and the pending rows).
        /// </summary>
        protected void RemoveItem(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            if (mItems != null)
            {
                mItems.Remove(item);
            }
            if (mFilterRows != null)
            {
                mFilterRows.Remove(item);
            }
            if (mFilteredListRows != null && item.Tag != null)
            {
                mFilteredListRows.Remove(item.Tag);
            }
            if (item.ListView == this)
            {
                bool wasSelected = item.Selected;
                Items.Remove(item);
                if (wasSelected)
                {
                    CallSelectionChanged = true;
                }
            }
            CallItemsChanged = true;
            CheckTheLinksButtons = true;
        }

        /// <summary>
        /// Starts editing the name of a row, when names may be edited.
        /// </summary>
        protected void RenameItem(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }
            if (item.ListView != this)
            {
                AddPendingItems();
                if (item.ListView != this)
                {
                    return;
                }
            }
            if (ReadOnly || IsSecurityReadOnly || DisallowTheNameEdit(item.Tag))
            {
                return;
            }
            if (!(item.Tag is AFSearchBase) && !AFHelper.CanRename(item.Tag))
            {
                return;
            }

            bool labelEdit = base.LabelEdit;
            try
            {
                if (!labelEdit)
                {
                    base.LabelEdit = true;
                }
                if (!Focused)
                {
                    Focus();
                }
                item.EnsureVisible();
                // The first click of an item would cancel the edit (see BeforeLabelEdit).
                firstClick = false;
                item.BeginEdit();
            }
            catch (Exception)
            {
                base.LabelEdit = labelEdit;
            }
        }

        #endregion

        #region Post processing

        /// <summary>
        /// Asks for <see cref="HandlePostProcessEvent"/> to run on the UI thread once the current
        /// message is handled. From another thread the shared update timer of the event manager is
        /// restarted; its tick comes back to this list on the UI thread.
        /// </summary>
        protected void SetPostProcessEvent()
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (InvokeRequired)
            {
                if (!TimerArmed)
                {
                    TimerArmed = true;
                    AFOperations.AFControlEventManager.UpdateTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
                }
                AFOperations.AFControlEventManager.RestartTimer();
                return;
            }

            if (mbPostProcessEventSet)
            {
                return;
            }
            mbPostProcessEventSet = true;

            // Without a window handle the request waits for OnHandleCreated.
            if (IsHandleCreated)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(HandlePostProcessEventInvoke));
                }
                catch (Exception)
                {
                    mbPostProcessEventSet = false;
                }
            }
        }

        private void HandlePostProcessEventInvoke()
        {
            if (IsDisposed)
            {
                return;
            }
            if (!mbPostProcessEventSet)
            {
                // Already handled by a direct call.
                return;
            }
            HandlePostProcessEvent();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mbPostProcessEventSet)
            {
                mbPostProcessEventSet = false;
                SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Does the work asked for since the last pass: queued change events, new rows, sorting,
        /// selection, scrolling, links and the deferred notifications.
        /// </summary>
        protected virtual void HandlePostProcessEvent()
        {
            mbPostProcessEventSet = false;
            if (mbInPostProcess || IsDisposed)
            {
                return;
            }

            mbInPostProcess = true;
            try
            {
                HandleRefreshEvents();

                AddPendingItems();

                if (mCheckSorting)
                {
                    mCheckSorting = false;
                    CheckTheSorting();
                }

                if (ClearTheHighlightedRows)
                {
                    mClearTheHighlightedRows = false;
                    if (SelectedIndices.Count > 0)
                    {
                        SelectedIndices.Clear();
                    }
                }

                if (mInitiallySelectedItem != null)
                {
                    object initial = mInitiallySelectedItem;
                    if (FindTag(initial) != null)
                    {
                        SetSelection(initial);
                    }
                    else if (mItems == null || mItems.Count == 0)
                    {
                        // The object never arrived: forget it, so AFSelection is the real selection.
                        mInitiallySelectedItem = null;
                    }
                }

                if (mMenuItemSelection != null && FindTag(mMenuItemSelection) != null)
                {
                    object selection = mMenuItemSelection;
                    mMenuItemSelection = null;
                    SetSelection(selection);
                }

                if (mRenameSelection)
                {
                    mRenameSelection = false;
                    if (SelectedItems.Count == 1)
                    {
                        RenameItem(SelectedItems[0]);
                    }
                }

                if (mbUpdateLastColumn)
                {
                    mbUpdateLastColumn = false;
                    FitColumns();
                }

                if (mEnsureVisibleTag != null)
                {
                    ListViewItem item = FindTag(mEnsureVisibleTag);
                    mEnsureVisibleTag = null;
                    if (item != null && item.ListView == this)
                    {
                        item.EnsureVisible();
                    }
                }
                else if (mEnsureVisibleIndex >= 0)
                {
                    int index = mEnsureVisibleIndex;
                    mEnsureVisibleIndex = -1;
                    if (index < Items.Count)
                    {
                        EnsureVisible(index);
                    }
                }

                if (mCheckTheLinksButtons)
                {
                    mCheckTheLinksButtons = false;
                    StartLinksTimer();
                }

                if (mCallItemsChanged)
                {
                    mCallItemsChanged = false;
                    EventHandler<EventArgs> itemsChanged = ItemsChangeDeferred;
                    if (itemsChanged != null)
                    {
                        itemsChanged(this, EventArgs.Empty);
                    }
                }

                if (mCallSelectionChanged)
                {
                    mCallSelectionChanged = false;
                    EventHandler<EventArgs> selectionChanged = SelectionChanged;
                    if (selectionChanged != null)
                    {
                        selectionChanged(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                mbInPostProcess = false;
            }
        }

        /// <summary>
        /// Repaints the list (from any thread).
        /// </summary>
        protected void InvalidateAll()
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new InvalidateAllDelegate(InvalidateAll));
                }
                catch (Exception)
                {
                }
                return;
            }
            Invalidate(true);
        }

        /// <summary>
        /// The shared update timer fired after a request from another thread.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(delegate { SetPostProcessEvent(); }));
                }
                else
                {
                    SetPostProcessEvent();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Another control asked the views to refresh an object (e.g. after Refresh on a tree node).
        /// </summary>
        private void AFControlEventManager_RefreshEvent(object sender, ControlEventManagerEventArgs e)
        {
            try
            {
                if (sender == (object)this || e == null || e.EventObject == null)
                {
                    return;
                }
                object eventObject = e.EventObject;
                if (object.Equals(eventObject, mCollection) || object.Equals(eventObject, CollectionParent))
                {
                    RefreshAll = true;
                    return;
                }
                ListViewItem item = FindTag(eventObject);
                if (item != null)
                {
                    UpdateItem(item, GetItemTag(item));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Widens the columns to their longest text (when asked) and lets the last visible column
        /// take the rest of the client width.
        /// </summary>
        private void FitColumns()
        {
            if (View != View.Details || Columns.Count <= 0)
            {
                return;
            }
            try
            {
                SaveInitializingState(true);

                if (DetermineMinimumTextWidth && Items.Count > 0)
                {
                    for (int column = 0; column < Columns.Count; column++)
                    {
                        ColumnHeader header = Columns[column];
                        if (header == null || header.Width <= 0)
                        {
                            continue;
                        }
                        int width = TextRenderer.MeasureText(header.Text, Font).Width + 12;
                        foreach (ListViewItem item in Items)
                        {
                            if (column < item.SubItems.Count)
                            {
                                int textWidth = TextRenderer.MeasureText(item.SubItems[column].Text ?? string.Empty, item.Font ?? Font).Width + 12;
                                if (column == 0 && SmallImageList != null)
                                {
                                    textWidth += SmallImageList.ImageSize.Width + 4;
                                }
                                if (column == 0 && CheckBoxes)
                                {
                                    textWidth += 18;
                                }
                                width = Math.Max(width, textWidth);
                            }
                        }
                        if (header.Width < width)
                        {
                            header.Width = width;
                        }
                    }
                }

                if (SnapLastColumnToListView)
                {
                    ColumnHeader last = LastVisibleColumn();
                    if (last != null && last.Width > 0)
                    {
                        int used = 0;
                        foreach (ColumnHeader header in Columns)
                        {
                            if (header != null && header != last)
                            {
                                used += header.Width;
                            }
                        }
                        int remaining = ClientSize.Width - used;
                        int minimum = Math.Min(mMinimumColumnWidth, Math.Max(last.Width, 20));
                        if (remaining > minimum && remaining != last.Width)
                        {
                            last.Width = remaining;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        #endregion

        #region Object events

        /// <summary>
        /// Follows the change events of an object (counted: adding an object twice needs two removals).
        /// PI AF Servers and PI Data Archives are also followed for connection changes.
        /// </summary>
        protected void AddObjectEvent(object inObj)
        {
            if (inObj == null || !AFValid(inObj))
            {
                return;
            }

            AFVersion version = inObj as AFVersion;
            if (version != null)
            {
                inObj = version.Owner;
            }

            try
            {
                if (mEventHandlerObjects.Contains(inObj))
                {
                    AFEventInfo info = mEventHandlerObjects[inObj] as AFEventInfo;
                    if (info != null)
                    {
                        info.Count++;
                    }
                }
                else
                {
                    IAFChangedEvent changeEvent = inObj as IAFChangedEvent;
                    if (changeEvent != null)
                    {
                        EventHandler<AFChangedEventArgs> handler = new EventHandler<AFChangedEventArgs>(object_ChangedEvent);
                        changeEvent.Changed += handler;
                        mEventHandlerObjects[inObj] = new AFEventInfo(handler, kiStartingEventHandlerCount);
                    }
                }

                if (!mConnectChangedEventHandlerObjects.Contains(inObj))
                {
                    EventHandler connectHandler = new EventHandler(connect_ChangedEvent);
                    PISystem system = inObj as PISystem;
                    PIServer server = inObj as PIServer;
                    if (system != null)
                    {
                        system.ConnectChanged += connectHandler;
                        mConnectChangedEventHandlerObjects[inObj] = new AFEventInfo(connectHandler, kiStartingEventHandlerCount);
                    }
                    else if (server != null)
                    {
                        server.ConnectChanged += connectHandler;
                        mConnectChangedEventHandlerObjects[inObj] = new AFEventInfo(connectHandler, kiStartingEventHandlerCount);
                    }
                }
            }
            catch (Exception)
            {
                // Some objects do not raise events; they are simply not followed.
            }
        }

        /// <summary>
        /// Stops following an object; without <paramref name="bForceRemoval"/> only one of its
        /// registrations is released.
        /// </summary>
        protected void RemoveObjectEvent(object inObj, bool bForceRemoval)
        {
            if (inObj == null)
            {
                return;
            }

            AFVersion version = inObj as AFVersion;
            if (version != null)
            {
                inObj = version.Owner;
            }

            try
            {
                AFEventInfo info = mEventHandlerObjects[inObj] as AFEventInfo;
                if (info != null)
                {
                    if (bForceRemoval || info.Count <= 1)
                    {
                        IAFChangedEvent changeEvent = inObj as IAFChangedEvent;
                        if (changeEvent != null && info.ChangedEventHandler != null)
                        {
                            changeEvent.Changed -= info.ChangedEventHandler;
                        }
                        mEventHandlerObjects.Remove(inObj);
                    }
                    else
                    {
                        info.Count--;
                        return;
                    }
                }

                AFEventInfo connectInfo = mConnectChangedEventHandlerObjects[inObj] as AFEventInfo;
                if (connectInfo != null)
                {
                    PISystem system = inObj as PISystem;
                    PIServer server = inObj as PIServer;
                    if (system != null)
                    {
                        system.ConnectChanged -= connectInfo.EventHandler;
                    }
                    else if (server != null)
                    {
                        server.ConnectChanged -= connectInfo.EventHandler;
                    }
                    mConnectChangedEventHandlerObjects.Remove(inObj);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A change event of a followed object, on the UI thread: it is queued and handled by the
        /// next post process, so a burst of events updates the list once.
        /// </summary>
        private void object_Changed(object sender, AFChangedEventArgs e)
        {
            if (e == null || IsDisposed)
            {
                return;
            }

            lock (refreshEvents)
            {
                refreshEvents.Add(new ObjectChanges(sender, e));
            }
            SetPostProcessEvent();
        }

        /// <summary>
        /// A PI AF Server or PI Data Archive connected or disconnected.
        /// </summary>
        private void connect_ChangedEvent(object sender, EventArgs e)
        {
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                if (InvokeRequired)
                {
                    BeginInvoke(new EventHandler(connect_ChangedEvent), new object[] { sender, e });
                    return;
                }
                lock (refreshEvents)
                {
                    refreshEvents.Add(new ObjectChanges(sender));
                }
                SetPostProcessEvent();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the queued change events: rows are added, removed or redrawn, or the whole list is
        /// reloaded when the changes are many or touch the collection itself.
        /// </summary>
        private void HandleRefreshEvents()
        {
            List<ObjectChanges> changes;
            bool refreshAll;
            lock (refreshEvents)
            {
                if (refreshEvents.Count == 0 && !mbRefreshAll)
                {
                    return;
                }
                refreshAll = MaximumRefreshEventExceeded();
                changes = new List<ObjectChanges>(refreshEvents);
                refreshEvents.Clear();
            }

            if (!refreshAll)
            {
                foreach (ObjectChanges change in changes)
                {
                    if (HandleObjectChange(change))
                    {
                        refreshAll = true;
                        break;
                    }
                }
            }

            if (refreshAll)
            {
                // The buffer status of PI Data Archives is copied from the rows shown now.
                PreviousItems.Clear();
                foreach (ListViewItem item in Items)
                {
                    PreviousItems.Add((ListViewItem)item.Clone());
                }
                mbRefreshAll = false;
                RefreshCollection();
            }
            else
            {
                InvalidateAll();
            }
        }

        /// <summary>
        /// Applies one change; returns true when the whole list must be reloaded instead.
        /// </summary>
        private bool HandleObjectChange(ObjectChanges change)
        {
            if (change == null || change.ChangedEventArgs == null)
            {
                return false;
            }

            object sender = change.Sender;
            AFChangedEventArgs e = change.ChangedEventArgs;

            if (change.IsConnectChanged)
            {
                // The databases (or other children) of a server appear or go with its connection.
                if (object.Equals(sender, CollectionParent) && !(CollectionParent is IList))
                {
                    return true;
                }
                ChangeTheItem(sender);
                return false;
            }

            if (HasDefaultBitmap(sender, e))
            {
                UpdateItems(false);
                return false;
            }

            if (IsUOMRefreshAll(sender, e))
            {
                return true;
            }

            bool senderIsCollection = object.Equals(sender, mCollection)
                || (CollectionParent != null && object.Equals(sender, CollectionParent));

            switch (e.Action)
            {
                case AFChangeAction.Delete:
                    if (FindTag(sender) != null)
                    {
                        RemoveTheItem(sender);
                        RemoveObjectEvent(sender, true);
                        return false;
                    }
                    // The owner of the list is gone: the list is shown again (empty).
                    return senderIsCollection;

                case AFChangeAction.SubObjectAdd:
                    {
                        if (!e.IsSubObjectEvent && !senderIsCollection)
                        {
                            return false;
                        }
                        if (!BelongsInThisCollection(change) && !IsAdjustmentResult(e.Identity))
                        {
                            return false;
                        }
                        if (!senderIsCollection && !OwnedByThisCollection(e))
                        {
                            return false;
                        }
                        bool inCollection = false;
                        object added = FindObjectFromCollection(sender, e, ref inCollection);
                        if (added == null)
                        {
                            // The new object cannot be found without reading the collection again.
                            return senderIsCollection;
                        }
                        if (!ListContainsTag(added))
                        {
                            AddTheItem(added);
                        }
                        return false;
                    }

                case AFChangeAction.SubObjectRemove:
                    {
                        ListViewItem item = FindTagByID(e.ID);
                        if (item != null)
                        {
                            object tag = GetItemTag(item);
                            RemoveTheItem(item.Tag);
                            RemoveObjectEvent(tag, true);
                        }
                        return false;
                    }

                case AFChangeAction.SubObjectRefresh:
                    return senderIsCollection;

                case AFChangeAction.Refresh:
                    if (senderIsCollection)
                    {
                        return true;
                    }
                    ChangeTheItem(sender);
                    return false;

                default:
                    {
                        // Changed, checked out or in, dirty flag cleared, new version...: the row of
                        // the object (or of the sub object the event names) is drawn again.
                        if (FindTag(sender) != null)
                        {
                            ChangeTheItem(sender);
                        }
                        else if (e.IsSubObjectEvent)
                        {
                            ListViewItem item = FindTagByID(e.ID);
                            if (item != null)
                            {
                                ChangeTheItem(GetItemTag(item));
                            }
                        }
                        else if (e.Action == AFChangeAction.Convert && senderIsCollection)
                        {
                            return true;
                        }
                        return false;
                    }
            }
        }

        #endregion

        #region Empty list context

        /// <summary>
        /// True when a view showing the list may offer the "add ..." links of an empty list: the
        /// list is valid and it is not the result of a search (unless the view allows links there).
        /// </summary>
        internal static bool ValidEmptyListContext(Control control, IAFList list, object context, bool allowEmptyListLinks)
        {
            if (list == null || !AFHelper.AFValid(list))
            {
                return false;
            }
            if (control != null && control.IsDisposed)
            {
                return false;
            }
            if (allowEmptyListLinks)
            {
                return true;
            }
            // Search results and filtered lists have nothing to add to.
            if (context is AFSearchBase || context is AFFilterObject)
            {
                return false;
            }
            AFIdentity identity = AFHelper.GetIdentity(list);
            if (identity == AFIdentity.CollectionList || identity == AFIdentity.NamedCollectionList)
            {
                // A calculated list can be added to only when it belongs to an object.
                return list.Parent != null;
            }
            return true;
        }

        /// <summary>
        /// True for a valid list without items.
        /// </summary>
        internal static bool ValidEmptyList(IAFList list)
        {
            return list != null && AFHelper.AFValid(list) && list.Count == 0;
        }

        /// <summary>
        /// True when the list is shown in the context of a case: objects are added to a case through
        /// the case, so the view only explains the empty list.
        /// </summary>
        internal static bool ValidCaseList(object context, IAFList list)
        {
            AFCase afCase = context as AFCase;
            if (afCase == null)
            {
                return false;
            }
            if (list == null)
            {
                return true;
            }
            // The adjustments of a case are made in the case itself.
            return list.ItemIdentity != AFIdentity.Adjustment;
        }

        #endregion
    }
}
