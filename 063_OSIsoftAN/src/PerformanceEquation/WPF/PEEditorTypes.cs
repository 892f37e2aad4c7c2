using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// How an attribute path was written: relative to the target, or absolute.
    /// </summary>
    internal enum AttributePathType
    {
        Relative,
        Absolute
    }

    /// <summary>
    /// A group of expressions of an expression grid, with the severities its expressions may have.
    /// </summary>
    public class PEExpressionGroupDefinition
    {
        public PEExpressionGroupDefinition(string name, string defaultSeverity = null, IEnumerable<string> supportedSeverities = null)
        {
            Name = name;
            DefaultSeverity = defaultSeverity;
            SupportedSeverities = supportedSeverities ?? Enumerable.Empty<string>();
        }

        public string Name { get; }

        public string DefaultSeverity { get; }

        public IEnumerable<string> SupportedSeverities { get; }
    }

    /// <summary>
    /// The inputs and outputs an equation declares.
    /// </summary>
    internal interface IPEAnalysisRuleVariableDefinitions
    {
        IList<AFAnalysisRuleInputDefinition> Inputs { get; }

        IList<AFAnalysisRuleOutputDefinition> Outputs { get; }
    }

    /// <summary>
    /// An equation text parsed: its parser (tokens, errors) and the variables it declares.
    /// </summary>
    internal class EquationParseResult
    {
        private sealed class VariableDefinitions : IPEAnalysisRuleVariableDefinitions
        {
            public IList<AFAnalysisRuleInputDefinition> Inputs { get; set; }

            public IList<AFAnalysisRuleOutputDefinition> Outputs { get; set; }
        }

        public EquationParseResult(string equationText)
        {
            EquationText = equationText ?? string.Empty;
            Parser = new PEParser(EquationText);
            IsValid = Parser.Parse(false);
            var outputs = Parser.Symbols.Count > 0 ? Parser.Symbols.Distinct(PEParser.StringComparer) : new[] { "Output" };
            AnalysisRuleVariableDefinitions = new VariableDefinitions
            {
                Inputs = Parser.InputAndTypeList.ToList(),
                Outputs = outputs.Select(name => new AFAnalysisRuleOutputDefinition(name)).ToList(),
            };
        }

        public string EquationText { get; }

        public PEParser Parser { get; }

        public bool IsValid { get; }

        public IPEAnalysisRuleVariableDefinitions AnalysisRuleVariableDefinitions { get; }
    }

    /// <summary>
    /// The tokens of the editor's document, each with the text range it covers.
    /// </summary>
    internal class TokenizedDocument
    {
        public TokenizedDocument(EquationParseResult equationParseResult, IList<DocumentToken> documentTokens)
        {
            EquationParseResult = equationParseResult;
            DocumentTokens = documentTokens;
        }

        public EquationParseResult EquationParseResult { get; }

        public IList<DocumentToken> DocumentTokens { get; }
    }

    /// <summary>
    /// Where the caret is: the token it is in, and the function call and argument around it.
    /// </summary>
    internal class PEEditorCaretContext
    {
        public static readonly PEEditorCaretContext Empty = new PEEditorCaretContext(null, null, -1);

        public PEEditorCaretContext(string currentToken, PEFunction function, int currentOverloadArgumentIndex)
        {
            CurrentToken = currentToken ?? string.Empty;
            Function = function;
            CurrentOverloadArgumentIndex = currentOverloadArgumentIndex;
            var arguments = function?.Overloads?.FirstOrDefault()?.Arguments;
            if (arguments != null && currentOverloadArgumentIndex >= 0 && currentOverloadArgumentIndex < arguments.Count)
            {
                CurrentArgument = arguments[currentOverloadArgumentIndex];
            }
        }

        /// <summary>The text of the token the caret is in (or just after).</summary>
        public string CurrentToken { get; }

        /// <summary>The function whose argument list holds the caret, or null.</summary>
        public PEFunction Function { get; }

        /// <summary>
        /// Position of the caret's argument in the function's argument tokens: '(' is 0, the first
        /// argument 1, the second 3, and so on.
        /// </summary>
        public int CurrentOverloadArgumentIndex { get; }

        public PEFunctionArgument CurrentArgument { get; }
    }

    /// <summary>
    /// The list of suggestions the auto completion shows.
    /// </summary>
    internal class PEEditorAutoCompleteControl : UserControl
    {
        public PEEditorAutoCompleteControl()
        {
            SuggestionsListBox = new ListBox { DisplayMemberPath = "DisplayName" };
            SuggestionsListBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Suggestions"));
            Content = SuggestionsListBox;
        }

        public ListBox SuggestionsListBox { get; }
    }

    /// <summary>
    /// A function's overloads for the help panel, one shown at a time.
    /// </summary>
    internal class PEFunctionOverloadViewModel : INotifyPropertyChanged
    {
        private int _index;

        public PEFunctionOverloadViewModel(PEFunction function)
        {
            Function = function;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public PEFunction Function { get; }

        public int OverloadCount => Function?.Overloads?.Count ?? 0;

        public PEFunctionOverload CurrentOverload => OverloadCount == 0 ? null : Function.Overloads[_index];

        public IList<PEFunctionArgument> Arguments => (IList<PEFunctionArgument>)CurrentOverload?.Arguments ?? new PEFunctionArgument[0];

        public string Description => CurrentOverload?.Description ?? Function?.Description;

        public string Example => CurrentOverload?.Example;

        public void MoveToNextOverload()
        {
            Move(1);
        }

        public void MoveToPreviousOverload()
        {
            Move(-1);
        }

        private void Move(int step)
        {
            if (OverloadCount > 1)
            {
                _index = (_index + step + OverloadCount) % OverloadCount;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }
    }
}
