using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The value grid of an enumeration set's General page on a set of the asset server stand-in.
    /// </summary>
    public sealed class EnumerationSetPageTests : IDisposable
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

        // Types the text into the cell, then moves on to the next cell as Tab does.
        private static void Type(DataGridView grid, int row, int column, string text)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.CurrentCell = grid.Rows[row].Cells[column + 1];
            Application.DoEvents();
        }

        [Fact]
        public void ValueTypedFirst_AndNameOnlyRow_AreKeptInTheSet_TextIsRefused()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFEnumerationSet set = system.Databases.Add("Works").EnumerationSets.Add("Levels");

            using (var form = new Form())
            {
                var page = new AFGeneralEnumerationSetPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                page.AFObject = set;
                form.Show();
                Application.DoEvents();

                DataGridView grid = (DataGridView)page.Controls.Find("dataGridEnumeratedValues", true).Single();
                Type(grid, 0, 0, "5");
                Type(grid, 0, 1, "Five");
                Type(grid, 1, 1, "Low");

                Assert.Equal(new[] { "5 Five", "6 Low" }, set.Cast<AFEnumerationValue>().Select(v => v.Value + " " + v.Name).ToArray());

                // Text that is no number (in either base) is refused with the page's cell error.
                Type(grid, 2, 0, "xyz");
                Assert.NotEmpty(grid.Rows[2].Cells[0].ErrorText);
            }
        }
    }
}
