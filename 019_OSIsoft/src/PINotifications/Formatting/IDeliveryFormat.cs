using System;
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Description: Interface definition for the class which will work as Adapter serving as interface
    /// definition.
    /// </summary>
    public interface IDeliveryFormat
    {
        /// <summary>
        /// Name of the object
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get the unique ID of the object
        /// </summary>
        Guid ID { get; }
        /// <summary>
        /// Delivery Channel Id
        /// </summary>
        Guid DeliveryChannelPluginID { get; }
        /// <summary>
        /// The PI system on which the delivery format is defined
        /// </summary>
        PISystem PISystem { get; }
        /// <summary>
        /// Get the owner element of the delivery format.
        /// It can be PISystem or AFDatabase or AFElement or AFElementTemplate or ANAbstractNotificationRule
        /// </summary>
        AFObject Owner { get; }
        /// <summary>
        /// Boolean flag that specifies editablity of the object
        /// </summary>
        bool IsReadOnly { get; }
        /// <summary>
        /// Properties for format
        /// </summary>
        IDictionary<String, String> Properties
        {
            // Settable, so the whole dictionary can be swapped, not only its entries changed.
            get;
            set;
        }
    }
}
