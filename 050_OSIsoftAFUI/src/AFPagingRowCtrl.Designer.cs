using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary> 
	/// Partial class for AFPagingRowCtrl. 
	/// </summary> 
	partial class AFPagingRowCtrl
	{
		/// <summary> 
		/// Required designer variable. 
		/// </summary> 
		System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.ToolTip toolTip;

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
		/// Required method for Designer support -  
		/// do not modify the contents of this method with the code editor. 
		/// </summary> 
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFPagingRowCtrl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // AFPagingRowCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AFPagingRowCtrl";
            this.ResumeLayout(false);

		}

		#endregion

	}
}
