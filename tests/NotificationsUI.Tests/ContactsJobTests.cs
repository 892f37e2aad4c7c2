using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AFExplorer;
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns;
using Xunit;

namespace NotificationsUI.Tests
{
    /// <summary>
    /// The contacts plug-in's jobs in the explorer: its Contacts navigator, and creating, renaming and deleting
    /// contacts, each seen on the server (the stand-in) through a new PISystems instance after the check-in.
    /// </summary>
    public sealed class ContactsJobTests : IDisposable
    {
        private readonly ContactsFixture _server = new ContactsFixture();

        public void Dispose()
        {
            _server.Dispose();
        }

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
            AFNavigatorPlugIn navigator = explorer.PlugIns.Select(p => p.GetNavigatorPlugIn("Contacts")).FirstOrDefault(n => n != null);
            Assert.NotNull(navigator);
            Assert.True(ContactsFixture.PumpUntil(() => navigator.IsActive && All(explorer).OfType<ANContactBrowser>().Any(b => b.Visible), 60));
            browser = All(explorer).OfType<ANContactBrowser>().Single();
            return explorer;
        }

        /// <summary>Checks in the system's pending changes (the templates are system-level objects).</summary>
        private static void CheckIn(ANContactBrowser browser)
        {
            browser.Database.PISystem.CheckIn();
        }

        [Fact]
        public void ContactsNavigator_IsListedAndShowsTheContactFolders()
        {
            using (frmAFExplorer explorer = ShowContacts(out ANContactBrowser browser))
            {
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
                Assert.True(browser.CreateNewIndividualContact());
                var individual = (AFNotificationContactTemplate)browser.SelectedContact;
                Assert.True(browser.CreateNewGroupContact());
                var group = (AFNotificationContactTemplate)browser.SelectedContact;
                CheckIn(browser);

                string[] names = _server.ContactNamesOnServer();
                Assert.Contains(individual.Name, names);
                Assert.Contains(group.Name, names);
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
                Assert.True(ContactsFixture.PumpUntil(() => (name = All(explorer).OfType<TextBox>().FirstOrDefault(t => t.Name == "txtName" && t.Visible)) != null, 30));

                name.Text = "Operator Jane";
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
                CheckIn(browser);
                TreeView tree = All(browser).OfType<TreeView>().Single();
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).First(n => n.Text == deleted);

                using (Answer(explorer, "Yes"))
                    browser.DeleteSelectedContact();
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
                Assert.False(((AFNotificationContactTemplate)browser.SelectedContact).IsDeleted);
            }
        }

        /// <summary>Clicks the button in the confirmation dialog that the next call shows (it is modal).</summary>
        private static Timer Answer(Form owner, string button)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != owner).ToList())
                {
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
