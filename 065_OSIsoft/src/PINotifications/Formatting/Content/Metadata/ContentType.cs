/*
 * Extends ContentTypeInfo with a link to the resolver that registered it. Its property list is
 * fetched from that resolver on each access.
 */
using System;
using System.Collections.Generic;


namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentType : ContentTypeInfo
    {
        private IContentMetadataResolver _metadataResolver;

        public ContentType(IContentMetadataResolver resolver, Guid id, string name)
            : base(id, name)
        {
            _metadataResolver = resolver;
        }

        /// <summary>
        /// Each read asks the resolver again; no list is cached on this object.
        /// </summary>
        public IReadOnlyList<ContentPropertyInfo> ContentProperties
        {
            get
            {
                return _metadataResolver.GetContentProperties(this);
            }
        }

        /// <summary>
        /// Always reads the Instance singleton, whatever resolver this type was created with.
        /// </summary>
        public static IReadOnlyList<ContentType> GetContentTypes()
        {
            return ContentMetadataResolver.Instance.GetContentTypes();
        }
    }    
}
