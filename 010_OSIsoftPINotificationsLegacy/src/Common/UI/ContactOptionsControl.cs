namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    using OSIsoft.AF.Notification;
    using System;

    /// <summary>
    /// Base panel for contact delivery options; template methods default to doing nothing,
    /// subscriber methods must be overridden.
    /// </summary>
    public class ContactOptionsControl : ANUserControl
    {
        /// <summary>
        /// Saves user inputed data to the AFNotificationContactTemplate
        /// </summary>
        public virtual void SaveToSubscriber(AFNotificationContactTemplate template)
        { }

        /// <summary>
        /// Initializes the control based on the supplied template.
        /// </summary>
        public virtual void LoadUI(AFNotificationContactTemplate template)
        { }

        /// <summary>
        /// Saves user inputed data to the AFNotificationRuleSubscriber
        /// </summary>
        public virtual void SaveToSubscriber(AFNotificationRuleSubscriber subscriber)
        {
            // Subclasses that handle subscribers must replace this; calling the base fails at run
            // time.
            throw new NotSupportedException(Resources.E_MustOverride);
        }

        /// <summary>
        /// Initializes the control based on the supplied subscriber.
        /// </summary>
        public virtual void LoadUI(AFNotificationRuleSubscriber subscriber)
        {
            // Same rule as saving: loading from a subscriber has no default behavior.
            throw new NotSupportedException(Resources.E_MustOverride);
        }
    }
}
