/*
 * Builds a read-only table of capability names and supported flags from the dictionary passed to
 * the constructor, but only when some running process name contains "pibufss" or "pisdkqass". If
 * no such process is found, or the dictionary is empty, the grid and its heading are hidden and
 * the status label shows a resource message instead. The single button serves as both the accept
 * and the cancel button and just closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    class CapabilitiesForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView bufssCapabilitiesDGV;
        private System.Windows.Forms.DataGridViewTextBoxColumn Capability;
        private System.Windows.Forms.DataGridViewTextBoxColumn Supported;
        private System.Windows.Forms.Label tableHeadingLabel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Label StatusLabel;

        public CapabilitiesForm(Dictionary<string, string> SupportedFeaturesDictionary)
        {
            InitializeComponent();

            bool isRunning = false;
            bool value = false;
            // Matching is by substring, so any process whose name merely contains either text
            // counts as running.
            foreach (Process process in Process.GetProcesses()) {
                if (process.ProcessName.Contains("pibufss") || process.ProcessName.Contains("pisdkqass"))
                    isRunning = true;
            }

            // BUFSS - Collect data
            if (isRunning)
            {
                // Running but with no entries: the STAT_LBL_INSTVER resource text is shown instead
                // of an empty table.
                if (SupportedFeaturesDictionary.Count == 0)
                {
                    tableHeadingLabel.Visible = false;
                    bufssCapabilitiesDGV.Visible = false;
                    StatusLabel.Text = Resources.STAT_LBL_INSTVER;
                    StatusLabel.Visible = true;
                }
                else
                {
                    foreach (KeyValuePair<string, string> keyvalue in SupportedFeaturesDictionary)
                    {                        
                        // Values are parsed as integers and any nonzero number becomes true, e.g.
                        // "1" or "5" gives true and "0" gives false; null or empty gives false,
                        // and non-integer text makes int.Parse throw out of the constructor.
                        if(!String.IsNullOrEmpty(keyvalue.Value))
                            value = Convert.ToBoolean(int.Parse(keyvalue.Value));
                        else 
                            value = false;
                        this.bufssCapabilitiesDGV.Rows.Add(new object[] { keyvalue.Key, value });
                    }
                }
            }
            else
            {
                tableHeadingLabel.Visible = false;
                bufssCapabilitiesDGV.Visible = false;
                StatusLabel.Text = Resources.STAT_LBL_NOTRUN;
                StatusLabel.Visible = true;
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CapabilitiesForm));
            this.bufssCapabilitiesDGV = new System.Windows.Forms.DataGridView();
            this.Capability = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Supported = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableHeadingLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.StatusLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.bufssCapabilitiesDGV)).BeginInit();
            this.SuspendLayout();
            // 
            // bufssCapabilitiesDGV
            // 
            this.bufssCapabilitiesDGV.AllowUserToAddRows = false;
            this.bufssCapabilitiesDGV.AllowUserToDeleteRows = false;
            this.bufssCapabilitiesDGV.AllowUserToResizeRows = false;
            this.bufssCapabilitiesDGV.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.bufssCapabilitiesDGV.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.bufssCapabilitiesDGV.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.bufssCapabilitiesDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.bufssCapabilitiesDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Capability,
            this.Supported});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.bufssCapabilitiesDGV.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.bufssCapabilitiesDGV, "bufssCapabilitiesDGV");
            this.bufssCapabilitiesDGV.MultiSelect = false;
            this.bufssCapabilitiesDGV.Name = "bufssCapabilitiesDGV";
            this.bufssCapabilitiesDGV.RowHeadersVisible = false;
            this.bufssCapabilitiesDGV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            // 
            // Capability
            // 
            resources.ApplyResources(this.Capability, "Capability");
            this.Capability.Name = "Capability";
            this.Capability.ReadOnly = true;
            // 
            // Supported
            // 
            resources.ApplyResources(this.Supported, "Supported");
            this.Supported.Name = "Supported";
            this.Supported.ReadOnly = true;
            // 
            // tableHeadingLabel
            // 
            resources.ApplyResources(this.tableHeadingLabel, "tableHeadingLabel");
            this.tableHeadingLabel.Name = "tableHeadingLabel";
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.Name = "StatusLabel";
            // 
            // CapabilitiesForm
            // 
            this.AcceptButton = this.OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.OKButton;
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.tableHeadingLabel);
            this.Controls.Add(this.bufssCapabilitiesDGV);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CapabilitiesForm";
            ((System.ComponentModel.ISupportInitialize)(this.bufssCapabilitiesDGV)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
