/*
 * Describes one property of a content type, copying its id and name and flagging whether it
 * requires a path. Several flags classify a property purely by its numeric id. Localized display
 * texts are looked up in a swappable ResourceManager that is shared by all instances.
 */
using System;
using System.Globalization;
using System.Resources;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentPropertyInfo
    {
        private static readonly ResourceManager _defaultResourceManager = ContentResources.ResourceManager;
        /// <summary>
        /// Current resource source for GetDescriptor. It is replaced only through
        /// SetResourceManager.
        /// </summary>
        private static ResourceManager _resourceManager = _defaultResourceManager;

        /// <summary>
        /// Passing null restores the default manager. The lock is taken on the default manager,
        /// which never changes, so it can serve as a stable lock object.
        /// </summary>
        public static void SetResourceManager(ResourceManager resourceManager)
        {
            lock (_defaultResourceManager)
            {
                _resourceManager = resourceManager == null ? _defaultResourceManager : resourceManager;
            }
        }
        
        private readonly ContentTypeInfo _contentTypeInfo;
        public ContentPropertyInfo(ContentTypeInfo contentTypeInfo, ContentPropertyData propertyData, bool isPathRequired)
        {
            if (contentTypeInfo == null)
            {
                throw new ArgumentNullException("contentTypeInfo");
            }
            _contentTypeInfo = contentTypeInfo;
            Id = propertyData.Id;
            Name = propertyData.Name;
            IsPathRequired = isPathRequired;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public bool IsPathRequired { get; private set; }

        public ContentTypeInfo ContentTypeInfo
        {
            get
            {
                return _contentTypeInfo;
            }
        }

        /// <summary>
        /// True for Name 0, Description 2, Path 1000 and Id 1.
        /// </summary>
        public bool IsGeneralProperty
        {
            get
            {
                return Id == 0 ||
                       Id == 2 ||
                       Id == 1000 ||
                       Id == 1;
            }
        }

        /// <summary>
        /// True for File 3009, FileAuthor 3011 and FileName 3010.
        /// </summary>
        public bool IsFileProperty
        {
            get
            {
                return Id == 3009 ||
                       Id == 3011 ||
                       Id == 3010;                       
            }
        }

        /// <summary>
        /// Same as IsFileProperty, plus EmbeddedImage 3012.
        /// </summary>
        public bool IsFileWithEmbeddedImageProperty
        {
            get
            {
                return Id == 3009 ||
                       Id == 3011 ||
                       Id == 3010 ||
                       Id == 3012;
            }
        }

        /// <summary>
        /// True for URL 3015, DisplayName 3013 and Hyperlink 3014.
        /// </summary>
        public bool IsUriProperty
        {
            get
            {
                return Id == 3015 ||
                       Id == 3013 ||
                       Id == 3014;
            }
        }

        /// <summary>
        /// Builds resource keys from the type name and property name. For type "EventFrame" and
        /// property "StartTime", the keys are N_EventFrame_Name, N_EventFrame_StartTime_Name and
        /// N_EventFrame_StartTime_Description. Missing names fall back to the raw names, while a
        /// missing description stays null.
        /// </summary>
        public LocalizedContentPropertyDescriptor GetDescriptor(CultureInfo culture)
        {
            var resources = GetResourceManager();

            var key = string.Format("N_{0}_Name", this.ContentTypeInfo.Name);
            var typeName = resources.GetString(key, culture) ?? this.ContentTypeInfo.Name;
            
            key = string.Format("N_{0}_{1}_Name", this.ContentTypeInfo.Name, this.Name);
            var propertyName = resources.GetString(key, culture) ?? this.Name;

            key = string.Format("N_{0}_{1}_Description", this.ContentTypeInfo.Name, this.Name);
            var description = resources.GetString(key, culture);

            return new LocalizedContentPropertyDescriptor(typeName, propertyName, description);
        }

        /// <summary>
        /// The read takes the same lock as SetResourceManager, so it sees either the old manager or
        /// the new one.
        /// </summary>
        private static ResourceManager GetResourceManager()
        {
            ResourceManager retval;
            lock (_defaultResourceManager)
            {
                retval = _resourceManager;
            }
            return retval;
        }
    }
}
