using OSIsoft.AF.UI.PropertyPage;
namespace OSIsoft.AF.UI
{
    partial class AFAnnotationsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAnnotationsDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNewAnnotation = new System.Windows.Forms.ToolStripButton();
            this.btnAddFile = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteAnnotation = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteAttachment = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.afAnnotationsCtrl = new OSIsoft.AF.UI.PropertyPage.AFAnnotationsPage();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewAnnotation,
            this.btnAddFile,
            this.btnDeleteAnnotation,
            this.btnDeleteAttachment,
            this.btnRefresh});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btnNewAnnotation
            // 
            resources.ApplyResources(this.btnNewAnnotation, "btnNewAnnotation");
            this.btnNewAnnotation.Name = "btnNewAnnotation";
            this.btnNewAnnotation.Click += new System.EventHandler(this.btnNewAnnotation_Click);
            // 
            // btnAddFile
            // 
            resources.ApplyResources(this.btnAddFile, "btnAddFile");
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // btnDeleteAnnotation
            // 
            resources.ApplyResources(this.btnDeleteAnnotation, "btnDeleteAnnotation");
            this.btnDeleteAnnotation.Name = "btnDeleteAnnotation";
            this.btnDeleteAnnotation.Click += new System.EventHandler(this.btnDeleteAnnotation_Click);
            // 
            // btnDeleteAttachment
            // 
            resources.ApplyResources(this.btnDeleteAttachment, "btnDeleteAttachment");
            this.btnDeleteAttachment.Name = "btnDeleteAttachment";
            this.btnDeleteAttachment.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // afAnnotationsCtrl
            // 
            resources.ApplyResources(this.afAnnotationsCtrl, "afAnnotationsCtrl");
            this.afAnnotationsCtrl.HelpContext = 0L;
            this.afAnnotationsCtrl.Name = "afAnnotationsCtrl";
            this.afAnnotationsCtrl.ReadOnly = true;
            // 
            // AFAnnotationsDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.afAnnotationsCtrl);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFAnnotationsDialog";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.AFAnnotationsDialog_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnNewAnnotation;
        private System.Windows.Forms.ToolStripButton btnDeleteAnnotation;
        private AFAnnotationsPage afAnnotationsCtrl;
        private System.Windows.Forms.ToolStripButton btnAddFile;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripButton btnDeleteAttachment;
    }
}
