using System;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Content and Property Container
    /// </summary>
    public interface IANNotificationContentAndProperty
    {
        /// <summary>
        /// Gets the unique identifier passed to the ContentBuilder by the client to differentiate content added to the persisted object's content collection.
        /// </summary>
        Guid ContentID { get; }
        /// <summary>
        /// Gets the property passed to the ContentBuilder by the client. 
        /// </summary>
        int ContentProperty { get; }
    }
}
