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
    /// The element search of the asset explorer (AFOperations.FindElements → element search dialog →
    /// the chosen elements) on a database of the asset server stand-in (AF_SERVER_STANDIN), each test with
    /// a server of its own name and a store folder of its own. The dialog is driven as a user would: the
    /// search text is typed, Search clicked, a found element selected and OK clicked.
    /// </summary>
    public sealed class ElementSearchTests : IDisposable
    {
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");
        private readonly AFDatabase _db;

        public ElementSearchTests()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            var systems = new PISystems();
            PISystem system = systems[_host] ?? systems.Add(_host);
            system.Connect();
            _db = CreatePlant(system);
        }

        public void Dispose()
        {
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        /// <summary>
        /// "Plant" with the elements Area1 (with Pump1 and Pump2 below it), Pump3 at the top and Tank1 at
        /// the top.
        /// </summary>
        private static AFDatabase CreatePlant(PISystem system)
        {
            AFDatabase db = system.Databases.Add("Plant");
            AFElement area = db.Elements.Add("Area1");
            area.Elements.Add("Pump1");
            area.Elements.Add("Pump2");
            db.Elements.Add("Pump3");
            db.Elements.Add("Tank1");
            db.CheckIn();
            return db;
        }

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
            return All(parent).OfType<T>().FirstOrDefault(c => name == null || c.Name == name);
        }

        /// <summary>
        /// Runs <paramref name="drive"/> on the first open form named <paramref name="formName"/> as soon
        /// as it is shown (from the message loop of the modal dialog), and closes it if the driver fails.
        /// </summary>
        private static Timer DriveWhenShown(string formName, Action<Form> drive, List<Exception> failures)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == formName && f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                try
                {
                    drive(form);
                }
                catch (Exception e)
                {
                    failures.Add(e);
                    form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Closes every open form once the time is up (an unexpected message box would otherwise keep
        /// the modal dialog, and the test, waiting), recording a failure with the forms' titles.
        /// </summary>
        private static Timer Watchdog(int milliseconds, List<Exception> failures)
        {
            var timer = new Timer { Interval = milliseconds };
            timer.Tick += delegate
            {
                timer.Stop();
                Form[] open = Application.OpenForms.Cast<Form>().ToArray();
                failures.Add(new TimeoutException("Still open: " + string.Join(" | ", open.Select(f => f.Name + " '" + f.Text + "' " + string.Join(" ", All(f).OfType<Label>().Select(l => l.Text))))));
                foreach (Form form in Enumerable.Reverse(open))
                    form.Close();
            };
            timer.Start();
            return timer;
        }

        /// <summary>Pumps messages until the condition holds (or the time is up).</summary>
        private static void WaitFor(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void FindElements_SearchForPumps_ReturnsTheElementTheUserPicked()
        {
            var failures = new List<Exception>();
            string[] shown = null;
            Timer timer = DriveWhenShown("ElementQueryDialog", dialog =>
            {
                // Let the dialog finish loading and painting before the user types.
                WaitFor(() => false, 500);
                Control search = Find<Control>(dialog, "txtSearchText");
                Assert.NotNull(search);
                search.Text = "Pump*";
                WaitFor(() => false, 300);
                Button searchButton = Find<Button>(dialog, "btnSearch");
                Assert.NotNull(searchButton);
                searchButton.PerformClick();

                ListView results = Find<ListView>(dialog, null);
                Assert.NotNull(results);
                WaitFor(() => results.Items.Count > 0, 5000);
                shown = results.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
                ListViewItem pump2 = results.Items.Cast<ListViewItem>().First(i => i.Text == "Pump2");
                pump2.Selected = true;
                pump2.Focused = true;
                WaitFor(() => false, 300);
                Find<Button>(dialog, "btnOK").PerformClick();
            }, failures);

            AFNamedCollectionList<AFElement> elements;
            DialogResult result;
            Timer watchdog = Watchdog(60000, failures);
            try
            {
                // As the spreadsheet add-in asks for elements: the criteria form of the search.
                AFElementCriteria criteria = null;
                result = AFOperations.FindElements(null, _db, ref criteria, false, false, false, false, out elements,
                    true, true, null, null, false, false, false);
            }
            finally
            {
                timer.Dispose();
                watchdog.Dispose();
            }

            Assert.Empty(failures);
            // All three pumps are found over the whole hierarchy, the tank is not.
            Assert.Equal(new[] { "Pump1", "Pump2", "Pump3" }, shown);
            Assert.Equal(DialogResult.OK, result);
            Assert.Single(elements);
            Assert.Equal("Pump2", elements[0].Name);
            Assert.Equal(@"\\" + _host + @"\Plant\Area1\Pump2", elements[0].GetPath());
        }

        [Fact]
        public void ElementCriteria_RootWithoutFullHierarchy_FindsOnlyTheRootsChildren()
        {
            AFElement area = _db.Elements["Area1"];
            Assert.NotNull(area);
            area.Elements["Pump1"].Elements.Add("Motor1");
            _db.CheckIn();
            string root = "Root:'" + area.GetPath(_db) + "'";

            var childrenOnly = new AFElementCriteria(_db, false) { RootElement = area, LastFullSearchString = root };
            Assert.Equal(new[] { "Pump1", "Pump2" }, Names(childrenOnly));

            var whole = new AFElementCriteria(_db, true) { RootElement = area, LastFullSearchString = root };
            Assert.Equal(new[] { "Motor1", "Pump1", "Pump2" }, Names(whole));
        }

        private static string[] Names(AFElementCriteria criteria)
        {
            IAFList list = criteria.Find();
            Assert.True(list != null, criteria.Status);
            return list.Cast<AFElement>().Select(e => e.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ElementSearch_SavedQueryOfCriteriaMadeInCode_FindsWithTheSameCriteria()
        {
            AFElementTemplate pump = _db.ElementTemplates.Add("Pump");
            AFCategory rotating = _db.ElementCategories.Add("Rotating");
            AFElement pump1 = _db.Elements["Area1"].Elements["Pump1"];
            pump1.Template = pump;
            pump1.Categories.Add(rotating);
            pump1.Description = "big pump";
            _db.Elements["Pump3"].Template = pump;
            _db.CheckIn();

            // As a saved search keeps criteria made in code: their search text (SaveQuery), read back
            // when the search is run.
            var criteria = new AFElementCriteria(_db, true) { Template = "Pump", Category = "Rotating", DescriptionFilter = "big pump", NameFilter = "Pump*" };
            criteria.LastAdvancedSearchQuery = AFElementCriteria.GetQueryString(criteria);
            var search = new AFElementSearch(_db) { AFElementCriteria = criteria };
            AFNamedCollectionList<AFElement> found = search.FindElements();

            AFElementCriteria read = search.AFElementCriteria;
            Assert.Equal("Pump", read.Template);
            Assert.Equal("Rotating", read.Category);
            Assert.Equal("big pump", read.DescriptionFilter);
            Assert.Equal(new[] { "Pump1" }, found.Select(e => e.Name).ToArray());
        }

        [Fact]
        public void ElementCriteria_MaximumQueryCount_KeepsTheTotalOfAllMatches()
        {
            var criteria = new AFElementCriteria(_db, true) { LastFullSearchString = "Name:'Pump*'", MaximumQueryCount = 2 };
            IAFList page = criteria.Find();
            Assert.True(page != null, criteria.Status);
            Assert.Equal(2, page.Count);
            Assert.Equal(3, criteria.TotalCount);
            Assert.Null(criteria.Status);
        }

        [Fact]
        public void ElementCriteria_AttributeSearchWithMaximumQueryCount_ReturnsOnePage()
        {
            var criteria = new AFElementCriteria(_db, true) { LastFullSearchString = "Name:'Pump*'", MaximumQueryCount = 2, AttributeValueQueries = new[] { new AFAttributeValueQuery() } };
            IAFList page = criteria.FindElementsByAttribute();
            Assert.True(page != null, criteria.Status);
            Assert.Equal(2, page.Count);
            Assert.Equal(3, criteria.TotalCount);
        }
    }
}
