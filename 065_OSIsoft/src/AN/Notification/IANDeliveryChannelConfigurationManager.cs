using System;
using OSIsoft.AF;


namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Interface for a delivery channel plugin to provide configuration capabilities to the Delivery Channel Configuration Manager
    /// </summary>
    internal interface IANDeliveryChannelConfigurationManager
    {
        /// <summary>
        /// Settable so the host can attach the plugin after construction.
        /// </summary>
        AFPlugIn PlugIn { get; set; }       

        Guid DeliveryChannelID { get; }

        string Name { get; }

        /// <summary>
        /// Reports whether the channel has configuration that applies beyond a single subscriber.
        /// </summary>
        bool IsGloballyConfigured { get;  }        
    }
}
