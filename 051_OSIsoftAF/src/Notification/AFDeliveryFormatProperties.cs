namespace OSIsoft.AF.Notification
{
    using System.Collections.Generic;
    using OSIsoft.AF.Support;

    /// <summary>
    /// Dictionary holding the properties of an AFDeliveryFormat.
    /// </summary>
    internal class AFDeliveryFormatProperties : AFDictionary<string, string>
    {
        /// <summary>
        /// Constructor used by AFDeliveryFormat.
        /// </summary>
        /// <param name="owner">Format that owns this collection.</param>
        public AFDeliveryFormatProperties(AFDeliveryFormat owner)
            : base(AFDeliveryFormat.CSV_DELIVERYFORMATPROPERTY_COL, owner, null)
        {
            // Only formats owned directly by a PISystem and not defined by a channel push every
            // property edit to the server. Formats under rules are checked in with their owner.
            IsAutoCheckIn = (owner.Owner is PISystem && !owner.IsDefinedByDeliveryChannel);
        }

        /// <summary>
        /// Constructor used by AFDeliveryFormat when there is a template.
        /// </summary>
        /// <param name="owner">Format that owns this collection.</param>
        /// <param name="templateDictionary">Properties dictionary from the template.</param>
        public AFDeliveryFormatProperties(AFDeliveryFormat owner, AFDictionary<string, string> templateDictionary)
            : base(AFDeliveryFormat.CSV_DELIVERYFORMATPROPERTY_COL, owner, templateDictionary, null)
        {
            // The same rule applies to template-backed dictionaries, based on the owning format
            // and not the template.
            IsAutoCheckIn = (owner.Owner is PISystem && !owner.IsDefinedByDeliveryChannel);
        }

        /// <summary>
        /// Check in the notification format.
        /// </summary>
        /// <param name="raiseEvents">If true, then events should be raised if the action succeeded.</param>
        protected override void AutoCheckIn(bool raiseEvents)
        {
            // Owner here is the delivery format. With no PISystem the edit is not pushed anywhere
            // and no event is raised.
            PISystem system = this.Owner.PISystem;
            if (system != null)
            {
                // All delivery formats for the system are sent in one call, not only this one.
                system.RemoteSetDeliveryFormats();
                if (raiseEvents)
                    system.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Unknown, this.Owner.ID, system.ID, false);
            }
        }
    }
}
