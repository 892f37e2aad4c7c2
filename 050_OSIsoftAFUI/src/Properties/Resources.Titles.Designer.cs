namespace OSIsoft.AF.UI.Properties {
    internal partial class Resources {
        
        internal static string SEARCHCHOICE_LessThanOrEqual {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_LessThanOrEqual", resourceCulture);
            }
        }
        
        internal static string SEARCHCHOICE_Like {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_Like", resourceCulture);
            }
        }
        
        internal static string SEARCHCHOICE_NotEqual {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_NotEqual", resourceCulture);
            }
        }
        
        internal static string SEARCHCHOICE_NotLike {
            get {
                return ResourceManager.GetString("SEARCHCHOICE_NotLike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SearchOperationImages {
            get {
                object obj = ResourceManager.GetObject("SearchOperationImages", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SimpleSearch {
            get {
                object obj = ResourceManager.GetObject("SimpleSearch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string SQL_RETRY_COUNT_COLUMN {
            get {
                return ResourceManager.GetString("SQL_RETRY_COUNT_COLUMN", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        internal static string TEXT_ExternalConnection {
            get {
                return ResourceManager.GetString("TEXT_ExternalConnection", resourceCulture);
            }
        }
        
        internal static string TEXT_InternalConnection {
            get {
                return ResourceManager.GetString("TEXT_InternalConnection", resourceCulture);
            }
        }
        
        internal static string TEXT_QueryDateLatestAvailable {
            get {
                return ResourceManager.GetString("TEXT_QueryDateLatestAvailable", resourceCulture);
            }
        }
        
        internal static string TEXTV_EndOfText {
            get {
                return ResourceManager.GetString("TEXTV_EndOfText", resourceCulture);
            }
        }
        
        internal static string TITLE__ReferenceType {
            get {
                return ResourceManager.GetString("TITLE__ReferenceType", resourceCulture);
            }
        }
        
        internal static string TITLE_Abbreviation {
            get {
                return ResourceManager.GetString("TITLE_Abbreviation", resourceCulture);
            }
        }
        
        internal static string TITLE_Acknowledge {
            get {
                return ResourceManager.GetString("TITLE_Acknowledge", resourceCulture);
            }
        }
        
        internal static string TITLE_AddCategory {
            get {
                return ResourceManager.GetString("TITLE_AddCategory", resourceCulture);
            }
        }
        
        internal static string TITLE_AdjustedValue {
            get {
                return ResourceManager.GetString("TITLE_AdjustedValue", resourceCulture);
            }
        }
        
        internal static string TITLE_AFCollectiveManager {
            get {
                return ResourceManager.GetString("TITLE_AFCollectiveManager", resourceCulture);
            }
        }
        
        internal static string TITLE_AFServerConnections {
            get {
                return ResourceManager.GetString("TITLE_AFServerConnections", resourceCulture);
            }
        }
        
        internal static string TITLE_AllowedCategories {
            get {
                return ResourceManager.GetString("TITLE_AllowedCategories", resourceCulture);
            }
        }
        
        internal static string TITLE_AllowedChildElementTemplate {
            get {
                return ResourceManager.GetString("TITLE_AllowedChildElementTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_AllowedElementTemplate {
            get {
                return ResourceManager.GetString("TITLE_AllowedElementTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_AllowedElementTemplates {
            get {
                return ResourceManager.GetString("TITLE_AllowedElementTemplates", resourceCulture);
            }
        }
        
        internal static string TITLE_AllowedParentElementTemplate {
            get {
                return ResourceManager.GetString("TITLE_AllowedParentElementTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_Analyses {
            get {
                return ResourceManager.GetString("TITLE_Analyses", resourceCulture);
            }
        }
        
        internal static string TITLE_Analysis {
            get {
                return ResourceManager.GetString("TITLE_Analysis", resourceCulture);
            }
        }
        
        internal static string TITLE_AnalysisRule {
            get {
                return ResourceManager.GetString("TITLE_AnalysisRule", resourceCulture);
            }
        }
        
        internal static string TITLE_Annotated {
            get {
                return ResourceManager.GetString("TITLE_Annotated", resourceCulture);
            }
        }
        
        internal static string TITLE_ApplyChangesDlg {
            get {
                return ResourceManager.GetString("TITLE_ApplyChangesDlg", resourceCulture);
            }
        }
        
        internal static string TITLE_Archive {
            get {
                return ResourceManager.GetString("TITLE_Archive", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeDataReference {
            get {
                return ResourceManager.GetString("TITLE_AttributeDataReference", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeProperties {
            get {
                return ResourceManager.GetString("TITLE_AttributeProperties", resourceCulture);
            }
        }
        
        internal static string TITLE_Attributes {
            get {
                return ResourceManager.GetString("TITLE_Attributes", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeSearchOnTemplateWithNoUOM {
            get {
                return ResourceManager.GetString("TITLE_AttributeSearchOnTemplateWithNoUOM", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTemplateProperties {
            get {
                return ResourceManager.GetString("TITLE_AttributeTemplateProperties", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTraitHealthElement {
            get {
                return ResourceManager.GetString("TITLE_AttributeTraitHealthElement", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTraitHealthNoElement {
            get {
                return ResourceManager.GetString("TITLE_AttributeTraitHealthNoElement", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTraitLocationElement {
            get {
                return ResourceManager.GetString("TITLE_AttributeTraitLocationElement", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTraitLocationNoElement {
            get {
                return ResourceManager.GetString("TITLE_AttributeTraitLocationNoElement", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTraitReasonElement {
            get {
                return ResourceManager.GetString("TITLE_AttributeTraitReasonElement", resourceCulture);
            }
        }
        
        internal static string TITLE_AttributeTraitReasonNoElement {
            get {
                return ResourceManager.GetString("TITLE_AttributeTraitReasonNoElement", resourceCulture);
            }
        }
        
        internal static string TITLE_AuditTrail {
            get {
                return ResourceManager.GetString("TITLE_AuditTrail", resourceCulture);
            }
        }
        
        internal static string TITLE_BigHeader {
            get {
                return ResourceManager.GetString("TITLE_BigHeader", resourceCulture);
            }
        }
        
        internal static string TITLE_BufferStatus {
            get {
                return ResourceManager.GetString("TITLE_BufferStatus", resourceCulture);
            }
        }
        
        internal static string TITLE_BulkCategoriesTemplateCatgories {
            get {
                return ResourceManager.GetString("TITLE_BulkCategoriesTemplateCatgories", resourceCulture);
            }
        }
        
        internal static string TITLE_CannotCreateEnumerationSet {
            get {
                return ResourceManager.GetString("TITLE_CannotCreateEnumerationSet", resourceCulture);
            }
        }
        
        internal static string TITLE_CannotCreateEnumerationSetFromStateSet {
            get {
                return ResourceManager.GetString("TITLE_CannotCreateEnumerationSetFromStateSet", resourceCulture);
            }
        }
        
        internal static string TITLE_CannotCreateEnumerationSets {
            get {
                return ResourceManager.GetString("TITLE_CannotCreateEnumerationSets", resourceCulture);
            }
        }
        
        internal static string TITLE_CanonicalUOM {
            get {
                return ResourceManager.GetString("TITLE_CanonicalUOM", resourceCulture);
            }
        }
        
        internal static string TITLE_Cardinality {
            get {
                return ResourceManager.GetString("TITLE_Cardinality", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseCriteria {
            get {
                return ResourceManager.GetString("TITLE_CaseCriteria", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseEventMessage {
            get {
                return ResourceManager.GetString("TITLE_CaseEventMessage", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseEventTime {
            get {
                return ResourceManager.GetString("TITLE_CaseEventTime", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseEventType {
            get {
                return ResourceManager.GetString("TITLE_CaseEventType", resourceCulture);
            }
        }
        
        internal static string TITLE_Cases {
            get {
                return ResourceManager.GetString("TITLE_Cases", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseStateFailed {
            get {
                return ResourceManager.GetString("TITLE_CaseStateFailed", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseStateNotRun {
            get {
                return ResourceManager.GetString("TITLE_CaseStateNotRun", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseStateSucceeded {
            get {
                return ResourceManager.GetString("TITLE_CaseStateSucceeded", resourceCulture);
            }
        }
        
        internal static string TITLE_CaseStateUnknown {
            get {
                return ResourceManager.GetString("TITLE_CaseStateUnknown", resourceCulture);
            }
        }
        
        internal static string TITLE_Categories {
            get {
                return ResourceManager.GetString("TITLE_Categories", resourceCulture);
            }
        }
        
        internal static string TITLE_Categorize {
            get {
                return ResourceManager.GetString("TITLE_Categorize", resourceCulture);
            }
        }
        
        internal static string TITLE_Category {
            get {
                return ResourceManager.GetString("TITLE_Category", resourceCulture);
            }
        }
        
        internal static string TITLE_Change {
            get {
                return ResourceManager.GetString("TITLE_Change", resourceCulture);
            }
        }
        
        internal static string TITLE_ChildAnalysisRules {
            get {
                return ResourceManager.GetString("TITLE_ChildAnalysisRules", resourceCulture);
            }
        }
        
        internal static string TITLE_ChildElements {
            get {
                return ResourceManager.GetString("TITLE_ChildElements", resourceCulture);
            }
        }
        
        internal static string TITLE_ChildEventFrames {
            get {
                return ResourceManager.GetString("TITLE_ChildEventFrames", resourceCulture);
            }
        }
        
        internal static string TITLE_ChildName {
            get {
                return ResourceManager.GetString("TITLE_ChildName", resourceCulture);
            }
        }
        
        internal static string TITLE_ChildTemplateReferenceTypes {
            get {
                return ResourceManager.GetString("TITLE_ChildTemplateReferenceTypes", resourceCulture);
            }
        }
        
        internal static string TITLE_ChildTimeRules {
            get {
                return ResourceManager.GetString("TITLE_ChildTimeRules", resourceCulture);
            }
        }
        
        internal static string TITLE_ChooseEventFrameTemplate {
            get {
                return ResourceManager.GetString("TITLE_ChooseEventFrameTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_ChooseModelTemplate {
            get {
                return ResourceManager.GetString("TITLE_ChooseModelTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_ChooseTransferTemplate {
            get {
                return ResourceManager.GetString("TITLE_ChooseTransferTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_Clear {
            get {
                return ResourceManager.GetString("TITLE_Clear", resourceCulture);
            }
        }
        
        internal static string TITLE_Collective {
            get {
                return ResourceManager.GetString("TITLE_Collective", resourceCulture);
            }
        }
        
        internal static string TITLE_CollectiveFinishing {
            get {
                return ResourceManager.GetString("TITLE_CollectiveFinishing", resourceCulture);
            }
        }
        
        internal static string TITLE_Column {
            get {
                return ResourceManager.GetString("TITLE_Column", resourceCulture);
            }
        }
        
        internal static string TITLE_Comment {
            get {
                return ResourceManager.GetString("TITLE_Comment", resourceCulture);
            }
        }
        
        internal static string TITLE_CommentUser {
            get {
                return ResourceManager.GetString("TITLE_CommentUser", resourceCulture);
            }
        }
        
        internal static string TITLE_Compare {
            get {
                return ResourceManager.GetString("TITLE_Compare", resourceCulture);
            }
        }
        
        internal static string TITLE_ConfigurationItem {
            get {
                return ResourceManager.GetString("TITLE_ConfigurationItem", resourceCulture);
            }
        }
        
        internal static string TITLE_Conflicts {
            get {
                return ResourceManager.GetString("TITLE_Conflicts", resourceCulture);
            }
        }
        
        internal static string TITLE_ConnectionType {
            get {
                return ResourceManager.GetString("TITLE_ConnectionType", resourceCulture);
            }
        }
        
        internal static string TITLE_Continue {
            get {
                return ResourceManager.GetString("TITLE_Continue", resourceCulture);
            }
        }
        
        internal static string TITLE_ConvertAttributeToTemplate {
            get {
                return ResourceManager.GetString("TITLE_ConvertAttributeToTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_CouldNotAddEnumValues {
            get {
                return ResourceManager.GetString("TITLE_CouldNotAddEnumValues", resourceCulture);
            }
        }
        
        internal static string TITLE_Counts {
            get {
                return ResourceManager.GetString("TITLE_Counts", resourceCulture);
            }
        }
        
        internal static string TITLE_CreateEnumSet {
            get {
                return ResourceManager.GetString("TITLE_CreateEnumSet", resourceCulture);
            }
        }
        
        internal static string TITLE_CreateEnumSets {
            get {
                return ResourceManager.GetString("TITLE_CreateEnumSets", resourceCulture);
            }
        }
        
        internal static string TITLE_CreationTime {
            get {
                return ResourceManager.GetString("TITLE_CreationTime", resourceCulture);
            }
        }
        
        internal static string TITLE_CurrentDataReference {
            get {
                return ResourceManager.GetString("TITLE_CurrentDataReference", resourceCulture);
            }
        }
        
        internal static string TITLE_CurrentValue {
            get {
                return ResourceManager.GetString("TITLE_CurrentValue", resourceCulture);
            }
        }
        
        internal static string TITLE_CustomerExperienceOption {
            get {
                return ResourceManager.GetString("TITLE_CustomerExperienceOption", resourceCulture);
            }
        }
        
        internal static string TITLE_Database {
            get {
                return ResourceManager.GetString("TITLE_Database", resourceCulture);
            }
        }
        
        internal static string TITLE_DataDirection {
            get {
                return ResourceManager.GetString("TITLE_DataDirection", resourceCulture);
            }
        }
        
        internal static string TITLE_DataPipe {
            get {
                return ResourceManager.GetString("TITLE_DataPipe", resourceCulture);
            }
        }
        
        internal static string TITLE_DataReference {
            get {
                return ResourceManager.GetString("TITLE_DataReference", resourceCulture);
            }
        }
        
        internal static string TITLE_DateTime {
            get {
                return ResourceManager.GetString("TITLE_DateTime", resourceCulture);
            }
        }
        
        internal static string TITLE_DefaultDatabase {
            get {
                return ResourceManager.GetString("TITLE_DefaultDatabase", resourceCulture);
            }
        }
        
        internal static string TITLE_DefaultPort {
            get {
                return ResourceManager.GetString("TITLE_DefaultPort", resourceCulture);
            }
        }
        
        internal static string TITLE_DefaultValue {
            get {
                return ResourceManager.GetString("TITLE_DefaultValue", resourceCulture);
            }
        }
        
        internal static string TITLE_Delete {
            get {
                return ResourceManager.GetString("TITLE_Delete", resourceCulture);
            }
        }
        
        internal static string TITLE_DeleteAttachment {
            get {
                return ResourceManager.GetString("TITLE_DeleteAttachment", resourceCulture);
            }
        }
        
        internal static string TITLE_DeleteLink {
            get {
                return ResourceManager.GetString("TITLE_DeleteLink", resourceCulture);
            }
        }
        
        internal static string TITLE_DerivedElements {
            get {
                return ResourceManager.GetString("TITLE_DerivedElements", resourceCulture);
            }
        }
        
        internal static string TITLE_DerivedTemplates {
            get {
                return ResourceManager.GetString("TITLE_DerivedTemplates", resourceCulture);
            }
        }
        
        internal static string TITLE_Description {
            get {
                return ResourceManager.GetString("TITLE_Description", resourceCulture);
            }
        }
        
        internal static string TITLE_Destination {
            get {
                return ResourceManager.GetString("TITLE_Destination", resourceCulture);
            }
        }
        
        internal static string TITLE_DestinationPort {
            get {
                return ResourceManager.GetString("TITLE_DestinationPort", resourceCulture);
            }
        }
        
        internal static string TITLE_Detail {
            get {
                return ResourceManager.GetString("TITLE_Detail", resourceCulture);
            }
        }
        
        internal static string TITLE_EditSecurity {
            get {
                return ResourceManager.GetString("TITLE_EditSecurity", resourceCulture);
            }
        }
        
        internal static string TITLE_ElementAttributes {
            get {
                return ResourceManager.GetString("TITLE_ElementAttributes", resourceCulture);
            }
        }
        
        internal static string TITLE_Elements {
            get {
                return ResourceManager.GetString("TITLE_Elements", resourceCulture);
            }
        }
        
        internal static string TITLE_ElementSearch {
            get {
                return ResourceManager.GetString("TITLE_ElementSearch", resourceCulture);
            }
        }
        
        internal static string TITLE_ElementSearchCriteria {
            get {
                return ResourceManager.GetString("TITLE_ElementSearchCriteria", resourceCulture);
            }
        }
        
        internal static string TITLE_Empty {
            get {
                return ResourceManager.GetString("TITLE_Empty", resourceCulture);
            }
        }
        
        internal static string TITLE_EndTime {
            get {
                return ResourceManager.GetString("TITLE_EndTime", resourceCulture);
            }
        }
        
        internal static string TITLE_EnumerationSetMismatch {
            get {
                return ResourceManager.GetString("TITLE_EnumerationSetMismatch", resourceCulture);
            }
        }
        
        internal static string TITLE_EnumerationSetNotFound {
            get {
                return ResourceManager.GetString("TITLE_EnumerationSetNotFound", resourceCulture);
            }
        }
        
        internal static string TITLE_EnumerationValueName {
            get {
                return ResourceManager.GetString("TITLE_EnumerationValueName", resourceCulture);
            }
        }
        
        internal static string TITLE_EnumerationValueValue {
            get {
                return ResourceManager.GetString("TITLE_EnumerationValueValue", resourceCulture);
            }
        }
        
        internal static string TITLE_Error {
            get {
                return ResourceManager.GetString("TITLE_Error", resourceCulture);
            }
        }
        
        internal static string TITLE_ErrorCode {
            get {
                return ResourceManager.GetString("TITLE_ErrorCode", resourceCulture);
            }
        }
        
        internal static string TITLE_ErrorMessage {
            get {
                return ResourceManager.GetString("TITLE_ErrorMessage", resourceCulture);
            }
        }
        
        internal static string TITLE_EventCount {
            get {
                return ResourceManager.GetString("TITLE_EventCount", resourceCulture);
            }
        }
        
        internal static string TITLE_EventFrameCriteria {
            get {
                return ResourceManager.GetString("TITLE_EventFrameCriteria", resourceCulture);
            }
        }
        
        internal static string TITLE_EventFrames {
            get {
                return ResourceManager.GetString("TITLE_EventFrames", resourceCulture);
            }
        }
        
        internal static string TITLE_EventFrameSearch {
            get {
                return ResourceManager.GetString("TITLE_EventFrameSearch", resourceCulture);
            }
        }
        
        internal static string TITLE_EventFrameSearchCriteria {
            get {
                return ResourceManager.GetString("TITLE_EventFrameSearchCriteria", resourceCulture);
            }
        }
        
        internal static string TITLE_ExtendedProperties {
            get {
                return ResourceManager.GetString("TITLE_ExtendedProperties", resourceCulture);
            }
        }
        
        internal static string TITLE_ExternalPersist {
            get {
                return ResourceManager.GetString("TITLE_ExternalPersist", resourceCulture);
            }
        }
        
        internal static string TITLE_FileExtensionNotSupported {
            get {
                return ResourceManager.GetString("TITLE_FileExtensionNotSupported", resourceCulture);
            }
        }
        
        internal static string TITLE_FilesNotSupport {
            get {
                return ResourceManager.GetString("TITLE_FilesNotSupport", resourceCulture);
            }
        }
        
        internal static string TITLE_FileTooLarge {
            get {
                return ResourceManager.GetString("TITLE_FileTooLarge", resourceCulture);
            }
        }
        
        internal static string TITLE_FindAnalyses {
            get {
                return ResourceManager.GetString("TITLE_FindAnalyses", resourceCulture);
            }
        }
        
        internal static string TITLE_FindEventFramesFor {
            get {
                return ResourceManager.GetString("TITLE_FindEventFramesFor", resourceCulture);
            }
        }
        
        internal static string TITLE_FindNotifications {
            get {
                return ResourceManager.GetString("TITLE_FindNotifications", resourceCulture);
            }
        }
        
        internal static string TITLE_Forecasts {
            get {
                return ResourceManager.GetString("TITLE_Forecasts", resourceCulture);
            }
        }
        
        internal static string TITLE_Gantt {
            get {
                return ResourceManager.GetString("TITLE_Gantt", resourceCulture);
            }
        }
        
        internal static string TITLE_General {
            get {
                return ResourceManager.GetString("TITLE_General", resourceCulture);
            }
        }
        
        internal static string TITLE_GetOther {
            get {
                return ResourceManager.GetString("TITLE_GetOther", resourceCulture);
            }
        }
        
        internal static string TITLE_GetValue {
            get {
                return ResourceManager.GetString("TITLE_GetValue", resourceCulture);
            }
        }
        
        internal static string TITLE_GetValueTimeOption {
            get {
                return ResourceManager.GetString("TITLE_GetValueTimeOption", resourceCulture);
            }
        }
        
        internal static string TITLE_HideSearch {
            get {
                return ResourceManager.GetString("TITLE_HideSearch", resourceCulture);
            }
        }
        
        internal static string TITLE_Host {
            get {
                return ResourceManager.GetString("TITLE_Host", resourceCulture);
            }
        }
        
        internal static string TITLE_Identities {
            get {
                return ResourceManager.GetString("TITLE_Identities", resourceCulture);
            }
        }
        
        internal static string TITLE_IndexedValue {
            get {
                return ResourceManager.GetString("TITLE_IndexedValue", resourceCulture);
            }
        }
        
        internal static string TITLE_InstantiatedElements {
            get {
                return ResourceManager.GetString("TITLE_InstantiatedElements", resourceCulture);
            }
        }
        
        internal static string TITLE_InstantiateElements {
            get {
                return ResourceManager.GetString("TITLE_InstantiateElements", resourceCulture);
            }
        }
        
        internal static string TITLE_IsModelAnalysis {
            get {
                return ResourceManager.GetString("TITLE_IsModelAnalysis", resourceCulture);
            }
        }
        
        internal static string TITLE_LastModified {
            get {
                return ResourceManager.GetString("TITLE_LastModified", resourceCulture);
            }
        }
        
        internal static string TITLE_Limits {
            get {
                return ResourceManager.GetString("TITLE_Limits", resourceCulture);
            }
        }
        
        internal static string TITLE_List {
            get {
                return ResourceManager.GetString("TITLE_List", resourceCulture);
            }
        }
        
        internal static string TITLE_MakeConnection {
            get {
                return ResourceManager.GetString("TITLE_MakeConnection", resourceCulture);
            }
        }
        
        internal static string TITLE_MaximumConnections {
            get {
                return ResourceManager.GetString("TITLE_MaximumConnections", resourceCulture);
            }
        }
        
        internal static string TITLE_MaximumNumberOfChildren {
            get {
                return ResourceManager.GetString("TITLE_MaximumNumberOfChildren", resourceCulture);
            }
        }
        
        internal static string TITLE_MaximumNumberOfParents {
            get {
                return ResourceManager.GetString("TITLE_MaximumNumberOfParents", resourceCulture);
            }
        }
        
        internal static string TITLE_MemberID {
            get {
                return ResourceManager.GetString("TITLE_MemberID", resourceCulture);
            }
        }
        
        internal static string TITLE_MissingPISystemsFound {
            get {
                return ResourceManager.GetString("TITLE_MissingPISystemsFound", resourceCulture);
            }
        }
        
        internal static string TITLE_ModelConnections {
            get {
                return ResourceManager.GetString("TITLE_ModelConnections", resourceCulture);
            }
        }
        
        internal static string TITLE_Models {
            get {
                return ResourceManager.GetString("TITLE_Models", resourceCulture);
            }
        }
        
        internal static string TITLE_ModelView {
            get {
                return ResourceManager.GetString("TITLE_ModelView", resourceCulture);
            }
        }
        
        internal static string TITLE_Modified {
            get {
                return ResourceManager.GetString("TITLE_Modified", resourceCulture);
            }
        }
        
        internal static string TITLE_Name {
            get {
                return ResourceManager.GetString("TITLE_Name", resourceCulture);
            }
        }
        
        internal static string TITLE_NewAFServerName {
            get {
                return ResourceManager.GetString("TITLE_NewAFServerName", resourceCulture);
            }
        }
        
        internal static string TITLE_NewAlias {
            get {
                return ResourceManager.GetString("TITLE_NewAlias", resourceCulture);
            }
        }
        
        internal static string TITLE_NewlyAddedEventFrames {
            get {
                return ResourceManager.GetString("TITLE_NewlyAddedEventFrames", resourceCulture);
            }
        }
        
        internal static string TITLE_NewlyAddedEventFramesQuery {
            get {
                return ResourceManager.GetString("TITLE_NewlyAddedEventFramesQuery", resourceCulture);
            }
        }
        
        internal static string TITLE_NewlyAddedTransfers {
            get {
                return ResourceManager.GetString("TITLE_NewlyAddedTransfers", resourceCulture);
            }
        }
        
        internal static string TITLE_NewlyAddedTransfersQuery {
            get {
                return ResourceManager.GetString("TITLE_NewlyAddedTransfersQuery", resourceCulture);
            }
        }
        
        internal static string TITLE_NewPIServerName {
            get {
                return ResourceManager.GetString("TITLE_NewPIServerName", resourceCulture);
            }
        }
        
        internal static string TITLE_NoDataReference {
            get {
                return ResourceManager.GetString("TITLE_NoDataReference", resourceCulture);
            }
        }
        
        internal static string TITLE_NothingToDelete {
            get {
                return ResourceManager.GetString("TITLE_NothingToDelete", resourceCulture);
            }
        }
        
        internal static string TITLE_Notification {
            get {
                return ResourceManager.GetString("TITLE_Notification", resourceCulture);
            }
        }
        
        internal static string TITLE_NotificationEndpoint {
            get {
                return ResourceManager.GetString("TITLE_NotificationEndpoint", resourceCulture);
            }
        }
        
        internal static string TITLE_NotificationTemplate {
            get {
                return ResourceManager.GetString("TITLE_NotificationTemplate", resourceCulture);
            }
        }
        
        internal static string TITLE_NumberDeliveredCommands {
            get {
                return ResourceManager.GetString("TITLE_NumberDeliveredCommands", resourceCulture);
            }
        }
        
        internal static string TITLE_NumberUndeliveredCommands {
            get {
                return ResourceManager.GetString("TITLE_NumberUndeliveredCommands", resourceCulture);
            }
        }
        
        internal static string TITLE_Options {
            get {
                return ResourceManager.GetString("TITLE_Options", resourceCulture);
            }
        }
        
        internal static string TITLE_Order {
            get {
                return ResourceManager.GetString("TITLE_Order", resourceCulture);
            }
        }
        
        internal static string TITLE_Parent {
            get {
                return ResourceManager.GetString("TITLE_Parent", resourceCulture);
            }
        }
        
        internal static string TITLE_ParentName {
            get {
                return ResourceManager.GetString("TITLE_ParentName", resourceCulture);
            }
        }
        
        internal static string TITLE_Parents {
            get {
                return ResourceManager.GetString("TITLE_Parents", resourceCulture);
            }
        }
        
        internal static string TITLE_ParentTemplateReferenceTypes {
            get {
                return ResourceManager.GetString("TITLE_ParentTemplateReferenceTypes", resourceCulture);
            }
        }
        
        internal static string TITLE_Path {
            get {
                return ResourceManager.GetString("TITLE_Path", resourceCulture);
            }
        }
        
        internal static string TITLE_PickElement {
            get {
                return ResourceManager.GetString("TITLE_PickElement", resourceCulture);
            }
        }
        
        internal static string TITLE_PickPrimaryType {
            get {
                return ResourceManager.GetString("TITLE_PickPrimaryType", resourceCulture);
            }
        }
        
        internal static string TITLE_PIPoint {
            get {
                return ResourceManager.GetString("TITLE_PIPoint", resourceCulture);
            }
        }
        
        internal static string TITLE_PIServerStateSets {
            get {
                return ResourceManager.GetString("TITLE_PIServerStateSets", resourceCulture);
            }
        }
        
        internal static string TITLE_Plot {
            get {
                return ResourceManager.GetString("TITLE_Plot", resourceCulture);
            }
        }
        
        internal static string TITLE_PointID {
            get {
                return ResourceManager.GetString("TITLE_PointID", resourceCulture);
            }
        }
        
        internal static string TITLE_Port {
            get {
                return ResourceManager.GetString("TITLE_Port", resourceCulture);
            }
        }
        
        internal static string TITLE_PortType {
            get {
                return ResourceManager.GetString("TITLE_PortType", resourceCulture);
            }
        }
        
        internal static string TITLE_PreviousCase {
            get {
                return ResourceManager.GetString("TITLE_PreviousCase", resourceCulture);
            }
        }
        
        internal static string TITLE_PreviousValue {
            get {
                return ResourceManager.GetString("TITLE_PreviousValue", resourceCulture);
            }
        }
        
        internal static string TITLE_Primary {
            get {
                return ResourceManager.GetString("TITLE_Primary", resourceCulture);
            }
        }
        
        internal static string TITLE_Properties {
            get {
                return ResourceManager.GetString("TITLE_Properties", resourceCulture);
            }
        }
        
        internal static string TITLE_Quality {
            get {
                return ResourceManager.GetString("TITLE_Quality", resourceCulture);
            }
        }
        
        internal static string TITLE_Query {
            get {
                return ResourceManager.GetString("TITLE_Query", resourceCulture);
            }
        }
        
        internal static string TITLE_Questionable {
            get {
                return ResourceManager.GetString("TITLE_Questionable", resourceCulture);
            }
        }
        
        internal static string TITLE_ReferencedChildTemplates {
            get {
                return ResourceManager.GetString("TITLE_ReferencedChildTemplates", resourceCulture);
            }
        }
        
        internal static string TITLE_ReferencedElements {
            get {
                return ResourceManager.GetString("TITLE_ReferencedElements", resourceCulture);
            }
        }
        
        internal static string TITLE_ReferencedParentTemplates {
            get {
                return ResourceManager.GetString("TITLE_ReferencedParentTemplates", resourceCulture);
            }
        }
        
        internal static string TITLE_ReferenceUOM {
            get {
                return ResourceManager.GetString("TITLE_ReferenceUOM", resourceCulture);
            }
        }
        
        internal static string TITLE_RefTypeExists {
            get {
                return ResourceManager.GetString("TITLE_RefTypeExists", resourceCulture);
            }
        }
        
        internal static string TITLE_Remove {
            get {
                return ResourceManager.GetString("TITLE_Remove", resourceCulture);
            }
        }
        
        internal static string TITLE_RemoveDataReference {
            get {
                return ResourceManager.GetString("TITLE_RemoveDataReference", resourceCulture);
            }
        }
        
        internal static string TITLE_RemoveFromCase {
            get {
                return ResourceManager.GetString("TITLE_RemoveFromCase", resourceCulture);
            }
        }
    }
}
