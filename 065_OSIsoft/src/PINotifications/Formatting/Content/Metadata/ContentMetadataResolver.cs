/*
 * Builds a fixed catalog that maps each well-known content type to the properties it exposes, with
 * the integer ids used to reference them. The constructor registers every type once, and each
 * registration creates a ContentType that points back to this resolver. Property lookups made
 * later through ContentType.ContentProperties therefore land in this same catalog. Both
 * dictionaries are keyed by ContentTypeInfo, whose equality compares only the Guid. So a plain
 * ContentTypeInfo and the ContentType built from it find the same entry.
 */
using System.Collections.Generic;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public class ContentMetadataResolver : IContentMetadataResolver
    {
        /// <summary>
        /// Shared zero-length result returned for types that have no registration, so callers never
        /// receive null.
        /// </summary>
        private static readonly ContentPropertyInfo[] _emptyProperties = new ContentPropertyInfo[0];
        /// <summary>
        /// Process-wide catalog used by ContentType.GetContentTypes; other instances can still be
        /// created through the public constructor.
        /// </summary>
        private static readonly ContentMetadataResolver _instance = new ContentMetadataResolver();

        public static ContentMetadataResolver Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Maps the registered type info to the ContentType object created for it, so callers
        /// asking by info get back a resolver-bound type.
        /// </summary>
        private readonly Dictionary<ContentTypeInfo, ContentType> _typeMapping = new Dictionary<ContentTypeInfo, ContentType>();
        /// <summary>
        /// Property lists in the order they were passed at registration. For example, IdProperty
        /// comes last for most types.
        /// </summary>
        private readonly Dictionary<ContentTypeInfo, List<ContentPropertyInfo>> _contentPropertyInfo =
            new Dictionary<ContentTypeInfo, List<ContentPropertyInfo>>();


        public ContentMetadataResolver()
        {
            SetContentPropeties(
                WellKnownContentTypes.System,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.IdProperty);

            SetContentPropeties(
                WellKnownContentTypes.Database,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.IdProperty);

            // Only one property, with id 2, is listed for this type.
            SetContentPropeties(
                WellKnownContentTypes.EventDetailsHyperlink,
                CreateProperty("Hyperlink", 2));

            // These ids are the Trigger group base 2000 plus an offset: StartTime 2001, EndTime
            // 2002, Severity 2004, TriggerName 2005 and TriggerExpression 2006. They match the
            // legacy EventFrameProperties values.
            SetContentPropeties(
                WellKnownContentTypes.EventFrame,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                CreateProperty("StartTime", 2001),
                CreateProperty("EndTime", 2002),
                CreateProperty("Severity", 2004),
                CreateProperty("TriggerName", 2005),
                CreateProperty("TriggerExpression", 2006),
                ContentPropertyData.IdProperty);

            // EvaluationTime 2003 and EscalationLevel 2006 reuse the Trigger group offsets,
            // matching the legacy NotificationProperties values.
            SetContentPropeties(
                WellKnownContentTypes.NotificationRule,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                CreateProperty("EvaluationTime", 2003),
                CreateProperty("EscalationLevel", 2006),
                ContentPropertyData.IdProperty);

            SetContentPropeties(
                WellKnownContentTypes.Target,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.PathProperty,
                ContentPropertyData.IdProperty);

            // The true argument marks every property of this type, including Name and Id, as
            // requiring a path. The ids run from the TargetAttribute base 3000 in the same order
            // as the legacy AttributeProperties enum: 3000 ValueAtStartTime through 3015 URL.
            SetContentPropeties(
                WellKnownContentTypes.EventFrameAttribute,
                true,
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

            // Uses the same attribute ids and path requirement as the event frame attribute type,
            // and also lists Path (1000).
            SetContentPropeties(
                WellKnownContentTypes.TargetElementAttribute,
                true,
                ContentPropertyData.NameProperty,
                ContentPropertyData.DescriptionProperty,
                ContentPropertyData.PathProperty,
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

            // These ids, 1 and 2, match the legacy TriggerConditionProperties enum; no general
            // properties are listed here.
            SetContentPropeties(
                WellKnownContentTypes.TriggeringCondition,
                CreateProperty("IsNotificationClosed", 1),
                CreateProperty("NotificationClosedMessage", 2));
        }

        /// <summary>
        /// Copies the values into a new list, so callers cannot alter the catalog. The order comes
        /// from dictionary enumeration, not from the order of registration.
        /// </summary>
        public IReadOnlyList<ContentType> GetContentTypes()
        {
            var retval = new List<ContentType>();
            foreach (var t in _typeMapping.Values)
            {
                retval.Add(t);
            }
            return retval;
        }

        /// <summary>
        /// The lookup succeeds for any ContentTypeInfo with a registered Guid. The result wraps the
        /// stored list without copying it, and an unknown type yields the shared empty array.
        /// </summary>
        public IReadOnlyList<ContentPropertyInfo> GetContentProperties(ContentType contentType)
        {
            List<ContentPropertyInfo> retval;
            if (_contentPropertyInfo.TryGetValue(contentType, out retval))
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<ContentPropertyInfo>(retval);
            }
            return _emptyProperties;
        }

        /// <summary>
        /// A ContentType passed in is returned as is, without checking that it was registered here.
        /// Any other info is matched by its Guid.
        /// </summary>
        public bool TryGetContentType(ContentTypeInfo typeInfo, out ContentType contentType)
        {
            if (typeInfo is ContentType)
            {
                contentType = (ContentType)typeInfo;
                return true;
            }

            return _typeMapping.TryGetValue(typeInfo, out contentType);
        }

        private static ContentPropertyData CreateProperty(string name, int id)
        {
            return new ContentPropertyData(name, id);
        }

        /// <summary>
        /// Registers properties that do not require a path.
        /// </summary>
        private void SetContentPropeties(ContentTypeInfo typeInfo, params ContentPropertyData[] contents)
        {
            SetContentPropeties(typeInfo, false, contents);
        }

        /// <summary>
        /// Every ContentPropertyInfo created here shares the one new ContentType and the same
        /// pathRequired flag.
        /// </summary>
        private void SetContentPropeties(ContentTypeInfo typeInfo, bool pathRequired, params ContentPropertyData[] contents)
        {
            var contentType = new ContentType(this, typeInfo.Id, typeInfo.Name);

            var propertiesInfos = new List<ContentPropertyInfo>();
            foreach (var content in contents)
            {
                var contentPropertyInfo = new ContentPropertyInfo(contentType, content, pathRequired);
                propertiesInfos.Add(contentPropertyInfo);
            }

            // Assigning through the indexer means a second registration with the same Guid
            // replaces the first instead of throwing.
            _typeMapping[typeInfo] = contentType;
            _contentPropertyInfo[typeInfo] = propertiesInfos;
        }
    }
}
