namespace OSIsoft.AN.WCF
{
    using System.ServiceModel;

    /// <summary>
    /// Defines the interface that stores confing data to generate a WCF client channel.
    /// </summary>
    /// <typeparam name="TContract">The type of the contract.</typeparam>
    internal interface IANWCFClientConfigurator<TContract>
    {
        /// <summary>
        /// Gets the channel factory.
        /// </summary>
        ChannelFactory<TContract> GetChannelFactory();
    }
}
