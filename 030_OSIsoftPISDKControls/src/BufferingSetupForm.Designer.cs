namespace OSIsoft.PISDKControls
{
    partial class BufferingSetupForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BufferingSetupForm));
            this.guiCtrl1 = new OSIsoft.PISDKControls.BufferingSetup();
            this.SuspendLayout();
            // 
            // guiCtrl1
            // 
            this.guiCtrl1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.guiCtrl1, "guiCtrl1");
            this.guiCtrl1.MinimumSize = new System.Drawing.Size(240, 140);
            this.guiCtrl1.Name = "guiCtrl1";
            // 
            // BufferingSetupForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.guiCtrl1);
            this.Name = "BufferingSetupForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.GUIForm_Load);
            this.Shown += new System.EventHandler(this.GUIForm_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GUIForm_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion
        private BufferingSetup guiCtrl1;
    }
}
