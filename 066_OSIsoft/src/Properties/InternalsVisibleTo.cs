using System.Runtime.CompilerServices;

// The delivery-channel plug-ins carried parts of this library merged in and use its internal types.
[assembly: InternalsVisibleTo("OSIsoft.AF.Notification.DeliveryChannel.WebService")]
[assembly: InternalsVisibleTo("OSIsoft.AF.Notification.DeliveryChannel.Email")]
