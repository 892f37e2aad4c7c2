/*
 * Picks this namespace's WebServiceDCEditor as the editor type for the shim.
 */
using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class CurrentVersionCompatibilityShim : ICompatibilityShim
    {
        public Type GetEditorType()
        {
            return typeof(WebServiceDCEditor);
        }
    }
}
