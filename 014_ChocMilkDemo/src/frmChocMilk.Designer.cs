namespace ChocMilkDemo
{
    partial class frmChocMilk
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblSystem = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.cmdCreateModel = new System.Windows.Forms.Button();
            this.cmdRunModel = new System.Windows.Forms.Button();
            this.cmdGenerateEventFrames = new System.Windows.Forms.Button();
            this.cmdRemoveModel = new System.Windows.Forms.Button();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblSystem
            // 
            this.lblSystem.AutoSize = true;
            this.lblSystem.Location = new System.Drawing.Point(12, 12);
            this.lblSystem.Name = "lblSystem";
            this.lblSystem.Text = "AF System:";
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new System.Drawing.Point(12, 34);
            this.lblServer.Name = "lblServer";
            this.lblServer.Text = "PI Data Archive:";
            // 
            // cmdCreateModel
            // 
            this.cmdCreateModel.Location = new System.Drawing.Point(12, 60);
            this.cmdCreateModel.Name = "cmdCreateModel";
            this.cmdCreateModel.Size = new System.Drawing.Size(130, 27);
            this.cmdCreateModel.Text = "Create Model";
            this.cmdCreateModel.Click += new System.EventHandler(this.cmdCreateModel_Click);
            // 
            // cmdRunModel
            // 
            this.cmdRunModel.Location = new System.Drawing.Point(148, 60);
            this.cmdRunModel.Name = "cmdRunModel";
            this.cmdRunModel.Size = new System.Drawing.Size(130, 27);
            this.cmdRunModel.Text = "Run Model";
            this.cmdRunModel.Click += new System.EventHandler(this.cmdRunModel_Click);
            // 
            // cmdGenerateEventFrames
            // 
            this.cmdGenerateEventFrames.Location = new System.Drawing.Point(284, 60);
            this.cmdGenerateEventFrames.Name = "cmdGenerateEventFrames";
            this.cmdGenerateEventFrames.Size = new System.Drawing.Size(160, 27);
            this.cmdGenerateEventFrames.Text = "Generate Event Frames";
            this.cmdGenerateEventFrames.Click += new System.EventHandler(this.cmdGenerateEventFrames_Click);
            // 
            // cmdRemoveModel
            // 
            this.cmdRemoveModel.Location = new System.Drawing.Point(450, 60);
            this.cmdRemoveModel.Name = "cmdRemoveModel";
            this.cmdRemoveModel.Size = new System.Drawing.Size(130, 27);
            this.cmdRemoveModel.Text = "Remove Model";
            this.cmdRemoveModel.Click += new System.EventHandler(this.cmdRemoveModel_Click);
            // 
            // txtStatus
            // 
            this.txtStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStatus.Location = new System.Drawing.Point(12, 96);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtStatus.Size = new System.Drawing.Size(568, 300);
            // 
            // frmChocMilk
            // 
            this.ClientSize = new System.Drawing.Size(592, 408);
            this.Controls.Add(this.lblSystem);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.cmdCreateModel);
            this.Controls.Add(this.cmdRunModel);
            this.Controls.Add(this.cmdGenerateEventFrames);
            this.Controls.Add(this.cmdRemoveModel);
            this.Controls.Add(this.txtStatus);
            this.Name = "frmChocMilk";
            this.Text = "Chocolate Milk Demo";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblSystem;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.Button cmdCreateModel;
        private System.Windows.Forms.Button cmdRunModel;
        private System.Windows.Forms.Button cmdGenerateEventFrames;
        private System.Windows.Forms.Button cmdRemoveModel;
        private System.Windows.Forms.TextBox txtStatus;
    }
}
