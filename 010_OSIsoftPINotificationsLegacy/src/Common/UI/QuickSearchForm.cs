/*
 * Collects a search filter and the contact field to match it against, and offers e-mail only when
 * the given options say the server supports it. The constructor fills the field list after
 * InitializeComponent has created the combo box, then selects Name at index 0. From then on,
 * Filter and SearchField read and write the controls directly.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// Small dialog asking for a contact search: the filter text and the field it is matched against
    /// (name, or e-mail address where the server supports it).
    /// </summary>
    public sealed class QuickSearchForm : Form
    {
        private readonly QuickSearchOptions _options;
        private TextBox txtFilter;
        private ComboBox cboField;
        private Button btnOK;
        private Button btnCancel;

        public QuickSearchForm(QuickSearchOptions options)
        {
            // A null options object is treated as default options.
            _options = options ?? new QuickSearchOptions();
            InitializeComponent();
            cboField.Items.Add(AFSearchField.Name);
            if (_options.IsEmailSearchSupported)
            {
                cboField.Items.Add(AFSearchField.EMail);
            }
            cboField.SelectedIndex = 0;
        }

        /// <summary>The text searched for; "*" is a wildcard.</summary>
        public string Filter
        {
            get { return txtFilter.Text; }
            // A null value becomes an empty filter text.
            set { txtFilter.Text = value ?? string.Empty; }
        }

        /// <summary>The contact field the filter is matched against.</summary>
        public AFSearchField SearchField
        {
            // If nothing is selected, this falls back to Name.
            get { return cboField.SelectedItem is AFSearchField field ? field : AFSearchField.Name; }
            set
            {
                // A field the dialog does not offer leaves the current choice.
                int index = cboField.Items.IndexOf(value);
                if (index >= 0)
                {
                    cboField.SelectedIndex = index;
                }
            }
        }

        private void InitializeComponent()
        {
            txtFilter = new TextBox();
            cboField = new ComboBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            var layout = new TableLayoutPanel { ColumnCount = 2, RowCount = 3, Dock = DockStyle.Fill, AutoSize = true };
            layout.Controls.Add(new Label { Text = "Search for:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(txtFilter, 1, 0);
            layout.Controls.Add(new Label { Text = "In field:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(cboField, 1, 1);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            layout.Controls.Add(buttons, 0, 2);
            layout.SetColumnSpan(buttons, 2);

            txtFilter.Name = "txtFilter";
            txtFilter.Width = 200;
            cboField.Name = "cboField";
            cboField.DropDownStyle = ComboBoxStyle.DropDownList;
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.Add(layout);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Name = "QuickSearchForm";
            Text = "Search Contacts";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
