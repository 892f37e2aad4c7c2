using PIAFBuilder.Properties;
namespace PIAFBuilder
{
    partial class SavedSearchDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SavedSearchDialog));
            this.searchesViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.searchListLabel = new System.Windows.Forms.Label();
            this.searchResultLabel = new System.Windows.Forms.Label();
            this.searchResultsViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.executeSearchBtn = new System.Windows.Forms.Button();
            this.refreshSearchesBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // searchesViewControl
            // 
            resources.ApplyResources(this.searchesViewControl, "searchesViewControl");
            this.searchesViewControl.BackColor = System.Drawing.Color.Transparent;
            this.searchesViewControl.DisplayPathLabel = false;
            this.searchesViewControl.HelpContext = ((long)(0));
            this.searchesViewControl.MultiSelect = false;
            this.searchesViewControl.Name = "searchesViewControl";
            this.searchesViewControl.ReadOnly = true;
            this.searchesViewControl.ItemSelected += new OSIsoft.AF.UI.ItemSelectedEventHandler(this.searchesViewControl_ItemSelected);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.CausesValidation = false;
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
            // searchListLabel
            // 
            resources.ApplyResources(this.searchListLabel, "searchListLabel");
            this.searchListLabel.Name = "searchListLabel";
            // 
            // searchResultLabel
            // 
            resources.ApplyResources(this.searchResultLabel, "searchResultLabel");
            this.searchResultLabel.Name = "searchResultLabel";
            // 
            // searchResultsViewControl
            // 
            resources.ApplyResources(this.searchResultsViewControl, "searchResultsViewControl");
            this.searchResultsViewControl.BackColor = System.Drawing.Color.Transparent;
            this.searchResultsViewControl.DisplayPathLabel = false;
            this.searchResultsViewControl.HelpContext = ((long)(0));
            this.searchResultsViewControl.Name = "searchResultsViewControl";
            this.searchResultsViewControl.ReadOnly = true;
            // 
            // executeSearchBtn
            // 
            resources.ApplyResources(this.executeSearchBtn, "executeSearchBtn");
            this.executeSearchBtn.Name = "executeSearchBtn";
            this.executeSearchBtn.UseVisualStyleBackColor = true;
            this.executeSearchBtn.Click += new System.EventHandler(this.executeSearchBtn_Click);
            // 
            // refreshSearchesBtn
            // 
            resources.ApplyResources(this.refreshSearchesBtn, "refreshSearchesBtn");
            this.refreshSearchesBtn.Name = "refreshSearchesBtn";
            this.refreshSearchesBtn.UseVisualStyleBackColor = true;
            this.refreshSearchesBtn.Click += new System.EventHandler(this.refreshSearchesBtn_Click);
            // 
            // SavedSearchDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.refreshSearchesBtn);
            this.Controls.Add(this.executeSearchBtn);
            this.Controls.Add(this.searchResultsViewControl);
            this.Controls.Add(this.searchResultLabel);
            this.Controls.Add(this.searchListLabel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.searchesViewControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SavedSearchDialog";
            this.RestoreLocation = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private OSIsoft.AF.AFDatabase db;
        private OSIsoft.AF.AFIdentity listIdentity;
        private OSIsoft.AF.UI.AFViewControl searchesViewControl;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label searchListLabel;
        private System.Windows.Forms.Label searchResultLabel;
        private OSIsoft.AF.UI.AFViewControl searchResultsViewControl;
        private System.Windows.Forms.Button executeSearchBtn;
        private System.Windows.Forms.Button refreshSearchesBtn;
    }
}
