/*
 * Resolves one content property by its integer id, using the provider, configuration store and
 * runtime info set on it.
 */
using OSIsoft.AN.Notification;


namespace OSIsoft.PINotifications.Formatting
{
    public interface IContentHandler
    {
        IContentObjectProvider Provider { get; set; }
        IContentConfigurationStore ConfigStore { get; set; }
        NotificationRuntimeInfo RuntimeInfo { get; set; }        
        
        object GetResult(int property, string contentName);
    }
}
