using OSIsoft.AF.Notification;
using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Concrete Implementation of IMessageFormatContext for use in Formatting messages outside of the Notifications Engine
    /// </summary>
    public class GlobalMessageFormatContext : IMessageFormatContext
    {
        /// <summary>
        /// Built on the first read of DeliveryFormats and reused afterwards, so every caller gets
        /// the same instance.
        /// </summary>
        private GlobalDeliveryFormats _globalFormats;

        /// <summary>
        /// Constructor that takes a PISystem
        /// </summary>
        /// <param name="system">A PISystem to generate the context</param>
        public GlobalMessageFormatContext(PISystem system)
        {
            // The setter is private, so the system cannot change after construction. The cached
            // formats therefore always belong to this system.
            PISystem = system;
        }

        /// <summary>
        /// Gets the AFDatabase
        /// </summary>
        public AFDatabase Database { get; private set; }

        /// <summary>
        /// Gets a DeliveryFormats object for testing the Global Delivery formats
        /// </summary>
        public IDeliveryFormats DeliveryFormats 
        {
            get 
            {
                // The formats are created from the PISystem given to the constructor, not from a
                // database or a rule.
                if (_globalFormats == null)
                    _globalFormats = new GlobalDeliveryFormats(PISystem);
                
                return _globalFormats; 
            } 
        }

        /// <summary>
        /// Retrieves the active notification rule. Returns null because the context is explicitly for formatting global notifications
        /// </summary>
        public AFObject NotificationRuleOrTemplate { get; private set; }

        /// <summary>
        /// Gets the PISystem
        /// </summary>
        public PISystem PISystem { get; private set; }

        /// <summary>
        /// Retrieves true, because always used for global formatting context
        /// </summary>
        public bool IsGlobalContext
        {
            get { return true; }
        }

        /// <summary>
        /// Does nothing in our implementation, as there are no exposed properties to refresh
        /// </summary>
        public void Refresh()
        {
        
        }
    }
}
