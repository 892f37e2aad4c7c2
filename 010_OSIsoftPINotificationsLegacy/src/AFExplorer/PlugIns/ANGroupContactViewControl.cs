/*
 * Displays a directory-defined group contact in four read-only text boxes built at construction.
 * Assigning SelectedContact stores the contact and refills every box through UpdateUI, which
 * always leaves the control marked unchanged; nothing is ever written back to the contact.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF;
using OSIsoft.PINotifications.Legacy.Common;
using OSIsoft.PINotifications.Legacy.Common.UI;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// Shows a group contact (an AFContact of type Group, defined by the directory): its name,
    /// description, account and e-mail address. A group's members come from the directory, so
    /// nothing here is edited.
    /// </summary>
    public sealed class ANGroupContactViewControl : ANUserControl
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private AFContact _contact;

        private TableLayoutPanel tlpFields;
        private TextBox txtName;
        private TextBox txtDescription;
        private TextBox txtCanonicalName;
        private TextBox txtEmail;

        public ANGroupContactViewControl()
        {
            InitializeComponent();
            LoadResourceStrings();
        }

        /// <summary>
        /// The group contact shown by this control.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public AFContact SelectedContact
        {
            get { return _contact; }
            set
            {
                // The field is stored before UpdateUI runs because UpdateUI reads only the field;
                // null is accepted and blanks every box.
                _contact = value;
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            try
            {
                IsInitializing = true;
                // A missing contact or a null property falls back to an empty string, so a null
                // contact clears the previous text rather than keeping it.
                txtName.Text = _contact?.Name ?? string.Empty;
                txtDescription.Text = _contact?.Description ?? string.Empty;
                txtCanonicalName.Text = _contact?.CanonicalName ?? string.Empty;
                txtEmail.Text = _contact?.EMail ?? string.Empty;
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
            finally
            {
                // Runs on success and on failure, so even a partial fill after an error ends with
                // the initializing flag cleared and the control reported as unchanged.
                IsInitializing = false;
                IsDirty = false;
            }
        }

        /// <summary>
        /// Puts a left-anchored label in column 0 and a read-only, fill-docked text box in column 1
        /// of the given row, and returns the box so InitializeComponent can keep it in a field.
        /// </summary>
        private TextBox AddField(string label, int row)
        {
            tlpFields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            TextBox box = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
            tlpFields.Controls.Add(box, 1, row);
            return box;
        }

        private void InitializeComponent()
        {
            tlpFields = new TableLayoutPanel();
            tlpFields.SuspendLayout();
            SuspendLayout();

            tlpFields.ColumnCount = 2;
            tlpFields.RowCount = 4;
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpFields.Dock = DockStyle.Top;
            tlpFields.AutoSize = true;
            txtName = AddField("Name:", 0);
            txtDescription = AddField("Description:", 1);
            txtCanonicalName = AddField("Account:", 2);
            txtEmail = AddField("E-mail:", 3);

            Controls.Add(tlpFields);
            Name = "ANGroupContactViewControl";
            Size = new System.Drawing.Size(400, 120);
            tlpFields.ResumeLayout(false);
            tlpFields.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
