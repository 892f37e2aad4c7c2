namespace OSIsoft.AF.UI.PropertyPage
{
    partial class AFGeneralTablePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralTablePage));
            this.txtDescription = new AFTextBoxCtrl();
            this.txtName = new AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnLink = new System.Windows.Forms.Button();
            this.txtPersistenceType = new System.Windows.Forms.TextBox();
            this.afCategories = new AFCategoriesCtrl();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbTimeZone = new AFComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbCacheInterval = new AFComboBox();
            this.txtCacheInterval = new AFTextBoxCtrl();
            this.chkConvertToLocal = new AFCheckBox();
            this.txtQuery = new System.Windows.Forms.TextBox();
            this.labelQuery = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnUnlink = new System.Windows.Forms.Button();
            this.lblConnection = new System.Windows.Forms.Label();
            this.linkSecurity = new System.Windows.Forms.LinkLabel();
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
            // btnImport
            // 
            resources.ApplyResources(this.btnImport, "btnImport");
            this.btnImport.Name = "btnImport";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnLink
            // 
            resources.ApplyResources(this.btnLink, "btnLink");
            this.btnLink.Name = "btnLink";
            this.btnLink.UseVisualStyleBackColor = true;
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // txtPersistenceType
            // 
            resources.ApplyResources(this.txtPersistenceType, "txtPersistenceType");
            this.txtPersistenceType.Name = "txtPersistenceType";
            this.txtPersistenceType.ReadOnly = true;
            // 
            // afCategories
            // 
            resources.ApplyResources(this.afCategories, "afCategories");
            this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afCategories.Name = "afCategories";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cmbTimeZone
            // 
            resources.ApplyResources(this.cmbTimeZone, "cmbTimeZone");
            this.cmbTimeZone.DropDownHeight = 1080;
            this.cmbTimeZone.FormattingEnabled = true;
            this.cmbTimeZone.Name = "cmbTimeZone";
            this.cmbTimeZone.Sorted = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cmbCacheInterval
            // 
            resources.ApplyResources(this.cmbCacheInterval, "cmbCacheInterval");
            this.cmbCacheInterval.DropDownHeight = 1080;
            this.cmbCacheInterval.FormattingEnabled = true;
            this.cmbCacheInterval.Name = "cmbCacheInterval";
            this.cmbCacheInterval.Sorted = false;
            this.cmbCacheInterval.SelectionChangeCommitted += new System.EventHandler(this.cmbCacheInterval_SelectionChangeCommitted);
            // 
            // txtCacheInterval
            // 
            resources.ApplyResources(this.txtCacheInterval, "txtCacheInterval");
            this.txtCacheInterval.Name = "txtCacheInterval";
            // 
            // chkConvertToLocal
            // 
            resources.ApplyResources(this.chkConvertToLocal, "chkConvertToLocal");
            this.chkConvertToLocal.Name = "chkConvertToLocal";
            this.chkConvertToLocal.UseVisualStyleBackColor = true;
            // 
            // txtQuery
            // 
            resources.ApplyResources(this.txtQuery, "txtQuery");
            this.txtQuery.Name = "txtQuery";
            this.txtQuery.ReadOnly = true;
            // 
            // labelQuery
            // 
            resources.ApplyResources(this.labelQuery, "labelQuery");
            this.labelQuery.Name = "labelQuery";
            // 
            // btnUnlink
            // 
            resources.ApplyResources(this.btnUnlink, "btnUnlink");
            this.btnUnlink.Name = "btnUnlink";
            this.btnUnlink.UseVisualStyleBackColor = true;
            this.btnUnlink.Click += new System.EventHandler(this.btnUnlink_Click);
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            // 
            // linkSecurity
            // 
            resources.ApplyResources(this.linkSecurity, "linkSecurity");
            this.linkSecurity.Name = "linkSecurity";
            this.linkSecurity.TabStop = true;
            this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
            // 
            // AFGeneralTablePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.linkSecurity);
            this.Controls.Add(this.lblConnection);
            this.Controls.Add(this.btnUnlink);
            this.Controls.Add(this.txtQuery);
            this.Controls.Add(this.labelQuery);
            this.Controls.Add(this.txtCacheInterval);
            this.Controls.Add(this.chkConvertToLocal);
            this.Controls.Add(this.cmbCacheInterval);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cmbTimeZone);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.afCategories);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtPersistenceType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnLink);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.txtName);
            this.Name = "AFGeneralTablePage";
            this.Resize += new System.EventHandler(this.AFGeneralTablePage_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnLink;
        private System.Windows.Forms.TextBox txtPersistenceType;
        private AFCategoriesCtrl afCategories;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private AFComboBox cmbTimeZone;
        private System.Windows.Forms.Label label6;
        private AFComboBox cmbCacheInterval;
        private AFTextBoxCtrl txtCacheInterval;
        private AFCheckBox chkConvertToLocal;
        private System.Windows.Forms.TextBox txtQuery;
        private System.Windows.Forms.Label labelQuery;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnUnlink;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.LinkLabel linkSecurity;
    }
}
