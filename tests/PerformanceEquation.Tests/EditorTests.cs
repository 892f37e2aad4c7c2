using System.Windows.Forms;
using OSIsoft.AF.Analysis.AnalysisRule;
using Xunit;

namespace PerformanceEquation.Tests
{
    /// <summary>
    /// The rule's WinForms editor (run under xvfb-run).
    /// </summary>
    public class EditorTests
    {
        [Fact]
        public void RuleEditor_OpensOnTheRulesEquation_AndWritesItBack()
        {
            var rule = new OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation { Expression = "a := 'Flow' * 2; b := a = 1" };
            Assert.Equal("Expression=\"a := 'Flow' * 2; b := a = 1\"", rule.ConfigString);

            using (var form = new Form { Width = 640, Height = 360 })
            using (var editor = new PEAnalysisRuleEditor(rule) { Dock = DockStyle.Fill })
            {
                form.Controls.Add(editor);
                form.Show();
                Application.DoEvents();

                Assert.Same(rule, editor.AnalysisRule);
                Assert.Equal(rule.ConfigString, editor.GetConfigString());
                Assert.Equal("a := 'Flow' * 2; b := a = 1", rule.Expression);
            }
        }
    }
}
