using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace OSIsoft.AN
{
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal class Resources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;
    internal Resources()
    {
    }
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("OSIsoft.PINotifications.Formatting.Resources", typeof(Resources).Assembly));

	[EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
    {
        get => resourceCulture;
		set => resourceCulture = value;
	}

	public static string E_AcknowledgingInstance => ResourceManager.GetString("E_AcknowledgingInstance", resourceCulture);

	public static string E_AcknowledgingSubscription => ResourceManager.GetString("E_AcknowledgingSubscription", resourceCulture);

	public static string E_AddingComment => ResourceManager.GetString("E_AddingComment", resourceCulture);

	public static string E_BadEmailFormat => ResourceManager.GetString("E_BadEmailFormat", resourceCulture);

	public static string E_ColumnList => ResourceManager.GetString("E_ColumnList", resourceCulture);

	public static string E_ContactAlreadyExists => ResourceManager.GetString("E_ContactAlreadyExists", resourceCulture);

	public static string E_CouldNotCreateContact => ResourceManager.GetString("E_CouldNotCreateContact", resourceCulture);

	public static string E_CouldNotDeleteContact => ResourceManager.GetString("E_CouldNotDeleteContact", resourceCulture);

	public static string E_DeliveryChannelNotRegistered => ResourceManager.GetString("E_DeliveryChannelNotRegistered", resourceCulture);

	public static string E_DisplayingNotificationSearch => ResourceManager.GetString("E_DisplayingNotificationSearch", resourceCulture);

	public static string E_ErrorAcknowledging => ResourceManager.GetString("E_ErrorAcknowledging", resourceCulture);

	public static string E_FailedToCreateNotification => ResourceManager.GetString("E_FailedToCreateNotification", resourceCulture);

	public static string E_FailedToRetrieveHistory => ResourceManager.GetString("E_FailedToRetrieveHistory", resourceCulture);

	public static string E_FileNotFound => ResourceManager.GetString("E_FileNotFound", resourceCulture);

	public static string E_FunctionNotSet => ResourceManager.GetString("E_FunctionNotSet", resourceCulture);

	public static string E_InvalidOutputCell => ResourceManager.GetString("E_InvalidOutputCell", resourceCulture);

	public static string E_InvalidTimeSelection => ResourceManager.GetString("E_InvalidTimeSelection", resourceCulture);

	public static string E_LoadingContentEditor => ResourceManager.GetString("E_LoadingContentEditor", resourceCulture);

	public static string E_LoadingNotificationSearch => ResourceManager.GetString("E_LoadingNotificationSearch", resourceCulture);

	public static string E_MustOverride => ResourceManager.GetString("E_MustOverride", resourceCulture);

	public static string E_NoAnalysis => ResourceManager.GetString("E_NoAnalysis", resourceCulture);

	public static string E_NoBaseAddress => ResourceManager.GetString("E_NoBaseAddress", resourceCulture);

	public static string E_NoColumns => ResourceManager.GetString("E_NoColumns", resourceCulture);

	public static string E_NoColumnSpecified => ResourceManager.GetString("E_NoColumnSpecified", resourceCulture);

	public static string E_NoElementSelected => ResourceManager.GetString("E_NoElementSelected", resourceCulture);

	public static string E_NoPINotificationServiceRunning => ResourceManager.GetString("E_NoPINotificationServiceRunning", resourceCulture);

	public static string E_NoPISystemSpecified => ResourceManager.GetString("E_NoPISystemSpecified", resourceCulture);

	public static string E_NoRtReportsTemplate => ResourceManager.GetString("E_NoRtReportsTemplate", resourceCulture);

	public static string E_NoTargetTemplate => ResourceManager.GetString("E_NoTargetTemplate", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportAddingNotificationsToHistoryProvider => ResourceManager.GetString("E_NotificationManagerDoesNotSupportAddingNotificationsToHistoryProvider", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportGettingInstances => ResourceManager.GetString("E_NotificationManagerDoesNotSupportGettingInstances", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportGettingLastInstance => ResourceManager.GetString("E_NotificationManagerDoesNotSupportGettingLastInstance", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportGettingRunningNotifications => ResourceManager.GetString("E_NotificationManagerDoesNotSupportGettingRunningNotifications", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportGettingVersionForDatabase => ResourceManager.GetString("E_NotificationManagerDoesNotSupportGettingVersionForDatabase", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportIsNotificationRunning => ResourceManager.GetString("E_NotificationManagerDoesNotSupportIsNotificationRunning", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportResettingTheNotificationInHistoryProvider => ResourceManager.GetString("E_NotificationManagerDoesNotSupportResettingTheNotificationInHistoryProvider", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportRestartingHistoryProvider => ResourceManager.GetString("E_NotificationManagerDoesNotSupportRestartingHistoryProvider", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportSendStatuses => ResourceManager.GetString("E_NotificationManagerDoesNotSupportSendStatuses", resourceCulture);

	public static string E_NotificationManagerDoesNotSupportTestingDeliveryFormats => ResourceManager.GetString("E_NotificationManagerDoesNotSupportTestingDeliveryFormats", resourceCulture);

	public static string E_NotificationSearch => ResourceManager.GetString("E_NotificationSearch", resourceCulture);

	public static string E_NotificationSearchArgument => ResourceManager.GetString("E_NotificationSearchArgument", resourceCulture);

	public static string E_NoUNCPathFileLink => ResourceManager.GetString("E_NoUNCPathFileLink", resourceCulture);

	public static string E_PISystemError => ResourceManager.GetString("E_PISystemError", resourceCulture);

	public static string E_PISystemUser => ResourceManager.GetString("E_PISystemUser", resourceCulture);

	public static string E_PopulatingExcelFormulaArray => ResourceManager.GetString("E_PopulatingExcelFormulaArray", resourceCulture);

	public static string E_Recalculate => ResourceManager.GetString("E_Recalculate", resourceCulture);

	public static string E_RetrievingHistory => ResourceManager.GetString("E_RetrievingHistory", resourceCulture);

	public static string E_ServiceStartedButNotRunning => ResourceManager.GetString("E_ServiceStartedButNotRunning", resourceCulture);

	public static string E_ShowingProperties => ResourceManager.GetString("E_ShowingProperties", resourceCulture);

	public static string E_TargetAndError => ResourceManager.GetString("E_TargetAndError", resourceCulture);

	public static string E_UnableToAccessConfiguration => ResourceManager.GetString("E_UnableToAccessConfiguration", resourceCulture);

	public static string E_UnableToEvaluatePE => ResourceManager.GetString("E_UnableToEvaluatePE", resourceCulture);

	public static string E_UnabletoStartNotification => ResourceManager.GetString("E_UnabletoStartNotification", resourceCulture);

	public static string E_UpdatingContactEvent => ResourceManager.GetString("E_UpdatingContactEvent", resourceCulture);

	public static string E_UpdatingInstanceEvent => ResourceManager.GetString("E_UpdatingInstanceEvent", resourceCulture);

	public static string E_URLParameterIncorrect => ResourceManager.GetString("E_URLParameterIncorrect", resourceCulture);

	public static string E_WhenLoadingNotifications => ResourceManager.GetString("E_WhenLoadingNotifications", resourceCulture);

	public static string E_WhenRefreshingContactList => ResourceManager.GetString("E_WhenRefreshingContactList", resourceCulture);

	public static string EN_AckAutoNotification => ResourceManager.GetString("EN_AckAutoNotification", resourceCulture);

	public static string EN_AckAutoSubscription => ResourceManager.GetString("EN_AckAutoSubscription", resourceCulture);

	public static string EN_AckManualNotification => ResourceManager.GetString("EN_AckManualNotification", resourceCulture);

	public static string EN_AckManualNotificationWithComment => ResourceManager.GetString("EN_AckManualNotificationWithComment", resourceCulture);

	public static string EN_AckManualSubscription => ResourceManager.GetString("EN_AckManualSubscription", resourceCulture);

	public static string EN_AckManualSubscriptionWithComment => ResourceManager.GetString("EN_AckManualSubscriptionWithComment", resourceCulture);

	public static string EN_Acknowledged => ResourceManager.GetString("EN_Acknowledged", resourceCulture);

	public static string EN_AcknowledgedAuto => ResourceManager.GetString("EN_AcknowledgedAuto", resourceCulture);

	public static string EN_AnyChange => ResourceManager.GetString("EN_AnyChange", resourceCulture);

	public static string EN_Commented => ResourceManager.GetString("EN_Commented", resourceCulture);

	public static string EN_EnteredNotificationState => ResourceManager.GetString("EN_EnteredNotificationState", resourceCulture);

	public static string EN_EqualTo => ResourceManager.GetString("EN_EqualTo", resourceCulture);

	public static string EN_Escalated => ResourceManager.GetString("EN_Escalated", resourceCulture);

	public static string EN_In => ResourceManager.GetString("EN_In", resourceCulture);

	public static string EN_In_Range => ResourceManager.GetString("EN_In_Range", resourceCulture);

	public static string EN_Includes => ResourceManager.GetString("EN_Includes", resourceCulture);

	public static string EN_IsBad => ResourceManager.GetString("EN_IsBad", resourceCulture);

	public static string EN_IsGood => ResourceManager.GetString("EN_IsGood", resourceCulture);

	public static string EN_IsUnAcknowledged => ResourceManager.GetString("EN_IsUnAcknowledged", resourceCulture);

	public static string EN_LargerThan => ResourceManager.GetString("EN_LargerThan", resourceCulture);

	public static string EN_LargerThanOrEqualTo => ResourceManager.GetString("EN_LargerThanOrEqualTo", resourceCulture);

	public static string EN_LessThan => ResourceManager.GetString("EN_LessThan", resourceCulture);

	public static string EN_LessThanOrEqualTo => ResourceManager.GetString("EN_LessThanOrEqualTo", resourceCulture);

	public static string EN_NewTriggerEvent => ResourceManager.GetString("EN_NewTriggerEvent", resourceCulture);

	public static string EN_NotEqualTo => ResourceManager.GetString("EN_NotEqualTo", resourceCulture);

	public static string EN_NotificationInstanceEndedNew => ResourceManager.GetString("EN_NotificationInstanceEndedNew", resourceCulture);

	public static string EN_NotIn => ResourceManager.GetString("EN_NotIn", resourceCulture);

	public static string EN_OutOfNotificationState => ResourceManager.GetString("EN_OutOfNotificationState", resourceCulture);

	public static string EN_RateBothGT => ResourceManager.GetString("EN_RateBothGT", resourceCulture);

	public static string EN_RateBothLT => ResourceManager.GetString("EN_RateBothLT", resourceCulture);

	public static string EN_RateDownGT => ResourceManager.GetString("EN_RateDownGT", resourceCulture);

	public static string EN_RateUpGT => ResourceManager.GetString("EN_RateUpGT", resourceCulture);

	public static string EN_Resent => ResourceManager.GetString("EN_Resent", resourceCulture);

	public static string EN_Sent => ResourceManager.GetString("EN_Sent", resourceCulture);

	public static string EN_StepBothGT => ResourceManager.GetString("EN_StepBothGT", resourceCulture);

	public static string EN_StepBothLT => ResourceManager.GetString("EN_StepBothLT", resourceCulture);

	public static string EN_StepDownGT => ResourceManager.GetString("EN_StepDownGT", resourceCulture);

	public static string EN_StepUpGT => ResourceManager.GetString("EN_StepUpGT", resourceCulture);

	public static string EN_Unknown => ResourceManager.GetString("EN_Unknown", resourceCulture);

	public static string EP_ConnectingtoPISystem => ResourceManager.GetString("EP_ConnectingtoPISystem", resourceCulture);

	public static string EP_ContactPropertyDoesNotExist => ResourceManager.GetString("EP_ContactPropertyDoesNotExist", resourceCulture);

	public static string EP_CouldNotCreate => ResourceManager.GetString("EP_CouldNotCreate", resourceCulture);

	public static string EP_CouldNotDelete => ResourceManager.GetString("EP_CouldNotDelete", resourceCulture);

	public static string EP_CouldNotSave => ResourceManager.GetString("EP_CouldNotSave", resourceCulture);

	public static string EP_IncorrectAnalysisRuleType => ResourceManager.GetString("EP_IncorrectAnalysisRuleType", resourceCulture);

	public static string EP_InvalidOutputCell => ResourceManager.GetString("EP_InvalidOutputCell", resourceCulture);

	public static string EP_InvalidPISystem => ResourceManager.GetString("EP_InvalidPISystem", resourceCulture);

	public static string EP_InvalidPISystemNewLine => ResourceManager.GetString("EP_InvalidPISystemNewLine", resourceCulture);

	public static string EP_InvalidTime => ResourceManager.GetString("EP_InvalidTime", resourceCulture);

	public static string EP_LoadingDependentAssembly => ResourceManager.GetString("EP_LoadingDependentAssembly", resourceCulture);

	public static string EP_ParsingEndTime => ResourceManager.GetString("EP_ParsingEndTime", resourceCulture);

	public static string EP_ParsingStartTime => ResourceManager.GetString("EP_ParsingStartTime", resourceCulture);

	public static string EP_ParsingTimeFrame => ResourceManager.GetString("EP_ParsingTimeFrame", resourceCulture);

	public static string EP_PISystemName => ResourceManager.GetString("EP_PISystemName", resourceCulture);

	public static string EP_PopulatingExcelFormulaArray => ResourceManager.GetString("EP_PopulatingExcelFormulaArray", resourceCulture);

	public static string EP_RetrievingCurrentAFUser => ResourceManager.GetString("EP_RetrievingCurrentAFUser", resourceCulture);

	public static string EP_SearchingNotifications => ResourceManager.GetString("EP_SearchingNotifications", resourceCulture);

	public static string EP_UnableToParseEndTime => ResourceManager.GetString("EP_UnableToParseEndTime", resourceCulture);

	public static string EP_UnableToParseStartTime => ResourceManager.GetString("EP_UnableToParseStartTime", resourceCulture);

	#region n
	public static String N_Acknowledge => ResourceManager.GetString("N_Acknowledge", resourceCulture);

	public static String N_Acknowledged => ResourceManager.GetString("N_Acknowledged", resourceCulture);

	public static String N_AcknowledgeInstance => ResourceManager.GetString("N_AcknowledgeInstance", resourceCulture);

	public static String N_AcknowledgementWebPage => ResourceManager.GetString("N_AcknowledgementWebPage", resourceCulture);

	public static String N_AcknowledgeSubscription => ResourceManager.GetString("N_AcknowledgeSubscription", resourceCulture);

	public static String N_AcknowledgeWithComment => ResourceManager.GetString("N_AcknowledgeWithComment", resourceCulture);

	public static String N_AcknowledgmentCanceled => ResourceManager.GetString("N_AcknowledgmentCanceled", resourceCulture);

	public static String N_Action => ResourceManager.GetString("N_Action", resourceCulture);

	public static String N_Active => ResourceManager.GetString("N_Active", resourceCulture);

	public static String N_ActiveDirectoryProperties => ResourceManager.GetString("N_ActiveDirectoryProperties", resourceCulture);

	public static String N_Add => ResourceManager.GetString("N_Add", resourceCulture);

	public static String N_AddAComment => ResourceManager.GetString("N_AddAComment", resourceCulture);

	public static String N_AddComment => ResourceManager.GetString("N_AddComment", resourceCulture);

	public static String N_AddContactTooltip => ResourceManager.GetString("N_AddContactTooltip", resourceCulture);

	public static String N_AddFile => ResourceManager.GetString("N_AddFile", resourceCulture);

	public static String N_AddFilePath => ResourceManager.GetString("N_AddFilePath", resourceCulture);

	public static String N_AddFileToServer => ResourceManager.GetString("N_AddFileToServer", resourceCulture);

	public static String N_AdditonalContentMessage => ResourceManager.GetString("N_AdditonalContentMessage", resourceCulture);

	public static String N_AddNew => ResourceManager.GetString("N_AddNew", resourceCulture);

	public static String N_AddParameterAndValue => ResourceManager.GetString("N_AddParameterAndValue", resourceCulture);

	public static String N_Addresses => ResourceManager.GetString("N_Addresses", resourceCulture);

	public static String N_AddValue => ResourceManager.GetString("N_AddValue", resourceCulture);

	public static String N_AdvancedOptions => ResourceManager.GetString("N_AdvancedOptions", resourceCulture);

	public static String N_AFContact => ResourceManager.GetString("N_AFContact", resourceCulture);

	public static String N_AFContactNodeTextFormat => ResourceManager.GetString("N_AFContactNodeTextFormat", resourceCulture);

	public static String N_AFContacts => ResourceManager.GetString("N_AFContacts", resourceCulture);

	public static String N_AFContactsNewSearch => ResourceManager.GetString("N_AFContactsNewSearch", resourceCulture);

	public static String N_AlarmPtSourceSelect => ResourceManager.GetString("N_AlarmPtSourceSelect", resourceCulture);

	public static String N_AlarmState => ResourceManager.GetString("N_AlarmState", resourceCulture);

	public static String N_AlarmStateMappingDirections => ResourceManager.GetString("N_AlarmStateMappingDirections", resourceCulture);

	public static String N_All => ResourceManager.GetString("N_All", resourceCulture);

	public static String N_AllFiles => ResourceManager.GetString("N_AllFiles", resourceCulture);

	public static String N_AllowFromToBeSet => ResourceManager.GetString("N_AllowFromToBeSet", resourceCulture);

	public static String N_AllowFromToBeSetTooltip => ResourceManager.GetString("N_AllowFromToBeSetTooltip", resourceCulture);

	public static String N_AmpNotificationSearchDots => ResourceManager.GetString("N_AmpNotificationSearchDots", resourceCulture);

	public static String N_Analysis => ResourceManager.GetString("N_Analysis", resourceCulture);

	public static String N_AnalysisTimeRuleNotConfigured => ResourceManager.GetString("N_AnalysisTimeRuleNotConfigured", resourceCulture);

	public static String N_AndConditions => ResourceManager.GetString("N_AndConditions", resourceCulture);

	public static String N_Apply => ResourceManager.GetString("N_Apply", resourceCulture);

	public static String N_ApplyChanges => ResourceManager.GetString("N_ApplyChanges", resourceCulture);

	public static String N_ApplyMenu => ResourceManager.GetString("N_ApplyMenu", resourceCulture);

	public static String N_ApplyTo => ResourceManager.GetString("N_ApplyTo", resourceCulture);

	public static String N_ApplyToCategory => ResourceManager.GetString("N_ApplyToCategory", resourceCulture);

	public static String N_ApplyToElementTemplate => ResourceManager.GetString("N_ApplyToElementTemplate", resourceCulture);

	public static String N_ApplyToHeader => ResourceManager.GetString("N_ApplyToHeader", resourceCulture);

	public static String N_ApplyToInstructions => ResourceManager.GetString("N_ApplyToInstructions", resourceCulture);

	public static String N_ApplyToTooltip => ResourceManager.GetString("N_ApplyToTooltip", resourceCulture);

	public static String N_AssignContact => ResourceManager.GetString("N_AssignContact", resourceCulture);

	public static String N_AssignedDatabases => ResourceManager.GetString("N_AssignedDatabases", resourceCulture);

	public static String N_Attribute => ResourceManager.GetString("N_Attribute", resourceCulture);

	public static String N_AttributeDescription => ResourceManager.GetString("N_AttributeDescription", resourceCulture);

	public static String N_AttributeDialogText => ResourceManager.GetString("N_AttributeDialogText", resourceCulture);

	public static String N_AttributeFullPath => ResourceManager.GetString("N_AttributeFullPath", resourceCulture);

	public static String N_AttributeName => ResourceManager.GetString("N_AttributeName", resourceCulture);

	public static String N_AttributePath => ResourceManager.GetString("N_AttributePath", resourceCulture);

	public static String N_Auto => ResourceManager.GetString("N_Auto", resourceCulture);

	public static String N_Available => ResourceManager.GetString("N_Available", resourceCulture);

	public static String N_AvailableColumns => ResourceManager.GetString("N_AvailableColumns", resourceCulture);

	public static String N_Backup => ResourceManager.GetString("N_Backup", resourceCulture);

	public static String N_BackupFailBackTime => ResourceManager.GetString("N_BackupFailBackTime", resourceCulture);

	public static String N_BackupFailBackTimeTooltip => ResourceManager.GetString("N_BackupFailBackTimeTooltip", resourceCulture);

	public static String N_BackupSMTServer => ResourceManager.GetString("N_BackupSMTServer", resourceCulture);

	public static String N_BackupSMTServerTooltip => ResourceManager.GetString("N_BackupSMTServerTooltip", resourceCulture);

	public static String N_BuildingElements => ResourceManager.GetString("N_BuildingElements", resourceCulture);

	public static String N_BusinessPhoneLabel => ResourceManager.GetString("N_BusinessPhoneLabel", resourceCulture);

	public static String N_Cancel => ResourceManager.GetString("N_Cancel", resourceCulture);

	public static String N_Categories => ResourceManager.GetString("N_Categories", resourceCulture);

	public static String N_CategoryTooltip => ResourceManager.GetString("N_CategoryTooltip", resourceCulture);

	public static String N_ChangeOnly => ResourceManager.GetString("N_ChangeOnly", resourceCulture);

	public static String N_ChangeOnlyTooltip => ResourceManager.GetString("N_ChangeOnlyTooltip", resourceCulture);

	public static String N_ChangeTimeRule => ResourceManager.GetString("N_ChangeTimeRule", resourceCulture);

	public static String N_CheckIn => ResourceManager.GetString("N_CheckIn", resourceCulture);

	public static String N_CheckInMenu => ResourceManager.GetString("N_CheckInMenu", resourceCulture);

	public static String N_ChooseANotificationBelowHelp => ResourceManager.GetString("N_ChooseANotificationBelowHelp", resourceCulture);

	public static String N_ChooseInputAttribute => ResourceManager.GetString("N_ChooseInputAttribute", resourceCulture);

	public static String N_ChoosePriorityTooltip => ResourceManager.GetString("N_ChoosePriorityTooltip", resourceCulture);

	public static String N_ChooseStateTooltip => ResourceManager.GetString("N_ChooseStateTooltip", resourceCulture);

	public static String N_CircularReferenceNotAllowed => ResourceManager.GetString("N_CircularReferenceNotAllowed", resourceCulture);

	public static String N_Clear => ResourceManager.GetString("N_Clear", resourceCulture);

	public static String N_ClickForDetails => ResourceManager.GetString("N_ClickForDetails", resourceCulture);

	public static String N_Close => ResourceManager.GetString("N_Close", resourceCulture);

	public static String N_Code => ResourceManager.GetString("N_Code", resourceCulture);

	public static String N_CollapseAll => ResourceManager.GetString("N_CollapseAll", resourceCulture);

	public static String N_ColumnOrder => ResourceManager.GetString("N_ColumnOrder", resourceCulture);

	public static String N_Columns => ResourceManager.GetString("N_Columns", resourceCulture);

	public static String N_Comment => ResourceManager.GetString("N_Comment", resourceCulture);

	public static String N_Comparer => ResourceManager.GetString("N_Comparer", resourceCulture);

	public static String N_CompareTo => ResourceManager.GetString("N_CompareTo", resourceCulture);

	public static String N_Comparison => ResourceManager.GetString("N_Comparison", resourceCulture);

	public static String N_ComparisonOperator => ResourceManager.GetString("N_ComparisonOperator", resourceCulture);

	public static String N_Condition => ResourceManager.GetString("N_Condition", resourceCulture);

	public static String N_ConditionState => ResourceManager.GetString("N_ConditionState", resourceCulture);

	public static String N_ConfigString => ResourceManager.GetString("N_ConfigString", resourceCulture);

	public static String N_Configuration => ResourceManager.GetString("N_Configuration", resourceCulture);

	public static String N_ConfigureADTooltip => ResourceManager.GetString("N_ConfigureADTooltip", resourceCulture);

	public static String N_ConfiguredDatabases => ResourceManager.GetString("N_ConfiguredDatabases", resourceCulture);

	public static String N_Contact => ResourceManager.GetString("N_Contact", resourceCulture);

	public static String N_ContactEventColumns => ResourceManager.GetString("N_ContactEventColumns", resourceCulture);

	public static String N_ContactEventTime => ResourceManager.GetString("N_ContactEventTime", resourceCulture);

	public static String N_ContactID => ResourceManager.GetString("N_ContactID", resourceCulture);

	public static String N_ContactMethod => ResourceManager.GetString("N_ContactMethod", resourceCulture);

	public static String N_ContactNotConfigured => ResourceManager.GetString("N_ContactNotConfigured", resourceCulture);

	public static String N_ContactOptions => ResourceManager.GetString("N_ContactOptions", resourceCulture);

	public static String N_ContactOptionsLabel => ResourceManager.GetString("N_ContactOptionsLabel", resourceCulture);

	public static string N_ContactPaletteTip => ResourceManager.GetString("N_ContactPaletteTip", resourceCulture);

	public static String N_Contacts => ResourceManager.GetString("N_Contacts", resourceCulture);

	public static String N_ContactsLabel => ResourceManager.GetString("N_ContactsLabel", resourceCulture);

	public static String N_ContactType => ResourceManager.GetString("N_ContactType", resourceCulture);

	public static String N_Content => ResourceManager.GetString("N_Content", resourceCulture);

	public static String N_ContentAlreadyExists => ResourceManager.GetString("N_ContentAlreadyExists", resourceCulture);

	public static String N_ContentBaseContentName => ResourceManager.GetString("N_ContentBaseContentName", resourceCulture);

	public static String N_ContentCategoryAnalysisInput => ResourceManager.GetString("N_ContentCategoryAnalysisInput", resourceCulture);

	public static String N_ContentCategoryAttribute => ResourceManager.GetString("N_ContentCategoryAttribute", resourceCulture);

	public static String N_ContentCategoryBaseContent => ResourceManager.GetString("N_ContentCategoryBaseContent", resourceCulture);

	public static String N_ContentCategoryConstant => ResourceManager.GetString("N_ContentCategoryConstant", resourceCulture);

	public static String N_ContentCategoryFile => ResourceManager.GetString("N_ContentCategoryFile", resourceCulture);

	public static String N_ContentCategoryLink => ResourceManager.GetString("N_ContentCategoryLink", resourceCulture);

	public static String N_ContentCategoryOther => ResourceManager.GetString("N_ContentCategoryOther", resourceCulture);

	public static String N_ContentCategoryWebService => ResourceManager.GetString("N_ContentCategoryWebService", resourceCulture);

	public static String N_Contents => ResourceManager.GetString("N_Contents", resourceCulture);

	public static String N_ContentSummary => ResourceManager.GetString("N_ContentSummary", resourceCulture);

	public static String N_ContentSummaryTooltip => ResourceManager.GetString("N_ContentSummaryTooltip", resourceCulture);

	public static String N_CreateDCEndpointTip => ResourceManager.GetString("N_CreateDCEndpointTip", resourceCulture);

	public static String N_CreateNewContactTip => ResourceManager.GetString("N_CreateNewContactTip", resourceCulture);

	public static String N_CreatingContact => ResourceManager.GetString("N_CreatingContact", resourceCulture);

	public static String N_CreatingNewNotification => ResourceManager.GetString("N_CreatingNewNotification", resourceCulture);

	public static String N_Creator => ResourceManager.GetString("N_Creator", resourceCulture);

	public static String N_CurrentUser => ResourceManager.GetString("N_CurrentUser", resourceCulture);

	public static String N_Custom => ResourceManager.GetString("N_Custom", resourceCulture);

	public static String N_CustomEmailTooltip => ResourceManager.GetString("N_CustomEmailTooltip", resourceCulture);

	public static String N_DA_TooltipStatus => ResourceManager.GetString("N_DA_TooltipStatus", resourceCulture);

	public static String N_DAAboutMenu => ResourceManager.GetString("N_DAAboutMenu", resourceCulture);

	public static String N_DAAlertLifespanTooltip => ResourceManager.GetString("N_DAAlertLifespanTooltip", resourceCulture);

	public static String N_DACouldNotConnect => ResourceManager.GetString("N_DACouldNotConnect", resourceCulture);

	public static String N_DAEnableDesktopAlerts => ResourceManager.GetString("N_DAEnableDesktopAlerts", resourceCulture);

	public static String N_DAEnableDesktopAlertsTooltip => ResourceManager.GetString("N_DAEnableDesktopAlertsTooltip", resourceCulture);

	public static String N_DAEnableSounds => ResourceManager.GetString("N_DAEnableSounds", resourceCulture);

	public static String N_DAEnableSoundsTooltip => ResourceManager.GetString("N_DAEnableSoundsTooltip", resourceCulture);

	public static String N_DAExitMenu => ResourceManager.GetString("N_DAExitMenu", resourceCulture);

	public static String N_DAHowLongLable => ResourceManager.GetString("N_DAHowLongLable", resourceCulture);

	public static String N_DALaunchMyPI => ResourceManager.GetString("N_DALaunchMyPI", resourceCulture);

	public static String N_DAPlaySound => ResourceManager.GetString("N_DAPlaySound", resourceCulture);

	public static String N_DAPreferencesMenu => ResourceManager.GetString("N_DAPreferencesMenu", resourceCulture);

	public static String N_DAPreviewButton => ResourceManager.GetString("N_DAPreviewButton", resourceCulture);

	public static String N_DAPreviewButtonTooltip => ResourceManager.GetString("N_DAPreviewButtonTooltip", resourceCulture);

	public static String N_DARepeatDelay => ResourceManager.GetString("N_DARepeatDelay", resourceCulture);

	public static String N_DARepeatDelayTooltip => ResourceManager.GetString("N_DARepeatDelayTooltip", resourceCulture);

	public static String N_DASeconds => ResourceManager.GetString("N_DASeconds", resourceCulture);

	public static String N_DASettingsNewNewTriggerEvent => ResourceManager.GetString("N_DASettingsNewNewTriggerEvent", resourceCulture);

	public static String N_DASettingsNewNotification => ResourceManager.GetString("N_DASettingsNewNotification", resourceCulture);

	public static String N_DASettingsNotificationEnded => ResourceManager.GetString("N_DASettingsNotificationEnded", resourceCulture);

	public static String N_DASettingsNotificationEndedNew => ResourceManager.GetString("N_DASettingsNotificationEndedNew", resourceCulture);

	public static String N_DASettingsNotificationEvents => ResourceManager.GetString("N_DASettingsNotificationEvents", resourceCulture);

	public static String N_DASlideAlertsCheckbox => ResourceManager.GetString("N_DASlideAlertsCheckbox", resourceCulture);

	public static String N_DASlideAlertsCheckboxTooltip => ResourceManager.GetString("N_DASlideAlertsCheckboxTooltip", resourceCulture);

	public static String N_DASoundFileNotFound => ResourceManager.GetString("N_DASoundFileNotFound", resourceCulture);

	public static String N_DASoundFiles => ResourceManager.GetString("N_DASoundFiles", resourceCulture);

	public static String N_DASoundsBrowse => ResourceManager.GetString("N_DASoundsBrowse", resourceCulture);

	public static String N_DASoundsBrowseTooltip => ResourceManager.GetString("N_DASoundsBrowseTooltip", resourceCulture);

	public static String N_DASoundsNotificationEvents => ResourceManager.GetString("N_DASoundsNotificationEvents", resourceCulture);

	public static String N_DASoundsPreviewTooltip => ResourceManager.GetString("N_DASoundsPreviewTooltip", resourceCulture);

	public static String N_Data => ResourceManager.GetString("N_Data", resourceCulture);

	public static String N_DatabaseDescription => ResourceManager.GetString("N_DatabaseDescription", resourceCulture);

	public static String N_DatabaseID => ResourceManager.GetString("N_DatabaseID", resourceCulture);

	public static String N_DatabaseName => ResourceManager.GetString("N_DatabaseName", resourceCulture);

	public static String N_DatabaseSelect => ResourceManager.GetString("N_DatabaseSelect", resourceCulture);

	public static String N_DAThisManyTimes => ResourceManager.GetString("N_DAThisManyTimes", resourceCulture);

	public static String N_DAThisManyTimesTooltip => ResourceManager.GetString("N_DAThisManyTimesTooltip", resourceCulture);

	public static String N_DATipStringConnections => ResourceManager.GetString("N_DATipStringConnections", resourceCulture);

	public static String N_DATipStringGeneral => ResourceManager.GetString("N_DATipStringGeneral", resourceCulture);

	public static String N_DATipStringSound => ResourceManager.GetString("N_DATipStringSound", resourceCulture);

	public static String N_DAUntilAcknowledgment => ResourceManager.GetString("N_DAUntilAcknowledgment", resourceCulture);

	public static String N_DAUntilAcknowledgmentTooltip => ResourceManager.GetString("N_DAUntilAcknowledgmentTooltip", resourceCulture);

	public static String N_Days => ResourceManager.GetString("N_Days", resourceCulture);

	public static String N_Deadband => ResourceManager.GetString("N_Deadband", resourceCulture);

	public static String N_DeadbandDescription => ResourceManager.GetString("N_DeadbandDescription", resourceCulture);

	public static String N_DebugFilters => ResourceManager.GetString("N_DebugFilters", resourceCulture);

	public static String N_DebugLevel => ResourceManager.GetString("N_DebugLevel", resourceCulture);

	public static String N_DefaultContactSecurity => ResourceManager.GetString("N_DefaultContactSecurity", resourceCulture);

	public static String N_DefaultNotificationSecurity => ResourceManager.GetString("N_DefaultNotificationSecurity", resourceCulture);

	public static String N_DefaultPriority => ResourceManager.GetString("N_DefaultPriority", resourceCulture);

	public static String N_DefaultPriorityTooltip => ResourceManager.GetString("N_DefaultPriorityTooltip", resourceCulture);

	public static String N_Delete => ResourceManager.GetString("N_Delete", resourceCulture);

	public static String N_DeleteContactsTooltip => ResourceManager.GetString("N_DeleteContactsTooltip", resourceCulture);

	public static String N_DeleteMenu => ResourceManager.GetString("N_DeleteMenu", resourceCulture);

	public static String N_DeletingContact => ResourceManager.GetString("N_DeletingContact", resourceCulture);

	public static String N_DeliveryChannelLabel => ResourceManager.GetString("N_DeliveryChannelLabel", resourceCulture);

	public static String N_DeliveryChannelNotSet => ResourceManager.GetString("N_DeliveryChannelNotSet", resourceCulture);

	public static String N_DeliveryType => ResourceManager.GetString("N_DeliveryType", resourceCulture);

	public static String N_Department => ResourceManager.GetString("N_Department", resourceCulture);

	public static String N_DepartmentLabel => ResourceManager.GetString("N_DepartmentLabel", resourceCulture);

	public static String N_Description => ResourceManager.GetString("N_Description", resourceCulture);

	public static String N_DescriptionLabel => ResourceManager.GetString("N_DescriptionLabel", resourceCulture);

	public static String N_DesktopAlertClickToConfigurePISystems => ResourceManager.GetString("N_DesktopAlertClickToConfigurePISystems", resourceCulture);

	public static String N_DesktopAlertConnectedMessageBody => ResourceManager.GetString("N_DesktopAlertConnectedMessageBody", resourceCulture);

	public static String N_DesktopAlertConnectedMessageTitle => ResourceManager.GetString("N_DesktopAlertConnectedMessageTitle", resourceCulture);

	public static String N_DesktopAlertConnectingTooltip => ResourceManager.GetString("N_DesktopAlertConnectingTooltip", resourceCulture);

	public static String N_DesktopAlertConnectionsTab => ResourceManager.GetString("N_DesktopAlertConnectionsTab", resourceCulture);

	public static String N_DesktopAlertGeneralTab => ResourceManager.GetString("N_DesktopAlertGeneralTab", resourceCulture);

	public static String N_DesktopAlertNoPISystems => ResourceManager.GetString("N_DesktopAlertNoPISystems", resourceCulture);

	public static String N_DesktopAlertSettingsFormText => ResourceManager.GetString("N_DesktopAlertSettingsFormText", resourceCulture);

	public static String N_DesktopAlertSoundTab => ResourceManager.GetString("N_DesktopAlertSoundTab", resourceCulture);

	public static String N_DestinationSystem => ResourceManager.GetString("N_DestinationSystem", resourceCulture);

	public static String N_Detail => ResourceManager.GetString("N_Detail", resourceCulture);

	public static String N_DisplayColumnHeaders => ResourceManager.GetString("N_DisplayColumnHeaders", resourceCulture);

	public static String N_DisplayContactEvents => ResourceManager.GetString("N_DisplayContactEvents", resourceCulture);

	public static String N_DisplayCount => ResourceManager.GetString("N_DisplayCount", resourceCulture);

	public static String N_DisplayFormat => ResourceManager.GetString("N_DisplayFormat", resourceCulture);

	public static String N_DisplayName => ResourceManager.GetString("N_DisplayName", resourceCulture);

	public static String N_DisplayNameTooltip => ResourceManager.GetString("N_DisplayNameTooltip", resourceCulture);

	public static String N_Duration => ResourceManager.GetString("N_Duration", resourceCulture);

	public static String N_Edit => ResourceManager.GetString("N_Edit", resourceCulture);

	public static String N_EditSecurityMenu => ResourceManager.GetString("N_EditSecurityMenu", resourceCulture);

	public static String N_EditStateGroups => ResourceManager.GetString("N_EditStateGroups", resourceCulture);

	public static String N_EditStates => ResourceManager.GetString("N_EditStates", resourceCulture);

	public static String N_ElementName => ResourceManager.GetString("N_ElementName", resourceCulture);

	public static String N_Email => ResourceManager.GetString("N_Email", resourceCulture);

	public static String N_EmailConfiguration => ResourceManager.GetString("N_EmailConfiguration", resourceCulture);

	public static String N_EmailLabel => ResourceManager.GetString("N_EmailLabel", resourceCulture);

	public static String N_Empty => ResourceManager.GetString("N_Empty", resourceCulture);

	public static String N_EndSnoozeManually => ResourceManager.GetString("N_EndSnoozeManually", resourceCulture);

	public static String N_EndTime => ResourceManager.GetString("N_EndTime", resourceCulture);

	public static String N_EnterParameterName => ResourceManager.GetString("N_EnterParameterName", resourceCulture);

	public static String N_EnterValue => ResourceManager.GetString("N_EnterValue", resourceCulture);

	public static String N_Error => ResourceManager.GetString("N_Error", resourceCulture);

	public static String N_ErrorDialog => ResourceManager.GetString("N_ErrorDialog", resourceCulture);

	public static String N_ErrorTooltip => ResourceManager.GetString("N_ErrorTooltip", resourceCulture);

	public static String N_EscalationContactUse => ResourceManager.GetString("N_EscalationContactUse", resourceCulture);

	public static String N_EscalationLevel => ResourceManager.GetString("N_EscalationLevel", resourceCulture);

	public static String N_EscalationPeriod => ResourceManager.GetString("N_EscalationPeriod", resourceCulture);

	public static String N_EscalationPeriodTooltip => ResourceManager.GetString("N_EscalationPeriodTooltip", resourceCulture);

	public static String N_Escalations => ResourceManager.GetString("N_Escalations", resourceCulture);

	public static String N_Evaluate => ResourceManager.GetString("N_Evaluate", resourceCulture);

	public static String N_EvaluatePE => ResourceManager.GetString("N_EvaluatePE", resourceCulture);

	public static String N_EventFrameDescription => ResourceManager.GetString("N_EventFrameDescription", resourceCulture);

	public static String N_EventFrameName => ResourceManager.GetString("N_EventFrameName", resourceCulture);

	public static String N_EventFramePath => ResourceManager.GetString("N_EventFramePath", resourceCulture);

	public static String N_ExpirationPeriod => ResourceManager.GetString("N_ExpirationPeriod", resourceCulture);

	public static String N_Export => ResourceManager.GetString("N_Export", resourceCulture);

	public static String N_Expression => ResourceManager.GetString("N_Expression", resourceCulture);

	public static String N_FailedToApplyChanges => ResourceManager.GetString("N_FailedToApplyChanges", resourceCulture);

	public static String N_FaxLabel => ResourceManager.GetString("N_FaxLabel", resourceCulture);

	public static String N_FileLink => ResourceManager.GetString("N_FileLink", resourceCulture);

	public static String N_FileMenu => ResourceManager.GetString("N_FileMenu", resourceCulture);

	public static String N_FindContact => ResourceManager.GetString("N_FindContact", resourceCulture);

	public static string N_FindMatchTip => ResourceManager.GetString("N_FindMatchTip", resourceCulture);

	public static String N_Finished => ResourceManager.GetString("N_Finished", resourceCulture);

	public static String N_FirstInLastOut => ResourceManager.GetString("N_FirstInLastOut", resourceCulture);

	public static String N_ForceContactMatch => ResourceManager.GetString("N_ForceContactMatch", resourceCulture);

	public static String N_ForceMatchTip => ResourceManager.GetString("N_ForceMatchTip", resourceCulture);

	public static String N_FormattingCells => ResourceManager.GetString("N_FormattingCells", resourceCulture);

	public static String N_FromEmail => ResourceManager.GetString("N_FromEmail", resourceCulture);

	public static String N_FromEmailTooltip => ResourceManager.GetString("N_FromEmailTooltip", resourceCulture);

	public static String N_FutureEndTimeNeeded => ResourceManager.GetString("N_FutureEndTimeNeeded", resourceCulture);

	public static String N_Global => ResourceManager.GetString("N_Global", resourceCulture);

	public static string N_GlobalConfgTip => ResourceManager.GetString("N_GlobalConfgTip", resourceCulture);

	public static string N_GlobalConfiguration => ResourceManager.GetString("N_GlobalConfiguration", resourceCulture);

	public static string N_GlobalConfigurationToolTip => ResourceManager.GetString("N_GlobalConfigurationToolTip", resourceCulture);

	public static String N_GlobalDefaultSettings => ResourceManager.GetString("N_GlobalDefaultSettings", resourceCulture);

	public static String N_GlobalEmailTooltip => ResourceManager.GetString("N_GlobalEmailTooltip", resourceCulture);

	public static String N_Go => ResourceManager.GetString("N_Go", resourceCulture);

	public static String N_GreenwichMeanTime => ResourceManager.GetString("N_GreenwichMeanTime", resourceCulture);

	public static String N_Group => ResourceManager.GetString("N_Group", resourceCulture);

	public static String N_GroupByCategory => ResourceManager.GetString("N_GroupByCategory", resourceCulture);

	public static String N_GroupByCategoryTooltip => ResourceManager.GetString("N_GroupByCategoryTooltip", resourceCulture);

	public static String N_GroupByNoneTooltip => ResourceManager.GetString("N_GroupByNoneTooltip", resourceCulture);

	public static String N_GroupByNotification => ResourceManager.GetString("N_GroupByNotification", resourceCulture);

	public static String N_GroupByStatusTooltip => ResourceManager.GetString("N_GroupByStatusTooltip", resourceCulture);

	public static String N_GroupByTooltip => ResourceManager.GetString("N_GroupByTooltip", resourceCulture);

	public static String N_GroupContactUse => ResourceManager.GetString("N_GroupContactUse", resourceCulture);

	public static String N_Groups => ResourceManager.GetString("N_Groups", resourceCulture);

	public static String N_History => ResourceManager.GetString("N_History", resourceCulture);

	public static String N_HomePhoneLabel => ResourceManager.GetString("N_HomePhoneLabel", resourceCulture);

	public static String N_Hours => ResourceManager.GetString("N_Hours", resourceCulture);

	public static String N_ImAddressLabel => ResourceManager.GetString("N_ImAddressLabel", resourceCulture);

	public static String N_Import => ResourceManager.GetString("N_Import", resourceCulture);

	public static String N_Importance => ResourceManager.GetString("N_Importance", resourceCulture);

	public static String N_ImportanceEmailTooltip => ResourceManager.GetString("N_ImportanceEmailTooltip", resourceCulture);

	public static String N_Inactive => ResourceManager.GetString("N_Inactive", resourceCulture);

	public static String N_InactiveTooltip => ResourceManager.GetString("N_InactiveTooltip", resourceCulture);

	public static String N_IncludedContent => ResourceManager.GetString("N_IncludedContent", resourceCulture);

	public static String N_IncludedContentLabel => ResourceManager.GetString("N_IncludedContentLabel", resourceCulture);

	public static String N_IncludeStandardContent => ResourceManager.GetString("N_IncludeStandardContent", resourceCulture);

	public static String N_IncludeTriggerInput => ResourceManager.GetString("N_IncludeTriggerInput", resourceCulture);

	public static String N_IndentContacts => ResourceManager.GetString("N_IndentContacts", resourceCulture);

	public static String N_IndividualContactUse => ResourceManager.GetString("N_IndividualContactUse", resourceCulture);

	public static String N_Individuals => ResourceManager.GetString("N_Individuals", resourceCulture);

	public static String N_Information => ResourceManager.GetString("N_Information", resourceCulture);

	public static String N_Input => ResourceManager.GetString("N_Input", resourceCulture);

	public static String N_InputAttribute => ResourceManager.GetString("N_InputAttribute", resourceCulture);

	public static String N_InputAttributes => ResourceManager.GetString("N_InputAttributes", resourceCulture);

	public static String N_InstanceAlreadyAcknowledged => ResourceManager.GetString("N_InstanceAlreadyAcknowledged", resourceCulture);

	public static String N_InstanceAlreadyAcknowledgedCommentLogged => ResourceManager.GetString("N_InstanceAlreadyAcknowledgedCommentLogged", resourceCulture);

	public static String N_InstanceLevelView => ResourceManager.GetString("N_InstanceLevelView", resourceCulture);

	public static String N_InstantProcessbookDisplay => ResourceManager.GetString("N_InstantProcessbookDisplay", resourceCulture);

	public static String N_InstantRtWebPartsTrend => ResourceManager.GetString("N_InstantRtWebPartsTrend", resourceCulture);

	public static String N_InvalidEndSnoozeTime => ResourceManager.GetString("N_InvalidEndSnoozeTime", resourceCulture);

	public static String N_IPPhoneLabel => ResourceManager.GetString("N_IPPhoneLabel", resourceCulture);

	public static String N_LastInLastOut => ResourceManager.GetString("N_LastInLastOut", resourceCulture);

	public static String N_Link => ResourceManager.GetString("N_Link", resourceCulture);

	public static String N_LinkAddress => ResourceManager.GetString("N_LinkAddress", resourceCulture);

	public static String N_LinkAddressTooltip => ResourceManager.GetString("N_LinkAddressTooltip", resourceCulture);

	public static String N_Location => ResourceManager.GetString("N_Location", resourceCulture);

	public static String N_ManagerLabel => ResourceManager.GetString("N_ManagerLabel", resourceCulture);

	public static String N_MappedState => ResourceManager.GetString("N_MappedState", resourceCulture);

	public static String N_MappingContacts => ResourceManager.GetString("N_MappingContacts", resourceCulture);

	public static String N_MappingStates => ResourceManager.GetString("N_MappingStates", resourceCulture);

	public static String N_MaximumRetries => ResourceManager.GetString("N_MaximumRetries", resourceCulture);

	public static String N_MaximumRetriesTooltip => ResourceManager.GetString("N_MaximumRetriesTooltip", resourceCulture);

	public static String N_Migrate => ResourceManager.GetString("N_Migrate", resourceCulture);

	public static String N_MigrateAnother => ResourceManager.GetString("N_MigrateAnother", resourceCulture);

	public static String N_MigrateSelection => ResourceManager.GetString("N_MigrateSelection", resourceCulture);

	public static String N_MigratingAlarms => ResourceManager.GetString("N_MigratingAlarms", resourceCulture);

	public static String N_MigratingRules => ResourceManager.GetString("N_MigratingRules", resourceCulture);

	public static String N_MigratingSQCAlarms => ResourceManager.GetString("N_MigratingSQCAlarms", resourceCulture);

	public static String N_MigrationCanceled => ResourceManager.GetString("N_MigrationCanceled", resourceCulture);

	public static String N_MigrationComplete => ResourceManager.GetString("N_MigrationComplete", resourceCulture);

	public static String N_MigrationContactMappingInstructions => ResourceManager.GetString("N_MigrationContactMappingInstructions", resourceCulture);

	public static String N_MigrationInProgress => ResourceManager.GetString("N_MigrationInProgress", resourceCulture);

	public static String N_MigrationInstructions => ResourceManager.GetString("N_MigrationInstructions", resourceCulture);

	public static String N_MigrationMigratingInstructions => ResourceManager.GetString("N_MigrationMigratingInstructions", resourceCulture);

	public static String N_MigrationMoreMigratingInstructions => ResourceManager.GetString("N_MigrationMoreMigratingInstructions", resourceCulture);

	public static String N_MigrationStartingNotifications => ResourceManager.GetString("N_MigrationStartingNotifications", resourceCulture);

	public static String N_MigrationStateSelectionInstructions => ResourceManager.GetString("N_MigrationStateSelectionInstructions", resourceCulture);

	public static String N_MigrationWizard => ResourceManager.GetString("N_MigrationWizard", resourceCulture);

	public static String N_MinimumAcksLabel => ResourceManager.GetString("N_MinimumAcksLabel", resourceCulture);

	public static String N_MinimumAcksTooltip => ResourceManager.GetString("N_MinimumAcksTooltip", resourceCulture);

	public static String N_Minutes => ResourceManager.GetString("N_Minutes", resourceCulture);

	public static String N_MobilePhoneLabel => ResourceManager.GetString("N_MobilePhoneLabel", resourceCulture);

	public static String N_MoveDown => ResourceManager.GetString("N_MoveDown", resourceCulture);

	public static String N_MoveUp => ResourceManager.GetString("N_MoveUp", resourceCulture);

	public static String N_MyPIANOLabel => ResourceManager.GetString("N_MyPIANOLabel", resourceCulture);

	public static String N_MyPIViewer => ResourceManager.GetString("N_MyPIViewer", resourceCulture);

	public static String N_Name => ResourceManager.GetString("N_Name", resourceCulture);

	public static String N_NameLabel => ResourceManager.GetString("N_NameLabel", resourceCulture);

	public static String N_New => ResourceManager.GetString("N_New", resourceCulture);

	public static String N_NewContact => ResourceManager.GetString("N_NewContact", resourceCulture);

	public static String N_NewContactMenu => ResourceManager.GetString("N_NewContactMenu", resourceCulture);

	public static String N_NewDeliveryEndpoint => ResourceManager.GetString("N_NewDeliveryEndpoint", resourceCulture);

	public static String N_NewEscalationMenu => ResourceManager.GetString("N_NewEscalationMenu", resourceCulture);

	public static String N_NewEscalationName => ResourceManager.GetString("N_NewEscalationName", resourceCulture);

	public static String N_NewGroupMenu => ResourceManager.GetString("N_NewGroupMenu", resourceCulture);

	public static String N_NewGroupName => ResourceManager.GetString("N_NewGroupName", resourceCulture);

	public static String N_NewIndividualContactMenu => ResourceManager.GetString("N_NewIndividualContactMenu", resourceCulture);

	public static String N_NewIndividualName => ResourceManager.GetString("N_NewIndividualName", resourceCulture);

	public static String N_NewMenu => ResourceManager.GetString("N_NewMenu", resourceCulture);

	public static String N_NewNotificationTip => ResourceManager.GetString("N_NewNotificationTip", resourceCulture);

	public static String N_NewStateTooltip => ResourceManager.GetString("N_NewStateTooltip", resourceCulture);

	public static String N_Next => ResourceManager.GetString("N_Next", resourceCulture);

	public static String N_No => ResourceManager.GetString("N_No", resourceCulture);

	public static String N_NoActiveInstance => ResourceManager.GetString("N_NoActiveInstance", resourceCulture);

	public static String N_NoInstanceFound => ResourceManager.GetString("N_NoInstanceFound", resourceCulture);

	public static String N_None => ResourceManager.GetString("N_None", resourceCulture);

	public static String N_NoNotificationsFound => ResourceManager.GetString("N_NoNotificationsFound", resourceCulture);

	public static String N_NonRepetitionInterval => ResourceManager.GetString("N_NonRepetitionInterval", resourceCulture);

	public static String N_NonRepitionTooltip => ResourceManager.GetString("N_NonRepitionTooltip", resourceCulture);

	public static String N_NoReadDataAccess => ResourceManager.GetString("N_NoReadDataAccess", resourceCulture);

	public static String N_NoRightsToEditObject => ResourceManager.GetString("N_NoRightsToEditObject", resourceCulture);

	public static String N_NotApplicable => ResourceManager.GetString("N_NotApplicable", resourceCulture);

	public static String N_NoTemplatesConfigured => ResourceManager.GetString("N_NoTemplatesConfigured", resourceCulture);

	public static String N_Notification => ResourceManager.GetString("N_Notification", resourceCulture);

	public static String N_NotificationCount_ => ResourceManager.GetString("N_NotificationCount_", resourceCulture);

	public static String N_NotificationExpired => ResourceManager.GetString("N_NotificationExpired", resourceCulture);

	public static String N_NotificationExpiredWComment => ResourceManager.GetString("N_NotificationExpiredWComment", resourceCulture);

	public static String N_NotificationID => ResourceManager.GetString("N_NotificationID", resourceCulture);

	public static String N_NotificationInstanceColumns => ResourceManager.GetString("N_NotificationInstanceColumns", resourceCulture);

	public static String N_NotificationInstanceID => ResourceManager.GetString("N_NotificationInstanceID", resourceCulture);

	public static String N_NotificationLocationTooltip => ResourceManager.GetString("N_NotificationLocationTooltip", resourceCulture);

	public static String N_NotificationNotReady => ResourceManager.GetString("N_NotificationNotReady", resourceCulture);

	public static String N_NotificationNotRunning => ResourceManager.GetString("N_NotificationNotRunning", resourceCulture);

	public static String N_NotificationRuleDescription => ResourceManager.GetString("N_NotificationRuleDescription", resourceCulture);

	public static String N_NotificationRuleName => ResourceManager.GetString("N_NotificationRuleName", resourceCulture);

	public static String N_NotificationRulePath => ResourceManager.GetString("N_NotificationRulePath", resourceCulture);

	public static String N_NotificationRules => ResourceManager.GetString("N_NotificationRules", resourceCulture);

	public static String N_NotificationRuleSummary => ResourceManager.GetString("N_NotificationRuleSummary", resourceCulture);

	public static String N_NotificationSample => ResourceManager.GetString("N_NotificationSample", resourceCulture);

	public static String N_NotificationSearch => ResourceManager.GetString("N_NotificationSearch", resourceCulture);

	public static String N_NotificationSearchDots => ResourceManager.GetString("N_NotificationSearchDots", resourceCulture);

	public static String N_NotificationSettings => ResourceManager.GetString("N_NotificationSettings", resourceCulture);

	public static String N_NotificationSettingsMenu => ResourceManager.GetString("N_NotificationSettingsMenu", resourceCulture);

	public static String N_NotificationsInTheLast => ResourceManager.GetString("N_NotificationsInTheLast", resourceCulture);

	public static String N_NotificationStateGroupConfigTip => ResourceManager.GetString("N_NotificationStateGroupConfigTip", resourceCulture);

	public static String N_NotificationTimeRuleTooltip => ResourceManager.GetString("N_NotificationTimeRuleTooltip", resourceCulture);

	public static String N_NotifyOnClose => ResourceManager.GetString("N_NotifyOnClose", resourceCulture);

	public static String N_NotifyOnCloseTooltip => ResourceManager.GetString("N_NotifyOnCloseTooltip", resourceCulture);

	public static String N_NoTriggerInstruct => ResourceManager.GetString("N_NoTriggerInstruct", resourceCulture);

	public static String N_NotViewerGoTip => ResourceManager.GetString("N_NotViewerGoTip", resourceCulture);

	public static String N_NotViewerSearchSelectionTip => ResourceManager.GetString("N_NotViewerSearchSelectionTip", resourceCulture);

	public static String N_OK => ResourceManager.GetString("N_OK", resourceCulture);

	public static String N_OneDay => ResourceManager.GetString("N_OneDay", resourceCulture);

	public static String N_OneHour => ResourceManager.GetString("N_OneHour", resourceCulture);

	public static String N_OpenAll => ResourceManager.GetString("N_OpenAll", resourceCulture);

	public static String N_Operator => ResourceManager.GetString("N_Operator", resourceCulture);

	public static String N_OptionalAnalysisRule => ResourceManager.GetString("N_OptionalAnalysisRule", resourceCulture);

	public static String N_Options => ResourceManager.GetString("N_Options", resourceCulture);

	public static String N_OrConditions => ResourceManager.GetString("N_OrConditions", resourceCulture);

	public static String N_OrientResultsIn => ResourceManager.GetString("N_OrientResultsIn", resourceCulture);

	public static String N_Other => ResourceManager.GetString("N_Other", resourceCulture);

	public static String N_OutputAttributes => ResourceManager.GetString("N_OutputAttributes", resourceCulture);

	public static String N_OutputCell => ResourceManager.GetString("N_OutputCell", resourceCulture);

	public static String N_Overview => ResourceManager.GetString("N_Overview", resourceCulture);

	public static String N_Owner => ResourceManager.GetString("N_Owner", resourceCulture);

	public static String N_PagerLabel => ResourceManager.GetString("N_PagerLabel", resourceCulture);

	public static String N_Parameter => ResourceManager.GetString("N_Parameter", resourceCulture);

	public static String N_ParameterAddTooltip => ResourceManager.GetString("N_ParameterAddTooltip", resourceCulture);

	public static String N_ParameterEditTooltip => ResourceManager.GetString("N_ParameterEditTooltip", resourceCulture);

	public static String N_ParameterNameEmpty => ResourceManager.GetString("N_ParameterNameEmpty", resourceCulture);

	public static String N_ParameterRemoveTooltip => ResourceManager.GetString("N_ParameterRemoveTooltip", resourceCulture);

	public static String N_PartialAtPath => ResourceManager.GetString("N_PartialAtPath", resourceCulture);

	public static String N_PartialFromTemplate => ResourceManager.GetString("N_PartialFromTemplate", resourceCulture);

	public static String N_PartialWithTarget => ResourceManager.GetString("N_PartialWithTarget", resourceCulture);

	public static String N_Password => ResourceManager.GetString("N_Password", resourceCulture);

	public static String N_PerformanceEquation => ResourceManager.GetString("N_PerformanceEquation", resourceCulture);

	public static String N_PhoneNumbers => ResourceManager.GetString("N_PhoneNumbers", resourceCulture);

	public static String N_PIAlarm => ResourceManager.GetString("N_PIAlarm", resourceCulture);

	public static String N_PianoNotificationAcknowledgment => ResourceManager.GetString("N_PianoNotificationAcknowledgment", resourceCulture);

	public static String N_PISQCAlarm => ResourceManager.GetString("N_PISQCAlarm", resourceCulture);

	public static String N_PISystemsLabel => ResourceManager.GetString("N_PISystemsLabel", resourceCulture);

	public static String N_PostAddressLabel => ResourceManager.GetString("N_PostAddressLabel", resourceCulture);

	public static String N_Previous => ResourceManager.GetString("N_Previous", resourceCulture);

	public static String N_Primary => ResourceManager.GetString("N_Primary", resourceCulture);

	public static String N_Priority => ResourceManager.GetString("N_Priority", resourceCulture);

	public static String N_Processbook => ResourceManager.GetString("N_Processbook", resourceCulture);

	public static String N_ProcessbookFiles => ResourceManager.GetString("N_ProcessbookFiles", resourceCulture);

	public static String N_ProcessorCount => ResourceManager.GetString("N_ProcessorCount", resourceCulture);

	public static String N_ReadingContacts => ResourceManager.GetString("N_ReadingContacts", resourceCulture);

	public static String N_Ready => ResourceManager.GetString("N_Ready", resourceCulture);

	public static String N_ReadyButNotRunningTip => ResourceManager.GetString("N_ReadyButNotRunningTip", resourceCulture);

	public static String N_ReadyTooltip => ResourceManager.GetString("N_ReadyTooltip", resourceCulture);

	public static String N_RecalculateNotificationResults => ResourceManager.GetString("N_RecalculateNotificationResults", resourceCulture);

	public static String N_Recent => ResourceManager.GetString("N_Recent", resourceCulture);

	public static String N_RecentContacts => ResourceManager.GetString("N_RecentContacts", resourceCulture);

	public static String N_Refresh => ResourceManager.GetString("N_Refresh", resourceCulture);

	public static String N_RefreshMenu => ResourceManager.GetString("N_RefreshMenu", resourceCulture);

	public static String N_Remove => ResourceManager.GetString("N_Remove", resourceCulture);

	public static String N_ResendInterval => ResourceManager.GetString("N_ResendInterval", resourceCulture);

	public static String N_ResendIntervalLabel => ResourceManager.GetString("N_ResendIntervalLabel", resourceCulture);

	public static String N_ResendIntervalTooltip => ResourceManager.GetString("N_ResendIntervalTooltip", resourceCulture);

	public static String N_ResetNotification => ResourceManager.GetString("N_ResetNotification", resourceCulture);

	public static String N_RestoreDefaults => ResourceManager.GetString("N_RestoreDefaults", resourceCulture);

	public static String N_Result => ResourceManager.GetString("N_Result", resourceCulture);

	public static String N_ResultAttribute => ResourceManager.GetString("N_ResultAttribute", resourceCulture);

	public static String N_ResultWhenTrue => ResourceManager.GetString("N_ResultWhenTrue", resourceCulture);

	public static String N_RetrievingHistory => ResourceManager.GetString("N_RetrievingHistory", resourceCulture);

	public static String N_RetryInterval => ResourceManager.GetString("N_RetryInterval", resourceCulture);

	public static String N_RetryIntervalLabel => ResourceManager.GetString("N_RetryIntervalLabel", resourceCulture);

	public static String N_RetryIntervalTooltip => ResourceManager.GetString("N_RetryIntervalTooltip", resourceCulture);

	public static String N_Role => ResourceManager.GetString("N_Role", resourceCulture);

	public static String N_RootElementSelect => ResourceManager.GetString("N_RootElementSelect", resourceCulture);

	public static String N_Rows => ResourceManager.GetString("N_Rows", resourceCulture);

	public static String N_RtAlerts => ResourceManager.GetString("N_RtAlerts", resourceCulture);

	public static String N_RtReports => ResourceManager.GetString("N_RtReports", resourceCulture);

	public static String N_RtReportsConnectAs => ResourceManager.GetString("N_RtReportsConnectAs", resourceCulture);

	public static String N_RtReportsConnectAsTooltip => ResourceManager.GetString("N_RtReportsConnectAsTooltip", resourceCulture);

	public static String N_RtReportsGetTemplatesTooltip => ResourceManager.GetString("N_RtReportsGetTemplatesTooltip", resourceCulture);

	public static String N_RtReportsLink => ResourceManager.GetString("N_RtReportsLink", resourceCulture);

	public static String N_RtReportsServer => ResourceManager.GetString("N_RtReportsServer", resourceCulture);

	public static String N_RtReportsServerEmpty => ResourceManager.GetString("N_RtReportsServerEmpty", resourceCulture);

	public static String N_RtReportsServerTooltip => ResourceManager.GetString("N_RtReportsServerTooltip", resourceCulture);

	public static String N_RtReportsTemplates => ResourceManager.GetString("N_RtReportsTemplates", resourceCulture);

	public static String N_RtWebParts => ResourceManager.GetString("N_RtWebParts", resourceCulture);

	public static String N_RtWebPartsLink => ResourceManager.GetString("N_RtWebPartsLink", resourceCulture);

	public static String N_Rule => ResourceManager.GetString("N_Rule", resourceCulture);

	public static String N_Running => ResourceManager.GetString("N_Running", resourceCulture);

	public static String N_RunningNotificationCount => ResourceManager.GetString("N_RunningNotificationCount", resourceCulture);

	public static String N_RunningSnoozed => ResourceManager.GetString("N_RunningSnoozed", resourceCulture);

	public static String N_RunningTooltip => ResourceManager.GetString("N_RunningTooltip", resourceCulture);

	public static String N_SaveAllChanges => ResourceManager.GetString("N_SaveAllChanges", resourceCulture);

	public static String N_Saving => ResourceManager.GetString("N_Saving", resourceCulture);

	public static String N_ScanningNotificationsHelp => ResourceManager.GetString("N_ScanningNotificationsHelp", resourceCulture);

	public static String N_Search => ResourceManager.GetString("N_Search", resourceCulture);

	public static String N_SearchContactByNameTooltip => ResourceManager.GetString("N_SearchContactByNameTooltip", resourceCulture);

	public static String N_SearchContacts => ResourceManager.GetString("N_SearchContacts", resourceCulture);

	public static String N_SearchContactsDialogText => ResourceManager.GetString("N_SearchContactsDialogText", resourceCulture);

	public static String N_SearchContatctsTooltip => ResourceManager.GetString("N_SearchContatctsTooltip", resourceCulture);

	public static String N_SearchFieldTooltip => ResourceManager.GetString("N_SearchFieldTooltip", resourceCulture);

	public static String N_SearchFilterTooltip => ResourceManager.GetString("N_SearchFilterTooltip", resourceCulture);

	public static String N_Secondary => ResourceManager.GetString("N_Secondary", resourceCulture);

	public static String N_Seconds => ResourceManager.GetString("N_Seconds", resourceCulture);

	public static String N_SelectAlarmPoints => ResourceManager.GetString("N_SelectAlarmPoints", resourceCulture);

	public static String N_SelectAll => ResourceManager.GetString("N_SelectAll", resourceCulture);

	public static String N_SelectAllTip => ResourceManager.GetString("N_SelectAllTip", resourceCulture);

	public static String N_SelectANotification => ResourceManager.GetString("N_SelectANotification", resourceCulture);

	public static String N_SelectATarget => ResourceManager.GetString("N_SelectATarget", resourceCulture);

	public static String N_SelectAttribute => ResourceManager.GetString("N_SelectAttribute", resourceCulture);

	public static String N_SelectContact => ResourceManager.GetString("N_SelectContact", resourceCulture);

	public static String N_SelectedContent => ResourceManager.GetString("N_SelectedContent", resourceCulture);

	public static String N_SelectNone => ResourceManager.GetString("N_SelectNone", resourceCulture);

	public static String N_SelectNotificationResults => ResourceManager.GetString("N_SelectNotificationResults", resourceCulture);

	public static String N_SelectRtAlertsRules => ResourceManager.GetString("N_SelectRtAlertsRules", resourceCulture);

	public static String N_SelectSQCPoints => ResourceManager.GetString("N_SelectSQCPoints", resourceCulture);

	public static String N_SenderEmail => ResourceManager.GetString("N_SenderEmail", resourceCulture);

	public static String N_SenderEmailTooltip => ResourceManager.GetString("N_SenderEmailTooltip", resourceCulture);

	public static String N_SendTimeout => ResourceManager.GetString("N_SendTimeout", resourceCulture);

	public static String N_SendTimeoutTooltip => ResourceManager.GetString("N_SendTimeoutTooltip", resourceCulture);

	public static String N_Service => ResourceManager.GetString("N_Service", resourceCulture);

	public static String N_ServiceNotRunning => ResourceManager.GetString("N_ServiceNotRunning", resourceCulture);

	public static String N_SetDefaults => ResourceManager.GetString("N_SetDefaults", resourceCulture);

	public static String N_ShowSearch => ResourceManager.GetString("N_ShowSearch", resourceCulture);

	public static String N_ShowTimeSelection => ResourceManager.GetString("N_ShowTimeSelection", resourceCulture);

	public static String N_Skip => ResourceManager.GetString("N_Skip", resourceCulture);

	public static String N_SMTPServer => ResourceManager.GetString("N_SMTPServer", resourceCulture);

	public static String N_SMTPServerTooltip => ResourceManager.GetString("N_SMTPServerTooltip", resourceCulture);

	public static String N_SnoozeNotification => ResourceManager.GetString("N_SnoozeNotification", resourceCulture);

	public static String N_SomethingOptions => ResourceManager.GetString("N_SomethingOptions", resourceCulture);

	public static String N_SourceServer => ResourceManager.GetString("N_SourceServer", resourceCulture);

	public static String N_SpecifyAssetOrDatabase => ResourceManager.GetString("N_SpecifyAssetOrDatabase", resourceCulture);

	public static String N_SpecifyGroupName => ResourceManager.GetString("N_SpecifyGroupName", resourceCulture);

	public static String N_SpecifyStateName => ResourceManager.GetString("N_SpecifyStateName", resourceCulture);

	public static String N_SpinnerLableFormat => ResourceManager.GetString("N_SpinnerLableFormat", resourceCulture);

	public static String N_SQC => ResourceManager.GetString("N_SQC", resourceCulture);

	public static String N_SQCAlarmPtSourceSelect => ResourceManager.GetString("N_SQCAlarmPtSourceSelect", resourceCulture);

	public static String N_SQCDefinedState => ResourceManager.GetString("N_SQCDefinedState", resourceCulture);

	public static String N_Start => ResourceManager.GetString("N_Start", resourceCulture);

	public static String N_StartingNotification => ResourceManager.GetString("N_StartingNotification", resourceCulture);

	public static String N_StartingNotifications => ResourceManager.GetString("N_StartingNotifications", resourceCulture);

	public static String N_StartSelectedNotificaiton => ResourceManager.GetString("N_StartSelectedNotificaiton", resourceCulture);

	public static String N_StartTime => ResourceManager.GetString("N_StartTime", resourceCulture);

	public static String N_State => ResourceManager.GetString("N_State", resourceCulture);

	public static String N_StateConfiguration => ResourceManager.GetString("N_StateConfiguration", resourceCulture);

	public static string N_StateConfigurationToolTip => ResourceManager.GetString("N_StateConfigurationToolTip", resourceCulture);

	public static String N_StateGroup => ResourceManager.GetString("N_StateGroup", resourceCulture);

	public static String N_StateGroupConfiguration => ResourceManager.GetString("N_StateGroupConfiguration", resourceCulture);

	public static String N_StateGroupTooltip => ResourceManager.GetString("N_StateGroupTooltip", resourceCulture);

	public static String N_StateNameTooltip => ResourceManager.GetString("N_StateNameTooltip", resourceCulture);

	public static String N_Status => ResourceManager.GetString("N_Status", resourceCulture);

	public static String N_StatusTooltip => ResourceManager.GetString("N_StatusTooltip", resourceCulture);

	public static String N_Stop => ResourceManager.GetString("N_Stop", resourceCulture);

	public static String N_StoppingNotification => ResourceManager.GetString("N_StoppingNotification", resourceCulture);

	public static String N_StopSelectedNotification => ResourceManager.GetString("N_StopSelectedNotification", resourceCulture);

	public static String N_StoreGlobalDefualts => ResourceManager.GetString("N_StoreGlobalDefualts", resourceCulture);

	public static String N_Subject => ResourceManager.GetString("N_Subject", resourceCulture);

	public static String N_Subscription => ResourceManager.GetString("N_Subscription", resourceCulture);

	public static String N_Subscriptions => ResourceManager.GetString("N_Subscriptions", resourceCulture);

	public static String N_SuccessfullyAcknowledged => ResourceManager.GetString("N_SuccessfullyAcknowledged", resourceCulture);

	public static String N_Summary => ResourceManager.GetString("N_Summary", resourceCulture);

	public static String N_SystemID => ResourceManager.GetString("N_SystemID", resourceCulture);

	public static String N_Target => ResourceManager.GetString("N_Target", resourceCulture);

	public static String N_TargetDescription => ResourceManager.GetString("N_TargetDescription", resourceCulture);

	public static String N_TargetFullPath => ResourceManager.GetString("N_TargetFullPath", resourceCulture);

	public static String N_TargetOfComparison => ResourceManager.GetString("N_TargetOfComparison", resourceCulture);

	public static String N_TargetPath => ResourceManager.GetString("N_TargetPath", resourceCulture);

	public static String N_TargetTemplate => ResourceManager.GetString("N_TargetTemplate", resourceCulture);

	public static String N_TargetTooltip => ResourceManager.GetString("N_TargetTooltip", resourceCulture);

	public static String N_TargetValue => ResourceManager.GetString("N_TargetValue", resourceCulture);

	public static String N_TemplateBeCreated => ResourceManager.GetString("N_TemplateBeCreated", resourceCulture);

	public static String N_Test => ResourceManager.GetString("N_Test", resourceCulture);

	public static String N_TestDeliveryChannelToolTip => ResourceManager.GetString("N_TestDeliveryChannelToolTip", resourceCulture);

	public static String N_TestEmailTooltip => ResourceManager.GetString("N_TestEmailTooltip", resourceCulture);

	public static String N_TestLinkTooltip => ResourceManager.GetString("N_TestLinkTooltip", resourceCulture);

	public static String N_Time => ResourceManager.GetString("N_Time", resourceCulture);

	public static String N_TimeOutLabel => ResourceManager.GetString("N_TimeOutLabel", resourceCulture);

	public static String N_Timerange => ResourceManager.GetString("N_Timerange", resourceCulture);

	public static String N_TimeRule => ResourceManager.GetString("N_TimeRule", resourceCulture);

	public static String N_TimeSliderTimeFormat => ResourceManager.GetString("N_TimeSliderTimeFormat", resourceCulture);

	public static String N_TimeTrue => ResourceManager.GetString("N_TimeTrue", resourceCulture);

	public static String N_TimeTrueOptions => ResourceManager.GetString("N_TimeTrueOptions", resourceCulture);

	public static String N_TimeTrueOptionsTooltip => ResourceManager.GetString("N_TimeTrueOptionsTooltip", resourceCulture);

	public static String N_TimeTrueTooltip => ResourceManager.GetString("N_TimeTrueTooltip", resourceCulture);

	public static String N_ToEmail => ResourceManager.GetString("N_ToEmail", resourceCulture);

	public static String N_ToEmailTooltip => ResourceManager.GetString("N_ToEmailTooltip", resourceCulture);

	public static String N_Tools => ResourceManager.GetString("N_Tools", resourceCulture);

	public static String N_TooltipData => ResourceManager.GetString("N_TooltipData", resourceCulture);

	public static String N_ToolTipDebugLevel => ResourceManager.GetString("N_ToolTipDebugLevel", resourceCulture);

	public static String N_TooltipDetail => ResourceManager.GetString("N_TooltipDetail", resourceCulture);

	public static String N_TooltipError => ResourceManager.GetString("N_TooltipError", resourceCulture);

	public static String N_TooltipInformational => ResourceManager.GetString("N_TooltipInformational", resourceCulture);

	public static String N_TooltipResetNotification => ResourceManager.GetString("N_TooltipResetNotification", resourceCulture);

	public static String N_TooltipSummary => ResourceManager.GetString("N_TooltipSummary", resourceCulture);

	public static String N_TooltipWarning => ResourceManager.GetString("N_TooltipWarning", resourceCulture);

	public static String N_Trigger => ResourceManager.GetString("N_Trigger", resourceCulture);

	public static String N_TriggerTime => ResourceManager.GetString("N_TriggerTime", resourceCulture);

	public static String N_TriggerValue => ResourceManager.GetString("N_TriggerValue", resourceCulture);

	public static String N_UnableDeleteContent => ResourceManager.GetString("N_UnableDeleteContent", resourceCulture);

	public static String N_UnableToLocatePIServerImport => ResourceManager.GetString("N_UnableToLocatePIServerImport", resourceCulture);

	public static String N_Unassigned => ResourceManager.GetString("N_Unassigned", resourceCulture);

	public static String N_UnknownContact => ResourceManager.GetString("N_UnknownContact", resourceCulture);

	public static String N_Unsubscribe => ResourceManager.GetString("N_Unsubscribe", resourceCulture);

	public static String N_Until => ResourceManager.GetString("N_Until", resourceCulture);

	public static String N_UOM => ResourceManager.GetString("N_UOM", resourceCulture);

	public static String N_UpdatingHistory => ResourceManager.GetString("N_UpdatingHistory", resourceCulture);

	public static String N_UseAttribute => ResourceManager.GetString("N_UseAttribute", resourceCulture);

	public static String N_UseAttributeTrue => ResourceManager.GetString("N_UseAttributeTrue", resourceCulture);

	public static String N_UseConditions => ResourceManager.GetString("N_UseConditions", resourceCulture);

	public static String N_UseDefaults => ResourceManager.GetString("N_UseDefaults", resourceCulture);

	public static String N_UseDefaultsTooltip => ResourceManager.GetString("N_UseDefaultsTooltip", resourceCulture);

	public static String N_UseExcelGrouping => ResourceManager.GetString("N_UseExcelGrouping", resourceCulture);

	public static String N_Username => ResourceManager.GetString("N_Username", resourceCulture);

	public static String N_UsingSeperateColumns => ResourceManager.GetString("N_UsingSeperateColumns", resourceCulture);

	public static String N_Value => ResourceManager.GetString("N_Value", resourceCulture);

	public static String N_ViewInstanceDetails => ResourceManager.GetString("N_ViewInstanceDetails", resourceCulture);

	public static String N_ViewNotificationRuleSummary => ResourceManager.GetString("N_ViewNotificationRuleSummary", resourceCulture);

	public static String N_ViewNotifications => ResourceManager.GetString("N_ViewNotifications", resourceCulture);

	public static String N_Warning => ResourceManager.GetString("N_Warning", resourceCulture);

	public static String N_Web => ResourceManager.GetString("N_Web", resourceCulture);

	public static String N_WebLabel => ResourceManager.GetString("N_WebLabel", resourceCulture);

	public static String N_WebLink => ResourceManager.GetString("N_WebLink", resourceCulture);

	public static String N_WebService => ResourceManager.GetString("N_WebService", resourceCulture);

	public static String N_WhenLoadingNotifications => ResourceManager.GetString("N_WhenLoadingNotifications", resourceCulture);

	public static String N_Yes => ResourceManager.GetString("N_Yes", resourceCulture);
	#endregion

	public static String P_AddComment => ResourceManager.GetString("P_AddComment", resourceCulture);

	public static String P_AddNew => ResourceManager.GetString("P_AddNew", resourceCulture);

	public static String P_BuildingElements => ResourceManager.GetString("P_BuildingElements", resourceCulture);

	public static String P_ConfirmDelete => ResourceManager.GetString("P_ConfirmDelete", resourceCulture);

	public static String P_ConfirmRestore => ResourceManager.GetString("P_ConfirmRestore", resourceCulture);

	public static String P_ConfirmSave => ResourceManager.GetString("P_ConfirmSave", resourceCulture);

	public static String P_Creating => ResourceManager.GetString("P_Creating", resourceCulture);

	public static String P_Database => ResourceManager.GetString("P_Database", resourceCulture);

	public static String P_DeleteSelected => ResourceManager.GetString("P_DeleteSelected", resourceCulture);

	public static String P_Deleting => ResourceManager.GetString("P_Deleting", resourceCulture);

	public static String P_Digital => ResourceManager.GetString("P_Digital", resourceCulture);

	public static String P_EditSelected => ResourceManager.GetString("P_EditSelected", resourceCulture);

	public static String P_FatalMigrationError => ResourceManager.GetString("P_FatalMigrationError", resourceCulture);

	public static String P_High => ResourceManager.GetString("P_High", resourceCulture);

	public static String P_Hihi => ResourceManager.GetString("P_Hihi", resourceCulture);

	public static String P_IsRequiredForAck => ResourceManager.GetString("P_IsRequiredForAck", resourceCulture);

	public static String P_Loading => ResourceManager.GetString("P_Loading", resourceCulture);

	public static String P_Lolo => ResourceManager.GetString("P_Lolo", resourceCulture);

	public static String P_Low => ResourceManager.GetString("P_Low", resourceCulture);

	public static String P_Mapping => ResourceManager.GetString("P_Mapping", resourceCulture);

	public static String P_MigratingRtalert => ResourceManager.GetString("P_MigratingRtalert", resourceCulture);

	public static String P_MissingTag => ResourceManager.GetString("P_MissingTag", resourceCulture);

	public static String P_MoveObjectDown => ResourceManager.GetString("P_MoveObjectDown", resourceCulture);

	public static String P_MoveObjectUp => ResourceManager.GetString("P_MoveObjectUp", resourceCulture);

	public static String P_MoveSelectedDown => ResourceManager.GetString("P_MoveSelectedDown", resourceCulture);

	public static String P_MoveSelectedUp => ResourceManager.GetString("P_MoveSelectedUp", resourceCulture);

	public static String P_New => ResourceManager.GetString("P_New", resourceCulture);

	public static String P_NonNumericValue => ResourceManager.GetString("P_NonNumericValue", resourceCulture);

	public static String P_NonPositiveValue => ResourceManager.GetString("P_NonPositiveValue", resourceCulture);

	public static String P_OptionalCommentDirections => ResourceManager.GetString("P_OptionalCommentDirections", resourceCulture);

	public static String P_PointSource => ResourceManager.GetString("P_PointSource", resourceCulture);

	public static String P_Reading => ResourceManager.GetString("P_Reading", resourceCulture);

	public static String P_SubscriptionSummary => ResourceManager.GetString("P_SubscriptionSummary", resourceCulture);

	public static String P_UnableToLogComment => ResourceManager.GetString("P_UnableToLogComment", resourceCulture);

	#region q
	public static String Q_AcknowledgeNewInstance => ResourceManager.GetString("Q_AcknowledgeNewInstance", resourceCulture);

	public static String Q_AcknowledgeNewInstanceWComment => ResourceManager.GetString("Q_AcknowledgeNewInstanceWComment", resourceCulture);

	public static String Q_ChangeTimeRule => ResourceManager.GetString("Q_ChangeTimeRule", resourceCulture);

	public static String Q_CreateTemplate => ResourceManager.GetString("Q_CreateTemplate", resourceCulture);

	public static String Q_RestoreDeletedState => ResourceManager.GetString("Q_RestoreDeletedState", resourceCulture);

	public static String Q_SaveBeforeAction => ResourceManager.GetString("Q_SaveBeforeAction", resourceCulture);

	public static String Q_SaveBeforeStart => ResourceManager.GetString("Q_SaveBeforeStart", resourceCulture);

	public static String Q_SaveBeforeStop => ResourceManager.GetString("Q_SaveBeforeStop", resourceCulture);

	public static String Q_TheseCountItems => ResourceManager.GetString("Q_TheseCountItems", resourceCulture);

	public static String QP_Delete => ResourceManager.GetString("QP_Delete", resourceCulture);
	#endregion
}
}
