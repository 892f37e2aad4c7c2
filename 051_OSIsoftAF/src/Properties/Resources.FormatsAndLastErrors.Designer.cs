namespace OSIsoft.AF.Properties {
    internal partial class Resources {

        internal static string ERR_SUMMARY_TYPE_NOT_FOUND_IN_RESULTS {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_TYPE_NOT_FOUND_IN_RESULTS", resourceCulture);
            }
        }

        internal static string ERR_SUMMARY_UnknownError {
            get {
                return ResourceManager.GetString("ERR_SUMMARY_UnknownError", resourceCulture);
            }
        }

        internal static string ERR_SUPPORTED_METHOD_IN_SPLITSTREAM {
            get {
                return ResourceManager.GetString("ERR_SUPPORTED_METHOD_IN_SPLITSTREAM", resourceCulture);
            }
        }

        internal static string ERR_SuspendedSignup {
            get {
                return ResourceManager.GetString("ERR_SuspendedSignup", resourceCulture);
            }
        }

        internal static string ERR_SWITCH_COLLECTIVE_MEMBER {
            get {
                return ResourceManager.GetString("ERR_SWITCH_COLLECTIVE_MEMBER", resourceCulture);
            }
        }

        internal static string ERR_SYSTEM_DOES_NOT_MATCH {
            get {
                return ResourceManager.GetString("ERR_SYSTEM_DOES_NOT_MATCH", resourceCulture);
            }
        }

        internal static string ERR_TABLE_PasswordTooLong {
            get {
                return ResourceManager.GetString("ERR_TABLE_PasswordTooLong", resourceCulture);
            }
        }

        internal static string ERR_TABLE_SCHEMA_CHANGED {
            get {
                return ResourceManager.GetString("ERR_TABLE_SCHEMA_CHANGED", resourceCulture);
            }
        }

        internal static string ERR_TARGET_ALREADY_SET {
            get {
                return ResourceManager.GetString("ERR_TARGET_ALREADY_SET", resourceCulture);
            }
        }

        internal static string ERR_TARGET_OF_ANALYSIS_RULE_MUST_BE_SUPPORTED_TYPE {
            get {
                return ResourceManager.GetString("ERR_TARGET_OF_ANALYSIS_RULE_MUST_BE_SUPPORTED_TYPE", resourceCulture);
            }
        }

        internal static string ERR_TASK_ID_COLLISION {
            get {
                return ResourceManager.GetString("ERR_TASK_ID_COLLISION", resourceCulture);
            }
        }

        internal static string ERR_TEMPLATE_INVALID_FOR_CONNECTION {
            get {
                return ResourceManager.GetString("ERR_TEMPLATE_INVALID_FOR_CONNECTION", resourceCulture);
            }
        }

        internal static string ERR_TEMPLATE_IS_INVALID {
            get {
                return ResourceManager.GetString("ERR_TEMPLATE_IS_INVALID", resourceCulture);
            }
        }

        internal static string ERR_TEMPLATE_SHOULD_BE_NULL_FOR_ELEMENT_PORT {
            get {
                return ResourceManager.GetString("ERR_TEMPLATE_SHOULD_BE_NULL_FOR_ELEMENT_PORT", resourceCulture);
            }
        }

        internal static string ERR_TIME_ARRAY_NOT_ORDERED {
            get {
                return ResourceManager.GetString("ERR_TIME_ARRAY_NOT_ORDERED", resourceCulture);
            }
        }

        internal static string ERR_TIME_COUNT_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_TIME_COUNT_MISMATCH", resourceCulture);
            }
        }

        internal static string ERR_TIME_INTERVALS_INVALID {
            get {
                return ResourceManager.GetString("ERR_TIME_INTERVALS_INVALID", resourceCulture);
            }
        }

        internal static string ERR_TIMEOUT {
            get {
                return ResourceManager.GetString("ERR_TIMEOUT", resourceCulture);
            }
        }

        internal static string ERR_TIMEOUT_OUTOFRANGE {
            get {
                return ResourceManager.GetString("ERR_TIMEOUT_OUTOFRANGE", resourceCulture);
            }
        }

        internal static string ERR_TIMERANGE_IN_REVERSE_ORDER {
            get {
                return ResourceManager.GetString("ERR_TIMERANGE_IN_REVERSE_ORDER", resourceCulture);
            }
        }

        internal static string ERR_TIMERANGE_START_GREATERTHAN_END {
            get {
                return ResourceManager.GetString("ERR_TIMERANGE_START_GREATERTHAN_END", resourceCulture);
            }
        }

        internal static string ERR_TIMERANGE_SYNCTIME_TIMESPAN_NOT_VALID {
            get {
                return ResourceManager.GetString("ERR_TIMERANGE_SYNCTIME_TIMESPAN_NOT_VALID", resourceCulture);
            }
        }

        internal static string ERR_TIMERULE_UNDEFINED {
            get {
                return ResourceManager.GetString("ERR_TIMERULE_UNDEFINED", resourceCulture);
            }
        }

        internal static string ERR_TIMERULE_UNKNOWNCODE {
            get {
                return ResourceManager.GetString("ERR_TIMERULE_UNKNOWNCODE", resourceCulture);
            }
        }

        internal static string ERR_TIMES_NOT_ASCENDING {
            get {
                return ResourceManager.GetString("ERR_TIMES_NOT_ASCENDING", resourceCulture);
            }
        }

        internal static string ERR_TIMES_NOT_MONOTONIC {
            get {
                return ResourceManager.GetString("ERR_TIMES_NOT_MONOTONIC", resourceCulture);
            }
        }

        internal static string ERR_TimeSpanIsLessThanOneMillisecond {
            get {
                return ResourceManager.GetString("ERR_TimeSpanIsLessThanOneMillisecond", resourceCulture);
            }
        }

        internal static string ERR_Timestamp_OutOfRange {
            get {
                return ResourceManager.GetString("ERR_Timestamp_OutOfRange", resourceCulture);
            }
        }

        internal static string ERR_TIMEZONE_NAME_UNKNOWN {
            get {
                return ResourceManager.GetString("ERR_TIMEZONE_NAME_UNKNOWN", resourceCulture);
            }
        }

        internal static string ERR_TOO_MANY_OUTSIDE_EVENTS_FOR_INTERPOLATION {
            get {
                return ResourceManager.GetString("ERR_TOO_MANY_OUTSIDE_EVENTS_FOR_INTERPOLATION", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_DISPLAYDIGITS_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_TRAIT_DISPLAYDIGITS_NOTSUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_DUPLICATE_DEFINED_BY_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_TRAIT_DUPLICATE_DEFINED_BY_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_ON_ROOT_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_TRAIT_ON_ROOT_ATTRIBUTE", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_REQUIRE_DEFAULTUOM {
            get {
                return ResourceManager.GetString("ERR_TRAIT_REQUIRE_DEFAULTUOM", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_REQUIRE_ENUMVALUE {
            get {
                return ResourceManager.GetString("ERR_TRAIT_REQUIRE_ENUMVALUE", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_REQUIRE_NUMERIC {
            get {
                return ResourceManager.GetString("ERR_TRAIT_REQUIRE_NUMERIC", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_REQUIRE_STRING {
            get {
                return ResourceManager.GetString("ERR_TRAIT_REQUIRE_STRING", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_TYPE_ENUMVALUE {
            get {
                return ResourceManager.GetString("ERR_TRAIT_TYPE_ENUMVALUE", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_TYPE_INHERITED {
            get {
                return ResourceManager.GetString("ERR_TRAIT_TYPE_INHERITED", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_TYPE_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_TRAIT_TYPE_NOTSUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_TYPE_NUMERIC {
            get {
                return ResourceManager.GetString("ERR_TRAIT_TYPE_NUMERIC", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_TYPE_STRING {
            get {
                return ResourceManager.GetString("ERR_TRAIT_TYPE_STRING", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_UOM_DEFAULTUOM {
            get {
                return ResourceManager.GetString("ERR_TRAIT_UOM_DEFAULTUOM", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_UOM_INHERITED {
            get {
                return ResourceManager.GetString("ERR_TRAIT_UOM_INHERITED", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_UOM_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("ERR_TRAIT_UOM_NOTSUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_TRAIT_WITH_CHILDREN {
            get {
                return ResourceManager.GetString("ERR_TRAIT_WITH_CHILDREN", resourceCulture);
            }
        }

        internal static string ERR_TRANSFER_CONNECT_MESSAGE {
            get {
                return ResourceManager.GetString("ERR_TRANSFER_CONNECT_MESSAGE", resourceCulture);
            }
        }

        internal static string ERR_TYPE_EXCEPTION_ISNOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_TYPE_EXCEPTION_ISNOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_TYPE_ISNOT_SERIALIZABLE {
            get {
                return ResourceManager.GetString("ERR_TYPE_ISNOT_SERIALIZABLE", resourceCulture);
            }
        }

        internal static string ERR_TYPE_ISNOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ERR_TYPE_ISNOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ERR_TYPE_MISMATCH {
            get {
                return ResourceManager.GetString("ERR_TYPE_MISMATCH", resourceCulture);
            }
        }

        internal static string ERR_TYPE_SUPPORT_ICOMPARABLE {
            get {
                return ResourceManager.GetString("ERR_TYPE_SUPPORT_ICOMPARABLE", resourceCulture);
            }
        }

        internal static string ERR_UNDEFINED_ID {
            get {
                return ResourceManager.GetString("ERR_UNDEFINED_ID", resourceCulture);
            }
        }

        internal static string ERR_UNEVEN_INPUT_VALUES {
            get {
                return ResourceManager.GetString("ERR_UNEVEN_INPUT_VALUES", resourceCulture);
            }
        }

        internal static string ERR_UnexpectedSummaryTypeFromPI {
            get {
                return ResourceManager.GetString("ERR_UnexpectedSummaryTypeFromPI", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_CACHE_MODE {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_CACHE_MODE", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_ERROR_FROM_GETPIPOINTS {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_ERROR_FROM_GETPIPOINTS", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_PLUGIN {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_PLUGIN", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_REMOTEGETOBJECT_IDENTITY {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_REMOTEGETOBJECT_IDENTITY", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_SORT_ORDER_TYPE {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_SORT_ORDER_TYPE", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_TYPE {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_TYPE", resourceCulture);
            }
        }

        internal static string ERR_UNKNOWN_UPDATE_OPTION {
            get {
                return ResourceManager.GetString("ERR_UNKNOWN_UPDATE_OPTION", resourceCulture);
            }
        }

        internal static string ERR_UNSUPPORTED_CONTENTEXAMPLE {
            get {
                return ResourceManager.GetString("ERR_UNSUPPORTED_CONTENTEXAMPLE", resourceCulture);
            }
        }

        internal static string ERR_UNSUPPORTED_PATH_FILTER {
            get {
                return ResourceManager.GetString("ERR_UNSUPPORTED_PATH_FILTER", resourceCulture);
            }
        }

        internal static string ERR_UNSUPPORTED_TARGET {
            get {
                return ResourceManager.GetString("ERR_UNSUPPORTED_TARGET", resourceCulture);
            }
        }

        internal static string ERR_UOM_MAPPINGS_NOT_ALLOWED_ACROSS_CLASSES {
            get {
                return ResourceManager.GetString("ERR_UOM_MAPPINGS_NOT_ALLOWED_ACROSS_CLASSES", resourceCulture);
            }
        }

        internal static string ERR_UOMCLASS_CIRCULAR_REFERENCE {
            get {
                return ResourceManager.GetString("ERR_UOMCLASS_CIRCULAR_REFERENCE", resourceCulture);
            }
        }

        internal static string ERR_UOMREFERENCE_DIFFERENT_CLASS {
            get {
                return ResourceManager.GetString("ERR_UOMREFERENCE_DIFFERENT_CLASS", resourceCulture);
            }
        }

        internal static string ERR_UOMS_SAME_CLASS {
            get {
                return ResourceManager.GetString("ERR_UOMS_SAME_CLASS", resourceCulture);
            }
        }

        internal static string ERR_UOMWarning_DuplicateUomClassWithSameDimensions {
            get {
                return ResourceManager.GetString("ERR_UOMWarning_DuplicateUomClassWithSameDimensions", resourceCulture);
            }
        }

        internal static string ERR_UOMWarning_InvalidTimeUomClassDefined {
            get {
                return ResourceManager.GetString("ERR_UOMWarning_InvalidTimeUomClassDefined", resourceCulture);
            }
        }

        internal static string ERR_UOMWarning_NoTimeClassDefined {
            get {
                return ResourceManager.GetString("ERR_UOMWarning_NoTimeClassDefined", resourceCulture);
            }
        }

        internal static string ERR_UOMWarning_TimeIntegralsNotSupportedForFormulaUoms {
            get {
                return ResourceManager.GetString("ERR_UOMWarning_TimeIntegralsNotSupportedForFormulaUoms", resourceCulture);
            }
        }

        internal static string ERR_UOMWarning_TimeIntegralsNotSupportedForOffsetUoms {
            get {
                return ResourceManager.GetString("ERR_UOMWarning_TimeIntegralsNotSupportedForOffsetUoms", resourceCulture);
            }
        }

        internal static string ERR_UOMWarning_UomClassWithoutTimeIntegral {
            get {
                return ResourceManager.GetString("ERR_UOMWarning_UomClassWithoutTimeIntegral", resourceCulture);
            }
        }

        internal static string ERR_UpdateTimerStateInvalid_ExpectedNonNested {
            get {
                return ResourceManager.GetString("ERR_UpdateTimerStateInvalid_ExpectedNonNested", resourceCulture);
            }
        }

        internal static string ERR_UpdateTimerStateInvalid_ExpectedNonNull {
            get {
                return ResourceManager.GetString("ERR_UpdateTimerStateInvalid_ExpectedNonNull", resourceCulture);
            }
        }

        internal static string ERR_UpdateTimerStateInvalid_ExpectedNull {
            get {
                return ResourceManager.GetString("ERR_UpdateTimerStateInvalid_ExpectedNull", resourceCulture);
            }
        }

        internal static string ERR_VALUE_ATTRIBUTE_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_VALUE_ATTRIBUTE_NOT_DEFINED", resourceCulture);
            }
        }

        internal static string ERR_VALUE_INVALID_FORMAT {
            get {
                return ResourceManager.GetString("ERR_VALUE_INVALID_FORMAT", resourceCulture);
            }
        }

        internal static string ERR_VALUE_ISNOT_SERIALIZABLE {
            get {
                return ResourceManager.GetString("ERR_VALUE_ISNOT_SERIALIZABLE", resourceCulture);
            }
        }

        internal static string ERR_VALUE_PIPoint_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_VALUE_PIPoint_NOT_DEFINED", resourceCulture);
            }
        }

        internal static string ERR_VALUE_STREAM_CLOSED {
            get {
                return ResourceManager.GetString("ERR_VALUE_STREAM_CLOSED", resourceCulture);
            }
        }

        internal static string ERR_VALUEQUERY_INVALID_OPERATOR_FOR_ARRAY {
            get {
                return ResourceManager.GetString("ERR_VALUEQUERY_INVALID_OPERATOR_FOR_ARRAY", resourceCulture);
            }
        }

        internal static string ERR_VALUES_ATTRIBUTE_NOT_DEFINED {
            get {
                return ResourceManager.GetString("ERR_VALUES_ATTRIBUTE_NOT_DEFINED", resourceCulture);
            }
        }

        internal static string ERR_VALUES_NOT_IN_ASC_ORDER {
            get {
                return ResourceManager.GetString("ERR_VALUES_NOT_IN_ASC_ORDER", resourceCulture);
            }
        }

        internal static string ERR_VALUES_TIMESTAMPS_NOT_ASCENDING {
            get {
                return ResourceManager.GetString("ERR_VALUES_TIMESTAMPS_NOT_ASCENDING", resourceCulture);
            }
        }

        internal static string ERR_VALUES_TIMESTAMPS_NOT_MONOTONIC {
            get {
                return ResourceManager.GetString("ERR_VALUES_TIMESTAMPS_NOT_MONOTONIC", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_BadValueHistogramWeighted {
            get {
                return ResourceManager.GetString("FMT_Aggregate_BadValueHistogramWeighted", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_BelowMinHistogramWeighted {
            get {
                return ResourceManager.GetString("FMT_Aggregate_BelowMinHistogramWeighted", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_BinByDescription {
            get {
                return ResourceManager.GetString("FMT_Aggregate_BinByDescription", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_CompoundBinByBinByDescription {
            get {
                return ResourceManager.GetString("FMT_Aggregate_CompoundBinByBinByDescription", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_CompoundBinByGroupByDescription {
            get {
                return ResourceManager.GetString("FMT_Aggregate_CompoundBinByGroupByDescription", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_CompoundGroupByGroupByDescription {
            get {
                return ResourceManager.GetString("FMT_Aggregate_CompoundGroupByGroupByDescription", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_GroupByDescription {
            get {
                return ResourceManager.GetString("FMT_Aggregate_GroupByDescription", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_HistogramOnField {
            get {
                return ResourceManager.GetString("FMT_Aggregate_HistogramOnField", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_HistogramOnFieldWeighted {
            get {
                return ResourceManager.GetString("FMT_Aggregate_HistogramOnFieldWeighted", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_SummaryOnField {
            get {
                return ResourceManager.GetString("FMT_Aggregate_SummaryOnField", resourceCulture);
            }
        }

        internal static string FMT_Aggregate_SummaryOnFieldWeighted {
            get {
                return ResourceManager.GetString("FMT_Aggregate_SummaryOnFieldWeighted", resourceCulture);
            }
        }

        internal static string FMT_ANNOTATION_FRIENDLY_NAME {
            get {
                return ResourceManager.GetString("FMT_ANNOTATION_FRIENDLY_NAME", resourceCulture);
            }
        }

        internal static string FMT_AttributeValueQuery {
            get {
                return ResourceManager.GetString("FMT_AttributeValueQuery", resourceCulture);
            }
        }

        internal static string FMT_CaseName {
            get {
                return ResourceManager.GetString("FMT_CaseName", resourceCulture);
            }
        }

        internal static string FMT_ChangeEvent {
            get {
                return ResourceManager.GetString("FMT_ChangeEvent", resourceCulture);
            }
        }

        internal static string FMT_CheckOutInfo {
            get {
                return ResourceManager.GetString("FMT_CheckOutInfo", resourceCulture);
            }
        }

        internal static string FMT_CompoundKey {
            get {
                return ResourceManager.GetString("FMT_CompoundKey", resourceCulture);
            }
        }

        internal static string FMT_Connection {
            get {
                return ResourceManager.GetString("FMT_Connection", resourceCulture);
            }
        }

        internal static string FMT_ConnectionInfo {
            get {
                return ResourceManager.GetString("FMT_ConnectionInfo", resourceCulture);
            }
        }

        internal static string FMT_Event {
            get {
                return ResourceManager.GetString("FMT_Event", resourceCulture);
            }
        }

        internal static string FMT_FRIENDLY_CASE_NAME {
            get {
                return ResourceManager.GetString("FMT_FRIENDLY_CASE_NAME", resourceCulture);
            }
        }

        internal static string FMT_FRIENDLY_NAME {
            get {
                return ResourceManager.GetString("FMT_FRIENDLY_NAME", resourceCulture);
            }
        }

        internal static string FMT_PATH_In {
            get {
                return ResourceManager.GetString("FMT_PATH_In", resourceCulture);
            }
        }

        internal static string FMT_PATH_In1 {
            get {
                return ResourceManager.GetString("FMT_PATH_In1", resourceCulture);
            }
        }

        internal static string FMT_PATH_Parent {
            get {
                return ResourceManager.GetString("FMT_PATH_Parent", resourceCulture);
            }
        }

        internal static string FMT_PATH_This {
            get {
                return ResourceManager.GetString("FMT_PATH_This", resourceCulture);
            }
        }

        internal static string FMT_PathFilter {
            get {
                return ResourceManager.GetString("FMT_PathFilter", resourceCulture);
            }
        }

        internal static string FMT_PathToken_Filters {
            get {
                return ResourceManager.GetString("FMT_PathToken_Filters", resourceCulture);
            }
        }

        internal static string FMT_PathToken_NameOrID {
            get {
                return ResourceManager.GetString("FMT_PathToken_NameOrID", resourceCulture);
            }
        }

        internal static string FMT_PIConnectFailedEvent {
            get {
                return ResourceManager.GetString("FMT_PIConnectFailedEvent", resourceCulture);
            }
        }

        internal static string FMT_PIConnectionInfo {
            get {
                return ResourceManager.GetString("FMT_PIConnectionInfo", resourceCulture);
            }
        }

        internal static string FMT_PICurrentUserName {
            get {
                return ResourceManager.GetString("FMT_PICurrentUserName", resourceCulture);
            }
        }

        internal static string FMT_PIPointFriendlyName {
            get {
                return ResourceManager.GetString("FMT_PIPointFriendlyName", resourceCulture);
            }
        }

        internal static string FMT_Port {
            get {
                return ResourceManager.GetString("FMT_Port", resourceCulture);
            }
        }

        internal static string FMT_Range {
            get {
                return ResourceManager.GetString("FMT_Range", resourceCulture);
            }
        }

        internal static string FMT_SubObjectChangeEvent {
            get {
                return ResourceManager.GetString("FMT_SubObjectChangeEvent", resourceCulture);
            }
        }

        internal static string FMT_SupportAssemblyDesc {
            get {
                return ResourceManager.GetString("FMT_SupportAssemblyDesc", resourceCulture);
            }
        }

        internal static string FMT_TimeIntervalDefinition {
            get {
                return ResourceManager.GetString("FMT_TimeIntervalDefinition", resourceCulture);
            }
        }

        internal static string FMT_TimeRange {
            get {
                return ResourceManager.GetString("FMT_TimeRange", resourceCulture);
            }
        }

        internal static string FMT_TraceWithDuration {
            get {
                return ResourceManager.GetString("FMT_TraceWithDuration", resourceCulture);
            }
        }

        internal static string FMT_UOMBaseClass {
            get {
                return ResourceManager.GetString("FMT_UOMBaseClass", resourceCulture);
            }
        }

        internal static string FMT_ValueExportWithUOM {
            get {
                return ResourceManager.GetString("FMT_ValueExportWithUOM", resourceCulture);
            }
        }

        internal static string FMT_Version {
            get {
                return ResourceManager.GetString("FMT_Version", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Key24 {
            get {
                object obj = ResourceManager.GetObject("Key24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap LoginBanner {
            get {
                object obj = ResourceManager.GetObject("LoginBanner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string MSG_ACTION_CANCELED {
            get {
                return ResourceManager.GetString("MSG_ACTION_CANCELED", resourceCulture);
            }
        }

        internal static string MSG_ACTION_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_ACTION_COMPLETE", resourceCulture);
            }
        }

        internal static string MSG_ACTION_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_ACTION_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }

        internal static string MSG_AFServer {
            get {
                return ResourceManager.GetString("MSG_AFServer", resourceCulture);
            }
        }

        internal static string MSG_Aggregate_InvalidValue {
            get {
                return ResourceManager.GetString("MSG_Aggregate_InvalidValue", resourceCulture);
            }
        }

        internal static string MSG_Aggregate_OutOfRange {
            get {
                return ResourceManager.GetString("MSG_Aggregate_OutOfRange", resourceCulture);
            }
        }

        internal static string MSG_CASE_COLLECTINPUTS {
            get {
                return ResourceManager.GetString("MSG_CASE_COLLECTINPUTS", resourceCulture);
            }
        }

        internal static string MSG_CASE_RUN {
            get {
                return ResourceManager.GetString("MSG_CASE_RUN", resourceCulture);
            }
        }

        internal static string MSG_CLEAR_ADJUSTMENT_COMMENT {
            get {
                return ResourceManager.GetString("MSG_CLEAR_ADJUSTMENT_COMMENT", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_REMOVE_CANCELED {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_REMOVE_CANCELED", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_REMOVE_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_REMOVE_COMPLETE", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_REMOVE_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_REMOVE_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_REMOVING {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_REMOVING", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_REMOVING_SUBSCRIPTION_PRIMARY {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_REMOVING_SUBSCRIPTION_PRIMARY", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_REMOVING_SUBSCRIPTION_SECONDARY {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_REMOVING_SUBSCRIPTION_SECONDARY", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_SAVE_CANCELED {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_SAVE_CANCELED", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_SAVE_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_SAVE_COMPLETE", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_SAVE_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_SAVE_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_SAVING {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_SAVING", resourceCulture);
            }
        }

        internal static string MSG_COLLECTIVE_STOPPING_REPLICATION {
            get {
                return ResourceManager.GetString("MSG_COLLECTIVE_STOPPING_REPLICATION", resourceCulture);
            }
        }

        internal static string MSG_CREATE_CONFIG_CANCELED {
            get {
                return ResourceManager.GetString("MSG_CREATE_CONFIG_CANCELED", resourceCulture);
            }
        }

        internal static string MSG_CREATE_CONFIG_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_CREATE_CONFIG_COMPLETE", resourceCulture);
            }
        }

        internal static string MSG_CREATE_CONFIG_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("MSG_CREATE_CONFIG_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }

        internal static string MSG_CREATE_CONFIG_NO_ATTRIBUTES_FOUND {
            get {
                return ResourceManager.GetString("MSG_CREATE_CONFIG_NO_ATTRIBUTES_FOUND", resourceCulture);
            }
        }

        internal static string MSG_CREATE_CONFIG_STATUS {
            get {
                return ResourceManager.GetString("MSG_CREATE_CONFIG_STATUS", resourceCulture);
            }
        }

        internal static string MSG_CREATE_CONFIG_SUCCEEDED {
            get {
                return ResourceManager.GetString("MSG_CREATE_CONFIG_SUCCEEDED", resourceCulture);
            }
        }

        internal static string MSG_CREDPROMPT_AUTH_LABEL {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_AUTH_LABEL", resourceCulture);
            }
        }

        internal static string MSG_CREDPROMPT_FAILEDMESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_FAILEDMESSAGE", resourceCulture);
            }
        }

        internal static string MSG_CREDPROMPT_MESSAGE {
            get {
                return ResourceManager.GetString("MSG_CREDPROMPT_MESSAGE", resourceCulture);
            }
        }
    }
}
