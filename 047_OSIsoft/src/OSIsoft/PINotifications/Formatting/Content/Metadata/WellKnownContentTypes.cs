/*
 * Holds one shared ContentTypeInfo for each built-in content type, pairing a Constants Id with a
 * name. ContentTypeInfo compares and hashes only by Id, so these instances equal any
 * ContentTypeInfo or ContentType created with the same Id.
 */
namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    /// <summary>
    /// Represents well known content types.
    /// </summary>
    internal static class WellKnownContentTypes
    {
        public static readonly ContentTypeInfo System = new ContentTypeInfo(Constants.SystemGuid, "System");

        public static readonly ContentTypeInfo Database = new ContentTypeInfo(Constants.DatabaseGuid, "Database");

        public static readonly ContentTypeInfo NotificationRule = new ContentTypeInfo(Constants.NotificationRuleGuid, "NotificationRule");

        public static readonly ContentTypeInfo Target = new ContentTypeInfo(Constants.TargetGuid, "Target");

        public static readonly ContentTypeInfo EventFrame = new ContentTypeInfo(Constants.EventFrameGuid, "EventFrame");

        public static readonly ContentTypeInfo EventFrameAttribute = new ContentTypeInfo(Constants.EventFrameAttributeGuid, "EventFrameAttribute");

        public static readonly ContentTypeInfo TargetElementAttribute = new ContentTypeInfo(Constants.TargetElementAttributeGuid, "TargetElementAttribute");

        /// <summary>
        /// The name here is "NotificationRule", the same as the NotificationRule entry. The two
        /// still compare unequal because equality looks only at their different Ids.
        /// </summary>
        public static readonly ContentTypeInfo TriggeringCondition = new ContentTypeInfo(Constants.TriggeringConditionGuid, "NotificationRule");

        public static readonly ContentTypeInfo EventDetailsHyperlink = new ContentTypeInfo(Constants.EventDetailsHyperlinkGuid, "EventDetailsHyperlink");

        public static readonly ContentTypeInfo Link = new ContentTypeInfo(Constants.LinkGuid, "Link");
    }
}
