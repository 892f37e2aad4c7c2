namespace OSIsoft.AF.UI
{
   partial class AFMessageBox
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
         if(disposing && (components != null))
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFMessageBox));
         this.btnPrimary = new System.Windows.Forms.Button();
         this.panelIcon = new System.Windows.Forms.Panel();
         this.txtMessage = new System.Windows.Forms.TextBox();
         this.btnSecondary = new System.Windows.Forms.Button();
         this.btnTertiary = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // btnPrimary
         // 
         resources.ApplyResources(this.btnPrimary, "btnPrimary");
         this.btnPrimary.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnPrimary.Name = "btnPrimary";
         this.btnPrimary.UseVisualStyleBackColor = true;
         // 
         // panelIcon
         // 
         this.panelIcon.BackColor = System.Drawing.Color.Transparent;
         resources.ApplyResources(this.panelIcon, "panelIcon");
         this.panelIcon.Name = "panelIcon";
         // 
         // txtMessage
         // 
         resources.ApplyResources(this.txtMessage, "txtMessage");
         this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.txtMessage.Name = "txtMessage";
         this.txtMessage.ReadOnly = true;
         // 
         // btnSecondary
         // 
         resources.ApplyResources(this.btnSecondary, "btnSecondary");
         this.btnSecondary.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnSecondary.Name = "btnSecondary";
         this.btnSecondary.UseVisualStyleBackColor = true;
         this.btnSecondary.Click += new System.EventHandler(this.btnIgnore_Click);
         // 
         // btnTertiary
         // 
         resources.ApplyResources(this.btnTertiary, "btnTertiary");
         this.btnTertiary.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnTertiary.ForeColor = System.Drawing.SystemColors.ControlText;
         this.btnTertiary.Name = "btnTertiary";
         this.btnTertiary.UseVisualStyleBackColor = true;
         this.btnTertiary.Click += new System.EventHandler(this.btnTertiary_Click);
         // 
         // AFMessageBox
         // 
         this.AcceptButton = this.btnPrimary;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.btnPrimary;
         this.Controls.Add(this.btnTertiary);
         this.Controls.Add(this.btnSecondary);
         this.Controls.Add(this.btnPrimary);
         this.Controls.Add(this.panelIcon);
         this.Controls.Add(this.txtMessage);
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "AFMessageBox";
         this.SaveWindowState = false;
         this.ShowIcon = false;
         this.VisibleChanged += new System.EventHandler(this.AFMessageBox_VisibleChanged);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.Button btnPrimary;
      private System.Windows.Forms.Panel panelIcon;
      private System.Windows.Forms.TextBox txtMessage;
      private System.Windows.Forms.Button btnSecondary;
      private System.Windows.Forms.Button btnTertiary;
   }
}
