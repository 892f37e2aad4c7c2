using System;
using System.Linq;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Formatting;
using System.Windows.Controls;

namespace OSIsoft.AN.Notification
{
    /// <summary>
    /// Interface for a delivery channel plugin to provide message configuration management, such as a UI editor.
    /// </summary>
    internal interface IANMessageConfigurationManager : IANDeliveryChannelConfigurationManager, IANDeliveryFormatTestable
    {
        /// <summary>
        /// Provides a type of a Control to use )with PlugInEditorAttribute) to configure an AFDeliveryFormat for the plugin
        /// </summary>
        /// <returns>Editor that inherits from System.Windows.UserControl</returns>
        Type GetEditorType();

        /// <summary>
        /// Initializes a delivery channel plugin to send a processed result
        /// </summary>
        /// <param name="processedFormat"></param>
        /// <param name="deliveryChannel"></param>
        void SendProcessedResult(ANProcessedDeliveryFormat processedFormat, AFDeliveryChannel deliveryChannel);        
        
        /// <summary>
        /// Provide a new <see cref="DeliveryFormat"/> for the deivery channel that is distinct from any
        /// specific <see cref="AFDeliveryFormat"/>.  This format will be set on any <see cref="DeliveryFormats"/> instance
        /// that is created and allows a plugin to customize the way <see cref="DeliveryFormat.IsOverridden"/> is handled
        /// by <see cref="DeliveryFormats"/>.
        /// </summary>
        /// <returns></returns>
        DeliveryFormat CreateGlobalFormat();
    }
}
