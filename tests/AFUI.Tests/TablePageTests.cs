/*
 * Drives the table designer page on a Rates table with two rows. It first checks that the rows
 * grid shows the table's column names and values. It then adds a row through the grid's new row,
 * switches to Define Table, inserts a column, and saves. Wait pumps messages for a fixed time
 * after each step that loads or switches a view. After the form is disposed, the table's DataTable
 * must hold the inserted column and the added row.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// A table's Table tab (the explorer's table designer) on a table of the asset server stand-in.
    /// </summary>
    public sealed class TablePageTests : IDisposable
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

        /// <summary>
        /// Searches depth-first in Controls order and returns the first control of type T, or null
        /// when none exists.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A fixed two-second pump, not a wait on a condition, so a load slower than that fails the
        /// next check.
        /// </summary>
        private static void Wait()
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < 2)
                Application.DoEvents();
        }

        [Fact]
        public void TablePage_ShowsRows_ColumnDefinedAndRowAdded_AreInTheTableAfterSave()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            DataTable rates = new DataTable("Rates");
            rates.Columns.Add("Grade", typeof(string));
            rates.Columns.Add("Rate", typeof(double));
            rates.Rows.Add("A", 1.5);
            rates.Rows.Add("B", 2.25);
            AFTable table = db.Tables.Add("Rates");
            // The contents are given as a DataTable with Grade as string and Rate as double.
            table.Table = rates;
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFTableGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.AFObject = table;
                Wait();

                AFDataGridView rows = Find<AFDataGridView>(page);
                Assert.Equal("Grade Rate", rows.TestGetColumnName(0) + " " + rows.TestGetColumnName(1));
                // The grid's new row is left out, so only A and B are compared.
                Assert.Equal(new[] { "A", "B" }, rows.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value).ToArray());
                // Compared as the double 2.25 rather than as text, so the grid must keep the
                // column's type.
                Assert.Equal(2.25, rows.Rows[1].Cells[1].Value);

                // A row added in the grid's new row; Define Table, then Insert adds a column.
                rows.CurrentCell = rows.Rows[0].Cells[0];
                // Moving from row 0 into the new row and then beginning an edit imitates a user
                // starting to type there.
                rows.CurrentCell = rows.Rows[rows.NewRowIndex].Cells[0];
                rows.BeginEdit(true);
                // Types C into the Grade cell of the new row.
                rows.EditingControl.Text = "C";
                // Moving back to row 0 ends the edit, which should keep C as a real row.
                rows.CurrentCell = rows.Rows[0].Cells[0];
                CheckBox define = (CheckBox)page.Controls.Find("chkDefineTable", true).Single();
                // Checking Define Table switches the page to the grid of column definitions.
                define.Checked = true;
                Wait();
                AFGridViewBase columns = Find<AFGridViewBase>(page);
                // Two definition rows, one each for Grade and Rate.
                Assert.Equal(2, columns.RowCount);
                // Inserts one column definition; the final check expects it to be named Value1.
                columns.InsertDataTableRow();
                Wait();
                // Save must report success; the table is read only after the form is gone.
                Assert.True(page.Save());
            }

            // The columns in order: the two original columns, then the inserted Value1.
            Assert.Equal(new[] { "Grade", "Rate", "Value1" }, table.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new[] { "A", "B", "C" }, table.Table.Rows.Cast<DataRow>().Select(r => r["Grade"]).ToArray());
        }
    }
}
