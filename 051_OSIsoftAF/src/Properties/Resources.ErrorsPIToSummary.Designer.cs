namespace OSIsoft.AF.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {

        internal static string ERR_PICollective_DirectConnect_SetDescription_OtherMember {
            get {
                return ResourceManager.GetString("ERR_PICollective_DirectConnect_SetDescription_OtherMember", resourceCulture);
            }
        }
        
        internal static string ERR_PIDirectory_GetService_EmptyServerNameAndPath {
            get {
                return ResourceManager.GetString("ERR_PIDirectory_GetService_EmptyServerNameAndPath", resourceCulture);
            }
        }
        
        internal static string ERR_PIDirectory_UpgradeToCollective_NameExistsInAlias {
            get {
                return ResourceManager.GetString("ERR_PIDirectory_UpgradeToCollective_NameExistsInAlias", resourceCulture);
            }
        }
        
        internal static string ERR_PIDirectory_UpgradeToCollective_NameExistsInServerList {
            get {
                return ResourceManager.GetString("ERR_PIDirectory_UpgradeToCollective_NameExistsInServerList", resourceCulture);
            }
        }
        
        internal static string ERR_PIIdentity_Name_Invalid {
            get {
                return ResourceManager.GetString("ERR_PIIdentity_Name_Invalid", resourceCulture);
            }
        }
        
        internal static string ERR_PIIdentity_Set_AllowExplicitLogin_True_NOT_PIUser {
            get {
                return ResourceManager.GetString("ERR_PIIdentity_Set_AllowExplicitLogin_True_NOT_PIUser", resourceCulture);
            }
        }
        
        internal static string ERR_PIIdentityMapping_Name_Invalid {
            get {
                return ResourceManager.GetString("ERR_PIIdentityMapping_Name_Invalid", resourceCulture);
            }
        }
        
        internal static string ERR_PINetConversionFailed {
            get {
                return ResourceManager.GetString("ERR_PINetConversionFailed", resourceCulture);
            }
        }
        
        internal static string ERR_PIPOINT_ATTRIBUTE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_PIPOINT_ATTRIBUTE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_PIPOINT_NO_READPERMISSION {
            get {
                return ResourceManager.GetString("ERR_PIPOINT_NO_READPERMISSION", resourceCulture);
            }
        }
        
        internal static string ERR_PIPOINT_NOT_EXIST {
            get {
                return ResourceManager.GetString("ERR_PIPOINT_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string ERR_PIPOINT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_PIPOINT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_PIPOINT_NOT_FOUND2 {
            get {
                return ResourceManager.GetString("ERR_PIPOINT_NOT_FOUND2", resourceCulture);
            }
        }
        
        internal static string ERR_PIPOINT_READERR {
            get {
                return ResourceManager.GetString("ERR_PIPOINT_READERR", resourceCulture);
            }
        }
        
        internal static string ERR_PIPointHasNoPIServer {
            get {
                return ResourceManager.GetString("ERR_PIPointHasNoPIServer", resourceCulture);
            }
        }
        
        internal static string ERR_PISDK_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("ERR_PISDK_NOT_INSTALLED", resourceCulture);
            }
        }
        
        internal static string ERR_PISERVER_DEFINED_BY_COLLECTIVE {
            get {
                return ResourceManager.GetString("ERR_PISERVER_DEFINED_BY_COLLECTIVE", resourceCulture);
            }
        }
        
        internal static string ERR_PISERVER_VERSION_NOT_SUPPORTED_BEFORE {
            get {
                return ResourceManager.GetString("ERR_PISERVER_VERSION_NOT_SUPPORTED_BEFORE", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerFeature_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_PIServerFeature_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerFeature_Unspecified {
            get {
                return ResourceManager.GetString("ERR_PIServerFeature_Unspecified", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerLogin {
            get {
                return ResourceManager.GetString("ERR_PIServerLogin", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerLogin_Fail {
            get {
                return ResourceManager.GetString("ERR_PIServerLogin_Fail", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerLogin_NotAllowed {
            get {
                return ResourceManager.GetString("ERR_PIServerLogin_NotAllowed", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerLogin_NotSupported {
            get {
                return ResourceManager.GetString("ERR_PIServerLogin_NotSupported", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerLogin_NotTried {
            get {
                return ResourceManager.GetString("ERR_PIServerLogin_NotTried", resourceCulture);
            }
        }
        
        internal static string ERR_PIServerNull {
            get {
                return ResourceManager.GetString("ERR_PIServerNull", resourceCulture);
            }
        }
        
        internal static string ERR_PISYSTEM_DEFINED_BY_COLLECTIVE {
            get {
                return ResourceManager.GetString("ERR_PISYSTEM_DEFINED_BY_COLLECTIVE", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_ASSEMBLY_DEFINED_BY_ANOTHER_ASSEMBLY {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_ASSEMBLY_DEFINED_BY_ANOTHER_ASSEMBLY", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_CTOR_MISSING {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_CTOR_MISSING", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_DEFINED_BY_ANOTHER_ASSEMBLY {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_DEFINED_BY_ANOTHER_ASSEMBLY", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_GUID_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_GUID_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_LOAD {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_LOAD", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_NULL_ASSEMBLYPATH {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_NULL_ASSEMBLYPATH", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_NULL_TYPENAME {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_NULL_TYPENAME", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_OLDER_VERSION {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_OLDER_VERSION", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_SAME_VERSION {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_SAME_VERSION", resourceCulture);
            }
        }
        
        internal static string ERR_PLUGIN_TYPE_NOTFOUND {
            get {
                return ResourceManager.GetString("ERR_PLUGIN_TYPE_NOTFOUND", resourceCulture);
            }
        }
        
        internal static string ERR_PORTS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_PORTS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_PRIMARY_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("ERR_PRIMARY_NOT_CONFIGURED", resourceCulture);
            }
        }
        
        internal static string ERR_PRIMARY_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_PRIMARY_NOT_DEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_PRIMARY_NOT_READY {
            get {
                return ResourceManager.GetString("ERR_PRIMARY_NOT_READY", resourceCulture);
            }
        }
        
        internal static string ERR_PROPERTY_DEFINED_BY_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_PROPERTY_DEFINED_BY_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_PROPERTY_NAME {
            get {
                return ResourceManager.GetString("ERR_PROPERTY_NAME", resourceCulture);
            }
        }
        
        internal static string ERR_PROPERTY_NOT_DEFINED_BY_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_PROPERTY_NOT_DEFINED_BY_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_PROPERTY_SUPPORT_ICOMPARABLE {
            get {
                return ResourceManager.GetString("ERR_PROPERTY_SUPPORT_ICOMPARABLE", resourceCulture);
            }
        }
        
        internal static string ERR_PUBLIC_PROPERTY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_PUBLIC_PROPERTY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_Query_Cannot_Be_Empty {
            get {
                return ResourceManager.GetString("ERR_Query_Cannot_Be_Empty", resourceCulture);
            }
        }
        
        internal static string ERR_RangeParametersMustBeInAscendingOrder {
            get {
                return ResourceManager.GetString("ERR_RangeParametersMustBeInAscendingOrder", resourceCulture);
            }
        }
        
        internal static string ERR_RAW_PIPOINT {
            get {
                return ResourceManager.GetString("ERR_RAW_PIPOINT", resourceCulture);
            }
        }
        
        internal static string ERR_RDA_Method_Not_Found {
            get {
                return ResourceManager.GetString("ERR_RDA_Method_Not_Found", resourceCulture);
            }
        }
        
        internal static string ERR_ReadFromCacheUnexpected {
            get {
                return ResourceManager.GetString("ERR_ReadFromCacheUnexpected", resourceCulture);
            }
        }
        
        internal static string ERR_REFERENCE_PROCESSING_REFERENCE_TYPE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_REFERENCE_PROCESSING_REFERENCE_TYPE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_REFERENCE_TO_CHILD_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("ERR_REFERENCE_TO_CHILD_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string ERR_REFERENCE_TO_PARENT_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("ERR_REFERENCE_TO_PARENT_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string ERR_REFERENCEDELEMENTS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_REFERENCEDELEMENTS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_REFTEMPLATE_FILTER_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_REFTEMPLATE_FILTER_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_REFTYPE_SPECIFIED {
            get {
                return ResourceManager.GetString("ERR_REFTYPE_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string ERR_REJECTED_CREDENTIALS_WITH_SOCKET_ERROR {
            get {
                return ResourceManager.GetString("ERR_REJECTED_CREDENTIALS_WITH_SOCKET_ERROR", resourceCulture);
            }
        }
        
        internal static string ERR_REMOVE_ASSEMBLY {
            get {
                return ResourceManager.GetString("ERR_REMOVE_ASSEMBLY", resourceCulture);
            }
        }
        
        internal static string ERR_REMOVE_CANONICALUOM {
            get {
                return ResourceManager.GetString("ERR_REMOVE_CANONICALUOM", resourceCulture);
            }
        }
        
        internal static string ERR_REMOVE_CASE {
            get {
                return ResourceManager.GetString("ERR_REMOVE_CASE", resourceCulture);
            }
        }
        
        internal static string ERR_REMOVE_LAST_PISERVER {
            get {
                return ResourceManager.GetString("ERR_REMOVE_LAST_PISERVER", resourceCulture);
            }
        }
        
        internal static string ERR_RENAME_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_RENAME_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_RequestTimeRangeOutsideDataTimeRange {
            get {
                return ResourceManager.GetString("ERR_RequestTimeRangeOutsideDataTimeRange", resourceCulture);
            }
        }
        
        internal static string ERR_REQUIRED_HEADING_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_REQUIRED_HEADING_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_ResolvedInput {
            get {
                return ResourceManager.GetString("ERR_ResolvedInput", resourceCulture);
            }
        }
        
        internal static string ERR_ResolvedOutput {
            get {
                return ResourceManager.GetString("ERR_ResolvedOutput", resourceCulture);
            }
        }
        
        internal static string ERR_Rest_Client_Not_Found {
            get {
                return ResourceManager.GetString("ERR_Rest_Client_Not_Found", resourceCulture);
            }
        }
        
        internal static string ERR_RESULT_IS_NOT_OF_EXPECTED_TYPE {
            get {
                return ResourceManager.GetString("ERR_RESULT_IS_NOT_OF_EXPECTED_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_ResultCountNotEqualToRequestCount {
            get {
                return ResourceManager.GetString("ERR_ResultCountNotEqualToRequestCount", resourceCulture);
            }
        }
        
        internal static string ERR_RETRIEVING_TIME_LIST {
            get {
                return ResourceManager.GetString("ERR_RETRIEVING_TIME_LIST", resourceCulture);
            }
        }
        
        internal static string ERR_SAVE_SEARCH_NAME_UNDEFINED {
            get {
                return ResourceManager.GetString("ERR_SAVE_SEARCH_NAME_UNDEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_SAVE_WITH_NO_AFSYSTEM {
            get {
                return ResourceManager.GetString("ERR_SAVE_WITH_NO_AFSYSTEM", resourceCulture);
            }
        }
        
        internal static string ERR_SAVING_NULL_HOST {
            get {
                return ResourceManager.GetString("ERR_SAVING_NULL_HOST", resourceCulture);
            }
        }
        
        internal static string ERR_SDK_Version_Not_Supported {
            get {
                return ResourceManager.GetString("ERR_SDK_Version_Not_Supported", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCH_INVALID_TOKEN_JOIN {
            get {
                return ResourceManager.GetString("ERR_SEARCH_INVALID_TOKEN_JOIN", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCH_OPERATOR_MUSTBE_ARRAY {
            get {
                return ResourceManager.GetString("ERR_SEARCH_OPERATOR_MUSTBE_ARRAY", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCH_TIMECONTEXT {
            get {
                return ResourceManager.GetString("ERR_SEARCH_TIMECONTEXT", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCH_TOKEN_EMPTY_TOKEN_LIST_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("ERR_SEARCH_TOKEN_EMPTY_TOKEN_LIST_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCH_VALUE_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_SEARCH_VALUE_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_ATTRIBUTE_TEMPLATE_UNDEFINED {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_ATTRIBUTE_TEMPLATE_UNDEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_ENUMVALUE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_ENUMVALUE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_CLOSEPAREN {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_CLOSEPAREN", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_CLOSEPAREN_BEFORE_VALUE {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_CLOSEPAREN_BEFORE_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_FILTER {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_FILTER", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_FILTER_BEFORE_CLOSEPAREN {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_FILTER_BEFORE_CLOSEPAREN", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_MISSING_CLOSING {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_MISSING_CLOSING", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_OPENPAREN {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_OPENPAREN", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_OPERATOR {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_OPERATOR", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_VALUE {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_FORMAT_VALUEFILTER_END {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_FORMAT_VALUEFILTER_END", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_FIELD {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_FIELD", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_FILTER {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_FILTER", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_FILTER_AFTER_LOGICAL {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_FILTER_AFTER_LOGICAL", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_FILTER_SUBEXPRESSION {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_FILTER_SUBEXPRESSION", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_FILTER_TOKENTYPE {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_FILTER_TOKENTYPE", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_LOGICAL_OPERATOR {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_LOGICAL_OPERATOR", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_NESTED_DEPTH {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_NESTED_DEPTH", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_NESTED_FILTER {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_NESTED_FILTER", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_INVALID_TYPE {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_INVALID_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_OBJECT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_OBJECT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_SearchQuery_PIPoint_Value_Duplicate_Name {
            get {
                return ResourceManager.GetString("ERR_SearchQuery_PIPoint_Value_Duplicate_Name", resourceCulture);
            }
        }
        
        internal static string ERR_SearchQuery_PIPoint_Value_Not_Support_OR {
            get {
                return ResourceManager.GetString("ERR_SearchQuery_PIPoint_Value_Not_Support_OR", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_TEMPLATE_UNDEFINED {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_TEMPLATE_UNDEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_TOO_COMPLEX_FILTER {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_TOO_COMPLEX_FILTER", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_TOO_COMPLEX_OR {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_TOO_COMPLEX_OR", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_VALUE_TYPE_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_VALUE_TYPE_MISMATCH", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHQUERY_VALUE_UOM_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_SEARCHQUERY_VALUE_UOM_MISMATCH", resourceCulture);
            }
        }
        
        internal static string ERR_SEARCHTYPE_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_SEARCHTYPE_NOT_DEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_SECURITY_MAPPING_NOTALLOWED {
            get {
                return ResourceManager.GetString("ERR_SECURITY_MAPPING_NOTALLOWED", resourceCulture);
            }
        }
        
        internal static string ERR_SECURITY_MAPPING_READONLY {
            get {
                return ResourceManager.GetString("ERR_SECURITY_MAPPING_READONLY", resourceCulture);
            }
        }
        
        internal static string ERR_SECURITYITEM_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_SECURITYITEM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_SECURITYSTRING_EXCEPTION {
            get {
                return ResourceManager.GetString("ERR_SECURITYSTRING_EXCEPTION", resourceCulture);
            }
        }
        
        internal static string ERR_SERIALIZED_LENGTH_TOLONG {
            get {
                return ResourceManager.GetString("ERR_SERIALIZED_LENGTH_TOLONG", resourceCulture);
            }
        }
        
        internal static string ERR_SERVER_INCOMPATIBLE {
            get {
                return ResourceManager.GetString("ERR_SERVER_INCOMPATIBLE", resourceCulture);
            }
        }
        
        internal static string ERR_SESSION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_SESSION_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_SETDRS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_SETDRS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_SETEVENTSINK {
            get {
                return ResourceManager.GetString("ERR_SETEVENTSINK", resourceCulture);
            }
        }
        
        internal static string ERR_SETITEM_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("ERR_SETITEM_NOT_ALLOWED", resourceCulture);
            }
        }
        
        internal static string ERR_SETPARENT_COMPOSITIONREF {
            get {
                return ResourceManager.GetString("ERR_SETPARENT_COMPOSITIONREF", resourceCulture);
            }
        }
        
        internal static string ERR_SETPARENT_INVALID {
            get {
                return ResourceManager.GetString("ERR_SETPARENT_INVALID", resourceCulture);
            }
        }
        
        internal static string ERR_SETPARENT_NOTROOT {
            get {
                return ResourceManager.GetString("ERR_SETPARENT_NOTROOT", resourceCulture);
            }
        }
        
        internal static string ERR_SETPARENT_WEAKREF {
            get {
                return ResourceManager.GetString("ERR_SETPARENT_WEAKREF", resourceCulture);
            }
        }
        
        internal static string ERR_SETSD_BULK_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_SETSD_BULK_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_SETSTATUS_FILTERED_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_SETSTATUS_FILTERED_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_SETTING_ANALYSISRULEPLUGIN {
            get {
                return ResourceManager.GetString("ERR_SETTING_ANALYSISRULEPLUGIN", resourceCulture);
            }
        }
        
        internal static string ERR_SETTING_DATAREFERENCEPLUGIN {
            get {
                return ResourceManager.GetString("ERR_SETTING_DATAREFERENCEPLUGIN", resourceCulture);
            }
        }
        
        internal static string ERR_SETTING_DELIVERYCHANNELPLUGIN {
            get {
                return ResourceManager.GetString("ERR_SETTING_DELIVERYCHANNELPLUGIN", resourceCulture);
            }
        }
        
        internal static string ERR_SETTING_TIMERULEPLUGIN {
            get {
                return ResourceManager.GetString("ERR_SETTING_TIMERULEPLUGIN", resourceCulture);
            }
        }
        
        internal static string ERR_SETVALUE_METHOD_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_SETVALUE_METHOD_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_SharedItemUsedByUnexpectedUser {
            get {
                return ResourceManager.GetString("ERR_SharedItemUsedByUnexpectedUser", resourceCulture);
            }
        }
        
        internal static string ERR_SIZE_OF_COLLECTION_TOO_LARGE {
            get {
                return ResourceManager.GetString("ERR_SIZE_OF_COLLECTION_TOO_LARGE", resourceCulture);
            }
        }
        
        internal static string ERR_SOURCE_CANNOT_BE_TRANSFER {
            get {
                return ResourceManager.GetString("ERR_SOURCE_CANNOT_BE_TRANSFER", resourceCulture);
            }
        }
        
        internal static string ERR_SQLAGENT_NOT_RUNNING {
            get {
                return ResourceManager.GetString("ERR_SQLAGENT_NOT_RUNNING", resourceCulture);
            }
        }
        
        internal static string ERR_STATE_SET_VALUES_MUST_BE_CONTINUOUS {
            get {
                return ResourceManager.GetString("ERR_STATE_SET_VALUES_MUST_BE_CONTINUOUS", resourceCulture);
            }
        }
        
        internal static string ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD {
            get {
                return ResourceManager.GetString("ERR_STREAM_NOT_FOUND_IN_PIPE_MEHTOD", resourceCulture);
            }
        }
        
        internal static string ERR_STREAM_NOT_FOUND_IN_PIPE_TABLE {
            get {
                return ResourceManager.GetString("ERR_STREAM_NOT_FOUND_IN_PIPE_TABLE", resourceCulture);
            }
        }
        
        internal static string ERR_STRING_LENGTH_TOO_LONG {
            get {
                return ResourceManager.GetString("ERR_STRING_LENGTH_TOO_LONG", resourceCulture);
            }
        }
        
        internal static string ERR_SubscriptionsCannotBeModifiedWhileChangesAreProcessed {
            get {
                return ResourceManager.GetString("ERR_SubscriptionsCannotBeModifiedWhileChangesAreProcessed", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_AllFiltered {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_AllFiltered", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_InternalError {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_InternalError", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_InterpolationError {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_InterpolationError", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_InvalidArg {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_InvalidArg", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_InvalidFirstEvent {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_InvalidFirstEvent", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_InvalidForDifferentAndNullUOMs {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_InvalidForDifferentAndNullUOMs", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_InvalidTimeWeightedForDifferentAttributes {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_InvalidTimeWeightedForDifferentAttributes", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_NoGoodData {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_NoGoodData", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_NotEnoughValues {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_NotEnoughValues", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_NotNumeric {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_NotNumeric", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_OutOfSequenceCall {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_OutOfSequenceCall", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_OutOfSequenceEvent {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_OutOfSequenceEvent", resourceCulture);
            }
        }
        
        internal static string ERR_SUMMARY_RESULT_COUNT_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_RESULT_COUNT_MISMATCH", resourceCulture);
            }
        }
    }
}
