namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    partial class GroupViewControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupViewControl));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tvxContacts = new ANTreeView();
            this.cmsContact = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiContactDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiContactOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopySettingsToOtherSubscribers = new System.Windows.Forms.ToolStripMenuItem();
            this.tsContacts = new System.Windows.Forms.ToolStrip();
            this.tsbAddContact = new System.Windows.Forms.ToolStripButton();
            this.tsbContactOptions = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tlpName = new System.Windows.Forms.TableLayoutPanel();
            this.lblMinimumAcks = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.cmsContact.SuspendLayout();
            this.tsContacts.SuspendLayout();
            this.tlpName.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tvxContacts);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.tsContacts);
            // 
            // tvxContacts
            // 
            this.tvxContacts.AllowDrop = true;
            this.tvxContacts.ContextMenuStrip = this.cmsContact;
            resources.ApplyResources(this.tvxContacts, "tvxContacts");
            this.tvxContacts.HideSelection = false;
            this.tvxContacts.Name = "tvxContacts";
            this.tvxContacts.ShowCheckOuts = false;
            this.tvxContacts.ShowChildren = true;
            this.tvxContacts.ShowLines = false;
            this.tvxContacts.ShowNodeToolTips = true;
            this.tvxContacts.ShowRootLines = false;
            this.tvxContacts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvxContacts_AfterSelect);
            this.tvxContacts.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvxContacts_DragDrop);
            this.tvxContacts.DragOver += new System.Windows.Forms.DragEventHandler(this.tvxContacts_DragOver);
            this.tvxContacts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvxContacts_KeyDown);
            // 
            // cmsContact
            // 
            this.cmsContact.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiContactDelete,
            this.tsmiContactOptions,
            this.tsmiCopySettingsToOtherSubscribers});
            this.cmsContact.Name = "cmsContact";
            resources.ApplyResources(this.cmsContact, "cmsContact");
            this.cmsContact.Opening += new System.ComponentModel.CancelEventHandler(this.cmsContact_Opening);
            // 
            // tsmiContactDelete
            // 
            this.tsmiContactDelete.Name = "tsmiContactDelete";
            resources.ApplyResources(this.tsmiContactDelete, "tsmiContactDelete");
            this.tsmiContactDelete.Click += new System.EventHandler(this.tsmiContactDelete_Click);
            // 
            // tsmiContactOptions
            // 
            this.tsmiContactOptions.Name = "tsmiContactOptions";
            resources.ApplyResources(this.tsmiContactOptions, "tsmiContactOptions");
            this.tsmiContactOptions.Click += new System.EventHandler(this.tsmiContactOptions_Click);
            // 
            // tsmiCopySettingsToOtherSubscribers
            // 
            this.tsmiCopySettingsToOtherSubscribers.Name = "tsmiCopySettingsToOtherSubscribers";
            resources.ApplyResources(this.tsmiCopySettingsToOtherSubscribers, "tsmiCopySettingsToOtherSubscribers");
            // 
            // tsContacts
            // 
            resources.ApplyResources(this.tsContacts, "tsContacts");
            this.tsContacts.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsContacts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAddContact,
            this.tsbContactOptions,
            this.tsbDelete});
            this.tsContacts.Name = "tsContacts";
            this.tsContacts.Stretch = true;
            this.tsContacts.TabStop = true;
            // 
            // tsbAddContact
            // 
            this.tsbAddContact.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbAddContact, "tsbAddContact");
            this.tsbAddContact.Name = "tsbAddContact";
            this.tsbAddContact.Click += new System.EventHandler(this.tsbAddContact_Click);
            // 
            // tsbContactOptions
            // 
            this.tsbContactOptions.AutoToolTip = false;
            this.tsbContactOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbContactOptions, "tsbContactOptions");
            this.tsbContactOptions.Name = "tsbContactOptions";
            this.tsbContactOptions.Click += new System.EventHandler(this.tsbContactOptions_Click);
            // 
            // tsbDelete
            // 
            this.tsbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // tlpName
            // 
            resources.ApplyResources(this.tlpName, "tlpName");
            this.tlpName.Controls.Add(this.lblMinimumAcks, 0, 2);
            this.tlpName.Controls.Add(this.lblName, 0, 0);
            this.tlpName.Controls.Add(this.txtName, 1, 0);
            this.tlpName.Controls.Add(this.lblDescription, 0, 1);
            this.tlpName.Controls.Add(this.txtDescription, 1, 1);
            this.tlpName.Name = "tlpName";
            // 
            // lblMinimumAcks
            // 
            resources.ApplyResources(this.lblMinimumAcks, "lblMinimumAcks");
            this.lblMinimumAcks.Name = "lblMinimumAcks";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // txtDescription
            // 
            this.tlpName.SetColumnSpan(this.txtDescription, 2);
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // GroupViewControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.tlpName);
            this.Name = "GroupViewControl";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.GroupViewControl_HelpRequested);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.cmsContact.ResumeLayout(false);
            this.tsContacts.ResumeLayout(false);
            this.tsContacts.PerformLayout();
            this.tlpName.ResumeLayout(false);
            this.tlpName.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.ContextMenuStrip cmsContact;
        private System.Windows.Forms.ToolStripMenuItem tsmiContactDelete;
        private System.Windows.Forms.ToolStripMenuItem tsmiContactOptions;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private ANTreeView tvxContacts;
        private System.Windows.Forms.ToolStrip tsContacts;
        private System.Windows.Forms.ToolStripButton tsbContactOptions;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tlpName;
        private System.Windows.Forms.Label lblMinimumAcks;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopySettingsToOtherSubscribers;
        private System.Windows.Forms.ToolStripButton tsbAddContact;
    }
}
