/*
 * Edits an existing PI trust or creates a new one on a server picked from a caller-supplied
 * name-to-server dictionary. Before showing the form, the caller sets CreateNewTrust,
 * PIServerName, TrustDetails, ValidServers and the fixed flags. The Load handler fills the server
 * list, copies the trust fields into the controls, and then runs the per-server helpers. Those
 * helpers enable controls by write permission and server version, and they switch between an
 * identity text box and a PI user list. Field edits funnel into SetButtonOkState. The OK click
 * validates the input, may check it against cached or server-loaded trusts, and raises TrustOk.
 * FormClosing then blocks a non-Cancel close unless that click succeeded.
 */
#pragma warning disable 1591

namespace OSIsoft.SMT.Controls.Mappings {
    using System;
    using System.Collections.Generic;
    using Exceptions;
    using Properties;
    using Identities;
    using System.Windows.Forms;

    /// <summary>
    /// This dialog supports the creation of a new trust or the alteration of an existing.
    /// </summary>
    public class TrustPropertiesDialog : Form {
        /// <summary>
        /// Occurs when [trust ok].
        /// </summary>
        public event EventHandler<TrustOkEventArgs> TrustOk;

        /// <summary>
        /// Occurs when [log message].
        /// </summary>
        public event EventHandler<LogMessageEventArgs> LogMessage;

        /// <summary>
        /// Gets or sets a value indicating whether [check for trust on server].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [check for trust on server]; otherwise, <c>false</c>.
        /// </value>
        public bool CheckForTrustOnServer {
            get { return _checkForTrustOnServer; }
            set { _checkForTrustOnServer = value; }
        }

        #region Private Identities Support Members

        /// <summary>
        /// One picker instance is reused for every click. Its PIServer is reassigned from
        /// _piIdentitiesServer each time.
        /// </summary>
        private IdentityPicker _ipDialog = new IdentityPicker();

        /// <summary>
        /// Built in UpdatePIUserList only when the selected server supports identities, so it stays
        /// unset until such a server has been processed.
        /// </summary>
        OSIsoft.SMT.Controls.Identities.PIServer _piIdentitiesServer;

        #endregion

        /// <summary>
        /// Set through CreateNewTrust. It chooses the server combo or the read-only server text
        /// box, the server list filter, and which duplicate check OK applies.
        /// </summary>
        private bool _createNewTrust;
        /// <summary>
        /// Set only through the PIServerName setter. In edit mode it is shown as the server name.
        /// In create mode it preselects the combo, and OK compares against it to detect an
        /// unchanged copy.
        /// </summary>
        private string _DefaultPIServerName = string.Empty;
        /// <summary>
        /// Lookups by server name ignore case under the current culture. Every helper treats a name
        /// missing from this dictionary as unsupported or read-only. The ValidServers setter
        /// replaces the whole dictionary, including its comparer.
        /// </summary>
        private Dictionary<string, PISDK.Server> _ValidServers = new Dictionary<string, PISDK.Server>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// The trust being edited, or the source of a copy. Setting CreateNewTrust to true replaces
        /// it with an empty Trust, so details meant to prefill a new trust must be assigned
        /// afterwards.
        /// </summary>
        private Trust _TrustDetails = new Trust();
        /// <summary>
        /// Need a place to do a fast lookup for names collection.
        /// </summary>
        PINameComparer _piNameComparer = new PINameComparer();
        /// <summary>
        /// Optional cache searched with BinarySearch and _piNameComparer. Its PIServerList must
        /// therefore be sorted in that comparer's order, or lookups can miss and fall back to the
        /// server.
        /// </summary>
        private PIServers _PIServersTrust;

        /// <summary>
        /// True while Load populates controls. It makes SetButtonOkState and the server combo
        /// handler do nothing, so the intermediate values are not acted on.
        /// </summary>
        private bool _Loading;
        /// <summary>
        /// When true, the PI user controls stay disabled whatever the server's write permission.
        /// </summary>
        private bool _fixedPIUser;
        /// <summary>
        /// When true, the server combo and the server and collective name text boxes stay disabled
        /// whatever the server's write permission.
        /// </summary>
        private bool _fixedPIServer;

        /// <summary>
        /// User type that being picked either an Identity or a User.
        /// </summary>
        private string _userType = "User";
        /// <summary>
        /// When false, OK skips both the existing-trust edit check and the duplicate check against
        /// the server's trusts.
        /// </summary>
        private bool _checkForTrustOnServer = true;
        /// <summary>
        /// Reset at the start of every OK click and set only when all checks pass and no TrustOk
        /// handler cancels. FormClosing reads it to decide whether the dialog may close.
        /// </summary>
        private bool _trustOK;

        #region Standard Form Members

        /// <summary>
        /// Main window for the PropertiesDialog.
        /// </summary>
        public TrustPropertiesDialog() {
            //
            // Required designer support
            //
            InitializeComponent();
            //
            // Add event handlers for members that don't support events or need a special event added
            //
            ipAddressIP.TextChanged += new TextChangedEventDelegate(generic_TextChanged);
            // The IP address controls use their own delegate type, so they are wired here rather
            // than in InitializeComponent.
            ipAddressNetMask.TextChanged += new TextChangedEventDelegate(generic_TextChanged);

            // The form starts in edit mode with a read-only server name, matching
            // _createNewTrust's default of false. The CreateNewTrust setter swaps these controls.
            labelPIServerNameTextBox.Visible = true;
            textBoxPIServerName.Visible = true;

            labelPIServerNameCombBox.Visible = false;
            comboBoxPIServers.Visible = false;
        }

        #endregion 

        #region ReSharper Designer Support

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxPIServerName;
        private System.Windows.Forms.TextBox textBoxApplicationName;
        private System.Windows.Forms.TextBox textBoxIPHost;
        private System.Windows.Forms.TextBox textBoxDomain;
        private System.Windows.Forms.TextBox textBoxOSUsername;
        private System.Windows.Forms.GroupBox groupBoxWindowsAccount;
        private System.Windows.Forms.Label labelDomain;
        private System.Windows.Forms.Label labelAccount;
        private System.Windows.Forms.GroupBox groupBoxIPInformation;
        private System.Windows.Forms.Label labelIPHost;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.Label labelNetMask;
        private System.Windows.Forms.Label labelTrustName;
        private System.Windows.Forms.Label labelPIServerNameTextBox;
        private System.Windows.Forms.Label labelApplicationName;
        private System.Windows.Forms.GroupBox groupBoxApplicationInformation;
        private System.Windows.Forms.Label labelPIUser;
        private System.Windows.Forms.ComboBox comboBoxPIUser;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ComboBox comboBoxPIServers;
        private IPAddress ipAddressNetMask;
        private IPAddress ipAddressIP;
        private System.Windows.Forms.Label labelCollectiveName;
        private System.Windows.Forms.TextBox textBoxCollectiveName;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelProperties;
        private System.Windows.Forms.Label labelPIServerNameCombBox;
        private RequiredTextBox requiredTextBoxTrust;
        private System.Windows.Forms.Button buttonIdentityPicker;
        private RequiredTextBox requiredTextBoxIdentity;
        private System.Windows.Forms.CheckBox checkBoxTrustDisabled;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelIdentity;
        private System.Windows.Forms.Panel panelIdentity;
        private System.Windows.Forms.Panel panelPIUser;
        private System.Windows.Forms.Panel panelIdentityPicker;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The components container owns the RequiredTextBox instances, which are constructed
            // with it.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout on a 4-column, 11-row table. The OK button starts disabled and
        /// carries DialogResult.OK, so a click closes the form unless FormClosing cancels it.
        /// Cancel is the form's CancelButton. Most inputs route TextChanged to generic_TextChanged.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxPIServerName = new System.Windows.Forms.TextBox();
            this.textBoxApplicationName = new System.Windows.Forms.TextBox();
            this.textBoxIPHost = new System.Windows.Forms.TextBox();
            this.textBoxDomain = new System.Windows.Forms.TextBox();
            this.textBoxOSUsername = new System.Windows.Forms.TextBox();
            this.groupBoxWindowsAccount = new System.Windows.Forms.GroupBox();
            this.labelAccount = new System.Windows.Forms.Label();
            this.labelDomain = new System.Windows.Forms.Label();
            this.groupBoxIPInformation = new System.Windows.Forms.GroupBox();
            this.ipAddressNetMask = new IPAddress();
            this.ipAddressIP = new IPAddress();
            this.labelNetMask = new System.Windows.Forms.Label();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.labelIPHost = new System.Windows.Forms.Label();
            this.labelTrustName = new System.Windows.Forms.Label();
            this.labelPIServerNameTextBox = new System.Windows.Forms.Label();
            this.labelApplicationName = new System.Windows.Forms.Label();
            this.groupBoxApplicationInformation = new System.Windows.Forms.GroupBox();
            this.labelPIUser = new System.Windows.Forms.Label();
            this.comboBoxPIUser = new System.Windows.Forms.ComboBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.comboBoxPIServers = new System.Windows.Forms.ComboBox();
            this.labelCollectiveName = new System.Windows.Forms.Label();
            this.textBoxCollectiveName = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.tableLayoutPanelProperties = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelIdentity = new System.Windows.Forms.TableLayoutPanel();
            this.panelPIUser = new System.Windows.Forms.Panel();
            this.panelIdentityPicker = new System.Windows.Forms.Panel();
            this.buttonIdentityPicker = new System.Windows.Forms.Button();
            this.panelIdentity = new System.Windows.Forms.Panel();
            this.requiredTextBoxIdentity = new OSIsoft.SMT.Controls.RequiredTextBox(this.components);
            this.labelPIServerNameCombBox = new System.Windows.Forms.Label();
            this.requiredTextBoxTrust = new OSIsoft.SMT.Controls.RequiredTextBox(this.components);
            this.checkBoxTrustDisabled = new System.Windows.Forms.CheckBox();
            this.groupBoxWindowsAccount.SuspendLayout();
            this.groupBoxIPInformation.SuspendLayout();
            this.groupBoxApplicationInformation.SuspendLayout();
            this.tableLayoutPanelProperties.SuspendLayout();
            this.tableLayoutPanelIdentity.SuspendLayout();
            this.panelPIUser.SuspendLayout();
            this.panelIdentityPicker.SuspendLayout();
            this.panelIdentity.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(96, 420);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(78, 23);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "&OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(180, 420);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(78, 23);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "&Cancel";
            // 
            // textBoxPIServerName
            // 
            this.textBoxPIServerName.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxPIServerName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableLayoutPanelProperties.SetColumnSpan(this.textBoxPIServerName, 3);
            this.textBoxPIServerName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxPIServerName.Location = new System.Drawing.Point(96, 70);
            this.textBoxPIServerName.Name = "textBoxPIServerName";
            this.textBoxPIServerName.ReadOnly = true;
            this.textBoxPIServerName.Size = new System.Drawing.Size(162, 13);
            this.textBoxPIServerName.TabIndex = 5;
            this.textBoxPIServerName.TabStop = false;
            this.textBoxPIServerName.Text = "PIServerName";
            // 
            // textBoxApplicationName
            // 
            this.textBoxApplicationName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApplicationName.Location = new System.Drawing.Point(111, 19);
            this.textBoxApplicationName.Name = "textBoxApplicationName";
            this.textBoxApplicationName.Size = new System.Drawing.Size(138, 20);
            this.textBoxApplicationName.TabIndex = 1;
            this.textBoxApplicationName.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // textBoxIPHost
            // 
            this.textBoxIPHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxIPHost.Location = new System.Drawing.Point(111, 19);
            this.textBoxIPHost.Name = "textBoxIPHost";
            this.textBoxIPHost.Size = new System.Drawing.Size(138, 20);
            this.textBoxIPHost.TabIndex = 1;
            this.textBoxIPHost.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // textBoxDomain
            // 
            this.textBoxDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDomain.Location = new System.Drawing.Point(111, 19);
            this.textBoxDomain.Name = "textBoxDomain";
            this.textBoxDomain.Size = new System.Drawing.Size(138, 20);
            this.textBoxDomain.TabIndex = 1;
            this.textBoxDomain.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // textBoxOSUsername
            // 
            this.textBoxOSUsername.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOSUsername.Location = new System.Drawing.Point(111, 45);
            this.textBoxOSUsername.Name = "textBoxOSUsername";
            this.textBoxOSUsername.Size = new System.Drawing.Size(138, 20);
            this.textBoxOSUsername.TabIndex = 3;
            this.textBoxOSUsername.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // groupBoxWindowsAccount
            // 
            this.tableLayoutPanelProperties.SetColumnSpan(this.groupBoxWindowsAccount, 4);
            this.groupBoxWindowsAccount.Controls.Add(this.labelAccount);
            this.groupBoxWindowsAccount.Controls.Add(this.labelDomain);
            this.groupBoxWindowsAccount.Controls.Add(this.textBoxDomain);
            this.groupBoxWindowsAccount.Controls.Add(this.textBoxOSUsername);
            this.groupBoxWindowsAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxWindowsAccount.Location = new System.Drawing.Point(3, 237);
            this.groupBoxWindowsAccount.Name = "groupBoxWindowsAccount";
            this.groupBoxWindowsAccount.Size = new System.Drawing.Size(255, 73);
            this.groupBoxWindowsAccount.TabIndex = 11;
            this.groupBoxWindowsAccount.TabStop = false;
            this.groupBoxWindowsAccount.Text = "Windows Account Information";
            // 
            // labelAccount
            // 
            this.labelAccount.AutoSize = true;
            this.labelAccount.Location = new System.Drawing.Point(6, 48);
            this.labelAccount.Name = "labelAccount";
            this.labelAccount.Size = new System.Drawing.Size(50, 13);
            this.labelAccount.TabIndex = 2;
            this.labelAccount.Text = "Account:";
            // 
            // labelDomain
            // 
            this.labelDomain.AutoSize = true;
            this.labelDomain.Location = new System.Drawing.Point(6, 22);
            this.labelDomain.Name = "labelDomain";
            this.labelDomain.Size = new System.Drawing.Size(46, 13);
            this.labelDomain.TabIndex = 0;
            this.labelDomain.Text = "Domain:";
            // 
            // groupBoxIPInformation
            // 
            this.tableLayoutPanelProperties.SetColumnSpan(this.groupBoxIPInformation, 4);
            this.groupBoxIPInformation.Controls.Add(this.ipAddressNetMask);
            this.groupBoxIPInformation.Controls.Add(this.ipAddressIP);
            this.groupBoxIPInformation.Controls.Add(this.labelNetMask);
            this.groupBoxIPInformation.Controls.Add(this.labelIPAddress);
            this.groupBoxIPInformation.Controls.Add(this.labelIPHost);
            this.groupBoxIPInformation.Controls.Add(this.textBoxIPHost);
            this.groupBoxIPInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxIPInformation.Location = new System.Drawing.Point(3, 135);
            this.groupBoxIPInformation.Name = "groupBoxIPInformation";
            this.groupBoxIPInformation.Size = new System.Drawing.Size(255, 96);
            this.groupBoxIPInformation.TabIndex = 10;
            this.groupBoxIPInformation.TabStop = false;
            this.groupBoxIPInformation.Text = "IP Information";
            // 
            // ipAddressNetMask
            // 
            this.ipAddressNetMask.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ipAddressNetMask.Location = new System.Drawing.Point(111, 69);
            this.ipAddressNetMask.Name = "ipAddressNetMask";
            this.ipAddressNetMask.Size = new System.Drawing.Size(138, 20);
            this.ipAddressNetMask.TabIndex = 5;
            // 
            // ipAddressIP
            // 
            this.ipAddressIP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ipAddressIP.Location = new System.Drawing.Point(111, 43);
            this.ipAddressIP.Name = "ipAddressIP";
            this.ipAddressIP.Size = new System.Drawing.Size(138, 20);
            this.ipAddressIP.TabIndex = 3;
            // 
            // labelNetMask
            // 
            this.labelNetMask.AutoSize = true;
            this.labelNetMask.Location = new System.Drawing.Point(6, 73);
            this.labelNetMask.Name = "labelNetMask";
            this.labelNetMask.Size = new System.Drawing.Size(53, 13);
            this.labelNetMask.TabIndex = 4;
            this.labelNetMask.Text = "NetMask:";
            // 
            // labelIPAddress
            // 
            this.labelIPAddress.AutoSize = true;
            this.labelIPAddress.Location = new System.Drawing.Point(6, 47);
            this.labelIPAddress.Name = "labelIPAddress";
            this.labelIPAddress.Size = new System.Drawing.Size(61, 13);
            this.labelIPAddress.TabIndex = 2;
            this.labelIPAddress.Text = "IP Address:";
            // 
            // labelIPHost
            // 
            this.labelIPHost.AutoSize = true;
            this.labelIPHost.Location = new System.Drawing.Point(6, 22);
            this.labelIPHost.Name = "labelIPHost";
            this.labelIPHost.Size = new System.Drawing.Size(75, 13);
            this.labelIPHost.TabIndex = 0;
            this.labelIPHost.Text = "Network Path:";
            // 
            // labelTrustName
            // 
            this.labelTrustName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTrustName.AutoSize = true;
            this.labelTrustName.Location = new System.Drawing.Point(3, 6);
            this.labelTrustName.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelTrustName.Name = "labelTrustName";
            this.labelTrustName.Size = new System.Drawing.Size(87, 13);
            this.labelTrustName.TabIndex = 0;
            this.labelTrustName.Text = "Trust Name:";
            // 
            // labelPIServerNameTextBox
            // 
            this.labelPIServerNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPIServerNameTextBox.AutoSize = true;
            this.labelPIServerNameTextBox.Location = new System.Drawing.Point(3, 70);
            this.labelPIServerNameTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.labelPIServerNameTextBox.Name = "labelPIServerNameTextBox";
            this.labelPIServerNameTextBox.Size = new System.Drawing.Size(87, 13);
            this.labelPIServerNameTextBox.TabIndex = 4;
            this.labelPIServerNameTextBox.Text = "Server Name:";
            // 
            // labelApplicationName
            // 
            this.labelApplicationName.AutoSize = true;
            this.labelApplicationName.Location = new System.Drawing.Point(6, 22);
            this.labelApplicationName.Name = "labelApplicationName";
            this.labelApplicationName.Size = new System.Drawing.Size(38, 13);
            this.labelApplicationName.TabIndex = 0;
            this.labelApplicationName.Text = "Name:";
            // 
            // groupBoxApplicationInformation
            // 
            this.tableLayoutPanelProperties.SetColumnSpan(this.groupBoxApplicationInformation, 4);
            this.groupBoxApplicationInformation.Controls.Add(this.textBoxApplicationName);
            this.groupBoxApplicationInformation.Controls.Add(this.labelApplicationName);
            this.groupBoxApplicationInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxApplicationInformation.Location = new System.Drawing.Point(3, 316);
            this.groupBoxApplicationInformation.Name = "groupBoxApplicationInformation";
            this.groupBoxApplicationInformation.Size = new System.Drawing.Size(255, 46);
            this.groupBoxApplicationInformation.TabIndex = 12;
            this.groupBoxApplicationInformation.TabStop = false;
            this.groupBoxApplicationInformation.Text = "Application Information";
            // 
            // labelPIUser
            // 
            this.labelPIUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPIUser.AutoSize = true;
            this.labelPIUser.Location = new System.Drawing.Point(3, 372);
            this.labelPIUser.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.labelPIUser.Name = "labelPIUser";
            this.labelPIUser.Size = new System.Drawing.Size(87, 13);
            this.labelPIUser.TabIndex = 13;
            this.labelPIUser.Text = "PI User:";
            // 
            // comboBoxPIUser
            // 
            this.comboBoxPIUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxPIUser.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPIUser.Location = new System.Drawing.Point(0, 2);
            this.comboBoxPIUser.Name = "comboBoxPIUser";
            this.comboBoxPIUser.Size = new System.Drawing.Size(65, 21);
            this.comboBoxPIUser.Sorted = true;
            this.comboBoxPIUser.TabIndex = 14;
            this.comboBoxPIUser.SelectedIndexChanged += new System.EventHandler(this.comboBoxPIUser_SelectedIndexChanged);
            this.comboBoxPIUser.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // comboBoxPIServers
            // 
            this.tableLayoutPanelProperties.SetColumnSpan(this.comboBoxPIServers, 3);
            this.comboBoxPIServers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxPIServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPIServers.Location = new System.Drawing.Point(96, 89);
            this.comboBoxPIServers.Name = "comboBoxPIServers";
            this.comboBoxPIServers.Size = new System.Drawing.Size(162, 21);
            this.comboBoxPIServers.Sorted = true;
            this.comboBoxPIServers.TabIndex = 7;
            this.comboBoxPIServers.Visible = false;
            this.comboBoxPIServers.SelectedIndexChanged += new System.EventHandler(this.comboBoxPIServers_SelectedIndexChanged);
            this.comboBoxPIServers.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // labelCollectiveName
            // 
            this.labelCollectiveName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCollectiveName.AutoSize = true;
            this.labelCollectiveName.Location = new System.Drawing.Point(3, 116);
            this.labelCollectiveName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.labelCollectiveName.Name = "labelCollectiveName";
            this.labelCollectiveName.Size = new System.Drawing.Size(87, 13);
            this.labelCollectiveName.TabIndex = 8;
            this.labelCollectiveName.Text = "Collective Name:";
            // 
            // textBoxCollectiveName
            // 
            this.textBoxCollectiveName.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxCollectiveName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tableLayoutPanelProperties.SetColumnSpan(this.textBoxCollectiveName, 3);
            this.textBoxCollectiveName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxCollectiveName.Location = new System.Drawing.Point(96, 116);
            this.textBoxCollectiveName.Name = "textBoxCollectiveName";
            this.textBoxCollectiveName.Size = new System.Drawing.Size(162, 13);
            this.textBoxCollectiveName.TabIndex = 9;
            this.textBoxCollectiveName.TabStop = false;
            this.textBoxCollectiveName.Text = "CollectiveName";
            // 
            // labelDescription
            // 
            this.labelDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(3, 32);
            this.labelDescription.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(87, 13);
            this.labelDescription.TabIndex = 2;
            this.labelDescription.Text = "Description:";
            // 
            // textBoxDescription
            // 
            this.tableLayoutPanelProperties.SetColumnSpan(this.textBoxDescription, 3);
            this.textBoxDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxDescription.Location = new System.Drawing.Point(96, 29);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(162, 35);
            this.textBoxDescription.TabIndex = 3;
            this.textBoxDescription.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // tableLayoutPanelProperties
            // 
            this.tableLayoutPanelProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelProperties.AutoSize = true;
            this.tableLayoutPanelProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelProperties.ColumnCount = 4;
            this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelProperties.Controls.Add(this.tableLayoutPanelIdentity, 1, 8);
            this.tableLayoutPanelProperties.Controls.Add(this.groupBoxApplicationInformation, 0, 7);
            this.tableLayoutPanelProperties.Controls.Add(this.buttonOK, 2, 10);
            this.tableLayoutPanelProperties.Controls.Add(this.buttonCancel, 3, 10);
            this.tableLayoutPanelProperties.Controls.Add(this.labelPIUser, 0, 8);
            this.tableLayoutPanelProperties.Controls.Add(this.labelPIServerNameCombBox, 0, 3);
            this.tableLayoutPanelProperties.Controls.Add(this.groupBoxWindowsAccount, 0, 6);
            this.tableLayoutPanelProperties.Controls.Add(this.textBoxPIServerName, 1, 2);
            this.tableLayoutPanelProperties.Controls.Add(this.groupBoxIPInformation, 0, 5);
            this.tableLayoutPanelProperties.Controls.Add(this.textBoxCollectiveName, 1, 4);
            this.tableLayoutPanelProperties.Controls.Add(this.comboBoxPIServers, 1, 3);
            this.tableLayoutPanelProperties.Controls.Add(this.labelCollectiveName, 0, 4);
            this.tableLayoutPanelProperties.Controls.Add(this.labelTrustName, 0, 0);
            this.tableLayoutPanelProperties.Controls.Add(this.labelPIServerNameTextBox, 0, 2);
            this.tableLayoutPanelProperties.Controls.Add(this.labelDescription, 0, 1);
            this.tableLayoutPanelProperties.Controls.Add(this.textBoxDescription, 1, 1);
            this.tableLayoutPanelProperties.Controls.Add(this.requiredTextBoxTrust, 1, 0);
            this.tableLayoutPanelProperties.Controls.Add(this.checkBoxTrustDisabled, 0, 9);
            this.tableLayoutPanelProperties.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanelProperties.Name = "tableLayoutPanelProperties";
            this.tableLayoutPanelProperties.RowCount = 11;
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelProperties.Size = new System.Drawing.Size(261, 446);
            this.tableLayoutPanelProperties.TabIndex = 0;
            // 
            // tableLayoutPanelIdentity
            // 
            this.tableLayoutPanelIdentity.ColumnCount = 3;
            this.tableLayoutPanelProperties.SetColumnSpan(this.tableLayoutPanelIdentity, 3);
            this.tableLayoutPanelIdentity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelIdentity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelIdentity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelIdentity.Controls.Add(this.panelPIUser, 1, 0);
            this.tableLayoutPanelIdentity.Controls.Add(this.panelIdentityPicker, 2, 0);
            this.tableLayoutPanelIdentity.Controls.Add(this.panelIdentity, 0, 0);
            this.tableLayoutPanelIdentity.Location = new System.Drawing.Point(96, 367);
            this.tableLayoutPanelIdentity.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
            this.tableLayoutPanelIdentity.Name = "tableLayoutPanelIdentity";
            this.tableLayoutPanelIdentity.RowCount = 1;
            this.tableLayoutPanelIdentity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelIdentity.Size = new System.Drawing.Size(162, 24);
            this.tableLayoutPanelIdentity.TabIndex = 14;
            // 
            // panelPIUser
            // 
            this.panelPIUser.Controls.Add(this.comboBoxPIUser);
            this.panelPIUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPIUser.Location = new System.Drawing.Point(65, 0);
            this.panelPIUser.Margin = new System.Windows.Forms.Padding(0);
            this.panelPIUser.Name = "panelPIUser";
            this.panelPIUser.Size = new System.Drawing.Size(65, 24);
            this.panelPIUser.TabIndex = 1;
            // 
            // panelIdentityPicker
            // 
            this.panelIdentityPicker.Controls.Add(this.buttonIdentityPicker);
            this.panelIdentityPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelIdentityPicker.Location = new System.Drawing.Point(133, 0);
            this.panelIdentityPicker.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panelIdentityPicker.Name = "panelIdentityPicker";
            this.panelIdentityPicker.Size = new System.Drawing.Size(29, 24);
            this.panelIdentityPicker.TabIndex = 2;
            // 
            // buttonIdentityPicker
            // 
            this.buttonIdentityPicker.AutoSize = true;
            this.buttonIdentityPicker.Location = new System.Drawing.Point(0, 0);
            this.buttonIdentityPicker.Name = "buttonIdentityPicker";
            this.buttonIdentityPicker.Size = new System.Drawing.Size(26, 23);
            this.buttonIdentityPicker.TabIndex = 15;
            this.buttonIdentityPicker.Text = "...";
            this.buttonIdentityPicker.UseVisualStyleBackColor = true;
            this.buttonIdentityPicker.Click += new System.EventHandler(this.buttonIdentityPicker_Click);
            // 
            // panelIdentity
            // 
            this.panelIdentity.Controls.Add(this.requiredTextBoxIdentity);
            this.panelIdentity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelIdentity.Location = new System.Drawing.Point(0, 0);
            this.panelIdentity.Margin = new System.Windows.Forms.Padding(0);
            this.panelIdentity.Name = "panelIdentity";
            this.panelIdentity.Size = new System.Drawing.Size(65, 24);
            this.panelIdentity.TabIndex = 0;
            // 
            // requiredTextBoxIdentity
            // 
            this.requiredTextBoxIdentity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requiredTextBoxIdentity.Location = new System.Drawing.Point(0, 2);
            this.requiredTextBoxIdentity.Name = "requiredTextBoxIdentity";
            this.requiredTextBoxIdentity.RequiredText = "Required";
            this.requiredTextBoxIdentity.Size = new System.Drawing.Size(62, 20);
            this.requiredTextBoxIdentity.TabIndex = 3;
            this.requiredTextBoxIdentity.TextChanged += new System.EventHandler(this.requiredTextBoxIdentity_TextChanged);
            // 
            // labelPIServerNameCombBox
            // 
            this.labelPIServerNameCombBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPIServerNameCombBox.AutoSize = true;
            this.labelPIServerNameCombBox.Location = new System.Drawing.Point(3, 93);
            this.labelPIServerNameCombBox.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.labelPIServerNameCombBox.Name = "labelPIServerNameCombBox";
            this.labelPIServerNameCombBox.Size = new System.Drawing.Size(87, 13);
            this.labelPIServerNameCombBox.TabIndex = 6;
            this.labelPIServerNameCombBox.Text = "Server Name:";
            // 
            // requiredTextBoxTrust
            // 
            this.tableLayoutPanelProperties.SetColumnSpan(this.requiredTextBoxTrust, 3);
            this.requiredTextBoxTrust.Dock = System.Windows.Forms.DockStyle.Fill;
            this.requiredTextBoxTrust.Location = new System.Drawing.Point(96, 3);
            this.requiredTextBoxTrust.Name = "requiredTextBoxTrust";
            this.requiredTextBoxTrust.RequiredText = "Required";
            this.requiredTextBoxTrust.Size = new System.Drawing.Size(162, 20);
            this.requiredTextBoxTrust.TabIndex = 1;
            this.requiredTextBoxTrust.TextChanged += new System.EventHandler(this.generic_TextChanged);
            // 
            // checkBoxTrustDisabled
            // 
            this.checkBoxTrustDisabled.AutoSize = true;
            this.tableLayoutPanelProperties.SetColumnSpan(this.checkBoxTrustDisabled, 4);
            this.checkBoxTrustDisabled.Location = new System.Drawing.Point(3, 397);
            this.checkBoxTrustDisabled.Name = "checkBoxTrustDisabled";
            this.checkBoxTrustDisabled.Size = new System.Drawing.Size(102, 17);
            this.checkBoxTrustDisabled.TabIndex = 15;
            this.checkBoxTrustDisabled.Text = "Trust is disabled";
            this.checkBoxTrustDisabled.UseVisualStyleBackColor = true;
            this.checkBoxTrustDisabled.CheckedChanged += new System.EventHandler(this.checkBoxTrustDisabled_CheckedChanged);
            // 
            // TrustPropertiesDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(285, 473);
            this.Controls.Add(this.tableLayoutPanelProperties);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrustPropertiesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PropertiesDialog";
            this.Load += new System.EventHandler(this.PropertiesDialog_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrustPropertiesDialog_FormClosing);
            this.groupBoxWindowsAccount.ResumeLayout(false);
            this.groupBoxWindowsAccount.PerformLayout();
            this.groupBoxIPInformation.ResumeLayout(false);
            this.groupBoxIPInformation.PerformLayout();
            this.groupBoxApplicationInformation.ResumeLayout(false);
            this.groupBoxApplicationInformation.PerformLayout();
            this.tableLayoutPanelProperties.ResumeLayout(false);
            this.tableLayoutPanelProperties.PerformLayout();
            this.tableLayoutPanelIdentity.ResumeLayout(false);
            this.panelPIUser.ResumeLayout(false);
            this.panelIdentityPicker.ResumeLayout(false);
            this.panelIdentityPicker.PerformLayout();
            this.panelIdentity.ResumeLayout(false);
            this.panelIdentity.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Fills the server list and the trust fields and sets up the form state.
        /// </summary>
        void PropertiesDialog_Load(object sender, EventArgs e) {
            // Set before anything touches the controls, so the combo's SelectedIndexChanged and
            // the text handlers ignore the values written below.
            _Loading = true;

            Icon = Resources.TrustIcon;

            // The list is cleared before filling, so each server appears once even if Load runs
            // again on a recreated handle.
            comboBoxPIServers.Items.Clear();
            foreach (KeyValuePair<string, PISDK.Server> kvp in _ValidServers) {
                // In edit mode every server is listed. When creating, only servers where
                // AllowConfigWrites succeeds are listed, because a new trust must be writable.
                if (_createNewTrust == false) {
                    comboBoxPIServers.Items.Add(kvp.Key);
                }
                else {
                    PISDK.Server ValidServer = kvp.Value;
                    // The value is copied into a local because AllowConfigWrites takes a ref
                    // parameter, and a property such as kvp.Value cannot be passed by ref.
                    if (SDKAccess.AllowConfigWrites(ref ValidServer)) {
                        comboBoxPIServers.Items.Add(kvp.Key);
                    }
                }
            }

            // Picking the default server. If the passed name is in the list, it is selected.
            // Otherwise the alphabetically first entry is selected, since the combo is sorted, and
            // _DefaultPIServerName keeps the passed name. With an empty list, both are blanked.
            // For example, default "A" with items "B" and "C" selects "B".
            if (_createNewTrust) {

                if (!string.IsNullOrEmpty(_DefaultPIServerName)) {
                    // It a name was passed in then default it.
                    if (comboBoxPIServers.Items.Contains(_DefaultPIServerName)) {
                        // Setting Text on a DropDownList combo selects the matching item. Because
                        // _Loading is true, the selection handler does not rerun the per-server
                        // helpers here.
                        comboBoxPIServers.Text = _DefaultPIServerName;
                    }
                    else if (comboBoxPIServers.Items.Count > 0) {
                        comboBoxPIServers.SelectedIndex = 0;
                    }
                    else {
                        comboBoxPIServers.Text = string.Empty;
                        _DefaultPIServerName = string.Empty;
                    }
                }
                else if (comboBoxPIServers.Items.Count > 0) {
                    comboBoxPIServers.SelectedIndex = 0;
                    // The chosen name is recorded so the OK click can tell whether the user
                    // changed the server.
                    _DefaultPIServerName = comboBoxPIServers.Text;
                }
            }
            else {
                // In edit mode the PIServerName getter reads this text box, so every helper below
                // targets this server.
                textBoxPIServerName.Text = _DefaultPIServerName;
            }

            requiredTextBoxTrust.Text = _TrustDetails.Name;
            textBoxApplicationName.Text = _TrustDetails.AppName;
            textBoxDomain.Text = _TrustDetails.Domain;
            ipAddressIP.Text = _TrustDetails.IPAddr;
            textBoxIPHost.Text = _TrustDetails.IPHost;
            ipAddressNetMask.Text = _TrustDetails.NetMask;
            textBoxOSUsername.Text = _TrustDetails.OSUser;
            textBoxDescription.Text = _TrustDetails.Description;
            checkBoxTrustDisabled.Checked = _TrustDetails.Disabled;

            // The order matters. SetReadOnly sets the description's enabled state from write
            // permission, and IsDescriptionSupported can only narrow it. UpdatePIUserList must
            // fill the user list before CheckUserName picks an entry from it.
            SetReadOnly(PIServerName);
            IsDescriptionSupported(PIServerName);
            IsEnabledVisible(PIServerName);
            SetCollectiveName(PIServerName);
            UpdatePIUserList(PIServerName);

            if (_TrustDetails != null) {
                CheckUserName(PIServerName, _TrustDetails.PIUser);
            }

            SetHelpProviderInformation();

            // Reset button state memory
            buttonOK.Tag = null;

            // Cleared before SetButtonOkState, which returns without doing anything while loading.
            _Loading = false;

            // A new trust gets its OK state computed immediately. An edit starts with OK disabled
            // until a field change calls SetButtonOkState.
            if (_createNewTrust) {
                SetButtonOkState();
            }
            else {
                buttonOK.Enabled = false;
            }

            // Focus is deferred through the message queue so it runs after Load returns and the
            // form is shown.
            BeginInvoke((MethodInvoker)SetInitialFocus);
        }

        private void SetInitialFocus() {
            requiredTextBoxTrust.Focus();
            requiredTextBoxTrust.SelectAll();
        }

        /// <summary>
        /// Check for PI Server version 3.4.375 or newer, descriptions are not available before it.
        /// </summary>
        private void IsDescriptionSupported(string Server) {
            // This only narrows an already enabled description box, so a read-only server set by
            // SetReadOnly stays disabled. The label always follows the box.
            if (textBoxDescription.Enabled) {
                if (_ValidServers.ContainsKey(Server)) {
                    PISDK.Server ValidServer = _ValidServers[Server];
                    string VersionNumber = ValidServer.ServerVersion.Version.Substring(3);

                    Version Actual = new Version(VersionNumber);
                    Version Required = new Version(3, 4, 375, 0);
                    textBoxDescription.Enabled = Actual >= Required;
                }
                else {
                    textBoxDescription.Enabled = false;
                }
            }
            labelDescription.Enabled = textBoxDescription.Enabled;
        }

        /// <summary>
        /// Check for PI Server version 3.4.380.30 or newer, disabling a trust is not available before it.
        /// </summary>
        private void IsEnabledVisible(string Server) {

            // An unknown or older server hides the checkbox. GetTrustInfo then leaves Disabled
            // unset on the new trust.
            if (_ValidServers.ContainsKey(Server)) {
                PISDK.Server ValidServer = _ValidServers[Server];
                string VersionNumber = ValidServer.ServerVersion.Version.Substring(3);

                Version Actual = new Version(VersionNumber);
                Version Required = new Version(3, 4, 380, 30);
                checkBoxTrustDisabled.Visible = Actual >= Required;
            }
            else {
                checkBoxTrustDisabled.Visible = false;
            }
        }

        /// <summary>
        /// Sets the Text Caption with the caller's assigned text.
        /// </summary>
        /// <value>The form title.</value>
        public string FormTitle {
            // Write-only. It only replaces the window caption.
            set { Text = value; }
        }

        /// <summary>
        /// For a known server this only sets the text, leaving the enabled state to SetReadOnly,
        /// which runs earlier on both call paths. For an unknown server it blanks and disables the
        /// field and its label.
        /// </summary>
        private void SetCollectiveName(string Server) {
            if (_ValidServers.ContainsKey(Server)) {
                PISDK.Server ValidServer = _ValidServers[Server];
                string CollectiveName = SDKAccess.GetCollectiveName(ref ValidServer);
                textBoxCollectiveName.Text = CollectiveName;
            }
            else {
                textBoxCollectiveName.Text = string.Empty;
                textBoxCollectiveName.Enabled = false;
                labelCollectiveName.Enabled = false;
            }
        }

        /// <summary>
        /// These strings appear through the form's Help button when the user asks for help on a
        /// control.
        /// </summary>
        private void SetHelpProviderInformation() {
            helpProvider1.SetHelpString(requiredTextBoxTrust, "Provides a space for you to type the Trust name.  The Trust name must be unique\nwithin the Trust Table on any given PI server.  Any alphanumeric combination is\nacceptable.\nThe Trust Name is required to be specified.");
            helpProvider1.SetHelpString(textBoxPIServerName, "Identifies the PI Server name the trust is on.");
            helpProvider1.SetHelpString(comboBoxPIServers, "Provides a selection of currently available valid PI server names to copy a trust\nto.\nA PI server is required to be specified.");
            helpProvider1.SetHelpString(textBoxApplicationName, "Provides a space for you to type the connecting Application Name.  A blank value\nindicates the match is not required. Otherwise, a case-insensitive match is required.\nFor a PI-API application to match the AppName, the AppName must be specified as the\n4-character application name plus an “E” at the end.\nFor a PI-SDK application to match the AppName, the AppName must be specified as the\nfilename of the application executable with file extension and without the directory\npath.");
            helpProvider1.SetHelpString(textBoxDomain, "Provides a space for you to type the Domain where the application is running on.\nWindows Domain name may be used only for trust logins for PI SDK client applications\nrunning on Windows operating systems. The domain must be the same for the PI Server\nand the connecting application.\nA blank value indicates the match is not required. Otherwise, a case-insensitive match\nis required.");
            helpProvider1.SetHelpString(ipAddressIP, "Provides a space for you to type the IP Address.  The IPAddr and Netmask fields are\noptional and may be used for either PI-API or PI-SDK applications. This pair of fields\nallows matching exact machine IP Addresses or specific subnets.\nSetting both fields to 0.0.0.0 indicates that a match is not required. If these fields\nare left blank, PI UDS will store 0.0.0.0 in both fields in the trust record.\nIf you specify IPAddr, you must also explicitly provide a Netmask value.");
            helpProvider1.SetHelpString(ipAddressNetMask, "Provides a space for you to type the IP Address.  The IPAddr and Netmask fields are\noptional and may be used for either PI-API or PI-SDK applications. This pair of fields\nallows matching exact machine IP Addresses or specific subnets.\nSetting both fields to 0.0.0.0 indicates that a match is not required. If these fields\nare left blank, PI UDS will store 0.0.0.0 in both fields in the trust record.\nIf you specify IPAddr, you must also explicitly provide a Netmask value.");
            helpProvider1.SetHelpString(textBoxIPHost, "Provides a space for you to type the IP Host name.  IPHost (sometimes called Host\nname or machine) is an optional field that may be used for either PI-API or PI-SDK\nconnections. It refers to the name of the connecting machine.\nTrust lookups based on IPHost are case-insensitive.");
            helpProvider1.SetHelpString(textBoxOSUsername, "Provides a space for you to type the OS User that runs the application.  The OSUser\n(Operating system user) name field is used only for PI-SDK applications running on\nWindows platforms.\nLeaving this field blank indicates a match is not required.  Otherwise a case-\ninsensitive match is required.");
            helpProvider1.SetHelpString(comboBoxPIUser, "Provides a selection of PI Identities or Users on the specified PI Server.  PIUser must be a\nvalid user defined in the PI User Database (with one exception, “$”). This field specifies\nthe PI UDS user whose privileges will be assigned to the incoming connection when the\nconnection credentials match the specifications in the trust record.\nThe PI Identity or User is required to be specified.");
        }


        /// <summary>
        /// Each failed check returns with _trustOK false. FormClosing then cancels the close that
        /// buttonOK's DialogResult would trigger, so the dialog stays open for correction.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e) {
            _trustOK = false;
            // When creating from a copied trust, an unchanged server and name would duplicate the
            // source. Both comparisons are exact string matches.
            if (_createNewTrust && _DefaultPIServerName == comboBoxPIServers.Text &&
                _TrustDetails.Name == requiredTextBoxTrust.Text) {
                MessageBox.Show("Trust name and PI server name unchanged.  Trust already exists.",
                    "Trust Already Exists", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (requiredTextBoxTrust.Text == string.Empty) {
                MessageBox.Show("A trust name was not specified, please specify a trust name before continuing.", "Invalid Trust Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (ipAddressIP.Text == "0.0.0.0" && ipAddressNetMask.Text != "0.0.0.0") {
                MessageBox.Show("A NetMask was specified, but no IP address was specified, please specify both the NetMask and the IP address", "Invalid IP Address", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (ipAddressIP.Text != "0.0.0.0" && ipAddressNetMask.Text == "0.0.0.0") {
                MessageBox.Show("An IP address was specified, but no NetMask was specified, please specify both the NetMDask and the IP address", "Invalid NetMask Address", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // At least one match field must be non-blank. The description and disabled flag do not
            // count. The message reads "User" or "Identity" according to the mode set by
            // UpdatePIUserList.
            if (textBoxApplicationName.Text.Trim() == string.Empty &&
                textBoxDomain.Text.Trim() == string.Empty &&
                ipAddressIP.Text == "0.0.0.0" &&
                textBoxIPHost.Text.Trim() == string.Empty &&
                ipAddressNetMask.Text == "0.0.0.0" &&
                textBoxOSUsername.Text.Trim() == string.Empty) {
                MessageBox.Show(string.Format("A trust with only a trust name and {0} specified is illegal.  Please include at least one optional setting.", _userType),
                    "Invalid Trust Specified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // A snapshot of the trimmed control values. It is compared against existing trusts and
            // handed to TrustOk subscribers.
            Trust Temp = GetTrustInfo();

            // Validate Trust information against server
            if (_checkForTrustOnServer) {
                List<Trust> Trusts = null;
                // Look for cached trusts.
                if (_PIServersTrust != null) {
                    // The binary search uses a probe object built from the name. A negative index
                    // means the cache has no entry for this server, so Trusts stays null and is
                    // loaded from the server below.
                    int nameIndex = _PIServersTrust.PIServerList.BinarySearch(new PIServer(PIServerName), _piNameComparer);
                    if (nameIndex > -1) {
                        Trusts = _PIServersTrust.PIServerList[nameIndex].Trusts;
                    }
                }

                // no cache, then load from the server.
                if (Trusts == null) {
                    // A server name missing from _ValidServers is not reported as a message;
                    // ServerNotFoundException propagates out of the click handler.
                    if (_ValidServers.ContainsKey(PIServerName)) {
                        Trusts = SDKMappingAccess.GetTrusts(_ValidServers[PIServerName]);
                    }
                    else {
                        throw new ServerNotFoundException(PIServerName);
                    }
                }

                // When editing, the new values are checked against both the server's trusts and
                // the original details. A false result keeps the dialog open. When creating, an
                // existing matching trust keeps it open.
                if (!_createNewTrust) {
                    // Editing Trust.
                    if (false == SDKMappingAccess.ExistingTrustEditCheck(Trusts, PIServerName, Temp, _TrustDetails)) {
                        return;
                    }
                }
                else if (_createNewTrust &&
                         SDKMappingAccess.TrustAlreadyExist(Trusts, PIServerName, Temp)) {
                    // Creating a new Trust.
                    return;
                }
            }

            // send the event
            if (TrustOk != null) {
                // Subscribers receive the server name, the new trust and the create flag. Setting
                // Cancel leaves _trustOK false, so the dialog stays open.
                TrustOkEventArgs args = new TrustOkEventArgs(PIServerName, Temp, _createNewTrust);
                TrustOk(this, args);
                if (args.Cancel) {
                    return;
                }
            }
            // Reached only when every check passed, which lets FormClosing allow the close.
            _trustOK = true;
        }

        private void comboBoxPIServers_SelectedIndexChanged(object sender, EventArgs e) {
            // Skipped during Load, which calls these helpers itself with the default server.
            // SetReadOnly still runs first so IsDescriptionSupported narrows the freshly set
            // state.
            if (!_Loading) {
                using (new CursorHelper()) {
                    SetReadOnly(comboBoxPIServers.Text);
                    UpdatePIUserList(comboBoxPIServers.Text);
                    SetCollectiveName(comboBoxPIServers.Text);
                    IsDescriptionSupported(comboBoxPIServers.Text);
                    IsEnabledVisible(comboBoxPIServers.Text);
                    SetButtonOkState();
                }
            }
        }

        /// <summary>
        /// Enables the editing controls only when the server is in _ValidServers and allows
        /// configuration writes. The fixed flags lock the server and user controls regardless.
        /// </summary>
        private void SetReadOnly(string ServerName) {
            bool IsEditable;
            PISDK.Server ValidServer = null;

            if (_ValidServers.ContainsKey(ServerName)) {
                ValidServer = _ValidServers[ServerName];
                IsEditable = SDKAccess.AllowConfigWrites(ref ValidServer);
            }
            else {
                IsEditable = false;
            }

            labelTrustName.Enabled = IsEditable;
            requiredTextBoxTrust.Enabled = IsEditable;
            labelDescription.Enabled = IsEditable;
            textBoxDescription.Enabled = IsEditable;
            labelPIServerNameTextBox.Enabled = IsEditable;
            labelPIServerNameCombBox.Enabled = IsEditable;
            labelCollectiveName.Enabled = IsEditable;

            if (_fixedPIServer) {
                comboBoxPIServers.Enabled = false;
                textBoxPIServerName.Enabled = false;
                textBoxCollectiveName.Enabled = false;
            }
            else {
                // The combo stays enabled for a read-only server, so the user can still switch to
                // a writable one.
                comboBoxPIServers.Enabled = true;
                textBoxPIServerName.Enabled = IsEditable;
                textBoxCollectiveName.Enabled = IsEditable;
            }

            groupBoxIPInformation.Enabled = IsEditable;
            groupBoxWindowsAccount.Enabled = IsEditable;
            groupBoxApplicationInformation.Enabled = IsEditable;
            labelPIUser.Enabled = IsEditable;
            checkBoxTrustDisabled.Enabled = IsEditable;

            if (_fixedPIUser) {
                comboBoxPIUser.Enabled = false;
                requiredTextBoxIdentity.Enabled = false;
                buttonIdentityPicker.Enabled = false;
            }
            else {
                comboBoxPIUser.Enabled = IsEditable;
                requiredTextBoxIdentity.Enabled = IsEditable;
                buttonIdentityPicker.Enabled = IsEditable;
            }

            // Need to return the value to the proper previous value.
            if (buttonOK.Tag == null) {
                buttonOK.Tag = buttonOK.Enabled;
            }
            if (IsEditable) {
                // Restore
                if (buttonOK.Tag != null) {
                    buttonOK.Enabled = (bool)buttonOK.Tag;
                }
                else {
                    buttonOK.Enabled = false;
                }
                buttonOK.Tag = null;
            }
            else {
                // Remember
                buttonOK.Enabled = false;
            }
        }

        /// <summary>
        /// Change to a new trust (which changes the mode of the form by altering the visible combo boxes,
        /// textboxes, labels, etc., based on the creation of a new trust or the editing of an existing trust.
        /// </summary>
        /// <value><c>true</c> if [create new trust]; otherwise, <c>false</c>.</value>
        public bool CreateNewTrust {
            set {
                // True switches to the server combo and discards the current trust details. False
                // shows the read-only server name.
                _createNewTrust = value;
                if (_createNewTrust == false) {
                    labelPIServerNameTextBox.Visible = true;
                    textBoxPIServerName.Visible = true;
                    labelPIServerNameCombBox.Visible = false;
                    comboBoxPIServers.Visible = false;
                }
                else {
                    _TrustDetails = new Trust();   // create a fake one with no detail at all
                    labelPIServerNameTextBox.Visible = false;
                    textBoxPIServerName.Visible = false;
                    labelPIServerNameCombBox.Visible = true;
                    comboBoxPIServers.Visible = true;
                }
            }
            get { return _createNewTrust; }
        }


        /// <summary>
        /// Gets or sets the trust details.
        /// </summary>
        /// <value>The trust details.</value>
        public Trust TrustDetails {
            // Returns the stored original, not the edited values. NewTrustDetails reads the
            // controls.
            get { return _TrustDetails; }
            set { _TrustDetails = value; }
        }

        /// <summary>
        /// Gets the new trust details.
        /// </summary>
        /// <value>The new trust details.</value>
        public Trust NewTrustDetails {
            // A fresh Trust is built from the current control contents on every read.
            get { return GetTrustInfo(); }
        }

        /// <summary>
        /// All text is trimmed. PIUser comes from the identity text box when its Visible property
        /// is true, and from the user combo otherwise.
        /// </summary>
        private Trust GetTrustInfo() {
            Trust Temp = new Trust();

            Temp.Name = requiredTextBoxTrust.Text.Trim();
            Temp.AppName = textBoxApplicationName.Text.Trim();
            Temp.Description = textBoxDescription.Text.Trim();
            Temp.Domain = textBoxDomain.Text.Trim();
            Temp.IPAddr = ipAddressIP.Text.Trim();
            Temp.IPHost = textBoxIPHost.Text.Trim();
            Temp.NetMask = ipAddressNetMask.Text.Trim();
            Temp.OSUser = textBoxOSUsername.Text.Trim();

            if (requiredTextBoxIdentity.Visible) {
                Temp.PIUser = requiredTextBoxIdentity.Text.Trim();
            }
            else {
                Temp.PIUser = comboBoxPIUser.Text.Trim();
            }

            // Disabled is copied only while the checkbox is visible, which IsEnabledVisible allows
            // only for servers new enough. Otherwise the Trust keeps its default.
            if (checkBoxTrustDisabled.Visible) {
                Temp.Disabled = checkBoxTrustDisabled.Checked;
            }
            return Temp;
        }

        /// <summary>
        /// Gets or sets the name of the PI server.
        /// </summary>
        /// <value>The name of the PI server.</value>
        public string PIServerName {
            get {
                // The getter reads whichever server control the mode uses. The setter only stores
                // the default, which Load later applies to the controls.
                if (_createNewTrust) {
                    return comboBoxPIServers.Text;
                }
                else {
                    return textBoxPIServerName.Text;
                }
            }
            set {
                _DefaultPIServerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the valid servers.
        /// </summary>
        /// <value>The valid servers.</value>
        public Dictionary<string, PISDK.Server> ValidServers {
            get { return _ValidServers; }
            // The assigned dictionary is used as is, so its own comparer decides whether name
            // lookups ignore case.
            set { _ValidServers = value; }
        }

        private void UpdatePIUserList(string Server) {
            // For a name missing from _ValidServers, nothing changes and the previous mode and
            // list remain.
            if (_ValidServers.ContainsKey(Server)) {
                PISDK.Server ValidServer = _ValidServers[Server];
                if (SDKAccess.IsIdentitiesSupported(ValidServer)) {
                    _userType = "Identity";
                    labelPIUser.Text = "PI Identity:";
                    panelIdentity.Visible = true;
                    requiredTextBoxIdentity.Visible = true;
                    panelPIUser.Visible = false;
                    comboBoxPIUser.Visible = false;
                    panelIdentityPicker.Visible = true;

                    // In identity mode the identity box spans the first two columns and the picker
                    // button takes the third.
                    tableLayoutPanelIdentity.SetColumn(panelIdentity, 0);
                    tableLayoutPanelIdentity.SetColumnSpan(panelIdentity, 2);

                    // Create the PIServer to be used by the IdentityPicker Class.
                    _piIdentitiesServer = new OSIsoft.SMT.Controls.Identities.PIServer(ValidServer);

                    // Get identities to fill identity drop down.
                    OSIsoft.SMT.Controls.Identities.Identities PiidentityCollection = _piIdentitiesServer.Identities;
                    // A failed identity refresh is reported through LogMessage when subscribed,
                    // otherwise through a message box. The dialog then carries on in identity
                    // mode.
                    try {
                        PiidentityCollection.Refresh();
                    } catch (IdentityRetrievalException ex) {
                        string title = "Error Retrieving Identities";
                        string msg = string.Format("{0}  {1}", ex.Message, ex.InnerException.Message);
                        if (LogMessage != null) {
                            LogMessage(this, new LogMessageEventArgs(ValidServer.Name, title,
                                msg, MessageLoggingFlags.l3LocalMessageLog_MessageBox));
                        }
                        else {
                            MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else {
                    // The current selection is saved before clearing, so it can be restored if the
                    // new server has the same user.
                    string CurrentPIUser = comboBoxPIUser.Text;
                    comboBoxPIUser.Items.Clear();
                    _userType = "User";
                    labelPIUser.Text = "PI User:";
                    panelIdentity.Visible = false;
                    requiredTextBoxIdentity.Visible = false;
                    panelPIUser.Visible = true;
                    comboBoxPIUser.Visible = true;
                    panelIdentityPicker.Visible = false;

                    tableLayoutPanelIdentity.SetColumn(panelPIUser, 0);
                    tableLayoutPanelIdentity.SetColumnSpan(panelPIUser, 3);

                    try {
                        // PI users are enumerated over COM. COM errors other than the one handled
                        // below are rethrown to the caller.
                        foreach (PISDK.PIUser User in ValidServer.PIUsers) {
                            comboBoxPIUser.Items.Add(User.Name);
                        }
                    }
                    catch (System.Runtime.InteropServices.COMException ex) {
                        /* 
                        * An exception occurred while reading PI users.
                        * Most likely cause is that the PI 3 Server does not have PI Identities and PI Users enabled, then we only have piadmin and pidemo PI users.
                        */
                        if (ex.ErrorCode == unchecked((int)0x800404B8)) {
                            comboBoxPIUser.Items.Add("piadmin");
                            comboBoxPIUser.Items.Add("pidemo");
                        }
                        else {
                            throw;
                        }
                    }

                    // "$" is always added. The help text describes it as the one PIUser value
                    // allowed that is not a defined user.
                    comboBoxPIUser.Items.Add("$");

                    // The previous user is reselected if present, otherwise piadmin, otherwise the
                    // first sorted entry. For example, switching away from a server whose selected
                    // user is absent on the new one selects piadmin.
                    if (comboBoxPIUser.Items.Contains(CurrentPIUser)) {
                        comboBoxPIUser.Text = CurrentPIUser;
                    }
                    else {
                        if (comboBoxPIUser.Items.Contains("piadmin")) {
                            comboBoxPIUser.Text = "piadmin";
                        }
                        else if (comboBoxPIUser.Items.Count > 0) {
                            comboBoxPIUser.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In identity mode the name is copied into the identity box. Otherwise an empty name
        /// becomes piadmin, and a case-insensitive match in the list is selected, falling back to
        /// the first entry.
        /// </summary>
        private void CheckUserName(string Server, string UserName) {
            PISDK.Server ValidServer;

            if (_ValidServers.ContainsKey(Server)) {
                ValidServer = _ValidServers[Server];
                if (SDKAccess.IsIdentitiesSupported(ValidServer)) {
                    if (string.IsNullOrEmpty(UserName)) {
                        requiredTextBoxIdentity.Text = string.Empty;
                    }
                    else {
                        requiredTextBoxIdentity.Text = UserName;
                    }
                    return;
                }
            }

            bool nameFound = false;
            if (string.IsNullOrEmpty(UserName)) {
                UserName = "piadmin";
            }
            foreach (string TempName in comboBoxPIUser.Items) {
                // The comparison ignores case. For example, "PIADMIN" finds "piadmin", and the
                // original casing is then assigned to Text.
                if (string.Compare(TempName, UserName, true) == 0) {
                    nameFound = true;
                    break;
                }
            }

            if (nameFound) {
                comboBoxPIUser.Text = UserName;
            }
            else {
                if (comboBoxPIUser.Items.Count > 0) {
                    comboBoxPIUser.SelectedIndex = 0;
                }
            }
        }

        void generic_TextChanged(object sender, EventArgs e) {
            // Shared by most inputs. Any edit re-evaluates whether OK may be enabled.
            SetButtonOkState();
        }


        /// <summary>
        /// Does nothing while loading. OK needs a server name, a trust name and a user. When the
        /// user combo is visible, the combo or identity text being non-empty is enough; otherwise
        /// the identity text must be non-empty.
        /// </summary>
        private void SetButtonOkState() {
            if (_Loading == false) {
                if ((PIServerName != string.Empty) &&
                    (requiredTextBoxTrust.Text != string.Empty)) {
                    if ((comboBoxPIUser.Text != string.Empty) ||
                        (!string.IsNullOrEmpty(requiredTextBoxIdentity.Text))) {

                        if (comboBoxPIUser.Visible) {
                            buttonOK.Enabled = true;
                        }
                        else {
                            if (string.IsNullOrEmpty(requiredTextBoxIdentity.Text)) {
                                buttonOK.Enabled = false;
                            }
                            else {
                                buttonOK.Enabled = true;
                            }
                        }
                    }
                    else {
                        buttonOK.Enabled = false;
                    }
                }
                else {
                    buttonOK.Enabled = false;
                }
            }
        }

        private void comboBoxPIUser_SelectedIndexChanged(object sender, EventArgs e) {
            // A new user selection can satisfy or break the user requirement for OK.
            SetButtonOkState();
        }

        /// <summary>
        /// Sets the PI servers data.
        /// </summary>
        /// <value>The PI servers information.</value>
        public PIServers PIServersTrust {
            // Write-only. OK reads it only when _checkForTrustOnServer is true.
            set { _PIServersTrust = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fixed PI server].
        /// </summary>
        /// <value><c>true</c> if [fixed PI server]; otherwise, <c>false</c>.</value>
        public bool FixedPIServer {
            get { return _fixedPIServer; }
            set { _fixedPIServer = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fixed PI user].
        /// </summary>
        /// <value><c>true</c> if [fixed PI user]; otherwise, <c>false</c>.</value>
        public bool FixedPIUser {
            get { return _fixedPIUser; }
            set { _fixedPIUser = value; }
        }

        void TrustPropertiesDialog_FormClosing(object sender, FormClosingEventArgs e) {
            // Cancel closes freely. Any other close, including the OK button's own DialogResult,
            // is blocked unless the last OK click set _trustOK.
            if (DialogResult != DialogResult.Cancel) {
                if (_trustOK == false) {
                    e.Cancel = true;
                }
            }
        }

        private void requiredTextBoxIdentity_TextChanged(object sender, EventArgs e) {
            // Typing or picking an identity affects whether OK is enabled in identity mode.
            SetButtonOkState();
        }

        private void buttonIdentityPicker_Click(object sender, EventArgs e) {
            // The picker gets the identities server built by UpdatePIUserList and the current text
            // as its initial selection. The text box changes only when the picker returns OK.
            _ipDialog.PIServer = _piIdentitiesServer;
            _ipDialog.SelectedIdentity = requiredTextBoxIdentity.Text;
            _ipDialog.Trustable = true;
            if (_ipDialog.ShowDialog() == DialogResult.OK) {
                requiredTextBoxIdentity.Text = _ipDialog.SelectedIdentity;
            }
        }

        private void checkBoxTrustDisabled_CheckedChanged(object sender, EventArgs e) {
            // Toggling the disabled flag runs the same OK-state check as the text fields.
            SetButtonOkState();
        }
    }
}
