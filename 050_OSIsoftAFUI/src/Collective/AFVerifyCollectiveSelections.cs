/*
 * Lists the chosen primary and secondaries with their roles and decides whether the wizard may go
 * on. Setting either PrimaryServer or SecondaryServers reruns Verify. Verify rebuilds the list,
 * asks the primary whether it can hold a collective, and rejects a primary that is also a
 * secondary. It then shows the outcome and sets FailedToCreateCollective and page completion. The
 * two setters may come in either order, because the last call sees both values.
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
    /// Page of the collective wizards that shows the chosen primary and secondaries before the
    /// collective is made. When the primary cannot hold a collective the reason is shown and
    /// <see cref="FailedToCreateCollective"/> is set, so the wizard can only be cancelled.
    /// </summary>
    public class AFVerifyCollectiveSelections : AFWizardPage
    {
        private readonly ListView listServers;
        private readonly Label lblMessage;
        private PISystem mPrimaryServer;
        /// <summary>
        /// Never null: the setter replaces null with an empty dictionary so that Verify can
        /// enumerate it and search it.
        /// </summary>
        private Dictionary<PISystem, AFCollectiveMember> mSecondaryServers = new Dictionary<PISystem, AFCollectiveMember>();

        public AFVerifyCollectiveSelections()
        {
            SuspendLayout();
            listServers = new ListView { Name = "listServers", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            listServers.Columns.Add(Properties.Resources.IDENTITY_PISystem, 200);
            listServers.Columns.Add(Properties.Resources.IDENTITY_CollectiveMember, 150);
            lblMessage = new Label { Name = "lblMessage", Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding(6), ForeColor = Color.Red };
            // The Fill list is added before the Bottom label so that the label is docked first.
            Controls.Add(listServers);
            Controls.Add(lblMessage);
            Name = "AFVerifyCollectiveSelections";
            ResumeLayout(false);
        }

        /// <summary>The chosen primary; it is checked for whether it can hold a collective.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PISystem PrimaryServer
        {
            get { return mPrimaryServer; }
            set
            {
                mPrimaryServer = value;
                Verify();
            }
        }

        /// <summary>The chosen secondaries.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<PISystem, AFCollectiveMember> SecondaryServers
        {
            get { return mSecondaryServers; }
            set
            {
                mSecondaryServers = value ?? new Dictionary<PISystem, AFCollectiveMember>();
                Verify();
            }
        }

        /// <summary>The primary cannot hold a collective (the reason is shown on the page).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FailedToCreateCollective { get; private set; }

        private void Verify()
        {
            listServers.BeginUpdate();
            listServers.Items.Clear();
            if (mPrimaryServer != null)
                listServers.Items.Add(new ListViewItem(new[] { mPrimaryServer.Name, Properties.Resources.LABEL_ServerRolePrimary }));
            foreach (PISystem system in mSecondaryServers.Keys)
                listServers.Items.Add(new ListViewItem(new[] { system.Name, Properties.Resources.LABEL_ServerRoleSecondary }));
            listServers.EndUpdate();

            string message = string.Empty;
            bool failed = false;
            // Only a primary that is not yet in a collective is asked whether it can create one.
            if (mPrimaryServer != null && mPrimaryServer.Collective == null)
            {
                try
                {
                    // Only an Error status fails the page. Any other status keeps the returned
                    // message, which is still shown below the list. A thrown exception also fails
                    // the page, and its message is shown.
                    if (mPrimaryServer.CanCreateCollective(out message) == AFErrorStatus.Error)
                        failed = true;
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    failed = true;
                }
            }
            // Checked after the primary, so this message replaces any message the primary
            // returned.
            if (mPrimaryServer != null && mSecondaryServers.ContainsKey(mPrimaryServer))
            {
                message = Properties.Resources.ERR_CannotAddPrimaryServerAsSecondary;
                failed = true;
            }
            // Example: a primary that returns Error with an empty message shows the generic
            // ERR_FailedToCreateCollective text. A warning with a message shows that message while
            // the page stays completable.
            lblMessage.Text = failed ? (string.IsNullOrEmpty(message) ? Properties.Resources.ERR_FailedToCreateCollective : message) : (message ?? string.Empty);
            FailedToCreateCollective = failed;
            // Without a primary the page stays incomplete even though nothing failed.
            UserCompletedEntry = mPrimaryServer != null && !failed;
            OnUserCriteriaChanged(EventArgs.Empty);
        }
    }
}
