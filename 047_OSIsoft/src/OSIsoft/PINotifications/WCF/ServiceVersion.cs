namespace OSIsoft.PINotifications.WCF
{
    /// <summary>
    /// Release of the notification service, as ServiceStatus.ReleaseVersion reports it.
    /// </summary>
    public enum ServiceVersion
    {
        Unknown = 0
    }
}
