namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implements the Set Maximum Query Size dialog, for allowing the user to change
	/// the setting of the maximum size of a query result.
	/// </summary>
	internal partial class SetMaximumQuerySizeDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The btnCancel button.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// The btnOK button.
		/// </summary>
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// The last label control.
		/// </summary>
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// The txtMaxPagingSize control.
		/// </summary>
		private AFIntegerTextBoxCtrl txtMaxPagingSize;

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
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetMaximumQuerySizeDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtMaxPagingSize = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtMaxPagingSize
			// 
			resources.ApplyResources(this.txtMaxPagingSize, "txtMaxPagingSize");
			this.txtMaxPagingSize.DefaultInteger = 1;
			this.txtMaxPagingSize.Name = "txtMaxPagingSize";
			this.txtMaxPagingSize.Value = 0;
			// 
			// SetMaximumQuerySizeDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.txtMaxPagingSize);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetMaximumQuerySizeDialog";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
