/*
 * A WPF RichTextBox that adds table editing, table-aware pasting, format-stripping paste, link
 * insertion and a switchable plain-text mode. The constructor hooks the copy and paste data-object
 * events and binds the table, paste and link commands to private handlers, whose CanExecute checks
 * read AllowTableEditing, IsReadOnly, the caret position or the clipboard. Pasting a clipboard
 * that holds a single table over a selection inside a table runs CanPaste, then OnPaste, then
 * MergeTableIntoTableRange, which uses both GetTableCellsInRange overloads to lay each table out
 * as a row-by-row list of cells. All XAML the control parses itself goes through the type
 * allow-list in ParseClipboardXaml. Turning AcceptsRichText off adds blocking bindings for the
 * formatting commands and masks AllowPastingFormats and AllowTableEditing; turning it on again
 * removes those bindings. Structural edits run inside DeclareChangeBlock, so each one becomes a
 * single undo step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;

namespace OSIsoft.AN.UI.WPF
{
    public sealed class TextEditorControl : RichTextBox
    {
        /// <summary>
        /// Created once in the constructor and also assigned as ContextMenu, so AddCustomMenuItem
        /// and the spelling update act on the menu the user actually sees.
        /// </summary>
        private EditorContextMenu _contextMenu;

        /// <summary>
        /// Commands that currently have a blocking binding from DisableCommand. DisableCommand
        /// checks this list so it never stacks a second binding, and EnableCommand uses it to act
        /// only on commands this control disabled.
        /// </summary>
        private IList<ICommand> _disabledCommands = new List<ICommand>();

        private bool _allowPastingFormats = true;

        private bool _allowTableEditing = true;

        /// <summary>
        /// Starts true to match the rich defaults set in the constructor. Only the AcceptsRichText
        /// setter changes it, and the change runs EnableRichText or DisableRichText.
        /// </summary>
        private bool _acceptsRichText = true;

        public TextEditorControl()
            : base()
        {
            // These are the same rich defaults that EnableRichText restores and DisableRichText
            // turns off.
            AcceptsReturn = true;
            AcceptsTab = true;
            // Lets the user interact with UI and content elements, such as hyperlinks, embedded in
            // the document while it is being edited.
            IsDocumentEnabled = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            // If enabling spelling throws, the box stays usable without spell checking.
            // RichTextBox_ContextMenuOpening tests SpellCheck.IsEnabled, so it then skips the
            // suggestion update.
            try
            {
                SpellCheck.IsEnabled = true;
            }
            catch (UnauthorizedAccessException)
            {
                // RTB.SpellCheck throws this exception is the exe doesn't have access to dictionaries
            }

            _contextMenu = new EditorContextMenu();
            ContextMenu = _contextMenu;
            ContextMenuOpening += RichTextBox_ContextMenuOpening;

            // An implicit style keyed by the Paragraph type, placed in this control's resources,
            // gives every paragraph a zero margin. Without it, paragraphs get the default spacing
            // between them.
            Style paragraphStyle = new Style(typeof(Paragraph));
            paragraphStyle.Setters.Add(new Setter(Paragraph.MarginProperty, new Thickness(0)));
            Resources.Add(typeof(Paragraph), paragraphStyle);

            // Copy and paste both go through data-object events. Copying hands the selection to
            // the helper; pasting may replace the outgoing data when formats are not allowed.
            DataObject.AddCopyingHandler(this, DataObjectCopying);
            DataObject.AddPastingHandler(this, DataObjectPasting);

            // InsertTable needs only table editing allowed and a writable box. The four edit
            // commands below also need the caret inside a cell, and their handlers depend on that
            // when they look up the cell, row and table from the caret.
            this.CommandBindings.Add(new CommandBinding(TableCommands.InsertTable, OnInsertTable, testTableCommandsAvailable));
            this.CommandBindings.Add(new CommandBinding(TableCommands.InsertColumn, OnInsertColumn, testTableEditCommandsAvailable));
            this.CommandBindings.Add(new CommandBinding(TableCommands.InsertRow, OnInsertRow, testTableEditCommandsAvailable));
            this.CommandBindings.Add(new CommandBinding(TableCommands.RemoveColumn, OnRemoveColumn, testTableEditCommandsAvailable));
            this.CommandBindings.Add(new CommandBinding(TableCommands.RemoveRow, OnRemoveRow, testTableEditCommandsAvailable));
            // Paste is bound here only to claim it when the clipboard holds a lone table and the
            // selection lies in a table. Otherwise CanPaste leaves the query unhandled.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnPaste, CanPaste));
            this.CommandBindings.Add(new CommandBinding(ContentCommands.InsertLink, OnInsertLink, CanInsertLink));
        }

        /// <summary>
        /// Raised with the TextRange as sender before ApplyPropertyToRange changes the range.
        /// PropertyAppliedToRange follows after the change, inside the same change block.
        /// </summary>
        internal event EventHandler<DependencyPropertyAppliedEventArgs> PreviewPropertyAppliedToRange;

        internal event EventHandler<DependencyPropertyAppliedEventArgs> PropertyAppliedToRange;

        /// <summary>
        /// The effective value is false whenever AcceptsRichText is false, whatever was set. The
        /// setter stores only the caller's flag, so turning rich text back on restores the earlier
        /// choice.
        /// </summary>
        public bool AllowPastingFormats
        {
            get { return _allowPastingFormats && _acceptsRichText; }
            set { _allowPastingFormats = value; }
        }

        /// <summary>
        /// Uses the same masking as AllowPastingFormats. While rich text is off, the table commands
        /// report unavailable and OnInsertTable does nothing.
        /// </summary>
        public bool AllowTableEditing
        {
            get { return _allowTableEditing && _acceptsRichText; }
            set { _allowTableEditing = value; }
        }

        public bool AcceptsRichText
        {
            get
            {
                return _acceptsRichText;
            }
            set
            {
                // Acting only on a real change means a repeated assignment does not run
                // EnableRichText or DisableRichText again and does not reset AcceptsReturn and
                // AcceptsTab a second time.
                if (_acceptsRichText != value)
                {
                    _acceptsRichText = value;
                    if (_acceptsRichText)
                    {
                        EnableRichText();
                    }
                    else
                    {
                        DisableRichText();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the item to the single context menu instance, the same menu that shows spelling
        /// suggestions.
        /// </summary>
        public void AddCustomMenuItem(MenuItem menuItem)
        {
            _contextMenu.InsertCustomMenuItem(menuItem);
        }

        internal void ApplyPropertyToRange(TextRange textRange, DependencyProperty formattingProperty, object value)
        {
            // The change block groups any edits the preview handlers make, the property change
            // itself and any edits the post handlers make into one undo step.
            using (DeclareChangeBlock())
            {
                // Each event is copied into a local before the null check, so a handler removed
                // between the check and the call cannot cause a null invocation.
                var handler = PreviewPropertyAppliedToRange;
                if (handler != null)
                {
                    handler(textRange, new DependencyPropertyAppliedEventArgs(formattingProperty, value));
                }
                // For example, passing TextElement.FontWeightProperty and FontWeights.Bold raises
                // the preview event, bolds the range, and then raises the post event with the same
                // property and value.
                textRange.ApplyPropertyValue(formattingProperty, value);
                handler = PropertyAppliedToRange;
                if (handler != null)
                {
                    handler(textRange, new DependencyPropertyAppliedEventArgs(formattingProperty, value));
                }
            }
        }

        /// <summary>
        /// For example, a Section whose only block is a Table gives true. A Section with a Table
        /// followed by a Paragraph, an empty Section, or null gives false.
        /// </summary>
        internal static bool IsSectionATable(Section section)
        {
            if (section == null)
            {
                return false;
            }
            if (section.Blocks.Count != 1)
            {
                return false;
            }
            if (section.Blocks.FirstBlock is Table)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a selection to a rectangular block of cells listed row by row. Whenever null is
        /// returned, numColumns and numRows stay at -1. The start must lie inside a cell, and the
        /// end inside a row of the same table.
        /// </summary>
        internal static List<TableCell> GetTableCellsInRange(TextRange range, out int numColumns, out int numRows)
        {
            numColumns = -1;
            numRows = -1;
            TableCell startCell = FrameworkContentElementHelper.GetParentInstance<TableCell>(range.Start);
            if (startCell != null)
            {
                TableRow endRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(range.End);
                if (endRow != null)
                {
                    Table startTable = FrameworkContentElementHelper.GetParentInstance<Table>(startCell);
                    Table endTable = FrameworkContentElementHelper.GetParentInstance<Table>(endRow);
                    // A selection that starts in one table and ends in another gives no cells, as
                    // does one whose end lies in no row.
                    if (startTable != endTable)
                    {
                        return null;
                    }
                    TableCell endCell = FrameworkContentElementHelper.GetParentInstance<TableCell>(range.End);
                    if (endCell != null)
                    {
                        // When a drag ends exactly at the start of the next cell, the text between
                        // that cell's start and the range end is empty, so the end steps back one
                        // cell. For example, ending at the very start of the third cell makes the
                        // second cell the last one. An end cell in the first position is kept as
                        // it is.
                        TextRange trimRange = new TextRange(endCell.ElementStart, range.End);
                        if (endCell != startCell && string.IsNullOrEmpty(trimRange.Text))
                        {
                            int columnIndex = endRow.Cells.IndexOf(endCell);
                            if (columnIndex > 0)
                            {
                                endCell = endRow.Cells[columnIndex - 1];
                            }
                        }
                    }
                    else
                    {
                        // An end inside a row but outside every cell takes that row's last cell,
                        // so the block reaches the right edge of the row.
                        endCell = endRow.Cells[endRow.Cells.Count - 1];
                    }
                    if (endCell != null)
                    {
                        // The cell overload sets the counts and the list, and it also keeps the -1
                        // and null result when the two cells do not form a block.
                        return GetTableCellsInRange(startCell, endCell, out numColumns, out numRows);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Merges a table into a tableRange in the current document - table data will be injected one cell at a time, overwriting the existing document content.
        /// </summary>
        /// <param name="tableToInsert">The table that will be injected into the range</param>
        /// <param name="rangeInsideATableInDocument">The range in the current document where the table will be merged</param>
        internal TextRange MergeTableIntoTableRange(Table tableToInsert, TextRange rangeInsideATableInDocument)
        {
            if (tableToInsert != null)
            {
                int docRowCellCount, docColumnCount;
                // Because of the out-parameter order, docRowCellCount receives the column count
                // and docColumnCount the row count. In the clipboard call below, clipColumnCount
                // likewise receives columns and clipRowCellCount rows.
                List<TableCell> cells = GetTableCellsInRange(rangeInsideATableInDocument, out docRowCellCount, out docColumnCount);
                // The first cell of the first row group and the last cell of the last row group
                // span the whole pasted table, so clipCells lists all of its cells row by row.
                int lastSectionIndex = tableToInsert.RowGroups.Count;
                int lastSectionLastIndex = tableToInsert.RowGroups[lastSectionIndex - 1].Rows.Count;
                int lastSectionLastColCount = tableToInsert.RowGroups[lastSectionIndex - 1].Rows[lastSectionLastIndex - 1].Cells.Count;
                int clipRowCellCount, clipColumnCount;
                List<TableCell> clipCells = GetTableCellsInRange(tableToInsert.RowGroups[0].Rows[0].Cells[0], tableToInsert.RowGroups[lastSectionIndex - 1].Rows[lastSectionLastIndex - 1].Cells[lastSectionLastColCount - 1], out clipColumnCount, out clipRowCellCount);
                // Only the overlap is merged. For example, a selection of 2 rows by 3 columns and
                // a clipboard table of 3 rows by 2 columns give mergeRowCount 2 and mergeColCount
                // 2. Extra clipboard cells are dropped, and extra selected cells keep their
                // content.
                int mergeRowCount = Math.Min(docColumnCount, clipRowCellCount);
                int mergeColCount = Math.Min(docRowCellCount, clipColumnCount);
                TextPointer newStartPosition = null;
                TextPointer newEndPosition = null;
                using (DeclareChangeBlock())
                {
                    for (int mergeRowIndex = 0; mergeRowIndex < mergeRowCount; mergeRowIndex++)
                    {
                        for (int mergecolIndex = 0; mergecolIndex < mergeColCount; mergecolIndex++)
                        {
                            // Both lists are row-major, so a flat index is the row times the row
                            // width plus the column. In the example above, cell (1,1) is document
                            // index 1*3+1 = 4 and clipboard index 1*2+1 = 3.
                            int currentDocIndex = mergeRowIndex * docRowCellCount + mergecolIndex;
                            int currentClipIndex = mergeRowIndex * (clipColumnCount) + mergecolIndex;
                            // Rows with fewer cells make a list shorter than rows times columns,
                            // so an index past either list is skipped instead of read.
                            if (currentDocIndex < cells.Count && currentClipIndex < clipCells.Count)
                            {
                                TableRow clipRow = clipCells[currentClipIndex].Parent as TableRow;
                                TableRow docRow = cells[currentDocIndex].Parent as TableRow;
                                if (clipRow != null && docRow != null)
                                {
                                    // A cell can have only one parent, so it is taken out of the
                                    // clipboard row before it goes into the document. clipCells
                                    // was collected beforehand, so this removal does not shift the
                                    // positions still to be read.
                                    clipRow.Cells.Remove(clipCells[currentClipIndex]);
                                    int index = docRow.Cells.IndexOf(cells[currentDocIndex]);
                                    // Assigning by index puts the clipboard cell at the selected
                                    // cell's position and drops the old document cell together
                                    // with its content.
                                    docRow.Cells[index] = clipCells[currentClipIndex];
                                    // The returned range runs from the first moved cell's start to
                                    // the last moved cell's end, and OnPaste selects it.
                                    if (newStartPosition == null)
                                    {
                                        newStartPosition = clipCells[currentClipIndex].ElementStart;
                                    }
                                    newEndPosition = clipCells[currentClipIndex].ElementEnd;
                                }
                            }
                        }
                    }
                }
                if (newStartPosition != null && newEndPosition != null)
                {
                    return new TextRange(newStartPosition, newEndPosition);//range with the inserted selection
                }
            }
            // Returns null when no table was given or when no cell was moved.
            return null;
        }

        private void DataObjectCopying(object sender, DataObjectCopyingEventArgs e)
        {
            // On every copy from this box, passes the current selection and the outgoing data
            // object to the helper.
            FrameworkContentElementHelper.UpdateSelectionXamlInDataObject(Selection, e.DataObject);
        }

        private void DataObjectPasting(object sender, DataObjectPastingEventArgs e)
        {
            // When formats are allowed, this handler leaves the paste untouched. When they are
            // masked, XAML is reduced by the helper and plain text is cut to one line.
            if (!AllowPastingFormats)
            {
                // case 1
                if (e.DataObject.GetDataPresent(DataFormats.Xaml))
                {
                    string sXAML = e.DataObject.GetData(DataFormats.Xaml) as string;
                    try
                    {
                        // Parsing goes through the allow-list parser. Any failure, including a
                        // rejected type, is swallowed, and the original data object stays in
                        // place.
                        FrameworkContentElement element = ParseClipboardXaml(sXAML) as FrameworkContentElement;
                        if (element != null)
                        {
                            // The helper receives the current AcceptsReturn and AcceptsTab, which
                            // are both false in plain-text mode. Its result is serialized back to
                            // XAML and replaces the data object.
                            element = FrameworkContentElementHelper.RemoveFormatting(element, AcceptsReturn, AcceptsTab);
                            DataObject newData = new DataObject(DataFormats.Xaml, XamlWriter.Save(element));
                            e.DataObject = newData;
                        }
                    }
                    catch
                    {
                    }

                }
                else
                {
                    // case 2
                    string pasteText = null;
                    // Text formats are tried in this order: Unicode text, then the string format
                    // without auto-conversion, then ANSI text. The first one present that reads as
                    // a string wins.
                    if (e.DataObject.GetDataPresent(DataFormats.UnicodeText))
                    {
                        pasteText = e.DataObject.GetData(DataFormats.UnicodeText) as string;
                    }
                    if (pasteText == null && e.DataObject.GetDataPresent(DataFormats.StringFormat, false))
                    {
                        pasteText = e.DataObject.GetData(DataFormats.StringFormat) as string;
                    }
                    if (pasteText == null && e.DataObject.GetDataPresent(DataFormats.Text))
                    {
                        pasteText = e.DataObject.GetData(DataFormats.Text) as string;
                    }
                    if (pasteText != null)
                    {
                        // Only the text before the first Environment.NewLine is kept, so "abc" +
                        // NewLine + "def" becomes "abc". Text without that sequence passes through
                        // whole.
                        int getBeforeNewLine = pasteText.IndexOf(Environment.NewLine);
                        if (getBeforeNewLine >= 0)
                        {
                            pasteText = pasteText.Substring(0, getBeforeNewLine);
                        }
                        DataObject newData = new DataObject(DataFormats.UnicodeText, pasteText);
                        e.DataObject = newData;
                    }
                    else
                    {
                        // When no text format is readable, an empty data object replaces the data
                        // and the event is marked handled.
                        DataObject newData = new DataObject();
                        e.DataObject = newData;
                        e.Handled = true;
                    }
                }
            }
        }

        private void RichTextBox_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // GetSpellingError returns null when the caret is not on a misspelled word, and that
            // null is passed to the menu as it is.
            if (SpellCheck.IsEnabled)
            {
                SpellingError error = GetSpellingError(CaretPosition);
                _contextMenu.UpdateSpellingSuggestion(error);
            }
        }

        #region Table methods for Context Menu

        /// <summary>
        /// Every cell this control creates holds one empty paragraph, which gives the caret a place
        /// to land, and has a border of thickness 1 in black.
        /// </summary>
        private TableCell GetNewCell()
        {
            Paragraph paragraph = new Paragraph();
            TableCell cell = new TableCell(paragraph);
            cell.BorderThickness = new Thickness(1);
            cell.BorderBrush = Brushes.Black;
            return cell;
        }

        /// <summary>
        /// Builds a 1x1 table with one column entry, one row group, one row and one cell from
        /// GetNewCell. The column entry keeps Columns matching the cell count that OnInsertRow and
        /// TrimColumns work from.
        /// </summary>
        private void OnInsertTable(object sender, ExecutedRoutedEventArgs e)
        {
            if (AllowTableEditing)
            {
                using (DeclareChangeBlock())
                {
                    Table table = new Table();
                    table.Margin = new Thickness(0);

                    table.Columns.Add(new TableColumn());
                    TableRowGroup rowGroup = new TableRowGroup();
                    table.RowGroups.Add(rowGroup);
                    TableRow tableRow = new TableRow();
                    rowGroup.Rows.Add(tableRow);
                    TableCell cell = GetNewCell();
                    tableRow.Cells.Add(cell);
                    try
                    {
                        Block currentBlock = null;
                        if (CaretPosition != null)
                        {
                            currentBlock = FrameworkContentElementHelper.GetParentInstance<Block>(CaretPosition);
                        }
                        // The table goes right after the block holding the caret, within that
                        // block's own sibling list. With no such block, it is appended to the end
                        // of the document.
                        if (currentBlock != null)
                        {
                            currentBlock.SiblingBlocks.InsertAfter(currentBlock, table);
                        }
                        else
                        {
                            Document.Blocks.Add(table);
                        }

                        // Moving the caret into the new cell's paragraph lets typing start inside
                        // the table right away.
                        if (cell.Blocks.FirstBlock != null)
                        {
                            CaretPosition = cell.Blocks.FirstBlock.ContentStart;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one column entry, then one new cell per row, placed just after the caret cell's
        /// index in every row of every row group.
        /// </summary>
        private void OnInsertColumn(object sender, ExecutedRoutedEventArgs e)
        {
            TableCell currentCell = FrameworkContentElementHelper.GetParentInstance<TableCell>(CaretPosition);
            if (currentCell != null)
            {
                TableRow currentRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(currentCell);
                if (currentRow != null)
                {
                    // For example, with the caret in the second cell (index 1) the index becomes
                    // 2. Rows with three or more cells get the new cell inserted at position 2,
                    // and rows with exactly two cells get it appended.
                    int currentCellIndex = currentRow.Cells.IndexOf(currentCell) + 1;//need to insert after the current cell, and append if the value is length
                    if (currentCellIndex >= 0)
                    {
                        Table table = FrameworkContentElementHelper.GetParentInstance<Table>(currentRow);
                        using (DeclareChangeBlock())
                        {
                            table.Columns.Add(new TableColumn());
                            foreach (TableRowGroup rowGroup in table.RowGroups)
                            {
                                foreach (TableRow row in rowGroup.Rows)
                                {
                                    if (currentCellIndex >= row.Cells.Count)
                                    {
                                        row.Cells.Add(GetNewCell());

                                    }
                                    else
                                    {
                                        row.Cells.Insert(currentCellIndex, GetNewCell());

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The row group comes straight from the caret, so the new row always lands in the caret's
        /// group: right after the caret's row, or at the group's end when the caret is in the group
        /// but in no row.
        /// </summary>
        private void OnInsertRow(object sender, ExecutedRoutedEventArgs e)
        {
            TableRowGroup currentRowGroup = FrameworkContentElementHelper.GetParentInstance<TableRowGroup>(CaretPosition);
            if (currentRowGroup != null)
            {
                TableRow currentRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(CaretPosition);
                using (DeclareChangeBlock())
                {
                    TableRow newRow = new TableRow();
                    if (currentRow != null)
                    {
                        int insertIndex = currentRowGroup.Rows.IndexOf(currentRow);
                        // When the caret's row is the last one in its group, the new row is
                        // appended; otherwise it is inserted right after that row.
                        if (insertIndex + 1 == currentRowGroup.Rows.Count)
                        {
                            currentRowGroup.Rows.Add(newRow);
                        }
                        else
                        {
                            currentRowGroup.Rows.Insert(insertIndex + 1, newRow);
                        }
                    }
                    else
                    {
                        currentRowGroup.Rows.Add(newRow);
                    }

                    // TrimColumns runs while the new row is still empty, so it drops only column
                    // entries that no existing row reaches. The new row then gets one cell per
                    // remaining column.
                    Table table = FrameworkContentElementHelper.GetParentInstance<Table>(currentRowGroup);
                    TrimColumns(table);

                    for (int i = 0; table != null && i < table.Columns.Count; i++)
                    {
                        newRow.Cells.Add(GetNewCell());
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the cell at the caret cell's index from every row of every group, then the
        /// column entry at that same index. The cell counts and Columns therefore shrink together.
        /// </summary>
        private void OnRemoveColumn(object sender, ExecutedRoutedEventArgs e)
        {
            TableCell currentCell = FrameworkContentElementHelper.GetParentInstance<TableCell>(CaretPosition);
            if (currentCell != null)
            {
                TableRow currentRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(currentCell);
                if (currentRow != null)
                {
                    int currentCellIndex = currentRow.Cells.IndexOf(currentCell);
                    if (currentCellIndex >= 0)
                    {
                        Table table = FrameworkContentElementHelper.GetParentInstance<Table>(currentRow);
                        using (DeclareChangeBlock())
                        {
                            foreach (TableRowGroup rowGroup in table.RowGroups)
                            {
                                foreach (TableRow row in rowGroup.Rows)
                                {
                                    row.Cells.RemoveAt(currentCellIndex);
                                }
                            }

                            table.Columns.RemoveAt(currentCellIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the caret's row. Column entries are left as they are, and the group may end
        /// up with no rows.
        /// </summary>
        private void OnRemoveRow(object sender, ExecutedRoutedEventArgs e)
        {
            TableRow currentRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(CaretPosition);
            if (currentRow != null)
            {
                TableRowGroup currentRowGroup = FrameworkContentElementHelper.GetParentInstance<TableRowGroup>(currentRow);
                if (currentRowGroup != null)
                {
                    using (DeclareChangeBlock())
                    {
                        currentRowGroup.Rows.Remove(currentRow);
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure no column in the table is completely empty, removing any columns that are
        /// empty for all the rows, taking the span into account.
        /// </summary>
        /// <param name="table">the table to trim</param>
        private void TrimColumns(Table table)
        {
            // A column counts as used when any row has a cell reaching it, and a cell with
            // ColumnSpan n marks n positions. For example, with 3 columns and rows whose spans are
            // [1,1] and [2], columns 0 and 1 are marked and column 2 is removed.
            bool[] hasContent = new bool[table.Columns.Count];
            foreach (TableRowGroup rowGroup in table.RowGroups)
            {
                foreach (TableRow row in rowGroup.Rows)
                {
                    int index = 0;
                    foreach (TableCell cell in row.Cells)
                    {
                        for (int i = 0; i < cell.ColumnSpan; i++)
                        {
                            // Positions past the end of the column list are still counted but not
                            // marked, so writes stay inside the array.
                            if (index < table.Columns.Count)
                            {
                                hasContent[index] = true;
                            }
                            index++;
                        }
                    }
                }
            }
            // Going from the last column down keeps the indexes of columns not yet checked valid
            // while others are removed.
            for (int i = table.Columns.Count - 1; i >= 0; i--)
            {
                if (!hasContent[i])
                {
                    table.Columns.RemoveAt(i);
                }
            }
        }

        #region Validate Table Commands

        /// <summary>
        /// AllowTableEditing already includes AcceptsRichText, so both plain-text mode and
        /// read-only mode disable table insertion. Setting Handled ends the query here.
        /// </summary>
        private void testTableCommandsAvailable(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (AllowTableEditing && !IsReadOnly);
            e.Handled = true;
        }

        /// <summary>
        /// Requiring the caret to be inside a cell ensures the edit handlers can find a cell, row,
        /// group and table from the caret.
        /// </summary>
        private void testTableEditCommandsAvailable(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (AllowTableEditing && !IsReadOnly && FrameworkContentElementHelper.GetParentInstance<TableCell>(CaretPosition) != null);
            e.Handled = true;
        }

        #endregion
        #region Selection Helper Methods

        /// <summary>
        /// Takes the rows from the start row to the end row and, in each, the cells from the start
        /// cell's index in the first row to the end cell's index in the last row. For example, a
        /// start at row 0, index 1 and an end at row 2, index 2 give numRows 3, numColumns 2 and
        /// six cells listed row by row.
        /// </summary>
        private static List<TableCell> GetTableCellsInRange(TableCell startCell, TableCell endCell, out int numColumns, out int numRows)
        {
            List<TableRow> inRows = GetTableRowsInSelection(startCell, endCell);
            if (inRows != null && inRows.Count > 0)
            {//this is one table
                numRows = inRows.Count;
                int startIndex = -1;
                int endIndex = -1;
                int cellIndex = 0;
                foreach (TableCell cell in inRows[0].Cells)
                {
                    if (cell == startCell)
                    {
                        startIndex = cellIndex;
                        break;
                    }
                    cellIndex++;
                }
                cellIndex = 0;
                foreach (TableCell cell in inRows[inRows.Count - 1].Cells)
                {
                    if (cell == endCell)
                    {
                        endIndex = cellIndex;
                        break;
                    }
                    cellIndex++;
                }
                // Both cells must be found, and the end index may not lie left of the start index.
                // Otherwise the method returns -1 and null, just as for a failed row lookup.
                if (startIndex >= 0 && endIndex >= startIndex)
                {
                    List<TableCell> outCells = new List<TableCell>();
                    numColumns = endIndex - startIndex + 1;
                    foreach (TableRow row in inRows)
                    {
                        cellIndex = 0;
                        // A row shorter than the start index adds nothing, and one shorter than
                        // the end index adds fewer cells. The list can therefore be shorter than
                        // numRows times numColumns, which the bounds check in
                        // MergeTableIntoTableRange covers.
                        foreach (TableCell cell in row.Cells)
                        {
                            if (cellIndex >= startIndex)
                            {
                                outCells.Add(cell);
                                if (cellIndex == endIndex)
                                {
                                    break;
                                }
                            }
                            cellIndex++;
                        }
                    }
                    return outCells;
                }

            }
            numRows = -1;
            numColumns = -1;
            return null;
        }

        /// <summary>
        /// Walks every row of every group in document order, collecting from the start row through
        /// the end row inclusive. Cells in different tables give null. An end row before the start
        /// row gives an empty list, which the caller treats as no selection.
        /// </summary>
        private static List<TableRow> GetTableRowsInSelection(TableCell startCell, TableCell endCell)
        {
            TableRow startRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(startCell);
            TableRow endRow = FrameworkContentElementHelper.GetParentInstance<TableRow>(endCell);
            Table sTable = FrameworkContentElementHelper.GetParentInstance<Table>(startRow);
            Table eTable = FrameworkContentElementHelper.GetParentInstance<Table>(endRow);
            if (sTable != null && sTable == eTable)
            {
                List<TableRow> rows = new List<TableRow>();
                bool startAdding = false;
                foreach (TableRowGroup rowGroup in sTable.RowGroups)
                {
                    foreach (TableRow row in rowGroup.Rows)
                    {
                        if (row == startRow)
                        {
                            startAdding = true;
                        }
                        if (startAdding)
                        {
                            rows.Add(row);
                        }
                        if (row == endRow)
                        {
                            return rows;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Paste is claimed only when the clipboard holds a Section with a single table and the
        /// selection maps to table cells. Otherwise CanExecute and Handled are left untouched for
        /// other handling of Paste.
        /// </summary>
        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            Table data = GetTableFromClipboard();
            int docClumnCount, docRowCellCount;
            List<TableCell> cells = GetTableCellsInRange(Selection, out docClumnCount, out docRowCellCount);
            if (data != null && cells != null)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The clipboard is read again here instead of reusing the result from CanPaste. The paste
        /// is marked handled whenever a table was found, even if the merge moved no cell, and the
        /// selection moves only when a merged range came back.
        /// </summary>
        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            Table data = GetTableFromClipboard();
            if (data != null)
            {
                TextRange mergedTableSelection = MergeTableIntoTableRange(data, Selection);
                if (mergedTableSelection != null)
                {
                    Selection.Select(mergedTableSelection.Start, mergedTableSelection.End);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Reports the command as available in every state, including read-only and plain-text
        /// mode.
        /// </summary>
        private void CanInsertLink(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// DataContext must be a LinkFormatEditorViewModel. The cast throws for any other type, and
        /// a null context fails at the first property assignment.
        /// </summary>
        private void OnInsertLink(object sender, ExecutedRoutedEventArgs e)
        {
            var viewModel = (LinkFormatEditorViewModel)DataContext;
            viewModel.IsEditMode = false;
            viewModel.IsBasicLinkChecked = true;
            viewModel.Reset(true);
            
            viewModel.CreateDialog();
            e.Handled = true;
        }

        /// <summary>
        /// Reads the clipboard directly, not the data object of a paste event. It returns a table
        /// only when the XAML root is a Section holding exactly that one table; empty data, parse
        /// failures and rejected types all give null.
        /// </summary>
        private Table GetTableFromClipboard()
        {
            string sXAML = Clipboard.GetData(DataFormats.Xaml) as string;
            if (!String.IsNullOrEmpty(sXAML))
            {
                try
                {
                    FrameworkContentElement element = ParseClipboardXaml(sXAML) as FrameworkContentElement;
                    if (element != null && element is Section)
                    {
                        Section clipDataSection = element as Section;
                        if (IsSectionATable(clipDataSection))
                        {
                            return clipDataSection.Blocks.FirstBlock as Table;
                        }
                    }
                }
                catch
                { }
            }
            return null;
        } 

        /// <summary>
        /// Builds pasted XAML, which another program may have written, only from flow-document
        /// types (flow documents, text elements, table columns, solid colour brushes, text decorations); any other type
        /// stops the parse, so no image or drawing is loaded from a path the data names.
        /// </summary>
        private static object ParseClipboardXaml(string xaml)
        {
            // The reader and the object writer share the WPF schema context, so XAML names resolve
            // to WPF types.
            var context = XamlReader.GetWpfSchemaContext();
            using (var reader = new System.Xaml.XamlXmlReader(System.Xml.XmlReader.Create(new System.IO.StringReader(xaml)), context))
            using (var writer = new System.Xaml.XamlObjectWriter(context))
            {
                while (reader.Read())
                {
                    // Each object's type is checked at its StartObject node, before the node
                    // reaches the writer, so a rejected type is never created. A type the schema
                    // cannot resolve has no underlying type and is rejected as well.
                    if (reader.NodeType == System.Xaml.XamlNodeType.StartObject)
                    {
                        Type type = reader.Type.UnderlyingType;
                        if (type == null || !(type == typeof(FlowDocument) || typeof(TextElement).IsAssignableFrom(type) || type == typeof(TableColumn) || type == typeof(SolidColorBrush)
                            || type == typeof(TextDecoration) || type == typeof(TextDecorationCollection)))
                        {
                            // The exception carries only the type name. Both callers catch it:
                            // pasting keeps the original data, and the clipboard lookup returns no
                            // table.
                            throw new XamlParseException(reader.Type.Name);
                        }
                    }
                    writer.WriteNode(reader);
                }
                // Result is the root object built from the XAML, which each caller then tests with
                // a type check.
                return writer.Result;
            }
        }

        #endregion
        #endregion

        #region Disable/Enable RichText Features

        /// <summary>
        /// Only a command this control disabled is re-enabled. The loop keeps the last binding
        /// found for the command, which is the blocking one DisableCommand appended, because the
        /// constructor binds none of the formatting commands.
        /// </summary>
        private void EnableCommand(ICommand command)
        {
            if (_disabledCommands.Contains(command))
            {
                _disabledCommands.Remove(command);
                CommandBinding binding = null;
                foreach (CommandBinding cb in CommandBindings)
                {
                    if (cb.Command == command)
                    {
                        binding = cb;
                    }
                }
                if (binding != null)
                {
                    CommandBindings.Remove(binding);
                }
            }
        }

        /// <summary>
        /// Appends a binding whose only handler reports the command as unavailable. It has no
        /// Executed handler and exists only to answer the CanExecute query.
        /// </summary>
        private void DisableCommand(ICommand command)
        {
            if (!_disabledCommands.Contains(command))
            {
                _disabledCommands.Add(command);
                CommandBindings.Add(new CommandBinding(command, null, CannotExecuteDisabledCommand));
            }
        }

        private void CannotExecuteDisabledCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the query handled as well as false ends it here, so the command shows as
            // disabled.
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Blocks the ten formatting commands and turns off AcceptsReturn and AcceptsTab. In
        /// plain-text mode, Enter then inserts no line break and Tab inserts no tab character.
        /// </summary>
        private void DisableRichText()
        {
            DisableCommand(EditingCommands.ToggleBold);
            DisableCommand(EditingCommands.ToggleItalic);
            DisableCommand(EditingCommands.ToggleUnderline);
            DisableCommand(EditingCommands.ToggleBullets);
            DisableCommand(EditingCommands.ToggleNumbering);
            DisableCommand(EditingCommands.AlignLeft);
            DisableCommand(EditingCommands.AlignCenter);
            DisableCommand(EditingCommands.AlignRight);
            DisableCommand(EditingCommands.DecreaseFontSize);
            DisableCommand(EditingCommands.IncreaseFontSize);
            this.AcceptsReturn = false;
            this.AcceptsTab = false;
        }

        /// <summary>
        /// Reverses DisableRichText command by command. AcceptsReturn and AcceptsTab are set back
        /// to true, whatever values they had before plain-text mode.
        /// </summary>
        private void EnableRichText()
        {
            EnableCommand(EditingCommands.ToggleBold);
            EnableCommand(EditingCommands.ToggleItalic);
            EnableCommand(EditingCommands.ToggleUnderline);
            EnableCommand(EditingCommands.ToggleBullets);
            EnableCommand(EditingCommands.ToggleNumbering);
            EnableCommand(EditingCommands.AlignLeft);
            EnableCommand(EditingCommands.AlignCenter);
            EnableCommand(EditingCommands.AlignRight);
            EnableCommand(EditingCommands.DecreaseFontSize);
            EnableCommand(EditingCommands.IncreaseFontSize);
            this.AcceptsReturn = true;
            this.AcceptsTab = true;
        }

        #endregion
    }

    /// <summary>
    /// Has private setters, so it cannot change after construction. It carries the property and
    /// value that ApplyPropertyToRange passes to both the preview and the post event.
    /// </summary>
    internal class DependencyPropertyAppliedEventArgs : EventArgs
    {
        public DependencyProperty Property { get; private set; }
        public object NewValue { get; private set; }

        public DependencyPropertyAppliedEventArgs(DependencyProperty property, object newValue)
            : base()
        {
            Property = property;
            NewValue = newValue;
        }
    }
}
