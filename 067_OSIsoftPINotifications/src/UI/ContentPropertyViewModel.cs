using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View model for a notification content property
    /// </summary>
    public class ContentPropertyViewModel:IAddContent
    {
        /// <summary>
        /// Name of the property
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The id of the content type this property belongs to.  Should refer to an EventFrame, ElementTemplate (target element), or AnalysisTemplate.
        /// </summary>
        public Guid ContentTypeId { get; set; }

        /// <summary>
        /// The name of the property that gets sent on the message
        /// </summary>
        public string ContentName { get; set; }

        /// <summary>
        /// The display name of the content
        /// </summary>
        public string ContentDisplayName { get; set; }

        /// <summary>
		/// Id of the property
		/// </summary>
		public int Property { get; set; }

        /// <summary>
        /// Whether or not the context is expanded or not, used in the Filter tab and is not sent on messages
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// The description associated with the property
        /// </summary>
        public string Description { get; set; }
    }
}
