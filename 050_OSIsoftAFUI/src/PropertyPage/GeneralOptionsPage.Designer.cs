namespace OSIsoft.AF.UI.PropertyPage
{
    partial class GeneralOptionsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralOptionsPage));
            this.chkOnlyShowUndoCheckOutDialogIfShiftPressed = new System.Windows.Forms.CheckBox();
            this.chkOnlyShowCheckInDialogIfShiftPressed = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblMaximumTreeBranchPageSize = new System.Windows.Forms.Label();
            this.lblMaxQuerySize = new System.Windows.Forms.Label();
            this.chkDisplayPISystemPathInTitle = new System.Windows.Forms.CheckBox();
            this.labelResetsOpenPrompt = new System.Windows.Forms.Label();
            this.btnResetOpenPrompts = new AFButton();
            this.chkUseSourceUOM = new System.Windows.Forms.CheckBox();
            this.chkExcluded = new System.Windows.Forms.CheckBox();
            this.lblDisplayUOMGroup = new System.Windows.Forms.Label();
            this.chkUseDisplayDigits = new System.Windows.Forms.CheckBox();
            this.txtMaximumTreeBranchPageSize = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.txtMaxPagingSize = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.cmbUOMGroup = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // chkOnlyShowUndoCheckOutDialogIfShiftPressed
            // 
            resources.ApplyResources(this.chkOnlyShowUndoCheckOutDialogIfShiftPressed, "chkOnlyShowUndoCheckOutDialogIfShiftPressed");
            this.chkOnlyShowUndoCheckOutDialogIfShiftPressed.BackColor = System.Drawing.Color.Transparent;
            this.chkOnlyShowUndoCheckOutDialogIfShiftPressed.Name = "chkOnlyShowUndoCheckOutDialogIfShiftPressed";
            this.toolTip.SetToolTip(this.chkOnlyShowUndoCheckOutDialogIfShiftPressed, resources.GetString("chkOnlyShowUndoCheckOutDialogIfShiftPressed.ToolTip"));
            this.chkOnlyShowUndoCheckOutDialogIfShiftPressed.UseVisualStyleBackColor = false;
            // 
            // chkOnlyShowCheckInDialogIfShiftPressed
            // 
            resources.ApplyResources(this.chkOnlyShowCheckInDialogIfShiftPressed, "chkOnlyShowCheckInDialogIfShiftPressed");
            this.chkOnlyShowCheckInDialogIfShiftPressed.BackColor = System.Drawing.Color.Transparent;
            this.chkOnlyShowCheckInDialogIfShiftPressed.Name = "chkOnlyShowCheckInDialogIfShiftPressed";
            this.toolTip.SetToolTip(this.chkOnlyShowCheckInDialogIfShiftPressed, resources.GetString("chkOnlyShowCheckInDialogIfShiftPressed.ToolTip"));
            this.chkOnlyShowCheckInDialogIfShiftPressed.UseVisualStyleBackColor = false;
            // 
            // lblMaximumTreeBranchPageSize
            // 
            resources.ApplyResources(this.lblMaximumTreeBranchPageSize, "lblMaximumTreeBranchPageSize");
            this.lblMaximumTreeBranchPageSize.BackColor = System.Drawing.Color.Transparent;
            this.lblMaximumTreeBranchPageSize.Name = "lblMaximumTreeBranchPageSize";
            this.toolTip.SetToolTip(this.lblMaximumTreeBranchPageSize, resources.GetString("lblMaximumTreeBranchPageSize.ToolTip"));
            // 
            // lblMaxQuerySize
            // 
            resources.ApplyResources(this.lblMaxQuerySize, "lblMaxQuerySize");
            this.lblMaxQuerySize.BackColor = System.Drawing.Color.Transparent;
            this.lblMaxQuerySize.Name = "lblMaxQuerySize";
            this.toolTip.SetToolTip(this.lblMaxQuerySize, resources.GetString("lblMaxQuerySize.ToolTip"));
            // 
            // chkDisplayPISystemPathInTitle
            // 
            resources.ApplyResources(this.chkDisplayPISystemPathInTitle, "chkDisplayPISystemPathInTitle");
            this.chkDisplayPISystemPathInTitle.BackColor = System.Drawing.Color.Transparent;
            this.chkDisplayPISystemPathInTitle.Name = "chkDisplayPISystemPathInTitle";
            this.toolTip.SetToolTip(this.chkDisplayPISystemPathInTitle, resources.GetString("chkDisplayPISystemPathInTitle.ToolTip"));
            this.chkDisplayPISystemPathInTitle.UseVisualStyleBackColor = false;
            // 
            // labelResetsOpenPrompt
            // 
            resources.ApplyResources(this.labelResetsOpenPrompt, "labelResetsOpenPrompt");
            this.labelResetsOpenPrompt.BackColor = System.Drawing.Color.Transparent;
            this.labelResetsOpenPrompt.Name = "labelResetsOpenPrompt";
            this.toolTip.SetToolTip(this.labelResetsOpenPrompt, resources.GetString("labelResetsOpenPrompt.ToolTip"));
            // 
            // btnResetOpenPrompts
            // 
            resources.ApplyResources(this.btnResetOpenPrompts, "btnResetOpenPrompts");
            this.btnResetOpenPrompts.Name = "btnResetOpenPrompts";
            this.toolTip.SetToolTip(this.btnResetOpenPrompts, resources.GetString("btnResetOpenPrompts.ToolTip"));
            this.btnResetOpenPrompts.UseVisualStyleBackColor = true;
            this.btnResetOpenPrompts.Click += new System.EventHandler(this.btnResetOpenPrompts_Click);
            // 
            // chkUseSourceUOM
            // 
            resources.ApplyResources(this.chkUseSourceUOM, "chkUseSourceUOM");
            this.chkUseSourceUOM.BackColor = System.Drawing.Color.Transparent;
            this.chkUseSourceUOM.Name = "chkUseSourceUOM";
            this.toolTip.SetToolTip(this.chkUseSourceUOM, resources.GetString("chkUseSourceUOM.ToolTip"));
            this.chkUseSourceUOM.UseVisualStyleBackColor = false;
            // 
            // chkExcluded
            // 
            resources.ApplyResources(this.chkExcluded, "chkExcluded");
            this.chkExcluded.BackColor = System.Drawing.Color.Transparent;
            this.chkExcluded.Name = "chkExcluded";
            this.toolTip.SetToolTip(this.chkExcluded, resources.GetString("chkExcluded.ToolTip"));
            this.chkExcluded.UseVisualStyleBackColor = false;
            // 
            // lblDisplayUOMGroup
            // 
            resources.ApplyResources(this.lblDisplayUOMGroup, "lblDisplayUOMGroup");
            this.lblDisplayUOMGroup.BackColor = System.Drawing.Color.Transparent;
            this.lblDisplayUOMGroup.Name = "lblDisplayUOMGroup";
            this.toolTip.SetToolTip(this.lblDisplayUOMGroup, resources.GetString("lblDisplayUOMGroup.ToolTip"));
            // 
            // chkUseDisplayDigits
            // 
            resources.ApplyResources(this.chkUseDisplayDigits, "chkUseDisplayDigits");
            this.chkUseDisplayDigits.BackColor = System.Drawing.Color.Transparent;
            this.chkUseDisplayDigits.Name = "chkUseDisplayDigits";
            this.toolTip.SetToolTip(this.chkUseDisplayDigits, resources.GetString("chkUseDisplayDigits.ToolTip"));
            this.chkUseDisplayDigits.UseVisualStyleBackColor = false;
            // 
            // txtMaximumTreeBranchPageSize
            // 
            resources.ApplyResources(this.txtMaximumTreeBranchPageSize, "txtMaximumTreeBranchPageSize");
            this.txtMaximumTreeBranchPageSize.DefaultInteger = ((ushort)(1));
            this.txtMaximumTreeBranchPageSize.Name = "txtMaximumTreeBranchPageSize";
            this.txtMaximumTreeBranchPageSize.Value = 0;
            // 
            // txtMaxPagingSize
            // 
            resources.ApplyResources(this.txtMaxPagingSize, "txtMaxPagingSize");
            this.txtMaxPagingSize.DefaultInteger = ((ushort)(1));
            this.txtMaxPagingSize.Name = "txtMaxPagingSize";
            this.txtMaxPagingSize.Value = 0;
            // 
            // cmbUOMGroup
            // 
            resources.ApplyResources(this.cmbUOMGroup, "cmbUOMGroup");
            this.cmbUOMGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUOMGroup.FormattingEnabled = true;
            this.cmbUOMGroup.Name = "cmbUOMGroup";
            // 
            // GeneralOptionsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkUseDisplayDigits);
            this.Controls.Add(this.cmbUOMGroup);
            this.Controls.Add(this.lblDisplayUOMGroup);
            this.Controls.Add(this.chkExcluded);
            this.Controls.Add(this.chkUseSourceUOM);
            this.Controls.Add(this.btnResetOpenPrompts);
            this.Controls.Add(this.labelResetsOpenPrompt);
            this.Controls.Add(this.chkDisplayPISystemPathInTitle);
            this.Controls.Add(this.txtMaxPagingSize);
            this.Controls.Add(this.lblMaxQuerySize);
            this.Controls.Add(this.txtMaximumTreeBranchPageSize);
            this.Controls.Add(this.lblMaximumTreeBranchPageSize);
            this.Controls.Add(this.chkOnlyShowUndoCheckOutDialogIfShiftPressed);
            this.Controls.Add(this.chkOnlyShowCheckInDialogIfShiftPressed);
            this.Name = "GeneralOptionsPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkOnlyShowUndoCheckOutDialogIfShiftPressed;
        private System.Windows.Forms.CheckBox chkOnlyShowCheckInDialogIfShiftPressed;
        private System.Windows.Forms.ToolTip toolTip;
        private AFIntegerTextBoxCtrl txtMaximumTreeBranchPageSize;
        private System.Windows.Forms.Label lblMaximumTreeBranchPageSize;
        private System.Windows.Forms.Label lblMaxQuerySize;
        private AFIntegerTextBoxCtrl txtMaxPagingSize;
        private System.Windows.Forms.CheckBox chkDisplayPISystemPathInTitle;
        private System.Windows.Forms.Label labelResetsOpenPrompt;
        private AFButton btnResetOpenPrompts;
        private System.Windows.Forms.CheckBox chkUseSourceUOM;
        private System.Windows.Forms.CheckBox chkExcluded;
        private System.Windows.Forms.Label lblDisplayUOMGroup;
        private System.Windows.Forms.ComboBox cmbUOMGroup;
        private System.Windows.Forms.CheckBox chkUseDisplayDigits;
    }
}
