namespace OSIsoft.AF.Notification.DeliveryChannel.Legacy
{
    /// <summary>
    /// The editor the compatibility shim picks when the older notifications SDK
    /// (OSIsoft.PIAnalytics.SDK 1.0.777) loads beside this plug-in in a 32-bit process. That SDK's
    /// own editor is not part of this code, so the current editor serves it.
    /// </summary>
    public class WebServiceDCEditor : DeliveryChannel.WebServiceDCEditor
    {
        public WebServiceDCEditor(WebService deliveryChannel) : base(deliveryChannel)
        {
        }
    }
}
