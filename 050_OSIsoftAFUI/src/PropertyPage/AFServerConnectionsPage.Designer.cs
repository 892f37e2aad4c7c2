using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;

using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.UI.PropertyPage
{
	partial class AFServerConnectionsPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private AFButton btnRefresh;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnPrevious;
		private AFListView listConnections;
		private System.Windows.Forms.ColumnHeader columnUserName;
		private System.Windows.Forms.ColumnHeader columnClientHost;
		private System.Windows.Forms.ColumnHeader columnClientPort;
		private System.Windows.Forms.ColumnHeader columnAuthenticationType;
		private System.Windows.Forms.ColumnHeader columnStartTime;
		private System.Windows.Forms.ColumnHeader columnEndTime;
		private AFSortOrder currentSortOrder = AFSortOrder.Descending;
		private System.Windows.Forms.ToolTip RefreshToolTip;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;

		// AFServerConnectionsPage.cs
		private int pageSize;
		private PISystem system;

		#region Columns

		private const int userNameColumn = 0;
		private const int hostColumn = 1;
		private const int portColumn = 2;
		private const int authenticationTypeColumn = 3;
		private const int startTimeColumn = 4;
		private const int endTimeColumn = 5;

		#endregion

		private System.Windows.Forms.Label lblServer;
		private bool movedList;
		private int currentPage;
		private AFSessionSortField currentSortField;
		private int labelSize;
		private System.Windows.Forms.Label lblServerName;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFServerConnectionsPage));
			this.btnRefresh = new AFButton();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnPrevious = new System.Windows.Forms.Button();
			this.listConnections = new OSIsoft.AF.UI.AFListView();
			this.columnUserName = new System.Windows.Forms.ColumnHeader();
			this.columnClientHost = new System.Windows.Forms.ColumnHeader();
			this.columnClientPort = new System.Windows.Forms.ColumnHeader();
			this.columnAuthenticationType = new System.Windows.Forms.ColumnHeader();
			this.columnStartTime = new System.Windows.Forms.ColumnHeader();
			this.columnEndTime = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lblServer = new System.Windows.Forms.Label();
			this.lblServerName = new System.Windows.Forms.Label();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRefresh
			// 
			resources.ApplyResources(this.btnRefresh, "btnRefresh");
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.UseMnemonic = false;
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnNext
			// 
			resources.ApplyResources(this.btnNext, "btnNext");
			this.btnNext.Name = "btnNext";
			this.btnNext.UseVisualStyleBackColor = true;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnPrevious
			// 
			resources.ApplyResources(this.btnPrevious, "btnPrevious");
			this.btnPrevious.Name = "btnPrevious";
			this.btnPrevious.UseVisualStyleBackColor = true;
			this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// listConnections
			// 
			resources.ApplyResources(this.listConnections, "listConnections");
			this.listConnections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnUserName,
            this.columnClientHost,
            this.columnClientPort,
            this.columnAuthenticationType,
            this.columnStartTime,
            this.columnEndTime});
			this.listConnections.HideSelection = false;
			this.listConnections.LabelEdit = false;
			this.listConnections.MultiSelect = false;
			this.listConnections.Name = "listConnections";
			this.listConnections.ReadOnly = true;
			this.listConnections.ShowGroups = false;
			this.listConnections.ShowItemToolTips = true;
			this.listConnections.UseCompatibleStateImageBehavior = false;
			this.listConnections.View = System.Windows.Forms.View.Details;
			// 
			// columnUserName
			// 
			resources.ApplyResources(this.columnUserName, "columnUserName");
			// 
			// columnClientHost
			// 
			resources.ApplyResources(this.columnClientHost, "columnClientHost");
			// 
			// columnClientPort
			// 
			resources.ApplyResources(this.columnClientPort, "columnClientPort");
			// 
			// columnAuthenticationType
			// 
			resources.ApplyResources(this.columnAuthenticationType, "columnAuthenticationType");
			// 
			// columnStartTime
			// 
			resources.ApplyResources(this.columnStartTime, "columnStartTime");
			// 
			// columnEndTime
			// 
			resources.ApplyResources(this.columnEndTime, "columnEndTime");
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			// 
			// selectAllToolStripMenuItem
			// 
			this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
			this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
			// 
			// lblServer
			// 
			resources.ApplyResources(this.lblServer, "lblServer");
			this.lblServer.Name = "lblServer";
			// 
			// lblServerName
			// 
			resources.ApplyResources(this.lblServerName, "lblServerName");
			this.lblServerName.Name = "lblServerName";
			// 
			// AFServerConnectionsPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ContextMenuStrip = this.contextMenuStrip1;
			this.Controls.Add(this.lblServerName);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnPrevious);
			this.Controls.Add(this.listConnections);
			this.Name = "AFServerConnectionsPage";
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
