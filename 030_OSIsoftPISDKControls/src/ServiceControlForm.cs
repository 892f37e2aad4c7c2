/*
 * A Windows Forms dialog that shows and edits one Windows service: its startup type, its logon
 * account and password, and the services it depends on or that depend on it, with buttons to start
 * and stop it. The constructor reads the service through a ServiceController and
 * ServiceFunctions.QueryServiceConfig, fills the controls, and then disables Apply. Any later edit
 * to the startup type, account or password re-enables Apply. Apply and OK both save through
 * SaveSettings, which writes the configuration with ChangeServiceConfig. _settingsModified records
 * that a save, start or stop was attempted, and OK uses it to decide whether the dialog returns
 * DialogResult.OK.
 */
namespace OSIsoft.PISDKControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Security;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    internal class ServiceControlForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button OKBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button ApplyBtn;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Button StopServiceBtn;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label serviceStatusLabel;
        private System.Windows.Forms.Button StartServiceBtn;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label PathToExecutableLabel;
        private System.Windows.Forms.Label ServiceNameLabel;
        private System.Windows.Forms.ComboBox StartupTypeComboBox;
        private System.Windows.Forms.Label DisplayNameLabel;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TabPage tabPage2;
        private OSIsoft.PISDKControls.SecureTextBox PasswordSecureTextBox;
        private SecureTextBox PasswordConfirmSecureTextBox;
        private System.Windows.Forms.Label pwdLabel;
        private System.Windows.Forms.Label cnfrmPwdLbl;
        private System.Windows.Forms.TextBox AccountTextBox;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ListBox DependentServicesListBox;
        private System.Windows.Forms.ListBox DependenciesListBox;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.RadioButton rbThisAccount;
        private System.Windows.Forms.RadioButton rbLocalSystem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.HelpProvider f1HelpProvider;

        /// <summary>
        /// Name the service was opened with; SaveSettings passes it to QueryServiceConfig and
        /// ChangeServiceConfig.
        /// </summary>
        private string _serviceName;
        /// <summary>
        /// True while the saved startup type is Disabled. The constructor and SaveSettings set it,
        /// and SaveSettings uses the same case to disable both start and stop for a stopped
        /// service.
        /// </summary>
        private bool _serviceIsDisabled;
        /// <summary>
        /// Controller for the managed service. Its Status is cached, so each method that needs the
        /// current state calls Refresh first.
        /// </summary>
        private Services.ServiceController _scPibufssService;
        /// <summary>
        /// Dependent services read once in the constructor. StopServiceBtn_Click reuses this array
        /// to find the ones still running.
        /// </summary>
        private Services.ServiceController[] _scDependentServices;
        /// <summary>
        /// Set after a successful save or any start or stop attempt. OKBtn_Click uses it to return
        /// DialogResult.OK even when nothing is pending on Apply.
        /// </summary>
        private bool _settingsModified;
        /// <summary>
        /// Set whenever either logon radio button changes. Together with _settingsModified, it
        /// makes OK show the restart message.
        /// </summary>
        private bool _identityChanged;


        // <summary>
        // Clean up any resources being used.
        // </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer components; a finalizer call goes
            // straight to the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        // <summary>
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceControlForm));
            System.Security.SecureString secureString1 = new System.Security.SecureString();
            System.Security.SecureString secureString2 = new System.Security.SecureString();
            this.OKBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.ApplyBtn = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label12 = new System.Windows.Forms.Label();
            this.StopServiceBtn = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.serviceStatusLabel = new System.Windows.Forms.Label();
            this.StartServiceBtn = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.PathToExecutableLabel = new System.Windows.Forms.Label();
            this.ServiceNameLabel = new System.Windows.Forms.Label();
            this.StartupTypeComboBox = new System.Windows.Forms.ComboBox();
            this.DisplayNameLabel = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.rbThisAccount = new System.Windows.Forms.RadioButton();
            this.rbLocalSystem = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.pwdLabel = new System.Windows.Forms.Label();
            this.cnfrmPwdLbl = new System.Windows.Forms.Label();
            this.AccountTextBox = new System.Windows.Forms.TextBox();
            this.PasswordSecureTextBox = new OSIsoft.PISDKControls.SecureTextBox();
            this.PasswordConfirmSecureTextBox = new OSIsoft.PISDKControls.SecureTextBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.DependentServicesListBox = new System.Windows.Forms.ListBox();
            this.DependenciesListBox = new System.Windows.Forms.ListBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKBtn
            // 
            resources.ApplyResources(this.OKBtn, "OKBtn");
            this.f1HelpProvider.SetHelpKeyword(this.OKBtn, resources.GetString("OKBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.OKBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("OKBtn.HelpNavigator"))));
            this.OKBtn.Name = "OKBtn";
            this.f1HelpProvider.SetShowHelp(this.OKBtn, ((bool)(resources.GetObject("OKBtn.ShowHelp"))));
            this.OKBtn.UseVisualStyleBackColor = true;
            this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.f1HelpProvider.SetHelpKeyword(this.CancelBtn, resources.GetString("CancelBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.CancelBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("CancelBtn.HelpNavigator"))));
            this.CancelBtn.Name = "CancelBtn";
            this.f1HelpProvider.SetShowHelp(this.CancelBtn, ((bool)(resources.GetObject("CancelBtn.ShowHelp"))));
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ApplyBtn
            // 
            resources.ApplyResources(this.ApplyBtn, "ApplyBtn");
            this.f1HelpProvider.SetHelpKeyword(this.ApplyBtn, resources.GetString("ApplyBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.ApplyBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("ApplyBtn.HelpNavigator"))));
            this.ApplyBtn.Name = "ApplyBtn";
            this.f1HelpProvider.SetShowHelp(this.ApplyBtn, ((bool)(resources.GetObject("ApplyBtn.ShowHelp"))));
            this.ApplyBtn.UseVisualStyleBackColor = true;
            this.ApplyBtn.Click += new System.EventHandler(this.ApplyBtn_Click);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.f1HelpProvider.SetHelpKeyword(this.tabControl1, resources.GetString("tabControl1.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.tabControl1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tabControl1.HelpNavigator"))));
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.f1HelpProvider.SetShowHelp(this.tabControl1, ((bool)(resources.GetObject("tabControl1.ShowHelp"))));
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.label12);
            this.tabPage1.Controls.Add(this.StopServiceBtn);
            this.tabPage1.Controls.Add(this.label13);
            this.tabPage1.Controls.Add(this.serviceStatusLabel);
            this.tabPage1.Controls.Add(this.StartServiceBtn);
            this.tabPage1.Controls.Add(this.label15);
            this.tabPage1.Controls.Add(this.label16);
            this.tabPage1.Controls.Add(this.PathToExecutableLabel);
            this.tabPage1.Controls.Add(this.ServiceNameLabel);
            this.tabPage1.Controls.Add(this.StartupTypeComboBox);
            this.tabPage1.Controls.Add(this.DisplayNameLabel);
            this.tabPage1.Controls.Add(this.label20);
            this.tabPage1.Controls.Add(this.label21);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.f1HelpProvider.SetShowHelp(this.tabPage1, ((bool)(resources.GetObject("tabPage1.ShowHelp"))));
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label12.MaximumSize = new System.Drawing.Size(0, 2);
            this.label12.MinimumSize = new System.Drawing.Size(333, 2);
            this.label12.Name = "label12";
            this.f1HelpProvider.SetShowHelp(this.label12, ((bool)(resources.GetObject("label12.ShowHelp"))));
            // 
            // StopServiceBtn
            // 
            this.f1HelpProvider.SetHelpKeyword(this.StopServiceBtn, resources.GetString("StopServiceBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.StopServiceBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("StopServiceBtn.HelpNavigator"))));
            resources.ApplyResources(this.StopServiceBtn, "StopServiceBtn");
            this.StopServiceBtn.Name = "StopServiceBtn";
            this.f1HelpProvider.SetShowHelp(this.StopServiceBtn, ((bool)(resources.GetObject("StopServiceBtn.ShowHelp"))));
            this.StopServiceBtn.UseVisualStyleBackColor = true;
            this.StopServiceBtn.Click += new System.EventHandler(this.StopServiceBtn_Click);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            this.f1HelpProvider.SetShowHelp(this.label13, ((bool)(resources.GetObject("label13.ShowHelp"))));
            // 
            // serviceStatusLabel
            // 
            resources.ApplyResources(this.serviceStatusLabel, "serviceStatusLabel");
            this.serviceStatusLabel.Name = "serviceStatusLabel";
            this.f1HelpProvider.SetShowHelp(this.serviceStatusLabel, ((bool)(resources.GetObject("serviceStatusLabel.ShowHelp"))));
            // 
            // StartServiceBtn
            // 
            this.f1HelpProvider.SetHelpKeyword(this.StartServiceBtn, resources.GetString("StartServiceBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.StartServiceBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("StartServiceBtn.HelpNavigator"))));
            resources.ApplyResources(this.StartServiceBtn, "StartServiceBtn");
            this.StartServiceBtn.Name = "StartServiceBtn";
            this.f1HelpProvider.SetShowHelp(this.StartServiceBtn, ((bool)(resources.GetObject("StartServiceBtn.ShowHelp"))));
            this.StartServiceBtn.UseVisualStyleBackColor = true;
            this.StartServiceBtn.Click += new System.EventHandler(this.StartServiceBtn_Click);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Name = "label15";
            this.f1HelpProvider.SetShowHelp(this.label15, ((bool)(resources.GetObject("label15.ShowHelp"))));
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.Name = "label16";
            this.f1HelpProvider.SetShowHelp(this.label16, ((bool)(resources.GetObject("label16.ShowHelp"))));
            // 
            // PathToExecutableLabel
            // 
            resources.ApplyResources(this.PathToExecutableLabel, "PathToExecutableLabel");
            this.PathToExecutableLabel.BackColor = System.Drawing.Color.Transparent;
            this.PathToExecutableLabel.Name = "PathToExecutableLabel";
            this.f1HelpProvider.SetShowHelp(this.PathToExecutableLabel, ((bool)(resources.GetObject("PathToExecutableLabel.ShowHelp"))));
            // 
            // ServiceNameLabel
            // 
            resources.ApplyResources(this.ServiceNameLabel, "ServiceNameLabel");
            this.ServiceNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.ServiceNameLabel.Name = "ServiceNameLabel";
            this.f1HelpProvider.SetShowHelp(this.ServiceNameLabel, ((bool)(resources.GetObject("ServiceNameLabel.ShowHelp"))));
            // 
            // StartupTypeComboBox
            // 
            resources.ApplyResources(this.StartupTypeComboBox, "StartupTypeComboBox");
            this.StartupTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.StartupTypeComboBox.FormattingEnabled = true;
            this.f1HelpProvider.SetHelpKeyword(this.StartupTypeComboBox, resources.GetString("StartupTypeComboBox.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.StartupTypeComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("StartupTypeComboBox.HelpNavigator"))));
            this.StartupTypeComboBox.Name = "StartupTypeComboBox";
            this.f1HelpProvider.SetShowHelp(this.StartupTypeComboBox, ((bool)(resources.GetObject("StartupTypeComboBox.ShowHelp"))));
            this.StartupTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.StartupTypeComboBox_SelectedIndexChanged);
            // 
            // DisplayNameLabel
            // 
            resources.ApplyResources(this.DisplayNameLabel, "DisplayNameLabel");
            this.DisplayNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.DisplayNameLabel.Name = "DisplayNameLabel";
            this.f1HelpProvider.SetShowHelp(this.DisplayNameLabel, ((bool)(resources.GetObject("DisplayNameLabel.ShowHelp"))));
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.BackColor = System.Drawing.Color.Transparent;
            this.label20.Name = "label20";
            this.f1HelpProvider.SetShowHelp(this.label20, ((bool)(resources.GetObject("label20.ShowHelp"))));
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.Name = "label21";
            this.f1HelpProvider.SetShowHelp(this.label21, ((bool)(resources.GetObject("label21.ShowHelp"))));
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.rbThisAccount);
            this.tabPage2.Controls.Add(this.rbLocalSystem);
            this.tabPage2.Controls.Add(this.label1);
            this.tabPage2.Controls.Add(this.pwdLabel);
            this.tabPage2.Controls.Add(this.cnfrmPwdLbl);
            this.tabPage2.Controls.Add(this.AccountTextBox);
            this.tabPage2.Controls.Add(this.PasswordSecureTextBox);
            this.tabPage2.Controls.Add(this.PasswordConfirmSecureTextBox);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.f1HelpProvider.SetShowHelp(this.tabPage2, ((bool)(resources.GetObject("tabPage2.ShowHelp"))));
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // rbThisAccount
            // 
            resources.ApplyResources(this.rbThisAccount, "rbThisAccount");
            this.rbThisAccount.BackColor = System.Drawing.Color.Transparent;
            this.rbThisAccount.Name = "rbThisAccount";
            this.f1HelpProvider.SetShowHelp(this.rbThisAccount, ((bool)(resources.GetObject("rbThisAccount.ShowHelp"))));
            this.rbThisAccount.UseVisualStyleBackColor = false;
            this.rbThisAccount.CheckedChanged += new System.EventHandler(this.rbLocalSystem_CheckedChanged);
            // 
            // rbLocalSystem
            // 
            resources.ApplyResources(this.rbLocalSystem, "rbLocalSystem");
            this.rbLocalSystem.BackColor = System.Drawing.Color.Transparent;
            this.rbLocalSystem.Checked = true;
            this.rbLocalSystem.Name = "rbLocalSystem";
            this.f1HelpProvider.SetShowHelp(this.rbLocalSystem, ((bool)(resources.GetObject("rbLocalSystem.ShowHelp"))));
            this.rbLocalSystem.TabStop = true;
            this.rbLocalSystem.UseVisualStyleBackColor = false;
            this.rbLocalSystem.CheckedChanged += new System.EventHandler(this.rbLocalSystem_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            this.f1HelpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // pwdLabel
            // 
            resources.ApplyResources(this.pwdLabel, "pwdLabel");
            this.pwdLabel.BackColor = System.Drawing.Color.Transparent;
            this.pwdLabel.Name = "pwdLabel";
            this.f1HelpProvider.SetShowHelp(this.pwdLabel, ((bool)(resources.GetObject("pwdLabel.ShowHelp"))));
            // 
            // cnfrmPwdLbl
            // 
            resources.ApplyResources(this.cnfrmPwdLbl, "cnfrmPwdLbl");
            this.cnfrmPwdLbl.BackColor = System.Drawing.Color.Transparent;
            this.cnfrmPwdLbl.Name = "cnfrmPwdLbl";
            this.f1HelpProvider.SetShowHelp(this.cnfrmPwdLbl, ((bool)(resources.GetObject("cnfrmPwdLbl.ShowHelp"))));
            // 
            // AccountTextBox
            // 
            resources.ApplyResources(this.AccountTextBox, "AccountTextBox");
            this.AccountTextBox.Name = "AccountTextBox";
            this.f1HelpProvider.SetShowHelp(this.AccountTextBox, ((bool)(resources.GetObject("AccountTextBox.ShowHelp"))));
            this.AccountTextBox.TextChanged += new System.EventHandler(this.AccountTextBox_TextChanged);
            // 
            // PasswordSecureTextBox
            // 
            resources.ApplyResources(this.PasswordSecureTextBox, "PasswordSecureTextBox");
            this.PasswordSecureTextBox.Name = "PasswordSecureTextBox";
            this.PasswordSecureTextBox.SecureText = secureString1;
            this.f1HelpProvider.SetShowHelp(this.PasswordSecureTextBox, ((bool)(resources.GetObject("PasswordSecureTextBox.ShowHelp"))));
            this.PasswordSecureTextBox.UseSystemPasswordChar = true;
            this.PasswordSecureTextBox.TextChanged += new System.EventHandler(this.PasswordSecureTextBox_TextChanged);
            // 
            // PasswordConfirmSecureTextBox
            // 
            resources.ApplyResources(this.PasswordConfirmSecureTextBox, "PasswordConfirmSecureTextBox");
            this.PasswordConfirmSecureTextBox.Name = "PasswordConfirmSecureTextBox";
            this.PasswordConfirmSecureTextBox.SecureText = secureString2;
            this.f1HelpProvider.SetShowHelp(this.PasswordConfirmSecureTextBox, ((bool)(resources.GetObject("PasswordConfirmSecureTextBox.ShowHelp"))));
            this.PasswordConfirmSecureTextBox.UseSystemPasswordChar = true;
            this.PasswordConfirmSecureTextBox.TextChanged += new System.EventHandler(this.PasswordConfirmSecureTextBox_TextChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.DependentServicesListBox);
            this.tabPage3.Controls.Add(this.DependenciesListBox);
            this.tabPage3.Controls.Add(this.label25);
            this.tabPage3.Controls.Add(this.label26);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.f1HelpProvider.SetShowHelp(this.tabPage3, ((bool)(resources.GetObject("tabPage3.ShowHelp"))));
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // DependentServicesListBox
            // 
            resources.ApplyResources(this.DependentServicesListBox, "DependentServicesListBox");
            this.DependentServicesListBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.DependentServicesListBox.FormattingEnabled = true;
            this.DependentServicesListBox.Name = "DependentServicesListBox";
            this.DependentServicesListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.f1HelpProvider.SetShowHelp(this.DependentServicesListBox, ((bool)(resources.GetObject("DependentServicesListBox.ShowHelp"))));
            // 
            // DependenciesListBox
            // 
            resources.ApplyResources(this.DependenciesListBox, "DependenciesListBox");
            this.DependenciesListBox.ForeColor = System.Drawing.SystemColors.GrayText;
            this.DependenciesListBox.FormattingEnabled = true;
            this.DependenciesListBox.Name = "DependenciesListBox";
            this.DependenciesListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.f1HelpProvider.SetShowHelp(this.DependenciesListBox, ((bool)(resources.GetObject("DependenciesListBox.ShowHelp"))));
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.BackColor = System.Drawing.Color.Transparent;
            this.label25.Name = "label25";
            this.f1HelpProvider.SetShowHelp(this.label25, ((bool)(resources.GetObject("label25.ShowHelp"))));
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.Name = "label26";
            this.f1HelpProvider.SetShowHelp(this.label26, ((bool)(resources.GetObject("label26.ShowHelp"))));
            // 
            // f1HelpProvider
            // 
            resources.ApplyResources(this.f1HelpProvider, "f1HelpProvider");
            // 
            // ServiceControlForm
            // 
            this.AcceptButton = this.OKBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.CancelBtn;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.ApplyBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OKBtn);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.Name = "ServiceControlForm";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Activated += new System.EventHandler(this.ServiceControlForm_Activated);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Makes the first Activated event refresh the status label exactly once. The constructor
        /// clears it when the service cannot be opened, so Activated never queries a missing
        /// service.
        /// </summary>
        bool _isdirty = true;

        /// <summary>
        /// Fills every control from the live service and leaves Apply disabled. If the service
        /// cannot be read, it shows an error and arranges for the form to close as soon as it
        /// loads.
        /// </summary>
        public ServiceControlForm(string ServiceName)
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();

            _serviceName = ServiceName;
            _scPibufssService = new Services.ServiceController(_serviceName);
            try
            {
                // this will generate an exception if the pibufss service is not present
                string serviceName = this._scPibufssService.ServiceName;
            }
            catch (Exception ex)
            {
                // The message is the resource prefix followed by the innermost exception message,
                // which usually carries the system's own reason.
                MessageBox.Show(
                    PISDKControls.Properties.Resources.BUF_SRV_READFAIL + GetInnerMostExceptionMessage(ex),
                    PISDKControls.Properties.Resources.BUF_ERR_TITLE, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                
                this._isdirty = false;
                // The form is not yet shown during construction, so Close is deferred to the Load
                // event. The dialog then closes immediately after it opens.
                this.Load += delegate { this.Close(); };
                return;
            }

            // Display the services this service depends on.
            Services.ServiceController[] scDependenciesService = this._scPibufssService.ServicesDependedOn;

            foreach (Services.ServiceController scDependencyService in scDependenciesService)
            {
                // The dependency lists show display names only; the selection mode set in the
                // designer makes them read-only.
                DependenciesListBox.Items.Add(scDependencyService.DisplayName);
            }

            // Display current dependent services.
            this._scDependentServices = this._scPibufssService.DependentServices;

            foreach (Services.ServiceController scDependentService in this._scDependentServices)
            {
                DependentServicesListBox.Items.Add(scDependentService.DisplayName);
            }

            this.f1HelpProvider.HelpNamespace = OSIsoft.PISDKControls.Utility.getHelpFile();

            // The order here is Auto, Manual, Disabled. SaveSettings maps these same resource
            // strings back to start types, so the text must stay identical.
            string[] startupTypes = new string[3]{PISDKControls.Properties.Resources.SVC_TOOL_AUTO, 
                PISDKControls.Properties.Resources.SVC_TOOL_MANUAL, PISDKControls.Properties.Resources.SVC_TOOL_DISABLED};
            StartupTypeComboBox.Items.AddRange( startupTypes );

            // The password boxes start reset. SaveSettings sends a password only if the user edits
            // one of them, so an untouched password stays as it is.
            PasswordSecureTextBox.ResetPassword();
            PasswordConfirmSecureTextBox.ResetPassword();

            ServiceFunctions.QUERY_SERVICE_CONFIG config;
            ServiceFunctions.QueryServiceConfig( _serviceName, out config );

            // Boot and system start types have no entry of their own in the list, so they are
            // shown as Auto. Saving therefore writes them back as AutoStart.
            switch ( config.dwStartType )
            {
                case ServiceStartType.BootStart:
                case ServiceStartType.SystemStart:
                case ServiceStartType.AutoStart:
                    StartupTypeComboBox.SelectedItem = PISDKControls.Properties.Resources.SVC_TOOL_AUTO;
                    this._serviceIsDisabled = false;
                    break;
                case ServiceStartType.DemandStart:
                    StartupTypeComboBox.SelectedItem = PISDKControls.Properties.Resources.SVC_TOOL_MANUAL;
                    this._serviceIsDisabled = false;
                    break;
                case ServiceStartType.Disabled:
                    StartupTypeComboBox.SelectedItem = PISDKControls.Properties.Resources.SVC_TOOL_DISABLED;
                    this._serviceIsDisabled = true;
                    //at this point, we know that this service is in disabled state, in this case, do not enable start/stop buttons
                    if (this._scPibufssService.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                    {
                        StartServiceBtn.Enabled = false;
                        StopServiceBtn.Enabled = false;
                    }
                    break;
            }

            // A case-insensitive substring test: both "LocalSystem" and ".\LocalSystem" select the
            // local system option. Any other account selects the specific-account option.
            if ( config.lpServiceStartName.ToLowerInvariant().Contains("localsystem") )
            {
                this.rbLocalSystem.Checked = true;
            }
            else
            {
                this.rbLocalSystem.Checked = false;
            }
            this.rbThisAccount.Checked = !this.rbLocalSystem.Checked;

            // These assignments, like the radio and combo selections above, raise change events
            // that enable Apply. That is why Apply is disabled only as the last step.
            AccountTextBox.Text = config.lpServiceStartName;
            DisplayNameLabel.Text = config.lpDisplayName;
            PathToExecutableLabel.Text = config.lpBinaryPathName;

            ApplyBtn.Enabled = false;
        }


        /// <summary>
        /// Runs on every activation but does work only the first time, while _isdirty is still
        /// true. The wait cursor is shown during the status query because it may block.
        /// </summary>
        void ServiceControlForm_Activated(object sender, System.EventArgs e)
        {
            if (this._isdirty)
            {
                this._isdirty = false;
                using (new CursorHelper())
                {
                    this.Refresh();
                    UpdateServiceStatusLabel(false);
                }
            }
        }

        /// <summary>
        /// Both radio buttons share this handler, so one switch fires it twice: once for the button
        /// losing its check and once for the one gaining it. The password controls are enabled only
        /// for the specific-account option.
        /// </summary>
        void rbLocalSystem_CheckedChanged(object sender, EventArgs e)
        {
            this.pwdLabel.Enabled =
                this.cnfrmPwdLbl.Enabled =
                this.PasswordSecureTextBox.Enabled =
                this.PasswordConfirmSecureTextBox.Enabled =
                    this.rbThisAccount.Checked;
            this.ApplyBtn.Enabled = this._identityChanged = true;
        }

        /// <summary>
        /// Refreshes the cached status and writes a matching text to the status label. For a
        /// pending state it repaints the label, then blocks the UI thread until the target state or
        /// a timeout: 30 seconds, or 3 for a stop. A timeout or other failure is shown in a message
        /// box instead of being thrown. The returned value, like the label text, is the status read
        /// before any wait.
        /// </summary>
        System.ServiceProcess.ServiceControllerStatus UpdateServiceStatusLabel(bool WaitForPendingStatuses)
        {
            this._scPibufssService.Refresh();
            System.ServiceProcess.ServiceControllerStatus svcCtrlStatus = this._scPibufssService.Status;
            try
            {
                switch (svcCtrlStatus)
                {
                    case System.ServiceProcess.ServiceControllerStatus.Stopped:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_STOP;    
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.Running:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_START;
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.Paused:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_PAUSE;
                        break;

                    case System.ServiceProcess.ServiceControllerStatus.StartPending:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_STARTING;
                        // Forces a repaint now, because the WaitForStatus call below blocks the
                        // message loop and the new text would not otherwise appear until it
                        // returns.
                        serviceStatusLabel.Refresh();
                        this._scPibufssService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running,
                        System.TimeSpan.FromSeconds(30.0));
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.StopPending:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_STOPPING;
                        serviceStatusLabel.Refresh();
                        this._scPibufssService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped,
                        System.TimeSpan.FromSeconds(3.0));
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.PausePending:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_PAUSING;
                        serviceStatusLabel.Refresh();
                        this._scPibufssService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Paused,
                        System.TimeSpan.FromSeconds(30.0));
                        break;
                    case System.ServiceProcess.ServiceControllerStatus.ContinuePending:
                        serviceStatusLabel.Text = PISDKControls.Properties.Resources.SVC_STATE_RES;
                        serviceStatusLabel.Refresh();
                        this._scPibufssService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running,
                        System.TimeSpan.FromSeconds(30.0));
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format(PISDKControls.Properties.Resources.BUF_UPD_SRVSTAT, "pibufss") + GetInnerMostExceptionMessage(ex),
                    PISDKControls.Properties.Resources.BUF_ERR_TITLE, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            return svcCtrlStatus;
        }

        /// <summary>
        /// Writes the selected startup type and logon identity to the service and returns true on
        /// success. It returns false after a password mismatch or a failed configuration call, each
        /// reported in a message box. On success it sets the start and stop buttons from the
        /// refreshed status and marks settings as modified.
        /// </summary>
        bool SaveSettings()
        {
            bool PrivilegeAlreadyExists;

            LsaUtility.CheckRight(AccountTextBox.Text, "SeServiceLogonRight", out PrivilegeAlreadyExists);
            LsaUtility.SetRight(AccountTextBox.Text, "SeServiceLogonRight");

            // NoChange remains only if the combo text matches none of the three known strings.
            ServiceStartType startType = ServiceStartType.NoChange;
            string strItemText = (string)StartupTypeComboBox.SelectedItem;

            if (strItemText.Equals(PISDKControls.Properties.Resources.SVC_TOOL_AUTO, StringComparison.InvariantCultureIgnoreCase))
            {
                startType = ServiceStartType.AutoStart;
            }
            else if (strItemText.Equals(PISDKControls.Properties.Resources.SVC_TOOL_MANUAL, StringComparison.InvariantCultureIgnoreCase))
            {
                startType = ServiceStartType.DemandStart;
            }
            else if (strItemText.Equals(PISDKControls.Properties.Resources.SVC_TOOL_DISABLED, StringComparison.InvariantCultureIgnoreCase))
            {
                startType = ServiceStartType.Disabled;
            }

            // Both pointers start as zero so the finally block can free them on every path, even
            // when the local system branch never allocates them.
            IntPtr pSecureStr = IntPtr.Zero;
            IntPtr pConfirmSecureStr = IntPtr.Zero;

            try
            {
                if (this.rbLocalSystem.Checked)
                {
                    ServiceFunctions.ChangeServiceConfig(_serviceName, startType, null, @".\LocalSystem", Marshal.PtrToStringAuto(pSecureStr), null);                
                }
                else
                {
                    // Extract BSTR's from the SecureString and free them with Marshal.ZeroFreeBSTR() so that the
                    // plain text passwords are wiped from memory.
                    pSecureStr = Marshal.SecureStringToBSTR(PasswordSecureTextBox.SecureText);
                    pConfirmSecureStr = Marshal.SecureStringToBSTR(PasswordConfirmSecureTextBox.SecureText);

                    // Only the account name has changed, hence passing the password as null.
                    if (!PasswordSecureTextBox.EditedByUser && !PasswordConfirmSecureTextBox.EditedByUser)
                    {
                        ServiceFunctions.ChangeServiceConfig(_serviceName, startType, null, AccountTextBox.Text, null, null);
                        ShowMsgBoxIfLogonPrivilegeAdded();
                    }
                    else
                    {
                        // The two BSTRs are compared as managed strings. A mismatch returns false
                        // before anything is written, and the finally block still zeroes both.
                        if (Marshal.PtrToStringAuto(pSecureStr) != Marshal.PtrToStringAuto(pConfirmSecureStr))
                        {
                            MessageBox.Show(PISDKControls.Properties.Resources.BUF_PWD_MISM,
                                PISDKControls.Properties.Resources.BUF_ERR_TITLE, 
                                System.Windows.Forms.MessageBoxButtons.OK, 
                                System.Windows.Forms.MessageBoxIcon.Exclamation);
                            return false;
                        }

                        ServiceFunctions.ChangeServiceConfig(_serviceName, startType, null, AccountTextBox.Text, Marshal.PtrToStringAuto(pSecureStr), null);
                        ShowMsgBoxIfLogonPrivilegeAdded();
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceFunctions.checkForElevation(ex, this, BufferingSetupForm._serviceControlForm);
                MessageBox.Show(string.Format(PISDKControls.Properties.Resources.BUF_UPD_SRVSTAT, "pibufss") + GetInnerMostExceptionMessage(ex), 
                    PISDKControls.Properties.Resources.BUF_ERR_TITLE, 
                    System.Windows.Forms.MessageBoxButtons.OK, 
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            finally
            {
                // ZeroFreeBSTR overwrites the plain-text passwords before releasing them. This
                // runs on success, on mismatch and on exceptions.
                Marshal.ZeroFreeBSTR( pSecureStr );
                Marshal.ZeroFreeBSTR( pConfirmSecureStr );
            }

            // For a service that is not disabled, a stopped service enables only Start and a
            // running one enables only Stop. Any other status leaves the buttons as they were.
            if (startType == ServiceStartType.Disabled)
            {
                this._scPibufssService.Refresh();
                if (this._scPibufssService.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    StartServiceBtn.Enabled = false;
                    StopServiceBtn.Enabled = false;
                }
                this._serviceIsDisabled = true;
            }
            else
            {
                this._scPibufssService.Refresh();
                if (this._scPibufssService.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                {
                    StartServiceBtn.Enabled = true;
                    StopServiceBtn.Enabled = false;
                }
                else if (this._scPibufssService.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    StartServiceBtn.Enabled = false;
                    StopServiceBtn.Enabled = true;
                }

                this._serviceIsDisabled = false;
            }

            this._settingsModified = true;

            return true;
        }

        /// <summary>
        /// Checks whether the account in the text box holds the service logon right. If it does
        /// not, the right is granted and the user is told. The check proceeds on status 0 or on the
        /// one other listed status code, and the message appears only when SetRight returns 0.
        /// </summary>
        void ShowMsgBoxIfLogonPrivilegeAdded()
        {
            bool PrivilegeAlreadyExists;
            long status = LsaUtility.CheckRight(AccountTextBox.Text, "SeServiceLogonRight", out PrivilegeAlreadyExists);

            if (status == 0 || status == 219043332098L)
            {
                if (!PrivilegeAlreadyExists)
                {
                    status = LsaUtility.SetRight(AccountTextBox.Text, "SeServiceLogonRight");
                    if (status == 0)
                    {
                        MessageBox.Show(string.Format(PISDKControls.Properties.Resources.BUF_LOG_AS_SRV, AccountTextBox.Text),
                            "PIBufss",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        /// <summary>
        /// After a successful save the password boxes are reset, so a later Apply without new
        /// typing sends no password, and Apply stays disabled until the next edit.
        /// </summary>
        void ApplyBtn_Click(object sender, System.EventArgs e)
        {
            if (SaveSettings())
            {
                PasswordSecureTextBox.ResetPassword();
                PasswordConfirmSecureTextBox.ResetPassword();
                ApplyBtn.Enabled = false;
            }
        }

        void serviceStatusLabel_TextChanged(object sender, EventArgs e)
        {
            if(!this._serviceIsDisabled)
            {
                string status = serviceStatusLabel.Text;
                if (status.Equals(PISDKControls.Properties.Resources.SVC_START_STOP, StringComparison.InvariantCultureIgnoreCase))
                {
                    StartServiceBtn.Enabled = true;
                    StopServiceBtn.Enabled = false;
                }
                else if (status.Equals(PISDKControls.Properties.Resources.SVC_STATE_START, StringComparison.InvariantCultureIgnoreCase))
                {
                    StartServiceBtn.Enabled = false;
                    StopServiceBtn.Enabled = true;
                }
                else
                {
                    StartServiceBtn.Enabled = false;
                    StopServiceBtn.Enabled = false;
                }
            }
            else
            {
                StartServiceBtn.Enabled = false;
                StopServiceBtn.Enabled = false;
            }
        }

        /// <summary>
        /// Any account edit, including the assignment made in the constructor, enables Apply.
        /// </summary>
        void AccountTextBox_TextChanged(object sender, EventArgs e)
        {
            ApplyBtn.Enabled = true;
        }

        /// <summary>
        /// Starts the service only from Stopped or Paused, then waits up to 2 seconds for Running.
        /// A timeout or other error goes to checkForElevation together with this form's
        /// start-action identifier. The status label is refreshed in every case.
        /// </summary>
        void StartServiceBtn_Click(object sender, System.EventArgs e)
        {
            using (OSIsoft.PISDKControls.CursorHelper CursorHourglass = new OSIsoft.PISDKControls.CursorHelper())
            {
                // try to start the service
                try
                {
                    this._scPibufssService.Refresh();
                    if (this._scPibufssService.Status == System.ServiceProcess.ServiceControllerStatus.Stopped ||
                        this._scPibufssService.Status == System.ServiceProcess.ServiceControllerStatus.Paused)
                    {
                        this._scPibufssService.Start();
                        this._scPibufssService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running,
                        new System.TimeSpan(0, 0, 2));
                        // Set only when a start was actually attempted. A service that was already
                        // running leaves the flag unchanged.
                        this._settingsModified = true;
                    }
                }
                catch (Exception ex)
                {
                    ServiceFunctions.checkForElevation(ex, this, BufferingSetupForm._serviceControlForm + "," + BufferingSetupForm._serviceActionStart);

                }
                finally
                {
                    UpdateServiceStatusLabel(true);
                }
            }
        }

        void StopServiceBtn_Click(object sender, System.EventArgs e)
        {

            // Defaults to true, so a service with no dependents, or none still running, is stopped
            // without asking.
            bool serviceCanBeStopped = true;
            //Check if there are any running dependent services
            if (this._scDependentServices.GetLength(0) > 0)
            {
                List<string> RunningDependentServices = new List<string>();
                foreach(Services.ServiceController sc in this._scDependentServices)
                {
                    // Dependents that are stopped or already stopping are ignored. For example,
                    // with two dependents where one is Running and one is Stopped, only the
                    // running one is listed in the prompt.
                    if (sc.Status != System.ServiceProcess.ServiceControllerStatus.Stopped &&
                        sc.Status != System.ServiceProcess.ServiceControllerStatus.StopPending)
                    {
                        RunningDependentServices.Add(sc.DisplayName);
                    }
                }

                
                if (RunningDependentServices.Count > 0)
                {
                    StopOtherServicesForm DependentServicesForm = new StopOtherServicesForm(RunningDependentServices);
                    DependentServicesForm.StartPosition = FormStartPosition.CenterScreen;
                    // Stopping goes ahead only if the prompt returns DialogResult.Yes. Any other
                    // result, such as closing the prompt, cancels the stop.
                    if (DependentServicesForm.ShowDialog() == DialogResult.Yes)
                    {
                        serviceCanBeStopped = true;
                    }
                    else
                    {
                        serviceCanBeStopped = false;
                    }
                 }
            }
            
            if(serviceCanBeStopped)
            {
                using (OSIsoft.PISDKControls.CursorHelper CursorHourglass = new OSIsoft.PISDKControls.CursorHelper())
            {
                // try to stop the service
                try
                {
                    this._scPibufssService.Refresh();
                    // Stop is skipped when the service is already stopped or stopping.
                    // ServiceController.Stop also stops the dependent services, which is why the
                    // user confirms above. No wait is made here; the finally block polls the
                    // status.
                    if (this._scPibufssService.Status != System.ServiceProcess.ServiceControllerStatus.Stopped &&
                        this._scPibufssService.Status != System.ServiceProcess.ServiceControllerStatus.StopPending)
                    {
                        this._scPibufssService.Stop();
                    }
                    // Marked as modified even when no stop call was needed.
                    this._settingsModified = true;
                }
                catch (Exception ex)
                {
                    ServiceFunctions.checkForElevation(ex, this, BufferingSetupForm._serviceControlForm + "," + BufferingSetupForm._serviceActionStop);

                }
                finally
                {
                    UpdateServiceStatusLabel(true);
                }
                }
            }
        }

        /// <summary>
        /// Lets other code trigger the start or stop handlers without a button click: setting true
        /// runs the start handler and false runs the stop handler. Reading it always returns false.
        /// </summary>
        internal bool _serviceActionStart
        {
            set
            {
                if (value)
                {
                    StartServiceBtn_Click(this, new EventArgs());
                }
                else
                {
                    StopServiceBtn_Click(this, new EventArgs());
                }
            }

            get
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the InnerException chain to its end and returns that message. For example, an
        /// exception with no inner exception returns its own message.
        /// </summary>
        private string GetInnerMostExceptionMessage(Exception ex)
        {
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            return ex.Message;
        }

        private void PasswordSecureTextBox_TextChanged(object sender, System.EventArgs e)
        {
            ApplyBtn.Enabled = true;
        }

        private void PasswordConfirmSecureTextBox_TextChanged(object sender, System.EventArgs e)
        {
            ApplyBtn.Enabled = true;
        }

        /// <summary>
        /// With Apply enabled, OK saves first and stays open if the save fails. With nothing
        /// pending, it closes and returns OK only if an earlier save, start or stop set
        /// _settingsModified. The restart notice runs after Close, whenever both the identity flag
        /// and the modified flag are set.
        /// </summary>
        private void OKBtn_Click(object sender, EventArgs e)
        {
            if (this.ApplyBtn.Enabled)
            {
                if (this.SaveSettings())
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }
            }
            else
            {
                if (this._settingsModified)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                this.Close();
            }

            if (this._identityChanged && this._settingsModified)
            {
                MessageBox.Show(this, PISDKControls.Properties.Resources.BUF_SRV_RESTART);
            }
        }

        /// <summary>
        /// CancelBtn also has DialogResult.Cancel, so the modal caller receives Cancel. Changes
        /// already applied are not rolled back.
        /// </summary>
        void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The constructor's own selection also fires this event; the final ApplyBtn.Enabled =
        /// false in the constructor undoes that.
        /// </summary>
        void StartupTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyBtn.Enabled = true;
        }

        private void UpdateServiceStatusTimer_Tick(object sender, EventArgs e)
        {
            UpdateServiceStatusLabel(false);
        }

    }
}
