/*
 * Pairs a content ID with the integer code of one of its properties.
 */
using System;

namespace OSIsoft.AN.Notification.Content
{
    internal interface IANNotificationContentAndProperty
    {
        Guid ContentID { get; }
        int ContentProperty { get; }
    }
}
