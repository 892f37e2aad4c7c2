using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The rows of the grid: adding and numbering them, the highlighted selection, the saved
    /// selection and open rows that survive a rebuild, row paths and the scroll ranges.
    /// </summary>
    public partial class AFGridViewBase
    {
        private const char kcPathSeparator = '\\';
        private HybridDictionary mSavedFilterSelection;

        #region adding and clearing

        /// <summary>Appends a row to the rows shown (the group rows while grouping); returns its index.</summary>
        protected int AddRow(AFGridViewRow row)
        {
            if (row == null)
                return -1;
            AFGridViewRows rows = Rows;
            int index = rows.Add(row);
            row.RowIndex = index;
            mRowWasAdded = true;
            return index;
        }

        /// <summary>Appends a group row (a category, template, layer...) that child rows are added to.</summary>
        protected AFGridViewGroupRow AddGroupRow(string name, object tag, int shift)
        {
            return AddGroupRow(name, tag, shift, null);
        }

        /// <summary>Appends a group row whose children a search loads, page by page, when it is opened.</summary>
        protected AFGridViewGroupRow AddGroupRow(string name, object tag, int shift, AFBaseSearchCriteria searchCriteria)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            AFGridViewGroupRow groupRow = new AFGridViewGroupRow(this);
            groupRow.GridView = this;
            groupRow.Value = name;
            groupRow.Tag = tag;
            groupRow.Height = RowHeight;
            groupRow.Width = shift;
            groupRow.RowHeaderVisible = RowHeaderVisible;
            groupRow.BaseSearchCriteria = searchCriteria;
            groupRow.ItemsOpened = true;
            AddRow(groupRow);
            if (tag != null)
                AddObjectEvent(tag);
            return groupRow;
        }

        /// <summary>Empties the cell of the row before it is filled.</summary>
        protected void InitializeCellsValue(AFGridViewRow row, int index)
        {
            InitializeCellsValue(row, index, null);
        }

        protected void SetTextCell(AFGridViewRow row, int index, string text)
        {
            SetTextCell(row, index, text, true);
        }

        protected void SetDateCell(AFGridViewRow row, int index, DateTime date)
        {
            SetDateCell(row, index, date, true);
        }

        /// <summary>
        /// Fills a row of the sample grid shown in a forms designer with a name and a number.
        /// </summary>
        protected void InitializeRow(AFGridViewRow row, string name, bool readOnly, ref int lastIndex)
        {
            if (row == null)
                return;
            IntializeRow(row, name);
            row.RowIndex = lastIndex++;
            row.ReadOnly = readOnly;
            if (row.Cells != null)
            {
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    AFGridViewCellBase cell = row.Cells[i];
                    if (cell == null)
                        continue;
                    if (i <= Columns.LastBitmapColumnIndex)
                        cell.Value = string.Empty;
                    else if (i == Columns.LastBitmapColumnIndex + 1)
                        cell.Value = name;
                    else
                        cell.Value = lastIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    cell.ReadOnly = readOnly;
                }
            }
        }

        /// <summary>Numbers the shown rows by their position, which the cells and lookups use.</summary>
        protected void SetRowIndexes()
        {
            AFGridViewRows rows = Rows;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null)
                    row.RowIndex = i;
            }
            UpdateScrollbars = true;
        }

        /// <summary>
        /// Removes all rows (and the change events of their objects) and all columns, so the grid can
        /// show another collection.
        /// </summary>
        protected void ClearAllRowsAndColumns()
        {
            mHighlightedRows.Clear();
            mCurrentSelection = null;
            mPriorSelection = null;
            mNewlyAddedRow = null;
            ClearRowsAndEvents(mRows);
            ClearRowsAndEvents(mGroupRows);
            if (mFilterRows != null)
                mFilterRows.Clear();
            Columns.Clear();
            Columns.LastBitmapColumnIndex = -1;
            Columns.FixedSizedColumnIndex = -1;
            mViewableColumns.Clear();
            mInitialSortIndex = -1;
            mVisibilityExemptColumnIndex = -1;
            mQualityColumnIndex = -1;
            mSecondarySortColumn = -1;
            mContainsChildren = false;
            if (mStartingPageIndexes != null)
                mStartingPageIndexes.Clear();
        }

        /// <summary>The total height of the rows that are shown.</summary>
        protected int TotalRowHeight()
        {
            int height = 0;
            AFGridViewRows rows = Rows;
            if (rows == null)
                return 0;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null && IsVisible(row))
                    height += row.Height;
            }
            return height;
        }

        /// <summary>The total width of the shown columns, with the indentation left of them.</summary>
        private int TotalColumnWidth()
        {
            int width = ShiftWidth;
            AFGridViewColumns columns = Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                AFGridViewColumn column = columns[i];
                if (column != null && IsVisible(column))
                    width += column.Width;
            }
            return width;
        }

        /// <summary>Sets the horizontal range to the width of the columns; the bar hides when they fit.</summary>
        protected void RecalculateHorizontalScroll(bool resizing)
        {
            if (scrHorizontal == null)
                return;
            int visibleWidth = ClientRectangle.Width - VerticalScrollWidth;
            int totalWidth = TotalColumnWidth() + kiExtraScrollMargin;
            if (totalWidth <= visibleWidth || visibleWidth <= 0)
            {
                HorizontalScrollValue = 0;
                scrHorizontal.Visible = false;
                return;
            }
            scrHorizontal.Minimum = 0;
            scrHorizontal.Maximum = totalWidth;
            scrHorizontal.LargeChange = Math.Max(1, visibleWidth);
            scrHorizontal.SmallChange = Math.Max(1, kiDefaultColumnWidth / 4);
            if (HorizontalScrollValue > totalWidth - visibleWidth)
                HorizontalScrollValue = totalWidth - visibleWidth;
        }

        /// <summary>Sets the vertical range to the height of the rows; the bar hides when they fit.</summary>
        protected void RecalculateVerticalScroll(bool resizing)
        {
            if (scrVertical == null)
                return;
            int visibleHeight = ClientRectangle.Height - HeaderHeight - HorizontalScrollHeight;
            int totalHeight = TotalRowHeight() + kiExtraScrollMargin;
            if (totalHeight <= visibleHeight || visibleHeight <= 0)
            {
                VerticalScrollValue = 0;
                scrVertical.Visible = false;
                return;
            }
            scrVertical.Minimum = 0;
            scrVertical.Maximum = totalHeight;
            scrVertical.LargeChange = Math.Max(1, visibleHeight);
            scrVertical.SmallChange = Math.Max(1, RowHeight);
            if (VerticalScrollValue > totalHeight - visibleHeight)
                VerticalScrollValue = totalHeight - visibleHeight;
        }

        /// <summary>Repaints the whole grid from any thread, unless a batch of changes is under way.</summary>
        protected void MyInvalidate()
        {
            if (!DisablePaint)
                SafeInvalidate(false);
        }

        /// <summary>Repaints the area of the grid.</summary>
        protected void MyInvalidate(Rectangle rect)
        {
            if (DisablePaint || IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => Invalidate(rect)));
            else
                Invalidate(rect);
        }

        #endregion

        #region highlighted rows

        /// <summary>The highlighted rows in the order they are shown.</summary>
        protected AFGridViewRows AllHighlightedRows()
        {
            AFGridViewRows result = new AFGridViewRows();
            AFGridViewRows rows = Rows;
            if (rows == null)
                return result;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null && (row.Highlighted || mHighlightedRows.Contains(row)))
                    result.Add(row);
            }
            return result;
        }

        /// <summary>The number of highlighted rows.</summary>
        protected int HighlightedRowCount
        {
            get { return mHighlightedRows == null ? 0 : mHighlightedRows.Count; }
        }

        /// <summary>Whether the row at the index is highlighted.</summary>
        protected bool RowSelected(int rowIndex)
        {
            if (!ValidRow(rowIndex))
                return false;
            AFGridViewRow row = Rows[rowIndex];
            return row != null && (row.Highlighted || mHighlightedRows.Contains(row));
        }

        /// <summary>The indexes of the highlighted rows.</summary>
        protected ArrayList SelectedRowIndexes()
        {
            ArrayList indexes = new ArrayList();
            foreach (AFGridViewRow row in AllHighlightedRows())
                indexes.Add(row.RowIndex);
            return indexes;
        }

        /// <summary>Whether the highlighted row is the first row that can be selected.</summary>
        protected bool FirstRowSelected()
        {
            int first = FindFirstSelectableRowIndex(-1, false);
            return first >= 0 && RowSelected(first);
        }

        /// <summary>Whether the highlighted row is the last row that can be selected.</summary>
        protected bool LastRowSelected()
        {
            int last = FindLastSelectableRowIndex(-1, false);
            return last >= 0 && RowSelected(last);
        }

        /// <summary>
        /// The objects of the highlighted rows: the one object when a single row is highlighted, an
        /// array of them for several, null for none. Group rows count only with
        /// <paramref name="includeGroups"/>.
        /// </summary>
        protected object SelectedObjects(bool includeGroups)
        {
            AFGridViewRows rows;
            return SelectedObjects(includeGroups, out rows);
        }

        protected object SelectedObjects(bool includeGroups, out AFGridViewRows selectedRows)
        {
            IList objects;
            selectedRows = SelectionRows(includeGroups, out objects);
            if (objects == null || objects.Count == 0)
                return null;
            if (objects.Count == 1)
                return objects[0];
            object[] array = new object[objects.Count];
            objects.CopyTo(array, 0);
            return array;
        }

        /// <summary>The highlighted rows that stand for objects, and those objects.</summary>
        protected AFGridViewRows SelectionRows(bool includeGroups, out IList objects)
        {
            AFGridViewRows selected = new AFGridViewRows();
            ArrayList tags = new ArrayList();
            foreach (AFGridViewRow row in AllHighlightedRows())
            {
                if (row.IsPageRow || (row.IsGroupRow && !includeGroups))
                    continue;
                object tag = row.Tag;
                if (tag == null)
                    continue;
                selected.Add(row);
                tags.Add(tag);
            }
            if (tags.Count == 0 && CurrentSelection != null && ValidRow(CurrentSelection.RowIndex))
            {
                AFGridViewRow row = Rows[CurrentSelection.RowIndex];
                if (row != null && row.Tag != null && !row.IsPageRow && (!row.IsGroupRow || includeGroups))
                {
                    selected.Add(row);
                    tags.Add(row.Tag);
                }
            }
            objects = tags;
            return selected;
        }

        /// <summary>
        /// The highlighted objects that belong directly to <paramref name="parent"/> (rows of child
        /// objects of an opened row are left out), for copying a selection within its owner.
        /// </summary>
        protected AFGridViewRows SelectionRows(bool includeGroups, out IList objects, object parent, bool directChildrenOnly)
        {
            AFGridViewRows rows = SelectionRows(includeGroups, out objects);
            if (!directChildrenOnly || parent == null || rows.Count == 0)
                return rows;
            AFGridViewRows direct = new AFGridViewRows();
            ArrayList tags = new ArrayList();
            foreach (AFGridViewRow row in rows)
            {
                AFGridViewRow parentRow = row.ParentRow;
                while (parentRow != null && parentRow.IsGroupRow)
                    parentRow = parentRow.ParentRow;
                if (parentRow == null || Equals(parentRow.Tag, parent))
                {
                    direct.Add(row);
                    tags.Add(row.Tag);
                }
            }
            objects = tags;
            return direct;
        }

        /// <summary>
        /// The objects of the given type in the highlighted rows; <paramref name="ignoreCacheOnUpdateValues"/>
        /// gets one flag per object telling whether the row shows a value still being read.
        /// </summary>
        internal ArrayList HighlightedRows(Type type, ref List<bool> ignoreCacheOnUpdateValues)
        {
            ArrayList result = new ArrayList();
            foreach (AFGridViewRow row in AllHighlightedRows())
            {
                object tag = row.Tag;
                if (tag == null || (type != null && !type.IsInstanceOfType(tag)))
                    continue;
                result.Add(tag);
                if (ignoreCacheOnUpdateValues != null)
                    ignoreCacheOnUpdateValues.Add(tag is AFAttribute && IsWaitingException(GetAFValue((AFAttribute)tag)));
            }
            return result;
        }

        internal ArrayList HighlightedRows(Type type)
        {
            List<bool> flags = null;
            return HighlightedRows(type, ref flags);
        }

        /// <summary>The objects of the given type in row order; only the highlighted ones when asked.</summary>
        internal List<object> GetTagsInRowOrder(Type type, bool highlightedOnly)
        {
            List<object> tags = new List<object>();
            AFGridViewRows rows = Rows;
            if (rows == null)
                return tags;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row == null || row.Tag == null || row.IsGroupRow || row.IsPageRow)
                    continue;
                if (highlightedOnly && !RowSelected(i))
                    continue;
                if (type == null || type.IsInstanceOfType(row.Tag))
                    tags.Add(row.Tag);
            }
            return tags;
        }

        /// <summary>Whether a highlighted row is read-only (inherited or locked).</summary>
        internal bool ReadOnlyHighligtedRowsExist()
        {
            foreach (AFGridViewRow row in AllHighlightedRows())
                if (row.ReadOnly)
                    return true;
            return false;
        }

        /// <summary>Whether a highlighted row of the given kind of object is read-only.</summary>
        protected bool ReadOnlyHighligtedRowsExist(AFIdentity identity)
        {
            foreach (AFGridViewRow row in AllHighlightedRows())
                if (row.ReadOnly && (identity == AFIdentity.None || AFHelper.GetIdentity(row.Tag) == identity))
                    return true;
            return false;
        }

        /// <summary>
        /// The highlighted elements (or event frames) and, at the same positions in
        /// <paramref name="parents"/>, the object each is linked to: the object of the parent row, or
        /// the collection's owner for a top row. These are the links a delete of references removes.
        /// </summary>
        protected ArrayList DeleteLinkSelectionRows(out ArrayList parents)
        {
            ArrayList children = new ArrayList();
            parents = new ArrayList();
            foreach (AFGridViewRow row in AllHighlightedRows())
            {
                if (row.IsGroupRow || row.IsPageRow || !(row.Tag is AFBaseElement))
                    continue;
                AFGridViewRow parentRow = row.ParentRow;
                while (parentRow != null && parentRow.IsGroupRow)
                    parentRow = parentRow.ParentRow;
                object parent = parentRow != null ? parentRow.Tag : (CollectionParent ?? (AFValid(AFList) ? (object)AFList.Parent ?? AFList.Database : null));
                if (parent == null)
                    continue;
                children.Add(row.Tag);
                parents.Add(parent);
            }
            return children;
        }

        #endregion

        #region finding rows

        /// <summary>Whether the page row is the first or the last row of its level.</summary>
        protected bool IsFirstOrLastRow(AFGridViewPageRow pageRow)
        {
            if (pageRow == null)
                return false;
            AFGridViewRows siblings = pageRow.ParentRow != null ? pageRow.ParentRow.Rows : null;
            if (siblings == null || siblings.Count == 0)
            {
                AFGridViewRows rows = Rows;
                return rows.Count > 0 && (ReferenceEquals(rows[0], pageRow) || ReferenceEquals(rows[rows.Count - 1], pageRow));
            }
            return ReferenceEquals(siblings[0], pageRow) || ReferenceEquals(siblings[siblings.Count - 1], pageRow);
        }

        private bool IsSelectableRow(AFGridViewRow row, int columnIndex)
        {
            if (row == null || !IsVisible(row) || !row.Selectable)
                return false;
            if (columnIndex >= 0 && row.Cells != null && columnIndex < row.Cells.Count)
            {
                AFGridViewCellBase cell = row.Cells[columnIndex];
                if (cell != null && !cell.Selectable)
                    return false;
            }
            return true;
        }

        /// <summary>The first shown row that can be selected (in the column, when one is given); -1 for none.</summary>
        protected int FindFirstSelectableRowIndex(int columnIndex, bool includePageRows)
        {
            AFGridViewRows rows = Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if ((includePageRows || !row.IsPageRow) && IsSelectableRow(row, columnIndex))
                    return i;
            }
            return -1;
        }

        /// <summary>The last shown row that can be selected; -1 for none.</summary>
        protected int FindLastSelectableRowIndex(int columnIndex, bool includePageRows)
        {
            AFGridViewRows rows = Rows;
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                AFGridViewRow row = rows[i];
                if ((includePageRows || !row.IsPageRow) && IsSelectableRow(row, columnIndex))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The first row in the visible window (with <paramref name="highlightedOnly"/> the first
        /// highlighted one there, else the current row).
        /// </summary>
        protected int FindFirstVisibleRowIndex(bool highlightedOnly)
        {
            Rectangle area = ScrollableArea();
            AFGridViewRows rows = Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row == null || !IsVisible(row))
                    continue;
                int top = RowStart(i);
                if (top + row.Height <= area.Top || top >= area.Bottom)
                    continue;
                if (!highlightedOnly || RowSelected(i))
                    return i;
            }
            return CurrentSelection != null ? CurrentSelection.RowIndex : -1;
        }

        /// <summary>The last row in the visible window (with <paramref name="highlightedOnly"/> the last highlighted one there).</summary>
        protected int FindLastVisibleRowIndex(bool highlightedOnly)
        {
            Rectangle area = ScrollableArea();
            AFGridViewRows rows = Rows;
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                AFGridViewRow row = rows[i];
                if (row == null || !IsVisible(row))
                    continue;
                int top = RowStart(i);
                if (top + row.Height <= area.Top || top >= area.Bottom)
                    continue;
                if (!highlightedOnly || RowSelected(i))
                    return i;
            }
            return CurrentSelection != null ? CurrentSelection.RowIndex : -1;
        }

        /// <summary>The objects of the rows a filter left, standing in for the selection.</summary>
        protected IList GetFilterRowsCollection()
        {
            ArrayList tags = new ArrayList();
            AFGridViewRows rows = FilterRows;
            if (rows == null)
                return tags;
            foreach (AFGridViewRow row in rows)
                if (row != null && row.Tag != null && !row.IsGroupRow && !row.IsPageRow && row.Visible)
                    tags.Add(row.Tag);
            return tags;
        }

        /// <summary>Shows the new name of the object of group rows (a renamed category, template...), and a category's
        /// name and description in its own row; its other rows are redrawn (updating them again comes back here).</summary>
        protected void UpdateGroupRows(object inObj, ArrayList rowIndexes)
        {
            if (inObj == null)
                return;
            if (rowIndexes == null)
                rowIndexes = FindTagRowIndex(inObj);
            if (rowIndexes == null)
                return;
            string name = AFHelper.GetName(inObj);
            foreach (int index in rowIndexes)
            {
                if (!ValidRow(index))
                    continue;
                AFGridViewRow row = Rows[index];
                if (row == null)
                    continue;
                if (row.IsGroupRow)
                {
                    if (!string.IsNullOrEmpty(name))
                        row.Value = name;
                }
                else if (inObj is AFCategory)
                {
                    SetTextCell(row, 0, name, true);
                    SetTextCell(row, 1, ((AFCategory)inObj).Description, true);
                }
                InvalidateRow(index);
            }
        }

        #endregion

        #region row paths

        /// <summary>The path of the row: the names of its object and of the objects of its parent rows, joined by '\'.</summary>
        protected string GetPath(AFGridViewRow row, bool includeGroupRows)
        {
            if (row == null)
                return string.Empty;
            List<string> names = new List<string>();
            for (AFGridViewRow current = row; current != null; current = current.ParentRow)
            {
                if (current.IsGroupRow && !includeGroupRows)
                    continue;
                object tag = current.Tag;
                string name = tag != null ? tag.ToString() : current.ToString();
                names.Insert(0, name ?? string.Empty);
            }
            return kcPathSeparator + string.Join(kcPathSeparator.ToString(), names.ToArray());
        }

        /// <summary>The path the selection is remembered by; group rows are remembered apart.</summary>
        protected string RowPath(AFGridViewRow row)
        {
            return GetPath(row, false);
        }

        /// <summary>The names of a row path, from the top row down.</summary>
        protected static string[] ParseRowPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return new string[0];
            return path.TrimStart(kcPathSeparator).Split(kcPathSeparator);
        }

        /// <summary>The path of a child of the row with the path.</summary>
        protected static string AppendToPath(string path, string name)
        {
            if (string.IsNullOrEmpty(path))
                return kcPathSeparator + name;
            return path.TrimEnd(kcPathSeparator) + kcPathSeparator + name;
        }

        #endregion

        #region saved selection

        /// <summary>
        /// Remembers the current cell, the highlighted objects, the open rows and the sort, so they can
        /// be restored by RestoreSelectedState after the rows are rebuilt. Nested calls are counted;
        /// the outermost one saves unless <paramref name="forceSave"/> asks for a new snapshot.
        /// </summary>
        protected void SaveSelectedState(bool forceSave)
        {
            if (IgnoreRestoreSelectedState && SaveSelectedStateNesting > 0 && !forceSave)
                return;
            SaveSelectedStateNesting++;
            if (SaveSelectedStateNesting > 1 && !forceSave)
                return;

            IGridCellBase current = CurrentSelection;
            if (current != null)
            {
                mSavedCurrentSelection = new RestoreCell(current.ColumnIndex, current.RowIndex);
                mSavedCurrentSelection.Tag = current.Tag;
            }
            else
            {
                mSavedCurrentSelection = null;
            }

            ArrayList items = new ArrayList();
            foreach (AFGridViewRow row in AllHighlightedRows())
                if (row.Tag != null && !row.IsPageRow)
                    items.Add(row.Tag);
            mSelectedItems = items.Count > 0 ? items : null;

            SaveExpandedRows();
            if (Columns != null && Columns.Count > 0)
                SaveSortInformation();
        }

        /// <summary>Remembers the objects (or group names) of the open rows.</summary>
        protected void SaveExpandedRows()
        {
            if (ExpandedSaveInProgress)
                return;
            ExpandedSaveInProgress = true;
            try
            {
                if (mExpandedRows == null)
                    mExpandedRows = new HybridDictionary();
                AFGridViewRows rows = Rows;
                if (rows == null)
                    return;
                for (int i = 0; i < rows.Count; i++)
                {
                    AFGridViewRow row = rows[i];
                    if (row == null || !row.ItemsOpened || row.Rows == null || row.Rows.Count == 0)
                        continue;
                    object key = ExpandedRowKey(row);
                    if (key != null && !mExpandedRows.Contains(key))
                        mExpandedRows[key] = null;
                }
                SavedExpandedRowCount = mExpandedRows.Count;
            }
            finally
            {
                ExpandedSaveInProgress = false;
            }
        }

        private static object ExpandedRowKey(AFGridViewRow row)
        {
            if (row.IsGroupRow)
                return row.Tag ?? (object)row.ToString();
            return row.Tag;
        }

        /// <summary>Opens the rows whose objects were open before; those found are taken out of the list.</summary>
        protected void RestoreExpandedRows(ref HybridDictionary expandedRows)
        {
            if (expandedRows == null || expandedRows.Count == 0)
                return;
            AFGridViewRows rows = Rows;
            if (rows == null)
                return;
            ArrayList found = new ArrayList();
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row == null)
                    continue;
                object key = ExpandedRowKey(row);
                if (key == null || !expandedRows.Contains(key))
                    continue;
                if (!row.ItemsOpened || (row.HasChildren && (row.Rows == null || row.Rows.Count == 0)))
                    ToggleItemsOpened(row, true);
                found.Add(key);
            }
            foreach (object key in found)
                expandedRows.Remove(key);
        }

        /// <summary>Remembers the highlighted objects before a filter changes the shown rows.</summary>
        protected void SaveSelectedFilterState()
        {
            mSavedFilterSelection = new HybridDictionary();
            foreach (AFGridViewRow row in AllHighlightedRows())
                if (row.Tag != null && !mSavedFilterSelection.Contains(row.Tag))
                    mSavedFilterSelection[row.Tag] = null;
        }

        /// <summary>Highlights the rows of the objects that were highlighted before the filter changed.</summary>
        protected void RestoreSelectedFilterState()
        {
            HybridDictionary saved = mSavedFilterSelection;
            mSavedFilterSelection = null;
            if (saved == null || saved.Count == 0)
                return;
            ClearHighlightedRows(false);
            AFGridViewRows rows = Rows;
            int firstIndex = -1;
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null && row.Tag != null && saved.Contains(row.Tag))
                {
                    HighlightRow(i, true);
                    if (firstIndex < 0)
                        firstIndex = i;
                }
            }
            if (firstIndex >= 0)
            {
                IGridCellBase cell = GetCell(NormalizeColumnIndex(CurrentSelection != null ? CurrentSelection.ColumnIndex : -1), firstIndex);
                if (cell != null)
                    SetTheCurrentSelection(cell);
            }
        }

        /// <summary>After the columns were rebuilt, the selection goes back to the named column.</summary>
        protected void ReplaceColumnRestoreState(string columnName)
        {
            int columnIndex = FindColumnIndex(columnName);
            if (columnIndex < 0 || !VisibleColumn(columnIndex))
                return;
            if (mSavedCurrentSelection != null)
                mSavedCurrentSelection.ColumnIndex = columnIndex;
            if (CurrentSelection != null && ValidRow(CurrentSelection.RowIndex))
            {
                IGridCellBase cell = GetCell(columnIndex, CurrentSelection.RowIndex);
                if (cell != null)
                    SetTheCurrentSelection(cell);
            }
        }

        #endregion

        #region paging of collections

        /// <summary>The index of the first item shown of a paged collection.</summary>
        protected int GetStartingIndex(IAFList list)
        {
            int index;
            if (list != null && mStartingPageIndexes != null && mStartingPageIndexes.TryGetValue(list, out index))
                return index;
            return 0;
        }

        /// <summary>Remembers the index of the first item shown of a paged collection.</summary>
        protected void AddStartingIndex(IAFList list, int startingIndex)
        {
            if (list == null)
                return;
            if (mStartingPageIndexes == null)
                mStartingPageIndexes = new Dictionary<IAFList, int>();
            mStartingPageIndexes[list] = Math.Max(0, startingIndex);
        }

        #endregion
    
        #region Helpers of the first-commit callers

        /// <summary>
        /// The option of the grid's simple search in the terms of the AF SDK pattern conversion.
        /// </summary>
        internal static OSIsoft.AF.Search.AFSearchTextOption ToSearchTextOption(AFUITextSearchOption option)
        {
            switch (option)
            {
                case AFUITextSearchOption.ExactMatch:
                    return OSIsoft.AF.Search.AFSearchTextOption.ExactMatch;
                case AFUITextSearchOption.StartsWith:
                    return OSIsoft.AF.Search.AFSearchTextOption.StartsWith;
                case AFUITextSearchOption.EndsWith:
                    return OSIsoft.AF.Search.AFSearchTextOption.EndsWith;
                default:
                    return OSIsoft.AF.Search.AFSearchTextOption.Contains;
            }
        }

        /// <summary>Whether a highlighted row showing an object of the type (any type when null) is read-only.</summary>
        protected bool ReadOnlyHighligtedRowsExist(Type type)
        {
            foreach (AFGridViewRow row in AllHighlightedRows())
            {
                if (row.ReadOnly && (type == null || (row.Tag != null && type.IsInstanceOfType(row.Tag))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Adds a top row for an element (its parents are checked when asked).</summary>
        protected AFGridViewRow AddRow(AFElement element, bool checkParents)
        {
            return AddRow(element, checkParents, null);
        }

        /// <summary>
        /// The attribute of the element (at any depth of child attributes) with the ID; null when
        /// it has none.
        /// </summary>
        protected AFAttribute FindAttribute(AFElement element, Guid id)
        {
            if (element == null || id == Guid.Empty)
            {
                return null;
            }
            try
            {
                return FindAttribute(element.Attributes, id, 0);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static AFAttribute FindAttribute(AFAttributes attributes, Guid id, int depth)
        {
            if (attributes == null || depth > 64)
            {
                return null;
            }
            foreach (AFAttribute attribute in attributes)
            {
                if (attribute == null)
                {
                    continue;
                }
                if (attribute.ID == id)
                {
                    return attribute;
                }
                if (attribute.HasChildren)
                {
                    AFAttribute child = FindAttribute(attribute.Attributes, id, depth + 1);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        #endregion
}
}
