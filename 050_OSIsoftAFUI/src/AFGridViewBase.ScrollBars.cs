/*
 * Lays out and drives the grid's horizontal and vertical scrollbars, restores category group rows
 * to their saved open or closed state, and sets the grid's default cell styles, with sample
 * columns and rows at design time. Visibility of each bar is decided by comparing the header width
 * or total row height with the client rectangle. InvokedUpdateScrollBars then places both bars,
 * lets the recalculation routines adjust them, and positions the column drop-down.
 * UpdateScrollBars marshals that work onto the control's thread once a window handle exists, and
 * OnSizeChanged triggers it on every resize. The scrollbar wrapper properties read 0 when a bar is
 * null and clamp written values into the bar's range. Category expansion lives in a static
 * dictionary keyed by category name, so RestoreCategoryGroupState is shared by all grid instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Globalization;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This class defines the functionality for the base classes of our cell
    /// based grid controls. These controls include the tag list and tag
    /// bar controls.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
        IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        #region Construction and disposal





        /// <summary>
        /// Gets or sets the default width of our row header column
        /// </summary>
        public int RowHeaderWidth { get; set; }

        /// <summary>
        /// Gets or sets the default height of our rows
        /// </summary>
        public int RowHeight { get; set; }

        /// <summary>
        /// Gets our header bounds
        /// </summary>
        protected Rectangle HeaderBounds { get { return new Rectangle(HeaderVisible && RowHeaderVisible ? RowHeaderWidth : 0, 0, ColumnCount * kiDefaultColumnWidth, HeaderHeight); } }

        /// <summary>
        /// Gets the Height of the Header
        /// </summary>
        public int HeaderHeight { get; set; }

        /// <summary>
        /// Gets a value indicating if the header row is visible
        /// </summary>
        public bool HeaderVisible { get; set; }

        /// <summary>
        /// Getsa value indicating if categories should be rendered
        /// </summary>
        public bool ShowCategories { get; set; }

        /// <summary>
        /// Gets a value indicating if the row header column is visible
        /// </summary>
        public bool RowHeaderVisible { get; set; }


        #endregion

        #region Category Row Grouping and Row Expansion State

        /// <summary>
        /// If list is grouped by category, check the state of category rows and restore the open state as before refresh.
        /// Restore explicitly for every control because refresh state is not shared.
        /// </summary>
        /// <returns>True if any category row was restored to an open state, else False</returns>
        private static bool RestoreCategoryGroupState(AFGridViewBase grid)
        {
            // Each guard returns false without touching any row. That covers a null grid,
            // categories hidden or no grouping, no rows, no top-level rows, or nothing saved in
            // the expansion dictionary, so a false result does not tell the caller which case
            // applied.
            if (grid == null)
                return false;

            if (!grid.ShowCategories || !grid.GroupingIsSet)
                return false;

            if (grid.RowCount <= 0)
                return false;

            AFGridViewRows topLevelRows = grid.GetTopLevelRows();
            if (topLevelRows == null || topLevelRows.Count <= 0)
                return false;

            if (mCategoryGroupRowExpansionState == null || mCategoryGroupRowExpansionState.Count <= 0)
                return false;

            // in addition to the normal indention and collapse/expand symbols that appear in a group view, the bitmap for a closed category reappears
            // and the lost indentation of group title and values ensues.
            bool restoredState = false;
            // RestoringOpenState stays true while rows are toggled and is cleared in the finally
            // block. Any exception ends the loop early and is discarded, and the method then
            // returns whatever restoredState held at that point.
            try
            {
                grid.RestoringOpenState = true;
                foreach (AFGridViewRow row in topLevelRows)
                {
                    if (row != null && row.IsGroupRow)
                    {
                        // Group rows are matched to saved state by category name. Two groups that
                        // resolve to the same name share one saved entry, and rows whose name is
                        // empty are skipped.
                        string id = GetCategoryID(row);
                        if (!string.IsNullOrEmpty(id))
                        {
                            if (mCategoryGroupRowExpansionState.ContainsKey(id))
                            {
                                // restoredState turns true as soon as a saved entry is found, even
                                // if the row already has the wanted state and no toggle happens.
                                restoredState = true;
                                bool shouldBeOpen = mCategoryGroupRowExpansionState[id];
                                if (row.ItemsOpened != shouldBeOpen)
                                    grid.ToggleItemsOpened(row, shouldBeOpen);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {               
            }
            finally
            {
                grid.RestoringOpenState = false;
            }

            return restoredState;
        }

        /// <summary>
        /// Returns a string which represents the row's Tag.
        /// </summary>
        private static string GetCategoryID(AFGridViewRow row)
        {
            if (row == null)
                return string.Empty;

            // A row with no Tag gets the resource label for the none entry as its key, so the
            // group of uncategorised items keeps its state across refreshes like any named
            // category. A null row returns an empty string, which the caller skips.
            string id = OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry;
            object tag = row.Tag;
            if (tag != null)
                id = AFHelper.GetName(tag);

            return id;
        }
        #endregion

        #region Scrollbars

        #region Horizontal ScrollBar

        /// <summary>
        /// Reads false when the bar is null, so callers need no separate null check.
        /// </summary>
        internal bool HorizontalScrollVisible
        {
            get
            {
                return scrHorizontal != null && scrHorizontal.Visible;
            }
        }

        /// <summary>
        /// The getter reads 0 when no horizontal bar exists, which matches the bar's usual Minimum.
        /// </summary>
        internal Int32 HorizontalScrollValue
        {
            get
            {
                Int32 iValue = 0;

                if (scrHorizontal != null)
                {
                    iValue = scrHorizontal.Value;
                }

                return iValue;
            }

            set
            {
                // The setter silently ignores writes while the bar is null.
                if (scrHorizontal != null)
                {
                    // The upper clamp is Maximum - LargeChange + 1, the highest value a user can
                    // reach by dragging. For example, with Minimum 0, Maximum 99 and LargeChange
                    // 10, writing 150 stores 90. The lower clamp runs second and wins when the
                    // range is shorter than a page: with Maximum 5 and LargeChange 10 the first
                    // step gives -4 and the second gives 0.
                    value = Math.Min(value, scrHorizontal.Maximum - scrHorizontal.LargeChange + 1);
                    value = Math.Max(value, scrHorizontal.Minimum);

                    try
                    {
                        // The automation flag is computed before the assignment and records
                        // whether the position really changes. An exception from the Value setter
                        // is swallowed after the flag has already been written.
                        AutomationStructureInvalidatedChange = (scrHorizontal.Value != value);
                        scrHorizontal.Value = value;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        internal Int32 HorizontalScrollLargeChange
        {
            get
            {
                Int32 iValue = 0;

                if (scrHorizontal != null)
                {
                    iValue = scrHorizontal.LargeChange;
                }

                return iValue;
            }

            set
            {
                if (scrHorizontal != null)
                {
                    // LargeChange is clamped into Minimum..Maximum and then floored at 0. For
                    // example, with range 0..50, writing 80 stores 50 and writing -3 stores 0.
                    value = Math.Min(value, scrHorizontal.Maximum);
                    value = Math.Max(value, scrHorizontal.Minimum);
                    value = Math.Max(0, value);
                    scrHorizontal.LargeChange = value;
                }
            }
        }

        internal Int32 HorizontalScrollSmallChange
        {
            get
            {
                Int32 iValue = 0;

                if (scrHorizontal != null)
                {
                    iValue = scrHorizontal.SmallChange;
                }

                return iValue;
            }

            set
            {
                if (scrHorizontal != null)
                {
                    // Uses the same clamping as LargeChange, so SmallChange can never exceed
                    // Maximum or go below zero or Minimum.
                    value = Math.Min(value, scrHorizontal.Maximum);
                    value = Math.Max(value, scrHorizontal.Minimum);
                    value = Math.Max(0, value);
                    scrHorizontal.SmallChange = value;
                }
            }
        }

        internal Int32 HorizontalScrollMaximum
        {
            get
            {
                Int32 iValue = 0;

                if (scrHorizontal != null)
                {
                    iValue = scrHorizontal.Maximum;
                }

                return iValue;
            }

            set
            {
                if (scrHorizontal != null)
                {
                    // Maximum and Minimum are passed through unclamped. Callers that change them
                    // should rewrite Value and LargeChange afterwards if those must stay in range.
                    scrHorizontal.Maximum = value;
                }
            }
        }

        internal Int32 HorizontalScrollMinimum
        {
            get
            {
                Int32 iValue = 0;

                if (scrHorizontal != null)
                {
                    iValue = scrHorizontal.Minimum;
                }

                return iValue;
            }

            set
            {
                if (scrHorizontal != null)
                {
                    scrHorizontal.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Gives the bar's height only while it is visible and 0 otherwise, so layout code can
        /// subtract it without checking visibility.
        /// </summary>
        internal Int32 HorizontalScrollHeight
        {
            get
            {
                Int32 iHeight = 0;

                if (scrHorizontal != null)
                {
                    if (scrHorizontal.Visible)
                    {
                        iHeight = scrHorizontal.Height;
                    }
                }

                return iHeight;
            }
        }

        #endregion

        #region Vertical ScrollBar

        internal bool VerticalScrollVisible
        {
            get
            {
                // Mirrors HorizontalScrollVisible for the vertical bar.
                return scrVertical != null && scrVertical.Visible;
            }
        }

        internal Int32 VerticalScrollValue
        {
            get
            {
                Int32 iValue = 0;

                if (scrVertical != null)
                {
                    iValue = scrVertical.Value;
                }

                return iValue;
            }

            set
            {
                if (scrVertical != null)
                {
                    // Uses the same page-aware clamp as the horizontal setter. For example, with
                    // Minimum 0, Maximum 199 and LargeChange 20, the highest storable value is
                    // 180.
                    value = Math.Min(value, scrVertical.Maximum - scrVertical.LargeChange + 1);
                    value = Math.Max(value, scrVertical.Minimum);

                    try
                    {
                        AutomationStructureInvalidatedChange = (scrVertical.Value != value);
                        scrVertical.Value = value;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        internal Int32 VerticalScrollLargeChange
        {
            get
            {
                Int32 iValue = 0;

                if (scrVertical != null)
                {
                    iValue = scrVertical.LargeChange;
                }

                return iValue;
            }

            set
            {
                if (scrVertical != null)
                {
                    // Clamped into Minimum..Maximum and floored at 0, as for the horizontal bar.
                    value = Math.Min(value, scrVertical.Maximum);
                    value = Math.Max(value, scrVertical.Minimum);
                    value = Math.Max(0, value);
                    scrVertical.LargeChange = value;
                }
            }
        }

        internal Int32 VerticalScrollSmallChange
        {
            get
            {
                Int32 iValue = 0;

                if (scrVertical != null)
                {
                    iValue = scrVertical.SmallChange;
                }

                return iValue;
            }

            set
            {
                // The clamping reads scrVertical before the null check below, so this setter
                // relies on the bar already existing.
                value = Math.Min(value, scrVertical.Maximum);
                value = Math.Max(value, scrVertical.Minimum);
                value = Math.Max(0, value);
                if (scrVertical != null)
                {
                    scrVertical.SmallChange = value;
                }
            }
        }

        internal Int32 VerticalScrollMaximum
        {
            get
            {
                Int32 iValue = 0;

                if (scrVertical != null)
                {
                    iValue = scrVertical.Maximum;
                }

                return iValue;
            }

            set
            {
                if (scrVertical != null)
                {
                    // Passed through unclamped, like the horizontal Maximum.
                    scrVertical.Maximum = value;
                }
            }
        }

        internal Int32 VerticalScrollMinimum
        {
            get
            {
                Int32 iValue = 0;

                if (scrVertical != null)
                {
                    iValue = scrVertical.Minimum;
                }

                return iValue;
            }

            set
            {
                if (scrVertical != null)
                {
                    scrVertical.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Gives the bar's width only while it is visible and 0 otherwise.
        /// </summary>
        internal Int32 VerticalScrollWidth
        {
            get
            {
                Int32 iWidth = 0;

                if (scrVertical != null)
                {
                    if (scrVertical.Visible)
                    {
                        iWidth = scrVertical.Width;
                    }
                }

                return iWidth;
            }
        }
        #endregion

        /// <summary>
        /// Reads false while the vertical bar has not been created, because its width is part of
        /// the test.
        /// </summary>
        protected bool HorizontalScrollShouldBeVisible()
        {
            bool visible;

            if (scrVertical == null)
            {
                return false;
            }

            // The vertical bar's width is always reserved, whether that bar is shown or not. For
            // example, with a header width of 500, a bar width of 17 and a client width of 510,
            // 517 > 510, so the horizontal bar is needed. HeaderBounds measures every column at
            // the default width, not at its actual width.
            visible = HeaderBounds.Width + scrVertical.Width > ClientRectangle.Width;
            return visible;
        }

        protected bool VerticalScrollShouldBeVisible()
        {
            bool visible;

            if (scrHorizontal == null)
            {
                return false;
            }

            // The test counts all row heights plus HeaderHeight, which is added whether or not
            // HeaderVisible is set, plus the horizontal bar's height, again reserved even while
            // that bar is hidden.
            visible = TotalRowHeight() + HeaderHeight + scrHorizontal.Height > ClientRectangle.Height;
            return visible;
        }

        /// <SUMMARY>
        /// Called from UpdateScrollBars wrapped in an invoke, this method is called when the form is being resized, or when you request an update from SilentUpdateScrollBars
        /// </SUMMARY>
        private void InvokedUpdateScrollBars(bool resizing)
        {
            Int32 iX;
            Int32 iY;
            bool scrollVisible;
            bool verticalVisible;

            // Both visibility decisions are taken before either bar changes. Each test reads only
            // the other bar's size and not its Visible flag, so the order of the two assignments
            // below does not affect the result.
            scrollVisible = HorizontalScrollShouldBeVisible();
            verticalVisible = VerticalScrollShouldBeVisible();
            scrHorizontal.Visible = scrollVisible;
            scrVertical.Visible = verticalVisible;
            scrVertical.BringToFront();

            iX = 0;
            iY = 0;

            // The vertical bar is pinned to the right edge. When the horizontal bar is shown, the
            // vertical bar is shortened by its own width, which is used as the thickness of the
            // corner square left for the horizontal bar.
            scrVertical.Location = new Point(ClientRectangle.Width - scrVertical.Width, iY);
            int height = ClientRectangle.Height - (scrollVisible ? scrVertical.Width : 0);
            // Height and width are assigned only when they differ, which avoids resize work when
            // nothing changed.
            if (height != scrVertical.Height)
                scrVertical.Height = height;

            scrHorizontal.BringToFront();
            // The horizontal bar is pinned to the bottom edge, and its width leaves the corner
            // square free when the vertical bar is shown.
            scrHorizontal.Location = new Point(iX, ClientRectangle.Height - scrHorizontal.Height);

            int width = ClientRectangle.Width - (verticalVisible ? scrHorizontal.Height : 0);
            if (width != scrHorizontal.Width)
                scrHorizontal.Width = width;

            // The recalculation runs after both bars are placed and sized and may hide a bar. If
            // the horizontal bar was meant to be visible but is hidden afterwards, the vertical
            // bar takes the full client height and the automation tree is flagged as changed.
            RecalculateHorizontalScroll(resizing);
            if (scrollVisible && !scrHorizontal.Visible)
            {
                // we changed the horit scroll state
                scrVertical.Height = ClientRectangle.Height;
                AutomationStructureInvalidatedChange = true;
            }

            // This repeats the same check for the vertical bar. When it ends up hidden, the
            // horizontal bar widens back over the corner square.
            RecalculateVerticalScroll(resizing);
            if (verticalVisible && !scrVertical.Visible)
            {
                // first time control is initialized, vertical scroll bar visibility may change here
                scrHorizontal.Width = ClientRectangle.Width;
                AutomationStructureInvalidatedChange = true;
            }

            // **** Adjust the filter position ****
            EnsureCurrentSelectionVisible();

            // The column drop-down is placed only while it is shown. Its Y position is centred in
            // the header, for example (24 - 20) / 2 = 2. Its X position is the client width minus
            // the drop-down's width minus 8, for example 400 - 120 - 8 = 272, and moves 17 further
            // left to 255 when a 17-pixel vertical bar is visible.
            if (afDropDownAttributeValueColumns.Visible)
            {
                // Display the DropDown list at the Top Right corner of the control. 
                iY = 0;

                // Adjust Y to the center of the header section
                if (HeaderVisible)
                {
                    iY = (HeaderHeight - afDropDownAttributeValueColumns.Height) / 2;
                }

                // Adjust X to the left of the center of the Navigation buttons
                iX = (ClientSize.Width - afDropDownAttributeValueColumns.Width) - 8;

                // Make sure the filter does not overlap the scrollbar.
                if (scrVertical.Visible)
                {
                    iX -= scrVertical.Width;
                }

                // Make sure we are not negative
                iY = Math.Max(0, iY);
                // Both coordinates are floored at 0, so on a control narrower than the drop-down
                // it stays at the left or top edge instead of moving off screen.
                iX = Math.Max(0, iX);

                // Set the location
                afDropDownAttributeValueColumns.Location = new Point(iX, iY);
            }
        }

        //
        // Update the scrollbars
        //
        internal void UpdateScrollBars(bool bResizing)
        {
            try
            {
                // Control.Invoke needs a window handle, so calls made before the handle exists are
                // dropped rather than queued. The layout is corrected by the next call after the
                // handle is created.
                if (!IsHandleCreated)
                {
                    // During application initialization, the handle may get created
                    // as a result of the underlying grid control being subscribed to selection 
                    // change events and into other property setting and getting that
                    // may occur during initialization.
                    return;
                }

                // Make sure you are on the right thread to perform this update!
                Invoke(new MethodInvoker(
                    delegate
                    {
                        // Invoke runs the layout on the thread that owns the control and blocks
                        // until it finishes. Any exception from the layout or from the marshalling
                        // is swallowed here.
                        InvokedUpdateScrollBars(bResizing);
                    }));
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Sizing, painting, and layout

        /// <summary>
        /// If the tag count control is resized, we need  to update the containing control.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handler runs first, then the scrollbars are laid out with resizing set to
            // true, and only then are the other controls positioned against the updated client
            // area.
            base.OnSizeChanged(e);
            UpdateScrollBars(true);
            UpdateControlPosition(true, false);
            CheckLabelHelpSize(true);
        }

        //
        // Set the default appearance for our grid, this includes
        // the default color schemes
        //
        protected void SetDefaultGridAppearance()
        {
            int iRow;
            int iColumn;
            int iLastAttributeIndex;
            AFGridViewRow oRow;
            AFGridViewRow oSubRow;
            AFGridViewRow oParentRow;
            AFGridViewColumn oColumn;
            AFGridViewGroupRow oGroupRow;
            string strKeyString;

            try
            {
                //
                // Set the columns default layout
                // 
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

                //
                // Create column default cell style.
                //
                mDataGridViewColumnStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                // The column style is the root of the style chain. The row style copies it and
                // overrides colours, the group and page row styles copy the row style, and the
                // cell style copies the column style. Editing the column style therefore changes
                // every style applied after it in this method.
                mDataGridViewColumnStyle.Font = Font;
                mDataGridViewColumnStyle.BackColor = SystemColors.Control;
                mDataGridViewColumnStyle.ForeColor = SystemColors.ControlText;
                mDataGridViewColumnStyle.NullValue = string.Empty;
                mDataGridViewColumnStyle.SelectionBackColor = SystemColors.Control;
                mDataGridViewColumnStyle.SelectionForeColor = SystemColors.ControlText;
                mDataGridViewColumnStyle.WrapMode = DataGridViewTriState.False;

                //
                // Create row default cell style.
                //
                mDataGridViewRowStyle.ApplyStyle(mDataGridViewColumnStyle);
                mDataGridViewRowStyle.BackColor = SystemColors.Window;
                mDataGridViewRowStyle.ForeColor = SystemColors.WindowText;
                mDataGridViewRowStyle.SelectionBackColor = SystemColors.GradientInactiveCaption;
                mDataGridViewRowStyle.SelectionForeColor = Color.Black;

                // 
                // Create group row Default cell style
                //
                mDataGridViewGroupRowStyle.ApplyStyle(mDataGridViewRowStyle);
                mDataGridViewGroupRowStyle.BackColor = Color.Wheat;
                mDataGridViewGroupRowStyle.ForeColor = SystemColors.WindowText;
                mDataGridViewGroupRowStyle.SelectionBackColor = SystemColors.Control;
                mDataGridViewGroupRowStyle.SelectionForeColor = SystemColors.ControlText;

                // 
                // Create Page row Default cell style
                //
                mDataGridViewPageRowStyle.ApplyStyle(mDataGridViewRowStyle);
                mDataGridViewPageRowStyle.BackColor = SystemColors.Highlight;
                mDataGridViewPageRowStyle.ForeColor = SystemColors.WindowText;
                mDataGridViewPageRowStyle.SelectionBackColor = SystemColors.Control;
                mDataGridViewPageRowStyle.SelectionForeColor = SystemColors.ControlText;

                //
                // Create cell default cell style.
                //
                mDataGridViewCellStyle.ApplyStyle(mDataGridViewColumnStyle);
                mDataGridViewCellStyle.BackColor = SystemColors.Window;
                mDataGridViewCellStyle.ForeColor = SystemColors.WindowText;
                mDataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
                mDataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;

                //
                // If we are in design mode, we need to setup some defaults.
                //
                if (AFBaseUserControl.IsDesignMode(this))
                {
                    // Columns with an index up to 2 are treated as bitmap columns. They get a
                    // fixed 13-pixel width and cannot be resized, while later columns use the
                    // default width.
                    Columns.LastBitmapColumnIndex = 2;

                    //
                    // Create our columns
                    //
                    for (iColumn = 0; iColumn < 5; iColumn++)
                    {
                        oColumn = new AFGridViewColumn(this);

                        //
                        // Set the default widths
                        //
                        if (iColumn <= Columns.LastBitmapColumnIndex)
                        {
                            oColumn.Resizable = false;
                            oColumn.Width = 13;
                        }
                        else
                        {
                            oColumn.Width = kiDefaultColumnWidth;
                        }

                        oColumn.Name = FindColumnString(GridViewColumnNameIDs.BigHeader) + iColumn.ToString(CultureInfo.InvariantCulture);
                        oColumn.HeaderText = Resources.TITLE_BigHeader + iColumn.ToString(CultureInfo.InvariantCulture);
                        oColumn.ColumnIndex = iColumn;

                        // Sample images 4, 5 and 6 go to columns 0 to 2, column 4 becomes a text
                        // cell with a dialog button, and column 3 keeps the default cell type.
                        if (iColumn == 0)
                        {
                            oColumn.Image = GetGridImage(4);
                        }
                        else if (iColumn == 1)
                        {
                            oColumn.Image = GetGridImage(5);
                        }
                        else if (iColumn == 2)
                        {
                            oColumn.Image = GetGridImage(6);
                        }
                        else if (iColumn == 4)
                        {
                            oColumn.GridControlType = GridControlType.TextWithDialogButton;
                        }

                        Columns.Add(oColumn);
                    }

                    if (ColumnCount > 0)
                    {
                        // Columns are marked viewable by name with a null value. The ColumnCount
                        // checks guard each index, so with the five sample columns only columns 0
                        // and 3 are marked.
                        mViewableColumns[Columns[0].Name] = null;
                    }

                    if (ColumnCount >= 4)
                    {
                        mViewableColumns[Columns[3].Name] = null;
                    }

                    if (ColumnCount >= 6)
                    {
                        mViewableColumns[Columns[5].Name] = null;
                    }

                    iLastAttributeIndex = 0;
                    oGroupRow = null;
                    oParentRow = null;

                    //
                    // Create our rows 
                    //
                    for (iRow = 0; iRow < 4; iRow++)
                    {
                        oParentRow = new AFGridViewRow(this);
                        // The third argument is true only for the last sibling at each level:
                        // top-level row 3, child 1 and grandchild 1. iLastAttributeIndex is passed
                        // by reference and carries across every InitializeRow call.
                        InitializeRow(oParentRow, iRow.ToString(CultureInfo.InvariantCulture), (iRow == 3), ref iLastAttributeIndex);

                        // Odd top-level rows (1 and 3) get image 5 and no children. Even rows (0
                        // and 2) each get two children, and only the first child gets two
                        // grandchildren, because i % 4 is 0 only when i is 0.
                        if ((iRow % 2) != 0)
                        {
                            oParentRow.Image = GetGridImage(5);
                        }

                        // Every row is added to the flat mRows list as well as to its parent, in
                        // depth-first order. The sample tree therefore gives 4 + 2 × 4 = 12
                        // entries.
                        mRows.Add(oParentRow);

                        if ((iRow % 2) == 0)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                oRow = new AFGridViewRow(this);
                                // Child keys join the index at each level with "::", for example
                                // "2::0" for a child and "2::0::1" for a grandchild.
                                strKeyString = iRow.ToString(CultureInfo.InvariantCulture) + "::" + i.ToString(CultureInfo.InvariantCulture);
                                InitializeRow(oRow, strKeyString, (i == 1), ref iLastAttributeIndex);
                                oParentRow.Add(oRow);
                                mRows.Add(oRow);

                                if ((i % 4) == 0)
                                {
                                    for (int j = 0; j < 2; j++)
                                    {
                                        oSubRow = new AFGridViewRow(this);
                                        strKeyString = iRow.ToString(CultureInfo.InvariantCulture) + "::" + i.ToString(CultureInfo.InvariantCulture) + "::" + j.ToString(CultureInfo.InvariantCulture);
                                        InitializeRow(oSubRow, strKeyString, (j == 1), ref iLastAttributeIndex);
                                        oRow.Add(oSubRow);
                                        mRows.Add(oSubRow);
                                    }
                                }
                            }
                        }
                    }

                    // 
                    // Setup our grouped rows.  We actually need two tables, one for the main table
                    // and a second for the grouped table, because both need to handle their own
                    // sorting and filtering that is completely indpendent.
                    // 
                    iLastAttributeIndex = 0;

                    // The grouped table restarts the counter at 0. Each group row takes its
                    // RowIndex from the counter and then increments it, and the same counter is
                    // also passed by reference to InitializeRow for the rows under it.
                    for (iRow = 0; iRow < 4; iRow++)
                    {
                        oGroupRow = new AFGridViewGroupRow(this);
                        oGroupRow.Value = "Category " + iRow.ToString(CultureInfo.InvariantCulture);
                        oGroupRow.Height = RowHeight;
                        oGroupRow.RowIndex = iLastAttributeIndex++;
                        oGroupRow.Width = RowHeaderWidth;
                        oGroupRow.RowHeaderVisible = RowHeaderVisible;
                        mGroupRows.Add(oGroupRow);

                        if ((iRow % 2) == 0)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                strKeyString = iRow.ToString(CultureInfo.InvariantCulture) + "::" + i.ToString(CultureInfo.InvariantCulture);
                                oRow = new AFGridViewRow(this);
                                // Children of a group row are keyed by the current counter value
                                // followed by " inches", not by the "::" key built just above.
                                // Their grandchildren use the "::" key.
                                InitializeRow(oRow, iLastAttributeIndex.ToString(CultureInfo.InvariantCulture) + " inches", (iRow == 1), ref iLastAttributeIndex);
                                oGroupRow.Add(oRow);
                                mGroupRows.Add(oRow);

                                // As in the main table, only even categories get children, and
                                // only the first child (i == 0) gets two sub rows, giving 4 + 2 ×
                                // 4 = 12 entries in mGroupRows.
                                if ((i % 2) == 0)
                                {
                                    for (int j = 0; j < 2; j++)
                                    {
                                        oSubRow = new AFGridViewRow(this);
                                        strKeyString = iRow.ToString(CultureInfo.InvariantCulture) + "::" + i.ToString(CultureInfo.InvariantCulture) + "::" + j.ToString(CultureInfo.InvariantCulture);
                                        InitializeRow(oSubRow, strKeyString, (j == 1), ref iLastAttributeIndex);
                                        oRow.Add(oSubRow);
                                        mGroupRows.Add(oSubRow);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
