using System;

namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    /// <summary>
    /// These are the GUIDs assigned to the well-known content types used
    /// in the AN extended Xaml syntax. The GUIDs are intended to be compatible
    /// with the AN Rule XML schema which specifies GUIDs for each content type.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// String constant for "{888F1705-C21E-49cb-8941-89ECC83EF8C1}".
        /// Do not use directly, use SystemGuid instead.
        /// </summary>
        internal const string SystemId = "{888F1705-C21E-49cb-8941-89ECC83EF8C1}";

        /// <summary>
        /// String constant for "{A5407735-C1DA-4659-8B46-0C82A2450D30}".
        /// Do not use directly, use DatabaseGuid instead.
        /// </summary>
        internal const string DatabaseId = "{A5407735-C1DA-4659-8B46-0C82A2450D30}";

        /// <summary>
        /// String constant for "{418DF2DB-58ED-4c27-97DE-0A909BD8B2FE}".
        /// Do not use directly, use NotificationRuleGuid instead.
        /// </summary>
        internal const string NotificationRuleId = "{418DF2DB-58ED-4c27-97DE-0A909BD8B2FE}";

        /// <summary>
        /// String constant for "{67fad554-031e-4e5f-9798-7ebccb4e909e}".
        /// Do not use directly, use TargetGuid instead.
        /// </summary>
        internal const string TargetId = "{67fad554-031e-4e5f-9798-7ebccb4e909e}";

        /// <summary>
        /// String constant for "{9CFCDE7E-9975-4ACA-A6BA-47DC17119902}".
        /// Do not use directly, use EventFrameGuid instead.
        /// </summary>
        internal const string EventFrameId = "{9CFCDE7E-9975-4ACA-A6BA-47DC17119902}";

        /// <summary>
        /// String constant for "{1E30FB46-1CB7-4FA6-8B11-5D017CF4E944}".
        /// Do not use directly, use EventFrameAttributeGuid instead.
        /// </summary>
        internal const string EventFrameAttributeId = "{1E30FB46-1CB7-4FA6-8B11-5D017CF4E944}";

        /// <summary>
        /// String constant for "{02BB2A93-34EC-4CFC-9624-C1FE5CAF4287}".
        /// Do not use directly, use TargetElementAttributeGuid instead.
        /// </summary>
        internal const string TargetElementAttributeId = "{02BB2A93-34EC-4CFC-9624-C1FE5CAF4287}";

        /// <summary>
        /// String constant for "{15628018-3792-4aad-b13f-ad324c406a84}".
        /// Do not use directly, use TriggeringConditionGuid instead.
        /// </summary>
        internal const string TriggerConditionId = "{15628018-3792-4aad-b13f-ad324c406a84}";

        /// <summary>
        /// String constant for "{A2B13347-444A-44C1-9792-0E0EB56F336F}".
        /// Do not use directly, use EventDetailsHyperlinkGuid instead.
        /// </summary>
        internal const string EventDetailsHyperlinkId = "{A2B13347-444A-44C1-9792-0E0EB56F336F}";

        /// <summary>
        /// String constant for "{DB29FB18-97C3-4939-9F6C-C0282C64E779}".
        /// Do not use directly, use LinkGuid instead.
        /// </summary>
        internal const string LinkId = "{DB29FB18-97C3-4939-9F6C-C0282C64E779}";

        /// <summary>
        /// Id of the System Element content type.
        /// </summary>
        public static readonly Guid SystemGuid = new Guid(SystemId);

        /// <summary>
        /// Id of the Database Element content type.
        /// </summary>
        public static readonly Guid DatabaseGuid = new Guid(DatabaseId);

        /// <summary>
        /// Id of the Notification Rule Element content type.
        /// </summary>
        public static readonly Guid NotificationRuleGuid = new Guid(NotificationRuleId);

        /// <summary>
        /// Id of the Target Element content type.
        /// </summary>
        public static readonly Guid TargetGuid = new Guid(TargetId);

        /// <summary>
        /// Id of the Event Frame Element content type.
        /// </summary>
        public static readonly Guid EventFrameGuid = new Guid(EventFrameId);

        /// <summary>
        /// Id of the Event Frame Attribute Element content type.
        /// </summary>
        public static readonly Guid EventFrameAttributeGuid = new Guid(EventFrameAttributeId);

        /// <summary>
        /// Id of the Target Element Attribute Element content type.
        /// </summary>
        public static readonly Guid TargetElementAttributeGuid = new Guid(TargetElementAttributeId);

        /// <summary>
        /// Id of the Triggering Condition Element content type.
        /// </summary>
        public static readonly Guid TriggeringConditionGuid = new Guid(TriggerConditionId);

        /// <summary>
        /// Id of the Event Details Hyperlink content type.
        /// </summary>
        public static readonly Guid EventDetailsHyperlinkGuid = new Guid(EventDetailsHyperlinkId);

        /// <summary>
        /// Id of the Link content type.
        /// </summary>
        public static readonly Guid LinkGuid = new Guid(LinkId);
    }
}
