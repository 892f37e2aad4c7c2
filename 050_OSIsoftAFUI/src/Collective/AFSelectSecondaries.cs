/*
 * Offers every known PI System except the primary and servers already in a collective as a
 * checkable list, and reports the checked ones as secondaries. Setting PrimaryServer rebuilds the
 * list. InitialSecondary is checked either at once or during the next rebuild. Each rebuild and
 * each user check raise SecondariesChanged and the wizard page's criteria notification. Checks
 * made during a rebuild are folded into the single notification at its end. SecondaryServers is
 * read from the checked items on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Collective
{
    /// <summary>
    /// Page of the collective wizards that chooses the known PI AF Servers that become secondaries
    /// of the primary's collective. The primary and servers already in a collective are not offered.
    /// Secondaries are optional: the page is always complete.
    /// </summary>
    public class AFSelectSecondaries : AFWizardPage
    {
        private readonly CheckedListBox listSecondaries;
        private readonly Label lblPrimary;
        private PISystem mPrimaryServer;
        private PISystem mInitialSecondary;
        /// <summary>
        /// True only while FillList rebuilds the list, so the ItemCheck events raised by its own
        /// checks do not each notify listeners.
        /// </summary>
        private bool mFilling;

        /// <summary>The chosen secondaries changed.</summary>
        public event EventHandler SecondariesChanged;

        public AFSelectSecondaries()
        {
            SuspendLayout();
            lblPrimary = new Label { Name = "lblPrimary", Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6) };
            listSecondaries = new CheckedListBox { Name = "listSecondaries", Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            // The Fill list is added before the Top label so that the label takes its strip first
            // and the list fills the rest.
            Controls.Add(listSecondaries);
            Controls.Add(lblPrimary);
            Name = "AFSelectSecondaries";
            ResumeLayout(false);
            listSecondaries.ItemCheck += listSecondaries_ItemCheck;
            UserCompletedEntry = true;
        }

        /// <summary>The primary of the collective; setting it offers the other known servers.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PISystem PrimaryServer
        {
            get { return mPrimaryServer; }
            set
            {
                // The list is rebuilt unless the same primary is set again and the list already
                // holds servers. An empty list is always refilled, so setting the same primary
                // twice when no server qualifies raises SecondariesChanged twice.
                if (object.Equals(mPrimaryServer, value) && listSecondaries.Items.Count > 0)
                    return;
                mPrimaryServer = value;
                lblPrimary.Text = value == null ? string.Empty : Properties.Resources.TITLE_Primary + ": " + value.Name;
                FillList();
            }
        }

        /// <summary>A server that starts out chosen.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PISystem InitialSecondary
        {
            get { return mInitialSecondary; }
            set
            {
                mInitialSecondary = value;
                // If the server is not listed yet, only the field is kept, and FillList checks the
                // server when it adds it. Setting null or another server leaves earlier checks in
                // place.
                int index = value == null ? -1 : listSecondaries.Items.IndexOf(value);
                if (index >= 0)
                    listSecondaries.SetItemChecked(index, true);
            }
        }

        /// <summary>The chosen secondaries (their members are filled in when the collective gets them).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<PISystem, AFCollectiveMember> SecondaryServers
        {
            get
            {
                // A new dictionary is built on each read, keyed by the checked servers with null
                // values, so changes made to it do not reach the list.
                Dictionary<PISystem, AFCollectiveMember> servers = new Dictionary<PISystem, AFCollectiveMember>();
                foreach (object item in listSecondaries.CheckedItems)
                {
                    PISystem system = item as PISystem;
                    if (system != null)
                        servers[system] = null;
                }
                return servers;
            }
        }

        private void FillList()
        {
            mFilling = true;
            try
            {
                listSecondaries.BeginUpdate();
                listSecondaries.Items.Clear();
                PISystems systems = AFHelper.PISystems;
                if (systems != null)
                {
                    foreach (PISystem system in systems)
                    {
                        // Skipped: null entries, the primary itself, and any server that already
                        // belongs to a collective.
                        if (system == null || object.Equals(system, mPrimaryServer) || system.Collective != null)
                            continue;
                        int index = listSecondaries.Items.Add(system);
                        if (object.Equals(system, mInitialSecondary))
                            listSecondaries.SetItemChecked(index, true);
                    }
                }
                listSecondaries.EndUpdate();
            }
            finally
            {
                mFilling = false;
            }
            // Runs only after a rebuild that completed, and runs once however many servers were
            // checked during it.
            OnSecondariesChanged();
        }

        private void listSecondaries_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mFilling)
                return;
            // The check state changes after this event; the handlers read the new state.
            BeginInvokeIfCreated(OnSecondariesChanged);
        }

        private void BeginInvokeIfCreated(Action action)
        {
            // Without a window handle BeginInvoke cannot be used, so the action runs at once,
            // before the new check state is applied.
            if (IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }

        private void OnSecondariesChanged()
        {
            EventHandler handler = SecondariesChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            // After the public event, the wizard page's own criteria notification is also raised.
            OnUserCriteriaChanged(EventArgs.Empty);
        }
    }
}
