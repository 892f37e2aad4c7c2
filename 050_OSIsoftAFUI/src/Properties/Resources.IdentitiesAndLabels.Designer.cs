namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {
        
        internal static string IDENTITY_NotificationContent {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationContent", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationContents {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationContents", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationRule {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationRules {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationRules", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationRuleTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationRuleTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationRuleTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationRuleTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Notifications {
            get {
                return ResourceManager.GetString("IDENTITY_Notifications", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_NotificationTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_NotificationTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PIPoint {
            get {
                return ResourceManager.GetString("IDENTITY_PIPoint", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PIPoints {
            get {
                return ResourceManager.GetString("IDENTITY_PIPoints", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PIPointSearch {
            get {
                return ResourceManager.GetString("IDENTITY_PIPointSearch", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PIPointSearches {
            get {
                return ResourceManager.GetString("IDENTITY_PIPointSearches", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PIServer {
            get {
                return ResourceManager.GetString("IDENTITY_PIServer", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PIServers {
            get {
                return ResourceManager.GetString("IDENTITY_PIServers", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PISystem {
            get {
                return ResourceManager.GetString("IDENTITY_PISystem", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PISystems {
            get {
                return ResourceManager.GetString("IDENTITY_PISystems", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInAnalysisRule {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInAnalysisRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInDataReference {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInDataReference", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInDeliveryChannel {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInDeliveryChannel", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInsAnalysisRule {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInsAnalysisRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInsCollection {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInsCollection", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInsDataReference {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInsDataReference", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInsDeliveryChannel {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInsDeliveryChannel", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInsTimeRule {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInsTimeRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_PlugInTimeRule {
            get {
                return ResourceManager.GetString("IDENTITY_PlugInTimeRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Port {
            get {
                return ResourceManager.GetString("IDENTITY_Port", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Ports {
            get {
                return ResourceManager.GetString("IDENTITY_Ports", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ReferenceType {
            get {
                return ResourceManager.GetString("IDENTITY_ReferenceType", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ReferenceTypes {
            get {
                return ResourceManager.GetString("IDENTITY_ReferenceTypes", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Result {
            get {
                return ResourceManager.GetString("IDENTITY_Result", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Results {
            get {
                return ResourceManager.GetString("IDENTITY_Results", resourceCulture);
            }
        }
        
        internal static string IDENTITY_SearchResult {
            get {
                return ResourceManager.GetString("IDENTITY_SearchResult", resourceCulture);
            }
        }
        
        internal static string IDENTITY_SecurityIdentities {
            get {
                return ResourceManager.GetString("IDENTITY_SecurityIdentities", resourceCulture);
            }
        }
        
        internal static string IDENTITY_SecurityIdentity {
            get {
                return ResourceManager.GetString("IDENTITY_SecurityIdentity", resourceCulture);
            }
        }
        
        internal static string IDENTITY_SecurityMapping {
            get {
                return ResourceManager.GetString("IDENTITY_SecurityMapping", resourceCulture);
            }
        }
        
        internal static string IDENTITY_SecurityMappings {
            get {
                return ResourceManager.GetString("IDENTITY_SecurityMappings", resourceCulture);
            }
        }
        
        internal static string IDENTITY_System {
            get {
                return ResourceManager.GetString("IDENTITY_System", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Systems {
            get {
                return ResourceManager.GetString("IDENTITY_Systems", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Table {
            get {
                return ResourceManager.GetString("IDENTITY_Table", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TableConnection {
            get {
                return ResourceManager.GetString("IDENTITY_TableConnection", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TableConnections {
            get {
                return ResourceManager.GetString("IDENTITY_TableConnections", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Tables {
            get {
                return ResourceManager.GetString("IDENTITY_Tables", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TemplatesCollection {
            get {
                return ResourceManager.GetString("IDENTITY_TemplatesCollection", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TimeRule {
            get {
                return ResourceManager.GetString("IDENTITY_TimeRule", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TimeRules {
            get {
                return ResourceManager.GetString("IDENTITY_TimeRules", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Transfer {
            get {
                return ResourceManager.GetString("IDENTITY_Transfer", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Transfers {
            get {
                return ResourceManager.GetString("IDENTITY_Transfers", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TransferSearch {
            get {
                return ResourceManager.GetString("IDENTITY_TransferSearch", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TransferSearches {
            get {
                return ResourceManager.GetString("IDENTITY_TransferSearches", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TransferTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_TransferTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TransferTemplates {
            get {
                return ResourceManager.GetString("IDENTITY_TransferTemplates", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOM {
            get {
                return ResourceManager.GetString("IDENTITY_UOM", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOMBaseClass {
            get {
                return ResourceManager.GetString("IDENTITY_UOMBaseClass", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOMBaseClasses {
            get {
                return ResourceManager.GetString("IDENTITY_UOMBaseClasses", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOMClass {
            get {
                return ResourceManager.GetString("IDENTITY_UOMClass", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOMClasses {
            get {
                return ResourceManager.GetString("IDENTITY_UOMClasses", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOMDatabase {
            get {
                return ResourceManager.GetString("IDENTITY_UOMDatabase", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UOMs {
            get {
                return ResourceManager.GetString("IDENTITY_UOMs", resourceCulture);
            }
        }
        
        internal static string IDENTITY_View {
            get {
                return ResourceManager.GetString("IDENTITY_View", resourceCulture);
            }
        }
        
        internal static string IDENTITY_Views {
            get {
                return ResourceManager.GetString("IDENTITY_Views", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap imageBackup {
            get {
                object obj = ResourceManager.GetObject("imageBackup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap imageCollectiveFinish {
            get {
                object obj = ResourceManager.GetObject("imageCollectiveFinish", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap imagePickPrimaryType {
            get {
                object obj = ResourceManager.GetObject("imagePickPrimaryType", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap imagePrimary {
            get {
                object obj = ResourceManager.GetObject("imagePrimary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap imageSecondary {
            get {
                object obj = ResourceManager.GetObject("imageSecondary", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap imageVerifySelections {
            get {
                object obj = ResourceManager.GetObject("imageVerifySelections", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Info {
            get {
                object obj = ResourceManager.GetObject("Info", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string INFO_SortResetDueToEdit {
            get {
                return ResourceManager.GetString("INFO_SortResetDueToEdit", resourceCulture);
            }
        }
        
        internal static string LAB {
            get {
                return ResourceManager.GetString("LAB", resourceCulture);
            }
        }
        
        internal static string LABEL_AddAnalysisTemplateReference {
            get {
                return ResourceManager.GetString("LABEL_AddAnalysisTemplateReference", resourceCulture);
            }
        }
        
        internal static string LABEL_AddCaseTemplateReference {
            get {
                return ResourceManager.GetString("LABEL_AddCaseTemplateReference", resourceCulture);
            }
        }
        
        internal static string LABEL_Added {
            get {
                return ResourceManager.GetString("LABEL_Added", resourceCulture);
            }
        }
        
        internal static string LABEL_AddEventFrameTemplateReference {
            get {
                return ResourceManager.GetString("LABEL_AddEventFrameTemplateReference", resourceCulture);
            }
        }
        
        internal static string LABEL_AddEventFrameWithReferenceType {
            get {
                return ResourceManager.GetString("LABEL_AddEventFrameWithReferenceType", resourceCulture);
            }
        }
        
        internal static string LABEL_AddFromEventFrame {
            get {
                return ResourceManager.GetString("LABEL_AddFromEventFrame", resourceCulture);
            }
        }
        
        internal static string LABEL_AddFromModel {
            get {
                return ResourceManager.GetString("LABEL_AddFromModel", resourceCulture);
            }
        }
        
        internal static string LABEL_AddFromTransfer {
            get {
                return ResourceManager.GetString("LABEL_AddFromTransfer", resourceCulture);
            }
        }
        
        internal static string LABEL_AddModelTemplateReference {
            get {
                return ResourceManager.GetString("LABEL_AddModelTemplateReference", resourceCulture);
            }
        }
        
        internal static string LABEL_AddModelWithReferenceType {
            get {
                return ResourceManager.GetString("LABEL_AddModelWithReferenceType", resourceCulture);
            }
        }
        
        internal static string LABEL_AddTransferTemplateReference {
            get {
                return ResourceManager.GetString("LABEL_AddTransferTemplateReference", resourceCulture);
            }
        }
        
        internal static string LABEL_AdvancedFindSearchRootEventFrameTextCue {
            get {
                return ResourceManager.GetString("LABEL_AdvancedFindSearchRootEventFrameTextCue", resourceCulture);
            }
        }
        
        internal static string LABEL_AdvancedFindSearchRootTextCue {
            get {
                return ResourceManager.GetString("LABEL_AdvancedFindSearchRootTextCue", resourceCulture);
            }
        }
        
        internal static string LABEL_AFConnectionPreferenceAny {
            get {
                return ResourceManager.GetString("LABEL_AFConnectionPreferenceAny", resourceCulture);
            }
        }
        
        internal static string LABEL_AFConnectionPreferencePreferPrimary {
            get {
                return ResourceManager.GetString("LABEL_AFConnectionPreferencePreferPrimary", resourceCulture);
            }
        }
        
        internal static string LABEL_AFConnectionPreferenceRequirePrimary {
            get {
                return ResourceManager.GetString("LABEL_AFConnectionPreferenceRequirePrimary", resourceCulture);
            }
        }
        
        internal static string LABEL_AFFile {
            get {
                return ResourceManager.GetString("LABEL_AFFile", resourceCulture);
            }
        }
        
        internal static string LABEL_AllEntry {
            get {
                return ResourceManager.GetString("LABEL_AllEntry", resourceCulture);
            }
        }
        
        internal static string LABEL_AllowedAttributes {
            get {
                return ResourceManager.GetString("LABEL_AllowedAttributes", resourceCulture);
            }
        }
        
        internal static string LABEL_AllowedElementTemplates {
            get {
                return ResourceManager.GetString("LABEL_AllowedElementTemplates", resourceCulture);
            }
        }
        
        internal static string LABEL_AllowedReferenceTypes {
            get {
                return ResourceManager.GetString("LABEL_AllowedReferenceTypes", resourceCulture);
            }
        }
        
        internal static string LABEL_AnalysisDataReferenceCreated {
            get {
                return ResourceManager.GetString("LABEL_AnalysisDataReferenceCreated", resourceCulture);
            }
        }
        
        internal static string LABEL_AnalysisDataReferenceTemplateCreated {
            get {
                return ResourceManager.GetString("LABEL_AnalysisDataReferenceTemplateCreated", resourceCulture);
            }
        }
        
        internal static string LABEL_AnalysisTemplate {
            get {
                return ResourceManager.GetString("LABEL_AnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_Annotations {
            get {
                return ResourceManager.GetString("LABEL_Annotations", resourceCulture);
            }
        }
        
        internal static string LABEL_Any {
            get {
                return ResourceManager.GetString("LABEL_Any", resourceCulture);
            }
        }
        
        internal static string LABEL_ArrayAppend {
            get {
                return ResourceManager.GetString("LABEL_ArrayAppend", resourceCulture);
            }
        }
        
        internal static string LABEL_Backward {
            get {
                return ResourceManager.GetString("LABEL_Backward", resourceCulture);
            }
        }
        
        internal static string LABEL_BelongsToAllLayers {
            get {
                return ResourceManager.GetString("LABEL_BelongsToAllLayers", resourceCulture);
            }
        }
        
        internal static string LABEL_Boolean {
            get {
                return ResourceManager.GetString("LABEL_Boolean", resourceCulture);
            }
        }
        
        internal static string LABEL_Build {
            get {
                return ResourceManager.GetString("LABEL_Build", resourceCulture);
            }
        }
        
        internal static string LABEL_BulkCategoriesFind {
            get {
                return ResourceManager.GetString("LABEL_BulkCategoriesFind", resourceCulture);
            }
        }
        
        internal static string LABEL_BulkCategoriesUpdate {
            get {
                return ResourceManager.GetString("LABEL_BulkCategoriesUpdate", resourceCulture);
            }
        }
        
        internal static string LABEL_ButtonAny {
            get {
                return ResourceManager.GetString("LABEL_ButtonAny", resourceCulture);
            }
        }
        
        internal static string LABEL_Byte {
            get {
                return ResourceManager.GetString("LABEL_Byte", resourceCulture);
            }
        }
        
        internal static string LABEL_CancelButton {
            get {
                return ResourceManager.GetString("LABEL_CancelButton", resourceCulture);
            }
        }
        
        internal static string LABEL_CancellingButton {
            get {
                return ResourceManager.GetString("LABEL_CancellingButton", resourceCulture);
            }
        }
        
        internal static string LABEL_CancelSearch {
            get {
                return ResourceManager.GetString("LABEL_CancelSearch", resourceCulture);
            }
        }
        
        internal static string LABEL_CaptureValues {
            get {
                return ResourceManager.GetString("LABEL_CaptureValues", resourceCulture);
            }
        }
        
        internal static string LABEL_CaseTemplate {
            get {
                return ResourceManager.GetString("LABEL_CaseTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_ChildAnalysisReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_ChildAnalysisReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_ChildCaseReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_ChildCaseReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_ChildEventFrameReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_ChildEventFrameReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_ChildModelReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_ChildModelReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_ChildTransferReferenceTemplate {
            get {
                return ResourceManager.GetString("LABEL_ChildTransferReferenceTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_ChildWithReferenceTypeToChange {
            get {
                return ResourceManager.GetString("LABEL_ChildWithReferenceTypeToChange", resourceCulture);
            }
        }
        
        internal static string LABEL_CloseButton {
            get {
                return ResourceManager.GetString("LABEL_CloseButton", resourceCulture);
            }
        }
        
        internal static string LABEL_CollectElements {
            get {
                return ResourceManager.GetString("LABEL_CollectElements", resourceCulture);
            }
        }
        
        internal static string LABEL_CollectInputs {
            get {
                return ResourceManager.GetString("LABEL_CollectInputs", resourceCulture);
            }
        }
        
        internal static string LABEL_CollectionSortLimit {
            get {
                return ResourceManager.GetString("LABEL_CollectionSortLimit", resourceCulture);
            }
        }
        
        internal static string LABEL_CollectTransfers {
            get {
                return ResourceManager.GetString("LABEL_CollectTransfers", resourceCulture);
            }
        }
        
        internal static string LABEL_CommaFollowedBySpace {
            get {
                return ResourceManager.GetString("LABEL_CommaFollowedBySpace", resourceCulture);
            }
        }
        
        internal static string LABEL_Comment {
            get {
                return ResourceManager.GetString("LABEL_Comment", resourceCulture);
            }
        }
        
        internal static string LABEL_Configuration {
            get {
                return ResourceManager.GetString("LABEL_Configuration", resourceCulture);
            }
        }
        
        internal static string LABEL_Connections {
            get {
                return ResourceManager.GetString("LABEL_Connections", resourceCulture);
            }
        }
        
        internal static string LABEL_ConvertToPIPointAttribute {
            get {
                return ResourceManager.GetString("LABEL_ConvertToPIPointAttribute", resourceCulture);
            }
        }
        
        internal static string LABEL_Creator {
            get {
                return ResourceManager.GetString("LABEL_Creator", resourceCulture);
            }
        }
        
        internal static string LABEL_CustomMapping {
            get {
                return ResourceManager.GetString("LABEL_CustomMapping", resourceCulture);
            }
        }
        
        internal static string LABEL_Data {
            get {
                return ResourceManager.GetString("LABEL_Data", resourceCulture);
            }
        }
        
        internal static string LABEL_DataTable {
            get {
                return ResourceManager.GetString("LABEL_DataTable", resourceCulture);
            }
        }
        
        internal static string LABEL_DateTime {
            get {
                return ResourceManager.GetString("LABEL_DateTime", resourceCulture);
            }
        }
        
        internal static string LABEL_Days {
            get {
                return ResourceManager.GetString("LABEL_Days", resourceCulture);
            }
        }
        
        internal static string LABEL_Default {
            get {
                return ResourceManager.GetString("LABEL_Default", resourceCulture);
            }
        }
        
        internal static string LABEL_DefaultCaseLogFileName {
            get {
                return ResourceManager.GetString("LABEL_DefaultCaseLogFileName", resourceCulture);
            }
        }
        
        internal static string LABEL_DefaultDataColumnName {
            get {
                return ResourceManager.GetString("LABEL_DefaultDataColumnName", resourceCulture);
            }
        }
        
        internal static string LABEL_DefaultEnumerationValueName {
            get {
                return ResourceManager.GetString("LABEL_DefaultEnumerationValueName", resourceCulture);
            }
        }
        
        internal static string LABEL_DefaultReferenceType {
            get {
                return ResourceManager.GetString("LABEL_DefaultReferenceType", resourceCulture);
            }
        }
        
        internal static string LABEL_DefineTable {
            get {
                return ResourceManager.GetString("LABEL_DefineTable", resourceCulture);
            }
        }
        
        internal static string LABEL_Deleted {
            get {
                return ResourceManager.GetString("LABEL_Deleted", resourceCulture);
            }
        }
        
        internal static string LABEL_Description {
            get {
                return ResourceManager.GetString("LABEL_Description", resourceCulture);
            }
        }
        
        internal static string LABEL_Differences {
            get {
                return ResourceManager.GetString("LABEL_Differences", resourceCulture);
            }
        }
        
        internal static string LABEL_DifferencesNone {
            get {
                return ResourceManager.GetString("LABEL_DifferencesNone", resourceCulture);
            }
        }
        
        internal static string LABEL_DigitalStateName {
            get {
                return ResourceManager.GetString("LABEL_DigitalStateName", resourceCulture);
            }
        }
        
        internal static string LABEL_DisconnectButton {
            get {
                return ResourceManager.GetString("LABEL_DisconnectButton", resourceCulture);
            }
        }
        
        internal static string LABEL_Double {
            get {
                return ResourceManager.GetString("LABEL_Double", resourceCulture);
            }
        }
        
        internal static string LABEL_Edited {
            get {
                return ResourceManager.GetString("LABEL_Edited", resourceCulture);
            }
        }
        
        internal static string LABEL_EditSecurity {
            get {
                return ResourceManager.GetString("LABEL_EditSecurity", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementCriteriaTextCue {
            get {
                return ResourceManager.GetString("LABEL_ElementCriteriaTextCue", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeAny {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeAny", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeBoundary {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeBoundary", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeFlow {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeFlow", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeMeasurement {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeMeasurement", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeNode {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeNode", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeNone {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeNone", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeOther {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeOther", resourceCulture);
            }
        }
        
        internal static string LABEL_ElementTypeTransfer {
            get {
                return ResourceManager.GetString("LABEL_ElementTypeTransfer", resourceCulture);
            }
        }
        
        internal static string LABEL_EndTime {
            get {
                return ResourceManager.GetString("LABEL_EndTime", resourceCulture);
            }
        }
        
        internal static string LABEL_EnumerationSet {
            get {
                return ResourceManager.GetString("LABEL_EnumerationSet", resourceCulture);
            }
        }
        
        internal static string LABEL_EnumerationValueName {
            get {
                return ResourceManager.GetString("LABEL_EnumerationValueName", resourceCulture);
            }
        }
        
        internal static string LABEL_EnumNamesMissingAndValuesIncorrect {
            get {
                return ResourceManager.GetString("LABEL_EnumNamesMissingAndValuesIncorrect", resourceCulture);
            }
        }
        
        internal static string LABEL_EnumValueNamesMissing {
            get {
                return ResourceManager.GetString("LABEL_EnumValueNamesMissing", resourceCulture);
            }
        }
        
        internal static string LABEL_EnumValueValuesIncorrect {
            get {
                return ResourceManager.GetString("LABEL_EnumValueValuesIncorrect", resourceCulture);
            }
        }
        
        internal static string LABEL_Error {
            get {
                return ResourceManager.GetString("LABEL_Error", resourceCulture);
            }
        }
        
        internal static string LABEL_EventCount {
            get {
                return ResourceManager.GetString("LABEL_EventCount", resourceCulture);
            }
        }
        
        internal static string LABEL_EventFrameCriteriaTextCue {
            get {
                return ResourceManager.GetString("LABEL_EventFrameCriteriaTextCue", resourceCulture);
            }
        }
        
        internal static string LABEL_EventFrameTemplate {
            get {
                return ResourceManager.GetString("LABEL_EventFrameTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_Excluded {
            get {
                return ResourceManager.GetString("LABEL_Excluded", resourceCulture);
            }
        }
        
        internal static string LABEL_ExtendedProperties {
            get {
                return ResourceManager.GetString("LABEL_ExtendedProperties", resourceCulture);
            }
        }
        
        internal static string LABEL_External {
            get {
                return ResourceManager.GetString("LABEL_External", resourceCulture);
            }
        }
        
        internal static string LABEL_ExternalCommand {
            get {
                return ResourceManager.GetString("LABEL_ExternalCommand", resourceCulture);
            }
        }
        
        internal static string LABEL_ExternalConnection {
            get {
                return ResourceManager.GetString("LABEL_ExternalConnection", resourceCulture);
            }
        }
        
        internal static string LABEL_ExternalPersist {
            get {
                return ResourceManager.GetString("LABEL_ExternalPersist", resourceCulture);
            }
        }
        
        internal static string LABEL_ExternalQuery {
            get {
                return ResourceManager.GetString("LABEL_ExternalQuery", resourceCulture);
            }
        }
        
        internal static string LABEL_ExternalType {
            get {
                return ResourceManager.GetString("LABEL_ExternalType", resourceCulture);
            }
        }
        
        internal static string LABEL_Filter {
            get {
                return ResourceManager.GetString("LABEL_Filter", resourceCulture);
            }
        }
        
        internal static string LABEL_Forward {
            get {
                return ResourceManager.GetString("LABEL_Forward", resourceCulture);
            }
        }
        
        internal static string LABEL_GroupsOrUsers {
            get {
                return ResourceManager.GetString("LABEL_GroupsOrUsers", resourceCulture);
            }
        }
        
        internal static string LABEL_Guid {
            get {
                return ResourceManager.GetString("LABEL_Guid", resourceCulture);
            }
        }
        
        internal static string LABEL_Hidden {
            get {
                return ResourceManager.GetString("LABEL_Hidden", resourceCulture);
            }
        }
        
        internal static string LABEL_Hours {
            get {
                return ResourceManager.GetString("LABEL_Hours", resourceCulture);
            }
        }
        
        internal static string LABEL_Identities {
            get {
                return ResourceManager.GetString("LABEL_Identities", resourceCulture);
            }
        }
        
        internal static string LABEL_IncludeAllCompositionReferences {
            get {
                return ResourceManager.GetString("LABEL_IncludeAllCompositionReferences", resourceCulture);
            }
        }
        
        internal static string LABEL_IncludeAllStrongReferences {
            get {
                return ResourceManager.GetString("LABEL_IncludeAllStrongReferences", resourceCulture);
            }
        }
        
        internal static string LABEL_INDEXED {
            get {
                return ResourceManager.GetString("LABEL_INDEXED", resourceCulture);
            }
        }
        
        internal static string LABEL_InheritAFServerEntry {
            get {
                return ResourceManager.GetString("LABEL_InheritAFServerEntry", resourceCulture);
            }
        }
        
        internal static string LABEL_InheritLocalDefaultEntry {
            get {
                return ResourceManager.GetString("LABEL_InheritLocalDefaultEntry", resourceCulture);
            }
        }
        
        internal static string LABEL_Int16 {
            get {
                return ResourceManager.GetString("LABEL_Int16", resourceCulture);
            }
        }
        
        internal static string LABEL_Int32 {
            get {
                return ResourceManager.GetString("LABEL_Int32", resourceCulture);
            }
        }
        
        internal static string LABEL_Int64 {
            get {
                return ResourceManager.GetString("LABEL_Int64", resourceCulture);
            }
        }
        
        internal static string LABEL_Internal {
            get {
                return ResourceManager.GetString("LABEL_Internal", resourceCulture);
            }
        }
        
        internal static string LABEL_InternalQuery {
            get {
                return ResourceManager.GetString("LABEL_InternalQuery", resourceCulture);
            }
        }
        
        internal static string LABEL_LatestAvailable {
            get {
                return ResourceManager.GetString("LABEL_LatestAvailable", resourceCulture);
            }
        }
        
        internal static string LABEL_List {
            get {
                return ResourceManager.GetString("LABEL_List", resourceCulture);
            }
        }
        
        internal static string LABEL_ListEmpty {
            get {
                return ResourceManager.GetString("LABEL_ListEmpty", resourceCulture);
            }
        }
        
        internal static string LABEL_LocalEntry {
            get {
                return ResourceManager.GetString("LABEL_LocalEntry", resourceCulture);
            }
        }
        
        internal static string LABEL_Lock {
            get {
                return ResourceManager.GetString("LABEL_Lock", resourceCulture);
            }
        }
        
        internal static string LABEL_ManualDataEntry {
            get {
                return ResourceManager.GetString("LABEL_ManualDataEntry", resourceCulture);
            }
        }
        
        internal static string LABEL_ManualRefresh {
            get {
                return ResourceManager.GetString("LABEL_ManualRefresh", resourceCulture);
            }
        }
        
        internal static string LABEL_Mapped {
            get {
                return ResourceManager.GetString("LABEL_Mapped", resourceCulture);
            }
        }
        
        internal static string LABEL_MatchingEnumerationSetNotFoundStateSet {
            get {
                return ResourceManager.GetString("LABEL_MatchingEnumerationSetNotFoundStateSet", resourceCulture);
            }
        }
        
        internal static string LABEL_Minutes {
            get {
                return ResourceManager.GetString("LABEL_Minutes", resourceCulture);
            }
        }
        
        internal static string LABEL_ModelTemplate {
            get {
                return ResourceManager.GetString("LABEL_ModelTemplate", resourceCulture);
            }
        }
    }
}
