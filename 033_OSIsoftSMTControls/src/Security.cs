using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using OSIsoft.SMT.Controls.Identities;
using Type = OSIsoft.SMT.Controls.Identities.Type;

namespace OSIsoft.SMT.Controls
{
    /// <summary>
    /// The ACL event handler to invoke when the ACL changes based
    /// on user interaction.
    /// </summary>
    public class ACLChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the control's own ACL instance rather than a copy, so handlers see later edits
        /// made through the control.
        /// </summary>
        private ACL _acl;

        public ACL ACL
            {
            get { return _acl; }
            set { _acl = value; }
            }

        public ACLChangedEventArgs(ACL ACL)
            {
            this._acl = ACL;
            }
        }

    /// <summary>
    /// Provides a ListView control to render a list of PI Identities and
    /// a data grid to select the PI Access Rights to grant to those
    /// Identities.  The control contains a method to populate the list
    /// based on a selected ACL and can be set to read-only to disable
    /// adding, removing and editing permissions.
    /// </summary>
    public partial class Security : UserControl
        {
        /// <summary>
        /// Notifies controls and other listeners to take some action 
        /// when the ACL changes on the user interface.
        /// </summary>
        public event EventHandler<ACLChangedEventArgs> ACLChanged;

        /// <summary>
        /// The exception handler to invoke when an exception occurs
        /// while loading Identities.
        /// </summary>
        public event EventHandler<SecurityControlErrorEventArgs> SecurityControlError;

        /// <summary>
        /// The access control list containing the PI Perimission and
        /// PI Identities to render in the user interface.
        /// </summary>
        private ACL _acl;
        /// <summary>
        /// The PI Server whose PI Identities to render in the user interface. PI Identities may
        /// by refreshed from this PI Server.
        /// </summary>
        private PIServer _piServer;
        /// <summary>
        /// Indicates if the controls on the user interface should be turned to
        /// read-only based on a security setting on the piServer.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Indicates if PI Identities should be refreshed from the PI Server the
        /// first time the user interface controls are rendered.
        /// </summary>
        private bool _refreshIdentities;

        /// <summary>
        /// Sets the ACL that must contain one or more ACE and sets the PI Server
        /// whose PI Identities will be rendered on the user interface.
        /// </summary>
        public void SetACL(ACL ACL, PIServer PIServer)
            {
            SetACL(ACL, PIServer, true);
            }

        /// <summary>
        /// Sets the ACL that must contain one or more ACE, sets the PI Server
        /// whose PI Identities will be rendered on the user interface, and
        /// indicates if the PI Identities must be refreshed from the PI Server.
        /// </summary>
        /// <param name="ACL">The ACL to render on the user interface. Can contain ACE whose PI Identities do not appear on the PI Server.</param>
        /// <param name="PIServer">The PI Server whose PI Identities to render on the user interface.</param>
        /// <param name="Refresh">Indicates if PI Identities should be refreshed from the PI Server.  If the PI Server contains a large number of PI Identities for example, 2500+, refreshing could take a while.</param>
        public void SetACL(ACL ACL, PIServer PIServer, bool Refresh)
            {
            // The field is assigned before the null checks, so a throw here still leaves _piServer
            // set to the rejected value.
            this._piServer = PIServer;

            if (this._piServer == null)
                {
                throw (new ArgumentNullException("PIServer"));
                }

            if (this._piServer.PISDKServer == null)
                {
                throw (new ArgumentNullException("PIServer.PISDKServer"));
                }

            this._acl = ACL;

            // Determine if the control is readonly based on the AllowConfigWrites server behavior.
            if (PIServer != null)
                {
                // Editing is allowed only when the server permits configuration writes; otherwise
                // Add, Remove and the permission grid stay locked.
                _readOnly = !AllowConfigWrites(_piServer.PISDKServer);
                }
            else
                {
                _readOnly = true;
                }

            // This must be set before UpdateACL, which reads it to decide whether to refresh
            // identities from the server.
            this._refreshIdentities = Refresh;
            this.UpdateACL();
            // This runs after UpdateACL because ResetPermissions, called from UpdateACL, disables
            // Remove and the grid; SetReadOnlyState then applies the lock on top.
            this.SetReadOnlyState();
            }

        /// <summary>
        /// Sets the ACL that must contain one or more ACE and sets the PI Server, as a PISDK.Server,
        /// whose PI Identities will be rendered on the user interface.
        /// </summary>
        /// <param name="ACL">The ACL to render on the user interface. Can contain ACE whose PI Identities do not appear on the PI Server.</param>
        /// <param name="PISDKServer">The PI Server, as a <see cref="PISDK.Server"/>, whose PI Identities to render on the user interface.</param>
        public void SetACL(ACL ACL, PISDK.Server PISDKServer)
            {
            SetACL(ACL, PISDKServer, true);
            }

        /// <summary>
        /// Sets the ACL that must contain one or more ACE, sets the PI Server, as a PISDK.Server,
        /// whose PI Identities will be rendered on the user interface, and
        /// indicates if the PI Identities must be refreshed from the PI Server.
        /// </summary>
        /// <param name="ACL">The ACL to render on the user interface. Can contain ACE whose PI Identities do not appear on the PI Server.</param>
        /// <param name="PISDKServer">The PI Server to convert to a <see cref="PIServer"/> whose PI Identities to render on the user interface.</param>
        /// <param name="Refresh">Indicates if PI Identities should be refreshed from the PI Server.  If the PI Server contains a large number of PI Identities for example, 2500+, refreshing could take a while.</param>
        public void SetACL(ACL ACL, PISDK.Server PISDKServer, bool Refresh)
            {
            if (PISDKServer == null)
                {
                throw (new ArgumentNullException("PISDKServer"));
                }

            // The wrapper is built here, so each call with a PISDK.Server makes a new PIServer,
            // and its identities are refreshed again when Refresh is true.
            this.SetACL(ACL, new PIServer(PISDKServer), Refresh);
            }

        /// <summary>
        /// Gets the ACL that contains zero or more ACE.
        /// </summary>
        /// <returns>An ACL object containing the collection of ACE.</returns>
        public ACL GetACL()
            {
            // When no ACL is set, this returns a new empty ACL without storing it, so changes to
            // it are not kept by the control.
            if (_acl == null)
                {
                return (new ACL());
                }
            else
                {
                // This is the same instance the control edits, so later clicks in the grid change
                // what the caller holds.
                return _acl;
                }
            }

        /// <summary>
        /// Gets the ACL that contains zero or more ACEs.  Optionally checks for identities that no
        /// longer exist on the PI Server and provides an option to delete the ACE since the identity
        /// no longer exists.
        /// </summary>
        /// <param name="CheckForInvalidIdentities">
        ///        Specifies if an attempt should be made to compare the ACE in the
        ///        ACL to the PI Identities in the PI Server and remove the ACE if the
        ///        PI Identity no longer exists in the PI Server.
        ///    </param>
        /// <param name="AttributeName">
        ///        The name of the PI Point attribute whose ACL is being checked.  This is
        ///        used to populate the message box the User sees if there are deleted Identities
        ///        found in the ACL.
        ///    </param>
        /// <returns>An ACL object containing the collection of ACE that exist or do not exist depending on what the user has chosen to keep or delete.</returns>
        public ACL GetACL(bool CheckForInvalidIdentities, string AttributeName)
            {
            // Identity names are compared without regard to case. Only the first unknown identity
            // prompts the user. Answering No keeps it and every later unknown one. Answering Yes
            // drops them all. Known identities are always kept.
            if (CheckForInvalidIdentities)
                {
                ACL tempAcl = new ACL();
                bool alreadyWarned = false;
                bool identityExists = false;
                bool keepIdentities = false;

                foreach (ACE ace in _acl)
                    {
                    identityExists = false;
                    foreach (Identity identity in _piServer.Identities)
                        {
                        if (String.Compare(ace.Identity, identity.Name, true) == 0)
                            {
                            // Found it, the identity in the PI ACE does exist in the Identities list for this PI Server.
                            identityExists = true;
                            tempAcl.Add(ace);
                            break;
                            }
                        }

                    if (!identityExists)
                        {
                        if (!alreadyWarned)
                            {
                            alreadyWarned = true;
                            if (DialogResult.No == MessageBox.Show(string.Format("There are identities that have been deleted in the {0} security access control list (ACL).  Would you like to remove them from the ACL?", AttributeName), "Deleted Identities Found", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                {
                                keepIdentities = true;
                                tempAcl.Add(ace);
                                }
                            }
                        else if (keepIdentities)
                            {
                            tempAcl.Add(ace);
                            }
                        }
                    }
                // The filtered list replaces the control's ACL, so the list view can still show
                // entries that are no longer in _acl.
                _acl = tempAcl;
                return (tempAcl);
                }
            else
                {
                return (GetACL());
                }
            }

        /// <summary>
        /// Creates and initializes an instance of the Security user control.
        /// </summary>
        public Security()
            {
            InitializeComponent();

            // The handlers below depend on row 0 being Read and row 1 being Write.
            this.dataGridViewAccess.Rows.Add(2);
            this.dataGridViewAccess.Rows[0].Cells[0].Value = "Read";
            this.dataGridViewAccess.Rows[1].Cells[0].Value = "Write";

            // This leaves about 50 pixels for the check box column, which fills the rest of the
            // width. AlignColumn repeats this on resize.
            this.dataGridViewAccess.Columns[0].Width = this.dataGridViewAccess.Width - 50;
            this.dataGridViewAccess.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            this.labelPermissionsFor.Text = "Permissions for...";
            // These start as bool false. SelectedIndexChanged replaces them with CheckState values
            // before any click handler casts them to CheckState.
            this.dataGridViewAccess.Rows[0].Cells[1].Value = false;
            this.dataGridViewAccess.Rows[1].Cells[1].Value = false;
            this.dataGridViewAccess.Enabled = false;
        }

        /// <summary>
        /// Called when the user control is loaded.  Sets up the user interface
        /// and the default read/write state based on the PI Server settings.
        /// </summary>
        /// <param name="sender">Not referenced in the method body.</param>
        /// <param name="e">Not referenced in the method body.</param>
        private void Security_Load(object sender, EventArgs e)
            {
            if (_acl == null)
                {
                _acl = new ACL();
                }

            if (_piServer != null)
                {
                // Load can run after SetACL, so the read-only state is worked out again from the
                // server.
                _readOnly = !AllowConfigWrites(_piServer.PISDKServer);
                }
            else
                {
                _readOnly = false;
                }

            this.SetReadOnlyState();

            if (listViewIdentities.Items.Count > 0)
                {
                // Selecting the first item raises SelectedIndexChanged, which fills the grid for
                // that identity.
                listViewIdentities.Items[0].Selected = true;
                }

            AlignColumn();
            }

        /// <summary>
        /// Called when the user interface needs to be updated based on a change to the
        /// PI Server whose PI Identities are rendered on the user interface or when the
        /// ACL changes on the PI Server and must be reloaded into the user interface.
        /// </summary>
        private void UpdateACL()
            {
            // Rebuilds the list from scratch. Each item's key and text are the ACE identity name,
            // and its Tag is the ACE itself, which the handlers edit in place.
            listViewIdentities.Clear();

            this.ResetPermissions();

            if (_acl != null)
                {
                if (_piServer == null)
                    {
                    throw (new ArgumentNullException("PIServer"));
                    }

                ListViewItem item;
                bool acePIUserFoundInAccessControlList;
                int imageIndex = 0;

                if (this._refreshIdentities)
                    {
                    try
                        {
                        // A failed refresh is ignored here so the list still renders from the
                        // identities the server already holds.
                        this._piServer.Identities.Refresh();
                        }
                    catch (IdentityRetrievalException)
                        {
                        }
                    }

                foreach (ACE ace in _acl)
                    {
                    acePIUserFoundInAccessControlList = false;
                    foreach (Identity identity in _piServer.Identities)
                        {
                        if (string.Compare(identity.Name, ace.Identity, true) == 0)
                            {
                            acePIUserFoundInAccessControlList = true;

                            // The image list holds pairs at 0/1 (principal), 2/3 (user) and 4/5
                            // (group). The odd index is the grey variant for disabled identities.
                            // For example, a disabled PI user gets 2 + 1 = 3.
                            switch (identity.Type)
                                {
                                case Type.PIPrincipal:
                                    imageIndex = 0;
                                    break;
                                case Type.PIUser:
                                    imageIndex = 2;
                                    break;
                                case Type.PIGroup:
                                    imageIndex = 4;
                                    break;
                                }
                            if (!identity.Disabled)
                                {
                                item = listViewIdentities.Items.Add(ace.Identity, ace.Identity, imageIndex);
                                }
                            else
                                {
                                item = listViewIdentities.Items.Add(ace.Identity, ace.Identity, imageIndex + 1);
                                }
                            item.Tag = ace;
                            break;
                            }
                        }

                    if (!acePIUserFoundInAccessControlList)
                        {
                        // An ACE whose identity is not on the server still gets listed, with the
                        // default image 0, so it can be seen and removed.
                        item = listViewIdentities.Items.Add(ace.Identity, ace.Identity, 0);
                        item.Tag = ace;
                        }
                    }
                }
            }

        /// <summary>
        /// Called to reset the GUI to the default state when the user
        /// first loads the Security user control and has not clicked
        /// on a particular ACE in the list.
        /// </summary>
        private void ResetPermissions()
            {
            this.labelPermissionsFor.Text = "Permissions for...";
            this.dataGridViewAccess.Rows[0].Cells[1].Value = false;
            this.dataGridViewAccess.Rows[1].Cells[1].Value = false;
            this.dataGridViewAccess.Enabled = false;
            this.buttonRemove.Enabled = false;
            this.toolTip1.SetToolTip(this.labelPermissionsFor, string.Empty);
            }

        /// <summary>
        /// Turns off the Add and Remove buttons and greys out the
        /// ListView control if the _readOnly flag is set to true.  If
        /// turned on enables the Add button and restores the ListView
        /// background allowing the user to edit the ACL.
        /// </summary>
        private void SetReadOnlyState()
            {
            if (_readOnly)
                {
                buttonAdd.Enabled = false;
                buttonRemove.Enabled = false;
                listViewIdentities.BackColor = SystemColors.ControlDark;
                }
            else
                {
                buttonAdd.Enabled = true;
                listViewIdentities.BackColor = SystemColors.Window;
                }
            }

        /// <summary>
        /// Called when the user selects and deselects Identities in the
        /// list when they intend to modify permissions for PI Identities
        /// in the list.
        /// </summary>
        /// <param name="sender">Not referenced in the method body.</param>
        /// <param name="e">Not referenced in the method body.</param>
        private void listViewIdentities_SelectedIndexChanged(object sender, EventArgs e)
            {
            if (listViewIdentities.SelectedItems.Count > 0)
                {
                // Remove is enabled only when something is selected and the control is not
                // read-only.
                buttonRemove.Enabled = !this._readOnly;

                int i = 0;
                StringBuilder identityNames = new StringBuilder();
                ACE ace;
                CheckState hasRead;
                CheckState hasWrite;

                foreach (ListViewItem item in listViewIdentities.SelectedItems)
                    {
                    ace = (ACE)item.Tag;

                    dataGridViewAccess.Enabled = true;

                    hasRead = ((ace.Access & ACL.AccessList.Read) == ACL.AccessList.Read ? CheckState.Checked : CheckState.Unchecked);
                    hasWrite = ((ace.Access & ACL.AccessList.Write) == ACL.AccessList.Write ? CheckState.Checked : CheckState.Unchecked);

                    // The first selected ACE sets both check boxes. Each later ACE turns a row
                    // Indeterminate if it differs. For example, if A has Read|Write and B has only
                    // Read, Read stays Checked and Write becomes Indeterminate.
                    if (i == 0)
                        {
                        dataGridViewAccess.Rows[0].Cells[1].Value = hasRead;
                        dataGridViewAccess.Rows[1].Cells[1].Value = hasWrite;
                        labelPermissionsFor.Text = string.Format("Permissions for {0}", ace.Identity);
                        identityNames.Append(ace.Identity);
                        }
                    else
                        {
                        if ((CheckState)dataGridViewAccess.Rows[0].Cells[1].Value != CheckState.Indeterminate && (CheckState)dataGridViewAccess.Rows[0].Cells[1].Value != hasRead)
                            {
                            dataGridViewAccess.Rows[0].Cells[1].Value = CheckState.Indeterminate;
                            }
                        if ((CheckState)dataGridViewAccess.Rows[1].Cells[1].Value != CheckState.Indeterminate && (CheckState)dataGridViewAccess.Rows[1].Cells[1].Value != hasWrite)
                            {
                            dataGridViewAccess.Rows[1].Cells[1].Value = CheckState.Indeterminate;
                            }
                        // With more than one identity selected, the label stays generic and the
                        // tooltip lists every name, separated by commas.
                        labelPermissionsFor.Text = string.Format("Permissions for...");
                        identityNames.AppendFormat(", {0}", ace.Identity);
                        }
                    i++;

                    toolTip1.SetToolTip(labelPermissionsFor, identityNames.ToString());

                    if (_readOnly)
                        {
                        this.dataGridViewAccess.Enabled = false;
                        }
                    else
                        {
                        // Disable the permissions grid for the System Identity
                        foreach (Identity identityServerList in _piServer.Identities)
                            {
                            if ((string.Compare(identityServerList.Name, ace.Identity, true) == 0) && (identityServerList.ID == 1))
                                {
                                dataGridViewAccess.Enabled = false;
                                break;
                                }
                            }
                        }
                    }
                }
            else
                {
                // Nothing selected, reset to default state prior to selecting an Identity in the list.
                this.ResetPermissions();
                }
            }

        /// <summary>
        /// Called when the user wishes to toggle the permissions granted to
        /// the selected Identities in the list (check/uncheck the Read or Write permission box).
        /// The controls that display the permissions can display permissions for
        /// multiple Identities.
        /// </summary>
        /// <param name="sender">Not referenced in the method body.</param>
        /// <param name="e">Contains properties to indicate which cell was clicked.</param>
        private void dataGridViewAccess_CellContentClick(object sender, DataGridViewCellEventArgs e)
            {
            if (e.ColumnIndex == 1 && listViewIdentities.SelectedItems.Count > 0)
                {
                // The grid and column are read-only, so the check box does not toggle by itself;
                // this handler sets the new state.
                CheckState cs = (CheckState)this.dataGridViewAccess.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                // Clicking an Indeterminate box makes it Checked, which then grants that right to
                // every selected identity.
                if (cs == CheckState.Indeterminate)
                    {
                    this.dataGridViewAccess.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = CheckState.Checked;
                    }
                else
                    {
                    this.dataGridViewAccess.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = (cs == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
                    }

                cs = (CheckState)dataGridViewAccess.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                ACE ace;

                foreach (ListViewItem item in listViewIdentities.SelectedItems)
                    {
                    ace = (ACE)item.Tag;

                    // Each XOR is guarded so it only flips the bit when it is in the opposite
                    // state, which makes it a set or a clear. For example, Read plus a click on
                    // Write gives Read|Write.
                    if (cs == CheckState.Checked)
                        {
                        if (e.RowIndex == 0)
                            {
                            if ((ace.Access & ACL.AccessList.Read) != ACL.AccessList.Read)
                                {
                                ace.Access ^= ACL.AccessList.Read;
                                }
                            }
                        else if (e.RowIndex == 1)
                            {
                            if ((ace.Access & ACL.AccessList.Write) != ACL.AccessList.Write)
                                {
                                ace.Access ^= ACL.AccessList.Write;
                                }
                            }
                        }
                    else if (cs == CheckState.Unchecked)
                        {
                        if (e.RowIndex == 0)
                            {
                            if ((ace.Access & ACL.AccessList.Read) == ACL.AccessList.Read)
                                {
                                ace.Access ^= ACL.AccessList.Read;
                                }
                            }
                        else if (e.RowIndex == 1)
                            {
                            if ((ace.Access & ACL.AccessList.Write) == ACL.AccessList.Write)
                                {
                                ace.Access ^= ACL.AccessList.Write;
                                }
                            }
                        }
                    }

                // Listeners are told about every click on column 1, even when no ACE bit actually
                // changed.
                if (this.ACLChanged != null)
                    {
                    this.ACLChanged(this, new ACLChangedEventArgs(this._acl));
                    }
                }
            }

        /// <summary>
        /// Called when the user resizes the panel containing the dataGridViewAccess control.
        /// </summary>
        /// <param name="sender">Not referenced in the method body.</param>
        /// <param name="e">Not referenced in the method body.</param>
        private void splitContainerACL_Panel2_Resize(object sender, EventArgs e)
            {
            this.AlignColumn();
            }

        /// <summary>
        /// Called when the containing panel is resized in order to align the
        /// one column in the dataGridViewAccess control so it matches the same
        /// size of the containing panel.
        /// </summary>
        private void AlignColumn()
            {
            // This guard matters because the column is only present after InitializeComponent has
            // added it.
            if (dataGridViewAccess.Columns.Count > 0)
                {
                dataGridViewAccess.Columns[0].Width = dataGridViewAccess.Width - 50;
                }
            }

        /// <summary>
        /// Called when the user removes the selected ACE from the access control list.
        /// </summary>
        /// <param name="sender">Not referenced in the method body.</param>
        /// <param name="e">Not referenced in the method body.</param>
        private void buttonRemove_Click(object sender, EventArgs e)
            {
            if (listViewIdentities.SelectedItems.Count > 0)
                {
                bool userRemovedACE = false;

                foreach (ListViewItem item in listViewIdentities.SelectedItems)
                    {
                    userRemovedACE = true;
                    this._acl.Remove((ACE)item.Tag);
                    item.Remove();
                    }

                // ACLChanged is raised only if at least one entry was removed from both the ACL
                // and the list.
                if (userRemovedACE && this.ACLChanged != null)
                    {
                    this.ACLChanged(this, new ACLChangedEventArgs(this._acl));
                    }
                }
            }

        /// <summary>
        /// Called when the user wishes to add ACL permissions for an existing identity.
        /// </summary>
        /// <param name="sender">Not referenced in the method body.</param>
        /// <param name="e">Not referenced in the method body.</param>
        private void buttonAdd_Click(object sender, EventArgs e)
            {
            AddMembership am = new AddMembership();

            if (_piServer != null)
                {
                if (_refreshIdentities)
                    {
                    // If a refresh fails, the error goes to SecurityControlError subscribers, or
                    // to a message box when there are none, and the add dialog is not shown.
                    try
                        {
                        _piServer.Identities.Refresh();
                        }
                    catch (IdentityRetrievalException ex)
                        {
                        string message = string.Format("{0}  {1}", ex.Message, ex.InnerException.Message);
                        if (this.SecurityControlError != null)
                            {
                            this.SecurityControlError(this, new SecurityControlErrorEventArgs(_piServer.Name, message));
                            }
                        else
                            {
                            MessageBox.Show(message, "Error Retrieving Identities", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        return;
                        }
                    }
                am.Identities = _piServer.Identities;
                }

            DialogResult dr = am.ShowDialog();

            if (dr == DialogResult.OK)
                {
                bool addedNewIdentityToACL = false;
                ListViewItem item = null;
                int imageIndex = 0;
                bool acePIUserFoundInIdentityList = false;
                bool firstItem = true;
                bool acePIUserAllowsWriteAccess;

                foreach (PINameDescription newIdentity in am.GetMembers())
                    {
                    // Names already in the list are skipped, because list items are keyed by
                    // identity name, so the same identity is never added twice.
                    if (!listViewIdentities.Items.ContainsKey(newIdentity.Name))
                        {
                        addedNewIdentityToACL = true;

                        acePIUserAllowsWriteAccess = false;
                        // Read|Write is the default whenever any identity with ID 1 exists on the
                        // server, whoever is being added; otherwise only Read is granted.
                        if (_piServer != null)
                        foreach (Identity identity in _piServer.Identities)
                            {
                            if (identity.ID == 1)
                                {
                                acePIUserAllowsWriteAccess = true;
                                break;
                                }
                            }
                        ACE ace;

                        // Default access to read/write if the server's identity list contains the system identity, otherwise default access to read.
                        if (acePIUserAllowsWriteAccess)
                            {
                            ace = new ACE(newIdentity.Name, ACL.VerbList.Allow, ACL.AccessList.Read | ACL.AccessList.Write);
                            }
                        else
                            {
                            ace = new ACE(newIdentity.Name, ACL.VerbList.Allow, ACL.AccessList.Read);
                            }
                        if (_acl == null)
                            {
                            _acl = new ACL();
                            }
                        _acl.Add(ace);

                        // Compare the identityList for the actual Identities to find out if the ACE in the ACL 
                        // is a PI User, Group or Principal (unknown, not related to PI) so we can set the image index.
                        if (_piServer != null)
                        foreach (Identity identityServerList in _piServer.Identities)
                            {
                            acePIUserFoundInIdentityList = false;
                            // These are reset on each pass so that a miss leaves the values that
                            // trigger the fallback item below.
                            imageIndex = 0;
                            if (string.Compare(identityServerList.Name, ace.Identity, true) == 0)
                                {
                                acePIUserFoundInIdentityList = true;
                                switch (identityServerList.Type)
                                    {
                                    case Type.PIPrincipal:
                                        imageIndex = 0;
                                        break;
                                    case Type.PIUser:
                                        imageIndex = 2;
                                        break;
                                    case Type.PIGroup:
                                        imageIndex = 4;
                                        break;
                                    default:
                                        imageIndex = 0;
                                        break;
                                    }
                                if (identityServerList.Disabled)
                                    {
                                    item = listViewIdentities.Items.Add(ace.Identity, ace.Identity, imageIndex + 1);
                                    }
                                else
                                    {
                                    item = listViewIdentities.Items.Add(ace.Identity, ace.Identity, imageIndex);
                                    }
                                item.Tag = ace;
                                break;
                                }
                            }
                        if (!acePIUserFoundInIdentityList)
                            {
                            item = listViewIdentities.Items.Add(ace.Identity, ace.Identity, 0);
                            item.Tag = ace;
                            }
                        // The existing selection is cleared once, before the first new item, so
                        // afterwards only the newly added identities are selected and shown in the
                        // grid.
                        if (firstItem)
                            {
                            firstItem = false;
                            listViewIdentities.SelectedItems.Clear();
                            }
                        item.Selected = true;
                        }
                    }

                // If we added any identities to the list then notify anyone who is listening that the ACL has changed.
                if (
                    (addedNewIdentityToACL == true)
                    &&
                    (this.ACLChanged != null)
                   )
                    {
                    // The event is raised only when at least one new identity was added; choosing
                    // only names already listed changes nothing.
                    this.ACLChanged(this, new ACLChangedEventArgs(this._acl));
                    }
                }
            }

        /// <summary>
        /// Clears the user interface controls.
        /// </summary>
        public void Clear()
            {
            listViewIdentities.Clear();
            // After Clear, GetACL() returns a new empty ACL, and SetACL must be called again
            // before the control has a server.
            _acl = null;
            _piServer = null;
            _readOnly = false;
            }

        /// <summary>
        /// The result decides _readOnly in SetACL and Security_Load. True means the control allows
        /// editing.
        /// </summary>
        public static bool AllowConfigWrites(PISDK.Server Server)
            {
            return SDKAccess.AllowConfigWrites(ref Server);
            }
        }
    }
