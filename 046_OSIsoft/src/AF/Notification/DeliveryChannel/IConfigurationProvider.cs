namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The e-mail delivery channel's global settings (SMTP servers, ports, sender...) as the
    /// settings form reads and writes them.
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// The stored value of the setting, or defaultValue where it is not stored.
        /// </summary>
        string GetConfigurationParameter(string key, string defaultValue);

        void SaveConfigurationSetting(string parameter, string value);

        /// <summary>
        /// The e-mail address of the signed-in user's contact, empty where there is none.
        /// </summary>
        string GetCurrentUserEmail();
    }
}
