namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {

        internal static string MENU_SetPrimaryElement {
            get {
                return ResourceManager.GetString("MENU_SetPrimaryElement", resourceCulture);
            }
        }
        
        internal static string MENU_SetPrimaryParent {
            get {
                return ResourceManager.GetString("MENU_SetPrimaryParent", resourceCulture);
            }
        }
        
        internal static string MENU_Settings {
            get {
                return ResourceManager.GetString("MENU_Settings", resourceCulture);
            }
        }
        
        internal static string MENU_Severity {
            get {
                return ResourceManager.GetString("MENU_Severity", resourceCulture);
            }
        }
        
        internal static string MENU_Show {
            get {
                return ResourceManager.GetString("MENU_Show", resourceCulture);
            }
        }
        
        internal static string MENU_ShowAttributes {
            get {
                return ResourceManager.GetString("MENU_ShowAttributes", resourceCulture);
            }
        }
        
        internal static string MENU_ShowCollectiveStatus {
            get {
                return ResourceManager.GetString("MENU_ShowCollectiveStatus", resourceCulture);
            }
        }
        
        internal static string MENU_ShowExcludedAttributes {
            get {
                return ResourceManager.GetString("MENU_ShowExcludedAttributes", resourceCulture);
            }
        }
        
        internal static string MENU_ShowFullPaths {
            get {
                return ResourceManager.GetString("MENU_ShowFullPaths", resourceCulture);
            }
        }
        
        internal static string MENU_ShowHistory {
            get {
                return ResourceManager.GetString("MENU_ShowHistory", resourceCulture);
            }
        }
        
        internal static string MENU_ShowModelConnections {
            get {
                return ResourceManager.GetString("MENU_ShowModelConnections", resourceCulture);
            }
        }
        
        internal static string MENU_ShowPorts {
            get {
                return ResourceManager.GetString("MENU_ShowPorts", resourceCulture);
            }
        }
        
        internal static string MENU_ShowSelectPageNumberDialog {
            get {
                return ResourceManager.GetString("MENU_ShowSelectPageNumberDialog", resourceCulture);
            }
        }
        
        internal static string MENU_Sort {
            get {
                return ResourceManager.GetString("MENU_Sort", resourceCulture);
            }
        }
        
        internal static string MENU_SortByCategory {
            get {
                return ResourceManager.GetString("MENU_SortByCategory", resourceCulture);
            }
        }
        
        internal static string MENU_SortByEndTime {
            get {
                return ResourceManager.GetString("MENU_SortByEndTime", resourceCulture);
            }
        }
        
        internal static string MENU_SortByName {
            get {
                return ResourceManager.GetString("MENU_SortByName", resourceCulture);
            }
        }
        
        internal static string MENU_SortByReferenceType {
            get {
                return ResourceManager.GetString("MENU_SortByReferenceType", resourceCulture);
            }
        }
        
        internal static string MENU_SortBySearchResults {
            get {
                return ResourceManager.GetString("MENU_SortBySearchResults", resourceCulture);
            }
        }
        
        internal static string MENU_SortByStartTime {
            get {
                return ResourceManager.GetString("MENU_SortByStartTime", resourceCulture);
            }
        }
        
        internal static string MENU_SortByState {
            get {
                return ResourceManager.GetString("MENU_SortByState", resourceCulture);
            }
        }
        
        internal static string MENU_SortByTemplate {
            get {
                return ResourceManager.GetString("MENU_SortByTemplate", resourceCulture);
            }
        }
        
        internal static string MENU_SortByTemplateInheritance {
            get {
                return ResourceManager.GetString("MENU_SortByTemplateInheritance", resourceCulture);
            }
        }
        
        internal static string MENU_SortByTemplateReferences {
            get {
                return ResourceManager.GetString("MENU_SortByTemplateReferences", resourceCulture);
            }
        }
        
        internal static string MENU_Source {
            get {
                return ResourceManager.GetString("MENU_Source", resourceCulture);
            }
        }
        
        internal static string MENU_SourcePort {
            get {
                return ResourceManager.GetString("MENU_SourcePort", resourceCulture);
            }
        }
        
        internal static string MENU_StartMemberReplication {
            get {
                return ResourceManager.GetString("MENU_StartMemberReplication", resourceCulture);
            }
        }
        
        internal static string MENU_StartTime {
            get {
                return ResourceManager.GetString("MENU_StartTime", resourceCulture);
            }
        }
        
        internal static string MENU_Status {
            get {
                return ResourceManager.GetString("MENU_Status", resourceCulture);
            }
        }
        
        internal static string MENU_StopMemberReplication {
            get {
                return ResourceManager.GetString("MENU_StopMemberReplication", resourceCulture);
            }
        }
        
        internal static string MENU_Strength {
            get {
                return ResourceManager.GetString("MENU_Strength", resourceCulture);
            }
        }
        
        internal static string MENU_SwitchMember {
            get {
                return ResourceManager.GetString("MENU_SwitchMember", resourceCulture);
            }
        }
        
        internal static string MENU_Synchronized {
            get {
                return ResourceManager.GetString("MENU_Synchronized", resourceCulture);
            }
        }
        
        internal static string MENU_SynchronizeStateSet {
            get {
                return ResourceManager.GetString("MENU_SynchronizeStateSet", resourceCulture);
            }
        }
        
        internal static string MENU_Target {
            get {
                return ResourceManager.GetString("MENU_Target", resourceCulture);
            }
        }
        
        internal static string MENU_Template {
            get {
                return ResourceManager.GetString("MENU_Template", resourceCulture);
            }
        }
        
        internal static string MENU_TemplateBitmapQualifier {
            get {
                return ResourceManager.GetString("MENU_TemplateBitmapQualifier", resourceCulture);
            }
        }
        
        internal static string MENU_TextVisualizer {
            get {
                return ResourceManager.GetString("MENU_TextVisualizer", resourceCulture);
            }
        }
        
        internal static string MENU_TimeSeriesData {
            get {
                return ResourceManager.GetString("MENU_TimeSeriesData", resourceCulture);
            }
        }
        
        internal static string MENU_TimeStamp {
            get {
                return ResourceManager.GetString("MENU_TimeStamp", resourceCulture);
            }
        }
        
        internal static string MENU_TimeZone {
            get {
                return ResourceManager.GetString("MENU_TimeZone", resourceCulture);
            }
        }
        
        internal static string MENU_Trait {
            get {
                return ResourceManager.GetString("MENU_Trait", resourceCulture);
            }
        }
        
        internal static string MENU_Trend {
            get {
                return ResourceManager.GetString("MENU_Trend", resourceCulture);
            }
        }
        
        internal static string MENU_Type {
            get {
                return ResourceManager.GetString("MENU_Type", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_AFAttribute {
            get {
                return ResourceManager.GetString("MENU_TYPE_AFAttribute", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_AFElement {
            get {
                return ResourceManager.GetString("MENU_TYPE_AFElement", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_AFFile {
            get {
                return ResourceManager.GetString("MENU_TYPE_AFFile", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Anything {
            get {
                return ResourceManager.GetString("MENU_TYPE_Anything", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Boolean {
            get {
                return ResourceManager.GetString("MENU_TYPE_Boolean", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Byte {
            get {
                return ResourceManager.GetString("MENU_TYPE_Byte", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_DateTime {
            get {
                return ResourceManager.GetString("MENU_TYPE_DateTime", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Double {
            get {
                return ResourceManager.GetString("MENU_TYPE_Double", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Float {
            get {
                return ResourceManager.GetString("MENU_TYPE_Float", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Guid {
            get {
                return ResourceManager.GetString("MENU_TYPE_Guid", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Int16 {
            get {
                return ResourceManager.GetString("MENU_TYPE_Int16", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Int32 {
            get {
                return ResourceManager.GetString("MENU_TYPE_Int32", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Int64 {
            get {
                return ResourceManager.GetString("MENU_TYPE_Int64", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_Object {
            get {
                return ResourceManager.GetString("MENU_TYPE_Object", resourceCulture);
            }
        }
        
        internal static string MENU_TYPE_String {
            get {
                return ResourceManager.GetString("MENU_TYPE_String", resourceCulture);
            }
        }
        
        internal static string MENU_UndoCheckOut {
            get {
                return ResourceManager.GetString("MENU_UndoCheckOut", resourceCulture);
            }
        }
        
        internal static string MENU_UnitOfMeasure {
            get {
                return ResourceManager.GetString("MENU_UnitOfMeasure", resourceCulture);
            }
        }
        
        internal static string MENU_UnlockEventFrame {
            get {
                return ResourceManager.GetString("MENU_UnlockEventFrame", resourceCulture);
            }
        }
        
        internal static string MENU_UOMClass {
            get {
                return ResourceManager.GetString("MENU_UOMClass", resourceCulture);
            }
        }
        
        internal static string MENU_UseImage {
            get {
                return ResourceManager.GetString("MENU_UseImage", resourceCulture);
            }
        }
        
        internal static string MENU_User {
            get {
                return ResourceManager.GetString("MENU_User", resourceCulture);
            }
        }
        
        internal static string MENU_Value {
            get {
                return ResourceManager.GetString("MENU_Value", resourceCulture);
            }
        }
        
        internal static string MENU_ValueType {
            get {
                return ResourceManager.GetString("MENU_ValueType", resourceCulture);
            }
        }
        
        internal static string MENU_VariableMapping {
            get {
                return ResourceManager.GetString("MENU_VariableMapping", resourceCulture);
            }
        }
        
        internal static string MENU_Version {
            get {
                return ResourceManager.GetString("MENU_Version", resourceCulture);
            }
        }
        
        internal static string MSG_Acknowledge {
            get {
                return ResourceManager.GetString("MSG_Acknowledge", resourceCulture);
            }
        }
        
        internal static string MSG_AcknowledgeAll {
            get {
                return ResourceManager.GetString("MSG_AcknowledgeAll", resourceCulture);
            }
        }
        
        internal static string MSG_AcknowledgePartial {
            get {
                return ResourceManager.GetString("MSG_AcknowledgePartial", resourceCulture);
            }
        }
        
        internal static string MSG_AdditionalErrorMessge {
            get {
                return ResourceManager.GetString("MSG_AdditionalErrorMessge", resourceCulture);
            }
        }
        
        internal static string MSG_AddLibrary {
            get {
                return ResourceManager.GetString("MSG_AddLibrary", resourceCulture);
            }
        }
        
        internal static string MSG_AdjustedInput {
            get {
                return ResourceManager.GetString("MSG_AdjustedInput", resourceCulture);
            }
        }
        
        internal static string MSG_AdjustedOutput {
            get {
                return ResourceManager.GetString("MSG_AdjustedOutput", resourceCulture);
            }
        }
        
        internal static string MSG_AFListDLgStatusRefreshStarted {
            get {
                return ResourceManager.GetString("MSG_AFListDLgStatusRefreshStarted", resourceCulture);
            }
        }
        
        internal static string MSG_AFListViewServerBufferStatusCompleted {
            get {
                return ResourceManager.GetString("MSG_AFListViewServerBufferStatusCompleted", resourceCulture);
            }
        }
        
        internal static string MSG_AFListViewServerBufferStatusInProgress {
            get {
                return ResourceManager.GetString("MSG_AFListViewServerBufferStatusInProgress", resourceCulture);
            }
        }
        
        internal static string MSG_AlreadyCheckedOut {
            get {
                return ResourceManager.GetString("MSG_AlreadyCheckedOut", resourceCulture);
            }
        }
        
        internal static string MSG_AlreadyExists {
            get {
                return ResourceManager.GetString("MSG_AlreadyExists", resourceCulture);
            }
        }
        
        internal static string MSG_AlwaysAskBeforeOpeningOrUploadingFile {
            get {
                return ResourceManager.GetString("MSG_AlwaysAskBeforeOpeningOrUploadingFile", resourceCulture);
            }
        }
        
        internal static string MSG_AnalysisOutputNotFromTargetElement {
            get {
                return ResourceManager.GetString("MSG_AnalysisOutputNotFromTargetElement", resourceCulture);
            }
        }
        
        internal static string MSG_AnalysisOutputNotFromTargetTemplate {
            get {
                return ResourceManager.GetString("MSG_AnalysisOutputNotFromTargetTemplate", resourceCulture);
            }
        }
        
        internal static string MSG_AnnotatedQuality {
            get {
                return ResourceManager.GetString("MSG_AnnotatedQuality", resourceCulture);
            }
        }
        
        internal static string MSG_Annotation {
            get {
                return ResourceManager.GetString("MSG_Annotation", resourceCulture);
            }
        }
        
        internal static string MSG_Annotations {
            get {
                return ResourceManager.GetString("MSG_Annotations", resourceCulture);
            }
        }
        
        internal static string MSG_AreYouSureResetOpenPrompts {
            get {
                return ResourceManager.GetString("MSG_AreYouSureResetOpenPrompts", resourceCulture);
            }
        }
        
        internal static string MSG_AttributeDoesNotRecordedValuesByCount {
            get {
                return ResourceManager.GetString("MSG_AttributeDoesNotRecordedValuesByCount", resourceCulture);
            }
        }
        
        internal static string MSG_AttributeDoesNotSupportArchive {
            get {
                return ResourceManager.GetString("MSG_AttributeDoesNotSupportArchive", resourceCulture);
            }
        }
        
        internal static string MSG_AttributeDoesNotSupportInterpolated {
            get {
                return ResourceManager.GetString("MSG_AttributeDoesNotSupportInterpolated", resourceCulture);
            }
        }
        
        internal static string MSG_AttributeDoesNotSupportPlot {
            get {
                return ResourceManager.GetString("MSG_AttributeDoesNotSupportPlot", resourceCulture);
            }
        }
        
        internal static string MSG_AttributeDoesNotSupportSummary {
            get {
                return ResourceManager.GetString("MSG_AttributeDoesNotSupportSummary", resourceCulture);
            }
        }
        
        internal static string MSG_AttributeSearchOnTemplateWithNoUOM {
            get {
                return ResourceManager.GetString("MSG_AttributeSearchOnTemplateWithNoUOM", resourceCulture);
            }
        }
        
        internal static string MSG_AttributesFound {
            get {
                return ResourceManager.GetString("MSG_AttributesFound", resourceCulture);
            }
        }
        
        internal static string MSG_AUDITTRAIL_NOTENABLED {
            get {
                return ResourceManager.GetString("MSG_AUDITTRAIL_NOTENABLED", resourceCulture);
            }
        }
        
        internal static string MSG_BadQuality {
            get {
                return ResourceManager.GetString("MSG_BadQuality", resourceCulture);
            }
        }
        
        internal static string MSG_BadStatus {
            get {
                return ResourceManager.GetString("MSG_BadStatus", resourceCulture);
            }
        }
        
        internal static string MSG_BeginningReplicationOnSecondaries {
            get {
                return ResourceManager.GetString("MSG_BeginningReplicationOnSecondaries", resourceCulture);
            }
        }
        
        internal static string MSG_CancelConvertToTemplate {
            get {
                return ResourceManager.GetString("MSG_CancelConvertToTemplate", resourceCulture);
            }
        }
        
        internal static string MSG_CannotAddSelfReferentialObject {
            get {
                return ResourceManager.GetString("MSG_CannotAddSelfReferentialObject", resourceCulture);
            }
        }
        
        internal static string MSG_CannotRemoveCategoryFromTemplate {
            get {
                return ResourceManager.GetString("MSG_CannotRemoveCategoryFromTemplate", resourceCulture);
            }
        }
        
        internal static string MSG_CaptureValuesCompleted {
            get {
                return ResourceManager.GetString("MSG_CaptureValuesCompleted", resourceCulture);
            }
        }
        
        internal static string MSG_CaptureValuesCompletedUserCancelled {
            get {
                return ResourceManager.GetString("MSG_CaptureValuesCompletedUserCancelled", resourceCulture);
            }
        }
        
        internal static string MSG_CaptureValuesCompletedUserCancelledWithErrors {
            get {
                return ResourceManager.GetString("MSG_CaptureValuesCompletedUserCancelledWithErrors", resourceCulture);
            }
        }
        
        internal static string MSG_CaptureValuesCompletedWithErrors {
            get {
                return ResourceManager.GetString("MSG_CaptureValuesCompletedWithErrors", resourceCulture);
            }
        }
        
        internal static string MSG_CaptureValuesSucceeded {
            get {
                return ResourceManager.GetString("MSG_CaptureValuesSucceeded", resourceCulture);
            }
        }
        
        internal static string MSG_CaseActionsCompleted {
            get {
                return ResourceManager.GetString("MSG_CaseActionsCompleted", resourceCulture);
            }
        }
        
        internal static string MSG_CheckedOutTo {
            get {
                return ResourceManager.GetString("MSG_CheckedOutTo", resourceCulture);
            }
        }
        
        internal static string MSG_CheckOutCauseCancel {
            get {
                return ResourceManager.GetString("MSG_CheckOutCauseCancel", resourceCulture);
            }
        }
        
        internal static string MSG_CollectInputs {
            get {
                return ResourceManager.GetString("MSG_CollectInputs", resourceCulture);
            }
        }
        
        internal static string MSG_CollectiveCreatedSuccessfully {
            get {
                return ResourceManager.GetString("MSG_CollectiveCreatedSuccessfully", resourceCulture);
            }
        }
        
        internal static string MSG_CollectivesNotRecommended {
            get {
                return ResourceManager.GetString("MSG_CollectivesNotRecommended", resourceCulture);
            }
        }
        
        internal static string MSG_CommitChanges {
            get {
                return ResourceManager.GetString("MSG_CommitChanges", resourceCulture);
            }
        }
        
        internal static string MSG_CompletedReplicationOnSecondaries {
            get {
                return ResourceManager.GetString("MSG_CompletedReplicationOnSecondaries", resourceCulture);
            }
        }
        
        internal static string MSG_CompleteWithColon {
            get {
                return ResourceManager.GetString("MSG_CompleteWithColon", resourceCulture);
            }
        }
        
        internal static string MSG_ConfigStringStoredDiffer {
            get {
                return ResourceManager.GetString("MSG_ConfigStringStoredDiffer", resourceCulture);
            }
        }
        
        internal static string MSG_ConfigStringTemplate {
            get {
                return ResourceManager.GetString("MSG_ConfigStringTemplate", resourceCulture);
            }
        }
        
        internal static string MSG_ConfigStringTemplateStoredDiffer {
            get {
                return ResourceManager.GetString("MSG_ConfigStringTemplateStoredDiffer", resourceCulture);
            }
        }
        
        internal static string MSG_ConfigurationItemCheckedWithDataReference {
            get {
                return ResourceManager.GetString("MSG_ConfigurationItemCheckedWithDataReference", resourceCulture);
            }
        }
        
        internal static string MSG_ConfirmEnumerationValueChange {
            get {
                return ResourceManager.GetString("MSG_ConfirmEnumerationValueChange", resourceCulture);
            }
        }
        
        internal static string MSG_ConnectCancelled {
            get {
                return ResourceManager.GetString("MSG_ConnectCancelled", resourceCulture);
            }
        }
        
        internal static string MSG_ConnectCaption {
            get {
                return ResourceManager.GetString("MSG_ConnectCaption", resourceCulture);
            }
        }
        
        internal static string MSG_Connected {
            get {
                return ResourceManager.GetString("MSG_Connected", resourceCulture);
            }
        }
        
        internal static string MSG_Connecting {
            get {
                return ResourceManager.GetString("MSG_Connecting", resourceCulture);
            }
        }
        
        internal static string MSG_ConnectingDefault {
            get {
                return ResourceManager.GetString("MSG_ConnectingDefault", resourceCulture);
            }
        }
        
        internal static string MSG_CorruptedSDDL {
            get {
                return ResourceManager.GetString("MSG_CorruptedSDDL", resourceCulture);
            }
        }
        
        internal static string MSG_CouldNotCreateAnalysisDR {
            get {
                return ResourceManager.GetString("MSG_CouldNotCreateAnalysisDR", resourceCulture);
            }
        }
        
        internal static string MSG_CouldNotCreatePIPoint {
            get {
                return ResourceManager.GetString("MSG_CouldNotCreatePIPoint", resourceCulture);
            }
        }
        
        internal static string MSG_CouldNotDeleteAllItemsInList {
            get {
                return ResourceManager.GetString("MSG_CouldNotDeleteAllItemsInList", resourceCulture);
            }
        }
        
        internal static string MSG_CouldNotFindAnalysisDRPlugIn {
            get {
                return ResourceManager.GetString("MSG_CouldNotFindAnalysisDRPlugIn", resourceCulture);
            }
        }
        
        internal static string MSG_CreateConfigSpecificSucceeded {
            get {
                return ResourceManager.GetString("MSG_CreateConfigSpecificSucceeded", resourceCulture);
            }
        }
        
        internal static string MSG_CreatedFromAttributeTemplate {
            get {
                return ResourceManager.GetString("MSG_CreatedFromAttributeTemplate", resourceCulture);
            }
        }
        
        internal static string MSG_CreateEnumSetFromStateSet {
            get {
                return ResourceManager.GetString("MSG_CreateEnumSetFromStateSet", resourceCulture);
            }
        }
        
        internal static string MSG_CreateMultipleEnumSetsFromStateSets {
            get {
                return ResourceManager.GetString("MSG_CreateMultipleEnumSetsFromStateSets", resourceCulture);
            }
        }
        
        internal static string MSG_CreateOrUpdateCompleted {
            get {
                return ResourceManager.GetString("MSG_CreateOrUpdateCompleted", resourceCulture);
            }
        }
        
        internal static string MSG_CurrentSyncStatus {
            get {
                return ResourceManager.GetString("MSG_CurrentSyncStatus", resourceCulture);
            }
        }
        
        internal static string MSG_DeleteAnnotationAttachment {
            get {
                return ResourceManager.GetString("MSG_DeleteAnnotationAttachment", resourceCulture);
            }
        }
        
        internal static string MSG_DeleteSearchResult {
            get {
                return ResourceManager.GetString("MSG_DeleteSearchResult", resourceCulture);
            }
        }
        
        internal static string MSG_DeleteUOMBaseClass {
            get {
                return ResourceManager.GetString("MSG_DeleteUOMBaseClass", resourceCulture);
            }
        }
        
        internal static string MSG_DeleteUOMBaseClasses {
            get {
                return ResourceManager.GetString("MSG_DeleteUOMBaseClasses", resourceCulture);
            }
        }
        
        internal static string MSG_Dirty {
            get {
                return ResourceManager.GetString("MSG_Dirty", resourceCulture);
            }
        }
        
        internal static string MSG_DoWishToContinue {
            get {
                return ResourceManager.GetString("MSG_DoWishToContinue", resourceCulture);
            }
        }
        
        internal static string MSG_DoYouWantToCancelAction {
            get {
                return ResourceManager.GetString("MSG_DoYouWantToCancelAction", resourceCulture);
            }
        }
        
        internal static string MSG_DoYouWantToOverwrite {
            get {
                return ResourceManager.GetString("MSG_DoYouWantToOverwrite", resourceCulture);
            }
        }
        
        internal static string MSG_ElementsCollected {
            get {
                return ResourceManager.GetString("MSG_ElementsCollected", resourceCulture);
            }
        }
        
        internal static string MSG_ElementsSelected {
            get {
                return ResourceManager.GetString("MSG_ElementsSelected", resourceCulture);
            }
        }
        
        internal static string MSG_ElementTemplateDoesntAllowExtension {
            get {
                return ResourceManager.GetString("MSG_ElementTemplateDoesntAllowExtension", resourceCulture);
            }
        }
        
        internal static string MSG_EndTimeCannotBeEmpty {
            get {
                return ResourceManager.GetString("MSG_EndTimeCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string MSG_EnterPasswordProviderFailed {
            get {
                return ResourceManager.GetString("MSG_EnterPasswordProviderFailed", resourceCulture);
            }
        }
        
        internal static string MSG_EnterPasswordToUse {
            get {
                return ResourceManager.GetString("MSG_EnterPasswordToUse", resourceCulture);
            }
        }
        
        internal static string MSG_EnumerationSetMismatch {
            get {
                return ResourceManager.GetString("MSG_EnumerationSetMismatch", resourceCulture);
            }
        }
        
        internal static string MSG_EnumerationSetNotFound {
            get {
                return ResourceManager.GetString("MSG_EnumerationSetNotFound", resourceCulture);
            }
        }
        
        internal static string MSG_EnumerationSetNotFoundShort {
            get {
                return ResourceManager.GetString("MSG_EnumerationSetNotFoundShort", resourceCulture);
            }
        }
        
        internal static string MSG_Error {
            get {
                return ResourceManager.GetString("MSG_Error", resourceCulture);
            }
        }
        
        internal static string MSG_ErrorExp {
            get {
                return ResourceManager.GetString("MSG_ErrorExp", resourceCulture);
            }
        }
        
        internal static string MSG_ErrorOccuredDeletingCollective {
            get {
                return ResourceManager.GetString("MSG_ErrorOccuredDeletingCollective", resourceCulture);
            }
        }
        
        internal static string MSG_EventFramesSelected {
            get {
                return ResourceManager.GetString("MSG_EventFramesSelected", resourceCulture);
            }
        }
        
        internal static string MSG_ExtendedProperties {
            get {
                return ResourceManager.GetString("MSG_ExtendedProperties", resourceCulture);
            }
        }
        
        internal static string MSG_ExtendedProperty {
            get {
                return ResourceManager.GetString("MSG_ExtendedProperty", resourceCulture);
            }
        }
        
        internal static string MSG_FailedWithColon {
            get {
                return ResourceManager.GetString("MSG_FailedWithColon", resourceCulture);
            }
        }
        
        internal static string MSG_FileExtensionNotSupported {
            get {
                return ResourceManager.GetString("MSG_FileExtensionNotSupported", resourceCulture);
            }
        }
        
        internal static string MSG_FilesNotSupport {
            get {
                return ResourceManager.GetString("MSG_FilesNotSupport", resourceCulture);
            }
        }
        
        internal static string MSG_FileTooLarge {
            get {
                return ResourceManager.GetString("MSG_FileTooLarge", resourceCulture);
            }
        }
        
        internal static string MSG_FormatActionTimeDifference {
            get {
                return ResourceManager.GetString("MSG_FormatActionTimeDifference", resourceCulture);
            }
        }
        
        internal static string MSG_ForMoreInformation {
            get {
                return ResourceManager.GetString("MSG_ForMoreInformation", resourceCulture);
            }
        }
        
        internal static string MSG_GoodQuality {
            get {
                return ResourceManager.GetString("MSG_GoodQuality", resourceCulture);
            }
        }
        
        internal static string MSG_GroupByPages {
            get {
                return ResourceManager.GetString("MSG_GroupByPages", resourceCulture);
            }
        }
        
        internal static string MSG_HidTheColumn {
            get {
                return ResourceManager.GetString("MSG_HidTheColumn", resourceCulture);
            }
        }
        
        internal static string MSG_InputResult {
            get {
                return ResourceManager.GetString("MSG_InputResult", resourceCulture);
            }
        }
        
        internal static string MSG_InputsCollected {
            get {
                return ResourceManager.GetString("MSG_InputsCollected", resourceCulture);
            }
        }
        
        internal static string MSG_InvalidAttributeValueQueries {
            get {
                return ResourceManager.GetString("MSG_InvalidAttributeValueQueries", resourceCulture);
            }
        }
        
        internal static string MSG_InvalidElementSearchRoot {
            get {
                return ResourceManager.GetString("MSG_InvalidElementSearchRoot", resourceCulture);
            }
        }
        
        internal static string MSG_InvalidSearchRoot {
            get {
                return ResourceManager.GetString("MSG_InvalidSearchRoot", resourceCulture);
            }
        }
        
        internal static string MSG_IsAnnotated {
            get {
                return ResourceManager.GetString("MSG_IsAnnotated", resourceCulture);
            }
        }
        
        internal static string MSG_IsCaptured {
            get {
                return ResourceManager.GetString("MSG_IsCaptured", resourceCulture);
            }
        }
        
        internal static string MSG_IsConfigurationItem {
            get {
                return ResourceManager.GetString("MSG_IsConfigurationItem", resourceCulture);
            }
        }
        
        internal static string MSG_IsIndexed {
            get {
                return ResourceManager.GetString("MSG_IsIndexed", resourceCulture);
            }
        }
        
        internal static string MSG_IsLocked {
            get {
                return ResourceManager.GetString("MSG_IsLocked", resourceCulture);
            }
        }
        
        internal static string MSG_IsLockedAndCaptured {
            get {
                return ResourceManager.GetString("MSG_IsLockedAndCaptured", resourceCulture);
            }
        }
        
        internal static string MSG_IsNotAcknowledged {
            get {
                return ResourceManager.GetString("MSG_IsNotAcknowledged", resourceCulture);
            }
        }
        
        internal static string MSG_IsNotAnnotated {
            get {
                return ResourceManager.GetString("MSG_IsNotAnnotated", resourceCulture);
            }
        }
        
        internal static string MSG_IsNotConfigurationItem {
            get {
                return ResourceManager.GetString("MSG_IsNotConfigurationItem", resourceCulture);
            }
        }
        
        internal static string MSG_IsNotIndexed {
            get {
                return ResourceManager.GetString("MSG_IsNotIndexed", resourceCulture);
            }
        }
        
        internal static string MSG_LibraryAlreadyExists {
            get {
                return ResourceManager.GetString("MSG_LibraryAlreadyExists", resourceCulture);
            }
        }
        
        internal static string MSG_LocalCollectiveChangesCouldBeOverwritten {
            get {
                return ResourceManager.GetString("MSG_LocalCollectiveChangesCouldBeOverwritten", resourceCulture);
            }
        }
        
        internal static string MSG_LocationAttribute {
            get {
                return ResourceManager.GetString("MSG_LocationAttribute", resourceCulture);
            }
        }
        
        internal static string MSG_ManualRefreshCollectionSortLimit {
            get {
                return ResourceManager.GetString("MSG_ManualRefreshCollectionSortLimit", resourceCulture);
            }
        }
        
        internal static string MSG_ManualUploadIsRequired {
            get {
                return ResourceManager.GetString("MSG_ManualUploadIsRequired", resourceCulture);
            }
        }
        
        internal static string MSG_MaximumSearchCountExceeded {
            get {
                return ResourceManager.GetString("MSG_MaximumSearchCountExceeded", resourceCulture);
            }
        }
        
        internal static string MSG_Missing {
            get {
                return ResourceManager.GetString("MSG_Missing", resourceCulture);
            }
        }
        
        internal static string MSG_ModelAnalysisActionFailed {
            get {
                return ResourceManager.GetString("MSG_ModelAnalysisActionFailed", resourceCulture);
            }
        }
        
        internal static string MSG_ModelInCase {
            get {
                return ResourceManager.GetString("MSG_ModelInCase", resourceCulture);
            }
        }
        
        internal static string MSG_ModelNoCase {
            get {
                return ResourceManager.GetString("MSG_ModelNoCase", resourceCulture);
            }
        }
        
        internal static string MSG_Modified {
            get {
                return ResourceManager.GetString("MSG_Modified", resourceCulture);
            }
        }
        
        internal static string MSG_NoAnalysesFound {
            get {
                return ResourceManager.GetString("MSG_NoAnalysesFound", resourceCulture);
            }
        }
        
        internal static string MSG_NoAssociatedResult {
            get {
                return ResourceManager.GetString("MSG_NoAssociatedResult", resourceCulture);
            }
        }
        
        internal static string MSG_NoAttributesFoundContainingCreateConfig {
            get {
                return ResourceManager.GetString("MSG_NoAttributesFoundContainingCreateConfig", resourceCulture);
            }
        }
        
        internal static string MSG_NoDataReferenceConfigured {
            get {
                return ResourceManager.GetString("MSG_NoDataReferenceConfigured", resourceCulture);
            }
        }
    }
}
