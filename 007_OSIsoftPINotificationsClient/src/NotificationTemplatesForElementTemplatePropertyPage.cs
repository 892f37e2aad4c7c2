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
    public class NotificationTemplatesForElementTemplatePropertyPage : NotificationsForTargetPropertyPageBase
    {
        /// <summary>
        /// Shared by all instances; holds the template-specific texts passed to the base page.
        /// </summary>
        private static readonly NotificationTemplateUIResources NotificationTemplateResources = new NotificationTemplateUIResources();

        /// <summary>
        /// The default constructor MUST be public for PI System Explorer to create it.
        /// </summary>
        public NotificationTemplatesForElementTemplatePropertyPage()
        {
            UIPageIdentity = PIPageType.ElementTemplate;

            // Lets the page also appear when an element is selected as an element template
            // instance.
            SupportedAdditionElementTemplateInstanceTypes.Add(typeof(AFElement));
        }

        #region Overridden Properties

        /// <summary>
        /// Define the property page identifier
        /// This Id will be used to save the user's tab selection
        /// </summary>
        public override AFIdentity AdditionIdentity => AFIdentity.NotificationRuleTemplate;

        public override string AdditionTitle => LocalizedResources.N_NotificationRuleTemplates;

        internal override INotificationUIResources Resources => NotificationTemplateResources;

        #endregion Overridden Properties

        #region Public Methods

        /// <summary>
        /// Selects and shows the properties of the notificationRuleTemplate in the list view.
        /// </summary>
        public void NavigateTo(AFNotificationRuleTemplate notificationRuleTemplate)
        {
            // Null or deleted templates are ignored, as is a call made before the view model for
            // the current template exists.
            if (notificationRuleTemplate != null && !notificationRuleTemplate.IsDeleted)
            {
                if (NotificationsForTargetViewModel != null)
                {
                    // Select the item in the list, this will bring up the form.
                    NotificationsForTargetViewModel.NotificationsViewModel.SelectNotification(notificationRuleTemplate.ID);
                }
            }
        }

        #endregion Public Methods
    }
}
