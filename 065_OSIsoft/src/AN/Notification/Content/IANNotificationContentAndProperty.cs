using System;
using OSIsoft.AF;
using OSIsoft.AF.Database;

namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Provides an interface for associating IANNotificationContent instance to its content ID and content property
    /// </summary>
    public interface IANNotificationContentAndProperty
    {
        /// <summary>
        /// The content Guid plus the property id pick out one value, as in inline content
        /// references.
        /// </summary>
        Guid ContentID { get; }

        int ContentProperty { get; }
    }
}
