/*
 * A RichTextBox set up as a plain-text equation editor: monospaced 14pt text, zero paragraph
 * margins, no spell check, and formatting commands such as bold, alignment, lists and font size
 * made non-executable. EquationText reads and writes the whole document through
 * TryGetDocumentTextRange, which spans the first to last insertion positions. Pasting is reduced
 * to plain Unicode text. When AcceptsReturn is off, a paste switches it on, and a shared flag
 * makes the next TextChanged switch it back off. Static helpers locate text ranges relative to a
 * TextPointer, and the page width follows the control width.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal sealed class PETextBox : RichTextBox
    {
        /// <summary>
        /// Set by DataObjectPasting when it temporarily enables AcceptsReturn;
        /// PETextBox_TextChanged clears it and turns AcceptsReturn off again.
        /// </summary>
        private bool _unsetAcceptsReturnOnTextChanged;

        #region Constructors

        public PETextBox()
        {
            Margin = new Thickness(0.5);
            AcceptsReturn = true;
            AcceptsTab = true;
            IsDocumentEnabled = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            SpellCheck.IsEnabled = false;
            // Each resize recomputes the document's page width from the control's new width.
            SizeChanged += PETextBox_SizeChanged;
            AutoWordSelection = false;

            FontSize = 14;
            FontFamily = new FontFamily("Consolas");

            // Implicit style keyed by the Paragraph type, so every paragraph in this box gets zero
            // margins and lines are not spaced apart.
            Style style = new Style(typeof(Paragraph));
            style.Setters.Add(new Setter(Paragraph.MarginProperty, new Thickness(0)));
            Resources.Add(typeof(Paragraph), style);

            DataObject.AddPastingHandler(this, DataObjectPasting);
            TextChanged += PETextBox_TextChanged;

            //Paste is only allowed for text when the box is editable
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, null, CanPaste));

            // These commands should not be invoked by the user.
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
        }

        #endregion

        #region Public methods and properties 

        public string EquationText
        {
            get
            {
                // An empty string is returned when the document has no insertion positions to
                // bound a range.
                if (TryGetDocumentTextRange(this.Document, out TextRange range))
                {
                    return range.Text;
                }
                return string.Empty;
            }
            set
            {
                // Null is treated as empty. An existing range is replaced wholesale; otherwise the
                // text is appended to the first paragraph, or a new paragraph is added when the
                // first block is not a paragraph or there are no blocks.
                var newText = value ?? string.Empty;

                if (TryGetDocumentTextRange(this.Document, out TextRange range))
                {
                    range.Text = newText;
                    return;
                }

                if (this.Document.Blocks.FirstBlock is Paragraph p)
                {
                    p.Inlines.Add(newText);
                    return;
                }

                this.Document.Blocks.Add(new Paragraph(new Run(newText)));
            }
        }

        public string SelectedText
        {
            get
            {
                if (Selection != null)
                {
                    return Selection.Text;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Finds the range adjacent to <paramref name="start"/> in the given direction whose text equals
        /// <paramref name="text"/>. Carriage returns in the text are not counted as document offsets.
        /// Returns null if no such range exists.
        /// </summary>
        public static TextRange FindAdjacentTextRangeWithText(string text, TextPointer start, LogicalDirection direction)
        {
            if (start == null)
            {
                throw new ArgumentNullException(nameof(start));
            }

            // Backward searches use negative offsets, so end lands before start.
            int directionSign = (direction == LogicalDirection.Forward) ? +1 : -1;

            int textLength = text.Length;

            // '\r' is not counted as a document offset, so "x\r\ny" (length 4) starts with an
            // offset of 3 symbols.
            int textOffset = textLength - text.Count(c => c == '\r');

            TextPointer end = start.GetPositionAtOffset(directionSign * textOffset);
            if (end == null)
            {
                return null;
            }

            TextRange currentRange = new TextRange(start, end);

            string rangeText = currentRange.Text;

            // The range's text can come out shorter than the target, because offsets also pass
            // over element boundaries; end is pushed further by the shortfall until the text is at
            // least as long or the document runs out.
            while (rangeText.Length < textLength)
            {
                int missingLength = textLength - rangeText.Length;

                string missingText = text.Substring(rangeText.Length);

                // Shortfall minus its '\r' characters: with rangeText "x" and text "x\r\ny",
                // missingText is "\r\ny", so 3 - 1 = 2 more symbols.
                int missingMeaningfulTextLength = missingLength - missingText.Count(c => c == '\r');
                // Helps us avoid an infinite loop.
                if (missingMeaningfulTextLength == 0)
                {
                    missingMeaningfulTextLength = 1;
                }

                end = end.GetPositionAtOffset(directionSign * missingMeaningfulTextLength);
                if (end == null)
                {
                    // Running past the document's edge stops extending; the comparison below then
                    // judges the longest range reached.
                    break;
                }

                currentRange = new TextRange(start, end);

                rangeText = currentRange.Text;
            }

            // Only an exact ordinal match returns the range; a range that overshot or differs
            // gives null.
            return string.Equals(text, rangeText, StringComparison.Ordinal) ? currentRange : null;
        }

        public static bool TryGetDocumentTextRange(System.Windows.Documents.FlowDocument flowDocument, out TextRange range)
        {
            // Insertion positions skip the structural symbols at the document's edges, so the
            // range covers only editable content; if either edge has none, the result is false
            // with a null range.
            TextPointer pointer1 = flowDocument.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
            if (pointer1 != null)
            {
                TextPointer pointer2 = flowDocument.ContentEnd.GetNextInsertionPosition(LogicalDirection.Backward);
                if (pointer2 != null)
                {
                    range = new TextRange(pointer1, pointer2);
                    return true;
                }
            }
            range = null;
            return false;
        }

        /// <summary>
        /// The range runs from the document's first insertion position to the pointer (Backward) or
        /// from the pointer to the last insertion position (Forward); a null pointer or a missing
        /// position gives false and a null range.
        /// </summary>
        public static bool TryGetTextRangeFromPointer(TextPointer pointer, LogicalDirection direction, out TextRange range)
        {
            if (pointer != null)
            {
                if (direction == LogicalDirection.Backward)
                {
                    TextPointer pointer1 = pointer.DocumentStart.GetNextInsertionPosition(LogicalDirection.Forward);
                    if (pointer1 != null)
                    {
                        range = new TextRange(pointer1, pointer);
                        return true;
                    }
                }
                else
                {
                    TextPointer pointer2 = pointer.DocumentEnd.GetNextInsertionPosition(LogicalDirection.Backward);
                    if (pointer2 != null)
                    {
                        range = new TextRange(pointer, pointer2);
                        return true;
                    }
                }
            }
            range = null;
            return false;
        }

        public void ClearUndoBuffer()
        {
            // Setting UndoLimit clears the undo history, so dropping it to 0 and restoring it
            // empties the history; a limit of 0 keeps no history already, so nothing is done.
            var limit = UndoLimit;
            if (limit != 0)
            {
                UndoLimit = 0;
                UndoLimit = limit;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles pasting in the string that we extract
        /// </summary>
        private void DataObjectPasting(object sender, DataObjectPastingEventArgs e)
        {
            var text = string.Empty;

            // Peek at the string to paste
            var dataObject = e.DataObject;

            // Enabled for this paste so pasted line breaks can be inserted; the flag has the next
            // TextChanged turn it back off.
            if (!AcceptsReturn)
            {
                AcceptsReturn = true;
                _unsetAcceptsReturnOnTextChanged = true;
            }
            // Formats are tried in the order StringFormat, UnicodeText, Text, and the first
            // present one is used; a payload that is not a string gives null.
            if (dataObject.GetDataPresent(DataFormats.StringFormat))
            {
                text = dataObject.GetData(DataFormats.StringFormat) as string;
            }
            else if (dataObject.GetDataPresent(DataFormats.UnicodeText))
            {
                text = dataObject.GetData(DataFormats.UnicodeText) as string;
            }
            else if (dataObject.GetDataPresent(DataFormats.Text))
            {
                text = dataObject.GetData(DataFormats.Text) as string;
            }
            
            // Replacing the data object with a UnicodeText-only one drops any rich formatting from
            // the source; with no text to paste, the paste command is cancelled.
            if (!string.IsNullOrEmpty(text))
            {
                // Set the paste pay load to the string.
                DataObject d = new DataObject(DataFormats.UnicodeText, text);
                e.DataObject = d;
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Handle text change
        /// </summary>
        private void PETextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_unsetAcceptsReturnOnTextChanged)
            {
                this.AcceptsReturn = false;
                _unsetAcceptsReturnOnTextChanged = false;
            }
        }
        
        //Paste is only allowed for text when the box is editable
        private void CanPaste(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks the clipboard itself, not the DataObject that the pasting handler later
            // inspects.
            e.CanExecute = (!IsReadOnly && Clipboard.ContainsText());
            e.Handled = true;
        }

        /// <summary>
        /// Simple hack to prevent horizontal scrollbars when text doesn't wrap.
        /// </summary>
        private void PETextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The vertical scrollbar's width is kept free, e.g. a 300-wide control with a 17-wide
            // scrollbar gives a page width of 283; zero or negative results leave PageWidth
            // unchanged.
            double pageWidth = e.NewSize.Width - SystemParameters.VerticalScrollBarWidth;
            if (pageWidth > 0)
            {
                this.Document.PageWidth = pageWidth;
            }
        }

        /// <summary>
        /// Make unwanted commands to do nothing.
        /// </summary>
        /// <param name="command"></param>
        private void DisableCommand(ICommand command)
        {
            // The binding has no Executed handler, and its CanExecute always reports false and
            // marks the event handled, so the command stays unavailable in this box.
            this.CommandBindings.Add(new CommandBinding(command, null, CannotExecuteDisabledCommand));
        }

        private void CannotExecuteDisabledCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        #endregion Private methods
    }
}
