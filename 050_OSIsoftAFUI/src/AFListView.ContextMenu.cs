/*
 * Filters the list view's rows, prepares the AF context menu before it is shown, and creates new
 * transfers and event frames and adds them to the list on display. ApplyTheFilter rebuilds Items
 * from FilterItems, keeping the rows where any checked search column matches a regex. It records
 * the tags of the matching rows in mFilteredListRows, which OnMenuOpening later wraps in an
 * AFFilterObject for the menu. NewTransfer and NewEventFrame pause sorting, create the object
 * through AFOperations.PerformCommand, and then hand it to AddTransferToList or
 * AddEventFrameToList. Those two methods move to the UI thread when needed and pair
 * SaveInitializingState with RestoreInitializingState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Win32;

namespace OSIsoft.AF.UI
{
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        /// <summary>
        /// Rebuilds the visible rows from FilterItems, keeping only rows where at least one subitem
        /// in a checked search column matches the filter, then reselects the rows that were
        /// selected before. Any exception is discarded, and the finally block still resumes layout
        /// and repaints.
        /// </summary>
        protected void ApplyTheFilter(String filter, AFUITextSearchOption option, SearchColumnList searchColumns, Boolean bIncludeChildren)
        {

            // Set when at least one earlier selection is restored; the finally block uses it to
            // reset the edit and filter flags.
            Boolean bEditFired = false;

            // Cleared on every call, even when the filter is empty, so it only ever holds rows
            // restored by this call.
            selectedItemList = new List<ListViewItem>();

            // An empty or null filter shows all rows again and returns before layout is suspended,
            // so the finally block does not run for this case.
            if (string.IsNullOrEmpty(filter))
            {
                RestoreRowsVisibility();
                return;
            }

            try
            {
                // Suspended layout lets Items be cleared and refilled without a redraw for each
                // row; the finally block resumes it even on the early return below.
                this.SuspendLayout();

                BuildFilterItems();

                // Returning here still runs the finally block, so ResumeLayout and InvalidateAll
                // happen even though Items were not touched.
                if (this.FilterItems == null) return;

                // Selection is keyed by Tag rather than by ListViewItem, because Items.Clear drops
                // each row's selected state. Rows that share a Tag collapse into one key.
                Dictionary<object, bool> selectedItems = new Dictionary<object, bool>();
                foreach (ListViewItem item in this.FilterItems)
                {
                    // Remember the tags of the selected items before the list is cleared.
                    if (item.Selected && item.Tag != null)
                    {
                        selectedItems[item.Tag] = true;
                    }
                }
                
                // Now selectedItems is a map of the tags of the selected items.
                SelectedItems.Clear();
                // From here until AddToItems the list is empty. If an exception is thrown in
                // between, it is discarded and the view stays empty.
                Items.Clear();

                // Fix the string to work in the regular expression so entering special characters don't cause exceptions.
                filter = AFGridViewBase.FixRegexFilter(filter, option);

                // Now use the regular expression
                Regex regex = null;
				// The regex ignores case, so the lower-casing below does not change which subitems
				// match a case-insensitive pattern.
				regex = new Regex(filter, RegexOptions.IgnoreCase | RegexOptions.Singleline);

                List<ListViewItem> rows = new List<ListViewItem>();

                mFilteredListRows = new List<object>();

                // Iterate through all the items and include or exclude them in the filter
                foreach (ListViewItem item in this.FilterItems)
                {
                    bool match = false;

                    if (item != null)
                    {
                        // We need to iterate through sub items to check if criteria matches the description.
                        if (item.SubItems != null && item.SubItems.Count > 0)
                        {
                            // Subitem 0 of a ListView row holds the row's own text, so the first
                            // column is checked along with the rest. The loop stops at the first
                            // matching column.
                            for (int i = 0; i < item.SubItems.Count; i++)
                            {
                                ListViewItem.ListViewSubItem subItem = item.SubItems[i];
                                if (subItem != null)
                                {
                                    // A column is searched only if its header name is found in
                                    // searchColumns and that column is checked. For example, with
                                    // the filter "pump" and only Name checked, a row whose Name is
                                    // "Tank" and whose Description is "Pump 1" is left out.
                                    string header = GetHeaderName(i);
                                    SearchColumn searchColumn = searchColumns.Find(header, true);

                                    if (searchColumn != null && searchColumn.Checked)
                                    {
                                        string subItemText = subItem.Text;

                                        // Only when the option is not set to Exact
                                        if (filter != null && option != AFUITextSearchOption.ExactMatch)
                                        {
                                            filter = filter.ToLower(CultureInfo.CurrentCulture);
                                        }

                                        // Only when the option is not set to Exact
                                        if (subItemText != null && option != AFUITextSearchOption.ExactMatch)
                                        {
                                            subItemText = subItemText.ToLower(CultureInfo.CurrentCulture);
                                        }

                                        // A null subitem text never matches, so empty cells cannot
                                        // make a row visible.
                                        if (subItemText != null && regex.IsMatch(subItemText))
                                        {                                            
                                            match = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // We need to Add the item in the filter collection.
                        if (match)
                        {
                            rows.Add(item);
                        }

                        if (match)
                        {
                            // Tags are stored instead of rows, so OnMenuOpening can build the
                            // menu's filter object from the underlying AF objects.
                            mFilteredListRows.Add(item.Tag);
                        }
                    }
                }

                if (rows.Count > 0)
                {
                    // Rows are added in one batch. No rows are added when nothing matches, and the
                    // list is then left empty.
                    AddToItems(rows);

                    // Restore the previously selected items as the selectedItems collection has got cleared above.
                    foreach (ListViewItem lvi in rows)
                    {
                        if (lvi != null && lvi.Tag != null && selectedItems.ContainsKey(lvi.Tag))
                        {
                            // Only rows that were selected before and still match are reselected;
                            // a selected row that the filter hides stays unselected.
                            SelectListViewItem(lvi);
                            this.selectedItemList.Add(lvi);
                            bEditFired = true;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // ResumeLayout(false) skips the pending layout pass, and InvalidateAll is left to
                // force the repaint.
                this.ResumeLayout(false);
                InvalidateAll();
                // The flags change only when a selection was actually restored; otherwise
                // beforeEditFired and appliedFilter keep their previous values.
                if (bEditFired)
                {
                    this.beforeEditFired = false;
                    this.appliedFilter = true;
                }
            }
        }
 
        // Before the menu opens
        public void OnMenuBeforeOpening(object sender, CancelEventArgs e)
        {
            AFMenu menu = sender as AFMenu;
            if (menu != null)
            {
                menu.AFContext = AFContext;
                menu.AFFilter = AFFilter;
                AFIdentity identity = AFHelper.GetIdentity(mCollection);
                // The new-item entry is hidden only for an enumeration-set list under a database
                // or system, and only when the selection count is not exactly one. For example, 0
                // or 2 selected rows give true, and 1 selected row gives false.
                menu.DoNotAddNewItemForObject = (identity == AFIdentity.Database || identity == AFIdentity.System) && AFHelper.GetListIdentity(mCollection) == AFIdentity.EnumerationSet && !(this.SelectedItems.Count == 1);
            }
        }

        /// <summary>
        /// Fills in context and filter, adds Rename when it applies, and cancels the menu for
        /// collections that are invalid or not supported. It then prunes or enables the Delete,
        /// Cut, DeleteLink, Paste, PasteReference and Refresh entries, and passes the filtered rows
        /// on as the menu's filter.
        /// </summary>
        public void OnMenuOpening(object sender, CancelEventArgs e)
        {
            AFMenu menu = sender as AFMenu;
            if (menu != null)
            {
                menu.AFFilter = AFFilter;
                if (menu.AFContext == null)
                {
                    menu.AFContext = mCollection;
                }
                object selection = AFSelection;
                bool piServerOrSystem = selection is PISystem || selection is AF.PI.PIServer;

                // Rename requires a single editable selection, so it is never offered in a
                // read-only view, on a PI server or system, or in a collection of those.
                if (!piServerOrSystem && !PIServerAndSystemCollection && !ReadOnly && selection != null)
                {
                    // && binds tighter than ||, so an AFEnumerationSet qualifies even though it
                    // may also be a list. Any other selection qualifies only if it is not an
                    // array, a list, a plug-in or a special internal search object.
                    if (!(selection is System.Array)
                        && !(selection is System.Collections.IList)
                        && !(selection is AFPlugIn)
                        && !AFSearchBase.IsSpecialInternalUse(selection)
                        || selection is AFEnumerationSet)
                    {
                        menu.InsertRename();
                    }
                }

                AFIdentity identity = AFHelper.GetIdentity(mCollection);
                // A cancelled menu is still adjusted by the steps that follow; setting e.Cancel
                // only stops the menu from showing.
                if (identity == AFIdentity.Invalid)
                {
                    e.Cancel = true;
                }
                else if (!SystemSupportsObject)
                {
                    e.Cancel = true;
                }
                else if (identity == AFIdentity.Database || identity == AFIdentity.System)
                {
                    IAFList list = mCollection as IAFList;
                    if (AFValid(list))
                    {
                        // For PI table columns, NewElement is removed when something is selected
                        // and AddElement is removed otherwise, so the two never appear together.
                        if (list.ItemIdentity == AFIdentity.PITableColumn)
                        {
                            if (menu != null)
                            {
                                if (selection == null)
                                {
                                    selection = this.AFSelection;
                                }
                                if (selection != null)
                                {
                                    menu.RemoveMenuItem(AFMenu.MenuCommand.NewElement);
                                }
                                else
                                {
                                    menu.RemoveMenuItem(AFMenu.MenuCommand.AddElement);
                                }
                                menu.RemoveInitialSeparator();
                            }
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }

                // Delete and Cut are removed when the selection cannot be deleted
                AFMenu.MenuCommand command = AFMenu.MenuCommand.Delete;
                // Delete and Cut go together: when AFHelper.CanDelete refuses, both are removed,
                // which keeps an object that cannot be deleted from being cut.
                if (menu.FindMenuItem(command) != null)
                {
                    if (selection == null)
                    {
                        selection = this.AFSelection;
                    }
                    if (!AFHelper.CanDelete(selection, command, this.CollectionParent))
                    {
                        menu.RemoveMenuItem(command);
                        menu.RemoveMenuItem(AFMenu.MenuCommand.Cut);
                    }
                }

                // DeleteLink is checked on its own, against the same selection and parent, without
                // affecting Cut.
                command = AFMenu.MenuCommand.DeleteLink;
                if (menu.FindMenuItem(command) != null)
                {
                    if (selection == null)
                    {
                        selection = this.AFSelection;
                    }
                    if (!AFHelper.CanDelete(selection, command, this.CollectionParent))
                    {
                        menu.RemoveMenuItem(command);
                    }
                }

                // The transfer-search criteria entry stays visible only when the current selection
                // is an AFTransferSearch.
                ToolStripMenuItem menuItem = menu.FindMenuItem(AFMenu.MenuCommand.GetTransferSearchCriteria);
                if (menuItem != null && !(AFSelection is AFTransferSearch))
                {
                    menuItem.Visible = false;
                }

                menuItem = menu.FindMenuItem(AFMenu.MenuCommand.Paste);
                if (menuItem != null)
                {
                    bool clipboardValid = false;
                    // The paste target is the view's own collection when it is a valid list, and
                    // otherwise the selection if that is a list. Paste is enabled only when the
                    // clipboard holds an AF object that this target accepts.
                    IAFList list = mCollection as IAFList;
                    if (!AFValid(list))
                    {
                        list = selection as IAFList;
                    }
                    if (ClipboardHelper.IsAFObjectOnClipboard && AFValid(list))
                    {
                        clipboardValid = ClipboardHelper.ValidDropTarget(list);
                    }
                    menuItem.Enabled = clipboardValid;

                    // PasteReference can only be enabled when Paste is, and only when the
                    // clipboard identity supports pasting by reference.
                    ToolStripMenuItem itemReference = menu.FindMenuItem(AFMenu.MenuCommand.PasteReference);
                    if (itemReference != null)
                    {
                        bool enableReference = false;
                        if (clipboardValid)
                        {
                            AFElementType bt = AFElementType.Any;
                            AFIdentity clipboardIdentity = ClipboardHelper.GetClipboardAFIdentity(out bt);
                            enableReference = AFHelper.IsPasteReferenceIdentity(clipboardIdentity);
                        }
                        itemReference.Enabled = enableReference;
                    }
                }

                // Copy Path is inserted after Copy for every selection except a search object.
                if (!(selection is AFSearchBase))
                {
                    menu.InsertMenuItemAfter(AFMenu.MenuCommand.CopyPath, AFMenu.MenuCommand.Copy);
                }

                ToolStripMenuItem refreshContextMenuItem = menu.GetMenuItem(AFMenu.MenuCommand.Refresh);
                if (refreshContextMenuItem != null)
                {
                    // A null workers field means no search is running, so a stale inRefresh is
                    // cleared. Refresh is then disabled only while a search is in progress.
                    if (workers == null) //if no workers, i.e. the search is finished ot not started, then mark inRefresh as false
                        inRefresh = false;

                    if (inRefresh == true) //if a search is in progress, disable the refresh context menu item
                        refreshContextMenuItem.Enabled = false;
                    else                   //if no search is in progress, enable the refresh context menu item
                        refreshContextMenuItem.Enabled = true;
                }

                // Replace any list view items by their tags before building the filter object.
                if (mFilteredListRows != null)
                {
                    // Any entry that is still a ListViewItem is replaced by its Tag, so the filter
                    // object holds only underlying objects. Entries that are not ListViewItems are
                    // left as they are.
                    for (int i = 0; i < mFilteredListRows.Count; i++)
                    {
                        ListViewItem lvi = mFilteredListRows[i] as ListViewItem;
                        if (lvi != null)
                        {
                            mFilteredListRows[i] = lvi.Tag;
                        }
                    }
                    menu.AFFilter = new AFFilterObject(mFilteredListRows);
                }
            }
        }

        /// <summary>
        /// Returns true only when the control has a parent, GetControlFromPoint returns null for
        /// the point, and the point falls inside the client rectangle. Any non-null control found
        /// at the point gives false.
        /// </summary>
        internal bool InListViewHeader(Point location)
        {
            if (this.Parent != null)
            {
                // A control found at the screen point makes this return false before the rectangle
                // test runs.
                if (User32.GetControlFromPoint(location) != null)
                {
                    return false;
                }
                // Location is taken to be in screen coordinates. Converting it to this control's
                // client coordinates matches it with ClientRectangle, which is given in the
                // control's own frame.
                Point p = this.PointToClient(location);
                return this.ClientRectangle.Contains(p);
            }
            return false;
        }

        /// <summary>
        /// Finds the database for new objects: first from an active transfer or event-frame search,
        /// then from a search collection, then from the shown list, and finally from AFContext.
        /// Returns null if none of these gives one.
        /// </summary>
        protected AFDatabase GetDatabase()
        {                                                         
            AFDatabase database = null;
            IAFList list = null;
            // When both searches are set, the event-frame search is checked second and so its
            // database and list win.
            if (AFTransferSearch != null)
            {
                database = AFTransferSearch.Database;
                list = AFTransferSearch.Transfers;
            }

            // If only a transfer search is set, the final else below reassigns list to
            // AFCollection. The database already taken from the search is kept, so list only
            // matters when that database is null.
            if (AFEventFrameSearch != null)
            {
                database = AFEventFrameSearch.Database;
                list = AFEventFrameSearch.EventFrames;
            }
            else if (AFCollection is AFEventFrameSearches)
            {
                database = ((AFEventFrameSearches)AFCollection).Database;
            }
            else if (AFCollection is AFTransferSearches)
            {
                database = ((AFTransferSearches)AFCollection).Database;
            }
            else
            {
                list = AFCollection as IAFList;
            }
            
            // The list's database is used only when no search or search collection has supplied
            // one.
            if (database == null && AFValid(list))
            {
                database = list.Database;
            }

            // Database still not found, find it from the context
            if (database == null)
            {
                // Last fallback. Whatever the helper returns for the context, including null, is
                // what the caller gets.
                database = AFHelper.GetDatabase(this.AFContext);
            }

            return database;
        }

        /// <summary>
        /// Creates a UOM only when the given list is a valid UOMs collection, and returns null
        /// otherwise. The new UOM becomes the current selection.
        /// </summary>
        protected UOM NewUOM(IList list)
        {
            UOM newUOM = null;
            if (list is UOMs)
            {
                UOMs uoms = list as UOMs;
                if (AFValid(uoms))
                {
                    UOM uom = AFSelection as UOM;
                    // When no valid UOM is selected, the canonical UOM of the collection's class
                    // is passed as the one to select. That value stays null if the class is null.
                    if (!AFValid(uom))
                    {
                        UOMClass uomClass = uoms.Class;
                        if (uomClass != null)
                        {
                            uom = uomClass.CanonicalUOM;
                        }
                    }
                    // The null argument and the final true are passed straight through to
                    // AFOperations.NewUOM. A null or invalid result leaves AFSelection unchanged.
                    newUOM = OSIsoft.AF.UI.AFOperations.NewUOM(this, uoms, null, uom /* select this one */, true);
                    if (AFValid(newUOM))
                    {
                        AFSelection = newUOM;
                    }
                }
            }
            return newUOM;
        }

        /// <summary>
        /// Add the transfer to the parent Table list
        /// </summary>
        /// <param name="transfer"></param>
        /// <param name="resultOfNewTransfer">resultOfNewTransfer is true when this transfer was created at this context (vs on a remote client)</param>
        /// <returns>bool for whether the table is updated or not</returns>
        protected bool AddTransferToList(AFTransfer transfer, bool resultOfNewTransfer)
        {
            // Returns true only when the transfer was newly added to the list. Any exception is
            // discarded and returns the value reached so far.
            bool updated = false;
            try
            {
                // Calls from other threads are marshalled to the UI thread by invoking this same
                // method, whose result is unboxed back to bool.
                if (InvokeRequired)
                {
                    AddTransferToListDelegate addTransfer = new AddTransferToListDelegate(AddTransferToList);
                    updated = (bool)(Invoke(addTransfer, new object[] { transfer, resultOfNewTransfer }));
                }
                else
                {
                    IAFList list = null;
                    if (AFTransferSearch != null)
                    {
                        list = AFTransferSearch.Transfers;
                    }
                    else
                    {
                        list = AFCollection as IAFList;
                    }
                    // The target list is the transfer search's results when there is one, and
                    // otherwise the shown collection. It must hold transfers, and a null transfer
                    // is ignored.
                    if (AFValid(list) && (list.ItemIdentity == AFIdentity.Transfer) && (transfer != null))
                    {
                        try
                        {
                            // A transfer already in the list is neither added nor shown a second
                            // time, but it is still selected below.
                            if (!list.Contains(transfer))
                            {
                                list.Add(transfer);
                                AddItem(transfer, AFIdentity.Transfer);
                                updated = true;
                                // Initializing state is saved only after the item has been added.
                                // The finally block restores it whether or not anything was added.
                                SaveInitializingState(true);
                                if (resultOfNewTransfer == true && (this.AFTransferSearch != null))
                                {
                                    this.AFTransferSearch.InvokeSearchUpdated(new SearchUpdatedEventArgs(this));
                                }
                            }
                        }
                        finally
                        {
                            RestoreInitializingState();
                        }
                        // Selecting the transfer happens on every valid call, including for
                        // duplicates, so the menu and selection follow the transfer.
                        AFSelection = transfer;
                        MenuItemSelection = transfer;
                    }
                }
            }
            catch (Exception)
            {
            }
            return updated;
        }

        /// <summary>
        /// Add the eventFrame to the parent Table list
        /// </summary>
        /// <param name="eventFrame"></param>
        /// <param name="resultOfNewEventFrame">resultOfNewEventFrame is true when this eventFrame was created at this context (vs on a remote client)</param>
        /// <returns>bool for whether the table is updated or not</returns>
        protected bool AddEventFrameToList(AFEventFrame eventFrame, bool resultOfNewEventFrame)
        {
            // Same flow as AddTransferToList, for event frames and the event-frame search. Returns
            // true only when the event frame is newly added.
            bool updated = false;
            try
            {
                if (InvokeRequired)
                {
                    AddEventFrameToListDelegate addEventFrame = new AddEventFrameToListDelegate(AddEventFrameToList);
                    updated = (bool)(Invoke(addEventFrame, new object[] { eventFrame, resultOfNewEventFrame }));
                }
                else
                {
                    IAFList list = null;
                    if (AFEventFrameSearch != null)
                    {
                        list = AFEventFrameSearch.EventFrames;
                    }
                    else
                    {
                        list = AFCollection as IAFList;
                    }
                    // Only lists whose item identity is EventFrame accept the object. Other lists
                    // and a null event frame leave the view unchanged and return false.
                    if (AFValid(list) && (list.ItemIdentity == AFIdentity.EventFrame) && (eventFrame != null))
                    {
                        try
                        {
                            if (!list.Contains(eventFrame))
                            {
                                list.Add(eventFrame);
                                AddItem(eventFrame, AFIdentity.EventFrame);
                                updated = true;
                                SaveInitializingState(true);
                                if (resultOfNewEventFrame == true && (this.AFEventFrameSearch != null))
                                {
                                    this.AFEventFrameSearch.InvokeSearchUpdated(new SearchUpdatedEventArgs(this));
                                }
                            }
                        }
                        finally
                        {
                            RestoreInitializingState();
                        }
                        AFSelection = eventFrame;
                        MenuItemSelection = eventFrame;
                    }
                }
            }
            catch (Exception)
            {
            }
            return updated;
        }

        /// <summary>
        /// Creates a transfer through the NewTransfer command and places it either in the shown
        /// list or in the results of a selected transfer search. Returns null when neither target
        /// applies or when creation gives no transfer.
        /// </summary>
        protected AFTransfer NewTransfer()
        {
            IAFList list = null;
            if (AFTransferSearch != null)
            {
                list = AFTransferSearch.Transfers;
            }
            else
            {
                list = AFCollection as IAFList;
            }
            AFTransferSearch transferSearch = null;
            // A search collection is not an IAFList, so in that case the selected transfer search,
            // if there is one, becomes the target.
            if (list == null)
            {
                if (AFCollection is AFBaseSearches)
                {
                    transferSearch = AFSelection as AFTransferSearch;
                }
            }

            AFTransfer newTransfer = null;
            // Creation goes ahead only for a selected transfer search or a valid list of
            // transfers.
            if (transferSearch != null || (AFValid(list) && list.ItemIdentity == AFIdentity.Transfer))
            {
                ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
                SortOrder colOrder = SortOrder.None;
                if (sorter != null)
                {
                    colOrder = sorter.Order;
                }
                try
                {
                    // turn off sorting in case it is hooked up
                    if (sorter != null)
                    {
                        // Sorting is set to None while the object is created and added, and the
                        // saved order is put back in the outer finally, even if creation throws.
                        sorter.Order = SortOrder.None;
                    }

                    // The transfer search's own database is used only when GetDatabase finds none.
                    AFDatabase database = GetDatabase();
                    if (database == null && transferSearch != null)
                    {
                        database = transferSearch.Database;
                    }

                    try
                    {
                        SaveInitializingState(true);
                        // The null-safe as-cast turns any result that is not a transfer into null,
                        // and then nothing is added.
                        newTransfer = OSIsoft.AF.UI.AFOperations.PerformCommand(this, AFMenu.MenuCommand.NewTransfer, database, AFContext, String.Empty, true) as AFTransfer;
                    }
                    finally
                    {
                        RestoreInitializingState();
                    }
                    if (newTransfer != null)
                    {
                        // Without a selected search the transfer goes to the list, flagged as
                        // created here so the active search gets a SearchUpdated event.
                        if (transferSearch == null)
                        {
                            AddTransferToList(newTransfer, true);
                        }
                        else
                        {
                            transferSearch.AddToSearchResults(newTransfer);
                        }
                    }
                }
                finally
                {
                    // turn on sorting if it was turned off
                    if (sorter != null)
                    {
                        sorter.Order = colOrder;
                    }
                }
            }

            return newTransfer;
        }

        /// <summary>
        /// Same as NewTransfer for event frames, without the search-collection fallback: it acts
        /// only when the event-frame search or the shown collection is a valid list of event
        /// frames.
        /// </summary>
        protected AFEventFrame NewEventFrame()
        {
            IAFList list = null;
            if (AFEventFrameSearch != null)
            {
                list = AFEventFrameSearch.EventFrames;
            }
            else
            {
                list = AFCollection as IAFList;
            }
            
            AFEventFrame newEventFrame = null;
            if (AFValid(list) && list.ItemIdentity == AFIdentity.EventFrame)
            {
                ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
                SortOrder colOrder = SortOrder.None;
                if (sorter != null)
                {
                    colOrder = sorter.Order;
                }
                try
                {
                    // turn off sorting in case it is hooked up
                    if (sorter != null)
                    {
                        sorter.Order = SortOrder.None;
                    }

                    // The database from GetDatabase may be null; it is passed to PerformCommand as
                    // it is.
                    AFDatabase database = GetDatabase();

                    try
                    {
                        SaveInitializingState(true);
                        newEventFrame = OSIsoft.AF.UI.AFOperations.PerformCommand(this, AFMenu.MenuCommand.NewEventFrame, database, AFContext, String.Empty, true) as AFEventFrame;
                    }
                    finally
                    {
                        RestoreInitializingState();
                    }
                    if (newEventFrame != null)
                    {
                        // Passing true marks the event frame as created here, so an active
                        // event-frame search raises SearchUpdated.
                        AddEventFrameToList(newEventFrame, true);
                    }
                }
                finally
                {
                    // turn on sorting if it was turned off
                    if (sorter != null)
                    {
                        sorter.Order = colOrder;
                    }
                }
            }

            return newEventFrame;
        }

        /// <summary>
        /// Pastes the clipboard into the same target that OnMenuOpening uses to enable Paste: the
        /// shown collection, or else the selection when it is a list.
        /// </summary>
        protected void PasteFromClipboard()
        {
            // See if paste here works
            IAFList list = mCollection as IAFList;
            object selection = AFSelection;
            if (!AFValid(list))
            {
                list = selection as IAFList;
            }

            // With no valid target list, nothing happens and AFOperations is not called.
            if (!AFValid(list))
            {
                return;
            }

            AFOperations.PasteFromClipboard(this, list);
        }

    }
}
