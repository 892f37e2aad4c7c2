using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using System.ComponentModel;
using System.Drawing;

namespace AFExplorer
{
    partial class BrowserSpine
    {
        #region Component Designer generated code

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowserSpine));
            splitNavigator = new OSIsoft.AF.UI.AFSplitContainer();
            browserPanel = new System.Windows.Forms.Panel();
            stripHeader = new HeaderStrip();
            toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            stripNavigator = new StackStrip();
            toolStripOverflow = new GradientToolStrip();
            ((System.ComponentModel.ISupportInitialize)splitNavigator).BeginInit();
            splitNavigator.Panel1.SuspendLayout();
            splitNavigator.Panel2.SuspendLayout();
            splitNavigator.SuspendLayout();
            stripHeader.SuspendLayout();
            SuspendLayout();
            // 
            // splitNavigator
            // 
            splitNavigator.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(splitNavigator, "splitNavigator");
            splitNavigator.Name = "splitNavigator";
            // 
            // splitNavigator.Panel1
            // 
            splitNavigator.Panel1.Controls.Add(browserPanel);
            splitNavigator.Panel1.Controls.Add(stripHeader);
            // 
            // splitNavigator.Panel2
            // 
            splitNavigator.Panel2.Controls.Add(stripNavigator);
            splitNavigator.Panel2.Controls.Add(toolStripOverflow);
            splitNavigator.TabStop = false;
            splitNavigator.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(splitNavigator_SplitterMoved);
            splitNavigator.Paint += new System.Windows.Forms.PaintEventHandler(splitNavigator_Paint);
            // 
            // browserPanel
            // 
            browserPanel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(browserPanel, "browserPanel");
            browserPanel.Name = "browserPanel";
            browserPanel.TabStop = true;
            // 
            // stripHeader
            // 
            resources.ApplyResources(stripHeader, "stripHeader");
            stripHeader.CanOverflow = false;
            stripHeader.ForeColor = System.Drawing.Color.Black;
            stripHeader.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            stripHeader.HeaderStyle = AreaHeaderStyle.Small;
            stripHeader.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripLabel1});
            stripHeader.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            stripHeader.Name = "stripHeader";
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(toolStripLabel1, "toolStripLabel1");
            toolStripLabel1.ForeColor = System.Drawing.Color.Black;
            toolStripLabel1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 2);
            toolStripLabel1.Name = "toolStripLabel1";
            // 
            // stripNavigator
            // 
            resources.ApplyResources(stripNavigator, "stripNavigator");
            stripNavigator.CanOverflow = false;
            stripNavigator.DisplayTheBottomLine = false;
            stripNavigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            stripNavigator.IgnoreNoCheckedItems = false;
            stripNavigator.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            stripNavigator.Name = "stripNavigator";
            stripNavigator.Tag = "Read";
            stripNavigator.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(StripItemAdded);
            stripNavigator.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(StripItemRemoved);
            // 
            // toolStripOverflow
            // 
            toolStripOverflow.AllowDrop = true;
            resources.ApplyResources(toolStripOverflow, "toolStripOverflow");
            toolStripOverflow.BackColor = System.Drawing.SystemColors.Window;
            toolStripOverflow.CanOverflow = false;
            toolStripOverflow.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStripOverflow.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            toolStripOverflow.Name = "toolStripOverflow";
            toolStripOverflow.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(StripItemAdded);
            toolStripOverflow.ItemRemoved += new System.Windows.Forms.ToolStripItemEventHandler(StripItemRemoved);
            // 
            // BrowserSpine
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(splitNavigator);
            Name = "BrowserSpine";
            splitNavigator.Panel1.ResumeLayout(false);
            splitNavigator.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitNavigator).EndInit();
            splitNavigator.ResumeLayout(false);
            stripHeader.ResumeLayout(false);
            stripHeader.PerformLayout();
            ResumeLayout(false);

        }

        private System.Windows.Forms.Panel browserPanel;
        private StackStrip stripNavigator;
        private HeaderStrip stripHeader;
        private AFSplitContainer splitNavigator;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private GradientToolStrip toolStripOverflow;

        #endregion
    }
}
