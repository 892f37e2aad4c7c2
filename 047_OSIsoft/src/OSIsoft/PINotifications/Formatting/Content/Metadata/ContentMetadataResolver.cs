/*
 * Builds a fixed catalogue of content types and their numbered properties in the constructor and
 * answers lookups from it. Each registration creates a ContentType bound to this resolver. It
 * wraps every ContentPropertyData in a ContentPropertyInfo tied to that type and stores both under
 * the ContentTypeInfo key in two parallel dictionaries. The dictionaries are only written during
 * construction, so the public methods just read them. The extension class finds one property from
 * a type Guid plus a property number through the IContentMetadataResolver interface.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    internal class ContentMetadataResolver : IContentMetadataResolver
    {
        /// <summary>
        /// Shared empty result that GetContentProperties returns for an unregistered type, so
        /// callers get an empty list instead of null.
        /// </summary>
        private static readonly ContentPropertyInfo[] _EmptyProperties = new ContentPropertyInfo[0];
        /// <summary>
        /// Backs Instance; the constructor is still public, and each separate instance builds its
        /// own copy of the catalogue.
        /// </summary>
        private static readonly ContentMetadataResolver _Instance = new ContentMetadataResolver();

        /// <summary>
        /// Its keys always match those of _contentPropertyInfo, because SetContentPropeties writes
        /// both dictionaries together.
        /// </summary>
        private readonly Dictionary<ContentTypeInfo, ContentType> _typeMapping =
            new Dictionary<ContentTypeInfo, ContentType>();

        private readonly Dictionary<ContentTypeInfo, List<ContentPropertyInfo>> _contentPropertyInfo =
            new Dictionary<ContentTypeInfo, List<ContentPropertyInfo>>();

        /// <summary>
        /// Property numbers are unique only within one type. 2006 is TriggerExpression for
        /// EventFrame but EscalationLevel for NotificationRule, and Hyperlink is 2 in
        /// EventDetailsHyperlink but 3014 in the attribute types, so a number alone does not
        /// identify a property. The 3000-range numbers must agree with the ones tested by
        /// ContentPropertyInfo's IsFileProperty and IsUriProperty.
        /// </summary>
        public ContentMetadataResolver()
        {
            // Set System type in XSD schema
            SetContentPropeties(WellKnownContentTypes.System,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.IdProperty);

            // Set Database type in XSD schema
            SetContentPropeties(WellKnownContentTypes.Database,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.IdProperty);

            // Set Hyperlink type in XSD schema
            SetContentPropeties(WellKnownContentTypes.EventDetailsHyperlink,
                CreateProperty("Hyperlink", 2));

            // Set EventFrame type in XSD schema
            SetContentPropeties(WellKnownContentTypes.EventFrame,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                CreateProperty("StartTime", 2001),
                CreateProperty("EndTime", 2002),
                CreateProperty("Severity", 2004),
                CreateProperty("TriggerName", 2005),
                CreateProperty("TriggerExpression", 2006),
                ContentPropertyData.IdProperty);

            // Set NotificationRule type in XSD schema
            SetContentPropeties(WellKnownContentTypes.NotificationRule,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                CreateProperty("EvaluationTime", 2003),
                CreateProperty("EscalationLevel", 2006),
                ContentPropertyData.IdProperty);

            // Set Target type in XSD schema
            SetContentPropeties(WellKnownContentTypes.Target,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.PathProperty,
                ContentPropertyData.FullPathProperty,
                ContentPropertyData.IdProperty);

            // Set EventFrameAttribute type in XSD schema
            SetContentPropeties(WellKnownContentTypes.EventFrameAttribute, true,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                CreateProperty("ValueAtStartTime", 3000),
                CreateProperty("ValueAtEvaluationTime", 3005),
                CreateProperty("UOM", 3001),
                CreateProperty("TimeStampAtStartTime", 3002),
                CreateProperty("TimeStampAtEvaluationTime", 3006),
                CreateProperty("IsBadValueAtStartTime", 3003),
                CreateProperty("IsBadValueAtEvaluationTime", 3007),
                CreateProperty("IsQuestionableValueAtStartTime", 3004),
                CreateProperty("IsQuestionableValueAtEvaluationTime", 3008),
                CreateProperty("File", 3009),
                CreateProperty("FileName", 3010),
                CreateProperty("FileAuthor", 3011),
                CreateProperty("EmbeddedImage", 3012),
                CreateProperty("DisplayName", 3013),
                CreateProperty("Hyperlink", 3014),
                CreateProperty("URL", 3015),
                ContentPropertyData.IdProperty);

            // Set TargetElementAttribute type in XSD schema
            SetContentPropeties(WellKnownContentTypes.TargetElementAttribute, true,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.PathProperty,
                ContentPropertyData.FullPathProperty,
                CreateProperty("ValueAtStartTime", 3000),
                CreateProperty("ValueAtEvaluationTime", 3005),
                CreateProperty("UOM", 3001),
                CreateProperty("TimeStampAtStartTime", 3002),
                CreateProperty("TimeStampAtEvaluationTime", 3006),
                CreateProperty("IsBadValueAtStartTime", 3003),
                CreateProperty("IsBadValueAtEvaluationTime", 3007),
                CreateProperty("IsQuestionableValueAtStartTime", 3004),
                CreateProperty("IsQuestionableValueAtEvaluationTime", 3008),
                CreateProperty("File", 3009),
                CreateProperty("FileName", 3010),
                CreateProperty("FileAuthor", 3011),
                CreateProperty("EmbeddedImage", 3012),
                    CreateProperty("DisplayName", 3013),
                CreateProperty("Hyperlink", 3014),
                CreateProperty("URL", 3015),
                ContentPropertyData.IdProperty);

            // Set TriggeringCondition type in XSD schema
            SetContentPropeties(WellKnownContentTypes.TriggeringCondition,
                CreateProperty("IsNotificationClosed", 1),
                CreateProperty("NotificationClosedMessage", 2));
        }

        public static ContentMetadataResolver Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Copies the values into a new list on every call, so callers cannot change the catalogue
        /// through the result; the order follows Dictionary enumeration.
        /// </summary>
        public IReadOnlyList<ContentType> GetContentTypes()
        {
            List<ContentType> res = new List<ContentType>();
            foreach (ContentType contentType in _typeMapping.Values)
            {
                res.Add(contentType);
            }

            return res;
        }

        /// <summary>
        /// The ContentType is used directly as the ContentTypeInfo key. A hit returns a read-only
        /// view over the stored list rather than a copy, and a miss returns _EmptyProperties.
        /// </summary>
        public IReadOnlyList<ContentPropertyInfo> GetContentProperties(ContentType contentType)
        {
            List<ContentPropertyInfo> res;
            if (_contentPropertyInfo.TryGetValue(contentType, out res))
            {
                return new ReadOnlyCollection<ContentPropertyInfo>(res);
            }

            return _EmptyProperties;
        }

        /// <summary>
        /// Any ContentType is returned as-is with true, even one this resolver did not create. Any
        /// other ContentTypeInfo must be a registered key; otherwise contentType is null and the
        /// result is false.
        /// </summary>
        public bool TryGetContentType(ContentTypeInfo typeInfo, out ContentType contentType)
        {
            if (typeInfo is ContentType c)
            {
                contentType = c;
                return true;
            }
            return _typeMapping.TryGetValue(typeInfo, out contentType);
        }

        private static ContentPropertyData CreateProperty(string name, int id)
        {
            return new ContentPropertyData(name, id);
        }

        /// <summary>
        /// Used for every type except the two attribute types, whose properties require a path.
        /// </summary>
        private void SetContentPropeties(ContentTypeInfo typeInfo,
            params ContentPropertyData[] contents)
        {
            SetContentPropeties(typeInfo, false, contents);
        }

        /// <summary>
        /// Every property of the type gets the same pathRequired flag. Both dictionaries are set
        /// through the indexer, so registering the same typeInfo again replaces the earlier entry
        /// instead of throwing.
        /// </summary>
        private void SetContentPropeties(ContentTypeInfo typeInfo,
            bool pathRequired,
            params ContentPropertyData[] contents)
        {
            var contentType = new ContentType(this, typeInfo.Id, typeInfo.Name);

            var contentProperties = new List<ContentPropertyInfo>();

            foreach (ContentPropertyData content in contents)
            {
                var propertyInfo = new ContentPropertyInfo(contentType, content, pathRequired);

                contentProperties.Add(propertyInfo);
            }

            _typeMapping[typeInfo] = contentType;

            _contentPropertyInfo[typeInfo] = contentProperties;
        }
    }

    internal static class ContentMetadataResolverExtensions
    {
        /// <summary>
        /// Searches linearly for the first type with the Guid, then for that type's first property
        /// with the number. Returns null when either one is missing.
        /// </summary>
        public static ContentPropertyInfo GetContentProperty(this IContentMetadataResolver resolver, Guid id, int property)
        {
            var c = resolver.GetContentTypes().FirstOrDefault(ct => ct.Id == id);

            return c?.ContentProperties.FirstOrDefault(prop => prop.Id == property);
        }
    }
}
