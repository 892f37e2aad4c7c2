/*
 * Drives the attribute search dialog end to end. A database is created and checked in with three
 * elements, each holding Flow and Level attributes. The dialog's name boxes are then filled, its
 * Search button clicked and the returned attributes compared by path. Dispose removes the test's
 * server entry and deletes its data folder; xUnit builds a new instance for every test and
 * disposes it afterward.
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
    /// The attribute search dialog the data reference editors open (043 OtherAttributeDlg, 044 AutoCreate,
    /// 021 CompletionAidHelper): the attribute and element name fields are filled, Search is clicked and
    /// the found attributes are returned.
    /// </summary>
    public sealed class AttributeSearchTests : IDisposable
    {
        /// <summary>
        /// The name is "afui-" plus the first eight hex digits of a fresh GUID, for example
        /// afui-3f2a9c1b, so each test instance gets its own server name and data subfolder.
        /// </summary>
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
        public void Search_AttributeAndElementNames_FindsTheMatchingAttributes()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            foreach (string name in new[] { "Pump1", "Pump2", "Tank1" })
            {
                AFElement element = db.Elements.Add(name);
                element.Attributes.Add("Flow");
                element.Attributes.Add("Level");
            }
            db.CheckIn();

            using (var dialog = new AttributeSearchDialog(false) { Database = db, ReturnEntireQuery = true })
            {
                dialog.Show();
                dialog.Controls.Find("txtAttributeName", true).Single().Text = "Flow";
                dialog.Controls.Find("txtOwnerName", true).Single().Text = "Pump*";
                ((Button)dialog.Controls.Find("btnSearch", true).Single()).PerformClick();
                // Processes pending window messages once, so any work the click queued on the UI
                // thread runs before Attributes is read.
                Application.DoEvents();

                // Paths are taken relative to db and sorted, so the order of results does not
                // matter. Pump* matches Pump1 and Pump2 but not Tank1, and Flow excludes Level,
                // which leaves two paths.
                string[] found = dialog.Attributes.Cast<AFAttribute>().Select(a => a.GetPath(db)).OrderBy(p => p).ToArray();
                // On an empty result, the failure message shows the dialog's found-count text.
                Assert.True(found.Length > 0, dialog.Controls.Find("txtFoundCount", true).Single().Text);
                Assert.Equal(new[] { @"Pump1|Flow", @"Pump2|Flow" }, found);
            }
        }
    }
}
