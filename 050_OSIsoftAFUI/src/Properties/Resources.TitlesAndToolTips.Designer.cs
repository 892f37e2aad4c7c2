namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {
        
        internal static string TITLE_ReplicationStatus {
            get {
                return ResourceManager.GetString("TITLE_ReplicationStatus", resourceCulture);
            }
        }
        
        internal static string TITLE_Results {
            get {
                return ResourceManager.GetString("TITLE_Results", resourceCulture);
            }
        }
        
        internal static string TITLE_RetrievalMode {
            get {
                return ResourceManager.GetString("TITLE_RetrievalMode", resourceCulture);
            }
        }
        
        internal static string TITLE_RPCMetrics {
            get {
                return ResourceManager.GetString("TITLE_RPCMetrics", resourceCulture);
            }
        }
        
        internal static string TITLE_Sampled {
            get {
                return ResourceManager.GetString("TITLE_Sampled", resourceCulture);
            }
        }

        internal static string TITLE_SaveHistory {
            get {
                return ResourceManager.GetString("TITLE_SaveHistory", resourceCulture);
            }
        }

        internal static string TITLE_SearchEnd {
            get {
                return ResourceManager.GetString("TITLE_SearchEnd", resourceCulture);
            }
        }
        
        internal static string TITLE_Searching {
            get {
                return ResourceManager.GetString("TITLE_Searching", resourceCulture);
            }
        }
        
        internal static string TITLE_SearchResults {
            get {
                return ResourceManager.GetString("TITLE_SearchResults", resourceCulture);
            }
        }
        
        internal static string TITLE_SearchStart {
            get {
                return ResourceManager.GetString("TITLE_SearchStart", resourceCulture);
            }
        }
        
        internal static string TITLE_SelectIdentity {
            get {
                return ResourceManager.GetString("TITLE_SelectIdentity", resourceCulture);
            }
        }
        
        internal static string TITLE_SelectModel {
            get {
                return ResourceManager.GetString("TITLE_SelectModel", resourceCulture);
            }
        }
        
        internal static string TITLE_SelectPrimary {
            get {
                return ResourceManager.GetString("TITLE_SelectPrimary", resourceCulture);
            }
        }
        
        internal static string TITLE_SelectSecondaryServers {
            get {
                return ResourceManager.GetString("TITLE_SelectSecondaryServers", resourceCulture);
            }
        }
        
        internal static string TITLE_ServerOptions {
            get {
                return ResourceManager.GetString("TITLE_ServerOptions", resourceCulture);
            }
        }
        
        internal static string TITLE_Session {
            get {
                return ResourceManager.GetString("TITLE_Session", resourceCulture);
            }
        }
        
        internal static string TITLE_SetReferenceTemplate {
            get {
                return ResourceManager.GetString("TITLE_SetReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_Settings {
            get {
                return ResourceManager.GetString("TITLE_Settings", resourceCulture);
            }
        }
        
        internal static string TITLE_ShowFullPaths {
            get {
                return ResourceManager.GetString("TITLE_ShowFullPaths", resourceCulture);
            }
        }
        
        internal static string TITLE_ShowHistory {
            get {
                return ResourceManager.GetString("TITLE_ShowHistory", resourceCulture);
            }
        }
        
        internal static string TITLE_ShowSearch {
            get {
                return ResourceManager.GetString("TITLE_ShowSearch", resourceCulture);
            }
        }

        internal static string TITLE_SnapShot {
            get {
                return ResourceManager.GetString("TITLE_SnapShot", resourceCulture);
            }
        }
        
        internal static string TITLE_Source {
            get {
                return ResourceManager.GetString("TITLE_Source", resourceCulture);
            }
        }
        
        internal static string TITLE_SourcePort {
            get {
                return ResourceManager.GetString("TITLE_SourcePort", resourceCulture);
            }
        }
        
        internal static string TITLE_StartTime {
            get {
                return ResourceManager.GetString("TITLE_StartTime", resourceCulture);
            }
        }
        
        internal static string TITLE_StateEquals {
            get {
                return ResourceManager.GetString("TITLE_StateEquals", resourceCulture);
            }
        }
        
        internal static string TITLE_StateName {
            get {
                return ResourceManager.GetString("TITLE_StateName", resourceCulture);
            }
        }
        
        internal static string TITLE_StateSetSelection {
            get {
                return ResourceManager.GetString("TITLE_StateSetSelection", resourceCulture);
            }
        }

        internal static string TITLE_StateValue {
            get {
                return ResourceManager.GetString("TITLE_StateValue", resourceCulture);
            }
        }
        
        internal static string TITLE_Statistic {
            get {
                return ResourceManager.GetString("TITLE_Statistic", resourceCulture);
            }
        }
        
        internal static string TITLE_Status {
            get {
                return ResourceManager.GetString("TITLE_Status", resourceCulture);
            }
        }
        
        internal static string TITLE_Strength {
            get {
                return ResourceManager.GetString("TITLE_Strength", resourceCulture);
            }
        }
        
        internal static string TITLE_Substituted {
            get {
                return ResourceManager.GetString("TITLE_Substituted", resourceCulture);
            }
        }
        
        internal static string TITLE_SubstitutedDataReference {
            get {
                return ResourceManager.GetString("TITLE_SubstitutedDataReference", resourceCulture);
            }
        }
        
        internal static string TITLE_Summary {
            get {
                return ResourceManager.GetString("TITLE_Summary", resourceCulture);
            }
        }
        
        internal static string TITLE_SupportsChildren {
            get {
                return ResourceManager.GetString("TITLE_SupportsChildren", resourceCulture);
            }
        }
        
        internal static string TITLE_SynchronizeStateSet {
            get {
                return ResourceManager.GetString("TITLE_SynchronizeStateSet", resourceCulture);
            }
        }
        
        internal static string TITLE_SynchronizeStateSets {
            get {
                return ResourceManager.GetString("TITLE_SynchronizeStateSets", resourceCulture);
            }
        }
        
        internal static string TITLE_SyncStatus {
            get {
                return ResourceManager.GetString("TITLE_SyncStatus", resourceCulture);
            }
        }
        
        internal static string TITLE_TableImport {
            get {
                return ResourceManager.GetString("TITLE_TableImport", resourceCulture);
            }
        }
        
        internal static string TITLE_TableLink {
            get {
                return ResourceManager.GetString("TITLE_TableLink", resourceCulture);
            }
        }
        
        internal static string TITLE_Target {
            get {
                return ResourceManager.GetString("TITLE_Target", resourceCulture);
            }
        }
        
        internal static string TITLE_Template {
            get {
                return ResourceManager.GetString("TITLE_Template", resourceCulture);
            }
        }
        
        internal static string TITLE_TimeCount {
            get {
                return ResourceManager.GetString("TITLE_TimeCount", resourceCulture);
            }
        }
        
        internal static string TITLE_TimeRule {
            get {
                return ResourceManager.GetString("TITLE_TimeRule", resourceCulture);
            }
        }
        
        internal static string TITLE_TimeSeriesData {
            get {
                return ResourceManager.GetString("TITLE_TimeSeriesData", resourceCulture);
            }
        }
        
        internal static string TITLE_TimeStamp {
            get {
                return ResourceManager.GetString("TITLE_TimeStamp", resourceCulture);
            }
        }
        
        internal static string TITLE_TimeZone {
            get {
                return ResourceManager.GetString("TITLE_TimeZone", resourceCulture);
            }
        }
        
        internal static string TITLE_TransferCriteria {
            get {
                return ResourceManager.GetString("TITLE_TransferCriteria", resourceCulture);
            }
        }
        
        internal static string TITLE_Transfers {
            get {
                return ResourceManager.GetString("TITLE_Transfers", resourceCulture);
            }
        }
        
        internal static string TITLE_TransferSearch {
            get {
                return ResourceManager.GetString("TITLE_TransferSearch", resourceCulture);
            }
        }
        
        internal static string TITLE_TransferSearchCriteria {
            get {
                return ResourceManager.GetString("TITLE_TransferSearchCriteria", resourceCulture);
            }
        }
        
        internal static string TITLE_Type {
            get {
                return ResourceManager.GetString("TITLE_Type", resourceCulture);
            }
        }
        
        internal static string TITLE_UAC {
            get {
                return ResourceManager.GetString("TITLE_UAC", resourceCulture);
            }
        }
        
        internal static string TITLE_UnappliedChangesExist {
            get {
                return ResourceManager.GetString("TITLE_UnappliedChangesExist", resourceCulture);
            }
        }
        
        internal static string TITLE_UndoCheckOut {
            get {
                return ResourceManager.GetString("TITLE_UndoCheckOut", resourceCulture);
            }
        }
        
        internal static string TITLE_UnitOfMeasure {
            get {
                return ResourceManager.GetString("TITLE_UnitOfMeasure", resourceCulture);
            }
        }
        
        internal static string TITLE_UOMClass {
            get {
                return ResourceManager.GetString("TITLE_UOMClass", resourceCulture);
            }
        }
        
        internal static string TITLE_UOMFormulaConversion {
            get {
                return ResourceManager.GetString("TITLE_UOMFormulaConversion", resourceCulture);
            }
        }
        
        internal static string TITLE_UOMGroups {
            get {
                return ResourceManager.GetString("TITLE_UOMGroups", resourceCulture);
            }
        }
        
        internal static string TITLE_UpdateTime {
            get {
                return ResourceManager.GetString("TITLE_UpdateTime", resourceCulture);
            }
        }
        
        internal static string TITLE_UseImage {
            get {
                return ResourceManager.GetString("TITLE_UseImage", resourceCulture);
            }
        }
        
        internal static string TITLE_User {
            get {
                return ResourceManager.GetString("TITLE_User", resourceCulture);
            }
        }
        
        internal static string TITLE_Value {
            get {
                return ResourceManager.GetString("TITLE_Value", resourceCulture);
            }
        }
        
        internal static string TITLE_ValueType {
            get {
                return ResourceManager.GetString("TITLE_ValueType", resourceCulture);
            }
        }
        
        internal static string TITLE_VariableMapping {
            get {
                return ResourceManager.GetString("TITLE_VariableMapping", resourceCulture);
            }
        }
        
        internal static string TITLE_VerifyBackup {
            get {
                return ResourceManager.GetString("TITLE_VerifyBackup", resourceCulture);
            }
        }
        
        internal static string TITLE_VerifySelections {
            get {
                return ResourceManager.GetString("TITLE_VerifySelections", resourceCulture);
            }
        }
        
        internal static string TITLE_Version {
            get {
                return ResourceManager.GetString("TITLE_Version", resourceCulture);
            }
        }
        
        internal static string TOOLTIP_Refresh {
            get {
                return ResourceManager.GetString("TOOLTIP_Refresh", resourceCulture);
            }
        }
        
        internal static string TRACE_InterpolatedValues {
            get {
                return ResourceManager.GetString("TRACE_InterpolatedValues", resourceCulture);
            }
        }
        
        internal static string TRACE_PlotValues {
            get {
                return ResourceManager.GetString("TRACE_PlotValues", resourceCulture);
            }
        }
        
        internal static string TRACE_RecordedValues {
            get {
                return ResourceManager.GetString("TRACE_RecordedValues", resourceCulture);
            }
        }
        
        internal static string TT_Acknowledged {
            get {
                return ResourceManager.GetString("TT_Acknowledged", resourceCulture);
            }
        }
        
        internal static string TT_AcknowledgeNotSupported {
            get {
                return ResourceManager.GetString("TT_AcknowledgeNotSupported", resourceCulture);
            }
        }
        
        internal static string TT_AcknowledgePermissions {
            get {
                return ResourceManager.GetString("TT_AcknowledgePermissions", resourceCulture);
            }
        }
        
        internal static string TT_AddBaseUOMClass {
            get {
                return ResourceManager.GetString("TT_AddBaseUOMClass", resourceCulture);
            }
        }
        
        internal static string TT_AllItemsSet {
            get {
                return ResourceManager.GetString("TT_AllItemsSet", resourceCulture);
            }
        }
        
        internal static string TT_AllowExtensions_Element {
            get {
                return ResourceManager.GetString("TT_AllowExtensions_Element", resourceCulture);
            }
        }
        
        internal static string TT_AllowExtensions_EventFrameNotification {
            get {
                return ResourceManager.GetString("TT_AllowExtensions_EventFrameNotification", resourceCulture);
            }
        }
        
        internal static string TT_AlreadyAcknowledged {
            get {
                return ResourceManager.GetString("TT_AlreadyAcknowledged", resourceCulture);
            }
        }
        
        internal static string TT_AnnotationNotSupported {
            get {
                return ResourceManager.GetString("TT_AnnotationNotSupported", resourceCulture);
            }
        }
        
        internal static string TT_AS_Remove {
            get {
                return ResourceManager.GetString("TT_AS_Remove", resourceCulture);
            }
        }
        
        internal static string TT_AS_SearchIdentity {
            get {
                return ResourceManager.GetString("TT_AS_SearchIdentity", resourceCulture);
            }
        }
        
        internal static string TT_AS_SearchMode {
            get {
                return ResourceManager.GetString("TT_AS_SearchMode", resourceCulture);
            }
        }
        
        internal static string TT_AttributeDescription {
            get {
                return ResourceManager.GetString("TT_AttributeDescription", resourceCulture);
            }
        }
        
        internal static string TT_AttributeName {
            get {
                return ResourceManager.GetString("TT_AttributeName", resourceCulture);
            }
        }
        
        internal static string TT_AttributeTemplateDescription {
            get {
                return ResourceManager.GetString("TT_AttributeTemplateDescription", resourceCulture);
            }
        }
        
        internal static string TT_AttributeTemplateName {
            get {
                return ResourceManager.GetString("TT_AttributeTemplateName", resourceCulture);
            }
        }
        
        internal static string TT_AuditTrailAdmin {
            get {
                return ResourceManager.GetString("TT_AuditTrailAdmin", resourceCulture);
            }
        }
        
        internal static string TT_BaseTemplateOnly {
            get {
                return ResourceManager.GetString("TT_BaseTemplateOnly", resourceCulture);
            }
        }
        
        internal static string TT_BaseUnits {
            get {
                return ResourceManager.GetString("TT_BaseUnits", resourceCulture);
            }
        }
        
        internal static string TT_Begin {
            get {
                return ResourceManager.GetString("TT_Begin", resourceCulture);
            }
        }
        
        internal static string TT_CanBeAckedPermission {
            get {
                return ResourceManager.GetString("TT_CanBeAckedPermission", resourceCulture);
            }
        }
        
        internal static string TT_CanBeAckedServerVersion {
            get {
                return ResourceManager.GetString("TT_CanBeAckedServerVersion", resourceCulture);
            }
        }
        
        internal static string TT_CanonicalUOM {
            get {
                return ResourceManager.GetString("TT_CanonicalUOM", resourceCulture);
            }
        }
        
        internal static string TT_cmbConfigurationItem {
            get {
                return ResourceManager.GetString("TT_cmbConfigurationItem", resourceCulture);
            }
        }
        
        internal static string TT_cmbExcluded {
            get {
                return ResourceManager.GetString("TT_cmbExcluded", resourceCulture);
            }
        }
        
        internal static string TT_cmbHidden {
            get {
                return ResourceManager.GetString("TT_cmbHidden", resourceCulture);
            }
        }
        
        internal static string TT_cmbIndexed {
            get {
                return ResourceManager.GetString("TT_cmbIndexed", resourceCulture);
            }
        }
        
        internal static string TT_cmbManualDataEntry {
            get {
                return ResourceManager.GetString("TT_cmbManualDataEntry", resourceCulture);
            }
        }
        
        internal static string TT_ComboBoxNoEntries {
            get {
                return ResourceManager.GetString("TT_ComboBoxNoEntries", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_Misconfigured {
            get {
                return ResourceManager.GetString("TT_ConfigString_Misconfigured", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_MisconfiguredPIPointID {
            get {
                return ResourceManager.GetString("TT_ConfigString_MisconfiguredPIPointID", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_MisconfiguredPIPointName {
            get {
                return ResourceManager.GetString("TT_ConfigString_MisconfiguredPIPointName", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_MisconfiguredPIServerID {
            get {
                return ResourceManager.GetString("TT_ConfigString_MisconfiguredPIServerID", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_MisconfiguredPIServerName {
            get {
                return ResourceManager.GetString("TT_ConfigString_MisconfiguredPIServerName", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_NeedsCreateConfig {
            get {
                return ResourceManager.GetString("TT_ConfigString_NeedsCreateConfig", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_NeedsCreateConfigPIPoint {
            get {
                return ResourceManager.GetString("TT_ConfigString_NeedsCreateConfigPIPoint", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_NoPIPointID {
            get {
                return ResourceManager.GetString("TT_ConfigString_NoPIPointID", resourceCulture);
            }
        }
        
        internal static string TT_ConfigString_NoPIServerID {
            get {
                return ResourceManager.GetString("TT_ConfigString_NoPIServerID", resourceCulture);
            }
        }
        
        internal static string TT_ConfigurePageSize {
            get {
                return ResourceManager.GetString("TT_ConfigurePageSize", resourceCulture);
            }
        }
        
        internal static string TT_ConnectionInfo {
            get {
                return ResourceManager.GetString("TT_ConnectionInfo", resourceCulture);
            }
        }
        
        internal static string TT_ConnectionInfo_AuthenticationInfo {
            get {
                return ResourceManager.GetString("TT_ConnectionInfo_AuthenticationInfo", resourceCulture);
            }
        }
        
        internal static string TT_ConnectionInfoWithPIServerVersionIsUnsupportedWarning {
            get {
                return ResourceManager.GetString("TT_ConnectionInfoWithPIServerVersionIsUnsupportedWarning", resourceCulture);
            }
        }
        
        internal static string TT_CreateAttribute {
            get {
                return ResourceManager.GetString("TT_CreateAttribute", resourceCulture);
            }
        }
        
        internal static string TT_CreateAttributeTemplate {
            get {
                return ResourceManager.GetString("TT_CreateAttributeTemplate", resourceCulture);
            }
        }
        
        internal static string TT_DefaultPIServer {
            get {
                return ResourceManager.GetString("TT_DefaultPIServer", resourceCulture);
            }
        }
        
        internal static string TT_Delete {
            get {
                return ResourceManager.GetString("TT_Delete", resourceCulture);
            }
        }
        
        internal static string TT_DeleteBaseUOMClass {
            get {
                return ResourceManager.GetString("TT_DeleteBaseUOMClass", resourceCulture);
            }
        }
        
        internal static string TT_Description {
            get {
                return ResourceManager.GetString("TT_Description", resourceCulture);
            }
        }
        
        internal static string TT_ElementSearchStatusCue {
            get {
                return ResourceManager.GetString("TT_ElementSearchStatusCue", resourceCulture);
            }
        }
        
        internal static string TT_EmptyString {
            get {
                return ResourceManager.GetString("TT_EmptyString", resourceCulture);
            }
        }
        
        internal static string TT_End {
            get {
                return ResourceManager.GetString("TT_End", resourceCulture);
            }
        }
        
        internal static string TT_EventFrameSearchStatusCue {
            get {
                return ResourceManager.GetString("TT_EventFrameSearchStatusCue", resourceCulture);
            }
        }
        
        internal static string TT_ExcludedAttributeValue {
            get {
                return ResourceManager.GetString("TT_ExcludedAttributeValue", resourceCulture);
            }
        }
        
        internal static string TT_ExcludedAttributeValueNotTemplate {
            get {
                return ResourceManager.GetString("TT_ExcludedAttributeValueNotTemplate", resourceCulture);
            }
        }
        
        internal static string TT_Find {
            get {
                return ResourceManager.GetString("TT_Find", resourceCulture);
            }
        }
        
        internal static string TT_GroupingNotAllowed {
            get {
                return ResourceManager.GetString("TT_GroupingNotAllowed", resourceCulture);
            }
        }
        
        internal static string TT_Hidden {
            get {
                return ResourceManager.GetString("TT_Hidden", resourceCulture);
            }
        }
        
        internal static string TT_Indexed {
            get {
                return ResourceManager.GetString("TT_Indexed", resourceCulture);
            }
        }
        
        internal static string TT_Infinity {
            get {
                return ResourceManager.GetString("TT_Infinity", resourceCulture);
            }
        }
        
        internal static string TT_List {
            get {
                return ResourceManager.GetString("TT_List", resourceCulture);
            }
        }
        
        internal static string TT_Loaded {
            get {
                return ResourceManager.GetString("TT_Loaded", resourceCulture);
            }
        }
        
        internal static string TT_LoadedTime {
            get {
                return ResourceManager.GetString("TT_LoadedTime", resourceCulture);
            }
        }
        
        internal static string TT_LoadedVersion {
            get {
                return ResourceManager.GetString("TT_LoadedVersion", resourceCulture);
            }
        }
        
        internal static string TT_More {
            get {
                return ResourceManager.GetString("TT_More", resourceCulture);
            }
        }
        
        internal static string TT_NamingPatternSamples {
            get {
                return ResourceManager.GetString("TT_NamingPatternSamples", resourceCulture);
            }
        }
        
        internal static string TT_New {
            get {
                return ResourceManager.GetString("TT_New", resourceCulture);
            }
        }
        
        internal static string TT_NewForecast {
            get {
                return ResourceManager.GetString("TT_NewForecast", resourceCulture);
            }
        }
        
        internal static string TT_NewlyAddedEventFrames {
            get {
                return ResourceManager.GetString("TT_NewlyAddedEventFrames", resourceCulture);
            }
        }
        
        internal static string TT_NewlyAddedTransfers {
            get {
                return ResourceManager.GetString("TT_NewlyAddedTransfers", resourceCulture);
            }
        }
        
        internal static string TT_Next {
            get {
                return ResourceManager.GetString("TT_Next", resourceCulture);
            }
        }
        
        internal static string TT_NextPage {
            get {
                return ResourceManager.GetString("TT_NextPage", resourceCulture);
            }
        }
        
        internal static string TT_NextPaging {
            get {
                return ResourceManager.GetString("TT_NextPaging", resourceCulture);
            }
        }
        
        internal static string TT_NoEnumerationConfigured {
            get {
                return ResourceManager.GetString("TT_NoEnumerationConfigured", resourceCulture);
            }
        }
        
        internal static string TT_NoItemsReturnedFromTheSearch {
            get {
                return ResourceManager.GetString("TT_NoItemsReturnedFromTheSearch", resourceCulture);
            }
        }
        
        internal static string TT_NotAcknowledgable {
            get {
                return ResourceManager.GetString("TT_NotAcknowledgable", resourceCulture);
            }
        }
        
        internal static string TT_NotHidden {
            get {
                return ResourceManager.GetString("TT_NotHidden", resourceCulture);
            }
        }
        
        internal static string TT_NotLoaded {
            get {
                return ResourceManager.GetString("TT_NotLoaded", resourceCulture);
            }
        }
        
        internal static string TT_Null {
            get {
                return ResourceManager.GetString("TT_Null", resourceCulture);
            }
        }
        
        internal static string TT_ObjectDeleted {
            get {
                return ResourceManager.GetString("TT_ObjectDeleted", resourceCulture);
            }
        }
        
        internal static string TT_OnlyShowCheckInWhenShiftKeyIsPressed {
            get {
                return ResourceManager.GetString("TT_OnlyShowCheckInWhenShiftKeyIsPressed", resourceCulture);
            }
        }
        
        internal static string TT_OnlyShowUndoCheckoutWhenShiftKeyIsPressed {
            get {
                return ResourceManager.GetString("TT_OnlyShowUndoCheckoutWhenShiftKeyIsPressed", resourceCulture);
            }
        }
        
        internal static string TT_Open {
            get {
                return ResourceManager.GetString("TT_Open", resourceCulture);
            }
        }
        
        internal static string TT_PageRowEnter {
            get {
                return ResourceManager.GetString("TT_PageRowEnter", resourceCulture);
            }
        }
        
        internal static string TT_PageRowHomeEnd {
            get {
                return ResourceManager.GetString("TT_PageRowHomeEnd", resourceCulture);
            }
        }
        
        internal static string TT_PageRowPreviousNext {
            get {
                return ResourceManager.GetString("TT_PageRowPreviousNext", resourceCulture);
            }
        }
        
        internal static string TT_PIServerVersionIsUnsupportedWarning {
            get {
                return ResourceManager.GetString("TT_PIServerVersionIsUnsupportedWarning", resourceCulture);
            }
        }
        
        internal static string TT_PressF2ToShowTextVisualizer {
            get {
                return ResourceManager.GetString("TT_PressF2ToShowTextVisualizer", resourceCulture);
            }
        }
        
        internal static string TT_Previous {
            get {
                return ResourceManager.GetString("TT_Previous", resourceCulture);
            }
        }
        
        internal static string TT_PreviousPage {
            get {
                return ResourceManager.GetString("TT_PreviousPage", resourceCulture);
            }
        }
        
        internal static string TT_PreviousPaging {
            get {
                return ResourceManager.GetString("TT_PreviousPaging", resourceCulture);
            }
        }
        
        internal static string TT_Properties {
            get {
                return ResourceManager.GetString("TT_Properties", resourceCulture);
            }
        }
        
        internal static string TT_Remaining {
            get {
                return ResourceManager.GetString("TT_Remaining", resourceCulture);
            }
        }
        
        internal static string TT_RemoveCriteriaButton {
            get {
                return ResourceManager.GetString("TT_RemoveCriteriaButton", resourceCulture);
            }
        }
        
        internal static string TT_ReturnToOriginalElement {
            get {
                return ResourceManager.GetString("TT_ReturnToOriginalElement", resourceCulture);
            }
        }
        
        internal static string TT_Search {
            get {
                return ResourceManager.GetString("TT_Search", resourceCulture);
            }
        }
        
        internal static string TT_SearchClear {
            get {
                return ResourceManager.GetString("TT_SearchClear", resourceCulture);
            }
        }
        
        internal static string TT_SearchSettings {
            get {
                return ResourceManager.GetString("TT_SearchSettings", resourceCulture);
            }
        }
        
        internal static string TT_SecurityAdmin {
            get {
                return ResourceManager.GetString("TT_SecurityAdmin", resourceCulture);
            }
        }
        
        internal static string TT_SecurityAll {
            get {
                return ResourceManager.GetString("TT_SecurityAll", resourceCulture);
            }
        }
        
        internal static string TT_SecurityAnnotate {
            get {
                return ResourceManager.GetString("TT_SecurityAnnotate", resourceCulture);
            }
        }
        
        internal static string TT_SecurityDelete {
            get {
                return ResourceManager.GetString("TT_SecurityDelete", resourceCulture);
            }
        }
        
        internal static string TT_SecurityExecute {
            get {
                return ResourceManager.GetString("TT_SecurityExecute", resourceCulture);
            }
        }
        
        internal static string TT_SecurityRead {
            get {
                return ResourceManager.GetString("TT_SecurityRead", resourceCulture);
            }
        }
        
        internal static string TT_SecurityReadData {
            get {
                return ResourceManager.GetString("TT_SecurityReadData", resourceCulture);
            }
        }
        
        internal static string TT_SecurityReadWrite {
            get {
                return ResourceManager.GetString("TT_SecurityReadWrite", resourceCulture);
            }
        }
        
        internal static string TT_SecurityReadWriteData {
            get {
                return ResourceManager.GetString("TT_SecurityReadWriteData", resourceCulture);
            }
        }
        
        internal static string TT_SecuritySubscribe {
            get {
                return ResourceManager.GetString("TT_SecuritySubscribe", resourceCulture);
            }
        }
        
        internal static string TT_SecuritySubscribeOthers {
            get {
                return ResourceManager.GetString("TT_SecuritySubscribeOthers", resourceCulture);
            }
        }
        
        internal static string TT_SecurityWrite {
            get {
                return ResourceManager.GetString("TT_SecurityWrite", resourceCulture);
            }
        }
        
        internal static string TT_SecurityWriteData {
            get {
                return ResourceManager.GetString("TT_SecurityWriteData", resourceCulture);
            }
        }
        
        internal static string TT_ServerListDialog {
            get {
                return ResourceManager.GetString("TT_ServerListDialog", resourceCulture);
            }
        }
        
        internal static string TT_ShowSelectPageNumberDialog {
            get {
                return ResourceManager.GetString("TT_ShowSelectPageNumberDialog", resourceCulture);
            }
        }
        
        internal static string TT_SortingNotAllowed {
            get {
                return ResourceManager.GetString("TT_SortingNotAllowed", resourceCulture);
            }
        }
        
        internal static string TT_StartNotificationMigrationApplication {
            get {
                return ResourceManager.GetString("TT_StartNotificationMigrationApplication", resourceCulture);
            }
        }
        
        internal static string TT_SystemListDialog {
            get {
                return ResourceManager.GetString("TT_SystemListDialog", resourceCulture);
            }
        }
        
        internal static string TT_TableImport {
            get {
                return ResourceManager.GetString("TT_TableImport", resourceCulture);
            }
        }
        
        internal static string TT_TableLink {
            get {
                return ResourceManager.GetString("TT_TableLink", resourceCulture);
            }
        }
        
        internal static string TT_TextVisualization {
            get {
                return ResourceManager.GetString("TT_TextVisualization", resourceCulture);
            }
        }
        
        internal static string TT_TopRow {
            get {
                return ResourceManager.GetString("TT_TopRow", resourceCulture);
            }
        }
        
        internal static string TT_Trait_Forecast {
            get {
                return ResourceManager.GetString("TT_Trait_Forecast", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitHi {
            get {
                return ResourceManager.GetString("TT_Trait_LimitHi", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitHiHi {
            get {
                return ResourceManager.GetString("TT_Trait_LimitHiHi", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitLo {
            get {
                return ResourceManager.GetString("TT_Trait_LimitLo", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitLoLo {
            get {
                return ResourceManager.GetString("TT_Trait_LimitLoLo", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitMaximum {
            get {
                return ResourceManager.GetString("TT_Trait_LimitMaximum", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitMinimum {
            get {
                return ResourceManager.GetString("TT_Trait_LimitMinimum", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LimitTarget {
            get {
                return ResourceManager.GetString("TT_Trait_LimitTarget", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LocationAltitude {
            get {
                return ResourceManager.GetString("TT_Trait_LocationAltitude", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LocationLatitude {
            get {
                return ResourceManager.GetString("TT_Trait_LocationLatitude", resourceCulture);
            }
        }
        
        internal static string TT_Trait_LocationLongitude {
            get {
                return ResourceManager.GetString("TT_Trait_LocationLongitude", resourceCulture);
            }
        }
        
        internal static string TT_Trait_Reason {
            get {
                return ResourceManager.GetString("TT_Trait_Reason", resourceCulture);
            }
        }
        
        internal static string TT_TraitNotSelectableForMultipleAttributes {
            get {
                return ResourceManager.GetString("TT_TraitNotSelectableForMultipleAttributes", resourceCulture);
            }
        }
        
        internal static string TT_TraitsNotSupported {
            get {
                return ResourceManager.GetString("TT_TraitsNotSupported", resourceCulture);
            }
        }
        
        internal static string TT_TreeArrangingByNameOnly {
            get {
                return ResourceManager.GetString("TT_TreeArrangingByNameOnly", resourceCulture);
            }
        }
        
        internal static string TT_UndoCheckOut {
            get {
                return ResourceManager.GetString("TT_UndoCheckOut", resourceCulture);
            }
        }
        
        internal static string TT_Unknown {
            get {
                return ResourceManager.GetString("TT_Unknown", resourceCulture);
            }
        }
        
        internal static string TT_UpdateChildPermissionsNotSupported {
            get {
                return ResourceManager.GetString("TT_UpdateChildPermissionsNotSupported", resourceCulture);
            }
        }
        
        internal static string TT_valueDisplayDigits {
            get {
                return ResourceManager.GetString("TT_valueDisplayDigits", resourceCulture);
            }
        }
    }
}
