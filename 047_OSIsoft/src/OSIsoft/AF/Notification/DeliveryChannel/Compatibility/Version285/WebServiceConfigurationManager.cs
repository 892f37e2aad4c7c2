/*
 * Tells the notification configuration framework which editor control to use for web service
 * channels, by returning the WebServiceEditorAdapterControl type.
 */
using System;

namespace OSIsoft.AF.Notification.DeliveryChannel.Compatibility.Version285 {
    using OSIsoft.AN.Notification;

    /// <summary>
    /// Configuration manager for WebServices.
    /// </summary>
    public class WebServiceConfigurationManager : ANFormattableDeliveryChannelConfigurationManager {
        
        public override Type GetEditorType() {
            return typeof(WebServiceEditorAdapterControl);
        }
    }
}
