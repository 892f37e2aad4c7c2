namespace OSIsoft.AF.Properties {
    internal partial class Resources {
        
        internal static string CSVCOL_DESC_SECURITYMAPPING_IDENTITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_SECURITYMAPPING_IDENTITY", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_SECURITYMAPPING_PRINCIPALID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_SECURITYMAPPING_PRINCIPALID", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_SECURITYMAPPING_PRINCIPALNAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_SECURITYMAPPING_PRINCIPALNAME", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_SELECTED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_SELECTED", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_SEVERITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_SEVERITY", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_START_TIME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_START_TIME", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_TEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_TIMERULE_CONFIGSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_TIMERULE_CONFIGSTRING", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_TRANSFER_DESTINATION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_TRANSFER_DESTINATION", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_TRANSFER_DESTINATIONPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_TRANSFER_DESTINATIONPORT", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_TRANSFER_SOURCE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_TRANSFER_SOURCE", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_TRANSFER_SOURCEPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_TRANSFER_SOURCEPORT", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UNIQUEID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UNIQUEID", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_ABBREVIATION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_ABBREVIATION", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_MAPPING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_MAPPING", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_ORIGIN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_ORIGIN", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_REFFACTOR {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_REFFACTOR", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_REFFORMULAFROM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_REFFORMULAFROM", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_REFFORMULATO {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_REFFORMULATO", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_REFOFFSET {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_REFOFFSET", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOM_REFUOM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOM_REFUOM", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOMCLASS_BASEUNITS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOMCLASS_BASEUNITS", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOMCLASS_CANONICALABBR {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOMCLASS_CANONICALABBR", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_UOMCLASS_CANONICALUOM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_UOMCLASS_CANONICALUOM", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_COMMENT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_COMMENT", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_CREATIONDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_CREATIONDATE", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_EFFECTIVEDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_EFFECTIVEDATE", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_ID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_ID", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_MODIFIER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_MODIFIER", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_MODIFYDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_MODIFYDATE", resourceCulture);
            }
        }
        
        internal static string CSVCOL_DESC_VERSION_OBSOLETEDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_VERSION_OBSOLETEDATE", resourceCulture);
            }
        }
        
        internal static string CSVOL_DESC_PIPOINT_CONVERS {
            get {
                return ResourceManager.GetString("CSVOL_DESC_PIPOINT_CONVERS", resourceCulture);
            }
        }
        
        internal static string DCERR_ACCESS_DENIED_TO_TABLE {
            get {
                return ResourceManager.GetString("DCERR_ACCESS_DENIED_TO_TABLE", resourceCulture);
            }
        }
        
        internal static string DCERR_AFFILE_ALLFILESBLOCKED {
            get {
                return ResourceManager.GetString("DCERR_AFFILE_ALLFILESBLOCKED", resourceCulture);
            }
        }
        
        internal static string DCERR_AFFILE_BLANKNOTALLOWED {
            get {
                return ResourceManager.GetString("DCERR_AFFILE_BLANKNOTALLOWED", resourceCulture);
            }
        }
        
        internal static string DCERR_AFFILE_BLOCKED {
            get {
                return ResourceManager.GetString("DCERR_AFFILE_BLOCKED", resourceCulture);
            }
        }
        
        internal static string DCERR_AFFILE_EXCEEDSMAXLENGTH {
            get {
                return ResourceManager.GetString("DCERR_AFFILE_EXCEEDSMAXLENGTH", resourceCulture);
            }
        }
        
        internal static string DCERR_AFFILE_FAILEDVALIDATION {
            get {
                return ResourceManager.GetString("DCERR_AFFILE_FAILEDVALIDATION", resourceCulture);
            }
        }
        
        internal static string DCERR_AFFILE_INVALIDCHAR {
            get {
                return ResourceManager.GetString("DCERR_AFFILE_INVALIDCHAR", resourceCulture);
            }
        }
        
        internal static string DCERR_ALLDESC_SANDBOX_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_ALLDESC_SANDBOX_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DCERR_ATTRIBUTESEARCH_MULTIPLE_PARENT_TYPE {
            get {
                return ResourceManager.GetString("DCERR_ATTRIBUTESEARCH_MULTIPLE_PARENT_TYPE", resourceCulture);
            }
        }
        
        internal static string DCERR_ATTRIBUTESEARCH_NO_PARENT_TYPE {
            get {
                return ResourceManager.GetString("DCERR_ATTRIBUTESEARCH_NO_PARENT_TYPE", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_CHECKIN_WITHOUT_TEMPLATE {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_CHECKIN_WITHOUT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_CONNECT {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_CONNECT", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_CONNECT_MESSAGE {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_CONNECT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_CONNECT_PISYSTEM {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_CONNECT_PISYSTEM", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_CONVERT_ELEMENT_TEMPLATE_IN_USE {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_CONVERT_ELEMENT_TEMPLATE_IN_USE", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_MAKE_CHANGES_ON_SECONDARY {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_MAKE_CHANGES_ON_SECONDARY", resourceCulture);
            }
        }
        
        internal static string DCERR_CANNOT_UNDOCHECKOUT_WITHOUT_TEMPLATE {
            get {
                return ResourceManager.GetString("DCERR_CANNOT_UNDOCHECKOUT_WITHOUT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DCERR_DATABASE {
            get {
                return ResourceManager.GetString("DCERR_DATABASE", resourceCulture);
            }
        }
        
        internal static string DCERR_DATABASE_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("DCERR_DATABASE_DOES_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string DCERR_DATABASE_INCOMPATIBLE {
            get {
                return ResourceManager.GetString("DCERR_DATABASE_INCOMPATIBLE", resourceCulture);
            }
        }
        
        internal static string DCERR_DENY_WORLD_ADMIN_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_DENY_WORLD_ADMIN_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DCERR_DUPLICATE_UNIQUE_ID {
            get {
                return ResourceManager.GetString("DCERR_DUPLICATE_UNIQUE_ID", resourceCulture);
            }
        }
        
        internal static string DCERR_EFSEARCH_SANDBOX_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_EFSEARCH_SANDBOX_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_ALLOWED_ELEMENT_TEMPLATE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_ALLOWED_ELEMENT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_ALLOWED_ELEMENT_TYPES {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_ALLOWED_ELEMENT_TYPES", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_CANNOT_CONVERT {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_CANNOT_CONVERT", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_LOCKED_BY_ANOTHER_TEMPLATE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_LOCKED_BY_ANOTHER_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_PORT_ALLOWED_ELEMENT_CATEGORIES {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_PORT_ALLOWED_ELEMENT_CATEGORIES", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_PORT_MAX_CONNECTIONS {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_PORT_MAX_CONNECTIONS", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_PORT_REMOVE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_PORT_REMOVE", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_PORT_TYPE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_PORT_TYPE", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_ALLOWED_ELEMENT_TEMPLATE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_ALLOWED_ELEMENT_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_ALLOWED_ELEMENT_TYPES {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_ALLOWED_ELEMENT_TYPES", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_DEFAULT_INPUT_PORT_MISSING {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_DEFAULT_INPUT_PORT_MISSING", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_DEFAULT_INPUT_PORT_WRONG {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_DEFAULT_INPUT_PORT_WRONG", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_DEFAULT_OUTPUT_PORT_MISSING {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_DEFAULT_OUTPUT_PORT_MISSING", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_DEFAULT_OUTPUT_PORT_WRONG {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_DEFAULT_OUTPUT_PORT_WRONG", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_IS_BASE_TEMPLATE_ONLY {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_IS_BASE_TEMPLATE_ONLY", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_PORT_ALLOWED_ELEMENT_CATEGORIES {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_PORT_ALLOWED_ELEMENT_CATEGORIES", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_PORT_MAX_CONNECTIONS {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_PORT_MAX_CONNECTIONS", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_PORT_REMOVE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_PORT_REMOVE", resourceCulture);
            }
        }
        
        internal static string DCERR_ELEMENT_TEMPLATE_PORT_TYPE {
            get {
                return ResourceManager.GetString("DCERR_ELEMENT_TEMPLATE_PORT_TYPE", resourceCulture);
            }
        }
        
        internal static string DCERR_ENUMERATION_DUPLICATE_NAME {
            get {
                return ResourceManager.GetString("DCERR_ENUMERATION_DUPLICATE_NAME", resourceCulture);
            }
        }
        
        internal static string DCERR_ENUMERATION_DUPLICATE_VALUE {
            get {
                return ResourceManager.GetString("DCERR_ENUMERATION_DUPLICATE_VALUE", resourceCulture);
            }
        }
        
        internal static string DCERR_FEATURE_NOT_ENABLED_EXTERNAL_AFTABLE {
            get {
                return ResourceManager.GetString("DCERR_FEATURE_NOT_ENABLED_EXTERNAL_AFTABLE", resourceCulture);
            }
        }
        
        internal static string DCERR_FEATURE_NOT_ENABLED_NOTIFICATION {
            get {
                return ResourceManager.GetString("DCERR_FEATURE_NOT_ENABLED_NOTIFICATION", resourceCulture);
            }
        }
        
        internal static string DCERR_FEATURE_NOT_ENABLED_NOTIFICATION_RULE {
            get {
                return ResourceManager.GetString("DCERR_FEATURE_NOT_ENABLED_NOTIFICATION_RULE", resourceCulture);
            }
        }
        
        internal static string DCERR_FKDELETE_CONSTRAINT {
            get {
                return ResourceManager.GetString("DCERR_FKDELETE_CONSTRAINT", resourceCulture);
            }
        }
        
        internal static string DCERR_FKDELETE_CONSTRAINT_SUBOBJECT {
            get {
                return ResourceManager.GetString("DCERR_FKDELETE_CONSTRAINT_SUBOBJECT", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_CHECKIN {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_CHECKIN", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_CHECKIN_NAME {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_CHECKIN_NAME", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_CHECKIN_NO_ID {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_CHECKIN_NO_ID", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_NAME {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_NAME", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_NO_ID {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_NO_ID", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_SUBOBJECT {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_SUBOBJECT", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN_NAME {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN_NAME", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN_NO_ID {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_CHECKIN_NO_ID", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_NAME {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_NAME", resourceCulture);
            }
        }
        
        internal static string DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_NO_ID {
            get {
                return ResourceManager.GetString("DCERR_FKINSERT_CONSTRAINT_SUBOBJECT_NO_ID", resourceCulture);
            }
        }
        
        internal static string DCERR_IDENTICAL_EFFECTIVE_DATE {
            get {
                return ResourceManager.GetString("DCERR_IDENTICAL_EFFECTIVE_DATE", resourceCulture);
            }
        }
        
        internal static string DCERR_IN_OPERATOR_ONLY_FOR_VALUE_AND_ELEMENT_SEARCH {
            get {
                return ResourceManager.GetString("DCERR_IN_OPERATOR_ONLY_FOR_VALUE_AND_ELEMENT_SEARCH", resourceCulture);
            }
        }
        
        internal static string DCERR_IN_OPERATOR_ONLY_FOR_VALUE_SEARCH {
            get {
                return ResourceManager.GetString("DCERR_IN_OPERATOR_ONLY_FOR_VALUE_SEARCH", resourceCulture);
            }
        }
        
        internal static string DCERR_INVALID_NUMBER_OF_QUERIES {
            get {
                return ResourceManager.GetString("DCERR_INVALID_NUMBER_OF_QUERIES", resourceCulture);
            }
        }
        
        internal static string DCERR_INVALID_TABLE_PASSWORD {
            get {
                return ResourceManager.GetString("DCERR_INVALID_TABLE_PASSWORD", resourceCulture);
            }
        }
        
        internal static string DCERR_KEY_CONSTRAINT {
            get {
                return ResourceManager.GetString("DCERR_KEY_CONSTRAINT", resourceCulture);
            }
        }
        
        internal static string DCERR_KEY_CONSTRAINT_CHECKIN {
            get {
                return ResourceManager.GetString("DCERR_KEY_CONSTRAINT_CHECKIN", resourceCulture);
            }
        }
        
        internal static string DCERR_KEY_CONSTRAINT_NO_ID {
            get {
                return ResourceManager.GetString("DCERR_KEY_CONSTRAINT_NO_ID", resourceCulture);
            }
        }
        
        internal static string DCERR_KEY_CONSTRAINT_SUBOBJECT {
            get {
                return ResourceManager.GetString("DCERR_KEY_CONSTRAINT_SUBOBJECT", resourceCulture);
            }
        }
        
        internal static string DCERR_KEY_CONSTRAINT_SUBOBJECT_CHECKIN {
            get {
                return ResourceManager.GetString("DCERR_KEY_CONSTRAINT_SUBOBJECT_CHECKIN", resourceCulture);
            }
        }
        
        internal static string DCERR_MODEL_CANNOT_CONVERT {
            get {
                return ResourceManager.GetString("DCERR_MODEL_CANNOT_CONVERT", resourceCulture);
            }
        }
        
        internal static string DCERR_MULTIPLE_DATABASES_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_MULTIPLE_DATABASES_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DCERR_MULTIPLE_OBJECTS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_MULTIPLE_OBJECTS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DCERR_MULTIPLE_ROOT_SEARCH_FILTERS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_MULTIPLE_ROOT_SEARCH_FILTERS_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DCERR_MUST_CHECK_IN_ONE_VERSION {
            get {
                return ResourceManager.GetString("DCERR_MUST_CHECK_IN_ONE_VERSION", resourceCulture);
            }
        }
        
        internal static string DCERR_NOTIFICATIONS_READONLY_MODE {
            get {
                return ResourceManager.GetString("DCERR_NOTIFICATIONS_READONLY_MODE", resourceCulture);
            }
        }
        
        internal static string DCERR_NULL_AFDATABASE {
            get {
                return ResourceManager.GetString("DCERR_NULL_AFDATABASE", resourceCulture);
            }
        }
        
        internal static string DCERR_NULL_CANONICAL_UOM {
            get {
                return ResourceManager.GetString("DCERR_NULL_CANONICAL_UOM", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_DOES_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_DOES_NOT_EXIST_DELETE {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_DOES_NOT_EXIST_DELETE", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_DOES_NOT_EXIST_UNDO {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_DOES_NOT_EXIST_UNDO", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_ISLOCKED {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_ISLOCKED", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_LOCKED {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_LOCKED", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_LOCKED_BY_ANOTHER_VERSION {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_LOCKED_BY_ANOTHER_VERSION", resourceCulture);
            }
        }
        
        internal static string DCERR_OBJECT_NOT_CHECKED_OUT {
            get {
                return ResourceManager.GetString("DCERR_OBJECT_NOT_CHECKED_OUT", resourceCulture);
            }
        }
        
        internal static string DCERR_PKINSERT_CONSTRAINT {
            get {
                return ResourceManager.GetString("DCERR_PKINSERT_CONSTRAINT", resourceCulture);
            }
        }
        
        internal static string DCERR_PKINSERT_CONSTRAINT_SUBOBJECT {
            get {
                return ResourceManager.GetString("DCERR_PKINSERT_CONSTRAINT_SUBOBJECT", resourceCulture);
            }
        }
        
        internal static string DCERR_PRIMARY_COLLECTIVEMEMBER_CANNOT_USE_SQLEXPRESS {
            get {
                return ResourceManager.GetString("DCERR_PRIMARY_COLLECTIVEMEMBER_CANNOT_USE_SQLEXPRESS", resourceCulture);
            }
        }
        
        internal static string DCERR_SCHEMA_COMPATIBILITY_COLLECTIVE_CHECK {
            get {
                return ResourceManager.GetString("DCERR_SCHEMA_COMPATIBILITY_COLLECTIVE_CHECK", resourceCulture);
            }
        }
        
        internal static string DCERR_SCHEMA_COMPATIBILITY_VERSION {
            get {
                return ResourceManager.GetString("DCERR_SCHEMA_COMPATIBILITY_VERSION", resourceCulture);
            }
        }
        
        internal static string DCERR_SEARCHQUERY_TOOCOMPLEX_REFTYPEOR {
            get {
                return ResourceManager.GetString("DCERR_SEARCHQUERY_TOOCOMPLEX_REFTYPEOR", resourceCulture);
            }
        }
        
        internal static string DCERR_SEARCHQUERY_TOOCOMPLEX_REFTYPEROOT {
            get {
                return ResourceManager.GetString("DCERR_SEARCHQUERY_TOOCOMPLEX_REFTYPEROOT", resourceCulture);
            }
        }
        
        internal static string DCERR_SECURITY_NAME_IN_USE {
            get {
                return ResourceManager.GetString("DCERR_SECURITY_NAME_IN_USE", resourceCulture);
            }
        }
        
        internal static string DCERR_SECURITY_REQUIRES_ONE_TO_ONE {
            get {
                return ResourceManager.GetString("DCERR_SECURITY_REQUIRES_ONE_TO_ONE", resourceCulture);
            }
        }
        
        internal static string DCERR_SECURITYCHECK_INVALIDTYPE {
            get {
                return ResourceManager.GetString("DCERR_SECURITYCHECK_INVALIDTYPE", resourceCulture);
            }
        }
        
        internal static string DCERR_STARTTIME_LATER_THAN_ENDTIME {
            get {
                return ResourceManager.GetString("DCERR_STARTTIME_LATER_THAN_ENDTIME", resourceCulture);
            }
        }
        
        internal static string DCERR_STORED_PROCEDURE_NOT_IMPLEMENTED {
            get {
                return ResourceManager.GetString("DCERR_STORED_PROCEDURE_NOT_IMPLEMENTED", resourceCulture);
            }
        }
        
        internal static string DCERR_TRANSFER_DEFAULT_INPUT_PORT_MISSING {
            get {
                return ResourceManager.GetString("DCERR_TRANSFER_DEFAULT_INPUT_PORT_MISSING", resourceCulture);
            }
        }
        
        internal static string DCERR_TRANSFER_DEFAULT_INPUT_PORT_WRONG {
            get {
                return ResourceManager.GetString("DCERR_TRANSFER_DEFAULT_INPUT_PORT_WRONG", resourceCulture);
            }
        }
        
        internal static string DCERR_TRANSFER_DEFAULT_OUTPUT_PORT_MISSING {
            get {
                return ResourceManager.GetString("DCERR_TRANSFER_DEFAULT_OUTPUT_PORT_MISSING", resourceCulture);
            }
        }
        
        internal static string DCERR_TRANSFER_DEFAULT_OUTPUT_PORT_WRONG {
            get {
                return ResourceManager.GetString("DCERR_TRANSFER_DEFAULT_OUTPUT_PORT_WRONG", resourceCulture);
            }
        }
        
        internal static string DCERR_UNEXPECTED {
            get {
                return ResourceManager.GetString("DCERR_UNEXPECTED", resourceCulture);
            }
        }
        
        internal static string DCERR_UNEXPECTED_RAISE_ERROR {
            get {
                return ResourceManager.GetString("DCERR_UNEXPECTED_RAISE_ERROR", resourceCulture);
            }
        }
        
        internal static string DCERR_UNEXPECTED_SQL {
            get {
                return ResourceManager.GetString("DCERR_UNEXPECTED_SQL", resourceCulture);
            }
        }
        
        internal static string DCERR_UNSUPPORTED_COLLECTION_IDENTITY {
            get {
                return ResourceManager.GetString("DCERR_UNSUPPORTED_COLLECTION_IDENTITY", resourceCulture);
            }
        }
        
        internal static string DCERR_UNSUPPORTED_OBJECT_TYPE {
            get {
                return ResourceManager.GetString("DCERR_UNSUPPORTED_OBJECT_TYPE", resourceCulture);
            }
        }
        
        internal static string DCERR_UOM_CIRCULAR_REFERENCE_UOM {
            get {
                return ResourceManager.GetString("DCERR_UOM_CIRCULAR_REFERENCE_UOM", resourceCulture);
            }
        }
    }
}
