/*
 * Clicks the New link that an empty element category grid shows, then checks that one category is
 * created and listed. Pump and the recursive finders poll the UI, because the link and the grid
 * row appear only as messages are processed. The click is delivered as two window messages through
 * the protected WndProc. A timer presses the accept button of the modal sheet the click opens, so
 * that the click returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using Xunit;

namespace AFUI.Tests
{
    /// <summary>
    /// The "New …" link an empty list of the explorer's grid offers, clicked with the mouse.
    /// </summary>
    public sealed class EmptyListLinkTests : IDisposable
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
        /// Processes messages until the condition holds or 10 seconds pass. It never fails on
        /// timeout itself and leaves that to the assertion that follows.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
                Application.DoEvents();
        }

        [Fact]
        public void NewCategoryLink_CreatesTheCategory_ListsIt_AndTheClickEnds()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            AFDatabase db = system.Databases.Add("Plant");
            db.CheckIn();

            using (var form = new Form())
            using (var okSheet = new Timer { Interval = 500 })
            {
                var page = new AFGridPage { Dock = DockStyle.Fill, ContextMenuStrip = new AFMenu() };
                form.Controls.Add(page);
                form.Show();
                page.SetAFCollection(db.ElementCategories, db, null, null);
                LinkLabel link = null;
                // The lambda assigns link while polling, so link holds the found label once Pump
                // returns.
                Pump(() => (link = FindLink(page)) != null);
                Assert.NotNull(link);

                // The category's sheet opens modal: OK it.
                okSheet.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != form && f.AcceptButton != null).ToList().ForEach(f => f.AcceptButton.PerformClick());
                okSheet.Start();
                // A mouse press and release on the link, as the window system hands them to it.
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (int msg in new[] { 0x201, 0x202 })
                    wndProc.Invoke(link, new object[] { Message.Create(link.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)0x00050005) });
                Pump(() => db.ElementCategories.Count > 0);

                Assert.Equal(1, db.ElementCategories.Count);
                // ... and the list shows its row.
                Pump(() => Grid(page).RowCount > 0);
                Assert.Equal(1, Grid(page).RowCount);
            }
        }

        private static AFGridViewBase Grid(Control parent)
        {
            // Returns the control itself if it is a grid, otherwise the first grid found by
            // searching its children in order. Returns null when there is none.
            return parent as AFGridViewBase ?? parent.Controls.Cast<Control>().Select(Grid).FirstOrDefault(g => g != null);
        }

        private static LinkLabel FindLink(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // A child qualifies only if it is a visible LinkLabel whose Tag holds an int; any
                // other child is searched recursively.
                LinkLabel found = child is LinkLabel && child.Visible && child.Tag is int ? (LinkLabel)child : FindLink(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
