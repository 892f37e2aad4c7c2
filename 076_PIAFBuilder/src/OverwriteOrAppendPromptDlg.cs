/*
 * Dialog asking whether to overwrite or append: Overwrite closes it with DialogResult.Yes, Append
 * with No and Cancel with Cancel, and callers read the checkbox through RememberSelection.
 */
using OSIsoft.AF.UI;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PIAFBuilder
{
    public class OverwriteOrAppendPromptDlg : AFFormBase
    {
        private IContainer components;
        private Label promptLabel1;
        private CheckBox rememberCheckBox;
        private Button cancelBtn;
        private Button overwriteButton;
        private Button appendButton;

        public OverwriteOrAppendPromptDlg()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Not stored separately; it reads the checkbox live.
        /// </summary>
        internal bool RememberSelection
        {
            get
            {
                return this.rememberCheckBox.Checked;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text and layout come from the form's resource file; Enter picks Overwrite and Esc picks
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OverwriteOrAppendPromptDlg));
            this.promptLabel1 = new Label();
            this.rememberCheckBox = new CheckBox();
            this.cancelBtn = new Button();
            this.overwriteButton = new Button();
            this.appendButton = new Button();
            base.SuspendLayout();
            resources.ApplyResources(this.promptLabel1, "promptLabel1");
            this.promptLabel1.Name = "promptLabel1";
            resources.ApplyResources(this.rememberCheckBox, "rememberCheckBox");
            this.rememberCheckBox.Name = "rememberCheckBox";
            this.rememberCheckBox.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.overwriteButton, "overwriteButton");
            this.overwriteButton.DialogResult = DialogResult.Yes;
            this.overwriteButton.Name = "overwriteButton";
            this.overwriteButton.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.appendButton, "appendButton");
            this.appendButton.DialogResult = DialogResult.No;
            this.appendButton.Name = "appendButton";
            this.appendButton.UseVisualStyleBackColor = true;
            base.AcceptButton = this.overwriteButton;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.cancelBtn;
            base.Controls.Add(this.appendButton);
            base.Controls.Add(this.overwriteButton);
            base.Controls.Add(this.cancelBtn);
            base.Controls.Add(this.rememberCheckBox);
            base.Controls.Add(this.promptLabel1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "OverwriteOrAppendPromptDlg";
            base.ShowIcon = false;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
