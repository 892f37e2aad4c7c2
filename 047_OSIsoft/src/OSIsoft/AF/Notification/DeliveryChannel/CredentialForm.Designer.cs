namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class CredentialForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CredentialForm));
            this.tblLayoutCredentials = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.OptionGroupBox = new System.Windows.Forms.GroupBox();
            this.rbtnWindows = new System.Windows.Forms.RadioButton();
            this.rbtnBasic = new System.Windows.Forms.RadioButton();
            this.rbtnAnonymous = new System.Windows.Forms.RadioButton();
            this.CredentialErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.txtBoxStatus = new System.Windows.Forms.RichTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.authOptionDescription = new System.Windows.Forms.TableLayoutPanel();
            this.infoIcon = new System.Windows.Forms.PictureBox();
            this.authDescription = new System.Windows.Forms.TextBox();
            this.tblSavedWarning = new System.Windows.Forms.TableLayoutPanel();
            this.warnIcon = new System.Windows.Forms.PictureBox();
            this.txtCredentialsSavedWarning = new System.Windows.Forms.RichTextBox();
            this.tblLayoutCredentials.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.OptionGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CredentialErrorProvider)).BeginInit();
            this.authOptionDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).BeginInit();
            this.tblSavedWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warnIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // tblLayoutCredentials
            // 
            resources.ApplyResources(this.tblLayoutCredentials, "tblLayoutCredentials");
            this.tblLayoutCredentials.Controls.Add(this.label2, 0, 1);
            this.tblLayoutCredentials.Controls.Add(this.label1, 0, 0);
            this.tblLayoutCredentials.Controls.Add(this.txtUserName, 1, 0);
            this.tblLayoutCredentials.Controls.Add(this.txtPassword, 1, 1);
            this.tblLayoutCredentials.Name = "tblLayoutCredentials";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateInputText);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateInputText);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBox1.Image = UIResources.Eye;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RevealPassword);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ObscurePassword);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.BtnSave_Click);
            // 
            // OptionGroupBox
            // 
            resources.ApplyResources(this.OptionGroupBox, "OptionGroupBox");
            this.OptionGroupBox.Controls.Add(this.rbtnWindows);
            this.OptionGroupBox.Controls.Add(this.rbtnBasic);
            this.OptionGroupBox.Controls.Add(this.rbtnAnonymous);
            this.OptionGroupBox.Name = "OptionGroupBox";
            this.OptionGroupBox.TabStop = false;
            // 
            // rbtnWindows
            // 
            resources.ApplyResources(this.rbtnWindows, "rbtnWindows");
            this.rbtnWindows.CausesValidation = false;
            this.rbtnWindows.Checked = true;
            this.rbtnWindows.Name = "rbtnWindows";
            this.rbtnWindows.TabStop = true;
            this.rbtnWindows.UseVisualStyleBackColor = true;
            // 
            // rbtnBasic
            // 
            resources.ApplyResources(this.rbtnBasic, "rbtnBasic");
            this.rbtnBasic.CausesValidation = false;
            this.rbtnBasic.Name = "rbtnBasic";
            this.rbtnBasic.UseVisualStyleBackColor = true;
            this.rbtnBasic.CheckedChanged += new System.EventHandler(this.OptionsCheckedChanged);
            // 
            // rbtnAnonymous
            // 
            resources.ApplyResources(this.rbtnAnonymous, "rbtnAnonymous");
            this.rbtnAnonymous.CausesValidation = false;
            this.rbtnAnonymous.Name = "rbtnAnonymous";
            this.rbtnAnonymous.UseVisualStyleBackColor = true;
            this.rbtnAnonymous.CheckedChanged += new System.EventHandler(this.OptionsCheckedChanged);
            // 
            // CredentialErrorProvider
            // 
            this.CredentialErrorProvider.ContainerControl = this;
            resources.ApplyResources(this.CredentialErrorProvider, "CredentialErrorProvider");
            // 
            // txtBoxStatus
            // 
            resources.ApplyResources(this.txtBoxStatus, "txtBoxStatus");
            this.txtBoxStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBoxStatus.CausesValidation = false;
            this.txtBoxStatus.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtBoxStatus.DetectUrls = false;
            this.txtBoxStatus.Name = "txtBoxStatus";
            this.txtBoxStatus.ReadOnly = true;
            this.txtBoxStatus.ShortcutsEnabled = false;
            this.txtBoxStatus.TabStop = false;
            this.txtBoxStatus.TextChanged += new System.EventHandler(this.HideCursor);
            this.txtBoxStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.HideCursor);
            this.txtBoxStatus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.HideCursor);
            // 
            // authOptionDescription
            // 
            resources.ApplyResources(this.authOptionDescription, "authOptionDescription");
            this.authOptionDescription.Controls.Add(this.infoIcon, 0, 0);
            this.authOptionDescription.Controls.Add(this.authDescription, 1, 0);
            this.authOptionDescription.Name = "authOptionDescription";
            // 
            // infoIcon
            // 
            this.infoIcon.BackColor = System.Drawing.SystemColors.Control;
            this.infoIcon.Image = UIResources.StatusInformation_16x;
            resources.ApplyResources(this.infoIcon, "infoIcon");
            this.infoIcon.Name = "infoIcon";
            this.infoIcon.TabStop = false;
            // 
            // authDescription
            // 
            resources.ApplyResources(this.authDescription, "authDescription");
            this.authDescription.BackColor = System.Drawing.SystemColors.Control;
            this.authDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.authDescription.Name = "authDescription";
            this.authDescription.ReadOnly = true;
            this.authDescription.TabStop = false;
            // 
            // tblSavedWarning
            // 
            resources.ApplyResources(this.tblSavedWarning, "tblSavedWarning");
            this.tblSavedWarning.BackColor = System.Drawing.Color.Cornsilk;
            this.tblSavedWarning.Controls.Add(this.warnIcon, 0, 0);
            this.tblSavedWarning.Controls.Add(this.txtCredentialsSavedWarning, 1, 0);
            this.tblSavedWarning.Name = "tblSavedWarning";
            // 
            // warnIcon
            // 
            resources.ApplyResources(this.warnIcon, "warnIcon");
            this.warnIcon.BackColor = System.Drawing.Color.Cornsilk;
            this.warnIcon.Image = UIResources.Status_Warning;
            this.warnIcon.Name = "warnIcon";
            this.warnIcon.TabStop = false;
            // 
            // txtCredentialsSavedWarning
            // 
            this.txtCredentialsSavedWarning.BackColor = System.Drawing.Color.Cornsilk;
            this.txtCredentialsSavedWarning.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtCredentialsSavedWarning, "txtCredentialsSavedWarning");
            this.txtCredentialsSavedWarning.Name = "txtCredentialsSavedWarning";
            this.txtCredentialsSavedWarning.ReadOnly = true;
            this.txtCredentialsSavedWarning.ShortcutsEnabled = false;
            // 
            // CredentialForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.txtBoxStatus);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.OptionGroupBox);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.authOptionDescription);
            this.Controls.Add(this.tblLayoutCredentials);
            this.Controls.Add(this.tblSavedWarning);
            this.Name = "CredentialForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CredentialForm_FormClosing);
            this.Load += new System.EventHandler(this.CredentialForm_Load);
            this.tblLayoutCredentials.ResumeLayout(false);
            this.tblLayoutCredentials.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.OptionGroupBox.ResumeLayout(false);
            this.OptionGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CredentialErrorProvider)).EndInit();
            this.authOptionDescription.ResumeLayout(false);
            this.authOptionDescription.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.infoIcon)).EndInit();
            this.tblSavedWarning.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.warnIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tblLayoutCredentials;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ErrorProvider CredentialErrorProvider;
        private System.Windows.Forms.GroupBox OptionGroupBox;
        private System.Windows.Forms.RadioButton rbtnBasic;
        private System.Windows.Forms.RadioButton rbtnAnonymous;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.RichTextBox txtBoxStatus;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton rbtnWindows;
        private System.Windows.Forms.TableLayoutPanel authOptionDescription;
        private System.Windows.Forms.PictureBox infoIcon;
        private System.Windows.Forms.TextBox authDescription;
        private System.Windows.Forms.TableLayoutPanel tblSavedWarning;
        private System.Windows.Forms.PictureBox warnIcon;
        private System.Windows.Forms.RichTextBox txtCredentialsSavedWarning;
    }
}
