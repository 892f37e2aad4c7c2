using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class WebParameterForm
    {
        private System.ComponentModel.IContainer components = null;

        private TextBox txtParameterValue;
        private TextBox txtParameterName;
        private Label lblParameterName;
        private Label lblParameterValue;
        private Button btnOK;
        private Button btnCancel;
        private TableLayoutPanel tlpAll;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebParameterForm));
            this.txtParameterValue = new System.Windows.Forms.TextBox();
            this.txtParameterName = new System.Windows.Forms.TextBox();
            this.lblParameterName = new System.Windows.Forms.Label();
            this.lblParameterValue = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tlpAll = new System.Windows.Forms.TableLayoutPanel();
            this.tlpAll.SuspendLayout();
            this.SuspendLayout();
            //
            // txtParameterValue
            //
            resources.ApplyResources(this.txtParameterValue, "txtParameterValue");
            this.tlpAll.SetColumnSpan(this.txtParameterValue, 3);
            this.txtParameterValue.Name = "txtParameterValue";
            //
            // txtParameterName
            //
            resources.ApplyResources(this.txtParameterName, "txtParameterName");
            this.tlpAll.SetColumnSpan(this.txtParameterName, 3);
            this.txtParameterName.Name = "txtParameterName";
            //
            // lblParameterName
            //
            resources.ApplyResources(this.lblParameterName, "lblParameterName");
            this.tlpAll.SetColumnSpan(this.lblParameterName, 3);
            this.lblParameterName.Name = "lblParameterName";
            //
            // lblParameterValue
            //
            resources.ApplyResources(this.lblParameterValue, "lblParameterValue");
            this.tlpAll.SetColumnSpan(this.lblParameterValue, 3);
            this.lblParameterValue.Name = "lblParameterValue";
            //
            // btnOK
            //
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // tlpAll
            //
            resources.ApplyResources(this.tlpAll, "tlpAll");
            this.tlpAll.Controls.Add(this.lblParameterName, 0, 0);
            this.tlpAll.Controls.Add(this.btnCancel, 2, 4);
            this.tlpAll.Controls.Add(this.btnOK, 1, 4);
            this.tlpAll.Controls.Add(this.txtParameterName, 0, 1);
            this.tlpAll.Controls.Add(this.lblParameterValue, 0, 2);
            this.tlpAll.Controls.Add(this.txtParameterValue, 0, 3);
            this.tlpAll.Name = "tlpAll";
            //
            // WebParameterForm
            //
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tlpAll);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WebParameterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tlpAll.ResumeLayout(false);
            this.tlpAll.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
