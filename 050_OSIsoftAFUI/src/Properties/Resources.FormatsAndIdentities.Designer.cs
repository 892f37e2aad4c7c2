namespace OSIsoft.AF.UI.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        internal static global::System.Drawing.Bitmap FindCriteria {
            get {
                object obj = ResourceManager.GetObject("FindCriteria", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string FMT_AddingSecondariesTitle {
            get {
                return ResourceManager.GetString("FMT_AddingSecondariesTitle", resourceCulture);
            }
        }
        
        internal static string FMT_AFTableColumnCount {
            get {
                return ResourceManager.GetString("FMT_AFTableColumnCount", resourceCulture);
            }
        }
        
        internal static string FMT_AFTableRowCount {
            get {
                return ResourceManager.GetString("FMT_AFTableRowCount", resourceCulture);
            }
        }
        
        internal static string FMT_ApplySecurityChangesPromptSelecting {
            get {
                return ResourceManager.GetString("FMT_ApplySecurityChangesPromptSelecting", resourceCulture);
            }
        }
        
        internal static string FMT_AreYouSureOverwriteFile {
            get {
                return ResourceManager.GetString("FMT_AreYouSureOverwriteFile", resourceCulture);
            }
        }
        
        internal static string FMT_AttachedControlName {
            get {
                return ResourceManager.GetString("FMT_AttachedControlName", resourceCulture);
            }
        }
        
        internal static string FMT_AttributeValueColumnName {
            get {
                return ResourceManager.GetString("FMT_AttributeValueColumnName", resourceCulture);
            }
        }
        
        internal static string FMT_CancelApplySecurityChangesPrompt {
            get {
                return ResourceManager.GetString("FMT_CancelApplySecurityChangesPrompt", resourceCulture);
            }
        }
        
        internal static string FMT_CanDeleteException {
            get {
                return ResourceManager.GetString("FMT_CanDeleteException", resourceCulture);
            }
        }
        
        internal static string FMT_CaseActionElapsedTime {
            get {
                return ResourceManager.GetString("FMT_CaseActionElapsedTime", resourceCulture);
            }
        }
        
        internal static string FMT_CaseActionElapsedTimeWithStatus {
            get {
                return ResourceManager.GetString("FMT_CaseActionElapsedTimeWithStatus", resourceCulture);
            }
        }
        
        internal static string FMT_CaseAdjustments {
            get {
                return ResourceManager.GetString("FMT_CaseAdjustments", resourceCulture);
            }
        }
        
        internal static string FMT_CaseTraceMessage {
            get {
                return ResourceManager.GetString("FMT_CaseTraceMessage", resourceCulture);
            }
        }
        
        internal static string FMT_CheckInDatabase {
            get {
                return ResourceManager.GetString("FMT_CheckInDatabase", resourceCulture);
            }
        }
        
        internal static string FMT_CollectionIsDeleted {
            get {
                return ResourceManager.GetString("FMT_CollectionIsDeleted", resourceCulture);
            }
        }
        
        internal static string FMT_Collective_CommStatus {
            get {
                return ResourceManager.GetString("FMT_Collective_CommStatus", resourceCulture);
            }
        }
        
        internal static string FMT_Collective_CommTime {
            get {
                return ResourceManager.GetString("FMT_Collective_CommTime", resourceCulture);
            }
        }
        
        internal static string FMT_Collective_SyncReason {
            get {
                return ResourceManager.GetString("FMT_Collective_SyncReason", resourceCulture);
            }
        }
        
        internal static string FMT_Collective_SyncStatus {
            get {
                return ResourceManager.GetString("FMT_Collective_SyncStatus", resourceCulture);
            }
        }
        
        internal static string FMT_Collective_SyncTime {
            get {
                return ResourceManager.GetString("FMT_Collective_SyncTime", resourceCulture);
            }
        }
        
        internal static string FMT_Collective_UnavailableReason {
            get {
                return ResourceManager.GetString("FMT_Collective_UnavailableReason", resourceCulture);
            }
        }
        
        internal static string FMT_ConnectionOptions {
            get {
                return ResourceManager.GetString("FMT_ConnectionOptions", resourceCulture);
            }
        }
        
        internal static string FMT_CreateNotificationsForElement {
            get {
                return ResourceManager.GetString("FMT_CreateNotificationsForElement", resourceCulture);
            }
        }
        
        internal static string FMT_CreatingCollectiveTitle {
            get {
                return ResourceManager.GetString("FMT_CreatingCollectiveTitle", resourceCulture);
            }
        }
        
        internal static string FMT_CSVAndAllFilesFilter {
            get {
                return ResourceManager.GetString("FMT_CSVAndAllFilesFilter", resourceCulture);
            }
        }
        
        internal static string FMT_CSVExtension {
            get {
                return ResourceManager.GetString("FMT_CSVExtension", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultAnalysisName {
            get {
                return ResourceManager.GetString("FMT_DefaultAnalysisName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultAnalysisTemplateName {
            get {
                return ResourceManager.GetString("FMT_DefaultAnalysisTemplateName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultAttributeName {
            get {
                return ResourceManager.GetString("FMT_DefaultAttributeName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultCategoryName {
            get {
                return ResourceManager.GetString("FMT_DefaultCategoryName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultChildName {
            get {
                return ResourceManager.GetString("FMT_DefaultChildName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultCollectionName {
            get {
                return ResourceManager.GetString("FMT_DefaultCollectionName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultDatabaseName {
            get {
                return ResourceManager.GetString("FMT_DefaultDatabaseName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultDerivedName {
            get {
                return ResourceManager.GetString("FMT_DefaultDerivedName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultElementName {
            get {
                return ResourceManager.GetString("FMT_DefaultElementName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultEnumName {
            get {
                return ResourceManager.GetString("FMT_DefaultEnumName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultEventFrameName {
            get {
                return ResourceManager.GetString("FMT_DefaultEventFrameName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultEventFramePrefix {
            get {
                return ResourceManager.GetString("FMT_DefaultEventFramePrefix", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultLayerName {
            get {
                return ResourceManager.GetString("FMT_DefaultLayerName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultModelName {
            get {
                return ResourceManager.GetString("FMT_DefaultModelName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultNotificationName {
            get {
                return ResourceManager.GetString("FMT_DefaultNotificationName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultParentName {
            get {
                return ResourceManager.GetString("FMT_DefaultParentName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultPortName {
            get {
                return ResourceManager.GetString("FMT_DefaultPortName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultReferenceTypeName {
            get {
                return ResourceManager.GetString("FMT_DefaultReferenceTypeName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultSecurityIdentityName {
            get {
                return ResourceManager.GetString("FMT_DefaultSecurityIdentityName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultSecurityMappingName {
            get {
                return ResourceManager.GetString("FMT_DefaultSecurityMappingName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultTableConnectionName {
            get {
                return ResourceManager.GetString("FMT_DefaultTableConnectionName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultTableName {
            get {
                return ResourceManager.GetString("FMT_DefaultTableName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultTemplateName {
            get {
                return ResourceManager.GetString("FMT_DefaultTemplateName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultTransferName {
            get {
                return ResourceManager.GetString("FMT_DefaultTransferName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultTransferPrefix {
            get {
                return ResourceManager.GetString("FMT_DefaultTransferPrefix", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultUOMClassName {
            get {
                return ResourceManager.GetString("FMT_DefaultUOMClassName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultUOMGroupName {
            get {
                return ResourceManager.GetString("FMT_DefaultUOMGroupName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultUOMName {
            get {
                return ResourceManager.GetString("FMT_DefaultUOMName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultViewName {
            get {
                return ResourceManager.GetString("FMT_DefaultViewName", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultXMLExtension {
            get {
                return ResourceManager.GetString("FMT_DefaultXMLExtension", resourceCulture);
            }
        }
        
        internal static string FMT_DefaultXMLFilter {
            get {
                return ResourceManager.GetString("FMT_DefaultXMLFilter", resourceCulture);
            }
        }
        
        internal static string FMT_DeleteWillRemoveCriteia {
            get {
                return ResourceManager.GetString("FMT_DeleteWillRemoveCriteia", resourceCulture);
            }
        }
        
        internal static string FMT_DuplicatePISystemID {
            get {
                return ResourceManager.GetString("FMT_DuplicatePISystemID", resourceCulture);
            }
        }
        
        internal static string FMT_DuplicatePISystemsIPAddress {
            get {
                return ResourceManager.GetString("FMT_DuplicatePISystemsIPAddress", resourceCulture);
            }
        }
        
        internal static string FMT_DurationDays {
            get {
                return ResourceManager.GetString("FMT_DurationDays", resourceCulture);
            }
        }
        
        internal static string FMT_DurationHours {
            get {
                return ResourceManager.GetString("FMT_DurationHours", resourceCulture);
            }
        }
        
        internal static string FMT_DurationMinutes {
            get {
                return ResourceManager.GetString("FMT_DurationMinutes", resourceCulture);
            }
        }
        
        internal static string FMT_DurationSeconds {
            get {
                return ResourceManager.GetString("FMT_DurationSeconds", resourceCulture);
            }
        }
        
        internal static string FMT_ElementSearchCurrentCriteria {
            get {
                return ResourceManager.GetString("FMT_ElementSearchCurrentCriteria", resourceCulture);
            }
        }
        
        internal static string FMT_ElementTemplateRequired {
            get {
                return ResourceManager.GetString("FMT_ElementTemplateRequired", resourceCulture);
            }
        }
        
        internal static string FMT_EnterPassword {
            get {
                return ResourceManager.GetString("FMT_EnterPassword", resourceCulture);
            }
        }
        
        internal static string FMT_EventFrameSearchCurrentCriteria {
            get {
                return ResourceManager.GetString("FMT_EventFrameSearchCurrentCriteria", resourceCulture);
            }
        }
        
        internal static string FMT_FailedToConvert {
            get {
                return ResourceManager.GetString("FMT_FailedToConvert", resourceCulture);
            }
        }
        
        internal static string FMT_FindResultsCount {
            get {
                return ResourceManager.GetString("FMT_FindResultsCount", resourceCulture);
            }
        }
        
        internal static string FMT_FoundCount {
            get {
                return ResourceManager.GetString("FMT_FoundCount", resourceCulture);
            }
        }
        
        internal static string FMT_FoundCountAndTotal {
            get {
                return ResourceManager.GetString("FMT_FoundCountAndTotal", resourceCulture);
            }
        }
        
        internal static string FMT_FoundCountAndTotalByAttributes {
            get {
                return ResourceManager.GetString("FMT_FoundCountAndTotalByAttributes", resourceCulture);
            }
        }
        
        internal static string FMT_GridCompletion {
            get {
                return ResourceManager.GetString("FMT_GridCompletion", resourceCulture);
            }
        }
        
        internal static string FMT_GridToolTip {
            get {
                return ResourceManager.GetString("FMT_GridToolTip", resourceCulture);
            }
        }
        
        internal static string FMT_Hide {
            get {
                return ResourceManager.GetString("FMT_Hide", resourceCulture);
            }
        }
        
        internal static string FMT_InvalidDatabase {
            get {
                return ResourceManager.GetString("FMT_InvalidDatabase", resourceCulture);
            }
        }
        
        internal static string FMT_InvalidEnumerationValue {
            get {
                return ResourceManager.GetString("FMT_InvalidEnumerationValue", resourceCulture);
            }
        }
        
        internal static string FMT_InvalidPIServer {
            get {
                return ResourceManager.GetString("FMT_InvalidPIServer", resourceCulture);
            }
        }
        
        internal static string FMT_LinkToolTip {
            get {
                return ResourceManager.GetString("FMT_LinkToolTip", resourceCulture);
            }
        }
        
        internal static string FMT_ListPickerTitle {
            get {
                return ResourceManager.GetString("FMT_ListPickerTitle", resourceCulture);
            }
        }
        
        internal static string FMT_MakeConnectionModelReadOnly {
            get {
                return ResourceManager.GetString("FMT_MakeConnectionModelReadOnly", resourceCulture);
            }
        }
        
        internal static string FMT_millisecond {
            get {
                return ResourceManager.GetString("FMT_millisecond", resourceCulture);
            }
        }
        
        internal static string FMT_NoApplySecurityChangesPrompt {
            get {
                return ResourceManager.GetString("FMT_NoApplySecurityChangesPrompt", resourceCulture);
            }
        }
        
        internal static string FMT_NoCheckOutObjectsExist {
            get {
                return ResourceManager.GetString("FMT_NoCheckOutObjectsExist", resourceCulture);
            }
        }
        
        internal static string FMT_NoFindResultsFound {
            get {
                return ResourceManager.GetString("FMT_NoFindResultsFound", resourceCulture);
            }
        }
        
        internal static string FMT_NotImplemented {
            get {
                return ResourceManager.GetString("FMT_NotImplemented", resourceCulture);
            }
        }
        
        internal static string FMT_ObjectIsDeleted {
            get {
                return ResourceManager.GetString("FMT_ObjectIsDeleted", resourceCulture);
            }
        }
        
        internal static string FMT_OpenAFFileUnsafe {
            get {
                return ResourceManager.GetString("FMT_OpenAFFileUnsafe", resourceCulture);
            }
        }
        
        internal static string FMT_OperationErrors {
            get {
                return ResourceManager.GetString("FMT_OperationErrors", resourceCulture);
            }
        }
        
        internal static string FMT_PermissionsFor {
            get {
                return ResourceManager.GetString("FMT_PermissionsFor", resourceCulture);
            }
        }
        
        internal static string FMT_PITime {
            get {
                return ResourceManager.GetString("FMT_PITime", resourceCulture);
            }
        }
        
        internal static string FMT_PortStatusText {
            get {
                return ResourceManager.GetString("FMT_PortStatusText", resourceCulture);
            }
        }
        
        internal static string FMT_RefTypeExists {
            get {
                return ResourceManager.GetString("FMT_RefTypeExists", resourceCulture);
            }
        }
        
        internal static string FMT_RemoveValueCriteria {
            get {
                return ResourceManager.GetString("FMT_RemoveValueCriteria", resourceCulture);
            }
        }
        
        internal static string FMT_ResultAdjustments {
            get {
                return ResourceManager.GetString("FMT_ResultAdjustments", resourceCulture);
            }
        }
        
        internal static string FMT_SearchName {
            get {
                return ResourceManager.GetString("FMT_SearchName", resourceCulture);
            }
        }
        
        internal static string FMT_SearchTitle {
            get {
                return ResourceManager.GetString("FMT_SearchTitle", resourceCulture);
            }
        }
        
        internal static string FMT_SearchWasCancelled {
            get {
                return ResourceManager.GetString("FMT_SearchWasCancelled", resourceCulture);
            }
        }
        
        internal static string FMT_SelectPlugInTitle {
            get {
                return ResourceManager.GetString("FMT_SelectPlugInTitle", resourceCulture);
            }
        }
        
        internal static string FMT_ServerVersion {
            get {
                return ResourceManager.GetString("FMT_ServerVersion", resourceCulture);
            }
        }
        
        internal static string FMT_Show {
            get {
                return ResourceManager.GetString("FMT_Show", resourceCulture);
            }
        }
        
        internal static string FMT_TheFollowingServersAreNotValid {
            get {
                return ResourceManager.GetString("FMT_TheFollowingServersAreNotValid", resourceCulture);
            }
        }
        
        internal static string FMT_UndoCheckOutDatabase {
            get {
                return ResourceManager.GetString("FMT_UndoCheckOutDatabase", resourceCulture);
            }
        }
        
        internal static string FMT_UnknownPISystemRemoval {
            get {
                return ResourceManager.GetString("FMT_UnknownPISystemRemoval", resourceCulture);
            }
        }
        
        internal static string FMT_UpdatingInTheBackground {
            get {
                return ResourceManager.GetString("FMT_UpdatingInTheBackground", resourceCulture);
            }
        }
        
        internal static string FMT_UploadAFFileUnsafe {
            get {
                return ResourceManager.GetString("FMT_UploadAFFileUnsafe", resourceCulture);
            }
        }
        
        internal static string FMT_UserCancelledThread {
            get {
                return ResourceManager.GetString("FMT_UserCancelledThread", resourceCulture);
            }
        }
        
        internal static string FMT_WarningDeletingLastMappingForSecurityIdentity {
            get {
                return ResourceManager.GetString("FMT_WarningDeletingLastMappingForSecurityIdentity", resourceCulture);
            }
        }
        
        internal static string FMT_WarningDeletingMyMappedIdentities {
            get {
                return ResourceManager.GetString("FMT_WarningDeletingMyMappedIdentities", resourceCulture);
            }
        }
        
        internal static string FMT_WarningDeletingMyMappedIdentity {
            get {
                return ResourceManager.GetString("FMT_WarningDeletingMyMappedIdentity", resourceCulture);
            }
        }
        
        internal static string FMT_WarningDeletingMyMapping {
            get {
                return ResourceManager.GetString("FMT_WarningDeletingMyMapping", resourceCulture);
            }
        }
        
        internal static string FMT_WarningDeletingMyMappingLong {
            get {
                return ResourceManager.GetString("FMT_WarningDeletingMyMappingLong", resourceCulture);
            }
        }
        
        internal static string FMT_WarningDeletingMyMappings {
            get {
                return ResourceManager.GetString("FMT_WarningDeletingMyMappings", resourceCulture);
            }
        }
        
        internal static string FMT_YesApplySecurityChangesPrompt {
            get {
                return ResourceManager.GetString("FMT_YesApplySecurityChangesPrompt", resourceCulture);
            }
        }
        
        internal static string HYPERLINK_Set {
            get {
                return ResourceManager.GetString("HYPERLINK_Set", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Adjustment {
            get {
                return ResourceManager.GetString("IDENTITY_Adjustment", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Adjustments {
            get {
                return ResourceManager.GetString("IDENTITY_Adjustments", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AFBaseSearches {
            get {
                return ResourceManager.GetString("IDENTITY_AFBaseSearches", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AFCommonServers {
            get {
                return ResourceManager.GetString("IDENTITY_AFCommonServers", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AFData {
            get {
                return ResourceManager.GetString("IDENTITY_AFData", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Analyses {
            get {
                return ResourceManager.GetString("IDENTITY_Analyses", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Analysis {
            get {
                return ResourceManager.GetString("IDENTITY_Analysis", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AnalysisRule {
            get {
                return ResourceManager.GetString("IDENTITY_AnalysisRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AnalysisRules {
            get {
                return ResourceManager.GetString("IDENTITY_AnalysisRules", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AnalysisTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_AnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AnalysisTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_AnalysisTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Attribute {
            get {
                return ResourceManager.GetString("IDENTITY_Attribute", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AttributeList {
            get {
                return ResourceManager.GetString("IDENTITY_AttributeList", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Attributes {
            get {
                return ResourceManager.GetString("IDENTITY_Attributes", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AttributeSearch {
            get {
                return ResourceManager.GetString("IDENTITY_AttributeSearch", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AttributeTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_AttributeTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_AttributeTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_AttributeTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_BaseElements {
            get {
                return ResourceManager.GetString("IDENTITY_BaseElements", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Case {
            get {
                return ResourceManager.GetString("IDENTITY_Case", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Cases {
            get {
                return ResourceManager.GetString("IDENTITY_Cases", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CaseTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_CaseTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CaseTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_CaseTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesAnalysis {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesAnalysis", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesAttribute {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesAttribute", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesCollection {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesCollection", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesElement {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesElement", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesNotification {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesNotification", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesNotificationRule {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesNotificationRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesReferenceType {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesReferenceType", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesTable {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesTable", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoriesView {
            get {
                return ResourceManager.GetString("IDENTITY_CategoriesView", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryAnalysis {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryAnalysis", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryAttribute {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryAttribute", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryElement {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryElement", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryNotification {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryNotification", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryNotificationRule {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryNotificationRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryReferenceType {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryReferenceType", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryTable {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryTable", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CategoryView {
            get {
                return ResourceManager.GetString("IDENTITY_CategoryView", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Collective {
            get {
                return ResourceManager.GetString("IDENTITY_Collective", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CollectiveMember {
            get {
                return ResourceManager.GetString("IDENTITY_CollectiveMember", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CollectiveMembers {
            get {
                return ResourceManager.GetString("IDENTITY_CollectiveMembers", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Connection {
            get {
                return ResourceManager.GetString("IDENTITY_Connection", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Connections {
            get {
                return ResourceManager.GetString("IDENTITY_Connections", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Contact {
            get {
                return ResourceManager.GetString("IDENTITY_Contact", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Contacts {
            get {
                return ResourceManager.GetString("IDENTITY_Contacts", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Database {
            get {
                return ResourceManager.GetString("IDENTITY_Database", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Databases {
            get {
                return ResourceManager.GetString("IDENTITY_Databases", resourceCulture);
            }
        }
        
        internal static string IDENTITY_DataReference {
            get {
                return ResourceManager.GetString("IDENTITY_DataReference", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Element {
            get {
                return ResourceManager.GetString("IDENTITY_Element", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Element_Elements {
            get {
                return ResourceManager.GetString("IDENTITY_Element_Elements", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Elements {
            get {
                return ResourceManager.GetString("IDENTITY_Elements", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ElementSearch {
            get {
                return ResourceManager.GetString("IDENTITY_ElementSearch", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ElementSearches {
            get {
                return ResourceManager.GetString("IDENTITY_ElementSearches", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ElementTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_ElementTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ElementTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_ElementTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EnumerationSet {
            get {
                return ResourceManager.GetString("IDENTITY_EnumerationSet", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EnumerationSets {
            get {
                return ResourceManager.GetString("IDENTITY_EnumerationSets", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EnumerationValue {
            get {
                return ResourceManager.GetString("IDENTITY_EnumerationValue", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EnumerationValues {
            get {
                return ResourceManager.GetString("IDENTITY_EnumerationValues", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrame {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrame", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrames {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrames", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrameSearch {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrameSearch", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrameSearches {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrameSearches", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrameTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrameTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrameTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrameTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Layer {
            get {
                return ResourceManager.GetString("IDENTITY_Layer", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Layers {
            get {
                return ResourceManager.GetString("IDENTITY_Layers", resourceCulture);
            }
        }
        
        internal static string IDENTITY_LegacyNotifications {
            get {
                return ResourceManager.GetString("IDENTITY_LegacyNotifications", resourceCulture);
            }
        }
        
        internal static string IDENTITY_LegacyNotificationTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_LegacyNotificationTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Libraries {
            get {
                return ResourceManager.GetString("IDENTITY_Libraries", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Library {
            get {
                return ResourceManager.GetString("IDENTITY_Library", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Model {
            get {
                return ResourceManager.GetString("IDENTITY_Model", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Models {
            get {
                return ResourceManager.GetString("IDENTITY_Models", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ModelTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_ModelTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ModelTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_ModelTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NamedCollectionList {
            get {
                return ResourceManager.GetString("IDENTITY_NamedCollectionList", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Notification {
            get {
                return ResourceManager.GetString("IDENTITY_Notification", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationContact {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationContact", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationContacts {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationContacts", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationContactTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationContactTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationContactTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationContactTemplates", resourceCulture);
            }
        }
    }
}
