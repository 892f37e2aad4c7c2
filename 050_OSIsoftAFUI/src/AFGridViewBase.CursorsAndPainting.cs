using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using System.Windows.Forms;
using PiHelper = OSIsoft.AF.UI.HelperMethods;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// An AFGridView is a fast and flexible grid control that is used to browse and edit collections of AF objects. 
    /// The AFGridView allows organizing AF objects using groups, sorting by column, and filtering by prefix or contained text.
    /// An AFTreeView that is bound to an AFElements (or derived) collection can drag and drop AFObjects onto an AFGridView.
    /// An AFGridView has the ability to restore persisted column widths, column sorting, and group expansion.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
                             IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        #region Parent Overrides

        /// <summary>
        ///     Add a reference to the item on the clipboard
        /// </summary>
        /// <returns>true is args are updated and EventHandled and should not be called afterwards</returns>
        protected virtual bool PasteClipboardAddReference(object clipboardObject, AFIdentity clipboardIdentity, object target)
        {
            // If no object available on the clipboard to copy, we are done
            if (clipboardObject == null)
            {
                return false;
            }

            // Check for a valid AFList
            if (!AFValid(AFList))
            {
                return false;
            }

            // Check to see if object on the clipboard is supported for adding a reference
            if (!AFHelper.IsPasteReferenceIdentity(clipboardIdentity))
            {
                return false;
            }

            // For an element target, the reference goes into that element's children. Otherwise it
            // goes into the list itself when the list is an element collection.
            if (clipboardIdentity == AFIdentity.Element || clipboardIdentity == AFIdentity.Model)
            {
                // Are we in element sub-element mode?
                AFElements elementCollection = AFList as AFElements;
                if (target is AFElement)
                {
                    elementCollection = ((AFElement)target).Elements;
                }

                // If we have a valid parent element, paste
                if (elementCollection != null)
                {
                    return AFOperations.PasteClipboardAddReference(this, elementCollection, clipboardObject);
                }
            }
            else if (clipboardIdentity == AFIdentity.EventFrame)
            {
                // Are we in event frame sub event frame node?
                AFEventFrames eventFrameCollection = AFList as AFEventFrames;
                if (AFHelper.IsActualEventFrame(target))
                {
                    eventFrameCollection = ((AFEventFrame)target).EventFrames;
                }

                // If we have a valid parent event frame, paste
                if (eventFrameCollection != null)
                {
                    return AFOperations.PasteClipboardAddReference(this, eventFrameCollection, clipboardObject);
                }

                // Are we in root event frame node?
                if (AFList.ItemIdentity == AFIdentity.EventFrame && AFList.Database != null)
                {
                    return AFOperations.PasteClipboardAddReference(this, AFList.Database, clipboardObject);
                }
            }

            // Not handled
            return false;
        }

        #endregion

        #region Column resize

        /// <summary>
        ///     Was there a resize occurrence during the mouse down mouse up sequence
        /// </summary>
        protected bool ResizeOccurred
        {
            get { return mResizeOccurred; }
            set { mResizeOccurred = value; }
        }

        /// <summary>
        ///     Get the object or IList of objects to be put on the clipboard.
        ///     May return null if no object can be on the clipboard.
        /// </summary>
        protected object GetClipboardObject()
        {
            object clipboardObject = null;

            // Are we sub item selection mode, if so set the clipboard object for parent object set, so we can use the object set rules for copying
            if (AFValid(AFList) && AFList.Parent != null)
            {
                // When browsing a sub-item list, the selection is taken relative to the list's
                // parent, so the copy follows the parent's object-set rules.
                IList selectedObjects;
                SelectionRows(false, out selectedObjects, AFList.Parent, true);
                clipboardObject = selectedObjects;
            }
            else
            {
                clipboardObject = SelectedObjects(false);
            }

            return clipboardObject;
        }

        /// <summary>
        ///     Property to get/set the resize cursor used off of the AFGridViewBase.
        /// </summary>
        private Cursor ResizeCursor
        {
            get { return mResizeCursor; }
            set { mResizeCursor = value; }
        }

        #endregion

        #region Page row handling

        /// <summary>
        ///     By keeping track of the last page row we can remove the hand cursor when no longer on a page row.
        /// </summary>
        protected AFGridViewPageRow LastPageRow
        {
            get { return mLastPageRow; }
            set { mLastPageRow = value; }
        }

        /// <summary>
        ///     Determines if we are over a link on the provided page row.
        ///     Returns true if so, and sets the cursor to a hand.
        ///     Otherwise returns false, and resets the cursor to a standard cursor.
        /// </summary>
        protected bool OverLinkOnPageRow(AFGridViewPageRow pageRow, int x)
        {
            if (pageRow != null)
            {
                pageRow.ClearActiveLink();

                int horizontalScrollValue = HorizontalScrollValue;
                int originalWidth = ClientRectangle.Width;
                int bounds = 0;
                // A top-level page row is clipped to the group row's right edge, like group rows
                // in OnPaint. A nested page row spans the scrolled content width and starts at the
                // negative scroll offset, matching its paint rectangle in OnPaint.
                if (pageRow.ParentRow == null)
                {
                    int adjustedWidth = AdjustGroupRowRectangle(bounds + originalWidth, originalWidth, horizontalScrollValue);

                    if (adjustedWidth != originalWidth)
                    {
                        originalWidth = adjustedWidth;
                    }
                }
                else
                {
                    originalWidth = originalWidth + horizontalScrollValue;
                    bounds = -horizontalScrollValue;
                }

                bool overLink = pageRow.IsOverLink(x, bounds, PageRowStyle, originalWidth);
                if (overLink)
                {
                    Cursor = Cursors.Hand;
                    InvalidateRow(pageRow.RowIndex);
                }
                else if (Cursor == Cursors.Hand)
                {
                    Cursor = Cursors.Default;
                    InvalidateRow(pageRow.RowIndex);
                }

                LastPageRow = pageRow;
                return overLink;
            }

            return false;
        }

        #endregion

        /// <summary>
        ///     Called when the cursor changes
        /// </summary>
        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
        }

        /// <summary>
        ///     Get the text editor cursor
        /// </summary>
        private Cursor TextEditCursor
        {
            get
            {
                try
                {
                    // After a failed load, the custom cursor is not tried again, and the I-beam
                    // cursor is returned from then on.
                    if (mTextEditorCursor == null && !mTextEditorCursorFailed)
                    {
                        mTextEditorCursor = new Cursor(GetType(), "EditPointer.cur");
                    }
                }
                catch (Exception)
                {
                    mTextEditorCursorFailed = true;
                }
                if (mTextEditorCursor != null)
                {
                    return mTextEditorCursor;
                }
                return Cursors.IBeam;
            }
        }

        /// <summary>
        /// This method displays a floating form that contains the value of the cell under the mouse. 
        /// It shows up only if the cell content does not fit in its bounds.
        /// </summary>
        private void ShowFloatingForm(MouseEventArgs e, AFHitTestInfo hitTestInfo)
        {
            if (hitTestInfo == null)
            {
                return;
            }
            if (hitTestInfo.Type != AFHitTestInfoType.Cell)
            {
                ClearFloatingForm();
                return;
            }

            AFGridViewCellBase cellBase = GetCellBase(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex) as AFGridViewCellBase;
            if (cellBase == null || cellBase.FloatingForm == null)
            {
                ClearFloatingForm();
                return;
            }

            // Hovering over the same cell again does nothing, so the floating form is not rebuilt
            // on every mouse move.
            if (Equals(mLastFloatingFormCell, cellBase))
            {
                return;
            }

            if (mLastFloatingForm != null)
            {
                HideFloatingForm();
            }

            mLastFloatingFormCell = cellBase;

            // Test whether we are hovering at the same element as last time, and if the floating form is already created and visible
            bool sameFloatingForm = Equals(mLastFloatingForm, cellBase.FloatingForm);
            if (sameFloatingForm && mLastFloatingForm != null && mLastFloatingForm.IsVisible)
            {
                return;
            }

            // We continue processing only if the floating form is new or was hidden
            if (!sameFloatingForm)
            {
                if (mLastFloatingForm != null)
                {
                    HideFloatingForm();
                }
                mLastFloatingForm = cellBase.FloatingForm;
            }

            if (mLastFloatingForm != null)
            {
                // calculate the floating form absolute position
                Point hitInfoPoint = PointToScreen(new Point(hitTestInfo.ColumnX, hitTestInfo.RowY));
                Rectangle floatingFormRectangle = new Rectangle(hitInfoPoint, hitTestInfo.Bounds.Size);

                // set the floating form's text as the cell's tooltip or the cell's current value
                string text = cellBase.ToolTip;
                if (string.IsNullOrEmpty(text))
                {
                    text = cellBase.GetPaintString(cellBase.Value);
                }

                // setting the tooltip and showing the floating form
                toolTip.Hide(this);
                mLastFloatingForm.SetToolTip(text);
                mLastFloatingForm.Show(this, floatingFormRectangle);
            }
        }

        private void ClearFloatingForm()
        {
            HideFloatingForm();
            mLastFloatingFormCell = null;
            mLastFloatingForm = null;
        }

        private void HideFloatingForm()
        {
            if (mLastFloatingForm != null)
            {
                mLastFloatingForm.HideFloatingForm();
            }
        }

        /// <summary>
        ///     Respond to the user moving the mouse within the grid
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                Point mousePosition = new Point(e.X, e.Y);
                bool leftButton = IsLeftButton(e.Button);
                bool controlOn = ControlOn;
                DoDragStarted = false;
                AFHitTestInfo hitTestInfo = HitTest(mousePosition.X, mousePosition.Y);

                // floating form should be shown here
                ShowFloatingForm(e, hitTestInfo);

                // When the pointer leaves the page row it was last over, that row's active link is
                // cleared and the row is repainted. The hand cursor is also dropped, so no link
                // stays highlighted.
                if (LastPageRow != null && !Equals(LastPageRow, hitTestInfo.Row))
                {
                    LastPageRow.ClearActiveLink();
                    InvalidateRow(LastPageRow.RowIndex);
                    if (Cursor == Cursors.Hand)
                    {
                        Cursor = Cursors.Default;
                    }
                    LastPageRow = null;
                }

                if (leftButton && !DragBoxFromMouseDown.IsEmpty)
                {
                    if (!DragBoxFromMouseDown.Contains(e.X, e.Y))
                    {
                        // Within the first quarter of the system double-click time, a grid that
                        // accepts drops and is editable does not start a drag. This keeps a quick
                        // click with a small jitter from turning into a drag; read-only or
                        // non-drop grids start the drag at once.
                        if (!(AllowDrop && !ReadOnly && DragStart.AddMilliseconds(SystemInformation.DoubleClickTime / 4) >= DateTime.UtcNow))
                        {
                            DragBoxFromMouseDown = Rectangle.Empty;
                            DoDragStarted = true;

                            if (controlOn)
                            {
                                HighlightRow(hitTestInfo.RowIndex);
                            }

                            IDataObject clipboardData = ClipboardHelper.GetClipboardData(GetClipboardObject(), ClipboardHelper.MoveModifierIsOn());
                            if (clipboardData != null)
                            {
                                DragDropEffects dragDropEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll;

                                if (AFListIdentity == AFIdentity.ElementHierarchy)
                                {
                                    dragDropEffects |= DragDropEffects.Move;
                                }

                                AFOperations.DragStarted();

                                DragDropEffects dragResult = DoDragDrop(clipboardData, dragDropEffects);

                                // If data object moved to a different parent, we need to delete the original link

                                if (
                                    dragResult == DragDropEffects.Move && AFOperations.DropOccuredInThisApplication)
                                {

                                    // A Move result from a drop inside this application means the
                                    // objects were re-parented elsewhere. The original links under
                                    // this collection are removed so the objects do not appear
                                    // under both parents.
                                    if (AFListIdentity == AFIdentity.ElementHierarchy || IsModelCollection)
                                    {
                                        DeleteElementLinks(false);
                                    }
                                    else if (AFListIdentity == AFIdentity.EventFrameHierarchy || AFSearchBase is AFEventFrameSearch)
                                    {
                                        DeleteEventFrameLinks(false);
                                    }
                                }
                            }
                        }
                    }
                }

                if (!DoDragStarted)
                {
                    // Resizing continues only while the left button is held on a single click, the
                    // X position has changed since the last resize step, and the resize column
                    // index is in range. A stale index is therefore ignored instead of indexing
                    // past Columns.
                    if (mLastMousePosition.X != mousePosition.X && leftButton && e.Clicks <= 1 && mResizeColumnIndex >= 0 && mResizeColumnIndex < ColumnCount)
                    {
                        // Once a column is at its minimum width, dragging further only continues
                        // while the pointer is still in the resize area. This stops the column
                        // from shrinking below MinimumColumnWidth.
                        if (InColumnResizeArea(mousePosition, mResizeColumnIndex) ||
                            Columns[mResizeColumnIndex].Width > MinimumColumnWidth(mResizeColumnIndex))
                        {
                            ResizeColumn(mousePosition, mResizeColumnIndex);
                            ResizeOccurred = true;
                            mLastMousePosition = mousePosition;
                        }
                    }
                    else
                    {
                        SetToolTip(hitTestInfo);

                        // check whether we are over the column resize area
                        ResizingColumn = false;
                        ResetToDefaultCursor();

                        if (hitTestInfo.Type == AFHitTestInfoType.Header && InColumnResizeArea(mousePosition, hitTestInfo.ColumnIndex))
                        {
                            ResizingColumn = true;
                            Cursor = ResizeCursor;
                        }
                    }

                    AFGridViewPageRow pageRow = hitTestInfo.Row as AFGridViewPageRow;
                    OverUri = false;
                    if (pageRow != null)
                    {
                        OverLinkOnPageRow(pageRow, mousePosition.X);
                    }
                    else
                    {
                        OverUri = OverLink(hitTestInfo);
                    }

                    if (OverUri)
                    {
                        Cursor = Cursors.Hand;
                    }
                }

                // Resize the column if requested
                if (mResizeColumnIndex >= 0)
                {
                    ResizingColumn = true;

                    Cursor = ResizeCursor;
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine(PiHelper.FormatExceptionForOutput("Unhandled Exception:",  exception));
            }
            base.OnMouseMove(e);
        }

       
        /// <summary>
        ///     Is there a Uri link in the current cell
        /// </summary>
        protected bool OverUri
        {
            get { return mOverUri; }
            set { mOverUri = value; }
        }

        /// <summary>
        ///     Used to determine if we are resizing the column headers
        /// </summary>
        protected bool ResizingColumn
        {
            get { return mbResizingColumn; }
            set { mbResizingColumn = value; }
        }

        /// <summary>
        ///     Measure how wide a string would display in this grid
        /// </summary>
        protected int GetStringWidth(string str, bool bHeader)
        {
            if (Empty(str))
            {
                return 0;
            }

            int standardWidth = 0;

            Graphics graphicsObject = null;
            try
            {
                graphicsObject = CreateGraphics();
                if (graphicsObject != null)
                {
                    standardWidth = DrawingHelper.MeasureDisplayStringWidth(graphicsObject, str, Font);

                    // Pads the measured width by one average character: a 90-pixel string of 9
                    // characters is reported as 100 pixels. A string that passes Empty has at
                    // least one character, so the division cannot be by zero.
                    standardWidth = standardWidth + standardWidth / str.Length; // add an average character width to give a little more room
                }
            }
            catch (Exception exception)
            {
                Debug.WriteLine(PiHelper.FormatExceptionForOutput(nameof(GetStringWidth), exception));
            }

            finally
            {
                if (graphicsObject != null)
                {
                    graphicsObject.Dispose();
                    graphicsObject = null;
                }
            }

            return standardWidth;
        }

        /// <summary>
        ///     Measure the scrollable area of this grid
        /// </summary>
        protected Rectangle ScrollableArea()
        {
            Size drawArea = GridDrawArea(true);
            int headerHeight = HeaderHeight;
            return new Rectangle(0, headerHeight, drawArea.Width, (drawArea.Height - headerHeight));
        }

        /// <summary>
        ///     Get the area where the grid is drawn
        /// </summary>
        protected Size GridDrawArea(bool bExcludeScrollbars)
        {
            Size clientSize = ClientSize;
            if (bExcludeScrollbars)
            {
                clientSize.Width -= VerticalScrollWidth;
                clientSize.Height -= HorizontalScrollHeight;
            }
            return clientSize;
        }

        /// <summary>
        ///     Select an Attribute or AFNamed object from user
        /// </summary>
        public void Select(object item)
        {
            InitiallySelectedItem = item;
        }

        /// <summary>
        ///     Get the starting point of a row that includes hierarchy (with collapsed rows removed)
        /// </summary>
        public int RowStart(int rowIndex)
        {
            int rowStart = HeaderHeight - VerticalScrollValue;

            // An index past the last row returns only the top of the first row, not a cumulative
            // position.
            if (rowIndex >= RowCount)
            {
                return rowStart;
            }

            AFGridViewRows rows = Rows;
            for (int idx = 0; idx < rowIndex; idx++)
            {
                IGridCellBase row = rows[idx];
                if (IsVisible(row))
                {
                    rowStart += row.Height;
                }
            }
            return rowStart;
        }

        /// <summary>
        ///     Get the starting point of a column (with admin control bit taken into account)
        /// </summary>
        public int ColumnStart(int columnIndex)
        {
            int columnEnd;
            return ColumnStart(columnIndex, -1, out columnEnd);
        }

        /// <summary>
        ///     Get the starting point of a column (with admin control bit taken into account)
        /// </summary>
        public int ColumnStart(int columnIndex, int rowIndex)
        {
            int columnEnd;
            return ColumnStart(columnIndex, rowIndex, out columnEnd);
        }

        /// <summary>
        ///     Get the starting point of a column (with admin control bit taken into account)
        /// </summary>
        public int ColumnStart(int columnIndex, int rowIndex, out int columnEnd)
        {
            columnEnd = 0;
            int columnStart = ShiftWidth - HorizontalScrollValue;

            // An index past the last column returns the start of the first column and leaves
            // columnEnd at 0. Without this check, Columns[columnIndex] below would be out of
            // range.
            if (columnIndex >= ColumnCount)
            {
                return columnStart;
            }

            for (int idx = 0; idx < columnIndex; idx++)
            {
                IGridCellBase column = Columns[idx];

                if (IsVisible(column))
                {
                    columnStart += column.Width;
                }
            }

            // Check for row header adjustments from hierarchical rows
            if (rowIndex >= 0 && rowIndex < RowCount && IsFixedSizeCell(columnIndex) && !FilterActive)
            {
                // With hierarchy and no active filter, a fixed-size cell moves right by however
                // much the row's expand/collapse image is wider than ShiftWidth. For example, a
                // 30-pixel image with a ShiftWidth of 18 shifts the column start by 12.
                int shape = Rows[rowIndex].OpenedClosedImageWidth(false);

                if (shape > ShiftWidth)
                {
                    columnStart = (columnStart + shape) - ShiftWidth;
                }
            }

            columnEnd = columnStart + Columns[columnIndex].Width;
            return columnStart;
        }

        /// <summary>
        ///     Returns the previous AFGridViewRow that is visible.
        /// </summary>
        public AFGridViewRow FindPreviousVisibleRow(int currentRowIndex)
        {
            // int.MinValue is treated as 0, so the decrement cannot overflow. The search then
            // starts at -1 and returns null.
            if (currentRowIndex == int.MinValue)
            {
                currentRowIndex = 0;
            }
            currentRowIndex--;

            // The start index is clamped to the last row, so an index beyond RowCount searches
            // from the end.
            currentRowIndex = Math.Min(currentRowIndex, RowCount - 1);

            AFGridViewRows rows = Rows;
            for (int idx = currentRowIndex; idx >= 0; idx--)
            {
                AFGridViewRow rowValue = rows[idx];

                if (IsVisible(rowValue))
                {
                    return rowValue;
                }
            }
            return null;
        }

        /// <summary>
        ///     Called to paint the header over the row header area
        /// </summary>
        protected int PaintRowHeader(PaintEventArgs e)
        {
            int verticalScrollWidthForGridLines = 0;
            if (HeaderVisible && ShiftOverForRowHeader)
            {
                verticalScrollWidthForGridLines = ShiftWidth;

                Rectangle rectangle = new Rectangle(-HorizontalScrollValue, 0, ShiftWidth, HeaderHeight);
                AFGridViewCellBase.DrawButton(e.Graphics, rectangle, true);
            }

            return verticalScrollWidthForGridLines;
        }

        /// <summary>
        ///     Called to paint header in our grid view
        /// </summary>
        protected void PaintHeader(PaintEventArgs e, Rectangle headerRect)
        {
            if (!HeaderVisible)
            {
                return;
            }
            Graphics graphics = e.Graphics;
            Rectangle r = new Rectangle();
            int columnIndex = 0;
            int columnStart = ColumnStart(columnIndex);
            bool paintedHeader = false;

            // Header fills the entire area of the control, so fill it in with the back color so UI refreshes are not so ugly
            if (headerRect.Width > 0)
            {
                r = new Rectangle(ShiftWidth - HorizontalScrollValue, r.Top, headerRect.Width - ShiftWidth, HeaderHeight);
                if (DrawingHelper.Intersects(e.ClipRectangle, r))
                {
                    using (Brush brush = new SolidBrush(BackColor))
                    {
                        // The back color is filled across the full client width first, then the
                        // header area is filled with the control color. This keeps repaints from
                        // leaving stale pixels to the right of the columns.
                        graphics.FillRectangle(brush, new Rectangle(r.X, r.Y, ClientRectangle.Width, HeaderHeight));
                    }
                    graphics.FillRectangle(SystemBrushes.Control, r);
                }
            }

            for (int idx = columnIndex; idx < ColumnCount; idx++)
            {
                AFGridViewColumn column = Columns[idx];
                if (!IsVisible(column))
                {
                    continue;
                }

                r = new Rectangle(columnStart, r.Top, column.Width, HeaderHeight);
                columnStart += column.Width;

                if (!DrawingHelper.Intersects(e.ClipRectangle, r))
                {
                    if (paintedHeader)
                    {
                        // Columns are laid out left to right. After the first column that meets
                        // the clip has been painted, the first one that misses it ends the
                        // painting of column headers.
                        break;
                    }
                    continue;
                }

                paintedHeader = true;

                column.Paint(graphics, r, HeaderStyle, GridLineColor, false);

                // Draw the left side of the header that the column header code does not provide in the header area
                if (idx == 0)
                {
                    AFGridViewCellBase.DrawButtonLeft(graphics, r);
                }
            }

            // Draw the box to the right of the last column
            if (headerRect.Width > columnStart)
            {
                r = new Rectangle(columnStart, r.Top, headerRect.Width - columnStart, HeaderHeight);
                if (DrawingHelper.Intersects(e.ClipRectangle, r))
                {
                    AFGridViewCellBase.DrawButton(graphics, r, false);
                }
            }

            // Draw the box scrollable area over the row header at the top of the row headers
            // Note that since this paints over the buttons above it, we must always paint the row header
            PaintRowHeader(e);
        }

        /// <summary>
        ///     Get the height of the tooltip font plus some
        /// </summary>
        private int ToolTipScrollbarHeight
        {
            get
            {
                // A negative cached height means the tooltip font has not been measured yet. If
                // measuring throws, the value stays negative, so the measurement is tried again on
                // the next call.
                if (mToolTipScrollbarFontHeight < 0)
                {
                    Graphics graphicsObject = null;
                    try
                    {
                        graphicsObject = CreateGraphics();
                        if (graphicsObject != null)
                        {
                            Font toolTipFont = DrawingHelper.GetToolTipFont();
                            SizeF sizeF = graphicsObject.MeasureString(ksDataColumnsIdentityString, toolTipFont);
                            mToolTipScrollbarFontHeight = Convert.ToInt32(sizeF.Height);
                        }
                        else
                        {
                            mToolTipScrollbarFontHeight = 20;
                        }
                    }
                    catch (Exception exception)
                    {
                        Debug.WriteLine(PiHelper.FormatExceptionForOutput(nameof(ToolTipScrollbarHeight), exception));
                    }
                    finally
                    {
                        if (graphicsObject != null)
                        {
                            graphicsObject.Dispose();
                            graphicsObject = null;
                        }
                    }
                }
                // Four pixels of padding are added to the measured font height.
                return mToolTipScrollbarFontHeight + 4;
            }
        }

        /// <summary>
        ///     Get the bounds for the scrollbar rectangle
        /// </summary>
        protected Rectangle ScrollbarBounds()
        {
            Rectangle scrollbarBounds = new Rectangle(0, 0, 0, 0);
            if (HorizontalScrollVisible && VerticalScrollVisible)
            {
                Size drawArea = GridDrawArea(false);
                scrollbarBounds = new Rectangle(
                    drawArea.Width - VerticalScrollWidth,
                    drawArea.Height - HorizontalScrollHeight,
                    VerticalScrollWidth,
                    HorizontalScrollHeight);
            }
            return scrollbarBounds;
        }

        /// <summary>
        ///     Draw the scrollbar background of this control
        /// </summary>
        protected void DrawScrollbarBackground(PaintEventArgs e)
        {
            Rectangle scrollbarBounds = ScrollbarBounds();
            Brush brushRef = null;
            try
            {
                if (scrollbarBounds.Width > 0 && scrollbarBounds.Height > 0)
                {
                    // The clip is widened to cover the lower-right corner between the two scroll
                    // bars, and that corner is filled with the back color. The clip is left
                    // changed after this call.
                    Region cornerRegion = new Region(new Rectangle(0, 0, scrollbarBounds.Right, scrollbarBounds.Bottom));
                    e.Graphics.Clip = cornerRegion;
                    brushRef = new SolidBrush(BackColor);
                    e.Graphics.FillRectangle(brushRef, scrollbarBounds);
                }
            }
            finally
            {
                if (brushRef != null)
                {
                    brushRef.Dispose();
                    brushRef = null;
                }
            }
        }

        /// <summary>
        ///     Get the area within which we can draw in the grid view
        /// </summary>
        protected Rectangle GetScrollableClipArea(bool bScreenCoordinates)
        {
            Rectangle scrollableClipRect = ScrollableArea();

            int left = scrollableClipRect.Left;

            // Leave room at the left for the scrollable area
            scrollableClipRect = new Rectangle(
                left, scrollableClipRect.Top, scrollableClipRect.Width, scrollableClipRect.Height);

            // Restrict the rectangle to the bounds of the AFGridViewBase
            if (scrollableClipRect.Right > ClientRectangle.Right)
            {
                // The width is trimmed so the rectangle does not extend past the control's right
                // edge.
                scrollableClipRect.Width = scrollableClipRect.Width - (scrollableClipRect.Right - ClientRectangle.Right);
            }

            if (bScreenCoordinates)
            {
                scrollableClipRect = RectangleToScreen(scrollableClipRect);
            }

            return scrollableClipRect;
        }

        /// <summary>
        ///     Update this row
        /// </summary>
        protected void UpdateRow(AFGridViewRow row)
        {
            if (row == null)
            {
                return;
            }

            UpdateTheRow(row);
        }

        /// <summary>
        ///     Add the row cells respecting the visible columns
        /// </summary>
        protected void AddRowCells(AFGridViewRow row)
        {
            AddRowCells(row, true, true);
        }

        /// <summary>
        ///     Add the row cells respecting the visible columns
        /// </summary>
        // ReSharper disable once MemberCanBeProtected.Global
        internal void AddRowCells(AFGridViewRow row, bool bCheckCellsForNonNull, bool updateTheRow)
        {
            AddTheRowCells(row, bCheckCellsForNonNull, updateTheRow);
        }

        /// <summary>
        ///     Add the row cells respecting the visible columns
        /// </summary>
        protected virtual void AddTheRowCells(AFGridViewRow row, bool bCheckCellsForNonNull, bool updateTheRow)
        {
            // While a restore of the selected state is being ignored during paint, no cells are
            // added. Group and page rows never get cells, because they are drawn without them.
            if (IgnoreRestoreSelectedState || row == null || row.IsGroupRow || row is AFGridViewPageRow)
            {
                return;
            }

            ForceAdditionRowCells(row, bCheckCellsForNonNull, updateTheRow);
        }

        /// <summary>
        ///     Add the row cells respecting the visible columns, bCheckCellsForNonNull false will always add the cells
        /// </summary>
        private void ForceAdditionRowCells(AFGridViewRow row, bool checkCellsForNonNull, bool updateTheRow)
        {
            if (row == null || row.IsGroupRow || row is AFGridViewPageRow)
            {
                return;
            }

            // When checking is requested, cells are created only for rows that have none, so
            // existing cell values are kept.
            if (checkCellsForNonNull && row.Cells != null)
            {
                return;
            }

            row.Cells = Columns.CreateCells();

            if (updateTheRow)
            {
                UpdateRow(row);
            }
        }

        /// <summary>
        ///     Get the attributes for the element at hand.
        /// </summary>
        private AFAttributeList GetAttributes(AFBaseElement element)
        {
            AFAttributeList attributes = new AFAttributeList();

            if (!AFValid(element))
            {
                return attributes;
            }

            PropertyPage.ElementAttributeColumnList attributeColumns = GetGridElementAttributes(AFList);

            if (attributeColumns == null || attributeColumns.Count <= 0)
            {
                return attributes;
            }

            foreach (SearchColumn attributeColumn in attributeColumns)
            {
                if (attributeColumn == null || string.IsNullOrEmpty(attributeColumn.Name))
                {
                    continue;
                }

                AFAttribute attribute = element.Attributes[attributeColumn.Name];

                if (attribute == null)
                {
                    continue;
                }

                attributes.Add(attribute);
            }

            return attributes;
        }

        /// <summary>
        ///     Add attribute values to attribute list value (we do not add static values and we do not add duplicates).
        /// </summary>
        private void AddAttributeValues(AFBaseElement element, ref AFAttributeList attributes)
        {
            if (!AFValid(element))
            {
                return;
            }

            if (!DisplayTheAttributeValueColumns)
            {
                return;
            }

            if (attributes == null)
            {
                return;
            }

            PropertyPage.ElementAttributeColumnList attributeColumns = GetGridElementAttributes(AFList);

            if (attributeColumns == null || attributeColumns.Count <= 0)
            {
                return;
            }

            foreach (SearchColumn column in attributeColumns)
            {
                if (column == null || string.IsNullOrEmpty(column.Name))
                {
                    continue;
                }

                AFAttribute attribute = element.Attributes[column.Name];

                if (attribute == null)
                {
                    continue;
                }

                // Skip static values
                if (AttributeValuesContains(attribute))
                {
                    continue;
                }

                attributes.Add(attribute);
            }
        }


        /// <summary>
        ///     Bulk load elements, event frames and transfers.
        /// </summary>
        private void LoadElements(HashSet<AFBaseElement> baseElements)
        {
            if (baseElements == null || baseElements.Count <= 0)
            {
                return;
            }

            List<AFElement> elementList = null;
            List<AFEventFrame> eventFrameList = null;
            List<AFTransfer> transferList = null;

            // Event frames and transfers are tested before elements, so each object goes into
            // exactly one bulk-load list by its most specific type.
            foreach (AFBaseElement baseElement in baseElements)
            {
                AFEventFrame eventFrame = baseElement as AFEventFrame;
                if (eventFrame != null)
                {
                    if (eventFrameList == null)
                    {
                        eventFrameList = new List<AFEventFrame>();
                    }
                    eventFrameList.Add(eventFrame);
                    continue;
                }

                AFTransfer transfer = baseElement as AFTransfer;
                if (transfer != null)
                {
                    if (transferList == null)
                    {
                        transferList = new List<AFTransfer>();
                    }
                    transferList.Add(transfer);
                    continue;
                }

                AFElement element = baseElement as AFElement;
                if (element != null)
                {
                    if (elementList == null)
                    {
                        elementList = new List<AFElement>();
                    }
                    elementList.Add(element);
                }
            }

            if (elementList != null && elementList.Count > 0)
            {
                AFElement.LoadElements(elementList);
            }

            if (eventFrameList != null && eventFrameList.Count > 0)
            {
                AFEventFrame.LoadEventFrames(eventFrameList);
            }

            if (transferList != null && transferList.Count > 0)
            {
                AFTransfer.LoadTransfers(transferList);
            }

        }

        /// <summary>
        ///     Rebuild the attribute values
        /// </summary>
        private void RebuildAttributeValues(int rowIndex, bool ignoreHeight)
        {
            if (!ValidRow(rowIndex))
            {
                return;
            }

            if (!DisplayTheAttributeValueColumns)
            {
                return;
            }

            AFAttributeList attributeList = new AFAttributeList();
            HashSet<AFBaseElement> elementList = new HashSet<AFBaseElement>();
            int totalHeight = 0;
            int numRows = RowCount;
            // One extra row height is allowed so that a partly visible last row also gets its
            // values loaded.
            int maxVisibleHeight = Height + RowHeight;

            AFGridViewRows rows = Rows;
            for (int i = rowIndex; i < numRows; i++)
            {
                if (!ignoreHeight)
                {
                    if (totalHeight > maxVisibleHeight)
                    {
                        break;
                    }
                }

                AFGridViewRow row = rows[i];
                if (!IsVisible(row))
                {
                    continue;
                }

                totalHeight += row.Height;

                // We can be fast and use the get tag object since it should be set already
                AFBaseElement element = row.Tag as AFBaseElement;

                if (!AFValid(element))
                {
                    continue;
                }

                // Skip static values
                if (AttributeValuesContains(element))
                {
                    continue;
                }

                if (!elementList.Contains(element))
                {
                    elementList.Add(element);
                }

                AddAttributeValues(element, ref attributeList);
            }

            // Elements are bulk-loaded only when at least one attribute needs a value. This avoids
            // a server round trip when every value is already cached.
            if (attributeList?.Count > 0)
            {
                if (elementList != null && elementList.Count > 0)
                {
                    LoadElements(elementList);
                }

                MergeAttributeValues(attributeList);
            }
        }

        private int AdjustGroupRowRectangle(int right, int width, int horizontalScrollValue)
        {
            int adjustedWidth = width;
            // Example: with GroupRowRight = 500 and a horizontal scroll of 100, the group edge is
            // at 400. A rectangle whose right is 600 and width is 600 is trimmed by 200 to a width
            // of 400. Rectangles ending at or before the edge keep their width.
            int groupRowRightOffset = GroupRowRight - horizontalScrollValue;

            if (right > groupRowRightOffset)
            {
                // The Math.Max guard cannot take effect here, because right is already greater
                // than the offset.
                int adjustedRight = Math.Max(0, (right) - groupRowRightOffset);
                adjustedWidth = width - adjustedRight;
            }

            return adjustedWidth;
        }

        private int StartingWindowY()
        {
            return HeaderHeight - VerticalScrollValue;
        }

        private bool IgnoreRestoreSelectedState { get; set; }

        /// <summary>
        ///     This is the first row to display, useful for showing the attribute values at the right spots
        /// </summary>
        protected AFGridViewRow FirstDrawnRow { get; set; }

        /// <summary>
        ///     We override this for drawing the icon and error message. Reminder: Native code makes good use of cached data.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (UpdateTheRowHeaderVisible)
            {
                UpdateTheRowHeaderVisible = false;
                UpdateRowHeaderVisible();
            }

            if (UpdateTheWaitIcon)
            {
                UpdateTheWaitIcon = false;
                UpdateWaitIcon();
            }

            // Why handle post process event in the OnPaint event? Because any access to the data (even cached) will trigger a disconnection
            // for the database. The event is handled and cached by element, so after each method completes, we listen for pending requests
            // generating pending. If we handle those events after the on paint function has finished, we are in much bettery shape.
            bool temp = IgnoreRestoreSelectedState;

            try
            {
                // We display only the attribute names during the update, ignore restore trigger
                // This avoids the re-entrancy of restore selected state calling this OnPaint again
                IgnoreRestoreSelectedState = DisplayTheAttributeValueColumns;
                HandlePostProcessEvent();
            }
            finally
            {
                IgnoreRestoreSelectedState = temp;
            }

            if (DisablePaint)
            {
                return;
            }

            // The HDC is released straight away, in the finally block, before any drawing on
            // e.Graphics. GDI+ does not allow drawing on a Graphics object while its HDC is held.
            IntPtr hDC = e.Graphics.GetHdc();

            Graphics offScreenDC = null;
            try
            {
                offScreenDC = Graphics.FromHdc(hDC);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(PiHelper.FormatExceptionForOutput("FromHdc:", ex));
            }
            finally
            {
                try
                {
                    e.Graphics.ReleaseHdc();
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(PiHelper.FormatExceptionForOutput("ReleaseHdc:", ex));
                }
            }

            // The wait icon state is captured once, so the wait cursor set here and the reset in
            // the finally block stay paired even if the icon count changes during painting.
            bool activeIcon = mNumWaitIconsActive > 0;


            try
            {
                FirstDrawnRow = null;

                if (!activeIcon)
                {
                    SetToWaitCursor();
                }

                base.OnPaint(e);

                e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);

                int headerHeight;

                headerHeight = HeaderVisible ? HeaderHeight : 0;

                // If we painted, then the header was ignored and the paint area was set to 0x0
                Rectangle paintArea = new Rectangle();

                int windowY = StartingWindowY();
                bool didPaint = false;

                Rectangle headerBounds = HeaderBounds;

                // Allow for partial headers (column width) and full rows
                Rectangle paintRect = ScrollableArea();
                int left = e.ClipRectangle.Left;
                Rectangle offscreenClip = new Rectangle(left, paintRect.Top, e.ClipRectangle.Width, paintRect.Height);
                // If the clip starts to the right of its own right edge, the whole paint clip is
                // used. This guards against a negative width.
                if (offscreenClip.Left > e.ClipRectangle.Right)
                {
                    offscreenClip = e.ClipRectangle;
                }

                // Setting the paint area for the off screen buffer
                offScreenDC.SetClip(offscreenClip);

                // Setting the paint area for the window surface
                e.Graphics.SetClip(e.ClipRectangle);

                bool retrievedValues = false;

                int numRows = RowCount;
                AFGridViewRows rows = Rows;
                for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
                {
                    AFGridViewRow row = rows[rowIndex];
                    if (!IsVisible(row))
                    {
                        continue;
                    }

                    int startWindowY = windowY;
                    int startWindowX = HorizontalScrollValue;

                    // Assign sizing rectangle for the paint code
                    if (!row.IsGroupRow)
                    {
                        // Data rows are placed at the negative horizontal scroll offset so their
                        // cells scroll sideways. Plain group rows start at 0 and are then trimmed
                        // to the group row edge.
                        paintArea = new Rectangle(-startWindowX, windowY, headerBounds.Width, row.Height);
                    }
                    else if (row.IsPageRow && row.ParentRow != null)
                    {
                        int width = ClientRectangle.Width + startWindowX;
                        paintArea = new Rectangle(-startWindowX, windowY, width, row.Height);
                    }
                    else
                    {
                        paintArea = new Rectangle(0, windowY, ClientRectangle.Width, row.Height);
                    }

                    // windowY advances for every visible row, including skipped ones, so later
                    // rows keep correct positions.
                    windowY += row.Height;

                    if (!DrawingHelper.Intersects(e.ClipRectangle, paintArea))
                    {
                        if (didPaint)
                        {
                            // Rows are laid out top to bottom. After the first row that meets the
                            // clip has been painted, the first row that misses it means every
                            // later row is below the clip, so the loop stops.
                            break;
                        }
                        continue;
                    }

                    didPaint = true;


                    // The first row to draw where half of it is below the header is the FirstDrawnRow
                    //
                    // This row is used to determine the spot where the attribute value row, when name is shown, is place.
                    //

                    // ReSharper disable once JoinDeclarationAndInitializer
                    DataGridViewCellStyle rowStyleToUse;

                    // Paint group rows using the group row style
                    if (row.IsGroupRow)
                    {
                        int adjustedWidth = AdjustGroupRowRectangle(paintArea.Right, paintArea.Width, startWindowX);
                        if (adjustedWidth != paintArea.Width)
                        {
                            paintArea.Width = adjustedWidth;
                        }

                        if (!row.IsPageRow)
                        {
                            rowStyleToUse = GroupRowStyle;
                        }
                        else
                        {
                            rowStyleToUse = PageRowStyle;
                        }
                    }
                    // Paint row cells using the row style
                    else
                    {
                        if (FirstDrawnRow == null)
                        {
                            // A data row counts as the first drawn row once its vertical midpoint
                            // is at or below the header. For example, a 20-pixel row starting at y
                            // = 15 under a 24-pixel header has its midpoint at 25, so it
                            // qualifies.
                            if (startWindowY + ((paintArea.Bottom - startWindowY) / 2) >= headerHeight)
                            {
                                FirstDrawnRow = row;
                            }
                        }

                        rowStyleToUse = RowStyle;
                    }

                    // Attribute values are rebuilt once per paint, starting from the first row
                    // that meets the clip. RebuildAttributeValues itself stops after about one
                    // window height of rows.
                    if (!retrievedValues)
                    {
                        retrievedValues = true;
                        RebuildAttributeValues(rowIndex, false);
                    }

                    // Add any cells when the rows are drawn and cells are null, all groups are OK to be null because groups are drawn by themselves
                    AddRowCells(row);
                    AddObjectEvent(row.Tag);
                    row.Paint(e.Graphics, offScreenDC, paintArea, rowStyleToUse, CellStyle, GridLineColor, e.ClipRectangle);
                }

                // The header is painted after the rows so it covers any rows scrolled underneath
                // it.
                PaintHeader(e, headerBounds);
                DrawScrollbarBackground(e);

                if (CurrentSelection != null && CellBaseSelectable(CurrentSelection))
                {
                    Graphics usableGraphics = offScreenDC;
                    // The header is excluded from the clip so the focus rectangle of a row partly
                    // under the header does not draw over it.
                    usableGraphics.ExcludeClip(HeaderBounds);
                    PaintFocusRectangle(usableGraphics, e.ClipRectangle, CurrentSelection);
                }
            }

            catch (Exception exception)
            {
                Debug.WriteLine(PiHelper.FormatExceptionForOutput("GridViewOnPaint", exception));
            }

            finally
            {
                if (offScreenDC != null)
                {
                    offScreenDC.Dispose();
                    offScreenDC = null;
                }

                if (!activeIcon)
                {
                    ResetToDefaultCursor();
                }

                UpdateVerticalScrollTooltip();

                // A queued restore of the selected state runs only after painting has finished,
                // including after a failed paint.
                if (RestoreSelectedStateQueued)
                {
                    RestoreSelectedState();
                }
            }
        }

        /// <summary>
        ///     Set the cursor to the default cursor
        /// </summary>
        protected void ResetToDefaultCursor()
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return;
                }

                // Invoke marshals the cursor change to the UI thread. Without a handle, Invoke
                // would throw, so the method returns early instead.
                Invoke(new MethodInvoker(ResetToTheDefaultCursor));
            }

            catch (Exception exception)
            {
                Debug.WriteLine(PiHelper.FormatExceptionForOutput(nameof(ResetToDefaultCursor), exception));
            }
        }

        private void ResetToTheDefaultCursor()
        {
            if (ResizingColumn)
            {
                Cursor = ResizeCursor;
            }
            else if (Cursor != Cursors.Hand)
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        ///     Set the cursor to the wait cursor
        /// </summary>
        protected void SetToWaitCursor()
        {
            try
            {
                if (!IsHandleCreated)
                {
                    return;
                }

                Invoke(new MethodInvoker(SetToTheWaitCursor));
            }

            catch (Exception exception)
            {
                Debug.WriteLine(PiHelper.FormatExceptionForOutput(nameof(SetToWaitCursor), exception));
            }
        }
    }
}
