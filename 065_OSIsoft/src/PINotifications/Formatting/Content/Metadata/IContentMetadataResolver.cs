/*
 * Defines how content types are found and how the properties of each type are listed.
 */
using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public interface IContentMetadataResolver
    {
        bool TryGetContentType(ContentTypeInfo typeInfo, out ContentType contentType);

        IReadOnlyList<ContentType> GetContentTypes();
        IReadOnlyList<ContentPropertyInfo> GetContentProperties(ContentType contentType);
    }
}
