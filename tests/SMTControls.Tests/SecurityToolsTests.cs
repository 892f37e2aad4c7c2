/*
 * Drives the identity, mapping and trust operations of the security controls against a PISDK
 * server, both through the static helpers Identities and SDKMappingAccess and through the WinForms
 * picker, properties control and dialogs. The constructor creates a per-test folder, points
 * PISDK_STANDIN_DIR at it and only then fetches and opens the default server, so each test starts
 * from a server holding only what it has without the test, such as PIWorld and piadmin. Dispose
 * clears the variable and deletes the folder. Parallel runs are turned off for the assembly
 * because the environment variable is process-wide and all the forms share one message loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.SMT.Controls;
using OSIsoft.SMT.Controls.Identities;
using OSIsoft.SMT.Controls.Mappings;
using PISDK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SMTControls.Tests
{
    /// <summary>
    /// The identity, mapping and trust jobs of OSIsoft.SMT.Controls (033) against the COM client
    /// library's stand-in, each test with its own archive directory. WinForms needs an X display.
    /// </summary>
    public class SecurityToolsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets its own
        /// GUID-named folder and never sees another test's identities, trusts or mappings.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "smtctl-" + Guid.NewGuid().ToString("N"));
        private readonly Server _server;

        public SecurityToolsTests()
        {
            Directory.CreateDirectory(_dir);
            // Set before the PISDK object is made, so the server opened next already works in this
            // test's folder.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", _dir);
            _server = new PISDKClass().Servers.DefaultServer;
            _server.Open("");
        }

        public void Dispose()
        {
            // Cleared before the folder is deleted, so later code in the process does not point at
            // a path that no longer exists.
            Environment.SetEnvironmentVariable("PISDK_STANDIN_DIR", null);
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Depth-first search in Controls order: each child is tested before its own children, and
        /// the first match wins. With name null, the first control of type T is returned. Returns
        /// null when the whole tree holds no match.
        /// </summary>
        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T && (name == null || child.Name == name))
                    return (T)child;
                T found = Find<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static Identity NewIdentity(string name)
        {
            // All three flags start true, so a test can show that clearing one flag leaves the
            // others as they were.
            return new Identity(name) { Description = "", Mapable = true, Trustable = true, AllowExplicitLogin = true };
        }

        [Fact]
        public void IdentityPickerListsTheIdentitiesOfTheServer()
        {
            Identities.CreateIdentity(_server, NewIdentity("Operators"));
            using (IdentityPicker picker = new IdentityPicker())
            {
                // As the trust dialog hands it over: the server's identities read first.
                OSIsoft.SMT.Controls.Identities.PIServer piServer = new OSIsoft.SMT.Controls.Identities.PIServer(_server);
                piServer.Identities.Refresh();
                picker.PIServer = piServer;
                picker.Show();
                // Pumps the pending window messages, so the picker's load and list filling run
                // before the list is read.
                Application.DoEvents();
                ListView list = Find<ListView>(picker);
                // Sorted before comparing because the list order is not asserted. PIWorld appears
                // without the test creating it, so it comes from the server's own identities.
                Assert.Equal(new[] { "Operators", "PIWorld" }, list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void AnIdentityEditedInThePropertiesControlIsKept()
        {
            Identities.CreateIdentity(_server, NewIdentity("Operators"));
            using (Form host = new Form())
            using (IdentityPropertiesControl control = new IdentityPropertiesControl())
            {
                host.Controls.Add(control);
                control.SelectedIdentity = Identities.GetIdentity(_server, "Operators");
                host.Show();
                // The text box and check box are edited directly. EditIdentity then stores
                // whatever SelectedIdentity holds, so the asserts show that the control carries
                // these edits back into the object it hands out.
                Find<TextBox>(control, "textBoxDescription").Text = "Shift operators";
                // Checking the mapping-disabled box is expected to come back as Mapable false,
                // while Trustable keeps its true.
                Find<CheckBox>(control, "checkBoxMappingDisabled").Checked = true;
                Identities.EditIdentity(_server, "Operators", control.SelectedIdentity);
            }
            // Read again after the control and form are disposed, so the values come from the
            // server, not from the control.
            Identity kept = Identities.GetIdentity(_server, "Operators");
            Assert.Equal("Shift operators", kept.Description);
            Assert.False(kept.Mapable);
            Assert.True(kept.Trustable);
            // NewIdentity never sets Type, yet it reads back as PIPrincipal.
            Assert.Equal(OSIsoft.SMT.Controls.Identities.Type.PIPrincipal, kept.Type);
        }

        [Fact]
        public void TheFlagCaptionsNameTheTypeOfTheIdentityShownNow()
        {
            using (Form host = new Form())
            using (IdentityPropertiesControl control = new IdentityPropertiesControl())
            {
                host.Controls.Add(control);
                host.Show();
                // The same check box is relabelled on each change of SelectedIdentity, and its
                // caption follows the new identity's Type: "Group" for PIGroup, "User" for PIUser.
                control.SelectedIdentity = new Identity("Operators") { Description = "", Type = OSIsoft.SMT.Controls.Identities.Type.PIGroup };
                Assert.Equal("Group is disabled", Find<CheckBox>(control, "checkBoxDisabled").Text);
                control.SelectedIdentity = new Identity("ops") { Description = "", Type = OSIsoft.SMT.Controls.Identities.Type.PIUser };
                Assert.Equal("User is disabled", Find<CheckBox>(control, "checkBoxDisabled").Text);
                Assert.Equal("User cannot be deleted", Find<CheckBox>(control, "checkBoxNoDelete").Text);
            }
        }

        [Fact]
        public void IdentityRulesOfTheServerReachTheCaller()
        {
            Identities.CreateIdentity(_server, NewIdentity("Operators"));
            // The two names differ only in case and the second create still fails, so the server
            // compares identity names without regard to case.
            Assert.Throws<IdentityCreateException>(() => Identities.CreateIdentity(_server, NewIdentity("operators")));
            // piadmin exists on a fresh server but cannot be removed.
            Assert.Throws<IdentityDeleteException>(() => Identities.RemoveIdentity(_server, "piadmin"));
            Assert.Throws<IdentityNotFoundException>(() => Identities.GetIdentity(_server, "nobody"));
            Identities.RenameIdentity(_server, "Operators", "Engineers");
            Assert.Equal("Engineers", Identities.GetIdentity(_server, "Engineers").Name);
        }

        [Fact]
        public void TrustsAreAddedListedRenamedAndRemoved()
        {
            Trust trust = new Trust { Name = "opc", AppName = "opcint", Domain = "", IPAddr = "10.0.0.5", IPHost = "", NetMask = "255.255.255.255", OSUser = "", PIUser = "PIWorld", Description = "OPC interface" };
            SDKMappingAccess.CreateTrust(_server, trust);
            Trust listed = SDKMappingAccess.GetTrusts(_server).Single();
            Assert.Equal("opcint", listed.AppName);
            Assert.Equal("10.0.0.5", listed.IPAddr);
            Assert.Equal("PIWorld", listed.PIUser);

            // Adding a trust whose name already exists fails with TrustAddException.
            Assert.Throws<TrustAddException>(() => SDKMappingAccess.CreateTrust(_server, trust));
            // Renaming a trust to the name it already has is refused with
            // ArgumentOutOfRangeException, before the valid rename that follows.
            Assert.Throws<ArgumentOutOfRangeException>(() => SDKMappingAccess.RenameTrust(_server, listed, "opc"));
            SDKMappingAccess.RenameTrust(_server, listed, "opc2");
            // Removal finds the trust by Name alone; every other field is left unset.
            SDKMappingAccess.RemoveTrust(_server, new Trust { Name = "opc2" });
            Assert.Empty(SDKMappingAccess.GetTrusts(_server));
        }

        [Fact]
        public void ANewTrustIsSetUpForTheServerListedWhenThePresetOneIsNot()
        {
            using (TrustPropertiesDialog dialog = new TrustPropertiesDialog())
            {
                dialog.CreateNewTrust = true;
                dialog.ValidServers = new System.Collections.Generic.Dictionary<string, Server> { { _server.Name, _server } };
                // This name is not a key of ValidServers. On showing, the dialog falls back to the
                // one server it lists, and because it is in create mode the trust name box is
                // editable.
                dialog.PIServerName = "retired";
                dialog.Show();
                Application.DoEvents();
                Assert.Equal(_server.Name, dialog.PIServerName);
                Assert.True(Find<TextBox>(dialog, "requiredTextBoxTrust").Enabled);
            }
        }

        [Fact]
        public void TheMappingDialogMapsAnAccountPickedInTheDirectoryToAnIdentity()
        {
            string sid;
            // The account dialog opened by buttonADPicker blocks PerformClick until it closes.
            // This WinForms timer ticks on the same UI thread while that dialog pumps messages,
            // waits for the window titled "Select User or Group", types the account and accepts
            // it.
            Timer picker = new Timer { Interval = 100 };
            picker.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Select User or Group");
                if (dialog == null)
                    return;
                // Stopped before acting, so a later tick cannot type into a second dialog with the
                // same title.
                picker.Stop();
                Find<TextBox>(dialog, "account").Text = "PLANT\\ops";
                dialog.AcceptButton.PerformClick();
            };
            using (MappingPropertiesDialog dialog = new MappingPropertiesDialog())
            {
                dialog.CreateNew = true;
                dialog.ValidServers = new System.Collections.Generic.Dictionary<string, Server> { { _server.Name, _server } };
                dialog.PIServerName = _server.Name;
                dialog.Show();
                Application.DoEvents();
                picker.Start();
                Find<Button>(dialog, "buttonADPicker").PerformClick();
                // Disposed only after the click has returned, by which time the account dialog is
                // closed.
                picker.Dispose();
                Assert.Equal("PLANT\\ops", Find<TextBox>(dialog, "requiredTextBoxWindowsAccount").Text);
                sid = Find<TextBox>(dialog, "textBoxWindowsSID").Text;
                // The SID text box is filled from the picked account, not typed by the test.
                Assert.StartsWith("S-1-5-21-", sid);
                Find<TextBox>(dialog, "requiredTextBoxIdentity").Text = "PIWorld";
                Find<Button>(dialog, "buttonOK").PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            IdentityMapping created = SDKMappingAccess.GetMappings(_server).Single();
            // The mapping's name is built from the SID with a Windows_ prefix; for example, SID
            // S-1-5-21-1-2-3-1001 would give Windows_S-1-5-21-1-2-3-1001.
            Assert.Equal("Windows_" + sid, created.Name);
            Assert.Equal(sid, created.SID);
            Assert.Equal("PIWorld", created.Identity);
        }

        [Fact]
        public void AMappingNeedsAnIdentityOfTheServer()
        {
            IdentityMapping mapping = new IdentityMapping { Name = "ops", Description = "", PrincipalName = "PLANT\\ops", SID = "S-1-5-21-1-2-3-1001", Identity = "PIWorld", Type = OSIsoft.SMT.Controls.Mappings.Type.Windows };
            IdentityMapping created = SDKMappingAccess.CreateMapping(_server, mapping);
            Assert.Equal("PIWorld", created.Identity);
            Assert.Equal("S-1-5-21-1-2-3-1001", created.SID);
            Assert.Equal(OSIsoft.SMT.Controls.Mappings.Type.Windows, created.Type);

            // The same object is reused under a new name. The identity "nobody" is not on the
            // server, so creation fails and the list still holds only "ops".
            mapping.Name = "other";
            mapping.Identity = "nobody";
            Assert.Throws<MappingCreateException>(() => SDKMappingAccess.CreateMapping(_server, mapping));
            Assert.Equal(new[] { "ops" }, SDKMappingAccess.GetMappings(_server).Select(m => m.Name).ToArray());
        }
    }
}
