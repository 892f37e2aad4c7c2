namespace OSIsoft.AF.UI
{
    partial class AFValueTypedCell
    {
        private System.ComponentModel.IContainer components;
        private AFValueCell afValueCell;
        private AFButton btnTypes;
        private System.Windows.Forms.ToolTip toolTip;
        protected AFButton btnDialog;

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFValueTypedCell));
            this.afValueCell = new AFValueCell();
            this.btnTypes = new AFButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnDialog = new AFButton();
            this.SuspendLayout();
            //
            // afValueCell
            //
            this.afValueCell.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            resources.ApplyResources(this.afValueCell, "afValueCell");
            this.afValueCell.MinimumSize = new System.Drawing.Size(0, 22);
            this.afValueCell.Name = "afValueCell";
            //
            // btnTypes
            //
            resources.ApplyResources(this.btnTypes, "btnTypes");
            this.btnTypes.Name = "btnTypes";
            this.btnTypes.UseVisualStyleBackColor = true;
            this.btnTypes.Click += new System.EventHandler(this.btnTypes_Click);
            //
            // toolTip
            //
            this.toolTip.ShowAlways = true;
            //
            // btnDialog
            //
            resources.ApplyResources(this.btnDialog, "btnDialog");
            this.btnDialog.Name = "btnDialog";
            this.toolTip.SetToolTip(this.btnDialog, resources.GetString("btnDialog.ToolTip"));
            this.btnDialog.UseCompatibleTextRendering = true;
            this.btnDialog.UseVisualStyleBackColor = true;
            //
            // AFValueTypedCell
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnDialog);
            this.Controls.Add(this.btnTypes);
            this.Controls.Add(this.afValueCell);
            this.MinimumSize = new System.Drawing.Size(0, 22);
            this.Name = "AFValueTypedCell";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
        #endregion
    }
}
