namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {
        
        internal static string LABEL_Name {
            get {
                return ResourceManager.GetString("LABEL_Name", resourceCulture);
            }
        }
        
        internal static string LABEL_Never {
            get {
                return ResourceManager.GetString("LABEL_Never", resourceCulture);
            }
        }
        
        internal static string LABEL_NewAttribute {
            get {
                return ResourceManager.GetString("LABEL_NewAttribute", resourceCulture);
            }
        }

        internal static string LABEL_NewAttributeTemplate {
            get {
                return ResourceManager.GetString("LABEL_NewAttributeTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_NextPage {
            get {
                return ResourceManager.GetString("LABEL_NextPage", resourceCulture);
            }
        }
        
        internal static string LABEL_No {
            get {
                return ResourceManager.GetString("LABEL_No", resourceCulture);
            }
        }

        internal static string LABEL_NoAttributesDefined {
            get {
                return ResourceManager.GetString("LABEL_NoAttributesDefined", resourceCulture);
            }
        }
        
        internal static string LABEL_NoAttributeTemplatesDefined {
            get {
                return ResourceManager.GetString("LABEL_NoAttributeTemplatesDefined", resourceCulture);
            }
        }
        
        internal static string LABEL_NoDifferencesFoundEnumSetStateSet {
            get {
                return ResourceManager.GetString("LABEL_NoDifferencesFoundEnumSetStateSet", resourceCulture);
            }
        }
        
        internal static string LABEL_NoEntries {
            get {
                return ResourceManager.GetString("LABEL_NoEntries", resourceCulture);
            }
        }
        
        internal static string LABEL_NoMatches {
            get {
                return ResourceManager.GetString("LABEL_NoMatches", resourceCulture);
            }
        }
        
        internal static string LABEL_NoneEntry {
            get {
                return ResourceManager.GetString("LABEL_NoneEntry", resourceCulture);
            }
        }

        internal static string LABEL_NoNotificationTemplate {
            get {
                return ResourceManager.GetString("LABEL_NoNotificationTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_NoStateSetsFoundInPIDA {
            get {
                return ResourceManager.GetString("LABEL_NoStateSetsFoundInPIDA", resourceCulture);
            }
        }
        
        internal static string LABEL_NotApplicable {
            get {
                return ResourceManager.GetString("LABEL_NotApplicable", resourceCulture);
            }
        }
        
        internal static string LABEL_NotFound {
            get {
                return ResourceManager.GetString("LABEL_NotFound", resourceCulture);
            }
        }
        
        internal static string LABEL_NotShowingExcludedAttributes {
            get {
                return ResourceManager.GetString("LABEL_NotShowingExcludedAttributes", resourceCulture);
            }
        }
        
        internal static string LABEL_OtherElementAttributeTextCue {
            get {
                return ResourceManager.GetString("LABEL_OtherElementAttributeTextCue", resourceCulture);
            }
        }
        
        internal static string LABEL_output {
            get {
                return ResourceManager.GetString("LABEL_output", resourceCulture);
            }
        }

        internal static string LABEL_Overridden {
            get {
                return ResourceManager.GetString("LABEL_Overridden", resourceCulture);
            }
        }

        internal static string LABEL_PagedCollectionWillNotBeCompared {
            get {
                return ResourceManager.GetString("LABEL_PagedCollectionWillNotBeCompared", resourceCulture);
            }
        }
        
        internal static string LABEL_PagedCollectionWillNotBeDisplayed {
            get {
                return ResourceManager.GetString("LABEL_PagedCollectionWillNotBeDisplayed", resourceCulture);
            }
        }
        
        internal static string LABEL_PageRowTag {
            get {
                return ResourceManager.GetString("LABEL_PageRowTag", resourceCulture);
            }
        }
        
        internal static string LABEL_Parent {
            get {
                return ResourceManager.GetString("LABEL_Parent", resourceCulture);
            }
        }
        
        internal static string LABEL_Permissions {
            get {
                return ResourceManager.GetString("LABEL_Permissions", resourceCulture);
            }
        }
        
        internal static string LABEL_PIDataArchive {
            get {
                return ResourceManager.GetString("LABEL_PIDataArchive", resourceCulture);
            }
        }
        
        internal static string LABEL_PIPoint {
            get {
                return ResourceManager.GetString("LABEL_PIPoint", resourceCulture);
            }
        }
        
        internal static string LABEL_PIPointAttributeCreated {
            get {
                return ResourceManager.GetString("LABEL_PIPointAttributeCreated", resourceCulture);
            }
        }
        
        internal static string LABEL_PIPointAttributeTemplateCreated {
            get {
                return ResourceManager.GetString("LABEL_PIPointAttributeTemplateCreated", resourceCulture);
            }
        }

        internal static string LABEL_PISystemsDirectoryOptionAutoAdd {
            get {
                return ResourceManager.GetString("LABEL_PISystemsDirectoryOptionAutoAdd", resourceCulture);
            }
        }
        
        internal static string LABEL_PISystemsDirectoryOptionAutoAddAndResolveName {
            get {
                return ResourceManager.GetString("LABEL_PISystemsDirectoryOptionAutoAddAndResolveName", resourceCulture);
            }
        }

        internal static string LABEL_PISystemsDirectoryOptionNone {
            get {
                return ResourceManager.GetString("LABEL_PISystemsDirectoryOptionNone", resourceCulture);
            }
        }
        
        internal static string LABEL_PITime {
            get {
                return ResourceManager.GetString("LABEL_PITime", resourceCulture);
            }
        }
        
        internal static string LABEL_PIValue {
            get {
                return ResourceManager.GetString("LABEL_PIValue", resourceCulture);
            }
        }
        
        internal static string LABEL_PortTypeInput {
            get {
                return ResourceManager.GetString("LABEL_PortTypeInput", resourceCulture);
            }
        }
        
        internal static string LABEL_PortTypeOutput {
            get {
                return ResourceManager.GetString("LABEL_PortTypeOutput", resourceCulture);
            }
        }
        
        internal static string LABEL_PortTypeUndirected {
            get {
                return ResourceManager.GetString("LABEL_PortTypeUndirected", resourceCulture);
            }
        }
        
        internal static string LABEL_PressCancelToStopUpdates {
            get {
                return ResourceManager.GetString("LABEL_PressCancelToStopUpdates", resourceCulture);
            }
        }
        
        internal static string LABEL_PreviousPage {
            get {
                return ResourceManager.GetString("LABEL_PreviousPage", resourceCulture);
            }
        }
        
        internal static string LABEL_PrimaryParent {
            get {
                return ResourceManager.GetString("LABEL_PrimaryParent", resourceCulture);
            }
        }
        
        internal static string LABEL_Publish {
            get {
                return ResourceManager.GetString("LABEL_Publish", resourceCulture);
            }
        }
        
        internal static string LABEL_Query {
            get {
                return ResourceManager.GetString("LABEL_Query", resourceCulture);
            }
        }
        
        internal static string LABEL_Reason {
            get {
                return ResourceManager.GetString("LABEL_Reason", resourceCulture);
            }
        }
        
        internal static string LABEL_RecaptureValues {
            get {
                return ResourceManager.GetString("LABEL_RecaptureValues", resourceCulture);
            }
        }
        
        internal static string LABEL_Reference {
            get {
                return ResourceManager.GetString("LABEL_Reference", resourceCulture);
            }
        }

        internal static string LABEL_ReplaceChildPermsAllUsersAndGroups {
            get {
                return ResourceManager.GetString("LABEL_ReplaceChildPermsAllUsersAndGroups", resourceCulture);
            }
        }
        
        internal static string LABEL_Reserved {
            get {
                return ResourceManager.GetString("LABEL_Reserved", resourceCulture);
            }
        }
        
        internal static string LABEL_RolePrimary {
            get {
                return ResourceManager.GetString("LABEL_RolePrimary", resourceCulture);
            }
        }
        
        internal static string LABEL_RoleSecondary {
            get {
                return ResourceManager.GetString("LABEL_RoleSecondary", resourceCulture);
            }
        }
        
        internal static string LABEL_Run {
            get {
                return ResourceManager.GetString("LABEL_Run", resourceCulture);
            }
        }
        
        internal static string LABEL_Search {
            get {
                return ResourceManager.GetString("LABEL_Search", resourceCulture);
            }
        }

        internal static string LABEL_Seconds {
            get {
                return ResourceManager.GetString("LABEL_Seconds", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityAdmin {
            get {
                return ResourceManager.GetString("LABEL_SecurityAdmin", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityAll {
            get {
                return ResourceManager.GetString("LABEL_SecurityAll", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityAnnotate {
            get {
                return ResourceManager.GetString("LABEL_SecurityAnnotate", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityDelete {
            get {
                return ResourceManager.GetString("LABEL_SecurityDelete", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityExecute {
            get {
                return ResourceManager.GetString("LABEL_SecurityExecute", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityNone {
            get {
                return ResourceManager.GetString("LABEL_SecurityNone", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityRead {
            get {
                return ResourceManager.GetString("LABEL_SecurityRead", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityReadData {
            get {
                return ResourceManager.GetString("LABEL_SecurityReadData", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityReadWrite {
            get {
                return ResourceManager.GetString("LABEL_SecurityReadWrite", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityReadWriteData {
            get {
                return ResourceManager.GetString("LABEL_SecurityReadWriteData", resourceCulture);
            }
        }
        
        internal static string LABEL_SecuritySubscribe {
            get {
                return ResourceManager.GetString("LABEL_SecuritySubscribe", resourceCulture);
            }
        }
        
        internal static string LABEL_SecuritySubscribeOthers {
            get {
                return ResourceManager.GetString("LABEL_SecuritySubscribeOthers", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityWrite {
            get {
                return ResourceManager.GetString("LABEL_SecurityWrite", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityWriteData {
            get {
                return ResourceManager.GetString("LABEL_SecurityWriteData", resourceCulture);
            }
        }
        
        internal static string LABEL_SemicolonSeparatedString {
            get {
                return ResourceManager.GetString("LABEL_SemicolonSeparatedString", resourceCulture);
            }
        }
        
        internal static string LABEL_ServerRolePrimary {
            get {
                return ResourceManager.GetString("LABEL_ServerRolePrimary", resourceCulture);
            }
        }
        
        internal static string LABEL_ServerRoleSecondary {
            get {
                return ResourceManager.GetString("LABEL_ServerRoleSecondary", resourceCulture);
            }
        }

        internal static string LABEL_SetAnalysisReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_SetAnalysisReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_SetCaseReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_SetCaseReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_SetEventFrameReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_SetEventFrameReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_SetModelReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_SetModelReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_SetTransferReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_SetTransferReferenceTemplate", resourceCulture);
            }
        }

        internal static string LABEL_ShowEnumerationSetDifferences {
            get {
                return ResourceManager.GetString("LABEL_ShowEnumerationSetDifferences", resourceCulture);
            }
        }

        internal static string LABEL_ShowingEnumSetStateSetDifferences {
            get {
                return ResourceManager.GetString("LABEL_ShowingEnumSetStateSetDifferences", resourceCulture);
            }
        }
        
        internal static string LABEL_Single {
            get {
                return ResourceManager.GetString("LABEL_Single", resourceCulture);
            }
        }
        
        internal static string LABEL_String {
            get {
                return ResourceManager.GetString("LABEL_String", resourceCulture);
            }
        }
        
        internal static string LABEL_Tag {
            get {
                return ResourceManager.GetString("LABEL_Tag", resourceCulture);
            }
        }
        
        internal static string LABEL_Template {
            get {
                return ResourceManager.GetString("LABEL_Template", resourceCulture);
            }
        }
        
        internal static string LABEL_TimeExampleCue {
            get {
                return ResourceManager.GetString("LABEL_TimeExampleCue", resourceCulture);
            }
        }
        
        internal static string LABEL_TimeRange {
            get {
                return ResourceManager.GetString("LABEL_TimeRange", resourceCulture);
            }
        }
        
        internal static string LABEL_TotalCountSoFar {
            get {
                return ResourceManager.GetString("LABEL_TotalCountSoFar", resourceCulture);
            }
        }
        
        internal static string LABEL_TransferTemplate {
            get {
                return ResourceManager.GetString("LABEL_TransferTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_Trend {
            get {
                return ResourceManager.GetString("LABEL_Trend", resourceCulture);
            }
        }
        
        internal static string LABEL_UndoCheckOut {
            get {
                return ResourceManager.GetString("LABEL_UndoCheckOut", resourceCulture);
            }
        }

        internal static string LABEL_Unlock {
            get {
                return ResourceManager.GetString("LABEL_Unlock", resourceCulture);
            }
        }

        internal static string LABEL_UOMFormula {
            get {
                return ResourceManager.GetString("LABEL_UOMFormula", resourceCulture);
            }
        }
        
        internal static string LABEL_Update {
            get {
                return ResourceManager.GetString("LABEL_Update", resourceCulture);
            }
        }

        internal static string LABEL_UpdateChildPermsForModifiedUsers {
            get {
                return ResourceManager.GetString("LABEL_UpdateChildPermsForModifiedUsers", resourceCulture);
            }
        }

        internal static string LABEL_ValueType {
            get {
                return ResourceManager.GetString("LABEL_ValueType", resourceCulture);
            }
        }

        internal static string LABEL_WaitingOnSyncStatus {
            get {
                return ResourceManager.GetString("LABEL_WaitingOnSyncStatus", resourceCulture);
            }
        }
        
        internal static string LABEL_Yes {
            get {
                return ResourceManager.GetString("LABEL_Yes", resourceCulture);
            }
        }
        
        internal static string LINK_Add {
            get {
                return ResourceManager.GetString("LINK_Add", resourceCulture);
            }
        }
        
        internal static string LINK_Delete {
            get {
                return ResourceManager.GetString("LINK_Delete", resourceCulture);
            }
        }
        
        internal static string LINK_Edit {
            get {
                return ResourceManager.GetString("LINK_Edit", resourceCulture);
            }
        }
        
        internal static string LINK_End {
            get {
                return ResourceManager.GetString("LINK_End", resourceCulture);
            }
        }

        internal static string LINK_Home {
            get {
                return ResourceManager.GetString("LINK_Home", resourceCulture);
            }
        }
        
        internal static string LINK_Initialize {
            get {
                return ResourceManager.GetString("LINK_Initialize", resourceCulture);
            }
        }
        
        internal static string LINK_More {
            get {
                return ResourceManager.GetString("LINK_More", resourceCulture);
            }
        }
        
        internal static string LINK_Next {
            get {
                return ResourceManager.GetString("LINK_Next", resourceCulture);
            }
        }
        
        internal static string LINK_Previous {
            get {
                return ResourceManager.GetString("LINK_Previous", resourceCulture);
            }
        }

        internal static string LINK_Unknown {
            get {
                return ResourceManager.GetString("LINK_Unknown", resourceCulture);
            }
        }
        
        internal static string MENU_Abbreviation {
            get {
                return ResourceManager.GetString("MENU_Abbreviation", resourceCulture);
            }
        }
        
        internal static string MENU_Account {
            get {
                return ResourceManager.GetString("MENU_Account", resourceCulture);
            }
        }
        
        internal static string MENU_AcknowledgeEventFrame {
            get {
                return ResourceManager.GetString("MENU_AcknowledgeEventFrame", resourceCulture);
            }
        }
        
        internal static string MENU_AddAnalysisRule {
            get {
                return ResourceManager.GetString("MENU_AddAnalysisRule", resourceCulture);
            }
        }

        internal static string MENU_AddAnalysisRuleChild {
            get {
                return ResourceManager.GetString("MENU_AddAnalysisRuleChild", resourceCulture);
            }
        }

        internal static string MENU_AddAttachment {
            get {
                return ResourceManager.GetString("MENU_AddAttachment", resourceCulture);
            }
        }
        
        internal static string MENU_AddAttributeToTemplate {
            get {
                return ResourceManager.GetString("MENU_AddAttributeToTemplate", resourceCulture);
            }
        }
        
        internal static string MENU_AddColumn {
            get {
                return ResourceManager.GetString("MENU_AddColumn", resourceCulture);
            }
        }

        internal static string MENU_AddElement {
            get {
                return ResourceManager.GetString("MENU_AddElement", resourceCulture);
            }
        }

        internal static string MENU_AddElementToCase {
            get {
                return ResourceManager.GetString("MENU_AddElementToCase", resourceCulture);
            }
        }

        internal static string MENU_AddEventFrame {
            get {
                return ResourceManager.GetString("MENU_AddEventFrame", resourceCulture);
            }
        }

        internal static string MENU_AddInput {
            get {
                return ResourceManager.GetString("MENU_AddInput", resourceCulture);
            }
        }

        internal static string MENU_AddOrModifyAttachment {
            get {
                return ResourceManager.GetString("MENU_AddOrModifyAttachment", resourceCulture);
            }
        }

        internal static string MENU_AddPortToTemplate {
            get {
                return ResourceManager.GetString("MENU_AddPortToTemplate", resourceCulture);
            }
        }

        internal static string MENU_AddTemplateReference {
            get {
                return ResourceManager.GetString("MENU_AddTemplateReference", resourceCulture);
            }
        }

        internal static string MENU_AddTimeRule {
            get {
                return ResourceManager.GetString("MENU_AddTimeRule", resourceCulture);
            }
        }

        internal static string MENU_AddTimeRuleChild {
            get {
                return ResourceManager.GetString("MENU_AddTimeRuleChild", resourceCulture);
            }
        }

        internal static string MENU_AddToTrend {
            get {
                return ResourceManager.GetString("MENU_AddToTrend", resourceCulture);
            }
        }
        
        internal static string MENU_AdjustedValue {
            get {
                return ResourceManager.GetString("MENU_AdjustedValue", resourceCulture);
            }
        }

        internal static string MENU_AdjustedValueIndicator {
            get {
                return ResourceManager.GetString("MENU_AdjustedValueIndicator", resourceCulture);
            }
        }

        internal static string MENU_Adjustments {
            get {
                return ResourceManager.GetString("MENU_Adjustments", resourceCulture);
            }
        }
        
        internal static string MENU_AdvancedSearchRemove {
            get {
                return ResourceManager.GetString("MENU_AdvancedSearchRemove", resourceCulture);
            }
        }
        
        internal static string MENU_AllowedCategories {
            get {
                return ResourceManager.GetString("MENU_AllowedCategories", resourceCulture);
            }
        }
        
        internal static string MENU_AllowedChildElementTemplate {
            get {
                return ResourceManager.GetString("MENU_AllowedChildElementTemplate", resourceCulture);
            }
        }

        internal static string MENU_AllowedElementTemplate {
            get {
                return ResourceManager.GetString("MENU_AllowedElementTemplate", resourceCulture);
            }
        }

        internal static string MENU_AllowedElementTemplates {
            get {
                return ResourceManager.GetString("MENU_AllowedElementTemplates", resourceCulture);
            }
        }
        
        internal static string MENU_AllowedParentElementTemplate {
            get {
                return ResourceManager.GetString("MENU_AllowedParentElementTemplate", resourceCulture);
            }
        }
        
        internal static string MENU_AnalysisItem {
            get {
                return ResourceManager.GetString("MENU_AnalysisItem", resourceCulture);
            }
        }
        
        internal static string MENU_AnalysisItemBitmapQualifier {
            get {
                return ResourceManager.GetString("MENU_AnalysisItemBitmapQualifier", resourceCulture);
            }
        }
        
        internal static string MENU_AnalysisTemplateItemBitmapQualifier {
            get {
                return ResourceManager.GetString("MENU_AnalysisTemplateItemBitmapQualifier", resourceCulture);
            }
        }
        
        internal static string MENU_Annotate {
            get {
                return ResourceManager.GetString("MENU_Annotate", resourceCulture);
            }
        }

        internal static string MENU_Apply {
            get {
                return ResourceManager.GetString("MENU_Apply", resourceCulture);
            }
        }

        internal static string MENU_ApplyChanges {
            get {
                return ResourceManager.GetString("MENU_ApplyChanges", resourceCulture);
            }
        }
        
        internal static string MENU_ArrayTypes {
            get {
                return ResourceManager.GetString("MENU_ArrayTypes", resourceCulture);
            }
        }

        internal static string MENU_Attachment {
            get {
                return ResourceManager.GetString("MENU_Attachment", resourceCulture);
            }
        }
        
        internal static string MENU_AttibuteValueColumns {
            get {
                return ResourceManager.GetString("MENU_AttibuteValueColumns", resourceCulture);
            }
        }
        
        internal static string MENU_AuditTrail {
            get {
                return ResourceManager.GetString("MENU_AuditTrail", resourceCulture);
            }
        }
        
        internal static string MENU_AuditTrailEvents {
            get {
                return ResourceManager.GetString("MENU_AuditTrailEvents", resourceCulture);
            }
        }
        
        internal static string MENU_BasicTypes {
            get {
                return ResourceManager.GetString("MENU_BasicTypes", resourceCulture);
            }
        }

        internal static string MENU_BufferingManager {
            get {
                return ResourceManager.GetString("MENU_BufferingManager", resourceCulture);
            }
        }
        
        internal static string MENU_CanonicalUOM {
            get {
                return ResourceManager.GetString("MENU_CanonicalUOM", resourceCulture);
            }
        }

        internal static string MENU_CaptureValues {
            get {
                return ResourceManager.GetString("MENU_CaptureValues", resourceCulture);
            }
        }

        internal static string MENU_CaseCriteria {
            get {
                return ResourceManager.GetString("MENU_CaseCriteria", resourceCulture);
            }
        }

        internal static string MENU_Categories {
            get {
                return ResourceManager.GetString("MENU_Categories", resourceCulture);
            }
        }
        
        internal static string MENU_Categorize {
            get {
                return ResourceManager.GetString("MENU_Categorize", resourceCulture);
            }
        }
        
        internal static string MENU_Category {
            get {
                return ResourceManager.GetString("MENU_Category", resourceCulture);
            }
        }
        
        internal static string MENU_ChangeAttachment {
            get {
                return ResourceManager.GetString("MENU_ChangeAttachment", resourceCulture);
            }
        }
        
        internal static string MENU_ChangeDisplayUOM {
            get {
                return ResourceManager.GetString("MENU_ChangeDisplayUOM", resourceCulture);
            }
        }

        internal static string MENU_ChangeElementTemplate {
            get {
                return ResourceManager.GetString("MENU_ChangeElementTemplate", resourceCulture);
            }
        }
        
        internal static string MENU_ChangeReferenceType {
            get {
                return ResourceManager.GetString("MENU_ChangeReferenceType", resourceCulture);
            }
        }
        
        internal static string MENU_CheckIn {
            get {
                return ResourceManager.GetString("MENU_CheckIn", resourceCulture);
            }
        }

        internal static string MENU_CheckOut {
            get {
                return ResourceManager.GetString("MENU_CheckOut", resourceCulture);
            }
        }

        internal static string MENU_ChildName {
            get {
                return ResourceManager.GetString("MENU_ChildName", resourceCulture);
            }
        }

        internal static string MENU_ClearAdjustment {
            get {
                return ResourceManager.GetString("MENU_ClearAdjustment", resourceCulture);
            }
        }
        
        internal static string MENU_ClearAllAdjustments {
            get {
                return ResourceManager.GetString("MENU_ClearAllAdjustments", resourceCulture);
            }
        }

        internal static string MENU_CollapseAll {
            get {
                return ResourceManager.GetString("MENU_CollapseAll", resourceCulture);
            }
        }
        
        internal static string MENU_ColumnVisibility {
            get {
                return ResourceManager.GetString("MENU_ColumnVisibility", resourceCulture);
            }
        }
        
        internal static string MENU_Comment {
            get {
                return ResourceManager.GetString("MENU_Comment", resourceCulture);
            }
        }
        
        internal static string MENU_ConfigurationAttributes {
            get {
                return ResourceManager.GetString("MENU_ConfigurationAttributes", resourceCulture);
            }
        }
        
        internal static string MENU_ConfigurationItem {
            get {
                return ResourceManager.GetString("MENU_ConfigurationItem", resourceCulture);
            }
        }
        
        internal static string MENU_ConfigurationItemBitmapQualifier {
            get {
                return ResourceManager.GetString("MENU_ConfigurationItemBitmapQualifier", resourceCulture);
            }
        }
        
        internal static string MENU_ConfigurePageSize {
            get {
                return ResourceManager.GetString("MENU_ConfigurePageSize", resourceCulture);
            }
        }

        internal static string MENU_Connect {
            get {
                return ResourceManager.GetString("MENU_Connect", resourceCulture);
            }
        }
        
        internal static string MENU_ConnectAs {
            get {
                return ResourceManager.GetString("MENU_ConnectAs", resourceCulture);
            }
        }
        
        internal static string MENU_ConnectionDelete {
            get {
                return ResourceManager.GetString("MENU_ConnectionDelete", resourceCulture);
            }
        }
        
        internal static string MENU_ConnectionDeleteAll {
            get {
                return ResourceManager.GetString("MENU_ConnectionDeleteAll", resourceCulture);
            }
        }
        
        internal static string MENU_ConnectionType {
            get {
                return ResourceManager.GetString("MENU_ConnectionType", resourceCulture);
            }
        }

        internal static string MENU_ConnectToMember {
            get {
                return ResourceManager.GetString("MENU_ConnectToMember", resourceCulture);
            }
        }

        internal static string MENU_ConnectToPrimary {
            get {
                return ResourceManager.GetString("MENU_ConnectToPrimary", resourceCulture);
            }
        }

        internal static string MENU_ContactType {
            get {
                return ResourceManager.GetString("MENU_ContactType", resourceCulture);
            }
        }
        
        internal static string MENU_Convert {
            get {
                return ResourceManager.GetString("MENU_Convert", resourceCulture);
            }
        }
        
        internal static string MENU_ConvertToElement {
            get {
                return ResourceManager.GetString("MENU_ConvertToElement", resourceCulture);
            }
        }
        
        internal static string MENU_ConvertToModel {
            get {
                return ResourceManager.GetString("MENU_ConvertToModel", resourceCulture);
            }
        }
        
        internal static string MENU_ConvertToTemplate {
            get {
                return ResourceManager.GetString("MENU_ConvertToTemplate", resourceCulture);
            }
        }

        internal static string MENU_Copy {
            get {
                return ResourceManager.GetString("MENU_Copy", resourceCulture);
            }
        }

        internal static string MENU_CopyCell {
            get {
                return ResourceManager.GetString("MENU_CopyCell", resourceCulture);
            }
        }
        
        internal static string MENU_CopyPath {
            get {
                return ResourceManager.GetString("MENU_CopyPath", resourceCulture);
            }
        }

        internal static string MENU_CopyTimeStamp {
            get {
                return ResourceManager.GetString("MENU_CopyTimeStamp", resourceCulture);
            }
        }

        internal static string MENU_CreateCollective {
            get {
                return ResourceManager.GetString("MENU_CreateCollective", resourceCulture);
            }
        }

        internal static string MENU_CreateConfig {
            get {
                return ResourceManager.GetString("MENU_CreateConfig", resourceCulture);
            }
        }
        
        internal static string MENU_CreateConfigSpecific {
            get {
                return ResourceManager.GetString("MENU_CreateConfigSpecific", resourceCulture);
            }
        }
        
        internal static string MENU_CreateEnumSetFromStateSet {
            get {
                return ResourceManager.GetString("MENU_CreateEnumSetFromStateSet", resourceCulture);
            }
        }

        internal static string MENU_CreateNotifications {
            get {
                return ResourceManager.GetString("MENU_CreateNotifications", resourceCulture);
            }
        }

        internal static string MENU_CreateVersion {
            get {
                return ResourceManager.GetString("MENU_CreateVersion", resourceCulture);
            }
        }

        internal static string MENU_CreationDate {
            get {
                return ResourceManager.GetString("MENU_CreationDate", resourceCulture);
            }
        }
        
        internal static string MENU_CreationTime {
            get {
                return ResourceManager.GetString("MENU_CreationTime", resourceCulture);
            }
        }

        internal static string MENU_Creator {
            get {
                return ResourceManager.GetString("MENU_Creator", resourceCulture);
            }
        }
        
        internal static string MENU_Cut {
            get {
                return ResourceManager.GetString("MENU_Cut", resourceCulture);
            }
        }

        internal static string MENU_DataDirectionIndicator {
            get {
                return ResourceManager.GetString("MENU_DataDirectionIndicator", resourceCulture);
            }
        }

        internal static string MENU_DataReference {
            get {
                return ResourceManager.GetString("MENU_DataReference", resourceCulture);
            }
        }

        internal static string MENU_DateTime {
            get {
                return ResourceManager.GetString("MENU_DateTime", resourceCulture);
            }
        }

        internal static string MENU_DefaultValue {
            get {
                return ResourceManager.GetString("MENU_DefaultValue", resourceCulture);
            }
        }
        
        internal static string MENU_Delete {
            get {
                return ResourceManager.GetString("MENU_Delete", resourceCulture);
            }
        }
        
        internal static string MENU_DeleteAll {
            get {
                return ResourceManager.GetString("MENU_DeleteAll", resourceCulture);
            }
        }

        internal static string MENU_DeleteAnnotation {
            get {
                return ResourceManager.GetString("MENU_DeleteAnnotation", resourceCulture);
            }
        }

        internal static string MENU_DeleteAttachment {
            get {
                return ResourceManager.GetString("MENU_DeleteAttachment", resourceCulture);
            }
        }
        
        internal static string MENU_DeleteLink {
            get {
                return ResourceManager.GetString("MENU_DeleteLink", resourceCulture);
            }
        }

        internal static string MENU_DerivedCases {
            get {
                return ResourceManager.GetString("MENU_DerivedCases", resourceCulture);
            }
        }

        internal static string MENU_DerivedElements {
            get {
                return ResourceManager.GetString("MENU_DerivedElements", resourceCulture);
            }
        }
        
        internal static string MENU_DerivedEventFrames {
            get {
                return ResourceManager.GetString("MENU_DerivedEventFrames", resourceCulture);
            }
        }

        internal static string MENU_DerivedModels {
            get {
                return ResourceManager.GetString("MENU_DerivedModels", resourceCulture);
            }
        }
        
        internal static string MENU_DerivedNotifications {
            get {
                return ResourceManager.GetString("MENU_DerivedNotifications", resourceCulture);
            }
        }

        internal static string MENU_DerivedTransfers {
            get {
                return ResourceManager.GetString("MENU_DerivedTransfers", resourceCulture);
            }
        }
        
        internal static string MENU_Description {
            get {
                return ResourceManager.GetString("MENU_Description", resourceCulture);
            }
        }

        internal static string MENU_Destination {
            get {
                return ResourceManager.GetString("MENU_Destination", resourceCulture);
            }
        }

        internal static string MENU_DestinationPort {
            get {
                return ResourceManager.GetString("MENU_DestinationPort", resourceCulture);
            }
        }
        
        internal static string MENU_Disconnect {
            get {
                return ResourceManager.GetString("MENU_Disconnect", resourceCulture);
            }
        }
    }
}
