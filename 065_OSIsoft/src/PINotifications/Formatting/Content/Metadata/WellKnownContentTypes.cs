/*
 * Declares the fixed content type identities that the metadata resolver registers and that callers
 * use to look them up. Equality goes by Guid.
 */
namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    public static class WellKnownContentTypes
    {
        public static readonly ContentTypeInfo System = new ContentTypeInfo(Constants.SystemGuid, "System");
        public static readonly ContentTypeInfo Database = new ContentTypeInfo(Constants.DatabaseGuid, "Database");
        public static readonly ContentTypeInfo NotificationRule = new ContentTypeInfo(Constants.NotificationRuleGuid, "NotificationRule");
        public static readonly ContentTypeInfo Target = new ContentTypeInfo(Constants.TargetGuid, "Target");
        public static readonly ContentTypeInfo EventFrame = new ContentTypeInfo(Constants.EventFrameGuid, "EventFrame");
        public static readonly ContentTypeInfo EventFrameAttribute = new ContentTypeInfo(Constants.EventFrameAttributeGuid, "EventFrameAttribute");
        public static readonly ContentTypeInfo TargetElementAttribute = new ContentTypeInfo(Constants.TargetElementAttributeGuid, "TargetElementAttribute");
        /// <summary>
        /// Uses the name NotificationRule like the entry above, but is built from a separate Guid
        /// constant. Lookups go by Guid, while the resource keys in GetDescriptor use the name.
        /// </summary>
        public static readonly ContentTypeInfo TriggeringCondition = new ContentTypeInfo(Constants.TriggeringConditionGuid, "NotificationRule");        
        public static readonly ContentTypeInfo EventDetailsHyperlink = new ContentTypeInfo(Constants.EventDetailsHyperlinkGuid, "EventDetailsHyperlink");
        /// <summary>
        /// ContentMetadataResolver registers no properties for Link, so resolving Link there
        /// returns false.
        /// </summary>
        public static readonly ContentTypeInfo Link = new ContentTypeInfo(Constants.LinkGuid, "Link");
    }
}
