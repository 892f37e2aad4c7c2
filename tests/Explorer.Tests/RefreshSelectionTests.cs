/*
 * Opens the explorer on its Library navigator, waits until that navigator is active, expands
 * Element Templates and selects the Pump template. It then clicks File → Refresh and checks that
 * the navigator's CurrentBrowserSelection is still that template. Every step waits by pumping
 * messages, because activation and the tree selection reach the navigator only through the message
 * loop.
 */
using System.Linq;
using System.Windows.Forms;
using AFExplorer;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using Xunit;

namespace Explorer.Tests
{
    /// <summary>File → Refresh, the path Check In and Undo Check Out end with, as the explorer joins it to the Library navigator.</summary>
    public sealed class RefreshSelectionTests
    {
        [Fact]
        public void Refresh_KeepsTheTemplateSelectedInTheLibraryNavigator()
        {
            using (var server = new ExplorerFixture())
            {
                PluginServices.FindPlugins(ExplorerFixture.Bin, false);
                using (var explorer = new frmAFExplorer(server.Database(), "Library", null, null, false, false))
                {
                    explorer.Show();
                    // Each plug-in is asked for a navigator named Library; the first one that
                    // returns a navigator rather than null is used.
                    AFNavigatorPlugIn library = explorer.PlugIns.Select(p => p.GetNavigatorPlugIn("Library")).First(n => n != null);
                    Assert.True(ExplorerFixture.PumpUntil(() => library.IsActive, 60));
                    var tree = (AFTreeView)library.GetBrowserControl();
                    // The tree is walked as root node, then its first child, then the child named
                    // Element Templates. Single throws if that name is missing or appears twice.
                    TreeNode templates = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Element Templates");
                    templates.Expand();
                    tree.SelectedNode = templates.Nodes.Cast<TreeNode>().Single(n => n.Text == "Pump");
                    // Confirms that the selection has reached the navigator before refreshing, so
                    // the last check tests Refresh and not a selection that never took hold.
                    Assert.True(ExplorerFixture.PumpUntil(() => (library.CurrentBrowserSelection as AFElementTemplate)?.Name == "Pump", 60));

                    ((MenuStrip)explorer.Controls["menuStrip1"]).Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>())
                        .Single(i => i.Name == "menuItemRefresh").PerformClick();

                    // The failure message shows what the selection became after Refresh;
                    // concatenating with "" turns a null selection into an empty string instead of
                    // throwing.
                    Assert.True(ExplorerFixture.PumpUntil(() => (library.CurrentBrowserSelection as AFElementTemplate)?.Name == "Pump", 10), "" + library.CurrentBrowserSelection);
                }
            }
        }
    }
}
