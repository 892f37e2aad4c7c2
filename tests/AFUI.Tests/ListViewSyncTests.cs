/*
 * Checks that AFListView, with its non-public SyncCheckedandSelected switched on through
 * reflection, still reports a selection made after Refresh and checks the newly selected item. The
 * list is shown on a form, and the message loop is pumped after each step so notifications arrive
 * before the next one. Every SelectedIndexChanged records the selected indices, and the last
 * record is asserted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The list view with its check boxes kept in step with its selection (SyncCheckedandSelected).
    /// </summary>
    public sealed class ListViewSyncTests
    {
        [Fact]
        public void SelectionAfterARefresh_IsReportedAndChecksTheNewItem()
        {
            using (var form = new Form())
            {
                var list = new AFListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, MultiSelect = true };
                list.Columns.Add("Name");
                list.Items.Add("A");
                list.Items.Add("B");
                list.Items.Add("C");
                form.Controls.Add(list);
                form.Show();
                Application.DoEvents();
                // Turned on after the form is shown and pumped, before the handler is attached and
                // anything is selected.
                typeof(AFListView).GetProperty("SyncCheckedandSelected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(list, true);
                var seen = new List<string>();
                list.SelectedIndexChanged += delegate { seen.Add(string.Join(",", list.SelectedIndices.Cast<int>())); };
                list.Items[0].Selected = true;
                Application.DoEvents();

                // A refresh reports the selection again, with as many items selected as before.
                list.Refresh();
                Application.DoEvents();
                list.Items[1].Selected = true;
                Application.DoEvents();

                // With MultiSelect, item 0 stays selected when item 1 is added, so the last report
                // must list both indices.
                Assert.Equal("0,1", seen.Last());
                Assert.True(list.Items[1].Checked);
            }
        }
    }
}
