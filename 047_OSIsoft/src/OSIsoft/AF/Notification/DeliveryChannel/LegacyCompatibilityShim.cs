/*
 * Returns the Legacy namespace's WebServiceDCEditor type, which GetShim chooses when the legacy
 * assemblies load.
 */
using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class LegacyCompatibilityShim : ICompatibilityShim
    {
        public Type GetEditorType()
        {
            return typeof (OSIsoft.AF.Notification.DeliveryChannel.Legacy.WebServiceDCEditor);
        }
    }
}
