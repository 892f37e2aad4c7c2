/*
 * Opens the database selection dialog for a connected server and reads which databases it lists.
 * SelectDatabase shows the dialog and blocks, so a Windows Forms timer does the work from the
 * message loop on the same UI thread. The timer finds the visible dialog, waits for its list,
 * records the rows and cancels the dialog so the call returns. Any exception inside the tick is
 * kept and checked with an assertion after SelectDatabase returns.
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
    /// The explorer's File → Database... (AFOperations.SelectDatabase → database search dialog) on a
    /// connected server of the asset server stand-in.
    /// </summary>
    public sealed class DatabaseDialogTests : IDisposable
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
        /// Lazily yields every descendant in depth-first order, each control before its own
        /// children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in All(child))
                    yield return inner;
            }
        }

        [Fact]
        public void SelectDatabase_ConnectedServer_ListsItsDatabases()
        {
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN", "AFServerStandIn");
            Environment.SetEnvironmentVariable("AF_SERVER_STANDIN_DATA", _data);
            PISystem system = new PISystems().Add(_host);
            system.Connect();
            system.Databases.Add("Works");
            system.Databases.Add("Other");
            system.CheckIn();

            // Both are written inside the timer tick and read after SelectDatabase returns.
            string[] shown = null;
            Exception failure = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The dialog is matched by form name and visibility, so ticks that fire before it
                // appears simply return and the timer keeps running.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "DatabaseSearchDialog" && f.Visible);
                if (dialog == null)
                    return;
                // Stopped first, so a tick raised while this one pumps messages cannot handle the
                // same dialog again.
                timer.Stop();
                try
                {
                    // The databases the user sees: the rows of the dialog's visible list.
                    DateTime end = DateTime.UtcNow.AddSeconds(5);
                    ListView list = null;
                    // Polls for up to 5 seconds, sleeping 20 ms between message pumps, until a
                    // visible ListView holds at least two rows.
                    while (DateTime.UtcNow < end && (list == null || list.Items.Count < 2))
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                        list = All(dialog).OfType<ListView>().FirstOrDefault(l => l.Visible);
                    }
                    // If no list appeared, an empty array makes the Contains assertions fail
                    // rather than hitting a null.
                    shown = list == null ? new string[0]
                        : list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t).ToArray();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                // Setting DialogResult on a modal form closes it, which ends SelectDatabase even
                // when the read failed.
                dialog.DialogResult = DialogResult.Cancel;
            };
            timer.Start();
            try
            {
                AFOperations.SelectDatabase(null, system, null);
            }
            finally
            {
                timer.Dispose();
            }

            Assert.Null(failure);
            // (An administrator also sees the server's Configuration database.)
            Assert.Contains("Works", shown);
            Assert.Contains("Other", shown);
        }
    }
}
