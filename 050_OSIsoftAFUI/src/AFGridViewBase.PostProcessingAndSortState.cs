/*
 * Handles the grid's deferred work and its response to batches of AF change events. Setting any of
 * several pending-work properties to true or non-null records the task and calls
 * SetPostProcessEvent; HandlePostProcessEventChanges later clears each flag and does its work in a
 * fixed order: cancel edit, scroll reset, redraw, off-screen move, selection notice, scroll bars,
 * new row, initial selection, sort restore and cell control. HandleRefreshEvents walks a queued
 * list of ObjectChanges and adds, removes or updates rows, or sets RedrawTheContents for a full
 * redraw on the next pass. Around a redraw, the sort column and the selected row path are saved
 * and then reapplied to the rebuilt rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using System.Windows.Forms.Design;
using System.Linq;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides the base class for the OSIsoft AF grid view Windows Forms controls. Classes derived from this base class can be placed on a Windows Form and used as an AF object selection dialog and/or an AF attribute list, template list, etc.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, OSIsoft.AF.UI.IGridViewCellParent, System.Windows.Automation.Provider.IRawElementProviderFragmentRoot,
        System.Windows.Automation.Provider.IRawElementProviderFragment, System.Windows.Automation.Provider.ISelectionProvider, System.Windows.Automation.Provider.IRawElementProviderSimple, 
        System.Windows.Automation.Provider.ITableProvider, System.Windows.Automation.Provider.IGridProvider
    {
        /// <summary>
        /// Redraws the entire pane; this should be called after a major change is made to the data.
        /// </summary>
        /// <param name="bForceRedraw"></param>
        protected virtual void HandleRedrawContents(bool bForceRedraw)
        {
            // Runs only when forced or when a redraw is pending; HandleRefreshEvents sets
            // RedrawTheContents when a batch needs a full rebuild.
            if (bForceRedraw || RedrawTheContents)
            {
                // While hidden, RedrawTheContents stays set, so the rebuild waits for a later pass
                // after the grid becomes visible.
                if (Visible)
                {
                    // The pending flag is cleared only once a list or table source exists; with
                    // neither valid it stays set and the redraw is tried again on a later pass.
                    if (!AFValid(AFList) && !AFValid(AFTable))
                        return; // Nothing to do
                    RedrawTheContents = false;
                    // Tree mode stays off while rows are rebuilt and is set again from
                    // RowsContainChildren once the new rows exist.
                    UseLikeATree = false; // Will be turned on if valid

                    // The sort column and order are captured before the rows change; setting
                    // SavedSortColumn requests another pass, and RestoreSortInformation reapplies
                    // the sort later in this same post-process pass.
                    if (Columns != null && Columns.Count > 0)
                        SaveSortInformation();
                    string lastSelectedItem = null, lastSelectedGroupRow = null;
                    int iItemSelected = -1;
                    // Snapshots the focused row path, group row and column index before the rows
                    // are replaced, so the item can be found again by name in the rebuilt rows.
                    if (SetLastSelectedItem)
                    {
                        PreserveLastSelectedItem(ref lastSelectedItem, ref lastSelectedGroupRow, ref iItemSelected);
                    }

                    // A valid AFList takes precedence; the table path is used only when the list
                    // is not valid and AFTable is set.
                    if (AFValid(AFList))
                    {
                        RedrawCollection();
                    }
                    else if (AFTable != null)
                    {
                        RedrawDefineTable(true);                     
                    }

                    UseLikeATree = RowsContainChildren;

                    // restore the 'save' value - since columns may have changed
                    if (ThePreservedLastSelectedItem != null)
                    {
                        RestorePreservedValue(null);
                    }
                    else
                    {
                        RestoreLastSelectionWithGroup(lastSelectedItem, iItemSelected, lastSelectedGroupRow);
                    }

                    // The initial sort runs once. An out-of-range index falls back to column 0, so
                    // InitialSortIndex 5 with 3 columns sorts column 0. A column that already
                    // carries a SortOrder other than None keeps that order; otherwise the
                    // one-argument SortColumn is used.
                    if (DoInitialSort)
                    {
                        if (InitialSortIndex < 0 || InitialSortIndex >= Columns.Count)
                            InitialSortIndex = 0;
                        if (Columns.Count > InitialSortIndex && Columns[InitialSortIndex].SortOrder != SortOrder.None)
                            SortColumn(InitialSortIndex, Columns[InitialSortIndex].SortOrder);
                        else
                            SortColumn(InitialSortIndex);
                        DoInitialSort = false;
                    }

                    // Expanded rows are restored last, after selection and sorting have been
                    // applied to the new rows.
                    RestoreExpandedRows();
                }
            }
        }

        /// <summary>
        /// Copies the three current selection properties into the caller's locals through the ref
        /// parameters.
        /// </summary>
        private void PreserveLastSelectedItem(ref string lastSelectedItem, ref string lastSelectedGroupRow, ref int lastSelectedItemColumnIndex)
        {
            lastSelectedItem = LastSelectedItem;
            lastSelectedGroupRow = LastSelectedGroupRow;
            lastSelectedItemColumnIndex = LastSelectedItemColumnIndex;
        }

        /// <summary>
        /// Unlike the other pending-work properties, setting this one does not call
        /// SetPostProcessEvent.
        /// </summary>
        internal PreservedLastSelectedItem ThePreservedLastSelectedItem
        {
            get { return mThePreservedLastSelectedItem; }
            set
            {
                mThePreservedLastSelectedItem = value;
            }
        }

        /// <summary>
        /// Packs the same three values as the ref overload into one PreservedLastSelectedItem
        /// object.
        /// </summary>
        private PreservedLastSelectedItem PreserveLastSelectedItem()
        {
            return new PreservedLastSelectedItem(LastSelectedItem, LastSelectedGroupRow, LastSelectedItemColumnIndex);
        }

        /// <summary>
        /// Does nothing for a null snapshot or an empty item path. SetLastSelectedItem is forced
        /// true because RestoreLastSelectionWithGroup does nothing unless it is set and clears it
        /// itself; the finally puts back the caller's value even if the restore throws.
        /// </summary>
        private void RestoreLastPreservedSelection(PreservedLastSelectedItem preservedLastSelectedItem)
        {
            if (preservedLastSelectedItem == null)
                return;
            if (string.IsNullOrEmpty(preservedLastSelectedItem.LastSelectedItem))
                return;

            bool bSetLastSelectedItem = SetLastSelectedItem;
            try
            {
                SetLastSelectedItem = true;
                RestoreLastSelectionWithGroup(preservedLastSelectedItem.LastSelectedItem, preservedLastSelectedItem.LastSelectedItemColumnIndex, preservedLastSelectedItem.LastSelectedGroupRow);
            }
            finally
            {
                SetLastSelectedItem = bSetLastSelectedItem;
            }
        }

        /// <summary>
        /// Passing an empty group row skips the group lookup, so the search starts at row 0 of
        /// Rows.
        /// </summary>
        private void RestoreLastSelection(string lastSelectedItem, int lastSelectedItemColumnIndex)
        {
            RestoreLastSelectionWithGroup(lastSelectedItem, lastSelectedItemColumnIndex, string.Empty);
        }

        /// <summary>
        /// This will restore the last item that had focus
        /// </summary>
        protected void RestoreLastSelectionWithGroup(string lastSelectedItem, int lastSelectedItemColumnIndex, string lastSelectedGroupRow)
        {
            // One-shot guard: the flag is cleared on entry, so a second call does nothing until
            // SetLastSelectedItem is set again.
            if (SetLastSelectedItem)
            {
                SetLastSelectedItem = false;
                if (!string.IsNullOrEmpty(lastSelectedItem))
                {
                    AFGridViewRows rows = Rows;
                    int startingRow = 0;
                    // When a group row is named and found, it is expanded if closed and the first
                    // path segment is searched from that group's row index.
                    if (!string.IsNullOrEmpty(lastSelectedGroupRow))
                    {
                        AFGridViewGroupRow groupRow = FindGroupRow(lastSelectedGroupRow);
                        if (groupRow != null)
                        {
                            if (!groupRow.ItemsOpened) // Keep it as it was already opened
                                ToggleRow(groupRow);
                            startingRow = groupRow.RowIndex;
                        }
                    }

                    // The path is split into names by ParseRowPath and walked level by level. For
                    // a three-name path, the first name is matched in Rows from startingRow,
                    // selected and expanded; the second is matched in that row's child rows from 0
                    // and expanded; the third is selected but left unexpanded.
                    string[] aRows = ParseRowPath(lastSelectedItem);
                    for (int iIdx = 0; iIdx < aRows.Length; iIdx++)
                    {
                        string sName = aRows.GetValue(iIdx) as string;
                        // An empty segment or a missing row ends the walk; rows matched so far
                        // stay selected.
                        if (string.IsNullOrEmpty(sName))
                            break;
                        AFGridViewRow theRow = FindMatchingRow(sName, rows, startingRow);
                        if (theRow == null)
                            break;
                        // Clears earlier highlights so that only the row matched at this level
                        // stays highlighted.
                        ClearHighlightedRows();
                        // Column choice: the remembered column index when
                        // LastSelectedItemColumnIndex is visible, else the current selection's
                        // column, else the first valid cell to the right of column 0.
                        int columnIndex = -1;
                        if (VisibleColumn(LastSelectedItemColumnIndex))
                            columnIndex = lastSelectedItemColumnIndex;
                        if (!ValidColumn(columnIndex) && CurrentSelection != null)
                            columnIndex = CurrentSelection.ColumnIndex;
                        if (ValidColumn(columnIndex))
                        {
                            SelectCellBase(columnIndex, theRow.RowIndex, true);
                            // An edit is cancelled when the row's Tag fails IsGoodQuality.
                            if (!IsGoodQuality(theRow.Tag))
                                CancelTheEdit(false);
                        }
                        else
                        {
                            IGridCellBase cell = FindFirstValidCellRight(0, theRow.RowIndex, false);
                            if (cell != null)
                            {
                                SelectCellBase(cell.ColumnIndex, cell.RowIndex, true);
                                if (!IsGoodQuality(cell.Tag))
                                    CancelTheEdit(false);
                            }
                        }
                        // Intermediate rows are expanded so their child rows exist for the next
                        // segment's search; the final row keeps its expanded state.
                        if (iIdx < aRows.Length - 1 && !theRow.ItemsOpened) // Open only if we are not at the end
                            ToggleRow(theRow);
                        // Only the first segment uses the group offset; child collections are
                        // searched from their start.
                        startingRow = 0;
                        rows = theRow.Rows;
                    }
                }

            }
        }

        /// <summary>
        /// Indicates whether the control should be retracted offscreen
        /// </summary>
        protected bool MoveOffScreen
        {
            get { return mbMoveOffScreen; }
            set
            {
                // Only true requests a post-process pass; setting false just clears the flag.
                mbMoveOffScreen = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Moves all the cell controls offscreen
        /// </summary>
        protected void HandleMoveOffScreen()
        {
            // The flag is cleared first, then each of the six editing controls is moved
            // off-screen.
            if (MoveOffScreen)
            {
                MoveOffScreen = false;
                MoveControlOffScreen(afValueCell);
                MoveControlOffScreen(afValueTypedCell);
                MoveControlOffScreen(afComboBoxCtrl);
                MoveControlOffScreen(afDateTimePicker);
                MoveControlOffScreen(afTextButtonCtrl);
                MoveControlOffScreen(afCategories);
            }
        }

        /// <summary>
        /// Handle the case when the cell control is present
        /// </summary>
        protected bool HandleCellControlPresent()
        {
            // Returns true only when a pending control update was positioned in this call; an
            // error-only pass returns false.
            bool bPositionedCellControl = false;
            if (CellControlPresent)
            {
                if (ControlUpdated)
                {
                    IGridControl gridControl = CellControl as IGridControl;
                    // Without an IGridControl cell, the control's own bounds are invalidated
                    // instead of the cell's screen rectangle.
                    if (gridControl != null && gridControl.Cell != null) // Some controls can delay the update so it's better to just invalidate the portion of the screen.
                    {
                        Rectangle cellBounds = GetCellScreenCoordinates(gridControl.Cell);
                        MyInvalidate(cellBounds);
                    }
                    else
                    {
                        MyInvalidate(CellControl.Bounds);
                    }
                    CellControlVisible = true;
                    CellControl.BringToFront();
                    // Focus is moved into the cell control only when the grid already contains
                    // focus.
                    if (ContainsFocus)
                        SetCellControlFocus();
                    UpdateControlPosition(true, true);
                    bPositionedCellControl = true;
                }
                // After an error, the flag is cleared and focus is given back to the cell control
                // if the grid holds focus.
                if (ErrorOccurred)
                {
                    ErrorOccurred = false;
                    if (ContainsFocus)
                        SetCellControlFocus();
                }
                // Cleared whether or not it was set, so the next pass does not reposition the
                // control again.
                ControlUpdated = false;
            }
            return bPositionedCellControl;
        }
        /// <summary>
        /// Return the selected objects
        /// </summary>
        /// <param name="selectedRows"></param>
        /// <returns></returns>
        protected object GetSelectedObject(out AFGridViewRows selectedRows)
        {
            // Falls back to the grid's own AFObject only when no rows are selected; if rows are
            // selected but no object resolves, null is returned.
            selectedRows = null;
            object foundObject = SelectedObjects(false, out selectedRows);
            if (foundObject == null) // If a sub item is not found - it's possible to drill into an element attribute set plus other objects so check '
            {
                if (selectedRows == null || selectedRows.Count <= 0)
                    foundObject = AFObject;
            }
            return foundObject;
        }

        /// <summary>
        /// HandleSelectionChanged
        /// </summary>
        protected void HandleSelectionChanged()
        {
            // One-shot: the flag is cleared before OnSelectionChange is raised. OnItemSelected is
            // raised only when the grid has focus or IssueOnItemSelectedImmediately is set.
            if (SelectionChanged)
            {
                SelectionChanged = false;
                OnSelectionChange(EventArgs.Empty);
                AFGridViewRows selectedRows;
                // update the control position - if it should be moved offscreen - the grid will take care of it
                UpdateControlPosition(true, true);
                SelectionChangeEventArgs args = new SelectionChangeEventArgs(GetSelectedObject(out selectedRows), ListHasSelectedItems);
                if (this.ContainsFocus || IssueOnItemSelectedImmediately)
                    OnItemSelected(args);

                // change the image if the properties dialog is up
                if (selectedRows != null && GridViewParent != null && GridViewParent.ShowPropertiesSubwindow)
                {
                    foreach (AFGridViewRow selectedRow in selectedRows)
                        UpdateTheRow(selectedRow.Index);
                }
             }
        }
        /// <summary>
        /// Indicates whether the scroll bars need to be adjusted.
        /// </summary>
        protected bool UpdateScrollbars
        {
            get { return mbUpdateScrollbars; }
            set
            {
                // Same pattern as MoveOffScreen: only true requests a post-process pass.
                mbUpdateScrollbars = value;
                if (value)
                    SetPostProcessEvent();
            }
        }
        /// <summary>
        /// Adjust scroll bars
        /// </summary>
        protected void HandleUpdateScrollBars()
        {
            if (UpdateScrollbars)
            {
                // The flag is cleared first; the last column is adjusted before the scroll bars
                // are recomputed, then the automation structure is checked.
                UpdateScrollbars = false;
                AdjustLastColumn();
                UpdateScrollBars(false);
                CheckAutomationStructureInvalidatedChange(false);
            }
        }
        /// <summary>
        /// NewlyAddedRow
        /// </summary>
        protected AFGridViewRow NewlyAddedRow
        {
            get { return mNewlyAddedRow; }
            set
            {
                // Only a non-null row requests a pass; clearing to null does not.
                mNewlyAddedRow = value;
                if (value != null)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Ensure that the newly added row is visible
        /// </summary>
        protected void HandleNewlyAddedRow()
        {
            if (NewlyAddedRow != null)
            {
                // The row is copied and the property cleared first; it is scrolled into view only
                // while the cell control is not editing.
                AFGridViewRow temp = NewlyAddedRow;
                NewlyAddedRow = null;
                if (!ControlEditing(CellControl))
                    EnsureRowVisible(temp.RowIndex);
            }
        }
        /// <summary>
        /// Handle all the events that require another invalidation
        /// </summary>
        protected void HandlePostProcessEventChanges()
        {
            // if the handle has not been created yet, then don't do anything yet and exit
            if (!IsHandleCreated)
                return;
            // Any exception ends the pass silently, and the steps after it are not run until the
            // next pass.
            try
            {
                // Each step checks and clears its own flag, so a step runs at most once per pass
                // unless its flag is set again during the pass.
                if (CancelEditing)
                {
                    CancelEditing = false;
                    CancelTheEdit(false);
                }
                if (ResetTheScroll)
                {
                    ResetTheScroll = false;
                    ResetScroll();
                }
                // The redraw runs before RestoreSortInformation so that the sort column it saves
                // is reapplied in this same pass.
                HandleRedrawContents(false);
                HandleMoveOffScreen();
                HandleSelectionChanged();
                HandleUpdateScrollBars();
                HandleNewlyAddedRow();
                if (InitiallySelectedItem != null)
                {
                    // The item is taken and cleared before AFSelection is set, and AFSelection is
                    // assigned only when it differs.
                    object temp = InitiallySelectedItem;
                    InitiallySelectedItem = null;
                    if (AFSelection != temp)
                        AFSelection = temp;
                }
                RestoreSortInformation();
                HandleCellControlPresent();

                // Add key press in
                if (!string.IsNullOrEmpty(StartingText))
                {
                    AddKeyPress(StartingText);
                    StartingText = string.Empty;
                }
                if (IgnoreClearOfControl)
                    IgnoreClearOfControl = false;

                if (UpdateAllTheRows)
                {
                    UpdateAllTheRows = false;

                    // For a categorize-item list, the row update is put off until a refresh-all
                    // arrives; while none is pending, the request is kept for the next pass (in the
                    // field: the property would ask for a pass at once, and so on without end).
                    bool foundOne = true;
                    if (AFOperations.MatchesCategorizeItemIdentity(AFHelper.GetSingularIdentity(AFListIdentity)))
                    {
                        foundOne = false;
                        if (!RefreshAll) // Another event will be coming..
                            mUpdateAllTheRows = true;
                    }
                    // For lists that are not categorize-item lists, the rows are updated in this
                    // pass.
                    if (foundOne)
                    {
                        UpdateTheRows();
                    }
                }

                // Handle 'Remove' of a pending extended property
                if (mRemovedExtendedProperties != null && mRemovedExtendedProperties.Count > 0)
                    RemovePendingExtendedProperties();

                // The links timer starts only once columns exist; with no columns, the links and
                // help labels are hidden and CheckTheLinksButtons stays set for a later pass.
                if (CheckTheLinksButtons && Columns.Count > 0)
                {
                    CheckTheLinksButtons = false;
                    StartLinksTimer();
                }
                else if (Columns.Count <= 0)
                {
                    linkMore.Visible = false;
                    labelHelp.Visible = false;
                }
            }
            catch (Exception)
            {
                //  do nothing
            }
        }

        /// <summary>
        /// InitiallySelectedItem
        /// </summary>
        protected object InitiallySelectedItem
        {
            get { return mInitiallySelectedItem; }
            set
            {
                // Only a non-null item requests a pass.
                mInitiallySelectedItem = value;
                if (value != null)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// SaveSortInformation
        /// </summary>
        protected void SaveSortInformation()
        {
            // The order is captured only when a sort column exists; otherwise mSavedSortOrder
            // keeps its earlier value, and the null column means nothing is restored.
            SavedSortColumn = FindSortColumn();
            if (SavedSortColumn != null)
                mSavedSortOrder = SavedSortColumn.SortOrder;
        }
        /// <summary>
        /// SaveSortInformationBeforeFilterApplied
        /// </summary>
        protected void SaveSortInformationBeforeFilterApplied()
        {
            // Uses separate fields from SaveSortInformation, so one save does not overwrite the
            // other.
            SavedSortColumnBeforeFilter = FindSortColumn();
            if (SavedSortColumnBeforeFilter != null)
                mSavedSortOrderBeforeFilter = SavedSortColumnBeforeFilter.SortOrder;
        }
        /// <summary>
        /// SavedSortColumnBeforeFilter
        /// </summary>
        protected AFGridViewColumn SavedSortColumnBeforeFilter
        {
            get { return mSavedSortColumnBeforeFilter; }
            set
            {
                // As with SavedSortColumn, a non-null column requests a post-process pass.
                mSavedSortColumnBeforeFilter = value;
                if (value != null)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// SavedSortColumn
        /// </summary>
        protected AFGridViewColumn SavedSortColumn
        {
            get { return mSavedSortColumn; }
            set
            {
                mSavedSortColumn = value;
                if (value != null)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// RestoreSortInformation
        /// </summary>
        protected void RestoreSortInformation()
        {
            // The index is read before the column is cleared; clearing to null requests no further
            // pass. The column is then sorted with the saved order and the current selection is
            // scrolled into view.
            if (SavedSortColumn != null)
            {
                int temp = SavedSortColumn.ColumnIndex;
                SavedSortColumn = null;
                SortColumn(temp, mSavedSortOrder);
                EnsureCurrentSelectionVisible();
            }
        }
        /// <summary>
        /// Return true if the tag matches the row
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        protected bool TagMatchesRows(object tag, AFGridViewRow row)
        {
            // A null row never matches; otherwise AFHelper.Equal compares the given tag with the
            // row's Tag.
            if (row == null)
                return false;
            return AFHelper.Equal(tag, row.Tag);
        }

        /// <summary>
        /// Return true if the tag matches the row
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        protected bool TagMatchesRows(object tag, int rowIndex)
        {
            // Out-of-range indexes and missing rows return false before Rows is indexed.
            if (!ValidRow(rowIndex) || Rows == null)
                return false;
            AFGridViewRow row = Rows[rowIndex];
            return TagMatchesRows(tag, row);
        }

        /// <summary>
        /// Check to see if the grid is out of whack after a update or delete
        /// </summary>
        protected void CheckCurrentSelection()
        {
            // After an add or delete, the selected cell may point at a row that now holds another
            // object. When its Tag is no longer valid or no longer matches that row, the first
            // valid cell to the right in the same row is used, else the first valid cell in the
            // grid; the selection is then scrolled into view.
            if (CurrentSelection != null)
            {
                if (!AFValid(CurrentSelection.Tag) ||
                    !TagMatchesRows(CurrentSelection.Tag, CurrentSelection.RowIndex))
                {
                    IGridCellBase cell = FindFirstValidCellRight(CurrentSelection.ColumnIndex, CurrentSelection.RowIndex, false);
                    if (cell != null)
                        CurrentSelection = cell;
                    else
                        SelectFirstValidCell();
                }
                EnsureCellVisible(CurrentSelection);
            }
        }

        /// <summary>
        /// Check to see if we need to do a refresh all
        /// </summary>
        protected bool DoRefreshAll()
        {
            // Returns whether a refresh-all was pending on entry, even if the refresh then throws.
            bool bRefreshedSomething = RefreshAll;
            if (RefreshAll)
            {
                object refreshAllObject = null;
                try
                {
                    // RefreshAllObject is read and RefreshAll cleared under the same
                    // mRefreshEvents lock.
                    lock (mRefreshEvents)
                    {
                        refreshAllObject = RefreshAllObject;
                    }
                    // For a plain collection, selection is saved, the collection refreshed,
                    // selection restored and then rechecked; annotations and extended properties
                    // have their own redraws.
                    if (!DisplayingExtendedProperties && !DisplayingAnnotations)
                    {
                        SaveSelectedState(true);
                        RefreshTheCollection(refreshAllObject);
                        RestoreSelectedState();
                        CheckCurrentSelection();
                    }
                    else if (DisplayingAnnotations)
                    {
                        RedrawAnnotations();
                    }
                    else
                    {
                        RedrawExtendedProperties();
                    }
                    lock (mRefreshEvents)
                    {
                        // If an earlier step throws, this line is skipped and RefreshAll stays
                        // set.
                        RefreshAll = false;
                    }
                    // A refresh of one specific object cancels any full redraw that was pending.
                    if (refreshAllObject != null)
                        RedrawTheContents = false;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Scroll bars are flagged whether the refresh succeeded or threw.
                    UpdateScrollbars = true;
                }
            }
            return bRefreshedSomething;
        }

        /// <summary>
        /// Handle the combobox being added
        /// </summary>
        protected bool HandleComboBoxUpdate(AFChangedEventArgs e)
        {
            // Only for a Ports list receiving a sub-object event about an element or model
            // template: the allowed-element-template column gets a fresh choice list from the
            // database's element templates. Returns true whenever the list has a database, even if
            // the column is missing, and HandleRefreshEvents then skips normal row handling for
            // the event.
            bool bSpecialCaseMatched = false;
            // Handle the additional of a type - then adjust the list
            if (AFValid(AFList) && AFList.Identity == AFIdentity.Ports && e.IsSubObjectEvent)
            {
                if (e.Identity == AFIdentity.ElementTemplate || e.Identity == AFIdentity.ModelTemplate)
                {
                    OSIsoft.AF.Modeling.AFPorts ports = AFList as OSIsoft.AF.Modeling.AFPorts;
                    if (ports != null && ports.Database != null)
                    {
                        if (ports.Database != null)
                        {
                            ArrayList temp = AFHelper.ElementTemplates(ports.Database.ElementTemplates, true, false);
                            if (temp != null)
                            {
                                AFGridViewColumn column = this.Columns.FindColumn(FindColumnString(GridViewColumnNameIDs.AllowedElementTemplate));
                                if (column != null)
                                    column.Choices = temp;
                            }
                        }
                        bSpecialCaseMatched = true;
                    }
                }
            }
            return bSpecialCaseMatched;
        }

        /// <summary>
        /// AlreadyUpdatedDueToDependencies
        /// </summary>
        protected bool AlreadyUpdatedDueToDependencies
        {
            // Guards against running the full row update more than once for a run of dependency
            // events.
            get { return mAlreadyUpdatedDueToDependencies; }
            set { mAlreadyUpdatedDueToDependencies = value; }
        }
        internal bool UpdateDueToDependency(ObjectChanges objectChanges)
        {
            // A null change record is treated as not needing a dependency update.
            if (objectChanges == null)
                return false;
            return UpdateDueToDependency(objectChanges.Sender, objectChanges.ChangedEventArgs);
        }
        /// <summary>
        /// UpdateDueToDependency
        /// </summary>
        protected bool UpdateDueToDependency(object sender, AFChangedEventArgs e)
        {
            // Null event args and empty grids need no dependency update.
            if (e == null) // Ignore the blank ones
                return false;
            if (Rows == null || Rows.Count <= 0)
                return false;

            bool bNeedsDependencyUpdate = false;
            AFIdentity identity = AFListIdentity;
            // When the list identity is Undefined, the collection identity decides the match.
            if (identity == AFIdentity.Undefined)
                identity = CollectionIdentity;
            // AttributeTemplateExcluded matters to CreateConfig, QualitySystemState and
            // ConfigMismatch lists; IsNotificationAcknowledged matters to ElementHierarchy,
            // EventFrameHierarchy and Ports lists. Other pairs return false.
            switch (e.Identity)
            {
                case AFIdentity.AttributeTemplateExcluded:
                    switch (identity)
                    {
                        case AFIdentity.CreateConfig:
                        case AFIdentity.QualitySystemState:
                        case AFIdentity.ConfigMismatch:
                            bNeedsDependencyUpdate = true;
                        break;
                    }
                    break;
                case AFIdentity.IsNotificationAcknowledged:
                    switch (identity)
                    {
                        case AFIdentity.ElementHierarchy:
                        case AFIdentity.EventFrameHierarchy: 
                        case AFIdentity.Ports:
                            bNeedsDependencyUpdate = true;
                            break;
                    }
                    break;
            }
            // We don't want to call this a again and again
            if (bNeedsDependencyUpdate && !AlreadyUpdatedDueToDependencies)
            {
                // tempIdentity starts Undefined, so UpdateIndividualRow resolves the identity from
                // the first non-group row with a Tag and reuses it for every later row.
                AFIdentity tempIdentity = AFIdentity.Undefined;
                foreach (AFGridViewRow row in Rows)
                {
                    if (row == null || row.IsGroupRow)
                        continue;
                    UpdateIndividualRow(row, ref tempIdentity);
                }
            }
            // Set to this call's result, so a second matching event skips the row loop, while any
            // event that does not match resets the guard to false.
            AlreadyUpdatedDueToDependencies = bNeedsDependencyUpdate;

            // True tells HandleRefreshEvents the event is fully handled and needs no other
            // processing.
            return bNeedsDependencyUpdate;
        }
        /// <summary>
        /// UpdateIndividualRow
        /// </summary>
        protected void UpdateIndividualRow(AFGridViewRow row, ref AFIdentity identity)
        {
            // Rows without a Tag are skipped and leave the identity unresolved for the next row.
            if (row == null || row.Tag == null)
                return;
            try
            {
                // Get the identity only once!!!
                if (identity == AFIdentity.Undefined)
                    identity = AFHelper.GetIdentity(row.Tag);
                // Once resolved, the identity is not checked again; a later row whose Tag is
                // another type reaches UpdateRow as null through the as cast. Identities not
                // listed here leave the row unchanged.
                switch (identity)
                {
                    case AFIdentity.AnalysisRule:   // OSIsoft.AF.Analysis.AFAnalysisRule
                        UpdateRow(row, row.Tag as OSIsoft.AF.Analysis.AFAnalysisRule);
                        break;
                    case AFIdentity.AnalysisTemplate:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Analysis.AFAnalysisTemplate);
                        break;
                    case AFIdentity.Attribute:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFAttribute);
                        break;
                    case AFIdentity.AttributeTemplate:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFAttributeTemplate);
                        break;
                    case AFIdentity.Case:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Analysis.AFCase);
                        break;
                    case AFIdentity.Element:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFElement);
                        break;
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.ModelTemplate:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFElementTemplate);
                        break;
                    case AFIdentity.EventFrame:
                        UpdateRow(row, row.Tag as OSIsoft.AF.EventFrame.AFEventFrame);
                        break;
                    case AFIdentity.Model:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Modeling.AFModel);
                        break;
                    case AFIdentity.Port:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Modeling.AFPort);
                        break;
                    case AFIdentity.ReferenceType:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFReferenceType);
                        break;
                    case AFIdentity.Result:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Analysis.AFResult);
                        break;
                    case AFIdentity.Table:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFTable);
                        break;
                    case AFIdentity.TableConnection:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Asset.AFTableConnection);
                        break;
                    case AFIdentity.TimeRule:
                        UpdateRow(row, row.Tag as OSIsoft.AF.Time.AFTimeRule);
                        break;
                    case AFIdentity.Transfer:
                        UpdateRow(row, row.Tag as OSIsoft.AF.EventFrame.AFTransfer);
                        break;
                }
            }
            catch (Exception )
            {
                //  do nothing
            }
        }
        internal bool IsParentOfSubObjectAdd(IAFList list, ObjectChanges objectChanges)
        {
            // Only SubObjectAdd events for a valid list that has a parent qualify.
            if (!AFValid(list) || list.Parent == null || 
                objectChanges == null ||
                objectChanges.ChangedEventArgs.Action != AFChangeAction.SubObjectAdd)
                return false;

            // With an empty ParentID, the event matches when its sender is the list's parent;
            // otherwise the parent's ID is compared with ParentID.
            if (Guid.Empty.Equals(objectChanges.ChangedEventArgs.ParentID) && object.Equals(objectChanges.Sender, list.Parent))
                return true;

            return object.Equals(AFHelper.GetID(list.Parent), objectChanges.ChangedEventArgs.ParentID);
        }
        private bool ValueUpdateSpecialCase(AFChangedEventArgs e)
        {
            // Lets value-change events through when BelongsInCollection says no: Result changes
            // for CreateConfig or QualitySystemState lists, and Attribute changes when attribute
            // values are shown on a base element list.
            if (e.Action != AFChangeAction.SubObjectValueChange)
                return false;

            // Ok this was specifically called back to update the results - do it regardless of list
            bool bItIsTemporaryStateToggle = false;
            if (e.Identity == AFIdentity.Result)
            {
                if (this.AFListIdentity == AFIdentity.CreateConfig || AFListIdentity == AFIdentity.QualitySystemState)
                {
                    bItIsTemporaryStateToggle = true;
                }
            }

            // Ok this was specifically called back to update the attributes - do it regardless of list
            if (e.Identity == AFIdentity.Attribute)
            {
                if (DisplayAttributeValues || DisplayTheAttributeValueColumns)
                {
                    if (IsBaseElementList(AFList))
                    {
                        bItIsTemporaryStateToggle = true;
                    }
                }
            }
            return bItIsTemporaryStateToggle;
        }

        private void CheckClearCacheAction(AFChangedEventArgs e)
        {
            // Only a deleted Result matters, and only for CreateConfig or QualitySystemState
            // lists, where its cached attribute value is dropped by ID.
            if (e.Action != AFChangeAction.Delete || e.Identity != AFIdentity.Result)
                return;

            if (this.AFListIdentity == AFIdentity.CreateConfig || AFListIdentity == AFIdentity.QualitySystemState)
            {
                RemoveAttributeValue(e.ID);
            }
        }
        /// <summary>
        /// Handle a refresh event sequentially
        /// </summary>
        protected void HandleRefreshEvents()
        {
            // Events are applied in queue order; once one sets bNeedRefreshAll, the rest of the
            // batch is skipped and a full redraw is requested instead.
            bool bNeedRefreshAll = false;
            bool bNeedsScrollUpdating = true;
            List<object> addedRows = new List<object>();
            try
            {
                {
                    // Each new batch may run the dependency row update once more.
                    AlreadyUpdatedDueToDependencies = false; // We have a fresh refresh - so we can update again
                    UpdateDelayedValues();
                    SetToWaitCursor();
                    // Caches objects by ID within this batch: a Saving event records its sender,
                    // and a later sub-object event with the same ID reuses it instead of calling
                    // FindObject. Results of FindObject, null included, are cached too.
                    HybridDictionary searchResults = new HybridDictionary(); // rebuild the results hash
                    List<ObjectChanges> contents = null;
                    GetRefreshContents(out contents);
                    // On an empty queue the finally still runs, so the shift width is adjusted,
                    // scroll bars flagged and the cursor reset.
                    if (contents == null)
                        return;
                    RowWasAdded = false;
                    // Only the first row added in the batch passes true to AddTheRow; later adds
                    // pass false.
                    bool bFirstRowAddedInBatch = true;
                    for (int i = 0; i < contents.Count; i++)
                    {
                        if (bNeedRefreshAll)
                            break;
                        // Reset per event; only the final event's outcome decides whether scroll
                        // bars are flagged.
                        bNeedsScrollUpdating = true;
                        ObjectChanges changes = contents[i];
                        if (changes == null || UpdateDueToDependency(changes))
                            continue;
                        object sender = changes.Sender;
                        AFChangedEventArgs e = changes.ChangedEventArgs;
                        if (e != null)
                        {
                            bool specialCaseDetected = false;
                            bool belongsInCollection = BelongsInCollection(changes.Sender, e);

                            // Value-change special cases count as belonging even when the
                            // collection test fails.
                            if (!belongsInCollection)
                                belongsInCollection = ValueUpdateSpecialCase(e);


                            bool comboBoxCase = HandleComboBoxUpdate(e);

                            // Skips combo-box template events, Refresh, Replace and
                            // ReferenceResolved; DescendantSaved, Saved and Saving pass only when
                            // the event belongs to the collection.
                            if (!comboBoxCase &&
                                e.Action != AFChangeAction.Refresh &&
                                e.Action != AFChangeAction.Replace &&
                                (belongsInCollection || e.Action != AFChangeAction.DescendantSaved) &&
                                e.Action != AFChangeAction.ReferenceResolved &&
                                ((e.Action != AFChangeAction.Saved && e.Action != AFChangeAction.Saving) || (belongsInCollection))
                                )
                            {
                                if (e.Action == AFChangeAction.Saving)
                                {
                                    Guid saveGuid = AFHelper.GetID(sender);
                                    if (!Guid.Empty.Equals(saveGuid) && !searchResults.Contains(saveGuid))
                                        searchResults[saveGuid] = sender;
                                }
                                else if (e.IsSubObjectEvent)
                                {
                                    // Sub-object events outside the collection are dropped before
                                    // any lookup.
                                    if (!belongsInCollection)
                                        continue; // Not interested in this subobject (either now or earlier)
                                    Guid subID = e.ID;
                                    if (searchResults.Contains(subID))
                                        sender = searchResults[subID];
                                    else
                                    {
                                        // A deleted sub-object of an element that FindObject
                                        // cannot resolve does not force a full redraw;
                                        // forceRedrawOnNextFilterChange is set instead.
                                        if (e.Action == AFChangeAction.Delete && !specialCaseDetected && AFHelper.GetIdentity(sender) == AFIdentity.Element)
                                        {
                                            specialCaseDetected = true;
                                        }
                                        sender = FindObject(changes);
                                        searchResults[subID] = sender;
                                    }
                                    changes.FoundObject = sender;
                                }
                                if (sender != null)
                                {
                                    if (e.Action == AFChangeAction.SubObjectAdd)
                                    {
                                        if (belongsInCollection || (IsModelCollection && e.Identity == AFIdentity.Model))
                                        {
                                            bool bOkToAdd = true;
                                            // For a database list, a new child of the list's
                                            // parent is added to AFList, or to the search results
                                            // when AFSearchBase is set, if not already present; a
                                            // row is added only when the grid does not already
                                            // show it.
                                            if (AFListIdentity == AFIdentity.Database)
                                            {
                                                if (AFValid(AFList) && IsParentOfSubObjectAdd(AFList, changes) &&
                                                    !((IList)AFList).Contains(sender))
                                                {
                                                    if (AFSearchBase == null)
                                                        ((IList)AFList).Add(sender);
                                                    else
                                                        AFSearchBase.AddToSearchResults(sender, true);
                                                }
                                                // Check to see if we already added it to the list
                                                bOkToAdd = !ChildExistsInGrid(changes.Sender, sender);
                                            }
                                            if (bOkToAdd)
                                            {
                                                // With that setting on outside the traits dialog,
                                                // the row is added without first-row handling and is
                                                // not highlighted.
                                                if (AFOperations.UpdateGridViewBaseRowSelectOnlyInTraitsDialog && !DisplayingTraits)
                                                    AddTheRow(changes, false);
                                                else
                                                {
                                                    AddTheRow(changes, bFirstRowAddedInBatch);
                                                    addedRows.Add(sender);
                                                }
                                            }
                                            // Cleared after any add attempt that belongs, so later
                                            // adds in the batch pass false.
                                            bFirstRowAddedInBatch = false;
                                        }
                                    }
                                    else if (e.Action == AFChangeAction.Delete)
                                        RemoveTheRow(changes);
                                    else if (e.Action == AFChangeAction.Saving)
                                        RemoveTheRow(sender);
                                    else if (e.Action == AFChangeAction.Rename)
                                    {
                                        if (belongsInCollection)
                                        {
                                            // Ports are looked up with the second argument true; a
                                            // found row is updated in place.
                                            ArrayList foundRows = FindTagRowIndex(sender, sender is OSIsoft.AF.Modeling.AFPort);
                                            if (foundRows != null)
                                                UpdateTheRow(sender, foundRows);
                                        }
                                    }
                                    else if (e.Action == AFChangeAction.Save ||
                                            (belongsInCollection && e.Action == AFChangeAction.DescendantSaved) ||
                                            (e.Action == AFChangeAction.SubObjectValueChange || !CellControlPresent || !e.IsSubObjectEvent))
                                    {
                                        if (!e.IsSubObjectEvent)
                                            sender = changes.Sender;
                                        ArrayList foundRows = this.FindTagRowIndex(sender, sender is OSIsoft.AF.Modeling.AFPort);
                                        // When no row matches, a Saved event on a ports list
                                        // refreshes port images, and an attribute template change
                                        // finds the template and updates the row of its attribute.
                                        if (foundRows != null)
                                            UpdateTheRow(sender, foundRows);
                                        else if (e.Action == AFChangeAction.Saved && AFList is OSIsoft.AF.Modeling.AFPorts)
                                            UpdatePortImages();
                                        else if (e.Identity == AFIdentity.AttributeTemplate)
                                        {
                                            OSIsoft.AF.Asset.AFAttributeTemplate template = sender as OSIsoft.AF.Asset.AFAttributeTemplate;
                                            if (!AFValid(template))
                                                template = FindAttributeTemplate(changes.Sender, e.ID);
                                            if (AFValid(template))
                                            {
                                                OSIsoft.AF.Asset.AFAttribute attr = FindAttribute(template, out foundRows);
                                                if (attr != null && foundRows != null)
                                                    UpdateTheRow(attr, foundRows);
                                            }
                                        }
                                    }
                                    else
                                        bNeedsScrollUpdating = false;
                                }
                                else if (!specialCaseDetected)
                                    bNeedRefreshAll = AFHelper.BelongsInCollection(AFList, e.Identity);
                                else
                                {
                                    forceRedrawOnNextFilterChange = true;
                                }
                            }
                        }
                        else
                        {
                            // A change record without event args forces a full redraw.
                            bNeedRefreshAll = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during the batch forces a full redraw.
                bNeedRefreshAll = true;
            }
            finally
            {
                // Always runs: the redraw and scroll flags are set through their setters, which
                // request another post-process pass; rows added in this batch are highlighted and
                // the cursor is reset.
                AdjustShiftWidth();
                if (bNeedRefreshAll)
                    RedrawTheContents = true;
                if (bNeedsScrollUpdating)
                    UpdateScrollbars = true;
                if (addedRows != null && addedRows.Count > 0)
                    HighlightRows(addedRows, true);
                ResetToDefaultCursor();
            }
        }
    }
}
