namespace OSIsoft.PINotifications.WCF
{
    using OSIsoft.AF;
    using OSIsoft.AN.WCF;

    /// <summary>
    /// Defines the interface that stores confing data to generate a WCF client channel.
    /// </summary>
    internal interface IPINotificationConfigurationStore : IANWCFClientConfigurator<IClientToManagerWCFContract>
    {
        /// <summary>
        /// Gets the PI System.
        /// </summary>
        /// <value>
        /// The PI System.
        /// </value>
        PISystem PISystem { get; }
    }
}
