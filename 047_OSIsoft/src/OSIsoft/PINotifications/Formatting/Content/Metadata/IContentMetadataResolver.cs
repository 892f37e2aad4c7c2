/*
 * Resolves content metadata: TryGetContentType maps a type description to a ContentType, and
 * GetContentProperties lists the properties that type offers.
 */
using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    internal interface IContentMetadataResolver
    {
        bool TryGetContentType(ContentTypeInfo typeInfo, out ContentType contentType);
        IReadOnlyList<ContentType> GetContentTypes();
        IReadOnlyList<ContentPropertyInfo> GetContentProperties(ContentType contentType);
    }
}
