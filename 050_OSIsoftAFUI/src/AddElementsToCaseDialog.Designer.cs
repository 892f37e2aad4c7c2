namespace OSIsoft.AF.UI
{
   partial class AddElementsToCaseDialog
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
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddElementsToCaseDialog));
         this.caseLabel = new System.Windows.Forms.Label();
         this.caseNameTextBox = new System.Windows.Forms.TextBox();
         this.availableElementsListView = new OSIsoft.AF.UI.AFListView();
         this.ElementsLabel = new System.Windows.Forms.Label();
         this.okButton = new OSIsoft.AF.UI.AFButton();
         this.cancelButton = new OSIsoft.AF.UI.AFButton();
         this.applyButton = new OSIsoft.AF.UI.AFButton();
         this.SuspendLayout();
         // 
         // caseLabel
         // 
         resources.ApplyResources(this.caseLabel, "caseLabel");
         this.caseLabel.Name = "caseLabel";
         // 
         // caseNameTextBox
         // 
         resources.ApplyResources(this.caseNameTextBox, "caseNameTextBox");
         this.caseNameTextBox.Name = "caseNameTextBox";
         this.caseNameTextBox.ReadOnly = true;
         // 
         // availableElementsListView
         // 
         resources.ApplyResources(this.availableElementsListView, "availableElementsListView");
         this.availableElementsListView.HideSelection = false;
         this.availableElementsListView.LabelEdit = false;
         this.availableElementsListView.Name = "availableElementsListView";
         this.availableElementsListView.ReadOnly = true;
         this.availableElementsListView.ShowItemToolTips = true;
         this.availableElementsListView.UseCompatibleStateImageBehavior = false;
         this.availableElementsListView.View = System.Windows.Forms.View.Details;
         this.availableElementsListView.SelectedIndexChanged += new System.EventHandler(this.availableElementsListView_SelectedIndexChanged);
         // 
         // ElementsLabel
         // 
         resources.ApplyResources(this.ElementsLabel, "ElementsLabel");
         this.ElementsLabel.Name = "ElementsLabel";
         // 
         // okButton
         // 
         resources.ApplyResources(this.okButton, "okButton");
         this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.okButton.Name = "okButton";
         this.okButton.UseVisualStyleBackColor = true;
         this.okButton.Click += new System.EventHandler(this.okButton_Click);
         // 
         // cancelButton
         // 
         resources.ApplyResources(this.cancelButton, "cancelButton");
         this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.cancelButton.Name = "cancelButton";
         this.cancelButton.UseVisualStyleBackColor = true;
         // 
         // applyButton
         // 
         resources.ApplyResources(this.applyButton, "applyButton");
         this.applyButton.Name = "applyButton";
         this.applyButton.UseVisualStyleBackColor = true;
         this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
         // 
         // AddElementsToCaseDialog
         // 
         this.AcceptButton = this.okButton;
         resources.ApplyResources(this, "$this");
         this.CancelButton = this.cancelButton;
         this.Controls.Add(this.applyButton);
         this.Controls.Add(this.cancelButton);
         this.Controls.Add(this.okButton);
         this.Controls.Add(this.ElementsLabel);
         this.Controls.Add(this.availableElementsListView);
         this.Controls.Add(this.caseNameTextBox);
         this.Controls.Add(this.caseLabel);
         this.Name = "AddElementsToCaseDialog";
         this.Load += new System.EventHandler(this.AddElementsToCaseDialog_Load);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.Label caseLabel;
      private System.Windows.Forms.TextBox caseNameTextBox;
      private AFListView availableElementsListView;
      private System.Windows.Forms.Label ElementsLabel;
      private AFButton okButton;
      private AFButton cancelButton;
      private AFButton applyButton;
   }
}
