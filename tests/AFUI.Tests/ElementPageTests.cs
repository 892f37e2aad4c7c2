/*
 * Tests the element General page in three situations. The first is its default attribute list. The
 * second is what the page shows after the view control moves through several objects. The third is
 * the state of its navigation buttons after the selection shrinks from two elements to one. Each
 * test creates and checks in its own database before building a form, then calls DoEvents after
 * each change because the page updates as messages are handled.
 */
using System;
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
    /// An element's General page (the explorer's element designer) on an element of the asset server stand-in.
    /// </summary>
    public sealed class ElementPageTests : IDisposable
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
        public void DefaultAttributeList_OffersNoneThenEachAttributeOnce()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement pump = db.Elements.Add("P1");
            pump.Attributes.Add("State");
            pump.Attributes.Add("Flow");
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGeneralElementPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                page.AFObject = pump;
                form.Show();
                Application.DoEvents();

                // Found anywhere under the page. Single fails if the name is missing or repeated,
                // and the cast fails if the control is not a ComboBox.
                ComboBox list = (ComboBox)page.Controls.Find("cmbDefaultAttribute", true).Single();
                // Items are rendered through GetItemText, as the box displays them. The expected
                // list is <None> first, then each attribute once, with Flow ahead of State even
                // though State was added first.
                Assert.Equal(new[] { "<None>", "Flow", "State" }, list.Items.Cast<object>().Select(list.GetItemText).ToArray());
            }
        }

        [Fact]
        public void ViewShowingNewElement_ThenAnother_GeneralPageShowsTheOther()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Works");
            AFElement p1 = db.Elements.Add("P1");
            db.CheckIn();

            using (var form = new Form())
            {
                // The explorer's element designer: the database is shown, a new element, then P1 picked in the tree.
                var view = new AFViewControl { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                view.AFSetObject(db);
                Application.DoEvents();
                // The element added here is never checked in. It only puts a new element on the
                // page before P1 is shown.
                view.AFSetObject(db.Elements.Add("Element"));
                Application.DoEvents();
                view.AFSetObject(p1);
                Application.DoEvents();

                // Selected by parent, since other pages in the view can also contain a valueName
                // box.
                Assert.Equal("P1", form.Controls.Find("valueName", true).Single(c => c.Parent is AFGeneralElementPage).Text);
            }
        }

        [Fact]
        public void TwoElementsShown_ThenOne_NavigationLinksAreEnabled()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFElement p1 = db.Elements.Add("P1");
            AFElement p2 = db.Elements.Add("P2");
            db.CheckIn();

            using (var form = new Form())
            {
                var page = new AFGeneralElementPage { Dock = DockStyle.Fill };
                form.Controls.Add(page);
                form.Show();
                // Elements takes an object array. Two elements are set first, then one, so the
                // page moves from a multiple selection to a single one.
                page.Elements = new object[] { p1, p2 };
                Application.DoEvents();
                page.Elements = new object[] { p1 };
                Application.DoEvents();

                // After narrowing to one element, both the Children and Parents buttons must be
                // enabled.
                Assert.True(page.Controls.Find("btnChildren", true).Single().Enabled);
                Assert.True(page.Controls.Find("btnParents", true).Single().Enabled);
            }
        }
    }
}
