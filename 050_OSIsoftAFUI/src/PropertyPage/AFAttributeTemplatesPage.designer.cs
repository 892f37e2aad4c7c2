namespace OSIsoft.AF.UI.PropertyPage
{
    partial class AFAttributeTemplatesPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAttributeTemplatesPage));
            this.afCategories = new OSIsoft.AF.UI.AFCategoriesCtrl();
            this.cmbDataReference = new OSIsoft.AF.UI.AFComboBox();
            this.cmbValueType = new OSIsoft.AF.UI.AFTypesDropDown();
            this.cmbUOM = new OSIsoft.AF.UI.AFUOMDropDown();
            this.txtSettings = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.valueName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.valueValue = new OSIsoft.AF.UI.AFValueTypedCell();
            this.valueDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnSettings = new OSIsoft.AF.UI.AFButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.cmbProperties = new OSIsoft.AF.UI.AFPropertiesDropDown();
            this.valueDisplayDigits = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label8 = new System.Windows.Forms.Label();
            this.btnPredictions = new System.Windows.Forms.LinkLabel();
            this.btnLimits = new System.Windows.Forms.LinkLabel();
            this.lblDisplayDigits = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // afCategories
            // 
            resources.ApplyResources(this.afCategories, "afCategories");
            this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.errorProvider.SetIconAlignment(this.afCategories, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("afCategories.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.afCategories, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("afCategories.IconAlignment1"))));
            this.afCategories.Name = "afCategories";
            // 
            // cmbDataReference
            // 
            resources.ApplyResources(this.cmbDataReference, "cmbDataReference");
            this.cmbDataReference.DropDownHeight = 1200;
            this.cmbDataReference.DropImmediately = false;
            this.cmbDataReference.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.cmbDataReference, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbDataReference.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.cmbDataReference, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbDataReference.IconAlignment1"))));
            this.cmbDataReference.Name = "cmbDataReference";
            // 
            // cmbValueType
            // 
            resources.ApplyResources(this.cmbValueType, "cmbValueType");
            this.cmbValueType.DropDownHeight = 1200;
            this.cmbValueType.DropImmediately = false;
            this.warningProvider.SetIconAlignment(this.cmbValueType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbValueType.IconAlignment"))));
            this.errorProvider.SetIconAlignment(this.cmbValueType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbValueType.IconAlignment1"))));
            this.cmbValueType.Name = "cmbValueType";
            // 
            // cmbUOM
            // 
            resources.ApplyResources(this.cmbUOM, "cmbUOM");
            this.cmbUOM.DropDownHeight = 1200;
            this.cmbUOM.DropImmediately = false;
            this.cmbUOM.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.cmbUOM, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbUOM.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.cmbUOM, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbUOM.IconAlignment1"))));
            this.cmbUOM.Name = "cmbUOM";
            // 
            // txtSettings
            // 
            resources.ApplyResources(this.txtSettings, "txtSettings");
            this.txtSettings.Name = "txtSettings";
            //
            // valueName
            // 
            resources.ApplyResources(this.valueName, "valueName");
            this.errorProvider.SetIconAlignment(this.valueName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueName.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.valueName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueName.IconAlignment1"))));
            this.valueName.Name = "valueName";
            // 
            // valueValue
            // 
            resources.ApplyResources(this.valueValue, "valueValue");
            this.valueValue.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.valueValue.DisplayDigits = -5;
            this.valueValue.DropImmediately = false;
            this.errorProvider.SetIconAlignment(this.valueValue, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueValue.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.valueValue, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueValue.IconAlignment1"))));
            this.valueValue.Name = "valueValue";
            // 
            //valueDescription
            //
            resources.ApplyResources(this.valueDescription, "valueDescription");
            this.errorProvider.SetIconAlignment(this.valueDescription, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueDescription.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.valueDescription, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueDescription.IconAlignment1"))));
            this.valueDescription.Name = "valueDescription";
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
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // btnSettings
            // 
            resources.ApplyResources(this.btnSettings, "btnSettings");
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            this.toolTip.StripAmpersands = true;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // cmbProperties
            // 
            resources.ApplyResources(this.cmbProperties, "cmbProperties");
            this.cmbProperties.FormattingEnabled = true;
            this.errorProvider.SetIconAlignment(this.cmbProperties, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbProperties.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.cmbProperties, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cmbProperties.IconAlignment1"))));
            this.cmbProperties.Name = "cmbProperties";
            // 
            // valueDisplayDigits
            // 
            resources.ApplyResources(this.valueDisplayDigits, "valueDisplayDigits");
            this.errorProvider.SetIconAlignment(this.valueDisplayDigits, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueDisplayDigits.IconAlignment"))));
            this.warningProvider.SetIconAlignment(this.valueDisplayDigits, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("valueDisplayDigits.IconAlignment1"))));
            this.valueDisplayDigits.Name = "valueDisplayDigits";
            // 
            // warningProvider
            // 
            this.warningProvider.ContainerControl = this;
            resources.ApplyResources(this.warningProvider, "warningProvider");
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // btnPredictions
            // 
            resources.ApplyResources(this.btnPredictions, "btnPredictions");
            this.btnPredictions.Name = "btnPredictions";
            this.btnPredictions.TabStop = true;
            this.btnPredictions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnPredictions_LinkClicked);
            // 
            // btnLimits
            // 
            resources.ApplyResources(this.btnLimits, "btnLimits");
            this.btnLimits.Name = "btnLimits";
            this.btnLimits.TabStop = true;
            this.btnLimits.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnLimits_LinkClicked);
            // 
            // lblDisplayDigits
            // 
            resources.ApplyResources(this.lblDisplayDigits, "lblDisplayDigits");
            this.lblDisplayDigits.Name = "lblDisplayDigits";
            // 
            // AFAttributeTemplatesPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblDisplayDigits);
            this.Controls.Add(this.valueDisplayDigits);
            this.Controls.Add(this.cmbProperties);
            this.Controls.Add(this.btnPredictions);
            this.Controls.Add(this.btnLimits);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.valueName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtSettings);
            this.Controls.Add(this.valueDescription);
            this.Controls.Add(this.afCategories);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.cmbDataReference);
            this.Controls.Add(this.cmbUOM);
            this.Controls.Add(this.cmbValueType);
            this.Controls.Add(this.valueValue);
            this.Name = "AFAttributeTemplatesPage";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.warningProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected bool mbValueTypesEditable = true;
        protected bool mbDataReferencesEditable = true;
        protected bool mbSettingsEditable = true;
        protected bool mbUOMsEditable = true;
        protected bool mbConfigurationItemsEditable = true;
        protected bool mbIndexedValuesEditable = true;
        protected bool mbNamesEditable = true;
        protected bool mbDescriptionsEditable = true;
        protected bool mbValuesEditable = true;

        protected bool mbDoReinitializeAll = false;
        protected bool mbResetValueType = false;
        protected bool mbCheckTheValueState = false;

        private bool mExceptionThrownGettingValue = false;
        private bool mReinitializeDataReferenceFields = false;
        private bool reinitProperties = false;
        private bool mValueEditorTypesMatch = false;
        private System.Type mLastValueEditorType = null;
        private bool mInReinitializeAll = false;

        protected AFDatabase mDatabase = null;
        private System.Drawing.Icon mWarningIcon;

        private OSIsoft.AF.UI.AFCategoriesCtrl afCategories;
        private OSIsoft.AF.UI.AFComboBox cmbDataReference;
        private OSIsoft.AF.UI.AFUOMDropDown cmbUOM;

        private OSIsoft.AF.UI.AFTextBoxCtrl txtSettings;
        private OSIsoft.AF.UI.AFTextBoxCtrl valueName;
        private OSIsoft.AF.UI.AFValueTypedCell valueValue;
        private OSIsoft.AF.UI.AFTextBoxCtrl valueDescription;
        private OSIsoft.AF.UI.AFTypesDropDown cmbValueType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private OSIsoft.AF.UI.AFButton btnSettings;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolTip toolTip;
        public System.Windows.Forms.ErrorProvider errorProvider;
        public System.Windows.Forms.ErrorProvider warningProvider;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.LinkLabel btnPredictions;
        private System.Windows.Forms.LinkLabel btnLimits;
        private AFPropertiesDropDown cmbProperties;
        private System.Windows.Forms.Label lblDisplayDigits;
        private AFTextBoxCtrl valueDisplayDigits;
    }
}
