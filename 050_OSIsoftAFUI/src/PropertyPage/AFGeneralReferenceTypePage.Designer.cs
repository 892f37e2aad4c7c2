namespace OSIsoft.AF.UI.PropertyPage
{
	partial class AFGeneralReferenceTypePage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralReferenceTypePage));
			this.txtName = new AFTextBoxCtrl();
			this.label1 = new System.Windows.Forms.Label();
			this.txtParentName = new AFTextBoxCtrl();
			this.label8 = new System.Windows.Forms.Label();
			this.afCategories = new AFCategoriesCtrl();
			this.label9 = new System.Windows.Forms.Label();
			this.cmbReferenceStrength = new AFComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.txtChildName = new AFTextBoxCtrl();
			this.label11 = new System.Windows.Forms.Label();
			this.labelAllowedParentElementTemplate = new System.Windows.Forms.Label();
			this.cmbAllowedParentElementTemplate = new AFComboBox();
			this.labelAllowedChildElementTemplate = new System.Windows.Forms.Label();
			this.cmbAllowedChildElementTemplate = new AFComboBox();
			this.linkSecurity = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtParentName
			// 
			resources.ApplyResources(this.txtParentName, "txtParentName");
			this.txtParentName.Name = "txtParentName";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// afCategories
			// 
			resources.ApplyResources(this.afCategories, "afCategories");
			this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afCategories.Name = "afCategories";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// cmbReferenceStrength
			// 
			resources.ApplyResources(this.cmbReferenceStrength, "cmbReferenceStrength");
			this.cmbReferenceStrength.FormattingEnabled = true;
			this.cmbReferenceStrength.Name = "cmbReferenceStrength";
			this.cmbReferenceStrength.SelectedIndexChanged += new System.EventHandler(this.cmbReferenceStrength_SelectedIndexChanged);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// txtChildName
			// 
			resources.ApplyResources(this.txtChildName, "txtChildName");
			this.txtChildName.Name = "txtChildName";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// labelAllowedParentElementTemplate
			// 
			resources.ApplyResources(this.labelAllowedParentElementTemplate, "labelAllowedParentElementTemplate");
			this.labelAllowedParentElementTemplate.Name = "labelAllowedParentElementTemplate";
			// 
			// cmbAllowedParentElementTemplate
			// 
			resources.ApplyResources(this.cmbAllowedParentElementTemplate, "cmbAllowedParentElementTemplate");
			this.cmbAllowedParentElementTemplate.FormattingEnabled = true;
			this.cmbAllowedParentElementTemplate.Name = "cmbAllowedParentElementTemplate";
			// 
			// labelAllowedChildElementTemplate
			// 
			resources.ApplyResources(this.labelAllowedChildElementTemplate, "labelAllowedChildElementTemplate");
			this.labelAllowedChildElementTemplate.Name = "labelAllowedChildElementTemplate";
			// 
			// cmbAllowedChildElementTemplate
			// 
			resources.ApplyResources(this.cmbAllowedChildElementTemplate, "cmbAllowedChildElementTemplate");
			this.cmbAllowedChildElementTemplate.FormattingEnabled = true;
			this.cmbAllowedChildElementTemplate.Name = "cmbAllowedChildElementTemplate";
			// 
			// linkSecurity
			// 
			resources.ApplyResources(this.linkSecurity, "linkSecurity");
			this.linkSecurity.Name = "linkSecurity";
			this.linkSecurity.TabStop = true;
			this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
			// 
			// AFGeneralReferenceTypePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.linkSecurity);
			this.Controls.Add(this.cmbAllowedChildElementTemplate);
			this.Controls.Add(this.labelAllowedChildElementTemplate);
			this.Controls.Add(this.cmbAllowedParentElementTemplate);
			this.Controls.Add(this.labelAllowedParentElementTemplate);
			this.Controls.Add(this.afCategories);
			this.Controls.Add(this.cmbReferenceStrength);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.txtParentName);
			this.Controls.Add(this.txtChildName);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label1);
			this.Name = "AFGeneralReferenceTypePage";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private AFTextBoxCtrl txtName;
		private System.Windows.Forms.Label label1;
		private AFTextBoxCtrl txtParentName;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private AFCategoriesCtrl afCategories;
		private AFComboBox cmbReferenceStrength;
		private AFTextBoxCtrl txtChildName;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label labelAllowedParentElementTemplate;
		private AFComboBox cmbAllowedParentElementTemplate;
		private System.Windows.Forms.Label labelAllowedChildElementTemplate;
		private AFComboBox cmbAllowedChildElementTemplate;
		private System.Windows.Forms.LinkLabel linkSecurity;
	}
}
