using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Fills itself with one read-only, multiline text box that shows whatever message the caller
    /// supplies.
    /// </summary>
    class UnsupportedVersionControl : UserControl
    {
        /// <summary>
        /// Chains to the parameterless constructor so the text box is created before the message is
        /// written into it.
        /// </summary>
        public UnsupportedVersionControl(string message) : this()
        {
            txtUnsupportedVersion.Text = message;
        }

        public UnsupportedVersionControl()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            txtUnsupportedVersion = new TextBox();
            SuspendLayout();
            // 
            // txtUnsupportedVersion
            // 
            txtUnsupportedVersion.Dock = DockStyle.Fill;
            txtUnsupportedVersion.Location = new System.Drawing.Point(0, 0);
            txtUnsupportedVersion.Multiline = true;
            txtUnsupportedVersion.Name = "txtUnsupportedVersion";
            txtUnsupportedVersion.ReadOnly = true;
            txtUnsupportedVersion.Size = new System.Drawing.Size(311, 65);
            txtUnsupportedVersion.TabIndex = 0;
            // 
            // UnsupportedVersionControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(txtUnsupportedVersion);
            Name = "UnsupportedVersionControl";
            Size = new System.Drawing.Size(311, 65);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private TextBox txtUnsupportedVersion;
    }
}
