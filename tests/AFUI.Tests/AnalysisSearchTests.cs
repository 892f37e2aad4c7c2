/*
 * No constructor prepares a config folder here. The test sets the environment itself, adds its
 * fresh host to a new PISystems, and checks in three analyses, A1 to A3. Dispose removes the host
 * from the known servers and deletes its store under the shared data folder if it exists. The
 * dialog is driven from its Shown handler because ShowDialog blocks until the dialog closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The analysis search dialog searches with the maximum count the user typed.
    /// </summary>
    public sealed class AnalysisSearchTests : IDisposable
    {
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void AnalysisSearch_TypedMaximumCount_LimitsTheFoundAnalyses()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            foreach (string name in new[] { "A1", "A2", "A3" })
                db.Analyses.Add(name);
            db.CheckIn();

            // The value stays -1 if the Shown handler never runs, which fails the assertion.
            int found = -1;
            using (var dialog = new AnalysisSearchDialog { Database = db })
            {
                dialog.Shown += (sender, e) =>
                {
                    // The pattern * matches all three analyses, so only the typed count of 2 can
                    // cut the result.
                    dialog.Controls.Find("txtName", true).Single().Text = "*";
                    dialog.Controls.Find("txtMaximumQueryCount", true).Single().Text = "2";
                    ((Button)dialog.Controls.Find("btnSearch", true).Single()).PerformClick();
                    found = dialog.Analyses.Count;
                    // Setting DialogResult closes the modal dialog and lets ShowDialog return.
                    dialog.DialogResult = DialogResult.Cancel;
                };
                dialog.ShowDialog();
            }
            Assert.Equal(2, found);
        }
    }
}
