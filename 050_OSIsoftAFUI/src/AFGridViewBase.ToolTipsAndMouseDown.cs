using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Responsible for the majority of the behavior and events surrounding the AF grid view with a very flexible 
    /// AF GridViewModel of collection and column definition, this base module does all the processing but it is 
    /// acknowledged that it may be too large. We would suggest creating a derived class which only calls the base's
    /// methods always rather than assuming the base will call its own methods.
    /// It does look and feel like a typical Windows grid, but the methods are totally unique.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
        IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple,
        ISelectionProvider, ITableProvider, IGridProvider
    {
        /// <summary>
        /// Dynamically sets the tooltip should it change from the last selection.
        /// </summary>
        /// <param name="hitTestInfo">The current AFHitTestInfo of the hit to set the AFHitTestInfo tooltip.</param>
        protected void SetToolTip(AFHitTestInfo hitTestInfo)
        {
            if (hitTestInfo == null)
            {
                return;
            }
            string oldTT = toolTip.GetToolTip(this);

            // don't unnecessarily reset the tooltip while there 
            // is a message tooltip being displayed
            if (DisplayingMessageTooltip && (
                DateTime.UtcNow - mStartOfToolTip < new TimeSpan(0, 0, 0, 0, kMessageToolTipDuration)))
            {
                return;
            }
            DisplayingMessageTooltip = false;

            // make sure the hit info is the most up to date
            SetAccessibleObject(hitTestInfo);

            string ttToolTip = string.Empty;
            try
            {
                bool row = hitTestInfo.Type == AFHitTestInfoType.Row;
                bool groupRow = hitTestInfo.Type == AFHitTestInfoType.GroupRow;
                bool header = hitTestInfo.Type == AFHitTestInfoType.Header;
                IGridCellBase cell = null;
                if (hitTestInfo.Type == AFHitTestInfoType.Cell)
                {
                    cell = GetCellBase(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                    // A cell with an open floating form gets no tooltip, and the finally block
                    // still records the hit.
                    if (cell is AFGridViewCellBase gridCell && gridCell.FloatingForm != null)
                    {
                        return;
                    }
                }
                else if (header)
                {
                    cell = Columns[hitTestInfo.ColumnIndex];
                }
                else if (row)
                {
                    cell = hitTestInfo.Row;
                }
                else if (groupRow)
                {
                    AFGridViewRow output = hitTestInfo.Row;
                    if (output != null)
                    {
                        ttToolTip = output.ToolTip;
                        if (string.IsNullOrEmpty(ttToolTip))
                        {
                            ttToolTip = output.GetPaintString(output.Value);
                        }
                    }
                }
                if (cell != null)
                {
                    if (string.IsNullOrEmpty(cell.ToolTip))
                    {
                        AFIdentity cType = this.CollectionIdentity;
                        string colName = GetColumnName(cell.ColumnIndex);
                        bool displayingArules = cell.Tag is AFAnalysisRule || cell.Tag is AFTimeRule;
                        var validForFilterRows = (cell.Tag is AFAttribute ||
                            cell.Tag is AFElement ||
                            AFHelper.IsActualEventFrame(cell.Tag)) || displayingArules;
                        // This may fill ttToolTip itself through the ref argument. Its result also
                        // decides whether a parent path may replace that text.
                        bool shouldDisplayParentInTT = TextFullyVisible(hitTestInfo, cell, ref ttToolTip);
                        AFIdentity ID = AFValid(AFList) ? AFList.ItemIdentity : AFIdentity.Null;
                        // The parent path is shown in two cases. The first is an element or event
                        // frame collection where the text allows it, unless the cell is an
                        // analysis or time rule or the list item type is an analysis or time rule
                        // template. The second is an attribute, element, event frame or rule shown
                        // in the Name column while FilterRows is set.
                        if ((shouldDisplayParentInTT &&  // and it can be displayed by ANY tooltip at all...
                            ((cType == AFIdentity.Element || cType == AFIdentity.EventFrame) && // the current element or EF
                              (!displayingArules                   && // Arules in an element view are always hierarchal
                                ID != AFIdentity.AnalysisTemplate      && // in arule templates, everything is hierarchal
                                ID != AFIdentity.TimeRuleTemplate))) ||     // in trule templates, everything is hierarchal
                            (FilterRows != null && validForFilterRows &&  // or these things must be set to display hierarchal
                             string.Equals(FindColumnString(GridViewColumnNameIDs.Name),
                                   colName, StringComparison.CurrentCulture)))
                        {
                            // If something displayed in the name column, and that could have children, prepend the parent path
                            // to the tooltip
                            if (cell.Tag is AFElement && CollectionParent != null)
                            {
                                ttToolTip = AFHelper.GetParentPath(
                                    cell.Tag, CollectionParent);
                            }
                            else
                            {
                                ttToolTip = AFHelper.GetParentPath(cell.Tag);
                            }
                        }
                        if (header && shouldDisplayParentInTT &&
                            string.IsNullOrEmpty(ttToolTip) && AFHelper.PagedCollection(AFList))
                        {
                            // for paged collections, sorting is not allowed (we get the tooltip from resource file) -- SE-39611
                            ttToolTip = Properties.Resources.TT_SortingNotAllowed;
                            // This return sits inside the try, so the finally block below still
                            // runs and applies the sorting-not-allowed text. The parent-path logic
                            // further down is skipped for this case.
                            return;
                        }
                    }
                    else
                    {
                        ttToolTip = cell.ToolTip;
                    }
                }
            }
            finally
            {
                try
                {
                    // The same hit counts only when both row and column match. Moving between
                    // cells of one row therefore refreshes the tooltip even if the text is
                    // unchanged.
                    bool sameAsLast = mLastHitInfo != null &&
                        mLastHitInfo.RowIndex == hitTestInfo.RowIndex &&
                        mLastHitInfo.ColumnIndex == hitTestInfo.ColumnIndex;
                    // The tooltip is rewritten when the text changed or the pointer moved to
                    // another cell. If neither happened and the text is empty, the default is
                    // reapplied so a stale tooltip cannot linger.
                    if ((ttToolTip != oldTT) || (!sameAsLast))
                    {
                        if (!Empty(ttToolTip))
                        {
                            // The text is cleared and Active is turned off and on before the new
                            // text is set. This makes the ToolTip show the new text for the
                            // current spot instead of keeping the old popup.
                            toolTip.SetToolTip(this, string.Empty);
                            toolTip.Active = false;
                            toolTip.Active = true;
                            toolTip.SetToolTip(this, ttToolTip);
                        }
                        else
                        {
                            SetEmptyToolTip(); // clears the old tooltip when switchting rows
                        }
                    }
                    else if (Empty(ttToolTip))
                    {
                        SetEmptyToolTip();
                    }
                }
#pragma warning disable 168
                catch (Exception err) // This is not a vital piece of code
                {
                }
#pragma warning restore 168
                // This runs on every path that got past the early returns, including the
                // sorting-not-allowed return and a failure above. The next call then compares
                // against this hit.
                mLastHitInfo = hitTestInfo;
            }
        }

        /// <summary>
        /// Returns the default tooltip string which is the same as displays when there is no current tooltip.
        /// </summary>
        /// <returns>a string containing the default tooltip for this AFGridView.</returns>
        private string GetDefaultToolTip()
        {
            return string.Empty;
        }

        /// <summary>
        /// Sets the empty tool tip.
        /// </summary>
        private void SetEmptyToolTip()
        {
            // With no items the tooltip is switched off entirely instead of set to the default.
            if (AFList != null && AFList.Count > 0)
            {
                string oldTT = toolTip.GetToolTip(this);
                string defaultTT = GetDefaultToolTip();
                // Ordinal compare against the default avoids resetting and redisplaying an
                // identical tooltip.
                if (string.Equals(oldTT, defaultTT, StringComparison.Ordinal))
                {
                    return;
                }
                toolTip.SetToolTip(this, string.Empty);
                toolTip.Active = false;
                toolTip.Active = true;
                toolTip.SetToolTip(this, defaultTT);
                toolTip.GetToolTip(this);
            }
            else
            {
                toolTip.Active = false;
            }
        }

        protected bool DisplayingMessageTooltip
        {
            get
            {
                return mDisplayingMessageTooltip;
            }
            set
            {
                mDisplayingMessageTooltip = value;
            }
        }

        /// <summary>
        /// This rounds change toward zero to a whole multiple of scrollChange, with a minimum of
        /// one step in the direction of motion. With scrollChange 20: 45 gives 40, 10 gives 20, -5
        /// gives -20 and -45 gives -40. Zero stays zero.
        /// </summary>
        protected int CorrectMouseWheel(int change, int scrollChange)
        {
            if (change < 0) // scrolling up
            {
                change = change / scrollChange * scrollChange;
                if (change > -scrollChange)
                {
                    change = -scrollChange;
                }
            }
            else if (change > 0) // scrollig down
            {
                change = change / scrollChange * scrollChange;
                if (change < scrollChange)
                {
                    change = scrollChange;
                }
            }
            return change;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            LastOperationWasCopy = false;

            bool handled = false;

            // Pending edits must commit first. If the commit is refused, the wheel does nothing
            // and base handling is skipped too.
            if (!CommitChanges())
            {
                return;
            }
            // Vertical scrolling takes priority. The horizontal bar is used only when there is no
            // visible vertical bar or no rows.
            if (scrVertical.Visible && RowCount > 0) // if( scrolling vertically )
            {
                // The scroll distance is three rows per kiWheelData of wheel delta. The value is
                // subtracted below, so a positive delta scrolls toward the top.
                int change = RowHeight * 3 * e.Delta / kiWheelData;
                // Correct change of wheel to make sure it is a multiple of row height for smoother scrolling
                change = CorrectMouseWheel(change, RowHeight);
                VerticalScrollValue -= change;
                handled = true;
            }
            else if (scrHorizontal.Visible) // if( scrolling horizontally )
            {
                int SmallChange = HorizontalScrollSmallChange;
                int change = SmallChange * 3 * e.Delta / kiWheelData;
                // Correct change of wheel to make sure it is a multiple of SmallChange for smoother scrolling
                change = CorrectMouseWheel(change, SmallChange);
                HorizontalScrollValue -= change;
                handled = true;
            }
            base.OnMouseWheel(e);
            // Marking the event handled stops an enclosing scrollable container from also
            // scrolling on the same wheel turn.
            if (handled && e is HandledMouseEventArgs o)
            {
                o.Handled = true; // so the parent doesn't handle it
            }
        }

        protected bool LastOperationWasCopy
        {
            get
            {
                return mbLastOperationWasCopy;
            }
            set
            {
                // While a command key is being processed, requests to clear the flag are ignored.
                // This keeps the copy state for that command. Setting it to true is never blocked.
                if (mbLastOperationWasCopy != value && !value && ProcessingCommandKey != AFMenu.MenuCommand.None)
                {
                    return;
                }
                mbLastOperationWasCopy = value;
            }
        }

        /// <summary>
        /// Only selectable cells whose Tag is an AFAttribute take part in the multi-cell attribute
        /// value selection. All add, remove and toggle helpers go through this check.
        /// </summary>
        private bool ValidAttributeValueCell(AFGridViewCell cell)
        {
            if (cell != null
                && cell.Selectable
                && cell.Tag is AFAttribute)
            {
                return true;
            }
            return false;
        }

        private void ForceCellSelection(int columnIndex, int rowIndex)
        {
            if (!ValidColumn(columnIndex) || !ValidRow(rowIndex))
            {
                return;
            }
            AFGridViewCell xx = GetCell(columnIndex, rowIndex);
            if (xx != null && ValidAttributeValueCell(xx))
            {
                // Selected must be set first because AddSelectedCell ignores cells that are not
                // marked selected.
                xx.Selected = true;
                AddSelectedCell(xx);
            }
        }

        private void ForceCellSelection(AFGridViewCell cell)
        {
            if (cell != null
                && ValidAttributeValueCell(cell))
            {
                cell.Selected = true;
                AddSelectedCell(cell);
            }
        }

        private void ToggleCellSelection(int columnIndex, int rowIndex)
        {
            if (!ValidColumn(columnIndex) || !ValidRow(rowIndex))
            {
                return;
            }
            AFGridViewCell xx = GetCell(columnIndex, rowIndex);
            if (xx != null && ValidAttributeValueCell(xx))
            {
                ToggleCellSelection(xx);
            }
        }

        private void ToggleCellSelection(AFGridViewCell cell)
        {
            if (cell == null || !ValidAttributeValueCell(cell))
            {
                return;
            }
            // The flag is flipped before the list is updated. AddSelectedCell requires Selected to
            // be true and RemoveSelectedCell requires it to be false, so the two stay in step.
            cell.Selected = !cell.Selected;
            if (cell.Selected)
            {
                AddSelectedCell(cell);
            }
            else
            {
                RemoveSelectedCell(cell);
            }
        }

        private void AddSelectedCell(AFGridViewCell cell)
        {
            if (cell == null || !ValidAttributeValueCell(cell) || !cell.Selected)
            {
                return;
            }
            if (mSelectedCells == null)
            {
                mSelectedCells = new AFGridViewCells();
            }
            // A cell object is stored at most once, so repeated forced selection of the same cell
            // is harmless.
            if (!mSelectedCells.Contains(cell))
            {
                mSelectedCells.Add(cell);
            }
        }

        private void RemoveSelectedCell(AFGridViewCell cell)
        {
            // Removal only happens for a cell already marked unselected. A cell still flagged
            // Selected stays in the list.
            if (cell == null || !ValidAttributeValueCell(cell) || cell.Selected)
            {
                return;
            }
            if (mSelectedCells == null)
            {
                return;
            }
            mSelectedCells.Remove(cell);
        }

        private void ClearSelectedAttributeValueCells()
        {
            if (mSelectedCells != null && 0 < mSelectedCells.Count)
            {
                // Each cell's flag is cleared before the list is emptied, so no cell keeps
                // painting as selected after the list is gone.
                foreach (AFGridViewCell xx in mSelectedCells)
                {
                    if (xx != null)
                    {
                        xx.Selected = false;
                    }
                }
                mSelectedCells.Clear();
            }
        }

        private bool SelectedAttributeValueCellsExist()
        {
            // The selection counts as present only while attribute values are displayed. Otherwise
            // the stored cells are ignored.
            if (!DisplayAttributeValues || mSelectedCells == null || mSelectedCells.Count <= 0)
            {
                return false;
            }
            return true;
        }

        private List<AFAttribute> GetSelectedAttributeValues()
        {
            if (!SelectedAttributeValueCellsExist())
            {
                // This returns null rather than an empty list when nothing is selected, so callers
                // must check for null.
                return null;
            }

            List<AFAttribute> atts = new List<AFAttribute>();
            foreach (AFGridViewCell xx in mSelectedCells)
            {
                if (xx != null)
                {
                    AFAttribute cur = xx.Tag as AFAttribute;
                    if (AFValid(cur))
                    {
                        atts.Add(cur); // << allow duplicates -- these are different cell objects in all cases
                    }
                }
            }
            return atts;
        }

        private void InvalidateSelectedAttributeValues()
        {
            if (!SelectedAttributeValueCellsExist())
            {
                return;
            }

            foreach (AFGridViewCell xx in mSelectedCells)
            {
                if (xx != null)
                {
                    // Track duplicates already check on add
                    InvalidateRow(xx.RowIndex);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                // Returning here leaves through the try, so base.OnMouseUp and the trait-row reset
                // at the end are skipped when the control lacks focus.
                if (!ContainsFocus)
                {
                    return;
                }

                if (!RightButtonPressed)
                {
                    // A left or middle release clears the copy flag. A release following a right
                    // press keeps it, so a context-menu paste still sees the last copy.
                    LastOperationWasCopy = false;  // forcing a change!!!
                }
                RightButtonPressed = false;

                ClickedInGrid = false;
                if (!CommitChanges())
                {
                    return;
                }

                bool leftButton = IsLeftButton(e.Button);
                bool rightButton = IsRightButton(e.Button);
                bool CTRLIsShortKey = ControlOn;
                bool SHIFTIsShortKey = ShiftOn;

                Point mouseLoc = new Point(e.X, e.Y);

                AFHitTestInfo hitTestInfo = HitTest(mouseLoc.X, mouseLoc.Y);

                // Ctrl with a real row under the pointer follows links or toggles selection. The
                // row or cell work was already prepared on mouse down.
                if (CTRLIsShortKey && hitTestInfo.RowIndex >= 0)
                {
                    if (leftButton && !SHIFTIsShortKey)
                    {
                        if (OverLink(hitTestInfo))
                        {
                            FollowLink(hitTestInfo);
                        }
                        else if (hitTestInfo.RowIndex != HitTestDownHighlightedRow)
                        {
                            // Without attribute values, whole rows toggle. With attribute values,
                            // individual attribute cells toggle instead.
                            if (!DisplayAttributeValues)
                            {
                                ToggleHighlightRow(hitTestInfo.RowIndex);
                            }
                            else if (hitTestInfo.Type == AFHitTestInfoType.Cell)
                            {
                                ToggleCellSelection(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                            }
                        }
                    }
                }
                else if ((leftButton || rightButton) &&
                    hitTestInfo.Type == AFHitTestInfoType.Outside)
                {
                    ClearHighlightedRows();
                }
                else if (rightButton &&
                    hitTestInfo.Type == AFHitTestInfoType.Header)
                {
                    ClearHighlightedRows();
                }
                else
                {
                    HandleHitTestUp(e, hitTestInfo,
                        CTRLIsShortKey && MultiSelect,
                        SHIFTIsShortKey && MultiSelect,
                        rightButton, leftButton);
                }

                // After a column resize that was not on the last visible column, the last column
                // is adjusted to fill the remaining width.
                if (mbResizingColumn && mResizeColumnIndex != LastVisibleColumnIndex())
                {
                    AdjustLastColumn();
                }
                // mResizeColumnIndex is set only by a left-button press on a resize border, so
                // widths are saved only after a real resize. ClearMouseMove resets it to -1.
                if (mResizeColumnIndex >= 0)
                {
                    SaveColumnWidths();
                }

                if (ResizeOccurred)
                {
                    UpdateControlPositionAndSize(true, true);
                }

                ClearMouseMove();

                DragBoxFromMouseDown = Rectangle.Empty;
            }
#pragma warning disable 168
            catch (Exception err)
            {
                // a click outside the control which is eligable for a context menu
            }
#pragma warning restore 168
            base.OnMouseUp(e);
            disableChangingTraitRowBecauseItIsDoneAlready = false; // allows double click to work if you are creating new traits.
        }

        private void ClearMouseMove()
        {
            ResizeOccurred = false;
            ResizingColumn = false;
            mResizeColumnIndex = -1;

            HitTestDownHighlightedRow = -1;

            DragBoxFromMouseDown = Rectangle.Empty;
        }

        protected Point HitTestDownCell
        {
            get
            {
                return mHitTestDownCell;
            }
            set
            {
                mHitTestDownCell = value;
            }
        }

        /// <summary>
        /// The hit matches only when both its column and row equal those recorded on the last mouse
        /// down.
        /// </summary>
        protected bool MatchesHitTestDownCell(AFHitTestInfo hitTestInfo)
        {
            // used for changing the cell selection in right click
            if (hitTestInfo == null)
            {
                return false;
            }
            if (hitTestInfo.ColumnIndex == HitTestDownCell.X)
            {
                return hitTestInfo.RowIndex == HitTestDownCell.Y;
            }
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether [right button pressed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [right button pressed]; otherwise, <c>false</c>.
        /// </value>
        protected bool RightButtonPressed
        {
            get
            {
                return mRightButtonPressed;
            }
            set
            {
                mRightButtonPressed = value;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                HideFloatingForm();

                // always stop on a mouse down
                // this is to support X milliseconds pause-edit
                timerEditStart.Stop();

                if (ContainsFocus)
                {
                    SetFocusHere();
                }

                // This is recorded before anything else so that OnMouseUp can tell a right-button
                // release apart.
                RightButtonPressed = IsRightButton(e.Button);

                if (!RightButtonPressed)
                {
                    LastOperationWasCopy = false;
                }

                HitTestDownHighlightedRow = -1;

                DragBoxFromMouseDown = Rectangle.Empty;

                // Base handling runs before the focus check, so MouseDown subscribers are notified
                // even when the grid does not take focus.
                base.OnMouseDown(e);

                // The base class takes no focus on a press, and once a dialog has closed the form's
                // focus is gone, so a press on the grid takes it here.
                if (!ContainsFocus)
                {
                    SetFocusHere();
                }

                if (!ContainsFocus)
                {
                    return;
                }

                ClickedInGrid = true;

                // make sure we are over the control
                if (!ResizingColumn && !OverUri)
                {
                    SetToWaitCursor();
                }

                toolTip.Hide(this);

                Point mouseLoc = new Point(e.X, e.Y);

                AFHitTestInfo hitTestInfo = HitTest(mouseLoc.X, mouseLoc.Y);

                bool leftButton = IsLeftButton(e.Button);

                SetDragInformation(e, hitTestInfo, leftButton);

                // The pressed cell is kept so that later handlers can test whether the release or
                // move is on the same cell.
                HitTestDownCell = new Point(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);

                // In resize mode a left press stores the start point and column for dragging. A
                // left double press sizes the column to its preferred width, and normal selection
                // is skipped.
                if (ResizingColumn)
                {
                    if (leftButton)
                    {
                        mLastMousePosition = mouseLoc;
                        mResizeColumnIndex = hitTestInfo.ColumnIndex;
                    }
                    base.OnMouseDown(e);
                    if (leftButton && e.Clicks > 1)
                    {
                        ResizeColumnToPreferredSize(hitTestInfo.ColumnIndex);
                    }
                    return;
                }

                // Pending edits must commit before the selection can move. If the commit is
                // refused, the click does nothing more.
                if (!CommitChanges())
                {
                    return;
                }

                CancelTheEdit(false);

                bool SHIFTIsShortKey = ShiftOn;
                bool CTRLIsShortKey = ControlOn;

                if (RightButtonPressed)
                {
                    switch (hitTestInfo.Type)
                    {
                        // A right click outside the rows or on a header clears every highlighted
                        // row and does no further selection.
                        case AFHitTestInfoType.Outside:
                        case AFHitTestInfoType.Header:
                            // outside always removes all selections for right click
                            ClearHighlightedRows();
                            return;

                        default:
                            break;
                    }
                }

                if (MultiSelect)  //** any shift on multiselect 
                {
                    // Shift with multiselect extends the highlight from the current selection to
                    // the clicked row. When there is no current selection, or on a right click,
                    // the clicked cell becomes the anchor first.
                    if (SHIFTIsShortKey && hitTestInfo.RowIndex >= 0)
                    {
                        if (RightButtonPressed || CurrentSelection == null)
                        {
                            SelectNewCell(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                        }

                        if (leftButton)
                        {
                            HighlightCurrentTo(hitTestInfo.RowIndex);
                        }
                    }
                    else if (!CTRLIsShortKey)
                    {
                        HandleHitTestDown(e, hitTestInfo, CTRLIsShortKey, SHIFTIsShortKey, leftButton);
                    }
                }
                else
                {
                    HandleHitTestDown(e, hitTestInfo, false, false, leftButton);
                }
                return;
            }
#pragma warning disable 168
            catch (Exception err)
            {
                // a click outside the control which is eligable for a context menu
            }
#pragma warning restore 168
            finally
            {
                // The wait cursor set above is always undone. It is kept only while resizing a
                // column or hovering a link, which use their own cursors.
                if (!ResizingColumn && !OverUri)
                {
                    ResetToDefaultCursor();
                }
            }
        }

        /// <summary>
        /// Value edit.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns>Always <c>false</c>.</returns>
        protected bool ValueEdit(AFGridViewCellBase cell)
        {
            // Only cells with a value editor are handled. The method returns false on every path,
            // including after a successful edit.
            if (cell == null || !cell.HasValueEditor)
            {
                return false;
            }
            try
            {
                // consider multi-select here the group row
                AFAttribute att = cell.Tag as AFAttribute;
                // Attributes and attribute templates go through separate editor calls. The new
                // value is stored only when the editor returns OK.
                if (att != null)
                {
                    AFDataReference dr = att.DataReference;
                    if (dr != null && dr.ValueEditorType != null)
                    {
                        AFPlugInEditor pie = new AFPlugInEditor();
                        object newObject = null;
                        if (pie.AttributeDataReferenceEditValue(att, cell.ReadOnly, AFContext, cell.Value, out newObject) == DialogResult.OK)
                        {
                            SetValue(att, newObject);
                        }
                    }
                }
                AFAttributeTemplate attTemp = cell.Tag as AFAttributeTemplate;
                if (attTemp != null)
                {
                    AFDataReference dr = attTemp.DataReference;
                    if (dr != null && dr.ValueEditorType != null)
                    {
                        AFPlugInEditor pie = new AFPlugInEditor();
                        object newObject = null;
                        if (pie.AttributeTemplateDataReferenceEditValue(attTemp, cell.ReadOnly, cell.Value, out newObject) == DialogResult.OK)
                        {
                            SetValue(attTemp, newObject, null);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Editor failures are shown to the user rather than dropped.
                DisplayErrorMessage(err);
            }
            return false;
        }

        protected int HitTestDownHighlightedRow
        {
            get
            {
                return mHitTestDownHighlightedRow;
            }
            set
            {
                mHitTestDownHighlightedRow = value;
            }
        }

        /// <summary>
        /// Selects the new cell with attempts to refresh the cell: needs
        /// to refresh because cells are attempted selectable by system
        /// user always when the cell which was last selected is not changing
        /// </summary>
        /// <param name="inColumnIndex">Index of the in column.</param>
        /// <param name="inRowIndex">Index of the in row.</param>
        protected void SelectNewCell(int inColumnIndex, int inRowIndex)
        {
            bool sameToggleCell = false;
            int oldRowIndex = -1;
            int oldColIndex = -1;
            if (CurrentSelection != null)
            {
                // Clicking the cell that is already current skips reselection, so its state is not
                // reset.
                sameToggleCell = CurrentSelection.RowIndex == inRowIndex && CurrentSelection.ColumnIndex == inColumnIndex;
                oldRowIndex = CurrentSelection.RowIndex;
                oldColIndex = CurrentSelection.ColumnIndex;
            }

            // Other highlighted rows are cleared only when the target row is not already part of
            // the selection. This keeps a multi-row selection when clicking inside it.
            if (!RowSelected(inRowIndex))
            {
                ClearHighlightedRows(oldRowIndex == inRowIndex);
            }

            if (!CellBaseSelectable(CurrentSelection))
            {
                CurrentSelection = null;
            }

            HighlightRow(inRowIndex);
            // This is set so that OnMouseUp does not toggle the row just highlighted.
            HitTestDownHighlightedRow = inRowIndex;  // incase the toggle below was setting this to not a group row type

            if (!sameToggleCell)
            {
                // we go here if we are changing selected cells
                if (CellSelectable(inColumnIndex, inRowIndex))
                {
                    SelectCellBase(inColumnIndex, inRowIndex, true);
                }
                else
                {
                    IGridCellBase otherCell = null;

                    // try to select the old column first
                    if (!CellSelectable(oldColIndex, inRowIndex))
                    {
                        otherCell = FindFirstValidCellRight(inColumnIndex, inRowIndex, true);
                    }
                    if (otherCell != null)
                    {
                        SelectCellBase(otherCell, true);
                    }
                    else
                    {
                        SelectCellBase(oldColIndex, inRowIndex, true);
                    }
                }
            }
        }

        protected bool InToggleArea(AFGridViewRow row, MouseEventArgs e)
        {
            if (row == null || !row.IsToggleRow || e == null)
            {
                return false;
            }
            // Only presses within the open or closed image width at the left of a toggle row count
            // as toggle clicks.
            int maxWidth = row.OpenedClosedImageWidth(false);
            return e.X <= maxWidth;
        }

        protected virtual void SetDragInformation(MouseEventArgs e,
            AFHitTestInfo hitTestInfo, bool bLeftButton)
        {
            // Dragging can start only from a single left press on a cell or an ordinary row.
            if (bLeftButton &&
                e.Clicks == 1 &&
                (hitTestInfo.Type == AFHitTestInfoType.Cell ||
                    (hitTestInfo.Type == AFHitTestInfoType.Row &&
                        hitTestInfo.Type != AFHitTestInfoType.GroupRow)))
            {
                DragStart = DateTime.UtcNow;

                // Remember the point where the mouse down occurred. The DragSize indicates
                // the size that the mouse can move before a drag event should be started. 

                // The size is configured through the SystemInformation.DragSize property.
                Size dragSize = SystemInformation.DragSize;

                // Create a rectangle using the DragSize, with the mouse position being
                // at the center of the rectangle.
                Point pt = new Point(e.X - (dragSize.Width / 2),
                                                   e.Y - (dragSize.Height / 2));

                DragBoxFromMouseDown = new Rectangle(pt.X, pt.Y, dragSize.Width, dragSize.Height);
            }
        }

        protected AFGridViewPageRow PageRowHit
        {
            get
            {
                return mPageRowHit;
            }

            set
            {
                mPageRowHit = value;
            }
        }

        protected string ActiveLinkString
        {
            get
            {
                return mActiveLinkString;
            }

            set
            {
                mActiveLinkString = value;
            }
        }

        private bool FollowLink(AFHitTestInfo hitTestInfo)
        {
            var hitLink = false;
            try
            {
                // never follow a link in a multi-selection ( maybe alt click? )
                if (hitTestInfo == null ||
                    hitTestInfo.Type != AFHitTestInfoType.Cell)
                {
                    return false;
                }

                // does the cell even have something that looks to be a Uri?
                AFGridViewCell cell = GetCell(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                if (cell == null)
                {
                    return false;
                }
                // A link is followed only if the cell holds a valid Uri. For an editable cell, the
                // click must also be on the text itself, while a read-only cell opens it from
                // anywhere in the cell.
                if (!cell.IsValidUri() || (!hitTestInfo.InText && !cell.ReadOnly))
                {
                    return false;
                }

                var testUrl = cell.GetLink();
                if (!string.IsNullOrEmpty(testUrl))
                {
                    AFFileCtrl.ShellCommand(this, Handle, testUrl, AFTextButtonCtrl.GetDefaultCommandVerb(), null, false);
                }
            }
#pragma warning disable 168
            catch (Exception err)
            {
                //** no message
            }
#pragma warning restore 168
            return hitLink;
        }

        private bool OverLink(AFHitTestInfo hitTestInfo)
        {
            bool hitLink = false;
            try
            {
                // never follow a link in a multi-selection ( maybe alt click? )
                if (hitTestInfo == null ||
                    hitTestInfo.Type != AFHitTestInfoType.Cell)
                {
                    return false;
                }

                // can not select in a multi-select because this is now a rule property with overrides, 
                // we would attempt to pull a property from the first selected object -- rather than the multi-select
                AFGridViewCell cell = GetCell(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                if (cell == null)
                {
                    return false;
                }

                // does the cell even have something that looks to be a Uri?
                if (AFGridViewRow.CellIsOverriden(cell) || !hitTestInfo.InText)
                {
                    return false;
                }

                hitLink = cell.IsValidUri(); // no access to user rights yet and that might not be the best test anyway
            }
#pragma warning disable 168
            catch (Exception err)
            {
                // hide the link if there's a problem
            }
#pragma warning restore 168
            finally
            {
                // The hand cursor and a row repaint go with a link hit. Leaving a link restores
                // the default cursor and repaints so the link look is removed.
                if (hitLink)
                {
                    Cursor = Cursors.Hand;
                    InvalidateRow(hitTestInfo.RowIndex);
                }
                else if (Cursor == Cursors.Hand)
                {
                    Cursor = Cursors.Default;
                    InvalidateRow(hitTestInfo.RowIndex);
                }
            }
            return hitLink;
        }

        protected virtual void HandleHitTestDown(MouseEventArgs e, AFHitTestInfo hitTestInfo,
            bool bControlOn, bool bShiftOn, bool bLeftButton)
        {
            IGridCellBase cell = GetCellBase(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);

            if (cell != null)
            {
                // A plain left click drops any attribute value cell selection. Ctrl keeps it so
                // cells can be added.
                if (!bControlOn && bLeftButton)
                {
                    ClearSelectedAttributeValueCells();
                }

                bool multiSelect = bControlOn || bShiftOn;

                // The selection in effect before this press is kept for mouse-move handling.
                PriorSelection = CurrentSelection;  // only this way if not control or shift on, in OnMouseMove, we need this to be prior to this point

                if (hitTestInfo.Type == AFHitTestInfoType.Cell)
                {
                    if (DisplayAttributeValues && e.Button == MouseButtons.Right)
                    {
                        // cell, attvalues, right click
                        // the tricky part with this is when you start with the attribute name
                        AFGridViewCell currCell = CurrentSelection as AFGridViewCell;
                        bool attValueCell = ValidAttributeValueCell(cell as AFGridViewCell);
                        SelectNewCell(cell.ColumnIndex, cell.RowIndex);
                        if (attValueCell)
                        {
                            ForceCellSelection(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
                            if (currCell != null)
                            {
                                ForceCellSelection(currCell);
                            }
                        }
                        else
                        {
                            ClearSelectedAttributeValueCells();
                        }
                    }
                    else if (!multiSelect)
                    {
                        // cell, attvalues or not, not rightclick, shift or alt OFF
                        SelectNewCell(cell.ColumnIndex, cell.RowIndex);
                    }
                    // ControlOn is true
                    else if (bControlOn && !OverLink(hitTestInfo))
                    {
                        // don't highlight the row if we are over an actual link
                        HighlightRow(hitTestInfo.RowIndex);
                        HitTestDownHighlightedRow = hitTestInfo.RowIndex;
                    }

                    if (bLeftButton)
                    {
                        if (e.Clicks == 1 && DisplayingTraits &&
                            cell.OwningColumn.GridControlType == GridControlType.AFCheckBox)
                        {
                            // A single left press toggles the traits check box only when it lands
                            // inside the box's own bounds.
                            Rectangle rectangle = new Rectangle(GetCheckBoxLocation(), afCheckBox.Size);
                            if (rectangle.Contains(e.Location))
                            {
                                bool checkState = !afCheckBox.Checked;

                                afCheckBox.Checked = checkState;
                            }
                        }

                        // On a double click, objects with a BaseTag open their properties first.
                        // Otherwise the annotation column opens the annotation editor. Otherwise
                        // an item double click is raised, but only when no cell control is active.
                        if (e.Clicks == 2)
                        {
                            AFGridViewColumn column = cell.OwningColumn;

                            if (cell.BaseTag != null && !DisplayingTraits)
                            {
                                AFOperations.ShowPropertiesWithSelection(
                                    this,
                                    cell.BaseTag,
                                    AFContext,
                                    AFPath,
                                    AFFilter,
                                    cell.AssociatedProperty,
                                    ReadOnly
                                    );
                                return;
                            }

                            if (column.ColumnID == GridViewColumnNameIDs.Annotation ||
                                column.Name == FindColumnString(GridViewColumnNameIDs.Annotation))
                            {
                                AFOperations.EditAnnotations(this, AFSelection, ReadOnly);
                                return;
                            }

                            //** hacked here to also check for if it is not just a floating form
                            //** need a much better way of "knowing" that this is a panel selector with
                            //** a floating form
                            if (CellControl == null)
                            {
                                OnItemDoubleClick(new SelectionChangeEventArgs(SelectedObjects(false), ListHasSelectedItems));
                                return;
                            }
                        }
                    }
                }
                else if (hitTestInfo.Type == AFHitTestInfoType.GroupRow ||
                    hitTestInfo.Type == AFHitTestInfoType.Row)
                {
                    bool isGroupRow = hitTestInfo.Type == AFHitTestInfoType.GroupRow;
                    // testing the case where we have an opened group row with closed page row ( cannot test paging if everything or nothing is open )

                    // determine if we were over a link and thus, we should then follow that link
                    if (isGroupRow && hitTestInfo.Row.IsPageRow
                        && e.Clicks >= 1)
                    {
                        AFGridViewPageRow pageRow = hitTestInfo.Row as AFGridViewPageRow;
                        if (pageRow != null && OverLinkOnPageRow(pageRow, e.X))
                        {
                            PageRowHit = pageRow;
                            ActiveLinkString = pageRow.GetActiveLink();
                            return;
                        }
                    }

                    if (!multiSelect)
                    {
                        // Without modifiers, a left click always clears other highlights. A right
                        // click clears them only when the clicked row is not already highlighted,
                        // so a context menu can act on the current multi-row selection.
                        if (bLeftButton || !RowSelected(hitTestInfo.RowIndex))
                        {
                            ClearHighlightedRows();
                        }

                        if (isGroupRow && !RightButtonPressed && CurrentSelection != null)
                        {
                            RemoveHighlightedRow(CurrentSelection.RowIndex, true);
                        }
                    }

                    if (bLeftButton)
                    {
                        HighlightRow(hitTestInfo.RowIndex);
                    }

                    if (!multiSelect)
                    {
                        HitTestDownHighlightedRow = hitTestInfo.RowIndex;

                        if (!isGroupRow)
                        {
                            // select the first column if there is none
                            int xColumn = (CurrentSelection != null) ? CurrentSelection.ColumnIndex : -1;
                            // The column of the current cell is carried into the clicked row. If
                            // there is none, no cell is selected.
                            if (xColumn >= 0)
                            {
                                if (CurrentSelection != null && !RightButtonPressed)
                                {
                                    RemoveHighlightedRow(CurrentSelection.RowIndex, true);
                                }
                                SelectCellBase(xColumn, cell.RowIndex, true);
                            }

                            // A selection left on another row is dropped so that only the clicked
                            // row is current.
                            if (CurrentSelection != null && CurrentSelection.RowIndex != hitTestInfo.RowIndex)
                            {
                                CurrentSelection = null;
                            }
                        }
                        else
                        {
                            // A group row itself becomes the current selection.
                            CurrentSelection = hitTestInfo.Row;
                            CurrentSelection.Selected = true;
                        }
                    }
                    else if (bControlOn)
                    {
                        HighlightRow(hitTestInfo.RowIndex);
                        HitTestDownHighlightedRow = hitTestInfo.RowIndex;
                    }

                    if (bLeftButton)
                    {
                        // BLUE CLICK TEST FOR GROUP ROW and only in show means it is a toggle click
                        bool toggleRow = true;
                        // Unless full group row selection is on, a group row toggles only when the
                        // click is left of ShiftWidth. Ordinary rows always toggle.
                        if (!FullGroupRowSelection && isGroupRow)
                        {
                            toggleRow = e.X < ShiftWidth;
                        }

                        if (toggleRow && hitTestInfo.Row != null && !multiSelect)
                        {
                            // single left click toggle for group row with blue arrow
                            ToggleItemsOpened(hitTestInfo.Row);
                        }

                        // row double clicking
                        if (e.Clicks > 1 && !isGroupRow && !InToggleArea(hitTestInfo.Row, e))
                        {
                            OnItemDoubleClick(new SelectionChangeEventArgs(SelectedObjects(false), ListHasSelectedItems));
                            return;
                        }
                    }
                }
            }
            else if (hitTestInfo.Type == AFHitTestInfoType.RowColumnHeader)
            {
                // A click on the corner header selects all rows.
                HighlightAll = true;
            }
        }

        protected IGridCellBase PriorSelection
        {
            get
            {
                return mPriorSelection;
            }
            set
            {
                mPriorSelection = value;
            }
        }
    }
}
