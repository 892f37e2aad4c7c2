using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// In-place editing, indeterminate check boxes, the text filter, sorting, the column visibility
    /// button, the clipboard, the buffer status workers and the links of an empty list.
    /// </summary>
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        #region In-place editing

        /// <summary>
        /// Shows the editor over a sub item with its text; <see cref="EndEditing"/> takes the text
        /// back (Enter or leaving the editor) or drops it (Escape).
        /// </summary>
        /// <param name="editor">The control to edit with (a text box or similar, usually hidden on the form).</param>
        /// <param name="item">The row.</param>
        /// <param name="subItem">The index of the sub item (column).</param>
        public void StartEditing(Control editor, ListViewItem item, int subItem)
        {
            if (editor == null || item == null || item.ListView != this)
            {
                return;
            }
            if (subItem < 0 || subItem >= item.SubItems.Count || subItem >= Columns.Count)
            {
                return;
            }

            // Only one editor at a time: the running edit is taken first.
            if (_editingControl != null)
            {
                EndEditing(true);
                if (_editingControl != null)
                {
                    return;
                }
            }

            Rectangle bounds = GetSubItemBounds(item, subItem);
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            // A cell scrolled partly out of view is brought in first.
            if (bounds.Left < 0 || bounds.Right > ClientSize.Width)
            {
                item.EnsureVisible();
                bounds = GetSubItemBounds(item, subItem);
            }
            bounds.Intersect(ClientRectangle);

            Rectangle screenBounds = RectangleToScreen(bounds);
            if (editor.Parent != null)
            {
                editor.Bounds = editor.Parent.RectangleToClient(screenBounds);
            }
            else
            {
                Controls.Add(editor);
                editor.Bounds = bounds;
            }

            editor.Text = item.SubItems[subItem].Text;
            _editingControl = editor;
            _editItem = item;
            _editSubItem = subItem;

            editor.Visible = true;
            editor.BringToFront();
            editor.Focus();
            ArmEvents(true);
        }

        /// <summary>
        /// The bounds of a cell; for the first column only the text part (after the check box and
        /// the icon).
        /// </summary>
        private Rectangle GetSubItemBounds(ListViewItem item, int subItem)
        {
            if (subItem == 0)
            {
                Rectangle label = item.GetBounds(ItemBoundsPortion.Label);
                int width = Columns.Count > 0 ? Columns[0].Width : label.Width;
                Rectangle entire = item.GetBounds(ItemBoundsPortion.Entire);
                return new Rectangle(label.Left, entire.Top, Math.Max(0, entire.Left + width - label.Left), entire.Height);
            }
            return item.SubItems[subItem].Bounds;
        }

        /// <summary>
        /// Attaches (or detaches) the handlers that end an edit: Enter and Escape in the editor, the
        /// editor losing the focus.
        /// </summary>
        private void ArmEvents(bool arm)
        {
            if (_editingControl == null)
            {
                return;
            }
            if (arm)
            {
                _editingControl.Leave += new EventHandler(EditingControl_Leave);
                _editingControl.KeyPress += new KeyPressEventHandler(EditingControl_KeyPress);
            }
            else
            {
                _editingControl.Leave -= new EventHandler(EditingControl_Leave);
                _editingControl.KeyPress -= new KeyPressEventHandler(EditingControl_KeyPress);
            }
        }

        private void EditingControl_Leave(object sender, EventArgs e)
        {
            EndEditing(true);
        }

        private void EditingControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case (char)Keys.Escape:
                    e.Handled = true;
                    EndEditing(false);
                    Focus();
                    break;

                case (char)Keys.Enter:
                    e.Handled = true;
                    EndEditing(true);
                    if (_editingControl == null)
                    {
                        Focus();
                    }
                    break;
            }
        }

        #endregion

        #region Indeterminate check boxes

        /// <summary>
        /// Marks the object's row as partly checked (e.g. a category that only some of the selected
        /// objects have); drawn so when <see cref="DrawIndeterminateCheckBoxes"/> is set.
        /// </summary>
        public void AddIndeterminateTag(object tag)
        {
            if (tag == null)
            {
                return;
            }
            if (mIndeterminateTags == null)
            {
                mIndeterminateTags = new HashSet<object>();
            }
            if (mIndeterminateTags.Add(tag))
            {
                InvalidateTag(tag);
            }
        }

        /// <summary>Removes the partly checked mark of the object's row.</summary>
        public void RemoveIndeterminateTag(object tag)
        {
            if (tag == null || mIndeterminateTags == null)
            {
                return;
            }
            if (mIndeterminateTags.Remove(tag))
            {
                InvalidateTag(tag);
            }
        }

        /// <summary>True when the object's row is marked partly checked.</summary>
        public bool IsIndeterminateTag(object tag)
        {
            return tag != null && mIndeterminateTags != null && mIndeterminateTags.Contains(tag);
        }

        /// <summary>Removes all partly checked marks.</summary>
        public void ClearAllIndeterminateTags()
        {
            if (mIndeterminateTags == null || mIndeterminateTags.Count == 0)
            {
                return;
            }
            mIndeterminateTags.Clear();
            Invalidate();
        }

        private void InvalidateTag(object tag)
        {
            ListViewItem item = FindTag(tag);
            if (item != null && item.ListView == this && IsHandleCreated)
            {
                Invalidate(item.Bounds);
            }
        }

        #endregion

        #region Filter

        // The last filter, applied again after the list is reloaded.
        private string mLastFilterText;
        private AFUITextSearchOption mLastFilterOption;
        private bool mLastFilterIncludeChildren;
        private List<object> mCheckedTagsBeforeRefresh;

        /// <summary>
        /// Shows only the rows whose text, in one of the shown columns, matches the filter; an empty
        /// filter shows all rows again.
        /// </summary>
        internal void ApplyFilter(string filter, AFUITextSearchOption option, bool includeChildren)
        {
            mLastFilterText = filter;
            mLastFilterOption = option;
            mLastFilterIncludeChildren = includeChildren;
            ApplyTheFilter(filter, option, GetSearchColumns(), includeChildren);
            CheckTheLinksButtons = true;
        }

        /// <summary>
        /// Keeps all rows before the first filter pass, so every later pass filters all rows.
        /// </summary>
        private void BuildFilterItems()
        {
            AddPendingItems();
            if (mFilterRows != null)
            {
                return;
            }
            mFilterRows = new List<ListViewItem>(Items.Count);
            foreach (ListViewItem item in Items)
            {
                mFilterRows.Add(item);
            }
        }

        /// <summary>
        /// Shows all rows again (ends the filter), keeping the selection.
        /// </summary>
        internal void RestoreRowsVisibility()
        {
            mLastFilterText = null;
            if (mFilterRows == null)
            {
                mFilteredListRows = null;
                return;
            }

            List<ListViewItem> rows = mFilterRows;
            mFilterRows = null;
            mFilteredListRows = null;
            appliedFilter = false;

            List<object> selected = new List<object>();
            foreach (ListViewItem item in SelectedItems)
            {
                if (item.Tag != null)
                {
                    selected.Add(item.Tag);
                }
            }

            try
            {
                BeginUpdate();
                SelectedItems.Clear();
                Items.Clear();
                AddToItems(rows);
                foreach (ListViewItem item in Items)
                {
                    if (item.Tag != null && selected.Contains(item.Tag))
                    {
                        item.Selected = true;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }

            if (SelectedIndices.Count > 0)
            {
                EnsureVisibleIndex = SelectedIndices[0];
            }
            CallItemsChanged = true;
            CheckTheLinksButtons = true;
        }

        /// <summary>
        /// Forgets the rows of the filter before the list is reloaded (they are rebuilt), keeping
        /// the checked rows so they are checked again.
        /// </summary>
        private void ClearTheFilterRows()
        {
            if (CheckBoxes)
            {
                mCheckedTagsBeforeRefresh = new List<object>();
                IEnumerable rows = (IEnumerable)mFilterRows ?? Items;
                foreach (ListViewItem item in rows)
                {
                    if (item != null && item.Checked && item.Tag != null)
                    {
                        mCheckedTagsBeforeRefresh.Add(GetItemTag(item));
                    }
                }
            }
            mFilterRows = null;
            mFilteredListRows = null;
        }

        /// <summary>
        /// After a reload: checks the rows that were checked and applies the filter again.
        /// </summary>
        private void RestoreFilterCheckState()
        {
            if (mCheckedTagsBeforeRefresh != null)
            {
                List<object> checkedTags = mCheckedTagsBeforeRefresh;
                mCheckedTagsBeforeRefresh = null;
                AddPendingItems();
                foreach (ListViewItem item in Items)
                {
                    object tag = GetItemTag(item);
                    if (tag != null && checkedTags.Contains(tag) && !item.Checked)
                    {
                        item.Checked = true;
                    }
                }
            }

            if (!string.IsNullOrEmpty(mLastFilterText))
            {
                ApplyTheFilter(mLastFilterText, mLastFilterOption, GetSearchColumns(), mLastFilterIncludeChildren);
            }
        }

        /// <summary>Drops a removed row from the rows kept by the filter.</summary>
        private void RemoveFilterItem(ListViewItem item)
        {
            if (mFilterRows != null && item != null)
            {
                mFilterRows.Remove(item);
            }
        }

        /// <summary>Adds rows to the list in one step and sorts them.</summary>
        private void AddToItems(List<ListViewItem> rows)
        {
            if (rows == null || rows.Count == 0)
            {
                return;
            }
            List<ListViewItem> add = new List<ListViewItem>(rows.Count);
            foreach (ListViewItem row in rows)
            {
                if (row != null && row.ListView == null)
                {
                    add.Add(row);
                }
            }
            try
            {
                BeginUpdate();
                Items.AddRange(add.ToArray());
            }
            finally
            {
                EndUpdate();
            }
            if (AllowSorting && Items.Count > 1)
            {
                Sort();
            }
        }

        /// <summary>The name of a column (the key its visibility and filter setting is kept by).</summary>
        private string GetHeaderName(int index)
        {
            if (index < 0 || index >= Columns.Count || Columns[index] == null)
            {
                return string.Empty;
            }
            string name = Columns[index].Name;
            return string.IsNullOrEmpty(name) ? Columns[index].Text : name;
        }

        /// <summary>
        /// The columns of the list, checked when they are shown; the filter searches the checked ones.
        /// </summary>
        public SearchColumnList GetSearchColumns()
        {
            SearchColumnList stored = GetSearchColumnList();
            SearchColumnList columns = new SearchColumnList();
            for (int index = 0; index < Columns.Count; index++)
            {
                string name = GetHeaderName(index);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                SearchColumn storedColumn = stored != null ? stored.Find(name) : null;
                bool shown = Columns[index].Width > 0 && (storedColumn == null || storedColumn.Checked);
                columns.Add(new SearchColumn(name, shown, true));
            }
            return columns;
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Sorts the list ascending by the column, and lets the user sort by clicking the headers.
        /// </summary>
        public void InitializeSorting(int column)
        {
            if (column < 0)
            {
                column = 0;
            }
            DefaultSortColumn = column;

            ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null)
            {
                sorter = mLvwColumnSorter ?? new ListViewColumnSorter();
                mLvwColumnSorter = sorter;
                if (AllowSorting)
                {
                    ListViewItemSorter = sorter;
                }
                else
                {
                    ListComparer = sorter;
                }
            }
            SetSorterColumn(sorter, column);
            sorter.Order = AllowSorting ? SortOrder.Ascending : SortOrder.None;
            sorter.DisallowSorting = !AllowSorting;

            if (AllowSorting && Items.Count > 1)
            {
                SortTheList();
            }
        }

        /// <summary>Points the sorter at a column, with the kind of comparison the column needs.</summary>
        private void SetSorterColumn(ListViewColumnSorter sorter, int column)
        {
            sorter.SortColumn = column;
            sorter.UseNumericSort = NumericSortColumns.Contains(column);
            sorter.UseTagSort = TagSortColumns.Contains(column);
            sorter.UseAlphaNumericSort = AlphaNumericSortColumns.Contains(column);
        }

        /// <summary>Sorts by the clicked column; a second click on the same column reverses the order.</summary>
        private void listResults_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!AllowSorting || !AllowColumnSorting)
            {
                return;
            }
            ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null)
            {
                return;
            }

            if (e.Column == sorter.SortColumn && sorter.Order != SortOrder.None)
            {
                sorter.Order = sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                SetSorterColumn(sorter, e.Column);
                sorter.Order = SortOrder.Ascending;
            }
            sorter.DisallowSorting = false;
            SortTheList();
        }

        /// <summary>Remembers the sort column and order before the list is reloaded.</summary>
        private void SaveSortState()
        {
            ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null)
            {
                mSavedSortColumn = -1;
                return;
            }
            mSavedSortColumn = sorter.SortColumn;
            mSavedSortOrder = sorter.Order;
            mListIsSorted = false;
        }

        /// <summary>Puts back the sort column and order saved by <see cref="SaveSortState"/>.</summary>
        private void RestoreSortState()
        {
            ListViewColumnSorter sorter = ListViewItemSorter as ListViewColumnSorter;
            if (sorter == null || mSavedSortColumn < 0)
            {
                return;
            }
            if (mSavedSortColumn < Columns.Count)
            {
                SetSorterColumn(sorter, mSavedSortColumn);
                sorter.Order = mSavedSortOrder;
            }
            mSavedSortColumn = -1;
        }

        #endregion

        #region Column visibility button

        /// <summary>Hides the column visibility button (while columns are resized).</summary>
        private void HideColumnVisibilityDropDown()
        {
            if (afDropDownAttributeValueColumns != null && afDropDownAttributeValueColumns.Visible)
            {
                afDropDownAttributeValueColumns.Visible = false;
            }
        }

        /// <summary>
        /// Places the column visibility button in the right corner of the header and shows it when
        /// the list offers column choices; its menu lists every column once.
        /// </summary>
        private void RestoreColumnVisibilityDropDown()
        {
            if (afDropDownAttributeValueColumns == null)
            {
                return;
            }
            try
            {
                bool show = ShowColumnVisibilityDropDown && View == View.Details
                    && HeaderStyle != ColumnHeaderStyle.None && Columns.Count > 0;
                if (show && contextMenuStripShowColumnVisibility != null)
                {
                    // RestoreColumnWidths adds the menu items again on every call: keep one per column.
                    HashSet<string> names = new HashSet<string>();
                    for (int index = contextMenuStripShowColumnVisibility.Items.Count - 1; index >= 0; index--)
                    {
                        ToolStripItem menuItem = contextMenuStripShowColumnVisibility.Items[index];
                        string name = menuItem.Tag as string;
                        if (name != null && (!names.Add(name) || Columns.IndexOfKey(name) < 0))
                        {
                            contextMenuStripShowColumnVisibility.Items.RemoveAt(index);
                        }
                    }
                    if (contextMenuStripShowColumnVisibility.Items.Count == 0)
                    {
                        UpdateColumnVisibility();
                    }
                }

                int headerHeight = Font != null ? Font.Height + 8 : afDropDownAttributeValueColumns.Height;
                int size = Math.Min(Math.Max(headerHeight - 2, 12), 20);
                afDropDownAttributeValueColumns.Size = new Size(size, size);
                afDropDownAttributeValueColumns.Location = new Point(Math.Max(0, ClientSize.Width - size), Math.Max(0, (headerHeight - size) / 2));
                afDropDownAttributeValueColumns.Visible = show;
                if (show)
                {
                    afDropDownAttributeValueColumns.BringToFront();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Clipboard

        /// <summary>The objects of the selected rows, for copy and cut.</summary>
        private object GetClipboardObject()
        {
            object selection = AFSelection;
            if (selection == null)
            {
                return null;
            }
            // A single object is copied as it is; several as a list of one kind.
            object[] array = selection as object[];
            if (array != null)
            {
                return new ArrayList(array);
            }
            return selection;
        }

        /// <summary>
        /// The text of the selected rows: one line per row, the cells separated the way
        /// spreadsheets read them.
        /// </summary>
        private string SelectedGridString(bool bOnlyVisibleColumns)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                List<ListViewItem> rows = new List<ListViewItem>();
                foreach (ListViewItem item in SelectedItems)
                {
                    rows.Add(item);
                }
                rows.Sort(delegate (ListViewItem x, ListViewItem y) { return x.Index.CompareTo(y.Index); });

                foreach (ListViewItem item in rows)
                {
                    StringList cells = new StringList();
                    for (int column = 0; column < Columns.Count; column++)
                    {
                        if (bOnlyVisibleColumns && Columns[column].Width <= 0)
                        {
                            continue;
                        }
                        // Icon columns hold their meaning as the cell text.
                        cells.Add(column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty);
                    }
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.Append(AFHelper.ExcelCellSeparatedString(cells));
                }
            }
            catch (Exception)
            {
            }
            return sb.ToString();
        }

        /// <summary>
        /// Pastes a copy of the clipboard objects into the shown collection (or, for lists made by a
        /// search, into the database of the list).
        /// </summary>
        private void PasteClipboardCopy(object clipboardObject)
        {
            if (clipboardObject == null || ReadOnly || IsSecurityReadOnly)
            {
                return;
            }

            object target = mCollection;
            bool calculatedList = false;
            IAFList list = mCollection as IAFList;
            if (list == null || !AFValid(list) || AFHelper.GetIdentity(list) == AFIdentity.NamedCollectionList
                || AFHelper.GetIdentity(list) == AFIdentity.CollectionList)
            {
                object database = GetDatabase();
                if (database != null)
                {
                    target = database;
                    calculatedList = true;
                }
            }
            if (target == null)
            {
                return;
            }

            ClipboardExportHeader header = ClipboardHelper.GetHeader(clipboardObject);
            AFIdentity identity = header != null ? header.AFIdentity : AFHelper.GetIdentity(clipboardObject);

            try
            {
                Cursor = Cursors.WaitCursor;
                if (AFOperations.PasteClipboardContents(this, target, clipboardObject, identity, false) && calculatedList)
                {
                    // The objects went to the database: the list made by the search is read again.
                    RefreshAll = true;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds references to the clipboard elements to the shown element collection (paste as
        /// reference).
        /// </summary>
        private void PasteClipboardAddReference(object clipboardObjects, AFIdentity copyType)
        {
            AFElements elements = mCollection as AFElements;
            if (elements == null || clipboardObjects == null || ReadOnly || IsSecurityReadOnly)
            {
                return;
            }
            if (!AFHelper.IsPasteReferenceIdentity(copyType))
            {
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                AFOperations.PasteClipboardAddReference(this, elements, clipboardObjects);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Buffer status workers

        /// <summary>
        /// Reads the buffer status of the queued PI Data Archives, one after the other, on a worker
        /// thread; each result is written into its row on the UI thread.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            AbortableBackgroundWorker worker = sender as AbortableBackgroundWorker;
            if (worker == null || !(e.Argument is BackgroundWorkerArgument))
            {
                return;
            }
            int index = ((BackgroundWorkerArgument)e.Argument).BackgroundWorkerIndex;
            inRefresh = true;

            if (workers != null)
            {
                lock (workers)
                {
                    if (index >= 0 && index < workers.Length)
                    {
                        workers[index] = worker;
                    }
                }
            }

            while (!worker.CancellationPending)
            {
                ItemPIServerPair pair = TakeNextPair(worker, index);
                if (pair == null)
                {
                    break;
                }

                string health;
                try
                {
                    PIServer server = pair.PiServer;
                    if (server != null && server.ConnectionInfo != null && server.ConnectionInfo.IsConnected)
                    {
                        health = GetBufferHealthText(server.GetBufferStatus().Health);
                    }
                    else
                    {
                        health = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    health = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                }

                pair.Health = health;
                pair.HealthUpdated = true;
                try
                {
                    if (!IsDisposed && IsHandleCreated)
                    {
                        BeginInvoke(new doUpdatePairDelegate(UpdatePair), new object[] { pair, health });
                    }
                }
                catch (Exception)
                {
                }
            }

            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Claims the next queued server no worker has taken yet.
        /// </summary>
        private ItemPIServerPair TakeNextPair(AbortableBackgroundWorker worker, int index)
        {
            List<ItemPIServerPair> pairs = itemPISystemPairsToCheck;
            if (pairs == null)
            {
                return null;
            }
            for (int attempt = 0; attempt < 3; attempt++)
            {
                try
                {
                    ItemPIServerPair[] snapshot;
                    lock (pairs)
                    {
                        snapshot = pairs.ToArray();
                    }
                    foreach (ItemPIServerPair pair in snapshot)
                    {
                        if (pair != null && !pair.HealthUpdated && pair.setBackGroundWorker(worker, index))
                        {
                            return pair;
                        }
                    }
                    return null;
                }
                catch (InvalidOperationException)
                {
                    // The UI thread queued a server meanwhile; try again.
                }
                catch (ArgumentException)
                {
                }
            }
            return null;
        }

        private static string GetBufferHealthText(PIBufferHealthStatus health)
        {
            try
            {
                ComboResourceCollection texts = DrawingHelper.GetEnumList(typeof(PIBufferHealthStatus), false);
                if (texts != null)
                {
                    string text = texts.FindText(health, 0);
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text;
                    }
                }
            }
            catch (Exception)
            {
            }
            return health.ToString();
        }

        /// <summary>
        /// Writes the buffer status of a server into its row (UI thread).
        /// </summary>
        private void UpdatePair(ItemPIServerPair pair, string health)
        {
            if (pair == null || pair.Item == null)
            {
                return;
            }
            lock (bufferStatusLock)
            {
                ListViewItem item = pair.Item;
                const int bufferStatusColumn = 3;
                if (item.SubItems.Count > bufferStatusColumn)
                {
                    item.SubItems[bufferStatusColumn].Text = health ?? string.Empty;
                }
                else
                {
                    while (item.SubItems.Count < bufferStatusColumn)
                    {
                        item.SubItems.Add(string.Empty);
                    }
                    item.SubItems.Add(health ?? string.Empty);
                }
            }

            if (itemPISystemPairsToCheck != null)
            {
                lock (itemPISystemPairsToCheck)
                {
                    itemPISystemPairsToCheck.Remove(pair);
                }
            }
        }

        /// <summary>
        /// A worker ran out of servers: its slot is freed for a later refresh, and once all are done
        /// the status line says so.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AbortableBackgroundWorker worker = sender as AbortableBackgroundWorker;
            bool anyBusy = false;
            if (workers != null)
            {
                lock (workers)
                {
                    for (int index = 0; index < workers.Length; index++)
                    {
                        if (workers[index] == worker)
                        {
                            workers[index] = null;
                        }
                        else if (workers[index] != null && workers[index].IsBusy)
                        {
                            anyBusy = true;
                        }
                    }
                }
            }
            if (worker != null)
            {
                worker.DoWork -= new DoWorkEventHandler(bw_DoWork);
                worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                worker.Dispose();
            }
            workersRemaining = true;

            if (IsDisposed)
            {
                return;
            }

            bool pending = false;
            if (itemPISystemPairsToCheck != null)
            {
                lock (itemPISystemPairsToCheck)
                {
                    foreach (ItemPIServerPair pair in itemPISystemPairsToCheck)
                    {
                        if (pair != null && !pair.HealthUpdated && pair.BackgroundWorker == null)
                        {
                            pending = true;
                            break;
                        }
                    }
                }
            }

            if (pending && workers != null)
            {
                KickOffBackgroundWorkerIfPossible();
            }
            else if (!anyBusy)
            {
                inRefresh = false;
                OnUpdateStatus(Properties.Resources.MSG_AFListViewServerBufferStatusCompleted, true);
            }
        }

        #endregion

        #region Links of an empty list

        /// <summary>
        /// True when the list is empty and may offer links (or a text) saying what can be added.
        /// </summary>
        private bool ValidEmptyListForLinks()
        {
            if (DisallowEmptyListLinks || mCollection == null)
            {
                return false;
            }
            if (Items.Count > 0 || (mItems != null && mItems.Count > 0) || FilterItems != null)
            {
                return false;
            }
            if (!SystemSupportsObject)
            {
                return true;
            }
            IAFList list = mCollection as IAFList;
            if (!ValidEmptyListContext(this, list, AFContext, false))
            {
                return false;
            }
            return ValidEmptyList(list) || list.Parent != null;
        }

        private bool MenuReadOnly
        {
            get
            {
                AFMenu menu = ContextMenuStrip as AFMenu;
                return ReadOnly || IsSecurityReadOnly || (menu != null && menu.ReadOnly);
            }
        }

        /// <summary>
        /// Shows, for an empty list, the links to the menu commands that add to it (or a text why
        /// nothing can be added).
        /// </summary>
        private void CheckLinkButtons()
        {
            try
            {
                bool validEmptyList = ValidEmptyListForLinks();

                RemoveEmptyListLinks();

                bool isReadOnly = ReadOnly || IsSecurityReadOnly;
                bool helpVisible = false;
                if (validEmptyList && !isReadOnly && SystemSupportsObject)
                {
                    helpVisible = AddEmptyListLinks();
                }

                bool linksAdded = mAddedLinks != null && mAddedLinks.Count > 0;
                linkMore.Visible = false;
                labelHelp.Visible = validEmptyList && helpVisible && linksAdded;

                if (validEmptyList && !linksAdded)
                {
                    IAFList list = mCollection as IAFList;
                    string message = null;
                    if (!SystemSupportsObject)
                    {
                        message = EmptyListAction.GetNotSupportedHelpText(list != null ? list.ItemIdentity : mCollectionIdentity);
                    }
                    else if (isReadOnly || ValidCaseList(AFContext, list))
                    {
                        message = EmptyListAction.GetReadOnlyHelpText(CollectionParent, mCollection, AFFilter, null);
                    }
                    if (!string.IsNullOrEmpty(message))
                    {
                        labelHelp.Text = message;
                        labelHelp.Visible = true;
                        SetLabelHelpLocation(GetLinkTop());
                        CheckLabelHelpSize(false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the help text and one link per menu command that adds to the empty list; returns
        /// whether the help text is shown.
        /// </summary>
        private bool AddEmptyListLinks()
        {
            if (mAddedLinks == null)
            {
                mAddedLinks = new List<LinkLabel>();
            }

            IAFList list = mCollection as IAFList;
            if (list == null)
            {
                return false;
            }

            EmptyListAction action = EmptyListAction.GetEmptyListAction(list.ItemIdentity);
            if (action == null)
            {
                labelHelp.Visible = false;
                return false;
            }

            int top = GetLinkTop();
            bool helpVisible = false;
            if (!string.IsNullOrEmpty(action.HelpText))
            {
                labelHelp.ForeColor = SystemColors.GrayText;
                labelHelp.BackColor = Color.Transparent;
                labelHelp.Text = action.HelpText;
                labelHelp.Visible = true;
                CheckLabelHelpSize(false);
                top = SetLabelHelpLocation(top);
                helpVisible = true;
            }

            AFMenu menu = ContextMenuStrip as AFMenu;
            List<ToolStripMenuItem> commands = action.AllowableMenuCommands(list.Parent, list, AFContext, AFFilter, list.Parent, AFPath, MenuReadOnly, menu, null);
            if (commands == null || commands.Count == 0)
            {
                labelHelp.Visible = false;
                return false;
            }

            foreach (ToolStripMenuItem command in commands)
            {
                if (command == null || string.IsNullOrEmpty(command.Text) || command.MergeIndex <= 0)
                {
                    continue;
                }
                LinkLabel link = new LinkLabel();
                link.Tag = command.MergeIndex;
                link.Name = string.Format(CultureInfo.InvariantCulture, "LINK{0}", top);
                link.TabIndex = top;
                link.TabStop = true;
                link.AutoSize = true;
                link.Margin = linkMore.Margin;
                AFGridViewBase.SetUpLink(this, link, AFMenu.StripHotKey(command.Text), toolTip, command.ToolTipText, new Point(20, top), null);
                link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_Click);
                mAddedLinks.Add(link);
                top += link.Height + link.Margin.Top + link.Margin.Bottom;
            }
            return helpVisible;
        }

        /// <summary>Removes the links of an empty list.</summary>
        private void RemoveEmptyListLinks()
        {
            if (mAddedLinks == null || mAddedLinks.Count == 0)
            {
                return;
            }
            foreach (LinkLabel link in mAddedLinks)
            {
                if (link == null)
                {
                    continue;
                }
                link.LinkClicked -= new LinkLabelLinkClickedEventHandler(link_Click);
                try
                {
                    Controls.Remove(link);
                    link.Dispose();
                }
                catch (Exception)
                {
                }
            }
            mAddedLinks.Clear();
        }

        private int SetLabelHelpLocation(int top)
        {
            if (top < 0)
            {
                top = 0;
            }
            top += labelHelp.Margin.Top;
            labelHelp.Location = new Point(20, top);
            return top + labelHelp.Height + labelHelp.Margin.Top + labelHelp.Margin.Bottom;
        }

        private void CheckLabelHelpSize(bool updateLinkLocations)
        {
            try
            {
                if (!labelHelp.Visible)
                {
                    return;
                }
                Size size = new Size(Math.Max(ClientSize.Width - (labelHelp.Left * 2), 40), ClientSize.Height);
                Size desired = TextRenderer.MeasureText(labelHelp.Text, labelHelp.Font, size, TextFormatFlags.WordBreak);
                labelHelp.AutoSize = false;
                labelHelp.Size = labelHelp.GetPreferredSize(desired);
                if (updateLinkLocations && mAddedLinks != null)
                {
                    int top = labelHelp.Bottom + labelHelp.Margin.Bottom;
                    foreach (LinkLabel link in mAddedLinks)
                    {
                        if (link != null && link.Visible)
                        {
                            link.Top = top + link.Margin.Top;
                            top = link.Bottom + link.Margin.Bottom;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A link of an empty list: "more" opens the context menu, the others run their command on
        /// the collection.
        /// </summary>
        private void link_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel link = sender as LinkLabel;
            if (link == null)
            {
                return;
            }
            try
            {
                if (object.Equals(link, linkMore))
                {
                    if (ContextMenuStrip != null && !ContextMenuStrip.Visible)
                    {
                        ContextMenuStrip.Show(this, new Point(linkMore.Left, linkMore.Bottom + 2));
                    }
                    return;
                }
                if (!(link.Tag is int))
                {
                    return;
                }

                AFMenu.MenuCommand command = (AFMenu.MenuCommand)(int)link.Tag;
                IAFList list = mCollection as IAFList;
                object owner = list != null && list.Parent != null ? list.Parent : CollectionParent;
                try
                {
                    Cursor = Cursors.WaitCursor;
                    object created = AFOperations.PerformCommand(this, command, mCollection, AFContext, AFFilter, AFPath, owner, true, ReadOnly);
                    if (created != null && !(created is bool))
                    {
                        MenuItemSelection = created;
                    }
                }
                finally
                {
                    Cursor = Cursors.Default;
                    CheckTheLinksButtons = true;
                    if (!ContainsFocus)
                    {
                        Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex.Message);
            }
        }

        #endregion
    }
}
