using OSIsoft.AF;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Public interface Content Handler, that can be implemented by all the handler to access the Content Object and 
    /// Configuration Store
    /// </summary>
    public interface IContentHandler
    {
        /// <summary>
        /// Content Object Provider to get content objects
        /// </summary>
        IContentObjectProvider Provider { get; set; }
        /// <summary>
        /// Configuration Store
        /// </summary>
        IContentConfigurationStore ConfigStore { get; set; }
        /// <summary>
        /// Notification runtime information
        /// </summary>
        NotificationRuntimeInfo RuntimeInfo { get; set; }
        /// <summary>
        /// Gets contextualized result  
        /// </summary>
        /// <param name="property"></param>
        /// <param name="contentName"></param>
        /// <returns></returns>
        ContextualizedValue GetResult(int property, string contentName);
    }
}
