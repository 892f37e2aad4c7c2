/*
 * Opens the explorer on a database from the fixture and waits until the navigation pane strip
 * shows a Library button. It then drives the Navigation Pane Options dialog through a timer: the
 * menu click does not return until the dialog closes, so the timer's Tick, running on the dialog's
 * message loop, finds the dialog, unchecks Library and presses OK. The final assertion comes
 * straight after the click with no pumping, so it holds only because the pane has already changed
 * by the time PerformClick returns.
 */
using System.Linq;
using System.Windows.Forms;
using AFExplorer;
using Xunit;

// The explorer's windows and the fixture's environment are the process's own: one test class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Explorer.Tests
{
    /// <summary>View → Navigation Pane Options… as the explorer joins it to the navigation pane.</summary>
    public sealed class NavigationPaneTests
    {
        [Fact]
        public void OptionsOK_WithLibraryUnchecked_TakesLibraryOutOfThePane()
        {
            using (var server = new ExplorerFixture())
            {
                // Runs before the form is constructed, so the form is built with whatever plug-ins
                // the fixture's Bin folder supplies.
                PluginServices.FindPlugins(ExplorerFixture.Bin, false);
                var explorer = new frmAFExplorer(server.Database(), "Elements", null, null, false, false);
                explorer.Show();
                ToolStrip pane = (ToolStrip)explorer.Controls.Find("stripNavigator", true).Single();
                // The Library button appears only after some message pumping, so the test waits
                // for it, up to 60, before going on. Without this wait the DoesNotContain at the
                // end could pass even if Library had never been shown.
                Assert.True(ExplorerFixture.PumpUntil(() => pane.Items.Cast<ToolStripItem>().Any(i => i.Text == "Library"), 60));
                // The timer polls every 200 ms because the dialog does not exist yet when the
                // timer starts; it only appears once the menu item below is clicked.
                using (var dialogWatch = new Timer { Interval = 200 })
                {
                    dialogWatch.Tick += (sender, e) =>
                    {
                        Form dialog = Application.OpenForms.OfType<NavigationPaneOptions>().FirstOrDefault(f => f.Visible);
                        if (dialog == null)
                            return;
                        // Stopped first so that a later tick cannot find the dialog again while it
                        // is closing and click OK a second time.
                        dialogWatch.Stop();
                        dialog.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(i => i.Text == "Library").Checked = false;
                        dialog.Controls.OfType<Button>().Single(b => b.Name == "btnOK").PerformClick();
                    };
                    dialogWatch.Start();
                    ((MenuStrip)explorer.Controls["menuStrip1"]).Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>())
                        .Single(i => i.Name == "menuItemNavigationPaneOptions").PerformClick();
                }
                Assert.DoesNotContain("Library", pane.Items.Cast<ToolStripItem>().Select(i => i.Text));
                // Disposed explicitly so the form is gone before the fixture's using block tears
                // the fixture down.
                explorer.Dispose();
            }
        }
    }
}
