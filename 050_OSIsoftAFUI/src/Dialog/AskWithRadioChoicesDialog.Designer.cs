namespace OSIsoft.AF.UI.Dialog
{
    partial class AskWithRadioChoicesDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AskWithRadioChoicesDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.panelIcon = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBoxChoices = new System.Windows.Forms.Panel();
            this.txtChoiceC = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtChoiceB = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtChoiceA = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.radioChoiceC = new System.Windows.Forms.RadioButton();
            this.radioChoiceB = new System.Windows.Forms.RadioButton();
            this.radioChoiceA = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkApplyToAll = new System.Windows.Forms.CheckBox();
            this.groupBoxChoices.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtMessage
            // 
            resources.ApplyResources(this.txtMessage, "txtMessage");
            this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            // 
            // panelIcon
            // 
            this.panelIcon.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.panelIcon, "panelIcon");
            this.panelIcon.Name = "panelIcon";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBoxChoices
            // 
            resources.ApplyResources(this.groupBoxChoices, "groupBoxChoices");
            this.groupBoxChoices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.groupBoxChoices.Controls.Add(this.txtChoiceC);
            this.groupBoxChoices.Controls.Add(this.txtChoiceB);
            this.groupBoxChoices.Controls.Add(this.txtChoiceA);
            this.groupBoxChoices.Controls.Add(this.radioChoiceC);
            this.groupBoxChoices.Controls.Add(this.radioChoiceB);
            this.groupBoxChoices.Controls.Add(this.radioChoiceA);
            this.groupBoxChoices.Name = "groupBoxChoices";
            // 
            // txtChoiceC
            // 
            resources.ApplyResources(this.txtChoiceC, "txtChoiceC");
            this.txtChoiceC.Name = "txtChoiceC";
            // 
            // txtChoiceB
            // 
            resources.ApplyResources(this.txtChoiceB, "txtChoiceB");
            this.txtChoiceB.Name = "txtChoiceB";
            // 
            // txtChoiceA
            // 
            resources.ApplyResources(this.txtChoiceA, "txtChoiceA");
            this.txtChoiceA.Name = "txtChoiceA";
            // 
            // radioChoiceC
            // 
            resources.ApplyResources(this.radioChoiceC, "radioChoiceC");
            this.radioChoiceC.Name = "radioChoiceC";
            this.radioChoiceC.TabStop = true;
            this.radioChoiceC.UseVisualStyleBackColor = true;
            // 
            // radioChoiceB
            // 
            resources.ApplyResources(this.radioChoiceB, "radioChoiceB");
            this.radioChoiceB.Name = "radioChoiceB";
            this.radioChoiceB.TabStop = true;
            this.radioChoiceB.UseVisualStyleBackColor = true;
            // 
            // radioChoiceA
            // 
            resources.ApplyResources(this.radioChoiceA, "radioChoiceA");
            this.radioChoiceA.Name = "radioChoiceA";
            this.radioChoiceA.TabStop = true;
            this.radioChoiceA.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkApplyToAll
            // 
            resources.ApplyResources(this.chkApplyToAll, "chkApplyToAll");
            this.chkApplyToAll.Name = "chkApplyToAll";
            this.chkApplyToAll.UseVisualStyleBackColor = true;
            // 
            // AskWithRadioChoicesDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtMessage);
            this.Controls.Add(this.chkApplyToAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBoxChoices);
            this.Controls.Add(this.panelIcon);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AskWithRadioChoicesDialog";
            this.SaveWindowState = false;
            this.ShowIcon = false;
            this.groupBoxChoices.ResumeLayout(false);
            this.groupBoxChoices.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Panel panelIcon;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel groupBoxChoices;
        private System.Windows.Forms.RadioButton radioChoiceA;
        private System.Windows.Forms.RadioButton radioChoiceB;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RadioButton radioChoiceC;
        private System.Windows.Forms.CheckBox chkApplyToAll;
        private AFTextBoxCtrl txtChoiceC;
        private AFTextBoxCtrl txtChoiceB;
        private AFTextBoxCtrl txtChoiceA;
    }
}
