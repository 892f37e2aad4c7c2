/*
 * Event data that carries the edited link inline together with the ContentData now describing it.
 * Both are fixed at construction and read-only.
 */
using OSIsoft.AN.Notification;
using OSIsoft.AN.UI.WPF;
using System;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class LinkEditedEventArgs : EventArgs
    {
        public LinkEditedEventArgs(ANLinkInlineContent linkInline, ContentData contentData)
        {
            LinkInline = linkInline;
            ContentData = contentData;
        }

        public ANLinkInlineContent LinkInline { get; }

        public ContentData ContentData { get; }
    }
}
