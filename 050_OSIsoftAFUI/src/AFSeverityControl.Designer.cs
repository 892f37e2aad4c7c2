using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	partial class AFSeverityControl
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
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFSeverityControl));
			this.btnComparer = new OSIsoft.AF.UI.AFButton();
			this.labelSeverity = new OSIsoft.AF.UI.AFLabel();
			this.contextMenuOperators = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cmbSeverity = new OSIsoft.AF.UI.AFComboBox();
			this.SuspendLayout();
			// 
			// btnComparer
			// 
			resources.ApplyResources(this.btnComparer, "btnComparer");
			this.btnComparer.Name = "btnComparer";
			this.btnComparer.Tag = "";
			this.btnComparer.UseVisualStyleBackColor = true;
			// 
			// labelSeverity
			// 
			resources.ApplyResources(this.labelSeverity, "labelSeverity");
			this.labelSeverity.BackColor = System.Drawing.Color.Transparent;
			this.labelSeverity.Name = "labelSeverity";
			// 
			// contextMenuOperators
			// 
			this.contextMenuOperators.Name = "contextMenuOperators";
			resources.ApplyResources(this.contextMenuOperators, "contextMenuOperators");
			// 
			// cmbSeverity
			// 
			this.cmbSeverity.FormattingEnabled = true;
			resources.ApplyResources(this.cmbSeverity, "cmbSeverity");
			this.cmbSeverity.Name = "cmbSeverity";
			// 
			// AFSeverityControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cmbSeverity);
			this.Controls.Add(this.labelSeverity);
			this.Controls.Add(this.btnComparer);
			this.Name = "AFSeverityControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private AFButton btnComparer;
		private AFLabel labelSeverity;
		private ContextMenuStrip contextMenuOperators;
		private AFComboBox cmbSeverity;
	}
}
