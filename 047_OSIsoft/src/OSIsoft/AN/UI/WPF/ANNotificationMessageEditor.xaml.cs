/*
 * Hosts a rich text editor for a notification message stored as serialized FlowDocument text, in
 * which inline content and link elements are embedded and refreshed from their data. Setting
 * MessageConfiguration parses the text into the editor, collects the embedded content consumers,
 * refreshes them and clears the undo history; reading it returns the loaded string unchanged until
 * the first edit, then a fresh serialization. Text edits, inline content change events and inserts
 * from drops or calls all go through DocumentChanged, which sets a flag; a one-second idle timer
 * then re-scans and refreshes the consumers and raises Modified. Formatting commands read and
 * write selection properties through helpers that also reach the embedded inline content and
 * convert font sizes between points and WPF units.
 */
namespace OSIsoft.AN.UI.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using OSIsoft.AF;
    using OSIsoft.AN.Notification;
    using OSIsoft.AN.Notification.Content;
    using OSIsoft.AN.UI;
    using OSIsoft.PINotifications.Formatting;

    /// <summary>
    /// Interaction logic for ANNotificationMessageEditor.xaml
    /// </summary>
    public sealed partial class ANNotificationMessageEditor : ANFormatUIBase
    {
        /// <summary>
        /// Font size bounds in points, used by the increase and decrease commands before a size is
        /// converted to WPF units.
        /// </summary>
        internal const double MinFontSize = 0.001;
        internal const double MaxFontSize = 35791.0;

        /// <summary>
        /// Converts a point size to WPF device-independent units (96 per inch versus 72 per inch),
        /// so 12 points becomes 16.
        /// </summary>
        private const double PixelToPointConversionFactor = 96 / 72.0;
        /// <summary>
        /// Inverse of the factor above, so a WPF size of 16 reads back as 12 points.
        /// </summary>
        private const double PointToPixelConversionFactor = 72 / 96.0;
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared frozen decoration collections used by the underline toggle; freezing makes each
        /// instance immutable, so every editor can reuse it.
        /// </summary>
        private static readonly TextDecorationCollection _noDecorations;
        private static readonly TextDecorationCollection _underlineDecorations;
        /// <summary>
        /// Page width written into the document when wrapping is off; UpdateViewer also treats this
        /// exact value as the marker that wrapping was disabled.
        /// </summary>
        private const double _NoTextWrappingPageWidth = 1000000.0;
        /// <summary>
        /// Holds the last string given to MessageConfiguration until the first edit, when
        /// DocumentChanged nulls it; while it is set, the getter returns it unchanged.
        /// </summary>
        private string _originalMessageConfigurationOrNullIfTextHasChanged;
        private FlowDocument _document;
        private bool _allowTextWrapping = true;
        /// <summary>
        /// Set while the document is being swapped or consumers refreshed, so Editor_TextChanged
        /// ignores those edits and the refresh does not re-enter itself.
        /// </summary>
        private bool _isInitializing;
        /// <summary>
        /// Embedded elements that implement IANInlineContentConsumer and are refreshed together; a
        /// HashSet, so re-adding an element already found is a no-op.
        /// </summary>
        private HashSet<TextElement> _contentConsumers = new HashSet<TextElement>();
        private DispatcherTimer _modificationTimer;
        /// <summary>
        /// Set by DocumentChanged and cleared by the timer tick, so bursts of edits within one
        /// second lead to a single re-scan and Modified event.
        /// </summary>
        private bool _changeSinceLastTick;

        static ANNotificationMessageEditor()
        {
            // Both collections are built once per process; the underline one holds only the
            // standard underline decoration.
            _noDecorations = new TextDecorationCollection();
            _noDecorations.Freeze();

            _underlineDecorations = new TextDecorationCollection();
            _underlineDecorations.Add(TextDecorations.Underline);
            _underlineDecorations.Freeze();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANNotificationMessageEditor"/> class.
        /// </summary>
        public ANNotificationMessageEditor()
        {
            this.InitializeComponent();
            // Passing true registers for drag events even after the inner editor has marked them
            // handled, so these handlers still decide the effect and perform the insert.
            _editor.AddHandler(FrameworkElement.DropEvent, new DragEventHandler(this.Editor_Drop), true);
            _editor.AddHandler(FrameworkElement.DragOverEvent, new DragEventHandler(this.Editor_DragOver), true);
            _editor.PreviewPropertyAppliedToRange += _editor_PreviewPropertyAppliedToRange;
            _editor.TextChanged += this.Editor_TextChanged;
            // Font commands route through local handlers so that formatting also reaches embedded
            // inline content and font sizes are converted in points.
            _editor.CommandBindings.Add(new CommandBinding(ContentCommands.InsertContent, this.OnInsertContent, this.CanInsertContent));
            _editor.CommandBindings.Add(new CommandBinding(EditingCommands.ToggleBold, this.OnToggleBold, this.CanExecuteEditingCommand));
            _editor.CommandBindings.Add(new CommandBinding(EditingCommands.ToggleItalic, this.OnToggleItalic, this.CanExecuteEditingCommand));
            _editor.CommandBindings.Add(new CommandBinding(EditingCommands.ToggleUnderline, this.OnToggleUnderline, this.CanExecuteEditingCommand));
            _editor.CommandBindings.Add(new CommandBinding(EditingCommands.IncreaseFontSize, this.OnIncreaseFontSize, this.CanExecuteEditingCommand));
            _editor.CommandBindings.Add(new CommandBinding(EditingCommands.DecreaseFontSize, this.OnDecreaseFontSize, this.CanExecuteEditingCommand));
            _editor.KeyDown += this.Editor_KeyDown;

            // Inline content elements raise this routed event when their data changes; bubbling up
            // to this control, it counts as a document edit.
            this.AddHandler(ANInlineContent.ContentChangedEvent, new RoutedEventHandler(this.HandleContentChanged));

            // Ticks once a second at ContextIdle priority; it runs only while the control is
            // loaded, so an unloaded editor does no background refresh.
            _modificationTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.ContextIdle, new EventHandler(this.DispatcherTimer_Tick), this.Dispatcher);
            this.Loaded += (s, e) => _modificationTimer.Start();
            this.Unloaded += (s, e) => _modificationTimer.Stop();
        }

        /// <summary>
        /// The event handler for handling the preview of add content
        /// </summary>
        public event EventHandler<ANContentEventArgs> PreviewAddContent;

        /// <summary>
        /// Occurs when the document is modified.
        /// </summary>
        public event EventHandler<EventArgs> Modified;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public override bool IsReadOnly
        {
            get
            {
                return _editor.IsReadOnly;
            }

            set
            {
                _editor.IsReadOnly = value;
                // Read-only mode shows a light hatched background and sets UndoLimit to zero,
                // which also discards any stored undo history.
                if (value)
                {
                    // An 8 by 8 tile holding one gray diagonal from bottom-left to top-right,
                    // repeated across the editor at 30 percent opacity.
                    var brush = new VisualBrush();
                    brush.TileMode = TileMode.Tile;
                    brush.Viewport = new Rect { Height = 8, Width = 8 };
                    brush.ViewportUnits = BrushMappingMode.Absolute;
                    brush.Viewbox = new Rect { Height = 8, Width = 8 };
                    brush.ViewboxUnits = BrushMappingMode.Absolute;
                    var visual = new Border { Background = Brushes.Transparent };
                    var path = new System.Windows.Shapes.Path();
                    path.Data = System.Windows.Media.Geometry.Parse("M 0 8 L 8 0");
                    path.Stroke = Brushes.DarkGray;
                    visual.Child = path;
                    brush.Visual = visual;
                    brush.Opacity = 0.3;
                    
                    _editor.Background = brush;
                    _editor.UndoLimit = 0;
                }
                else
                {
                    _editor.Background = Brushes.White;
                    // An UndoLimit of -1 means undo history is unbounded.
                    _editor.UndoLimit = -1;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can perform the undo operation.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can undo; otherwise, <c>false</c>.
        /// </value>
        public bool CanUndo
        {
            get
            {
                return _editor.CanUndo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can perform the redo operation.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can redo; otherwise, <c>false</c>.
        /// </value>
        public bool CanRedo
        {
            get
            {
                return _editor.CanRedo;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text wrapping is enabled or not.
        /// </summary>
        public bool AllowTextWrapping
        {
            get
            {
                return _allowTextWrapping;
            }

            set
            {
                if (_allowTextWrapping != value)
                {
                    _allowTextWrapping = value;
                    // The horizontal scroll bar is hidden whether wrapping is turned on or off;
                    // UpdateViewer then sets or clears the no-wrap page width.
                    _editor.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    this.UpdateViewer();
                }
            }
        }

        /// <summary>
        /// Gets or sets the message configuration of message model being used for viewer.
        /// </summary>
        public string MessageConfiguration
        {
            get
            {
                // Until the first edit, the exact string that was set is returned, even if it
                // failed to parse, so unedited input is never reformatted.
                if (_originalMessageConfigurationOrNullIfTextHasChanged != null)
                {
                    return _originalMessageConfigurationOrNullIfTextHasChanged;
                }
                else if (_document != null)
                {
                    // Round-trips the live document to get a separate copy, so clearing the
                    // no-wrap page width here leaves the width the editor is showing untouched.
                    var doc = XamlFixups.Parse(XamlFixups.Save(_document)) as FlowDocument;
                    if (doc != null && !AllowTextWrapping)
                    {
                        // NaN removes the internal no-wrap marker width from the saved text; the
                        // live document keeps it.
                        doc.PageWidth = Double.NaN;
                    }

                    if (doc != null)
                    {
                        return XamlFixups.Save(doc);
                    }
                }

                return null;
            }

            set
            {
                // Consumers from the previous document are dropped before a new one is loaded;
                // LocateContentConsumers repopulates the set below.
                _contentConsumers.Clear();

                if (value != null)
                {
                    try
                    {
                        _document = XamlFixups.Parse(value) as FlowDocument;
                        this.Border_1.BorderThickness = new Thickness(0);
                        this.Border_1.ToolTip = null;
                    }
                    catch (Exception e)
                    {
                        // On a parse error the border gets a one-unit outline and a tooltip as an
                        // error mark, and the editor falls back to an empty document;
                        // DocumentChanged removes the mark on the next edit.
                        this.Border_1.BorderThickness = new Thickness(1);
                        this.Border_1.ToolTip = LocalizedResources.E_ContentLoadingError;
                        _Logger.Warn(e, "Error parsing message configuration");
                        _document = null;
                    }
                }
                else
                {
                    _document = null;
                }

                // Order matters: UpdateViewer guarantees a non-null document before
                // LocateContentConsumers walks it, and the undo buffer is cleared only after the
                // refresh so loading cannot be undone.
                this.UpdateViewer();
                this.LocateContentConsumers();
                this.UpdateInlineContentConsumers();
                this.ClearUndoBuffer();

                // Assigned last so that any DocumentChanged call raised while loading does not
                // leave the field null; the getter then returns this value until a real edit.
                _originalMessageConfigurationOrNullIfTextHasChanged = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [accepts rich text].
        /// </summary>
        public bool AcceptsRichText
        {
            get
            {
                return _editor.AcceptsRichText;
            }

            set
            {
                _editor.AcceptsRichText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [accepts return].
        /// </summary>
        public bool AcceptsReturn
        {
            get
            {
                return _editor.AcceptsReturn;
            }

            set
            {
                _editor.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [accepts tab].
        /// </summary>
        public bool AcceptsTab
        {
            get
            {
                return _editor.AcceptsTab;
            }

            set
            {
                _editor.AcceptsTab = value;
            }
        }

        /// <summary>
        /// Gets or sets the tool bar.
        /// </summary>
        /// <value>
        /// The tool bar.
        /// </value>
        public RichTextEditToolBarTray ToolBar
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the rich text editor control.
        /// </summary>
        internal TextEditorControl Editor
        {
            get
            {
                return _editor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether current selection is italic, or null if nothing is selected.
        /// </summary>
        internal bool? IsItalic
        {
            get
            {
                // GetSelectionPropertyValue returns DependencyProperty.UnsetValue when the
                // selection mixes values, which is not a FontStyle, so a mixed selection reads as
                // null.
                object prop = this.GetSelectionPropertyValue(TextElement.FontStyleProperty);
                if (prop is FontStyle)
                {
                    return (FontStyle)prop == FontStyles.Italic;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether current selection is bold, or null if nothing is selected.
        /// </summary>
        internal bool? IsBold
        {
            get
            {
                object prop = this.GetSelectionPropertyValue(TextElement.FontWeightProperty);
                if (prop is FontWeight)
                {
                    // Compares OpenType weights, so SemiBold (600) counts as not bold while Bold
                    // (700) and ExtraBold (800) count as bold.
                    return ((FontWeight)prop).ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether current selection is underlined, or null if nothing is selected.
        /// </summary>
        internal bool? IsUnderlined
        {
            get
            {
                object prop = this.GetSelectionPropertyValue(Inline.TextDecorationsProperty);
                if (prop is TextDecorationCollection)
                {
                    // Any underline in the collection makes the selection count as underlined,
                    // even if other decorations are present too.
                    foreach (var decoration in prop as TextDecorationCollection)
                    {
                        if (decoration.Location == TextDecorationLocation.Underline)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Inserts the content at current position.
        /// </summary>
        /// <param name="contentData">The content data.</param>
        public void InsertContentAtCurrentPosition(ContentData contentData)
        {
            this.InsertContent(contentData);
        }

        /// <summary>
        /// Sets a property value to the selected text.
        /// </summary>
        /// <param name="dp">Property dependency object.</param>
        /// <param name="value">Property value.</param>
        public void SetSelectionPropertyValue(DependencyProperty dp, object value)
        {
            // Read-only editors ignore formatting requests quietly rather than throwing.
            if (_editor.IsReadOnly)
            {
                return;
            }

            TextSelection selection = _editor.Selection;

            if (dp == TextElement.FontSizeProperty && value is double)
            {
                // Callers pass font sizes in points; the value is converted to WPF units and
                // rounded, so 13 points becomes 17.33.
                value = Math.Round((double)value * PixelToPointConversionFactor, 2);
            }

            if (selection != null && !selection.IsEmpty)
            {
                // Embedded inline content needs the value set on the element directly; only when
                // the selection contains such elements is the custom path below taken.
                var selectedInlinesContentArray = selection.GetTopLevelItemsInRange<ANInlineContent>();
                if (selectedInlinesContentArray.Count > 0)
                {
                    // The change block groups all the per-element changes into one undo unit.
                    using (_editor.DeclareChangeBlock())
                    {
                        foreach (ANInlineContent c in selectedInlinesContentArray)
                        {
                            c.SetValue(dp, value);
                        }

                        var firstRow = selection.Start.GetParentInstance<TableRow>();
                        var lastRow = selection.End.GetParentInstance<TableRow>();
                        if (firstRow != null && lastRow != null && firstRow != lastRow)
                        {
                            // Text selection is spanning multiple rows in a table, apply directly.
                            selection.ApplyPropertyValue(dp, value);
                            return;
                        }

                        // Each top-level run that the selection covers only in part gets a range
                        // clipped to the selection, so text outside it keeps its formatting; runs
                        // fully inside get the value set on the run itself.
                        var runs = selection.GetTopLevelItemsInRange<Run>();
                        foreach (var run in runs)
                        {
                            TextPointer start = null;
                            TextPointer end = null;
                            if (!selection.Contains(run.ElementStart))
                            {
                                start = selection.Start;
                            }

                            if (!selection.Contains(run.ElementEnd))
                            {
                                end = selection.End;
                            }

                            if (start == null || end == null)
                            {
                                if (start != null || end != null)
                                {
                                    var textRange = new TextRange(start ?? run.ElementStart, end ?? run.ElementEnd);
                                    textRange.ApplyPropertyValue(dp, value);
                                }
                                else
                                {
                                    run.SetValue(dp, value);
                                }
                            }
                        }

                        // Returning here skips the general apply at the end, since the inline
                        // content and the runs have already been handled one by one.
                        return;
                    }
                }
            }

            // Reached for selections without inline content, including an empty selection, where
            // the value applies at the caret.
            selection.ApplyPropertyValue(dp, value);
        }

        /// <summary>
        /// Gets a property value for the selected text.
        /// </summary>
        /// <param name="dp">Property dependency object.</param>
        /// <returns>Property value.</returns>
        public object GetSelectionPropertyValue(DependencyProperty dp)
        {
            // Reads the current selection of the editor; see the static overload for how mixed
            // values are detected.
            return GetSelectionPropertyValue(dp, _editor.Selection);
        }

        /// <summary>
        /// This method should be called when the document is modified.
        /// </summary>
        public void DocumentChanged()
        {
            // Only the first edit after a load clears the stored original and raises Modified at
            // once; later edits only set the flag for the timer.
            if (_originalMessageConfigurationOrNullIfTextHasChanged != null)
            {
                _originalMessageConfigurationOrNullIfTextHasChanged = null;
                this.OnModified();
            }

            _changeSinceLastTick = true;
            // Any edit removes the parse-error outline and tooltip set by the MessageConfiguration
            // setter.
            this.Border_1.BorderThickness = new Thickness(0);
            this.Border_1.ToolTip = null;
        }

        /// <summary>
        /// Refreshes the displayed value of this object.
        /// </summary>
        /// <param name="contentID">The new content id.</param>
        /// <param name="oldContentID">The old content id.</param>
        /// <param name="changeAction">The change action.</param>
        protected override void ContentUpdated(Guid contentID, Guid oldContentID, AFChangeAction changeAction)
        {
            // Content data changed outside the editor, so every tracked consumer is refreshed.
            this.UpdateInlineContentConsumers();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "textRange text is only needed for property retrieval")]
        private static object GetSelectionPropertyValue(DependencyProperty dp, TextRange selection)
        {
            if (selection != null && !selection.IsEmpty)
            {
                object val = null;
                int startColumn;
                int endColumn;

                var cells = TextEditorControl.GetTableCellsInRange(selection, out startColumn, out endColumn);
                // A selection across several table cells is evaluated cell by cell by recursion,
                // each cell's whole content being one range.
                if (cells != null && cells.Count > 1)
                {
                    foreach (TableCell cell in cells)
                    {
                        var textRange = new TextRange(cell.ElementStart, cell.ElementEnd);
                        if (UpdatePropertyValueAndCheckIfDone(ANNotificationMessageEditor.GetSelectionPropertyValue(dp, textRange), ref val))
                        {
                            return val;
                        }
                    }
                }
                else
                {
                    var runs = selection.GetTopLevelItemsInRange<Run>();
                    foreach (var run in runs)
                    {
                        TextPointer start = null;
                        TextPointer end = null;
                        // A run starting before the selection or ending after it is clipped to the
                        // selection; a run wholly inside is read directly from the element.
                        if (run.ElementStart.CompareTo(selection.Start) < 0)
                        {
                            start = selection.Start;
                        }

                        if (run.ElementEnd.CompareTo(selection.End) > 0)
                        {
                            end = selection.End;
                        }

                        if (start == null || end == null)
                        {
                            if (start != null || end != null)
                            {
                                var textRange = new TextRange(start ?? run.ElementStart, end ?? run.ElementEnd);
                                // Empty clipped ranges are skipped so a selection edge touching a
                                // run boundary does not add that run's value.
                                if (!textRange.IsEmpty && UpdatePropertyValueAndCheckIfDone(textRange.GetPropertyValue(dp), ref val))
                                {
                                    return val;
                                }
                            }
                            else
                            {
                                if (UpdatePropertyValueAndCheckIfDone(run.GetValue(dp), ref val))
                                {
                                    return val;
                                }
                            }
                        }
                    }
                }

                // Inlines
                var selectedInlinesContentArray = selection.GetTopLevelItemsInRange<ANInlineContent>();
                foreach (ANInlineContent content in selectedInlinesContentArray)
                {
                    if (UpdatePropertyValueAndCheckIfDone(content.GetValue(dp), ref val))
                    {
                        return val;
                    }
                }

                // When no part gave a value, the framework's own reading of the range is used.
                return val ?? selection.GetPropertyValue(dp);
            }

            // For an empty selection the framework reports the value at the caret.
            return selection.GetPropertyValue(dp);
        }

        /// <summary>
        /// Folds one value into the running result and returns true when the answer is settled. An
        /// unset new value, or one that differs from the stored value, sets the result to
        /// UnsetValue and stops; the first non-null value is simply stored.
        /// </summary>
        private static bool UpdatePropertyValueAndCheckIfDone(object newValue, ref object currentValue)
        {
            if (newValue == DependencyProperty.UnsetValue)
            {
                currentValue = DependencyProperty.UnsetValue;
                return true;
            }

            if (currentValue == null)
            {
                currentValue = newValue;
                return false;
            }

            // Check if two values are the same.
            bool isEqual = false;
            var collection = newValue as TextDecorationCollection;

            if (collection != null)
            {
                var collection2 = currentValue as TextDecorationCollection;
                // Decoration collections are compared by count and membership, ignoring order;
                // different instances holding the same decorations count as equal.
                if (collection2 != null && collection2.Count == collection.Count)
                {
                    isEqual = true;
                    foreach (var decoration in collection)
                    {
                        if (!collection2.Contains(decoration))
                        {
                            isEqual = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Other values use Equals, so a null new value against a stored value counts as
                // different.
                isEqual = currentValue.Equals(newValue);
            }

            if (!isEqual)
            {
                currentValue = DependencyProperty.UnsetValue;
                return true;
            }

            return false;
        }

        private void OnModified()
        {
            this.Modified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With both left Shift and left Ctrl held: F8 opens a window listing each context position
        /// in the selection with its offset, the text since the previous position with slashes
        /// doubled, the parent element and the paragraph start offset; F9 or F11 opens a window
        /// showing the serialized document.
        /// </summary>
        private void ForDebug(Key key)
        {
            var printCursor = key == Key.F8;
            var printParagraph = key == Key.F9;
            var printXaml = key == Key.F11;

            if (printCursor)
            {
                var textBox = new TextBox
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                };
                var w = new Window { Content = textBox };
                var s = new StringBuilder();

                TextPointer prevPointer = null;
                // Walks context positions forward until the selection end, stopping if either
                // pointer is null.
                for (TextPointer position = _editor.Selection.Start, end = _editor.Selection.End; position != null && end != null && position.CompareTo(end) <= 0; position = position.GetNextContextPosition(LogicalDirection.Forward))
                {
                    var symbol = string.Empty;
                    if (prevPointer != null && position != null)
                    {
                        var range = new TextRange(prevPointer, position);
                        symbol = range.Text.Replace("/", "//");
                    }

                    var offset = this.GetTotalOffset(position);
                    s.AppendFormat("{0,-6}", offset.ToString());
                    s.AppendFormat("{0,-10}", symbol);
                    s.AppendFormat("{0,-60}", position.Parent.ToString());
                    s.AppendFormat("{0,-10}", position.Paragraph != null ? this.GetTotalOffset(position.Paragraph.ElementStart).ToString() : "null");
                    s.Append(Environment.NewLine);
                    prevPointer = position;
                }

                textBox.Text = s.ToString();

                w.Show();
            }
            else if (printParagraph || printXaml)
            {
                var textBox = new TextBox
                {
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                };
                var w = new Window();
                w.Content = textBox;

                var text = XamlFixups.Save(_document);
                textBox.Text = text;

                w.Show();
            }
        }

        /// <summary>
        /// Offset of a pointer counted from the start of the first block, or -1 when the document
        /// has no blocks.
        /// </summary>
        private int GetTotalOffset(TextPointer pointer)
        {
            if (_editor.Document.Blocks.Count > 0)
            {
                return _editor.Document.Blocks.FirstBlock.ElementStart.GetOffsetToPosition(pointer);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Puts the current document into the editor, creating an empty one when none was loaded,
        /// and sets its page width to match AllowTextWrapping.
        /// </summary>
        private void UpdateViewer()
        {
            try
            {
                // Setting the editor's document raises TextChanged; the flag keeps that from
                // counting as a user edit.
                _isInitializing = true;

                if (_document != null)
                {
                    _editor.Document = _document;
                }
                else
                {
                    _editor.Document = new FlowDocument();
                    _document = _editor.Document;
                }

                // With wrapping on, the marker width is replaced by NaN so the page follows the
                // control width; with wrapping off any other width, NaN included, becomes the
                // marker width.
                if (this.AllowTextWrapping && _document.PageWidth == _NoTextWrappingPageWidth)
                {
                    _document.PageWidth = Double.NaN;
                }
                else if (!this.AllowTextWrapping && _document.PageWidth != _NoTextWrappingPageWidth)
                {
                    _document.PageWidth = ANNotificationMessageEditor._NoTextWrappingPageWidth;
                }
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Setting UndoLimit to zero discards the stored undo history, and the old limit is
        /// restored right after; when the limit is already zero there is nothing to clear.
        /// </summary>
        private void ClearUndoBuffer()
        {
            int undoLimit = _editor.UndoLimit;
            if (undoLimit != 0)
            {
                _editor.UndoLimit = 0;
                _editor.UndoLimit = undoLimit;
            }
        }

        private void InsertContent(ContentData contentData)
        {
            if (_editor.IsReadOnly)
            {
                return;
            }

            // A PreviewAddContent handler can cancel the insert by marking the args Handled.
            var previewEventHandler = this.PreviewAddContent;
            if (previewEventHandler != null)
            {
                var args = new ANContentEventArgs { ContentData = contentData };
                previewEventHandler(this, args);
                if (args.Handled)
                {
                    return;
                }
            }

            Inline insertedRun;
            // The change block makes deleting the selection and inserting the element a single
            // undo unit.
            using (_editor.DeclareChangeBlock())
            {
                if (_editor.Selection != null && !_editor.Selection.IsEmpty)
                {
                    // Selected text is deleted first, so the inserted content replaces it.
                    _editor.Selection.Text = string.Empty;
                }

                if (!contentData.IsLinkType)
                {
                    // The element is created at the nearest insertion position before the caret
                    // and added to the consumer set at once, so later refreshes include it without
                    // a re-scan.
                    ANInlineContent c = new ANInlineContent(contentData.Id, contentData.Property, _editor.CaretPosition.GetInsertionPosition(LogicalDirection.Backward));
                    _contentConsumers.Add(c);
                    c.UpdateContents(contentData, true, false);
                    c.OnInsert();
                    insertedRun = c;
                }
                else
                {
                    var c = new ANLinkInlineContent(contentData.LinkData, _editor.CaretPosition.GetInsertionPosition(LogicalDirection.Backward));
                    _contentConsumers.Add(c);
                    c.UpdateContents(contentData, true, false, false);
                    insertedRun = c;
                }
            }

            // Moves the caret past the new element so typing continues after it rather than inside
            // it.
            _editor.CaretPosition = insertedRun.ElementEnd.GetNextContextPosition(LogicalDirection.Forward);
        }

        private void UpdateInlineContentConsumers()
        {
            // Prevents re-entry when a refresh itself changes the document, and skips refreshes
            // while UpdateViewer is loading a document.
            if (_isInitializing)
            {
                return;
            }

            try
            {
                _isInitializing = true;
                using (_editor.DeclareChangeBlock())
                {
                    // Every tracked consumer is refreshed with the current read-only state inside
                    // one change block, so the refresh forms a single undo unit.
                    foreach (var contentConsumer in _contentConsumers.OfType<IANInlineContentConsumer>())
                    {
                        contentConsumer.Refresh(_editor.IsReadOnly);
                    }
                }
            }
            finally
            {
                _isInitializing = false;
            }
        }

        private void LocateContentConsumers()
        {
            // Adds every element in the document that implements IANInlineContentConsumer to the
            // set; elements already tracked stay single because it is a HashSet.
            _document.AppendItemsInFlowDocument(element => element is IANInlineContentConsumer, _contentConsumers);
        }

        private void OnToggleBold(object sender, ExecutedRoutedEventArgs e)
        {
            // Only a fully bold selection is made normal; a mixed selection, where IsBold is null,
            // becomes bold.
            if (IsBold == true)
            {
                this.SetSelectionPropertyValue(TextElement.FontWeightProperty, FontWeights.Normal);
            }
            else
            {
                this.SetSelectionPropertyValue(TextElement.FontWeightProperty, FontWeights.Bold);
            }

            e.Handled = true;
        }

        private void OnToggleItalic(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsItalic == true)
            {
                this.SetSelectionPropertyValue(TextElement.FontStyleProperty, FontStyles.Normal);
            }
            else
            {
                this.SetSelectionPropertyValue(TextElement.FontStyleProperty, FontStyles.Italic);
            }

            e.Handled = true;
        }

        private void OnToggleUnderline(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsUnderlined == true)
            {
                // Removing the underline applies an empty decoration collection rather than
                // clearing the property.
                this.SetSelectionPropertyValue(Inline.TextDecorationsProperty, _noDecorations);
            }
            else
            {
                this.SetSelectionPropertyValue(Inline.TextDecorationsProperty, _underlineDecorations);
            }

            e.Handled = true;
        }

        private void OnIncreaseFontSize(object sender, ExecutedRoutedEventArgs e)
        {
            // The current size comes back in WPF units and is taken to points for the step. For
            // example 16 becomes 12 points, then 13, which SetSelectionPropertyValue turns back
            // into 17.33 units.
            object currentSize = this.GetSelectionPropertyValue(TextElement.FontSizeProperty);
            if (currentSize is double)
            {
                var size = (double)currentSize;

                // Get in HTML rendering points.
                size = Math.Round(size * PointToPixelConversionFactor, 2);

                // Increment the size.
                size += 1;
                // A step that would pass the maximum is ignored, and the command stays unhandled.
                if (size <= MaxFontSize)
                {
                    this.SetSelectionPropertyValue(TextElement.FontSizeProperty, size);
                    e.Handled = true;
                }
            }
        }

        private void OnDecreaseFontSize(object sender, ExecutedRoutedEventArgs e)
        {
            object currentSize = this.GetSelectionPropertyValue(TextElement.FontSizeProperty);
            if (currentSize is double)
            {
                var size = (double)currentSize;

                // Get in HTML rendering points.
                size = Math.Round(size * PointToPixelConversionFactor, 2);

                // Decrement the size.
                size -= 1;
                // The size must stay above the minimum; at 1 point a step down gives 0, which is
                // rejected and leaves the command unhandled. A mixed selection, read as UnsetValue
                // rather than a double, changes nothing either.
                if (size > MinFontSize)
                {
                    this.SetSelectionPropertyValue(TextElement.FontSizeProperty, size);
                    e.Handled = true;
                }
            }
        }

        private void CanExecuteEditingCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Formatting commands are enabled only for an editable control that accepts rich text.
            e.CanExecute = !this.IsReadOnly && this.AcceptsRichText;
            e.Handled = true;
        }

        private void OnInsertContent(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CanInsertContent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Insert is enabled only when the command parameter carries content and a property.
            e.CanExecute = !this.IsReadOnly && e.Parameter is IANNotificationContentAndProperty;
            e.Handled = true;
        }

        // =================================================================
        // =                       EVENT HANDLERS                          =
        // =================================================================
        private void HandleContentChanged(object sender, EventArgs e)
        {
            // Content change events bubbling from inline elements are handled exactly like text
            // edits.
            this.DocumentChanged();
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Runs the heavier work at most once a second: the document is re-scanned for
            // consumers, all are refreshed, and Modified is raised once for however many edits
            // happened.
            if (_changeSinceLastTick)
            {
                this.LocateContentConsumers();
                this.UpdateInlineContentConsumers();
                this.OnModified();
                _changeSinceLastTick = false;
            }
        }

        private void Editor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits made while loading or refreshing, or before the document is loaded, are
            // ignored here.
            if (!_isInitializing && _editor.Document.IsLoaded)
            {
                if (e.Changes.Count > 0)
                {
                    // Merges all changes into one span from the lowest offset to the furthest
                    // offset plus added length. For example, 3 symbols added at offset 10 and 2
                    // added at offset 4 give start 4 and end 13.
                    int start = -1, end = -1;
                    foreach (var change in e.Changes.AsEnumerable())
                    {
                        if (start < 0)
                        {
                            start = change.Offset;
                        }
                        else
                        {
                            start = Math.Min(start, change.Offset);
                        }

                        var possibleEnd = change.Offset + change.AddedLength;
                        if (end < 0)
                        {
                            end = possibleEnd;
                        }
                        else
                        {
                            end = Math.Max(end, possibleEnd);
                        }
                    }

                    var tpStart = _document.ContentStart.GetPositionAtOffset(start);
                    if (tpStart != null)
                    {
                        var tpEnd = tpStart.GetPositionAtOffset(end - start);
                        var currentSelectionStart = tpStart;

                        if (tpEnd != null)
                        {
                            HashSet<TextElement> parents = new HashSet<TextElement>();
                            // Steps one symbol at a time across the span, collecting each inline
                            // content consumer that holds a position in it, so elements touched by
                            // the edit are tracked and refreshed now rather than waiting for the
                            // timer.
                            while (currentSelectionStart != null && currentSelectionStart.CompareTo(tpEnd) <= 0)
                            {
                                if (currentSelectionStart.Parent is IANInlineContentConsumer)
                                {
                                    var run = currentSelectionStart.Parent as TextElement;
                                    if (run != null)
                                    {
                                        parents.Add(run);
                                    }
                                }

                                currentSelectionStart = currentSelectionStart.GetPositionAtOffset(1, LogicalDirection.Forward);
                            }

                            foreach (var run in parents)
                            {
                                _contentConsumers.Add(run);
                                var p = run as IANInlineContentConsumer;
                                if (p != null)
                                {
                                    p.Refresh(_editor.IsReadOnly);
                                }
                            }
                        }
                    }
                }

                // Called even when the change list is empty, so any text change counts as a
                // document edit.
                this.DocumentChanged();
            }
        }

        private void _editor_PreviewPropertyAppliedToRange(object sender, DependencyPropertyAppliedEventArgs e)
        {
            // When the editor applies a property to a range, the same value is copied onto the
            // embedded inline content in that range so it follows formatting from the toolbar.
            if (sender is TextRange)
            {
                var run = sender as TextRange;
                var selectedInlinesContentArray = run.GetTopLevelItemsInRange<ANInlineContent>();
                if (selectedInlinesContentArray.Count > 0)
                {
                    foreach (var c in selectedInlinesContentArray)
                    {
                        c.SetValue(e.Property, e.NewValue);
                    }
                }
            }
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the left Shift and left Ctrl keys trigger the diagnostic windows.
            if (Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                this.ForDebug(e.Key);
            }
        }

        private void Editor_DragOver(object sender, DragEventArgs e)
        {
            // The event is always marked handled so the editor's default drag logic cannot
            // override the effect chosen here.
            e.Handled = true;

            if (this.IsReadOnly)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            ContentDataDragDropHelper helper = new ContentDataDragDropHelper(e.Data);
            // A list of content items and a single item both allow a copy drop; any other data is
            // refused.
            if (helper.HasContentDataList)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else if (helper.HasContentData)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private void Editor_Drop(object sender, DragEventArgs e)
        {
            // A list is preferred over a single item; other data is ignored but the drop is still
            // marked handled. Read-only state is checked inside InsertContent.
            var helper = new ContentDataDragDropHelper(e.Data);
            List<ContentData> list;
            ContentData contentData;
            if (helper.TryGetContentDataList(out list))
            {
                // Focus is taken first so the caret position used for insertion belongs to this
                // editor.
                _editor.Focus();
                this.InsertContent(list);
            }
            else if (helper.TryGetContentData(out contentData))
            {
                _editor.Focus();
                this.InsertContent(contentData);
            }

            e.Handled = true;
        }

        private void Editor_GotFocus(object sender, RoutedEventArgs e)
        {
            // Registers this editor with the shared toolbar on focus and unregisters it on loss of
            // focus, so toolbar commands target the focused editor.
            if (this.ToolBar != null)
            {
                this.ToolBar.SelectedEditor = this;
            }
        }

        private void Editor_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.ToolBar != null)
            {
                this.ToolBar.SelectedEditor = null;
            }
        }

        private void InsertContent(IList<ContentData> contentDataList)
        {
            foreach (ContentData contentData in contentDataList)
            {
                this.InsertContent(contentData);
                // After each item a space is typed at the caret and the caret moves past it, so
                // consecutive items are separated by single spaces.
                _editor.CaretPosition.InsertTextInRun(" ");
                _editor.CaretPosition = _editor.CaretPosition.GetNextContextPosition(LogicalDirection.Forward);
            }
        }
    }
}
