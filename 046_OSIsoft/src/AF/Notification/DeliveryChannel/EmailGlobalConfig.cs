/*
 * Loads the SMTP settings from the configuration provider into the form's controls, lets the user
 * edit them, writes them back when OK is pressed, and sends test emails through the WCF client
 * using the values currently on the form. The constructor fixes the order: controls are built, the
 * dependencies are stored, `ReadOnly` is set, and only then does `LoadUI` fill and lock the
 * controls. The same provider serves reads, saves and the authentication-method lookups behind the
 * SSL warning icons. The last recipient confirmed for a test is kept in a field for the lifetime
 * of the form.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AN.UI;
using System.Diagnostics;
using System.Windows.Interop;
using OSIsoft.PINotifications.Client;
using OSIsoft.AF;
using OSIsoft.PINotifications.WCF;
using NLog;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public partial class EmailGlobalConfig : Form
    {
        /// <summary>
        /// Both timeouts are in seconds: 10 seconds to send, 600 seconds (ten minutes) before
        /// failing back to the primary server.
        /// </summary>
        private const double DefaultSendTimeout = 10.0;
        private const double DefaultBackupFailBackTime = 600.0;
        private const int DefaultPrimaryPort = 25;
        private const int DefaultBackupPort = 25;
        private const bool DefaultEnableSSL = false;

        private readonly IConfigurationProvider _configProvider;
        private readonly IDialogHelper _dialogHelper;
        private readonly IClientToManagerWCFContract _wcfClient;
        /// <summary>
        /// Stays empty until a test is confirmed; after that it replaces the current user's address
        /// as the default recipient for later tests.
        /// </summary>
        private string _savedToEmailAddress = String.Empty;

        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Builds the concrete provider and WCF client from the plug-in, so both use the same PI
        /// system.
        /// </summary>
        public EmailGlobalConfig(AFPlugIn plugin, bool readOnly)
            : this(new EmailConfigurationProvider(plugin.PISystem), new EmailDialogHelper(), 
            new PINotificationsWCFClient(new PINotificationsConfigurationStore(plugin.PISystem)), readOnly)
        {

        }

        /// <summary>
        /// Dependencies are injected, so the form can run against substitutes for the provider, the
        /// dialogs and the service.
        /// </summary>
        public EmailGlobalConfig(IConfigurationProvider configProvider, IDialogHelper dialogHelper, IClientToManagerWCFContract wcfClient, bool readOnly)
        {
            InitializeComponent();

            _configProvider = configProvider;
            _dialogHelper = dialogHelper;
            _wcfClient = wcfClient;
            // The owner is set before `LoadUI`, because a load error is shown through this helper.
            _dialogHelper.SetOwner(this);
            // Must be set before `LoadUI`, which reads it to lock the controls and to skip the SSL
            // warnings.
            this.ReadOnly = readOnly;
            UpdateSMTPTestButtons();
            LoadUI();
        }

        /// <summary>
        /// Only the constructor calls `LoadUI`, so setting this afterwards does not relock the
        /// controls. It still affects the OK handler and the security windows opened later.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Each typed value is parsed in its own try, so one bad stored value falls back to its
        /// default without affecting the others. For example, a stored port of "abc" makes
        /// `Convert.ToDecimal` throw and the port shows 25. A port outside the control's range,
        /// such as 60000 against the maximum of 49151, makes the `Value` setter throw and also
        /// falls back to 25.
        /// </summary>
        private void LoadUI()
        {
            try
            {
                using (CursorHelper.WaitCursor())
                {
                    // If the loaded text differs from the current text, `TextChanged` fires and
                    // re-runs `UpdateSMTPTestButtons`, so the test buttons match the loaded
                    // servers.
                    txtSMTPServer.Text = _configProvider.GetConfigurationParameter("SMTPServer", string.Empty);
                    try
                    {
                        numPrimaryPort.Value = Convert.ToDecimal(_configProvider.GetConfigurationParameter("SMTPServerPort", DefaultPrimaryPort.ToString()));
                    }
                    catch
                    {
                        numPrimaryPort.Value = DefaultPrimaryPort;
                    }

                    txtBackupSMTPServer.Text = _configProvider.GetConfigurationParameter("BackupSMTPServer", string.Empty);
                    try
                    {
                        numBackupPort.Value = Convert.ToDecimal(_configProvider.GetConfigurationParameter("BackupSMTPServerPort", DefaultBackupPort.ToString()));
                    }
                    catch
                    {
                        numBackupPort.Value = DefaultBackupPort;
                    }

                    txtSenderEmail.Text = _configProvider.GetConfigurationParameter("SenderEmail", string.Empty);
                    try
                    {
                        // Unlike SSL, this option defaults to checked when it is missing or cannot
                        // be parsed.
                        chkAllowFrom.Checked = Convert.ToBoolean(_configProvider.GetConfigurationParameter("AllowFrom", bool.TrueString));
                    }
                    catch
                    {
                        chkAllowFrom.Checked = true;
                    }
                    try
                    {
                        chkSMTPEnableSSL.Checked = Convert.ToBoolean(_configProvider.GetConfigurationParameter("SMTPServerEnableSsl", DefaultEnableSSL.ToString()));
                    }
                    catch
                    {
                        chkSMTPEnableSSL.Checked = DefaultEnableSSL;
                    }
                    try
                    {
                        chkBackupSMTPEnableSSL.Checked = Convert.ToBoolean(_configProvider.GetConfigurationParameter("BackupSMTPServerEnableSsl", DefaultEnableSSL.ToString()));
                    }
                    catch
                    {
                        chkBackupSMTPEnableSSL.Checked = DefaultEnableSSL;
                    }

                    // When the loaded SSL value is true it already raised `CheckedChanged`, which
                    // hid the icon. These calls set the icons for every other case.
                    if (!ReadOnly)
                    {
                        WarnSMTPSSLChkbox();
                        WarnSMTPBackupSSLChkbox();
                    }

                    try
                    {
                        var value = _configProvider.GetConfigurationParameter("SMTPSendTimeout", DefaultSendTimeout.ToString());
                        // An empty stored value skips the assignment. The control then keeps the
                        // designer's zero rather than the default, and pressing OK will refuse to
                        // save that zero.
                        if (!string.IsNullOrEmpty(value))
                        {
                            // The stored number is read as seconds, so "600" becomes 00:10:00.
                            tscSendTimeout.Value = TimeSpan.FromSeconds(Convert.ToDouble(value));
                        }
                    }
                    catch
                    {
                        tscSendTimeout.Value = TimeSpan.FromSeconds(DefaultSendTimeout);
                    }

                    try
                    {
                        var value = _configProvider.GetConfigurationParameter("SMTPBackupFailBackTime", DefaultBackupFailBackTime.ToString());
                        if (!string.IsNullOrEmpty(value))
                        {
                            tscBackupFailBackTime.Value = TimeSpan.FromSeconds(Convert.ToDouble(value));
                        }
                    }
                    catch
                    {
                        tscBackupFailBackTime.Value = TimeSpan.FromSeconds(DefaultBackupFailBackTime);
                    }
                }


                // In read-only mode the fields and checkboxes are locked and OK is disabled, so
                // nothing can be saved from this form.
                txtSMTPServer.ReadOnly = ReadOnly;
                txtBackupSMTPServer.ReadOnly = ReadOnly;
                txtSenderEmail.ReadOnly = ReadOnly;
                tscSendTimeout.ReadOnly = ReadOnly;
                tscBackupFailBackTime.ReadOnly = ReadOnly;
                chkAllowFrom.Enabled = !ReadOnly;
                chkSMTPEnableSSL.Enabled = !ReadOnly;
                chkBackupSMTPEnableSSL.Enabled = !ReadOnly;
                numBackupPort.Enabled = !ReadOnly;
                numPrimaryPort.Enabled = !ReadOnly;
                btnOK.Enabled = !ReadOnly;
            }
            catch (Exception ex)
            {
                _Logger.Error(ex, "Error loading UI");
                _dialogHelper.DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// A server made only of spaces still counts as non-empty and enables its test button.
        /// </summary>
        private void UpdateSMTPTestButtons()
        {
            btnTestPrimary.Enabled = !string.IsNullOrEmpty(txtSMTPServer.Text);
            btnTestBackup.Enabled = !string.IsNullOrEmpty(txtBackupSMTPServer.Text);
        }

        /// <summary>
        /// Each setting is saved as soon as it is read, one call at a time. Ports are saved as
        /// decimal text, for example "25", and timeouts as total seconds, for example "90".
        /// </summary>
        private void BtnOK_Click(object sender, EventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }

            using (CursorHelper.WaitCursor())
            {
                _configProvider.SaveConfigurationSetting("SMTPServer", txtSMTPServer.Text.Trim());
                _configProvider.SaveConfigurationSetting("SMTPServerPort", numPrimaryPort.Value.ToString());

                _configProvider.SaveConfigurationSetting("BackupSMTPServer", txtBackupSMTPServer.Text.Trim());
                _configProvider.SaveConfigurationSetting("BackupSMTPServerPort", numBackupPort.Value.ToString());

                _configProvider.SaveConfigurationSetting("SenderEmail", txtSenderEmail.Text.Trim());
                _configProvider.SaveConfigurationSetting("AllowFrom", chkAllowFrom.Checked.ToString());
                _configProvider.SaveConfigurationSetting("SMTPServerEnableSsl", chkSMTPEnableSSL.Checked.ToString());
                _configProvider.SaveConfigurationSetting("BackupSMTPServerEnableSsl", chkBackupSMTPEnableSSL.Checked.ToString());

                // A timeout under one second, for example 0.5 s, is not saved, so the stored value
                // stays as it was. Only an info message is shown, and the form still closes with
                // OK.
                if (tscSendTimeout.Value.TotalSeconds < 1)
                {
                    _dialogHelper.ShowInfoMessage(null, null, UIResources.E_TimeoutTooShort);
                }
                else
                {
                    _configProvider.SaveConfigurationSetting("SMTPSendTimeout", tscSendTimeout.Value.TotalSeconds.ToString());
                }

                if (tscBackupFailBackTime.Value.TotalSeconds < 1)
                {
                    _dialogHelper.ShowInfoMessage(null, null, UIResources.E_TimeoutTooShort);
                }
                else
                {
                    _configProvider.SaveConfigurationSetting("SMTPBackupFailBackTime", tscBackupFailBackTime.Value.TotalSeconds.ToString());
                }

                // `btnOK` has no `DialogResult` of its own, so this assignment is what closes the
                // modal form.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Handles both test buttons. It uses the unsaved values on the form, so a server can be
        /// tested before OK is pressed. Cancelling the address dialog does nothing.
        /// </summary>
        private void BtnTest_Click(object sender, EventArgs e)
        {
            var defaultToAddress = String.IsNullOrEmpty(_savedToEmailAddress) ? _configProvider.GetCurrentUserEmail() : _savedToEmailAddress;
            var result = _dialogHelper.ShowAddressDialog(defaultToAddress);

            if (result.Ok)
            {
                var toAddress = result.ParameterValue.Trim();
                _savedToEmailAddress = toAddress;
                var fromAddress = txtSenderEmail.Text.Trim();

                // The cursor is set by hand and restored in `finally`, so it comes back even when
                // the service call throws.
                var storedCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    string server;
                    string serverPort;
                    string subject;
                    string heading;
                    var smtpSsl = false;
                    SmtpHost host;
                    // Any sender other than the primary button takes the backup branch.
                    if (sender == btnTestPrimary)
                    {
                        server = txtSMTPServer.Text.Trim();
                        serverPort = numPrimaryPort.Value.ToString();
                        subject = UIResources.N_PrimaryTestEmailSubject;
                        heading = UIResources.N_FromPrimaryServer;
                        host = SmtpHost.Primary;
                        smtpSsl = chkSMTPEnableSSL.Checked;
                    }
                    else
                    {
                        server = txtBackupSMTPServer.Text.Trim();
                        serverPort = numBackupPort.Value.ToString();
                        subject = UIResources.N_BackupTestEmailSubject;
                        heading = UIResources.N_FromBackupServer;
                        host = SmtpHost.Backup;
                        smtpSsl = chkBackupSMTPEnableSSL.Checked;
                    }

                    var testConfig = Email.GetTestConfigString(null, server, fromAddress, toAddress, subject, serverPort, smtpSsl, host);
                    var request = new TestDeliveryChannelRequest { ConfigString = testConfig};
                    var response = _wcfClient.TestDeliveryChannel("Email", request);
                    if (response.IsSuccessful)
                    {
                        _dialogHelper.ShowInfoMessage(UIResources.N_SentSuccessfully, null, UIResources.N_TestSuccessful);
                    }
                    else
                    {
                        var error = response.Error;
                        // The server heading goes in front of the service's error text, so the
                        // message shows which server failed.
                        _dialogHelper.DisplayErrorMessage(heading + error);

                    }
                }
                catch (Exception ex)
                {
                    _Logger.Error(ex, "Error testing email delivery channel");
                    _dialogHelper.DisplayErrorMessage(ex);
                }
                finally
                {
                    Cursor.Current = storedCursor;
                }
            }
        }

        private void TxtSMTPServer_TextChanged(object sender, EventArgs e)
        {
            UpdateSMTPTestButtons();
        }

        /// <summary>
        /// Opens a WPF window, owned through its native handle by the process's main window.
        /// Afterwards the warning is checked again, because it re-reads the stored authentication
        /// method, which may have changed.
        /// </summary>
        private void LnkPrimarySecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var vm = new EmailGlobalConfigSecurityWindowViewModel(_wcfClient, _configProvider, SmtpHost.Primary, ReadOnly);
            var win = new EmailGlobalConfigSecurityWindow { DataContext = vm, Title = UIResources.N_PrimarySMTPAuthOptions };
            WindowInteropHelper wih = new WindowInteropHelper(win);
            wih.Owner = Process.GetCurrentProcess().MainWindowHandle;
            win.ShowDialog();
            WarnSMTPSSLChkbox();
        }

        /// <summary>
        /// Same as the primary link, for the backup server's settings and warning icon.
        /// </summary>
        private void LnkBackupSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var vm = new EmailGlobalConfigSecurityWindowViewModel(_wcfClient, _configProvider, SmtpHost.Backup, ReadOnly);
            var win = new EmailGlobalConfigSecurityWindow { DataContext = vm, Title = UIResources.N_BackupSMTPAuthOptions };
            WindowInteropHelper wih = new WindowInteropHelper(win);
            wih.Owner = Process.GetCurrentProcess().MainWindowHandle;
            win.ShowDialog();

            WarnSMTPBackupSSLChkbox();
        }

        private void SMTPSSL_CheckedChanged(object sender, EventArgs e)
        {
            WarnSMTPSSLChkbox();
        }

        private void SMTPBackupSSL_CheckedChanged(object sender, EventArgs e)
        {
            WarnSMTPBackupSSLChkbox();
        }

        /// <summary>
        /// Shows the warning only when the stored method is exactly "Basic" (an ordinal,
        /// case-sensitive match) and SSL is unchecked. A missing setting reads as "Windows" and
        /// hides the icon. The SSL state comes from the checkbox, while the method comes from
        /// storage.
        /// </summary>
        private void WarnSMTPSSLChkbox()
        {
            if (string.Equals(_configProvider.GetConfigurationParameter("SMTPServerAuthMethod", "Windows"), AuthenticationMode.Basic.ToString())
                && !chkSMTPEnableSSL.Checked)
            {
                toolTip1.SetToolTip(smtpSSLWarnPic, UIResources.E_SSLShouldEnableIfBasicAuth);
                smtpSSLWarnPic.Visible = true;
            }
            else
            {
                smtpSSLWarnPic.Visible = false;
            }
        }

        private void WarnSMTPBackupSSLChkbox()
        {
            if (string.Equals(_configProvider.GetConfigurationParameter("BackupSMTPServerAuthMethod", "Windows"), AuthenticationMode.Basic.ToString())
                && !chkBackupSMTPEnableSSL.Checked)
            {
                toolTip1.SetToolTip(backupSMTPSSLWarnPic, UIResources.E_SSLShouldEnableIfBasicAuth);
                backupSMTPSSLWarnPic.Visible = true;
            }
            else
            {
                backupSMTPSSLWarnPic.Visible = false;
            }
        }

        /// <summary>
        /// Sizes the form to fit the table, using the same gap on both sides plus the button row.
        /// For example, a table 500 wide with margins of 3 and 3 at X 12 gives 500 + 6 + 24 = 530.
        /// That size then becomes the minimum.
        /// </summary>
        private void EmailGlobalConfig_Load(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                Width = tlpAll.Width + tlpAll.Margin.Left + tlpAll.Margin.Right + tlpAll.Location.X * 2;
                Height = tlpAll.Height + tlpAll.Margin.Top + tlpAll.Margin.Bottom + tlpAll.Location.Y * 2 + tlpButtons.Height + tlpButtons.Margin.Top + tlpButtons.Margin.Bottom;
                MinimumSize = new System.Drawing.Size(Width, Height);

                // This runs only after the minimum is fixed. Column 1, which holds the server and
                // sender fields, then takes the extra width when the form is widened.
                // Column styles would come from the form's resources (tlpAll.LayoutSettings), which Mono's
                // Windows Forms cannot apply, so the resources hold none; the columns then size themselves.
                if (tlpAll.ColumnStyles.Count > 1)
                {
                    tlpAll.ColumnStyles[1].SizeType = SizeType.Percent;
                    tlpAll.ColumnStyles[1].Width = 100;
                }
                // The anchor is set after sizing, so the widths set above do not also stretch the
                // table. From here on it widens with the form but keeps its height.
                tlpAll.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            }
        }
    }
}
