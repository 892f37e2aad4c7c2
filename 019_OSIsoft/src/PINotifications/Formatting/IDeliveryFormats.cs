using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Description: Interface definition for the class which will work as Adapter serving as interface
    /// definition.
    /// </summary>
    public interface IDeliveryFormats
    {
        /// <summary>
        /// Creates new format with given name for a delivery channel
        /// </summary>
        /// <param name="name">Format name</param>
        /// <param name="deliveryChannelId"> ID for the delivery channel <see cref="OSIsoft.AF.AFPlugIn"></see> </param>
        /// <returns> Resulting <see cref="DeliveryFormat"></see> object</returns>
        DeliveryFormat AddFormat(string name, Guid deliveryChannelId);

        /// <summary>
        /// Creates a new format, under the given name, copied from an existing one.
        /// </summary>
        DeliveryFormat AddFormatCopy(DeliveryFormat format, String name);

        void RemoveFormat(DeliveryFormat format);

        /// <summary>
        /// Differs from the explicit and inherited variants below, which report where a default
        /// comes from.
        /// </summary>
        DeliveryFormat GetDefaultDeliveryFormat(Guid deliveryChannelPluginGuid);

        DeliveryFormat GetExplicitDefaultDeliveryFormat(Guid deliveryChannelPluginGuid);

        /// <summary>
        /// defaultFrom returns the owner object the default is inherited from.
        /// </summary>
        DeliveryFormat GetInheritedDefaultDeliveryFormat(Guid deliveryChannelPluginGuid, out AFObject defaultFrom);

        DeliveryFormat GetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber);

        IReadOnlyList<DeliveryFormat> GetDeliveryFormatsForDeliveryChannel(Guid deliveryChannelPluginGuid);

        /// <summary>
        /// inheritedFrom returns the owner object that supplies the format.
        /// </summary>
        DeliveryFormat GetInheritedDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, out AFObject inheritedFrom);

        DeliveryFormat GetExplicitDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber);

        void SetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, DeliveryFormat format);

        /// <summary>
        /// Takes a format ID, while ClearDefaultDeliveryFormat takes a channel name.
        /// </summary>
        void SetDefaultDeliveryFormat(Guid formatId);

        void ClearDefaultDeliveryFormat(string deliveryChannelName);

        bool RenameDeliveryFormat(Guid id, string newName);

        /// <summary>
        /// Changes made through this interface must be saved here to persist.
        /// </summary>
        void Save();
    }
}
