namespace OSIsoft.AN.WCF
{
    using System;
    using System.ServiceModel.Channels;

    /// <summary>
    /// Defines common configuration values needed to generate WCF hosts and clients.
    /// </summary>
    internal interface IWCFConfigurationValues
    {
        /// <summary>
        /// Gets the maximum size of items allowed in the client channel factory's object graph.
        /// </summary>
        int ChannelFactoryMaxItemsInObjectGraph { get; }

        /// <summary>
        /// Gets the maximum size of messages that can be received by client channels (bytes.)
        /// </summary>
        int ClientMaxReceivedMessageSize { get; }

        /// <summary>
        /// Gets the maximum size of messages that can be received by service hosts (bytes.)
        /// </summary>
        int HostMaxReceivedMessageSize { get; }

        /// <summary>
        /// Gets the TimeSpan used to configure a TimeOut on communications.
        /// </summary>
        TimeSpan TimeOut { get; }
    }
}
