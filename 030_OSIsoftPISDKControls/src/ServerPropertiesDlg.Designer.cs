using System.Windows.Forms;

using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Display a dialog to view server properties 
	/// </summary>
	/// <example>
	/// View the server properties
	/// <code>
	/// Dim Dlg As OSIsoft.PISDKControls.ServerPropertiesDlg
	/// Set Dlg = New OSIsoft.PISDKControls.ServerPropertiesDlg
	/// Dlg.PIServer = PISDK.Servers(1)  ' Source Server
	/// Dlg.ReadOnly = true
	/// Dlg.showDialog(Me) 
	/// </code>
	/// </example>"
	public partial class ServerPropertiesDlg
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip srvToolTip;
        private ServerProperties serverProperties1;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerPropertiesDlg));
            this.srvToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.serverProperties1 = new OSIsoft.PISDKControls.ServerProperties();
            this.SuspendLayout();

            this.serverProperties1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.serverProperties1, "serverProperties1");
            this.serverProperties1.MinimumSize = new System.Drawing.Size(400, 300);
            this.serverProperties1.Name = "serverProperties1";
            this.serverProperties1.PIServer = null;
            this.serverProperties1.ReadOnly = true;
            this.serverProperties1.ShowMembersOnly = false;
            this.serverProperties1.Tag = "serverproperties";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.serverProperties1);
            this.Name = "ServerPropertiesDlg";

            this.ResumeLayout(false);
		}
		#endregion
	}
}
