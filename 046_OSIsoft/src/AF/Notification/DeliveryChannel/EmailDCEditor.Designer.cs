namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class EmailDCEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailDCEditor));
            this.boxEmail = new System.Windows.Forms.GroupBox();
            this.gbAddresses = new System.Windows.Forms.GroupBox();
            this.tlpAddresses = new System.Windows.Forms.TableLayoutPanel();
            this.tlpWarnPicFromEmailText = new System.Windows.Forms.TableLayoutPanel();
            this.txtFromEmailAddress = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.fromEmailWarnPic = new System.Windows.Forms.PictureBox();
            this.tlpWarnPicToEmailText = new System.Windows.Forms.TableLayoutPanel();
            this.txtToEmailAddress = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toEmailWarnPic = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.optEmailAddress = new System.Windows.Forms.RadioButton();
            this.optRetrieveFromAttribute = new System.Windows.Forms.RadioButton();
            this.PnlToEmailType = new System.Windows.Forms.Panel();
            this.lblToEmailType = new System.Windows.Forms.Label();
            this.tlpFromOptions = new System.Windows.Forms.TableLayoutPanel();
            this.optGlobal = new System.Windows.Forms.RadioButton();
            this.optCustom = new System.Windows.Forms.RadioButton();
            this.pnlFromAddress = new System.Windows.Forms.Panel();
            this.lblFromEmailAddress = new System.Windows.Forms.Label();
            this.pnlToAddress = new System.Windows.Forms.Panel();
            this.lblToEmailAddress = new System.Windows.Forms.Label();
            this.boxOptions = new System.Windows.Forms.GroupBox();
            this.chkUseHtml = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.boxEmail.SuspendLayout();
            this.gbAddresses.SuspendLayout();
            this.tlpAddresses.SuspendLayout();
            this.tlpWarnPicFromEmailText.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fromEmailWarnPic)).BeginInit();
            this.tlpWarnPicToEmailText.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toEmailWarnPic)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.PnlToEmailType.SuspendLayout();
            this.tlpFromOptions.SuspendLayout();
            this.pnlFromAddress.SuspendLayout();
            this.pnlToAddress.SuspendLayout();
            this.boxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // boxEmail
            // 
            resources.ApplyResources(this.boxEmail, "boxEmail");
            this.boxEmail.Controls.Add(this.gbAddresses);
            this.boxEmail.Controls.Add(this.boxOptions);
            this.boxEmail.Name = "boxEmail";
            this.boxEmail.TabStop = false;
            // 
            // gbAddresses
            // 
            resources.ApplyResources(this.gbAddresses, "gbAddresses");
            this.gbAddresses.Controls.Add(this.tlpAddresses);
            this.gbAddresses.Name = "gbAddresses";
            this.gbAddresses.TabStop = false;
            // 
            // tlpAddresses
            // 
            resources.ApplyResources(this.tlpAddresses, "tlpAddresses");
            this.tlpAddresses.Controls.Add(this.tlpWarnPicFromEmailText, 1, 3);
            this.tlpAddresses.Controls.Add(this.tlpWarnPicToEmailText, 1, 1);
            this.tlpAddresses.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tlpAddresses.Controls.Add(this.PnlToEmailType, 0, 0);
            this.tlpAddresses.Controls.Add(this.tlpFromOptions, 1, 2);
            this.tlpAddresses.Controls.Add(this.pnlFromAddress, 0, 2);
            this.tlpAddresses.Controls.Add(this.pnlToAddress, 0, 1);
            this.tlpAddresses.Name = "tlpAddresses";
            // 
            // tlpWarnPicFromEmailText
            // 
            resources.ApplyResources(this.tlpWarnPicFromEmailText, "tlpWarnPicFromEmailText");
            this.tlpWarnPicFromEmailText.Controls.Add(this.txtFromEmailAddress, 0, 0);
            this.tlpWarnPicFromEmailText.Controls.Add(this.panel2, 0, 0);
            this.tlpWarnPicFromEmailText.Name = "tlpWarnPicFromEmailText";
            // 
            // txtFromEmailAddress
            // 
            resources.ApplyResources(this.txtFromEmailAddress, "txtFromEmailAddress");
            this.txtFromEmailAddress.Name = "txtFromEmailAddress";
            this.toolTip1.SetToolTip(this.txtFromEmailAddress, resources.GetString("txtFromEmailAddress.ToolTip"));
            this.txtFromEmailAddress.Validating += new System.ComponentModel.CancelEventHandler(this.FromEmailTxtBox_Validating);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.fromEmailWarnPic);
            this.panel2.Name = "panel2";
            // 
            // fromEmailWarnPic
            // 
            resources.ApplyResources(this.fromEmailWarnPic, "fromEmailWarnPic");
            this.fromEmailWarnPic.Name = "fromEmailWarnPic";
            this.fromEmailWarnPic.TabStop = false;
            // 
            // tlpWarnPicToEmailText
            // 
            resources.ApplyResources(this.tlpWarnPicToEmailText, "tlpWarnPicToEmailText");
            this.tlpWarnPicToEmailText.Controls.Add(this.txtToEmailAddress, 1, 0);
            this.tlpWarnPicToEmailText.Controls.Add(this.panel1, 0, 0);
            this.tlpWarnPicToEmailText.Name = "tlpWarnPicToEmailText";
            // 
            // txtToEmailAddress
            // 
            resources.ApplyResources(this.txtToEmailAddress, "txtToEmailAddress");
            this.txtToEmailAddress.Name = "txtToEmailAddress";
            this.toolTip1.SetToolTip(this.txtToEmailAddress, resources.GetString("txtToEmailAddress.ToolTip"));
            this.txtToEmailAddress.Validating += new System.ComponentModel.CancelEventHandler(this.ToEmailTxtBox_Validating);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.toEmailWarnPic);
            this.panel1.Name = "panel1";
            // 
            // toEmailWarnPic
            // 
            resources.ApplyResources(this.toEmailWarnPic, "toEmailWarnPic");
            this.toEmailWarnPic.Name = "toEmailWarnPic";
            this.toEmailWarnPic.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.optEmailAddress, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.optRetrieveFromAttribute, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // optEmailAddress
            // 
            resources.ApplyResources(this.optEmailAddress, "optEmailAddress");
            this.optEmailAddress.Name = "optEmailAddress";
            this.optEmailAddress.TabStop = true;
            this.toolTip1.SetToolTip(this.optEmailAddress, resources.GetString("optEmailAddress.ToolTip"));
            this.optEmailAddress.UseVisualStyleBackColor = true;
            // 
            // optRetrieveFromAttribute
            // 
            resources.ApplyResources(this.optRetrieveFromAttribute, "optRetrieveFromAttribute");
            this.optRetrieveFromAttribute.Name = "optRetrieveFromAttribute";
            this.optRetrieveFromAttribute.TabStop = true;
            this.toolTip1.SetToolTip(this.optRetrieveFromAttribute, resources.GetString("optRetrieveFromAttribute.ToolTip"));
            this.optRetrieveFromAttribute.UseVisualStyleBackColor = true;
            this.optRetrieveFromAttribute.CheckedChanged += new System.EventHandler(this.OptRetrieveFromAttribute_CheckedChanged);
            // 
            // PnlToEmailType
            // 
            resources.ApplyResources(this.PnlToEmailType, "PnlToEmailType");
            this.PnlToEmailType.Controls.Add(this.lblToEmailType);
            this.PnlToEmailType.Name = "PnlToEmailType";
            // 
            // lblToEmailType
            // 
            resources.ApplyResources(this.lblToEmailType, "lblToEmailType");
            this.lblToEmailType.Name = "lblToEmailType";
            // 
            // tlpFromOptions
            // 
            resources.ApplyResources(this.tlpFromOptions, "tlpFromOptions");
            this.tlpFromOptions.Controls.Add(this.optGlobal, 0, 0);
            this.tlpFromOptions.Controls.Add(this.optCustom, 1, 0);
            this.tlpFromOptions.Name = "tlpFromOptions";
            // 
            // optGlobal
            // 
            resources.ApplyResources(this.optGlobal, "optGlobal");
            this.optGlobal.Name = "optGlobal";
            this.optGlobal.TabStop = true;
            this.toolTip1.SetToolTip(this.optGlobal, resources.GetString("optGlobal.ToolTip"));
            this.optGlobal.UseVisualStyleBackColor = true;
            this.optGlobal.CheckedChanged += new System.EventHandler(this.OptGlobal_CheckedChanged);
            // 
            // optCustom
            // 
            resources.ApplyResources(this.optCustom, "optCustom");
            this.optCustom.Name = "optCustom";
            this.optCustom.TabStop = true;
            this.toolTip1.SetToolTip(this.optCustom, resources.GetString("optCustom.ToolTip"));
            this.optCustom.UseVisualStyleBackColor = true;
            this.optCustom.CheckedChanged += new System.EventHandler(this.OptCustom_CheckedChanged);
            // 
            // pnlFromAddress
            // 
            resources.ApplyResources(this.pnlFromAddress, "pnlFromAddress");
            this.pnlFromAddress.Controls.Add(this.lblFromEmailAddress);
            this.pnlFromAddress.Name = "pnlFromAddress";
            // 
            // lblFromEmailAddress
            // 
            resources.ApplyResources(this.lblFromEmailAddress, "lblFromEmailAddress");
            this.lblFromEmailAddress.Name = "lblFromEmailAddress";
            // 
            // pnlToAddress
            // 
            resources.ApplyResources(this.pnlToAddress, "pnlToAddress");
            this.pnlToAddress.Controls.Add(this.lblToEmailAddress);
            this.pnlToAddress.Name = "pnlToAddress";
            // 
            // lblToEmailAddress
            // 
            resources.ApplyResources(this.lblToEmailAddress, "lblToEmailAddress");
            this.lblToEmailAddress.Name = "lblToEmailAddress";
            // 
            // boxOptions
            // 
            resources.ApplyResources(this.boxOptions, "boxOptions");
            this.boxOptions.Controls.Add(this.chkUseHtml);
            this.boxOptions.Name = "boxOptions";
            this.boxOptions.TabStop = false;
            // 
            // chkUseHtml
            // 
            resources.ApplyResources(this.chkUseHtml, "chkUseHtml");
            this.chkUseHtml.Name = "chkUseHtml";
            this.toolTip1.SetToolTip(this.chkUseHtml, resources.GetString("chkUseHtml.ToolTip"));
            this.chkUseHtml.UseVisualStyleBackColor = true;
            this.chkUseHtml.CheckedChanged += new System.EventHandler(this.ChkUseHtml_CheckedChanged);
            // 
            // EmailDCEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.boxEmail);
            this.Name = "EmailDCEditor";
            this.boxEmail.ResumeLayout(false);
            this.gbAddresses.ResumeLayout(false);
            this.tlpAddresses.ResumeLayout(false);
            this.tlpAddresses.PerformLayout();
            this.tlpWarnPicFromEmailText.ResumeLayout(false);
            this.tlpWarnPicFromEmailText.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fromEmailWarnPic)).EndInit();
            this.tlpWarnPicToEmailText.ResumeLayout(false);
            this.tlpWarnPicToEmailText.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.toEmailWarnPic)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.PnlToEmailType.ResumeLayout(false);
            this.PnlToEmailType.PerformLayout();
            this.tlpFromOptions.ResumeLayout(false);
            this.tlpFromOptions.PerformLayout();
            this.pnlFromAddress.ResumeLayout(false);
            this.pnlFromAddress.PerformLayout();
            this.pnlToAddress.ResumeLayout(false);
            this.pnlToAddress.PerformLayout();
            this.boxOptions.ResumeLayout(false);
            this.boxOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox boxEmail;
        private System.Windows.Forms.Label lblToEmailAddress;
        private System.Windows.Forms.TextBox txtToEmailAddress;
        private System.Windows.Forms.TextBox txtFromEmailAddress;
        private System.Windows.Forms.Label lblFromEmailAddress;
        private System.Windows.Forms.RadioButton optCustom;
        private System.Windows.Forms.RadioButton optGlobal;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox boxOptions;
        private System.Windows.Forms.CheckBox chkUseHtml;
        private System.Windows.Forms.TableLayoutPanel tlpAddresses;
        private System.Windows.Forms.TableLayoutPanel tlpFromOptions;
        private System.Windows.Forms.Panel pnlFromAddress;
        private System.Windows.Forms.Panel pnlToAddress;
        private System.Windows.Forms.GroupBox gbAddresses;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RadioButton optEmailAddress;
        private System.Windows.Forms.RadioButton optRetrieveFromAttribute;
        private System.Windows.Forms.Panel PnlToEmailType;
        private System.Windows.Forms.Label lblToEmailType;
        private System.Windows.Forms.TableLayoutPanel tlpWarnPicToEmailText;
        private System.Windows.Forms.PictureBox toEmailWarnPic;
        private System.Windows.Forms.TableLayoutPanel tlpWarnPicFromEmailText;
        private System.Windows.Forms.PictureBox fromEmailWarnPic;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
    }
}
