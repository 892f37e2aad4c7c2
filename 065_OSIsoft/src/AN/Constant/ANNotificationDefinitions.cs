using System;
using System.Linq;

namespace OSIsoft.AN.Constant
{
    /// <summary>
    /// Static class that contains constants for testing notifications with a URL
    /// </summary>
    public static class URLParameters
    {
        /// <summary>
        /// Gets the "databaseid" URL parameter
        /// </summary>
        public static string DatabaseId
        {
            // These lowercase names become the query-string keys that GetURL writes into
            // acknowledgment and comment links. The page that reads the links has to use the same
            // keys, so renaming one breaks links that were already sent.
            get { return "databaseid"; }
        }

        /// <summary>
        /// Gets the "notificationid" URL parameter
        /// </summary>
        public static string NotificationId
        {
            get { return "notificationid"; }
        }

        /// <summary>
        /// Gets the "instanceid" URL parameter
        /// </summary>
        public static string InstanceID
        {
            get { return "instanceid"; }
        }

        /// <summary>
        /// Gets the "contactid" URL parameter
        /// </summary>
        public static string ContactID
        {
            get { return "contactid"; }
        }

        /// <summary>
        /// Gets the "comment" url parameter
        /// </summary>
        public static string Comment
        {
            get { return "comment"; }
        }

        /// <summary>
        /// Gets the "systemid" url parameter
        /// </summary>
        public static string SystemId
        {
            get { return "systemid"; }
        }
    }

    /// <summary>
    /// Parameters used to store notification history
    /// </summary>
    public static class NotificationHistory
    {
        /// <summary>
        /// Gets the PointSource name for Notifications history tags
        /// </summary>
        public static String HistoryTagPointsource
        {
            // History tags are grouped under this PointSource. Changing the value would separate
            // new history tags from the ones already created under it.
            get { return "PINotifications-InternalUse"; }
        }

        /// <summary>
        /// Gets the number of history tags written to the PI System when history is enabled
        /// </summary>
        public static int HistoryTagCount
        {
            // There are seven suffixes below (Action, Priority, State, ContactID, InstanceID,
            // Comment and TimeOffset), which matches this count. Adding or removing a suffix means
            // changing this value too.
            get { return 7; }
        }

        /// <summary>
        /// Gets the suffix to use on the action history tag
        /// </summary>
        public static string ActionTagSuffix
        {
            // Each suffix names one of the history tags, so every suffix must stay distinct from
            // the others.
            get { return "_Action"; }
        }

        /// <summary>
        /// Gets the suffix to use on the priority history tag
        /// </summary>
        public static string PriorityTagSuffix
        {
            get { return "_Priority"; }
        }

        /// <summary>
        /// Gets the suffix to use on the state history tag
        /// </summary>
        public static string StateTagSuffix
        {
            get { return "_State"; }
        }

        /// <summary>
        /// Gets the suffix to use on the contact name history tag
        /// </summary>
        public static string ContactIDTagSuffix
        {
            get { return "_ContactID"; }
        }

        /// <summary>
        /// Gets the suffix to use on the notification instance id history tag
        /// </summary>
        public static string InstanceIDTagSuffix
        {
            get { return "_InstanceID"; }
        }

        /// <summary>
        /// Gets the suffix to use on the comment history tag
        /// </summary>
        public static string CommentTagSuffix
        {
            get { return "_Comment"; }
        }

        /// <summary>
        /// Gets the suffix to use on the time offset history tag
        /// </summary>
        public static string TimeOffsetTagSuffix
        {
            get { return "_TimeOffset"; }
        }

        /// <summary>
        /// Gets the History Definition Setting for the history server that contains tags for notification history
        /// </summary>
        public static String HistoryServerName
        {
            get { return "HistoryServerName"; }
        }

        /// <summary>
        /// Gets the History Definition Setting indicating whether an Orphan Finder will attempt to delete history tags from deleted notification when the Orphan Finder runs
        /// </summary>
        public static String AutoDeleteHistoryTagsForDeletedNotifications
        {
            get { return "AutoDeleteHistoryTagsForDeletedNotifications"; }
        }

        /// <summary>
        /// Gets the History Definition Setting indicating the earliest date to begin searching for deleted notifications.
        /// This setting should be a positive number describing this number of days before now.
        /// </summary>
        public static String TimeToBeginSearchingForDeletedNotifications
        {
            // The value counts backwards from now. For example, 30 starts the search at 30 days
            // before the current time.
            get { return "TimeToBeginSearchingForDeletedNotifications"; }
        }

        /// <summary>
        /// Gets the History Definition Setting for the web page that will be used to acknowledge/comment on notification history.
        /// </summary>
        public static String AcknowledgmentWebPage
        {
            get { return "AcknowledgmentWebPage"; }
        }

        /// <summary>
        /// Gets the History Definition Setting for the number of days of notification history to cache and read from the system.
        /// It is a reasonable assumption that old history is no longer necessary, and this maintains a consistent amount of history on the Dashboard.
        /// </summary>
        public static String CachedHistoryDays
        {
            get { return "CachedHistoryDays"; }
        }

        /// <summary>
        /// Gets the default number of days of history to cache and read from the PI System.
        /// </summary>
        public static double DefaultCachedHistoryDays
        {
            // This is a double so the setting can hold fractional days. 7.0 covers one week.
            get { return 7.0; }
        }
    }

    /// <summary>
    /// Contains constants pertaining to notification content
    /// </summary>
    public static class NotificationContent
    {
        /// <summary>
        /// Gets the value used to look up the default RtWebParts server in the generic content configuration settings
        /// </summary>
        public static String RtWebPartsServer
        {
            get { return "RtWebPartsServer"; }
        }

        /// <summary>
        /// Gets the content configuration setting name whose value is used to determine the valid sound file extensions.
        /// </summary>
        public static String SoundFileExtensions
        {
            get { return "SoundFileExtensions"; }
        }

        /// <summary>
        /// Gets the content configuration setting name whose value is used to determine the valid image file extensions.
        /// </summary>
        public static String ImageFileExtensions
        {
            get { return "ImageFileExtensions"; }
        }

        /// <summary>
        /// Gets the content configuration setting name whose value is used to determine the valid process book file extensions.
        /// </summary>
        public static String ProcessBookFileExtensions
        {
            get { return "ProcessBookFileExtensions"; }
        }

        /// <summary>
        /// Gets the name of the trigger input content substitution parameter
        /// </summary>
        public static string TriggerInput
        {
            // These names contain spaces, unlike the setting keys above, so they have to be
            // written exactly as shown.
            get { return "Trigger Input"; }
        }

        /// <summary>
        /// Gets the name of the Standard Content content substitution parameter
        /// </summary>
        public static string StandardContent
        {
            get { return "Standard Content"; }
        }

        /// <summary>
        /// Gets the name of the Constant Value content substitution parameter
        /// </summary>
        public static string ConstantValue
        {
            get { return "Constant Value"; }
        }

        /// <summary>
        /// Gets the name of the Attribute Value content substitution parameter
        /// </summary>
        public static string AttributeValue
        {
            get { return "Attribute Value"; }
        }

        /// <summary>
        /// Gets the name for the Instant RtWebParts Trend content type
        /// </summary>
        public static string InstantRtWebPartsTrend
        {
            get { return "Instant RtWebParts Trend"; }
        }

        /// <summary>
        /// Gets the GUID used to identify the acknowledge link content substitution parameter
        /// </summary>
        public static Guid AcknowledgmentLinkContentGuid
        {
            get { return _acknowledgeLinkContentGuid; }
        }


        /// <summary>
        /// Gets the GUID used to identify the acknowledge/Comment link content substitution parameter
        /// </summary>
        public static Guid AcknowledgeWithCommentLinkContentGuid
        {
            get { return _acknowledgeWithCommentLinkContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the Event Details HyperLink content substitution parameter
        /// </summary>
        public static Guid EventDetailsHyperlinkContentGuid
        {
            get { return _eventDetailsHyperlinkContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the trigger input content substitution parameter
        /// </summary>
        public static Guid TriggerInputContentGuid
        {
            get { return _triggerInputContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the trigger condition content substitution parameter
        /// </summary>
        public static Guid TriggerConditionContentGuid
        {
            get { return _triggerConditionContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the system content substitution parameter
        /// </summary>
        public static Guid SystemContentGuid
        {
            get { return _systemContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the database content substitution parameter
        /// </summary>
        public static Guid DatabaseContentGuid
        {
            get { return _databaseContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the notification content substitution parameter
        /// </summary>
        public static Guid NotificationContentGuid
        {
            get { return _notificationContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the notification template content substitution parameter
        /// </summary>
        public static Guid NotificationTemplateContentGuid
        {
            get { return _notificationTemplateContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the target content substitution parameter
        /// </summary>
        public static Guid TargetContentGuid
        {
            get { return _targetContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the target template content substitution parameter
        /// </summary>
        public static Guid TargetTemplateContentGuid
        {
            get { return _targetTemplateContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the instant web part content substitution parameter
        /// </summary>
        public static Guid InstantWebPartContentGuid
        {
            get { return _instantWebPartContentGuid; }
        }

        /// <summary>
        /// Gets the GUID used to identify the PI point data reference plugin
        /// </summary>
        internal static Guid PIPointDataReferencePluginID
        {
            get { return _piPointDataReferencePluginID; }
        }

        /// <summary>
        /// Gets the exception parameter name.
        /// </summary>
        public static string NotificationClosedMessage
        {
            get { return "NotificationClosedMessage"; }
        }

        /// <summary>
        /// Gets the exception parameter name.
        /// </summary>
        public static string ContentExceptionMessage
        {
            get { return "ContentExceptionMessage"; }
        }

        /// <summary>
        /// These identifiers are fixed literals, so every process sees the same values. They are
        /// static readonly rather than const because a Guid cannot be a compile-time constant.
        /// Replacing one would stop it matching parameters that were identified by the old value.
        /// </summary>
        private static readonly Guid _acknowledgeLinkContentGuid = new Guid("{1CA3ACFB-F4C8-4ae8-B0BC-388898DE1D74}");
        private static readonly Guid _acknowledgeWithCommentLinkContentGuid = new Guid("{5435C209-007D-40b4-A4B7-6796DFD71719}");
        private static readonly Guid _eventDetailsHyperlinkContentGuid = new Guid("{A2B13347-444A-44C1-9792-0E0EB56F336F}");
        private static readonly Guid _triggerInputContentGuid = new Guid("{B4F31BB3-BDC6-4206-B92C-9A468886BE67}");
        private static readonly Guid _triggerConditionContentGuid = new Guid("{15628018-3792-4aad-B13F-AD324C406A84}");
        private static readonly Guid _systemContentGuid = new Guid("{888F1705-C21E-49cb-8941-89ECC83EF8C1}");
        private static readonly Guid _databaseContentGuid = new Guid("{A5407735-C1DA-4659-8B46-0C82A2450D30}");
        private static readonly Guid _notificationContentGuid = new Guid("{418DF2DB-58ED-4c27-97DE-0A909BD8B2FE}");
        private static readonly Guid _notificationTemplateContentGuid = new Guid("{79FFEF3E-09FB-42a1-9111-ECDA0BE6C1D6}");
        private static readonly Guid _targetContentGuid = new Guid("{67FAD554-031E-4e5f-9798-7EBCCB4E909E}");
        private static readonly Guid _targetTemplateContentGuid = new Guid("{F98E2F1C-B0A0-418f-9817-A725CF0E6992}");
        private static readonly Guid _instantWebPartContentGuid = new Guid("{0CDC8355-0057-4484-93F5-555A4EBCF9B1}");

        /// <summary>
        /// Guid parsing ignores case, so the lowercase form here parses the same way as the
        /// uppercase literals above.
        /// </summary>
        private static readonly Guid _piPointDataReferencePluginID = new Guid("{221a1e7d-45c9-4724-bd85-ea5935a74705}");
    }

    /// <summary>
    /// Class that provides the configuration parameters used by the notification engine for generating default delivery format properties.
    /// </summary>
    public static class DeliveryFormatParameters
    {
        /// <summary>
        /// Gets the config name used to lookup whether or not delivery formats should be applied by default.
        /// </summary>
        public static string UseDeliveryFormatsByDefault
        {
            // The properties in this class are lookup keys, not values. The time, double and
            // integer formats themselves come from configuration.
            get { return "UseDeliveryFormatsByDefault"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the time format parameter
        /// </summary>
        public static string TimeFormat
        {
            get { return "TimeFormat"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the double format parameter
        /// </summary>
        public static string DoubleFormat
        {
            get { return "DoubleFormat"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the iteger format parameter
        /// </summary>
        public static string IntegerFormat
        {
            get { return "IntegerFormat"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the separator placed between array values
        /// </summary>
        public static string ArrayValueSeparator
        {
            get { return "ArrayValueSeparator"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the text shown when a notification is closed
        /// </summary>
        public static string NotificationClosedMessage
        {
            get { return "NotificationClosedMessage"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the text inserted when content cannot be resolved
        /// </summary>
        public static string NotificationContentErrorMessage
        {
            get { return "NotificationContentErrorMessage"; }
        }
    }

    /// <summary>
    /// Class that provides the configuration parameters used by the email content service.
    /// </summary>
    public static class EmailParameters
    {
        /// <summary>
        /// Gets the config name used when looking up the email SMTP server name.
        /// </summary>
        public static string SMTPServer
        {
            // The primary and backup servers have separate keys, so each server can have its own
            // name and port.
            get { return "SMTPServer"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the email backup SMTP server name.
        /// </summary>
        public static string BackupSMTPServer
        {
            get { return "BackupSMTPServer"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the sender email parameter
        /// </summary>
        public static string SenderEmail
        {
            get { return "SenderEmail"; }
        }

        /// <summary>
        /// Gets the config name used when looking up the SMTP send wait time (in seconds)
        /// </summary>
        public static string SMTPSendTimeout
        {
            get { return "SMTPSendTimeout"; }
        }

        /// <summary>
        /// Gets the config name used when looking up backup SMTP re-send wait time (in seconds)
        /// </summary>
        public static string SMTPBackupFailBackTime
        {
            get { return "SMTPBackupFailBackTime"; }
        }

        ///<summary>
        /// Gets the config name used when controlling the email submitted from
        /// an authenticated SMTP server
        ///</summary>
        public static string AllowFrom
        {
            get { return "AllowFrom"; }
        }

      /// <summary>
     /// Gets the config name used when looking up the SMTP Server Port name.
     /// </summary>
      public static string SMTPServerPort
      {
        get { return "SMTPServerPort"; }
      }

      /// <summary>
      /// Gets the config name used when looking up the email backup SMTP Server Port name.
      /// </summary>
      public static string BackupSMTPServerPort
      {
        get { return "BackupSMTPServerPort"; }
      }
    }

    /// <summary>
    /// With no access modifier this class is internal, so these keys are visible only inside this
    /// assembly.
    /// </summary>
    static class ConditionGroupParameters
    {
        public static string Output
        {
            get { return "Output"; }
        }

        public static string TriggeringCondition
        {
            get { return "TriggeringCondition"; }
        }
    }

    /// <summary>
    /// Contains constants that are only used by other PI AN types.
    /// </summary>
    static class AFConstants
    {
        /// <summary>
        /// Contact names are checked against a shorter list than DefaultBlockedChars. It drops '{',
        /// '}', '`' and the apostrophe, so a contact name may contain those four characters while
        /// other names may not.
        /// </summary>
        internal static char[] DefaultBlockedChars = new char[] { '*', '?', ';', '{', '}', '[', ']', '|', '\\', '`', '\'', '"' };

        internal static char[] ContactBlockedChars = new char[] { '*', '?', ';', '[', ']', '|', '\\', '"' };

    }

    /// <summary>
    /// Contains constant definitions of the names of AFContactPalettes that are pre-configured in the AFxEnterprise element.
    /// </summary>
    public static class PaletteNames
    {
        /// <summary>
        /// Gets the name of the AFContactPalette used to store AFContacts.
        /// </summary>
        public static string ContactPalette
        {
            // This name has to match the palette that is pre-configured in the AFxEnterprise
            // element, or contacts will not be found there.
            get { return "AFContactPalette"; }
        }
    }

    /// <summary>
    /// Provides SDK version defintions. Customers should use a Version that is consistent with their Notifications Service version
    /// </summary>
    public static class ANSDKVersion
    {
        /// <summary>
        /// Version 1.0.0.0
        /// </summary>
        internal const int _version10 = 1000000;

        /// <summary>
        /// This is the version for the 1.1.0.0 Client.
        /// It is defined to be version 1_1_0_0 and incorportates the 1.0.9.8 version that was released.
        /// </summary>
        internal const int _version11 = 1100000;

        /// <summary>
        /// This is the version for the 1.2.0.0 Client.
        /// </summary>
        internal const int _version12 = 1200000;

        ///<summary>
        /// This is the version for the 1.2.1.0 Client
        ///</summary>
        internal const int _version12sp1 = 1210000;

        /// <summary>
        /// Current active server version.
        /// </summary>
        internal const int _currentServerVersion = _version12sp1;


        /// <summary>
        /// Gets the version of this ANSDK.
        /// </summary>
        public static int Version
        {
            get { return _currentServerVersion; }
        }
    }

    /// <summary>
    /// Contains parameter keys used with contacts
    /// </summary>
    static class Contacts
    {
        /// <summary>
        /// Parameter for the bool flag specifying whether or not active directory groups
        /// should be retrieved along with the individual contacts.
        /// </summary>
        public static string ShowADGroups
        {
            // The value stored under this key is read as a bool flag.
            get { return "ShowADGroups"; }
        }
    }
}
