/*
 * The tests check which commands the explorer's context menu offers on database objects, and when
 * its item-click handlers run. Each test registers its own randomly named host through the
 * AF_SERVER_STANDIN variables, connects, builds a checked-in "Plant" database and points an AFMenu
 * at one object. Dispose removes the host and deletes its store folder.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's context menu (AFMenu) on the collections of a database of the asset server stand-in.
    /// </summary>
    public sealed class CollectionMenuTests : IDisposable
    {
        /// <summary>
        /// A random host per test instance keeps servers and store folders apart between tests.
        /// </summary>
        private readonly string _host = "afui-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _data = Path.Combine(Path.GetTempPath(), "afui-tests");

        public void Dispose()
        {
            // Removes the host name from the known servers before its folder is deleted.
            new PISystems().Remove(_host);
            string store = Path.Combine(_data, _host);
            // The existence check avoids the exception Directory.Delete throws for a missing
            // folder.
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        [Fact]
        public void EachCollectionOfADatabase_OffersItsNewCommand()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.Elements.Add("P1");
            db.CheckIn();

            // Each item is cast to object so that all five tuples share one type and fit in one
            // implicitly typed array.
            var cases = new[]
            {
                Tuple.Create((object)db.Elements, AFMenu.MenuCommand.NewElement),
                Tuple.Create((object)db.ElementTemplates, AFMenu.MenuCommand.NewElementTemplate),
                Tuple.Create((object)db.EnumerationSets, AFMenu.MenuCommand.NewEnumerationSet),
                Tuple.Create((object)db.Tables, AFMenu.MenuCommand.NewTable),
                Tuple.Create((object)db.ReferenceTypes, AFMenu.MenuCommand.NewReferenceType),
            };
            // One menu is reused; setting AFObject retargets it for each case.
            using (var menu = new AFMenu())
            {
                foreach (var c in cases)
                {
                    menu.AFObject = c.Item1;
                    // The message names the collection type and the command, so a failure shows
                    // which pair was not enabled.
                    Assert.True(menu.IsMenuCommandEnabled(c.Item2), c.Item1.GetType().Name + " offers no " + c.Item2);
                }
            }
        }

        [Fact]
        public void AnAnalysisTemplateOfAWritableDatabase_OffersNewTemplate()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            OSIsoft.AF.Analysis.AFAnalysisTemplate template = db.AnalysisTemplates.Add("Efficiency");
            db.CheckIn();

            using (var menu = new AFMenu())
            {
                menu.AFObject = template;
                Assert.True(menu.IsMenuCommandEnabled(AFMenu.MenuCommand.NewTemplate));
            }
        }

        private sealed class ClickableMenu : AFMenu
        {
            /// <summary>
            /// OnItemClicked is protected; this raises the click event as a user click would, with
            /// no real mouse input.
            /// </summary>
            public void Click(ToolStripItem item) { OnItemClicked(new ToolStripItemClickedEventArgs(item)); }
        }

        [Fact]
        public void ItemClicked_ClosesTheMenuBeforeTheCommandRuns()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            AFCategory rotating = db.ElementCategories.Add("Rotating");
            db.CheckIn();

            using (var menu = new ClickableMenu())
            {
                // Starts true, so the assertion also fails if the handler never runs.
                bool openDuringCommand = true;
                // Records whether the menu was still visible at the moment the click handler ran.
                menu.MenuItemClicked += (s, e) => { openDuringCommand = menu.Visible; e.Handled = true; };
                menu.AFObject = rotating;
                // Shown first so that Visible is true before the click.
                menu.Show(new Point(10, 10));
                Assert.True(menu.Visible);
                // A Properties sheet is modal: the menu must be gone before it opens.
                menu.Click(menu.FindMenuItem(AFMenu.MenuCommand.Properties));
                Assert.False(openDuringCommand);
            }
        }
    }
}
