/*
 * Each test adds its fresh host to the known servers, checks in a small element hierarchy, and
 * hosts an AFTreeView on a shown Form. It calls Application.DoEvents after each tree call, so
 * queued messages are handled before the asserts. Lines flattens the tree into indented text so a
 * whole tree can be compared in one assertion. Dispose removes the host from the known servers and
 * deletes its store under the shared data folder, which all the UI tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The explorer's element browser (009 ElementNavigatorPlugIn → AFTreeView.SetAFRoot(database)) on a
    /// database of the asset server stand-in: the nodes are loaded from the server as they are expanded.
    /// </summary>
    public sealed class AssetTreeTests : IDisposable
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

        /// <summary>
        /// Depth first, parent before children, with two more spaces per level: "Plant", then "
        /// Elements", then "    Area1".
        /// </summary>
        private static IEnumerable<string> Lines(TreeNodeCollection nodes, string indent)
        {
            foreach (TreeNode node in nodes)
            {
                yield return indent + node.Text;
                // Recursion into the child nodes adds the deeper indent, and the yields keep
                // parent-then-children order.
                foreach (string line in Lines(node.Nodes, indent + "  "))
                    yield return line;
            }
        }

        [Fact]
        public void SetAFRoot_Database_ExpandingShowsTheElementHierarchy()
        {
            // Set before the PISystems is built, so the new host is served from the store under
            // _data.
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            // Area1 has a child and Pump3 none, so the expanded tree shows both a nested and a
            // leaf element.
            db.Elements.Add("Area1").Elements.Add("Pump1");
            db.Elements.Add("Pump3");
            db.CheckIn();

            using (var form = new Form())
            {
                // The library's collections off, as the Elements navigator has them.
                var tree = new AFTreeView { Dock = DockStyle.Fill, ShowElementTemplates = false, ShowAnalysisTemplates = false, ShowCaseTemplates = false,
                    ShowEventFrameTemplates = false, ShowModelTemplates = false, ShowNotificationTemplates = false, ShowTransferTemplates = false,
                    ShowCategories = false, ShowEnumerations = false, ShowReferenceTypes = false, ShowTables = false };
                form.Controls.Add(tree);
                // Showing the form creates the tree's window handle before SetAFRoot fills it.
                form.Show();
                tree.SetAFRoot(db);
                Application.DoEvents();
                // Before expanding, the children of the elements are not loaded.
                Assert.DoesNotContain("    Area1", Lines(tree.Nodes, string.Empty));

                // ExpandAll on the root opens every level, loading each element's children as its
                // node expands.
                tree.Nodes[0].ExpandAll();
                Application.DoEvents();

                // Area1 with Pump1 nested under it, then Pump3, all under the Elements node
                // beneath the database.
                Assert.Equal(new[] { "Plant", "  Elements", "    Area1", "      Pump1", "    Pump3" }, Lines(tree.Nodes, string.Empty).ToArray());
            }
        }

        [Fact]
        public void AFSelect_ElementBelowAnotherElement_SelectsItsNodeUnderTheDatabase()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            // Area0 with Pump0 forms a sibling branch, so the selection must follow the given path
            // instead of the first pump it finds.
            db.Elements.Add("Area0").Elements.Add("Pump0");
            var pump = db.Elements.Add("Area1").Elements.Add("Pump1");
            db.CheckIn();

            using (var form = new Form())
            {
                var tree = new AFTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(tree);
                form.Show();
                tree.SetAFRoot(db, null, null);
                Application.DoEvents();

                // The last argument is the element's path relative to the database, which the tree
                // follows down through Area1.
                tree.AFSelect(pump, null, null, @"Area1\Pump1");
                Application.DoEvents();

                // Falls back to Guid.Empty when the selected node is missing, is not an
                // AFTreeNode, or holds no element, and Guid.Empty never equals the pump's ID.
                Assert.Equal(pump.ID, (tree.SelectedNode as AFTreeNode)?.AFObject is OSIsoft.AF.Asset.AFElement e ? e.ID : Guid.Empty);
            }
        }

        [Fact]
        public void AFSelect_AttributeCategories_SelectsTheirNodeAgain()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            // One category is added and checked in, so the database has a category collection with
            // content when the tree is filled.
            db.AttributeCategories.Add("Limits");
            db.CheckIn();

            using (var form = new Form())
            {
                var tree = new AFTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(tree);
                form.Show();
                tree.SetAFRoot(db, null, null);
                Application.DoEvents();

                // As the explorer puts a navigator back after a check-in or refresh.
                tree.AFSelect(db.AttributeCategories, null, null, null);
                Application.DoEvents();

                // Assert.Same requires the node to hold the very collection object passed to
                // AFSelect, not an equal one.
                Assert.Same(db.AttributeCategories, (tree.SelectedNode as AFTreeNode)?.AFObject);
            }
        }
    }
}
