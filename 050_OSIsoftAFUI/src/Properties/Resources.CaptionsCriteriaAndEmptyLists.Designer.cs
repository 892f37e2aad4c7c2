namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {

        internal static string BTN_Finish {
            get {
                return ResourceManager.GetString("BTN_Finish", resourceCulture);
            }
        }

        internal static string BTN_Link {
            get {
                return ResourceManager.GetString("BTN_Link", resourceCulture);
            }
        }

        internal static string BTN_Next {
            get {
                return ResourceManager.GetString("BTN_Next", resourceCulture);
            }
        }

        internal static string BTN_No {
            get {
                return ResourceManager.GetString("BTN_No", resourceCulture);
            }
        }

        internal static string BTN_OK {
            get {
                return ResourceManager.GetString("BTN_OK", resourceCulture);
            }
        }

        internal static string BTN_OKamp {
            get {
                return ResourceManager.GetString("BTN_OKamp", resourceCulture);
            }
        }

        internal static string BTN_OnlyShowCheckInWhenShiftKeyIsPressed {
            get {
                return ResourceManager.GetString("BTN_OnlyShowCheckInWhenShiftKeyIsPressed", resourceCulture);
            }
        }

        internal static string BTN_OnlyShowUndoCheckoutWhenShiftKeyIsPressed {
            get {
                return ResourceManager.GetString("BTN_OnlyShowUndoCheckoutWhenShiftKeyIsPressed", resourceCulture);
            }
        }

        internal static string BTN_Replace {
            get {
                return ResourceManager.GetString("BTN_Replace", resourceCulture);
            }
        }

        internal static string BTN_Retry {
            get {
                return ResourceManager.GetString("BTN_Retry", resourceCulture);
            }
        }

        internal static string BTN_Unlink {
            get {
                return ResourceManager.GetString("BTN_Unlink", resourceCulture);
            }
        }

        internal static string BTN_Yes {
            get {
                return ResourceManager.GetString("BTN_Yes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ButtonDropDown {
            get {
                object obj = ResourceManager.GetObject("ButtonDropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string CAPTION_BelowMinimum {
            get {
                return ResourceManager.GetString("CAPTION_BelowMinimum", resourceCulture);
            }
        }

        internal static string CAPTION_Canceled {
            get {
                return ResourceManager.GetString("CAPTION_Canceled", resourceCulture);
            }
        }

        internal static string CAPTION_ChangeEnumerationValue {
            get {
                return ResourceManager.GetString("CAPTION_ChangeEnumerationValue", resourceCulture);
            }
        }

        internal static string CAPTION_Checkout {
            get {
                return ResourceManager.GetString("CAPTION_Checkout", resourceCulture);
            }
        }

        internal static string CAPTION_CreateCollective {
            get {
                return ResourceManager.GetString("CAPTION_CreateCollective", resourceCulture);
            }
        }

        internal static string CAPTION_CreateDatabase {
            get {
                return ResourceManager.GetString("CAPTION_CreateDatabase", resourceCulture);
            }
        }

        internal static string CAPTION_DefaultSecurityItem {
            get {
                return ResourceManager.GetString("CAPTION_DefaultSecurityItem", resourceCulture);
            }
        }

        internal static string CAPTION_Info {
            get {
                return ResourceManager.GetString("CAPTION_Info", resourceCulture);
            }
        }

        internal static string CAPTION_InvalidServerNames {
            get {
                return ResourceManager.GetString("CAPTION_InvalidServerNames", resourceCulture);
            }
        }

        internal static string CAPTION_LocationAttribute {
            get {
                return ResourceManager.GetString("CAPTION_LocationAttribute", resourceCulture);
            }
        }

        internal static string CAPTION_Question {
            get {
                return ResourceManager.GetString("CAPTION_Question", resourceCulture);
            }
        }

        internal static string CAPTION_ReplaceExistingDataReference {
            get {
                return ResourceManager.GetString("CAPTION_ReplaceExistingDataReference", resourceCulture);
            }
        }

        internal static string CAPTION_ResetOpenPrompts {
            get {
                return ResourceManager.GetString("CAPTION_ResetOpenPrompts", resourceCulture);
            }
        }

        internal static string CAPTION_RetryCancel {
            get {
                return ResourceManager.GetString("CAPTION_RetryCancel", resourceCulture);
            }
        }

        internal static string CAPTION_RetryIgnore {
            get {
                return ResourceManager.GetString("CAPTION_RetryIgnore", resourceCulture);
            }
        }

        internal static string CAPTION_UnableToSaveMapping {
            get {
                return ResourceManager.GetString("CAPTION_UnableToSaveMapping", resourceCulture);
            }
        }

        internal static string CAPTION_UnableToSaveSecurityChanges {
            get {
                return ResourceManager.GetString("CAPTION_UnableToSaveSecurityChanges", resourceCulture);
            }
        }

        internal static string CAPTION_VerifyFileOpen {
            get {
                return ResourceManager.GetString("CAPTION_VerifyFileOpen", resourceCulture);
            }
        }

        internal static string CAPTION_VerifyFileUpload {
            get {
                return ResourceManager.GetString("CAPTION_VerifyFileUpload", resourceCulture);
            }
        }

        internal static string CAPTION_Warning {
            get {
                return ResourceManager.GetString("CAPTION_Warning", resourceCulture);
            }
        }

        internal static string CHECK_ApplyToRemainingTemplates {
            get {
                return ResourceManager.GetString("CHECK_ApplyToRemainingTemplates", resourceCulture);
            }
        }

        internal static string COMBO_Deleted {
            get {
                return ResourceManager.GetString("COMBO_Deleted", resourceCulture);
            }
        }

        internal static string CRI_AllModes {
            get {
                return ResourceManager.GetString("CRI_AllModes", resourceCulture);
            }
        }

        internal static string CRI_Ascending {
            get {
                return ResourceManager.GetString("CRI_Ascending", resourceCulture);
            }
        }

        internal static string CRI_AutoBoundary {
            get {
                return ResourceManager.GetString("CRI_AutoBoundary", resourceCulture);
            }
        }

        internal static string CRI_BackwardFromEndTime {
            get {
                return ResourceManager.GetString("CRI_BackwardFromEndTime", resourceCulture);
            }
        }

        internal static string CRI_BackwardFromStartTime {
            get {
                return ResourceManager.GetString("CRI_BackwardFromStartTime", resourceCulture);
            }
        }

        internal static string CRI_ByTimeRange {
            get {
                return ResourceManager.GetString("CRI_ByTimeRange", resourceCulture);
            }
        }

        internal static string CRI_Categories {
            get {
                return ResourceManager.GetString("CRI_Categories", resourceCulture);
            }
        }

        internal static string CRI_Department {
            get {
                return ResourceManager.GetString("CRI_Department", resourceCulture);
            }
        }

        internal static string CRI_Descending {
            get {
                return ResourceManager.GetString("CRI_Descending", resourceCulture);
            }
        }

        internal static string CRI_Description {
            get {
                return ResourceManager.GetString("CRI_Description", resourceCulture);
            }
        }

        internal static string CRI_Disabled {
            get {
                return ResourceManager.GetString("CRI_Disabled", resourceCulture);
            }
        }

        internal static string CRI_Enabled {
            get {
                return ResourceManager.GetString("CRI_Enabled", resourceCulture);
            }
        }

        internal static string CRI_EndInclusive {
            get {
                return ResourceManager.GetString("CRI_EndInclusive", resourceCulture);
            }
        }

        internal static string CRI_Error {
            get {
                return ResourceManager.GetString("CRI_Error", resourceCulture);
            }
        }

        internal static string CRI_False {
            get {
                return ResourceManager.GetString("CRI_False", resourceCulture);
            }
        }

        internal static string CRI_ForwardFromEndTime {
            get {
                return ResourceManager.GetString("CRI_ForwardFromEndTime", resourceCulture);
            }
        }

        internal static string CRI_ForwardFromStartTime {
            get {
                return ResourceManager.GetString("CRI_ForwardFromStartTime", resourceCulture);
            }
        }

        internal static string CRI_ID {
            get {
                return ResourceManager.GetString("CRI_ID", resourceCulture);
            }
        }

        internal static string CRI_Inclusive {
            get {
                return ResourceManager.GetString("CRI_Inclusive", resourceCulture);
            }
        }

        internal static string CRI_Inside {
            get {
                return ResourceManager.GetString("CRI_Inside", resourceCulture);
            }
        }

        internal static string CRI_InsideBoundary {
            get {
                return ResourceManager.GetString("CRI_InsideBoundary", resourceCulture);
            }
        }

        internal static string CRI_Interpolated {
            get {
                return ResourceManager.GetString("CRI_Interpolated", resourceCulture);
            }
        }

        internal static string CRI_InterpolatedBoundary {
            get {
                return ResourceManager.GetString("CRI_InterpolatedBoundary", resourceCulture);
            }
        }

        internal static string CRI_Name {
            get {
                return ResourceManager.GetString("CRI_Name", resourceCulture);
            }
        }

        internal static string CRI_None {
            get {
                return ResourceManager.GetString("CRI_None", resourceCulture);
            }
        }

        internal static string CRI_NotReady {
            get {
                return ResourceManager.GetString("CRI_NotReady", resourceCulture);
            }
        }

        internal static string CRI_Outside {
            get {
                return ResourceManager.GetString("CRI_Outside", resourceCulture);
            }
        }

        internal static string CRI_OutsideBoundary {
            get {
                return ResourceManager.GetString("CRI_OutsideBoundary", resourceCulture);
            }
        }

        internal static string CRI_Overlapped {
            get {
                return ResourceManager.GetString("CRI_Overlapped", resourceCulture);
            }
        }

        internal static string CRI_Plot {
            get {
                return ResourceManager.GetString("CRI_Plot", resourceCulture);
            }
        }

        internal static string CRI_Recorded {
            get {
                return ResourceManager.GetString("CRI_Recorded", resourceCulture);
            }
        }

        internal static string CRI_RemoveFilter {
            get {
                return ResourceManager.GetString("CRI_RemoveFilter", resourceCulture);
            }
        }

        internal static string CRI_ShowFilter {
            get {
                return ResourceManager.GetString("CRI_ShowFilter", resourceCulture);
            }
        }

        internal static string CRI_SingleTime {
            get {
                return ResourceManager.GetString("CRI_SingleTime", resourceCulture);
            }
        }

        internal static string CRI_StartInclusive {
            get {
                return ResourceManager.GetString("CRI_StartInclusive", resourceCulture);
            }
        }

        internal static string CRI_StartTime {
            get {
                return ResourceManager.GetString("CRI_StartTime", resourceCulture);
            }
        }

        internal static string CRI_Summary {
            get {
                return ResourceManager.GetString("CRI_Summary", resourceCulture);
            }
        }

        internal static string CRI_Template {
            get {
                return ResourceManager.GetString("CRI_Template", resourceCulture);
            }
        }

        internal static string CRI_TimeRange {
            get {
                return ResourceManager.GetString("CRI_TimeRange", resourceCulture);
            }
        }

        internal static string CRI_True {
            get {
                return ResourceManager.GetString("CRI_True", resourceCulture);
            }
        }

        internal static string CRI_Type {
            get {
                return ResourceManager.GetString("CRI_Type", resourceCulture);
            }
        }

        internal static string DATAGRID_ContainsControlCharacters {
            get {
                return ResourceManager.GetString("DATAGRID_ContainsControlCharacters", resourceCulture);
            }
        }

        internal static string DEFAULT_ExtendedPropertyName {
            get {
                return ResourceManager.GetString("DEFAULT_ExtendedPropertyName", resourceCulture);
            }
        }

        internal static string DESCRIPTION_AnalysisTemplate {
            get {
                return ResourceManager.GetString("DESCRIPTION_AnalysisTemplate", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Annotations {
            get {
                return ResourceManager.GetString("DESCRIPTION_Annotations", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Attribute {
            get {
                return ResourceManager.GetString("DESCRIPTION_Attribute", resourceCulture);
            }
        }

        internal static string DESCRIPTION_AttributeTemplate {
            get {
                return ResourceManager.GetString("DESCRIPTION_AttributeTemplate", resourceCulture);
            }
        }

        internal static string DESCRIPTION_CategoryAnalysis {
            get {
                return ResourceManager.GetString("DESCRIPTION_CategoryAnalysis", resourceCulture);
            }
        }

        internal static string DESCRIPTION_CategoryAttribute {
            get {
                return ResourceManager.GetString("DESCRIPTION_CategoryAttribute", resourceCulture);
            }
        }

        internal static string DESCRIPTION_CategoryElement {
            get {
                return ResourceManager.GetString("DESCRIPTION_CategoryElement", resourceCulture);
            }
        }

        internal static string DESCRIPTION_CategoryNotificationRule {
            get {
                return ResourceManager.GetString("DESCRIPTION_CategoryNotificationRule", resourceCulture);
            }
        }

        internal static string DESCRIPTION_CategoryReferenceType {
            get {
                return ResourceManager.GetString("DESCRIPTION_CategoryReferenceType", resourceCulture);
            }
        }

        internal static string DESCRIPTION_CategoryTable {
            get {
                return ResourceManager.GetString("DESCRIPTION_CategoryTable", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Connection {
            get {
                return ResourceManager.GetString("DESCRIPTION_Connection", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Database {
            get {
                return ResourceManager.GetString("DESCRIPTION_Database", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Element {
            get {
                return ResourceManager.GetString("DESCRIPTION_Element", resourceCulture);
            }
        }

        internal static string DESCRIPTION_ElementTemplate {
            get {
                return ResourceManager.GetString("DESCRIPTION_ElementTemplate", resourceCulture);
            }
        }

        internal static string DESCRIPTION_EnumerationSet {
            get {
                return ResourceManager.GetString("DESCRIPTION_EnumerationSet", resourceCulture);
            }
        }

        internal static string DESCRIPTION_EventFrame {
            get {
                return ResourceManager.GetString("DESCRIPTION_EventFrame", resourceCulture);
            }
        }

        internal static string DESCRIPTION_ExtendedProperties {
            get {
                return ResourceManager.GetString("DESCRIPTION_ExtendedProperties", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Forecasts {
            get {
                return ResourceManager.GetString("DESCRIPTION_Forecasts", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Layer {
            get {
                return ResourceManager.GetString("DESCRIPTION_Layer", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Port {
            get {
                return ResourceManager.GetString("DESCRIPTION_Port", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Table {
            get {
                return ResourceManager.GetString("DESCRIPTION_Table", resourceCulture);
            }
        }

        internal static string DESCRIPTION_TableConnection {
            get {
                return ResourceManager.GetString("DESCRIPTION_TableConnection", resourceCulture);
            }
        }

        internal static string DESCRIPTION_Transfer {
            get {
                return ResourceManager.GetString("DESCRIPTION_Transfer", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EditSecurity {
            get {
                object obj = ResourceManager.GetObject("EditSecurity", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string EMPTYLIST_AFServerDoesntSupportSecurityIdentities {
            get {
                return ResourceManager.GetString("EMPTYLIST_AFServerDoesntSupportSecurityIdentities", resourceCulture);
            }
        }

        internal static string EMPTYLIST_AFServerDoesntSupportSecurityMappings {
            get {
                return ResourceManager.GetString("EMPTYLIST_AFServerDoesntSupportSecurityMappings", resourceCulture);
            }
        }

        internal static string EMPTYLIST_Annotations {
            get {
                return ResourceManager.GetString("EMPTYLIST_Annotations", resourceCulture);
            }
        }

        internal static string EMPTYLIST_CategoryAnalysis {
            get {
                return ResourceManager.GetString("EMPTYLIST_CategoryAnalysis", resourceCulture);
            }
        }

        internal static string EMPTYLIST_CategoryAttribute {
            get {
                return ResourceManager.GetString("EMPTYLIST_CategoryAttribute", resourceCulture);
            }
        }

        internal static string EMPTYLIST_CategoryElement {
            get {
                return ResourceManager.GetString("EMPTYLIST_CategoryElement", resourceCulture);
            }
        }

        internal static string EMPTYLIST_CategoryNotificationRule {
            get {
                return ResourceManager.GetString("EMPTYLIST_CategoryNotificationRule", resourceCulture);
            }
        }

        internal static string EMPTYLIST_CategoryReferenceType {
            get {
                return ResourceManager.GetString("EMPTYLIST_CategoryReferenceType", resourceCulture);
            }
        }

        internal static string EMPTYLIST_CategoryTable {
            get {
                return ResourceManager.GetString("EMPTYLIST_CategoryTable", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ExtendedProperties {
            get {
                return ResourceManager.GetString("EMPTYLIST_ExtendedProperties", resourceCulture);
            }
        }

        internal static string EMPTYLIST_Forecasts {
            get {
                return ResourceManager.GetString("EMPTYLIST_Forecasts", resourceCulture);
            }
        }

        internal static string EMPTYLIST_NoAdditionalSecurityIdentitiesFound {
            get {
                return ResourceManager.GetString("EMPTYLIST_NoAdditionalSecurityIdentitiesFound", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAnalysisTemplatesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAnalysisTemplatesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributesConfiguredForThisCase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributesConfiguredForThisCase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributesConfiguredForThisElement {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributesConfiguredForThisElement", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributesConfiguredForThisEventFrame {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributesConfiguredForThisEventFrame", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributesConfiguredForThisModel {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributesConfiguredForThisModel", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributesConfiguredForThisNotification {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributesConfiguredForThisNotification", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributesConfiguredForThisTransfer {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributesConfiguredForThisTransfer", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisCaseTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisCaseTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisElementTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisElementTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisEventFrameTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisEventFrameTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisModelTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisModelTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisNotificationTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisNotificationTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisTransferTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisTransferTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoCaseTemplatesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoCaseTemplatesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoChildElementsConfiguredForThisElement {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoChildElementsConfiguredForThisElement", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoChildElementsConfiguredForThisModel {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoChildElementsConfiguredForThisModel", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoChildEventFramesConfiguredForThisEventFrame {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoChildEventFramesConfiguredForThisEventFrame", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoConnectionsConfiguredForThisModel {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoConnectionsConfiguredForThisModel", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoDatabasesConfiguredForThisPiSystem {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoDatabasesConfiguredForThisPiSystem", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoElementsConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoElementsConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoElementTemplatesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoElementTemplatesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoEnumerationSetsConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoEnumerationSetsConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoEnumerationValuesConfiguredForThisEnumerationSet {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoEnumerationValuesConfiguredForThisEnumerationSet", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoEventFramesFound {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoEventFramesFound", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoEventFrameTemplatesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoEventFrameTemplatesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoLayersConfiguredForThisModel {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoLayersConfiguredForThisModel", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoModelTemplatesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoModelTemplatesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPiServersConfigured {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPiServersConfigured", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPiSystemsConfigured {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPiSystemsConfigured", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisElement {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisElement", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisElementTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisElementTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisModel {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisModel", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisModelTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisModelTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisNotification {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisNotification", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisNotificationTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisNotificationTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisTransfer {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisTransfer", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoPortsConfiguredForThisTransferTemplate {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoPortsConfiguredForThisTransferTemplate", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoReferencedElementsConfiguredForThisEventFrame {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoReferencedElementsConfiguredForThisEventFrame", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoReferenceTypesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoReferenceTypesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoSecurityIdentitiesConfiguredForThisPISystem {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoSecurityIdentitiesConfiguredForThisPISystem", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoSecurityMappingsConfiguredForThisPISystem {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoSecurityMappingsConfiguredForThisPISystem", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoTableConnectionsConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoTableConnectionsConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoTablesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoTablesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoTransfersFound {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoTransfersFound", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoTransferTemplatesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoTransferTemplatesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoUomClassesConfiguredForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoUomClassesConfiguredForThisDatabase", resourceCulture);
            }
        }

        internal static string EMPTYLIST_ThereAreNoUomsFoundForThisDatabase {
            get {
                return ResourceManager.GetString("EMPTYLIST_ThereAreNoUomsFoundForThisDatabase", resourceCulture);
            }
        }

        internal static string ENUM_DurationUnit_Days {
            get {
                return ResourceManager.GetString("ENUM_DurationUnit_Days", resourceCulture);
            }
        }

        internal static string ENUM_DurationUnit_Hours {
            get {
                return ResourceManager.GetString("ENUM_DurationUnit_Hours", resourceCulture);
            }
        }

        internal static string ENUM_DurationUnit_Minutes {
            get {
                return ResourceManager.GetString("ENUM_DurationUnit_Minutes", resourceCulture);
            }
        }

        internal static string ENUM_DurationUnit_Seconds {
            get {
                return ResourceManager.GetString("ENUM_DurationUnit_Seconds", resourceCulture);
            }
        }

        internal static string ENUM_DurationUnit_Time {
            get {
                return ResourceManager.GetString("ENUM_DurationUnit_Time", resourceCulture);
            }
        }

        internal static string ENUM_EventFrameSearchType_ActiveBetween {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_ActiveBetween", resourceCulture);
            }
        }

        internal static string ENUM_EventFrameSearchType_EndingAfter {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_EndingAfter", resourceCulture);
            }
        }

        internal static string ENUM_EventFrameSearchType_EndingBefore {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_EndingBefore", resourceCulture);
            }
        }

        internal static string ENUM_EventFrameSearchType_EndingBetween {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_EndingBetween", resourceCulture);
            }
        }

        internal static string ENUM_EventFrameSearchType_EntirelyBetween {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_EntirelyBetween", resourceCulture);
            }
        }

        internal static string ENUM_EventFrameSearchType_StartingAfter {
            get {
                return ResourceManager.GetString("ENUM_EventFrameSearchType_StartingAfter", resourceCulture);
            }
        }
    }
}
