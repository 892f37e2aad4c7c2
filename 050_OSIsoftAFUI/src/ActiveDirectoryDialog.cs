/*
 * Edits a server's Active Directory settings in a fixed-size dialog. OnLoad copies the current
 * settings from the PISystem into the controls and then clears the account-changed flag. Any later
 * typing in the account or password sets that flag again. OK builds a fresh settings object,
 * adding the account only when the flag is set, writes it to the server and keeps it as
 * Properties. A failed read makes the dialog read-only, and a failed write leaves it open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The Active Directory settings of a PI AF Server (used to look up contacts): domain
    /// controller, user folder, whether to use the global catalog, return all persons, impersonate
    /// the user, and the account (with its password) the server reads the directory with. OK
    /// writes them with <see cref="PISystem.SetActiveDirectoryProperties"/>; the password is only
    /// sent when the account was changed. Read-only when the user may not change the server.
    /// </summary>
    public class ActiveDirectoryDialog : AFDialogForm
    {
        private readonly PISystem mSystem;
        /// <summary>
        /// Null until OnLoad reads the settings; after a successful OK it holds the settings that
        /// were written.
        /// </summary>
        private AFActiveDirectoryProperties mProperties;
        private bool mAccountChanged;

        private TextBox txtDomainController;
        private TextBox txtUserFolder;
        private CheckBox chkUseGlobalCatalog;
        private CheckBox chkReturnAllPersons;
        private CheckBox chkImpersonateUser;
        private TextBox txtAccount;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>For the designer.</summary>
        public ActiveDirectoryDialog()
            : this(null)
        {
        }

        /// <summary>
        /// A null system is accepted; the title then stays generic and UpdateControls keeps every
        /// control read-only.
        /// </summary>
        public ActiveDirectoryDialog(PISystem system)
        {
            mSystem = system;
            InitializeComponent();
            HelpFile = "AF.chm";
            HelpTopic = "GUID-6C4B2A55-3E1C-4E0E-9A14-2F9A1E3C2B6D.html";
            if (system != null)
            {
                Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Active Directory - {0}", system.Name);
            }
        }

        /// <summary>The settings read from the server (after the dialog loaded).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFActiveDirectoryProperties Properties
        {
            get { return mProperties; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                if (mSystem != null)
                {
                    mProperties = mSystem.GetActiveDirectoryProperties();
                    // Null strings from the server are shown as empty text.
                    txtDomainController.Text = mProperties.DomainController ?? string.Empty;
                    txtUserFolder.Text = mProperties.UserFolder ?? string.Empty;
                    chkUseGlobalCatalog.Checked = mProperties.UseGlobalCatalog;
                    chkReturnAllPersons.Checked = mProperties.ReturnAllPersons;
                    chkImpersonateUser.Checked = mProperties.ImpersonateUser;
                    txtAccount.Text = mProperties.AccountName ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Text, ex);
                // After a failed read the controls hold partial values, so the dialog becomes
                // read-only.
                IsSecurityReadOnly = true;
            }
            // Filling txtAccount above raised TextChanged and set the flag; clearing it here means
            // only the user's own edits count as an account change.
            mAccountChanged = false;
            UpdateControls();
        }

        /// <summary>
        /// Re-applies the control states whenever the base form's read-only state changes.
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            UpdateControls();
        }

        private void UpdateControls()
        {
            // Skips calls made before InitializeComponent has created the controls; btnOK is
            // created along with all the others.
            if (btnOK == null)
                return;
            // Editing is allowed only when the form is not read-only, security does not forbid
            // changes and there is a system to write to.
            bool readOnly = ReadOnly || IsSecurityReadOnly || mSystem == null;
            txtDomainController.ReadOnly = readOnly;
            txtUserFolder.ReadOnly = readOnly;
            chkUseGlobalCatalog.Enabled = !readOnly;
            chkReturnAllPersons.Enabled = !readOnly;
            chkImpersonateUser.Enabled = !readOnly;
            txtAccount.ReadOnly = readOnly;
            txtPassword.ReadOnly = readOnly;
            btnOK.Enabled = !readOnly;
        }

        /// <summary>
        /// An edit to either the account or the password marks the account for sending.
        /// </summary>
        private void account_TextChanged(object sender, EventArgs e)
        {
            mAccountChanged = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                AFActiveDirectoryProperties properties = new AFActiveDirectoryProperties();
                properties.DomainController = txtDomainController.Text.Trim();
                properties.UserFolder = txtUserFolder.Text.Trim();
                properties.UseGlobalCatalog = chkUseGlobalCatalog.Checked;
                properties.ReturnAllPersons = chkReturnAllPersons.Checked;
                properties.ImpersonateUser = chkImpersonateUser.Checked;
                // Without such an edit SetAccount is not called, so the new settings carry no
                // account or password.
                if (mAccountChanged)
                {
                    // The password is copied into a SecureString one character at a time and
                    // sealed before it is handed on.
                    SecureString password = new SecureString();
                    foreach (char c in txtPassword.Text)
                        password.AppendChar(c);
                    password.MakeReadOnly();
                    properties.SetAccount(txtAccount.Text.Trim(), password);
                }
                mSystem.SetActiveDirectoryProperties(properties);
                mProperties = properties;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // A result of None keeps the dialog open after the error is shown.
                DialogResult = DialogResult.None;
                DisplayErrorMessage(Text, ex);
            }
        }

        /// <summary>
        /// Places a label at x 12, three pixels lower so it lines up with the text, and the control
        /// at x 140, 260 wide and stretching with the form. It returns the next row's top, 27
        /// pixels lower; for example, 12 gives 39.
        /// </summary>
        private int AddRow(int top, string label, Control control)
        {
            Label text = new Label();
            text.AutoSize = true;
            text.Text = label;
            text.Location = new Point(12, top + 3);
            control.Location = new Point(140, top);
            control.Size = new Size(260, 20);
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(text);
            Controls.Add(control);
            return top + 27;
        }

        /// <summary>
        /// The rows stack from the top: text rows at 12 and 39, check boxes at 66, 90 and 114,
        /// account at 144 and password at 171, leaving top at 198. The buttons then sit at 206 and
        /// the client height is 241. Both account boxes feed account_TextChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDomainController = new TextBox() { Name = "txtDomainController", TabIndex = 0 };
            this.txtUserFolder = new TextBox() { Name = "txtUserFolder", TabIndex = 1 };
            this.chkUseGlobalCatalog = new CheckBox() { Name = "chkUseGlobalCatalog", Text = "Use global catalog", AutoSize = true, TabIndex = 2 };
            this.chkReturnAllPersons = new CheckBox() { Name = "chkReturnAllPersons", Text = "Return all persons", AutoSize = true, TabIndex = 3 };
            this.chkImpersonateUser = new CheckBox() { Name = "chkImpersonateUser", Text = "Impersonate user", AutoSize = true, TabIndex = 4 };
            this.txtAccount = new TextBox() { Name = "txtAccount", TabIndex = 5 };
            this.txtPassword = new TextBox() { Name = "txtPassword", UseSystemPasswordChar = true, TabIndex = 6 };
            this.btnOK = new Button() { Name = "btnOK", Text = "OK", TabIndex = 7, Size = new Size(75, 23) };
            this.btnCancel = new Button() { Name = "btnCancel", Text = "Cancel", TabIndex = 8, Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.SuspendLayout();

            int top = 12;
            top = AddRow(top, "Domain controller:", txtDomainController);
            top = AddRow(top, "User folder:", txtUserFolder);
            chkUseGlobalCatalog.Location = new Point(140, top);
            Controls.Add(chkUseGlobalCatalog);
            top += 24;
            chkReturnAllPersons.Location = new Point(140, top);
            Controls.Add(chkReturnAllPersons);
            top += 24;
            chkImpersonateUser.Location = new Point(140, top);
            Controls.Add(chkImpersonateUser);
            top += 30;
            top = AddRow(top, "Account:", txtAccount);
            top = AddRow(top, "Password:", txtPassword);
            txtAccount.TextChanged += new EventHandler(account_TextChanged);
            txtPassword.TextChanged += new EventHandler(account_TextChanged);

            btnOK.Location = new Point(244, top + 8);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Location = new Point(325, top + 8);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);

            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(412, top + 43);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ActiveDirectoryDialog";
            this.Text = "Active Directory";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
