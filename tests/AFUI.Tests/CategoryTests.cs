/*
 * Each test checks how element categories change on the server named by the AF_SERVER_STANDIN and
 * AF_SERVER_STANDIN_DATA environment variables, under a host name of its own. Every test follows
 * the same order: set both variables, add and connect the host, build a "Plant" database and check
 * it in, then act through the element, the categories control or the explorer's operations and
 * assert. Dispose undoes the host registration and deletes that host's store folder.
 */
using System;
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
    /// The categories of an element on the asset server stand-in, as the explorer's element page changes them.
    /// </summary>
    public sealed class CategoryTests : IDisposable
    {
        /// <summary>
        /// "afui-" plus the first 8 hex digits of a new GUID. xUnit builds a new instance for each
        /// test, so no two tests share a host name or a store folder.
        /// </summary>
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// All hosts share this parent folder under the temp path, but Dispose deletes only the
        /// subfolder named after this instance's host.
        /// </summary>
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            // Removes the host from the known servers, so a later PISystems instance does not list
            // a server whose data folder is gone.
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            // Directory.Delete throws on a missing folder, so this check lets Dispose finish when
            // nothing was written there.
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void RemovingTheLastCategoryOfAnElement_IsCheckedIn()
        {
            // The variables must be set before Add and Connect below, since they are read from the
            // process environment, which every test in the process shares.
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory pumps = db.ElementCategories.Add("Pumps");
            AFElement p1 = db.Elements.Add("P1");
            p1.Categories.Add(pumps);
            // Checks in the category and element first, so the removal below is a change to
            // checked-in state.
            db.CheckIn();

            p1.Categories.Remove(pumps);
            p1.CheckIn();
            // Refresh rereads the element after the check-in, so the assertion sees what was
            // stored rather than the local list that Remove already emptied.
            p1.Refresh();

            Assert.Empty(p1.Categories.Select(c => c.Name));
        }

        /// <summary>The categories control as the element page uses it, its rebuild from the selection exposed.</summary>
        private sealed class CategoriesCtrl : AFCategoriesCtrl
        {
            /// <summary>
            /// ReinitializeCategories is protected; this wrapper lets the test rebuild the lists
            /// from AFObjects without showing the control.
            /// </summary>
            public void Rebuild() => ReinitializeCategories();
        }

        [Fact]
        public void CategoriesOfSeveralElements_UnionKeepsTheFirstElementsCategories()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory a = db.ElementCategories.Add("A"), b = db.ElementCategories.Add("B"), c = db.ElementCategories.Add("C");
            AFElement p1 = db.Elements.Add("P1");
            p1.Categories.Add(a);
            p1.Categories.Add(b);
            AFElement p2 = db.Elements.Add("P2");
            p2.Categories.Add(b);
            p2.Categories.Add(c);
            db.CheckIn();

            using (var ctrl = new CategoriesCtrl { CategoryIdentity = AFIdentity.CategoryElement })
            {
                ctrl.AFObjects = new object[] { p1, p2 };
                // The rebuild must come after AFObjects is set, because it works from that
                // selection.
                ctrl.Rebuild();

                // P1 has {A, B} and P2 has {B, C}, so only B is on both.
                Assert.Equal("B", ctrl.CategoryItemsIntersection);
                // The union is one semicolon-separated string whose order is not asserted, so the
                // names are sorted before comparing: A, B, C.
                Assert.Equal(new[] { "A", "B", "C" }, ctrl.CategoryItemsUnion.Split(';').OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void DeletingACategoryOfTheDatabase_IsCheckedIn()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.ElementCategories.Add("Rotating");
            db.CheckIn();

            // The list's Delete (Delete Object), then Check In.
            Assert.True(AFOperations.Delete(null, db.ElementCategories["Rotating"], db, false));
            db.CheckIn();

            // A new PISystems instance looks the host up again, so the check goes through fresh
            // objects instead of db.
            Assert.Empty(new PISystems(true)[_host].Databases["Plant"].ElementCategories);
        }

        [Fact]
        public void CategorizingSeveralElements_KeepsACategoryOfTheLastElement()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory a = db.ElementCategories.Add("A"), b = db.ElementCategories.Add("B"), c = db.ElementCategories.Add("C");
            AFElement p1 = db.Elements.Add("P1"), p2 = db.Elements.Add("P2"), p3 = db.Elements.Add("P3"), p4 = db.Elements.Add("P4");
            p1.Categories.Add(a);
            p2.Categories.Add(b);
            p4.Categories.Add(c);
            db.CheckIn();

            // Categorize on the four selected elements; OK at once, as the user presses it.
            var timer = new Timer { Interval = 100 };
            // A Windows Forms timer ticks on the UI message loop, which keeps running while the
            // modal dialog is open. Each tick clicks OK on every visible CategoriesListDlg, and
            // Single fails if a dialog has no btnOK or more than one.
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f is CategoriesListDlg).ToArray())
                    form.Controls.Find("btnOK", true).OfType<Button>().Single().PerformClick();
            };
            timer.Start();
            try
            {
                // Blocks until the dialog closes, which only the timer's click brings about.
                AFOperations.PerformCommand(null, AFMenu.MenuCommand.Categorize, new AFNamedCollectionList<AFElement>(new[] { p1, p2, p3, p4 }));
            }
            finally
            {
                // Disposed in finally so the timer cannot click dialogs opened later, even when
                // the command throws.
                timer.Dispose();
            }

            // C is on one element of four: mixed, so it stays where it is.
            Assert.Equal(new[] { "C" }, p4.Categories.Select(x => x.Name).ToArray());
        }
    }
}
