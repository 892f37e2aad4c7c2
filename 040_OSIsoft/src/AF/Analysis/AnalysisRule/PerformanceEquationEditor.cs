using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF.Asset;
using OSIsoft.AN.PerformanceEquation.WPF;
using OSIsoft.AN.UI;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// The WPF editor of a performance equation rule: the equation editor of the engine (syntax
    /// highlighting, auto completion over the target's attributes); the rule takes the edited text
    /// when the editor loses the focus.
    /// </summary>
    public class PerformanceEquationEditor : UserControl
    {
        private readonly PEEditor _editor = new PEEditor();
        private PerformanceEquation _analysisRule;

        public PerformanceEquationEditor()
        {
            Content = _editor;
            _editor.LostKeyboardFocus += (sender, e) => Apply();
        }

        /// <summary>The rule whose expression is edited.</summary>
        public PerformanceEquation AnalysisRule
        {
            get { return _analysisRule; }
            set
            {
                _analysisRule = value;
                var target = value?.Analysis?.Target as AFElement;
                _editor.Target = target == null ? null : new ANElementTargetViewModel(target);
                _editor.EquationText = value?.Expression ?? string.Empty;
                _editor.IsEnabled = value != null;
            }
        }

        /// <summary>The text in the editor.</summary>
        public string ExpressionText
        {
            get { return _editor.EquationText; }
            set { _editor.EquationText = value; }
        }

        /// <summary>
        /// Gives the edited text to the rule.
        /// </summary>
        public void Apply()
        {
            if (_analysisRule != null && _analysisRule.Expression != _editor.EquationText)
            {
                _analysisRule.Expression = _editor.EquationText;
            }
        }
    }
}
