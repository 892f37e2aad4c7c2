/*
 * Holds one license ID both as text and as a Guid parsed from that same text.
 */
using System;

namespace OSIsoft.PINotifications.Internal
{
  internal static class PIServerLicenseIDs
  {
    public static string NotificationService { get; } = "D45A3D08-EBD8-4562-A143-EF75D65B4585";
    public static Guid NotificationServiceGuid { get; } = new Guid(NotificationService);
  }
}
