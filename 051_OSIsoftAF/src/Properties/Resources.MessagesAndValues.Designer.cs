namespace OSIsoft.AF.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {

        internal static string MSG_CREDPROMPT_PISERVER_FAILEDMESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_FAILEDMESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_MESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_NODEFAULTUSER_FAILEDMESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_NODEFAULTUSER_FAILEDMESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_PIUSER_FAILEDMESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_PIUSER_FAILEDMESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_PIUSER_MESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_PIUSER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_TITLE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_TITLE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_WINUSER_FAILEDMESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_WINUSER_FAILEDMESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_PISERVER_WINUSER_MESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_PISERVER_WINUSER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string MSG_CREDPROMPT_TITLE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_TITLE", resourceCulture);
            }
        }
        
        internal static string MSG_CSVEXPORT_REFERENCED_VALUES_FAILED {
            get {
                return ResourceManager.GetString("MSG_CSVEXPORT_REFERENCED_VALUES_FAILED", resourceCulture);
            }
        }
        
        internal static string MSG_CSVEXPORT_RETRIEVING_REFERENCED_VALUES {
            get {
                return ResourceManager.GetString("MSG_CSVEXPORT_RETRIEVING_REFERENCED_VALUES", resourceCulture);
            }
        }
        
        internal static string MSG_DEFERRING_PROCESSING_LONG {
            get {
                return ResourceManager.GetString("MSG_DEFERRING_PROCESSING_LONG", resourceCulture);
            }
        }
        
        internal static string MSG_ERROR_SETTING_MISSING_ATTR_TEMPLATE_VALUE {
            get {
                return ResourceManager.GetString("MSG_ERROR_SETTING_MISSING_ATTR_TEMPLATE_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_ERROR_SETTING_MISSING_ATTR_VALUE {
            get {
                return ResourceManager.GetString("MSG_ERROR_SETTING_MISSING_ATTR_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_EXPORT_CANCELED {
            get {
                return ResourceManager.GetString("MSG_EXPORT_CANCELED", resourceCulture);
            }
        }
        
        internal static string MSG_EXPORT_ERROR {
            get {
                return ResourceManager.GetString("MSG_EXPORT_ERROR", resourceCulture);
            }
        }
        
        internal static string MSG_EXPORT_ERROR_PROMPT {
            get {
                return ResourceManager.GetString("MSG_EXPORT_ERROR_PROMPT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_ATTR_EXCLUDED_VALUE_NOT_CHANGED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_ATTR_EXCLUDED_VALUE_NOT_CHANGED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_AUTO_ADDED_UOMGROUP {
            get {
                return ResourceManager.GetString("MSG_IMPORT_AUTO_ADDED_UOMGROUP", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_CANCELED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_CANCELED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_CANNOT_RESET_ANALYSIS_RULE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_CANNOT_RESET_ANALYSIS_RULE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_CHANGE_NOT_ALLOWED_EXCLUDED_ATTR {
            get {
                return ResourceManager.GetString("MSG_IMPORT_CHANGE_NOT_ALLOWED_EXCLUDED_ATTR", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_CHANGE_WRONG_TYPE_ATTR {
            get {
                return ResourceManager.GetString("MSG_IMPORT_CHANGE_WRONG_TYPE_ATTR", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_CHANGE_WRONG_UOMCLASS_ATTR {
            get {
                return ResourceManager.GetString("MSG_IMPORT_CHANGE_WRONG_UOMCLASS_ATTR", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_COMPLETE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_IMPORT_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_CONFIGSTR_SKIPPED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_CONFIGSTR_SKIPPED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_CANCELED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_CANCELED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_COMPLETE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_IDENTITY_PROMPT {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_IDENTITY_PROMPT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_LAST_MAPPING_PROMPT {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_LAST_MAPPING_PROMPT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_MYMAPPING_PROMPT {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_MYMAPPING_PROMPT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_SKIPPING {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_SKIPPING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_SKIPPING_LINENUM_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_SKIPPING_LINENUM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_SKIPPING_RESET {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_SKIPPING_RESET", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETE_TEXT {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETE_TEXT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETING {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DELETING_LINENUM {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DELETING_LINENUM", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DETACHING_ANALYSIS {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DETACHING_ANALYSIS", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_DO_NOT_PROMPT_AGAIN {
            get {
                return ResourceManager.GetString("MSG_IMPORT_DO_NOT_PROMPT_AGAIN", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_EXPORT_NONAME_SKIPPING_VALUE_TYPE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_EXPORT_NONAME_SKIPPING_VALUE_TYPE_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_EXPORT_SKIPPING_ANNOTATIONS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_EXPORT_SKIPPING_ANNOTATIONS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_EXPORT_SKIPPING_VALUE_TYPE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_EXPORT_SKIPPING_VALUE_TYPE_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_EXPORTED_ATTR_NO_TEMPLATE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_EXPORTED_ATTR_NO_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_NO_DR_RESETTING_VALUE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_NO_DR_RESETTING_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT {
            get {
                return ResourceManager.GetString("MSG_IMPORT_OBJ_CHECKED_OUT_OTHER_CONTEXT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_PROCESSING_DELETION {
            get {
                return ResourceManager.GetString("MSG_IMPORT_PROCESSING_DELETION", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_REMOVE_SKIPPING {
            get {
                return ResourceManager.GetString("MSG_IMPORT_REMOVE_SKIPPING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_REMOVE_SKIPPING_SUBSCRIBER {
            get {
                return ResourceManager.GetString("MSG_IMPORT_REMOVE_SKIPPING_SUBSCRIBER", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_REMOVING {
            get {
                return ResourceManager.GetString("MSG_IMPORT_REMOVING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_REMOVING_UOM_MAPPING {
            get {
                return ResourceManager.GetString("MSG_IMPORT_REMOVING_UOM_MAPPING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_RESET_VALUE_WITH_DR_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_RESET_VALUE_WITH_DR_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_RESETTING_ANALYSISRULE_TO_TEMPLATE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_RESETTING_ANALYSISRULE_TO_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_RESETTING_DR_CFGSTR_TO_TEMPLATE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_RESETTING_DR_CFGSTR_TO_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_RESETTING_TIMERULE_TO_TEMPLATE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_RESETTING_TIMERULE_TO_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_RESETTING_VALUE {
            get {
                return ResourceManager.GetString("MSG_IMPORT_RESETTING_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_SKIP_TEXT {
            get {
                return ResourceManager.GetString("MSG_IMPORT_SKIP_TEXT", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_SKIPPING {
            get {
                return ResourceManager.GetString("MSG_IMPORT_SKIPPING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_SKIPPING_BUILTIN_IDENTITIES {
            get {
                return ResourceManager.GetString("MSG_IMPORT_SKIPPING_BUILTIN_IDENTITIES", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_SKIPPING_UOM_MAPPING_REMOVAL {
            get {
                return ResourceManager.GetString("MSG_IMPORT_SKIPPING_UOM_MAPPING_REMOVAL", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_SKIPPING_UPDATE_BECAUSE_LOCKED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_TEMPLATE_VALUE_WITH_DR_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_TEMPLATE_VALUE_WITH_DR_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_UPDATE_SKIPPING_RESET {
            get {
                return ResourceManager.GetString("MSG_IMPORT_UPDATE_SKIPPING_RESET", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_VALUE_WITH_DR_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MSG_IMPORT_VALUE_WITH_DR_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_VERIFY_DELETION {
            get {
                return ResourceManager.GetString("MSG_IMPORT_VERIFY_DELETION", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORT_WARNING_TARGET_NOT_SET {
            get {
                return ResourceManager.GetString("MSG_IMPORT_WARNING_TARGET_NOT_SET", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORTING {
            get {
                return ResourceManager.GetString("MSG_IMPORTING", resourceCulture);
            }
        }
        
        internal static string MSG_IMPORTING_DEFERRED {
            get {
                return ResourceManager.GetString("MSG_IMPORTING_DEFERRED", resourceCulture);
            }
        }
        
        internal static string MSG_LOADING_POINT_ATTRIBUTES {
            get {
                return ResourceManager.GetString("MSG_LOADING_POINT_ATTRIBUTES", resourceCulture);
            }
        }
        
        internal static string MSG_MAPPED_ANALYSIS {
            get {
                return ResourceManager.GetString("MSG_MAPPED_ANALYSIS", resourceCulture);
            }
        }
        
        internal static string MSG_MAPPED_ANALYSISTEMPLATE {
            get {
                return ResourceManager.GetString("MSG_MAPPED_ANALYSISTEMPLATE", resourceCulture);
            }
        }
        
        internal static string MSG_MAPPED_EXPRESSION {
            get {
                return ResourceManager.GetString("MSG_MAPPED_EXPRESSION", resourceCulture);
            }
        }
        
        internal static string MSG_NAMESUBST_ATTRIBUTEVALUE {
            get {
                return ResourceManager.GetString("MSG_NAMESUBST_ATTRIBUTEVALUE", resourceCulture);
            }
        }
        
        internal static string MSG_NO_DESTINATION {
            get {
                return ResourceManager.GetString("MSG_NO_DESTINATION", resourceCulture);
            }
        }
        
        internal static string MSG_NO_SOURCE {
            get {
                return ResourceManager.GetString("MSG_NO_SOURCE", resourceCulture);
            }
        }
        
        internal static string MSG_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("MSG_NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string MSG_NULL {
            get {
                return ResourceManager.GetString("MSG_NULL", resourceCulture);
            }
        }
        
        internal static string MSG_PREPARING_LIST {
            get {
                return ResourceManager.GetString("MSG_PREPARING_LIST", resourceCulture);
            }
        }
        
        internal static string MSG_PROCESSING_DEFERRED {
            get {
                return ResourceManager.GetString("MSG_PROCESSING_DEFERRED", resourceCulture);
            }
        }
        
        internal static string MSG_PROCESSING_LONG {
            get {
                return ResourceManager.GetString("MSG_PROCESSING_LONG", resourceCulture);
            }
        }
        
        internal static string MSG_PROCESSING_LONG_WITH_VALUE {
            get {
                return ResourceManager.GetString("MSG_PROCESSING_LONG_WITH_VALUE", resourceCulture);
            }
        }
        
        internal static string MSG_PROCESSING_SHORT {
            get {
                return ResourceManager.GetString("MSG_PROCESSING_SHORT", resourceCulture);
            }
        }
        
        internal static string MSG_REPAIR_CANCELED {
            get {
                return ResourceManager.GetString("MSG_REPAIR_CANCELED", resourceCulture);
            }
        }
        
        internal static string MSG_REPAIR_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_REPAIR_COMPLETE", resourceCulture);
            }
        }
        
        internal static string MSG_REPAIR_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_REPAIR_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }
        
        internal static string MSG_REPAIR_NO_ATTRIBUTES_FOUND {
            get {
                return ResourceManager.GetString("MSG_REPAIR_NO_ATTRIBUTES_FOUND", resourceCulture);
            }
        }
        
        internal static string MSG_REPAIR_STATUS {
            get {
                return ResourceManager.GetString("MSG_REPAIR_STATUS", resourceCulture);
            }
        }
        
        internal static string MSG_REPAIR_SUCCEEDED {
            get {
                return ResourceManager.GetString("MSG_REPAIR_SUCCEEDED", resourceCulture);
            }
        }
        
        internal static string MSG_REPLACE_PI_SERVER_CANCELED {
            get {
                return ResourceManager.GetString("MSG_REPLACE_PI_SERVER_CANCELED", resourceCulture);
            }
        }
        
        internal static string MSG_REPLACE_PI_SERVER_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_REPLACE_PI_SERVER_COMPLETE", resourceCulture);
            }
        }
        
        internal static string MSG_REPLACE_PI_SERVER_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_REPLACE_PI_SERVER_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }
        
        internal static string MSG_REPLACE_PI_SERVER_NO_ATTRIBUTES_FOUND {
            get {
                return ResourceManager.GetString("MSG_REPLACE_PI_SERVER_NO_ATTRIBUTES_FOUND", resourceCulture);
            }
        }
        
        internal static string MSG_REPLACE_PI_SERVER_STATUS {
            get {
                return ResourceManager.GetString("MSG_REPLACE_PI_SERVER_STATUS", resourceCulture);
            }
        }
        
        internal static string MSG_REPLACE_PI_SERVER_SUCCEEDED {
            get {
                return ResourceManager.GetString("MSG_REPLACE_PI_SERVER_SUCCEEDED", resourceCulture);
            }
        }
        
        internal static string MSG_SKIPPING_PROCESSING {
            get {
                return ResourceManager.GetString("MSG_SKIPPING_PROCESSING", resourceCulture);
            }
        }
        
        internal static string MSG_SKIPPING_PROCESSING_DUPLICATES_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MSG_SKIPPING_PROCESSING_DUPLICATES_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string MSG_SKIPPING_PROCESSING_UPDATES_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MSG_SKIPPING_PROCESSING_UPDATES_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string MSG_SKIPPING_REFERENCE_PROCESSING {
            get {
                return ResourceManager.GetString("MSG_SKIPPING_REFERENCE_PROCESSING", resourceCulture);
            }
        }
        
        internal static string MSG_UNKNOWN {
            get {
                return ResourceManager.GetString("MSG_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string OPER_InsertPICollectiveMember {
            get {
                return ResourceManager.GetString("OPER_InsertPICollectiveMember", resourceCulture);
            }
        }
        
        internal static string OPER_RemovePICollectiveMember {
            get {
                return ResourceManager.GetString("OPER_RemovePICollectiveMember", resourceCulture);
            }
        }
        
        internal static string OPER_SetAuthenticationOptions {
            get {
                return ResourceManager.GetString("OPER_SetAuthenticationOptions", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Category {
            get {
                return ResourceManager.GetString("SEARCHFD_Category", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Database {
            get {
                return ResourceManager.GetString("SEARCHFD_Database", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Description {
            get {
                return ResourceManager.GetString("SEARCHFD_Description", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_MaxResults {
            get {
                return ResourceManager.GetString("SEARCHFD_MaxResults", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Name {
            get {
                return ResourceManager.GetString("SEARCHFD_Name", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Root {
            get {
                return ResourceManager.GetString("SEARCHFD_Root", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_SearchFullHierarchy {
            get {
                return ResourceManager.GetString("SEARCHFD_SearchFullHierarchy", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_SortField {
            get {
                return ResourceManager.GetString("SEARCHFD_SortField", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_SortOrder {
            get {
                return ResourceManager.GetString("SEARCHFD_SortOrder", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_System {
            get {
                return ResourceManager.GetString("SEARCHFD_System", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Template {
            get {
                return ResourceManager.GetString("SEARCHFD_Template", resourceCulture);
            }
        }
        
        internal static string SEARCHFD_Type {
            get {
                return ResourceManager.GetString("SEARCHFD_Type", resourceCulture);
            }
        }
        
        internal static string VALUE_Excluded {
            get {
                return ResourceManager.GetString("VALUE_Excluded", resourceCulture);
            }
        }
    }
}
