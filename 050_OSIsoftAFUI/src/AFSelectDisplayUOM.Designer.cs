namespace OSIsoft.AF.UI
{
	internal partial class AFSelectDisplayUOM
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The last label control.
		/// </summary>
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// The display units of measure ComboBox.
		/// </summary>
		private AFComboBox cmbUOMs;

		/// <summary>
		/// The "make persistent" CheckBox.
		/// </summary>
		private AFCheckBox chkPersistDisplayUOM;

		/// <summary>
		/// The btnOK button.
		/// </summary>
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// The btnClose button.
		/// </summary>
		private System.Windows.Forms.Button btnClose;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFSelectDisplayUOM));
			this.label1 = new System.Windows.Forms.Label();
			this.cmbUOMs = new OSIsoft.AF.UI.AFComboBox();
			this.chkPersistDisplayUOM = new OSIsoft.AF.UI.AFCheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cmbUOMs
			// 
			resources.ApplyResources(this.cmbUOMs, "cmbUOMs");
			this.cmbUOMs.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cmbUOMs.FormattingEnabled = true;
			this.cmbUOMs.Name = "cmbUOMs";
			this.cmbUOMs.TextCueColor = System.Drawing.SystemColors.InactiveCaptionText;
			this.cmbUOMs.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbUOMs_DrawItem);
			// 
			// chkPersistDisplayUOM
			// 
			resources.ApplyResources(this.chkPersistDisplayUOM, "chkPersistDisplayUOM");
			this.chkPersistDisplayUOM.Name = "chkPersistDisplayUOM";
			this.chkPersistDisplayUOM.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.CausesValidation = false;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			// 
			// AFSelectDisplayUOM
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.chkPersistDisplayUOM);
			this.Controls.Add(this.cmbUOMs);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AFSelectDisplayUOM";
			this.ReadOnly = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
