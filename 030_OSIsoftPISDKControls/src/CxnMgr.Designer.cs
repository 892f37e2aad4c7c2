namespace OSIsoft.PISDKControls
{
    internal partial class CxnMgr
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            if (disposing && srvs != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(srvs)) System.Runtime.InteropServices.Marshal.ReleaseComObject(srvs);
                srvs = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CxnMgr));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.serverStatusStr = new System.Windows.Forms.ToolStripStatusLabel();
            this.piServersList1 = new OSIsoft.PISDKControls.PIServersList();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serverStatusStr});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Stretch = false;
            // 
            // serverStatusStr
            // 
            this.serverStatusStr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.serverStatusStr.Name = "serverStatusStr";
            this.serverStatusStr.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.serverStatusStr, "serverStatusStr");
            // 
            // piServersList1
            // 
            resources.ApplyResources(this.piServersList1, "piServersList1");
            this.piServersList1.Name = "piServersList1";
            this.piServersList1.ReadOnly = true;
            this.piServersList1.SelectedServerName = global::OSIsoft.PISDKControls.Properties.Resources.String1;
            this.piServersList1.SelectedServerNames = new string[0];
            this.piServersList1.SelectedServers = new PISDK.Server[0];
            this.piServersList1.ShowCheckBoxes = true;
            this.piServersList1.ShowColumnHeaders = false;
            this.piServersList1.ShowIcons = false;
            this.piServersList1.ShowToolTips = true;
            this.piServersList1.statusChangedEvent += new OSIsoft.PISDKControls.NodeStatusChangedEvent(this.piServersList1_statusChangedEvent);
            this.piServersList1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.piServersList1_KeyDown);
            // 
            // CxnMgr
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.piServersList1);
            this.Controls.Add(this.statusStrip1);
            this.MinimumSize = new System.Drawing.Size(160, 130);
            this.Name = "CxnMgr";
            this.Load += new System.EventHandler(this.CxnMgr_Load);
            this.Enter += new System.EventHandler(this.CxnMgr_Enter);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private OSIsoft.PISDKControls.PIServersList piServersList1;
        private System.Windows.Forms.ToolStripStatusLabel serverStatusStr;
    }

}
