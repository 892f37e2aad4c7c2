namespace OSIsoft.AF.Notification.DeliveryChannel
{
    using OSIsoft.AF.Notification.DeliveryChannel;
    using System;

    /// <summary>
    /// Contains the types from the current email editor.
    /// When the SDK version is installed in the system default to finding the current editors
    /// </summary>
    public class CurrentVersionCompatibilityShim : ICompatibilityShim
    {
        /// <summary>
        /// Gets the Email delivery channel editor type.
        /// </summary>
        /// <returns> The editor name </returns>
        public Type GetEditorType()
        {
            // Unqualified, so this resolves to the type in this namespace, not the one under
            // Legacy.
            return typeof(EmailDCEditor); 
        }

        /// <summary>
        /// Gets the global email configuration screen.
        /// </summary>
        /// <returns>The editor name</returns>
        public Type GetGlobalEditorType()
        {
            // Unqualified for the same reason as the editor type.
            return typeof(EmailGlobalConfig);  
        }
    }
}
