using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
	internal partial class AFSummaryValuesDataPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFSummaryValuesDataPage));
			this.afDataGridView = new AFDataGridView();
			this.labelAttribute = new AFLabel();
			this.txtAttribute = new AFTextButtonCtrl();
			this.labelStartTime = new AFLabel();
			this.pickerStartTime = new AFDateTimePickerCtrl();
			this.pickerEndTime = new AFDateTimePickerCtrl();
			this.btnRefresh = new AFButton();
			this.statusStrip = new StatusStrip();
			this.toolStripStatusLabel = new ToolStripStatusLabel();
			this.labelEndTime = new AFLabel();
			this.btnReset = new AFButton();
			this.afAdjustTimeRange = new AFTimeRangeAdjustCtrl();
			this.labelWeighting = new AFLabel();
			this.cmbWeighting = new AFComboBox();
			((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).BeginInit();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// afDataGridView
			// 
			this.afDataGridView.AllowUserToAddRows = false;
			this.afDataGridView.AllowUserToDeleteRows = false;
			this.afDataGridView.AllowUserToResizeRows = false;
			resources.ApplyResources(this.afDataGridView, "afDataGridView");
			this.afDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.afDataGridView.Name = "afDataGridView";
			this.afDataGridView.ReadOnly = true;
			this.afDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.afDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			// 
			// labelAttribute
			// 
			resources.ApplyResources(this.labelAttribute, "labelAttribute");
			this.labelAttribute.BackColor = System.Drawing.Color.Transparent;
			this.labelAttribute.Name = "labelAttribute";
			// 
			// txtAttribute
			// 
			this.txtAttribute.AutoValidate = AutoValidate.EnablePreventFocusChange;
			resources.ApplyResources(this.txtAttribute, "txtAttribute");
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
			this.pickerStartTime.AutoValidate = AutoValidate.EnablePreventFocusChange;
			this.pickerStartTime.ImageIndex = 1;
			resources.ApplyResources(this.pickerStartTime, "pickerStartTime");
			this.pickerStartTime.Name = "pickerStartTime";
			this.pickerStartTime.ShowTimesHelpContext = true;
			// 
			// pickerEndTime
			// 
			this.pickerEndTime.AutoValidate = AutoValidate.EnablePreventFocusChange;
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
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
            this.toolStripStatusLabel});
			this.statusStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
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
			// btnReset
			// 
			resources.ApplyResources(this.btnReset, "btnReset");
			this.btnReset.Name = "btnReset";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// afAdjustTimeRange
			// 
			resources.ApplyResources(this.afAdjustTimeRange, "afAdjustTimeRange");
			this.afAdjustTimeRange.Name = "afAdjustTimeRange";
			// 
			// labelWeighting
			// 
			resources.ApplyResources(this.labelWeighting, "labelWeighting");
			this.labelWeighting.BackColor = System.Drawing.Color.Transparent;
			this.labelWeighting.Name = "labelWeighting";
			// 
			// cmbWeighting
			// 
			this.cmbWeighting.DropDownHeight = 1020;
			this.cmbWeighting.FormattingEnabled = true;
			resources.ApplyResources(this.cmbWeighting, "cmbWeighting");
			this.cmbWeighting.Name = "cmbWeighting";
			// 
			// AFSummaryValuesDataPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.labelWeighting);
			this.Controls.Add(this.cmbWeighting);
			this.Controls.Add(afAdjustTimeRange);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.labelEndTime);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.pickerEndTime);
			this.Controls.Add(this.pickerStartTime);
			this.Controls.Add(this.labelStartTime);
			this.Controls.Add(this.txtAttribute);
			this.Controls.Add(this.labelAttribute);
			this.Controls.Add(this.afDataGridView);
			this.Name = "AFSummaryValuesDataPage";
			((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).EndInit();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private AFDataGridView afDataGridView;
		private AFLabel labelAttribute;
		private AFTextButtonCtrl txtAttribute;
		private AFLabel labelStartTime;
		private AFDateTimePickerCtrl pickerStartTime;
		private AFDateTimePickerCtrl pickerEndTime;
		private AFButton btnRefresh;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private AFLabel labelEndTime;
		private AFButton btnReset;
		private AFTimeRangeAdjustCtrl afAdjustTimeRange;
		private AFLabel labelWeighting;
		private AFComboBox cmbWeighting;
	} // From
} // namespace
