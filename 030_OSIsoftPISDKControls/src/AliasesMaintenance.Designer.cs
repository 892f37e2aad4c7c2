using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// Maintains Server and Path Aliases.
	/// </summary>
	public partial class AliasesMaintenance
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AliasesMaintenance));
            this.aliasesList = new System.Windows.Forms.ListView();
            this.aliasName = new System.Windows.Forms.ColumnHeader();
            this.aliasTarget = new System.Windows.Forms.ColumnHeader();
            this.AliasListCtxMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addAliasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeAliasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editSelectedAliasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.aliasType = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addAliaseBtn = new System.Windows.Forms.ToolStripButton();
            this.removeButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.editButton = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.serverAliasesLbl = new System.Windows.Forms.Label();
            this.pathAliasesLbl = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.AliasListCtxMenu.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.aliasesList, "aliasesList");
            this.aliasesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.aliasName,
            this.aliasTarget});
            this.aliasesList.ContextMenuStrip = this.AliasListCtxMenu;
            this.aliasesList.FullRowSelect = true;
            this.aliasesList.Name = "aliasesList";
            this.aliasesList.UseCompatibleStateImageBehavior = false;
            this.aliasesList.View = System.Windows.Forms.View.Details;
            this.aliasesList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.aliasesList_MouseDoubleClick);
            this.aliasesList.SelectedIndexChanged += new System.EventHandler(this.aliasesList_SelectedIndexChanged);
            this.aliasesList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.aliasesList_KeyDown);

            resources.ApplyResources(this.aliasName, "aliasName");

            resources.ApplyResources(this.aliasTarget, "aliasTarget");

            this.AliasListCtxMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addAliasToolStripMenuItem,
            this.removeAliasToolStripMenuItem,
            this.editSelectedAliasToolStripMenuItem});
            this.AliasListCtxMenu.Name = "AliasListCtxMenu";
            resources.ApplyResources(this.AliasListCtxMenu, "AliasListCtxMenu");
            this.AliasListCtxMenu.Opening += new System.ComponentModel.CancelEventHandler(this.AliasListCtxMenu_Opening);

            this.addAliasToolStripMenuItem.Name = "addAliasToolStripMenuItem";
            resources.ApplyResources(this.addAliasToolStripMenuItem, "addAliasToolStripMenuItem");
            this.addAliasToolStripMenuItem.Click += new System.EventHandler(this.addAliasToolStripMenuItem_Click);

            this.removeAliasToolStripMenuItem.Name = "removeAliasToolStripMenuItem";
            resources.ApplyResources(this.removeAliasToolStripMenuItem, "removeAliasToolStripMenuItem");
            this.removeAliasToolStripMenuItem.Click += new System.EventHandler(this.removeAliasToolStripMenuItem_Click);

            resources.ApplyResources(this.editSelectedAliasToolStripMenuItem, "editSelectedAliasToolStripMenuItem");
            this.editSelectedAliasToolStripMenuItem.Name = "editSelectedAliasToolStripMenuItem";
            this.editSelectedAliasToolStripMenuItem.Click += new System.EventHandler(this.editSelectedAliasToolStripMenuItem_Click);

            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aliasType,
            this.toolStripSeparator1,
            this.addAliaseBtn,
            this.removeButton,
            this.toolStripSeparator2,
            this.editButton});
            this.toolStrip1.Name = "toolStrip1";

            this.aliasType.AutoToolTip = true;
            this.aliasType.Items.AddRange(new object[] {
            resources.GetString("aliasType.Items"),
            resources.GetString("aliasType.Items1")});
            this.aliasType.Margin = new System.Windows.Forms.Padding(5, 0, 1, 0);
            this.aliasType.Name = "aliasType";
            resources.ApplyResources(this.aliasType, "aliasType");
            this.aliasType.SelectedIndexChanged += new System.EventHandler(this.aliasType_SelectedIndexChanged);

            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");

            resources.ApplyResources(this.addAliaseBtn, "addAliaseBtn");
            this.addAliaseBtn.Name = "addAliaseBtn";
            this.addAliaseBtn.Click += new System.EventHandler(this.addAliaseBtn_Click);

            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.Name = "removeButton";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);

            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");

            resources.ApplyResources(this.editButton, "editButton");
            this.editButton.Name = "editButton";
            this.editButton.Click += new System.EventHandler(this.editButton_Click);

            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";

            resources.ApplyResources(this.serverAliasesLbl, "serverAliasesLbl");
            this.serverAliasesLbl.Name = "serverAliasesLbl";

            resources.ApplyResources(this.pathAliasesLbl, "pathAliasesLbl");
            this.pathAliasesLbl.Name = "pathAliasesLbl";

            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;

            this.AcceptButton = this.closeButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.serverAliasesLbl);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.aliasesList);
            this.Controls.Add(this.pathAliasesLbl);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "AliasesMaintenance";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Load += new System.EventHandler(this.Form1_Load);
            this.AliasListCtxMenu.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

        private System.Windows.Forms.ListView aliasesList;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton addAliaseBtn;
        private System.Windows.Forms.ToolStripButton editButton;
        private System.Windows.Forms.ToolStripButton removeButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripComboBox aliasType;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Label serverAliasesLbl;
        private System.Windows.Forms.Label pathAliasesLbl;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.ColumnHeader aliasName;
        private System.Windows.Forms.ColumnHeader aliasTarget;
        private System.Windows.Forms.ContextMenuStrip AliasListCtxMenu;
        private System.Windows.Forms.ToolStripMenuItem addAliasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeAliasToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editSelectedAliasToolStripMenuItem;
        private System.Windows.Forms.HelpProvider f1HelpProvider;
	}
}
