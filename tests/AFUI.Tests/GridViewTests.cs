/*
 * Drives the attribute grid page AFGridPage on a visible form and checks what its inner
 * AFGridViewBase shows: row counts, cell text, the properties pane, key and mouse handling, cell
 * search, row removal and the wait-icon delay. Most tests follow the same steps. They set the two
 * AF_SERVER_STANDIN variables, add and connect a system under a random host name, build elements
 * and check them in. They then hand a collection to SetAFCollection and pump the message loop with
 * Application.DoEvents until a condition holds or a deadline passes. Protected members are reached
 * through reflection, and Dispose removes the host and its data folder after each test instance.
 */
using System;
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
    /// The grid of an element's Attributes tab (the explorer's element designer) on an element of the asset server stand-in.
    /// </summary>
    public sealed class GridViewTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, for example "afui-" plus the first 8 hex digits of a new GUID,
        /// so repeated runs never share a registered system or its data folder.
        /// </summary>
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Shared root for the data of every host; a host's store is the subfolder named after it,
        /// which Dispose deletes.
        /// </summary>
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            // The registration is removed before the folder. The Exists check keeps a test that
            // never created a store from throwing, since Directory.Delete throws on a missing
            // folder.
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        /// <summary>
        /// Depth-first search: each child is tested before its own descendants, and the first match
        /// in Controls order wins. The parent itself is never tested, and the result is null when
        /// no control below it is a T.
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

        [Fact]
        public void NewAttribute_ShowsAsARowOfTheGrid()
        {
            // Environment variables are process-wide, so every test sets both again instead of
            // depending on which test ran first.
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("P1");
            pump.Attributes.Add("State");
            // Checked in before the page is bound, so the attribute exists at the grid's first
            // load.
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                // The element is passed as the owner and the two trailing arguments are left null.
                // The tests pump messages after this call, so rows are not expected to be there
                // when it returns.
                page.SetAFCollection(pump.Attributes, pump, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                // A fixed five-second pump rather than a wait for a count, so rows that arrive
                // late would still break the exact check of one row.
                Stopwatch watch = Stopwatch.StartNew();
                while (watch.Elapsed.TotalSeconds < 5)
                    Application.DoEvents();
                Assert.Equal(1, grid.RowCount);

                // Added after binding and not checked in: the grid must pick up the collection
                // change by itself to reach two rows within ten seconds.
                pump.Attributes.Add("Flow");
                watch.Restart();
                while (grid.RowCount < 2 && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Equal(2, grid.RowCount);
            }
        }

        [Fact]
        public void ChangedValue_ShowsInItsRow()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElementTemplate boiler = db.ElementTemplates.Add("Boiler");
            // The value is set on the attribute template, so B1's Temperature shows 310.5 only
            // through the template.
            boiler.AttributeTemplates.Add("Temperature").SetValue(310.5, null);
            AFElement b1 = db.Elements.Add("B1", boiler);
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.SetAFCollection(b1.Attributes, b1, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                // Re-reads every cell of row 0 on each call, so the loops see current values.
                // Convert.ToString turns a null Value into an empty string rather than throwing.
                Func<string[]> shown = () => grid.GetRow(0).Cells.Cast<AFGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray();
                Stopwatch watch = Stopwatch.StartNew();
                while (!shown().Contains("310.5") && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Contains("310.5", shown());

                // The row is expected to show this double as "280", which the loop below waits
                // for.
                b1.Attributes["Temperature"].SetValue(280.0, null);
                watch.Restart();
                while (!shown().Contains("280") && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Contains("280", shown());
            }
        }

        [Fact]
        public void ChangedValue_ShowsInThePropertiesPane()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElementTemplate boiler = db.ElementTemplates.Add("Boiler");
            boiler.AttributeTemplates.Add("Temperature").SetValue(310.5, null);
            AFElement b1 = db.Elements.Add("B1", boiler);
            db.CheckIn();

            using (var form = new Form { Width = 900, Height = 600 })
            {
                var page = new AFGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.SetAFCollection(b1.Attributes, b1, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                Stopwatch watch = Stopwatch.StartNew();
                while (grid.RowCount == 0 && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                // Calls the protected OnMouseDown directly with a left click 5 pixels right of and
                // below the start of column 2 in row 0. The pane is then expected to show that
                // attribute.
                typeof(AFGridViewBase).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, grid.ColumnStart(2) + 5, grid.RowStart(0) + 5, 0) });
                // The pane may not exist yet after the click, so the loop below looks it up again.
                AFAttributesPage pane = Find<AFAttributesPage>(page);
                // Yields null while no pane is found. Otherwise it reads the text of the nested
                // control named valueValue, and it throws if there is no such control because
                // Find's result is indexed at 0.
                Func<string> shown = () => pane == null ? null : ((AFValueTypedCell)pane.Controls.Find("valueValue", true)[0]).Text;
                watch.Restart();
                // The assignment in the condition refreshes pane on every pass, and the lambda
                // above captures the variable, so shown reads the newest pane.
                while (((pane = Find<AFAttributesPage>(page)) == null || shown() != "310.5") && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Equal("310.5", shown());

                // Set after the pane shows 310.5; the pane must then follow the change to "280"
                // without another click.
                b1.Attributes["Temperature"].SetValue(280.0, null);
                watch.Restart();
                while (shown() != "280" && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Equal("280", shown());
            }
        }

        [Fact]
        public void FilterCopyOfARowWithChildRows_LeavesTheRowItsChildren()
        {
            // Built in memory with no database: one row holding one child row.
            var row = new AFGridViewRow();
            row.Rows.Add(new AFGridViewRow());

            // The filter copy must come back without children, and the source row must keep its
            // one child.
            AFGridViewRow copy = row.CloneFilterRow();

            Assert.Equal(1, row.Rows.Count);
            Assert.Equal(0, copy.Rows.Count);
        }

        [Fact]
        public void CtrlX_OnAnAttributeRow_ClicksTheMenusCut()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("P1");
            pump.Attributes.Add("State");
            db.CheckIn();

            using (var form = new Form())
            {
                // The view's menu: the test takes the command in place of the view that hosts the page.
                var menu = new AFMenu();
                // Stays None unless the menu raises MenuItemClicked, so the assertion fails if the
                // key press reaches no menu item.
                AFMenu.MenuCommand clicked = AFMenu.MenuCommand.None;
                // The clicked item's MergeIndex is read as the command, and Handled is set to true
                // to mark the click as dealt with here.
                menu.MenuItemClicked += (s, e) => { clicked = (AFMenu.MenuCommand)e.ClickedItem.MergeIndex; e.Handled = true; };
                var page = new AFGridPage { Dock = DockStyle.Fill, ContextMenuStrip = menu };
                form.Controls.Add(page);
                form.Show();
                page.SetAFCollection(pump.Attributes, pump, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                Stopwatch watch = Stopwatch.StartNew();
                while (grid.RowCount < 1 && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                // The State row is selected before the key press, so the command is taken on an
                // attribute row.
                grid.Select(pump.Attributes["State"]);

                // A message for the grid's handle with X as its parameter, paired with the key
                // data Control|X that ProcessCmdKey receives.
                var args = new object[] { Message.Create(grid.Handle, 0x100, (IntPtr)Keys.X, IntPtr.Zero), Keys.Control | Keys.X };
                typeof(AFGridViewBase).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(grid, args);

                // Ctrl+X must reach the page's menu as its Cut command.
                Assert.Equal(AFMenu.MenuCommand.Cut, clicked);
            }
        }

        [Fact]
        public void PressAfterADialogClosed_FocusesTheGrid()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFElement pump = system.Databases.Add("Plant").Elements.Add("P1");
            pump.Attributes.Add("State");

            using (var form = new Form())
            {
                var page = new AFGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.SetAFCollection(pump.Attributes, pump, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                // A second form is shown and its text box focused; disposing it at the end of this
                // block leaves the focus outside the grid, as the next assertion confirms.
                using (var dialog = new Form())
                {
                    var box = new TextBox();
                    dialog.Controls.Add(box);
                    dialog.Show();
                    box.Focus();
                }
                Assert.False(grid.ContainsFocus);

                // A left click at (10, 10) through the protected handler must take the focus back
                // into the grid.
                typeof(AFGridViewBase).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });
                Assert.True(grid.ContainsFocus);
            }
        }

        [Fact]
        public void FindCell_StartColumnRightOfTheMatch_FindsItInALaterRow()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("P1");
            pump.Attributes.Add("Flow");
            pump.Attributes.Add("State");
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                page.SetAFCollection(pump.Attributes, pump, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                Stopwatch watch = Stopwatch.StartNew();
                while (grid.RowCount < 2 && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                // The name in the second row, searched from the column right of it and the first row.
                string second = new[] { "Flow", "State" }.Single(n => grid.TestFindCell(n, 0, 0).Y == 1);
                // The result is a Point with the column in X and the row in Y.
                System.Drawing.Point cell = grid.TestFindCell(second, 0, 0);
                // Precondition: there must be a column to the right of the match for the next
                // search to start there.
                Assert.True(cell.X + 1 < grid.ColumnCount);
                // Starting right of the match in row 0, the search must still reach the same cell
                // in row 1. It has to carry on into later rows from their first column instead of
                // keeping the start column.
                Assert.Equal(cell, grid.TestFindCell(second, cell.X + 1, 0));
            }
        }

        [Fact]
        public void ElementShownInTwoRows_Removed_TakesOutBothOfItsRowsAndNoOther()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump1 = db.Elements.Add("Pump1");
            AFElement tank1 = db.Elements.Add("Tank1");
            AFElement pump2 = db.Elements.Add("Pump2");
            db.CheckIn();
            // pump1 is added a second time after the initializer, so the list holds pump1, tank1,
            // pump1 and pump2, giving four rows.
            var list = new AFNamedCollectionList<AFElement> { pump1, tank1 };
            list.Add(pump1);
            list.Add(pump2);

            using (var form = new Form())
            {
                var page = new AFGridPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                // A plain list with no owner element.
                page.SetAFCollection(list, null, null, null);
                AFGridViewBase grid = Find<AFGridViewBase>(page);
                Stopwatch watch = Stopwatch.StartNew();
                while (grid.RowCount < 4 && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                Assert.Equal(4, grid.RowCount);

                // As the grid takes out an element that was removed from its collection.
                typeof(AFGridViewBase).GetMethod("RemoveElementSubObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { pump1, null });

                // Names come from each remaining row's Tag, sorted so row order doesn't matter.
                // Both pump1 rows must be gone, while tank1 and pump2 stay.
                string[] left = Enumerable.Range(0, grid.RowCount).Select(i => ((AFElement)grid.GetRow(i).Tag).Name).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "Pump2", "Tank1" }, left);
            }
        }

        [Fact]
        public void WaitIcon_RepaintsFasterThanTheDelay_ShowsTheIconOnceTheDelayHasPassed()
        {
            // A bare grid with no form or data, since only the delay check is called.
            using (Control grid = new AFGridViewBase())
            {
                // The protected check answers true while the wait-icon delay since the first paint
                // has not passed.
                System.Reflection.MethodInfo inDelay = typeof(AFGridViewBase).GetMethod("InInitialWaitIconDelayPeriod", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                Func<bool> paint = () => (bool)inDelay.Invoke(grid, null);
                // A paint of a waiting cell every 50 ms (frame changes invalidate the grid), for a second.
                Assert.True(paint());
                Stopwatch watch = Stopwatch.StartNew();
                bool shown = false;
                // Polls every 50 ms for at most a second and stops at the first call that reports
                // the delay over.
                while (!shown && watch.ElapsedMilliseconds < 1000)
                {
                    System.Threading.Thread.Sleep(50);
                    shown = !paint();
                }
                // The 200 ms delay counts from the first paint, and the paints in between don't restart it.
                Assert.True(shown);
                // The watch starts after the first call, so it measures a little less than the
                // time since the delay began; 150 ms leaves a margin under the 200 ms delay.
                Assert.True(watch.ElapsedMilliseconds >= 150);
            }
        }

        [Fact]
        public void DataGridFindCell_StartColumnRightOfTheMatch_FindsItInALaterRow()
        {
            // With AllowUserToAddRows false the grid holds exactly the two rows added below, with
            // no new-row placeholder.
            using (var grid = new AFDataGridView { ColumnCount = 3, AllowUserToAddRows = false })
            {
                grid.Rows.Add("Pressure", "12.5", "bar");
                grid.Rows.Add("Flow", "3", "m3/h");
                // Searched from column 2 of row 0, "Flow" sits at column 0 of row 1, so the search
                // must reach row 1's first column rather than start each row at column 2.
                Assert.Equal(new System.Drawing.Point(0, 1), grid.TestFindCell("Flow", 2, 0));
            }
        }
    }
}
