/*
 * Hosts a rich text box that edits a performance equation and keeps a tokenized view of it for the
 * editor's features. Every text change outside a change block runs the same sequence: features are
 * warned, the text is parsed, each token is mapped to its range in the document, the caret context
 * is rebuilt, and features are told the change is done. Features are kept in a list and always
 * called in the order they were added. Change blocks nest through a counter, and edits made inside
 * them are replayed once when the outermost block closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;
using OSIsoft.AN.PerformanceEquation.PEClasses;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// The WPF editor of a performance equation: a text box whose document is tokenized on every
    /// change, with syntax highlighting and auto completion as features, and a popup for the
    /// feature that has something to show.
    /// </summary>
    internal class PEEditor : UserControl, IPEEditor, IPEExpressionEditor
    {
        public static readonly Brush DefaultFunctionBrush = Brushes.Blue;
        public static readonly Brush DefaultInputBrush = Brushes.DarkCyan;
        public static readonly Brush DefaultOperatorBrush = Brushes.Black;
        public static readonly Brush DefaultCommentBrush = Brushes.Green;
        public static readonly Brush DefaultStringBrush = Brushes.Brown;

        public static readonly RoutedEvent EquationParsedEvent = EventManager.RegisterRoutedEvent(
            nameof(EquationParsed), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PEEditor));

        public static readonly RoutedEvent ConfigurationChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ConfigurationChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PEEditor));

        private readonly PETextBox _textBox = new PETextBox();
        /// <summary>
        /// StaysOpen false lets WPF close the popup when the user clicks outside it.
        /// </summary>
        private readonly Popup _popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };
        private readonly List<PETextBoxFeatureBase> _features = new List<PETextBoxFeatureBase>();
        private readonly ANPerformanceEquation _performanceEquation = new ANPerformanceEquation();
        private PEFunctionAvailabilityContext _functionAvailabilityContext;
        private IANTargetViewModel _target;
        /// <summary>
        /// Number of change blocks currently open; text and selection notifications are held back
        /// while it is above zero.
        /// </summary>
        private int _changeBlocks;
        /// <summary>
        /// Set when the text changed while a block was open, so that closing the outermost block
        /// can run the text-change sequence once.
        /// </summary>
        private bool _changedInBlock;

        public PEEditor()
            : this(PEFunctionAvailabilityContext.Default)
        {
        }

        public PEEditor(PEFunctionAvailabilityContext functionAvailabilityContext)
        {
            _functionAvailabilityContext = functionAvailabilityContext;
            // Anchors the popup to the text box, so with Bottom placement it opens just below the
            // editor.
            _popup.PlacementTarget = _textBox;
            Content = _textBox;
            CaretContext = PEEditorCaretContext.Empty;

            FunctionBrush = BrushFromResource(OSIsoft.AN.PerformanceEquation.Resources.N_SyntaxHighlightColor_BuiltInFunction, DefaultFunctionBrush);
            InputBrush = BrushFromResource(OSIsoft.AN.PerformanceEquation.Resources.N_SyntaxHighlightColor_InputVariable, DefaultInputBrush);
            OperatorBrush = BrushFromResource(OSIsoft.AN.PerformanceEquation.Resources.N_SyntaxHighlightColor_Operator, DefaultOperatorBrush);
            CommentBrush = BrushFromResource(OSIsoft.AN.PerformanceEquation.Resources.N_SyntaxHighlightColor_Comment, DefaultCommentBrush);
            StringBrush = BrushFromResource(OSIsoft.AN.PerformanceEquation.Resources.N_SyntaxHighlightColor_StringLiteral, DefaultStringBrush);

            // Order matters: UpdatePopups shows the element of the first feature that offers one,
            // so highlighting is asked before auto completion.
            AddFeature(new PEEditorSyntaxHighlighting());
            AddFeature(new PEEditorAutoComplete(functionAvailabilityContext));

            _textBox.TextChanged += (sender, e) => OnTextChanged();
            _textBox.SelectionChanged += (sender, e) => OnSelectionChanged();
            _textBox.PreviewKeyDown += (sender, e) => _features.ForEach(f => f.OnPreviewKeyDown(e));
        }

        public event RoutedEventHandler EquationParsed
        {
            add { AddHandler(EquationParsedEvent, value); }
            remove { RemoveHandler(EquationParsedEvent, value); }
        }

        public event RoutedEventHandler ConfigurationChanged
        {
            add { AddHandler(ConfigurationChangedEvent, value); }
            remove { RemoveHandler(ConfigurationChangedEvent, value); }
        }

        #region IPEEditor

        public bool AutomaticDocumentUpdatesPermitted => _changeBlocks == 0;

        public PETextBox TextBox => _textBox;

        public TokenizedDocument CurrentTokenizedDocument { get; private set; }

        public PEEditorCaretContext CaretContext { get; set; }

        public Brush FunctionBrush { get; }
        public Brush InputBrush { get; }
        public Brush OperatorBrush { get; }
        public Brush CommentBrush { get; }
        public Brush StringBrush { get; }

        /// <summary>
        /// Groups changes of the document: features hear of them once, when the block ends.
        /// </summary>
        public IDisposable DeclareChangeBlock(bool changesEquation)
        {
            _changeBlocks++;
            _textBox.BeginChange();
            return new ChangeBlock(this, changesEquation);
        }

        /// <summary>
        /// Shows the element of the first feature that has one to show, else closes the popup.
        /// </summary>
        public void UpdatePopups()
        {
            UIElement element = _features.Select(f => f.GetUIElementToHostInPopup()).FirstOrDefault(e => e != null);
            _popup.Child = element;
            _popup.IsOpen = element != null;
        }

        #endregion

        #region IPEExpressionEditor

        public ANPerformanceEquation PerformanceEquation => _performanceEquation;

        public PEFunctionAvailabilityContext FunctionAvailabilityContext
        {
            get { return _functionAvailabilityContext; }
            set
            {
                _functionAvailabilityContext = value;
                _performanceEquation.FunctionAvailabilityContext = value;
                _features.ForEach(f => f.OnFunctionAvailabilityContextChanged(value));
            }
        }

        public IANTargetViewModel Target
        {
            get { return _target; }
            set
            {
                _target = value;
                _performanceEquation.Target = value?.AFObject;
                _features.ForEach(f => f.OnTargetChanged(value));
                RaiseEvent(new RoutedEventArgs(ConfigurationChangedEvent, this));
            }
        }

        public string EquationText
        {
            get { return _textBox.EquationText; }
            set { _textBox.EquationText = value; }
        }

        /// <summary>
        /// A null text is inserted as empty, which deletes the selection. Setting the selection
        /// raises TextChanged inside the block, so the changes are processed once when the block is
        /// disposed, with the caret already moved to the end of the insert.
        /// </summary>
        public void InsertText(string text)
        {
            using (DeclareChangeBlock(true))
            {
                _textBox.Selection.Text = text ?? string.Empty;
                _textBox.CaretPosition = _textBox.Selection.End;
            }
        }

        #endregion

        private void AddFeature(PETextBoxFeatureBase feature)
        {
            _features.Add(feature);
            feature.Initialize(this);
        }

        private void OnTextChanged()
        {
            // Inside a block the change is only recorded; ChangeBlock.Dispose calls back into this
            // method after the last block closes.
            if (_changeBlocks > 0)
            {
                _changedInBlock = true;
                return;
            }
            _features.ForEach(f => f.OnTextChanging());
            // Tokenize must run before UpdateCaretContext, which reads CurrentTokenizedDocument.
            Tokenize();
            UpdateCaretContext();
            _features.ForEach(f => f.OnTextHasChanged());
        }

        private void OnSelectionChanged()
        {
            // Unlike text changes, selection changes inside a block are dropped, not deferred. The
            // text-change sequence rebuilds the caret context anyway.
            if (_changeBlocks > 0)
            {
                return;
            }
            _features.ForEach(f => f.OnSelectionChanging());
            UpdateCaretContext();
            _features.ForEach(f => f.OnSelectionHasChanged());
        }

        /// <summary>
        /// Parses the text, ties each token to its range in the document and hands the result to
        /// the features (highlighting may take several passes).
        /// </summary>
        private void Tokenize()
        {
            string text = _textBox.EquationText;
            var parseResult = new EquationParseResult(text);
            _performanceEquation.SourceExpression = text;
            _features.ForEach(f => f.OnParseCompletedBackground(parseResult));

            var documentTokens = new List<DocumentToken>();
            TextRange documentRange;
            if (PETextBox.TryGetDocumentTextRange(_textBox.Document, out documentRange))
            {
                TextPointer position = documentRange.Start;
                // Tokens are matched in order, each searched forward from the end of the previous
                // match. Tokens with empty text are skipped. If a token cannot be found next to
                // the current position, the mapping stops, so the document tokens may cover only a
                // prefix of the parse.
                foreach (PEToken token in parseResult.Parser.GetTokens())
                {
                    if (string.IsNullOrEmpty(token.Value))
                    {
                        continue;
                    }
                    TextRange range = PETextBox.FindAdjacentTextRangeWithText(token.Value, position, LogicalDirection.Forward);
                    if (range == null)
                    {
                        break;
                    }
                    documentTokens.Add(new DocumentToken(token, range));
                    position = range.End;
                }
            }

            CurrentTokenizedDocument = new TokenizedDocument(parseResult, documentTokens);
            // Features format the document here; the block keeps those edits from re-entering
            // OnTextChanged. Because it passes false, closing it does not trigger another
            // tokenize.
            using (DeclareChangeBlock(false))
            {
                foreach (var feature in _features)
                {
                    int next = 0;
                    // Each feature starts with next at 0 and is called again until it returns
                    // true.
                    while (!feature.OnDocumentTokenized(CurrentTokenizedDocument, int.MaxValue, ref next))
                    {
                    }
                }
            }
            RaiseEvent(new DocumentTokenizedEventArgs(EquationParsedEvent, CurrentTokenizedDocument));
        }

        /// <summary>
        /// Finds the token at the caret and the function call and argument around it.
        /// </summary>
        private void UpdateCaretContext()
        {
            var context = PEEditorCaretContext.Empty;
            var tokens = CurrentTokenizedDocument?.DocumentTokens;
            if (tokens != null && tokens.Count > 0)
            {
                TextPointer caret = _textBox.CaretPosition;
                int caretIndex = -1;
                // caretIndex ends up as the last token that starts before the caret, or -1 when
                // the caret is at or before the first token.
                for (int i = 0; i < tokens.Count; i++)
                {
                    if (tokens[i].Range.Start.CompareTo(caret) < 0)
                    {
                        caretIndex = i;
                    }
                }

                if (caretIndex >= 0)
                {
                    string currentToken = tokens[caretIndex].Token.IsTrivia ? string.Empty : tokens[caretIndex].TokenText;
                    int depth = 0;
                    int commas = 0;
                    PEFunction function = null;
                    // Walks back from the caret token to the nearest unmatched opening
                    // parenthesis, counting top-level commas on the way. A closing parenthesis at
                    // the caret token itself is not counted, so a caret just after ")" still
                    // counts as inside that call.
                    for (int i = caretIndex; i >= 0; i--)
                    {
                        int code = tokens[i].Token.TokenConstant;
                        if (code == PELexClass.TokenCParen && i != caretIndex)
                        {
                            depth++;
                        }
                        else if (code == PELexClass.TokenOParen)
                        {
                            if (depth == 0)
                            {
                                // Trivia between the name and "(" is skipped, so "max (" is still
                                // seen as a call to max.
                                int previous = i - 1;
                                while (previous >= 0 && tokens[previous].Token.IsTrivia) previous--;
                                if (previous >= 0 && tokens[previous].Token.IsFunction)
                                {
                                    function = PEFunctionsCache.Instance.GetFunction(tokens[previous].Token.Name);
                                }
                                break;
                            }
                            depth--;
                        }
                        else if (code == PELexClass.TokenComma && depth == 0)
                        {
                            commas++;
                        }
                    }
                    // Example: in "max(a, b" with the caret after b, the walk back passes one
                    // comma at depth 0 and then reaches "(" preceded by max, giving function max
                    // and index 2*1+1 = 3. The first argument gives 1. With no enclosing function
                    // call the index is -1.
                    context = new PEEditorCaretContext(currentToken, function, function == null ? -1 : 2 * commas + 1);
                }
            }
            CaretContext = context;
            _features.ForEach(f => f.OnCaretContextHasChanged());
        }

        private static Brush BrushFromResource(string colorName, Brush fallback)
        {
            try
            {
                // A null or empty resource string, or one that BrushConverter rejects with a
                // FormatException, falls back to the default brush.
                return string.IsNullOrEmpty(colorName) ? fallback : (Brush)new BrushConverter().ConvertFromString(colorName);
            }
            catch (FormatException)
            {
                return fallback;
            }
        }

        private sealed class ChangeBlock : IDisposable
        {
            private readonly PEEditor _editor;
            private readonly bool _changesEquation;
            private bool _disposed;

            public ChangeBlock(PEEditor editor, bool changesEquation)
            {
                _editor = editor;
                _changesEquation = changesEquation;
            }

            public void Dispose()
            {
                // Disposing twice is ignored, so the shared counter is decremented once per block.
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
                _editor._textBox.EndChange();
                // The flag is cleared before OnTextChanged runs, so a new block opened during that
                // call starts with a clean flag.
                if (--_editor._changeBlocks == 0 && _changesEquation && _editor._changedInBlock)
                {
                    _editor._changedInBlock = false;
                    _editor.OnTextChanged();
                }
            }
        }
    }
}
