namespace OSIsoft.AF.Notification.DeliveryChannel
{
    using System;

    /// <summary>
    /// Contains the types from the legacy email editor. Used when the SDK dlls are a version
    /// earlier than 2015.
    /// </summary>
    public class LegacyCompatibilityShim : ICompatibilityShim
    {
        /// <summary>
        /// Gets the Email delivery channel editor type.
        /// </summary>
        /// <returns> The editor name </returns>
        public Type GetEditorType()
        {
           // Qualified with Legacy to pick the legacy editor instead of the same-named current
           // one.
           return typeof(Legacy.EmailDCEditor);
        }

        /// <summary>
        /// Gets the global email configuration screen.
        /// </summary>
        /// <returns>The editor name</returns>
        public Type GetGlobalEditorType()
        {
            // Qualified with Legacy for the same reason as the editor type.
            return typeof(Legacy.EmailGlobalConfig);  
        }
    }
}
