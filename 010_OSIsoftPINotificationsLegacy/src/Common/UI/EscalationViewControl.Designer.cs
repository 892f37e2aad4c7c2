namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    partial class EscalationViewControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EscalationViewControl));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tvxContacts = new OSIsoft.PINotifications.Legacy.Common.UI.ANTreeView();
            this.cmsContact = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiContactDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiContactOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbUp = new System.Windows.Forms.ToolStripButton();
            this.tsbDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbAddContact = new System.Windows.Forms.ToolStripButton();
            this.tsbContactOptions = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.txtName = new System.Windows.Forms.TextBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblTimeout = new System.Windows.Forms.Label();
            this.tscTimeOut = new OSIsoft.AN.UI.TimeSpanControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.optActionCycle = new System.Windows.Forms.RadioButton();
            this.tlpOptions = new System.Windows.Forms.TableLayoutPanel();
            this.lblActionAtEnd = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.optActionNone = new System.Windows.Forms.RadioButton();
            this.lbl = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.optActionSpecify = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.cmsContact.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tlpOptions.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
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
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // tvxContacts
            // 
            this.tvxContacts.AllowDrop = true;
            this.tvxContacts.ContextMenuStrip = this.cmsContact;
            resources.ApplyResources(this.tvxContacts, "tvxContacts");
            this.tvxContacts.HideSelection = false;
            this.tvxContacts.Name = "tvxContacts";
            this.tvxContacts.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("tvxContacts.Nodes")))});
            this.tvxContacts.ShowCheckOuts = false;
            this.tvxContacts.ShowChildren = true;
            this.tvxContacts.ShowNodeToolTips = true;
            this.tvxContacts.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvxContacts_AfterSelect);
            this.tvxContacts.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvxContacts_DragDrop);
            this.tvxContacts.DragOver += new System.Windows.Forms.DragEventHandler(this.tvxContacts_DragOver);
            this.tvxContacts.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvxContacts_KeyDown);
            // 
            // cmsContact
            // 
            this.cmsContact.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsContact.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiContactDelete,
            this.tsmiContactOptions});
            this.cmsContact.Name = "cmsContact";
            resources.ApplyResources(this.cmsContact, "cmsContact");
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
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbUp,
            this.tsbDown,
            this.toolStripSeparator1,
            this.tsbAddContact,
            this.tsbContactOptions,
            this.tsbDelete});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabStop = true;
            // 
            // tsbUp
            // 
            this.tsbUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbUp, "tsbUp");
            this.tsbUp.Name = "tsbUp";
            this.tsbUp.Click += new System.EventHandler(this.tsbUp_Click);
            // 
            // tsbDown
            // 
            this.tsbDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbDown, "tsbDown");
            this.tsbDown.Name = "tsbDown";
            this.tsbDown.Click += new System.EventHandler(this.tsbDown_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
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
            this.tsbContactOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbContactOptions.ForeColor = System.Drawing.Color.Coral;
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
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            this.txtName.TextChanged += new System.EventHandler(this.textbox_TextChanged);
            this.txtName.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TextChanged += new System.EventHandler(this.textbox_TextChanged);
            this.txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblTimeout
            // 
            resources.ApplyResources(this.lblTimeout, "lblTimeout");
            this.lblTimeout.Name = "lblTimeout";
            // 
            // tscTimeOut
            // 
            resources.ApplyResources(this.tscTimeOut, "tscTimeOut");
            this.tscTimeOut.Name = "tscTimeOut";
            this.tscTimeOut.ReadOnly = false;
            this.tscTimeOut.Value = System.TimeSpan.Parse("00:00:00");
            this.tscTimeOut.ValueChanged += new System.EventHandler(this.textbox_TextChanged);
            this.tscTimeOut.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
            // 
            // optActionCycle
            // 
            resources.ApplyResources(this.optActionCycle, "optActionCycle");
            this.optActionCycle.Name = "optActionCycle";
            this.optActionCycle.CheckedChanged += new System.EventHandler(this.rbAction_CheckedChanged);
            // 
            // tlpOptions
            // 
            resources.ApplyResources(this.tlpOptions, "tlpOptions");
            this.tlpOptions.Controls.Add(this.lblActionAtEnd, 0, 3);
            this.tlpOptions.Controls.Add(this.lblName, 0, 0);
            this.tlpOptions.Controls.Add(this.lblDescription, 0, 1);
            this.tlpOptions.Controls.Add(this.lblTimeout, 0, 2);
            this.tlpOptions.Controls.Add(this.txtName, 1, 0);
            this.tlpOptions.Controls.Add(this.txtDescription, 1, 1);
            this.tlpOptions.Controls.Add(this.tscTimeOut, 1, 2);
            this.tlpOptions.Controls.Add(this.tableLayoutPanel1, 1, 3);
            this.tlpOptions.Name = "tlpOptions";
            // 
            // lblActionAtEnd
            // 
            resources.ApplyResources(this.lblActionAtEnd, "lblActionAtEnd");
            this.lblActionAtEnd.Name = "lblActionAtEnd";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.optActionCycle, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.optActionNone, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbl, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDown1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.optActionSpecify, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // optActionNone
            // 
            resources.ApplyResources(this.optActionNone, "optActionNone");
            this.optActionNone.Checked = true;
            this.optActionNone.Name = "optActionNone";
            this.optActionNone.TabStop = true;
            this.optActionNone.UseVisualStyleBackColor = true;
            this.optActionNone.CheckedChanged += new System.EventHandler(this.rbAction_CheckedChanged);
            // 
            // lbl
            // 
            resources.ApplyResources(this.lbl, "lbl");
            this.lbl.Name = "lbl";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(this.numericUpDown1, "numericUpDown1");
            this.numericUpDown1.Maximum = new decimal(new int[] {
            2147483646,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // optActionSpecify
            // 
            resources.ApplyResources(this.optActionSpecify, "optActionSpecify");
            this.optActionSpecify.Name = "optActionSpecify";
            this.optActionSpecify.TabStop = true;
            this.optActionSpecify.UseVisualStyleBackColor = true;
            this.optActionSpecify.CheckedChanged += new System.EventHandler(this.rbAction_CheckedChanged);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tlpOptions, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.toolStripContainer1, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // EscalationViewControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "EscalationViewControl";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.EscalationViewControl_HelpRequested);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.cmsContact.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tlpOptions.ResumeLayout(false);
            this.tlpOptions.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblTimeout;
        private System.Windows.Forms.ContextMenuStrip cmsContact;
        private System.Windows.Forms.ToolStripMenuItem tsmiContactDelete;
        private OSIsoft.AN.UI.TimeSpanControl tscTimeOut;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private ANTreeView tvxContacts;
        private System.Windows.Forms.ToolStripMenuItem tsmiContactOptions;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbUp;
        private System.Windows.Forms.ToolStripButton tsbDown;
        private System.Windows.Forms.ToolStripButton tsbContactOptions;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tlpOptions;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbAddContact;
        private System.Windows.Forms.Label lblActionAtEnd;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RadioButton optActionCycle;
        private System.Windows.Forms.RadioButton optActionNone;
        private System.Windows.Forms.Label lbl;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.RadioButton optActionSpecify;
    }
}
