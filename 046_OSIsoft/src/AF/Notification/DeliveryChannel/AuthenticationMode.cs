namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// How the service signs in to a mail server; the name is what the settings store.
    /// </summary>
    public enum AuthenticationMode
    {
        Windows,
        Anonymous,
        Basic
    }
}
