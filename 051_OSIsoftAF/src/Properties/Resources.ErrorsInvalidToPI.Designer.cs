namespace OSIsoft.AF.Properties {
    #pragma warning disable 1591

    internal partial class Resources {

        internal static string ERR_INVALID_BASE_UNITS_EXPRESSION {
            get {
                return ResourceManager.GetString("ERR_INVALID_BASE_UNITS_EXPRESSION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_CATEGORY_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_CATEGORY_TYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_CHARACTER_IN_NAME {
            get {
                return ResourceManager.GetString("ERR_INVALID_CHARACTER_IN_NAME", resourceCulture);
            }
        }

        internal static string ERR_INVALID_CHARACTER_IN_UOMABBR {
            get {
                return ResourceManager.GetString("ERR_INVALID_CHARACTER_IN_UOMABBR", resourceCulture);
            }
        }

        internal static string ERR_INVALID_CONNECT_PORTTYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_CONNECT_PORTTYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_CONNECTION_ADD {
            get {
                return ResourceManager.GetString("ERR_INVALID_CONNECTION_ADD", resourceCulture);
            }
        }

        internal static string ERR_INVALID_COOKIE {
            get {
                return ResourceManager.GetString("ERR_INVALID_COOKIE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_COUNT {
            get {
                return ResourceManager.GetString("ERR_INVALID_COUNT", resourceCulture);
            }
        }

        internal static string ERR_INVALID_DC_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_INVALID_DC_CONTEXT", resourceCulture);
            }
        }

        internal static string ERR_INVALID_DEST_PORTTYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_DEST_PORTTYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_DIGITALSET_ID {
            get {
                return ResourceManager.GetString("ERR_INVALID_DIGITALSET_ID", resourceCulture);
            }
        }

        internal static string ERR_INVALID_DR_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_INVALID_DR_CONTEXT", resourceCulture);
            }
        }

        internal static string ERR_INVALID_DYNATTRIBUTE_PATH {
            get {
                return ResourceManager.GetString("ERR_INVALID_DYNATTRIBUTE_PATH", resourceCulture);
            }
        }

        internal static string ERR_INVALID_EFFECTIVEDATE {
            get {
                return ResourceManager.GetString("ERR_INVALID_EFFECTIVEDATE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_EFFECTIVEDATE_RANGE {
            get {
                return ResourceManager.GetString("ERR_INVALID_EFFECTIVEDATE_RANGE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_ELEMENTTYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_ELEMENTTYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_ENDTIME {
            get {
                return ResourceManager.GetString("ERR_INVALID_ENDTIME", resourceCulture);
            }
        }

        internal static string ERR_INVALID_FILE_CHARACTER {
            get {
                return ResourceManager.GetString("ERR_INVALID_FILE_CHARACTER", resourceCulture);
            }
        }

        internal static string ERR_INVALID_FILTERED_EVENT_COUNT_FOR_INTERPOLATION {
            get {
                return ResourceManager.GetString("ERR_INVALID_FILTERED_EVENT_COUNT_FOR_INTERPOLATION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_FOLDER_SEARCHTYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_FOLDER_SEARCHTYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_INPUT_TIMES_OR_VALUES {
            get {
                return ResourceManager.GetString("ERR_INVALID_INPUT_TIMES_OR_VALUES", resourceCulture);
            }
        }

        internal static string ERR_INVALID_ITEM_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_ITEM_TYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_MODE_FOR_APPLYCHANGES {
            get {
                return ResourceManager.GetString("ERR_INVALID_MODE_FOR_APPLYCHANGES", resourceCulture);
            }
        }

        internal static string ERR_INVALID_NEW_EFFECTIVEDATE {
            get {
                return ResourceManager.GetString("ERR_INVALID_NEW_EFFECTIVEDATE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_NEW_OBSOLETEDATE {
            get {
                return ResourceManager.GetString("ERR_INVALID_NEW_OBSOLETEDATE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_NEW_PI_POINT_NAME {
            get {
                return ResourceManager.GetString("ERR_INVALID_NEW_PI_POINT_NAME", resourceCulture);
            }
        }

        internal static string ERR_INVALID_NEXT_ENDTIME {
            get {
                return ResourceManager.GetString("ERR_INVALID_NEXT_ENDTIME", resourceCulture);
            }
        }

        internal static string ERR_INVALID_NUM_DIGITALTABLES {
            get {
                return ResourceManager.GetString("ERR_INVALID_NUM_DIGITALTABLES", resourceCulture);
            }
        }

        internal static string ERR_INVALID_OFFSET_LENGTH {
            get {
                return ResourceManager.GetString("ERR_INVALID_OFFSET_LENGTH", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PARAMETER_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PARAMETER_TYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PARTITION_SIZE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PARTITION_SIZE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PATH {
            get {
                return ResourceManager.GetString("ERR_INVALID_PATH", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PATH_FILTER {
            get {
                return ResourceManager.GetString("ERR_INVALID_PATH_FILTER", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PERSISTANCE_FORMAT {
            get {
                return ResourceManager.GetString("ERR_INVALID_PERSISTANCE_FORMAT", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PI_POINT_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PI_POINT_TYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIEVENT_FOR_GET_ANNOTATION {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIEVENT_FOR_GET_ANNOTATION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIEVENT_FOR_UPDATE_ANNOTATION {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIEVENT_FOR_UPDATE_ANNOTATION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIIDENTITY_DIRTY {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIIDENTITY_DIRTY", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIIDENTITY_NOT_PIGROUP {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIIDENTITY_NOT_PIGROUP", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIIDENTITY_NOT_PIUSER {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIIDENTITY_NOT_PIUSER", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIPOINT_ATTRNAME {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIPOINT_ATTRNAME", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIPOINT_ATTRVALUE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIPOINT_ATTRVALUE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PIPOINT_FOR_GET_ANNOTATION {
            get {
                return ResourceManager.GetString("ERR_INVALID_PIPOINT_FOR_GET_ANNOTATION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PLUGIN_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_PLUGIN_TYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_POINT_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_INVALID_POINT_ATTRIBUTE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_PORTNUMBER {
            get {
                return ResourceManager.GetString("ERR_INVALID_PORTNUMBER", resourceCulture);
            }
        }

        internal static string ERR_INVALID_RECORDEDVALUE_MODE {
            get {
                return ResourceManager.GetString("ERR_INVALID_RECORDEDVALUE_MODE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_REFRESH_OBJTYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_REFRESH_OBJTYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_RETRIEVAL_MODE {
            get {
                return ResourceManager.GetString("ERR_INVALID_RETRIEVAL_MODE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_SEARCHOPTION {
            get {
                return ResourceManager.GetString("ERR_INVALID_SEARCHOPTION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_SIGNATURE {
            get {
                return ResourceManager.GetString("ERR_INVALID_SIGNATURE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_SOURCE_PORTTYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_SOURCE_PORTTYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TARGET {
            get {
                return ResourceManager.GetString("ERR_INVALID_TARGET", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TEMPLATE_INSTANCETYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_TEMPLATE_INSTANCETYPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TIMESPAN {
            get {
                return ResourceManager.GetString("ERR_INVALID_TIMESPAN", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TOPOBJECT_IDENTITY {
            get {
                return ResourceManager.GetString("ERR_INVALID_TOPOBJECT_IDENTITY", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TR_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_INVALID_TR_CONTEXT", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TYPE_FOR_DATAPIPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_TYPE_FOR_DATAPIPE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TYPE_FOR_EVENTSOURCE {
            get {
                return ResourceManager.GetString("ERR_INVALID_TYPE_FOR_EVENTSOURCE", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TYPE_FOR_MODEL {
            get {
                return ResourceManager.GetString("ERR_INVALID_TYPE_FOR_MODEL", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TYPE_FOR_SEARCHOPERATOR {
            get {
                return ResourceManager.GetString("ERR_INVALID_TYPE_FOR_SEARCHOPERATOR", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TYPE_FOR_SEARCHOPERATOR_WITH_UOM {
            get {
                return ResourceManager.GetString("ERR_INVALID_TYPE_FOR_SEARCHOPERATOR_WITH_UOM", resourceCulture);
            }
        }

        internal static string ERR_INVALID_TYPE_FOR_UOM {
            get {
                return ResourceManager.GetString("ERR_INVALID_TYPE_FOR_UOM", resourceCulture);
            }
        }

        internal static string ERR_INVALID_VALUE_FOR_UPDATE_ANNOTATION {
            get {
                return ResourceManager.GetString("ERR_INVALID_VALUE_FOR_UPDATE_ANNOTATION", resourceCulture);
            }
        }

        internal static string ERR_INVALID_VALUETYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_VALUETYPE", resourceCulture);
            }
        }

        internal static string ERR_InvalidContextUnexpected {
            get {
                return ResourceManager.GetString("ERR_InvalidContextUnexpected", resourceCulture);
            }
        }

        internal static string ERR_InvalidPipeType {
            get {
                return ResourceManager.GetString("ERR_InvalidPipeType", resourceCulture);
            }
        }

        internal static string ERR_InvalidSummaryType {
            get {
                return ResourceManager.GetString("ERR_InvalidSummaryType", resourceCulture);
            }
        }

        internal static string ERR_IsSuspendedSignupEnabledCannotBeChangedAfterInitialSignups {
            get {
                return ResourceManager.GetString("ERR_IsSuspendedSignupEnabledCannotBeChangedAfterInitialSignups", resourceCulture);
            }
        }

        internal static string ERR_ITEM_OWNED_BY_ANOTHER {
            get {
                return ResourceManager.GetString("ERR_ITEM_OWNED_BY_ANOTHER", resourceCulture);
            }
        }

        internal static string ERR_ItemsCannotBeNull {
            get {
                return ResourceManager.GetString("ERR_ItemsCannotBeNull", resourceCulture);
            }
        }

        internal static string ERR_KEY_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("ERR_KEY_ALREADY_EXISTS", resourceCulture);
            }
        }

        internal static string ERR_LEGACY_NOTIFICATION_FEATURE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_LEGACY_NOTIFICATION_FEATURE_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_LESSTHAN_AFTIME_MINVALUE {
            get {
                return ResourceManager.GetString("ERR_LESSTHAN_AFTIME_MINVALUE", resourceCulture);
            }
        }

        internal static string ERR_LESSTHAN_LOWERBOUND {
            get {
                return ResourceManager.GetString("ERR_LESSTHAN_LOWERBOUND", resourceCulture);
            }
        }

        internal static string ERR_LIBNAME_CANNOT_BEGIN_UNDERSCORE {
            get {
                return ResourceManager.GetString("ERR_LIBNAME_CANNOT_BEGIN_UNDERSCORE", resourceCulture);
            }
        }

        internal static string ERR_LOAD_ASSEMBLY {
            get {
                return ResourceManager.GetString("ERR_LOAD_ASSEMBLY", resourceCulture);
            }
        }

        internal static string ERR_LOAD_ASSEMBLY_WITH_MESSAGE {
            get {
                return ResourceManager.GetString("ERR_LOAD_ASSEMBLY_WITH_MESSAGE", resourceCulture);
            }
        }

        internal static string ERR_LOAD_PISERVER {
            get {
                return ResourceManager.GetString("ERR_LOAD_PISERVER", resourceCulture);
            }
        }

        internal static string ERR_MAX_CONNECTIONS_ON_PORT {
            get {
                return ResourceManager.GetString("ERR_MAX_CONNECTIONS_ON_PORT", resourceCulture);
            }
        }

        internal static string ERR_MAX_EVENTFRAME_PARENTS {
            get {
                return ResourceManager.GetString("ERR_MAX_EVENTFRAME_PARENTS", resourceCulture);
            }
        }

        internal static string ERR_METHOD_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_METHOD_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_METHOD_NOT_SUPPORTED_OS {
            get {
                return ResourceManager.GetString("ERR_METHOD_NOT_SUPPORTED_OS", resourceCulture);
            }
        }

        internal static string ERR_MULTIDIM_ARRAY_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_MULTIDIM_ARRAY_NOTSUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_MULTIPLE_REFERENCES_TO_DATABASE {
            get {
                return ResourceManager.GetString("ERR_MULTIPLE_REFERENCES_TO_DATABASE", resourceCulture);
            }
        }

        internal static string ERR_MUST_ADD_TO_COLLECTION {
            get {
                return ResourceManager.GetString("ERR_MUST_ADD_TO_COLLECTION", resourceCulture);
            }
        }

        internal static string ERR_MUST_ADD_WITH_STRONGREF {
            get {
                return ResourceManager.GetString("ERR_MUST_ADD_WITH_STRONGREF", resourceCulture);
            }
        }

        internal static string ERR_MUST_BE_ELEMENT_PORT {
            get {
                return ResourceManager.GetString("ERR_MUST_BE_ELEMENT_PORT", resourceCulture);
            }
        }

        internal static string ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO {
            get {
                return ResourceManager.GetString("ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO", resourceCulture);
            }
        }

        internal static string ERR_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("ERR_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        internal static string ERR_MUST_CONNECT_OUTPUT_TO_INPUT {
            get {
                return ResourceManager.GetString("ERR_MUST_CONNECT_OUTPUT_TO_INPUT", resourceCulture);
            }
        }

        internal static string ERR_MUST_CONNECT_UNDIRECTED_TO_UNDIRECTED {
            get {
                return ResourceManager.GetString("ERR_MUST_CONNECT_UNDIRECTED_TO_UNDIRECTED", resourceCulture);
            }
        }

        internal static string ERR_MUST_REFERENCE_UOM_FROMFORMULA {
            get {
                return ResourceManager.GetString("ERR_MUST_REFERENCE_UOM_FROMFORMULA", resourceCulture);
            }
        }

        internal static string ERR_MUST_REFERENCE_UOM_TOFORMULA {
            get {
                return ResourceManager.GetString("ERR_MUST_REFERENCE_UOM_TOFORMULA", resourceCulture);
            }
        }

        internal static string ERR_MUST_SET_ALLOWCREATE_WITH_PRESERVEUNIQUEIDS {
            get {
                return ResourceManager.GetString("ERR_MUST_SET_ALLOWCREATE_WITH_PRESERVEUNIQUEIDS", resourceCulture);
            }
        }

        internal static string ERR_MUST_SET_USECSV_WITH_INCLUDECSVSELECTED {
            get {
                return ResourceManager.GetString("ERR_MUST_SET_USECSV_WITH_INCLUDECSVSELECTED", resourceCulture);
            }
        }

        internal static string ERR_MUST_SPECIFY_IMPORT_EXPORT_FORMAT {
            get {
                return ResourceManager.GetString("ERR_MUST_SPECIFY_IMPORT_EXPORT_FORMAT", resourceCulture);
            }
        }

        internal static string ERR_NEW_OBJECT_NOT_SAVED {
            get {
                return ResourceManager.GetString("ERR_NEW_OBJECT_NOT_SAVED", resourceCulture);
            }
        }

        internal static string ERR_NEW_TAG_NOT_SET {
            get {
                return ResourceManager.GetString("ERR_NEW_TAG_NOT_SET", resourceCulture);
            }
        }

        internal static string ERR_NO_ADMIN_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_ADMIN_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_ALLOWWRITEVALUES {
            get {
                return ResourceManager.GetString("ERR_NO_ALLOWWRITEVALUES", resourceCulture);
            }
        }

        internal static string ERR_NO_ANNOTATE_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_ANNOTATE_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_CreateDataPipe {
            get {
                return ResourceManager.GetString("ERR_NO_CreateDataPipe", resourceCulture);
            }
        }

        internal static string ERR_NO_DATAPIPE_INPUTS_FOUND {
            get {
                return ResourceManager.GetString("ERR_NO_DATAPIPE_INPUTS_FOUND", resourceCulture);
            }
        }

        internal static string ERR_NO_DEFAULT_PORT {
            get {
                return ResourceManager.GetString("ERR_NO_DEFAULT_PORT", resourceCulture);
            }
        }

        internal static string ERR_NO_DELETE_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_DELETE_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_DELETE_PERMISSION_AUTOCREATED {
            get {
                return ResourceManager.GetString("ERR_NO_DELETE_PERMISSION_AUTOCREATED", resourceCulture);
            }
        }

        internal static string ERR_NO_EVENTSINK {
            get {
                return ResourceManager.GetString("ERR_NO_EVENTSINK", resourceCulture);
            }
        }

        internal static string ERR_NO_EXECUTE_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_EXECUTE_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_IObserver {
            get {
                return ResourceManager.GetString("ERR_NO_IObserver", resourceCulture);
            }
        }

        internal static string ERR_No_PIServerPipe {
            get {
                return ResourceManager.GetString("ERR_No_PIServerPipe", resourceCulture);
            }
        }

        internal static string ERR_NO_READ_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_READ_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_READDATA_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_READDATA_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_REQUIRED_HEADINGS_FOUND {
            get {
                return ResourceManager.GetString("ERR_NO_REQUIRED_HEADINGS_FOUND", resourceCulture);
            }
        }

        internal static string ERR_NO_SQLADMIN_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_SQLADMIN_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_SUBSCRIBE_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_SUBSCRIBE_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_SUBSCRIBEOTHERS_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_SUBSCRIBEOTHERS_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_TABLEPASSWORD {
            get {
                return ResourceManager.GetString("ERR_NO_TABLEPASSWORD", resourceCulture);
            }
        }

        internal static string ERR_NO_WRITE_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_WRITE_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NO_WRITEDATA_PERMISSION {
            get {
                return ResourceManager.GetString("ERR_NO_WRITEDATA_PERMISSION", resourceCulture);
            }
        }

        internal static string ERR_NODATA_FOR_CALCULATION {
            get {
                return ResourceManager.GetString("ERR_NODATA_FOR_CALCULATION", resourceCulture);
            }
        }

        internal static string ERR_NoMember {
            get {
                return ResourceManager.GetString("ERR_NoMember", resourceCulture);
            }
        }

        internal static string ERR_NONZERO_LOWERBOUND_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_NONZERO_LOWERBOUND_NOTSUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_NoPIServerAuthenticationMethods {
            get {
                return ResourceManager.GetString("ERR_NoPIServerAuthenticationMethods", resourceCulture);
            }
        }

        internal static string ERR_NOT_ALLOWED_TO_REMOVE_ADJUSTMENT {
            get {
                return ResourceManager.GetString("ERR_NOT_ALLOWED_TO_REMOVE_ADJUSTMENT", resourceCulture);
            }
        }

        internal static string ERR_NOT_CANONICAL_UOM {
            get {
                return ResourceManager.GetString("ERR_NOT_CANONICAL_UOM", resourceCulture);
            }
        }

        internal static string ERR_NOT_RECOGNIZED_AS_IMPORTABLE {
            get {
                return ResourceManager.GetString("ERR_NOT_RECOGNIZED_AS_IMPORTABLE", resourceCulture);
            }
        }

        internal static string ERR_NOT_SERIALIZABLE {
            get {
                return ResourceManager.GetString("ERR_NOT_SERIALIZABLE", resourceCulture);
            }
        }

        internal static string ERR_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_NOTIFICATIONRULE_FEATURE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_NOTIFICATIONRULE_FEATURE_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_NoUomClassForProduct {
            get {
                return ResourceManager.GetString("ERR_NoUomClassForProduct", resourceCulture);
            }
        }

        internal static string ERR_Null_Bulk_Result {
            get {
                return ResourceManager.GetString("ERR_Null_Bulk_Result", resourceCulture);
            }
        }

        internal static string ERR_NULL_INPUT_CACHE {
            get {
                return ResourceManager.GetString("ERR_NULL_INPUT_CACHE", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_DELETED {
            get {
                return ResourceManager.GetString("ERR_OBJECT_DELETED", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_DISPOSED {
            get {
                return ResourceManager.GetString("ERR_OBJECT_DISPOSED", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY {
            get {
                return ResourceManager.GetString("ERR_OBJECT_FROM_BASE_TEMPLATE_ONLY", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_ISLOCKED {
            get {
                return ResourceManager.GetString("ERR_OBJECT_ISLOCKED", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_NOTFOUND {
            get {
                return ResourceManager.GetString("ERR_OBJECT_NOTFOUND", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_PATH_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_OBJECT_PATH_NOT_FOUND", resourceCulture);
            }
        }

        internal static string ERR_OBJECT_RELATIVE_PATH_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_OBJECT_RELATIVE_PATH_NOT_FOUND", resourceCulture);
            }
        }

        internal static string ERR_ONE_OR_MORE_PAGES_REQUIRED {
            get {
                return ResourceManager.GetString("ERR_ONE_OR_MORE_PAGES_REQUIRED", resourceCulture);
            }
        }

        internal static string ERR_ONE_OR_MORE_PIPOINT_OBJECTS_INVALID {
            get {
                return ResourceManager.GetString("ERR_ONE_OR_MORE_PIPOINT_OBJECTS_INVALID", resourceCulture);
            }
        }

        internal static string ERR_OPERATION_CANCELED {
            get {
                return ResourceManager.GetString("ERR_OPERATION_CANCELED", resourceCulture);
            }
        }

        internal static string ERR_OperationNotPermittedInSharedMode {
            get {
                return ResourceManager.GetString("ERR_OperationNotPermittedInSharedMode", resourceCulture);
            }
        }

        internal static string ERR_OPERATOR_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_OPERATOR_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_OUTOFRANGE {
            get {
                return ResourceManager.GetString("ERR_OUTOFRANGE", resourceCulture);
            }
        }

        internal static string ERR_OUTPUT_MAPPEDTO_CONFIGURATION_ITEM {
            get {
                return ResourceManager.GetString("ERR_OUTPUT_MAPPEDTO_CONFIGURATION_ITEM", resourceCulture);
            }
        }

        internal static string ERR_PageSourceAlreadySet {
            get {
                return ResourceManager.GetString("ERR_PageSourceAlreadySet", resourceCulture);
            }
        }

        internal static string ERR_PARENT_DIFFERENT_ENUMSET {
            get {
                return ResourceManager.GetString("ERR_PARENT_DIFFERENT_ENUMSET", resourceCulture);
            }
        }

        internal static string ERR_PATH_BRACE_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_PATH_BRACE_MISMATCH", resourceCulture);
            }
        }

        internal static string ERR_PI_ImportCannotChangeAccount {
            get {
                return ResourceManager.GetString("ERR_PI_ImportCannotChangeAccount", resourceCulture);
            }
        }

        internal static string ERR_PI_Object_Fail_Create {
            get {
                return ResourceManager.GetString("ERR_PI_Object_Fail_Create", resourceCulture);
            }
        }

        internal static string ERR_PI_Object_Fail_Delete {
            get {
                return ResourceManager.GetString("ERR_PI_Object_Fail_Delete", resourceCulture);
            }
        }

        internal static string ERR_PI_Object_Fail_Edit {
            get {
                return ResourceManager.GetString("ERR_PI_Object_Fail_Edit", resourceCulture);
            }
        }

        internal static string ERR_PI_Object_Fail_Rename {
            get {
                return ResourceManager.GetString("ERR_PI_Object_Fail_Rename", resourceCulture);
            }
        }

        internal static string ERR_PI_OBJECT_INVALID {
            get {
                return ResourceManager.GetString("ERR_PI_OBJECT_INVALID", resourceCulture);
            }
        }

        internal static string ERR_PI_OBJECT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_PI_OBJECT_NOT_FOUND", resourceCulture);
            }
        }

        internal static string ERR_PI_SUBSYSTEM_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("ERR_PI_SUBSYSTEM_NOT_AVAILABLE", resourceCulture);
            }
        }

        internal static string ERR_PIAnnotations_EventCountMismatch {
            get {
                return ResourceManager.GetString("ERR_PIAnnotations_EventCountMismatch", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
