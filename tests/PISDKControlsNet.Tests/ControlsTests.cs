/*
 * Drives the PI SDK WinForms controls end to end against a server obtained fresh for each test.
 * The constructor makes a temporary directory, sets the directory variable and opens the default
 * server, and Dispose undoes both. Tests seed points with PointWithValues, or seed modules
 * directly, then show a dialog or control and wait for background loading with PumpUntil. Modal
 * dialogs block the calling code, so a WinForms Timer gives their answers from ticks running
 * inside the dialog's own message loop. Tree tests run on a separate STA thread through
 * OnUIThread, and stored results are read back through a new server object once the window is
 * gone.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.PISDK.Controls;
using PISDK;
using PISDKCommon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PISDKControlsNet.Tests
{
    /// <summary>
    /// The jobs of OSIsoft.PISDK.Controls (026+068+069) over the COM client library's stand-in,
    /// each test with its own archive directory. WinForms needs an X display (xvfb-run).
    /// </summary>
    public class ControlsTests : IDisposable
    {
        /// <summary>
        /// A unique path for each test instance, since xUnit creates a new instance of the class
        /// for every test. The "N" format gives 32 hex digits without hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pisdkctl-" + Guid.NewGuid().ToString("N"));
        private readonly Server _server;
        /// <summary>
        /// Current UTC time as whole seconds since 1970, floored so every seeded timestamp is an
        /// exact second. For example, 1000.7 seconds becomes 1000.
        /// </summary>
        private readonly double _now = Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);

        public ControlsTests()
        {
            Directory.CreateDirectory(_dir);
            // Set before the server object is obtained. The variable is process-wide, so the
            // assembly attribute that turns off parallel test runs keeps one test from switching
            // another test's directory mid-run.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", _dir);
            _server = new PISDKClass().Servers.DefaultServer;
            _server.Open("");
        }

        public void Dispose()
        {
            // Cleared first; then the directory is deleted recursively, with everything the test
            // wrote into it.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Creates a Float32 point and writes count events one hour apart, the last one hour before
        /// _now, with values 10, 11, 12 and so on. For count 5 the times run from _now-18000 to
        /// _now-3600 and the values from 10.0 to 14.0, which is what the archive tests expect in
        /// that order.
        /// </summary>
        private PIPoint PointWithValues(string name, int count)
        {
            PIPoint point = _server.PIPoints.Add(name, "classic", PointTypeConstants.pttypFloat32);
            PIValues values = new PIValuesClass();
            // Cleared before any Add call on the new collection.
            values.ReadOnly = false;
            for (int i = 0; i < count; i++)
                values.Add(_now - 3600 * (count - i), 10.0 + i, null);
            point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);
            return point;
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own descendants, and the
        /// first match in Controls order wins. It returns null when nothing matches, which the
        /// confirm timer relies on for forms that have no Yes button.
        /// </summary>
        private static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T;
                if (found != null && (match == null || match(found)))
                    return found;
                found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Processes window messages every 20 ms until done returns true or 20 seconds pass. On
        /// timeout it returns silently, so the assertion that follows is what reports a load that
        /// never finished.
        /// </summary>
        private static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Skips the grid's trailing new-row line, so a count of events is not off by one.
        /// </summary>
        private static object[] Rows(DataGridView grid, string column)
        {
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[column].Value).ToArray();
        }

        [Fact]
        public void ArchiveEditorShowsTheEventsOfAPointAndAnEditReplacesTheValue()
        {
            PIPoint point = PointWithValues("sinusoid", 5);
            using (PIArchiveEditDlg dlg = new PIArchiveEditDlg())
            {
                dlg.PITag = point;
                // Relative times from twelve hours before now up to now. This covers all five
                // events, which were seeded between five hours and one hour back.
                dlg.setTimeRange("*-12h", "*");
                dlg.Show();
                DataGridView grid = Find<DataGridView>(dlg);
                // The grid fills after Show, so messages are pumped until all five rows have
                // arrived.
                PumpUntil(() => Rows(grid, "Value").Length == 5);
                // Values are converted to double first, so the comparison does not depend on the
                // cell's numeric type.
                Assert.Equal(new object[] { 10.0, 11.0, 12.0, 13.0, 14.0 }, Rows(grid, "Value").Select(Convert.ToDouble).Cast<object>().ToArray());

                grid.CurrentCell = grid.Rows[0].Cells["Value"];
                // Edits through the grid's editing control, as typing into the cell would.
                grid.BeginEdit(true);
                grid.EditingControl.Text = "99.5";
                grid.EndEdit();
                // Moving to another row ends the edit of row 0, so the new value is committed to
                // the rows before saveChanges runs.
                grid.CurrentCell = grid.Rows[1].Cells["Value"];
                Assert.True(dlg.saveChanges());
            }
            double first = _now - 3600 * 5;
            // Reads back the whole seeded span, from the first event at _now-18000 up to _now.
            // btInside keeps only events within the range. The first value now reads 99.5 and the
            // other four are unchanged.
            PIValues stored = point.Data.RecordedValues(first, _now, BoundaryTypeConstants.btInside, "", FilteredViewConstants.fvAll, null);
            Assert.Equal(new[] { 99.5, 11.0, 12.0, 13.0, 14.0 }, stored.Cast<PIValue>().Select(v => Convert.ToDouble(v.Value)).ToArray());
        }

        [Fact]
        public void ArchiveEditorReportsAnEditTheServerRejectsAsNotSaved()
        {
            PIPoint point = PointWithValues("sinusoid", 2);
            using (PIArchiveEditDlg dlg = new PIArchiveEditDlg())
            {
                dlg.PITag = point;
                dlg.setTimeRange("*-12h", "*");
                dlg.Show();
                DataGridView grid = Find<DataGridView>(dlg);
                PumpUntil(() => Rows(grid, "Value").Length == 2);

                grid.CurrentCell = grid.Rows[0].Cells["Value"];
                grid.BeginEdit(true);
                // Non-numeric text for a Float32 point. The test expects saveChanges to return
                // false instead of throwing.
                grid.EditingControl.Text = "abc";
                grid.EndEdit();
                // As in the edit test, leaving the row commits the edit before saving.
                grid.CurrentCell = grid.Rows[1].Cells["Value"];
                Assert.False(dlg.saveChanges());
            }
        }

        [Fact]
        public void ArchiveDialogStaysOpenOnOkWhenTheServerRejectsTheEdit()
        {
            PIPoint point = PointWithValues("sinusoid", 2);
            bool openAfterOk = false;
            using (PIArchiveEditDlg dlg = new PIArchiveEditDlg())
            {
                dlg.PITag = point;
                dlg.setTimeRange("*-12h", "*");
                bool clicked = false;
                // A timer drives the dialog because ShowDialog blocks until the dialog closes. The
                // first tick that finds both rows loaded makes the bad edit and clicks OK. The
                // next tick records whether the dialog is still visible, then closes it.
                Timer driver = new Timer { Interval = 100 };
                driver.Tick += (s, e) =>
                {
                    DataGridView grid = Find<DataGridView>(dlg);
                    if (!clicked)
                    {
                        // Ticks that come before both rows have loaded return and try again later.
                        if (Rows(grid, "Value").Length != 2)
                            return;
                        grid.CurrentCell = grid.Rows[0].Cells["Value"];
                        grid.BeginEdit(true);
                        grid.EditingControl.Text = "abc";
                        grid.EndEdit();
                        grid.CurrentCell = grid.Rows[1].Cells["Value"];
                        clicked = true;
                        Find<Button>(dlg, b => b.Name == "okButton").PerformClick();
                        return;
                    }
                    driver.Stop();
                    openAfterOk = dlg.Visible;
                    // Setting DialogResult on a modal form closes it, which ends ShowDialog and
                    // lets the assertion run.
                    dlg.DialogResult = DialogResult.Cancel;
                };
                driver.Start();
                dlg.ShowDialog();
                driver.Dispose();
            }
            Assert.True(openAfterOk);
        }

        [Fact]
        public void ArchiveEditorListsTheEventsShownInSimpleView()
        {
            PIPoint point = PointWithValues("sinusoid", 3);
            using (Form form = new Form())
            {
                PIArchiveEditor editor = new PIArchiveEditor();
                // The display style is set before the editor is added to the form and given its
                // tag.
                editor.DisplayStyle = PIArchEditDisplayStyle.DispStyleSimpleView;
                form.Controls.Add(editor);
                editor.PITag = point;
                editor.setTimeRange("*-12h", "*");
                form.Show();
                // Picks the grid named eventList among the editor's descendants.
                DataGridView grid = Find<DataGridView>(editor, g => g.Name == "eventList");
                // Waits on the bound DataTable's row count. The ?. operator keeps the check false
                // while DataSource is not yet a DataTable.
                PumpUntil(() => (grid.DataSource as DataTable)?.Rows.Count == 3);

                PIArchiveEventList events = editor.EventList;
                Assert.Equal(3, events.eventCount);
                // The event list's indexer is zero-based here. With values 10, 11 and 12 seeded,
                // index 2 holds 12.0, the third event.
                Assert.Equal(12.0, Convert.ToDouble(events[2].eventValue));
            }
        }

        [Fact]
        public void TheAnnotationEditorOpensOnTheEventPickedInTheArchiveEditor()
        {
            PIPoint point = PointWithValues("sinusoid", 2);
            string shownTag = null;
            Timer driver = new Timer { Interval = 100 };
            // The annotation dialog is modal, so this tick reads its tag field from inside the
            // dialog's loop and then closes it. Ticks that find no dialog yet return and retry.
            driver.Tick += (s, e) =>
            {
                PIAnnotationEditDlg dialog = Application.OpenForms.OfType<PIAnnotationEditDlg>().FirstOrDefault();
                if (dialog == null)
                    return;
                driver.Stop();
                // Looks inside the piAnnEdit control's tool strips for the text box named tagName.
                shownTag = dialog.Controls.Find("piAnnEdit", true).Single().Controls.OfType<ToolStrip>()
                    .SelectMany(t => t.Items.OfType<ToolStripTextBox>()).Single(t => t.Name == "tagName").Text;
                dialog.Close();
            };
            using (PIArchiveEditDlg dlg = new PIArchiveEditDlg())
            {
                dlg.PITag = point;
                dlg.setTimeRange("*-12h", "*");
                dlg.Show();
                DataGridView grid = Find<DataGridView>(dlg);
                PumpUntil(() => Rows(grid, "Value").Length == 2);
                // The current cell selects which event the annotation button opens on.
                grid.CurrentCell = grid.Rows[0].Cells["Value"];
                driver.Start();
                // The timer ticks inside the dialog this click opens, so shownTag is set before
                // the click returns.
                Find<ToolStrip>(dlg, t => t.Items.ContainsKey("annoButton")).Items["annoButton"].PerformClick();
            }
            driver.Dispose();
            Assert.Equal("sinusoid", shownTag);
        }

        /// <summary>Shows an annotation editor on the first event of the point (none without one), with the annotations given.</summary>
        private PIAnnotationEditor ShowAnnotationEditor(Form host, PIPoint point, object annotations, bool oldStyle)
        {
            PIAnnotationEditor editor = new PIAnnotationEditor { Dock = DockStyle.Fill };
            // The ten-hour window covers the single event seeded at _now-3600. Index 1 takes the
            // first event because this collection is one-based.
            if (point != null)
                editor.CurrentValue = point.Data.RecordedValues(_now - 3600 * 10, _now, BoundaryTypeConstants.btInside, "", FilteredViewConstants.fvAll, null)[1];
            editor.Annotations = annotations;
            editor.PITag = point;
            editor.IsOldStyle = oldStyle;
            host.Controls.Add(editor);
            host.Show();
            // One pass through the message queue, so the editor handles its loading before the
            // caller reads the grid.
            Application.DoEvents();
            return editor;
        }

        /// <summary>
        /// Names the annotations N1, N2 and so on by position, with the other arguments empty or
        /// false. For example, ("first", "second") gives N1=first and N2=second.
        /// </summary>
        private static PIAnnotations AnnotationsOf(params string[] values)
        {
            PIAnnotations annotations = new PIAnnotationsClass();
            for (int i = 0; i < values.Length; i++)
                annotations.Add("N" + (i + 1), "", values[i], false, "");
            return annotations;
        }

        /// <summary>The values of the editor's annotation rows, read from the table its grid shows.</summary>
        private static object[] AnnotationValues(PIAnnotationEditor editor)
        {
            // Reads the DataTable rather than the grid rows, so the grid's new-row line never
            // shows up, and rows added straight to the table are counted.
            return ((DataTable)Find<DataGridView>(editor).DataSource).Rows.Cast<DataRow>().Select(r => r["Value"]).ToArray();
        }

        /// <summary>Types a value into the grid's new-row line, as the grid's binding hands it to the table.</summary>
        private static void TypeIntoNewRow(PIAnnotationEditor editor, string text)
        {
            // AddNew on a fresh DataView over the same table, then EndEdit, adds the row to the
            // table. No grid focus or editing control is involved.
            DataRowView row = new DataView((DataTable)Find<DataGridView>(editor).DataSource).AddNew();
            row["Value"] = text;
            row.EndEdit();
        }

        private static void Press(Control editor, string button)
        {
            // Clicks the item with that key in the first tool strip found that holds it.
            Find<ToolStrip>(editor, t => t.Items.ContainsKey(button)).Items[button].PerformClick();
        }

        [Fact]
        public void AnnotationUndoDropsTheRowsAddedSinceLoading()
        {
            PIPoint point = PointWithValues("sinusoid", 1);
            using (Form host = new Form())
            {
                PIAnnotationEditor editor = ShowAnnotationEditor(host, point, AnnotationsOf("first"), false);
                TypeIntoNewRow(editor, "second");
                Assert.Equal(new object[] { "first", "second" }, AnnotationValues(editor));
                // The undo is expected to drop only the row typed after loading.
                Press(editor, "tsUndoButton");
                Assert.Equal(new object[] { "first" }, AnnotationValues(editor));
            }
        }

        [Fact]
        public void AnnotationDeleteClearsAnOldStyleNumber()
        {
            PIPoint point = PointWithValues("sinusoid", 1);
            using (Form host = new Form())
            {
                // The annotation given is the bare number 42 with old style on, not a collection.
                // Deleting it is expected to mark the editor dirty.
                PIAnnotationEditor editor = ShowAnnotationEditor(host, point, 42, true);
                Press(editor, "tsDeleteButton");
                Assert.True(editor.IsDirty);
            }
        }

        [Fact]
        public void AnnotationPopupDeleteRemovesTheRowRightClicked()
        {
            PIPoint point = PointWithValues("sinusoid", 1);
            using (Form host = new Form())
            {
                PIAnnotationEditor editor = ShowAnnotationEditor(host, point, AnnotationsOf("first", "second"), false);
                DataGridView grid = Find<DataGridView>(editor);
                grid.CurrentCell = grid.Rows[0].Cells["Value"];
                // x lies 10 px past the row headers. y lies 4 px below the top of row 1: the
                // column header height plus row 0's height, plus 4. The point falls in row 1 while
                // row 0 stays current.
                int x = grid.RowHeadersWidth + 10, y = grid.ColumnHeadersHeight + grid.Rows[0].Height + 4;
                // Converted to screen coordinates for the outside click, before the popup opens.
                System.Drawing.Point menuAt = grid.PointToScreen(new System.Drawing.Point(x, y));
                // Row 0 is current and row 1 is right-clicked. The popup runs a loop of its own: its
                // first entry, Delete, is clicked on the display.
                new System.Threading.Thread(() =>
                {
                    // The 700 ms delay gives the popup time to open on the UI thread. An external
                    // tool then moves the pointer 15 px right and 8 px down from the click point,
                    // onto the first entry, and clicks.
                    System.Threading.Thread.Sleep(700);
                    System.Diagnostics.Process.Start("xdotool", "mousemove " + (menuAt.X + 15) + " " + (menuAt.Y + 8) + " click 1").WaitForExit();
                }) { IsBackground = true }.Start();
                // OnMouseUp is protected, so reflection raises a right-button mouse-up at the
                // client point. Invoke returns only after the popup's own loop ends, so the
                // assertions see the result of the delete.
                typeof(DataGridView).GetMethod("OnMouseUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, x, y, 0) });
                Assert.DoesNotContain("second", AnnotationValues(editor));
                Assert.Contains("first", AnnotationValues(editor));
            }
        }

        [Fact]
        public void AnnotationRowTypedBeforeAnyValueIsLoadedCanBeDeleted()
        {
            using (Form host = new Form())
            {
                // No point and no annotations, so the editor starts with no loaded value.
                PIAnnotationEditor editor = ShowAnnotationEditor(host, null, null, false);
                TypeIntoNewRow(editor, "note");
                Assert.Equal(new object[] { "note" }, AnnotationValues(editor));
                DataGridView grid = Find<DataGridView>(editor);
                // The typed row is made current, so the delete button acts on it.
                grid.CurrentCell = grid.Rows[0].Cells["Value"];
                Press(editor, "tsDeleteButton");
                Assert.DoesNotContain("note", AnnotationValues(editor));
            }
        }

        [Fact]
        public void ArchiveEditorResolvesATagPathOnAConnectedServer()
        {
            PointWithValues("cdt158", 2);
            // The connection is closed before the path string is assigned, and the assertions
            // expect the resolved point's server to be connected afterwards.
            _server.Close();
            using (PIArchiveEditor editor = new PIArchiveEditor())
            {
                // Each doubled backslash in the C# literal is one character, which gives the form
                // \\server\cdt158 with two leading backslashes.
                editor.PITag = "\\\\" + _server.Name + "\\cdt158";
                Assert.Equal("cdt158", ((PIPoint)editor.PITag).Name);
                Assert.True(((PIPoint)editor.PITag).Server.Connected);
                // Both an unknown server name and an empty start time are expected to throw
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => editor.PITag = "\\\\nosuchserver\\cdt158");
                Assert.Throws<ArgumentException>(() => editor.setTimeRange("", "*"));
            }
        }

        [Fact]
        public void SDKBufferingIsOnOnlyWhenBufferedAndNotTurnedOffForTheLibrary()
        {
            PISDKClass sdk = new PISDKClass();
            // A new library object with no options applied reports buffering as off.
            Assert.False(PIArchiveEditorAccess.IsSDKBufferingEnabled(sdk));
            NamedValues options = new NamedValuesClass();
            // Boxed 1, passed by ref as NamedValues.Add takes it.
            object on = 1;
            options.Add("BUFFERING", ref on);
            ((IPISDKOptions)sdk).SetEnvironmentOptions(options, true);
            Assert.True(PIArchiveEditorAccess.IsSDKBufferingEnabled(sdk));
            options = new NamedValuesClass();
            // A second option set holding only NOPISDKBUFFERING is applied after BUFFERING, and
            // the check is then expected to return false.
            options.Add("NOPISDKBUFFERING", ref on);
            ((IPISDKOptions)sdk).SetEnvironmentOptions(options, true);
            Assert.False(PIArchiveEditorAccess.IsSDKBufferingEnabled(sdk));
        }

        [Fact]
        public void LoginConnectsTheServerAsTheUserGiven()
        {
            // Closed first, so Login has to connect it. The server it returns must be connected,
            // with the given user as current user.
            _server.Close();
            Server connected = new Connections().Login(_server, "operator", "");
            Assert.True(connected.Connected);
            Assert.Equal("operator", connected.CurrentUser);
        }

        [Fact]
        public void TagSearchHandsBackThePointPicked()
        {
            PointWithValues("sinusoid", 1);
            PointWithValues("sinusoidu", 1);
            // The search dialog is modal and found by its title. The timer fills in the mask,
            // searches, picks the first hit and clicks OK, all from inside the dialog's loop.
            Timer driver = new Timer { Interval = 200 };
            driver.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Tag Search");
                if (dialog == null)
                    return;
                driver.Stop();
                // With the mask *u, of sinusoid and sinusoidu only the second ends in u, so the
                // list holds a single entry.
                Find<TextBox>(dialog).Text = "*u";
                Find<Button>(dialog, b => b.Text == "Search").PerformClick();
                Find<ListBox>(dialog).SelectedIndex = 0;
                Find<Button>(dialog, b => b.Text == "OK").PerformClick();
            };
            driver.Start();
            PointList found = new TagSearch().showTagSearch(new[] { _server.Name }, SearchOptions.SingleSelect);
            driver.Dispose();
            Assert.Equal(1, found.Count);
            // PointList is one-based, so found[1] is the only point returned.
            Assert.Equal("sinusoidu", found[1].Name);
        }

        [Fact]
        public void ModuleTreeListsTheModulesAndTheirPropertiesAndItsMenusAddRenameAndDelete()
        {
            // Module Plant, its child Unit1 and its property capacity=120 all exist before the
            // tree is shown.
            PIModule plantModule = _server.PIModuleDB.PIModules.Add("Plant", null);
            plantModule.PIModules.Add("Unit1", null);
            plantModule.PIProperties.Add("capacity", 120);
            string error = null;
            OnUIThread(() =>
            {
                using (Form host = new Form())
                using (MDBTreeNet tree = new MDBTreeNet { Dock = DockStyle.Fill })
                {
                    // Keeps only the first error message. The test asserts at the end that none
                    // arrived.
                    tree.Error += (s, e) => error = error ?? e.message;
                    host.Controls.Add(tree);
                    host.Show();
                    tree.ServerNames = new[] { _server.Name };
                    TreeView view = Find<TreeView>(tree);
                    TreeNode root = view.Nodes[0];
                    root.Expand();
                    TreeNode modules = root.Nodes.Cast<TreeNode>().First(n => n.Text == "Modules");
                    modules.Expand();
                    TreeNode plant = modules.Nodes.Cast<TreeNode>().First(n => n.Text == "Plant");
                    plant.Expand();
                    Assert.Contains("Unit1", plant.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    // Expected to return 0 for a path it finds, and to leave that module's node
                    // selected.
                    Assert.Equal(0, tree.locateModule("\\\\" + _server.Name + "\\Plant\\Unit1"));
                    Assert.Equal("Unit1", tree.SelectedNode.getName());

                    ContextMenu menu = null;
                    // Stores the menu the tree built for the latest right-click, so the test can
                    // click its entries with PerformClick.
                    tree.MenuSelected += (s, e) => { menu = e.SelectedMenu; e.Handled = true; };
                    RightClick(view, plant);
                    Assert.NotNull(menu);
                    Assert.True(menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "New Module...").Enabled);

                    // The module dialog is modal: this timer types the name Area2 and confirms.
                    Timer driver = new Timer { Interval = 100 };
                    driver.Tick += (s, e) =>
                    {
                        ModuleEditDlg dialog = Application.OpenForms.OfType<ModuleEditDlg>().FirstOrDefault();
                        if (dialog == null)
                            return;
                        driver.Stop();
                        Find<TextBox>(dialog).Text = "Area2";
                        Find<Button>(dialog, b => b.Text == "OK").PerformClick();
                    };
                    // The right-click on Modules rebuilds the captured menu, whose New... entry is
                    // then clicked.
                    RightClick(view, modules);
                    driver.Start();
                    menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "New...").PerformClick();
                    driver.Dispose();

                    Assert.Contains("Area2", modules.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Contains("Plant", modules.Nodes.Cast<TreeNode>().Select(n => n.Text));

                    TreeNode properties = plant.Nodes.Cast<TreeNode>().First(n => n.Text.Trim() == "Properties");
                    properties.Expand();
                    Assert.Equal(new[] { "capacity" }, properties.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    RightClick(view, properties);
                    // Adds the property volume=55 through the property dialog.
                    AnswerPropertyDialog(menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "New Property..."), "volume", "55");
                    // Sorted before comparing, so only the set of names is checked, not the node
                    // order.
                    Assert.Equal(new[] { "capacity", "volume" }, properties.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
                    RightClick(view, properties.Nodes.Cast<TreeNode>().Single(n => n.Text == "volume"));
                    // Renames volume to vol. A null value leaves the value field as the dialog
                    // loaded it, so 55 is kept.
                    AnswerPropertyDialog(menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Properties..."), "vol", null);
                    Assert.Equal(new[] { "capacity", "vol" }, properties.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));

                    // Deleting asks for confirmation. This timer scans every open form for a Yes
                    // button and clicks the first one it finds.
                    Timer confirm = new Timer { Interval = 100 };
                    confirm.Tick += (s, e) =>
                    {
                        Button yes = Application.OpenForms.Cast<Form>().Select(f => Find<Button>(f, b => b.Text == "Yes")).FirstOrDefault(b => b != null);
                        if (yes == null)
                            return;
                        confirm.Stop();
                        yes.PerformClick();
                    };
                    RightClick(view, properties.Nodes.Cast<TreeNode>().Single(n => n.Text == "capacity"));
                    confirm.Start();
                    menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Delete").PerformClick();
                    confirm.Dispose();
                    Assert.Equal(new[] { "vol" }, properties.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Null(error);
                }
            });
            // A new server object reads what was stored after the window is gone. Area2 exists,
            // and Plant holds only vol=55, since capacity was deleted and volume renamed.
            Server readBack = new PISDKClass().Servers.DefaultServer;
            Assert.Equal("Area2", readBack.PIModuleDB.PIModules["Area2"].Name);
            Assert.Equal(new[] { "vol=55" }, readBack.PIModuleDB.PIModules["Plant"].PIProperties.Cast<PIProperty>().Select(p => p.Name + "=" + p.Value));
        }

        [Fact]
        public void RenamingAPropertyWhoseValueIsNullSavesTheNewName()
        {
            // A property whose value is null. The test checks that renaming it still stores the
            // new name.
            _server.PIModuleDB.PIModules.Add("Plant", null).PIProperties.Add("empty", null);
            string error = null;
            OnUIThread(() =>
            {
                using (Form host = new Form())
                using (MDBTreeNet tree = new MDBTreeNet { Dock = DockStyle.Fill })
                {
                    tree.Error += (s, e) => error = error ?? e.message;
                    host.Controls.Add(tree);
                    host.Show();
                    tree.ServerNames = new[] { _server.Name };
                    TreeView view = Find<TreeView>(tree);
                    view.Nodes[0].Expand();
                    TreeNode modules = view.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Modules");
                    modules.Expand();
                    TreeNode plant = modules.Nodes.Cast<TreeNode>().First(n => n.Text == "Plant");
                    plant.Expand();
                    TreeNode properties = plant.Nodes.Cast<TreeNode>().First(n => n.Text.Trim() == "Properties");
                    properties.Expand();

                    ContextMenu menu = null;
                    tree.MenuSelected += (s, e) => { menu = e.SelectedMenu; e.Handled = true; };
                    RightClick(view, properties.Nodes.Cast<TreeNode>().Single(n => n.Text == "empty"));
                    bool answered = false;
                    Timer driver = new Timer { Interval = 100 };
                    driver.Tick += (s, e) =>
                    {
                        PropertyEditDlg dialog = Application.OpenForms.OfType<PropertyEditDlg>().FirstOrDefault();
                        // Ticks wait until the dialog's name field shows text.
                        if (dialog == null || dialog.Controls.Find("propName", true).Single().Text == "")
                            return;
                        // A refused save leaves the dialog open; it is then cancelled.
                        if (!answered)
                            dialog.Controls.Find("propName", true).Single().Text = "blank";
                        // The timer is never stopped, so it keeps ticking until Dispose. After the
                        // first answer, every tick clicks Cancel on any dialog still open.
                        Find<Button>(dialog, b => b.Text == (answered ? "Cancel" : "OK")).PerformClick();
                        answered = true;
                    };
                    driver.Start();
                    menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Properties...").PerformClick();
                    driver.Dispose();
                    Assert.Null(error);
                }
            });
            // Only blank remains, so the rename was stored even though the value was null.
            Assert.Equal(new[] { "blank" }, new PISDKClass().Servers.DefaultServer.PIModuleDB.PIModules["Plant"].PIProperties.Cast<PIProperty>().Select(p => p.Name));
        }

        /// <summary>Clicks a menu entry that opens the property dialog, and saves the dialog with the name (and value) given.</summary>
        private static void AnswerPropertyDialog(MenuItem entry, string name, string value)
        {
            Timer driver = new Timer { Interval = 100 };
            driver.Tick += (s, e) =>
            {
                PropertyEditDlg dialog = Application.OpenForms.OfType<PropertyEditDlg>().FirstOrDefault();
                if (dialog == null || dialog.Controls.Find("propName", true).Single().Text == "")
                    return;
                driver.Stop();
                // Replaces the name the dialog loaded. The value field is changed only when a
                // value is given.
                dialog.Controls.Find("propName", true).Single().Text = name;
                if (value != null)
                    dialog.Controls.Find("dataValueText", true).Single().Text = value;
                Find<Button>(dialog, b => b.Text == "OK").PerformClick();
            };
            driver.Start();
            // Returns after the modal dialog closes, by which point the timer has stopped itself.
            entry.PerformClick();
            driver.Dispose();
        }

        /// <summary>
        /// Runs windows on a thread of their own, as a program's UI thread: the test runner's thread is a
        /// pool thread, on which the tree hands its updates to itself and waits for them.
        /// </summary>
        private static void OnUIThread(Action body)
        {
            Exception failure = null;
            // Exceptions are caught on the new thread, because an unhandled exception there would
            // end the process instead of failing the test.
            System.Threading.Thread ui = new System.Threading.Thread(() => { try { body(); } catch (Exception e) { failure = e; } });
            // The apartment must be set to STA before Start, as WinForms windows need.
            ui.SetApartmentState(System.Threading.ApartmentState.STA);
            ui.Start();
            ui.Join();
            // A failure is rethrown on the test thread with its original stack trace kept.
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// OnNodeMouseClick is protected, so reflection raises a right-button click 2 px inside the
        /// node's bounds. This reaches the tree's handlers without any real mouse input.
        /// </summary>
        private static void RightClick(TreeView view, TreeNode node)
        {
            typeof(TreeView).GetMethod("OnNodeMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(view, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2) });
        }
    }

    /// <summary>Reaches the editor's internal check of the library's buffering.</summary>
    internal static class PIArchiveEditorAccess
    {
        internal static bool IsSDKBufferingEnabled(PISDKClass sdk)
        {
            // Looks up the non-public static method by name and invokes it with a null target,
            // since it is static. The boxed result is unboxed to bool.
            return (bool)typeof(PIArchiveEditor).GetMethod("IsSDKBufferingEnabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { sdk });
        }
    }
}
