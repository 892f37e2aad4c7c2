namespace OSIsoft.AF.UI.PropertyPage
{
    partial class AFGeneralUOMPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralUOMPage));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtCanonicalUOM = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtAbbreviation = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label4 = new System.Windows.Forms.Label();
            this.labelReferenceUOM = new System.Windows.Forms.Label();
            this.cmbReferenceUOM = new OSIsoft.AF.UI.AFComboBox();
            this.grpType = new System.Windows.Forms.GroupBox();
            this.panelSimple = new System.Windows.Forms.Panel();
            this.txtSimpleFormulaDisplay = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtSimpleOffset = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtSimpleFactor = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.radioFormula = new System.Windows.Forms.RadioButton();
            this.radioSimple = new System.Windows.Forms.RadioButton();
            this.panelFormula = new System.Windows.Forms.Panel();
            this.txtFormulaFrom = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtFormulaTo = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.labelFormulaFrom = new System.Windows.Forms.Label();
            this.labelFormulaTo = new System.Windows.Forms.Label();
            this.labelMethod = new System.Windows.Forms.Label();
            this.txtDayBasedTimeIntegralUOM = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.labelDayBasedTimeIntegralUOM = new System.Windows.Forms.Label();
            this.txtTimeIntegralUOM = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label8 = new System.Windows.Forms.Label();
            this.grpDefaultTotalUoms = new System.Windows.Forms.GroupBox();
            this.gridMappings = new System.Windows.Forms.DataGridView();
            this.colGroup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMapping = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.grpUOMGroupMappings = new System.Windows.Forms.GroupBox();
            this.txtOrigin = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.labelOrigin = new System.Windows.Forms.Label();
            this.grpType.SuspendLayout();
            this.panelSimple.SuspendLayout();
            this.panelFormula.SuspendLayout();
            this.grpDefaultTotalUoms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMappings)).BeginInit();
            this.grpUOMGroupMappings.SuspendLayout();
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
            this.txtName.TextChanged += new System.EventHandler(this.OnChange);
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtCanonicalUOM
            // 
            resources.ApplyResources(this.txtCanonicalUOM, "txtCanonicalUOM");
            this.txtCanonicalUOM.Name = "txtCanonicalUOM";
            this.txtCanonicalUOM.ReadOnly = true;
            // 
            // txtAbbreviation
            // 
            resources.ApplyResources(this.txtAbbreviation, "txtAbbreviation");
            this.txtAbbreviation.Name = "txtAbbreviation";
            this.txtAbbreviation.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // labelReferenceUOM
            // 
            resources.ApplyResources(this.labelReferenceUOM, "labelReferenceUOM");
            this.labelReferenceUOM.Name = "labelReferenceUOM";
            // 
            // cmbReferenceUOM
            // 
            resources.ApplyResources(this.cmbReferenceUOM, "cmbReferenceUOM");
            this.cmbReferenceUOM.FormattingEnabled = true;
            this.cmbReferenceUOM.Name = "cmbReferenceUOM";
            this.cmbReferenceUOM.SelectedIndexChanged += new System.EventHandler(this.OnChange);
            // 
            // grpType
            // 
            resources.ApplyResources(this.grpType, "grpType");
            this.grpType.Controls.Add(this.panelSimple);
            this.grpType.Controls.Add(this.radioFormula);
            this.grpType.Controls.Add(this.radioSimple);
            this.grpType.Controls.Add(this.panelFormula);
            this.grpType.Name = "grpType";
            this.grpType.TabStop = false;
            // 
            // panelSimple
            // 
            resources.ApplyResources(this.panelSimple, "panelSimple");
            this.panelSimple.Controls.Add(this.txtSimpleFormulaDisplay);
            this.panelSimple.Controls.Add(this.txtSimpleOffset);
            this.panelSimple.Controls.Add(this.label6);
            this.panelSimple.Controls.Add(this.label5);
            this.panelSimple.Controls.Add(this.txtSimpleFactor);
            this.panelSimple.Name = "panelSimple";
            // 
            // txtSimpleFormulaDisplay
            // 
            resources.ApplyResources(this.txtSimpleFormulaDisplay, "txtSimpleFormulaDisplay");
            this.txtSimpleFormulaDisplay.Name = "txtSimpleFormulaDisplay";
            this.txtSimpleFormulaDisplay.ReadOnly = true;
            // 
            // txtSimpleOffset
            // 
            resources.ApplyResources(this.txtSimpleOffset, "txtSimpleOffset");
            this.txtSimpleOffset.Name = "txtSimpleOffset";
            this.txtSimpleOffset.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtSimpleFactor
            // 
            resources.ApplyResources(this.txtSimpleFactor, "txtSimpleFactor");
            this.txtSimpleFactor.Name = "txtSimpleFactor";
            this.txtSimpleFactor.TextChanged += new System.EventHandler(this.OnChange);
            // 
            // radioFormula
            // 
            resources.ApplyResources(this.radioFormula, "radioFormula");
            this.radioFormula.Name = "radioFormula";
            this.radioFormula.TabStop = true;
            this.radioFormula.UseVisualStyleBackColor = true;
            this.radioFormula.CheckedChanged += new System.EventHandler(this.radioFormula_CheckedChanged);
            // 
            // radioSimple
            // 
            resources.ApplyResources(this.radioSimple, "radioSimple");
            this.radioSimple.Name = "radioSimple";
            this.radioSimple.TabStop = true;
            this.radioSimple.UseVisualStyleBackColor = true;
            this.radioSimple.CheckedChanged += new System.EventHandler(this.radioSimple_CheckedChanged);
            // 
            // panelFormula
            // 
            resources.ApplyResources(this.panelFormula, "panelFormula");
            this.panelFormula.Controls.Add(this.txtFormulaFrom);
            this.panelFormula.Controls.Add(this.txtFormulaTo);
            this.panelFormula.Controls.Add(this.labelFormulaFrom);
            this.panelFormula.Controls.Add(this.labelFormulaTo);
            this.panelFormula.Name = "panelFormula";
            // 
            // txtFormulaFrom
            // 
            resources.ApplyResources(this.txtFormulaFrom, "txtFormulaFrom");
            this.txtFormulaFrom.Name = "txtFormulaFrom";
            // 
            // txtFormulaTo
            // 
            resources.ApplyResources(this.txtFormulaTo, "txtFormulaTo");
            this.txtFormulaTo.Name = "txtFormulaTo";
            // 
            // labelFormulaFrom
            // 
            resources.ApplyResources(this.labelFormulaFrom, "labelFormulaFrom");
            this.labelFormulaFrom.Name = "labelFormulaFrom";
            // 
            // labelFormulaTo
            // 
            resources.ApplyResources(this.labelFormulaTo, "labelFormulaTo");
            this.labelFormulaTo.Name = "labelFormulaTo";
            // 
            // labelMethod
            // 
            resources.ApplyResources(this.labelMethod, "labelMethod");
            this.labelMethod.Name = "labelMethod";
            // 
            // txtDayBasedTimeIntegralUOM
            // 
            resources.ApplyResources(this.txtDayBasedTimeIntegralUOM, "txtDayBasedTimeIntegralUOM");
            this.txtDayBasedTimeIntegralUOM.Name = "txtDayBasedTimeIntegralUOM";
            this.txtDayBasedTimeIntegralUOM.ReadOnly = true;
            // 
            // labelDayBasedTimeIntegralUOM
            // 
            resources.ApplyResources(this.labelDayBasedTimeIntegralUOM, "labelDayBasedTimeIntegralUOM");
            this.labelDayBasedTimeIntegralUOM.Name = "labelDayBasedTimeIntegralUOM";
            // 
            // txtTimeIntegralUOM
            // 
            resources.ApplyResources(this.txtTimeIntegralUOM, "txtTimeIntegralUOM");
            this.txtTimeIntegralUOM.Name = "txtTimeIntegralUOM";
            this.txtTimeIntegralUOM.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // grpDefaultTotalUoms
            // 
            resources.ApplyResources(this.grpDefaultTotalUoms, "grpDefaultTotalUoms");
            this.grpDefaultTotalUoms.Controls.Add(this.labelDayBasedTimeIntegralUOM);
            this.grpDefaultTotalUoms.Controls.Add(this.txtTimeIntegralUOM);
            this.grpDefaultTotalUoms.Controls.Add(this.txtDayBasedTimeIntegralUOM);
            this.grpDefaultTotalUoms.Controls.Add(this.label8);
            this.grpDefaultTotalUoms.Name = "grpDefaultTotalUoms";
            this.grpDefaultTotalUoms.TabStop = false;
            // 
            // gridMappings
            // 
            this.gridMappings.AllowUserToAddRows = false;
            this.gridMappings.AllowUserToDeleteRows = false;
            this.gridMappings.AllowUserToResizeRows = false;
            resources.ApplyResources(this.gridMappings, "gridMappings");
            this.gridMappings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridMappings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colGroup,
            this.colMapping});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridMappings.DefaultCellStyle = dataGridViewCellStyle1;
            this.gridMappings.MultiSelect = false;
            this.gridMappings.Name = "gridMappings";
            this.gridMappings.RowHeadersVisible = false;
            this.gridMappings.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMappings_CellEnter);
            this.gridMappings.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridMappings_CellValueChanged);
            this.gridMappings.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridMappings_CurrentCellDirtyStateChanged);
            this.gridMappings.EnabledChanged += new System.EventHandler(this.gridMappings_EnabledChanged);
            // 
            // colGroup
            // 
            resources.ApplyResources(this.colGroup, "colGroup");
            this.colGroup.Name = "colGroup";
            this.colGroup.ReadOnly = true;
            // 
            // colMapping
            // 
            this.colMapping.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colMapping.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colMapping.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.colMapping, "colMapping");
            this.colMapping.MaxDropDownItems = 100;
            this.colMapping.Name = "colMapping";
            this.colMapping.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colMapping.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // grpUOMGroupMappings
            // 
            resources.ApplyResources(this.grpUOMGroupMappings, "grpUOMGroupMappings");
            this.grpUOMGroupMappings.Controls.Add(this.gridMappings);
            this.grpUOMGroupMappings.Name = "grpUOMGroupMappings";
            this.grpUOMGroupMappings.TabStop = false;
            // 
            // txtOrigin
            // 
            resources.ApplyResources(this.txtOrigin, "txtOrigin");
            this.txtOrigin.Name = "txtOrigin";
            this.txtOrigin.ReadOnly = true;
            // 
            // labelOrigin
            // 
            resources.ApplyResources(this.labelOrigin, "labelOrigin");
            this.labelOrigin.Name = "labelOrigin";
            // 
            // AFGeneralUOMPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtOrigin);
            this.Controls.Add(this.labelOrigin);
            this.Controls.Add(this.grpUOMGroupMappings);
            this.Controls.Add(this.grpDefaultTotalUoms);
            this.Controls.Add(this.labelMethod);
            this.Controls.Add(this.grpType);
            this.Controls.Add(this.cmbReferenceUOM);
            this.Controls.Add(this.labelReferenceUOM);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtAbbreviation);
            this.Controls.Add(this.txtCanonicalUOM);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralUOMPage";
            this.Resize += new System.EventHandler(this.AFGeneralUOMPage_Resize);
            this.grpType.ResumeLayout(false);
            this.grpType.PerformLayout();
            this.panelSimple.ResumeLayout(false);
            this.panelSimple.PerformLayout();
            this.panelFormula.ResumeLayout(false);
            this.panelFormula.PerformLayout();
            this.grpDefaultTotalUoms.ResumeLayout(false);
            this.grpDefaultTotalUoms.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridMappings)).EndInit();
            this.grpUOMGroupMappings.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private OSIsoft.AF.UI.AFTextBoxCtrl txtDescription;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtCanonicalUOM;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtAbbreviation;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelReferenceUOM;
        private OSIsoft.AF.UI.AFComboBox cmbReferenceUOM;
        private System.Windows.Forms.GroupBox grpType;
        private System.Windows.Forms.RadioButton radioFormula;
        private System.Windows.Forms.RadioButton radioSimple;
        private System.Windows.Forms.Label labelMethod;
        private System.Windows.Forms.Panel panelFormula;
        private System.Windows.Forms.Label labelFormulaFrom;
        private System.Windows.Forms.Label labelFormulaTo;
        private System.Windows.Forms.Panel panelSimple;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtFormulaFrom;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtFormulaTo;
        private System.Windows.Forms.Label label5;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtSimpleFactor;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtSimpleOffset;
        private System.Windows.Forms.Label label6;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtSimpleFormulaDisplay;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtDayBasedTimeIntegralUOM;
        private System.Windows.Forms.Label labelDayBasedTimeIntegralUOM;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtTimeIntegralUOM;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox grpDefaultTotalUoms;
        private System.Windows.Forms.DataGridView gridMappings;
        private System.Windows.Forms.GroupBox grpUOMGroupMappings;
        private OSIsoft.AF.UI.AFTextBoxCtrl txtOrigin;
        private System.Windows.Forms.Label labelOrigin;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGroup;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMapping;
    }
}
