/*
 * Turns mouse releases on the grid into selection, highlighting, sorting, editing and double-click
 * actions; expands and collapses hierarchical rows; and accepts dropped or pasted AF clipboard
 * data. HandleHitTestUp branches on whether the release hit a cell, a header, or a group/page/data
 * row, and updates the shared CurrentSelection and highlight state. Expanding a row goes through
 * ToggleItemsOpened, which flips ItemsOpened and calls AddChildren; AddChildren dispatches on the
 * AF identity of the row's tag to a type-specific Add*Children method, then resorts the rows. For
 * drag and drop, OnDragEnter asks ValidDropTarget which effect to show, and OnDragDrop passes the
 * clipboard object to PasteClipboardContents. That method either builds attributes or attribute
 * templates from PI points, or pastes a copy or a reference into the collection chosen by
 * GetPasteTarget and GetPasteParent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
    #region AFTreeGridView

    public partial class AFGridViewBase
    {
        //-----------------------------------------------------------------------------
        // routines to handle common mouse button operations

        /// <summary>
        /// Handle hit-test mouse-up events common to both left and right mouse buttons and 
        /// taking into account ctrl and shift keypresses
        /// </summary>
        /// <param name="e"></param>
        /// <param name="hitTestInfo"></param>
        /// <param name="bControlOn"></param>
        /// <param name="bShiftOn"></param>
        /// <param name="bRightButton"></param>
        /// <param name="bLeftButton"></param>
        protected virtual void HandleHitTestUp(MouseEventArgs e, AFHitTestInfo hitTestInfo, bool bControlOn, bool bShiftOn, bool bRightButton, bool bLeftButton)
        {
            // Returns early unless MatchesHitTestDownCell accepts this hit, which ties the action
            // to the cell recorded at mouse-down.
            if (!MatchesHitTestDownCell(hitTestInfo))
                return;

            // GetCellBase can yield null, for example at a position with no cell; in that case the
            // release does nothing.
            IGridCellBase newSelection = GetCellBase(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);

            if (newSelection == null)
                return;

            // Ctrl or Shift turns the click into an extend-selection gesture. The branches below
            // then keep existing highlights and skip the single-selection and editing steps.
            bool bKeyModifier = bControlOn || bShiftOn;

            if (hitTestInfo.Type == AFHitTestInfoType.Cell)
            {
                // get current position rows and columns
                int iPriorRowIndex = (CurrentSelection != null) ? CurrentSelection.RowIndex : -1;
                // A value of -1 means there was no prior selection; later code checks
                // iPriorColumnIndex >= 0 to skip carrying a column over.
                int iPriorColumnIndex = (CurrentSelection != null) ? CurrentSelection.ColumnIndex : -1;

                // if this isn't a ctrl or shift selection
                // get ready to unselect rows and columns before
                // entering this range
                bool bUnselectPrior = false;
                // Reference comparison through the interface. True means the user clicked the cell
                // that is already current, which avoids reselecting it and tells the edit logic
                // the cell was already active.
                bool bCurrentSelection = (CurrentSelection == newSelection);
                if (!bKeyModifier)
                {
                    // A right-click on a row that is already highlighted keeps the whole
                    // highlight, so a context menu can act on all highlighted rows. Any other
                    // plain click clears the old highlights first.
                    if (!(bRightButton && newSelection.Highlighted))
                    {
                        // The argument tells ClearHighlightedRows whether the click landed on the
                        // same row as the previous selection.
                        ClearHighlightedRows(iPriorRowIndex == newSelection.RowIndex);
                        bUnselectPrior = true;
                    }
                }
                // Right-clicks never add a highlight; only other buttons highlight the clicked row
                // here.
                if (!bRightButton) HighlightRow(hitTestInfo.RowIndex);

                // Select column/row
                if (!bKeyModifier)
                {
                    // For an attribute-value right-click, the new cell is selected. If it
                    // qualifies as an attribute-value cell, it and the previously selected cell
                    // are both force-selected so the two stay marked; otherwise the
                    // attribute-value selection set is cleared.
                    if (DisplayAttributeValues && e.Button == MouseButtons.Right)
                    {
                        AFGridViewCell priorAttributeValueSelection = CurrentSelection as AFGridViewCell;
                        bool bValidForAttributeValueSelection = ValidAttributeValueCell(newSelection as AFGridViewCell);

                        SelectNewCell(newSelection.ColumnIndex, newSelection.RowIndex);
                        if (bValidForAttributeValueSelection)
                        {
                            ForceCellSelection(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                            if (priorAttributeValueSelection != null)
                                ForceCellSelection(priorAttributeValueSelection);
                        }
                        else
                        {
                            ClearSelectedAttributeValueCells();
                        }
                    }
                    else
                    {
                        // Clicking the cell that is already current skips reselection.
                        if (!bCurrentSelection)
                            SelectCellBase(newSelection, true);
                    }
                    // The column carry-over and prior-row unhighlight happen only when something
                    // was selected before the click.
                    if (iPriorColumnIndex >= 0)
                    {
                        // not the same row and nothing to the right
                        // or we've already unselected it.
                        if ((iPriorRowIndex != newSelection.RowIndex) && (!bRightButton || bUnselectPrior))
                            RemoveHighlightedRow(iPriorRowIndex, true);

                        // Moving to a new row keeps the column the user was in, unless the clicked
                        // cell is selectable. Example: the prior cell is column 3 and the user
                        // clicks row 8, column 1. A non-selectable cell selects (3, 8); a
                        // selectable one selects (1, 8).
                        if (!bCurrentSelection)
                        {
                            if (newSelection.Selectable)
                                iPriorColumnIndex = newSelection.ColumnIndex;

                            SelectCellBase(iPriorColumnIndex, newSelection.RowIndex, true);
                        }
                    }
                    // In-place editing starts only for a left click on a selectable cell when
                    // PriorSelection equals CurrentSelection after the steps above, that is, when
                    // the selection did not move.
                    if (newSelection.Selectable && bLeftButton && object.Equals(PriorSelection, CurrentSelection))
                    {
                        // Editing starts on a single click, or on a double-click only when
                        // DoubleClickBeginsEdit is set.
                        if (e.Clicks == 1 || DoubleClickBeginsEdit)
                        {
                            if (MatchesColumnID(newSelection.ColumnIndex, GridViewColumnNameIDs.Name))
                            {
                                // need to call it after the SelectCell has updated the screen
                                mEditCellIsCurrentSelection = bCurrentSelection;
                                // The Name column edit is deferred by a timer set 10 ms longer
                                // than the system double-click time, so a second click can still
                                // be recognised first. For example, a 500 ms double-click time
                                // gives 510 ms. mEditCellIsCurrentSelection passes the "already
                                // current" flag to the timer's handler.
                                timerEditStart.Interval = SystemInformation.DoubleClickTime + 10;
                                timerEditStart.Start();
                            }
                            else
                                UpdateGridControl(CurrentSelection as AFGridViewCell, bCurrentSelection, true, true);
                        }
                    }
                }

                // A left double-click on a cell opens the properties of the cell's tag, focused on
                // its associated property. If the cell has no tag and no cell control is active,
                // the ItemDoubleClick event is raised with the current selection instead. Either
                // way the method returns here.
                if (bLeftButton && e.Clicks == 2)
                {
                    //  - if the user has double-clicked, e.g. on an Attribute Template
                    //    do a show properties on the template.

                    if(newSelection.BaseTag != null)
                        OSIsoft.AF.UI.AFOperations.ShowPropertiesWithSelection(this, newSelection.BaseTag, AFContext, AFPath, AFFilter, newSelection.AssociatedProperty, ReadOnly);
                    else if (CellControl == null)
                    {
                        OnItemDoubleClick(new SelectionChangeEventArgs(SelectedObjects(false), ListHasSelectedItems));
                    }
                    return;
                }
            }
            else if (hitTestInfo.Type == AFHitTestInfoType.Header)
            {
                // Header clicks only act for the left button and never while a column is being
                // resized, so dragging a column edge does not also sort.
                if (bLeftButton && !ResizingColumn)
                {
                    // toggle Check All if it's a checkbox cell -- see if this is a checkbox column heading
                    AFGridViewCellBase checkCell = newSelection as AFGridViewCellBase;
                    if (checkCell != null && checkCell.GridControlType == GridControlType.AFCheckBox)
                    {
                        // Check-all is refused when the list is owned by an attribute that comes
                        // from a template, or when the header cell or the grid is read-only.
                        // Otherwise the state flips and is pushed to every row.
                        AFAttribute attr = AFListOwningObject as AFAttribute;
                        if (attr == null || attr.Template == null)
                            if (!checkCell.ReadOnly && !ReadOnly)
                            {
                                SelectAllColumnState = !SelectAllColumnState;
                                ApplyCheckedToAllRows(SelectAllColumnState);
                            }
                    }
                    else
                    {
                        // A header click that is not a check-box header sorts by that column, then
                        // stores the sort information.
                        SortColumn(hitTestInfo.ColumnIndex);
                        SaveSortInformation();
                    }
                }
            }
            else if (hitTestInfo.Type == AFHitTestInfoType.GroupRow || hitTestInfo.Type == AFHitTestInfoType.Row)
            {
                bool isGroupRow = (hitTestInfo.Type == AFHitTestInfoType.GroupRow);
                // A page link fires only when the released row is the PageRowHit recorded earlier,
                // the pointer is over a link, and that link's text matches ActiveLinkString under
                // a culture-sensitive comparison.
                if (bLeftButton && isGroupRow && hitTestInfo.Row.IsPageRow && e.Clicks >= 1)
                {
                    bool bShowPage = false;
                    AFGridViewPageRow pageRow = hitTestInfo.Row as AFGridViewPageRow;
                    if (pageRow != null && Object.Equals(pageRow, PageRowHit))
                    {
                        if (OverLinkOnPageRow(pageRow, e.X))
                        {
                            string activeLinkText = pageRow.GetActiveLink();
                            if (ActiveLinkString != null && String.Equals(activeLinkText, ActiveLinkString, System.StringComparison.CurrentCulture))
                            {
                                ShowPage(pageRow, activeLinkText);
                                PageRowHit = null;
                                ActiveLinkString = null;
                                bShowPage = true;
                            }
                        }
                    }
                    // Both link markers are cleared whether or not a page was shown, so a stale
                    // link cannot fire on a later click.
                    PageRowHit = null;
                    ActiveLinkString = null;
                    if (bShowPage)
                        return;
                }
                // A plain click on a row outside the current selection clears highlights. Clicking
                // a group row also removes the highlight from the current row.
                if (!bKeyModifier)
                {
                    if (!RowSelected(hitTestInfo.RowIndex))
                        ClearHighlightedRows();
                    if (isGroupRow && CurrentSelection != null)
                        RemoveHighlightedRow(CurrentSelection.RowIndex, true);
                }
                if (!bRightButton) HighlightRow(hitTestInfo.RowIndex);
                if (!bKeyModifier)
                {
                    // For an ordinary row, the currently selected column is carried down to the
                    // clicked row. Group rows have no cell column to carry.
                    if (!isGroupRow)
                    {
                        int iCurrentColumn = CurrentSelection != null ? CurrentSelection.ColumnIndex : -1;
                        if (iCurrentColumn >= 0)
                        {
                            if (CurrentSelection != null)
                                RemoveHighlightedRow(CurrentSelection.RowIndex, true);

                            SelectCellBase(iCurrentColumn, newSelection.RowIndex, true);
                        }
                    }
                    // If the selection still points at a different row after that, everything is
                    // unselected.
                    if (CurrentSelection != null && CurrentSelection.RowIndex != hitTestInfo.RowIndex)
                        UnselectAll();

                    // A group row becomes the current selection itself and is marked selected.
                    if (isGroupRow)
                    {
                        CurrentSelection = hitTestInfo.Row as IGridCellBase;
                        CurrentSelection.Selected = true;
                    }
                }
                // A left double-click on a data row raises ItemDoubleClick, except inside the
                // expand/collapse toggle area, so double-clicking the toggle only expands or
                // collapses.
                if (bLeftButton && e.Clicks > 1 && !isGroupRow && !InToggleArea(hitTestInfo.Row, e))
                {
                    OnItemDoubleClick(new SelectionChangeEventArgs(SelectedObjects(false), ListHasSelectedItems));
                }
            }
        }

        /// <summary>
        /// Pushes one checked or unchecked state to each row in Rows through ApplyChanged.
        /// </summary>
        private void ApplyCheckedToAllRows(bool allCheckedOrUnChecked)
        {
            int iColumnIndex = FindColumnIndex(GridViewColumnNameIDs.Apply);
            foreach (AFGridViewRow child in Rows)
                ApplyChanged(child, allCheckedOrUnChecked);
        }

        /// <summary>
        /// Returns false for a null column list, an out-of-range index or a null column, rather
        /// than throwing.
        /// </summary>
        private bool MatchesColumnID(int columnIndex, GridViewColumnNameIDs columnID)
        {
            if (Columns == null)
                return false;

            AFGridViewColumns columns = Columns;
            if (columnIndex < 0 || columnIndex >= columns.Count)
                return false;

            AFGridViewColumn column = columns[columnIndex];
            return (column != null) && (column.ColumnID == columnID);
        }

        /// <summary>
        /// Expand an object that has children in a gridview
        /// </summary>
        /// <param name="bOpen"></param>
        protected void OpenCurrentRow(bool bOpen)
        {
            // Acts only with a current selection and at most one highlighted row; the row to
            // toggle is taken from CurrentRowIndex.
            if (CurrentSelection == null)
                return;
            if (HighlightedCount > 1)
                return;

            AFGridViewRow row = Rows[CurrentRowIndex];
            if (row != null)
                ToggleItemsOpened(row, bOpen);
        }

        /// <summary>
        /// Entry point for UI automation; a null row is ignored.
        /// </summary>
        internal void AutomationToggleItemsOpened(AFGridViewRow row, bool open)
        {
            if (row == null)
                return;

            ToggleItemsOpened(row, open);
        }
        
        /// <summary>
        /// Expand an object that has children in a gridview
        /// </summary>
        /// <param name="bOpen"></param>
        protected void ToggleItemsOpened( AFGridViewRow row, bool bOpen )
        {
            // Rows with no child rows and no HasChildren flag cannot expand, so they are left
            // alone.
            if(row == null)
                return;

            if (row.RowCount <= 0 && !row.HasChildren)
                return;

            // Toggles only when the requested state differs, so asking to open an already open row
            // does nothing.
            if(bOpen != row.ItemsOpened)
            {
                ToggleItemsOpened(row);
            }
        }


        /// <summary>
        /// Flips the open state of a non-group row without the visibility, sort and repaint work
        /// done by ToggleItemsOpened.
        /// </summary>
        private void ToggleItemsOpenedNoRebuildRows(AFGridViewRow row)
        {
            if (row == null)
                return;

            if (row.IsGroupRow)
                return;

            // Captures the state before the flip. False means the row is being opened: children
            // are added with doNotRebuildRows set, and a structure-add automation event follows.
            // True means it is being closed, which raises a structure-remove event.
            bool openingRow = row.ItemsOpened;

            try
            {
                ForceWaitCursor();
                row.ItemsOpened = !row.ItemsOpened;

                if (!openingRow)
                    AddChildren(row, true, true);
            }
            finally
            {
                // The cursor is restored and the automation event is raised in finally, so both
                // happen even if adding children throws.
                RestoreForcedCursor();

                if (!openingRow)
                    IssueAutomationStructureAddChange(true);
                else
                    IssueAutomationStructureRemoveChange(true);
            }
        }


        /// <summary>
        /// While set, ToggleItemsOpened does not save category group state, so replaying a saved
        /// open state does not overwrite it.
        /// </summary>
        private bool RestoringOpenState
        {
            get { return mRestoringOpenState; }
            set { mRestoringOpenState = value; }
        }

        protected void ToggleItemsOpened( AFGridViewRow row)
        {
            try
            {
                // The wait cursor is forced before any check. The early returns below still pass
                // through finally, which restores the cursor and, unless RestoringOpenState is
                // set, saves the group state.
                ForceWaitCursor();

                if(row == null)
                    return;

                if (row.RowCount <= 0 && !row.HasChildren)
                    return;

                bool bChildRowAdded = false;
                bool bOpenedRow = row.ItemsOpened;
                // The flag is flipped before children are loaded. Only a non-group row that was
                // closed gets children through AddChildren.
                row.ItemsOpened = !row.ItemsOpened;
                if (!row.IsGroupRow && !bOpenedRow)
                {
                    AddChildren(row, true);
                }
                else if(row.IsGroupRow && row.RowCount <= 0)
                {
                    // An empty group row that has search criteria rebuilds its page from the
                    // initial position, then returns without the layout steps below.
                    AFGridViewGroupRow groupRow = row as AFGridViewGroupRow;
                    if (groupRow != null && groupRow.BaseSearchCriteria != null)
                    {
                        RebuildThePage(groupRow, AFGridViewPageRow.Initialize);
                        return;
                    }
                }
                // Every child row that is not visible is made visible. If any changed, the
                // top-level row list is rebuilt so the display includes them.
                if (!bChildRowAdded)
                {
                    foreach (AFGridViewRow childRow in row.Rows)
                    {
                        if (childRow != null && !childRow.Visible)
                        {
                            childRow.Visible = true;
                            bChildRowAdded = true;
                        }
                    }
                }
                if (bChildRowAdded)
                    RebuildTopLevelRows();

                // Fixed column width, scroll bars and repaint are refreshed on every toggle that
                // gets this far.
                ResizeFixedColumn();
                UpdateScrollBars(false);
                MyInvalidate();
            }
            finally
            {
                if (!RestoringOpenState)
                    SaveCategoryGroupState(this);   // Save at AFPropertyPage level not gridControl level
                        
                RestoreForcedCursor();
            }

        }

        /// <summary>
        /// Adds elements as children of the element represented by an AFGridView row.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="row"></param>
        /// <param name="bThisRowOnly"></param>
        protected bool AddElementChildren(AFElement element, AFGridViewRow row, bool bThisRowOnly)
        {
            // Returns true only when at least one row was added, so AddChildren knows whether to
            // resort and repaint.
            bool bRowsAdded = false;

            if (element != null && element.HasChildren)
            {
                // read the child multiple items
                if (!PagedGridCollection(element.Elements))
                {
                    // For an unpaged collection, only valid child elements that have no row under
                    // this row yet are gathered. Reopening a row therefore never duplicates
                    // children.
                    AFNamedCollectionList<AFElement> namedAttributeCollection = new AFNamedCollectionList<AFElement>();

                    foreach (AFElement childElement in element.Elements)
                    {
                        if (AFValid(childElement))
                        {
                            if(row.FindRow(childElement) == null)
                                namedAttributeCollection.Add(childElement);
                        }
                    }

                    // The row is passed to AddRow as the parent only when bThisRowOnly is set;
                    // otherwise null is passed.
                    AFGridViewRow rowAdd = null;
                    if (bThisRowOnly)
                        rowAdd = row;
                    
                    // Set when a checked search column with a name has a visible attribute-value
                    // column. New rows then need a RefreshTheCollection call afterwards to fill in
                    // their values.
                    bool attributeValuesNeeded = false;
                    if (namedAttributeCollection != null && namedAttributeCollection.Count > 0)
                    {
                        // create grid view boiler plate element rows for the sub-elements
                        ElementAttributeColumnList attributeList = GetGridElementAttributes(AFList);
                        if (attributeList != null)
                        {
                            foreach (SearchColumn attribute in attributeList)   // need to know if we need a RefreshTheCollection to fill in the new rows
                            {
                                if (attribute != null && !string.IsNullOrEmpty(attribute.Name) && attribute.Checked && FindAttributeValueColumn(attribute.Name) != null)
                                {
                                    attributeValuesNeeded = true;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (AFElement childElement in namedAttributeCollection)
                    {
                        bRowsAdded = true;
                        AddRow(childElement, rowAdd, false, (AFElement)null);
                    }

                    // The refresh runs once after all rows are added, and only if new children
                    // were found and value columns need them.
                    if (namedAttributeCollection != null && namedAttributeCollection.Count > 0 && attributeValuesNeeded)
                    {
                        RefreshTheCollection();
                    }
                    
                }
                else        // child is the parent of a paged grid list
                {
                    // A paged child collection is loaded only on the first open, when the row has
                    // no child rows. It starts from the index given by GetStartingIndex, and the
                    // result is judged by the row count afterwards.
                    if (row.RowCount == 0)  // only do when first being opened the first time
                    {
                        int iStart = GetStartingIndex(element.Elements);
                        AddElementRows(element.Elements, iStart, row, false, false);
                        bRowsAdded = row.RowCount > 0;
                    }
                }
            }
            return bRowsAdded;
        }

        /// <summary>
        /// Adds child event frames as children of the event frame represented by an AFGridView row.
        /// </summary>
        /// <param name="eventFrame"></param>
        /// <param name="row"></param>
        /// <param name="bThisRowOnly"></param>
        protected bool AddEventFrameChildren(AFEventFrame eventFrame, AFGridViewRow row, bool bThisRowOnly)
        {
            bool bRowsAdded = false;
            // Nothing is read when the number of child event frames equals the row's current row
            // count; for example, 3 event frames and 3 child rows count as already loaded.
            if (eventFrame != null && eventFrame.HasChildEventFrames && (eventFrame.EventFrames.Count != row.RowCount) )
            {
                if (!PagedGridCollection(eventFrame.EventFrames))
                {
                    // As with elements, only valid children that have no row yet are collected
                    // before rows are created.
                    AFNamedCollectionList<AFEventFrame> namedAttributeCollection = new AFNamedCollectionList<AFEventFrame>();

                    foreach (AFEventFrame childEF in eventFrame.EventFrames)
                    {
                        if (AFValid(childEF))
                        {
                            if (row.FindRow(childEF) == null)
                                namedAttributeCollection.Add(childEF);
                        }
                    }

                    AFGridViewRow rowAdd = null;
                    if (bThisRowOnly)
                        rowAdd = row;

                    foreach (AFEventFrame childEF in namedAttributeCollection)
                    {
                        bRowsAdded = true;
                        AddRow(childEF, rowAdd, false, (AFEventFrame)null);
                    }

                }
                else        // child is the parent of a paged grid list
                {
                    // A paged event-frame list loads only when the row has no child rows, starting
                    // at GetStartingIndex.
                    if (row.RowCount == 0)  // only do when first being opened the first time
                    {
                        int iStart = GetStartingIndex(eventFrame.EventFrames);
                        AddEventFrameRows(eventFrame.EventFrames, iStart, row, false, false);
                        bRowsAdded = row.RowCount > 0;
                    }
                }
            }
            return bRowsAdded;
        }

		/// <summary>
		/// Adds rows for child attributes that are valid and not yet shown. This is skipped when
		/// the child count already matches the row's row count, and unlike elements and event
		/// frames there is no paging.
		/// </summary>
		protected bool AddAttributeChildren(AFAttribute attribute, AFGridViewRow row, bool bThisRowOnly)
        {
            bool bRowsAdded = false;
            if (attribute != null && attribute.HasChildren && (attribute.Attributes.Count != row.RowCount) )
            {
                AFNamedCollectionList<AFAttribute> namedAttributeCollection = new AFNamedCollectionList<AFAttribute>();

                foreach (AFAttribute childAttr in attribute.Attributes)
                {
                    if (AFValid(childAttr))
                    {
                        if (row.FindRow(childAttr) == null)
                            namedAttributeCollection.Add(childAttr);
                    }
                }

                AFGridViewRow rowAdd = null;
                if (bThisRowOnly)
                    rowAdd = row;
                    
                foreach (AFAttribute childAttribute in namedAttributeCollection)
                {
                    bRowsAdded = true;
                    AddRow(childAttribute, rowAdd);
                }
            }
            return bRowsAdded;
        }

        /// <summary>
        /// Adds rows for child attribute templates under the same rules as AddAttributeChildren:
        /// skipped on a matching count, and only valid templates without a row are added.
        /// </summary>
        protected bool AddAttributeTemplateChildren(AFAttributeTemplate template, AFGridViewRow row, bool bThisRowOnly)
        {
            bool bRowsAdded = false;
            if (template != null && template.HasChildren && (template.AttributeTemplates.Count != row.RowCount) )
            {
                AFNamedCollectionList<AFAttributeTemplate> namedAttributeCollection = new AFNamedCollectionList<AFAttributeTemplate>();

                foreach (AFAttributeTemplate childTemplate in template.AttributeTemplates)
                {
                    if (AFValid(childTemplate))
                    {
                        if (row.FindRow(childTemplate) == null)
                            namedAttributeCollection.Add(childTemplate);
                    }
                }

                AFGridViewRow rowAdd = null;
                if (bThisRowOnly)
                    rowAdd = row;
                    
                foreach (AFAttributeTemplate childTemplate in namedAttributeCollection)
                {
                    bRowsAdded = true;
                    AddRow(childTemplate, rowAdd);
                }
            }
            return bRowsAdded;
        }

        /// <summary>
        /// Public form that always lets the rows be rebuilt after children are added.
        /// </summary>
        protected bool AddChildren(AFGridViewRow row, bool bThisRowOnly)
        {
            return AddChildren(row, bThisRowOnly, false);
        }
        
        /// <summary>
        /// Chooses the loader from the AF identity of the row's tag. ElementVersion is handled like
        /// Element, and any identity not listed adds nothing and returns false.
        /// </summary>
        private bool AddChildren(AFGridViewRow row, bool bThisRowOnly, bool doNotRebuildRows)
        {
            if(row == null)
                return false;

            bool bRowsAdded = false;
            switch (AFHelper.GetIdentity(row.Tag))
            {
                case AFIdentity.Element:
                case AFIdentity.ElementVersion:
                bRowsAdded = AddElementChildren(row.Tag as AFElement, row, bThisRowOnly);
                break;

                case AFIdentity.EventFrame:
                bRowsAdded = AddEventFrameChildren(row.Tag as AFEventFrame, row, bThisRowOnly);
                break;

                case AFIdentity.AnalysisRule:
                bRowsAdded = AddAnalsisRuleChildren(row.Tag as AFAnalysisRule, row, bThisRowOnly);
                break;

                case AFIdentity.Attribute:
                bRowsAdded = AddAttributeChildren(row.Tag as AFAttribute, row, bThisRowOnly);
                break;

                case AFIdentity.AttributeTemplate:
                bRowsAdded = AddAttributeTemplateChildren(row.Tag as AFAttributeTemplate, row, bThisRowOnly);
                break;

                case AFIdentity.TimeRule:
                bRowsAdded = AddTimeRuleChildren(row.Tag as AFTimeRule, row, bThisRowOnly);
                break;
            }
            // After rows are added, children take the parent row's visibility, and rows are
            // resorted without forcing the sort column into view. doNotRebuildRows skips all of
            // this for callers that rebuild on their own.
            if (bRowsAdded && !doNotRebuildRows)
            {
                if (row.Rows != null && row.Rows.Count > 0)
                {
                    foreach (AFGridViewRow childRow in row.Rows)
                    {
                        if (childRow != null)
                            childRow.Visible = row.Visible;
                    }
                }

                ResortRows(false);
                MyInvalidate();
            }


            return bRowsAdded;
        }


        /// <summary>
        /// Resort the row in the top-level -- that is the list of visible rows
        /// </summary>
        private void ResortRows()
        {
            // Resorts and also scrolls the sort column into view.
            ResortRows(true);
        }

        /// <summary>
        /// Resort the row in the top-level -- that is the list of visible rows
        /// </summary>
        private void ResortRows(bool ensureSortColumnVisible)
        {
            // Sorts by the active sort column when there is one. If there is none, or the sort
            // reports it did not complete, the top-level rows are rebuilt unsorted. Any exception
            // from either path is caught and ignored.
            try
            {
                AFGridViewColumn column = FindSortColumn();
                bool bSortCompleted = false;
                if (column != null)
                {
                    SortColumn(column.Index, column.SortOrder, out bSortCompleted, ensureSortColumnVisible);
                }
                if (!bSortCompleted)
                    RebuildTopLevelRows();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Determine if the point being reported is within the column resize area
        /// </summary>
        /// <param name="mousePoint"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        protected bool InColumnResizeArea(Point mousePoint, int columnIndex)
        {
            // Out-of-range, fixed-size, zero-width and non-resizable columns never offer a resize
            // area.
            if (columnIndex < 0 || columnIndex >= ColumnCount)
                return false;

            if (Columns[columnIndex].FixedSizeColumn)
                return false;

            bool bReturn = false;
            AFGridViewColumn column = Columns[columnIndex];
            if (column != null)
            {
                Rectangle rect = GetHeaderPosition(column);
                if (rect.Width > 0 && column.Resizable)
                {
                    // The grab zone is the strip where X is greater than the header's Right minus
                    // 6. Example: with the header's right edge at 200, X of 195 and above counts
                    // and 194 does not. There is no upper bound check here.
                    bReturn = (rect.Right - 6) < mousePoint.X;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// For fixed size columns, it tells the minimum size that the colum may be resized to
        /// for those columns, this value may change, and calculating it every time can be expensive.
        /// If you want to save the value, use other version of the function
        /// and tell it to save your result
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        protected int MinimumColumnWidth(int columnIndex)
        {
            return MinimumColumnWidth(columnIndex, false);
        }

        /// <summary>
        /// For fixed size columns, it tells the minimum size that the colum may be resized to
        /// for those columns, this value may change, and calculating it every time can be expensive.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="bRecalculate"></param>
        /// <returns></returns>
        protected int MinimumColumnWidth(int columnIndex, bool bRecalculate)
        {
            // Columns that are not fixed-size return 4 pixels. Fixed-size columns return the
            // widest opened/closed image width over all rows, with 4 as the floor; for example,
            // rows reporting 12, 20 and 8 give 20.
            const int kiMinimumColumnWidth = 4;
            int iReturn = kiMinimumColumnWidth;
            if (!IsFixedSizeCell(columnIndex))
                return iReturn;

            int iRowCount = RowCount;
            AFGridViewRows rows = Rows;
            for (int i = 0; i < iRowCount; ++i)
            {
                AFGridViewRow row = rows[i];
                if (row != null)
                {
                    // bRecalculate is passed through to each row, which decides whether to
                    // recompute or reuse its width.
                    int iColumnWidth = row.OpenedClosedImageWidth(bRecalculate);
                    if (iColumnWidth > iReturn)
                        iReturn = iColumnWidth;
                }
            }
            return iReturn;
        }

        /// <summary>
        /// Used by ValidDropTarget to refuse drops while this grid has started a drag.
        /// </summary>
        protected bool DoDragStarted 
        {
            get { return mbDoDragStarted; }
            set { mbDoDragStarted = value; }
        }

        protected bool ValidDropTarget(DragEventArgs drgevent, out AFIdentity clipboardIdentity, out AFElementType elementType)
        {
            // The outputs are set first so every early false return leaves them at None and 0.
            clipboardIdentity = AFIdentity.None;
            elementType = 0;

            // Rejects the drop when this grid started the drag, when the list is invalid or
            // read-only, when security makes it read-only, or when the list's parent cannot be
            // checked out.
            if (DoDragStarted || !AFValid(AFList) || ReadOnly || IsSecurityReadOnly || !AFHelper.CanCheckOut(AFList.Parent))
                return false;

            object listObject = AFList;
            // When the list belongs to a plug-in parent, a plug-in identity is validated instead
            // of the list itself.
            if (PlugInParentIdentity != AFIdentity.None)
            {
                if (TimeRuleParent != null)
                    listObject = AFIdentity.PlugInTimeRule;
                else if (AnalysisRuleParent != null)
                    listObject = AFIdentity.PlugInAnalysisRule;
            }
            bool bValid = false;
            // A real drag checks the dragged data object. A null event checks the system clipboard
            // against the list's identity instead.
            if (drgevent != null)
            {
                bValid = ClipboardHelper.ValidDropTarget(drgevent.Data, listObject, out clipboardIdentity, out elementType);
            }
            else
            {
                AFIdentity listIdentity = listObject is AFIdentity ? (AFIdentity)listObject : AFHelper.GetIdentity(AFList);
                if(listIdentity == AFIdentity.None)
                    return false;

                // get plural version
                if (listIdentity == AFIdentity.Database || listIdentity == AFIdentity.System)
                    listIdentity = AFHelper.GetPluralIdentity(AFList.ItemIdentity);

                clipboardIdentity = ClipboardHelper.GetClipboardAFIdentity(out elementType);
                bValid = ClipboardHelper.ValidDropTarget(listIdentity, clipboardIdentity, elementType);
            }
            return bValid;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            AFIdentity clipboardIdentity;
            AFElementType elementType = 0;
            if (!ValidDropTarget(drgevent, out clipboardIdentity, out elementType))
            {
                drgevent.Effect = DragDropEffects.None;
            }
            else
            {
                bool bLinkKeyDown = ClipboardHelper.LinkModifierIsOn(drgevent);
                bool bMoveKeyDown = ClipboardHelper.MoveModifierIsOn(drgevent);
                // for elements, dragging functions as cut/paste if the same database
                if ((bMoveKeyDown || bLinkKeyDown) && AFHelper.IsLinkIdentity(clipboardIdentity) && ClipboardHelper.DatabasesEqual(drgevent.Data, AFList))
                {
                    if (bMoveKeyDown)
                        drgevent.Effect = DragDropEffects.Move;
                    else 
                        drgevent.Effect = DragDropEffects.Link;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.Copy;
                }
            }
        }
                
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            try
            {
                // The clipboard header's identity decides how the object is pasted. Either
                // modifier key asks for a reference paste, and dropOperation true selects the
                // link-identity rule.
                if (AFValid(AFList))
                {
                    ClipboardExportHeader pHeader;
                    object obj = ClipboardHelper.GetClipboardContents(drgevent.Data, out pHeader);

                    if (obj != null && pHeader != null)
                    {
                        AFIdentity clipboardIdentity = pHeader.AFIdentity;

                        if (!PasteClipboardContents(obj, clipboardIdentity, ClipboardHelper.LinkModifierIsOn(drgevent) || ClipboardHelper.MoveModifierIsOn(drgevent), true))
                        {
                            drgevent.Effect = DragDropEffects.None;
                        }
                        else
                        {
                            // Only a successful paste reports the drop to AFOperations; a failed
                            // paste sets the effect to None.
                            AFOperations.DropOccurred();
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {
                // Errors are shown to the user and turn the effect to None instead of propagating
                // out of the drag handler.
                DisplayErrorMessage(null, eX);
                drgevent.Effect = DragDropEffects.None;
            }

            // The base handler always runs afterwards, so DragDrop event subscribers are still
            // notified.
            base.OnDragDrop(drgevent);
        }

        protected object GetPasteParent()
        {
            // The default parent is the list's parent. It is replaced only when every selected row
            // sits under the same non-group parent row, and then that row's tag is used.
            object objParent = AFValid(AFList) ? AFList.Parent : null;

            // assume one level of indenting
            IList refIList = null;
            AFGridViewRows rows = SelectionRows(false, out refIList);
            if (rows != null && rows.Count > 0)
            {
                object commonParent = null;
                foreach (AFGridViewRow row in rows)
                {
                    if (row != null)
                    {
                        // A selected row with no parent row, or under a group row, cancels the
                        // common parent. Example: two attributes under attribute A give A; one
                        // under A and one under B fall back to the list parent.
                        if (row.ParentRow == null || row.ParentRow.IsGroupRow)
                        {
                            commonParent = null; // no match - clear out parent
                            break;
                        }

                        if (commonParent != null && !object.Equals(row.ParentRow.Tag, commonParent))
                        {
                            commonParent = null;
                            break;
                        }
                        commonParent = row.ParentRow.Tag;
                    }
                }
                if (commonParent != null)
                    objParent = commonParent;
            }
            return objParent;
        }

        protected object GetPasteTarget(bool pasteReference)
        {
            // Starts from the selection when there is one, otherwise from the whole list.
            object objCollection = AFList;
            object objSelection = AFSelection;
            if (objSelection != null)
                objCollection = objSelection;

            // For a copy paste, not a reference paste, into an elements, attributes or
            // attribute-templates list with a single selected object, the target becomes the child
            // collection of the selected row's parent tag. The copy then lands as a sibling; with
            // no parent tag the list is used.
            if (LastOperationWasCopy && !pasteReference)
            {
                if (AFListIdentity == AFIdentity.Elements || 
                    AFListIdentity == AFIdentity.Attributes ||
                    AFListIdentity == AFIdentity.AttributeTemplates)
                {
                    if (objSelection != null && !(objSelection is IList))
                    {
                        AFGridViewRow row = GetSelectedRow();
                        if (row != null)
                        {
                            object tag = GetParentTag(row);
                            if (tag != null)
                            {
                                switch (AFHelper.GetIdentity(tag))
                                {
                                    case AFIdentity.Attribute:
                                        objCollection = ((AFAttribute)tag).Attributes;
                                        break;

                                    case AFIdentity.AttributeTemplate:
                                        objCollection = ((AFAttributeTemplate)tag).AttributeTemplates;
                                        break;
                                    
                                    case AFIdentity.Element:
                                    case AFIdentity.ElementVersion:
                                        objCollection = ((AFElement)tag).Elements;
                                        break;
                                }
                            }
                            else
                                objCollection = AFList;
                        }
                    }
                }
            }
            
            // A target list with no parent of its own is rebuilt as a named collection under the
            // paste parent. Its items are copied across, so the paste has a real owner.
            if (objCollection is IAFList)
            {
                object objParent = GetPasteParent();
                if (objParent != null)
                {
                    IAFList objCopyCollection = objCollection as IAFList;
                    if (objCopyCollection.Parent == null)
                    {
                        IAFList namedCollection = AFHelper.GetNamedCollection(SelectionListIdentity(AFList.ItemIdentity), objParent as AFObject) as IAFList;
                        if (AFValid(namedCollection))
                        {
                            foreach (object obj in objCopyCollection)
                                ((IList)namedCollection).Add(obj);
                            objCollection = namedCollection;
                        }
                    }
                }
            }
            return objCollection;
        }

        protected bool PasteClipboardContents(object clipboardObject, AFIdentity clipboardIdentity, bool bLinkModifier)
        {
            return PasteClipboardContents(clipboardObject, clipboardIdentity, bLinkModifier, false);
        }

        protected bool PasteClipboardContents(object clipboardObject, AFIdentity clipboardIdentity, bool bLinkModifier, bool dropOperation)
        {
            if (clipboardObject == null)
                return false;

            // PI points can only be pasted into attribute or attribute-template lists; other lists
            // return false.
            if (clipboardIdentity == AFIdentity.PIPoint)
            {
                if (AFList != null && (AFList.Identity == AFIdentity.Attributes || AFList.Identity == AFIdentity.AttributeTemplates))
                {
                    IList rgPIPoints = clipboardObject as System.Collections.IList;
                    // A single PIPoint outside a list is wrapped in a one-item list, so the loop
                    // below handles both forms.
                    if (rgPIPoints == null && clipboardObject is PIPoint) // This case should never happen. In AF 2010 PIPoints were sent to clipboard in a list even with single selection
                    {
                        rgPIPoints = new System.Collections.Generic.List<PIPoint>() { clipboardObject as PIPoint };
                    }
                    if(rgPIPoints == null || rgPIPoints.Count <= 0)
                        return false;
                    
                    bool bSomethingAdded = false;
                    System.Collections.Generic.List<object> newlyCreatedObjects = new System.Collections.Generic.List<object>();
                    for (int i = 0; i < rgPIPoints.Count; i++)
                    {
                        PIPoint pPIPoint = rgPIPoints[i] as PIPoint;
                        if (pPIPoint != null)
                        {
                            string sName = pPIPoint.Name;
                            // When the name is already in the list, the name is built with the
                            // format "{0}_1*" instead.
                            if (AFList[sName] != null)
                                sName = string.Format("{0}_1*", pPIPoint.Name);

                            // need data reference plug in "PI Point"
                            AFPlugIn plugInPoint = AFHelper.GetDataReferencePlugIn(AFList.Database, kPIPointDataReferenceName) as AFPlugIn;
                            // Points are skipped when no data-reference plug-in is found under
                            // kPIPointDataReferenceName.
                            if (plugInPoint != null)
                            {
                                if (AFList.Identity == AFIdentity.Attributes)
                                {
                                    // Attributes take the PIPoint directly after their properties
                                    // are copied from the point.
                                    AFAttribute newAttribute = AFOperations.NewAttribute(this, AFList as AFAttributes, sName, false, null) as AFAttribute;
                                    if (newAttribute != null)
                                    {
                                        UOM uom = null;
                                        AFHelper.SetAttributePropertiesFromPiPoint(pPIPoint, newAttribute, out uom);

                                        // Set the pi point with the attribute and the conn
                                        newAttribute.PIPoint = pPIPoint;
                                        newlyCreatedObjects.Add(newAttribute);
                                    }
                                    bSomethingAdded = bSomethingAdded || newAttribute != null;
                                }
                                else if (AFList.Identity == AFIdentity.AttributeTemplates)
                                {
                                    // Templates get the plug-in and a ConfigString set to the
                                    // point's path, after their properties are copied from the
                                    // point.
                                    AFAttributeTemplate newAttributeTemplate = AFOperations.NewAttributeTemplate(this, AFList as AFAttributeTemplates, sName, false, null) as AFAttributeTemplate;
                                    if (newAttributeTemplate != null)
                                    {
                                        UOM uom = null;
                                        AFHelper.SetAttributePropertiesFromPiPoint(pPIPoint, newAttributeTemplate, out uom);
                                        // Set the pi point with the attribute and the conn
                                        newAttributeTemplate.DataReferencePlugIn = plugInPoint;
                                        newAttributeTemplate.DataReference.ConfigString = pPIPoint.GetPath();
                                        newlyCreatedObjects.Add(newAttributeTemplate);
                                    }
                                    bSomethingAdded = bSomethingAdded || newAttributeTemplate != null;
                                }
                            }
                        }
                    }
                    // Created objects become ForceSelectionObject so the new rows can be selected.
                    // The method returns true if at least one object was created.
                    if (newlyCreatedObjects != null && newlyCreatedObjects.Count > 0)
                    {
                        ForceSelectionObject = newlyCreatedObjects.ToArray();
                    }
                    return bSomethingAdded;
                }
                return false;
            }

            // Drops decide with IsLinkIdentity and keyboard pastes with IsPasteReferenceIdentity.
            // A reference is added only when the modifier is on and the identity qualifies; all
            // other cases paste a copy.
            bool bAddReference = dropOperation ? AFHelper.IsLinkIdentity(clipboardIdentity) : AFHelper.IsPasteReferenceIdentity(clipboardIdentity);
            if(!bLinkModifier || !bAddReference)
                return PasteClipboardCopy(clipboardObject, clipboardIdentity);

            return PasteClipboardAddReference(clipboardObject, clipboardIdentity, null);
        }

        /// <summary>
        /// Holds GroupingIsSet while a copy paste runs and is reset to false afterwards.
        /// </summary>
        private bool PasteInProgress
        {
            get { return mPasteInProgress; }
            set { mPasteInProgress = value; }
        }

        protected virtual bool PasteClipboardCopy(object clipboardObject, AFIdentity clipboardIdentity)
        {
            if (clipboardObject == null)
                return false;

            if (!AFValid(AFList))
                return false;

            object objCollection;
            // Element templates and plug-ins always go into the list itself; everything else goes
            // to the collection GetPasteTarget picks for a copy.
            if (clipboardObject is AFElementTemplate)
                objCollection = AFList;
            else if (clipboardObject is AFPlugIn)
                objCollection = AFList;
            else 
                objCollection = GetPasteTarget(false);

            bool bPasted = false;
            try
            {
                PasteInProgress = GroupingIsSet;
                bPasted = AFOperations.PasteClipboardContents(this, objCollection, clipboardObject, clipboardIdentity, false);
            }
            finally
            {
                // Reset in finally so a failed paste never leaves the flag set. LastPastedObject
                // is moved to DelayedSelection and cleared, so the next paste starts empty.
                PasteInProgress = false;

                if (LastPastedObject != null)
                {
                    DelayedSelection = LastPastedObject;
                    LastPastedObject = null;
                }
            }

            return bPasted;
        }
    }
    #endregion AFTreeGridView
}
