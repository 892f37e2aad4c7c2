using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.PI;
namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        #region EventHandlers

        /// <summary>
        /// Event that is fired when the user "unchecks" the visibility of a column
        /// </summary>
        [Description("Event raised when the user changes the visibility of a column."), Category("AF")]
        public event ColumnVisibleChangeEventHandler      ColumnVisibleChangeEvent;

        /// <summary>
        /// Raises the <see cref="ColumnVisibleChangeEvent" /> event.
        /// </summary>
        /// <param name="e">Provides the EventArgs</param>
        protected virtual void OnColumnVisibleChangeEvent(System.EventArgs e)
        {
            if (ColumnVisibleChangeEvent != null)
                ColumnVisibleChangeEvent(this, e);
        }

        /// <summary>
        /// This event is raised when the select changes.
        /// </summary>
        [Description("Event raised when the selection has changed."), Category("AF")]
        public event SelectionChangeEventHandler               SelectionChange;

        /// <summary>
        /// Used to manually raise the <see cref="SelectionChange" /> event
        /// </summary>
        /// <param name="e">Provides an <see cref="System.EventArgs" /></param>
        protected virtual void OnSelectionChange(System.EventArgs e)
        {
            if (SelectionChange != null)
                SelectionChange(this, e);
        }

        /// <summary>
        /// This event is raised when the Collection is redrawn
        /// </summary>
        [Description("Event raised when the collection is redrawn."), Category("AF")]
        public event CollectionRedrawnEventHandler                      CollectionRedrawnEvent;

        /// <summary>
        /// Used to manually raise the <see cref="CollectionRedrawnEvent" /> event
        /// </summary>
        /// <param name="e">Provides an <see cref="System.EventArgs" /></param>
        protected virtual void OnCollectionRedrawnEvent(System.EventArgs e)
        {
            // The group-by message is updated before subscribers run, so handlers of
            // CollectionRedrawnEvent already see the message that matches the redrawn rows.
            UpdateGroupByMessage();
            if (CollectionRedrawnEvent != null)
                CollectionRedrawnEvent(this, e);
        }

        #endregion

        #region Filter Updates

        /// <summary>
        /// Walks the grid's Rows collection and sorts each row into one of two outputs. A valid tag
        /// goes into alreadySeen, and if that row is visible and has a parent it is handed back to
        /// the parent through AddUnique. A row whose tag is no longer valid, and which is not a
        /// group row, has its RowIndex added to deletedTags, so the list holds row indexes rather
        /// than tags. Either ref argument is created when it arrives null, so callers may pass
        /// null.
        /// </summary>
        void UpdateAlreadySeen(ref HashSet<object> alreadySeen, ref ArrayList deletedTags)
        {
            if (alreadySeen == null)
            {
                alreadySeen = new HashSet<object>();
            }
            if (deletedTags == null)
            {
                deletedTags = new ArrayList();
            }
            foreach (AFGridViewRow row in Rows)
            {
                if (AFValid(row.Tag))
                {
                    alreadySeen.Add(row.Tag);
                    if (row.ParentRow != null && row.Visible)
                    {
                        row.ParentRow.AddUnique(row);
                    }
                }
                else if (!row.IsGroupRow)
                {
                    deletedTags.Add(row.RowIndex);
                }
            }
        }

        /// <summary>
        /// Adds the tag of every row in the grid's Rows collection with a valid tag to alreadySeen,
        /// creating the set when null. It is called after rows were opened for a filter match, so
        /// that later filter rows showing those tags count as already present and are not added a
        /// second time.
        /// </summary>
        void UpdateAlreadySeen(AFGridViewRows rows, ref HashSet<object> alreadySeen)
        {
            if (alreadySeen == null)
            {
                alreadySeen = new HashSet<object>();
            }
            foreach (AFGridViewRow row in Rows)
            {
                if (AFValid(row.Tag))
                {
                    alreadySeen.Add(row.Tag);
                }
            }
        }

        /// <summary>
        /// Puts in filter rows, if not already existing
        /// </summary>
        protected virtual void AddFilterRowsBackToCollection(AFGridViewRows filterRows)
        {
            // A null or empty list means nothing matched, so there is nothing to put back.
            if (filterRows == null || filterRows.Count <= 0)
                return;

//	  Only add the filter rows back if FilterRows are null
//	  if FilterRows are not null then this may cause issues
//	  if the currently items are being filtered and then 
//	  switch screens, and screens are switched back
//	  the FilterRows will not be null...	Then this will cause
//	  the rows to not be redrawn and if the item being
//	  filtered is removed the Tags will not be correct...
//	  Which means this code might not always fire
//	  Better to not have the filter rows variable 
//	  mess you up...
            if (FilterRows != null)
                return;
//	  If there are no rows to filter on then there is nothing
//	  to add back also...
            if (Rows == null)
                return;

            // Collects the tags of matched (Highlighted) filter rows. The set is used in the
            // finally block, so the matches are re-highlighted and their parents opened even when
            // the merge loop throws part way through.
            HashSet<object> highlightedRows = new HashSet<object>();

            try
            {
                // AddingFilterRowsBack stays true while rows are merged, and the finally block
                // resets it, so an exception cannot leave it set.
                AddingFilterRowsBack = true;

                ArrayList deletedTags = new ArrayList();
                HashSet<object> alreadySeen = new HashSet<object>();
                // Records which tags the grid already shows and which rows now hold invalid
                // objects, before any filter row is merged in.
                UpdateAlreadySeen(ref alreadySeen, ref deletedTags);

                // Rows whose objects are no longer valid are removed by their collected indexes,
                // so the merge below does not match against them.
                if (deletedTags.Count > 0)
                {
                    // Remove any index rows that don't exist anymore
                    RemoveRows(deletedTags);
                }

                // Read once, so every filter row in this pass is treated under the same
                // include-children setting.
                bool bChildren = IncludingChildren;

                // Only highlighted filter rows with a valid tag are merged; the caller clears the
                // detached list afterwards, so unmatched rows are simply dropped.
                foreach (AFGridViewRow filterRow in filterRows)
                {
                    Object rFilterTag = filterRow.Tag;
                    if (AFValid(rFilterTag))
                    {
                        // count is the row total before this filter row is handled; if opening
                        // paths or adding rows made it grow, SetRowIndexes renumbers all rows
                        // further down.
                        int count = RowCount;
                        // bRedraw stays true unless an existing row showing this tag is refreshed
                        // in place, in which case it becomes true only for a row without a parent.
                        bool bRedraw = true;
                        if (filterRow.Highlighted)
                        {
                            highlightedRows.Add(filterRow.Tag);

                            bool bAlreadyIn = alreadySeen.Contains(rFilterTag);
                            bool bPathExists = !string.IsNullOrEmpty(filterRow.ParentRowsPath);

                            bool bRowAdded = false;
                            // A match is placed when it is not in the grid yet, when it has a
                            // recorded parent path and must appear under its parent, or when
                            // children are included and nested elements must be opened to show it.
                            if (!bAlreadyIn || bPathExists || bChildren)
                            {
                                // if findChildren is on then open all elements that have children...
                                // if do not FIND children then children will not be highlighted if they are nested elements
                                AFElement tagElem = rFilterTag as AFElement;
                                AFGridViewRows newRows = null;
                                // With children included, an element's tree path is opened through
                                // OpenedPaths; any rows that creates are added to alreadySeen so
                                // they are not added again as top-level rows.
                                if (tagElem != null && filterRow.Visible && bChildren)
                                {
                                    AFGridViewRow leaf;
                                    OpenedPaths(tagElem, true, out leaf, ref newRows);
                                    if (newRows != null && newRows.Count > 0)
                                    {
                                        UpdateAlreadySeen(newRows, ref alreadySeen);
                                    }
                                }
                                else if (filterRow.Visible && bPathExists && OpenToTag(filterRow, true, ref newRows))
                                {
                                    // OpenToTag succeeded, so the element already sits under its
                                    // reopened parent; the new rows are marked as seen.
                                    if (newRows != null && newRows.Count > 0)
                                    {
                                        UpdateAlreadySeen(newRows, ref alreadySeen);
                                    }
                                    // Skips the cell refresh and parent fix-up below, because the
                                    // opened path already shows the row; its tag was added to
                                    // highlightedRows above, so it is still re-highlighted.
                                    continue;
                                }
                                else if (!bAlreadyIn)
                                {
                                    // Fallback for a match that is not shown yet and could not be
                                    // placed under a parent path: it is appended as a row of its
                                    // own and marked as added so its parents are fixed up below.
                                    alreadySeen.Add(rFilterTag);
                                    AddRow(filterRow);
                                    bRowAdded = true;
                                }
                            }

                            try
                            {
                                // Every grid row showing this tag is refreshed from its indexes;
                                // only rows whose cells exist and that are visible are refreshed.
                                if (filterRow.Visible && filterRow.CellsCreated)
                                {
                                    ArrayList indexes = FindTagRowIndex(filterRow.Tag);
                                    if (indexes != null && indexes.Count > 0)
                                    {
                                        UpdateTheRow(filterRow.Tag, indexes);
                                        // A refreshed row that has a parent does not need
                                        // FixUpTheParents, so bRedraw is cleared for it.
                                        bRedraw = (filterRow.ParentRow == null);
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                                // Debug.Assert(false) only stops a debug build; the exception is
                                // swallowed, so one failing row does not stop the rest of the
                                // merge.
                                Debug.Assert(false);
                            }
                            // Only rows just appended by AddRow, and not refreshed under a parent,
                            // have their parent chain fixed, with both parent checking and opening
                            // turned on.
                            if (bRowAdded && bRedraw)
                            {
                                FixUpTheParents(filterRow, rFilterTag, null, true, true);
                            }
                            // Row indexes are renumbered only when this filter row actually grew
                            // the grid.
                            if (RowCount > count)
                            {
                                SetRowIndexes();
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Any other failure is swallowed after the assert, and the finally block still
                // restores the grid state.
                Debug.Assert(false);
            }
            finally
            {
                AddingFilterRowsBack = false;
                // FixUpContainsChildren returns false when no row has visible children, so the
                // grid falls back to flat display; rows are rebuilt last in every case.
                if (!FixUpContainsChildren(highlightedRows))
                {
                    ResetToNoChildren();
                }
                RebuildRowsAfterFilter();
            }
        }

        /// <summary>
        /// Chooses the FixUpParent overload from the runtime type of tag. Only the element overload
        /// returns a result that is passed on; attributes, attribute templates and event frames
        /// always report true here, and any other tag type reports false without changes. For
        /// example, an AFAttribute tag calls FixUpParent(row, attribute, parentRow, setItemsOpened)
        /// and the method returns true.
        /// </summary>
        bool FixUpTheParents(AFGridViewRow row, object tag, AFGridViewRow parentRow, bool checkParents, bool setItemsOpened)
        {
            bool success = true;
            if (tag is AFElement)
            {
                success = FixUpParent(row, tag as AFElement, parentRow, checkParents, setItemsOpened);
            }
            else if (tag is AFAttribute)
            {
                FixUpParent(row, tag as AFAttribute, parentRow, setItemsOpened);
            }
            else if (tag is AFAttributeTemplate)
            {
                FixUpParent(row, tag as AFAttributeTemplate, parentRow, setItemsOpened);
            }
            else if (AFHelper.IsActualEventFrame(tag))
            {
                FixUpParent(row, tag as AFEventFrame, parentRow, setItemsOpened);
            }
            else
            {
                // An unsupported tag type is reported as failure so callers can tell no parent
                // fix-up happened.
                success = false;
            }
            return success;
        }

        void RebuildRowsAfterFilter()
        {
            try
            {
               // Failures are asserted in debug builds and swallowed, so the callers' finally
               // blocks still finish.
               RebuildRows(Rows);
            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Reopens the tree path stored on a filter row so its element appears under its parent. It
        /// returns false for a null row, a tag that is not an AFElement, or an empty
        /// ParentRowsPath. Otherwise FindPath resolves the path inside the element's database
        /// against AFList, OpenPaths expands those objects and reports the deepest row it reached
        /// in newRow and any created rows in newRows, and the result is true only when the
        /// element's own row is then found.
        /// </summary>
        bool OpenToTag(AFGridViewRow row, bool stopAtFirstMatch, ref AFGridViewRows newRows)
        {
            if (row == null)
                return false;
            AFElement rowEl = row.Tag as AFElement;
            if (rowEl == null)
                return false;
            if (!string.IsNullOrEmpty(row.ParentRowsPath))
            {
                // The path string is turned back into the chain of objects from the root down to
                // the element.
                List<AFBaseElement> paths = FindPath(rowEl.Database, rowEl, row.ParentRowsPath, null, AFList);
                AFGridViewRow newRow = null;
                if (paths != null && paths.Count > 0 && OpenPaths(paths, stopAtFirstMatch, ref newRow, ref newRows) && newRow != null)
                {
                    // When the reached row has children, the element is looked up among them; a
                    // null result means the element is not there, and false is returned.
                    if (newRow.RowCount > 0)
                        newRow = newRow.FindRow(rowEl);
                    if (newRow != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens every closed ancestor of row, outermost first, without rebuilding rows after each
        /// step.
        /// </summary>
        void ToggleParentsOpen(AFGridViewRow row)
        {
            if (row == null)
                return;
            // Ancestors are collected by walking up ParentRow and inserting each at index 0, so
            // the list runs from the root down. For a row C under B under A the list is [A, B],
            // and A is opened before B.
            List<AFGridViewRow> toggleRows = new List<AFGridViewRow>();
            AFGridViewRow parent = row.ParentRow;
            while (parent != null)
            {
                toggleRows.Insert(0, parent);
                parent = parent.ParentRow;
            }
            // Rows already opened are skipped, so calling this again for a sibling match does not
            // close a parent.
            foreach (AFGridViewRow togRow in toggleRows)
            {
                if (togRow != null && !togRow.ItemsOpened)
                    ToggleItemsOpenedNoRebuildRows(togRow);
            }
        }

//	  Things get a little tricky here so bear with me...
//	  What we need to do is go back and "fix up" the given Rows so that they contains the correct "ContainsChildren" state...
//	  by setting ContainsChildren to false that means they will not draw the tree, even though items are nested within them...
//	  we need to move through all the rows and determine which ones with "Highlighted" (rows that match the filter)
//	  need to be fixed up
        bool FixUpContainsChildren(HashSet<object> highlightedRows)
        {
            // With no rows there is nothing to show as a tree, and false makes the caller switch
            // to flat display.
            if (Rows == null || Rows.Count <= 0)
                return false;

            bool containsChildren = false;
            // First pass over the rows: opens the ancestors of every match and finds whether any
            // row shows children. containsChildren latches true at the first row with visible
            // child rows or a true FixHasChildren result, after which those checks are skipped for
            // the remaining rows.
            foreach (AFGridViewRow row in Rows)
            {
                // Opening parents can add rows, so the count before each row is kept and the
                // finally block renumbers rows when it grew, even if that row threw.
                int count = RowCount;
                try
                {
                    if (highlightedRows.Contains(row.Tag))
                    {
                        ToggleParentsOpen(row);
                    }

                    if (!containsChildren)
                    {
                        if (row.ChildRowsVisible() || FixHasChildren(row))
                        {
                            containsChildren = true;
                        }
                    }
                }
                catch (System.Exception)
                {
                    //no need to assert here, there will be lots of child fails
                }
                finally
                {
                    if (RowCount > count)
                    {
                        SetRowIndexes();
                    }
                }
            }
            // Second pass, only when there were matches: old highlights and saved selection are
            // cleared, then every row showing a matched tag is highlighted and the first one
            // becomes the current cell.
            if (highlightedRows != null && highlightedRows.Count > 0)
            {
                int count = RowCount;
                try
                {
                    ClearHighlightedRows();
                    mSelectedItems = null;
                    mSavedCurrentSelection = null;

                    bool bHasCurrentSelection = false;
                    // bSingleHighlighted is true when the number of matches does not exceed the
                    // scrollable area; with 3 matches it is true whenever
                    // RowCountGreaterThanScrollableArea(3) returns false. It is passed to
                    // HighlightRow for every match.
                    bool bSingleHighlighted = (!RowCountGreaterThanScrollableArea(highlightedRows.Count));

                    foreach (object tag in highlightedRows)
                    {
                        if (tag != null)
                        {
                            // The same object can be shown by more than one row, so every index
                            // returned for the tag is highlighted.
                            ArrayList indexes = FindTagRowIndex(tag, false);
                            if (indexes != null && indexes.Count > 0)
                            {
                                for (int i = 0; i < indexes.Count; i++)
                                {
                                    int index = (int)indexes[i];
                                    HighlightRow(index, true, bSingleHighlighted);

                                    // Only the first highlighted row sets the selection; HashSet
                                    // enumeration order is not defined, so which match that is
                                    // follows the set's order rather than row order.
                                    if (!bHasCurrentSelection)
                                    {
                                        // Column -1 makes the search begin before the first
                                        // column, so the selection lands on the leftmost valid
                                        // cell of that row; the cell is also saved for later
                                        // restoring.
                                        CurrentSelection = FindFirstValidCellRight(-1, index, true);
                                        mSavedCurrentSelection = new RestoreCell(CurrentSelection as AFGridViewCell);
                                        bHasCurrentSelection = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    //no need to assert here
                }
                finally
                {
                    if (RowCount > count)
                    {
                        SetRowIndexes();
                    }
                    // Scrolls the selected match into view once indexes are up to date.
                    if (CurrentSelection != null)
                        EnsureRowVisible(CurrentSelection.RowIndex);
                }
            }
            return containsChildren;
        }

        /// <summary>
        /// Turns the grid into a flat list: tree drawing off, row header marked for update and
        /// ContainsChildren false. Failures only assert in debug builds.
        /// </summary>
        void ResetToNoChildren()
        {
            try
            {
                UseLikeATree = false;
                UpdateTheRowHeaderVisible = true;
                ContainsChildren = false;
            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
        }

        #endregion

        #region Object Filtering Functions

        /// <summary>
        /// Restore the rows back to their starting state (not filtered)
        /// </summary>
        protected virtual void ClearFilterRows()
        {
            // Does nothing unless a filter is active.
            if (FilterRows != null)
            {
                // The selection made while filtered is saved before the rows change and restored
                // after the merge.
                SaveSelectedFilterState();

                // FilterRows must be null before the merge, because AddFilterRowsBackToCollection
                // returns at once while FilterRows is set; setting it to null also lets the
                // drop-down attribute value column show again.
                AFGridViewRows deleteRows = FilterRows;
                FilterRows = null;

                // Matched rows are merged back, then the detached list is emptied since nothing
                // refers to it any more.
                AddFilterRowsBackToCollection(deleteRows);
                deleteRows.Clear();
                RestoreSelectedFilterState();
                UpdateScrollBars(false);
                CallTheOnItemSelected();
                Invalidate();
            }
        }

        /// <summary>
        /// Clears filtering for rows. A pending forced redraw first reloads the collection from
        /// AFList and refills rows with clones of the filter rows. If a filter is active the work
        /// is handed to ClearFilterRows; otherwise every row is made visible, descending into child
        /// rows of opened rows only.
        /// </summary>
        protected virtual void RestoreRowsVisibility(AFGridViewRows rows)
        {

            // The force flag is reset before reloading, so the reload happens once per request.
            if (forceRedrawOnNextFilterChange)
            {
                forceRedrawOnNextFilterChange = false;
                SetAFCollection(AFList);
                rows.Clear();

                foreach (AFGridViewRow row in FilterRows)
                {
                    rows.Add(row.Clone());
                }
            }

            // With a filter active the filter rows are the ones on screen, and ClearFilterRows
            // does the restore, so the visibility loop is skipped.
            if (FilterRows != null)
            {
                ClearFilterRows();
                return;
            }
            if (rows == null || rows.Count <= 0)
                return;

            try
            {
                // Null entries are skipped; the scroll bars are updated after all rows have been
                // made visible, and the grid repaints in the finally block even after a failure.
                foreach (AFGridViewRow row in rows)
                {
                    if (row != null)
                    {
                        row.Visible = true;
                        if (row.RowCount > 0 && row.ItemsOpened)
                        {
                            // Children of closed rows keep their visibility; they are handled when
                            // their rows are opened.
                            RestoreRowsVisibility(row.Rows);
                        }
                    }
                }
                UpdateScrollBars(false);
            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
            finally
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Turns an AF search pattern into a .NET regular expression using the AF search
        /// conversion, with the grid's search option mapped by ToSearchTextOption. Null or empty
        /// input returns an empty string without calling the conversion.
        /// </summary>
        internal static string FixRegexFilter(string filter, AFUITextSearchOption option)
        {
            if (string.IsNullOrEmpty(filter))
                return string.Empty;
            // The StringBuilder only copies the converted pattern; the returned text is the
            // conversion result unchanged.
            StringBuilder sb = new StringBuilder(OSIsoft.AF.Search.AFSearch.ConvertAFPatternToRegexPattern(filter, ToSearchTextOption(option)));
            return sb.ToString();
        }

        /// <summary>
        /// The parent of AFList, or null when there is no list.
        /// </summary>
        object ListOwner
        {
            get
            {
                if (AFList != null)
                    return AFList.Parent;
                return null;
            }
        }

        /// <summary>
        /// True only when the collection shows element templates and the list belongs to an
        /// AFDatabase. It selects the server element search in BuildFilterRows and the string path
        /// in ApplyTheFilter, unless attribute values are displayed.
        /// </summary>
        bool UsesAFSDKSearch
        {
            get
            {
                return (CollectionIdentity == AFIdentity.ElementTemplate && ListOwner is AFDatabase);
            }
        }

        /// <summary>
        /// Applies the filter to the collection, which will either filter or un-filter rows based upon the filter criteria
        /// </summary>
        /// <param name="filter">The filter string</param>
        protected virtual void ApplyTheFilter(string filter, AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
        {
            // A pending forced redraw reloads the collection from AFList before filtering, and the
            // flag is cleared so it happens once.
            if (forceRedrawOnNextFilterChange)
            {
                forceRedrawOnNextFilterChange = false;
                SetAFCollection(AFList);
            }

            // An empty filter means no filtering: rows are restored and nothing else runs,
            // including EndApplyingFilter.
            if (string.IsNullOrEmpty(filter))
            {
                RestoreRowsVisibility();
                return;
            }
            ShiftWidth = 0;

            // Without non-filter rows or columns there is nothing to match, and the method returns
            // before mbFilterActive is set.
            AFGridViewRows rows = NonFilterRows;
            if (rows == null || rows.Count <= 0)
                return;
            if (Columns == null || Columns.Count <= 0)
                return;

            // Marks the filter as running; this method does not reset it.
            mbFilterActive = true;
            try
            {
                // Pattern matching is used unless the collection is searched on the server and no
                // attribute values are shown.
                if (!UsesAFSDKSearch || DisplayAttributeValues)
                {
                    filter = FixRegexFilter(filter, option);

                    Regex filterRegEx = null;
                    try
                    {
                        // Case is ignored, and Singleline lets '.' match across line breaks in
                        // multi-line cell text.
                        filterRegEx = new Regex(filter, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    catch
                    {
                        // A pattern the Regex class rejects hides every filter row, so an invalid
                        // filter shows no matches rather than all rows.
                        SetFilterRowsVisibility(false, option, searchColumns, bIncludeChildren);
                    }

                    if (filterRegEx != null)
                    {
                        ApplyRegExFilter(filterRegEx, option, searchColumns, bIncludeChildren);
                    }
                }
                else
                {
                    // Server search path: the filter text goes to ApplyStringFilter, which runs
                    // the element search through BuildFilterRows.
                    ApplyStringFilter(filter, option, searchColumns, bIncludeChildren);
                }
            }
            catch 
            {
                Debug.Assert(false);
            }
            finally
            {
                // Runs in finally, so scrolling, scroll bars, column width, selection notice and
                // repaint happen even when matching failed.
                EndApplyingFilter();
            }
        }

        /// <summary>
        /// Finishes a filter pass: scrolls to the first row, refreshes scroll bars and last column
        /// width, reports the selection and repaints. Exceptions are swallowed after a debug
        /// assert.
        /// </summary>
        protected void EndApplyingFilter()
        {
            try
            {
                EnsureRowVisible(0);
                UpdateScrollBars(false);
                AdjustLastColumn();
                CallTheOnItemSelected();
                Invalidate();
            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Non-null marks an active filter; many methods here return early or choose a different
        /// path on that test, so it must be reset to null whenever filtering ends.
        /// </summary>
        protected virtual AFGridViewRows FilterRows
        {
            get
            {
                return mFilterRows;
            }
            set
            {
                mFilterRows = value;
                if (value != null)
                {
                    // When the FilterRows are anything other than null, we can't interact with the DropDownAttributeValueColumns.  So
                    //  they must be hidden.
                    afDropDownAttributeValueColumns.Visible = false;
                }
                else
                {
                    // The FilterRows is null, so we can re-engage the afDropDownAttributeValueColumns column, IF it is supposted to be
                    //  visible...
                    afDropDownAttributeValueColumns.Visible = AFList != null && ShowDropDownAttributeValueColumns;
                }
            }
        }

        /// <summary>
        /// Adds a filter rows to collection 'FilterRows'.
        /// </summary>
        /// <param name="inObj">The object whose children need to be added to 'FilterRows'.</param>
        /// <param name="alreadySeen">The collection of objects to avoid adding to 'FilterRows'.</param>
        protected void AddFilterChildren(object inObj, ref HybridDictionary alreadySeen)
        {
            // Same as the three-argument overload with no parent row, so element paths are taken
            // from each element's own parent path.
            AddFilterChildren(inObj, ref alreadySeen, null);
        }

        /// <summary>
        /// Recursively adds the descendants of inObj as filter rows, skipping objects already in
        /// alreadySeen, a HybridDictionary used as a set with null values. It recurses even into
        /// children already seen, so their descendants are still considered. Only the element
        /// branch records parent paths; attributes, attribute templates and event frames recurse
        /// without a parent row, and other identities add nothing.
        /// </summary>
        protected void AddFilterChildren(object inObj, ref HybridDictionary alreadySeen, AFGridViewRow parentRow)
        {
            if (FilterRows == null)
                return;

            // Invalid objects and their whole subtrees are skipped.
            if (!AFValid(inObj))
                return;

            switch (AFHelper.GetIdentity(inObj))
            {
                case AFIdentity.Element:
                // Channel identity takes the same branch and reads the object as an AFElement.
                case AFIdentity.Channel:
                {
                    AFElement element = inObj as AFElement;
                    foreach (AFElement subElement in element.Elements)
                    {
                        if (AFValid(subElement))
                        {
                            // row stays null when the sub-element was already seen, so its own
                            // children get their path from the sub-element's parent path instead
                            // of from a row.
                            AFGridViewRow row = null;
                            if (!alreadySeen.Contains(subElement))
                            {
                                alreadySeen[subElement] = null;
                                AddTheRow(subElement, false, out row);
                                if (row != null)
                                {
                                    // A child of a row added in this walk takes its path from that
                                    // row; otherwise the path comes from the element's position in
                                    // its database.
                                    if (parentRow != null)
                                    {
                                        row.BuildParentRowsPath(parentRow);
                                    }
                                    else
                                    {
                                        row.BuildParentRowsPath(AFHelper.GetParentPath(element, element.Database));
                                    }
                                }
                            }
                            // Recursion passes the row just added, so grandchildren chain their
                            // paths to it.
                            AddFilterChildren(subElement, ref alreadySeen, row);
                        }
                    }
                    break;
                }
                case AFIdentity.Attribute:
                {
                    AFAttribute attribute = inObj as AFAttribute;
                    foreach (AFAttribute childAttribute in attribute.Attributes)
                    {
                        if (AFValid(childAttribute))
                        {
                            if (!alreadySeen.Contains(childAttribute))
                            {
                                alreadySeen[childAttribute] = null;
                                AddTheRow(childAttribute, false);
                            }
                            // Child attributes recurse without a parent row, so their rows get no
                            // parent path from this walk.
                            AddFilterChildren(childAttribute, ref alreadySeen);
                        }
                    }
                    break;
                }
                case AFIdentity.AttributeTemplate:
                {
                    AFAttributeTemplate attributeTemplate = inObj as AFAttributeTemplate;
                    foreach (AFAttributeTemplate childAttributeTemplate in attributeTemplate.AttributeTemplates)
                    {
                        if (AFValid(childAttributeTemplate))
                        {
                            if (!alreadySeen.Contains(childAttributeTemplate))
                            {
                                alreadySeen[childAttributeTemplate] = null;
                                AddTheRow(childAttributeTemplate, false);
                            }
                            AddFilterChildren(childAttributeTemplate, ref alreadySeen);
                        }
                    }
                    break;
                }
                case AFIdentity.EventFrame:
                {
                    AFEventFrame parentEvent = inObj as AFEventFrame;
                    foreach (AFEventFrame childEvent in parentEvent.EventFrames)
                    {
                        if (AFValid(childEvent))
                        {
                            if (!alreadySeen.Contains(childEvent))
                            {
                                alreadySeen[childEvent] = null;
                                AddTheRow(childEvent, false);
                            }
                            AddFilterChildren(childEvent, ref alreadySeen);
                        }
                    }
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads the child elements into the filter
        /// </summary>
        /// <param name="alreadySeen">A hash table used to avoid duplicates.</param>
        protected void LoadChildFilterRows(ref HybridDictionary alreadySeen)
        {
            // Requires an active filter list. For every valid object in AFList the object itself
            // is added as a filter row if not yet seen, then all of its descendants through
            // AddFilterChildren.
            if (FilterRows == null)
                return;
            if (AFValid(AFList))
            {
                // Descendants of an already-seen object are still walked, because
                // AddFilterChildren is called for every valid object.
                foreach (object obj in AFList)
                {
                    if (AFValid(obj))
                    {
//	  This fixes an issue when an Element is selected with an attribute being a root...
//	  Make sure that the Element is added to the filter rows
//	  and all the children below the element are added also
                        if (!alreadySeen.Contains(obj))
                        {
                            alreadySeen[obj] = null;
                            AddTheRow(obj, false);
                        }
                        AddFilterChildren(obj, ref alreadySeen);
                    }
                }
            }
        }

        /// <summary>
        /// Internal view of UsesAFSDKSearch for other grid classes.
        /// </summary>
        internal bool SearchFilterType
        {
            get
            {
                return UsesAFSDKSearch;
            }
        }

        /// <summary>
        /// Builds the filter rows to collection 'FilterRows', if it does not already exist.
        /// </summary>
        /// <param name="filter">Filter by the value filter criteria.</param>
        /// <param name="bIncludeChildren">A value indicating whether to include child elements (Default: true).</param>
        protected virtual void BuildFilterRows(string filter, AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
        {
            // Fills FilterRows. A new list is built when none exists yet, and on every call in
            // server search mode, where each call re-queries. Without columns nothing is built and
            // FilterRows keeps its current value.
            if (Columns == null || Columns.Count <= 0)
                return;

            if (FilterRows == null || UsesAFSDKSearch)
            {
                // The sort column is saved only once, before the first filter, so later rebuilds
                // do not overwrite it with the filter's own sort.
                if (SavedSortColumnBeforeFilter == null)
                {
                    SaveSortInformationBeforeFilterApplied();
                }
                // A fresh list replaces any earlier one; the setter also hides the drop-down
                // attribute value column.
                FilterRows = new AFGridViewRows();

                // Client path: copies of the current rows are matched locally.
                if (!UsesAFSDKSearch || DisplayAttributeValues)
                {
                    AFGridViewRows rows = NonFilterRows;
                    if (rows == null || rows.Count <= 0)
                        return;

                    HybridDictionary alreadySeen = new HybridDictionary();
                    // Group rows and rows with invalid tags are not copied; each copied tag is
                    // also marked as seen so child loading does not duplicate it.
                    foreach (AFGridViewRow row in rows)
                    {
                        if (!row.IsGroupRow && AFValid(row.Tag))
                        {
                            alreadySeen[row.Tag] = null;

                            // The row's parent path is read from the original row, because the
                            // copy is detached from its parents below.
                            string path = row.GetParentRowsPath();
                            AFGridViewRow rFilterRow = row.CloneFilterRow();
                            rFilterRow.ParentRowsPath = path;
                            FilterRows.Add(rFilterRow);
                        }
                    }

                    // With children included, every descendant of the list's objects is added as
                    // another filter row.
                    if (bIncludeChildren)
                    {
                        LoadChildFilterRows(ref alreadySeen);
                    }
                    // Each copy is flattened: child rows cleared, no parent, no children, not
                    // highlighted, and RowIndex renumbered in list order, so three copies get 0, 1
                    // and 2. Highlights are then cleared and rows re-sorted, as the existing notes
                    // explain.
                    int i = 0;
                    foreach (AFGridViewRow filterRow in FilterRows)
                    {
                        filterRow.Rows.Clear();
                        filterRow.ParentRow = null;
                        filterRow.HasChildren = false;
                        filterRow.Highlighted = false;
// Reset the Row Index and Order variable for all of these rows...
                        filterRow.RowIndex = i;
                        i++;
                    }
//	  Make sure to clear all the highlights before resorting...
//	  otherwise the PathRows will be incorrect
                    ClearHighlightedRows();
//	  The rows need to be re-sorted at this point since all the RowIndex and Order properties
//	  have been reset...
                    ResortRows();
                }
                else
                {
                    // Server path: it needs a valid list and a non-null filter, so callers that
                    // pass null, such as SetFilterRowsVisibility and ApplyRegExFilter, run no
                    // search here.
                    if (AFValid(AFList) && filter != null)
                    {
                        // tableValue is a bitmask of AFSearchField flags, one for each checked,
                        // visible search column recognised as Name, Description, Category or
                        // Template by column ID or by name. With Name and Category checked it
                        // becomes Name | Category.
                        int tableValue = 0;
                        foreach (SearchColumn column in searchColumns)
                        {
                            // Search columns are matched to grid columns by header text; a name
                            // with no column (index below 0) is ignored.
                            int index = FindColumnIndexByHeaderText(column.Name);
                            if (index >= 0)
                            {
                                AFGridViewColumn col = Columns[index];
                                if (col != null && col.Visible)
                                {
                                    // Just compare the column id and the column string since these values shouldn't be turned off or be localized
                                    if (((col.ColumnID == GridViewColumnNameIDs.Name || string.Equals(col.Name, FindColumnString(GridViewColumnNameIDs.Name))) &&
                                        column.Checked))
                                    {
                                        // continue skips the remaining field tests once a column
                                        // has been recognised; Template is tested last and needs
                                        // no continue.
                                        tableValue |= (int)AFSearchField.Name;
                                        continue;
                                    }
                                    if ((col.ColumnID == GridViewColumnNameIDs.Description || string.Equals(col.Name, FindColumnString(GridViewColumnNameIDs.Description))) &&
                                        column.Checked)
                                    {
                                        tableValue |= (int)AFSearchField.Description;
                                        continue;
                                    }
                                    if ((col.ColumnID == GridViewColumnNameIDs.Category || string.Equals(col.Name, FindColumnString(GridViewColumnNameIDs.Category))) &&
                                        column.Checked)
                                    {
                                        tableValue |= (int)AFSearchField.Category;
                                        continue;
                                    }
                                    if ((col.ColumnID == GridViewColumnNameIDs.Template || string.Equals(col.Name, FindColumnString(GridViewColumnNameIDs.Template))) &&
                                        column.Checked)
                                    {
                                        tableValue |= (int)AFSearchField.Template;
                                    }
                                }
                            }
                        }
                        // With no searchable field checked no query is made, and FilterRows stays
                        // empty.
                        if (tableValue != 0)
                        {
                            AFSearchField findTable = (AFSearchField) tableValue;
                            // Searches the list's database beneath the collection's parent
                            // element, with the option applied to the filter text, over the chosen
                            // fields, recursively when children are included, sorted by name
                            // ascending and capped at the user's maximum query count.
                            AFNamedCollectionList<AFElement> elements = AFElement.FindElements
                            (
                                AFList.Database 
                                , CollectionParent as AFElement
                                , SearchOptions.ApplySearchOption(filter, option)
                                , findTable
                                , bIncludeChildren
                                , AFSortField.Name
                                , AFSortOrder.Ascending
                                , UserSettings.MaximumQueryCount
                            );

                            // The matched-object list is restarted for each query.
                            mFilteredGridRows = new List<object>();
                            if (elements != null && elements.Count > 0)
                            {
                                foreach (AFElement element in elements)
                                {
                                    // The parent element itself can come back from the search and
                                    // is left out, since the grid lists its contents.
                                    if (element != (CollectionParent as AFElement))
                                    {
                                        AddRow(element, false);

                                        mFilteredGridRows.Add(element);
                                    }
                                }
                            }
                            // The sort saved before filtering is applied to the results; without
                            // one they are sorted by name ascending.
                            if (SavedSortColumnBeforeFilter != null)
                            {
                                SetSortColumn(SavedSortColumnBeforeFilter.ColumnID, SavedSortColumnBeforeFilter.SortOrder);
                            }
                            else
                            {
                                SetSortColumn(GridViewColumnNameIDs.Name, SortOrder.Ascending);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the filter as plain text. For every option except ExactMatch the filter and cell
        /// text are lowercased with the current culture, so those comparisons ignore case. In
        /// server search mode the rows built by BuildFilterRows are the results and no cell test is
        /// done. Otherwise a row is shown when any visible, non-bitmap cell in a column checked in
        /// searchColumns passes the chosen comparison.
        /// </summary>
        protected virtual void ApplyStringFilter(string filter, AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
        {
            if (string.IsNullOrEmpty(filter))
            {
                RestoreRowsVisibility();
                return;
            }

            try
            {
                // For example, with Contains the filter "Pump" becomes "pump", the cell "Main
                // PUMP" becomes "main pump", and the row is shown.
                if (option != AFUITextSearchOption.ExactMatch)
                    filter = filter.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                // Runs the element search in server mode, or builds the flat copies in client
                // mode.
                BuildFilterRows(filter, option, searchColumns, bIncludeChildren);

                if (FilterRows == null || FilterRows.Count <= 0)
                    return;

                bool bChosenRowAvailable = false;

                // In server search mode BuildFilterRows already added the found elements and
                // filled mFilteredGridRows, so this loop is skipped.
                if (!UsesAFSDKSearch)
                {
                    mFilteredGridRows = new List<object>();
                    foreach (AFGridViewRow row in FilterRows)
                    {
                        if (row != null && !row.IsGroupRow && AFValid(row.Tag))
                        {
                            bool bVisible = false;
                            if (row.Cells != null && row.Cells.Count > 0)
                            {
                                foreach (AFGridViewCell cell in row.Cells)
                                {
                                    if (cell != null)
                                    {
                                        int index = cell.ColumnIndex;
                                        // Hidden columns and bitmap columns never take part in
                                        // matching.
                                        if (VisibleColumn(index) && !IsBitmapCell(index))
                                        {
                                            // Check to see if the column is checked to be searched
                                            // Use HeaderText and not the name because column names could be localized
                                            string searchColumnName = GetHeaderText(index);
                                            // The search column is looked up by header text
                                            // because column names may be localized.
                                            SearchColumn searchColumn = searchColumns.Find(searchColumnName, true);
                                            if (searchColumn != null && searchColumn.Checked)
                                            {
                                                string tempStrTest = cell.GetSafeToString();
                                                if (filter != null && option != AFUITextSearchOption.ExactMatch)
                                                    filter = filter.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                                                if (tempStrTest != null && option != AFUITextSearchOption.ExactMatch)
                                                    tempStrTest = tempStrTest.ToLower(System.Globalization.CultureInfo.CurrentCulture);

                                                if (tempStrTest != null)
                                                {
                                                    // Contains uses the default ordinal String.Contains,
                                                    // while EndsWith, ExactMatch and StartsWith compare
                                                    // with the current culture; any other option leaves
                                                    // the row hidden.
                                                    switch (option)
                                                    {
                                                        case AFUITextSearchOption.Contains:
                                                            bVisible = tempStrTest.Contains(filter);
                                                            break;

                                                        case AFUITextSearchOption.EndsWith:
                                                            bVisible = tempStrTest.EndsWith(filter, StringComparison.CurrentCulture);
                                                            break;

                                                        case AFUITextSearchOption.ExactMatch:
                                                            bVisible = (String.Equals(tempStrTest, filter, StringComparison.CurrentCulture));
                                                            break;

                                                        case AFUITextSearchOption.StartsWith:
                                                            bVisible = (tempStrTest.StartsWith(filter, StringComparison.CurrentCulture));
                                                            break;
                                                    }
                                                    // The first matching cell decides the row, so the
                                                    // remaining cells are not tested.
                                                    if (bVisible)
                                                    {
                                                        bChosenRowAvailable = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Rows without a match are hidden, and the tag of each matching row is
                            // recorded as a filter result.
                            row.Visible = bVisible;
                            if (bVisible)
                            {
                                mFilteredGridRows.Add(row.Tag);
                            }
                        }
                    }
                }
                // When at least one row matched, the first valid cell from row 0, column 0 is
                // selected.
                if (bChosenRowAvailable)
                    SelectFirstValidCellRight(0, 0, false);

            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Builds the filter rows to collection 'FilterRows', if it does not already exist.
        /// </summary>
        /// <param name="visible">A value indicating whether to visible or non-visible rows of grid.</param>
        /// <param name="bIncludeChildren">A value indicating whether to include child elements (Default: true).</param>
        protected void SetFilterRowsVisibility(bool visible, AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
        {
            // A null filter builds or refreshes the filter rows without running a server search.
            BuildFilterRows(null, option, searchColumns, bIncludeChildren);

            if (FilterRows == null || FilterRows.Count <= 0)
                return;

            // Every non-group filter row gets the same visibility; ApplyTheFilter passes false
            // when the pattern cannot be compiled.
            foreach (AFGridViewRow row in FilterRows)
            {
                if (row != null && !row.IsGroupRow)
                {
                    row.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Applies the regular expression filter to use when applying a filter criteria.
        /// </summary>
        /// <param name="filterRegEx">It is the regular expression.</param>
        protected virtual void ApplyRegExFilter(Regex filterRegEx, AFUITextSearchOption option, SearchColumnList searchColumns, bool bIncludeChildren)
        {
            // Matches filter rows against a compiled pattern; a null pattern restores the
            // unfiltered rows instead.
            if (filterRegEx == null)
            {
                RestoreRowsVisibility();
                return;
            }
            try
            {
                // A null filter keeps BuildFilterRows from running a server search, so only local
                // copies are matched.
                BuildFilterRows(null, option, searchColumns, bIncludeChildren);

                if (FilterRows == null || FilterRows.Count <= 0)
                    return;

                // In server search mode without attribute values the rows found by the search are
                // left as they are.
                if (!UsesAFSDKSearch || DisplayAttributeValues)
                {
                    mFilteredGridRows = new List<object>();
                    foreach (AFGridViewRow row in FilterRows)
                    {
                        if (row != null && !row.IsGroupRow)
                        {
                            bool bVisible = false;
                            if (!row.IsGroupRow)
                            {
                                if (row.Cells != null && row.Cells.Count > 0)
                                {
                                    foreach (AFGridViewCell cell in row.Cells)
                                    {
                                        if (cell != null)
                                        {
                                            int index = cell.ColumnIndex;
                                            // Whether a column counts is decided by VisibleColumn
                                            // together with the search column list; bitmap columns
                                            // are never matched.
                                            if (VisibleColumn(index, searchColumns) && !IsBitmapCell(index))
                                            {
                                                string tempStr = cell.GetSafeToString();
                                                // A row is shown as soon as the text of one counted
                                                // cell matches the pattern.
                                                if (filterRegEx.IsMatch(tempStr))
                                                {
                                                    bVisible = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string tempStr = row.ToString();
                                if (filterRegEx.IsMatch(tempStr))
                                {
                                    bVisible = true;
                                }
                            }
                            // Rows without a match are hidden, and the tag of each shown row is
                            // recorded as a filter result.
                            row.Visible = bVisible;
                            if (bVisible)
                            {
                                mFilteredGridRows.Add(row.Tag);
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
            finally
            {
                // Runs even after a failure, so the last column width and the drawing follow the
                // new visibility.
                AdjustLastColumn();
                Invalidate();
            }
        }

        protected int VisibilityExemptColumnIndex
        {
            get
            {
                return mVisibilityExemptColumnIndex;
            }
            set
            {
                mVisibilityExemptColumnIndex = value;
            }
        }

        /// <summary>
        /// True when any of the five grouping or inherited display options is on, whether or not a
        /// filter is active.
        /// </summary>
        protected virtual bool NonFilterGroupingIsSet
        {
            get
            {
                return ShowCategories || ShowTemplates || ShowReferenceTypes || ShowLayers || IncludeInherited;
            }
        }

        protected virtual bool GroupingIsSet
        {
            get
            {
                // Grouping only applies to unfiltered rows, so while FilterRows is set this is
                // false.
                return FilterRows == null && NonFilterGroupingIsSet;
            }
        }

        #endregion

        #region ForceValidation

        /// <summary>
        /// Method called when a font is changed
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnFontChanged(System.EventArgs e)
        {
            // The base class handles the font first; the flag asks for row height to be checked
            // against the new font later.
            base.OnFontChanged(e);
            CheckTheHeightFontChange = true;
        }

        /// <summary>
        /// Locks the grid so it no longer submits changes
        /// </summary>
        /// <param name="lockChild">LockChild</param>
        protected override void PreventChildChanges(bool lockChild)
        {
            // TreeControl/GridViewBase both cache the value of SelectedItem.
            // When locking/unlocking GridViewBase, set the RefreshingControl member variable appropriately 
            // so that the value of SelectedItem does not get cached.
            bool lastRefreshingControl = RefreshingControl;
            // The finally block puts RefreshingControl back to its value from before the call,
            // even when base.PreventChildChanges or GridControl.PreventChanges throws.
            try
            {
                base.PreventChildChanges(lockChild);

                if (GridControl != null)
                {
                    GridControl.PreventChanges(lockChild);
                }
            }
            finally
            {
                RefreshingControl = lastRefreshingControl;
            }
        }

        /// <summary>
        /// Checks if the security is Read-only for a given object
        /// </summary>
        /// <param name="inObj">The object to check</param>
        /// <returns>True if read-only, False if editable</returns>
        protected override bool IsTheSecurityReadOnly(object inObj)
        {
            // When the grid has a GridViewParent, that parent decides read-only security; the base
            // check is used only without one.
            if (GridViewParent != null)
                return GridViewParent.GetSecurityReadOnly(inObj);
            return base.IsTheSecurityReadOnly(inObj);
        }

        /// <summary>
        /// Raise the VisibleChanged event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Work is done only when the grid becomes visible; hiding it only runs the base
            // handler.
            if (Visible)
            {
                //	  this is checked when the control is clicked...
                SelectionChanged = true;
                // Commit-on-enter depends on what the grid shows, so it is re-evaluated each time
                // the grid is shown.
                UpdateTheCommitOnEnter();
                CheckTheLinksButtons = true;

                // Restore the category rows' expanded state
                RestoreCategoryGroupState(this);
            }
        }

        /// <summary>
        /// Turns commit-on-enter on when a valid AFTable is shown, or when a valid AFList has a
        /// known identity. It never turns it off; with neither a valid list nor a valid table, or
        /// with an Unknown identity, nothing changes.
        /// </summary>
        void UpdateTheCommitOnEnter()
        {
            if (!AFValid(AFList) && !AFValid(AFTable))
                return;

            if (AFValid(AFTable))
            {
                SetCommitOnEnter(this, true);
                return;
            }

            // For example, a valid list whose identity is Unknown leaves the setting as it was.
            if (AFHelper.GetIdentity(AFList) != AFIdentity.Unknown)
            {
                SetCommitOnEnter(this, true);
            }
        }

        #endregion

        #region ContextMenu

        /// <summary>
        /// old ContextMenu
        /// </summary>
        protected ContextMenuStrip OldContextMenuStrip
        {
            get
            {
                return mOldContextMenuStrip;
            }
            set
            {
                mOldContextMenuStrip = value;
            }
        }

        /// <summary>
        /// Control's ContextMenu
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                // Every menu assigned through this property is also kept in OldContextMenuStrip,
                // so that property holds the last menu set here.
                base.ContextMenuStrip = value;
                OldContextMenuStrip = value;
            }
        }
        #endregion

        #region Automation
        /// <summary>
        /// Set by WndProc when an automation client asks for the grid's provider.
        /// </summary>
        internal bool AutomationClientSubscribed
        {
            get { return mAutomationClientSubscribed; }
        }

        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // SubscribedAutomation inspects the message and updates mAutomationClientSubscribed;
            // when it reports an automation request, the grid answers with its own raw element
            // provider and the message is not passed to the base class.
            if (AFComboBox.SubscribedAutomation(m, ref mAutomationClientSubscribed))
            {
                m.Result = AutomationInteropProvider.ReturnRawElementProvider(this.Handle, m.WParam, m.LParam, this);
                return;
            }
            try
            {
                // Only WM_CONTEXTMENU is handled here; other messages go straight to the base
                // class.
                if (m.Msg == (int)Messages.WM_CONTEXTMENU)
                {
                    // While the menu is already open, a second request is swallowed so the menu is
                    // not shown again.
                    if (ContextMenuStrip != null && ContextMenuStrip.Visible)
                        return;
                    // An lParam of -1 means the menu was requested from the keyboard, which
                    // carries no mouse position, so the menu is placed at the current cell
                    // instead; mouse requests fall through to the base class.
                    if (m.LParam.ToInt32() == -1 && ContextMenuStrip != null && CurrentSelection != null)
                    {
                        Rectangle rect = CurrentSelection.Bounds;
                        // The point is 5 pixels inside the cell's left edge at its vertical
                        // middle; a cell at left 100, top 40 with height 20 gives (105, 50).
                        Point pt = new Point { X = rect.Left + 5, Y = rect.Top + (rect.Height / 2) };
                        ContextMenuStrip.Show(this, pt);
                        return;
                    }
                }
            }
            catch (System.Exception)
            {
                Debug.Assert(false);
            }
            // Reached for every message not handled above, including after a swallowed exception.
            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// When an editing control finishes validating and is still visible, the edit is ended
        /// through CancelTheEdit(false); hidden controls and senders that are not controls are
        /// ignored.
        /// </summary>
        protected void control_Validated(object sender, System.EventArgs e)
        {
            Control tempControl = sender as Control;
            if (tempControl == null || !tempControl.Visible)
                return;

            CancelTheEdit(false);
        }

        /// <summary>
        /// Sets the cellControl's REAL focus otherwise the controls on it's edges register that they have a focus grabbing
        /// otherwise you have to press the same key twice to get a character in the combobox to register
        /// </summary>
        protected void SetFocusHere()
        {
            // Without an active cell control the grid itself takes focus. A visible drop-down
            // attribute value column is disabled for that moment and re-enabled in the finally
            // block, so a failure in Focus cannot leave it disabled.
            if (CellControl == null)
            {
                try
                {
                    if (afDropDownAttributeValueColumns.Visible)
                    afDropDownAttributeValueColumns.Enabled = false;
                    //	  to have focus on a control it has to be enabled
                    this.Focus();
                }
                finally
                {
                    if (afDropDownAttributeValueColumns.Visible)
                        afDropDownAttributeValueColumns.Enabled = true;
                }
            }
            else
            {
                // With an active cell control the focus goes to that control instead of the grid.
                SetCellControlFocus();
            }
        }

        #region Callback Events

        void control_Validating(object sender, CancelEventArgs e)
        {
            // A failed commit cancels validation, which in Windows Forms keeps focus in the
            // editing control.
            e.Cancel = !CommitChanges();
            // After a failed commit the error flag is cleared, so the next validation attempt
            // starts without it.
            if (e.Cancel && ErrorOccurred == true)
                ErrorOccurred = false;
        }
        #endregion
    }
}
