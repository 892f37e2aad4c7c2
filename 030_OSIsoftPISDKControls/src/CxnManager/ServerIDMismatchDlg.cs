/*
 * Shows a dialog comparing the server ID stored for a PI server with the ID the server itself now
 * reports, and lets the user accept the new ID, ignore it, or map the old ID to another server as
 * an alias. Setting srv fills the three read-only text boxes and caches the server's IServerID
 * interface, so it must happen before either Accept or Close is clicked. Accept resets the stored
 * ID and the dialog closes with OK through the button's designer-set DialogResult. Close only
 * works after the alias box is checked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls.CxnManager
{
	/// <summary>
	/// Summary description for Server IDMismatchDlg.
	/// </summary>
	internal class ServerIDMismatchDlg : System.Windows.Forms.Form
	{
		#region Data
		/// <summary>
		/// Null until srv is set; both click handlers call through it, so they depend on srv having
		/// been assigned.
		/// </summary>
		private PISDK.IServerID srvIDIntf = null;
		private PISDK.Server server = null;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label Server;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox serverNameTxt;
		private System.Windows.Forms.TextBox oldIDTxt;
		private System.Windows.Forms.TextBox newIDTxt;
		private System.Windows.Forms.Button acceptBtn;
		private System.Windows.Forms.Button ignoreBtn;
		private System.Windows.Forms.Button closeBtn;
		private System.Windows.Forms.CheckBox aliasCB;
		private PIServerPickList piServerPickList1;
		#endregion

		#region CTors
		public ServerIDMismatchDlg()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Member Functions
		/// <summary>
		/// The setter dereferences value immediately, so assigning null throws.
		/// </summary>
		public PISDK.Server srv
		{
			get{return server;}
			set
			{
				// initialize the server object member.
				server = value;

				// set the name.
				serverNameTxt.Text = server.Name;

				// set the old server ID.
				oldIDTxt.Text = server.ServerID;

				// get the new server ID and show it.
				srvIDIntf = (PISDK.IServerID) server;
				// A server that can't report its ID leaves this box empty, which disables Accept
				// below.
				newIDTxt.Text = srvIDIntf.IDFromServer;

				// based on whether we can fetch and display the server ID from
				// the server, we enable or disable the accept button.
				acceptBtn.Enabled = (newIDTxt.Text != null && newIDTxt.Text != String.Empty);

				// shift the focus appropriately.
				if (acceptBtn.Enabled)
					acceptBtn.Select();
				else
					ignoreBtn.Select();
			}
		}
		#endregion Public Member Functions

		#region Private event handlers
		private void acceptBtn_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult is OK, so the form closes with OK after this reset.
			srvIDIntf.ResetKSTServerID();
		}

		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			if (aliasCB.Checked)
			{
				PISDK.PISDK pisdk = new PISDK.PISDKClass();
				// Registers the old server ID as an alias of the server picked in the list.
				pisdk.Servers.Aliases.Add(oldIDTxt.Text, piServerPickList1.SelectedServerName);
				srvIDIntf.ResetKSTServerID();

				//	Disable the DialogResult != Cancel behavior
				DialogResult = DialogResult.None;
			}
			Close();
		}

		private void aliasCB_Click(object sender, System.EventArgs e)
		{
			// Checking the alias box is the only way to enable the Close button.
			closeBtn.Enabled = aliasCB.Checked;
		}
		#endregion Private event handlers

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerIDMismatchDlg));
			this.label1 = new System.Windows.Forms.Label();
			this.Server = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.serverNameTxt = new System.Windows.Forms.TextBox();
			this.oldIDTxt = new System.Windows.Forms.TextBox();
			this.newIDTxt = new System.Windows.Forms.TextBox();
			this.acceptBtn = new System.Windows.Forms.Button();
			this.ignoreBtn = new System.Windows.Forms.Button();
			this.closeBtn = new System.Windows.Forms.Button();
			this.aliasCB = new System.Windows.Forms.CheckBox();
			this.piServerPickList1 = new OSIsoft.PISDKControls.PIServerPickList();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// Server
			// 
			resources.ApplyResources(this.Server, "Server");
			this.Server.Name = "Server";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// serverNameTxt
			// 
			resources.ApplyResources(this.serverNameTxt, "serverNameTxt");
			this.serverNameTxt.Name = "serverNameTxt";
			this.serverNameTxt.ReadOnly = true;
			this.serverNameTxt.TabStop = false;
			// 
			// oldIDTxt
			// 
			resources.ApplyResources(this.oldIDTxt, "oldIDTxt");
			this.oldIDTxt.Name = "oldIDTxt";
			this.oldIDTxt.ReadOnly = true;
			this.oldIDTxt.TabStop = false;
			// 
			// newIDTxt
			// 
			resources.ApplyResources(this.newIDTxt, "newIDTxt");
			this.newIDTxt.Name = "newIDTxt";
			this.newIDTxt.ReadOnly = true;
			// 
			// acceptBtn
			// 
			resources.ApplyResources(this.acceptBtn, "acceptBtn");
			this.acceptBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.acceptBtn.Name = "acceptBtn";
			this.acceptBtn.UseVisualStyleBackColor = true;
			this.acceptBtn.Click += new System.EventHandler(this.acceptBtn_Click);
			// 
			// ignoreBtn
			// 
			resources.ApplyResources(this.ignoreBtn, "ignoreBtn");
			this.ignoreBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ignoreBtn.Name = "ignoreBtn";
			this.ignoreBtn.UseVisualStyleBackColor = true;
			// 
			// closeBtn
			// 
			resources.ApplyResources(this.closeBtn, "closeBtn");
			this.closeBtn.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.UseVisualStyleBackColor = true;
			this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
			// 
			// aliasCB
			// 
			resources.ApplyResources(this.aliasCB, "aliasCB");
			this.aliasCB.Name = "aliasCB";
			this.aliasCB.UseVisualStyleBackColor = true;
			this.aliasCB.Click += new System.EventHandler(this.aliasCB_Click);
			// 
			// piServerPickList1
			// 
			this.piServerPickList1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.piServerPickList1, "piServerPickList1");
			this.piServerPickList1.Name = "piServerPickList1";
			this.piServerPickList1.ReadOnly = true;
			this.piServerPickList1.SelectedServerNames = new string[0];
			this.piServerPickList1.ShowIcons = false;
			// 
			// ServerIDMismatchDlg
			// 
			this.AcceptButton = this.acceptBtn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.ignoreBtn;
			this.Controls.Add(this.piServerPickList1);
			this.Controls.Add(this.aliasCB);
			this.Controls.Add(this.closeBtn);
			this.Controls.Add(this.ignoreBtn);
			this.Controls.Add(this.acceptBtn);
			this.Controls.Add(this.newIDTxt);
			this.Controls.Add(this.oldIDTxt);
			this.Controls.Add(this.serverNameTxt);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.Server);
			this.Controls.Add(this.label1);
			this.Name = "ServerIDMismatchDlg";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
