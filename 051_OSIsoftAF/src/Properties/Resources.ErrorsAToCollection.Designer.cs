namespace OSIsoft.AF.Properties {
    internal partial class Resources {

        internal static string ERR_ALIAS_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("ERR_ALIAS_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string ERR_ALL_ARRAY_INDEXES_MUST_MATCH {
            get {
                return ResourceManager.GetString("ERR_ALL_ARRAY_INDEXES_MUST_MATCH", resourceCulture);
            }
        }
        
        internal static string ERR_ALL_ITEMS_SAME_PISYSTEM {
            get {
                return ResourceManager.GetString("ERR_ALL_ITEMS_SAME_PISYSTEM", resourceCulture);
            }
        }
        
        internal static string ERR_ALLOWELEMENTTOEXTEND {
            get {
                return ResourceManager.GetString("ERR_ALLOWELEMENTTOEXTEND", resourceCulture);
            }
        }
        
        internal static string ERR_ALREADY_ASSIGNED {
            get {
                return ResourceManager.GetString("ERR_ALREADY_ASSIGNED", resourceCulture);
            }
        }
        
        internal static string ERR_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("ERR_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        internal static string ERR_ALREADY_EXISTS_IN {
            get {
                return ResourceManager.GetString("ERR_ALREADY_EXISTS_IN", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_GENERATED_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_GENERATED_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_NOT_DEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_CANNOT_CAST_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_INVALID_RESPONSE {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_INVALID_RESPONSE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_NOT_AVAILABLE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_RECALC_NOT_AUTHORIZED {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_RECALC_NOT_AUTHORIZED", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_RUNTIME_NULL_RESPONSE {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_RUNTIME_NULL_RESPONSE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_UNSUPPORTED_TYPE {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_UNSUPPORTED_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2 {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2_CALCULATION_MODE {
            get {
                return ResourceManager.GetString("ERR_ANALYSIS_SERVICE_VERSION_NOT_SUPPORTED_2018SP2_CALCULATION_MODE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISERRORCODES_UNHANDLED_NOT_SDK {
            get {
                return ResourceManager.GetString("ERR_ANALYSISERRORCODES_UNHANDLED_NOT_SDK", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISRULE_CANNOT_WRITE_TO_ATTRIBUTE_ON_ANOTHER_ELEMENT {
            get {
                return ResourceManager.GetString("ERR_ANALYSISRULE_CANNOT_WRITE_TO_ATTRIBUTE_ON_ANOTHER_ELEMENT", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISRULE_CANNOT_WRITE_TO_ATTRIBUTETEMPLATE_ON_ANOTHER_ELEMENTTEMPLATE {
            get {
                return ResourceManager.GetString("ERR_ANALYSISRULE_CANNOT_WRITE_TO_ATTRIBUTETEMPLATE_ON_ANOTHER_ELEMENTTEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISRULE_CONFIGURATION_INVALID {
            get {
                return ResourceManager.GetString("ERR_ANALYSISRULE_CONFIGURATION_INVALID", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISRULE_MULTIPLE_ANALYSES_WRITING_TO_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_ANALYSISRULE_MULTIPLE_ANALYSES_WRITING_TO_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISRULE_MULTIPLE_ANALYSISTEMPLATES_WRITING_TO_ATTRIBUTETEMPLATE {
            get {
                return ResourceManager.GetString("ERR_ANALYSISRULE_MULTIPLE_ANALYSISTEMPLATES_WRITING_TO_ATTRIBUTETEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISRULE_UNDEFINED {
            get {
                return ResourceManager.GetString("ERR_ANALYSISRULE_UNDEFINED", resourceCulture);
            }
        }
        
        internal static string ERR_ANALYSISTEMPLATE_CREATEENABLED_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_ANALYSISTEMPLATE_CREATEENABLED_NOTSUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_CANNOT_CALL_METHOD_PIPOINT {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_CANNOT_CALL_METHOD_PIPOINT", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_CANNOT_DELETE {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_CANNOT_DELETE", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_CANNOT_MODIFY {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_CANNOT_MODIFY", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_CANNOT_SET_PROPERTY {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_CANNOT_SET_PROPERTY", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_CANNOT_SET_PROPERTY_PIPOINT {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_CANNOT_SET_PROPERTY_PIPOINT", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_INVALID_METHOD {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_INVALID_METHOD", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_INVALID_OWNER {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_INVALID_OWNER", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_INVALID_VALUE {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_INVALID_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_MISMATCHED_OWNERS {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_MISMATCHED_OWNERS", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_NULL_OWNER {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_NULL_OWNER", resourceCulture);
            }
        }
        
        internal static string ERR_ANNOTATIONS_TEMPORARY {
            get {
                return ResourceManager.GetString("ERR_ANNOTATIONS_TEMPORARY", resourceCulture);
            }
        }

        internal static string ERR_ARRAY_PLUS_OFFSET_TOO_SMALL {
            get {
                return ResourceManager.GetString("ERR_ARRAY_PLUS_OFFSET_TOO_SMALL", resourceCulture);
            }
        }
        
        internal static string ERR_ASSEMBLY_TOO_LARGE {
            get {
                return ResourceManager.GetString("ERR_ASSEMBLY_TOO_LARGE", resourceCulture);
            }
        }
        
        internal static string ERR_ATTR_DOES_NOT_SUPPORT_TIME_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_ATTR_DOES_NOT_SUPPORT_TIME_CONTEXT", resourceCulture);
            }
        }
        
        internal static string ERR_ATTRIBUTE_OR_POINT_MODE_COUNT_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_ATTRIBUTE_OR_POINT_MODE_COUNT_MISMATCH", resourceCulture);
            }
        }
        
        internal static string ERR_ATTRIBUTES_MUST_BE_FROM_SAME_SERVER {
            get {
                return ResourceManager.GetString("ERR_ATTRIBUTES_MUST_BE_FROM_SAME_SERVER", resourceCulture);
            }
        }
        
        internal static string ERR_AUDITENABLED_CANT_ADD_TO_COLLECTIVE {
            get {
                return ResourceManager.GetString("ERR_AUDITENABLED_CANT_ADD_TO_COLLECTIVE", resourceCulture);
            }
        }
        
        internal static string ERR_BAD_CHUNK_INFO {
            get {
                return ResourceManager.GetString("ERR_BAD_CHUNK_INFO", resourceCulture);
            }
        }
        
        internal static string ERR_BASETEMPLATEONLY_NOT_SUPPORTED_FOR_AFNOTIFICATIONTEMPLATES {
            get {
                return ResourceManager.GetString("ERR_BASETEMPLATEONLY_NOT_SUPPORTED_FOR_AFNOTIFICATIONTEMPLATES", resourceCulture);
            }
        }
        
        internal static string ERR_BOTH_TIME_ZONES_SPECIFIED {
            get {
                return ResourceManager.GetString("ERR_BOTH_TIME_ZONES_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string ERR_BOUNDARYTYPE_INTERPOLATED_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_BOUNDARYTYPE_INTERPOLATED_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_BucketsNeedRebuild {
            get {
                return ResourceManager.GetString("ERR_BucketsNeedRebuild", resourceCulture);
            }
        }
        
        internal static string ERR_BulkCallNotSupportedForPlugin {
            get {
                return ResourceManager.GetString("ERR_BulkCallNotSupportedForPlugin", resourceCulture);
            }
        }
        
        internal static string ERR_CACHEUPDATE_OPTION_NOT_MANUAL {
            get {
                return ResourceManager.GetString("ERR_CACHEUPDATE_OPTION_NOT_MANUAL", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ADD_CONNECTION_TO_TRANSFER {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ADD_CONNECTION_TO_TRANSFER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ADD_RESTRICTED_ITEM {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ADD_RESTRICTED_ITEM", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ADD_SELFREFERENCE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ADD_SELFREFERENCE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ADD_WITH_COMPOSITIONREF {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ADD_WITH_COMPOSITIONREF", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ADD_WITH_WEAKREF {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ADD_WITH_WEAKREF", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ADJUST_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ADJUST_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_APPLY_TEMPOBJECT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_APPLY_TEMPOBJECT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_ASSOCIATE_WITH_PISERVER {
            get {
                return ResourceManager.GetString("ERR_CANNOT_ASSOCIATE_WITH_PISERVER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_AUTOCHECKOUT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_AUTOCHECKOUT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_BE_ZERO {
            get {
                return ResourceManager.GetString("ERR_CANNOT_BE_ZERO", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_CACHE_UPDATE_OPTION {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_CACHE_UPDATE_OPTION", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_CONNECTIONINFO {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_CONNECTIONINFO", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_CONNECTIONINFO_CLOUD {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_CONNECTIONINFO_CLOUD", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_ELEMENTTYPE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_ELEMENTTYPE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_ISEXCLUDED {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_ISEXCLUDED", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_ISHIDDEN {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_ISHIDDEN", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHANGE_NOTIFICATION_INSTANCETYPE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHANGE_NOTIFICATION_INSTANCETYPE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CHECKIN_TEMPOBJECT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CHECKIN_TEMPOBJECT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONNECT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONNECT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONNECT_IMPERSONATED {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONNECT_IMPERSONATED", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONNECT_RETRY {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONNECT_RETRY", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONNECT_TO_COLLECTIVE_MEMBER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONVERT_FIELD_VALUE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONVERT_FIELD_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONVERT_OBJECT_TO_DATETIME {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONVERT_OBJECT_TO_DATETIME", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONVERT_TO_PI_TYPE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONVERT_TO_PI_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONVERT_TOO_MANY_VERSIONS {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONVERT_TOO_MANY_VERSIONS", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONVERT_TYPE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONVERT_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CONVERTTO_ENUMVALUE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CONVERTTO_ENUMVALUE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CREATE_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CREATE_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_CREATE_TEMPLATE_WITHOUT_ELEMENT_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_CREATE_TEMPLATE_WITHOUT_ELEMENT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_DETERMINE_SQLAGENT_RUNNING {
            get {
                return ResourceManager.GetString("ERR_CANNOT_DETERMINE_SQLAGENT_RUNNING", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_DOWNLOAD_FILE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_DOWNLOAD_FILE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_FIND_PARENT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_FIND_PARENT", resourceCulture);
            }
        }
        
        internal static string ERR_Cannot_Historize {
            get {
                return ResourceManager.GetString("ERR_Cannot_Historize", resourceCulture);
            }
        }
        
        internal static string ERR_Cannot_Historize_Dynamic_Attributes {
            get {
                return ResourceManager.GetString("ERR_Cannot_Historize_Dynamic_Attributes", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_INSERT_TMPLITEM {
            get {
                return ResourceManager.GetString("ERR_CANNOT_INSERT_TMPLITEM", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_MAP_UOM_TO_ITSELF {
            get {
                return ResourceManager.GetString("ERR_CANNOT_MAP_UOM_TO_ITSELF", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_MODIFY_ANALYSIS_PROPERTY {
            get {
                return ResourceManager.GetString("ERR_CANNOT_MODIFY_ANALYSIS_PROPERTY", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_MOVE_ATTR_ELEM_WITH_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_MOVE_ATTR_ELEM_WITH_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_PROCESS_DATA_PIPE_CHANGES_OUT_OF_ORDER {
            get {
                return ResourceManager.GetString("ERR_CANNOT_PROCESS_DATA_PIPE_CHANGES_OUT_OF_ORDER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_REMOVE_AF_ENUM_SET {
            get {
                return ResourceManager.GetString("ERR_CANNOT_REMOVE_AF_ENUM_SET", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_REMOVE_CONNECTION_TO_TRANSFER {
            get {
                return ResourceManager.GetString("ERR_CANNOT_REMOVE_CONNECTION_TO_TRANSFER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_REMOVE_DELIVERYFORMAT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_REMOVE_DELIVERYFORMAT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_REMOVE_TMPLITEM {
            get {
                return ResourceManager.GetString("ERR_CANNOT_REMOVE_TMPLITEM", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_REPLACE_EXTERNAL_TABLES {
            get {
                return ResourceManager.GetString("ERR_CANNOT_REPLACE_EXTERNAL_TABLES", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_RESET_WITH_ADJUSTMENT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_RESET_WITH_ADJUSTMENT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_RETURN_ACCESSCONTROL {
            get {
                return ResourceManager.GetString("ERR_CANNOT_RETURN_ACCESSCONTROL", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_ALLOWCREATE_AND_GENERATEUNIQUENAMES {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_ALLOWCREATE_AND_GENERATEUNIQUENAMES", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_ALLOWUPDATE_AND_GENERATEUNIQUENAMES {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_ALLOWUPDATE_AND_GENERATEUNIQUENAMES", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_ALLREFERENCES_AND_NOREFERENCES {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_ALLREFERENCES_AND_NOREFERENCES", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWCREATE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWCREATE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWUPDATE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_DELETEOPERATION_AND_ALLOWUPDATE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_DESCRIPTION_ON_STATE_SET {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_DESCRIPTION_ON_STATE_SET", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_DYNAMIC_ATTRIBUTE_PROPERTY {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_DYNAMIC_ATTRIBUTE_PROPERTY", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_PARENT_ON_STATE_SET {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_PARENT_ON_STATE_SET", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_PASTEOPERATION_WITH_PRESERVEUNIQUEIDS {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_PASTEOPERATION_WITH_PRESERVEUNIQUEIDS", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_POINT_FUTURE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_POINT_FUTURE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_POINT_ID {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_POINT_ID", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_PROPERTY_NOT_NEW {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_PROPERTY_NOT_NEW", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_SECURITYIDENTITY_OR_MAPPING {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_SECURITYIDENTITY_OR_MAPPING", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_SEVERITY {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_SEVERITY", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_TO_AFVALUE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_TO_AFVALUE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_TO_DEFAULT_WITH_CASE_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_TO_DEFAULT_WITH_CASE_CONTEXT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_TO_DYNAMIC_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_TO_DYNAMIC_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_TO_NULL {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_TO_NULL", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_USEXML_AND_ATTRIBUTEVALUE_FLAG {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_USEXML_AND_ATTRIBUTEVALUE_FLAG", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_USEXML_AND_USECSV_MODES {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_USEXML_AND_USECSV_MODES", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SET_WITH_CASE_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SET_WITH_CASE_CONTEXT", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SPECIFY_UOM {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SPECIFY_UOM", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SPECIFY_VALUE_FOR_ADJUSTED_VALUE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SPECIFY_VALUE_FOR_ADJUSTED_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SWITCH_TO_COLLECTIVE_MEMBER {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SWITCH_TO_COLLECTIVE_MEMBER", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_SWITCH_TO_PRIMARY {
            get {
                return ResourceManager.GetString("ERR_CANNOT_SWITCH_TO_PRIMARY", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_UPDATE_CANONICAL_UOM {
            get {
                return ResourceManager.GetString("ERR_CANNOT_UPDATE_CANONICAL_UOM", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_UPDATE_DISPLAYDIGITS_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_UPDATE_DISPLAYDIGITS_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_CANNOT_UPDATE_VALUE {
            get {
                return ResourceManager.GetString("ERR_CANNOT_UPDATE_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_CannotExtractFromUninitializedPartitioning {
            get {
                return ResourceManager.GetString("ERR_CannotExtractFromUninitializedPartitioning", resourceCulture);
            }
        }
        
        internal static string ERR_CannotExtractFromUninitializedSummary {
            get {
                return ResourceManager.GetString("ERR_CannotExtractFromUninitializedSummary", resourceCulture);
            }
        }
        
        internal static string ERR_CannotGetPageForNonPagedCollection {
            get {
                return ResourceManager.GetString("ERR_CannotGetPageForNonPagedCollection", resourceCulture);
            }
        }
        
        internal static string ERR_CannotLookUpIdentitiesWhenNotConnected {
            get {
                return ResourceManager.GetString("ERR_CannotLookUpIdentitiesWhenNotConnected", resourceCulture);
            }
        }
        
        internal static string ERR_CannotRemoveDataProviderOutOfOrder {
            get {
                return ResourceManager.GetString("ERR_CannotRemoveDataProviderOutOfOrder", resourceCulture);
            }
        }
        
        internal static string ERR_CannotRemoveFromEmptyCollection {
            get {
                return ResourceManager.GetString("ERR_CannotRemoveFromEmptyCollection", resourceCulture);
            }
        }
        
        internal static string ERR_CATEGORY_INVALID_FOR_CONNECTION {
            get {
                return ResourceManager.GetString("ERR_CATEGORY_INVALID_FOR_CONNECTION", resourceCulture);
            }
        }
        
        internal static string ERR_CHECKING_ACTIVITYID {
            get {
                return ResourceManager.GetString("ERR_CHECKING_ACTIVITYID", resourceCulture);
            }
        }
        
        internal static string ERR_CHILDRULES_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_CHILDRULES_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string ERR_CIRCULAR_REFERENCE {
            get {
                return ResourceManager.GetString("ERR_CIRCULAR_REFERENCE", resourceCulture);
            }
        }
        
        internal static string ERR_CIRCULAR_REFERENCE_DETECTED {
            get {
                return ResourceManager.GetString("ERR_CIRCULAR_REFERENCE_DETECTED", resourceCulture);
            }
        }
        
        internal static string ERR_CIRCULAR_REFERENCE_DETECTED_WITH_CYCLE {
            get {
                return ResourceManager.GetString("ERR_CIRCULAR_REFERENCE_DETECTED_WITH_CYCLE", resourceCulture);
            }
        }
        
        internal static string ERR_COLLECTION_READONLY {
            get {
                return ResourceManager.GetString("ERR_COLLECTION_READONLY", resourceCulture);
            }
        }
    }
}
