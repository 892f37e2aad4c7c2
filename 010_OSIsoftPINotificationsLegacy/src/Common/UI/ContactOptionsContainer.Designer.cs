namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	partial class ContactOptionsContainer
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContactOptionsContainer));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.pnlDeliveryChannel = new System.Windows.Forms.Panel();
			this.boxContactOptionsControl = new System.Windows.Forms.GroupBox();
			this.lblDefaults = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// pnlDeliveryChannel
			// 
			resources.ApplyResources(this.pnlDeliveryChannel, "pnlDeliveryChannel");
			this.pnlDeliveryChannel.Name = "pnlDeliveryChannel";
			// 
			// boxContactOptionsControl
			// 
			resources.ApplyResources(this.boxContactOptionsControl, "boxContactOptionsControl");
			this.boxContactOptionsControl.Name = "boxContactOptionsControl";
			this.boxContactOptionsControl.TabStop = false;
			// 
			// lblDefaults
			// 
			resources.ApplyResources(this.lblDefaults, "lblDefaults");
			this.lblDefaults.Name = "lblDefaults";
			// 
			// ContactOptionsContainer
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lblDefaults);
			this.Controls.Add(this.boxContactOptionsControl);
			this.Controls.Add(this.pnlDeliveryChannel);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ContactOptionsContainer";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel pnlDeliveryChannel;
		private System.Windows.Forms.GroupBox boxContactOptionsControl;
		private System.Windows.Forms.Label lblDefaults;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
