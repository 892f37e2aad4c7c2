using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The Event Frames navigator's tree (009 TransfersNavigatorPlugIn → AFTreeView.SetAFRoot(event frame searches)):
    /// a search saved into the loaded folder shows as its node without a refresh, and another object of that search
    /// (as the navigator holds after a refresh) selects the node again.
    /// </summary>
    public sealed class SearchFolderTests : IDisposable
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
        public void NewSearch_InLoadedSearchFolder_ShowsItsNode()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.CheckIn();

            var searches = new AFEventFrameSearches("Event Frame Searches", db) { PersistName = _host };
            searches.Add(new AFEventFrameSearch(db, true) { Name = "Search A" });
            using (var form = new Form())
            {
                var tree = new AFTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(tree);
                form.Show();
                tree.SetAFRoot(searches, null, null);
                tree.Nodes[0].Expand();
                Application.DoEvents();

                searches.Add(new AFEventFrameSearch(db, true) { Name = "Search B" });
                var wait = Stopwatch.StartNew();
                while (tree.Nodes[0].Nodes.Count < 2 && wait.ElapsedMilliseconds < 5000)
                    Application.DoEvents();

                Assert.Equal(new[] { "Search A", "Search B" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

                // Another object of the same search, as the navigator holds after a refresh, selects its node.
                tree.AFSelect(new AFEventFrameSearch(db, true) { Name = "Search B" }, null, null, null);
                Assert.Equal("Search B", tree.SelectedNode?.Text);
            }
        }
    }
}
