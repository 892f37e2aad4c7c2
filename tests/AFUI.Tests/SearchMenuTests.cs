using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's search commands: New Search on an event frame search (its menu entry and the link of
    /// its empty list) opens the event frame search dialog, and OK adds the new search to the event frame
    /// searches beside it. The search control's add-criteria button keeps a menu when its search identity changes;
    /// one click on a criterion's remove icon asks for one removal.
    /// </summary>
    public sealed class SearchMenuTests : IDisposable
    {
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");
        private readonly List<string> _keys = new List<string>();

        public void Dispose()
        {
            // The searches keep their settings in the user's registry: take out what this test wrote.
            foreach (string key in _keys)
                Registry.CurrentUser.DeleteSubKeyTree(UserSettings.AFUICommonRegPath + @"\" + key, false);
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void NewSearch_OnAnEventFrameSearch_AddsTheNewSearchBesideIt()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.CheckIn();

            // As the Event Frames navigator sets them up: the searches with their default search.
            var searches = new AFEventFrameSearches("Event Frame Searches", db) { PersistName = _host };
            _keys.Add(_host);
            var all = new AFEventFrameSearch(db, true) { Name = "Default Event Frame Search" };
            searches.Add(all);
            Assert.Single(searches);

            var failures = new List<Exception>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "EventFrameQueryDialog" && f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                dialog.Controls.Find("btnOK", true).OfType<Button>().Single().PerformClick();
            };
            // An error box instead of the dialog would keep the command waiting: close what is open then.
            var watchdog = new Timer { Interval = 30000 };
            watchdog.Tick += delegate
            {
                watchdog.Stop();
                Form[] open = Application.OpenForms.Cast<Form>().ToArray();
                failures.Add(new TimeoutException("Still open: " + string.Join(" | ", open.Select(f => f.Name + " '" + f.Text + "'"))));
                foreach (Form form in Enumerable.Reverse(open))
                    form.Close();
            };
            object made;
            timer.Start();
            watchdog.Start();
            try
            {
                made = AFOperations.PerformCommand(null, AFMenu.MenuCommand.NewSearch, all);
            }
            finally
            {
                timer.Dispose();
                watchdog.Dispose();
            }

            Assert.Empty(failures);
            AFEventFrameSearch search = Assert.IsType<AFEventFrameSearch>(made);
            _keys.Add(@"EventFrameSearches\" + search.Name);
            Assert.Equal(2, searches.Count);
            Assert.Same(search, searches[1]);
        }

        [Fact]
        public void SearchIdentityChangedAfterLoad_AddCriteriaButtonKeepsTheNewIdentitysMenu()
        {
            using (var form = new Form())
            {
                var search = new AFAdvancedSearchCtrl { DisplayExpandedMode = true, ExpandedModeAFIdentity = AFIdentity.Element, Dock = DockStyle.Fill };
                form.Controls.Add(search);
                form.Show();
                Application.DoEvents();
                var add = (AFDropDownButtonCtrl)search.Controls.Find("btnAddSearchCriteria", true).Single();
                Assert.NotNull(add.DropDownContextMenuStrip);

                search.ExpandedModeAFIdentity = AFIdentity.EventFrame;

                ContextMenuStrip menu = add.DropDownContextMenuStrip;
                Assert.NotNull(menu);
                Assert.False(menu.IsDisposed);
            }
        }

        [Fact]
        public void CriterionRemoveIcon_OneClick_AsksForOneRemoval()
        {
            using (var form = new Form())
            {
                // A criterion row as the search control builds it: a label with a remove button beside it.
                var row = new AFDropDownButtonCtrl("Maximum Query Count") { ActAsALabel = true, IncludeDeleteButton = true };
                form.Controls.Add(row);
                row.Location = new System.Drawing.Point(10, 10);
                form.Show();
                Application.DoEvents();
                int removals = 0;
                row.ButtonClicked += delegate { removals++; };

                // A mouse press and release on the middle of the remove icon, as the window system hands them to it.
                Control remove = form.Controls["Maximum Query Count_DeleteButton"];
                IntPtr middle = (IntPtr)((remove.Height / 2 << 16) | remove.Width / 2);
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (int msg in new[] { 0x201, 0x202 })
                    wndProc.Invoke(remove, new object[] { Message.Create(remove.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), middle) });
                Application.DoEvents();

                Assert.Equal(1, removals);
            }
        }
    }
}
