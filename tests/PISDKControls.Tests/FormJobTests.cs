/*
 * Drives the windows of OSIsoft.PISDKControls as a user would: it finds controls by name, sets
 * their values, clicks buttons and menus, then checks status text and what the library stored.
 * Each test points PISDK_STANDIN_DIR and SERVICES_STANDIN_DIR at subdirectories of its own temp
 * root, so client data and installed services start empty. A modal dialog blocks the call that
 * opens it, so tests first start a Windows Forms timer or a Shown handler. Those run inside the
 * dialog's message loop, where they find the dialog, act on it and close it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.PISDKControls;
using PISDK;
using PISDKCommon;
using Xunit;

namespace PISDKControls.Tests
{
    /// <summary>
    /// The program's windows driven as a user would (under Xvfb), over the COM client stand-in and
    /// the service control manager's stand-in, each with a directory of its own.
    /// </summary>
    public class FormJobTests : IDisposable
    {
        /// <summary>
        /// One root per test. Dispose removes it together with both subdirectories.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "sdkcontrols-tests-" + Guid.NewGuid().ToString("N"));

        public FormJobTests()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", Path.Combine(_root, "pisdk"));
            Environment.SetEnvironmentVariable("SERVICES_STANDIN_DIR", Path.Combine(_root, "services"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            Environment.SetEnvironmentVariable("SERVICES_STANDIN_DIR", null);
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find with true searches all descendants. Single fails the test when the
            // name is missing or used twice, and the cast fails on a control of another type.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Show(Form form)
        {
            form.Show();
            // Processing queued messages lets work posted during showing, such as the Shown event,
            // finish before the test reads the controls.
            Application.DoEvents();
        }

        private static string EnvironmentOption(string name)
        {
            // Options are read from a new library object on each call, so the answer reflects what
            // was stored, not what the form still holds.
            foreach (NamedValue option in ((IPISDKOptions)new PISDKClass()).GetEnvironmentOptions())
            {
                if (option.Name == name)
                    return Convert.ToString(option.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return null;
        }

        [Fact]
        public void TheBufferingWindowReportsAServiceThatIsNotInstalled()
        {
            using (Form form = new BufferingSetupForm())
            {
                Show(form);

                // Nothing installed the buffering service in this test, and the status text
                // reports that.
                Assert.Contains(Environment.MachineName, Find<ComboBox>(form, "serverListComboBox").Items.Cast<string>());
                Assert.Equal("PIBuffSS buffering is not installed on this server.", Find<StatusStrip>(form, "statusStrip1").Items[0].Text);

                // Buffering is on in the settings; with no service to configure, the server list is locked.
                Assert.True(Find<CheckBox>(form, "cbSDKBufferingEnabled").Checked);
                Assert.False(Find<ComboBox>(form, "serverListComboBox").Enabled);
            }
        }

        [Fact]
        public void SavingTheBufferingWindowStoresTheServerToBufferTo()
        {
            // Installing and starting pibufss first gives the form a service to configure, which
            // unlocks the server list and Save.
            ServiceFunctions.InstallAndStart("pibufss", "PI Buffer Subsystem", "pibufss.exe");
            using (Form form = new BufferingSetupForm())
            {
                Show(form);
                Assert.True(Find<CheckBox>(form, "cbSDKBufferingEnabled").Checked);
                // Picking a server is the edit that enables Save.
                Find<ComboBox>(form, "serverListComboBox").SelectedItem = Environment.MachineName;
                Button save = Find<Button>(form, "SaveBtn");
                Assert.True(save.Enabled);

                save.PerformClick();

                // Saving stores the chosen server, and "0" for NOPISDKBUFFERING because buffering
                // stays checked.
                Assert.Equal(Environment.MachineName, EnvironmentOption("BUFFEREDSERVER"));
                Assert.Equal("0", EnvironmentOption("NOPISDKBUFFERING"));
                Assert.Equal("PIBufss must be restarted to buffer to the saved server.", Find<StatusStrip>(form, "statusStrip1").Items[0].Text);
                // Save is disabled again once nothing is left unsaved, and the status asks for
                // PIBufss to be restarted.
                Assert.False(save.Enabled);
            }
        }

        [Fact]
        public void UncheckingBufferingStoresThatThePISDKDoesNotBuffer()
        {
            ServiceFunctions.InstallAndStart("pibufss", "PI Buffer Subsystem", "pibufss.exe");
            using (Form form = new BufferingSetupForm())
            {
                Show(form);
                // Clearing the checkbox is the only edit here. Saving then stores NOPISDKBUFFERING
                // as "1", and the status reports no buffering objects.
                Find<CheckBox>(form, "cbSDKBufferingEnabled").Checked = false;

                Find<Button>(form, "SaveBtn").PerformClick();

                Assert.Equal("1", EnvironmentOption("NOPISDKBUFFERING"));
                Assert.Equal("No PISDK buffering objects", Find<StatusStrip>(form, "statusStrip1").Items[0].Text);
            }
        }

        [Fact]
        public void TheConnectionManagerListsTheKnownServerAndConnectsToIt()
        {
            using (CxnManagerDlg form = new CxnManagerDlg())
            {
                Show(form);
                ListView servers = Find<ListView>(form, "serversList");
                // Single fails if the list holds anything besides the machine's own server.
                ListViewItem server = servers.Items.Cast<ListViewItem>().Single();
                Assert.Equal(Environment.MachineName, server.Text);
                // Bold marks a connected server, so the item starts plain.
                Assert.False(server.Font.Bold);
                server.Selected = true;

                // The first top-level menu is the server menu. Its drop-down is opened so the
                // connect item is clicked as a user would click it.
                ToolStripMenuItem serverMenu = (ToolStripMenuItem)((MenuStrip)form.Controls.Find("menuStrip1", true).Single()).Items[0];
                serverMenu.ShowDropDown();
                serverMenu.DropDownItems["connectToolStripMenuItem"].PerformClick();
                // Pumped so the connection's updates to the list item and the status bar are done
                // before the checks.
                Application.DoEvents();

                Assert.True(server.Font.Bold);
                Assert.True(server.Checked);
                // The status names the user the connection was made as, here piadmin.
                Assert.Equal("Connected to " + Environment.MachineName + " as piadmin", Find<StatusStrip>(form, "statusStrip1").Items[0].Text);
            }
        }

        [Fact]
        public void TheMessageLogViewerListsTheMessagesPutIn()
        {
            MessageLog log = new PISDKClass().MessageLog;
            // Two messages put in just now, so both fall inside the "*-1h" to "*" window set
            // below.
            log.PutString("Buffering started");
            log.PutString("Buffering stopped");

            using (Form host = new Form())
            using (MsgLogViewer viewer = new MsgLogViewer { Dock = DockStyle.Fill })
            {
                host.Controls.Add(viewer);
                Show(host);
                Find<TextBox>(viewer, "startTimeTxt").Text = "*-1h";
                Find<TextBox>(viewer, "endTimeTxt").Text = "*";
                Find<TextBox>(viewer, "prgNameTxt").Text = "*";
                Find<TextBox>(viewer, "messageTxt").Text = "*";
                // Wildcards on program and message, an empty source filter and no severity
                // selected leave every recent message in view.
                Find<TextBox>(viewer, "src1FilterTxt").Text = "";
                Find<ComboBox>(viewer, "severityCombo").SelectedIndex = -1;
                ((ToolStrip)viewer.Controls.Find("toolStrip1", true).Single()).Items["getMessagesTSButton"].PerformClick();

                ListView list = Find<ListView>(viewer, "MessageList");
                // SubItems[3] is the message column. The list shows the newest message first, so
                // "Buffering stopped" comes before "Buffering started".
                string[] messages = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text).ToArray();
                Assert.Equal(new[] { "Buffering stopped", "Buffering started" }, messages);
            }
        }

        [Fact]
        public void TheMessageLogOptionsKeepOKOffWhileTheIntervalIsNotANumber()
        {
            bool? okAfterCheckBox = null, okAfterTimeFormat = null;
            // The options button opens a modal dialog and doesn't return until it closes, so this
            // timer does the work from inside that dialog's message loop.
            Timer options = new Timer { Interval = 100 };
            options.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "MsgLogOptions");
                if (dialog == null)
                    return;
                // Stopped at once, so a later tick can't act on the dialog a second time.
                options.Stop();
                Button ok = Find<Button>(dialog, "okButton");
                // A non-numeric interval must keep OK disabled, even after other fields change.
                Find<TextBox>(dialog, "updateIntTxt").Text = "ten";
                CheckBox autoUpdate = Find<CheckBox>(dialog, "autoUpdChk");
                // Flipping the checkbox and then adding a space to the time format each raise a
                // change that checks OK again. Both readings must still be false.
                autoUpdate.Checked = !autoUpdate.Checked;
                okAfterCheckBox = ok.Enabled;
                Find<TextBox>(dialog, "timeFormatTxt").Text += " ";
                okAfterTimeFormat = ok.Enabled;
                // Cancel closes the dialog and lets the options click return.
                Find<Button>(dialog, "cancelButton").PerformClick();
            };

            using (Form host = new Form())
            using (MsgLogViewer viewer = new MsgLogViewer { Dock = DockStyle.Fill })
            {
                host.Controls.Add(viewer);
                Show(host);
                options.Start();
                ((ToolStrip)viewer.Controls.Find("toolStrip1", true).Single()).Items["optionsTSButton"].PerformClick();
            }
            // Disposed only after the dialog has closed, because its ticks were what drove the
            // dialog.
            options.Dispose();

            Assert.False(okAfterCheckBox);
            Assert.False(okAfterTimeFormat);
        }

        [Fact]
        public void TheSnapshotViewerShowsTheValueWrittenToAPoint()
        {
            Server server = new PISDKClass().Servers[Environment.MachineName];
            // The value is written at "*", so the snapshot holds 42.5.
            PIPoint point = server.PIPoints.Add("tank7.level", "classic", PointTypeConstants.pttypFloat32);
            PIValues values = new PIValuesClass();
            values.Add("*", 42.5, null);
            point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);

            using (PISnapShotForm form = new PISnapShotForm())
            {
                form.ServerNames = new[] { Environment.MachineName };
                string[] shown = null;
                // ShowDialog blocks, so the search, the row check and the OK click all run in the
                // Shown handler inside the form's message loop.
                form.Shown += delegate
                {
                    Find<TextBox>(form, "tagMaskText").Text = "tank*";
                    Find<Button>(form, "searchButton").PerformClick();
                    ListViewItem row = Find<ListView>(form, "snapshotList").Items.Cast<ListViewItem>().Single();
                    // The first four columns are the server, the tag, an empty third column and
                    // the snapshot value.
                    shown = row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(s => s.Text).ToArray();
                    row.Selected = true;
                    Find<Button>(form, "okButton").PerformClick();
                };

                // ShowDialog returns OK from the clicked button, and afterwards TagList holds the
                // selected point.
                Assert.Equal(DialogResult.OK, form.ShowDialog());

                Assert.Equal(new[] { Environment.MachineName, "tank7.level", "", "42.5" }, shown);
                Assert.Equal("tank7.level", form.TagList.Cast<PIPoint>().Single().Name);
            }
        }

        [Fact]
        public void PointAttributesShowsTheAttributesOfThePointPicked()
        {
            Server server = new PISDKClass().Servers[Environment.MachineName];
            PIPoint point = server.PIPoints.Add("tank7.level", "classic", PointTypeConstants.pttypFloat32);
            PIValues values = new PIValuesClass();
            values.Add("*", 42.5, null);
            point.Data.UpdateValues(values, DataMergeConstants.dmNone, null);

            string[][] attributes = null;
            // The attributes dialog is modal and is opened from the context menu inside the
            // snapshot form's own modal loop. This timer reads the dialog's list and closes it.
            Timer reader = new Timer { Interval = 100 };
            reader.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "PIPointAttributes");
                if (dialog == null)
                    return;
                reader.Stop();
                // Each row becomes a pair of name and value, with null when the row has no second
                // column.
                attributes = Find<ListView>(dialog, "ptAttrsList").Items.Cast<ListViewItem>()
                    .Select(i => new[] { i.Text, i.SubItems.Count > 1 ? i.SubItems[1].Text : null }).ToArray();
                dialog.Close();
            };
            using (PISnapShotForm form = new PISnapShotForm())
            {
                form.ServerNames = new[] { Environment.MachineName };
                form.Shown += delegate
                {
                    Find<TextBox>(form, "tagMaskText").Text = "tank*";
                    Find<Button>(form, "searchButton").PerformClick();
                    ListView list = Find<ListView>(form, "snapshotList");
                    list.Items[0].Selected = true;
                    // Started just before the click, because the click blocks until the attributes
                    // dialog closes.
                    reader.Start();
                    list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Point Attributes...").PerformClick();
                    // By the time the click returns, the attributes dialog is gone, and closing
                    // the form ends ShowDialog.
                    form.Close();
                };
                form.ShowDialog();
            }
            reader.Dispose();

            Assert.NotNull(attributes);
            // Among all the attribute rows, tag and pointtype must carry the point's name and
            // type.
            Assert.Contains(new[] { "tag", "tank7.level" }, attributes);
            Assert.Contains(new[] { "pointtype", "pttypFloat32" }, attributes);
        }
    }
}
