using OSIsoft.AF;
using OSIsoft.AF.Asset;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Automation.Provider;

using ArrayList = System.Collections.ArrayList;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
        IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple,
        ISelectionProvider, ITableProvider, IGridProvider
    {
        #region Get Rect Helpers

        /// <summary>
        /// Gets the screen coordinates of the specified cell.
        /// </summary>
        /// <param name="columnIndex">The index of the column.</param>
        /// <param name="rowIndex">The index of the row.</param>
        /// <returns>A rectangle represented by the screen coordinates of the specified cell.</returns>
        protected Rectangle GetCellScreenCoordinates(int columnIndex, int rowIndex)
        {
            Rectangle result = new Rectangle(0, 0, 0, 0);
            int numberOfRows = RowCount;
            // A negative column index with a valid row means the whole row, so its row rectangle
            // is returned instead of a cell.
            if (columnIndex < 0 && rowIndex >= 0 && rowIndex < numberOfRows)
            {
                return RowPosition(rowIndex);
            }
            else if (columnIndex < 0 || columnIndex >= ColumnCount)
            {
                // Any other out of range column, or an out of range row below, gives an empty
                // rectangle; callers tell "not found" apart by its zero width and height.
                return result;
            }

            if (rowIndex < 0 || rowIndex >= numberOfRows)
            {
                return result;
            }

            IGridCellBase cell = GetCellBase(columnIndex, rowIndex);
            if (cell == null)
            {
                return result;
            }

            int width = 0;
            // Same as GetCellPosition below except that this overload of ColumnStart also gives a
            // width; that width is not used, and the cell's own Width is.
            int x = ColumnStart(columnIndex, rowIndex, out width);
            int cellWidth = cell.Width;
            int y = RowStart(rowIndex);

            result = new Rectangle(x, y, cellWidth, cell.Height);

            return result;
        }

        /// <summary>
        /// Gets the screen coordinates of the specified cell.
        /// </summary>
        /// <param name="columnIndex">The index of the column.</param>
        /// <param name="rowIndex">The index of the row.</param>
        /// <returns>A rectangle represented by the screen coordinates of the specified cell.</returns>
        protected Rectangle GetCellPosition(int columnIndex, int rowIndex)
        {
            Rectangle result = new Rectangle(0, 0, 0, 0);
            int numberOfRows = RowCount;
            if (columnIndex < 0 && rowIndex >= 0 && rowIndex < numberOfRows)
            {
                return RowPosition(rowIndex);
            }
            else if (columnIndex < 0 || columnIndex >= ColumnCount)
            {
                return result;
            }

            if (rowIndex < 0 || rowIndex >= numberOfRows)
            {
                return result;
            }

            IGridCellBase cell = GetCellBase(columnIndex, rowIndex);
            if (cell == null)
            {
                return result;
            }

            int x = ColumnStart(columnIndex, rowIndex);
            int cellWidth = cell.Width;
            int y = RowStart(rowIndex);

            result = new Rectangle(x, y, cellWidth, cell.Height);

            return result;
        }

        /// <summary>
        /// Gets the screen coordinates of the specified header.
        /// </summary>
        /// <param name="column">The AFGridViewColumn.</param>
        /// <returns>A rectangle represented by the screen coordinates of the specified header.</returns>
        protected Rectangle GetHeaderPosition(AFGridViewColumn column)
        {
            Rectangle result = new Rectangle(0, 0, 0, 0);

            if (column == null || !HeaderVisible) return result;

            // Header x starts at the shifted left edge and moves left as the grid scrolls; only
            // visible columns before this one add their width.
            int x = ShiftWidth - HorizontalScrollValue;
            for (int i = 0; i < column.ColumnIndex; i++)
            {
                IGridCellBase cell = Columns[i];
                if (IsVisible(cell))
                {
                    x += cell.Width;
                }
            }
            // Headers are always placed at y = 0 with HeaderHeight.
            result = new Rectangle(x, 0, column.Width, HeaderHeight);
            return result;
        }

        /// <summary>
        /// Gets the screen position of the specified cell.
        /// </summary>
        /// <param name="cell">The object that implements IGridCellBase.</param>
        /// <returns>A rectangle represented by the screen coordinates of the specified cell.</returns>
        public Rectangle GetCellPosition(IGridCellBase cell)
        {
            if (null == cell) return new Rectangle(0, 0, 0, 0);

            // Column headers are cells too; they are placed by header position, since their row
            // index does not locate them among the rows.
            AFGridViewColumn column = cell as AFGridViewColumn;
            if (null == column)
            {
                return GetCellPosition(cell.ColumnIndex, cell.RowIndex);
            }
            return GetHeaderPosition(column);
        }

        /// <summary>
        /// Checks if the specified row is visible in the visible area.
        /// </summary>
        /// <param name="row">The OSIsoft.AF.UI.Row.</param>
        /// <returns>Returns true if the row is visible in the visible area; otherwise, it returns false.</returns>
        protected bool IsRowInVisibleArea(AFGridViewRow row)
        {
            if (!IsVisible(row)) return false;

            Rectangle visibleArea = ScrollableArea();

            // Ensure that we are measuring horizontally the same as if the rows were scrolled all the way left.
            // We measure horizontally because even a partially visible row should be considered when scrolling.
            visibleArea.Offset(-visibleArea.Left, 0);

            Rectangle bounds = row.Bounds;

            return DrawingHelper.Intersects(visibleArea, bounds);
        }

        /// <summary>
        /// Checks if the specified cell is visible in the visible area.
        /// </summary>
        /// <param name="cell">The object that implements IGridCellBase.</param>
        /// <returns>True if the cell is within the visible area; otherwise, False.</returns>
        protected bool IsCellInVisibleArea(IGridCellBase cell)
        {
            if (!IsVisible(cell)) return false;

            Rectangle visibleArea = ScrollableArea();

            // Ensure that we are measuring horizontally the same as if the rows were scrolled all the way left.
            // We measure horizontally because even a partially visible row should be considered when scrolling.
            visibleArea.Offset(-visibleArea.Left, 0);

            Rectangle bounds = cell.Bounds;

            return DrawingHelper.Intersects(visibleArea, bounds);
        }

        /// <summary>
        /// Checks if the specified cell is fully visible in the visible area.
        /// </summary>
        /// <param name="cell">The object that implements IGridCellBase.</param>
        /// <returns>True if the cell is within the visible area; otherwise, False.</returns>
        protected bool IsCellFullyVisible(IGridCellBase cell)
        {
            if (!IsVisible(cell)) return false;

            Rectangle visibleArea = ScrollableArea();
            // Ensure that we are measuring horizontally the same as if the rows were scrolled all the way left.
            // We measure horizontally because even a partially visible row should be considered when scrolling.
            visibleArea.Offset(-visibleArea.Left, 0);

            Rectangle bounds = cell.Bounds;

            return visibleArea.Contains(bounds);
        }

        /// <summary>
        /// Checks if the specified row is fully visible in the visible area.
        /// </summary>
        /// <param name="cell">The object that implements IGridCellBase.</param>
        /// <returns>True if the row is within the visible area; otherwise, False.</returns>
        protected bool IsCellRowFullyVisible(IGridCellBase cell)
        {
            if (!IsVisible(cell)) return false;

            Rectangle visibleArea = ScrollableArea();

            Rectangle bounds = cell.Bounds;

            // Only the vertical extent is checked, so a row that fits top to bottom counts as
            // fully visible however far it is scrolled sideways.
            return (visibleArea.Top <= bounds.Top && bounds.Bottom <= visibleArea.Bottom);
        }

        /// <summary>
        /// Like IsCellRowFullyVisible but with no IsVisible check; a null cell gives false.
        /// </summary>
        protected bool RowInsideScrollableArea(IGridCellBase cell)
        {
            if (cell == null)
            { return false; }
            Rectangle visibleArea = ScrollableArea();
            Rectangle bounds = cell.Bounds;

            return visibleArea.Top <= bounds.Top && bounds.Bottom <= visibleArea.Bottom;
        }

        /// <summary>
        /// Checks if the specified cell's column is fully visible in the visible area.
        /// </summary>
        /// <param name="cell">The object that implements IGridCellBase.</param>
        /// <returns>True if the row is within the visible area; otherwise, False.</returns>
        protected bool IsCellColumnFullyVisible(IGridCellBase cell)
        {
            if (!IsVisible(cell)) return false;

            Rectangle visibleArea = ScrollableArea();
            // Ensure that we are measuring horizontally the same as if the rows were scrolled all the way left.
            // We measure horizontally because even a partially visible row should be considered when scrolling.
            visibleArea.Offset(-visibleArea.Left, 0);
            Rectangle bounds = cell.Bounds;

            return (visibleArea.Left <= bounds.Left && bounds.Right <= visibleArea.Right);
        }

        /// <summary>
        /// Gets the visible row count.
        /// </summary>
        /// <returns>An integer representing the count of visible rows.</returns>
        protected int VisibleRowCount()
        {
            // Whole rows only, assuming a uniform RowHeight: an area 95 high with 20 high rows
            // gives 4.
            return ScrollableArea().Height / RowHeight;
        }

        /// <summary>
        /// Gets the first visible row.
        /// </summary>
        /// <returns>An integer representing the index of the first fully visible row in the collection.</returns>
        protected int FirstVisibleRow()
        {
            int firstRowIndex = -1;

            if (IsCellInVisibleArea(CurrentSelection))
            {
                firstRowIndex = CurrentSelection.RowIndex;

                // Make sure that the first row index is fully visible
                if (!IsCellRowFullyVisible(CurrentSelection))
                {
                    // A selection that is cut off stands for the row after it, clamped to the last
                    // row.
                    firstRowIndex = Math.Min(firstRowIndex + 1, RowCount - 1);
                }
                else
                {
                    AFGridViewRows rows = Rows;

                    // Calculate how many more rows may fit above the current row that's in view
                    for (int i = firstRowIndex - 1; i >= 0; i--)
                    {
                        IGridCellBase row = rows[i];
                        if (IsVisible(row))
                        {
                            // The upward walk stops at the first visible row that is not fully
                            // shown; hidden rows are skipped without stopping it.
                            if (!IsCellRowFullyVisible(row)) break;

                            firstRowIndex = i;
                        }
                    }
                }
            }

            // No visible row index or fully visible row index found yet ... then find the first visible first row index
            if (firstRowIndex < 0)
            {
                int numberOfRows = RowCount;
                AFGridViewRows rows = Rows;
                // First point try to find a fully visible row to scroll to
                for (int i = 0; i < numberOfRows; i++)
                {
                    IGridCellBase row = rows[i];
                    if (IsCellRowFullyVisible(row))
                    {
                        firstRowIndex = i;
                        break;
                    }
                }
            }

            return firstRowIndex;
        }

        /// <summary>
        /// Gets the last visible row in the visible area.
        /// </summary>
        /// <returns>An integer representing the index of the last visible row.</returns>
        protected int LastVisibleRowInVisibleArea()
        {
            int firstRowIndex = -1;

            if (IsCellInVisibleArea(CurrentSelection))
            {
                firstRowIndex = CurrentSelection.RowIndex;

                // Make sure that the first row index is fully visible
                if (!IsCellRowFullyVisible(CurrentSelection))
                {
                    // A selection that is cut off stands for the row before it, clamped to 0.
                    firstRowIndex = Math.Max(firstRowIndex - 1, 0);
                }
                else
                {
                    int numberOfRows = RowCount;
                    AFGridViewRows rows = Rows;

                    // Calculate how many more rows may fit below the current row that's in view
                    for (int i = firstRowIndex + 1; i < numberOfRows; i++)
                    {
                        IGridCellBase row = rows[i];
                        if (IsVisible(row))
                        {
                            if (!IsCellRowFullyVisible(row)) break;

                            firstRowIndex = i;
                        }
                    }
                }
            }

            // No visible row index or fully visible row index found yet ... then find the last visible first row index
            if (firstRowIndex < 0)
            {
                int numberOfRows = RowCount;
                AFGridViewRows rows = Rows;
                // First point try to find a fully visible row to scroll to
                for (int i = numberOfRows - 1; i >= 0; i--)
                {
                    IGridCellBase row = rows[i];
                    if (IsVisible(row) && IsCellRowFullyVisible(row))
                    {
                        firstRowIndex = i;
                        break;
                    }
                }
            }

            return firstRowIndex;
        }

        /// <summary>
        /// Gets the first visible row index at the start of the first page. (this is the row index
        /// of the last visible cell if the page row handling).
        /// </summary>
        /// <param name="startingIndex">integer value holding the starting index.</param>
        /// <returns>An integer representing the first visible row index at the start of the first page.</returns>
        protected int FindStartOfNextPage(int startingIndex)
        {
            startingIndex = NormalizeRowIndex(startingIndex);
            int resultIndex = startingIndex;

            Rectangle visibleArea = ScrollableArea();

            int bottomOfPageY = visibleArea.Top;
            int numberOfRows = RowCount;
            AFGridViewRows rows = Rows;
            for (int i = startingIndex; i < numberOfRows; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null && IsVisible(row))
                {
                    int rowY = bottomOfPageY;
                    int height = row.Height;
                    int bottom = rowY + height;

                    // A row that starts inside the area counts even if its bottom is cut off, so
                    // the returned index can be a partly visible row.
                    if (rowY < visibleArea.Bottom || bottom < visibleArea.Bottom)
                    {
                        resultIndex = i;
                        bottomOfPageY += height;
                    }
                    else
                    {
                        // The loop breaks at the first row that starts at or below the bottom edge
                        // and steps back one; rows hidden by IsVisible are skipped and never stop
                        // the walk.
                        resultIndex = Math.Max(0, i - 1);
                        break;
                    }
                }
            }

            return resultIndex;
        }

        /// <summary>
        /// Gets the first visible row index at the start of the previous page. (this is the row index
        /// of the last visible cell if the page row handling).
        /// </summary>
        /// <param name="startingIndex">integer value holding the starting index.</param>
        /// <returns>An integer representing the first visible row index at the start of the previous page.</returns>
        protected int FindStartOfPreviousPage(int startingIndex)
        {
            startingIndex = NormalizeRowIndex(startingIndex);
            int resultIndex = startingIndex;

            Rectangle visibleArea = ScrollableArea();

            int topOfPageY = visibleArea.Bottom;
            int numberOfRows = RowCount;
            AFGridViewRows rows = Rows;
            for (int i = startingIndex; i >= 0; i--)
            {
                AFGridViewRow row = rows[i];
                if (row != null && IsVisible(row))
                {
                    int height = row.Height;
                    int rowY = topOfPageY - height;
                    int bottom = rowY + height;

                    if (rowY > visibleArea.Top || bottom > visibleArea.Top)
                    {
                        resultIndex = i;
                        topOfPageY -= height;
                    }
                    else
                    {
                        // Steps forward one past the first row that lies wholly above the area,
                        // clamped to the last row index.
                        resultIndex = Math.Min(numberOfRows - 1, i + 1);
                        break;
                    }
                }
            }

            return resultIndex;
        }

        /// <summary>
        /// Ensures that the range between startY and endY are visible in the visible area.
        /// </summary>
        /// <param name="startY">integer value holding the top position of the visible area.</param>
        /// <param name="endY">integer value holding the bottom position of the visible area.</param>
        protected bool EnsureVerticalVisible(int startY, int endY)
        {
            bool changed = false;

            Rectangle visibleArea = ScrollableArea();

            // Determine if the bottom point is outside the visible area ...
            if (endY > visibleArea.Bottom)
            {
                changed = true;

                // The extra pixel moves the end of the range one past the bottom edge, so a range
                // ending exactly on the edge is still scrolled clear.
                int moveY = endY - visibleArea.Bottom + 1;

                VerticalScrollValue += moveY;

                // startY is shifted by the same amount so the top check below measures against the
                // area as it will be after the scroll.
                startY -= moveY;
            }

            // Determine if the top point is outside the visible area ...
            if (startY < visibleArea.Top)
            {
                changed = true;

                // The top correction is measured against HeaderHeight rather than visibleArea.Top.
                // It runs after the bottom correction, so when the range is taller than the area
                // its top edge is what ends up shown.
                VerticalScrollValue += (startY - HeaderHeight);
            }

            return changed;
        }

        /// <summary>
        /// Ensures that the range between startX and endX are visible in the visible area.
        /// </summary>
        /// <param name="startX">integer value holding the starting left position of the visible area.</param>
        /// <param name="endX">integer value holding the ending right position of the visible area.</param>
        protected bool EnsureHorizontalVisible(int startX, int endX)
        {
            bool changed = false;

            Rectangle visibleArea = ScrollableArea();

            // Determine if the right point is outside the visible area ...
            if (endX > visibleArea.Right)
            {
                changed = true;

                // Unlike the vertical case no extra pixel is added, so the right edge of the range
                // lines up exactly with the right edge of the area.
                int moveX = endX - visibleArea.Right;

                HorizontalScrollValue += moveX;

                // startX is shifted by the scroll just applied so the left check below sees the
                // range in its new place.
                startX -= moveX;
            }

            // Determine if the left point is outside the visible area ...
            if (startX < visibleArea.Left)
            {
                changed = true;

                // Added as it stands, with no offset, so a negative startX scrolls left by that
                // many pixels.
                HorizontalScrollValue += startX;
            }

            return changed;
        }
        #endregion

        #region Open Parents Helper

        /// <summary>
        /// Opens the parents of the specified element.
        /// </summary>
        /// <param name="element">The OSIsoft.AF.Asset.AFElement.</param>
        /// <returns>True if it was opened; otherwise, False.</returns>
        protected bool OpenedParents(AFElement element)
        {
            // With no rows there is nothing to expand.
            if (null == Rows || Rows.Count <= 0) return false;
            bool result = false;
            GetParentsState state = null;
            // Parents come in batches from AFHelper; each batch is handled before the next one is
            // asked for with the same state.
            AFNamedCollectionList<AFElement> hierarchy = AFHelper.GetInitialParents(element, out state);
            while (hierarchy != null && hierarchy.Count > 0)
            {
                foreach (AFElement current in hierarchy)
                {
                    if (current != null)
                    {
                        // Parents are opened recursively first, so their rows exist before this
                        // level's row is looked up and expanded.
                        result |= OpenedParents(current);
                        AFGridViewRow row = FindSavedTagRow(current, 0);
                        if (row != null)
                        {
                            result = true;
                            AddChildren(row, true);
                        }
                    }
                }
                hierarchy = AFHelper.GetNextParents(element, ref state);
            }

            return result;
        }

        /// <summary>
        /// Opens the parents of the specified element.
        /// </summary>
        /// <param name="element">The OSIsoft.AF.Asset.AFElement.</param>
        protected void OpenParents(AFElement element)
        {
            OpenedParents(element);
        }

        protected void GetParentChain(AFAttribute attribute, ref ArrayList parents)
        {
            if (null != attribute)
            {
                // Recursion puts the topmost parent first in the list, so rows are expanded from
                // the root down.
                GetParentChain(attribute.Parent, ref parents);
                parents.Add(attribute);
            }
        }

        protected void OpenParents(AFAttribute attribute)
        {
            // An attribute with no parent already sits at the top, so nothing is opened.
            if (null != attribute && null != attribute.Parent)
            {
                ArrayList parents = new ArrayList();
                GetParentChain(attribute, ref parents);
                for (int index = 0; index < parents.Count; index++)
                {
                    AFAttribute currentAttribute = parents[index] as AFAttribute;
                    if (null != currentAttribute)
                    {
                        AFGridViewRow row = FindSavedTagRow(currentAttribute, 0);
                        if (null != row)
                        {
                            AddChildren(row, true);
                        }
                    }
                }
            }
        }

        protected void GetParentChain(AFAttributeTemplate template, ref ArrayList parents)
        {
            if (null != template)
            {
                GetParentChain(template.Parent, ref parents);
                parents.Add(template);
            }
        }

        protected void OpenParents(AFAttributeTemplate template)
        {
            if (null != template && null != template.Parent)
            {
                ArrayList parents = new ArrayList();
                GetParentChain(template, ref parents);
                for (int index = 0; index < parents.Count; index++)
                {
                    AFAttributeTemplate currentTemplate = parents[index] as AFAttributeTemplate;
                    if (null != currentTemplate)
                    {
                        AFGridViewRow row = FindSavedTagRow(currentTemplate, 0);
                        if (null != row)
                        {
                            AddChildren(row, true);
                        }
                    }
                }
            }
        }

        protected ArrayList OpenParents(Object value)
        {
            return OpenParents(value, false);
        }

        /// <summary>
        /// Shows element inside parentElements: an element that already has a row gets its row
        /// expanded; otherwise the owner's row is expanded and the page holding the element is
        /// shown. Returns true only when a row was found at the start, so a page that has just been
        /// opened still returns false.
        /// </summary>
        protected bool OpenPageToElement(AFElement element, IAFList parentElements)
        {
            if (null == element || null == parentElements || parentElements.Count <= 0) return false;
            ArrayList indexes = FindTagRowIndex(element);

            bool found = indexes != null && indexes.Count > 0;

            if (!found && parentElements.Contains(element))
            {
                // The owner is the object whose row holds this collection as children; without one
                // the page cannot be found.
                object owner = AFHelper.GetOwningObject(parentElements);

                if (null != owner)
                {
                    AFGridViewRow row = FindTheTagRow(owner);

                    if (null != row)
                    {
                        AddChildren(row, true);
                    }

                    // A negative page number means the element was not placed, so no page is
                    // shown, and found is still what gets returned.
                    int pageNumber = FindPageNumber(parentElements, element);
                    if (pageNumber >= 0)
                    {
                        AFGridViewPageRow pageRow = FindPageRow(owner);

                        if (null != pageRow)
                        {
                            ShowPage(pageRow, pageNumber.ToString(CultureInfo.CurrentCulture));
                            // The page row's selection is cleared so that selection moves to the
                            // element row rather than to the pager.
                            ClearSelectedPageRow();
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (found)
            {
                // OPEN the parent
                int index = (int)indexes[0];
                if (index >= 0 && ValidRow(index))
                {
                    AFGridViewRow existingRow = Rows[index];

                    if (null != existingRow)
                    {
                        AddChildren(existingRow, true);
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Walks a chain of elements from the top down, opening each inside the child elements of
        /// the one before it. It consumes the list: the head is removed on every call.
        /// </summary>
        protected bool OpenPageToElement(List<AFElement> elements, IAFList parentElements)
        {
            if (null == elements || elements.Count <= 0 || null == parentElements || parentElements.Count <= 0) return false;

            AFElement current = elements[0];

            if (!AFValid(current)) return false;
            bool openlist = OpenPageToElement(current, parentElements);
            elements.RemoveAt(0);
            if (elements.Count > 0)
            {
                // The recursive call is placed first so it always runs; placed after openlist, ||
                // would skip it once openlist is true.
                openlist = OpenPageToElement(elements, (IAFList)current.Elements) || openlist;
            }
            return openlist;
        }

        protected List<AFElement> GetParentElements(AFElement element)
        {
            // Builds the chain from element upward to the first ancestor found in AFList, root
            // first; null when the element or list is invalid.
            if (!AFValid(element) || !AFValid(AFList) || AFList.Count <= 0) return null;
            List<AFElement> result = new List<AFElement> { element };
            // Loads up to 10 levels of parents in one go so that the Parent walk below can follow
            // them.
            AFElement.LoadParents(result, 10, false);
            AFElement current = element.Parent;
            while (current != null)
            {
                result.Insert(0, current);
                // The walk stops at the first ancestor that AFList holds; above it there is
                // nothing in this grid to open.
                if (AFList.Contains(current)) break;
                current = current.Parent;
            }
            return result;
        }

        /// <summary>
        /// Expands whatever rows are needed to reveal value and gives the indexes of its matching
        /// rows, or null when nothing was opened.
        /// </summary>
        protected ArrayList OpenParents(Object value, bool setSelection)
        {
            ArrayList indexes = null;

            bool changed = false;

            if (value is AFElement element)
            {
                bool openPathUsed = false;

                // The paged lookups are tried only when setting a selection; otherwise the path
                // based opening below is used at once.
                if (setSelection)
                {
                    // See if element should be in the AFList that we know about
                    // Note: the page control supports this as an AFNamedCollectionList<AFElement> but not a generic list
                    if (AFValid(AFList) && AFList.Contains(value))
                    {
                        // If this is a paged collection, find the tag do to this
                        if (PagedGridCollection(AFList) && OpenPageToElement(element, AFList))
                        {
                            changed = true;
                            openPathUsed = true;
                        }
                    }
                    else
                    {
                        // See if it is in our hierarchy - and OPEN that part of our tree up to where they belong.
                        List<AFElement> parents = GetParentElements(element);

                        if (null != parents && parents.Count > 0 && OpenPageToElement(parents, AFList))
                        {
                            changed = true;
                            openPathUsed = true;
                        }
                    }
                }

                if (!openPathUsed)
                {
                    // The fallback opens a path through the element's hierarchy paths, stopping at
                    // the first path that matches.
                    changed = OpenedPaths(element, true);
                }
            }
            else if (value is AFAttribute attr)
            {
                OpenParents(attr);
                changed = true;
            }
            else if (value is AFAttributeTemplate template)
            {
                OpenParents(template);
                changed = true;
            }

            if (changed)
            {
                // Opening rows adds children, so row indexes must be renumbered before the rows
                // are looked up again.
                SetRowIndexes();

                // Get first matched index
                indexes = FindTagRowIndex(value, true);
            }

            return indexes;
        }

        private bool OpenedPaths(AFElement element, bool stopAtFirstMatch)
        {
            AFGridViewRow lastOpenedRow = null;
            AFGridViewRows newRows = null;

            return OpenedPaths(element, stopAtFirstMatch, out lastOpenedRow, ref newRows);
        }

        private bool OpenedPaths(AFElement element, bool stopAtFirstMatch, out AFGridViewRow lastOpenedRow, ref AFGridViewRows newRows)
        {
            lastOpenedRow = null;

            // We have one already
            if (!AFValid(element)) return false;
            if (null == AFList || AFList.Count <= 0) return false;

            AFIdentity itemIdentity = AFList.ItemIdentity;

            // only supports AFDatabase, AFElement, and Librarylist
            if ((itemIdentity != AFIdentity.Database &&
                 itemIdentity != AFIdentity.Element &&
                itemIdentity != AFIdentity.ElementList)) return false;

            bool result = false;

            List<List<AFBaseElement>> list = new List<List<AFBaseElement>>();
            string[] paths = element.GetPaths();
            if (paths != null && paths.Length > 0)
            {
                // Reorder any same object paths by their proximity in the unopened path leaf names to the current
                // object is a secondary alphabetical, lastly it is order by the opening logic.
                List<string> pathList = new List<string>(paths);
                SortOrder sortOrder = SortOrder.Ascending;
                AFGridViewColumn sortColumn = FindSortColumn();
                // The sort order of the paths follows the grid only when it is sorted on the
                // visibility exempt column; otherwise it is ascending.
                if (null != sortColumn && VisibilityExemptColumnIndex == sortColumn.ColumnIndex)
                {
                    sortOrder = sortColumn.SortOrder;
                }
                pathList.Sort(new SimpleStringSorter(true, sortOrder));
                paths = pathList.ToArray();

                // Cache the Database path
                string databasePath = element.Database.GetPath();

                foreach (string path in paths)
                {
                    List<AFBaseElement> temp = FindPath(element.Database, element, path, databasePath, AFList);
                    if (null != temp && temp.Count > 0)
                    {
                        list.Add(temp);
                        if (stopAtFirstMatch) break;
                    }
                }

                if (null != list && list.Count > 0)
                {
                    result = OpenPaths(list, stopAtFirstMatch, out lastOpenedRow, ref newRows);
                }
            }
            return result;
        }

        private List<AFBaseElement> FindPath(AFDatabase database, AFElement element, string getPathResult, string databasePath, IAFList aflist)
        {
            if (null == database || null == element || string.IsNullOrEmpty(getPathResult) || null == aflist || aflist.Count <= 0)
            {
                return null;
            }

            if (string.IsNullOrEmpty(databasePath))
            {
                databasePath = database.GetPath();
            }

            // The database prefix is cut off along with its separator, leaving a path relative to
            // the database.
            if (getPathResult.StartsWith(databasePath))
            {
                getPathResult = getPathResult.Substring(databasePath.Length + 1);
            }

            if (string.IsNullOrEmpty(getPathResult))
            {
                return null;
            }

            // Split path into array of strings
            string[] names = getPathResult.Split(@"\".ToCharArray());
            if (null == names || names.Length <= 1)
            {
                return null;
            }

            // Keep leaf out of the search.
            Array.Resize(ref names, names.Length - 1);

            return GetElementTags(database, names, AFList, element);
        }

        /// <summary>
        /// list[0] is the first ancestor held by AFList, and each row holding it is expanded.
        /// Deeper levels are opened through the overload that takes a parent row.
        /// </summary>
        private bool OpenPaths(List<AFBaseElement> list, bool stopAtFirstMatch, ref AFGridViewRow lastOpenedRow, ref AFGridViewRows newRows)
        {
            bool result = false;
            if (null == list || list.Count <= 0) return false;

            AFBaseElement element = list[0];
            if (!AFValid(element)) return false;
            ArrayList indexes = FindTagRowIndex(element, stopAtFirstMatch);

            if (null != indexes && indexes.Count > 0)
            {
                AFGridViewRows rows = Rows;

                foreach (int index in indexes)
                {
                    AFGridViewRow row = rows[index];
                    bool rebuild = false;
                    bool hasKids = false;
                    if (null != row && AFObjectHasChildren(row.Tag, ref hasKids))
                    {
                        if (!row.ItemsOpened || row.RowCount <= 0)
                        {
                            row.HasChildren = true;

                            // Below will ping-pong the setting of HasChildren - so disable so we do not over-ride
                            if (row.ItemsOpened) row.ItemsOpened = false;
                            ToggleItemsOpenedNoRebuildRows(row);
                            if (row.ItemsOpened)
                            {
                                result = true;
                                lastOpenedRow = row;

                                // Children added by the toggle are only turned into rows at the
                                // end, after the deeper levels have been opened, so the rebuild is
                                // done once.
                                rebuild = true;
                            }
                        }
                        else
                        {
                            // previously open (as if with a select parent)
                            result = true;
                            lastOpenedRow = row;
                        }

                        row.SetChildrenVisibility(row.Visible);

                        if (list.Count > 1)
                        {
                            // This overwrites result, so the outcome of the deeper levels decides
                            // what is returned.
                            result = OpenPaths(row, 1, list, ref lastOpenedRow);
                        }

                        if (rebuild)
                        {
                            row.RebuildRows(ref newRows);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens list[startingIndex] below parentRow, then recurses down one level at a time to the
        /// end of the list.
        /// </summary>
        private bool OpenPaths(AFGridViewRow parentRow, int startingIndex, List<AFBaseElement> list, ref AFGridViewRow lastOpenedRow)
        {
            bool result = false;
            if (null == list || list.Count <= startingIndex)
                return false;

            if (parentRow == null)
                return false;

            AFBaseElement element = list[startingIndex];
            if (!AFValid(element)) return false;

            AFGridViewRow row = parentRow.FindRow(element);

            if (null != row)
            {
                bool hasKids = false;
                if (null != row && AFObjectHasChildren(row.Tag, ref hasKids))
                {
                    if (!row.ItemsOpened || row.RowCount <= 0)
                    {
                        row.HasChildren = true;

                        // Below will ping-pong the setting of HasChildren - so disable so we do not over-ride
                        if (row.ItemsOpened) row.ItemsOpened = false;
                        ToggleItemsOpenedNoRebuildRows(row);
                        if (row.ItemsOpened)
                        {
                            result = true;
                            lastOpenedRow = row;
                        }
                    }
                    else
                    {
                        // previously open (as if with a select parent)
                        result = true;
                        lastOpenedRow = row;
                    }

                    row.SetChildrenVisibility(row.Visible);

                    startingIndex++;

                    if (list.Count > startingIndex)
                    {
                        result = OpenPaths(row, startingIndex, list, ref lastOpenedRow);
                    }
                }
            }
            return result;
        }

        private bool OpenPaths(List<List<AFBaseElement>> tagsList, bool stopAtFirstMatch, out AFGridViewRow lastOpenedRow, ref AFGridViewRows newRows)
        {
            bool result = false;
            lastOpenedRow = null;
            if (null != tagsList && tagsList.Count > 0)
            {
                foreach (List<AFBaseElement> list in tagsList)
                {
                    if (list != null && list.Count > 0 && OpenPaths(list, stopAtFirstMatch, ref lastOpenedRow, ref newRows))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves a relative name path to elements, keeping only the part from the first element
        /// held by aflist downward. It returns null if a name breaks the chain after that match, or
        /// if the last element found does not directly contain targetElement.
        /// </summary>
        private static List<AFBaseElement> GetElementTags(AFDatabase database, string[] names, IAFList aflist, AFBaseElement targetElement)
        {
            if (null == database) return null;
            if (null == names || names.Length == 0) return null;
            if (null == aflist || aflist.Count <= 0) return null;

            AFIdentity itemIdentity = aflist.ItemIdentity;

            // only supports AFDatabase, AFElement, and Librarylist
            if ((itemIdentity != AFIdentity.Database &&
                 itemIdentity != AFIdentity.Element &&
                itemIdentity != AFIdentity.ElementList)) return null;

            List<AFBaseElement> result = new List<AFBaseElement>();
            bool leadingEmptyNames = true;
            bool matchedInList = false;
            AFElement current = null;
            foreach (string name in names)
            {
                if (string.IsNullOrEmpty(name))
                {
                    // Empty names are only allowed at the start of the path
                    if (!leadingEmptyNames) return null;
                    continue;
                }

                leadingEmptyNames = false;
                if (null != current)
                {
                    current = current.Elements[name];
                }
                else
                {
                    current = database.Elements[name];
                    if (null == current)
                    {
                        // Top level names not found under the database are looked up in the list
                        // itself.
                        current = aflist[name] as AFElement;
                    }
                }

                bool valid = AFValid(current);
                // Once the chain has entered the list every later name must resolve; a gap means
                // the path does not lead to the target.
                if (matchedInList && !valid) return null;

                if (matchedInList || (valid && aflist.Contains(current)))
                {
                    matchedInList = true;
                    result.Add(current);
                }
            }

            if (null != current && AFValid(targetElement))
            {
                AFElement target = targetElement as AFElement;
                // Only a path whose last ancestor directly contains the target is kept, so that
                // expanding it will show the target's row.
                if (!current.Elements.Contains(target)) return null;
            }

            return result;
        }
        #endregion

        #region IRowParent Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFSelection
        {
            get
            {
                // We may not have turned on the "top level" as yet, and we want to do that if
                // possible since we may have been trying to set it before then at design time.
                if (null != InitiallySelectedItem) return InitiallySelectedItem;

                object sel = SelectedObjects(false);

                if (null == sel && FilterActive)
                {
                    // With a filter active and nothing selected, the filtered rows stand in for
                    // the selection.
                    return GetFilterRowsCollection();
                }

                return sel;
            }
            set
            {
                // Ensure all of this is valid before setting the selected item.
                if (UpdateOnLoad)
                {
                    DoUpdateLoad();
                }
                else if (RedrawTheContents)
                {
                    HandleRedrawContents(false);
                }

                // Make sure our stuff is not highlighted
                ClearHighlightedRows();

                // Reset this - we deal with this issue right now...
                InitiallySelectedItem = null;

                // If we are not visible - wait till we come back
                if (Visible && LoadComplete)
                {
                    // A one item list is handled as that single item so it can be opened and
                    // selected like any single value.
                    IList list = value as IList;
                    if (null != list && list.Count == 1)
                    {
                        value = list[0];
                        list = null;
                    }

                    // Getting all the rows we need to see - requires selection
                    ArrayList indexes = FindTagRowIndex(value, true);

                    // Bring the stuff being targeted out to view

                    // This is the only item being selected - or it is not a leaf on the current tree
                    if (null == list || (null != list && list.Count > 1))
                    {
                        // We did not find what we are looking for?
                        if (indexes == null || indexes.Count <= 0)
                        {
                            indexes = OpenParents(value, true);
                        }
                    }

                    // If we have it - show them
                    if (null != indexes && indexes.Count > 0)
                    {
                        bool success = false;
                        AFGridViewRows rows = Rows;
                        for (int i = 0; i < indexes.Count; i++)
                        {
                            int index = (int)indexes[i];
                            AFGridViewRow row = rows[index];
                            if (null != row && IsVisible(row))
                            {
                                // The first visible match becomes the current cell and is scrolled
                                // into view; the rest are only highlighted.
                                if (!success)
                                {
                                    int columnIndex = (null != CurrentSelection) ? CurrentSelection.ColumnIndex : -1;
                                    // Column 0 or no current selection falls back to the first
                                    // valid cell from the left.
                                    if (columnIndex > 0)
                                        SelectCellBase(columnIndex, row.RowIndex, true);
                                    else
                                        SelectFirstValidCellRight(-1, row.RowIndex);

                                    UpdateScrollBars(false);
                                    success = true;
                                }
                                else
                                {
                                    AddHighlightedRow(row, true);
                                }
                            }
                        }
                    }
                }
                else if (AFValid(AFList))
                {
                    // We may not have seen this yet - must define AFDatabase...
                    AFIdentity listIdentity = AFListIdentity;
                    AFIdentity selectionIdentity = AFHelper.GetIdentity(value);
                    if (MatchesItemIdentity(selectionIdentity) ||
                        (listIdentity != AFIdentity.Root && AFHelper.BelongsInCollection(listIdentity, selectionIdentity)) ||
                        AFHelper.BelongsInCollection(AFList, selectionIdentity))
                    {
                        InitiallySelectedItem = value;
                    }
                }
            }
        }

        private bool MatchesItemIdentity(AFIdentity selectionIdentity)
        {
            if (!AFValid(AFList)) return false;

            AFIdentity listIdentity = AFList.ItemIdentity;

            if (selectionIdentity == listIdentity) return true;

            // An element list also accepts these containing or related kinds as a selection.
            if (listIdentity == AFIdentity.Element)
            {
                switch (selectionIdentity)
                {
                    case AFIdentity.AFSecurityItem:
                    case AFIdentity.Database:
                    case AFIdentity.Elements:
                    case AFIdentity.EnumerationSet:
                    case AFIdentity.AFEnumerationValueList:
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public object AFSelectionParent
        {
            get
            {
                // No bounds check is made here on CurrentRowIndex; a top level row gives null.
                AFGridViewRow row = Rows[CurrentRowIndex];
                if (null != row)
                {
                    AFGridViewRow parent = row.ParentRow;
                    if (null != parent)
                    {
                        return parent.Tag;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Ensure Visible Index Helpers

        /// <summary>
        /// Ensures that the row at the specified index is visible.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        public void EnsureRowVisible(int rowIndex)
        {
            int numberOfRows = RowCount;
            if (rowIndex < 0 || rowIndex >= numberOfRows) return;

            int y = RowStart(rowIndex);
            int maxY = y + Rows[rowIndex].Height;
            if (EnsureVerticalVisible(y, maxY))
            {
                // A repaint is asked for only when the scroll actually changed.
                MyInvalidate();
            }
        }

        /// <summary>
        /// Ensures that the column at the specified index is visible.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        public void EnsureColumnVisible(int columnIndex)
        {
            int numberOfColumns = ColumnCount;
            if (columnIndex < 0 || columnIndex >= numberOfColumns) return;

            int width = 0;
            int x = ColumnStart(columnIndex, -1, out width);
            // The width out value is passed as the right end of the range, as
            // EnsureHorizontalVisible expects.
            if (EnsureHorizontalVisible(x, width))
            {
                MyInvalidate();
            }
        }

        /// <summary>
        /// Ensures that the specified cell is visible.
        /// </summary>
        /// <param name="cell">The object that implements IGridCellBase.</param>
        protected void EnsureCellVisible(IGridCellBase cell)
        {
            // No scrolling is done while a column is being resized.
            if (cell != null && !ResizingColumn)
            {
                Rectangle cellBounds = GetCellPosition(cell);
                // A zero rectangle means the indexes were out of range or no cell was found; no
                // scrolling is done then.
                if (cellBounds.Width > 0 && cellBounds.Height > 0)
                {
                    bool changed = false;

                    // Do not scroll to reveal group rows
                    if (!cell.IsGroupRow)
                    {
                        // Both calls run in turn, so the cell can be scrolled on both axes in one
                        // pass; the result of each call is combined with changed after it has run.
                        changed = EnsureHorizontalVisible(cellBounds.X, cellBounds.Right) || changed;
                    }
                    changed = EnsureVerticalVisible(cellBounds.Y, cellBounds.Bottom) || changed;

                    if (changed)
                    {
                        MyInvalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Ensures that the current selection is visible.
        /// </summary>
        protected void EnsureCurrentSelectionVisible()
        {
            EnsureCellVisible(CurrentSelection);
        }

        internal void EnsureTheCurrentSelectionVisible()
        {
            // Only sets a flag, so the scroll to the current selection is deferred rather than
            // done here.
            UpdateScrollbars = true;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// A single highlight is the selection itself; with more than one, the tags are returned in
        /// row order.
        /// </summary>
        internal object GetRowOrderedHighlight()
        {
            if (null != Rows && HighlightedCount > 0)
            {
                if (HighlightedCount == 1)
                {
                    return AFSelection;
                }
                else
                {
                    List<object> list = new List<object>();
                    foreach (AFGridViewRow row in Rows)
                    {
                        if (null != row && row.Highlighted && AFValid(row.Tag))
                        {
                            list.Add(row.Tag);
                        }
                    }
                    return list;
                }
            }
            return null;
        }

        /// <summary>
        /// Only visible rows whose tag has the list's item identity are kept, in row order, so rows
        /// of other kinds are dropped.
        /// </summary>
        internal IAFList GetRowOrderedList()
        {
            if (null != Rows && null != AFList)
            {
                AFIdentity identity = AFList.ItemIdentity;
                IAFList result = new AFCollectionList<AFObject>(identity);
                foreach (AFGridViewRow row in Rows)
                {
                    if (null != row && AFValid(row.Tag) && row.Visible && AFHelper.GetIdentity(row.Tag) == identity)
                    {
                        result.Add(row.Tag);
                    }
                }
                return result;
            }
            return null;
        }
        #endregion
    }
}
