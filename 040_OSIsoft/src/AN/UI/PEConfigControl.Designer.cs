namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Analysis Rule Properties Page associated with PerformanceEquationAnalysisRule.
    /// </summary>
    public partial class PEConfigControl
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private OSIsoft.AF.Analysis.AFAnalysisRule _afAnalysisRule;

        internal delegate void ExpressionChanged(object sender, System.EventArgs e);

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

        private System.Windows.Forms.ContextMenuStrip cmsUOM;
        private System.Windows.Forms.ContextMenuStrip cmsAdd;
        private System.Windows.Forms.ContextMenuStrip cmsFunction;
        private System.Windows.Forms.ContextMenuStrip cmsOperator;
        private System.Windows.Forms.ToolStripMenuItem tsmiFunction;
        private System.Windows.Forms.ToolStripMenuItem tsmiOperator;
        private System.Windows.Forms.ToolStripMenuItem tsmiAttribute;
        private System.Windows.Forms.ToolStripDropDownButton tsdbAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbApply;
        private System.Windows.Forms.ToolStripButton tsbEvaluate;

        private System.Windows.Forms.ToolTip toolTipHide;
        private System.Windows.Forms.ToolTip toolTipShow;
        private OSIsoft.AN.UI.PEBuilder peBuilder;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PEConfigControl));
            OSIsoft.AN.PerformanceEquation.ANPerformanceEquation PerformanceEquation = new OSIsoft.AN.PerformanceEquation.ANPerformanceEquation();
            this.cmsUOM = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsAdd = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiFunction = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsFunction = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiOperator = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsOperator = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAttribute = new System.Windows.Forms.ToolStripMenuItem();
            this.tsdbAdd = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbApply = new System.Windows.Forms.ToolStripButton();
            this.tsbEvaluate = new System.Windows.Forms.ToolStripButton();
            this.toolTipHide = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipShow = new System.Windows.Forms.ToolTip(this.components);
            this.peBuilder = new OSIsoft.AN.UI.PEBuilder(this.components);
            this.cmsAdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsUOM
            // 
            this.cmsUOM.Name = "cmsUOM";
            resources.ApplyResources(this.cmsUOM, "cmsUOM");
            //
            // cmsAdd
            // 
            this.cmsAdd.AllowDrop = true;
            this.cmsAdd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFunction,
            this.tsmiOperator,
            this.tsmiAttribute});
            this.cmsAdd.Name = "contextMenuStripAdd";
            this.cmsAdd.OwnerItem = this.tsdbAdd;
            resources.ApplyResources(this.cmsAdd, "cmsAdd");
            // 
            // tsmiFunction
            // 
            this.tsmiFunction.DropDown = this.cmsFunction;
            this.tsmiFunction.Name = "tsmiFunction";
            resources.ApplyResources(this.tsmiFunction, "tsmiFunction");
            // 
            // cmsFunction
            // 
            this.cmsFunction.Name = "cmsFunction";
            this.cmsFunction.OwnerItem = this.tsmiFunction;
            resources.ApplyResources(this.cmsFunction, "cmsFunction");
            // 
            // tsmiOperator
            // 
            this.tsmiOperator.DropDown = this.cmsOperator;
            this.tsmiOperator.Name = "tsmiOperator";
            resources.ApplyResources(this.tsmiOperator, "tsmiOperator");
            // 
            // cmsOperator
            // 
            this.cmsOperator.Name = "cmsOperator";
            this.cmsOperator.OwnerItem = this.tsmiOperator;
            resources.ApplyResources(this.cmsOperator, "cmsOperator");
            // 
            // tsmiAttribute
            // 
            this.tsmiAttribute.Name = "tsmiAttribute";
            resources.ApplyResources(this.tsmiAttribute, "tsmiAttribute");
            // 
            // tsdbAdd
            // 
            resources.ApplyResources(this.tsdbAdd, "tsdbAdd");
            this.tsdbAdd.DropDown = this.cmsAdd;
            this.tsdbAdd.Name = "tsdbAdd";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsbApply
            // 
            resources.ApplyResources(this.tsbApply, "tsbApply");
            this.tsbApply.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbApply.Name = "tsbApply";
            // 
            // tsbEvaluate
            // 
            resources.ApplyResources(this.tsbEvaluate, "tsbEvaluate");
            this.tsbEvaluate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tsbEvaluate.Name = "tsbEvaluate";
            // 
            // peBuilder
            // 
            this.peBuilder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.peBuilder, "peBuilder");
            this.peBuilder.MinimumSize = new System.Drawing.Size(255, 119);
            this.peBuilder.Name = "peBuilder";
            PerformanceEquation.SourceExpression = "";
            PerformanceEquation.Target = null;
            this.peBuilder.PerformanceEquation = PerformanceEquation;
            this.peBuilder.SelectionAlignment = OSIsoft.AN.UI.AdvancedRichTextBox.TextAlign.Center;
            this.peBuilder.SelectionUnderlineColor = OSIsoft.AN.UI.AdvancedRichTextBox.UnderlineColor.Automatic;
            this.peBuilder.SelectionUnderlineStyle = OSIsoft.AN.UI.AdvancedRichTextBox.UnderlineStyle.Regular;
            this.peBuilder.Target = null;
            // 
            // PEConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.peBuilder);
            this.Name = "PEConfigControl";
            this.cmsAdd.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
