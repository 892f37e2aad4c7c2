using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	partial class AFVersionCompareDlg: IDisposable
	{
		#region Dispose Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFVersionCompareDlg));
			this.btnClose = new System.Windows.Forms.Button();
			this.afVersionCompare = new OSIsoft.AF.UI.AFVersionCompare();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// afVersionCompare
			// 
			resources.ApplyResources(this.afVersionCompare, "afVersionCompare");
			this.afVersionCompare.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.afVersionCompare.Name = "afVersionCompare";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// AFVersionCompareDlg
			// 
			this.AcceptButton = this.btnClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.afVersionCompare);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AFVersionCompareDlg";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Members

		private IContainer components;
		AFVersionCompare afVersionCompare;
		private Button btnClose;
		private Label label1;
		#endregion

	}
}
