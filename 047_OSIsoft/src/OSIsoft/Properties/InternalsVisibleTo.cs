using System.Runtime.CompilerServices;

// The e-mail plug-in and the notifications UI library (067) use the notifications client and WCF
// contract this plug-in carries; the notifications service stand-in sends through the REST/SOAP
// clients as the service does.
[assembly: InternalsVisibleTo("OSIsoft.AF.Notification.DeliveryChannel.Email")]
[assembly: InternalsVisibleTo("OSIsoft.PINotifications")]
[assembly: InternalsVisibleTo("NotificationsServiceStandIn")]
[assembly: InternalsVisibleTo("Notifications.Tests")]
