namespace OSIsoft.AF.UI
{
	internal partial class ProgressDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The btnCancel button control.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// The txtLog control.
		/// </summary>
		private System.Windows.Forms.TextBox txtLog;

		/// <summary>
		/// The last label control.
		/// </summary>
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// The txtOperationsCompleted text box control.
		/// </summary>
		private System.Windows.Forms.TextBox txtOperationsCompleted;

		/// <summary>
		/// The timer control.
		/// </summary>
		private System.Windows.Forms.Timer timer;

		/// <summary>
		/// The btnShowErrors button control
		/// </summary>
		private System.Windows.Forms.Button btnShowErrors;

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtLog = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtOperationsCompleted = new System.Windows.Forms.TextBox();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.btnShowErrors = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtLog
			// 
			resources.ApplyResources(this.txtLog, "txtLog");
			this.txtLog.BackColor = System.Drawing.SystemColors.Window;
			this.txtLog.Name = "txtLog";
			this.txtLog.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtOperationsCompleted
			// 
			resources.ApplyResources(this.txtOperationsCompleted, "txtOperationsCompleted");
			this.txtOperationsCompleted.Name = "txtOperationsCompleted";
			this.txtOperationsCompleted.ReadOnly = true;
			// 
			// timer
			// 
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// btnShowErrors
			// 
			resources.ApplyResources(this.btnShowErrors, "btnShowErrors");
			this.btnShowErrors.Name = "btnShowErrors";
			this.btnShowErrors.UseVisualStyleBackColor = true;
			this.btnShowErrors.Click += new System.EventHandler(this.btnShowErrors_Click);
			// 
			// ProgressDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnShowErrors);
			this.Controls.Add(this.txtOperationsCompleted);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtLog);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.ProgressDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
