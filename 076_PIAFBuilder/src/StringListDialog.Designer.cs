using PIAFBuilder.Properties;
using System.Windows.Forms;
using OSIsoft.AF.UI;
namespace PIAFBuilder
{
    partial class StringListDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringListDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.afListView = new OSIsoft.AF.UI.AFListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.CopyInfoBtn = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // afListView
            // 
            this.afListView.AllowDrop = false;
            this.afListView.AllowSorting = false;
            resources.ApplyResources(this.afListView, "afListView");
            this.afListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.afListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.afListView.HideSelection = false;
            this.afListView.LabelEdit = false;
            this.afListView.MultiSelect = false;
            this.afListView.Name = "afListView";
            this.afListView.ReadOnly = true;
            this.afListView.ShowGroups = false;
            this.afListView.ShowItemToolTips = true;
            this.afListView.UseCompatibleStateImageBehavior = false;
            this.afListView.View = System.Windows.Forms.View.Details;
            this.afListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.afListView_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // CopyInfoBtn
            // 
            resources.ApplyResources(this.CopyInfoBtn, "CopyInfoBtn");
            this.CopyInfoBtn.Name = "CopyInfoBtn";
            this.toolTip1.SetToolTip(this.CopyInfoBtn, resources.GetString("CopyInfoBtn.ToolTip"));
            this.CopyInfoBtn.UseVisualStyleBackColor = true;
            this.CopyInfoBtn.Click += new System.EventHandler(this.CopyInfoBtn_Click);
            // 
            // StringListDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.CopyInfoBtn);
            this.Controls.Add(this.afListView);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StringListDialog";
            this.RestoreLocation = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private OSIsoft.AF.UI.AFListView afListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button CopyInfoBtn;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
