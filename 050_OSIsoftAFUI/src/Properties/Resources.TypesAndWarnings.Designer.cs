namespace OSIsoft.AF.UI.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        internal static string TYPE_AFCollective {
            get {
                return ResourceManager.GetString("TYPE_AFCollective", resourceCulture);
            }
        }
        
        internal static string TYPE_AFServer {
            get {
                return ResourceManager.GetString("TYPE_AFServer", resourceCulture);
            }
        }
        
        internal static string TYPE_Anything {
            get {
                return ResourceManager.GetString("TYPE_Anything", resourceCulture);
            }
        }
        
        internal static string TYPE_DerivedCases {
            get {
                return ResourceManager.GetString("TYPE_DerivedCases", resourceCulture);
            }
        }
        
        internal static string TYPE_DerivedElements {
            get {
                return ResourceManager.GetString("TYPE_DerivedElements", resourceCulture);
            }
        }
        
        internal static string TYPE_DerivedEventFrames {
            get {
                return ResourceManager.GetString("TYPE_DerivedEventFrames", resourceCulture);
            }
        }
        
        internal static string TYPE_DerivedModels {
            get {
                return ResourceManager.GetString("TYPE_DerivedModels", resourceCulture);
            }
        }
        
        internal static string TYPE_DerivedNotifications {
            get {
                return ResourceManager.GetString("TYPE_DerivedNotifications", resourceCulture);
            }
        }
        
        internal static string TYPE_DerivedTransfers {
            get {
                return ResourceManager.GetString("TYPE_DerivedTransfers", resourceCulture);
            }
        }
        
        internal static string TYPE_Empty {
            get {
                return ResourceManager.GetString("TYPE_Empty", resourceCulture);
            }
        }
        
        internal static string TYPE_Null {
            get {
                return ResourceManager.GetString("TYPE_Null", resourceCulture);
            }
        }
        
        internal static string TYPE_Object {
            get {
                return ResourceManager.GetString("TYPE_Object", resourceCulture);
            }
        }
        
        internal static string TYPE_PICollective {
            get {
                return ResourceManager.GetString("TYPE_PICollective", resourceCulture);
            }
        }
        
        internal static string TYPE_PIServer {
            get {
                return ResourceManager.GetString("TYPE_PIServer", resourceCulture);
            }
        }
        
        internal static string UI_AT_RowCnt {
            get {
                return ResourceManager.GetString("UI_AT_RowCnt", resourceCulture);
            }
        }
        
        internal static string UI_AT_RowCnt_ExcceedMax_Filtered {
            get {
                return ResourceManager.GetString("UI_AT_RowCnt_ExcceedMax_Filtered", resourceCulture);
            }
        }
        
        internal static string UI_AT_RowCnt_ExceedMax {
            get {
                return ResourceManager.GetString("UI_AT_RowCnt_ExceedMax", resourceCulture);
            }
        }
        
        internal static string UI_AT_RowCnt_Filtered {
            get {
                return ResourceManager.GetString("UI_AT_RowCnt_Filtered", resourceCulture);
            }
        }
        
        internal static string UI_CellAcceleratorKey {
            get {
                return ResourceManager.GetString("UI_CellAcceleratorKey", resourceCulture);
            }
        }

        internal static string UI_CellName {
            get {
                return ResourceManager.GetString("UI_CellName", resourceCulture);
            }
        }
        
        internal static string UI_Column {
            get {
                return ResourceManager.GetString("UI_Column", resourceCulture);
            }
        }
        
        internal static string UI_ColumnIdentifier {
            get {
                return ResourceManager.GetString("UI_ColumnIdentifier", resourceCulture);
            }
        }
        
        internal static string UI_Custom {
            get {
                return ResourceManager.GetString("UI_Custom", resourceCulture);
            }
        }
        
        internal static string UI_Header {
            get {
                return ResourceManager.GetString("UI_Header", resourceCulture);
            }
        }
        
        internal static string UI_HeaderName {
            get {
                return ResourceManager.GetString("UI_HeaderName", resourceCulture);
            }
        }
        
        internal static string UI_RowName {
            get {
                return ResourceManager.GetString("UI_RowName", resourceCulture);
            }
        }
        
        internal static string UI_Table {
            get {
                return ResourceManager.GetString("UI_Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap WaitingIcon {
            get {
                object obj = ResourceManager.GetObject("WaitingIcon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string WARNING_CannotCreateEnumerationSetFromStateSet {
            get {
                return ResourceManager.GetString("WARNING_CannotCreateEnumerationSetFromStateSet", resourceCulture);
            }
        }
        
        internal static string WARNING_CouldNotAddEnumValues {
            get {
                return ResourceManager.GetString("WARNING_CouldNotAddEnumValues", resourceCulture);
            }
        }
        
        internal static string WARNING_DeletingTemplatesWillDeleteAttributesAndPorts {
            get {
                return ResourceManager.GetString("WARNING_DeletingTemplatesWillDeleteAttributesAndPorts", resourceCulture);
            }
        }
        
        internal static string WARNING_DeletingTemplateWillDeleteAttributesAndPorts {
            get {
                return ResourceManager.GetString("WARNING_DeletingTemplateWillDeleteAttributesAndPorts", resourceCulture);
            }
        }
        
        internal static string WARNING_OutputAttributeDRIsNotAppropiate {
            get {
                return ResourceManager.GetString("WARNING_OutputAttributeDRIsNotAppropiate", resourceCulture);
            }
        }
        
        internal static string WARNING_OutputAttributeMustBePIPointDRORSetValueDR {
            get {
                return ResourceManager.GetString("WARNING_OutputAttributeMustBePIPointDRORSetValueDR", resourceCulture);
            }
        }
        
        internal static string WARNING_StateSetWithDuplicateOrBlankNames {
            get {
                return ResourceManager.GetString("WARNING_StateSetWithDuplicateOrBlankNames", resourceCulture);
            }
        }
    }
}
