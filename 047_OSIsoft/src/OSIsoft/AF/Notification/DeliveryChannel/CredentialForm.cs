/*
 * Dialog for choosing Windows, Basic or Anonymous authentication for a contact. For Basic, it
 * sends the typed user name and password to the service through the client contract.
 * SetAuthenticationOption sets the starting radio button and which panels are visible, and
 * OptionsCheckedChanged updates them as the user switches. Save closes at once for Windows or
 * Anonymous. For Basic, it disables the UI, sets _busy under _lock and starts two tasks:
 * SaveCredentials calls the service while RunAnimation writes a growing status string until _busy
 * clears. ScrapeUI is invoked without a null check, so it needs to be set before Save is clicked.
 */
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.WCF;
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public partial class CredentialForm : Form
    {
        private IClientToManagerWCFContract _client;
        /// <summary>
        /// True while a Basic save is running. SaveCredentials writes it and RunAnimation reads it,
        /// both under _lock, so the animation loop stops once the save ends.
        /// </summary>
        private bool _busy;
        private object _lock;
        /// <summary>
        /// Mode recorded when a save succeeds. BtnSave_Click and SaveCredentials assign it
        /// directly, without touching the radio buttons as the AuthenticationOption setter does.
        /// </summary>
        private WebServiceAuthenticationMode _authOption;
        /// <summary>
        /// True only when SetAuthenticationOption was given Basic. OptionsCheckedChanged uses it to
        /// bring back the saved-credentials warning when the user returns to Basic.
        /// </summary>
        private bool _isCredWarningVisibleInitially;

        public CredentialForm()
        {
            InitializeComponent();
            this._busy = false;
            this._lock = new object();
            // Default credentials match the Windows radio button, which the designer checks at
            // start.
            this.ServiceCredentials = CredentialCache.DefaultCredentials;
            // Lets focus leave a text box whose Validating was cancelled; ValidateForm still sees
            // the failure through Validate.
            this.AutoValidate = AutoValidate.EnableAllowFocusChange;
        }

        public CredentialForm(IClientToManagerWCFContract client) : this()
        {
            _client = client;
        }

        public ICredentials ServiceCredentials { get; set; }

        /// <summary>
        /// Callback run on the UI thread once a mode is chosen, and for Basic only after the
        /// service accepted the credentials.
        /// </summary>
        public Action ScrapeUI { get; set; }

        public Guid ContactID { get; set; }

        public WebServiceAuthenticationMode AuthenticationOption
        {
            get
            {
                return _authOption;
            }
            set
            {
                // Assigning the three buttons in turn leaves only the matching one checked.
                // Changes to the Basic or Anonymous buttons raise OptionsCheckedChanged.
                _authOption = value;
                rbtnBasic.Checked =  value == WebServiceAuthenticationMode.Basic;
                rbtnAnonymous.Checked = value == WebServiceAuthenticationMode.Anonymous;
                rbtnWindows.Checked = value == WebServiceAuthenticationMode.Windows;
            }
        }

        /// <summary>
        /// Stores the contact and client for a later Basic save. Any option other than Basic or
        /// Anonymous is treated as Windows. Unlike the AuthenticationOption setter, this does not
        /// set _authOption.
        /// </summary>
        public void SetAuthenticationOption(WebServiceAuthenticationMode option, Guid contactID, IClientToManagerWCFContract client)
        {
            ContactID = contactID;
            _client = client;
            if (option == WebServiceAuthenticationMode.Basic)
            {
                rbtnBasic.Checked = true;
                // The chained assignment shows the warning row and its parts, and records that the
                // warning belongs to this showing.
                tblSavedWarning.Visible = txtCredentialsSavedWarning.Visible = warnIcon.Visible = _isCredWarningVisibleInitially = true;
                authDescription.Text = UIResources.N_BasicAuthDescription;
            }
            else if (option == WebServiceAuthenticationMode.Anonymous)
            {
                rbtnAnonymous.Checked = true;
                tblSavedWarning.Visible = txtCredentialsSavedWarning.Visible = warnIcon.Visible = _isCredWarningVisibleInitially = false;
                pictureBox1.Visible = false;
                tblLayoutCredentials.Visible = false;
                authDescription.Text = UIResources.N_AnonymousAuthDescription;
            }
            else
            {
                rbtnWindows.Checked = true;
                tblSavedWarning.Visible = txtCredentialsSavedWarning.Visible = warnIcon.Visible = _isCredWarningVisibleInitially = false;
                pictureBox1.Visible = false;
                tblLayoutCredentials.Visible = false;
                authDescription.Text = UIResources.N_WindowsAuthDescription;
            }
        }

        /// <summary>
        /// Validating handler for both text boxes; it reports errors only while Basic is checked. A
        /// blank or whitespace-only user name fails, but a password fails only when empty, so "   "
        /// is accepted. SetError with null clears an earlier message.
        /// </summary>
        private void ValidateInputText(object sender, CancelEventArgs e)
        {
            // This can only trigger on TextBox
            var txtInput = sender as TextBox;
            if (txtInput != null)
            {
                string errorMsg = null;
                if (rbtnBasic.Checked)
                {
                    if(txtInput == txtUserName && string.IsNullOrWhiteSpace(txtInput.Text))
                    {
                       errorMsg = UIResources.N_InvalidUserName;
                       e.Cancel = true;
                    }
                    else if (txtInput == txtPassword && string.IsNullOrEmpty(txtInput.Text))
                    {
                        errorMsg = UIResources.N_InvalidPassword;
                        e.Cancel = true;
                    }
                }
                CredentialErrorProvider.SetError(txtInput, errorMsg);
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // Clears the status left by an earlier failed save.
            txtBoxStatus.Text = null;
            // Perform Validation
            if (ValidateForm())
            {
                // Windows and Anonymous need no service call: ServiceCredentials becomes null for
                // Anonymous and the default credentials for Windows, then the form closes.
                if (rbtnAnonymous.Checked)
                {
                    _authOption = WebServiceAuthenticationMode.Anonymous;
                    ScrapeUI();
                    ServiceCredentials = null;
                    Invoke(new Action(Close));
                }
                else if(rbtnWindows.Checked)
                {
                    _authOption = WebServiceAuthenticationMode.Windows;
                    ScrapeUI();
                    ServiceCredentials = CredentialCache.DefaultCredentials;
                    Invoke(new Action(Close));
                }
                else
                {
                    // Disabling the UI blocks a second save. _busy is set before either task
                    // starts, so RunAnimation's first check sees it.
                    DisableUI();
                    lock (_lock)
                    {
                        _busy = true;
                    }
                    Task.Run(() => SaveCredentials());
                    Task.Run(() => RunAnimation());
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so every control access goes through Invoke. A failed
        /// response is thrown so the catch builds one message: an error text "X" ends up shown as
        /// E_UnableToSaveCredentials followed by "X".
        /// </summary>
        private void SaveCredentials()
        {
            string errMsg = string.Empty;
            try
            { 
                Invoke(new Action(() =>
                {
                    ServiceCredentials = new NetworkCredential(txtUserName.Text, txtPassword.Text);
                }));
                var cred = ServiceCredentials as NetworkCredential;
                var response = _client.SetCredential(ContactID.ToString(), cred.UserName, cred.Password);
                if (!response.Success)
                {
                    errMsg = response.ErrorMessage;
                    throw new Exception(errMsg);
                }
                _authOption = WebServiceAuthenticationMode.Basic;
                Invoke(ScrapeUI);
            }
            catch (Exception e)         
            {
                errMsg = UIResources.E_UnableToSaveCredentials + e.Message;
            }
            finally
            {
                // _busy is cleared under the lock before the status is written, so no later
                // animation tick can overwrite the error message.
                lock (_lock)
                {
                    _busy = false;
                }
                // EnableUI empties the password box, so after a failure the password must be typed
                // again.
                Invoke(new Action(EnableUI));
                if (!string.IsNullOrEmpty(errMsg))
                {
                    Invoke(new Action<string>(UpdateStatus), errMsg);
                }
                else
                {
                    Invoke(new Action(Close));
                }
            }
        }

        /// <summary>
        /// While _busy holds, writes N_Saving and then appends N_Period every 500 ms until the
        /// string reaches 9 characters, then starts over. The number of periods shown depends on
        /// the length of N_Saving.
        /// </summary>
        private async Task RunAnimation()
        {
            string progresString = UIResources.N_Saving;
            while (true)
            {
                lock (_lock)
                {
                    if (_busy)
                    {
                        Invoke(new Action<string>(UpdateStatus), progresString);
                    }
                    else
                    {
                        break;
                    }
                }
                // Do Some UI Refresh for animation by updating some text in UI
                if (progresString.Length < 9)
                {
                    progresString += UIResources.N_Period;
                }
                else
                {
                    progresString = UIResources.N_Saving;
                }
                // The delay is awaited outside the lock, so SaveCredentials can take the lock
                // between ticks.
                await Task.Delay(500);
            }
        }

        /// <summary>
        /// Windows and Anonymous need no input. For Basic, each text box in the table is focused
        /// and Validate is called. The first failure sets DialogResult to None, keeping the dialog
        /// open, and returns false.
        /// </summary>
        private bool ValidateForm()
        {
            if(rbtnAnonymous.Checked || rbtnWindows.Checked)
            {
                return true;
            }
            foreach (var control in tblLayoutCredentials.Controls)
            {
                var txtInput = control as TextBox;
                if (txtInput != null)
                {
                    txtInput.Focus();
                    if (!Validate())
                    {
                        DialogResult = DialogResult.None;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Every showing starts with an empty status, user name and password.
        /// </summary>
        private void CredentialForm_Load(object sender, EventArgs e)
        {
            txtBoxStatus.Text = null;
            txtUserName.Text = null;
            txtPassword.Text = null;
        }
        /// <summary>
        /// The password is visible only while the mouse button is held on the eye icon;
        /// ObscurePassword masks it again on release.
        /// </summary>
        private void RevealPassword(object sender, MouseEventArgs e)
        {
            txtPassword.UseSystemPasswordChar = false;
        }

        private void ObscurePassword(object sender, MouseEventArgs e)
        {
            txtPassword.UseSystemPasswordChar = true;
        }

        private void UpdateStatus(string msg)
        {
            txtBoxStatus.Text = msg;
        }

        /// <summary>
        /// Besides re-enabling the controls, this clears the password text.
        /// </summary>
        private void EnableUI()
        {
            txtUserName.Enabled = true;
            txtPassword.Enabled = true;
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            txtPassword.Text = null;
            OptionGroupBox.Enabled = true;
        }

        private void DisableUI()
        {
            txtUserName.Enabled = false;
            txtPassword.Enabled = false;
            btnSave.Enabled = false;
            btnCancel.Enabled = false;
            OptionGroupBox.Enabled = false;
        }

        /// <summary>
        /// Switching to Windows or Anonymous clears and hides the credential fields and warning,
        /// discarding any typed values. Switching to Basic shows them again, but brings back the
        /// warning only if _isCredWarningVisibleInitially is set.
        /// </summary>
        private void OptionsCheckedChanged(object sender, EventArgs e)
        {
            if (rbtnAnonymous.Checked || rbtnWindows.Checked)
            {
                if(rbtnAnonymous.Checked)
                {
                    authDescription.Text = UIResources.N_AnonymousAuthDescription;
                }
                else
                {
                    authDescription.Text = UIResources.N_WindowsAuthDescription;
                }
                txtUserName.Text = null;
                txtPassword.Text = null;
                tblLayoutCredentials.Enabled = false;
                tblLayoutCredentials.Visible = false;
                pictureBox1.Visible = false;
                warnIcon.Visible = txtCredentialsSavedWarning.Visible = tblSavedWarning.Visible = false;
            }
            else
            {
                tblLayoutCredentials.Enabled = true;
                tblLayoutCredentials.Visible = true;
                pictureBox1.Visible = true;
                authDescription.Text = UIResources.N_BasicAuthDescription;
                if(_isCredWarningVisibleInitially)
                {
                    warnIcon.Visible = txtCredentialsSavedWarning.Visible = tblSavedWarning.Visible = true;
                }
            }
            ResetValidation();
            txtBoxStatus.Text = null;
        }

        /// <summary>
        /// Clears error icons and re-enables Save. CausesValidation is switched off around Focus so
        /// moving focus to the user name box does not run Validating again and re-raise the errors
        /// just cleared.
        /// </summary>
        private void ResetValidation()
        {
            btnSave.Enabled = true;
            CredentialErrorProvider.SetError(txtUserName, null);
            CredentialErrorProvider.SetError(txtPassword, null);
            txtPassword.CausesValidation = false;
            txtUserName.CausesValidation = false;
            txtUserName.Focus();
            txtPassword.CausesValidation = true;
            txtUserName.CausesValidation = true;
        }

        /// <summary>
        /// Hides the caret in the read-only status box whenever its text changes.
        /// </summary>
        private void HideCursor(object sender, EventArgs e)
        {
            // Mono's Windows Forms has no user32 caret functions; the status box then keeps its caret.
            try { NativeMethods.HideCaret(txtBoxStatus.Handle); } catch (EntryPointNotFoundException) { }
        }

        /// <summary>
        /// Same as the EventArgs overload, for mouse down and up on the status box.
        /// </summary>
        private void HideCursor(object sender, MouseEventArgs e)
        {
            try { NativeMethods.HideCaret(txtBoxStatus.Handle); } catch (EntryPointNotFoundException) { }
        }

        /// <summary>
        /// Clears errors and status so they do not carry over if the same instance is shown again.
        /// </summary>
        private void CredentialForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ResetValidation();
            txtBoxStatus.Text = null;
        }
    }
}
