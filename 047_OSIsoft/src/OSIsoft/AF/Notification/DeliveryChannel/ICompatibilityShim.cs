using System;

using OSIsoft.PINotifications.Formatting.Compatibility;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Compatibility shim interface.
    /// </summary>
    public interface ICompatibilityShim
    {
        /// <summary>
        /// Gets editor type.
        /// </summary>
        /// <returns> Editor type.</returns>
        Type GetEditorType();
    }
}
