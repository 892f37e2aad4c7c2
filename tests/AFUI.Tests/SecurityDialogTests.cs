/*
 * Opens the access-control editor through AFOperations.EditSecurity on element Pump1 and checks
 * that granting Write to World is saved. The constructor sets the server variables before any test
 * code runs. The test adds or reuses the host and checks in a database with the element. It then
 * starts a WinForms timer whose tick finds the visible editor, selects World, ticks a right and
 * clicks OK while EditSecurity waits. Any exception in the tick is collected and the editor
 * cancelled, so the call returns and the asserts report the failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's Security dialog (AFOperations.EditSecurity → the access-control editor) on an
    /// element of the asset server stand-in (AF_SERVER_STANDIN), with a server name and store folder of
    /// the test's own. The editor is driven as a user would: an entry picked, a right ticked, OK clicked.
    /// </summary>
    public sealed class SecurityDialogTests : IDisposable
    {
        private readonly string _host = "afsec-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        /// <summary>
        /// Set in the constructor, so every test in the class has them before PISystems is used.
        /// </summary>
        public SecurityDialogTests()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
        }

        public void Dispose()
        {
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        /// <summary>
        /// Yields every descendant lazily in pre-order: a child, then all of its descendants, then
        /// the next sibling.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in All(child))
                    yield return inner;
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // First throws when no control of that type and name exists; inside the tick, the
            // catch collects that exception.
            return All(parent).OfType<T>().First(c => c.Name == name);
        }

        [Fact]
        public void EditSecurity_GrantWriteToWorld_IsSavedOnTheServer()
        {
            var systems = new PISystems();
            // Reuses a registered host of this name, or else adds it.
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("Pump1");
            db.CheckIn();
            // Baseline: World holds only r and rd before the edit; the entries before World are
            // not checked here.
            Assert.EndsWith("|World:A(r,rd)", pump.Security.GetSecurityString());

            var failures = new List<Exception>();
            string title = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The first visible open form is taken as the editor; the tick does nothing until
                // one appears.
                Form editor = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (editor == null)
                    return;
                // Stopped at once, so a later tick cannot drive the editor a second time.
                timer.Stop();
                try
                {
                    title = editor.Text;
                    // The second entry is World's; the element offers All, Read, Write, Read Write, Admin.
                    Find<ListBox>(editor, "entriesList").SelectedIndex = 1;
                    // Ticking index 2 adds w to World's rights, which the final string expects.
                    Find<CheckedListBox>(editor, "rightsList").SetItemChecked(2, true);
                    Find<Button>(editor, "okButton").PerformClick();
                }
                catch (Exception e)
                {
                    failures.Add(e);
                    // Cancel closes the editor, so EditSecurity returns instead of waiting
                    // forever.
                    editor.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            try
            {
                AFOperations.EditSecurity(null, pump);
            }
            finally
            {
                timer.Dispose();
            }

            Assert.Empty(failures);
            Assert.Equal("Permissions for Pump1", title);
            // Refreshed before the check, so the string read is the one after the editor's save.
            pump.Refresh();
            // World goes from A(r,rd) to A(r,w,rd), gaining only w.
            Assert.Equal("Administrators:A(r,w,d,x,a,rd,wd,s,so,an)|World:A(r,w,rd)", pump.Security.GetSecurityString());
        }
    }
}
