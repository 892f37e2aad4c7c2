/*
 * A user control for editing a notification contact's escalation: the time before escalating, and
 * what happens when escalation ends, stored as a retry count. LoadUI copies EscalationTimeout and
 * MaximumRetries from either a contact template or a rule subscriber into a time-span control and
 * three radio buttons with a number box. SaveToSubscriber writes those values back, assigning only
 * the ones that differ. The change handlers set IsDirty, and programmatic period changes are
 * bracketed by IsInitializing. Errors from loading and saving are logged at debug level and shown
 * in an error dialog instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NLog;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// UserControl for showing and editing Notification Options for a Notification Contact.
    /// </summary>
    public sealed class EscalationContactOptionsControl : ContactOptionsControl
    {
        private IContainer components;
        private OSIsoft.AN.UI.TimeSpanControl tscEscalationPeriod;
        private Label lblEscalationPeriod;
        private ToolTip toolTip1;
        private TableLayoutPanel tlpOverall;
        private TableLayoutPanel tableLayoutPanel1;
        private RadioButton rbActionCycle;
        private RadioButton rbActionNone;
        private Label lbl;
        private NumericUpDown numericUpDown1;
        private RadioButton rbActionSpecify;
        private Label lblActionAtEnd;

        /// <summary>
        /// Initialize the form.
        /// </summary>
        public EscalationContactOptionsControl()
        {
            InitializeComponent();
            LoadResourceStrings();
        }

        /// <summary>
        /// Gets or sets the escalation timeout.
        /// </summary>
        public TimeSpan EscalationPeriod 
        {
            get
            {
                return tscEscalationPeriod.Value;
            }

            set
            {
                try
                {
                    // IsInitializing is set around the programmatic change and reset in finally,
                    // so it is cleared even when the assignment throws.
                    IsInitializing = true;
                    tscEscalationPeriod.Value = value;
                }
                catch (Exception ex)
                {
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, ex);
                }
                finally
                {
                    IsInitializing = false;
                }
            }
        }


        /// <summary>
        /// Gets or sets whether or not the notification contact should be cycled
        /// </summary>
        public int MaximumRetries
        {
            get
            {
                // Maps the radio buttons to a count. None gives 0, Cycle gives int.MaxValue, and
                // Specify gives the number box value, which lies between 1 and 2147483646. If no
                // button is checked, the result is 0.
                if (rbActionNone.Checked)
                {
                    return 0;
                }
                else if (rbActionCycle.Checked)
                {
                    // anything > 2147483646
                    // cannot be persisted from UI!
                    return int.MaxValue;
                }
                else if (rbActionSpecify.Checked)
                {
                    // anything between 1 and 2147483646
                    // can be persisted from UI!
                    return Convert.ToInt32(numericUpDown1.Value);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // This is the reverse mapping. For example, -5 or 0 selects None, int.MaxValue
                // selects Cycle, and 3 selects Specify and puts 3 in the box. In the first two
                // cases the box keeps whatever value it had before.
                if (value <= 0)
                {
                    rbActionNone.Checked = true;
                    // don't change numericUpDown1!
                }
                else if (value == int.MaxValue)
                {
                    rbActionCycle.Checked = true; // don't change numericUpDown1!
                }
                else
                {
                    rbActionSpecify.Checked = true;
                    // Every value reaching this line is between 1 and int.MaxValue - 1, which fits
                    // the box's Maximum of 2147483646.
                    numericUpDown1.Value = value;
                }
            }
        }

        /// <summary>
        ///  Save data to AFNotificationContactTemplate object.
        /// </summary>
        /// <param name="template">AFNotificationContactTemplate object.</param>
        public override void SaveToSubscriber(AFNotificationContactTemplate template)
        {
            try
            {
                // Each getter re-reads the controls, and a property is assigned only when its
                // value differs, so unchanged settings are not written to the template.
                if (template.EscalationTimeout != EscalationPeriod)
                {
                    template.EscalationTimeout = EscalationPeriod;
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

        /// <summary>
        /// Load data from AFNotificationContactTemplate object into control.
        /// </summary>
        /// <param name="template">AFNotificationContactTemplate object.</param>
        public override void LoadUI(AFNotificationContactTemplate template)
        {
            // With a null template the controls keep their current values.
            if (template == null)
            {
                return;
            }
            try
            {
                // The period is set before the retries. Checking a radio button here fires
                // rbAction_CheckedChanged, which also sets IsDirty.
                EscalationPeriod = template.EscalationTimeout;
                MaximumRetries = template.MaximumRetries;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        /// <summary>
        /// Save data to AFNotificationRuleSubscriber object.
        /// </summary>
        /// <param name="subscriber">AFNotificationRuleSubscriber object.</param>
        public override void SaveToSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            try
            {
                // Unlike LoadUI, a null subscriber is reported: the message is logged as an error
                // and shown to the user.
                if (subscriber == null)
                {
                    _Logger.Error(LocalizedResources.N_ContactIsNull);
                    ANDrawingHelper.DisplayErrorMessage(this, LocalizedResources.N_ContactIsNull);
                }
                else
                {
                    if (subscriber.EscalationTimeout != EscalationPeriod)
                    {
                        subscriber.EscalationTimeout = EscalationPeriod;
                    }

                    if (subscriber.MaximumRetries != MaximumRetries)
                    {
                        subscriber.MaximumRetries = MaximumRetries;
                    }
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        /// <summary>
        /// Load data from AFNotificationRuleSubscriber object into control.
        /// </summary>
        /// <param name="subscriber">AFNotificationRuleSubscriber object.</param>
        public override void LoadUI(AFNotificationRuleSubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            try
            {
                this.EscalationPeriod = subscriber.EscalationTimeout;
                this.MaximumRetries = subscriber.MaximumRetries;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                ANDrawingHelper.DisplayErrorMessage(this, ex);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Disabling the control resets the escalation period to zero. Enabling it again does
            // not restore the earlier value. The base handler runs afterwards in either case.
            if ( ! Enabled )
            {
                try
                {
                    IsInitializing = true;

                    tscEscalationPeriod.Value = TimeSpan.Parse("00:00:00");
                }
                catch (Exception ex)
                {
                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex);
                    ANDrawingHelper.DisplayErrorMessage(this, ex);
                }
                finally
                {
                    IsInitializing = false;
                }
            }
            base.OnEnabledChanged(e);
        }

        // event handler

        private void control_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        private void rbAction_CheckedChanged(object sender, EventArgs e)
        {
            // The number box is editable only while Specify is selected. This handler runs for the
            // button being unchecked as well as the one being checked.
            numericUpDown1.Enabled = rbActionSpecify.Checked;
            IsDirty = true;
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the number box with a range of 1 to 2147483646 and a start value of 1, and
        /// checks None. A freshly built control therefore reports a zero period and MaximumRetries
        /// of 0.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EscalationContactOptionsControl));
            tscEscalationPeriod = new OSIsoft.AN.UI.TimeSpanControl();
            lblEscalationPeriod = new Label();
            toolTip1 = new ToolTip(components);
            tlpOverall = new TableLayoutPanel();
            lblActionAtEnd = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            rbActionCycle = new RadioButton();
            rbActionNone = new RadioButton();
            lbl = new Label();
            numericUpDown1 = new NumericUpDown();
            rbActionSpecify = new RadioButton();
            tlpOverall.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)numericUpDown1).BeginInit();
            SuspendLayout();
            // 
            // tscEscalationPeriod
            // 
            resources.ApplyResources(tscEscalationPeriod, "tscEscalationPeriod");
            tscEscalationPeriod.Name = "tscEscalationPeriod";
            tscEscalationPeriod.ReadOnly = false;
            toolTip1.SetToolTip(tscEscalationPeriod, resources.GetString("tscEscalationPeriod.ToolTip"));
            tscEscalationPeriod.Value = TimeSpan.Parse("00:00:00");
            tscEscalationPeriod.ValueChanged += new EventHandler(control_ValueChanged);
            // 
            // lblEscalationPeriod
            // 
            resources.ApplyResources(lblEscalationPeriod, "lblEscalationPeriod");
            lblEscalationPeriod.Name = "lblEscalationPeriod";
            // 
            // tlpOverall
            // 
            resources.ApplyResources(tlpOverall, "tlpOverall");
            tlpOverall.Controls.Add(lblActionAtEnd, 0, 1);
            tlpOverall.Controls.Add(lblEscalationPeriod, 0, 0);
            tlpOverall.Controls.Add(tscEscalationPeriod, 1, 0);
            tlpOverall.Controls.Add(tableLayoutPanel1, 1, 1);
            tlpOverall.Name = "tlpOverall";
            // 
            // lblActionAtEnd
            // 
            resources.ApplyResources(lblActionAtEnd, "lblActionAtEnd");
            lblActionAtEnd.Name = "lblActionAtEnd";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(rbActionCycle, 0, 2);
            tableLayoutPanel1.Controls.Add(rbActionNone, 0, 0);
            tableLayoutPanel1.Controls.Add(lbl, 2, 1);
            tableLayoutPanel1.Controls.Add(numericUpDown1, 1, 1);
            tableLayoutPanel1.Controls.Add(rbActionSpecify, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // rbActionCycle
            // 
            resources.ApplyResources(rbActionCycle, "rbActionCycle");
            tableLayoutPanel1.SetColumnSpan(rbActionCycle, 3);
            rbActionCycle.Name = "rbActionCycle";
            rbActionCycle.TabStop = true;
            rbActionCycle.UseVisualStyleBackColor = true;
            rbActionCycle.CheckedChanged += new EventHandler(rbAction_CheckedChanged);
            // 
            // rbActionNone
            // 
            resources.ApplyResources(rbActionNone, "rbActionNone");
            rbActionNone.Checked = true;
            tableLayoutPanel1.SetColumnSpan(rbActionNone, 3);
            rbActionNone.Name = "rbActionNone";
            rbActionNone.TabStop = true;
            rbActionNone.UseVisualStyleBackColor = true;
            rbActionNone.CheckedChanged += new EventHandler(rbAction_CheckedChanged);
            // 
            // lbl
            // 
            resources.ApplyResources(lbl, "lbl");
            lbl.Name = "lbl";
            // 
            // numericUpDown1
            // 
            resources.ApplyResources(numericUpDown1, "numericUpDown1");
            numericUpDown1.Maximum = new decimal(new int[] { 2147483646, 0, 0, 0 });
            numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown1.ValueChanged += new EventHandler(numericUpDown1_ValueChanged);
            // 
            // rbActionSpecify
            // 
            resources.ApplyResources(rbActionSpecify, "rbActionSpecify");
            rbActionSpecify.Name = "rbActionSpecify";
            rbActionSpecify.TabStop = true;
            rbActionSpecify.UseVisualStyleBackColor = true;
            rbActionSpecify.CheckedChanged += new EventHandler(rbAction_CheckedChanged);
            // 
            // EscalationContactOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tlpOverall);
            Name = "EscalationContactOptionsControl";
            tlpOverall.ResumeLayout(false);
            tlpOverall.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)numericUpDown1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// One logger for the class, used by every catch block above.
        /// </summary>
        static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }
}
