using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class SingleParameterDialog : Form
    {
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

        /// <summary>
        /// This method is required by the Windows Forms designer. 
        /// The contents of this method may not be modified by the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SingleParameterDialog));
            txtParameter = new TextBox();
            lblDirection = new Label();
            tlpForm = new TableLayoutPanel();
            btnOK = new Button();
            btnCancel = new Button();
            tlpForm.SuspendLayout();
            SuspendLayout();
            // 
            // txtParameter
            // 
            tlpForm.SetColumnSpan(txtParameter, 3);
            resources.ApplyResources(txtParameter, "txtParameter");
            txtParameter.Name = "txtParameter";
            // 
            // lblDirection
            // 
            resources.ApplyResources(lblDirection, "lblDirection");
            tlpForm.SetColumnSpan(lblDirection, 3);
            lblDirection.Name = "lblDirection";
            // 
            // tlpForm
            // 
            resources.ApplyResources(tlpForm, "tlpForm");
            tlpForm.Controls.Add(btnOK, 1, 2);
            tlpForm.Controls.Add(txtParameter, 0, 1);
            tlpForm.Controls.Add(lblDirection, 0, 0);
            tlpForm.Controls.Add(btnCancel, 2, 2);
            tlpForm.Name = "tlpForm";
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Name = "btnOK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // SingleParameterDialog
            // 
            AcceptButton = btnOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(tlpForm);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SingleParameterDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            tlpForm.ResumeLayout(false);
            tlpForm.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private Label lblDirection;
        private TableLayoutPanel tlpForm;
        private Button btnOK;
        private Button btnCancel;
        private TextBox txtParameter;
    }
}
