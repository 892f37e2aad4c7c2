namespace OSIsoft.AF.Properties {
    internal partial class Resources {

        internal static string ERR_IMPORT_CANNOT_ADD_CONTACT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_ADD_CONTACT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_ADD_MAPPING_INVALID_ACCOUNT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_ADD_MAPPING_INVALID_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_CHANGE_ACCOUNT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_CHANGE_ACCOUNT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_CHANGE_CONTACT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_CHANGE_CONTACT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_CONVERT_VALUE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_CONVERT_VALUE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_CREATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_CREATE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_DELETE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_DELETE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_FIND_VALUE_OBJECT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_FIND_VALUE_OBJECT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_PASTE_UPDATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_PASTE_UPDATE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_REMOVE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_REMOVE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_RENAME_ItemNotExist {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_RENAME_ItemNotExist", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_RESET_CFGSTR {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_RESET_CFGSTR", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANNOT_UPDATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANNOT_UPDATE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANT_AUTO_ADD_UOMGROUP {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANT_AUTO_ADD_UOMGROUP", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANT_CHANGE_ANALYSIS_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANT_CHANGE_ANALYSIS_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_CANT_CHANGE_NOTIFICATIONRULE_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANT_CHANGE_NOTIFICATIONRULE_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_CANT_FIND_UOM_MAPPING_TARGET {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANT_FIND_UOM_MAPPING_TARGET", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANT_PRESERVE_ID_NOUNIQUE_ID_EXPORTED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANT_PRESERVE_ID_NOUNIQUE_ID_EXPORTED", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_CANT_SET_EF_ID_ON_OLDER_SERVER {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANT_SET_EF_ID_ON_OLDER_SERVER", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANTCOPYUOM {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANTCOPYUOM", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CANTCOPYUOMCLASS {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CANTCOPYUOMCLASS", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CASE_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CASE_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CATEGORIES_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CATEGORIES_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CATEGORY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CATEGORY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONNECTION_DESTINATION_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONNECTION_DESTINATION_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONNECTION_DESTINATION_PORT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONNECTION_DESTINATION_PORT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONNECTION_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONNECTION_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONNECTION_SOURCE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONNECTION_SOURCE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONNECTION_SOURCE_PORT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONNECTION_SOURCE_PORT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONTACTTYPE_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONTACTTYPE_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONTACTTYPE_READONLY {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONTACTTYPE_READONLY", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_CONTENTTYPE_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_CONTENTTYPE_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_DATAREFERENCE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_DATAREFERENCE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_DEFAULT_PORT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_DEFAULT_PORT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_DELIVERYCHANNEL_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_DELIVERYCHANNEL_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_DELIVERYFORMATPROPERTY_RENAME {
            get {
                return ResourceManager.GetString("ERR_IMPORT_DELIVERYFORMATPROPERTY_RENAME", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_DURING_APPLY {
            get {
                return ResourceManager.GetString("ERR_IMPORT_DURING_APPLY", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_DURING_CHECKIN {
            get {
                return ResourceManager.GetString("ERR_IMPORT_DURING_CHECKIN", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ELEMENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ELEMENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ELEMENT_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ELEMENT_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ELEMENTTYPE_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ELEMENTTYPE_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_AT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_AT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_AT_AND_NEAR {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_AT_AND_NEAR", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_AT_AND_NEAR_WHILE_PROCESSING {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_AT_AND_NEAR_WHILE_PROCESSING", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_AT_WHILE_PROCESSING {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_AT_WHILE_PROCESSING", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_NEAR {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_NEAR", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_NEAR_WHILE_PROCESSING {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_NEAR_WHILE_PROCESSING", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_OCCURRED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_OCCURRED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_ERROR_OCCURRED_WHILE_PROCESSING {
            get {
                return ResourceManager.GetString("ERR_IMPORT_ERROR_OCCURRED_WHILE_PROCESSING", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_EVENTFRAME_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_EVENTFRAME_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_EVENTFRAME_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_EVENTFRAME_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_FROMAD_READONLY {
            get {
                return ResourceManager.GetString("ERR_IMPORT_FROMAD_READONLY", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_INPUT_PORT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INPUT_PORT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_INSTANCETYPE_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INSTANCETYPE_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_INVALID_ANALYSIS_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INVALID_ANALYSIS_TEMPLATE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_INVALID_NOTIFICATION_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INVALID_NOTIFICATION_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_INVALID_NOTIFICATIONRULE_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INVALID_NOTIFICATIONRULE_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_INVALID_OBJECT_TYPE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INVALID_OBJECT_TYPE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_INVALID_SECURITY_IDENTITY {
            get {
                return ResourceManager.GetString("ERR_IMPORT_INVALID_SECURITY_IDENTITY", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_LAYER_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_LAYER_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_LAYERS_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_LAYERS_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_MULTITRIGGEREVENTOPTION_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_MULTITRIGGEREVENTOPTION_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NEWER_SCHEMA {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NEWER_SCHEMA", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NO_ANALYSIS_TEMPLATE_TO_RESET {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NO_ANALYSIS_TEMPLATE_TO_RESET", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NO_TEMPLATE_TO_RESET {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NO_TEMPLATE_TO_RESET", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTHING_TO_IMPORT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTHING_TO_IMPORT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFICATION_ATTRIBUTE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATION_ATTRIBUTE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD_SUBSCRIBER {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD_SUBSCRIBER", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFICATION_TEMPLATE_CANNOT_BE_MODIFIED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATION_TEMPLATE_CANNOT_BE_MODIFIED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFICATIONCONTACT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATIONCONTACT_NOT_FOUND", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_NOTIFICATIONRULE_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFICATIONRULE_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_NOTIFY_OPTION_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_NOTIFY_OPTION_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_OBJECT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_OBJECT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_OUTPUT_PORT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_OUTPUT_PORT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_PARENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_PARENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_PORTTYPE_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_PORTTYPE_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_PRIMARY_REFERENCED_ELEMENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_PRIMARY_REFERENCED_ELEMENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_PRIORITY_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_PRIORITY_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_REFERENCED_EVENTFRAME_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_REFERENCED_EVENTFRAME_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_REFERENCETYPE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_REFERENCETYPE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_REFUOM_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_REFUOM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_REQUIRED_FIELD_MISSING {
            get {
                return ResourceManager.GetString("ERR_IMPORT_REQUIRED_FIELD_MISSING", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_RESULT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_RESULT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_SECURITY_IDENTITY_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_SECURITY_IDENTITY_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_SEVERITY_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_SEVERITY_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_STATUS_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_STATUS_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_STRENGTH_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_STRENGTH_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_TARGET_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TARGET_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TARGET_NOT_SET {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TARGET_NOT_SET", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TEMPLATE_NOT_FOUND_IN_ADD {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TEMPLATE_NOT_FOUND_IN_ADD", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TIMERULE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TIMERULE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TRAIT_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TRAIT_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TRANFER_DESTINATION_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TRANFER_DESTINATION_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TRANFER_SOURCE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TRANFER_SOURCE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TRANSFER_TEMPLATE_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TRANSFER_TEMPLATE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TYPE_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TYPE_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_TYPEQUALIFIER_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_TYPEQUALIFIER_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UNABLE_TO_PROCESS_ALL_CHANGES {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UNABLE_TO_PROCESS_ALL_CHANGES", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UNIQUEID_ALREADY_IN_USE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UNIQUEID_ALREADY_IN_USE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UOM_ABBREVIATION {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UOM_ABBREVIATION", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UOM_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UOM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UOMGROUP_NAME_NULL {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UOMGROUP_NAME_NULL", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UOMGROUP_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UOMGROUP_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_UPDATE_NEEDED_TO_DELETE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_UPDATE_NEEDED_TO_DELETE", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_VALUESTATUS_ENUM_NOT_RECOGNIZED {
            get {
                return ResourceManager.GetString("ERR_IMPORT_VALUESTATUS_ENUM_NOT_RECOGNIZED", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_VALUETYPE_ENUM_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERR_IMPORT_VALUETYPE_ENUM_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_WRONG_ANALYSIS_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_WRONG_ANALYSIS_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_WRONG_NOTIFICATIONRULE_TEMPLATE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_WRONG_NOTIFICATIONRULE_TEMPLATE", resourceCulture);
            }
        }

        internal static string ERR_IMPORT_XML_INVALID_STARTING_ELEMENT {
            get {
                return ResourceManager.GetString("ERR_IMPORT_XML_INVALID_STARTING_ELEMENT", resourceCulture);
            }
        }
        
        internal static string ERR_IMPORT_XML_MISSING_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_IMPORT_XML_MISSING_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string ERR_INDEX_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("ERR_INDEX_OUT_OF_RANGE", resourceCulture);
            }
        }

        internal static string ERR_INDEX_PAST_END_OF_ARRAY {
            get {
                return ResourceManager.GetString("ERR_INDEX_PAST_END_OF_ARRAY", resourceCulture);
            }
        }

        internal static string ERR_IndexOutOfRangeForSingleItem {
            get {
                return ResourceManager.GetString("ERR_IndexOutOfRangeForSingleItem", resourceCulture);
            }
        }

        internal static string ERR_INPUT_ATTR_NO_METHOD_SUPPORT {
            get {
                return ResourceManager.GetString("ERR_INPUT_ATTR_NO_METHOD_SUPPORT", resourceCulture);
            }
        }
        
        internal static string ERR_INPUT_ATTRIBUTE {
            get {
                return ResourceManager.GetString("ERR_INPUT_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string ERR_INPUTATTRIBUTE_InterpolatedValuesAtTimes_Values {
            get {
                return ResourceManager.GetString("ERR_INPUTATTRIBUTE_InterpolatedValuesAtTimes_Values", resourceCulture);
            }
        }
        
        internal static string ERR_INPUTDATA_OUTOFORDER {
            get {
                return ResourceManager.GetString("ERR_INPUTDATA_OUTOFORDER", resourceCulture);
            }
        }
        
        internal static string ERR_InputRequestedNotPresentInDependencies {
            get {
                return ResourceManager.GetString("ERR_InputRequestedNotPresentInDependencies", resourceCulture);
            }
        }
        
        internal static string ERR_InputToSubscribedCalculationIsSuspended {
            get {
                return ResourceManager.GetString("ERR_InputToSubscribedCalculationIsSuspended", resourceCulture);
            }
        }
        
        internal static string ERR_INSERT_ON_LAYER {
            get {
                return ResourceManager.GetString("ERR_INSERT_ON_LAYER", resourceCulture);
            }
        }

        internal static string ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION {
            get {
                return ResourceManager.GetString("ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION", resourceCulture);
            }
        }

        internal static string ERR_INTERMEDIATE_INPUT_SHOULD_BE_AFVALUE {
            get {
                return ResourceManager.GetString("ERR_INTERMEDIATE_INPUT_SHOULD_BE_AFVALUE", resourceCulture);
            }
        }
        
        internal static string ERR_INTERVAL_FORMAT {
            get {
                return ResourceManager.GetString("ERR_INTERVAL_FORMAT", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_ACL {
            get {
                return ResourceManager.GetString("ERR_INVALID_ACL", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_ACL_UNKNOWN_IDENTITY {
            get {
                return ResourceManager.GetString("ERR_INVALID_ACL_UNKNOWN_IDENTITY", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_ANALYSIS_TARGET {
            get {
                return ResourceManager.GetString("ERR_INVALID_ANALYSIS_TARGET", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_ANNOTATED_EVENT {
            get {
                return ResourceManager.GetString("ERR_INVALID_ANNOTATED_EVENT", resourceCulture);
            }
        }
        
        internal static string ERR_Invalid_Annotation_Type {
            get {
                return ResourceManager.GetString("ERR_Invalid_Annotation_Type", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_ANOTATED_EVENT_UPDATE_MODE {
            get {
                return ResourceManager.GetString("ERR_INVALID_ANOTATED_EVENT_UPDATE_MODE", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_APPLICATION_GUID {
            get {
                return ResourceManager.GetString("ERR_INVALID_APPLICATION_GUID", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_AR_CONTEXT {
            get {
                return ResourceManager.GetString("ERR_INVALID_AR_CONTEXT", resourceCulture);
            }
        }
        
        internal static string ERR_INVALID_ARRAY_TYPE {
            get {
                return ResourceManager.GetString("ERR_INVALID_ARRAY_TYPE", resourceCulture);
            }
        }
    }
}
