using OSIsoft.PINotifications.Formatting.Content;
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using System.Globalization;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Helper class for processing content objects.
    /// </summary>
    public static class ContentObjectHelper
    {
        /// <summary>
        /// Creates a content property given an attribute and matching <see cref="ContentPropertyInfo"/>.
        /// </summary>
        public static ContentPropertyViewModel CreateProperty(AttributeViewModel attribute, ContentPropertyInfo property)
        {
            // Name and description are localized to the current UI culture when the property is
            // created.
            var descriptor = property.GetDescriptor(CultureInfo.CurrentUICulture);

            return new ContentPropertyViewModel()
            {
                Name = descriptor.PropertyName,
                ContentName = attribute.Name,
                ContentDisplayName = attribute.DisplayName,
                ContentTypeId = property.ContentTypeInfo.Id,
                Property = property.Id,
                Description = descriptor.Description
            };
        }
    }
}
