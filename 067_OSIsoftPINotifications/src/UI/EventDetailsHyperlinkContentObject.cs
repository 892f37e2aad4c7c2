using OSIsoft.PINotifications.Formatting.Content.Metadata;
using OSIsoft.PINotifications.UI;
using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A view model for a group of content properties in the format control that reference an event details hyperlink.
    /// </summary>
    public class EventDetailsHyperlinkContentObject : ContentObjectViewModel, IAddContent
    {
        /// <summary>
        /// Creates a new instance of <see cref="EventDetailsHyperlinkContentObject"/>.
        /// Type info is hardcoded to reference the Event Details hyperlink.
        /// </summary>
        public EventDetailsHyperlinkContentObject():
            base()
        {
        }

        
        /// <summary>
        /// ContentTypeId for EventDetailsHyperlink
        /// </summary>
        public Guid ContentTypeId
        {
            get
            {
                // The content type is fixed, so this object always refers to the event details
                // hyperlink, whatever name is set.
                return OSIsoft.AN.Constant.NotificationContent.EventDetailsHyperlinkContentGuid;
            }
        }

        /// <summary>
        /// The name of the content IAbstractedContent implementor that implements the EventDetailsHyperlink ContentType.
        /// IAddContent Content Name
        /// </summary>
        public string ContentName
        {
            get; set;
        }

        /// <summary>
        /// Human-readable label for this set of content fields.
        /// IAddContent Content Display Name
        /// </summary>
        public string ContentDisplayName
        {
            get; set;
        }

        /// <summary>
        /// ContentPropertyInfo ID of the Name property.
        /// IAddContent Property
        /// </summary>
        public int Property
        {
            get
            {
                // This fixed value is used as the content property ID for this content.
                return 2;
            }
        }
    }
}
