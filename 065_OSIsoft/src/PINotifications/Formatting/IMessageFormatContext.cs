using OSIsoft.AF;
using OSIsoft.AF.Database;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Gives formatting the AF scope it works in and the delivery formats that go with it.
    /// </summary>
    public interface IMessageFormatContext
    {
        PISystem PISystem { get; }

        AFDatabase Database { get; }

        IDeliveryFormats DeliveryFormats { get; }

        AFObject NotificationRuleOrTemplate { get; }

        /// <summary>
        /// Format context is only local to each database.
        /// </summary>
        bool IsGlobalContext { get; }
    }
}
