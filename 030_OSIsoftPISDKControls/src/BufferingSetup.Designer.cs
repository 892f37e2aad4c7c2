namespace OSIsoft.PISDKControls
{
    partial class BufferingSetup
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BufferingSetup));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.CloseBtn = new System.Windows.Forms.Button();
            this.serverListComboBox = new System.Windows.Forms.ComboBox();
            this.SaveBtn = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serviceConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pibufssCapabilitiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.selectMembersToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serviceConfigurationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyErrsToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMnuItemCopyError = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.cbSDKBufferingEnabled = new System.Windows.Forms.CheckBox();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.errCtrlForErrProvider = new System.Windows.Forms.Label();
            this.restartService = new System.Windows.Forms.Button();
            this.bufErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.bufErrToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.serversDGV = new OSIsoft.PISDKControls.DataGridViewDisable();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bufErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serversDGV)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseBtn
            // 
            resources.ApplyResources(this.CloseBtn, "CloseBtn");
            this.f1HelpProvider.SetHelpKeyword(this.CloseBtn, resources.GetString("CloseBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.CloseBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("CloseBtn.HelpNavigator"))));
            this.CloseBtn.Name = "CloseBtn";
            this.f1HelpProvider.SetShowHelp(this.CloseBtn, ((bool)(resources.GetObject("CloseBtn.ShowHelp"))));
            this.CloseBtn.UseVisualStyleBackColor = true;
            this.CloseBtn.Click += new System.EventHandler(this.CloseBtn_Click);
            // 
            // serverListComboBox
            // 
            resources.ApplyResources(this.serverListComboBox, "serverListComboBox");
            this.serverListComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.serverListComboBox.FormattingEnabled = true;
            this.f1HelpProvider.SetHelpKeyword(this.serverListComboBox, resources.GetString("serverListComboBox.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.serverListComboBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("serverListComboBox.HelpNavigator"))));
            this.serverListComboBox.Name = "serverListComboBox";
            this.f1HelpProvider.SetShowHelp(this.serverListComboBox, ((bool)(resources.GetObject("serverListComboBox.ShowHelp"))));
            this.serverListComboBox.SelectedIndexChanged += new System.EventHandler(this.serverListComboBox_SelectedIndexChanged);
            // 
            // SaveBtn
            // 
            resources.ApplyResources(this.SaveBtn, "SaveBtn");
            this.f1HelpProvider.SetHelpKeyword(this.SaveBtn, resources.GetString("SaveBtn.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.SaveBtn, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("SaveBtn.HelpNavigator"))));
            this.SaveBtn.Name = "SaveBtn";
            this.f1HelpProvider.SetShowHelp(this.SaveBtn, ((bool)(resources.GetObject("SaveBtn.ShowHelp"))));
            this.SaveBtn.UseVisualStyleBackColor = true;
            this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.f1HelpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.f1HelpProvider.SetShowHelp(this.menuStrip1, ((bool)(resources.GetObject("menuStrip1.ShowHelp"))));
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serviceConfigurationToolStripMenuItem,
            this.pibufssCapabilitiesToolStripMenuItem,
            this.toolStripSeparator2,
            this.selectMembersToolStripItem,
            this.toolStripSeparator3});
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            resources.ApplyResources(this.testToolStripMenuItem, "testToolStripMenuItem");
            this.testToolStripMenuItem.Click += new System.EventHandler(this.advSettingsToolStripItem_DropDownOpening);
            // 
            // serviceConfigurationToolStripMenuItem
            // 
            this.serviceConfigurationToolStripMenuItem.Name = "serviceConfigurationToolStripMenuItem";
            resources.ApplyResources(this.serviceConfigurationToolStripMenuItem, "serviceConfigurationToolStripMenuItem");
            this.serviceConfigurationToolStripMenuItem.Click += new System.EventHandler(this.serviceConfigurationToolStripMenuItem_Click);
            // 
            // pibufssCapabilitiesToolStripMenuItem
            // 
            this.pibufssCapabilitiesToolStripMenuItem.Name = "pibufssCapabilitiesToolStripMenuItem";
            resources.ApplyResources(this.pibufssCapabilitiesToolStripMenuItem, "pibufssCapabilitiesToolStripMenuItem");
            this.pibufssCapabilitiesToolStripMenuItem.Click += new System.EventHandler(this.pibufssCapabilitiesToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // selectMembersToolStripItem
            // 
            this.selectMembersToolStripItem.Name = "selectMembersToolStripItem";
            resources.ApplyResources(this.selectMembersToolStripItem, "selectMembersToolStripItem");
            this.selectMembersToolStripItem.Click += new System.EventHandler(this.selectMembersToolStripItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serviceConfigurationMenuItem,
            this.copyErrsToolStripItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            resources.ApplyResources(this.toolsToolStripMenuItem, "toolsToolStripMenuItem");
            // 
            // serviceConfigurationMenuItem
            // 
            this.serviceConfigurationMenuItem.Name = "serviceConfigurationMenuItem";
            resources.ApplyResources(this.serviceConfigurationMenuItem, "serviceConfigurationMenuItem");
            this.serviceConfigurationMenuItem.Click += new System.EventHandler(this.serviceConfigurationToolStripMenuItem_Click);
            // 
            // copyErrsToolStripItem
            // 
            this.copyErrsToolStripItem.Name = "copyErrsToolStripItem";
            resources.ApplyResources(this.copyErrsToolStripItem, "copyErrsToolStripItem");
            this.copyErrsToolStripItem.Click += new System.EventHandler(this.tsMnuItemCopyError_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMnuItemCopyError});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.f1HelpProvider.SetShowHelp(this.contextMenuStrip1, ((bool)(resources.GetObject("contextMenuStrip1.ShowHelp"))));
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // tsMnuItemCopyError
            // 
            this.tsMnuItemCopyError.Name = "tsMnuItemCopyError";
            resources.ApplyResources(this.tsMnuItemCopyError, "tsMnuItemCopyError");
            this.tsMnuItemCopyError.Click += new System.EventHandler(this.tsMnuItemCopyError_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.f1HelpProvider.SetHelpKeyword(this.statusStrip1, resources.GetString("statusStrip1.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.statusStrip1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("statusStrip1.HelpNavigator"))));
            this.bufErrorProvider.SetIconAlignment(this.statusStrip1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("statusStrip1.IconAlignment"))));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.f1HelpProvider.SetShowHelp(this.statusStrip1, ((bool)(resources.GetObject("statusStrip1.ShowHelp"))));
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.statusStrip1_MouseDown);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Padding = new System.Windows.Forms.Padding(32, 0, 0, 0);
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            this.toolStripStatusLabel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.statusStrip1_MouseDown);
            // 
            // cbSDKBufferingEnabled
            // 
            resources.ApplyResources(this.cbSDKBufferingEnabled, "cbSDKBufferingEnabled");
            this.f1HelpProvider.SetHelpKeyword(this.cbSDKBufferingEnabled, resources.GetString("cbSDKBufferingEnabled.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.cbSDKBufferingEnabled, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cbSDKBufferingEnabled.HelpNavigator"))));
            this.cbSDKBufferingEnabled.Name = "cbSDKBufferingEnabled";
            this.f1HelpProvider.SetShowHelp(this.cbSDKBufferingEnabled, ((bool)(resources.GetObject("cbSDKBufferingEnabled.ShowHelp"))));
            this.cbSDKBufferingEnabled.UseVisualStyleBackColor = true;
            this.cbSDKBufferingEnabled.CheckedChanged += new System.EventHandler(this.cbSDKBufferingEnabled_SelectedIndexChanged);
            // 
            // f1HelpProvider
            // 
            resources.ApplyResources(this.f1HelpProvider, "f1HelpProvider");
            // 
            // errCtrlForErrProvider
            // 
            resources.ApplyResources(this.errCtrlForErrProvider, "errCtrlForErrProvider");
            this.errCtrlForErrProvider.Name = "errCtrlForErrProvider";
            this.f1HelpProvider.SetShowHelp(this.errCtrlForErrProvider, ((bool)(resources.GetObject("errCtrlForErrProvider.ShowHelp"))));
            this.errCtrlForErrProvider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.statusStrip1_MouseDown);
            // 
            // restartService
            // 
            resources.ApplyResources(this.restartService, "restartService");
            this.f1HelpProvider.SetHelpKeyword(this.restartService, resources.GetString("restartService.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this.restartService, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("restartService.HelpNavigator"))));
            this.restartService.Name = "restartService";
            this.f1HelpProvider.SetShowHelp(this.restartService, ((bool)(resources.GetObject("restartService.ShowHelp"))));
            this.restartService.UseVisualStyleBackColor = true;
            this.restartService.Click += new System.EventHandler(this.restartService_Click);
            // 
            // bufErrorProvider
            // 
            this.bufErrorProvider.ContainerControl = this;
            // 
            // serversDGV
            // 
            this.serversDGV.AllowUserToAddRows = false;
            this.serversDGV.AllowUserToDeleteRows = false;
            this.serversDGV.AllowUserToResizeRows = false;
            resources.ApplyResources(this.serversDGV, "serversDGV");
            this.serversDGV.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.serversDGV.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.serversDGV.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.serversDGV.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLightLight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.serversDGV.DefaultCellStyle = dataGridViewCellStyle1;
            this.serversDGV.MultiSelect = false;
            this.serversDGV.Name = "serversDGV";
            this.serversDGV.RowHeadersVisible = false;
            this.serversDGV.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.f1HelpProvider.SetShowHelp(this.serversDGV, ((bool)(resources.GetObject("serversDGV.ShowHelp"))));
            this.serversDGV.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.serversDGV_CellMouseClick);
            this.serversDGV.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.serversDGV_RowsAdded);
            this.serversDGV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.serversDGV_KeyDown);
            // 
            // BufferingSetup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.errCtrlForErrProvider);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.serverListComboBox);
            this.Controls.Add(this.SaveBtn);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.CloseBtn);
            this.Controls.Add(this.serversDGV);
            this.Controls.Add(this.cbSDKBufferingEnabled);
            this.Controls.Add(this.restartService);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(160, 50);
            this.Name = "BufferingSetup";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Load += new System.EventHandler(this.GUICtrl_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bufErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serversDGV)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.Button CloseBtn;
        private System.Windows.Forms.ComboBox serverListComboBox;
        private DataGridViewDisable serversDGV;
        private System.Windows.Forms.Button SaveBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem serviceConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pibufssCapabilitiesToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem selectMembersToolStripItem;
        private System.Windows.Forms.CheckBox cbSDKBufferingEnabled;
        private System.Windows.Forms.HelpProvider f1HelpProvider;
        private System.Windows.Forms.ErrorProvider bufErrorProvider;
        /// <summary>
        /// control which the error provider represents it status on 
        /// </summary>
        private System.Windows.Forms.Label errCtrlForErrProvider;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsMnuItemCopyError;
        private System.Windows.Forms.Button restartService;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyErrsToolStripItem;
        private System.Windows.Forms.ToolStripMenuItem serviceConfigurationMenuItem;
        private System.Windows.Forms.ToolTip bufErrToolTip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;

    }
}
