/*
 * Shows and edits the maximum tree branch page size kept in UserSettings. OnLoad restores the
 * stored value and puts it in the integer box. When the dialog ends with OK, EndShowDialog raises
 * a value below the minimum to that minimum and tells the user, then stores and saves the result;
 * other results leave the settings untouched.
 */
using OSIsoft.AF;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    internal class SetMaximumPageSizeDialog : AFFormBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;

        private System.Windows.Forms.Label lblMaximumSize;

        private AFIntegerTextBoxCtrl txtMaxPagingSize;

        public SetMaximumPageSizeDialog()
        {

            InitializeComponent();
            SetDefaultRegistryKey();
            btnOK.LocationChanged += new EventHandler(btnOK_LocationChanged);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        private void btnOK_LocationChanged(object sender, EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The restore runs before the read so that the box shows the value from storage.
            UserSettings.RestoreMaximumPageSize();
            this.txtMaxPagingSize.Value = UserSettings.MaximumTreeBranchPageSize;
        }

        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);

            if (dr == DialogResult.OK)
            {
                int newMaximumPageSize = this.txtMaxPagingSize.Value;
                int minimumMaximumPageSize = UserSettings.MinimumMaximumTreeBranchPageSize;
                // Example: with a minimum of 100 and an entry of 20, 100 is saved, and the message
                // names the label text without its ampersand and colon.
                if (newMaximumPageSize < minimumMaximumPageSize)
                {
                    newMaximumPageSize = minimumMaximumPageSize;
                    string resetMsg = String.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.ERR_BelowMinimumResetting, DrawingHelper.StripAmpersandAndColon(lblMaximumSize.Text), minimumMaximumPageSize);
                    DisplayErrorMessage(Properties.Resources.CAPTION_BelowMinimum, resetMsg);
                }
                // The in-memory value is set before SaveMaximumPageSize, which persists it.
                UserSettings.MaximumTreeBranchPageSize = newMaximumPageSize;
                UserSettings.SaveMaximumPageSize();
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled) return;

            AFHelp.ShowHelpTopic("AF.chm", "GUID-3CEB6BB4-6713-4AB2-83E7-B8B2FD7DA901.html");
            hevent.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {               
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The page size box starts at 0 until OnLoad replaces it with the stored value.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetMaximumPageSizeDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblMaximumSize = new System.Windows.Forms.Label();
            this.txtMaxPagingSize = new OSIsoft.AF.UI.AFIntegerTextBoxCtrl();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lblMaximumSize
            // 
            resources.ApplyResources(this.lblMaximumSize, "lblMaximumSize");
            this.lblMaximumSize.Name = "lblMaximumSize";
            // 
            // txtMaxPagingSize
            // 
            resources.ApplyResources(this.txtMaxPagingSize, "txtMaxPagingSize");
            this.txtMaxPagingSize.DefaultInteger = 1;
            this.txtMaxPagingSize.Name = "txtMaxPagingSize";
            this.txtMaxPagingSize.Value = 0;
            // 
            // SetMaximumPageSizeDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.txtMaxPagingSize);
            this.Controls.Add(this.lblMaximumSize);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetMaximumPageSizeDialog";
            this.SaveWindowState = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
