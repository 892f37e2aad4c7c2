using System.Runtime.CompilerServices;

// The e-mail plug-in uses the notifications client and WCF contract this plug-in carries; the
// notifications service stand-in sends through the REST/SOAP clients as the service does.
[assembly: InternalsVisibleTo("OSIsoft.AF.Notification.DeliveryChannel.Email")]
[assembly: InternalsVisibleTo("NotificationsServiceStandIn")]
[assembly: InternalsVisibleTo("Notifications.Tests")]
