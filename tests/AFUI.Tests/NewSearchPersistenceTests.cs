/*
 * Runs the New Search command on an AFElementSearches and answers the element search dialog by
 * clicking OK from a timer. It then checks that the new search is the collection's only item and
 * is listed by a second AFElementSearches loading persisted searches for the same database.
 * PerformCommand doesn't return while the dialog is open, so two WinForms timers, ticking on the
 * message loop that runs during the dialog, do the clicking and the giving up. Registry keys the
 * test writes are recorded in _keys, and Dispose deletes them along with the host and its folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// New Search on the explorer's Element Searches: OK in the element search dialog keeps the new search, so the
    /// searches loaded again (as the Elements navigator does at its next start) list it.
    /// </summary>
    public sealed class NewSearchPersistenceTests : IDisposable
    {
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");
        /// <summary>
        /// Filled as the test goes, so a test that fails before the search exists only cleans up
        /// the persist name's key.
        /// </summary>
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
        public void NewSearch_OnElementSearches_IsListedWhenTheSearchesAreLoadedAgain()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.Elements.Add("P1");
            db.CheckIn();

            // The unique host name as PersistName gives this test its own settings key.
            var searches = new AFElementSearches("Element Searches", db) { PersistName = _host };
            _keys.Add(_host);

            var failures = new List<Exception>();
            // Checks every 100 ms for a visible form named ElementQueryDialog, and stops itself
            // before clicking so OK is pressed only once.
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "ElementQueryDialog" && f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                dialog.Controls.Find("btnOK", true).OfType<Button>().Single().PerformClick();
            };
            // An error box instead of the dialog would keep the command waiting: close what is open then.
            var watchdog = new Timer { Interval = 30000 };
            // After 30 seconds it records a TimeoutException naming the open forms and closes them
            // newest first. PerformCommand can then return, so the test fails at Assert.Empty
            // instead of hanging.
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
                made = AFOperations.PerformCommand(null, AFMenu.MenuCommand.NewSearch, searches);
            }
            finally
            {
                // Disposed in finally so a throwing command leaves no timer to tick into later
                // tests.
                timer.Dispose();
                watchdog.Dispose();
            }

            Assert.Empty(failures);
            AFElementSearch search = Assert.IsType<AFElementSearch>(made);
            // The search's own settings sit under ElementSearches\ plus its name, so that key is
            // recorded for Dispose.
            _keys.Add(@"ElementSearches\" + search.Name);
            Assert.Same(search, searches.Single());

            // A fresh collection with the same PersistName sees only what was persisted, not the
            // in-memory search.
            var loaded = new AFElementSearches("Element Searches", db) { PersistName = _host };
            loaded.LoadPersistedSearches(db);
            // Exactly the one new search by name; any leftover persisted search would make the
            // array longer.
            Assert.Equal(new[] { search.Name }, loaded.Select(s => s.Name).ToArray());
        }
    }
}
