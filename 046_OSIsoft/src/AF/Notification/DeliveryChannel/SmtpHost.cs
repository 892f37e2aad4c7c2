namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Which of the two configured mail servers a setting or a test applies to.
    /// </summary>
    public enum SmtpHost
    {
        Primary,
        Backup
    }
}
