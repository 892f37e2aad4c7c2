using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    /// <summary>
    /// The shape of a class that is capable of providing content metadata information.
    /// </summary>
    public interface IContentMetadataResolver
    {
        /// <summary>
        /// Gets a value indicating whether knowledge about the specific <paramref name="typeInfo"/>
        /// is available.
        /// </summary>
        /// <param name="typeInfo">The information to query.</param>
        /// <param name="contentType">The content type when the method returns true.</param>
        /// <returns>True on success, false otherwise</returns>
        bool TryGetContentType(ContentTypeInfo typeInfo, out ContentType contentType);

        /// <summary>
        /// Gets all the content types that are known to this instance.
        /// </summary>
        /// <returns>The ordered list of content types.</returns>
        IReadOnlyList<ContentType> GetContentTypes();

        /// <summary>
        /// Gets all the queryable properties of the specified <paramref name="contentType"/>.
        /// </summary>
        /// <param name="contentType">The content type</param>
        /// <returns>The ordered list of queryable content properties.</returns>
        IReadOnlyList<ContentPropertyInfo> GetContentProperties(ContentType contentType);
    }
}
