namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class EmailGlobalConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblSMTPServer;
        private System.Windows.Forms.Label lblBackupSMTPServer;
        private System.Windows.Forms.Label lblSMTPSendTimeout;
        private System.Windows.Forms.Label lblSMTPBackupFailBackTime;
        private System.Windows.Forms.Label lblSenderEmail;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tlpAll;
        private OSIsoft.AN.UI.TimeSpanControl tscSendTimeout;
        private System.Windows.Forms.CheckBox chkAllowFrom;
        private System.Windows.Forms.TextBox txtSMTPServer;
        private System.Windows.Forms.TextBox txtSenderEmail;
        private System.Windows.Forms.TextBox txtBackupSMTPServer;
        private OSIsoft.AN.UI.TimeSpanControl tscBackupFailBackTime;
        private System.Windows.Forms.Button btnTestPrimary;
        private System.Windows.Forms.Button btnTestBackup;
        private System.Windows.Forms.TableLayoutPanel tlpButtons;
        private System.Windows.Forms.NumericUpDown numBackupPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label lblSecondaryPort;
        private System.Windows.Forms.NumericUpDown numPrimaryPort;
        private System.Windows.Forms.LinkLabel lnkPrimarySecurity;
        private System.Windows.Forms.LinkLabel lnkBackupSecurity;
        private System.Windows.Forms.CheckBox chkSMTPEnableSSL;
        private System.Windows.Forms.TableLayoutPanel tlpSMTPSSLChk;
        private System.Windows.Forms.TableLayoutPanel tlpBackupSMTPSSLChk;
        private System.Windows.Forms.CheckBox chkBackupSMTPEnableSSL;
        private System.Windows.Forms.PictureBox backupSMTPSSLWarnPic;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.PictureBox smtpSSLWarnPic;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.btnTestPrimary = new System.Windows.Forms.Button();
            this.btnTestBackup = new System.Windows.Forms.Button();
            this.tscSendTimeout = new OSIsoft.AN.UI.TimeSpanControl();
            this.chkAllowFrom = new System.Windows.Forms.CheckBox();
            this.txtSenderEmail = new System.Windows.Forms.TextBox();
            this.tlpAll = new System.Windows.Forms.TableLayoutPanel();
            this.tlpBackupSMTPSSLChk = new System.Windows.Forms.TableLayoutPanel();
            this.chkBackupSMTPEnableSSL = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.backupSMTPSSLWarnPic = new System.Windows.Forms.PictureBox();
            this.numBackupPort = new System.Windows.Forms.NumericUpDown();
            this.tscBackupFailBackTime = new OSIsoft.AN.UI.TimeSpanControl();
            this.lblPort = new System.Windows.Forms.Label();
            this.numPrimaryPort = new System.Windows.Forms.NumericUpDown();
            this.lblSecondaryPort = new System.Windows.Forms.Label();
            this.lnkPrimarySecurity = new System.Windows.Forms.LinkLabel();
            this.lnkBackupSecurity = new System.Windows.Forms.LinkLabel();
            this.tlpSMTPSSLChk = new System.Windows.Forms.TableLayoutPanel();
            this.chkSMTPEnableSSL = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.smtpSSLWarnPic = new System.Windows.Forms.PictureBox();
            this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
            this.tlpAll.SuspendLayout();
            this.tlpBackupSMTPSSLChk.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backupSMTPSSLWarnPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBackupPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrimaryPort)).BeginInit();
            this.tlpSMTPSSLChk.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.smtpSSLWarnPic)).BeginInit();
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
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // txtBackupSMTPServer
            // 
            resources.ApplyResources(this.txtBackupSMTPServer, "txtBackupSMTPServer");
            this.txtBackupSMTPServer.Name = "txtBackupSMTPServer";
            this.toolTip1.SetToolTip(this.txtBackupSMTPServer, resources.GetString("txtBackupSMTPServer.ToolTip"));
            this.txtBackupSMTPServer.TextChanged += new System.EventHandler(this.TxtSMTPServer_TextChanged);
            // 
            // txtSMTPServer
            // 
            resources.ApplyResources(this.txtSMTPServer, "txtSMTPServer");
            this.txtSMTPServer.Name = "txtSMTPServer";
            this.toolTip1.SetToolTip(this.txtSMTPServer, resources.GetString("txtSMTPServer.ToolTip"));
            this.txtSMTPServer.TextChanged += new System.EventHandler(this.TxtSMTPServer_TextChanged);
            // 
            // btnTestPrimary
            // 
            resources.ApplyResources(this.btnTestPrimary, "btnTestPrimary");
            this.btnTestPrimary.Name = "btnTestPrimary";
            this.toolTip1.SetToolTip(this.btnTestPrimary, resources.GetString("btnTestPrimary.ToolTip"));
            this.btnTestPrimary.UseVisualStyleBackColor = true;
            this.btnTestPrimary.Click += new System.EventHandler(this.BtnTest_Click);
            // 
            // btnTestBackup
            // 
            resources.ApplyResources(this.btnTestBackup, "btnTestBackup");
            this.btnTestBackup.Name = "btnTestBackup";
            this.btnTestBackup.Tag = "";
            this.toolTip1.SetToolTip(this.btnTestBackup, resources.GetString("btnTestBackup.ToolTip"));
            this.btnTestBackup.UseVisualStyleBackColor = true;
            this.btnTestBackup.Click += new System.EventHandler(this.BtnTest_Click);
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
            // tlpAll
            // 
            resources.ApplyResources(this.tlpAll, "tlpAll");
            this.tlpAll.Controls.Add(this.tlpBackupSMTPSSLChk, 3, 3);
            this.tlpAll.Controls.Add(this.numBackupPort, 3, 2);
            this.tlpAll.Controls.Add(this.lblSMTPServer, 0, 0);
            this.tlpAll.Controls.Add(this.tscSendTimeout, 1, 6);
            this.tlpAll.Controls.Add(this.lblSenderEmail, 0, 4);
            this.tlpAll.Controls.Add(this.chkAllowFrom, 1, 5);
            this.tlpAll.Controls.Add(this.lblSMTPSendTimeout, 0, 6);
            this.tlpAll.Controls.Add(this.lblSMTPBackupFailBackTime, 0, 7);
            this.tlpAll.Controls.Add(this.txtSMTPServer, 1, 0);
            this.tlpAll.Controls.Add(this.txtSenderEmail, 1, 4);
            this.tlpAll.Controls.Add(this.txtBackupSMTPServer, 1, 2);
            this.tlpAll.Controls.Add(this.tscBackupFailBackTime, 1, 7);
            this.tlpAll.Controls.Add(this.btnTestPrimary, 4, 0);
            this.tlpAll.Controls.Add(this.btnTestBackup, 4, 2);
            this.tlpAll.Controls.Add(this.lblPort, 2, 0);
            this.tlpAll.Controls.Add(this.numPrimaryPort, 3, 0);
            this.tlpAll.Controls.Add(this.lblSecondaryPort, 2, 2);
            this.tlpAll.Controls.Add(this.lnkPrimarySecurity, 1, 1);
            this.tlpAll.Controls.Add(this.lnkBackupSecurity, 1, 3);
            this.tlpAll.Controls.Add(this.lblBackupSMTPServer, 0, 2);
            this.tlpAll.Controls.Add(this.tlpSMTPSSLChk, 3, 1);
            this.tlpAll.Name = "tlpAll";
            // 
            // tlpBackupSMTPSSLChk
            // 
            resources.ApplyResources(this.tlpBackupSMTPSSLChk, "tlpBackupSMTPSSLChk");
            this.tlpAll.SetColumnSpan(this.tlpBackupSMTPSSLChk, 2);
            this.tlpBackupSMTPSSLChk.Controls.Add(this.chkBackupSMTPEnableSSL, 1, 0);
            this.tlpBackupSMTPSSLChk.Controls.Add(this.panel1, 0, 0);
            this.tlpBackupSMTPSSLChk.Name = "tlpBackupSMTPSSLChk";
            // 
            // chkBackupSMTPEnableSSL
            // 
            resources.ApplyResources(this.chkBackupSMTPEnableSSL, "chkBackupSMTPEnableSSL");
            this.chkBackupSMTPEnableSSL.Name = "chkBackupSMTPEnableSSL";
            this.chkBackupSMTPEnableSSL.UseVisualStyleBackColor = true;
            this.chkBackupSMTPEnableSSL.CheckedChanged += new System.EventHandler(this.SMTPBackupSSL_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.backupSMTPSSLWarnPic);
            this.panel1.Name = "panel1";
            // 
            // backupSMTPSSLWarnPic
            // 
            this.backupSMTPSSLWarnPic.Image = global::OSIsoft.AF.Notification.DeliveryChannel.UIResources.Status_Warning;
            resources.ApplyResources(this.backupSMTPSSLWarnPic, "backupSMTPSSLWarnPic");
            this.backupSMTPSSLWarnPic.Name = "backupSMTPSSLWarnPic";
            this.backupSMTPSSLWarnPic.TabStop = false;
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
            // tscBackupFailBackTime
            // 
            resources.ApplyResources(this.tscBackupFailBackTime, "tscBackupFailBackTime");
            this.tscBackupFailBackTime.Name = "tscBackupFailBackTime";
            this.tscBackupFailBackTime.ReadOnly = false;
            this.tscBackupFailBackTime.Value = System.TimeSpan.Parse("00:00:00");
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Name = "lblPort";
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
            // lblSecondaryPort
            // 
            resources.ApplyResources(this.lblSecondaryPort, "lblSecondaryPort");
            this.lblSecondaryPort.Name = "lblSecondaryPort";
            // 
            // lnkPrimarySecurity
            // 
            resources.ApplyResources(this.lnkPrimarySecurity, "lnkPrimarySecurity");
            this.tlpAll.SetColumnSpan(this.lnkPrimarySecurity, 2);
            this.lnkPrimarySecurity.Name = "lnkPrimarySecurity";
            this.lnkPrimarySecurity.TabStop = true;
            this.lnkPrimarySecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkPrimarySecurity_LinkClicked);
            // 
            // lnkBackupSecurity
            // 
            resources.ApplyResources(this.lnkBackupSecurity, "lnkBackupSecurity");
            this.tlpAll.SetColumnSpan(this.lnkBackupSecurity, 2);
            this.lnkBackupSecurity.Name = "lnkBackupSecurity";
            this.lnkBackupSecurity.TabStop = true;
            this.lnkBackupSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkBackupSecurity_LinkClicked);
            // 
            // tlpSMTPSSLChk
            // 
            resources.ApplyResources(this.tlpSMTPSSLChk, "tlpSMTPSSLChk");
            this.tlpAll.SetColumnSpan(this.tlpSMTPSSLChk, 2);
            this.tlpSMTPSSLChk.Controls.Add(this.chkSMTPEnableSSL, 1, 0);
            this.tlpSMTPSSLChk.Controls.Add(this.panel2, 0, 0);
            this.tlpSMTPSSLChk.Name = "tlpSMTPSSLChk";
            // 
            // chkSMTPEnableSSL
            // 
            resources.ApplyResources(this.chkSMTPEnableSSL, "chkSMTPEnableSSL");
            this.chkSMTPEnableSSL.Name = "chkSMTPEnableSSL";
            this.chkSMTPEnableSSL.UseVisualStyleBackColor = true;
            this.chkSMTPEnableSSL.CheckedChanged += new System.EventHandler(this.SMTPSSL_CheckedChanged);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.smtpSSLWarnPic);
            this.panel2.Name = "panel2";
            // 
            // smtpSSLWarnPic
            // 
            this.smtpSSLWarnPic.Image = global::OSIsoft.AF.Notification.DeliveryChannel.UIResources.Status_Warning;
            resources.ApplyResources(this.smtpSSLWarnPic, "smtpSSLWarnPic");
            this.smtpSSLWarnPic.Name = "smtpSSLWarnPic";
            this.smtpSSLWarnPic.TabStop = false;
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
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tlpButtons);
            this.Controls.Add(this.tlpAll);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailGlobalConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.EmailGlobalConfig_Load);
            this.tlpAll.ResumeLayout(false);
            this.tlpAll.PerformLayout();
            this.tlpBackupSMTPSSLChk.ResumeLayout(false);
            this.tlpBackupSMTPSSLChk.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.backupSMTPSSLWarnPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBackupPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPrimaryPort)).EndInit();
            this.tlpSMTPSSLChk.ResumeLayout(false);
            this.tlpSMTPSSLChk.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.smtpSSLWarnPic)).EndInit();
            this.tlpButtons.ResumeLayout(false);
            this.tlpButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
