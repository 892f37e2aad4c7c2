namespace OSIsoft.AF.UI.PropertyPage
{
    partial class AFGeneralSecurityMappingPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralSecurityMappingPage));
            this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblAccount = new System.Windows.Forms.Label();
            this.lblIdentity = new System.Windows.Forms.Label();
            this.txtAccount = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.cmbSecurityIdentity = new OSIsoft.AF.UI.AFComboBox();
            this.lblAccountSID = new System.Windows.Forms.Label();
            this.txtAccountSID = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.btnSelectAccount = new OSIsoft.AF.UI.AFButton();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // lblAccount
            // 
            resources.ApplyResources(this.lblAccount, "lblAccount");
            this.lblAccount.Name = "lblAccount";
            // 
            // lblIdentity
            // 
            resources.ApplyResources(this.lblIdentity, "lblIdentity");
            this.lblIdentity.Name = "lblIdentity";
            // 
            // txtAccount
            // 
            resources.ApplyResources(this.txtAccount, "txtAccount");
            this.txtAccount.Name = "txtAccount";
            // 
            // cmbSecurityIdentity
            // 
            resources.ApplyResources(this.cmbSecurityIdentity, "cmbSecurityIdentity");
            this.cmbSecurityIdentity.FormattingEnabled = true;
            this.cmbSecurityIdentity.Name = "cmbSecurityIdentity";
            this.cmbSecurityIdentity.SelectionChangeCommitted += new System.EventHandler(this.cmbSecurityIdentity_SelectionChangeCommitted);
            // 
            // lblAccountSID
            // 
            resources.ApplyResources(this.lblAccountSID, "lblAccountSID");
            this.lblAccountSID.Name = "lblAccountSID";
            // 
            // txtAccountSID
            // 
            resources.ApplyResources(this.txtAccountSID, "txtAccountSID");
            this.txtAccountSID.Name = "txtAccountSID";
            this.txtAccountSID.ReadOnly = true;
            // 
            // btnSelectAccount
            // 
            resources.ApplyResources(this.btnSelectAccount, "btnSelectAccount");
            this.btnSelectAccount.Name = "btnSelectAccount";
            this.btnSelectAccount.UseVisualStyleBackColor = true;
            this.btnSelectAccount.Click += new System.EventHandler(this.btnSelectAccount_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // AFGeneralSecurityMappingPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSelectAccount);
            this.Controls.Add(this.txtAccountSID);
            this.Controls.Add(this.lblAccountSID);
            this.Controls.Add(this.cmbSecurityIdentity);
            this.Controls.Add(this.txtAccount);
            this.Controls.Add(this.lblIdentity);
            this.Controls.Add(this.lblAccount);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblName);
            this.Name = "AFGeneralSecurityMappingPage";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private OSIsoft.AF.UI.AFTextBoxCtrl txtDescription;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.Label lblIdentity;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtAccount;
        private OSIsoft.AF.UI.AFComboBox cmbSecurityIdentity;
        private System.Windows.Forms.Label lblAccountSID;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtAccountSID;
        private OSIsoft.AF.UI.AFButton btnSelectAccount;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
