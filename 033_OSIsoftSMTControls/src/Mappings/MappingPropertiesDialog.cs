/*
 * Shows a modal Windows Forms dialog that creates or edits one mapping from a Windows account
 * (name plus SID) to an identity on a server picked from a caller-supplied list. The caller sets
 * the public properties before showing the form, and Load copies them into the controls. Choosing
 * a server fills a cache of identity lists that the caller can share, and that cache backs the
 * identity picker. Account names and SIDs are resolved in both directions through
 * `NTAccount`/`SecurityIdentifier`. On OK, the dialog either writes the mapping through
 * `SDKMappingAccess` or hands it to the caller through the `OK` event, depending on
 * `MakeChangesInDialog`.
 */
using OSIsoft.SMT.Controls.Identities;
using OSIsoft.SMT.Controls.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;

namespace OSIsoft.SMT.Controls.Mappings
{
    /// <summary>
    /// The dialog closes only when `DialogResult` is set. `Cancel` does that through its designer
    /// setting, and `buttonOK_Click` sets it on success paths only. Every failure path returns
    /// early, so the form stays open for correction.
    /// </summary>
    public class MappingPropertiesDialog : Form
    {
        /// <summary>
        /// When this event has a subscriber, error reports go to it instead of to a message box.
        /// "Created"/"Edited" session records are sent only through it and are dropped when nobody
        /// is subscribed.
        /// </summary>
        public event EventHandler<LogMessageEventArgs> LogMessage;
        /// <summary>
        /// Raised from `buttonOK_Click` only when `MakeChangesInDialog` is false, after the new
        /// mapping has been built and its SID resolved.
        /// </summary>
        public event EventHandler<OKEventArgs> OK;

        /// <summary>
        /// Carries the built mapping, the selected server name and the create/edit flag to `OK`
        /// handlers. A handler sets `Cancel` to true to keep the dialog open instead of closing
        /// with `DialogResult.OK`.
        /// </summary>
        public class OKEventArgs : EventArgs
        {
            private bool _createNew;
            private IdentityMapping _newIdentityMapping;
            private string _piServer;
            private bool _cancel;

            public OKEventArgs(IdentityMapping newIdentityMapping, string piServer, bool createNew)
            {
                _newIdentityMapping = newIdentityMapping;
                _piServer = piServer;
                _createNew = createNew;
            }

            public bool CreateNew
            {
                get { return _createNew; }
                set { _createNew = value; }
            }

            public IdentityMapping NewIdentityMapping
            {
                get { return _newIdentityMapping; }
                set { _newIdentityMapping = value; }
            }

            public string PIServer
            {
                get { return _piServer; }
                set { _piServer = value; }
            }

            /// <summary>
            /// Defaults to false. The dialog reads it back after invoking the handlers and skips
            /// setting `DialogResult` when it is true.
            /// </summary>
            public bool Cancel
            {
                get { return _cancel; }
                set { _cancel = value; }
            }
        }
        /// <summary>
        /// When true (the default), failures to refresh an identity list are not reported. In
        /// create mode, a not-found error from `CreateMapping` is then treated as success.
        /// Identity-not-found errors are reported either way.
        /// </summary>
        public bool IgnoreRetrievalErrors
        {
            get { return _ignoreRetrievalErrors; }
            set { _ignoreRetrievalErrors = value; }
        }

        /// <summary>
        /// Only controls whether the "Mapping is disabled" checkbox is visible. The new mapping's
        /// `Disabled` value is still read from the checkbox state, which Load sets from the
        /// incoming mapping.
        /// </summary>
        public bool AllowDisabled
        {
            get { return _allowDisabled; }
            set { _allowDisabled = value; }
        }

        /// <summary>
        /// True (the default) makes OK call `SDKMappingAccess.CreateMapping`/`EditMapping`
        /// directly. False only builds the mapping, stores it in `IdentityMapping` and raises `OK`.
        /// </summary>
        public bool MakeChangesInDialog
        {
            get { return _makeChangesInDialog; }
            set { _makeChangesInDialog = value; }
        }

        /// <summary>
        /// When true, Load disables the server combo box, so the server chosen from `PIServerName`
        /// (or the first listed one) cannot be changed.
        /// </summary>
        public bool FixedPIServer
        {
            get { return _fixedPIServer; }
            set { _fixedPIServer = value; }
        }

        /// <summary>
        /// When true, Load disables both the identity text box and its picker button, leaving the
        /// identity taken from the incoming mapping.
        /// </summary>
        public bool FixedIdentity
        {
            get { return _fixedIdentity; }
            set { _fixedIdentity = value; }
        }

        /// <summary>
        /// Cache of per-server identity lists. Load creates an empty one when this is null, and
        /// `LoadIdentityList` adds an entry the first time a server is selected, so a caller that
        /// passes the same object in again reuses earlier lookups.
        /// </summary>
        public Identities.PIServers PIServersIdentities
        {
            get { return _piServersIdentities; }
            set { _piServersIdentities = value; }
        }

        /// <summary>
        /// Must be non-null when the form loads, because Load enumerates it. Its keys become the
        /// combo box entries, and the selected text is used as a key back into it for every server
        /// call.
        /// </summary>
        public Dictionary<String, PISDK.Server> ValidServers
        {
            get { return _validServers; }
            set { _validServers = value; }
        }

        /// <summary>
        /// Preselects a server on load if that name is among the listed servers. It is overwritten
        /// whenever the combo selection changes, so after the dialog closes it holds the last
        /// selected server.
        /// </summary>
        public string PIServerName
        {
            get { return _piServerName; }
            set { _piServerName = value; }
        }

        /// <summary>
        /// Input mapping shown on load (Load replaces null with an empty mapping). After a
        /// successful OK it holds the new mapping, or whatever `CreateMapping`/`EditMapping`
        /// returned.
        /// </summary>
        public IdentityMapping IdentityMapping
        {
            get { return _identityMapping; }
            set { _identityMapping = value; }
        }

        /// <summary>
        /// Selects add mode (editable account, AD picker enabled, only servers that allow
        /// configuration writes) versus edit mode (account read-only).
        /// </summary>
        public bool CreateNew
        {
            get { return _createNew; }
            set { _createNew = value; }
        }

        private bool _createNew;
        private IdentityMapping _identityMapping;
        private string _piServerName;
        private Dictionary<String, PISDK.Server> _validServers;
        private Identities.PIServers _piServersIdentities;

        private bool _fixedIdentity;
        private bool _fixedPIServer;
        /// <summary>
        /// True when the SID box was filled from the AD picker, so OK takes the SID from the box
        /// instead of resolving the typed name. Every edit of the account box resets it through
        /// `requiredTextBoxWindowsAccount_TextChanged`.
        /// </summary>
        private bool _resolvedAccount;
        /// <summary>
        /// Set during Load so that combo selection events fired while filling controls skip the
        /// identity list load. Load then runs it once itself.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// A single picker instance reused across clicks. Each click reassigns its server,
        /// selection and `Mapable` flag before showing it.
        /// </summary>
        private IdentityPicker _ipDialog = new IdentityPicker();
        private bool _makeChangesInDialog = true;

        private bool _allowDisabled = true;

        private bool _ignoreRetrievalErrors = true;

        private System.ComponentModel.IContainer components;
        private Label labelDescription;
        private TextBox textBoxDescription;
        private TableLayoutPanel tableLayoutPanelIdentity;
        private Button buttonCancel;
        private Button buttonOK;
        private Label labelWindowsAccount;
        private Label labelWindowsSID;
        private TextBox textBoxWindowsSID;
        private Button buttonADPicker;
        private Label labelPIServer;
        private ComboBox comboBoxPIServers;
        private ADPicker adPicker1;
        private RequiredTextBox requiredTextBoxWindowsAccount;
        private Label labelIdentity;
        private Button buttonIdentityPicker;
        private RequiredTextBox requiredTextBoxIdentity;
        private CheckBox checkBoxDisabled;
        private Button buttonRefreshDescription;
        private ToolTip toolTipIdentityMapping;

        public MappingPropertiesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Control assignments here fire the TextChanged and SelectedIndexChanged handlers. The
        /// steps are ordered so those side effects do not undo the values being loaded.
        /// </summary>
        private void MappingPropertiesDialog_Load(object sender, EventArgs e)
        {
            // Keeps the helper's cursor state in place while servers are queried, for the whole
            // load.
            using (CursorHelper cursorHelper = new CursorHelper())
            {
                _loading = true;

                this.Icon = Resources.IdentityMappingIcon;

                if (_createNew)
                {
                    this.Text = "Add New Mapping";

                    requiredTextBoxWindowsAccount.ReadOnly = false;
                    buttonADPicker.Enabled = true;
                }
                else
                {
                    this.Text = "Mapping Properties";

                    requiredTextBoxWindowsAccount.ReadOnly = true;
                    buttonADPicker.Enabled = false;
                }

                if (_identityMapping == null)
                {
                    _identityMapping = new IdentityMapping();
                }

                textBoxDescription.Text = _identityMapping.Description;

                comboBoxPIServers.Items.Clear();

                // Lists only servers for which `IsIdentitiesSupported` is true. In create mode a
                // server must also pass `AllowConfigWrites`, so a new mapping can only target a
                // writable server.
                foreach (KeyValuePair<String, PISDK.Server> validServer in _validServers)
                {
                    PISDK.Server piSDKServer = validServer.Value;

                    if (SDKAccess.IsIdentitiesSupported(piSDKServer))
                    {
                        if (_createNew)
                        {
                            if (SDKAccess.AllowConfigWrites(ref piSDKServer))
                            {
                                comboBoxPIServers.Items.Add(validServer.Key);
                            }
                        }
                        else
                        {
                            comboBoxPIServers.Items.Add(validServer.Key);
                        }
                    }
                }

                if (_piServersIdentities == null)
                {
                    _piServersIdentities = new Identities.PIServers();
                }

                // Prefers the caller's server when it is listed and falls back to the first entry.
                // Either assignment raises SelectedIndexChanged, which updates `_piServerName`,
                // but the identity load is skipped because `_loading` is still true. With no
                // listed servers the combo box stays empty.
                if (!String.IsNullOrEmpty(_piServerName) && comboBoxPIServers.Items.Contains(_piServerName))
                {
                    comboBoxPIServers.Text = _piServerName;
                }
                else if (comboBoxPIServers.Items.Count > 0)
                {
                    comboBoxPIServers.SelectedIndex = 0;
                }

                // The account text must be set before the SID text: this assignment fires a
                // handler that clears the SID box and `_resolvedAccount`, so the reverse order
                // would blank the SID just loaded.
                requiredTextBoxWindowsAccount.Text = _identityMapping.PrincipalName;
                textBoxWindowsSID.Text = _identityMapping.SID;

                if (_identityMapping != null && _identityMapping.Identity != null)
                {
                    requiredTextBoxIdentity.Text = _identityMapping.Identity;
                }
                else
                {
                    requiredTextBoxIdentity.Text = String.Empty;
                }

                buttonRefreshDescription.Enabled = !String.IsNullOrEmpty(requiredTextBoxWindowsAccount.Text);
                checkBoxDisabled.Checked = _identityMapping.Disabled;

                buttonIdentityPicker.Enabled = (!_fixedIdentity);
                requiredTextBoxIdentity.Enabled = (!_fixedIdentity);

                comboBoxPIServers.Enabled = (!_fixedPIServer);

                checkBoxDisabled.Visible = (_allowDisabled);

                // Overrides the value computed at 238 and any `EnableOK` calls fired above. Both
                // buttons start disabled, and OK becomes enabled only after a later edit or
                // selection re-runs `EnableOK`.
                buttonRefreshDescription.Enabled = false;
                buttonOK.Enabled = false;

                // `_loading` must be cleared before this call, since `LoadIdentityList` does
                // nothing while it is set. An empty combo text also makes the call a no-op.
                _loading = false;
                LoadIdentityList(comboBoxPIServers.Text);
            }
        }

        /// <summary>
        /// Makes sure the cache in `_piServersIdentities` holds a refreshed identity list for the
        /// named server. An existing entry is refreshed in place; otherwise a new entry is built
        /// from the `_validServers` server, refreshed, tagged with its collective name and added.
        /// The identity picker button is shown only when a list was obtained.
        /// </summary>
        private void LoadIdentityList(string ServerName)
        {
            if ((!_loading) && (!String.IsNullOrEmpty(ServerName)))
            {
                Identities.Identities identityList = null;

                try
                {
                    Identities.PIServer piServerIdentities = _piServersIdentities.GetPIServer(ServerName);
                    PISDK.Server piServer = _validServers[ServerName];

                    if (piServerIdentities != null)
                    {
                        identityList = piServerIdentities.Identities;

                        try
                        {
                            identityList.Refresh();
                        }
                        catch (IdentityRetrievalException exception)
                        {
                            // Refresh failures are reported only when `_ignoreRetrievalErrors` is
                            // false, and then to the `LogMessage` subscriber if there is one,
                            // otherwise in a message box.
                            if (!_ignoreRetrievalErrors)
                            {
                                String caption = "Error Retrieving Identity List";
                                String text = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                                if (LogMessage != null)
                                {
                                    LogMessage(this, new LogMessageEventArgs(ServerName, caption, text, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                                }
                                else
                                {
                                    MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        catch (IdentityNotFoundException exception)
                        {
                            String caption = "Error Retrieving Identity";
                            String text = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                            if (LogMessage != null)
                            {
                                LogMessage(this, new LogMessageEventArgs(ServerName, caption, text, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                            }
                            else
                            {
                                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        // Writes the same list object back to the cache entry after the refresh
                        // attempt, whether or not the refresh succeeded.
                        piServerIdentities.Identities = identityList;
                    }
                    else
                    {
                        Identities.PIServer newPIServers = null;

                        try
                        {
                            newPIServers = new Identities.PIServer(piServer);
                            newPIServers.Identities.Refresh();
                        }
                        catch (IdentityRetrievalException exception)
                        {
                            if (!_ignoreRetrievalErrors)
                            {
                                String caption = "Error Retrieving Identity List";
                                String text = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                                if (LogMessage != null)
                                {
                                    LogMessage(this, new LogMessageEventArgs(ServerName, caption, text, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                                }
                                else
                                {
                                    MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        catch (IdentityNotFoundException exception)
                        {
                            String caption = "Error Retrieving Identity";
                            String text = String.Format("{0}   {1}", exception.Message, exception.InnerException.Message);

                            if (LogMessage != null)
                            {
                                LogMessage(this, new LogMessageEventArgs(ServerName, caption, text, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                            }
                            else
                            {
                                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }

                        // The new cache entry is added even when its refresh failed with a caught
                        // exception, so a later selection of the same server takes the
                        // refresh-in-place branch instead of building it again.
                        newPIServers.Collective = SDKAccess.GetCollectiveName(ref piServer);
                        _piServersIdentities.PIServerList.Add(newPIServers);
                        identityList = newPIServers.Identities;
                    }
                }
                finally
                {
                    // The `finally` block also runs when an uncaught exception escapes, such as a
                    // missing key in `_validServers`. The picker button is then hidden, because
                    // `identityList` is still null.
                    if (identityList != null)
                    {
                        buttonIdentityPicker.Visible = true;
                    }
                    else
                    {
                        buttonIdentityPicker.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// The guard checks only server and account. The identity is required by `EnableOK`, which
        /// controls whether the button can be clicked at all.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(comboBoxPIServers.Text) && !String.IsNullOrEmpty(requiredTextBoxWindowsAccount.Text))
            {
                IdentityMapping newIdentityMapping = new IdentityMapping();

                newIdentityMapping.Description = textBoxDescription.Text;
                newIdentityMapping.Disabled = checkBoxDisabled.Checked;
                newIdentityMapping.Identity = requiredTextBoxIdentity.Text;
                newIdentityMapping.Type = Type.Windows;

                String messageCaption = String.Empty;
                String messageText = String.Empty;

                // An existing mapping, or an account chosen through the AD picker, trusts the SID
                // already in the read-only SID box. A typed account in create mode is resolved
                // below instead.
                if ((!_createNew) || (_resolvedAccount))
                {
                    // When the account box holds the same text as the SID box (case-insensitive),
                    // the account is only a raw SID that could not be turned into a name, so the
                    // principal name is stored empty and the SID alone identifies the account.
                    if (String.Compare(textBoxWindowsSID.Text, requiredTextBoxWindowsAccount.Text, true) == 0)
                    {
                        newIdentityMapping.PrincipalName = String.Empty;
                    }
                    else
                    {
                        newIdentityMapping.PrincipalName = requiredTextBoxWindowsAccount.Text;
                    }

                    newIdentityMapping.SID = textBoxWindowsSID.Text;
                }
                else
                {
                    newIdentityMapping.PrincipalName = requiredTextBoxWindowsAccount.Text;

                    try
                    {
                        NTAccount ntAccount = new NTAccount(newIdentityMapping.PrincipalName);
                        // Resolves the typed name to a SID and then back to a name, so the box
                        // shows the system's canonical spelling. The account box is written before
                        // the SID box because writing it clears the SID box.
                        SecurityIdentifier securityIdentifier = (SecurityIdentifier)ntAccount.Translate(typeof(SecurityIdentifier));

                        requiredTextBoxWindowsAccount.Text = securityIdentifier.Translate(typeof(NTAccount)).Value;
                        textBoxWindowsSID.Text = securityIdentifier.Value;
                        newIdentityMapping.SID = securityIdentifier.Value;
                    }
                    catch (IdentityNotMappedException exception)
                    {
                        // An unknown name stops the OK with a hint to use the picker. Other errors
                        // are reported through `LogMessage` or a message box. In both cases the
                        // dialog stays open.
                        MessageBox.Show(String.Format("Unable to resolve account {0}.  {1}\n\nPlease verify the name with the Active Directory object picker dialog.", newIdentityMapping.PrincipalName, exception.Message), "PI System Management Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    catch (Exception exception)
                    {
                        messageText = String.Format("Error resolving Windows account name to SID.  {0}", exception.Message);
                        messageCaption = "Windows Security Error";

                        if (LogMessage != null)
                        {
                            LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                        }
                        else
                        {
                            MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                }

                // The mapping name is the string form of the type, an underscore, then the SID, so
                // two mappings for the same SID get the same name.
                newIdentityMapping.Name = String.Format("{0}_{1}", newIdentityMapping.Type, newIdentityMapping.SID);

                // Deferred mode: nothing is written here. The caller receives the mapping through
                // `OK` and the `IdentityMapping` property, and can keep the dialog open by setting
                // `Cancel`.
                if (!_makeChangesInDialog)
                {
                    _identityMapping = newIdentityMapping;

                    bool cancel = false;

                    if (OK != null)
                    {
                        OKEventArgs okEventArgs = new OKEventArgs(_identityMapping, comboBoxPIServers.Text, _createNew);

                        OK(this, okEventArgs);

                        cancel = okEventArgs.Cancel;
                    }

                    if (!cancel)
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                }
                else
                {
                    if (_createNew)
                    {
                        try
                        {
                            // `_identityMapping` is replaced only if `CreateMapping` returns
                            // normally. In the ignored not-found case below it keeps its previous
                            // value, yet the dialog still closes and the creation is logged.
                            _identityMapping = SDKMappingAccess.CreateMapping(_validServers[comboBoxPIServers.Text], newIdentityMapping);
                            this.DialogResult = DialogResult.OK;
                        }
                        catch (MappingCreateException exception)
                        {
                            messageCaption = "Error Creating Mapping";
                            messageText = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                            if (LogMessage != null)
                            {
                                LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                            }
                            else
                            {
                                MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        catch (MappingNotFoundException exception)
                        {
                            if (!_ignoreRetrievalErrors)
                            {
                                messageCaption = "Error Retrieving Mapping";
                                messageText = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                                if (LogMessage != null)
                                {
                                    LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                                }
                                else
                                {
                                    MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            else
                            {
                                this.DialogResult = DialogResult.OK;
                            }
                        }

                        messageCaption = "Created Mapping";
                        messageText = String.Format("Created mapping from Windows account '{0}' to PI Identity '{1}' on Server '{2}'.", requiredTextBoxWindowsAccount.Text, requiredTextBoxIdentity.Text, comboBoxPIServers.Text);

                        if (LogMessage != null)
                        {
                            LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.i0SessionRecord));
                        }
                    }
                    else
                    {
                        // In edit mode the existing mapping's name replaces the SID-based one, and
                        // the same name is passed as the key for `EditMapping`.
                        newIdentityMapping.Name = _identityMapping.Name;

                        try
                        {
                            _identityMapping = SDKMappingAccess.EditMapping(_validServers[comboBoxPIServers.Text], _identityMapping.Name, newIdentityMapping);
                            this.DialogResult = DialogResult.OK;
                        }
                        catch (MappingRenameException exception)
                        {
                            messageCaption = "Error Renaming Mapping";
                            messageText = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                            if (LogMessage != null)
                            {
                                LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                            }
                            else
                            {
                                MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        catch (MappingEditException exception)
                        {
                            messageCaption = "Error Editing Mapping";
                            messageText = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                            if (LogMessage != null)
                            {
                                LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                            }
                            else
                            {
                                MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }
                        catch (MappingNotFoundException exception)
                        {
                            messageCaption = "Error Retrieving Mapping";
                            messageText = String.Format("{0}  {1}", exception.Message, exception.InnerException.Message);

                            if (LogMessage != null)
                            {
                                LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                            }
                            else
                            {
                                MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            return;
                        }

                        messageCaption = "Edited Mapping";
                        // Uses the principal name of the mapping returned by `EditMapping`, which
                        // is empty when the account was stored as a bare SID.
                        messageText = String.Format("Edited mapping for windows account '{0}' on Server '{1}'.", _identityMapping.PrincipalName, comboBoxPIServers.Text);

                        if (LogMessage != null)
                        {
                            LogMessage(this, new LogMessageEventArgs(comboBoxPIServers.Text, messageCaption, messageText, MessageLoggingFlags.i0SessionRecord));
                        }
                    }
                }
            }
        }
        
        private void requiredTextBoxName_TextChanged(object sender, EventArgs e)
        {
            EnableOK();
        }

        /// <summary>
        /// OK is enabled only when server, identity and account are all non-empty. Description and
        /// checkbox edits re-run it so the button reflects the current state after any change.
        /// </summary>
        private void EnableOK()
        {
            buttonOK.Enabled = (!String.IsNullOrEmpty(comboBoxPIServers.Text)
                                && (!String.IsNullOrEmpty(requiredTextBoxIdentity.Text))
                                && (!String.IsNullOrEmpty(requiredTextBoxWindowsAccount.Text)));
        }

        private void textBoxDescription_TextChanged(object sender, EventArgs e)
        {
            EnableOK();
        }

        /// <summary>
        /// Remembers the selection for the caller, loads or refreshes that server's identities (a
        /// no-op during Load) and rechecks OK.
        /// </summary>
        private void comboBoxPIServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            _piServerName = comboBoxPIServers.Text;
            LoadIdentityList(_piServerName);
            EnableOK();
        }

        /// <summary>
        /// Any change to the account text, whether typed or written by code, invalidates the SID,
        /// so code that sets this box must set `textBoxWindowsSID` afterwards.
        /// </summary>
        private void requiredTextBoxWindowsAccount_TextChanged(object sender, EventArgs e)
        {
            textBoxWindowsSID.Text = String.Empty;
            _resolvedAccount = false;
            EnableOK();
            buttonRefreshDescription.Enabled = !String.IsNullOrEmpty(requiredTextBoxWindowsAccount.Text);
        }

        private void comboBoxIdentities_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOK();
        }

        private void checkBoxDisabled_CheckedChanged(object sender, EventArgs e)
        {
            EnableOK();
        }

        /// <summary>
        /// Uses only the first picked object. Its path either carries a hex SID after "SID=" or is
        /// a provider path whose last two segments give a domain\name account.
        /// </summary>
        private void buttonADPicker_Click(object sender, EventArgs e)
        {
            if (adPicker1.ShowDialog() == DialogResult.OK)
            {
                // `GetUpperBound(0) > -1` means the array has at least one element.
                if ((adPicker1.ReturnValues != null) && (adPicker1.ReturnValues.GetUpperBound(0) > -1))
                {
                    _resolvedAccount = true;

                    String friendlyPath = adPicker1.ReturnValues[0].ToString();

                    int index = friendlyPath.IndexOf("SID=");

                    if (index != -1)
                    {
                        // Takes the text after "SID=" minus its final character. For "xSID=123z":
                        // index 1, start 5, length 9 - 6 = 3, giving "123". The odd length is
                        // padded to "0123", which parses as bytes 0x01, 0x23.
                        friendlyPath = friendlyPath.Substring(index + 4, friendlyPath.Length - (index + 4 + 1));
                        
                        if (friendlyPath.Length % 2 == 1)
                        {
                            friendlyPath = '0' + friendlyPath;
                        }
                        
                        Byte[] byteSid = new Byte[friendlyPath.Length/2];

                        for (int i = 0; i < byteSid.Length; i++)
                        {
                            byteSid[i] = Convert.ToByte(friendlyPath.Substring(i*2, 2), 16);
                        }

                        SecurityIdentifier securityIdentifier = null;

                        try
                        {
                            // If the SID bytes are accepted but have no account name, the catch
                            // shows the SID string in both boxes. Writing the account box clears
                            // `_resolvedAccount`, so it is set again afterwards.
                            securityIdentifier = new SecurityIdentifier(byteSid, 0);
                            requiredTextBoxWindowsAccount.Text = securityIdentifier.Translate(typeof(NTAccount)).Value;
                            textBoxWindowsSID.Text = securityIdentifier.Value;
                        }
                        catch (IdentityNotMappedException)
                        {
                            requiredTextBoxWindowsAccount.Text = securityIdentifier.Value;
                            textBoxWindowsSID.Text = securityIdentifier.Value;
                            _resolvedAccount = true;
                        }
                        catch (Exception exception)
                        {
                            string messageText = String.Format("Error resolving Windows Security SID to an account name.  {0}\n\nWould you like to send the Windows SID to the PI Server anyway?", exception.Message);
                            string messageCaption = "Windows Security Error";

                            // Answering No clears both boxes. Yes keeps the SID string when the
                            // bytes formed a valid `SecurityIdentifier`; otherwise the boxes end
                            // up empty and unresolved.
                            if (MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                            {
                                textBoxWindowsSID.Text = String.Empty;
                                requiredTextBoxWindowsAccount.Text = String.Empty;
                                _resolvedAccount = false;
                            }
                            else
                            {
                                String sidText = (securityIdentifier != null) ? securityIdentifier.Value : String.Empty;
                                requiredTextBoxWindowsAccount.Text = sidText;
                                textBoxWindowsSID.Text = sidText;
                                _resolvedAccount = (securityIdentifier != null);
                            }
                        }
                    }
                    else
                    {
                        if (friendlyPath.Contains(":"))
                        {
                            friendlyPath = friendlyPath.Substring(friendlyPath.IndexOf(':') + 1);
                        }

                        while (friendlyPath.StartsWith("//"))
                        {
                            friendlyPath = friendlyPath.Substring(2);
                        }

                        int lastIndex = friendlyPath.LastIndexOf('/');

                        if (lastIndex != -1)
                        {
                            int prevIndex = friendlyPath.LastIndexOf('/', lastIndex - 1, lastIndex);

                            if (prevIndex != -1)
                            {
                                friendlyPath = friendlyPath.Substring(prevIndex + 1);
                            }
                        }

                        friendlyPath = friendlyPath.Replace('/', '\\');

                        textBoxWindowsSID.Text = String.Empty;

                        try
                        {
                            NTAccount ntAccount = new NTAccount(friendlyPath);

                            requiredTextBoxWindowsAccount.Text = ntAccount.ToString();
                            // The account box is written before the SID box, because its
                            // TextChanged handler empties the SID box. An unmapped name leaves the
                            // SID empty, and OK will resolve the name again.
                            textBoxWindowsSID.Text = ntAccount.Translate(typeof(SecurityIdentifier)).Value;
                        }
                        catch (IdentityNotMappedException)
                        {
                            _resolvedAccount = false;
                        }
                        catch (Exception exception)
                        {
                            string messageText = String.Format("Error resolving Windows account name to a SID.  {0}", exception.Message);
                            string messageCaption = "Windows Security Error";

                            // Answering No clears the account. Yes keeps whatever text was already
                            // set, and the SID box stays empty.
                            if (MessageBox.Show(messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                            {
                                textBoxWindowsSID.Text = String.Empty;
                                requiredTextBoxWindowsAccount.Text = String.Empty;
                                _resolvedAccount = false;
                            }
                        }
                    }
                }
            }
        }

        private void comboBoxUsers_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableOK();
        }

        private void requiredTextBoxIdentity_TextChanged(object sender, EventArgs e)
        {
            EnableOK();
        }

        /// <summary>
        /// The picker reads from the cache entry that `LoadIdentityList` created for the selected
        /// server, starts on the current identity, and writes back only when confirmed.
        /// </summary>
        private void buttonIdentityPicker_Click(object sender, EventArgs e)
        {
            _ipDialog.PIServer = _piServersIdentities.GetPIServer(comboBoxPIServers.Text);
            _ipDialog.SelectedIdentity = requiredTextBoxIdentity.Text;
            _ipDialog.Mapable = true;

            if (_ipDialog.ShowDialog() == DialogResult.OK)
            {
                requiredTextBoxIdentity.Text = _ipDialog.SelectedIdentity;
            }
        }

        /// <summary>
        /// Resolves the typed name to a SID and back to its canonical name, the same round trip OK
        /// performs for typed accounts, and reports failures in message boxes only. It never sets
        /// `_resolvedAccount`, because the account write clears it.
        /// </summary>
        private void buttonRefreshDescription_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(requiredTextBoxWindowsAccount.Text))
            {
                using (CursorHelper cursorHelper = new CursorHelper())
                {
                    try
                    {
                        NTAccount ntAccount = new NTAccount(requiredTextBoxWindowsAccount.Text);
                        SecurityIdentifier securityIdentifier = (SecurityIdentifier)ntAccount.Translate(typeof(SecurityIdentifier));

                        requiredTextBoxWindowsAccount.Text = securityIdentifier.Translate(typeof(NTAccount)).Value;
                        textBoxWindowsSID.Text = securityIdentifier.Value;
                    }
                    catch (IdentityNotMappedException exception)
                    {
                        MessageBox.Show(String.Format("Unable to resolve account {0}.  {1}\n\nPlease verify the name with the Active Directory object picker dialog.", requiredTextBoxWindowsAccount.Text, exception.Message), "PI System Management Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    catch (Exception exception)
                    {
                        string messageText = String.Format("Error resolving Windows account name to SID.  {0}", exception.Message);
                        string messageCaption = "Windows Security Error";

                        MessageBox.Show(messageText, messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls in a three-column, six-row table: labels, then fields, then "..." or
        /// refresh buttons. `Cancel` carries `DialogResult.Cancel` and is the form's
        /// `CancelButton`, so Esc closes the form, whereas OK closes it only through
        /// `buttonOK_Click`. The AD picker returns ADsPath strings, which the picker click handler
        /// parses.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappingPropertiesDialog));
            this.labelDescription = new Label();
            this.textBoxDescription = new TextBox();
            this.tableLayoutPanelIdentity = new TableLayoutPanel();
            this.labelIdentity = new Label();
            this.buttonIdentityPicker = new Button();
            this.requiredTextBoxIdentity = new RequiredTextBox(this.components);
            this.requiredTextBoxWindowsAccount = new RequiredTextBox(this.components);
            this.checkBoxDisabled = new CheckBox();
            this.labelWindowsSID = new Label();
            this.labelWindowsAccount = new Label();
            this.textBoxWindowsSID = new TextBox();
            this.buttonADPicker = new Button();
            this.labelPIServer = new Label();
            this.comboBoxPIServers = new ComboBox();
            this.buttonRefreshDescription = new Button();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.toolTipIdentityMapping = new ToolTip(this.components);
            this.adPicker1 = new ADPicker(this.components);
            this.tableLayoutPanelIdentity.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new Point(0, 60);
            this.labelDescription.Margin = new Padding(0, 6, 3, 0);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(63, 13);
            this.labelDescription.TabIndex = 6;
            this.labelDescription.Text = "Description:";
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Dock = DockStyle.Fill;
            this.textBoxDescription.Location = new Point(103, 57);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new Size(163, 40);
            this.textBoxDescription.TabIndex = 7;
            this.textBoxDescription.TextChanged += new EventHandler(this.textBoxDescription_TextChanged);
            // 
            // tableLayoutPanelIdentity
            // 
            this.tableLayoutPanelIdentity.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanelIdentity.ColumnCount = 3;
            this.tableLayoutPanelIdentity.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelIdentity.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelIdentity.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelIdentity.Controls.Add(this.labelIdentity, 0, 4);
            this.tableLayoutPanelIdentity.Controls.Add(this.buttonIdentityPicker, 2, 4);
            this.tableLayoutPanelIdentity.Controls.Add(this.requiredTextBoxIdentity, 1, 4);
            this.tableLayoutPanelIdentity.Controls.Add(this.requiredTextBoxWindowsAccount, 1, 0);
            this.tableLayoutPanelIdentity.Controls.Add(this.labelDescription, 0, 2);
            this.tableLayoutPanelIdentity.Controls.Add(this.textBoxDescription, 1, 2);
            this.tableLayoutPanelIdentity.Controls.Add(this.checkBoxDisabled, 0, 5);
            this.tableLayoutPanelIdentity.Controls.Add(this.labelWindowsSID, 0, 1);
            this.tableLayoutPanelIdentity.Controls.Add(this.labelWindowsAccount, 0, 0);
            this.tableLayoutPanelIdentity.Controls.Add(this.textBoxWindowsSID, 1, 1);
            this.tableLayoutPanelIdentity.Controls.Add(this.buttonADPicker, 2, 0);
            this.tableLayoutPanelIdentity.Controls.Add(this.labelPIServer, 0, 3);
            this.tableLayoutPanelIdentity.Controls.Add(this.comboBoxPIServers, 1, 3);
            this.tableLayoutPanelIdentity.Controls.Add(this.buttonRefreshDescription, 2, 1);
            this.tableLayoutPanelIdentity.Location = new Point(9, 6);
            this.tableLayoutPanelIdentity.Name = "tableLayoutPanelIdentity";
            this.tableLayoutPanelIdentity.RowCount = 6;
            this.tableLayoutPanelIdentity.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelIdentity.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelIdentity.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelIdentity.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelIdentity.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelIdentity.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelIdentity.Size = new Size(300, 177);
            this.tableLayoutPanelIdentity.TabIndex = 0;
            // 
            // labelIdentity
            // 
            this.labelIdentity.AutoSize = true;
            this.labelIdentity.Location = new Point(0, 133);
            this.labelIdentity.Margin = new Padding(0, 6, 3, 0);
            this.labelIdentity.Name = "labelIdentity";
            this.labelIdentity.Size = new Size(57, 13);
            this.labelIdentity.TabIndex = 10;
            this.labelIdentity.Text = "PI Identity:";
            // 
            // buttonIdentityPicker
            // 
            this.buttonIdentityPicker.Location = new Point(272, 128);
            this.buttonIdentityPicker.Margin = new Padding(3, 1, 3, 3);
            this.buttonIdentityPicker.Name = "buttonIdentityPicker";
            this.buttonIdentityPicker.Size = new Size(25, 23);
            this.buttonIdentityPicker.TabIndex = 12;
            this.buttonIdentityPicker.Text = "...";
            this.toolTipIdentityMapping.SetToolTip(this.buttonIdentityPicker, "Search for PI Identity...");
            this.buttonIdentityPicker.UseVisualStyleBackColor = true;
            this.buttonIdentityPicker.Click += new EventHandler(this.buttonIdentityPicker_Click);
            // 
            // requiredTextBoxIdentity
            // 
            this.requiredTextBoxIdentity.Dock = DockStyle.Fill;
            this.requiredTextBoxIdentity.Location = new Point(103, 130);
            this.requiredTextBoxIdentity.Name = "requiredTextBoxIdentity";
            this.requiredTextBoxIdentity.RequiredText = "Required";
            this.requiredTextBoxIdentity.Size = new Size(163, 20);
            this.requiredTextBoxIdentity.TabIndex = 11;
            this.requiredTextBoxIdentity.TextChanged += new EventHandler(this.requiredTextBoxIdentity_TextChanged);
            // 
            // requiredTextBoxWindowsAccount
            // 
            this.requiredTextBoxWindowsAccount.Dock = DockStyle.Fill;
            this.requiredTextBoxWindowsAccount.Location = new Point(103, 3);
            this.requiredTextBoxWindowsAccount.Name = "requiredTextBoxWindowsAccount";
            this.requiredTextBoxWindowsAccount.RequiredText = "Required";
            this.requiredTextBoxWindowsAccount.Size = new Size(163, 20);
            this.requiredTextBoxWindowsAccount.TabIndex = 1;
            this.requiredTextBoxWindowsAccount.TextChanged += new EventHandler(this.requiredTextBoxWindowsAccount_TextChanged);
            // 
            // checkBoxDisabled
            // 
            this.checkBoxDisabled.AutoSize = true;
            this.tableLayoutPanelIdentity.SetColumnSpan(this.checkBoxDisabled, 3);
            this.checkBoxDisabled.Location = new Point(0, 157);
            this.checkBoxDisabled.Margin = new Padding(0, 3, 3, 3);
            this.checkBoxDisabled.Name = "checkBoxDisabled";
            this.checkBoxDisabled.Size = new Size(119, 17);
            this.checkBoxDisabled.TabIndex = 13;
            this.checkBoxDisabled.Text = "Mapping is disabled";
            this.checkBoxDisabled.UseVisualStyleBackColor = true;
            this.checkBoxDisabled.CheckedChanged += new EventHandler(this.checkBoxDisabled_CheckedChanged);
            // 
            // labelWindowsSID
            // 
            this.labelWindowsSID.AutoSize = true;
            this.labelWindowsSID.Location = new Point(0, 33);
            this.labelWindowsSID.Margin = new Padding(0, 6, 3, 0);
            this.labelWindowsSID.Name = "labelWindowsSID";
            this.labelWindowsSID.Size = new Size(75, 13);
            this.labelWindowsSID.TabIndex = 3;
            this.labelWindowsSID.Text = "Windows SID:";
            // 
            // labelWindowsAccount
            // 
            this.labelWindowsAccount.AutoSize = true;
            this.labelWindowsAccount.Location = new Point(0, 6);
            this.labelWindowsAccount.Margin = new Padding(0, 6, 3, 0);
            this.labelWindowsAccount.Name = "labelWindowsAccount";
            this.labelWindowsAccount.Size = new Size(97, 13);
            this.labelWindowsAccount.TabIndex = 0;
            this.labelWindowsAccount.Text = "Windows Account:";
            // 
            // textBoxWindowsSID
            // 
            this.textBoxWindowsSID.BackColor = SystemColors.Control;
            this.textBoxWindowsSID.Dock = DockStyle.Fill;
            this.textBoxWindowsSID.Location = new Point(103, 30);
            this.textBoxWindowsSID.Name = "textBoxWindowsSID";
            this.textBoxWindowsSID.ReadOnly = true;
            this.textBoxWindowsSID.Size = new Size(163, 20);
            this.textBoxWindowsSID.TabIndex = 4;
            // 
            // buttonADPicker
            // 
            this.buttonADPicker.Location = new Point(272, 1);
            this.buttonADPicker.Margin = new Padding(3, 1, 3, 3);
            this.buttonADPicker.Name = "buttonADPicker";
            this.buttonADPicker.Size = new Size(25, 23);
            this.buttonADPicker.TabIndex = 2;
            this.buttonADPicker.Text = "...";
            this.toolTipIdentityMapping.SetToolTip(this.buttonADPicker, "Search for Windows Account...");
            this.buttonADPicker.UseVisualStyleBackColor = true;
            this.buttonADPicker.Click += new EventHandler(this.buttonADPicker_Click);
            // 
            // labelPIServer
            // 
            this.labelPIServer.AutoSize = true;
            this.labelPIServer.Location = new Point(0, 107);
            this.labelPIServer.Margin = new Padding(0, 7, 3, 0);
            this.labelPIServer.Name = "labelPIServer";
            this.labelPIServer.Size = new Size(54, 13);
            this.labelPIServer.TabIndex = 8;
            this.labelPIServer.Text = "PI Server:";
            // 
            // comboBoxPIServers
            // 
            this.comboBoxPIServers.Dock = DockStyle.Fill;
            this.comboBoxPIServers.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPIServers.FormattingEnabled = true;
            this.comboBoxPIServers.Location = new Point(103, 103);
            this.comboBoxPIServers.Name = "comboBoxPIServers";
            this.comboBoxPIServers.Size = new Size(163, 21);
            this.comboBoxPIServers.TabIndex = 9;
            this.comboBoxPIServers.SelectedIndexChanged += new EventHandler(this.comboBoxPIServers_SelectedIndexChanged);
            // 
            // buttonRefreshDescription
            // 
            this.buttonRefreshDescription.Image = (Image)resources.GetObject("buttonRefreshDescription.Image");
            this.buttonRefreshDescription.Location = new Point(272, 28);
            this.buttonRefreshDescription.Margin = new Padding(3, 1, 3, 3);
            this.buttonRefreshDescription.Name = "buttonRefreshDescription";
            this.buttonRefreshDescription.Size = new Size(25, 23);
            this.buttonRefreshDescription.TabIndex = 5;
            this.toolTipIdentityMapping.SetToolTip(this.buttonRefreshDescription, "Resolve SID");
            this.buttonRefreshDescription.UseVisualStyleBackColor = true;
            this.buttonRefreshDescription.Click += new EventHandler(this.buttonRefreshDescription_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(231, 193);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(150, 193);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // adPicker1
            // 
            this.adPicker1.DefaultDownlevelFilter = adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_USERS | adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS | adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS | adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS;
            this.adPicker1.DefaultScopeFormat = adPickerScopeFormat.DSOP_SCOPE_FLAG_STARTING_SCOPE | adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT | adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_SID_PATH | adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS | adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS;
            this.adPicker1.DefaultScopeType = adPickerScopeType.DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN;
            this.adPicker1.DefaultUplevelFilter = adPickerUplevelFilter.DSOP_FILTER_INCLUDE_ADVANCED_VIEW | adPickerUplevelFilter.DSOP_FILTER_USERS | adPickerUplevelFilter.DSOP_FILTER_BUILTIN_GROUPS | adPickerUplevelFilter.DSOP_FILTER_WELL_KNOWN_PRINCIPALS | adPickerUplevelFilter.DSOP_FILTER_UNIVERSAL_GROUPS_SE | adPickerUplevelFilter.DSOP_FILTER_GLOBAL_GROUPS_SE | adPickerUplevelFilter.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE | adPickerUplevelFilter.DSOP_FILTER_COMPUTERS;
            this.adPicker1.DownlevelFilter = adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_USERS | adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS | adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS | adPickerDownlevelFilter.DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS;
            this.adPicker1.ReturnFormat = adPickerReturnFormat.ADsPath;
            this.adPicker1.ScopeFormat = adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT | adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_SID_PATH | adPickerScopeFormat.DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH | adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS | adPickerScopeFormat.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS;
            this.adPicker1.ScopeType = adPickerScopeType.DSOP_SCOPE_TYPE_TARGET_COMPUTER | adPickerScopeType.DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN | adPickerScopeType.DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN | adPickerScopeType.DSOP_SCOPE_TYPE_GLOBAL_CATALOG | adPickerScopeType.DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN | adPickerScopeType.DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN;
            this.adPicker1.TargetComputer = null;
            this.adPicker1.UplevelFilter = adPickerUplevelFilter.DSOP_FILTER_INCLUDE_ADVANCED_VIEW | adPickerUplevelFilter.DSOP_FILTER_USERS | adPickerUplevelFilter.DSOP_FILTER_BUILTIN_GROUPS | adPickerUplevelFilter.DSOP_FILTER_WELL_KNOWN_PRINCIPALS | adPickerUplevelFilter.DSOP_FILTER_UNIVERSAL_GROUPS_SE | adPickerUplevelFilter.DSOP_FILTER_GLOBAL_GROUPS_SE | adPickerUplevelFilter.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE;
            // 
            // MappingPropertiesDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(318, 228);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.tableLayoutPanelIdentity);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(334, 264);
            this.Name = "MappingPropertiesDialog";
            this.Padding = new Padding(9, 6, 9, 45);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Mapping";
            this.Load += new EventHandler(this.MappingPropertiesDialog_Load);
            this.tableLayoutPanelIdentity.ResumeLayout(false);
            this.tableLayoutPanelIdentity.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
