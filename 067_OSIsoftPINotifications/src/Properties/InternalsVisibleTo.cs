using System.Runtime.CompilerServices;

// The explorer's contacts plug-in (010, AFPlugInContacts.dll, signed with 010_OSIsoftPINotificationsLegacy/AFPlugInContacts.snk)
// uses this library's internal DeliveryChannelIDs.
[assembly: InternalsVisibleTo("AFPlugInContacts, PublicKey=0024000004800000940000000602000000240000525341310004000001000100dfc5bf3f34049b2d582be61b23c37642fcfcacea955caa9a09113419da8a52b122e3411be90f64298bb66591202da65fca1f2c91cc2cc8f53892dcba9d2222c74ab7c409a31562245a5b99cffc2457d42f9a4e3609c9dbbcf37fead0d9eb3fe298b9b8f1822180ef571dd721531eea4ce288fd2c858e061a8727c8d6a63e158e")]

// The explorer's notification rules pages (007, OSIsoft.PINotifications.Client) use this library's internal view models,
// validators and texts (ANDatabase, NotificationServiceStatus, INotificationUIResources, ...).
[assembly: InternalsVisibleTo("OSIsoft.PINotifications.Client")]

// The format editors are reached through a duck type of the internal IEditorAccessor (016's proxies).
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
