using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// This class does not have any reference to the AFDB and hence the AFDB is always NULL.
    /// </summary>
    internal class GlobalMessageFormatContext : IMessageFormatContext
    {
        /// <summary>
        /// Built on first use of DeliveryFormats and then cached.
        /// </summary>
        private GlobalDeliveryFormats _globalFormats;

        public GlobalMessageFormatContext(PISystem system)
        {
            PISystem = system;
        }

        /// <summary>
        /// Never assigned, so always null, as this context has no database.
        /// </summary>
        public AFDatabase Database { get; }

        public IDeliveryFormats DeliveryFormats => _globalFormats ?? (_globalFormats = new GlobalDeliveryFormats(PISystem));

        /// <summary>
        /// Never assigned, so always null in the global context.
        /// </summary>
        public AFObject NotificationRuleOrTemplate { get; }

        public PISystem PISystem { get; }

        public bool IsGlobalContext => true;

        /// <summary>
        /// Reads the system's security on every call, so a change in rights is seen at once.
        /// </summary>
        public bool IsReadOnly => !PISystem.Security.CanWrite;
    }
}
