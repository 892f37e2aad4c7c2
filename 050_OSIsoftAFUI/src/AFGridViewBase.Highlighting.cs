/*
 * Tracks which grid cell is current and which rows and columns are highlighted, and also handles
 * focus, dirty state, cancelling in-place edits and data-reference plug-ins for the cell being
 * edited. Selection goes through the CurrentSelection setter, which commits pending edits, moves
 * the Selected flag, refreshes the editing control, adds the row to the highlighted set, saves the
 * selection for a later restore and raises automation notifications. A highlighted row is recorded
 * twice: as the Highlighted flag on the row and as a key in mHighlightedRows. The add, remove,
 * toggle and clear methods update both and raise SelectionChanged when a row's flag actually
 * changes. Methods named Automation... run the same operations on the control's thread through
 * Invoke and swallow any exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Collections.Specialized;
using System.Collections;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, System.Windows.Automation.Provider.IRawElementProviderFragmentRoot, System.Windows.Automation.Provider.IRawElementProviderFragment, System.Windows.Automation.Provider.IRawElementProviderSimple, System.Windows.Automation.Provider.ISelectionProvider, System.Windows.Automation.Provider.ITableProvider, System.Windows.Automation.Provider.IGridProvider
    {
        /// <summary>
        /// Reads CurrentSelection from any thread. Off the UI thread it calls itself again through
        /// Invoke, and that nested call takes the else branch. It returns null when no window
        /// handle exists yet, and also when any exception is thrown, since every exception is
        /// swallowed.
        /// </summary>
        internal IGridCellBase AutomationCurrentSelection()
        {
            IGridCellBase currentSelection = null;

            try
            {
                if (this.InvokeRequired)
                {
                    // Invoke needs a window handle to marshal onto, so without one the method
                    // gives up and returns null instead of calling Invoke.
                    if (!IsHandleCreated)
                    {
                        return null;
                    }

                    // Invoke blocks until the delegate has run on the UI thread, so the captured
                    // currentSelection is already assigned when the return below reads it.
                    this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        currentSelection = AutomationCurrentSelection();
                    }));
                }
                else
                {
                    currentSelection = CurrentSelection;
                }
            }
            catch (Exception) { }

            return currentSelection;
        }

        /// <summary>
        /// Get/Set current selected cell.
        /// </summary>
        protected IGridCellBase CurrentSelection
        {
            get
            {
                return mCurrentSelection;
            }
            set
            {
                // Nothing happens unless CommitChanges succeeds. A failed commit leaves the old
                // selection, its Selected flag, the highlighted rows and the saved item exactly as
                // they were.
                if (CommitChanges())
                {
                    // Assigning the cell that is already current still runs the refresh,
                    // highlight, save and focus steps. It skips deselecting the old cell and the
                    // automation selection-changed call, and bSame is passed on to
                    // UpdateGridControl and CheckAutomationFocusChange.
                    bool bSame = mCurrentSelection == value;
                    if (!bSame)
                    {
                        this.LastOperationWasCopy = false;

                        if (mCurrentSelection != null)
                        {
                            mCurrentSelection.Selected = false;
                        }
                    }

                    mCurrentSelection = value;

                    // While the right mouse button is held, UpdateGridControl isn't called, so the
                    // editing control isn't moved to the new cell.
                    if (!RightButtonPressed)
                    {
                        UpdateGridControl(mCurrentSelection as AFGridViewCell, bSame, false, false);
                    }

                    if (mCurrentSelection != null)
                    {
                        // A cell that CellBaseSelectable rejects still becomes CurrentSelection
                        // and its row is still added to the highlighted rows; only its Selected
                        // flag stays false.
                        if (CellBaseSelectable(mCurrentSelection))
                        {
                            mCurrentSelection.Selected = true;
                        }

                        // The row is highlighted and invalidated through the visible-only
                        // overload, so a row for which IsVisible is false isn't added.
                        AddHighlightedRow(mCurrentSelection.RowIndex, true);
                    }

                    // Passing false stores the column, row path and group text but keeps the last
                    // saved collection identity.
                    SaveSelectedItem(false);

                    if (!bSame && mCurrentSelection is AFGridViewCell)
                    {
                        (mCurrentSelection as AFGridViewCell).CheckAutomationSelectionChanged();
                    }

                    CheckAutomationFocusChange(!bSame);
                }
            }
        }

        /// <summary>
        /// Resets the restore state. A column index of -1, a null item and AFIdentity.None together
        /// mean no selection is saved.
        /// </summary>
        public void ClearSavedSelectedItem()
        {
            LastSelectedItemColumnIndex = -1;
            LastSelectedItem = null;
            LastCollectionIdentity = AFIdentity.None;
        }

        /// <summary>
        /// this one needs resolution because we may not necessarily have a column to permit
        /// the use of RowPath over the Row property of CurrentSelection (even though RowPath uses Row's AFObject)
        /// </summary>
        public void SaveSelectedItem(bool bSaveCollectionIdentity)
        {
            // Without a current selection the previously saved values are kept, not cleared.
            if (CurrentSelection == null)
            {
                return;
            }

            // If GetSelectedRow finds no row, the saved values are also left untouched.
            AFGridViewRow row = GetSelectedRow();
            if (row != null)
            {
                LastSelectedItemColumnIndex = CurrentSelection.ColumnIndex;
                LastSelectedItem = RowPath(row);
                // Reset first so that a selection outside any group doesn't keep the group text of
                // an earlier selection.
                LastSelectedGroupRow = null;

                if(GroupingIsSet)
                {
                    AFGridViewRow groupRow = null;

                    // Walks up from the row's parent to the nearest ancestor flagged IsGroupRow;
                    // the selected row itself is never tested. If no ancestor is a group row,
                    // groupRow stays null.
                    for (AFGridViewRow tmp = row.ParentRow; tmp != null; tmp = tmp.ParentRow)
                    {
                        if (tmp.IsGroupRow)
                        {
                            groupRow = tmp;
                            break;
                        }
                    }

                    if (groupRow != null)
                    {
                        string strTmp = groupRow.ToString();
                        // A group row whose text is null or empty leaves LastSelectedGroupRow
                        // null, the same as having no group.
                        if (!string.IsNullOrEmpty(strTmp))
                        {
                            LastSelectedGroupRow = strTmp;
                        }
                    }
                }
                
                // The identity of AFList is recorded only when the caller asks for it; the setter
                // path passes false.
                if (bSaveCollectionIdentity)
                {
                    LastCollectionIdentity = AFHelper.GetIdentity(AFList);
                }
            }
        }

        /// <summary>
        /// Makes cellBase the current cell and repaints both the old and the new selection. A null
        /// cell is ignored before anything is repainted.
        /// </summary>
        protected void SelectCellBase(IGridCellBase cellBase, bool bSelect)
        {
            if (cellBase == null)
            {
                return;
            }

            if (CurrentSelection != null)
            {
                // The old selection's bounds are invalidated before it changes, so its selected
                // look is erased even when the selection moves elsewhere.
                MyInvalidate(CurrentSelection.InvalidateBounds);
            }

            // Reselecting the current cell only re-runs the setter's refresh path and returns.
            // bSelect is ignored, and the repaint at the end is skipped; the same bounds were
            // already invalidated above.
            if (CurrentSelection == cellBase)
            {
                CurrentSelection = cellBase;
                return;
            }

            // A cell that CellBaseSelectable rejects doesn't change the selection. The existing
            // selection's row is still highlighted and repainted below.
            if (CellBaseSelectable(cellBase))
            {
                if (CurrentSelection != null)
                {
                    CurrentSelection.Selected = false;
                }

                // Only group rows and AFGridViewCell instances can become current. Any other
                // selectable cell base clears CurrentSelection instead.
                if (cellBase.IsGroupRow || cellBase is AFGridViewCell)
                {
                    // Selected is set to bSelect first. When CommitChanges succeeds, the setter
                    // then sets Selected to true again because this cell passed
                    // CellBaseSelectable. When the commit fails, bSelect remains on the cell while
                    // CurrentSelection stays unchanged.
                    cellBase.Selected = bSelect;
                    // may need to call the put method
                    CurrentSelection = cellBase;
                    // Scrolls so the newly selected cell is on screen.
                    EnsureCellVisible(cellBase);
                }
                else
                {
                    CurrentSelection = null;
                }
            }

            // Whatever is current after the steps above, whether new or unchanged, gets its row
            // highlighted with invalidation and its bounds repainted.
            if (CurrentSelection != null)
            {
                AddHighlightedRow(CurrentSelection.RowIndex, true);
                Rectangle bounds = CurrentSelection.InvalidateBounds;
                MyInvalidate(bounds);
            }
        }

        /// <summary>
        /// Resolves the cell with GetCellBase. If no cell is found, the null result makes the other
        /// overload return without doing anything.
        /// </summary>
        protected void SelectCellBase(int columnIndex, int rowIndex, bool bSelect)
        {
            SelectCellBase(GetCellBase(columnIndex, rowIndex), bSelect);
        }

        /// <summary>
        /// Only the Selected flag is cleared. CurrentSelection, the highlighted rows and the saved
        /// item stay as they are.
        /// </summary>
        protected void UnselectAll()
        {
            if (CurrentSelection != null)
            {
                CurrentSelection.Selected = false;
            }
        }

        protected void HighlightColumn(int columnIndex)
        {
            HighlightColumn(columnIndex, true);
        }

        /// <summary>
        /// Repaints a strip as wide as the column, starting at ColumnStart and covering the full
        /// client height. For example, a column starting at 120 with width 80 repaints x 120 to 199
        /// from the top to the bottom of the client area. Indexes outside 0 to ColumnCount-1 are
        /// ignored.
        /// </summary>
        protected void InvalidateColumn(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= ColumnCount)
            {
                return;
            }

            Rectangle bounds = new Rectangle(ColumnStart(columnIndex), 0, Columns[columnIndex].Width, ClientRectangle.Height);
            MyInvalidate(bounds);
        }

        /// <summary>
        /// Records the highlighted column, pushes the flag to every non-null row and repaints the
        /// column. Out-of-range indexes, including the -1 used for "none", return before anything
        /// changes.
        /// </summary>
        protected void HighlightColumn(int columnIndex, bool highlight)
        {
            if (columnIndex < 0 || columnIndex >= ColumnCount)
            {
                return;
            }

            // Unhighlighting any column sets mHighlightedColumn to -1, whichever column was
            // recorded before.
            mHighlightedColumn = highlight ? columnIndex : -1;

            int rowCount = RowCount;
            AFGridViewRows rowlist = Rows;
            for (int i = 0; i < rowCount; ++i)
            {
                AFGridViewRow row = rowlist[i];
                if (row != null)
                {
                    row.HighlightColumn(columnIndex, highlight);
                }
            }
            InvalidateColumn(columnIndex);

            // If the current cell has lost its Selected flag, the cell in the same row at this
            // column is selected. For example, highlighting column 3 while the unselected current
            // cell is in row 5 selects cell (3, 5), even when highlight is false.
            if (CurrentSelection != null && !CurrentSelection.Selected)
            {
                SelectCellBase(columnIndex, CurrentSelection.RowIndex, true);
            }
        }

        protected void HighlightRow(int rowIndex)
        {
            HighlightRow(rowIndex, true);
        }

        /// <summary>
        /// Invalidates the row's band and discards the visibility result that IsInvalidatedRow
        /// returns.
        /// </summary>
        protected void InvalidateRow(int rowIndex)
        {
            IsInvalidatedRow(rowIndex);
        }

        /// <summary>
        /// Invalidates the row band and reports whether it meets the visible window. It returns
        /// false for an index outside 0 to RowCount-1, and true if anything in the try block
        /// throws, because the default is set before the try.
        /// </summary>
        private bool IsInvalidatedRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return false;
            }

            bool isInvalidatedRow = true;
            try
            {
                int nRowStart = RowStart(rowIndex);
                // The band spans the full client width, starts at RowStart and is as tall as that
                // row's own Height, so rows of different heights are handled.
                Rectangle bounds = new Rectangle(0, nRowStart, ClientRectangle.Width, Rows[rowIndex].Height);
                MyInvalidate(bounds);

                int scrollY = StartingWindowY();
                // The window rectangle has the client size and is offset vertically by
                // StartingWindowY. The result is whatever DrawingHelper.Intersects reports for it
                // and the row band.
                Rectangle windowRect = new Rectangle(0, scrollY, ClientRectangle.Width, ClientRectangle.Height);
                isInvalidatedRow = DrawingHelper.Intersects(windowRect, bounds);
            }
            catch (Exception) { }
            return isInvalidatedRow;
        }

        /// <summary>
        /// Always marshals through Invoke; when already on the UI thread, Invoke runs the delegate
        /// at once. It does nothing without a handle, and swallows any exception from the clear or
        /// its events.
        /// </summary>
        internal void AutomationClearHighlightedRowsImmediately()
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return;
                }

                this.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    ClearHighlightedRows();
                }));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clear the highlighted rows and raise global events as necessary.
        /// </summary>
        protected void ClearHighlightedRows()
        {
            try
            {
                // The count is read before the clear empties mHighlightedRows, so the decision to
                // raise the item-selected event reflects the rows that were selected beforehand.
                int nSelectedRowCount = SelectedRowCount;

                // unhighlight all rows and clear the collection
                ClearHighlightedRows(false);

                // Clears the attribute-value cells that were selected as well as the highlighted
                // rows.
                ClearSelectedAttributeValueCells();

                // Since highlighted rows we're cleared, we issue both the AutomationRemovedFromSelection event as well as the focus change.
                if (nSelectedRowCount > 0)
                {
                    // there're reasons why you should call this right after this, but keep this in mind
                    // otherwise you may experience multiple calls 
                    // see SelectCommands.RTL.cs UnknownSortOrder case as an example
                    if (IssueOnItemSelectedImmediately || ContainsFocus)
                    {
                        // Raises OnItemSelected with the now-empty selection, but only when
                        // immediate issuing is on or focus is inside the control.
                        CallTheOnItemSelected();
                    }
                }
            }
            finally
            {
                // Placed in finally so the automation removed-from-selection notification goes out
                // even if clearing or the event handler throws.
                CheckAutomationRemovedFromSelectionChanged(true);
            }
        }

        /// <summary>
        /// Invalidate only individual rows if the row count is less than a threshhold amount that might call for a full invalidation.
        /// A full invalidation (MyInvalidate) occurs when the return value is true.
        /// </summary>
        protected bool RowCountGreaterThanScrollableArea(int rowCount)
        {
            // Compares rowCount with how many rows of RowHeight fit in the scrollable area, using
            // integer division. For example, a height of 410 with RowHeight 20 fits 20 rows: 19
            // rows returns false, and 20 or more returns true after invalidating the whole
            // control. A RowHeight of zero or less forces true before any division. Callers negate
            // the result into bInvalidateAllRows, which then means each row must be invalidated
            // one by one.
            Rectangle rects = ScrollableArea();
            bool ret = RowHeight <= 0 || !((rowCount) < (rects.Height / RowHeight));
            if (ret) MyInvalidate();
            return ret;
        }

        /// <summary>
        /// Unhighlights every recorded row except the one at ignoreRowIndex, then empties the
        /// dictionary and puts that row back. An index that ValidRow rejects spares no row.
        /// </summary>
        protected void ClearHighlightedRows(int ignoreRowIndex)
        {
            if (mHighlightedRows == null || mHighlightedRows.Count <= 0)
            {
                return;
            }
            AFGridViewRow ignoredRow = ValidRow(ignoreRowIndex) ? Rows[ignoreRowIndex] : null;
            int selectedRowCount = 0;
            // True here means the whole control wasn't invalidated, so each cleared row is
            // invalidated on its own in the loop.
            bool bInvalidateAllRows = !RowCountGreaterThanScrollableArea(mHighlightedRows.Count);

            foreach (DictionaryEntry rowObject in mHighlightedRows)
            {
                AFGridViewRow row = rowObject.Key as AFGridViewRow;
                if (row != null)
                {
                    if (bInvalidateAllRows)
                    {
                        InvalidateRow(row.RowIndex);
                    }

                    // The count includes the spared row when its flag is set, so it measures how
                    // many rows were highlighted before the clear.
                    if (row.Highlighted)
                    {
                        ++selectedRowCount;
                    }

                    if (ignoredRow != row)
                    {
                        row.Highlighted = false;
                    }
                }
            }

            // Emptied after the loop, never during it, because removing keys while enumerating the
            // dictionary would invalidate the enumerator.
            mHighlightedRows.Clear();

            // the ignored row wasn't highlighted to start when it wasn't cleared
            if (ignoredRow != null)
            {
                // The spared row is added as a key whether or not it was in the dictionary before;
                // its Highlighted flag is left as it was.
                AddRowToHighlighted(ignoredRow);
            }

            // SelectionChanged is only ever raised here, never lowered. More than one highlighted
            // row counts as a change, while a single highlighted row does not.
            if (!SelectionChanged)
            {
                SelectionChanged = (selectedRowCount > 1);
            }
        }

        /// <summary>
        /// Same as the index overload, except that the spared row is the current selection's row,
        /// and a row is spared only when bIgnoreSelectedRow is true. With false every recorded row
        /// is unhighlighted.
        /// </summary>
        protected void ClearHighlightedRows(bool bIgnoreSelectedRow)
        {
            if (mHighlightedRows == null || mHighlightedRows.Count <= 0)
            {
                return;
            }

            // CurrentSelection can exist also for being null
            AFGridViewRow selectedRow = (CurrentSelection != null) ? Rows[CurrentSelection.RowIndex] : null;
            int selectedRowCount = 0;
            bool bInvalidateAllRows = !RowCountGreaterThanScrollableArea(mHighlightedRows.Count);
            
            foreach (DictionaryEntry rowObject in mHighlightedRows)
            {
                AFGridViewRow row = rowObject.Key as AFGridViewRow;
                if (row != null)
                {
                    if (bInvalidateAllRows)
                    {
                        InvalidateRow(row.RowIndex);
                    }
                    if (row.Highlighted)
                    {
                        ++selectedRowCount;
                    }

                    // With bIgnoreSelectedRow false the condition is always true, so the current
                    // selection's row is unhighlighted like the others.
                    if (!bIgnoreSelectedRow || selectedRow != row)
                    {
                        row.Highlighted = false;
                    }
                }
            }

            mHighlightedRows.Clear();

            // when bIgnoreSelectedRow is true, default the selected row to highlighted
            if (bIgnoreSelectedRow && selectedRow != null)
            {
                // The current selection's row is put back as the only key; its flag wasn't cleared
                // in the loop above.
                AddRowToHighlighted(selectedRow);
            }

            if (!SelectionChanged)
            {
                // A full clear (false) always counts as a change, even of one row. A clear that
                // spares the selected row counts only when more than one row was highlighted.
                SelectionChanged = (selectedRowCount > 1 || !bIgnoreSelectedRow);
            }
        }

        /// <summary>
        /// Highlights the inclusive range between the current selection's row and rowIndex after
        /// clearing all earlier highlights. For example, current row 7 and rowIndex 3 gives rows 3
        /// to 7. With no selection, or a negative selection row, only rowIndex is highlighted.
        /// </summary>
        protected void HighlightCurrentTo(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return;
            }

            int horig = rowIndex;
            if (CurrentSelection != null)
            {
                horig = CurrentSelection.RowIndex;
            }
            if (horig < 0)
            {
                horig = rowIndex;
            }

            // The parameterless clear can raise item-selected and automation notifications before
            // the new range is added.
            ClearHighlightedRows();
            int rowStart = rowIndex;
            int rowEnd = horig;
            if (rowIndex > horig)
            {
                rowStart = horig;
                rowEnd = rowIndex;
            }

            // The range length decides between one full repaint and per-row invalidation; the
            // range 3 to 7 counts 5 rows.
            bool bInvalidateAllRows = !RowCountGreaterThanScrollableArea(rowEnd - rowStart + 1);
            for (int destRow = rowStart; destRow <= rowEnd; ++destRow)
            {
                AddHighlightedRow(destRow, bInvalidateAllRows);
            }
        }

        /// <summary>
        /// Removes a row's highlight on the UI thread through Invoke. It does nothing without a
        /// handle and swallows any exception.
        /// </summary>
        internal void AutomationRemoveHighlightedRow(AFGridViewRow row, bool invalidateRow)
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return;
                }

                Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    RemoveHighlightedRow(row, invalidateRow);
                }));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clears the row's flag and dictionary key. The row is repainted only if bInvalidateTheRow
        /// is true and either of the two was set. SelectionChanged is raised only when the flag
        /// itself was set.
        /// </summary>
        protected void RemoveHighlightedRow(AFGridViewRow row, bool bInvalidateTheRow)
        {
            if (row != null)
            {
                bool highlighted = row.Highlighted;
                bool bInvalidate = highlighted;
                row.Highlighted = false;

                // A row present as a key without its flag set is still removed and repainted, but
                // it doesn't count as a selection change.
                if (mHighlightedRows.Contains(row))
                {
                    bInvalidate = true;
                    mHighlightedRows.Remove(row);
                }

                if (bInvalidateTheRow && bInvalidate)
                {
                    InvalidateRow(row.RowIndex);
                }

                if (highlighted)
                {
                    SelectionChanged = true;
                }
            }
        }

        /// <summary>
        /// Index overload; indexes outside 0 to RowCount-1 are ignored.
        /// </summary>
        protected void RemoveHighlightedRow(int rowIndex, bool bInvalidateTheRow)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return;
            }

            AFGridViewRow row = Rows[rowIndex];
            RemoveHighlightedRow(row, bInvalidateTheRow);
        }

        /**
         * Here's where we build a map of highlighted rows.  The keys are stored
         * in a HybridDictionary (for keys < 10) and a Hashtable (for keys >= 10).
         * An AFGridViewRow serves as the keys to this map.  AFGridViewRow.GetHashCode()
         * is implemented using the Top (int) Y value of the row.  AFGridViewRow.Equals()
         * returns true only if the referenced objects are the same.  See AFGridViewRow.cs
         * for these implementation details.
         * 
         * Since objects (mutable ones) are inherently used as keys in this map, all highlighted
         * keys (AFGridViewRows) should otherwise not be moved to any other locations, otherwise,
         * getting any entries against them or even valid removing of them from the dictionary may
         * not result as expected even though Contains() returns a true value.  This is because
         * GetHashCode() will naturally return a different value and the keys require GetHashCode()
         * to be stable.
         */
        protected void AddRowToHighlighted(AFGridViewRow row)
        {
            // The dictionary is used as a set with null values. Assigning through the indexer
            // replaces an existing key instead of throwing on duplicates, so adding a row twice is
            // harmless.
            if (row != null)
            {
                mHighlightedRows[row] = null;
            }
        }

        /// <summary>
        /// Adds a row's highlight on the UI thread through Invoke, skipping when no handle exists
        /// and swallowing any exception.
        /// </summary>
        internal void AutomationAddHighlightedRow(AFGridViewRow row, bool invalidateRow)
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return;
                }

                Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    AddHighlightedRow(row, invalidateRow);
                }));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Index overload. Indexes outside 0 to RowCount-1 are ignored, and only visible rows are
        /// added.
        /// </summary>
        protected void AddHighlightedRow(int rowIndex, bool bInvalidateRow)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return;
            }

            AFGridViewRow row = Rows[rowIndex];
            AddHighlightedRow(row, bInvalidateRow);
        }

        /// <summary>
        /// Internal entry point that ignores null and adds the row with the default visible-only
        /// rule.
        /// </summary>
        internal void AddToHighlightedRows(AFGridViewRow row, bool invalidateRow)
        {
            if (row == null)
            {
                return;
            }
            AddHighlightedRow(row, invalidateRow);
        }

        /// <summary>
        /// Defaults to including only rows that IsVisible accepts.
        /// </summary>
        protected void AddHighlightedRow(AFGridViewRow row, bool bInvalidateRow)
        {
            AddHighlightedRow(row, bInvalidateRow, true);
        }

        protected void AddHighlightedRow(AFGridViewRow row, bool bInvalidateRow, bool includeOnlyVisibleRows)
        {
            if (row != null)
            {
                // When includeOnlyVisibleRows is true and IsVisible rejects the row, the flag, the
                // dictionary and SelectionChanged are all left unchanged.
                if (!includeOnlyVisibleRows || (includeOnlyVisibleRows && IsVisible(row)))
                {
                    bool notHighlightedAlready = !row.Highlighted;
                    row.Highlighted = true;

                    if (bInvalidateRow)
                    {
                        InvalidateRow(row.RowIndex);
                    }

                    AddRowToHighlighted(row);
                    // Re-adding a row that is already highlighted still repaints it and re-keys
                    // it, but doesn't count as a selection change.
                    if (notHighlightedAlready)
                    {
                        SelectionChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Flips one row's highlight, with two exceptions: it won't unhighlight the current
        /// selection's row, or the only recorded row. For example, with rows 2 and 5 highlighted
        /// and the selection in row 5, toggling row 5 changes nothing, while toggling row 2 removes
        /// it.
        /// </summary>
        protected void ToggleHighlightRow(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return;
            }

            int selectedRowIndex = -1;
            if (CurrentSelection != null)
            {
                selectedRowIndex = CurrentSelection.RowIndex;
            }

            AFGridViewRow row = Rows[rowIndex];

            bool highlighted = row.Highlighted;

            if (row.Highlighted)
            {
                // The count checked is the dictionary's, not the scan in HighlightedCount, so a
                // flagged row missing from the dictionary doesn't count toward the limit.
                if (mHighlightedRows.Count > 1 && selectedRowIndex != rowIndex)
                {
                    row.Highlighted = false;
                    if (mHighlightedRows.Contains(row))
                    {
                        mHighlightedRows.Remove(row);
                    }
                }
            }
            else
            {
                row.Highlighted = true;
                AddRowToHighlighted(row);
            }
            
            if (!SelectionChanged)
            {
                // Raised only when the flag actually flipped, and never lowered here.
                SelectionChanged = !(highlighted == row.Highlighted);
            }

            // The row is repainted even when the toggle was refused.
            InvalidateRow(rowIndex);
        }

        /// <summary>
        /// This count may or may not actually be the same as mHighlightedRows.Count.
        /// This method scans the whole list of rows.
        /// <see cref="SelectedRowCount"/>
        /// </summary>
        protected int HighlightedCount
        {
            // Counts rows by scanning every Highlighted flag, so the cost grows with RowCount.
            // Null rows are skipped.
            get
            {
                int highlighted = 0;
                int rowCount = RowCount;
                AFGridViewRows rowlist = Rows;
                for (int i = 0; i < rowCount; ++i)
                {
                    AFGridViewRow row = rowlist[i];
                    if (row != null && row.Highlighted)
                    {
                        ++highlighted;
                    }
                }
                return highlighted;
            }
        }

        /// <summary>
        /// Maps each tag to its row indexes with FindTagRowIndex, passing true for AFPort tags, and
        /// highlights or unhighlights them. The whole call is skipped while a menu command key is
        /// being processed. An exception for one tag is swallowed so the remaining tags are still
        /// handled.
        /// </summary>
        protected void HighlightRows(IList list, bool highlight)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            if (ProcessingCommandKey != AFMenu.MenuCommand.None)
            {
                return;
            }

            foreach (object rowTag in list)
            {
                if (rowTag != null)
                {
                    try
                    {
                        ArrayList rowIndexes = FindTagRowIndex(rowTag, rowTag is AFPort);
                        if (rowIndexes != null && rowIndexes.Count > 0)
                        {
                            HighlightRows(rowIndexes, highlight);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Each entry is unboxed as an int and handled with per-row invalidation; out-of-range
        /// indexes are ignored by the called overloads.
        /// </summary>
        protected void HighlightRows(ArrayList indexes, bool highlight)
        {
            if (indexes == null || indexes.Count <= 0)
            {
                return;
            }

            foreach (int rowIndex in indexes)
            {
                if (highlight)
                {
                    AddHighlightedRow(rowIndex, true);
                }
                else
                {
                    RemoveHighlightedRow(rowIndex, true);
                }
            }
        }

        /// <summary>
        /// NormalizeRowIndexes adjusts both bounds by reference first. Then every row from start to
        /// end inclusive is added or removed, and the length of the range decides between one full
        /// repaint and per-row invalidation.
        /// </summary>
        protected void HighlightRows(int startRowIndex, int endRowIndex, bool highlight)
        {
            NormalizeRowIndexes(ref startRowIndex, ref endRowIndex);

            bool bInvalidateAllRows = !RowCountGreaterThanScrollableArea(endRowIndex - startRowIndex + 1);
            for (int row = startRowIndex; row <= endRowIndex; ++row)
            {
                if (highlight)
                {
                    AddHighlightedRow(row, bInvalidateAllRows);
                }
                else
                {
                    RemoveHighlightedRow(row, bInvalidateAllRows);
                }
            }
        }

        protected void HighlightRow(int rowIndex, bool highlight)
        {
            HighlightRow(rowIndex, highlight, true);
        }

        /// <summary>
        /// Adds or removes one row's highlight. If the current cell has then lost its Selected
        /// flag, selection moves to the first valid cell to the right in rowIndex's row, starting
        /// from the current column. A group row supplies its CurrentColumnIndex instead of
        /// ColumnIndex.
        /// </summary>
        protected void HighlightRow(int rowIndex, bool highlight, bool bInvalidateRow)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return;
            }

            if (highlight)
            {
                AddHighlightedRow(rowIndex, bInvalidateRow);
            }
            else
            {
                RemoveHighlightedRow(rowIndex, bInvalidateRow);
            }

            if (CurrentSelection != null && !CurrentSelection.Selected)
            {
                int nOrigColumnIndex = CurrentSelection.ColumnIndex;
                if (CurrentSelection.IsGroupRow)
                {
                    nOrigColumnIndex = CurrentSelection.CurrentColumnIndex;
                }

                SelectFirstValidCellRight(nOrigColumnIndex, rowIndex, false);
            }
        }

        protected void UnhighlightAll()
        {
            // When RequiresFullInvalidate is false, only the recorded column and row are cleared.
            // A recorded value of -1 makes each of those calls return at once. Otherwise every row
            // is cleared in one batch.
            bool bUnhighlightAll = RequiresFullInvalidate();
            if (!bUnhighlightAll){
                HighlightColumn(mHighlightedColumn, false);
                HighlightRow(mHighlightedRow, false);    
            }

            if (bUnhighlightAll)
            {
                DoHighlightAll(false);
            }
        }

        /// <summary>
        /// Highlights or unhighlights every row in a batch. MassHighlightChange is true during the
        /// loop, and the whole control is invalidated once so rows are added or removed without
        /// invalidating each one. The finally block resets the flag and issues a single automation
        /// added or removed notification for the batch. Rows that IsVisible rejects aren't added
        /// when highlighting.
        /// </summary>
        protected void DoHighlightAll(bool highlight)
        {
            try
            {
                MassHighlightChange = true;

                // Recorded as column 0 and row 0 when highlighting, and -1 when clearing.
                mHighlightedColumn = highlight ? 0 : -1;
                mHighlightedRow = highlight ? 0 : -1;
                MyInvalidate();
                int rowCount = RowCount;
                for (int row = 0; row < rowCount; ++row)
                {
                    if (highlight)
                    {
                        AddHighlightedRow(row, false);
                    }
                    else
                    {
                        RemoveHighlightedRow(row, false);
                    }
                }
            }
            finally
            {
                MassHighlightChange = false;

                if (highlight)
                {
                    IssueAutomationAddedToSelectionChanged(true);
                }
                else
                {
                    IssueAutomationRemovedFromSelectionChanged(true);
                }
            }
        }

        #region OnFocus

        /// <summary>
        /// The whole control is repainted when focus has left it entirely, or when focus has moved
        /// to the attribute value columns drop-down.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (!ContainsFocus || this.afDropDownAttributeValueColumns.Focused)
            {
                MyInvalidate();
            }
        }

        /// <summary>
        /// Builds the event arguments from GetSelectedObject and ListHasSelectedItems and raises
        /// OnItemSelected. The selectedObjects collection filled by GetSelectedObject isn't used
        /// further here.
        /// </summary>
        protected void CallTheOnItemSelected()
        {
            AFGridViewRows selectedObjects;

            SelectionChangeEventArgs selectionChangeArgs =
                new SelectionChangeEventArgs(GetSelectedObject(out selectedObjects), ListHasSelectedItems);

            OnItemSelected(selectionChangeArgs);
        }

        /// <summary>
        /// Only passes the event to the base implementation.
        /// </summary>
        protected override void OnItemSelected(SelectionChangeEventArgs e)
        {
            base.OnItemSelected(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // When focus arrives while Shift and Tab are held and the attribute value columns
            // drop-down is visible, focus is handed to the drop-down. The repaint and events below
            // are skipped.
            if (ShiftOn &&
                this.afDropDownAttributeValueColumns.Visible &&
                OSIsoft.AF.UI.Win32.User32.IsKeyPressed(System.Windows.Forms.Keys.Tab))
            {
                afDropDownAttributeValueColumns.SetFocusAndMakeActive();
                return;
            }

            // Repaints the recorded highlighted column and row; a value of -1 makes these calls do
            // nothing.
            InvalidateColumn(mHighlightedColumn);
            InvalidateRow(mHighlightedRow);

            if (CurrentSelection != null)
            {
                MyInvalidate(CurrentSelection.InvalidateBounds);
            }
            // If you lost focus and moved around rows, then gained focus without
            // issuing a click (this is how you get access to the control panel and bypass
            // the full list generation), then issuing the CallTheOnItemSelected will
            // detect that the selection changed from the last known selection.
            if (!IssueOnItemSelectedImmediately)
            {
                // Raises the item-selected event on gaining focus only when it isn't already
                // raised immediately on each change.
                CallTheOnItemSelected();
            }

            // Records that focus arrived; other code reads this flag.
            AutomationFocusChange = true;
        }
        #endregion

        #region IsDirty

        /// <summary>
        /// When an element property has been displayed it can be in a Dirty state, eventhough it hasn't changed.
        /// Typically, we set a bPageDirty flag and return true;
        /// </summary>
        protected bool ContainsDirtyElements()
        {
            // Applies only when AFList is valid, holds attributes and has an AFElement parent. A
            // list selection is dirty if any item that is a valid AFElement is dirty; a single
            // selection is checked directly. A dirty result also sets mbPageDirtyFlag, which this
            // method never clears. A thrown exception yields false unless the flag was already set
            // before the throw.
            bool bRet = false;
            if (AFValid(AFList) && AFList.Identity == AFIdentity.AttributeList &&
                AFList.Parent is AFElement)
            {
                try
                {
                    object selected = AFSelection;
                    if (selected is IList)
                    {
                        IList list = selected as IList;
                        for (int i = 0; i < list.Count; ++i)
                        {
                            // List items that aren't valid AFElement instances are skipped without
                            // being checked.
                            if (AFValid(list[i] as AFElement) && AFHelper.IsDirty(list[i]))
                            {
                                mbPageDirtyFlag = bRet = true;
                                break;
                            }
                        }
                    }
                    else if (AFHelper.IsDirty(selected))
                    {
                        mbPageDirtyFlag = bRet = true;
                    }
                }
                catch (Exception) { }
            }
            return bRet;
        }

        /// <summary>
        /// Determines whether the control is in the dirty state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override bool IsDirty
        {
            // Short-circuits: the element scan runs only when the base reports the page clean.
            get { return base.IsDirty || ContainsDirtyElements(); }
        }

        #endregion

        /// <summary>
        /// ControlEditing
        /// </summary>
        protected bool ControlEditing(Control control)
        {
            // True only for a control that implements IGridControl and is both active and editing;
            // anything else, including null, gives false.
            IGridControl grid = control as IGridControl;
            return grid != null && grid.Active && grid.Editing;
        }

        /// <summary>
        /// CheckPageDirty
        /// </summary>
        protected void CheckPageDirty()
        {
            try
            {
                // Only ever lowers PageDirtyFlag: it does so when AFList's transactable object
                // reports it isn't dirty. With no transactable object, or on any exception, the
                // flag stays as it was.
                if (!AFValid(AFList) || !PageDirtyFlag)
                {
                    return;
                }
                IAFTransactable transactable = AFHelper.GetTransactableObject(AFList);
                if (transactable != null && !transactable.IsDirty)
                {
                    PageDirtyFlag = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// CancelEditing
        /// </summary>
        protected bool CancelEditing
        {
            get
            {
                return mCancelEditing;
            }
            // Setting true also calls SetPostProcessEvent; setting false only stores the value.
            set
            {
                mCancelEditing = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Cancels the current edit on the UI thread through Invoke, doing nothing without a handle
        /// and swallowing any exception.
        /// </summary>
        internal void AutomationCancelTheEdit(bool disable)
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return;
                }

                Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    CancelTheEdit(disable);
                }));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// CancelTheEdit
        /// </summary>
        protected void CancelTheEdit(bool bDisable)
        {
            // Does nothing unless a cell control is present. Otherwise it clears the control, then
            // in finally either restores Enabled when bDisable was set, or returns focus to the
            // grid if it held focus before. CheckPageDirty then re-evaluates the dirty flag.
            if (CellControlPresent)
            {
                // Focus and Enabled are captured before ClearControl runs, so the restore uses the
                // state from before the edit control was cleared.
                bool hasFocus = ContainsFocus;
                bool enabledState = Enabled;
                if (bDisable)
                {
                    Enabled = false;
                }
                try
                {
                    ClearControl();
                }
                finally
                {
                    if (bDisable)
                    {
                        // When the control was disabled for the cancel, its earlier Enabled state
                        // is restored and focus isn't set back.
                        Enabled = enabledState;
                    }
                    else if (hasFocus)
                    {
                        SetFocusHere();
                    }
                    CheckPageDirty();
                }
            }
        }

        /// <summary>
        /// control_CancelEdit
        /// </summary>
        private void control_CancelEdit(object sender, EventArgs e)
        {
            CancelTheEdit(false);
        }

        private void afValueTypedCell_DataTableUpdated(object sender, EventArgs e)
        {
            // The editor is closed only after a successful commit; if CommitChanges fails, it
            // stays open.
            if (CommitChanges())
            {
                CancelTheEdit(false);
            }
        }

        /// <summary>
        /// control_Commit
        /// </summary>
        private void control_Commit(object sender, CommitEventArgs e)
        {
            // A successful commit closes the editor. A failed one keeps it open and reports the
            // failure to the sender through CommitSuccessful.
            if (CommitChanges())
            {
                CancelTheEdit(false);
                return;
            }
            e.CommitSuccessful = false;
        }

        /// <summary>
        /// UpdateAllowedElementTypes
        /// </summary>
        protected bool UpdateAllowedElementTypes(AFPort port, AFElementType type)
        {
            // Assigns the allowed element types to the port while the wait cursor shows. A null
            // port changes nothing and returns true. An exception is displayed and returns false,
            // and the cursor is reset in every case.
            bool ret = true;

            try
            {
                SetToWaitCursor();

                if (port != null)
                {
                    port.AllowedElementTypes = type;
                }
            }
            catch (Exception exc)
            {
                ret = false;
                DisplayErrorMessage(exc);
            }
            finally
            {
                ResetToDefaultCursor();
            }

            return ret;
        }

        private void afElementTypeCtrl_AFElementTypeUpdated(object sender, EventArgs e)
        {
            // Acts only when the current selection is an AFGridViewCell. A row tag that isn't an
            // AFPort becomes null, so nothing is assigned.
            if(!(CurrentSelection is AFGridViewCell))
            {
                return;
            }
            AFGridViewCell cell = CurrentSelection as AFGridViewCell;
            if (sender is AFElementTypeCtrl)
            {
                UpdateAllowedElementTypes(GetRowTag(cell.RowIndex) as AFPort, afElementTypeCtrl.AFElementType);
            }
        }

        /// <summary>
        /// SetDataReference for the input attribute.  If the attribute is an AFAttributeTrait, then
        /// this method causes the parent row of this attribute to be updated.  After a successful call, 
        /// one can check whether the attribute has a dataReference != null.  A return value of false indicates
        /// that the data reference wasn't set.
        /// </summary>
        protected bool SetDataReference(AFAttribute attribute, string plugInName)
        {
            // Looks up the named plug-in in the attribute's database and assigns it. The row is
            // refreshed and the initializing state restored in finally, even when the lookup or
            // assignment throws; the exception still reaches the caller afterwards. A null
            // attribute returns false at once.
            if (attribute == null)
            {
                return false;
            }

            AFPlugIn plugIn = null;
            try
            {
                // SaveInitializingState(true) is paired with RestoreInitializingState in finally,
                // so the saved state is put back on every path.
                SaveInitializingState(true);
                plugIn = AFHelper.GetDataReferencePlugIn(attribute.Database, plugInName);
                attribute.DataReferencePlugIn = plugIn;
            }
            finally
            {
                // Trait displays refresh the trait row for attribute.Trait; other displays refresh
                // the attribute's own row with no extra list.
                if (!DisplayingTraits)
                {
                    UpdateRow(attribute, (ArrayList)null);
                }
                else
                {
                    UpdateTraitRow(null, attribute.Trait, attribute, false, false);
                }
                RestoreInitializingState();
            }
            return plugIn != null;
        }

        /// <summary>
        /// Does the same for an attribute template: looks up the plug-in in the template's
        /// database, assigns it, refreshes the matching row or trait row in finally, and returns
        /// whether a plug-in was found.
        /// </summary>
        protected bool SetDataReference(AFAttributeTemplate template, string plugInName)
        {
            if (template == null)
            {
                return false;
            }

            AFPlugIn plugIn = null;
            try
            {
                SaveInitializingState(true);
                plugIn = AFHelper.GetDataReferencePlugIn(template.Database, plugInName);
                template.DataReferencePlugIn = plugIn;
            }
            finally
            {
                if (!DisplayingTraits)
                {
                    UpdateRow(template, (ArrayList)null);
                }
                else
                {
                    UpdateTraitRow(null, template.Trait, template, false, false);
                }
                RestoreInitializingState();
            }
            return plugIn != null;
        }

        private void afTextButtonCtrl_Validating(object sender, CancelEventArgs e)
        {
            // Runs only when the text box has been emptied. An existing data-reference plug-in on
            // the cell's attribute, or failing that its template, is removed by passing a null
            // plug-in name. Errors are shown with the item's name; e.Cancel is never set, so
            // validation always proceeds.
            if (string.IsNullOrEmpty(afTextButtonCtrl.Text))
            {
                IGridCellBase cell = CurrentSelection;
                if (cell != null)
                {
                    string attributeName = null;
                    try
                    {
                        AFAttribute attribute = cell.Tag as AFAttribute;
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attribute.DataReferencePlugIn != null)
                            {
                                // remove the dataReferencePlugIn, and nullify the data reference
                                SetDataReference(attribute, null);
                            }
                            // An attribute tag ends the handler here, so the template branch runs
                            // only for non-attribute tags.
                            return;
                        }

                        AFAttributeTemplate template = cell.Tag as AFAttributeTemplate;
                        if (template != null)
                        {
                            attributeName = template.Name;
                            if (template.DataReferencePlugIn != null)
                            {
                                SetDataReference(template, null);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        DisplayErrorMessage(attributeName, exc);
                    }
                }
            }
        }

        protected void CheckDataReference()
        {
            // Skipped while initializing or when no cell control exists.
            if (Initializing || CellControl == null)
            {
                return;
            }

            IGridCellBase cell = CurrentSelection;
            if (cell != null)
            {
                string attributeName = null;
                bool handled = false;
                
                try
                {
                    bool checkedOut;
                    // The checkout comes first. Setting handled right after it lets the catch tell
                    // checkout failures from later data-reference failures.
                    ImmediatelyCheckedOut(this, false, out checkedOut);
                    handled = true;

                    // After a successful checkout, an attribute or template without a plug-in gets
                    // the PI point data reference. One that already has a plug-in is left alone,
                    // and any other tag opens the settings for the cell's row.
                    if (checkedOut)
                    {
                        AFAttribute attribute = cell.Tag as AFAttribute;
                        if (attribute != null)
                        {
                            attributeName = attribute.Name;
                            if (attribute.DataReferencePlugIn == null)
                            {
                                SetDataReference(attribute, AFGridViewBase.kPIPointDataReferenceName);
                            }
                            return;
                        }

                        AFAttributeTemplate template = cell.Tag as AFAttributeTemplate;
                        if (template != null)
                        {
                            attributeName = template.Name;
                            if (template.DataReferencePlugIn == null)
                            {
                                SetDataReference(template, AFGridViewBase.kPIPointDataReferenceName);
                            }
                            return;
                        }

                        ShowSettings(cell.OwningRow);
                    }
                }
                catch (Exception exc)
                {
                    // Failures after the checkout are shown with the item's name. Checkout
                    // failures show a checkout error and cancel the edit.
                    if (handled)
                    {
                        DisplayErrorMessage(attributeName, exc);
                    }
                    else
                    {
                        DisplayCheckoutError(exc, true);
                        CancelTheEdit(false);
                    }
                }
            }
        }

        private void afTextButtonCtrl_TextChanged(object sender, EventArgs e)
        {
            // everying else is covered in ApplyChanged, but to make the trait row's attribute valid
            // we need to do a SetDataReference call to one of the known data reference plugins
            if (DisplayingTraits && !(CurrentSelection.Tag as AFAttribute is AFAttribute) &&
                !string.IsNullOrEmpty(afTextButtonCtrl.Text))
            {
                // The condition is true when traits are displayed, the cell's tag isn't an
                // AFAttribute and the text isn't empty; changes are then applied to the owning row
                // first.
                ApplyChanged(CurrentSelection.OwningRow, true);
            }

            // Runs on every text change, so typing into an attribute or template without a plug-in
            // attaches the PI point data reference once checkout succeeds.
            CheckDataReference();
        }

        private void afTextButtonCtrl_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            // Opens the data-reference editor dialog for the clicked cell's attribute or template.
            // Trait cells commit pending trait changes first, and any other tag opens the row's
            // settings. Errors are shown with the item's name.
            AFGridViewCell cell = e.Cell as AFGridViewCell;
            if (cell != null)
            {
                string attributeName = null;
                try
                {
                    bool traitRow = false;
                    if (DisplayingTraits && cell.Tag is AFAttributeTrait)
                    {
                        CommitTraitsChange(true);
                        traitRow = true;
                    }

                    AFAttribute attribute = cell.Tag as AFAttribute;
                    AFAttributeTemplate template = cell.Tag as AFAttributeTemplate;

                    if (attribute != null)
                    {
                        attributeName = attribute.Name;

                        AFPlugInEditor editor = new AFPlugInEditor();
                        if (editor != null)
                        {
                            // When no plug-in exists, the PI point data reference is attached
                            // temporarily so the dialog has something to edit. It is removed again
                            // if the dialog isn't confirmed.
                            bool bMustUndoDataReference = false;
                            if (attribute.DataReferencePlugIn == null)
                            {
                                SetDataReference(attribute, AFGridViewBase.kPIPointDataReferenceName);
                                bMustUndoDataReference = true;
                            }

                            if (editor.AttributeDataReferenceShowDialog(attribute, false) == DialogResult.OK)
                            {
                                // After OK, the text box shows the data reference's text, or the
                                // ConfigString when DataReference is null.
                                afTextButtonCtrl.Text = (attribute.DataReference != null) ? attribute.DataReference.ToString() : attribute.ConfigString;

                                if (DisplayingTraits)
                                {
                                    UpdateTraitRow(null, attribute.Trait, attribute, false, false);
                                }
                            }
                            else if (bMustUndoDataReference)
                            {
                                // Undoes the temporary plug-in; for trait rows the row's changes
                                // are re-applied afterwards.
                                SetDataReference(attribute, null);
                                if (traitRow)
                                {
                                    AFGridViewRow row = cell.OwningRow;
                                    ApplyChanged(row, false);
                                }
                            }
                        }
                        return;
                    }

                    if (template != null)
                    {
                        attributeName = template.Name;

                        // The template path mirrors the attribute path. One difference: the
                        // temporary plug-in is attached before the editor is created, and the
                        // trait row isn't refreshed after OK.
                        bool bMustUndoDataReference = false;
                        if (template.DataReferencePlugIn == null)
                        {
                            SetDataReference(template, AFGridViewBase.kPIPointDataReferenceName);
                            bMustUndoDataReference = true;
                        }

                        AFPlugInEditor editor = new AFPlugInEditor();
                        if (editor != null)
                        {
                            if (editor.AttributeTemplateDataReferenceShowDialog(template, false) == DialogResult.OK)
                            {
                                afTextButtonCtrl.Text = (template.DataReference != null) ? template.DataReference.ToString() : template.ConfigString;
                            }
                            else if (bMustUndoDataReference)
                            {
                                SetDataReference(template, null);
                                if (traitRow)
                                {
                                    AFGridViewRow row = cell.OwningRow;
                                    ApplyChanged(row, false);
                                }
                            }
                        }
                        return;
                    }
                    ShowSettings(cell.OwningRow);
                }
                catch (Exception exc)
                {
                    DisplayErrorMessage(attributeName, exc);
                }
            }
        }

        /// <summary>
        /// RowPosition
        /// </summary>
        protected Rectangle RowPosition(int rowIndex)
        {
            // Computes a row's client rectangle. The top starts at HeaderHeight minus the vertical
            // scroll and adds the heights of the visible rows before it. For example, with header
            // 24, scroll 40 and three visible rows of height 20 before it, row 3's top is 24 - 40
            // + 60 = 44. An index outside 0 to RowCount-1 returns an empty rectangle.
            Rectangle rowPosition = new Rectangle(0, 0, 0, 0);

            if (rowIndex >= 0 && rowIndex < RowCount)
            {
                int y = HeaderHeight - VerticalScrollValue;

                AFGridViewRows rowlist = Rows;
                for (int i = 0; i < rowIndex; ++i)
                {
                    IGridCellBase nextRow = rowlist[i];
                    if (IsVisible(nextRow))
                    {
                        y += nextRow.Height;
                    }
                }

                // Ordinary rows start at x 0 and use ShiftWidth as their width.
                int width = ShiftWidth;
                int left = 0;

                AFGridViewRow row = rowlist[rowIndex];

                // A group row that isn't a page row, or has no parent, spans GroupRowWidth less
                // the horizontal scroll. A nested page row takes its start and width from the
                // row's own helpers, which receive the negated horizontal scroll.
                if (row.IsGroupRow)
                {
                    if (!row.IsPageRow || row.ParentRow == null)
                    {
                        width = GroupRowWidth - HorizontalScrollValue;
                    }
                    else
                    {
                        left = row.GetGroupRowStartPosition(-HorizontalScrollValue);
                        width = row.GetGroupRowWidth(-HorizontalScrollValue, GroupRowWidth);
                    }
                }

                rowPosition = new Rectangle(left, y, width, rowlist[rowIndex].Height);
            }
            return rowPosition;
        }

        protected int GroupRowWidth
        {
            get
            {
                // Takes the larger of the client width and the header width, then subtracts the
                // vertical scrollbar width when it is visible, and 1 more. For example, client
                // 500, header 640 and scrollbar 17 give 640 - 17 - 1 = 622.
                Rectangle rect = HeaderBounds;
                int nMax = Math.Max(ClientRectangle.Width, rect.Width);

                if (!VerticalScrollVisible)
                {
                    return nMax - 1;
                }

                return nMax - VerticalScrollWidth - 1;

            }
        }

        protected int GroupRowRight
        {
            get
            {
                // Same rule as GroupRowWidth but applied to right edges: the larger of the client
                // right and the header right, less the scrollbar width when visible, less 1.
                Rectangle rect = HeaderBounds;
                int nRight = Math.Max(ClientRectangle.Right, rect.Right);
                if (!VerticalScrollVisible)
                {
                    return nRight - 1;
                }

                return nRight - VerticalScrollWidth - 1;
            }
        }

        /// <summary>
        /// Get the cell location relative to (0, 0) in screen coordinates.
        /// </summary>
        public Rectangle GetCellScreenCoordinates(IGridCellBase cell)
        {
            // A null cell gives an empty rectangle. Column headers take their position from
            // GetHeaderPosition, and every other cell is located by its column and row index.
            if (cell == null)
            {
                return new Rectangle(0, 0, 0, 0);
            }

            AFGridViewColumn columnHeader = cell as AFGridViewColumn;
            if (columnHeader == null)
            {
                return GetCellScreenCoordinates(cell.ColumnIndex, cell.RowIndex);
            }
            else
            {
                return GetHeaderPosition(columnHeader);
            }
        }
    }
}
