using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Database;
using OSIsoft.AF.Data;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Event;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;


namespace OSIsoft.PINotifications.Formatting
{
    public interface IDeliveryFormats
    {
        /// <summary>
        /// Creates a format bound to a delivery channel plugin Guid.
        /// </summary>
        DeliveryFormat AddFormat(string name, Guid deliveryChannelId);

        /// <summary>
        /// Adds a copy of the given delivery format with the given name
        /// </summary>
        /// <param name="format"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        DeliveryFormat AddFormatCopy(DeliveryFormat format, string name);

        void RemoveFormat(DeliveryFormat format);

        /// <summary>
        /// The default may be explicit or inherited. The inherited form also reports, through out,
        /// which object it came from.
        /// </summary>
        DeliveryFormat GetDefaultDeliveryFormat(Guid deliveryChannelPluginGuid);

        DeliveryFormat GetExplicitDefaultDeliveryFormat(Guid deliveryChannelPluginGuid);

        DeliveryFormat GetInheritedDefaultDeliveryFormat(Guid deliveryChannelPluginGuid, out AFObject defaultFrom);

        /// <summary>
        /// Gets the delivery format for the given recipient,
        /// this will inherit any delivery format set in parent objects.  This will not return
        /// the default format and will return null if the subscriber does not have a specific
        /// format set
        /// </summary>
        /// <param name="subscriber"></param>
        /// <returns></returns>
        DeliveryFormat GetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber);

        /// <summary>
        /// Gets the delivery format for a deliveryChannel
        /// </summary>
        /// <param name="deliveryChannelPluginGuid">The unique identifier for the delivery channel plug-in.</param>
        /// <returns></returns>
        IReadOnlyList<DeliveryFormat> GetDeliveryFormatsForDeliveryChannel(Guid deliveryChannelPluginGuid);

        /// <summary>
        /// Gets the associated AFObject (either this object or a parent) that the
        /// delivery format for the recipient is inherited from
        /// </summary>
        /// <param name="subscriber"></param>
        /// <returns></returns>
        DeliveryFormat GetInheritedDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, out AFObject inheritedFrom);

        /// <summary>
        /// Gets whether there is an explicit delivery format set that applies for the given recipient
        /// and format.  This is different than GetDeliveryFormats which returns a union of all the
        /// explicit set delivery formats and the parent (including the default format)
        /// </summary>
        /// <param name="subscriber"></param>
        /// <returns></returns>
        DeliveryFormat GetExplicitDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber);

        /// <summary>
        /// Changes stay pending until Save is called.
        /// </summary>
        void SetDeliveryFormatForSubscriber(AFNotificationRuleSubscriber subscriber, DeliveryFormat format);
        void SetDefaultDeliveryFormat(Guid formatId);
        /// <summary>
        /// Clears by channel name, while the other default calls use a plugin Guid.
        /// </summary>
        void ClearDefaultDeliveryFormat(string deliveryChannelName);

        /// <summary>
        /// Renames a Delivery Format
        /// </summary>
        /// <param name="Id">The id of the Delivery Format</param>
        /// <param name="newName">The new name</param>
        /// <returns>Returns TRUE if the name was changed succesfully, this can fail if the name is already in use by another format</returns>
        bool RenameDeliveryFormat(Guid Id, string newName);

        /// <summary>
        /// Writes the pending changes in this set of formats.
        /// </summary>
        void Save();
    }
}
