using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interface to provide any plugin content
    /// </summary>
    public interface IAddContent
    {
        /// <summary>
        /// id to identify the content type
        /// </summary>
        Guid ContentTypeId { get; }

        /// <summary>
        /// internal name of the content
        /// </summary>
        string ContentName { get; }

        /// <summary>
        /// display name of the content
        /// </summary>
        string ContentDisplayName { get; }

        /// <summary>
        /// property of the content
        /// </summary>
        int Property { get; }
    }
}
