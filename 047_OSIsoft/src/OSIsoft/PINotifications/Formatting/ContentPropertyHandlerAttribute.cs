/*
 * Tags a content handler class with its content GUID, which is parsed from the given string when
 * the attribute is constructed.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    [AttributeUsage(AttributeTargets.Class)]
    class ContentPropertyHandlerAttribute : Attribute
    {
        public ContentPropertyHandlerAttribute(string contentId)
        {
            this.ContentId = Guid.Parse(contentId);
        }

        public Guid ContentId { get; private set; }
    }
}
