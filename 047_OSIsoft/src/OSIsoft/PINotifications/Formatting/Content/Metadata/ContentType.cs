namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a fully resolved content type with all properties
    /// </summary>
    public class ContentType : ContentTypeInfo
    {
        private IContentMetadataResolver _metadataResolver;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentType" /> class.
        /// </summary>
        public ContentType(IContentMetadataResolver resolver, System.Guid id, string name) :
            base(id, name)
        {
            _metadataResolver = resolver;
        }

        /// <summary>
        /// Gets the content properties.
        /// </summary>
        public IReadOnlyList<ContentPropertyInfo> ContentProperties
        {
            get
            {
                // Properties are fetched from the resolver on every read and never cached here, so
                // each access may return a new list.
                return _metadataResolver.GetContentProperties(this);
            }
        }

        /// <summary>
        /// Gets the content types.
        /// </summary>
        public static IReadOnlyList<ContentType> GetContentTypes()
        {
            // Always goes through the shared resolver instance, not the resolver passed to any
            // constructor.
            return ContentMetadataResolver.Instance.GetContentTypes();
        }
    }
}
