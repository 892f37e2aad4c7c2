using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Adapting PI's class to the interface we expect
    /// </summary>
    public interface IMessageFormatContext
    {
        /// <summary>
        /// From <see cref="AFSystemInfo"/>
        /// The current PI System.
        /// </summary>
        PISystem PISystem
        {
            get;
        }

        /// <summary>
        /// From <see cref="AFSystemInfo"/>
        /// The current Asset Framework (AF) Database.
        /// </summary>
        AFDatabase Database
        {
            get;
        }

        /// <summary>
        /// Format store for this context; the formats it exposes are also read-only when IsReadOnly
        /// is true.
        /// </summary>
        IDeliveryFormats DeliveryFormats
        {
            get;
        }

        /// <summary>
        ///ReadOnly object
        /// </summary>
        AFObject NotificationRuleOrTemplate
        {
            get;
        }

        /// <summary>
        /// Context is global or not
        /// </summary>
        bool IsGlobalContext
        {
            get;
        }

        /// <summary>
        /// Editors are expected to block changes when this is true.
        /// </summary>
        bool IsReadOnly { get; }
    }
}
