/*
 * Extends the Windows Forms DataGridView with AF-specific cell painting, a clickable checkbox in
 * column headers, helpers that read and search grid contents, and broad exception containment.
 * Many input, focus, key and message overrides call the base implementation inside a try block and
 * pass any exception to CancelTheEdit, which cancels the grid edit and any BindingSource edit so
 * the error does not escape. OnCellPainting picks one custom rendering based on flags the owner
 * sets: header checkbox, read-only hatch, value image or control-character highlight. When none of
 * these applies, it falls back to the base painter. Header checkbox interaction runs across
 * OnCellMouseEnter, OnMouseDown, OnMouseMove, OnMouseUp and OnCellMouseLeave, which share
 * CurrentCheckBoxColumn and the pressed flag, and a completed click raises HeaderCheckChanged. The
 * Save/Restore pairs capture the cell selection and the horizontal scroll position so a later call
 * can reapply them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Data grid view base class.
    /// </summary>
    public class AFDataGridView : DataGridView
    {
        /// <summary>
        /// Data grid key pressed event. 
        /// </summary>
        [Description("Event raised when delete or insert key is pressed.")]
        [Category("AF")]
        public event DataGridKeyPressedEventHandler DataGridKeyPressed;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AFDataGridView() { }

        /// <summary>
        /// Backing field for DisableSort. While it is true, both Sort overloads return at once, so
        /// header clicks and programmatic sorts are ignored without any notice.
        /// </summary>
        bool mDisableSort = false;

        /// <summary>
        /// Determines if this data grid can be sorted.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool DisableSort
        {
            get { return mDisableSort; }
            set { mDisableSort = value; }
        }

        /// <summary>
        /// Backing field for HighlightCellsContainingControlCharacters. OnCellPainting reads it
        /// only for cells where neither the read-only hatch nor a value image applies.
        /// </summary>
        bool _highlightCellsContainingControlCharacters = false;

        /// <summary>
        /// Determines if this data grid highlights cells containing control characters.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool HighlightCellsContainingControlCharacters
        {
            get { return _highlightCellsContainingControlCharacters; }
            set { _highlightCellsContainingControlCharacters = value; }
        }

        /// <summary>
        /// Sort the framework object viewer base.
        /// </summary>
        /// <param name="dataGridViewColumn"></param>
        /// <param name="direction"></param>
        public override void Sort(DataGridViewColumn dataGridViewColumn, System.ComponentModel.ListSortDirection direction)
        {
            // The sort is dropped without an exception while sorting is disabled or while the
            // current cell or row holds uncommitted changes. The void return gives the caller no
            // way to tell whether rows were reordered.
            if (DisableSort) { return; }
            if (IsCurrentCellDirty || IsCurrentRowDirty) { return; }

            base.Sort(dataGridViewColumn, direction);
        }

        /// <summary>
        /// Sort the framework object viewer base.
        /// </summary>
        /// <param name="comparer"></param>
        public override void Sort(System.Collections.IComparer comparer)
        {
            // Applies the same two guards as the column overload, here to comparer-based sorting.
            if (DisableSort) { return; }
            if (IsCurrentCellDirty || IsCurrentRowDirty) { return; }
            base.Sort(comparer);
        }

        /// <summary>
        /// Get name of the column at the specified index.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public string TestGetColumnName(int columnIndex)
        {
            // Never returns null. An out-of-range index or a null header text both yield an empty
            // string.
            string columnName = string.Empty;
            if (columnIndex >= 0 && columnIndex < this.Columns.Count)
            {
                DataGridViewColumn dataColumn = this.Columns[columnIndex];
                if (dataColumn != null)
                {
                    columnName = dataColumn.HeaderText;
                    if (columnName == null) { columnName = string.Empty; }
                }
            }
            return columnName;
        }

        /// <summary>
        /// Get values of the cells at the specified row index.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public string TestGetRowContents(int rowIndex)
        {
            // Each non-null cell contributes its EditedFormattedValue, which includes an
            // in-progress edit, then its Value text, then an empty string. Null cells are skipped,
            // so the joined list can hold fewer entries than there are columns. An out-of-range
            // row index yields an empty string.
            string rowContents = string.Empty;
            if (rowIndex >= 0 && rowIndex < this.Rows.Count)
            {
                DataGridViewRow viewRow = this.Rows[rowIndex];
                if (viewRow != null)
                {
                    StringList cellsList = new StringList();
                    foreach (DataGridViewCell cell in viewRow.Cells)
                    {
                        if (cell != null)
                        {
                            string formattedValue = null;
                            if (cell.EditedFormattedValue != null)
                            {
                                formattedValue = cell.EditedFormattedValue.ToString();
                            }
                            if (formattedValue == null)
                            {
                                formattedValue = (cell.Value != null) ? cell.Value.ToString() : string.Empty;
                            }
                            if (formattedValue == null) { formattedValue = string.Empty; }
                            cellsList.Add(formattedValue);
                        }
                    }
                    // The collected cell texts are joined by AFHelper.DelimitedString, so the
                    // separator and quoting come from that helper.
                    rowContents = AFHelper.DelimitedString(cellsList);
                }
            }
            return rowContents;
        }

        /// <summary>
        /// Get location of the currently selected cells. 
        /// </summary>
        /// <returns></returns>
        public Point TestGetSelectedCell()
        {
            // X holds the column and Y the row. The result stays (-1, -1) unless exactly one cell
            // is selected, so a multi-cell selection reports the same as no selection.
            Point location = new Point(-1, -1);
            if (SelectedCells != null && SelectedCells.Count == 1)
            {
                DataGridViewCell cell = SelectedCells[0];
                if (cell != null)
                {
                    location.X = cell.ColumnIndex;
                    location.Y = cell.RowIndex;
                }
            }
            return location;
        }

        /// <summary>
        /// Search for cell with specified content and starting indexes.
        /// Passed in indexes are not included in the search.
        /// </summary>
        /// <param name="cellString"></param>
        /// <param name="startingColumnIndex"></param>
        /// <param name="startingRowIndex"></param>
        /// <returns></returns>
        public Point TestFindCell(string cellString, int startingColumnIndex, int startingRowIndex)
        {
            // Compares each cell's Value text, not its formatted text, using current-culture
            // case-insensitive equality. A null value compares as an empty string, so a null or
            // empty search string matches the first empty cell. The result puts the column in X
            // and the row in Y, or (-1, -1) when nothing matches.
            if (cellString == null) { cellString = string.Empty; }
            Point location = new Point(-1, -1);
            // A negative start column is treated as column 0.
            if (startingColumnIndex < 0) { startingColumnIndex = 0; }
            // An out-of-range start column wraps to 0, but that start column applies only to the
            // first searched row's own scan; every later row is scanned from column 0.
            if (startingColumnIndex >= this.Columns.Count) { startingColumnIndex = 0; }
            // A start row past the last row returns not-found before the negative clamp below, so
            // a start row of -5 becomes 0 and the whole grid is searched.
            if (startingRowIndex >= this.Rows.Count) { return location; }
            if (startingRowIndex < 0) { startingRowIndex = 0; }
            if (this.Rows != null && this.Rows.Count > 0)
            {
                bool found = false;
                DataGridViewRowCollection viewRows = this.Rows;
                for (int iSearch = startingRowIndex; iSearch < viewRows.Count; iSearch++)
                {
                    DataGridViewRow viewRow = viewRows[iSearch];
                    if (viewRow != null && viewRow.Cells != null && viewRow.Cells.Count > 0)
                    {
                        // The cell at the starting indexes is itself compared. For example, start
                        // column 2 and row 1 in a 4-column grid check row 1 columns 2–3, then row
                        // 2 columns 0–3, and so on to the last row. Rows above the start row are
                        // never visited.
                        for (int jSearch = (iSearch == startingRowIndex) ? startingColumnIndex : 0; jSearch < viewRow.Cells.Count; jSearch++)
                        {
                            DataGridViewCell cell = viewRow.Cells[jSearch];
                            if (cell != null)
                            {
                                string value = string.Empty;
                                if (cell.Value != null) { value = cell.Value.ToString(); }
                                if (string.Equals(value, cellString, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    location.X = cell.ColumnIndex;
                                    location.Y = cell.RowIndex;
                                    found = true;
                                    break;
                                }
                            }
                        }
                        // The inner break leaves only the column loop, so this flag is what stops
                        // the row loop at the first match.
                        if (found) { break; }
                    }
                }
            }
            return location;
        }

        /// <summary>
        /// Selects and deselects the cells in the row accordingly. 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="bSelect"></param>
        internal void SelectCells(DataGridViewRow row, bool bSelect)
        {
            // A null row is ignored and nothing changes.
            if (row != null)
            {
                for (int cellsIndex = 0; cellsIndex < row.Cells.Count; cellsIndex++)
                {
                    DataGridViewCell cell = row.Cells[cellsIndex];
                    if (cell != null)
                    {
                        // Only cells whose selection differs from the requested state are written,
                        // so cells already in that state cause no selection change.
                        if (cell.Selected != bSelect)
                        {
                            cell.Selected = bSelect;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raise an event saying that a key has been pressed (overridable).
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDataGridKeyPressed(KeyEventArgs e)
        {
            // Handlers receive the same KeyEventArgs and may set Handled, which ProcessCmdKey then
            // reads.
            if (DataGridKeyPressed != null)
            { DataGridKeyPressed(this, e); }
        }

        /// <summary>
        /// Code that links to this override, and any subclass that overrides it, must hold
        /// unmanaged-code permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool processed = false;
            try
            {
                // The key event is raised only when no cell editor is active, so keys typed into
                // an editor are not offered to DataGridKeyPressed handlers.
                if (!IsCurrentCellInEditMode)
                {
                    KeyEventArgs eKey = new KeyEventArgs(keyData);
                    OnDataGridKeyPressed(eKey);
                    // When a handler marks the key handled, the base processing is skipped and
                    // true reports the key as consumed.
                    if (eKey.Handled) { return true; }
                }
                processed = base.ProcessCmdKey(ref msg, keyData);
            }
            catch (Exception ex)
            {
                // An exception from a handler or from base processing cancels pending edits, and
                // the method returns false, meaning the key was not processed.
                CancelTheEdit(ex);
            }
            return processed;
        }

        [System.Security.Permissions.UIPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Follows the same pattern as ProcessCmdKey: if base dialog-key processing fails,
            // edits are cancelled and false is returned.
            bool processed = false;
            try
            {
                processed = base.ProcessDialogKey(keyData);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
            return processed;
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // If key preview throws, edits are cancelled and false is returned, so the message
            // counts as unprocessed.
            bool processed = false;
            try
            {
                processed = base.ProcessKeyPreview(ref m);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
            return processed;
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // This covers grid navigation and editing keys. A failure there cancels the edit
            // instead of propagating, and false is returned.
            bool processed = false;
            try
            {
                processed = base.ProcessDataGridViewKey(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
            return processed;
        }

        [System.Security.Permissions.UIPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogChar(char charCode)
        {
            // If dialog-character processing fails, edits are cancelled and false is returned.
            bool processed = false;
            try
            {
                processed = base.ProcessDialogChar(charCode);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
            return processed;
        }

        [System.Security.Permissions.UIPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessMnemonic(char charCode)
        {
            // If mnemonic processing fails, edits are cancelled and false is returned.
            bool processed = false;
            try
            {
                processed = base.ProcessMnemonic(charCode);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
            return processed;
        }

        /// <summary>
        /// A failure while cancelling a row edit leads to a further cancel attempt through
        /// CancelTheEdit, whose own errors are swallowed.
        /// </summary>
        protected override void OnCancelRowEdit(QuestionEventArgs e)
        {
            try
            {
                base.OnCancelRowEdit(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// If the new-row request fails, the edit is cancelled so the grid does not keep a
        /// half-created row in edit.
        /// </summary>
        protected override void OnNewRowNeeded(DataGridViewRowEventArgs e)
        {
            try
            {
                base.OnNewRowNeeded(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// Exceptions raised while entering a row, including those from RowEnter subscribers, are
        /// contained here.
        /// </summary>
        protected override void OnRowEnter(DataGridViewCellEventArgs e)
        {
            try
            {
                base.OnRowEnter(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// Compares brightness as the plain sum of the R, G and B channels, ignoring alpha. Despite
        /// their names, totalB holds colorA's sum and totalA holds colorB's sum. Example:
        /// (10,10,10) gives 30 and (0,0,40) gives 40, so the result is true.
        /// </summary>
        static private bool ColorALessThanB(Color colorA, Color colorB)
        {
            int totalB = colorA.R + colorA.G + colorA.B;
            int totalA = colorB.R + colorB.G + colorB.B;
            return totalB < totalA;
        }


        /// <summary>
        /// Backing field for ShowReadOnlyHatch. When it is set, OnRowPrePaint and OnCellPainting
        /// switch to hatched rendering.
        /// </summary>
        bool mShowReadOnlyHatch = false;

        internal bool ShowReadOnlyHatch
        {
            get { return mShowReadOnlyHatch; }
            set { mShowReadOnlyHatch = value; }
        }

        /// <summary>
        /// Each of the nine named positions gets a new StringFormat that the caller owns. Any other
        /// value, such as NotSet, returns the shared StringFormat.GenericDefault.
        /// </summary>
        static private StringFormat GetAlignment(DataGridViewContentAlignment cellAlignment)
        {
            StringFormat format = StringFormat.GenericDefault;
            switch (cellAlignment)
            {
                case DataGridViewContentAlignment.MiddleCenter:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleLeft:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Center;
                    }
                    break;

                case DataGridViewContentAlignment.TopCenter:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Near;
                    }
                    break;

                case DataGridViewContentAlignment.TopLeft:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Near;
                    }
                    break;

                case DataGridViewContentAlignment.TopRight:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Far;
                        format.LineAlignment = StringAlignment.Near;
                    }
                    break;

                case DataGridViewContentAlignment.BottomCenter:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Far;
                    }
                    break;

                case DataGridViewContentAlignment.BottomLeft:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Near;
                        format.LineAlignment = StringAlignment.Far;
                    }
                    break;

                case DataGridViewContentAlignment.BottomRight:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Far;
                        format.LineAlignment = StringAlignment.Far;
                    }
                    break;

                case DataGridViewContentAlignment.MiddleRight:
                    {
                        format = new StringFormat();
                        format.Alignment = StringAlignment.Far;
                        format.LineAlignment = StringAlignment.Center;
                    }
                    break;
            }
            return format;
        }

        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            // In hatch mode, the row's background, selection background and content foreground are
            // removed from PaintParts before the cells are painted with what remains. The
            // cell-level hatch and content drawing happens in OnCellPainting.
            if (ShowReadOnlyHatch)
            {
                try
                {
                    e.PaintParts &= ~DataGridViewPaintParts.Background;
                    e.PaintParts &= ~DataGridViewPaintParts.SelectionBackground;
                    e.PaintParts &= ~DataGridViewPaintParts.ContentForeground;

                    // base.OnRowPrePaint is not called on this path, so RowPrePaint subscribers
                    // are not notified in hatch mode, and any painting failure is swallowed.
                    e.PaintCells(e.ClipBounds, e.PaintParts);
                }
                catch (Exception) { }
            }
            else
            {
                base.OnRowPrePaint(e);
            }
        }

        /// <summary>
        /// Backing field for IgnoreValueImage. When it is true, header captions are not looked up
        /// as value images, but values that already are AFValueImage are still drawn.
        /// </summary>
        bool mIgnoreValueImage = false;

        internal bool IgnoreValueImage
        {
            get { return mIgnoreValueImage; }
            set { mIgnoreValueImage = value; }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Stays true while no custom path has finished drawing the cell. If it is still true
            // at the end, the base painter draws the cell.
            bool raiseBaseOnCellPainting = true;

            // Column header cells (row -1) of an AFDataGridViewCheckBoxColumn get a checkbox plus
            // caption from DrawCheckBox. That method sets Handled, so the return below ends
            // painting for them.
            if (e.RowIndex == -1 && e.ColumnIndex >= 0)
            {
                AFDataGridViewCheckBoxColumn cbCol = Columns[e.ColumnIndex] as AFDataGridViewCheckBoxColumn;
                if (cbCol != null)
                {
                    DrawCheckBox(e, cbCol);
                    raiseBaseOnCellPainting = false;
                }
                if (e.Handled) { return; }
            }

            AFBaseDataPage.AFValueImage valueImage = e.Value as AFBaseDataPage.AFValueImage;
            // Body cells show an image only when their value already is an AFValueImage. Header
            // cells may also resolve their caption text through GetValueImage.
            if (!IgnoreValueImage && valueImage == null && e.RowIndex < 0 && e.Value != null)
            {
                valueImage = AFBaseDataPage.GetValueImage(e.Value.ToString());
            }

            // The three branches are exclusive, with the hatch taking priority over a value image,
            // and a value image over the control-character highlight.
            if (ShowReadOnlyHatch)
            {
                Brush hatching = null;
                StringFormat alignment = null;
                try
                {
                    Boolean cellSelected = ((e.State & DataGridViewElementStates.Selected) != 0);
                    e.PaintBackground(e.ClipBounds, cellSelected);
                    Boolean hasFocus = ContainsFocus;

                    if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                    {
                        Color foreColor = cellSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
                        Color backColor = e.CellStyle.BackColor;
                        if (cellSelected) //override if selected
                        {
                            // A selected cell in a focused grid uses SelectionBackColor. Without
                            // focus it uses SystemColors.Control, so the selection looks inactive.
                            backColor = hasFocus ? e.CellStyle.SelectionBackColor : SystemColors.Control;
                        }

                        foreColor = AFGridViewCellBase.GetTheDimColor(foreColor, 80);

                        // The hatch lines use the dimmed foreground colour over the chosen back
                        // colour and fill the whole cell bounds.
                        hatching = new HatchBrush(HatchStyle.BackwardDiagonal, foreColor, backColor);

                        e.Graphics.FillRectangle(hatching, e.CellBounds);

                        // Normal content painting is used unless the cell is selected and the grid
                        // lacks focus. In that case the formatted text is drawn directly in
                        // ControlText so it stays readable on the Control-coloured hatch.
                        if (hasFocus || !cellSelected)
                        {
                            e.PaintContent(e.ClipBounds);
                        }
                        else
                        {
                            string cell = (e.FormattedValue != null) ? e.FormattedValue.ToString() : string.Empty;
                            alignment = GetAlignment(e.CellStyle.Alignment);

                            e.Graphics.DrawString(cell, e.CellStyle.Font, SystemBrushes.ControlText, e.CellBounds, alignment);
                        }
                    }
                    else //header or row header or topleft header button
                    {
                        e.PaintContent(e.ClipBounds);
                    }

                    // This line is reached only when painting succeeded. An exception leaves the
                    // flag true, so the base painter redraws the cell as a fallback.
                    raiseBaseOnCellPainting = false;
                }
                catch (Exception) { }
                finally
                {
                    // The brush and any StringFormat from GetAlignment are disposed even when
                    // painting failed.
                    if (hatching != null)
                    {
                        hatching.Dispose();
                        hatching = null;
                    }
                    if (alignment != null)
                    {
                        alignment.Dispose();
                        alignment = null;
                    }
                }
            } //if (ShowReadOnlyHatch)
            else if (valueImage != null)
            {
                // Handled is set before the images are drawn. If no image turns out to be drawn,
                // the reset at the end of the method undoes this.
                e.Handled = true;
                Boolean isSortedColumn = (e.RowIndex < 0 && SortedColumn != null && SortedColumn.Index == e.ColumnIndex);
                Boolean cellSelected = ((e.State & DataGridViewElementStates.Selected) != 0);
                e.PaintBackground(e.ClipBounds, cellSelected);

                //paint the image for header columns
                Image image = AFBaseDataPage.GetGridImage(valueImage.ImageIndex);
                image = AFOperations.ResizeImage(image, 0d, 0d, false);
                if (image != null)
                {
                    Point imageLocation = DrawingHelper.GetCenterLocation(e.CellBounds, image.Size);
                    // On the sorted column the image moves to the left edge plus 2 pixels, leaving
                    // the right side free for the sort glyph.
                    if (isSortedColumn) { imageLocation.X = e.CellBounds.Left + 2; }

                    e.Graphics.DrawImage(image, imageLocation.X, imageLocation.Y);
                    raiseBaseOnCellPainting = false;
                }


                if (isSortedColumn)
                {
                    // Only Ascending or Descending selects a glyph. SortOrder.None leaves -1, and
                    // no glyph is drawn.
                    Int32 afDirectionImage = -1;
                    if (SortOrder == System.Windows.Forms.SortOrder.Ascending)
                    {
                        afDirectionImage = AFGridViewBase.AscendingImageIndex;
                    }
                    else if (SortOrder == System.Windows.Forms.SortOrder.Descending)
                    {
                        afDirectionImage = AFGridViewBase.DescendingImageIndex;
                    }

                    if (afDirectionImage >= 0)
                    {
                        image = AFBaseDataPage.GetGridImage(afDirectionImage);
                        if (image != null)
                        {
                            Point imageLocation = DrawingHelper.GetCenterLocation(e.CellBounds, image.Size);
                            // The glyph sits 2 pixels inside the right edge and is clamped at 0,
                            // while its vertical centring is kept. Example: a cell right edge of
                            // 120 and a glyph 9 wide give X = 109.
                            imageLocation.X = Math.Max(0, e.CellBounds.Right - image.Size.Width - 2);

                            e.Graphics.DrawImage(image, imageLocation.X, imageLocation.Y);
                            raiseBaseOnCellPainting = false;
                        }
                    }
                }
            } //if (valueImage != null)
            else if (HighlightCellsContainingControlCharacters)
            {
                // Strings without control characters fall through to the base call at the end,
                // because the flag stays true for them.
                String valueAsString = e.Value as String;
                if (valueAsString != null)
                {
                    if (AFValueCell.ContainsControlCharacters(valueAsString, true))
                    {
                        e.Handled = true;
                        try
                        {
                            Boolean cellSelected = ((e.State & DataGridViewElementStates.Selected) != 0);
                            e.PaintBackground(e.ClipBounds, cellSelected);

                            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                            {
                                Color foreColor = cellSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
                                Color backColor = e.CellStyle.BackColor;
                                if (cellSelected) //override if selected
                                { backColor = e.CellStyle.SelectionBackColor; }

                                Color highlightColor = Color.Yellow;
                                // The border rectangle is inset inside the cell. Example: a 100×20
                                // cell at (0,0) gives (1,1,97,17), which keeps the 2-pixel border
                                // within the cell.
                                Rectangle borderRect = new Rectangle(e.CellBounds.X + 1, e.CellBounds.Y + 1,
                                    e.CellBounds.Width - 3, e.CellBounds.Height - 3);
                                // Selected cells get only the yellow border. The hatch is drawn
                                // only on unselected cells.
                                if (!cellSelected) //draw the hatching - unless the cell is hilighted (which of course would destroy the hatching)
                                {
                                    foreColor = AFGridViewCellBase.GetTheDimColor(highlightColor, 20);
                                    using (Brush hatching = new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor, backColor))
                                    {
                                        e.Graphics.FillRectangle(hatching, borderRect);
                                    }
                                }
                                using (Pen borderPen = new Pen(highlightColor, 2f))
                                {
                                    e.Graphics.DrawRectangle(borderPen, borderRect);
                                }

                                e.PaintContent(e.ClipBounds);
                            }
                            else //header or row header or topleft header button
                            {
                                e.PaintContent(e.ClipBounds);
                            }

                            // Any exception before this point is swallowed, and the flag stays
                            // true, so the base painter runs.
                            raiseBaseOnCellPainting = false;
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    // Non-string values go to the base painter here, and the flag is cleared so
                    // the base does not paint the cell a second time.
                    base.OnCellPainting(e);
                    raiseBaseOnCellPainting = false;
                }
            }

            if (raiseBaseOnCellPainting)
            {
                // Handled is cleared because the value-image branch sets it before knowing whether
                // any image would be drawn. If it stayed true, the base call would not paint the
                // cell.
                e.Handled = false;
                base.OnCellPainting(e);
            }
        }

        /// <summary>
        /// Backing field for FormatDateTimeValues. When it is set, DateTime cell values are shown
        /// with milliseconds.
        /// </summary>
        bool mFormatDateTimeValues = false;

        internal bool FormatDateTimeValues
        {
            get { return mFormatDateTimeValues; }
            set { mFormatDateTimeValues = value; }
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            // The base runs first, so CellFormatting subscribers act before the rewrite. A
            // subscriber that already turned the value into a string is left alone, but a DateTime
            // it leaves in place is overwritten.
            base.OnCellFormatting(e);

            if (!FormatDateTimeValues) { return; }

            if (!(e.Value is DateTime) || e.DesiredType != typeof(String)) { return; }

            DateTime theDateTime = (DateTime)e.Value;

            // convertToLocal is false, so the value is formatted as stored, without conversion to
            // local time.
            e.Value = AFHelper.GetTimeStringWithMilliseconds(theDateTime, convertToLocal: false);
        }

        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            // The base raises DataError, showing its dialog when asked and no handler exists.
            // ThrowException is then forced false, so the error is never rethrown, whatever a
            // handler set.
            base.OnDataError(displayErrorDialogIfNoHandler, e);
            e.ThrowException = false;
        }

        #region header checkbox


        private void DrawCheckBox(DataGridViewCellPaintingEventArgs e,
            ICheckBoxState checkBoxState)
        {
            // Row-header and top-left cells are skipped, and so is a missing checkbox source.
            // Handled stays unset for them, and the caller's normal painting continues.
            if (e.ColumnIndex < 0) { return; }
            if (checkBoxState == null) { return; }

            e.Handled = true;
            Boolean cellSelected = ((e.State & DataGridViewElementStates.Selected) != 0);
            e.PaintBackground(e.CellBounds, cellSelected);

            CheckBoxState aCBState = checkBoxState.CheckBoxState;
            // Measuring the glyph also records CheckBoxDimensions the first time it is measured.
            Size cbSize = CalculateCheckboxDimensions(e.Graphics, aCBState);

            // The caption rectangle starts glyph width plus 2 pixels right of the cell's left
            // edge. Example: a cell 100 wide at x=0 with a glyph 13 wide gives a caption at x=15
            // that is 85 wide.
            Rectangle remainderRectangle = new Rectangle(
                e.CellBounds.Left + cbSize.Width + 2,
                e.CellBounds.Top,
                e.CellBounds.Width - cbSize.Width - 2,
                e.CellBounds.Height);

            int extraHeight = e.CellBounds.Height - cbSize.Height;
            // The glyph is centred vertically. Example: a cell 22 high with a glyph 13 high gives
            // extra 9, so Y = top + 9/2 + 1 = top + 5. When the cell is shorter than the glyph,
            // the clamp pins the glyph to the top.
            int cbY = e.CellBounds.Top + Math.Max(0, extraHeight / 2 + 1);

            TextFormatFlags tStyle = TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;
            String stringVal = e.FormattedValue as String;

            // The caption uses the grid's Font rather than the cell style font, word-ellipsed and
            // vertically centred.
            CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.CellBounds.Left + mCheckLeft, cbY),
                remainderRectangle, stringVal, Font, tStyle, cellSelected, aCBState);
        }

        internal Size CalculateCheckboxDimensions(Graphics g, CheckBoxState style)
        {
            // A null Graphics returns Size.Empty and records nothing.
            if (g == null) { return Size.Empty; }

            Size theSize = CheckBoxRenderer.GetGlyphSize(g, style);
            // CheckBoxDimensions is written only while it is empty, so the first measured glyph
            // size at offset (mCheckLeft, mCheckTop) is kept, and later state changes do not
            // update it.
            if (CheckBoxDimensions.IsEmpty)
            {
                CheckBoxDimensions = new Rectangle(mCheckLeft, mCheckTop, theSize.Width, theSize.Height);
            }
            return theSize;
        }

        #endregion


        /// <summary>
        /// Cancels the grid's current edit, then the pending edit of a BindingSource data source.
        /// Any failure is swallowed, so every catch block here can call it without a new exception
        /// escaping.
        /// </summary>
        protected void CancelTheEdit(Exception inException)
        {
            try
            {
                CancelEdit();
                if (DataSource != null)
                {
                    // Data sources other than a BindingSource get only the grid-level CancelEdit.
                    BindingSource aSource = DataSource as BindingSource;
                    if (aSource != null)
                    {
                        aSource.CancelEdit();
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// From here on, the focus, click and key handlers route base failures, including those
        /// from event subscribers, to CancelTheEdit.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            try
            {
                base.OnEnter(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// A failure on leave, for example while a row is being committed, cancels the edit instead
        /// of propagating.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            try
            {
                base.OnLeave(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// If the focus-gained notification fails, pending edits are cancelled.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            try
            {
                base.OnGotFocus(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// If the focus-lost notification fails, pending edits are cancelled.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            try
            {
                base.OnLostFocus(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// Click handling failures cancel pending edits.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            try
            {
                base.OnClick(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// This covers KeyDown subscribers and base key handling, and a failure cancels pending
        /// edits.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                base.OnKeyDown(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// If KeyUp processing fails, pending edits are cancelled.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            try
            {
                base.OnKeyUp(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// If character input processing fails, pending edits are cancelled.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                base.OnKeyPress(e);
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        /// <summary>
        /// True from a left press over a header glyph until the next mouse up. While it is true,
        /// header tracking stays frozen on the pressed column.
        /// </summary>
        bool mPressedOverCheckBox = false;
        /// <summary>
        /// Caches the checkbox state of the header column the pointer last entered.
        /// </summary>
        private CheckBoxState mCurrentCheckBoxState = System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
        /// <summary>
        /// Backing field for CheckBoxDimensions. It stays empty until CalculateCheckboxDimensions
        /// first measures a glyph.
        /// </summary>
        private Rectangle mCheckBoxDimensions = Rectangle.Empty;

        /// <summary>
        /// These are the glyph offsets in pixels from the cell's left and top. DrawCheckBox uses
        /// the left offset, and both offsets seed CheckBoxDimensions.
        /// </summary>
        private const int mCheckLeft = 3;
        private const int mCheckTop = 0;

        /// <summary>
        /// Holds the header checkbox column under the pointer, or null. The mouse handlers share it
        /// to update hover and pressed visuals and to toggle the check.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        internal AFDataGridViewCheckBoxColumn CurrentCheckBoxColumn { get; set; }

        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            // Only column header cells are tracked. Body cells and row headers get just the base
            // behaviour.
            if (e.RowIndex >= 0 || e.ColumnIndex < 0)
            {
                base.OnCellMouseEnter(e);
                return;
            }

            // During a press, entering another header keeps the pressed column current, so the
            // release is tested against the column where the press began.
            if (mPressedOverCheckBox) { return; }

            CurrentCheckBoxColumn = Columns[e.ColumnIndex] as AFDataGridViewCheckBoxColumn;
            if (CurrentCheckBoxColumn != null)
            {
                mCurrentCheckBoxState = CurrentCheckBoxColumn.CheckBoxState;
            }

            base.OnCellMouseEnter(e);
        }

        protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseLeave(e);
            // While a press is active, leaving keeps the column and its pressed look. Otherwise
            // the visuals reset to neither hovered nor pressed, and tracking clears.
            if (mPressedOverCheckBox) { return; }

            if (CurrentCheckBoxColumn != null)
            {
                CurrentCheckBoxColumn.SetCheckState(false, false);
            }
            CurrentCheckBoxColumn = null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                base.OnMouseDown(e);
                if (CurrentCheckBoxColumn != null)
                {
                    // Only a left press over the glyph arms the toggle. Other buttons still
                    // refresh the hover visual through the call below.
                    if (e.Button == MouseButtons.Left &&
                        CurrentCheckBoxColumn.OverCheckBox(e.Location))
                    {
                        mPressedOverCheckBox = true;
                    }
                    CurrentCheckBoxColumn.SetCheckState(CurrentCheckBoxColumn.OverCheckBox(e.Location),
                        mPressedOverCheckBox);
                }
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (CurrentCheckBoxColumn != null)
            {
                // On every mouse move, the current header's visual is refreshed with the hover and
                // pressed flags.
                CurrentCheckBoxColumn.SetCheckState(CurrentCheckBoxColumn.OverCheckBox(e.Location),
                    mPressedOverCheckBox);
            }
        }

        /// <summary>
        /// Raised after a header checkbox toggles. The event args carry the column whose state
        /// changed.
        /// </summary>
        public event EventHandler<DataGridViewColumnEventArgs> HeaderCheckChanged;

        protected virtual void OnHeaderCheckChanged(DataGridViewColumnEventArgs e)
        {
            try
            {
                // Exceptions thrown by subscribers are swallowed, so the toggle that has already
                // happened stands.
                if (HeaderCheckChanged != null)
                    HeaderCheckChanged(this, e);
            }
            catch (Exception)
            {
            }

        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);

                if (CurrentCheckBoxColumn != null)
                {
                    // The check toggles only when a left press that started over the glyph is
                    // released over it. A press that is dragged off before release does not
                    // toggle.
                    if (e.Button == MouseButtons.Left &&
                        CurrentCheckBoxColumn.OverCheckBox(e.Location) &&
                        mPressedOverCheckBox)
                    {
                        CurrentCheckBoxColumn.SwapPressState();
                        OnHeaderCheckChanged(new DataGridViewColumnEventArgs(CurrentCheckBoxColumn));
                    }
                    CurrentCheckBoxColumn.SetCheckState(CurrentCheckBoxColumn.OverCheckBox(e.Location),
                        mPressedOverCheckBox);
                }
                // The flag is cleared after the final SetCheckState, so that call still sees the
                // press. It is cleared even when no header column is current.
                mPressedOverCheckBox = false;
            }
            catch (Exception ex)
            {
                CancelTheEdit(ex);
            }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                // The inner try ensures nothing thrown while cancelling escapes from message
                // processing.
                try
                {
                    CancelTheEdit(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Wraps empty designer initialisation in BeginInit/EndInit and SuspendLayout/ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // AFDataGridView
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Holds the saved selection, with the row in X and the column in Y, which is the reverse
        /// of the points the test helpers return. It is null when nothing is pending.
        /// </summary>
        List<Point> mSelectedRowColumns = null;

        public void SaveSelectedCells()
        {
            try
            {
                DataGridViewSelectedCellCollection selectedCells = this.SelectedCells;
                // An empty selection returns early and keeps any previously saved list.
                if (selectedCells == null || selectedCells.Count <= 0) { return; }

                if (mSelectedRowColumns == null) { mSelectedRowColumns = new List<Point>(); }
                mSelectedRowColumns.Clear();
                foreach (DataGridViewCell cell in selectedCells)
                {
                    Point cellXY = new Point(cell.RowIndex, cell.ColumnIndex);
                    mSelectedRowColumns.Add(cellXY);
                }
            }
            catch (Exception) { }
        }

        public void RestoreSelectedCells()
        {
            // Restore clears the current selection, then reselects each saved position still
            // inside the grid and skips the rest. The finally block discards the saved list, so
            // each save supports one restore.
            if (mSelectedRowColumns == null || mSelectedRowColumns.Count <= 0) { return; }
            try
            {
                this.ClearSelection();
                foreach (Point xy in mSelectedRowColumns)
                {
                    int theRow = xy.X;
                    if (theRow >= 0 && theRow < Rows.Count)
                    {
                        DataGridViewRow viewRow = Rows[theRow];
                        if (viewRow != null)
                        {
                            int theCell = xy.Y;
                            if (theCell >= 0 && theCell < viewRow.Cells.Count)
                            {
                                viewRow.Cells[theCell].Selected = true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                mSelectedRowColumns = null;
            }
        }

        /// <summary>
        /// Holds the horizontal scroll offset in thousandths of the scroll bar maximum, so a
        /// restore after the maximum changes keeps the relative position.
        /// </summary>
        int mPercentageScroll = 0;

        public void SaveScrollPosition()
        {
            try
            {
                // Integer math truncates the result. Example: offset 300 with maximum 1200 stores
                // 250. A zero maximum throws DivideByZeroException, which is caught, and the
                // previous value is kept.
                mPercentageScroll = (1000 * this.HorizontalScrollingOffset) / HorizontalScrollBar.Maximum;
            }
            catch (Exception) { }
        }

        public void RestoreScrollPosition()
        {
            try
            {
                // Example: a stored 250 with a new maximum of 2000 gives offset 500. A negative
                // result is clamped to 0, and any exception on assignment is swallowed.
                int offset = (mPercentageScroll * HorizontalScrollBar.Maximum) / 1000;
                if (offset < 0) { offset = 0; }
                HorizontalScrollingOffset = offset;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Records the header glyph's offset and size, as set once by CalculateCheckboxDimensions.
        /// </summary>
        internal Rectangle CheckBoxDimensions
        {
            get { return mCheckBoxDimensions; }
            set { mCheckBoxDimensions = value; }
        }
    }
}
