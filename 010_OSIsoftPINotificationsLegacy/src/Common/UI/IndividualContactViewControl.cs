/*
 * Binds a notification contact template to editable name and description boxes and a read-only
 * delivery channel box. Assigning SelectedContactTemplate refills the boxes through UpdateUI,
 * which also recomputes ReadOnly from CanWrite. ScrapeUI pushes edits back to the template when a
 * box validates, and a failed rename cancels the focus change. The Options button opens
 * ContactOptionsContainer on the same template and marks the control dirty when the dialog is
 * confirmed with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// Shows and edits an individual notification contact template (a delivery endpoint): its name,
    /// description and delivery channel; the Options button opens the contact options dialog.
    /// </summary>
    public sealed class IndividualContactViewControl : ANUserControl
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private AFNotificationContactTemplate _contactTemplate;
        private bool _readonly;

        private TableLayoutPanel tlpName;
        private Label lblName;
        private TextBox txtName;
        private Label lblDescription;
        private TextBox txtDescription;
        private Label lblDeliveryChannel;
        private TextBox txtDeliveryChannel;
        private Button btnOptions;

        public IndividualContactViewControl()
        {
            InitializeComponent();
            LoadResourceStrings();
            // Runs after InitializeComponent because the setter writes to the text boxes it
            // creates.
            ReadOnly = false;
        }

        /// <summary>
        /// Set/Get read only flag
        /// </summary>
        [Browsable(true), Category("Behavior")]
        public bool ReadOnly
        {
            get { return _readonly; }
            set
            {
                _readonly = value;
                // The delivery channel box is left out here because it is always read-only.
                txtName.ReadOnly = _readonly;
                txtDescription.ReadOnly = _readonly;
            }
        }

        /// <summary>
        /// Get or set the individual contact template displayed by this control.
        /// </summary>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public AFNotificationContactTemplate SelectedContactTemplate
        {
            get { return _contactTemplate; }
            set
            {
                _contactTemplate = value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Sets the name and description shown on the UI to the contact template.
        /// </summary>
        public void ScrapeUI()
        {
            // A null or deleted template is skipped, so validating with nothing bound does
            // nothing.
            if ((_contactTemplate != null) && !_contactTemplate.IsDeleted)
            {
                if (_contactTemplate.Name != txtName.Text)
                {
                    try
                    {
                        _contactTemplate.Name = txtName.Text;
                    }
                    catch (Exception)
                    {
                        // If the template rejects the new name, the box reverts to the stored name
                        // and is selected before the exception goes on to textBox_Validating,
                        // which cancels the focus change.
                        txtName.Text = _contactTemplate.Name;
                        txtName.SelectAll();
                        throw;
                    }
                }

                // The description is written without its own catch, so a failure here also reaches
                // the caller, and by then a new name may already be saved.
                if (_contactTemplate.Description != txtDescription.Text)
                {
                    _contactTemplate.Description = txtDescription.Text;
                }
            }
        }

        /// <summary>
        /// Selects the text in the name text box.
        /// </summary>
        public void SelectNameField()
        {
            txtName.SelectAll();
        }

        private void UpdateUI()
        {
            try
            {
                IsInitializing = true;

                // With no template the control hides itself at run time but stays visible in the
                // designer; the finally block still runs on this early return.
                if (_contactTemplate == null)
                {
                    if (!DesignMode)
                    {
                        Visible = false;
                    }
                    return;
                }

                txtName.Text = _contactTemplate.Name;
                txtDescription.Text = _contactTemplate.Description;
                txtDeliveryChannel.Text = _contactTemplate.DeliveryChannelPlugIn?.Name ?? string.Empty;
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
            finally
            {
                IsInitializing = false;
                IsDirty = false;
                // Read-only is recomputed on every update from CanWrite of the current template,
                // including when that template is null.
                ReadOnly = !CanWrite(_contactTemplate);
            }
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void textBox_Validating(object sender, CancelEventArgs e)
        {
            // Skipped while the control is filling its boxes, so values being loaded are not
            // pushed back.
            if (!IsInitializing)
            {
                try
                {
                    ScrapeUI();
                }
                catch (Exception ex)
                {
                    // Cancelling keeps focus in the box that failed; because a failed rename has
                    // already restored the stored name, the next attempt to leave the box passes.
                    e.Cancel = true;
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            if (_contactTemplate == null)
            {
                return;
            }

            try
            {
                // The dialog inherits this control's read-only state and is disposed when the
                // using block ends, whether or not the user confirmed.
                using (ContactOptionsContainer optionsContainer = new ContactOptionsContainer() { ReadOnly = _readonly })
                {
                    optionsContainer.ContactName = _contactTemplate.Name;
                    optionsContainer.Template = _contactTemplate;
                    if (optionsContainer.ShowDialog(this) == DialogResult.OK)
                    {
                        // Only OK marks the control dirty; cancelling leaves the flag as it was.
                        IsDirty = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }

        private void IndividualContactViewControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            try
            {
                ShowHelp(HelpTopic.ConfigureaDeliveryEndpoint);
                // Marking the event handled keeps it from reaching parent controls.
                hlpevent.Handled = true;
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        private void InitializeComponent()
        {
            tlpName = new TableLayoutPanel();
            lblName = new Label();
            txtName = new TextBox();
            lblDescription = new Label();
            txtDescription = new TextBox();
            lblDeliveryChannel = new Label();
            txtDeliveryChannel = new TextBox();
            btnOptions = new Button();
            tlpName.SuspendLayout();
            SuspendLayout();

            tlpName.ColumnCount = 2;
            tlpName.RowCount = 4;
            tlpName.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpName.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpName.Dock = DockStyle.Top;
            tlpName.AutoSize = true;
            tlpName.Controls.Add(lblName, 0, 0);
            tlpName.Controls.Add(txtName, 1, 0);
            tlpName.Controls.Add(lblDescription, 0, 1);
            tlpName.Controls.Add(txtDescription, 1, 1);
            tlpName.Controls.Add(lblDeliveryChannel, 0, 2);
            tlpName.Controls.Add(txtDeliveryChannel, 1, 2);
            tlpName.Controls.Add(btnOptions, 1, 3);

            lblName.AutoSize = true;
            lblName.Anchor = AnchorStyles.Left;
            lblName.Text = "Name:";
            txtName.Name = "txtName";
            txtName.Dock = DockStyle.Fill;
            txtName.TextChanged += textBox_TextChanged;
            txtName.Validating += textBox_Validating;

            lblDescription.AutoSize = true;
            lblDescription.Anchor = AnchorStyles.Left;
            lblDescription.Text = "Description:";
            txtDescription.Name = "txtDescription";
            txtDescription.Dock = DockStyle.Fill;
            txtDescription.TextChanged += textBox_TextChanged;
            txtDescription.Validating += textBox_Validating;

            lblDeliveryChannel.AutoSize = true;
            lblDeliveryChannel.Anchor = AnchorStyles.Left;
            lblDeliveryChannel.Text = "Delivery channel:";
            txtDeliveryChannel.Name = "txtDeliveryChannel";
            txtDeliveryChannel.Dock = DockStyle.Fill;
            txtDeliveryChannel.ReadOnly = true;

            btnOptions.Name = "btnOptions";
            btnOptions.Text = "Options...";
            btnOptions.AutoSize = true;
            btnOptions.Click += btnOptions_Click;

            Controls.Add(tlpName);
            Name = "IndividualContactViewControl";
            Size = new System.Drawing.Size(400, 160);
            HelpRequested += IndividualContactViewControl_HelpRequested;
            tlpName.ResumeLayout(false);
            tlpName.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
