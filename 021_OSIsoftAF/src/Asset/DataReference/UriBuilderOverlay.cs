namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Overlay control that shows example text and lets the user load the configuration from that example.
    /// </summary>
    public class UriBuilderOverlay : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private TextBoxWithCue txtExample;
        private System.Windows.Forms.Button btnLoadFromExample;

        /// <summary>
        /// Creates an instance of the UriBuilderOverlay control
        /// </summary>
        public UriBuilderOverlay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Get and set the example text
        /// </summary>
        public string ExampleText
        {
            get { return this.txtExample.Text; }
            set { this.txtExample.Text = value; }
        }
        /// <summary>
        /// InitializeFromExample implemented via a delegate
        /// </summary>
        public event EventHandler LoadFromExample;

        /// <summary>
        /// Events event handler to trigger the Initialize from Example delegate
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        void btnLoadFromExample_Click(Object sender, EventArgs e)
        {
            // Copying to a local keeps the check and the call on the same delegate, even if a
            // subscriber is removed in between.
            EventHandler handler = this.LoadFromExample;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Load event handler to set placement and sizing for the controls to snap to the control's width
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event arguments</param>
        private void UriBuilderOverlay_Load(object sender, EventArgs e)
        {
            // These sizes are computed once, when the control loads, and are not recomputed on
            // later resizes. For example, Width 300 with margins 3 and 3 gives a label width of
            // 294.
            label2.Width = Width - label2.Margin.Right - label2.Margin.Left;
            txtExample.Width = Width - txtExample.Location.X - txtExample.Margin.Right;
            // This right-aligns the button against the control's edge, placed just below the
            // example text box.
            this.btnLoadFromExample.Location = 
                new System.Drawing.Point(Width - btnLoadFromExample.Width - btnLoadFromExample.Margin.Right, txtExample.Location.Y + txtExample.Height + btnLoadFromExample.Margin.Top);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UriBuilderOverlay));
            this.label2 = new System.Windows.Forms.Label();
            this.btnLoadFromExample = new System.Windows.Forms.Button();
            this.txtExample = new TextBoxWithCue();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnLoadFromExample
            // 
            resources.ApplyResources(this.btnLoadFromExample, "btnLoadFromExample");
            this.btnLoadFromExample.Name = "btnLoadFromExample";
            this.btnLoadFromExample.UseVisualStyleBackColor = true;
            this.btnLoadFromExample.Click += new System.EventHandler(this.btnLoadFromExample_Click);
            // 
            // txtExample
            // 
            resources.ApplyResources(this.txtExample, "txtExample");
            this.txtExample.Name = "txtExample";
            // 
            // UriBuilderOverlay
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtExample);
            this.Controls.Add(this.btnLoadFromExample);
            this.Name = "UriBuilderOverlay";
            this.Load += new System.EventHandler(this.UriBuilderOverlay_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
