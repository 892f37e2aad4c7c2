using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace AFExplorer
{
    partial class DragPanel
    {
        #region Methods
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFExplorer.DragPanel));
            this.ilSmallImages = new System.Windows.Forms.ImageList(this.components);
            this.BottomToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.RightToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.LeftToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ContentPanel = new System.Windows.Forms.ToolStripContentPanel();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.palettePanel = new System.Windows.Forms.Panel();
            this.stripPalette = new AFExplorer.HeaderStrip();
            this.btnClosePalette = new System.Windows.Forms.ToolStripButton();
            this.dropdownPalette = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripItemShowInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.labelPalette = new System.Windows.Forms.ToolStripLabel();
            this.stripPalette.SuspendLayout();
            this.SuspendLayout();
            // 
            // ilSmallImages
            // 
            this.ilSmallImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSmallImages.ImageStream")));
            this.ilSmallImages.TransparentColor = System.Drawing.Color.Magenta;
            this.ilSmallImages.Images.SetKeyName(0, "");
            this.ilSmallImages.Images.SetKeyName(1, "");
            this.ilSmallImages.Images.SetKeyName(2, "");
            this.ilSmallImages.Images.SetKeyName(3, "");
            this.ilSmallImages.Images.SetKeyName(4, "");
            this.ilSmallImages.Images.SetKeyName(5, "");
            this.ilSmallImages.Images.SetKeyName(6, "");
            this.ilSmallImages.Images.SetKeyName(7, "");
            this.ilSmallImages.Images.SetKeyName(8, "");
            // 
            // BottomToolStripPanel
            // 
            resources.ApplyResources(this.BottomToolStripPanel, "BottomToolStripPanel");
            this.BottomToolStripPanel.Name = "BottomToolStripPanel";
            this.BottomToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.BottomToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // TopToolStripPanel
            // 
            resources.ApplyResources(this.TopToolStripPanel, "TopToolStripPanel");
            this.TopToolStripPanel.Name = "TopToolStripPanel";
            this.TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // RightToolStripPanel
            // 
            resources.ApplyResources(this.RightToolStripPanel, "RightToolStripPanel");
            this.RightToolStripPanel.Name = "RightToolStripPanel";
            this.RightToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.RightToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // LeftToolStripPanel
            // 
            resources.ApplyResources(this.LeftToolStripPanel, "LeftToolStripPanel");
            this.LeftToolStripPanel.Name = "LeftToolStripPanel";
            this.LeftToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.LeftToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // txtInfo
            // 
            this.txtInfo.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.txtInfo, "txtInfo");
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.TabStop = false;
            // 
            // palettePanel
            // 
            this.palettePanel.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.palettePanel, "palettePanel");
            this.palettePanel.Name = "palettePanel";
            // 
            // stripPalette
            // 
            resources.ApplyResources(this.stripPalette, "stripPalette");
            this.stripPalette.CanOverflow = false;
            this.stripPalette.ForeColor = System.Drawing.Color.Black;
            this.stripPalette.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.stripPalette.HeaderStyle = AFExplorer.AreaHeaderStyle.Small;
            this.stripPalette.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClosePalette,
            this.dropdownPalette,
            this.labelPalette});
            this.stripPalette.Name = "stripPalette";
            // 
            // btnClosePalette
            // 
            this.btnClosePalette.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnClosePalette.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnClosePalette.Image = global::AFExplorer.Properties.Resources.close;
            resources.ApplyResources(this.btnClosePalette, "btnClosePalette");
            this.btnClosePalette.Name = "btnClosePalette";
            this.btnClosePalette.Click += new System.EventHandler(this.btnClosePalette_Click);
            // 
            // dropdownPalette
            // 
            this.dropdownPalette.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.dropdownPalette.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.dropdownPalette.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator2,
            this.toolStripItemShowInfo});
            resources.ApplyResources(this.dropdownPalette, "dropdownPalette");
            this.dropdownPalette.MergeIndex = 9999;
            this.dropdownPalette.Name = "dropdownPalette";
            this.dropdownPalette.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.dropdownPalette.DropDownOpening += new System.EventHandler(this.dropdownPalette_DropDownOpening);
            this.dropdownPalette.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.dropdownPalette_DropDownItemClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.MergeIndex = 99999;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripItemShowInfo
            // 
            this.toolStripItemShowInfo.Checked = true;
            this.toolStripItemShowInfo.CheckOnClick = true;
            this.toolStripItemShowInfo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripItemShowInfo.MergeIndex = 99999;
            this.toolStripItemShowInfo.Name = "toolStripItemShowInfo";
            resources.ApplyResources(this.toolStripItemShowInfo, "toolStripItemShowInfo");
            this.toolStripItemShowInfo.Click += new System.EventHandler(this.toolStripItemShowInfo_Click);
            // 
            // labelPalette
            // 
            this.labelPalette.Name = "labelPalette";
            this.labelPalette.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.labelPalette, "labelPalette");
            // 
            // DragPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.palettePanel);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.stripPalette);
            this.Name = "DragPanel";
            this.stripPalette.ResumeLayout(false);
            this.stripPalette.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        #region Member Fields
        private IContainer components;
        private ImageList ilSmallImages;
        private ToolStripPanel BottomToolStripPanel;
        private ToolStripPanel TopToolStripPanel;
        private ToolStripPanel RightToolStripPanel;
        private ToolStripPanel LeftToolStripPanel;
        private ToolStripContentPanel ContentPanel;
        private HeaderStrip stripPalette;
        private ToolStripDropDownButton dropdownPalette;
        private TextBox txtInfo;
        private ToolStripLabel labelPalette;
        private ToolStripButton btnClosePalette;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripItemShowInfo;
        private Panel palettePanel;
        #endregion
    }
}
