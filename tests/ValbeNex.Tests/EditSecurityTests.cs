/*
 * Drives the Security dialog through ACLUIAccessProperties. NewProperties fills rights,
 * descriptor, title and flags, and Edit opens the editor while a timer hands the open form to a
 * test callback that clicks its controls. Each test checks the dialog result, the SDDL read back
 * and, where subscribed, how often SecurityUpdated fired.
 */
using System;
using System.Security.AccessControl;
using System.Windows.Forms;
using ValbeNex;
using Xunit;

namespace ValbeNex.Tests
{
    /// <summary>
    /// The Security dialog's job through 018: the properties are filled as the explorer fills them,
    /// EditSecurity opens the editor (run under Xvfb), the user's clicks are made on its controls.
    /// </summary>
    public class EditSecurityTests
    {
        const string Everyone = "O:BAG:BAD:(A;;0x1;;;WD)";
        /// <summary>
        /// Read and Write are distinct bits, so granting both gives mask 3; General is passed
        /// unchanged to every AddAccess call.
        /// </summary>
        const uint Read = 1, Write = 2, General = 131072u;

        static ACLUIAccessProperties NewProperties()
        {
            ACLUIAccessProperties properties = new ACLUIAccessProperties();
            // The tests rely on rights appearing in the order they were added, so Read is item 0
            // and Write is item 1 in rightsList.
            properties.AddAccess(Guid.Empty, Read, "Read", General);
            properties.AddAccess(Guid.Empty, Write, "Write", General);
            properties.SetSDDLForm(Everyone);
            properties.SetFormTitle("Pump1");
            properties.SetSIObjectInfoFlags((uint)(SIObjectInfoFlags.SIEditOwner | SIObjectInfoFlags.SIAdvanced));
            return properties;
        }

        /// <summary>Runs EditSecurity while <paramref name="user"/> acts on the open editor.</summary>
        static ACLDialogResult Edit(ACLUIAccessProperties properties, Action<Form> user)
        {
            // EditSecurity blocks until the dialog closes, so the callback has to run from timer
            // ticks on the dialog's message loop; the timer is started before the call.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible)
                    {
                        // The timer stops before the callback runs, so the clicks happen only
                        // once, on the first visible open form.
                        timer.Stop();
                        user(form);
                        return;
                    }
                }
            };
            timer.Start();
            return properties.EditSecurity(0);
        }

        /// <summary>
        /// Throws if no control has that name; if several do, the first found is used.
        /// </summary>
        static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        /// <summary>
        /// Casts the first discretionary entry to CommonAce; a descriptor without such an entry
        /// fails here.
        /// </summary>
        static uint MaskOfFirstEntry(string sddl) =>
            (uint)((CommonAce)new RawSecurityDescriptor(sddl).DiscretionaryAcl[0]).AccessMask;

        [Fact]
        public void GrantedRightComesBackInTheSddlAndIsAnnounced()
        {
            using (ACLUIAccessProperties properties = NewProperties())
            {
                int updates = 0;
                properties.SecurityUpdated += sender => updates++;
                ACLDialogResult result = Edit(properties, form =>
                {
                    // Ticking item 1 adds Write to the selected entry, so the expected mask is
                    // Read | Write = 3, with one SecurityUpdated on OK.
                    Find<ListBox>(form, "entriesList").SelectedIndex = 0;
                    Find<CheckedListBox>(form, "rightsList").SetItemChecked(1, true);
                    Find<Button>(form, "okButton").PerformClick();
                });
                Assert.Equal(ACLDialogResult.OK, result);
                Assert.Equal(Read | Write, MaskOfFirstEntry(properties.GetSDDLForm()));
                Assert.Equal(1, updates);
            }
        }

        [Fact]
        public void CancelLeavesTheSddlUnchanged()
        {
            using (ACLUIAccessProperties properties = NewProperties())
            {
                int updates = 0;
                properties.SecurityUpdated += sender => updates++;
                ACLDialogResult result = Edit(properties, form =>
                {
                    // Ticking Write and then cancelling must leave the SDDL string exactly as set
                    // and raise no update.
                    Find<CheckedListBox>(form, "rightsList").SetItemChecked(1, true);
                    Find<Button>(form, "cancelButton").PerformClick();
                });
                Assert.Equal(ACLDialogResult.Cancel, result);
                Assert.Equal(Everyone, properties.GetSDDLForm());
                Assert.Equal(0, updates);
            }
        }

        [Fact]
        public void ApplyThenCancelStillReportsTheSavedDescriptor()
        {
            using (ACLUIAccessProperties properties = NewProperties())
            {
                ACLDialogResult result = Edit(properties, form =>
                {
                    Find<CheckedListBox>(form, "rightsList").SetItemChecked(1, true);
                    // Apply saves the change before Cancel, so the test expects OK and the Write
                    // bit kept.
                    Find<Button>(form, "applyButton").PerformClick();
                    Find<Button>(form, "cancelButton").PerformClick();
                });
                Assert.Equal(ACLDialogResult.OK, result);
                Assert.Equal(Read | Write, MaskOfFirstEntry(properties.GetSDDLForm()));
            }
        }
    }
}
