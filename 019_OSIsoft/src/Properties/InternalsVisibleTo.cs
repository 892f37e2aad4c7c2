using System.Runtime.CompilerServices;

// The libraries and plug-ins built from the same merged sources use this library's internal
// types (the plug-ins carried them merged in); the notifications service stand-in and the tests
// resolve content through them as the service does.
[assembly: InternalsVisibleTo("OSIsoft.PINotifications.Formatting.Legacy")]
[assembly: InternalsVisibleTo("OSIsoft.PINotifications.Formatting.UI")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Notification.DeliveryChannel.WebService")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Notification.DeliveryChannel.Email")]
[assembly: InternalsVisibleTo("OSIsoft.PINotifications")]
[assembly: InternalsVisibleTo("NotificationsServiceStandIn")]
[assembly: InternalsVisibleTo("Notifications.Tests")]
// Duck-typed proxies of this library's internal interfaces (DuckType.Create) are built by Castle
// DynamicProxy in its own dynamic assembly.
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
