namespace OSIsoft.AF.UI
{
   partial class AddBaseUOMDialog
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddBaseUOMDialog));
         this.btnOK = new System.Windows.Forms.Button();
         this.btnCancel = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.cmbBaseUOMClasses = new OSIsoft.AF.UI.AFComboBox();
         this.numericBasePower = new OSIsoft.AF.UI.AFNumericUpDown();
         ((System.ComponentModel.ISupportInitialize)(this.numericBasePower)).BeginInit();
         this.SuspendLayout();
         // 
         // btnOK
         // 
         resources.ApplyResources(this.btnOK, "btnOK");
         this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOK.Name = "btnOK";
         this.btnOK.UseVisualStyleBackColor = true;
         // 
         // btnCancel
         // 
         resources.ApplyResources(this.btnCancel, "btnCancel");
         this.btnCancel.CausesValidation = false;
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.UseVisualStyleBackColor = true;
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // cmbBaseUOMClasses
         // 
         resources.ApplyResources(this.cmbBaseUOMClasses, "cmbBaseUOMClasses");
         this.cmbBaseUOMClasses.DropDownHeight = 1020;
         this.cmbBaseUOMClasses.FormattingEnabled = true;
         this.cmbBaseUOMClasses.Name = "cmbBaseUOMClasses";
         // 
         // numericBasePower
         // 
         resources.ApplyResources(this.numericBasePower, "numericBasePower");
         this.numericBasePower.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
         this.numericBasePower.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
         this.numericBasePower.Name = "numericBasePower";
         this.numericBasePower.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
         // 
         // AddBaseUOMDialog
         // 
         this.AcceptButton = this.btnOK;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.btnCancel;
         this.Controls.Add(this.numericBasePower);
         this.Controls.Add(this.cmbBaseUOMClasses);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnOK);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AddBaseUOMDialog";
         this.SaveWindowState = false;
         ((System.ComponentModel.ISupportInitialize)(this.numericBasePower)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.Button btnOK;
      private System.Windows.Forms.Button btnCancel;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label2;
      private AFComboBox cmbBaseUOMClasses;
      private AFNumericUpDown numericBasePower;
   }
}
