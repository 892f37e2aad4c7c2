/*
 * Describes one property of one content type: its number, name, owning type and whether it needs a
 * path, plus classification flags worked out from the number alone. Localized labels come from a
 * process-wide ResourceManager that any caller can replace through SetResourceManager.
 * GetDescriptor uses whichever manager is current at the moment it is called.
 */
using System;
using System.Globalization;
using System.Resources;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentPropertyInfo
    {
        private readonly ContentTypeInfo _contentTypeInfo;
        /// <summary>
        /// Never reassigned, so it also serves as the lock object that guards _resourceManager.
        /// </summary>
        private static readonly ResourceManager _DefaultResourceManager = ContentResources.ResourceManager;
        private static ResourceManager _resourceManager = _DefaultResourceManager;

        public ContentPropertyInfo(ContentTypeInfo contentTypeInfo, ContentPropertyData propertyData, bool isPathRequired)
        {
            if (contentTypeInfo == null)
            {
                throw new ArgumentNullException(nameof(contentTypeInfo));
            }

            this._contentTypeInfo = contentTypeInfo;
            this.Id = propertyData.Id;
            this.Name = propertyData.Name;
            this.IsPathRequired = isPathRequired;
        }

        public int Id { get; private set; }

        public string Name { get; private set; }

        public bool IsPathRequired { get; private set; }

        public ContentTypeInfo ContentTypeInfo
        {
            get { return _contentTypeInfo; }
        }

        /// <summary>
        /// Decided by number only: 0, 1, 2, 1000 and 1001 are the ids of the shared
        /// ContentPropertyData instances, and any property carrying one of those numbers counts as
        /// general.
        /// </summary>
        public bool IsGeneralProperty
        {
            get
            {
                return (this.Id == 0) ||

                    // Description
                    (this.Id == 2) ||

                    // Path
                    (this.Id == 1000) ||

                    // FullPath
                    (this.Id == 1001) ||

                    // Id
                    (this.Id == 1);
            }
        }

        public bool IsFileProperty
        {
            get
            {
                return this.Id == 3009 ||
                    this.Id == 3011 ||
                    this.Id == 3010;
            }
        }

        /// <summary>
        /// The same numbers as IsFileProperty plus 3012, which the resolver registers as
        /// EmbeddedImage.
        /// </summary>
        public bool IsFileWithEmbeddedImageProperty
        {
            get
            {
                return this.Id == 3009 ||
                    this.Id == 3011 ||
                    this.Id == 3010 ||
                    this.Id == 3012;
            }
        }

        public bool IsUriProperty
        {
            get
            {
                return this.Id == 3015 ||
                    this.Id == 3013 ||
                    this.Id == 3014;
            }
        }

        /// <summary>
        /// Passing null restores the default manager.
        /// </summary>
        public static void SetResourceManager(ResourceManager resourceManager)
        {
            lock (_DefaultResourceManager)
            {
                _resourceManager = resourceManager ?? _DefaultResourceManager;
            }
        }

        /// <summary>
        /// For type "EventFrame" and property "Severity" it looks up N_EventFrame_Name,
        /// N_EventFrame_Severity_Name and N_EventFrame_Severity_Description. A missing name falls
        /// back to the raw type or property name, while a missing description stays null.
        /// </summary>
        public LocalizedContentPropertyDescriptor GetDescriptor(CultureInfo culture)
        {
            ResourceManager resourceManager = GetResourceManager();

            string key = string.Format("N_{0}_Name", this.ContentTypeInfo.Name);
            string typeName = resourceManager.GetString(key, culture) ?? this.ContentTypeInfo.Name;

            key = string.Format("N_{0}_{1}_Name", this.ContentTypeInfo.Name, this.Name);
            string propName = resourceManager.GetString(key, culture) ?? this.Name;

            key = string.Format("N_{0}_{1}_Description", this.ContentTypeInfo.Name, this.Name);
            string description = resourceManager.GetString(key, culture);

            return new LocalizedContentPropertyDescriptor(typeName, propName, description);
        }

        /// <summary>
        /// Reads under the same lock that SetResourceManager takes.
        /// </summary>
        private static ResourceManager GetResourceManager()
        {
            lock (_DefaultResourceManager)
            {
                return _resourceManager;
            }
        }
    }
}
