namespace OSIsoft.AF.UI
{
   partial class AddElementTemplateReferenceDialog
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

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddElementTemplateReferenceDialog));
         this.cancelButton = new OSIsoft.AF.UI.AFButton();
         this.okButton = new OSIsoft.AF.UI.AFButton();
         this.editReferenceTypeCheckBox = new OSIsoft.AF.UI.AFCheckBox();
         this.label1 = new System.Windows.Forms.Label();
         this.potentialChildTemplatesCombo = new OSIsoft.AF.UI.AFComboBox();
         this.SuspendLayout();
         // 
         // cancelButton
         // 
         resources.ApplyResources(this.cancelButton, "cancelButton");
         this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.cancelButton.Name = "cancelButton";
         this.cancelButton.UseVisualStyleBackColor = true;
         // 
         // okButton
         // 
         resources.ApplyResources(this.okButton, "okButton");
         this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.okButton.Name = "okButton";
         this.okButton.UseVisualStyleBackColor = true;
         // 
         // editReferenceTypeCheckBox
         // 
         resources.ApplyResources(this.editReferenceTypeCheckBox, "editReferenceTypeCheckBox");
         this.editReferenceTypeCheckBox.Name = "editReferenceTypeCheckBox";
         this.editReferenceTypeCheckBox.UseVisualStyleBackColor = true;
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // potentialChildTemplatesCombo
         // 
         resources.ApplyResources(this.potentialChildTemplatesCombo, "potentialChildTemplatesCombo");
         this.potentialChildTemplatesCombo.FormattingEnabled = true;
         this.potentialChildTemplatesCombo.Name = "potentialChildTemplatesCombo";
         this.potentialChildTemplatesCombo.SelectionChangeCommitted += new System.EventHandler(this.potentialChildTemplatesCombo_SelectionChangeCommitted);
         // 
         // AddElementTemplateReferenceDialog
         // 
         this.AcceptButton = this.okButton;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.cancelButton;
         this.Controls.Add(this.potentialChildTemplatesCombo);
         this.Controls.Add(this.cancelButton);
         this.Controls.Add(this.okButton);
         this.Controls.Add(this.editReferenceTypeCheckBox);
         this.Controls.Add(this.label1);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AddElementTemplateReferenceDialog";
         this.ShowIcon = false;
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private AFButton cancelButton;
      private AFButton okButton;
      private AFCheckBox editReferenceTypeCheckBox;
      private System.Windows.Forms.Label label1;
      private AFComboBox potentialChildTemplatesCombo;
   }
}
