/*
 * Modal prompt for one masked password, read back through Password. OK is enabled only while the
 * box is non-empty, and optional prompt text replaces the label, widening the dialog when the
 * label reaches past the text box.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public partial class EnterPasswordDialog : Form
    {
        /// <summary>
        /// Space added on each side when widening.
        /// </summary>
        private const int kDialogMargin = 15;

        #region Properties
        public string Password { get { return textBoxPassword.Text; } }
        #endregion

        #region Constructors
        public EnterPasswordDialog(string text = "")
        {
            InitializeComponent();
            buttonOK.Enabled = !String.IsNullOrEmpty(textBoxPassword.Text);
            if (!String.IsNullOrEmpty(text))
            {
                labelText.Text = text;
                if (labelText.Right > textBoxPassword.Right)
                {
                    // Example: label width 300 and margins 3 and 3 give 300 + 6 + 30 = 336.
                    Width = labelText.Width + labelText.Margin.Left + labelText.Margin.Right + (2 * kDialogMargin);
                }
            }
        }
        #endregion

        #region Event Handlers
        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            buttonOK.Enabled = !String.IsNullOrEmpty(textBoxPassword.Text);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        #endregion
    }
}
