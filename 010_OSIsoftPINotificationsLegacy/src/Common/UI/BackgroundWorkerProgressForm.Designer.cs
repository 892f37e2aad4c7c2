namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	partial class BackgroundWorkerProgressForm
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundWorkerProgressForm));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.txtAction = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtResults = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.progressBar1, 2);
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.txtAction, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.btnCancel, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.txtResults, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.btnOK, 0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// txtAction
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.txtAction, 2);
			resources.ApplyResources(this.txtAction, "txtAction");
			this.txtAction.Name = "txtAction";
			this.txtAction.ReadOnly = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// txtResults
			// 
			this.tableLayoutPanel1.SetColumnSpan(this.txtResults, 2);
			resources.ApplyResources(this.txtResults, "txtResults");
			this.txtResults.Name = "txtResults";
			this.txtResults.ReadOnly = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// BackgroundWorkerProgressForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackgroundWorkerProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox txtAction;
		private System.Windows.Forms.TextBox txtResults;
		private System.Windows.Forms.Button btnOK;
	}
}
