using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// The WPF editor of a performance equation rule: the expression in a text box; the rule takes
    /// the edited text when the box loses the focus.
    /// </summary>
    public class PerformanceEquationEditor : UserControl
    {
        private readonly TextBox _expression = new TextBox
        {
            AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            FontFamily = new System.Windows.Media.FontFamily("Consolas"),
        };
        private PerformanceEquation _analysisRule;

        public PerformanceEquationEditor()
        {
            Content = _expression;
            _expression.LostFocus += (sender, e) => Apply();
        }

        /// <summary>The rule whose expression is edited.</summary>
        public PerformanceEquation AnalysisRule
        {
            get { return _analysisRule; }
            set
            {
                _analysisRule = value;
                _expression.Text = value?.Expression ?? string.Empty;
                _expression.IsReadOnly = value == null;
            }
        }

        /// <summary>The text in the editor.</summary>
        public string ExpressionText
        {
            get { return _expression.Text; }
            set { _expression.Text = value; }
        }

        /// <summary>
        /// Gives the edited text to the rule.
        /// </summary>
        public void Apply()
        {
            if (_analysisRule != null && _analysisRule.Expression != _expression.Text)
            {
                _analysisRule.Expression = _expression.Text;
            }
        }
    }
}
