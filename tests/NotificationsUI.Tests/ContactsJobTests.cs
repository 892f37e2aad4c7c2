/*
 * Drives the explorer window through the contacts plug-in and checks every change on the server
 * after a check-in. Each test opens the Contacts navigator through ShowContacts, acts on the
 * ANContactBrowser, calls CheckIn, then reads names or templates back over a separate connection.
 * A modal dialog blocks the calling thread until it closes. Pick and Answer therefore start a
 * WinForms timer before the blocking call. Its ticks run inside the dialog's message loop, find
 * the dialog among the open forms and press one of its buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AFExplorer;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns;
using OSIsoft.PINotifications.Legacy.Common.UI;
using Xunit;

namespace NotificationsUI.Tests
{
    /// <summary>
    /// The contacts plug-in's jobs in the explorer: its Contacts navigator, and creating, renaming and deleting
    /// contacts, each seen on the server (the stand-in) through a new PISystems instance after the check-in.
    /// </summary>
    public sealed class ContactsJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own fixture, and
        /// Dispose releases it afterwards so nothing carries over to the next test.
        /// </summary>
        private readonly ContactsFixture _server = new ContactsFixture();

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// Walks the control tree depth-first, each parent before its children, and yields every
        /// descendant of root but not root itself. It is lazy, so a caller that stops at
        /// FirstOrDefault skips the rest of the tree.
        /// </summary>
        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        /// <summary>The explorer on the Contacts navigator, once its browser shows the system's contacts.</summary>
        private frmAFExplorer ShowContacts(out ANContactBrowser browser)
        {
            frmAFExplorer explorer = _server.ShowExplorer("Contacts");
            // Every loaded plug-in is asked for a navigator named "Contacts" and the first
            // non-null answer is taken; the assertion below fails if no plug-in offers one.
            AFNavigatorPlugIn navigator = explorer.PlugIns.Select(p => p.GetNavigatorPlugIn("Contacts")).FirstOrDefault(n => n != null);
            Assert.NotNull(navigator);
            // The navigator activates and its browser appears only after messages are processed,
            // so PumpUntil keeps pumping until both conditions hold, within the limit of 60 passed
            // to it. Single on the next line then also fails if more than one browser exists.
            Assert.True(ContactsFixture.PumpUntil(() => navigator.IsActive && All(explorer).OfType<ANContactBrowser>().Any(b => b.Visible), 60));
            browser = All(explorer).OfType<ANContactBrowser>().Single();
            return explorer;
        }

        /// <summary>Checks in the system's pending changes (the templates are system-level objects).</summary>
        private static void CheckIn(ANContactBrowser browser)
        {
            // Without this the new or edited contacts exist only in this client, and the separate
            // read in ContactNamesOnServer would not see them.
            browser.Database.PISystem.CheckIn();
        }

        [Fact]
        public void ContactsNavigator_IsListedAndShowsTheContactFolders()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                // Only the top-level nodes are read; both folders must be among them, and other
                // roots are allowed.
                TreeView tree = All(browser).OfType<TreeView>().Single();
                string[] folders = tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

                Assert.Contains("Individuals", folders);
                Assert.Contains("Groups", folders);
            }
        }

        [Fact]
        public void NewIndividualAndGroup_AreOnTheServerAfterCheckIn()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                // Each Create call leaves the new contact selected, so SelectedContact is read
                // right after it to capture that contact.
                Assert.True(browser.CreateNewIndividualContact());
                var individual = (AFNotificationContactTemplate)browser.SelectedContact;
                Assert.True(browser.CreateNewGroupContact());
                var group = (AFNotificationContactTemplate)browser.SelectedContact;
                TreeView tree = All(browser).OfType<TreeView>().Single();
                // The group must not be filed under the Individuals folder; Single also fails if
                // that folder is missing or appears twice.
                Assert.DoesNotContain(group.Name, tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Individuals").Nodes.Cast<TreeNode>().Select(n => n.Text));
                CheckIn(browser);

                string[] names = _server.ContactNamesOnServer();
                Assert.Contains(individual.Name, names);
                Assert.Contains(group.Name, names);
                // Besides the name, the stored contact type of the group is checked on the server.
                Assert.Equal(AFNotificationContactType.Group, new PISystems(true)[_server.Host].NotificationContactTemplates[group.Name].ContactType);
            }
        }

        [Fact]
        public void RenameInTheViewer_IsOnTheServerAfterCheckIn()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                Assert.True(browser.CreateNewIndividualContact());
                TextBox name = null;
                // The viewer's name box appears only once the new contact is shown; the lambda
                // assigns name as a side effect, so the box found is kept when the condition
                // becomes true.
                Assert.True(ContactsFixture.PumpUntil(() => (name = All(explorer).OfType<TextBox>().FirstOrDefault(t => t.Name == "txtName" && t.Visible)) != null, 30));

                name.Text = "Operator Jane";
                // The typed name has to be applied to the contact before the check-in, and the
                // call must report success or the test stops here.
                Assert.True(explorer.ApplyPendingChanges(true));
                CheckIn(browser);

                Assert.Contains("Operator Jane", _server.ContactNamesOnServer());
            }
        }

        [Fact]
        public void DeleteSelectedContact_AfterYes_IsGoneFromTheServerAfterCheckIn()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                Assert.True(browser.CreateNewGroupContact());
                string deleted = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                Assert.True(browser.CreateNewIndividualContact());
                string kept = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                // Both contacts are saved first, so the deletion acts on a stored contact, and the
                // kept one shows that only the selection is removed.
                CheckIn(browser);
                TreeView tree = All(browser).OfType<TreeView>().Single();
                // The children of every folder are searched, since the group may sit under any of
                // them; First fails if no node carries the name.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => n.Text == deleted);

                // Answer's timer is already running when DeleteSelectedContact blocks on its modal
                // confirmation; disposing it after the call stops further clicks.
                using (Answer(explorer, "Yes"))
                    browser.DeleteSelectedContact();
                // The node leaves the tree as soon as the answer is given, before any check-in.
                Assert.DoesNotContain(deleted, tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text));
                CheckIn(browser);

                string[] names = _server.ContactNamesOnServer();
                Assert.DoesNotContain(deleted, names);
                Assert.Contains(kept, names);
            }
        }

        [Fact]
        public void DeleteSelectedContact_AfterNo_KeepsTheContact()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                Assert.True(browser.CreateNewGroupContact());
                string name = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                CheckIn(browser);

                using (Answer(explorer, "No"))
                    browser.DeleteSelectedContact();
                CheckIn(browser);

                Assert.Contains(name, _server.ContactNamesOnServer());
                // Answering No leaves the selected contact unmarked, so the second check-in has
                // nothing to remove.
                Assert.False(((AFNotificationContactTemplate)browser.SelectedContact).IsDeleted);
            }
        }

        [Fact]
        public void NewEscalationWithTwoMembers_IsOnTheServerWithItsMembers()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                Assert.True(browser.CreateNewGroupContact());
                string first = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                Assert.True(browser.CreateNewGroupContact());
                string second = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                CheckIn(browser);
                Assert.True(browser.CreateNewEscalationContact());
                string escalation = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                EscalationViewControl viewer = null;
                // The escalation viewer shows up only after the new contact is displayed; as
                // above, the lambda keeps the found control in viewer.
                Assert.True(ContactsFixture.PumpUntil(() => (viewer = All(explorer).OfType<EscalationViewControl>().FirstOrDefault(v => v.Visible)) != null, 30));
                // The add button is looked up by its item name on the viewer's toolbars; Single
                // fails if it is missing or duplicated.
                ToolStripItem add = All(viewer).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Name == "tsbAddContact");

                // Each click opens the Select Contact dialog. A separate Pick timer per member
                // chooses that member and presses OK, and it is disposed once the click returns,
                // so first is added before second.
                foreach (string member in new[] { first, second })
                    using (Pick(explorer, member))
                        add.PerformClick();
                Assert.True(explorer.ApplyPendingChanges(true));
                CheckIn(browser);

                PISystem system = new PISystems(true)[_server.Host];
                // The new system object is connected before its templates are read.
                system.Connect();
                AFNotificationContactTemplate onServer = system.NotificationContactTemplates[escalation];
                Assert.Equal(AFNotificationContactType.Escalation, onServer.ContactType);
                // Assert.Equal compares the arrays element by element, so the members must come
                // back in the order they were added.
                Assert.Equal(new[] { first, second }, onServer.NotificationContactTemplates.Cast<AFNotificationContactTemplate>().Select(t => t.Name).ToArray());
            }
        }

        [Fact]
        public void SearchContactsByName_ListsTheServersContact()
        {
            // Two contacts are checked in directly through the SDK before the explorer opens; only
            // one of them matches the search text.
            PISystem system = new PISystems(true)[_server.Host];
            system.Connect();
            new AFContact(system, "Jane Operator").CheckIn();
            new AFContact(system, "Bob Mechanic").CheckIn();
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                ToolStripTextBox search = All(browser).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripTextBox>()).Single(i => i.Name == "tstxtSearchContacts");
                search.Text = "Jane";
                // OnKeyPress is protected on Control, so reflection raises the Return key press on
                // the toolbar box's inner TextBox, as pressing Enter would.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(search.TextBox, new object[] { new KeyPressEventArgs((char)Keys.Return) });

                TreeView tree = All(browser).OfType<TreeView>().Single();
                // The search appears as a child of the "Contacts" root, named after its query:
                // "Jane" becomes Name = "Jane*", a prefix match, so "Bob Mechanic" must not be
                // listed under it.
                TreeNode found = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Contacts").Nodes.Cast<TreeNode>().Single(n => n.Text == "Name = \"Jane*\"");
                Assert.Equal(new[] { "Jane Operator" }, found.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            }
        }

        [Fact]
        public void EditSecurity_OpensThePermissionsOfTheSelectedContact()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
                Assert.True(browser.CreateNewGroupContact());
                string name = ((AFNotificationContactTemplate)browser.SelectedContact).Name;
                CheckIn(browser);
                // The menu item is a private field of the browser, so it is read by reflection
                // under that field name.
                var editSecurity = (ToolStripMenuItem)typeof(ANContactBrowser).GetField("tsmiEditSecurity", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(browser);
                string shown = null;
                // The security editor opens modally from PerformClick. The timer, ticking inside
                // that dialog's loop, records its caption and presses Cancel, which lets
                // PerformClick return. The dialog is recognised by its type name alone.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SecurityEditorForm");
                    if (dialog == null)
                        return;
                    shown = dialog.Text;
                    All(dialog).OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
                };

                using (timer)
                {
                    timer.Start();
                    editSecurity.PerformClick();
                }

                // shown stays null if the dialog never opened, which also fails here.
                Assert.Equal("Permissions for " + name, shown);
            }
        }

        /// <summary>Selects the contact in the Select Contact dialog that the next call shows and clicks OK.</summary>
        private static Timer Pick(Form owner, string contact)
        {
            var timer = new Timer { Interval = 200 };
            // Every tick checks all open selection dialogs. A dialog whose tree holds a node with
            // the contact's text, at any depth, gets that node selected and OK pressed; other
            // dialogs are passed over. The timer keeps ticking until the caller disposes it.
            timer.Tick += (s, e) =>
            {
                // ToList copies the open forms first, because pressing OK closes a form and would
                // change Application.OpenForms during the loop.
                foreach (NotificationContactSelectionForm form in Application.OpenForms.OfType<NotificationContactSelectionForm>().ToList())
                {
                    TreeView tree = All(form).OfType<TreeView>().Single();
                    TreeNode node = Nodes(tree.Nodes).FirstOrDefault(n => n.Text == contact);
                    if (node == null)
                        continue;
                    tree.SelectedNode = node;
                    All(form).OfType<Button>().Single(b => b.Name == "btnOK").PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Flattens a node collection depth-first, each parent before its children, so a search
        /// also reaches nested contacts.
        /// </summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>Clicks the button in the confirmation dialog that the next call shows (it is modal).</summary>
        private static Timer Answer(Form owner, string button)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Every open form except the owner is tried, and the list is copied because a
                // click can close a form during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != owner).ToList())
                {
                    // Button texts mark their access key with "&", so removing it lets "&Yes"
                    // match "Yes".
                    Button answer = All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
                    if (answer != null)
                        answer.PerformClick();
                }
            };
            timer.Start();
            return timer;
        }
    }
}
