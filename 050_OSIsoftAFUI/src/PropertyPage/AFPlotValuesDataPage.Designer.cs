using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.PropertyPage
{
    partial class AFPlotValuesDataPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFPlotValuesDataPage));
            this.afDataGridView = new OSIsoft.AF.UI.AFDataGridView();
            this.labelAttribute = new OSIsoft.AF.UI.AFLabel();
            this.txtAttribute = new OSIsoft.AF.UI.AFTextButtonCtrl();
            this.labelStartTime = new OSIsoft.AF.UI.AFLabel();
            this.pickerStartTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.pickerEndTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.btnRefresh = new OSIsoft.AF.UI.AFButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.labelEndTime = new OSIsoft.AF.UI.AFLabel();
            this.lableNumberOfValues = new OSIsoft.AF.UI.AFLabel();
            this.numNumberOfValues = new OSIsoft.AF.UI.AFNumericUpDown();
            this.btnReset = new OSIsoft.AF.UI.AFButton();
            this.btnPlot = new OSIsoft.AF.UI.AFButton();
            this.afAdjustTimeRange = new OSIsoft.AF.UI.AFTimeRangeAdjustCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).BeginInit();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numNumberOfValues)).BeginInit();
            this.SuspendLayout();
            // 
            // afDataGridView
            // 
            this.afDataGridView.AllowUserToAddRows = false;
            this.afDataGridView.AllowUserToDeleteRows = false;
            this.afDataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.afDataGridView, "afDataGridView");
            this.afDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.afDataGridView.Name = "afDataGridView";
            this.afDataGridView.ReadOnly = true;
            this.afDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.afDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // labelAttribute
            // 
            resources.ApplyResources(this.labelAttribute, "labelAttribute");
            this.labelAttribute.BackColor = System.Drawing.Color.Transparent;
            this.labelAttribute.Name = "labelAttribute";
            // 
            // txtAttribute
            // 
            resources.ApplyResources(this.txtAttribute, "txtAttribute");
            this.txtAttribute.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtAttribute.Name = "txtAttribute";
            // 
            // labelStartTime
            // 
            resources.ApplyResources(this.labelStartTime, "labelStartTime");
            this.labelStartTime.BackColor = System.Drawing.Color.Transparent;
            this.labelStartTime.Name = "labelStartTime";
            // 
            // pickerStartTime
            // 
            this.pickerStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.pickerStartTime.ImageIndex = 1;
            resources.ApplyResources(this.pickerStartTime, "pickerStartTime");
            this.pickerStartTime.Name = "pickerStartTime";
            this.pickerStartTime.ShowTimesHelpContext = true;
            // 
            // pickerEndTime
            // 
            this.pickerEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.pickerEndTime.ImageIndex = 1;
            resources.ApplyResources(this.pickerEndTime, "pickerEndTime");
            this.pickerEndTime.Name = "pickerEndTime";
            this.pickerEndTime.ShowTimesHelpContext = true;
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.SizingGrip = false;
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
            this.toolStripStatusLabel.Spring = true;
            // 
            // labelEndTime
            // 
            resources.ApplyResources(this.labelEndTime, "labelEndTime");
            this.labelEndTime.BackColor = System.Drawing.Color.Transparent;
            this.labelEndTime.Name = "labelEndTime";
            // 
            // lableNumberOfValues
            // 
            resources.ApplyResources(this.lableNumberOfValues, "lableNumberOfValues");
            this.lableNumberOfValues.BackColor = System.Drawing.Color.Transparent;
            this.lableNumberOfValues.Name = "lableNumberOfValues";
            // 
            // numNumberOfValues
            // 
            this.numNumberOfValues.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            resources.ApplyResources(this.numNumberOfValues, "numNumberOfValues");
            this.numNumberOfValues.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numNumberOfValues.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numNumberOfValues.Name = "numNumberOfValues";
            this.numNumberOfValues.Value = new decimal(new int[] {
            kDefaultNumberOfValues,
            0,
            0,
            0});
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnPlot
            // 
            resources.ApplyResources(this.btnPlot, "btnPlot");
            this.btnPlot.Name = "btnPlot";
            this.btnPlot.UseVisualStyleBackColor = true;
            // 
            // afAdjustTimeRange
            // 
            resources.ApplyResources(this.afAdjustTimeRange, "afAdjustTimeRange");
            this.afAdjustTimeRange.Name = "afAdjustTimeRange";
            // 
            // AFPlotValuesDataPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.afAdjustTimeRange);
            this.Controls.Add(this.btnPlot);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.numNumberOfValues);
            this.Controls.Add(this.lableNumberOfValues);
            this.Controls.Add(this.labelEndTime);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.pickerEndTime);
            this.Controls.Add(this.pickerStartTime);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.labelStartTime);
            this.Controls.Add(this.txtAttribute);
            this.Controls.Add(this.labelAttribute);
            this.Controls.Add(this.afDataGridView);
            this.Name = "AFPlotValuesDataPage";
            ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numNumberOfValues)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private AFDataGridView afDataGridView;
        private AFLabel labelAttribute;
        private AFTextButtonCtrl txtAttribute;
        private AFLabel labelStartTime;
        private AFDateTimePickerCtrl pickerStartTime;
        private AFDateTimePickerCtrl pickerEndTime;
        private AFButton btnRefresh;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel toolStripStatusLabel;
        private AFLabel labelEndTime;
        private AFLabel lableNumberOfValues;
        private AFNumericUpDown numNumberOfValues;
        private AFButton btnReset;
        private AFButton btnPlot;
        private AFTimeRangeAdjustCtrl afAdjustTimeRange;
    }
}
