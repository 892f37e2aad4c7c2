namespace OSIsoft.AF.UI
{
    partial class AFElementCriteriaCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFElementCriteriaCtrl));
            this.comboType = new OSIsoft.AF.UI.AFComboBox();
            this.labelType = new System.Windows.Forms.Label();
            this.txtSearchRoot = new OSIsoft.AF.UI.AFElementFindCtrl();
            this.label3 = new System.Windows.Forms.Label();
            this.chkSearchSubElements = new System.Windows.Forms.CheckBox();
            this.labelTemplate = new System.Windows.Forms.Label();
            this.comboTemplate = new OSIsoft.AF.UI.AFComboBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labelCategory = new System.Windows.Forms.Label();
            this.comboCategory = new OSIsoft.AF.UI.AFComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkSearchByAttributes = new System.Windows.Forms.CheckBox();
            this.afSearchOperationCtrl1 = new OSIsoft.AF.UI.AFSearchOperationCtrl();
            this.afSearchOperationCtrl2 = new OSIsoft.AF.UI.AFSearchOperationCtrl();
            this.afSearchOperationCtrl3 = new OSIsoft.AF.UI.AFSearchOperationCtrl();
            this.labelQueryValues = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // comboType
            // 
            resources.ApplyResources(this.comboType, "comboType");
            this.comboType.DropDownHeight = 1200;
            this.comboType.Name = "comboType";
            this.comboType.SelectionChangeCommitted += new System.EventHandler(this.comboType_SelectionChangeCommitted);
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // txtSearchRoot
            // 
            this.txtSearchRoot.AllowEmptyText = true;
            resources.ApplyResources(this.txtSearchRoot, "txtSearchRoot");
            this.txtSearchRoot.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtSearchRoot.Name = "txtSearchRoot";
            this.txtSearchRoot.AFElementUpdated += new OSIsoft.AF.UI.AFElementFindCtrl.AFElementUpdatedEventHandler(this.txtSearchRoot_AFElementUpdated);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // chkSearchSubElements
            // 
            resources.ApplyResources(this.chkSearchSubElements, "chkSearchSubElements");
            this.chkSearchSubElements.Name = "chkSearchSubElements";
            this.chkSearchSubElements.CheckedChanged += new System.EventHandler(this.chkSearchSubElements_CheckedChanged);
            // 
            // labelTemplate
            // 
            resources.ApplyResources(this.labelTemplate, "labelTemplate");
            this.labelTemplate.Name = "labelTemplate";
            // 
            // comboTemplate
            // 
            resources.ApplyResources(this.comboTemplate, "comboTemplate");
            this.comboTemplate.DropDownHeight = 1200;
            this.comboTemplate.Name = "comboTemplate";
            this.comboTemplate.SelectionChangeCommitted += new System.EventHandler(this.comboTemplate_SelectionChangeCommitted);
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // labelCategory
            // 
            resources.ApplyResources(this.labelCategory, "labelCategory");
            this.labelCategory.Name = "labelCategory";
            // 
            // comboCategory
            // 
            resources.ApplyResources(this.comboCategory, "comboCategory");
            this.comboCategory.DropDownHeight = 1200;
            this.comboCategory.Name = "comboCategory";
            this.comboCategory.SelectionChangeCommitted += new System.EventHandler(this.comboCategory_SelectionChangeCommitted);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkSearchByAttributes
            // 
            resources.ApplyResources(this.chkSearchByAttributes, "chkSearchByAttributes");
            this.chkSearchByAttributes.Name = "chkSearchByAttributes";
            this.chkSearchByAttributes.CheckedChanged += new System.EventHandler(this.chkSearchByAttributes_CheckedChanged);
            // 
            // afSearchOperationCtrl1
            // 
            resources.ApplyResources(this.afSearchOperationCtrl1, "afSearchOperationCtrl1");
            this.afSearchOperationCtrl1.Name = "afSearchOperationCtrl1";
            // 
            // afSearchOperationCtrl2
            // 
            resources.ApplyResources(this.afSearchOperationCtrl2, "afSearchOperationCtrl2");
            this.afSearchOperationCtrl2.Name = "afSearchOperationCtrl2";
            // 
            // afSearchOperationCtrl3
            // 
            resources.ApplyResources(this.afSearchOperationCtrl3, "afSearchOperationCtrl3");
            this.afSearchOperationCtrl3.Name = "afSearchOperationCtrl3";
            // 
            // labelQueryValues
            // 
            resources.ApplyResources(this.labelQueryValues, "labelQueryValues");
            this.labelQueryValues.Name = "labelQueryValues";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
            // 
            // AFElementCriteriaCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelQueryValues);
            this.Controls.Add(this.afSearchOperationCtrl3);
            this.Controls.Add(this.afSearchOperationCtrl2);
            this.Controls.Add(this.afSearchOperationCtrl1);
            this.Controls.Add(this.chkSearchByAttributes);
            this.Controls.Add(this.comboType);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.txtSearchRoot);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chkSearchSubElements);
            this.Controls.Add(this.labelTemplate);
            this.Controls.Add(this.comboTemplate);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labelCategory);
            this.Controls.Add(this.comboCategory);
            this.Controls.Add(this.label1);
            this.Name = "AFElementCriteriaCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private OSIsoft.AF.UI.AFComboBox comboType;
        private System.Windows.Forms.Label labelType;
        private OSIsoft.AF.UI.AFElementFindCtrl txtSearchRoot;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkSearchSubElements;
        private System.Windows.Forms.Label labelTemplate;
        private OSIsoft.AF.UI.AFComboBox comboTemplate;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label labelCategory;
        private OSIsoft.AF.UI.AFComboBox comboCategory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkSearchByAttributes;
        private OSIsoft.AF.UI.AFSearchOperationCtrl afSearchOperationCtrl1;
        private OSIsoft.AF.UI.AFSearchOperationCtrl afSearchOperationCtrl2;
        private OSIsoft.AF.UI.AFSearchOperationCtrl afSearchOperationCtrl3;
        private System.Windows.Forms.Label labelQueryValues;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox txtDescription;
    }
}
