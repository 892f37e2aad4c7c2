/*
 * Provides the contact-options panel used for group contacts, driven through the
 * ContactOptionsControl overrides. Both template overloads and the rule-template LoadUI leave the
 * control unchanged. The two subscriber overloads only check for a null subscriber, writing that
 * error to the log and showing it to the user.
 */
using NLog;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.UI;
using System;
using System.Windows.Forms;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    /// <summary>
    /// Logic behind notification contact options control.
    /// </summary>
    public partial class GroupContactOptionsControl : ContactOptionsControl
    {
        #region Fields

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public GroupContactOptionsControl()
        {
            // InitializeComponent runs first so the designer-created controls exist before
            // localized strings are loaded into them.
            InitializeComponent();

            this.LoadResourceStrings();
        }

        #endregion

        #region Public Methods

        public override void SaveToSubscriber(AFNotificationContactTemplate template)
        {
        }

        public override void LoadUI(AFNotificationContactTemplate template)
        {
        }

        public override void SaveToSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            try
            {
                // A null subscriber is reported both to the log and in a message box; a non-null
                // one is accepted with no further change.
                if (subscriber == null)
                {
                    _Logger.Error(LocalizedResources.N_ContactIsNull);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, LocalizedResources.N_ContactIsNull);
                }
            }
            catch (Exception e)
            {
                // Any exception raised while reporting is logged at Debug level and shown to the
                // user instead of reaching the caller.
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        public override void LoadUI(AFNotificationRuleSubscriber subscriber)
        {
            try
            {
                if (subscriber == null)
                {
                    _Logger.Error(LocalizedResources.N_ContactIsNull);
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, LocalizedResources.N_ContactIsNull);
                }
            }
            catch (Exception e)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, e);
                ANDrawingHelper.DisplayErrorMessage(this, null, null, e);
            }
        }

        internal void LoadUI(AFNotificationRuleTemplate notificationRuleTemplate)
        {
        }

        #endregion Implementation

        #region Event Handlers

        private void control_ValueChanged(object sender, EventArgs e)
        {
            // Any edit routed here marks the control as having unsaved changes.
            IsDirty = true;
        }

        #endregion Event Handlers
    }
}
