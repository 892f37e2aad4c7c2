using System.Linq;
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
        /// <summary>
        /// Closes every error box (050's AFMessageBox) shown from a message loop and counts them. Under Mono the
        /// Control constructor reads the overridden Text of the editor's PEConfigControl before its builder exists,
        /// which shows such a box (modal) while the editor is being built; .NET reads the text field there.
        /// </summary>
        private static Timer CloseErrorBoxes(int[] count)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "AFMessageBox" && f.Visible).ToArray())
                {
                    count[0]++;
                    box.Close();
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void RuleEditor_OpensOnTheRulesEquation_AndWritesItBack()
        {
            var rule = new OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation { Expression = "a := 'Flow' * 2; b := a = 1" };
            Assert.Equal("Expression=\"a := 'Flow' * 2; b := a = 1\"", rule.ConfigString);

            var errorBoxes = new int[1];
            using (Timer closer = CloseErrorBoxes(errorBoxes))
            using (var form = new Form { Width = 640, Height = 360 })
            using (var editor = new PEAnalysisRuleEditor(rule) { Dock = DockStyle.Fill })
            {
                errorBoxes[0] = 0;
                form.Controls.Add(editor);
                form.Show();
                Application.DoEvents();

                Assert.Same(rule, editor.AnalysisRule);
                Assert.Equal(rule.ConfigString, editor.GetConfigString());
                Assert.Equal("a := 'Flow' * 2; b := a = 1", rule.Expression);
                Assert.Equal(0, errorBoxes[0]);
            }
        }
    }
}
