/*
 * Edits two delivery settings, the wait between retries and the retry count, for either a contact
 * template or a rule subscriber; the two LoadUI/SaveToSubscriber pairs do the same work on the two
 * types. LoadUI copies the object's values into the controls through the RetryInterval and
 * MaximumRetries setters, edits in either control set the dirty flag through control_ValueChanged,
 * and SaveToSubscriber writes back only the values that differ. Errors in any of them are logged
 * and shown to the user rather than thrown.
 */
using System;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// Delivery options of an individual contact: how long to wait between retries and how often to
    /// retry a delivery, for the contact template or for one rule subscriber.
    /// </summary>
    public sealed class IndividualContactOptionsControl : ContactOptionsControl
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        private TableLayoutPanel tlpOverall;
        private Label lblRetryInterval;
        private OSIsoft.AN.UI.TimeSpanControl tscRetryInterval;
        private Label lblMaximumRetries;
        private NumericUpDown nudMaximumRetries;

        public IndividualContactOptionsControl()
        {
            InitializeComponent();
            LoadResourceStrings();
        }

        public TimeSpan RetryInterval
        {
            get { return tscRetryInterval.Value; }
            // The initializing flag brackets the assignment and is cleared in the finally block
            // even if the time span control rejects the value.
            set
            {
                try
                {
                    IsInitializing = true;
                    tscRetryInterval.Value = value;
                }
                finally
                {
                    IsInitializing = false;
                }
            }
        }

        public int MaximumRetries
        {
            // The box holds whole numbers from 0 to int.MaxValue, so the decimal converts to int
            // without overflow.
            get { return Convert.ToInt32(nudMaximumRetries.Value); }
            set
            {
                try
                {
                    IsInitializing = true;
                    // Negative input is clamped to zero, for example -3 becomes 0, so the value
                    // never falls below the box's default minimum of 0.
                    nudMaximumRetries.Value = Math.Max(0, value);
                }
                finally
                {
                    IsInitializing = false;
                }
            }
        }

        public override void SaveToSubscriber(AFNotificationContactTemplate template)
        {
            try
            {
                // Only differing values are assigned, so an unchanged setting is left untouched on
                // the template.
                if (template.RetryInterval != RetryInterval)
                {
                    template.RetryInterval = RetryInterval;
                }
                if (template.MaximumRetries != MaximumRetries)
                {
                    template.MaximumRetries = MaximumRetries;
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        public override void LoadUI(AFNotificationContactTemplate template)
        {
            // A null template is ignored and leaves the controls showing whatever they held
            // before.
            if (template == null)
            {
                return;
            }
            try
            {
                RetryInterval = template.RetryInterval;
                MaximumRetries = template.MaximumRetries;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        public override void SaveToSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            try
            {
                // Unlike the template overload, a null subscriber is reported as an error to both
                // the log and the user before returning.
                if (subscriber == null)
                {
                    _Logger.Error(LocalizedResources.N_ContactIsNull);
                    ANDrawingHelper.DisplayErrorMessage(this, LocalizedResources.N_ContactIsNull);
                    return;
                }
                if (subscriber.RetryInterval != RetryInterval)
                {
                    subscriber.RetryInterval = RetryInterval;
                }
                if (subscriber.MaximumRetries != MaximumRetries)
                {
                    subscriber.MaximumRetries = MaximumRetries;
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        public override void LoadUI(AFNotificationRuleSubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            try
            {
                RetryInterval = subscriber.RetryInterval;
                MaximumRetries = subscriber.MaximumRetries;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        /// <summary>
        /// Shared by the time span control and the number box; any change to either sets the dirty
        /// flag.
        /// </summary>
        private void control_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void InitializeComponent()
        {
            tlpOverall = new TableLayoutPanel();
            lblRetryInterval = new Label();
            tscRetryInterval = new OSIsoft.AN.UI.TimeSpanControl();
            lblMaximumRetries = new Label();
            nudMaximumRetries = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)nudMaximumRetries).BeginInit();
            tlpOverall.SuspendLayout();
            SuspendLayout();

            tlpOverall.ColumnCount = 2;
            tlpOverall.RowCount = 2;
            tlpOverall.Dock = DockStyle.Fill;
            tlpOverall.AutoSize = true;
            tlpOverall.Controls.Add(lblRetryInterval, 0, 0);
            tlpOverall.Controls.Add(tscRetryInterval, 1, 0);
            tlpOverall.Controls.Add(lblMaximumRetries, 0, 1);
            tlpOverall.Controls.Add(nudMaximumRetries, 1, 1);

            lblRetryInterval.AutoSize = true;
            lblRetryInterval.Anchor = AnchorStyles.Left;
            lblRetryInterval.Text = "Retry interval:";
            tscRetryInterval.Name = "tscRetryInterval";
            tscRetryInterval.ValueChanged += control_ValueChanged;

            lblMaximumRetries.AutoSize = true;
            lblMaximumRetries.Anchor = AnchorStyles.Left;
            lblMaximumRetries.Text = "Maximum retries:";
            nudMaximumRetries.Name = "nudMaximumRetries";
            nudMaximumRetries.Maximum = int.MaxValue;
            nudMaximumRetries.ValueChanged += control_ValueChanged;

            Controls.Add(tlpOverall);
            Name = "IndividualContactOptionsControl";
            Size = new System.Drawing.Size(320, 64);
            ((System.ComponentModel.ISupportInitialize)nudMaximumRetries).EndInit();
            tlpOverall.ResumeLayout(false);
            tlpOverall.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
