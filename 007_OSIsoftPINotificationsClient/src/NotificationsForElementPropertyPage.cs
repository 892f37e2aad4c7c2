using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using OSIsoft.PINotifications.UI;
using PIPageType = OSIsoft.AF.UI.PIPageType;

namespace OSIsoft.PINotifications.Client
{
    /// <summary>
    /// This must be a public class with a default (also public) constructor
    /// </summary>
    public class NotificationsForElementPropertyPage : NotificationsForTargetPropertyPageBase
    {
        /// <summary>
        /// Shared by all instances of this page; holds the rule-specific texts passed to the base
        /// page.
        /// </summary>
        private static readonly NotificationUIResources NotificationResources = new NotificationUIResources();

        /// <summary>
        /// The default constructor MUST be public for PI System Explorer to create it.
        /// </summary>
        public NotificationsForElementPropertyPage()
        {
            UIPageIdentity = PIPageType.Element;

            // Lets the page also appear for elements shown as element template instances.
            SupportedAdditionElementTemplateInstanceTypes.Add(typeof(AFElement));
        }

        #region Overridden Properties

        /// <summary>
        /// Define the property page identifier
        /// This Id will be used to save the user's tab selection
        /// </summary>
        public override AFIdentity AdditionIdentity => AFIdentity.NotificationRule;

        public override string AdditionTitle => LocalizedResources.N_NotificationRules;

        internal override INotificationUIResources Resources => NotificationResources;

        #endregion Overridden Properties

        #region Public Methods

        /// <summary>
        /// Selects and shows the properties of the notificationRule in the list view.
        /// </summary>
        public void NavigateTo(AFNotificationRule notificationRule)
        {
            // Deleted or null rules are ignored, as is a call made before a view model exists for
            // the current target.
            if (notificationRule != null && !notificationRule.IsDeleted)
            {
                if (NotificationsForTargetViewModel != null)
                {
                    // Select the item in the list, this will bring up the form.
                    NotificationsForTargetViewModel.NotificationsViewModel.SelectNotification(notificationRule.ID);
                }
            }
        }

        #endregion Public Methods
    }
}
