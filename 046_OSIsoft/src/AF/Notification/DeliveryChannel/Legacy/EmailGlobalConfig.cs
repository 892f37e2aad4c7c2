/*
 * Presents a dialog that loads the e-mail delivery channel's global SMTP settings through
 * EmailHelper into its controls and, when OK is pressed, writes them back one name/value pair at a
 * time through ANConfigurationManager. The settings are the primary and backup server and port,
 * the sender address, the allow-from flag, the send timeout and the fail-back time. The
 * constructor builds the controls, stores the plug-in and the read-only flag, and then calls
 * LoadUI, which needs ReadOnly already set. Save failures are collected in _saveError so that the
 * OK handler can report them instead of closing. Both test buttons share one handler that sends a
 * trial message through the server chosen by the clicked button.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UI;
using OSIsoft.AN;
using OSIsoft.AN.Constant;
using OSIsoft.AN.Notification;
using OSIsoft.AN.UI;

namespace OSIsoft.AF.Notification.DeliveryChannel.Legacy
{
    /// <summary>
    ///     Form for configuring the E-Mail Device plugin at the global configuration level.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Legacy UI code.")]
    public class EmailGlobalConfig : Form
    {
        /// <summary>
        /// Supplies the PISystem used for loading, saving, reloading and looking up the current
        /// user, and the UniqueID passed to the test call.
        /// </summary>
        private OSIsoft.AF.AFPlugIn _plugin;
        /// <summary>
        /// Send timeout in seconds. It is the default when no value is stored, and the fallback
        /// shown when the stored text cannot be converted; a successful load overwrites it.
        /// </summary>
        private double _sendTimeout = 10;
        /// <summary>
        /// Fail-back time in seconds (600 by default), handled the same way as _sendTimeout.
        /// </summary>
        private double _backupFailBackTime = 600;
        /// <summary>
        /// Last address confirmed in the test dialog. It prefills the next test while this form
        /// lives; it stays empty until the first confirmed test.
        /// </summary>
        private string _savedToEmailAddress = string.Empty;
        /// <summary>
        /// Primary port shown when the stored port text cannot be converted or does not fit the
        /// spin box.
        /// </summary>
        private decimal _primaryPort = 25;
        /// <summary>
        /// Backup port shown when loading the stored backup port fails.
        /// </summary>
        private decimal _backupPort = 25;
        /// <summary>
        /// First exception from SaveConfigurationSetting during one OK press. It is reset to null
        /// before the saves and checked after all of them.
        /// </summary>
        private Exception _saveError;

        private System.ComponentModel.IContainer components;
        private Label lblSMTPServer;
        private Label lblBackupSMTPServer;
        private Label lblSMTPSendTimeout;
        private Label lblSMTPBackupFailBackTime;
        private Label lblSenderEmail;
        private Button btnCancel;
        private Button btnOK;
        private ToolTip toolTip1;
        private TableLayoutPanel tlpAll;
        private TimeSpanControl tscSendTimeout;
        private CheckBox chkAllowFrom;
        private TextBox txtSMTPServer;
        private TextBox txtSenderEmail;
        private TextBox txtBackupSMTPServer;
        private TimeSpanControl tscBackupFailBackTime;
        private Button btnTestPrimary;
        private Button btnTestBackup;
        private TableLayoutPanel tlpButtons;
        private NumericUpDown numBackupPort;
        private Label lblPort;
        private Label lblSecondaryPort;
        private NumericUpDown numPrimaryPort;
        private Panel pnlNote;
        private Label lblNote;

        /// <summary>
        ///     Instantiate the form, setting its fields.
        /// </summary>
        /// <param name="plugin">The instance of the E-Mail plugin.</param>
        /// <param name="readOnly">Whether or not the form should be read-only.</param>
        public EmailGlobalConfig(OSIsoft.AF.AFPlugIn plugin, bool readOnly)
        {
            // Must run first, because every later call reads or writes the controls it creates.
            InitializeComponent();

            _plugin = plugin;
            // Set before LoadUI, which reads ReadOnly to lock the controls.
            this.ReadOnly = readOnly;

            // LoadUI sets the server text boxes, and their TextChanged handler calls this again,
            // so the buttons end up matching the loaded text.
            this.UpdateSMTPTestButtons();
            this.LoadUI();
        }

        /// <summary>
        /// Whether or not the form should be rendered as read-only.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Returns the setting name for the primary port. If reading EmailParameters.SMTPServerPort
        /// throws MissingMethodException, the literal name is returned, so loading and saving still
        /// have a key.
        /// </summary>
        private static string GetSMTPServerPortString()
        {
            try
            {
                return EmailParameters.SMTPServerPort;
            }
            catch (MissingMethodException)
            {
                return "SMTPServerPort";
            }
        }

        /// <summary>
        /// Same fallback as GetSMTPServerPortString, for the backup port key.
        /// </summary>
        private static string GetBackupSMTPServerPortString()
        {
            try
            {
                return EmailParameters.BackupSMTPServerPort;
            }
            catch (MissingMethodException)
            {
                return "BackupSMTPServerPort";
            }
        }

        /// <summary>
        /// Does nothing in read-only mode. Otherwise it saves every field in turn; a failing save
        /// does not stop the later ones.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!this.ReadOnly)
            {
                using (new ANWaitCursorHelper())
                {
                    _saveError = null;
                    SaveConfigurationSetting(EmailParameters.SMTPServer, txtSMTPServer.Text.Trim());
                    // The spin box value is saved as its decimal text, for example 587 becomes
                    // "587".
                    SaveConfigurationSetting(GetSMTPServerPortString(), numPrimaryPort.Value.ToString());
                    SaveConfigurationSetting(EmailParameters.BackupSMTPServer, txtBackupSMTPServer.Text.Trim());
                    SaveConfigurationSetting(GetBackupSMTPServerPortString(), numBackupPort.Value.ToString());
                    SaveConfigurationSetting(EmailParameters.SenderEmail, txtSenderEmail.Text.Trim());
                    SaveConfigurationSetting(EmailParameters.AllowFrom, chkAllowFrom.Checked.ToString());
                    // A timeout under one second, such as 0.5 s, is not written. The stored value
                    // stays as it was and an info message is shown, yet the dialog still closes
                    // with OK if no save threw.
                    if (tscSendTimeout.Value.TotalSeconds < 1)
                    {
                        DrawingHelper.ShowInfoMessage(this, null, null, UIResources.E_TimeoutTooShort);
                    }
                    else
                    {
                        // Stored as seconds, for example 1 minute 30 seconds is saved as "90".
                        SaveConfigurationSetting(EmailParameters.SMTPSendTimeout, tscSendTimeout.Value.TotalSeconds.ToString());
                    }

                    if (tscBackupFailBackTime.Value.TotalSeconds < 1)
                    {
                        DrawingHelper.ShowInfoMessage(this, null, null, UIResources.E_TimeoutTooShort);
                    }
                    else
                    {
                        SaveConfigurationSetting(EmailParameters.SMTPBackupFailBackTime, tscBackupFailBackTime.Value.TotalSeconds.ToString());
                    }

                    // Reloads EmailHelper's configuration from the PISystem after the writes,
                    // whether or not every save succeeded.
                    EmailHelper.Instance.LoadConfigurationFromPISystem(_plugin.PISystem);
                    // Only a save exception keeps the dialog open; without DialogResult set to OK
                    // the form stays shown.
                    if (_saveError != null)
                    {
                        DrawingHelper.DisplayErrorMessage(this, null, null, _saveError);
                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Legacy UI code.")]
        private void btnTest_Click(object sender, EventArgs e)
        {
            // The dialog asks for the recipient address; its OK button is relabelled as the test
            // action.
            using (SingleParameterDialog test = new SingleParameterDialog(UIResources.N_EnterTestEmail, UIResources.N_Test))
            {
                // On the first test the current user's contact e-mail is used as the prefill, or
                // empty text when there is no contact.
                if (string.IsNullOrEmpty(_savedToEmailAddress))
                {
                    AFContact currentUser = AFContact.GetCurrentUser(_plugin.PISystem);
                    test.ParameterText = currentUser != null ? currentUser.EMail : string.Empty;
                }
                else
                {
                    test.ParameterText = _savedToEmailAddress;
                }

                test.OkButtonText = UIResources.N_Test;
                if (test.ShowDialog(this) == DialogResult.OK)
                {
                    string toAddress = test.ParameterText.Trim();
                    // The address is remembered even if the test then fails.
                    _savedToEmailAddress = toAddress;

                    string fromAddress = txtSenderEmail.Text.Trim();

                    // The previous cursor is restored in the finally block, whatever the outcome.
                    Cursor cursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        string errorMessage = string.Empty;
                        string server = string.Empty;
                        string port = "0";
                        string subject = string.Empty;
                        string successMessage = string.Empty;

                        // The clicked button picks the server, port, subject and message prefix;
                        // any sender other than btnTestPrimary takes the backup values.
                        if ((Button)sender == btnTestPrimary)
                        {
                            server = txtSMTPServer.Text.Trim();
                            port = numPrimaryPort.Value.ToString();
                            subject = UIResources.N_PrimaryTestEmailSubject;
                            successMessage = UIResources.N_FromPrimaryServer;
                        }
                        else
                        {
                            server = txtBackupSMTPServer.Text.Trim();
                            port = numBackupPort.Value.ToString();
                            subject = UIResources.N_BackupTestEmailSubject;
                            successMessage = UIResources.N_FromBackupServer;
                        }

                        // Tests the values currently in the controls rather than the stored
                        // settings, so a server can be tried before OK. errorMessage is passed by
                        // ref and shown when the call returns false.
                        if (ANNotification.TestDeliveryChannel(_plugin.PISystem, new Guid(_plugin.UniqueID),
                                                               Email.GetTestConfigString(null, server, fromAddress, toAddress, subject, port), ref errorMessage))
                        {
                            DrawingHelper.ShowInfoMessage(this, UIResources.N_SentSuccessfully, null, UIResources.N_TestSuccessful);
                        }
                        else
                        {
                            // The message shown is the server-specific prefix followed by the
                            // returned error text.
                            DrawingHelper.DisplayErrorMessage(this, null, null, successMessage + errorMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from building or sending the test is traced and shown
                        // instead of propagating out of the click handler.
                        AFTrace.TraceEvent(ex);
                        DrawingHelper.DisplayErrorMessage(this, null, null, ex);
                    }
                    finally
                    {
                        Cursor.Current = cursor;
                    }
                }
            }
        }

        /// <summary>
        /// Wired to both server text boxes, so editing either one re-evaluates both test buttons.
        /// </summary>
        private void txtSMTPServer_TextChanged(object sender, EventArgs e)
        {
            UpdateSMTPTestButtons();
        }

        /// <summary>
        /// Each stored value has its own try block, so one bad value falls back to its default
        /// without stopping the others. The outer catch traces and shows failures from Initialize
        /// or from the read-only step.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Legacy UI code.")]
        private void LoadUI()
        {
            try
            {
                EmailHelper emailHelper = EmailHelper.Instance;
                using (new ANWaitCursorHelper())
                {
                    emailHelper.Initialize(_plugin.PISystem);
                    txtSMTPServer.Text = emailHelper.GetConfigurationParameter(EmailParameters.SMTPServer, string.Empty);
                    try
                    {
                        // Unconvertible text such as "abc" makes Convert throw. A number above the
                        // spin box maximum makes the Value setter throw. In both cases 25 is
                        // shown.
                        numPrimaryPort.Value = Convert.ToDecimal(emailHelper.GetConfigurationParameter(GetSMTPServerPortString(), _primaryPort.ToString()));
                    }
                    catch
                    {
                        numPrimaryPort.Value = _primaryPort;
                    }
                    txtBackupSMTPServer.Text = emailHelper.GetConfigurationParameter(EmailParameters.BackupSMTPServer, string.Empty);
                    try
                    {
                        // If conversion fails or the number is out of the spin box range,
                        // _backupPort is shown.
                        numBackupPort.Value = Convert.ToDecimal(emailHelper.GetConfigurationParameter(GetBackupSMTPServerPortString(), _primaryPort.ToString()));
                    }
                    catch
                    {
                        numBackupPort.Value = _backupPort;
                    }
                    txtSenderEmail.Text = emailHelper.GetConfigurationParameter(EmailParameters.SenderEmail, string.Empty);
                    try
                    {
                        // Defaults to checked when nothing is stored, and also when the stored
                        // text is not a boolean.
                        chkAllowFrom.Checked = Convert.ToBoolean(emailHelper.GetConfigurationParameter(EmailParameters.AllowFrom, bool.TrueString));
                    }
                    catch
                    {
                        chkAllowFrom.Checked = true;
                    }

                    try
                    {
                        string timeoutStr = emailHelper.GetConfigurationParameter(EmailParameters.SMTPSendTimeout, _sendTimeout.ToString());
                        // An empty stored string skips the update and leaves the zero set by
                        // InitializeComponent. Pressing OK would then show the too-short message
                        // and keep the stored value.
                        if (!string.IsNullOrEmpty(timeoutStr))
                        {
                            // For example "30" becomes 30.0 seconds and is displayed as 00:00:30;
                            // the parsed value also becomes the later fallback.
                            _sendTimeout = Convert.ToDouble(timeoutStr);
                            tscSendTimeout.Value = TimeSpan.FromSeconds(_sendTimeout);
                        }
                    }
                    catch
                    {
                        tscSendTimeout.Value = TimeSpan.FromSeconds(_sendTimeout);
                    }

                    try
                    {
                        string backupTimeoutStr = emailHelper.GetConfigurationParameter(EmailParameters.SMTPBackupFailBackTime, _backupFailBackTime.ToString());
                        if (!string.IsNullOrEmpty(backupTimeoutStr))
                        {
                            _backupFailBackTime = Convert.ToDouble(backupTimeoutStr);
                            tscBackupFailBackTime.Value = TimeSpan.FromSeconds(_backupFailBackTime);
                        }
                    }
                    catch
                    {
                        tscBackupFailBackTime.Value = TimeSpan.FromSeconds(_backupFailBackTime);
                    }
                }

                // Applied after loading, so setting the values above is not blocked. Text and time
                // controls use ReadOnly while the others are disabled. The test buttons follow
                // only UpdateSMTPTestButtons, so tests still run in read-only mode.
                txtSMTPServer.ReadOnly = ReadOnly;
                txtBackupSMTPServer.ReadOnly = ReadOnly;
                txtSenderEmail.ReadOnly = ReadOnly;
                tscSendTimeout.ReadOnly = ReadOnly;
                tscBackupFailBackTime.ReadOnly = ReadOnly;
                chkAllowFrom.Enabled = !ReadOnly;
                numBackupPort.Enabled = !ReadOnly;
                numPrimaryPort.Enabled = !ReadOnly;
                btnOK.Enabled = !ReadOnly;
            }
            catch (Exception ex)
            {
                AFTrace.TraceEvent(ex);
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private void UpdateSMTPTestButtons()
        {
            // A button is enabled for any non-empty text, including whitespace only; the handler
            // trims before testing.
            btnTestPrimary.Enabled = !string.IsNullOrEmpty(txtSMTPServer.Text);
            btnTestBackup.Enabled = !string.IsNullOrEmpty(txtBackupSMTPServer.Text);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Legacy UI code.")]
        private void SaveConfigurationSetting(string paramater, string value)
        {
            try
            {
                // Every setting is stored under this fixed plug-in id, not under _plugin.UniqueID.
                // Failures are traced and the first is kept, so the caller goes on and the dialog
                // reports it instead of closing with OK.
                ANConfigurationManager.AddString(this._plugin.PISystem, OSIsoft.AF.AFPlugIn.PlugInType.DeliveryChannel, new Guid("194caabd-7307-4e86-b25e-4ddbdc370d2c"), paramater, value, true);
            }
            catch (Exception ex)
            {
                AFTrace.TraceEvent(ex);
                if (_saveError == null)
                {
                    _saveError = ex;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether or not the form is disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it releases the tooltip along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailGlobalConfig));
            this.lblSMTPServer = new System.Windows.Forms.Label();
            this.lblBackupSMTPServer = new System.Windows.Forms.Label();
            this.lblSMTPSendTimeout = new System.Windows.Forms.Label();
            this.lblSMTPBackupFailBackTime = new System.Windows.Forms.Label();
            this.lblSenderEmail = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtBackupSMTPServer = new System.Windows.Forms.TextBox();
            this.txtSMTPServer = new System.Windows.Forms.TextBox();
            this.tscSendTimeout = new OSIsoft.AN.UI.TimeSpanControl();
            this.btnTestPrimary = new System.Windows.Forms.Button();
            this.btnTestBackup = new System.Windows.Forms.Button();
            this.chkAllowFrom = new System.Windows.Forms.CheckBox();
            this.txtSenderEmail = new System.Windows.Forms.TextBox();
            this.tscBackupFailBackTime = new OSIsoft.AN.UI.TimeSpanControl();
            this.tlpAll = new System.Windows.Forms.TableLayoutPanel();
            this.numBackupPort = new System.Windows.Forms.NumericUpDown();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblSecondaryPort = new System.Windows.Forms.Label();
            this.numPrimaryPort = new System.Windows.Forms.NumericUpDown();
            this.pnlNote = new System.Windows.Forms.Panel();
            this.lblNote = new System.Windows.Forms.Label();
            this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
            this.tlpAll.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBackupPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrimaryPort)).BeginInit();
            this.pnlNote.SuspendLayout();
            this.tlpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSMTPServer
            // 
            resources.ApplyResources(this.lblSMTPServer, "lblSMTPServer");
            this.lblSMTPServer.Name = "lblSMTPServer";
            // 
            // lblBackupSMTPServer
            // 
            resources.ApplyResources(this.lblBackupSMTPServer, "lblBackupSMTPServer");
            this.lblBackupSMTPServer.Name = "lblBackupSMTPServer";
            // 
            // lblSMTPSendTimeout
            // 
            resources.ApplyResources(this.lblSMTPSendTimeout, "lblSMTPSendTimeout");
            this.lblSMTPSendTimeout.Name = "lblSMTPSendTimeout";
            // 
            // lblSMTPBackupFailBackTime
            // 
            resources.ApplyResources(this.lblSMTPBackupFailBackTime, "lblSMTPBackupFailBackTime");
            this.lblSMTPBackupFailBackTime.Name = "lblSMTPBackupFailBackTime";
            // 
            // lblSenderEmail
            // 
            resources.ApplyResources(this.lblSenderEmail, "lblSenderEmail");
            this.lblSenderEmail.Name = "lblSenderEmail";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtBackupSMTPServer
            // 
            resources.ApplyResources(this.txtBackupSMTPServer, "txtBackupSMTPServer");
            this.txtBackupSMTPServer.Name = "txtBackupSMTPServer";
            this.toolTip1.SetToolTip(this.txtBackupSMTPServer, resources.GetString("txtBackupSMTPServer.ToolTip"));
            this.txtBackupSMTPServer.TextChanged += new System.EventHandler(this.txtSMTPServer_TextChanged);
            // 
            // txtSMTPServer
            // 
            resources.ApplyResources(this.txtSMTPServer, "txtSMTPServer");
            this.txtSMTPServer.Name = "txtSMTPServer";
            this.toolTip1.SetToolTip(this.txtSMTPServer, resources.GetString("txtSMTPServer.ToolTip"));
            this.txtSMTPServer.TextChanged += new System.EventHandler(this.txtSMTPServer_TextChanged);
            // 
            // tscSendTimeout
            // 
            this.tlpAll.SetColumnSpan(this.tscSendTimeout, 4);
            resources.ApplyResources(this.tscSendTimeout, "tscSendTimeout");
            this.tscSendTimeout.Name = "tscSendTimeout";
            this.tscSendTimeout.ReadOnly = false;
            this.toolTip1.SetToolTip(this.tscSendTimeout, resources.GetString("tscSendTimeout.ToolTip"));
            this.tscSendTimeout.Value = System.TimeSpan.Parse("00:00:00");
            // 
            // btnTestPrimary
            // 
            resources.ApplyResources(this.btnTestPrimary, "btnTestPrimary");
            this.btnTestPrimary.Name = "btnTestPrimary";
            this.toolTip1.SetToolTip(this.btnTestPrimary, resources.GetString("btnTestPrimary.ToolTip"));
            this.btnTestPrimary.UseVisualStyleBackColor = true;
            this.btnTestPrimary.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnTestBackup
            // 
            resources.ApplyResources(this.btnTestBackup, "btnTestBackup");
            this.btnTestBackup.Name = "btnTestBackup";
            this.btnTestBackup.Tag = "";
            this.toolTip1.SetToolTip(this.btnTestBackup, resources.GetString("btnTestBackup.ToolTip"));
            this.btnTestBackup.UseVisualStyleBackColor = true;
            this.btnTestBackup.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // chkAllowFrom
            // 
            resources.ApplyResources(this.chkAllowFrom, "chkAllowFrom");
            this.tlpAll.SetColumnSpan(this.chkAllowFrom, 3);
            this.chkAllowFrom.Name = "chkAllowFrom";
            // 
            // txtSenderEmail
            // 
            this.tlpAll.SetColumnSpan(this.txtSenderEmail, 3);
            resources.ApplyResources(this.txtSenderEmail, "txtSenderEmail");
            this.txtSenderEmail.Name = "txtSenderEmail";
            // 
            // tscBackupFailBackTime
            // 
            resources.ApplyResources(this.tscBackupFailBackTime, "tscBackupFailBackTime");
            this.tscBackupFailBackTime.Name = "tscBackupFailBackTime";
            this.tscBackupFailBackTime.ReadOnly = false;
            this.tscBackupFailBackTime.Value = System.TimeSpan.Parse("00:00:00");
            // 
            // tlpAll
            // 
            resources.ApplyResources(this.tlpAll, "tlpAll");
            this.tlpAll.Controls.Add(this.numBackupPort, 3, 1);
            this.tlpAll.Controls.Add(this.lblSMTPServer, 0, 0);
            this.tlpAll.Controls.Add(this.lblBackupSMTPServer, 0, 1);
            this.tlpAll.Controls.Add(this.tscSendTimeout, 1, 4);
            this.tlpAll.Controls.Add(this.lblSenderEmail, 0, 2);
            this.tlpAll.Controls.Add(this.chkAllowFrom, 1, 3);
            this.tlpAll.Controls.Add(this.lblSMTPSendTimeout, 0, 4);
            this.tlpAll.Controls.Add(this.lblSMTPBackupFailBackTime, 0, 5);
            this.tlpAll.Controls.Add(this.txtSMTPServer, 1, 0);
            this.tlpAll.Controls.Add(this.txtSenderEmail, 1, 2);
            this.tlpAll.Controls.Add(this.txtBackupSMTPServer, 1, 1);
            this.tlpAll.Controls.Add(this.tscBackupFailBackTime, 1, 5);
            this.tlpAll.Controls.Add(this.btnTestPrimary, 4, 0);
            this.tlpAll.Controls.Add(this.btnTestBackup, 4, 1);
            this.tlpAll.Controls.Add(this.lblPort, 2, 0);
            this.tlpAll.Controls.Add(this.lblSecondaryPort, 2, 1);
            this.tlpAll.Controls.Add(this.numPrimaryPort, 3, 0);
            this.tlpAll.Controls.Add(this.pnlNote, 0, 6);
            this.tlpAll.Name = "tlpAll";
            // 
            // numBackupPort
            // 
            resources.ApplyResources(this.numBackupPort, "numBackupPort");
            this.numBackupPort.Maximum = new decimal(new int[] {
            49151,
            0,
            0,
            0});
            this.numBackupPort.Name = "numBackupPort";
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
            // 
            // lblSecondaryPort
            // 
            resources.ApplyResources(this.lblSecondaryPort, "lblSecondaryPort");
            this.lblSecondaryPort.Name = "lblSecondaryPort";
            // 
            // numPrimaryPort
            // 
            resources.ApplyResources(this.numPrimaryPort, "numPrimaryPort");
            this.numPrimaryPort.Maximum = new decimal(new int[] {
            49151,
            0,
            0,
            0});
            this.numPrimaryPort.Name = "numPrimaryPort";
            // 
            // pnlNote
            // 
            this.tlpAll.SetColumnSpan(this.pnlNote, 5);
            this.pnlNote.Controls.Add(this.lblNote);
            resources.ApplyResources(this.pnlNote, "pnlNote");
            this.pnlNote.Name = "pnlNote";
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.ForeColor = System.Drawing.Color.Red;
            this.lblNote.Name = "lblNote";
            // 
            // tlpButtons
            // 
            resources.ApplyResources(this.tlpButtons, "tlpButtons");
            this.tlpButtons.Controls.Add(this.btnOK, 0, 0);
            this.tlpButtons.Controls.Add(this.btnCancel, 1, 0);
            this.tlpButtons.Name = "tlpButtons";
            // 
            // EmailGlobalConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tlpButtons);
            this.Controls.Add(this.tlpAll);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailGlobalConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tlpAll.ResumeLayout(false);
            this.tlpAll.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBackupPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrimaryPort)).EndInit();
            this.pnlNote.ResumeLayout(false);
            this.tlpButtons.ResumeLayout(false);
            this.tlpButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
