/*
 * Maps named help topics to fixed integer identifiers. Every member has an explicit value, so
 * reordering or inserting members leaves existing numbers unchanged. The values are not contiguous
 * and not sorted.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UI;
using OSIsoft.AF.PI;
using System.Windows.Forms.Design;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN.UI;
using System.Windows.Forms;

namespace OSIsoft.AN {
    public enum HelpTopic
    {
        // Notification general
        ServerInstallation = 36442,

        // Create Notification
        IntroductiontoPINotifications = 32008,

        BuildaNotification = 41037,

        ConfigureConditions = 41041,

        ConfigureContent = 41042,

        AddSubscribers = 41043,

        BuildMultipleNotificationsUsingaTemplate = 41038,

        ConfigureanEscalationContact = 41039,

        ConfigureaWebServiceDeliveryEndpoint = 41040,

        // Notification View
        IntroductiontoMyPI = 32385,

        ContactsPalette = 32529,

        NotificationsView = 32462,

        NotificationsBrowser = 35740,

        ViewtheHistoryofaNotification = 32591,

        ContactsView = 32463,

        ContactsBrowser = 35739,

        ConfigureaGroup = 32266,

        ConfigureaDeliveryEndpoint = 35552,

        IntroToDesktopAlert = 35553,

        /// <summary>
        /// ConfigureMessage has no trailing comma, so adding a member after it needs one here.
        /// </summary>
        ConfigureMessage = 35554
    }
}
