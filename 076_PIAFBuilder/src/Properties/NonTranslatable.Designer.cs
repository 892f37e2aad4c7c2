namespace PIAFBuilder.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class NonTranslatable {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal NonTranslatable() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PIAFBuilder.Properties.NonTranslatable", typeof(NonTranslatable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string COL_FROM_AD {
            get {
                return ResourceManager.GetString("COL_FROM_AD", resourceCulture);
            }
        }
        
        internal static string COL_HDG_AnalysisRule {
            get {
                return ResourceManager.GetString("COL_HDG_AnalysisRule", resourceCulture);
            }
        }
        
        internal static string COL_HDG_AttributeDataReference {
            get {
                return ResourceManager.GetString("COL_HDG_AttributeDataReference", resourceCulture);
            }
        }
        
        internal static string COL_HDG_AttributeDefaultValue {
            get {
                return ResourceManager.GetString("COL_HDG_AttributeDefaultValue", resourceCulture);
            }
        }
        
        internal static string COL_HDG_AttributeValue {
            get {
                return ResourceManager.GetString("COL_HDG_AttributeValue", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Description {
            get {
                return ResourceManager.GetString("COL_HDG_Description", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Error {
            get {
                return ResourceManager.GetString("COL_HDG_Error", resourceCulture);
            }
        }
        
        internal static string COL_HDG_ExtendedPropertyValue {
            get {
                return ResourceManager.GetString("COL_HDG_ExtendedPropertyValue", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Identity {
            get {
                return ResourceManager.GetString("COL_HDG_Identity", resourceCulture);
            }
        }
        
        internal static string COL_HDG_LEGACY_MAX_RETRIES {
            get {
                return ResourceManager.GetString("COL_HDG_LEGACY_MAX_RETRIES", resourceCulture);
            }
        }
        
        internal static string COL_HDG_MAXIMUM_RETRIES {
            get {
                return ResourceManager.GetString("COL_HDG_MAXIMUM_RETRIES", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Name {
            get {
                return ResourceManager.GetString("COL_HDG_Name", resourceCulture);
            }
        }
        
        internal static string COL_HDG_NewName {
            get {
                return ResourceManager.GetString("COL_HDG_NewName", resourceCulture);
            }
        }
        
        internal static string COL_HDG_NewParent {
            get {
                return ResourceManager.GetString("COL_HDG_NewParent", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Parent {
            get {
                return ResourceManager.GetString("COL_HDG_Parent", resourceCulture);
            }
        }
        
        internal static string COL_HDG_ParentUniqueID {
            get {
                return ResourceManager.GetString("COL_HDG_ParentUniqueID", resourceCulture);
            }
        }
        
        internal static string COL_HDG_ResetRule {
            get {
                return ResourceManager.GetString("COL_HDG_ResetRule", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Select {
            get {
                return ResourceManager.GetString("COL_HDG_Select", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Selected {
            get {
                return ResourceManager.GetString("COL_HDG_Selected", resourceCulture);
            }
        }
        
        internal static string COL_HDG_SelectedWithSpace {
            get {
                return ResourceManager.GetString("COL_HDG_SelectedWithSpace", resourceCulture);
            }
        }
        
        internal static string COL_HDG_SelectWithSpace {
            get {
                return ResourceManager.GetString("COL_HDG_SelectWithSpace", resourceCulture);
            }
        }
        
        internal static string COL_HDG_PIPointList {
            get {
                return ResourceManager.GetString("COL_HDG_PIPointList", resourceCulture);
            }
        }
        
        internal static string COL_HDG_Tag {
            get {
                return ResourceManager.GetString("COL_HDG_Tag", resourceCulture);
            }
        }
        
        internal static string COL_HDG_TimeRule {
            get {
                return ResourceManager.GetString("COL_HDG_TimeRule", resourceCulture);
            }
        }
        
        internal static string COL_HDG_UniqueID {
            get {
                return ResourceManager.GetString("COL_HDG_UniqueID", resourceCulture);
            }
        }
        
        internal static string COL_HDG_VersionID {
            get {
                return ResourceManager.GetString("COL_HDG_VersionID", resourceCulture);
            }
        }
        
        internal static string COL_ValueReferenceSuffix {
            get {
                return ResourceManager.GetString("COL_ValueReferenceSuffix", resourceCulture);
            }
        }
        
        internal static string GROUP_COL_HDG_Archive {
            get {
                return ResourceManager.GetString("GROUP_COL_HDG_Archive", resourceCulture);
            }
        }
        
        internal static string GROUP_COL_HDG_General {
            get {
                return ResourceManager.GetString("GROUP_COL_HDG_General", resourceCulture);
            }
        }
        
        internal static string GROUP_COL_HDG_PtAttrsFrom {
            get {
                return ResourceManager.GetString("GROUP_COL_HDG_PtAttrsFrom", resourceCulture);
            }
        }
        
        internal static string GROUP_COL_HDG_PtAttrsNotFrom {
            get {
                return ResourceManager.GetString("GROUP_COL_HDG_PtAttrsNotFrom", resourceCulture);
            }
        }
        
        internal static string GROUP_COL_HDG_Security {
            get {
                return ResourceManager.GetString("GROUP_COL_HDG_Security", resourceCulture);
            }
        }
        
        internal static string GROUP_COL_HDG_System {
            get {
                return ResourceManager.GetString("GROUP_COL_HDG_System", resourceCulture);
            }
        }
        
        internal static string IDENTITY_CaseTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_CaseTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_EventFrameTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_EventFrameTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_ModelTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_ModelTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_TransferTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_TransferTemplate", resourceCulture);
            }
        }
        
        internal static string IDENTITY_UnknownTemplate {
            get {
                return ResourceManager.GetString("IDENTITY_UnknownTemplate", resourceCulture);
            }
        }
        
        internal static string LABEL_AFServerRegValue {
            get {
                return ResourceManager.GetString("LABEL_AFServerRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_AlwaysPromptForColumnSelectionsRegValue {
            get {
                return ResourceManager.GetString("LABEL_AlwaysPromptForColumnSelectionsRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_AppendToWorksheetRegValue {
            get {
                return ResourceManager.GetString("LABEL_AppendToWorksheetRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_AppendUOMsRegValue {
            get {
                return ResourceManager.GetString("LABEL_AppendUOMsRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_AutoExpandColumnsRegValue {
            get {
                return ResourceManager.GetString("LABEL_AutoExpandColumnsRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_AutomaticallyCreateCategoriesRegValue {
            get {
                return ResourceManager.GetString("LABEL_AutomaticallyCreateCategoriesRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_CreateOrUpdatePIPointsRegValue {
            get {
                return ResourceManager.GetString("LABEL_CreateOrUpdatePIPointsRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_DatabaseRegValue {
            get {
                return ResourceManager.GetString("LABEL_DatabaseRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_DigitalState {
            get {
                return ResourceManager.GetString("LABEL_DigitalState", resourceCulture);
            }
        }
        
        internal static string LABEL_DigitalStateSet {
            get {
                return ResourceManager.GetString("LABEL_DigitalStateSet", resourceCulture);
            }
        }
        
        internal static string LABEL_EditModeRegValue {
            get {
                return ResourceManager.GetString("LABEL_EditModeRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_EnableDeletionRegValue {
            get {
                return ResourceManager.GetString("LABEL_EnableDeletionRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelAttributesFromTemplateRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelAttributesFromTemplateRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelAttributesNotFromTemplateRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelAttributesNotFromTemplateRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeaderAFObjectTypeRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeaderAFObjectTypeRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeaderCheckStateRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeaderCheckStateRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeaderInvariantNameRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeaderInvariantNameRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeaderNameRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeaderNameRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeaderParentAFObjectTypeRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeaderParentAFObjectTypeRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeadersDesc {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeadersDesc", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeadersRegKey {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeadersRegKey", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelColumnHeaderWasExpandedRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelColumnHeaderWasExpandedRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelExportOptionsRegKey {
            get {
                return ResourceManager.GetString("LABEL_ExcelExportOptionsRegKey", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelFromSelectedSubtypeRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelFromSelectedSubtypeRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelImportOptionsRegKey {
            get {
                return ResourceManager.GetString("LABEL_ExcelImportOptionsRegKey", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelNotFromSelectedSubtypeRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelNotFromSelectedSubtypeRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelRegKey {
            get {
                return ResourceManager.GetString("LABEL_ExcelRegKey", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelReplaceColumnHeadersRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelReplaceColumnHeadersRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelSelectedIdentityRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelSelectedIdentityRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelSelectedSubTypeRegValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelSelectedSubTypeRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExcelTransposedAttributesValue {
            get {
                return ResourceManager.GetString("LABEL_ExcelTransposedAttributesValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ExtendedProperty {
            get {
                return ResourceManager.GetString("LABEL_ExtendedProperty", resourceCulture);
            }
        }
        
        internal static string LABEL_ImportDataTimeContextValue {
            get {
                return ResourceManager.GetString("LABEL_ImportDataTimeContextValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ImportReferencedDataRegValue {
            get {
                return ResourceManager.GetString("LABEL_ImportReferencedDataRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ImportTransposedDataRegValue {
            get {
                return ResourceManager.GetString("LABEL_ImportTransposedDataRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_NotificationEndpoint {
            get {
                return ResourceManager.GetString("LABEL_NotificationEndpoint", resourceCulture);
            }
        }
        
        internal static string LABEL_ObjectPrefix {
            get {
                return ResourceManager.GetString("LABEL_ObjectPrefix", resourceCulture);
            }
        }
        
        internal static string LABEL_OverwriteOptionRegValue {
            get {
                return ResourceManager.GetString("LABEL_OverwriteOptionRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_PIIdentityMappings {
            get {
                return ResourceManager.GetString("LABEL_PIIdentityMappings", resourceCulture);
            }
        }
        
        internal static string LABEL_PIServerRegValue {
            get {
                return ResourceManager.GetString("LABEL_PIServerRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_PopulateOptionRegValue {
            get {
                return ResourceManager.GetString("LABEL_PopulateOptionRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_PromptForOverwriteRegValue {
            get {
                return ResourceManager.GetString("LABEL_PromptForOverwriteRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_RequiredColumnsIndexRegValue {
            get {
                return ResourceManager.GetString("LABEL_RequiredColumnsIndexRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_SecurityMappings {
            get {
                return ResourceManager.GetString("LABEL_SecurityMappings", resourceCulture);
            }
        }
        
        internal static string LABEL_SelectedOptionsTabRegValue {
            get {
                return ResourceManager.GetString("LABEL_SelectedOptionsTabRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_SelectionIndicator {
            get {
                return ResourceManager.GetString("LABEL_SelectionIndicator", resourceCulture);
            }
        }
        
        internal static string LABEL_ShadeNonApplicableCellsRegValue {
            get {
                return ResourceManager.GetString("LABEL_ShadeNonApplicableCellsRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_ShowSimplifiedConfigStringsRegValue {
            get {
                return ResourceManager.GetString("LABEL_ShowSimplifiedConfigStringsRegValue", resourceCulture);
            }
        }
        
        internal static string LABEL_TimeZoneOption {
            get {
                return ResourceManager.GetString("LABEL_TimeZoneOption", resourceCulture);
            }
        }
        
        internal static string LABEL_UOMMapping {
            get {
                return ResourceManager.GetString("LABEL_UOMMapping", resourceCulture);
            }
        }
        
        internal static string LABEL_UseMilliseconds {
            get {
                return ResourceManager.GetString("LABEL_UseMilliseconds", resourceCulture);
            }
        }
        
        internal static string TEXT_Default {
            get {
                return ResourceManager.GetString("TEXT_Default", resourceCulture);
            }
        }
        
        internal static string TEXT_NameBasePointClass {
            get {
                return ResourceManager.GetString("TEXT_NameBasePointClass", resourceCulture);
            }
        }
        
        internal static string TEXT_NameDefaultPointClass {
            get {
                return ResourceManager.GetString("TEXT_NameDefaultPointClass", resourceCulture);
            }
        }
        
        internal static string TEXT_ResetToTemplateCommand {
            get {
                return ResourceManager.GetString("TEXT_ResetToTemplateCommand", resourceCulture);
            }
        }
        
        internal static string TEXT_Space {
            get {
                return ResourceManager.GetString("TEXT_Space", resourceCulture);
            }
        }
        
        internal static string URL_PIBuilderUserVoice {
            get {
                return ResourceManager.GetString("URL_PIBuilderUserVoice", resourceCulture);
            }
        }
    }
}
