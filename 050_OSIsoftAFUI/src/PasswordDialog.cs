/*
 * Builds a small fixed-size modal form in code, with a masked text box above OK and Cancel
 * buttons; the caller sets or reads Password around showing it. Both buttons carry a DialogResult,
 * so either one closes the form without a click handler, and Enter and Escape reach them through
 * AcceptButton and CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>Dialog that asks for a password (typed hidden).</summary>
    public class PasswordDialog : AFDialogForm
    {
        private readonly TextBox txtPassword;
        private readonly Button btnOK;
        private readonly Button btnCancel;

        public PasswordDialog()
        {
            SuspendLayout();
            txtPassword = new TextBox { Name = "txtPassword", UseSystemPasswordChar = true, Dock = DockStyle.Top };
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            // The right-to-left flow puts Cancel, added first, at the far right with OK to its
            // left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Panel panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(9) };
            panel.Controls.Add(txtPassword);
            Controls.Add(panel);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(300, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "PasswordDialog";
            ResumeLayout(false);
        }

        /// <summary>The password typed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Password
        {
            get { return txtPassword.Text; }
            // A null value is stored as empty text, so reading Password after setting null gives
            // an empty string.
            set { txtPassword.Text = value ?? string.Empty; }
        }
    }
}
