using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;
using OSIsoft.AN.Service;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Interface for a delivery channel plugin to support testing via the Notification Explorer Delivery Format UI.
    /// </summary>
    internal interface IANDeliveryFormatTestable : IANDeliveryChannelConfigurationManager
    {     
        /// <summary>
        /// Builds the configuration text used when sending a test to the given recipient.
        /// </summary>
        string GetTestConfigString(AFDeliveryChannel testRecipient);

        /// <summary>
        /// The version argument lets the plugin adapt to the SDK level of the caller.
        /// </summary>
        void TestProcessedResult(int ansdkVersion, ANProcessedDeliveryFormatResult processedResult, AFDeliveryChannel testRecipient);
    }
}
