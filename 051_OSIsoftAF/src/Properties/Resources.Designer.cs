namespace OSIsoft.AF.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.AF.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string AUDITTRAIL_COUNTPROPERTY_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("AUDITTRAIL_COUNTPROPERTY_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_NO_READ_PERMISSION {
            get {
                return ResourceManager.GetString("AUDITTRAIL_NO_READ_PERMISSION", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_NOT_ENABLED {
            get {
                return ResourceManager.GetString("AUDITTRAIL_NOT_ENABLED", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_NOT_ENABLED2 {
            get {
                return ResourceManager.GetString("AUDITTRAIL_NOT_ENABLED2", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_NOT_ENABLED3 {
            get {
                return ResourceManager.GetString("AUDITTRAIL_NOT_ENABLED3", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_SERVERVERSION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("AUDITTRAIL_SERVERVERSION_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string AUDITTRAIL_SERVERVERSION_NOT_SUPPORTED_OBJ {
            get {
                return ResourceManager.GetString("AUDITTRAIL_SERVERVERSION_NOT_SUPPORTED_OBJ", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ACKNOWLEDGEDBY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ACKNOWLEDGEDBY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ACKNOWLEDGEDDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ACKNOWLEDGEDDATE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_ANALYSISRULE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_ANALYSISRULE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_ANALYSISRULEDEFINEDBYTEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_ANALYSISRULEDEFINEDBYTEMPLATE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_GROUPID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_GROUPID", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_MAXQUEUESIZE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_MAXQUEUESIZE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_OUTPUTTIME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_OUTPUTTIME", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_PRIORITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_PRIORITY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_STATUS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_STATUS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_TIMERULE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_TIMERULE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSIS_TIMERULEDEFINEDBYTEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSIS_TIMERULEDEFINEDBYTEMPLATE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSISRULE_CONFIGSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSISRULE_CONFIGSTRING", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANALYSISRULE_VARIABLEMAPPING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANALYSISRULE_VARIABLEMAPPING", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ANNOTATED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ANNOTATED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_AREVALUESCAPTURED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_AREVALUESCAPTURED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_CONFIGSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_CONFIGSTRING", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_DATAREFERENCE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_DATAREFERENCE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_DATATYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_DATATYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_DEFAULTUOM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_DEFAULTUOM", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_DISPLAYDIGITS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_DISPLAYDIGITS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_ISCONFIGITEM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_ISCONFIGITEM", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_ISEXCLUDED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_ISEXCLUDED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_ISHIDDEN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_ISHIDDEN", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_ISMANUALDATAENTRY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_ISMANUALDATAENTRY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_TEMPLATE_TRAIT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_TEMPLATE_TRAIT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_TRAIT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_TRAIT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_TYPEQUALIFIER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_TYPEQUALIFIER", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRIBUTE_VALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRIBUTE_VALUE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_CONFIGSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_CONFIGSTRING", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_DATAREFERENCE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_DATAREFERENCE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_DATATYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_DATATYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_DEFAULTUOM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_DEFAULTUOM", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_DEFAULTVALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_DEFAULTVALUE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_DISPLAYDIGITS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_DISPLAYDIGITS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_INDEXVALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_INDEXVALUE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_ISCONFIGITEM {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_ISCONFIGITEM", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_ISEXCLUDED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_ISEXCLUDED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_ISHIDDEN {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_ISHIDDEN", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_ISMANUALDATAENTRY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_ISMANUALDATAENTRY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ATTRTEMPL_TYPEQUALIFIER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ATTRTEMPL_TYPEQUALIFIER", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_BASEELEMENT_REFTYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_BASEELEMENT_REFTYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_BASETEMPLATEONLY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_BASETEMPLATEONLY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CANBEACKNOWLEDGED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CANBEACKNOWLEDGED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CATEGORIES {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CATEGORIES", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONN_DESTINATION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONN_DESTINATION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONN_DESTINATIONPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONN_DESTINATIONPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONN_SOURCE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONN_SOURCE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONN_SOURCEPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONN_SOURCEPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_BUSINESSPHONE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_BUSINESSPHONE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_CANONICALNAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_CANONICALNAME", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_CONTACTTYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_CONTACTTYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_DEPARTMENT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_DEPARTMENT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_DESCRIPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_DESCRIPTION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_EMAIL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_EMAIL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_FAXNUMBER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_FAXNUMBER", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_FROMAD {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_FROMAD", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_HOMEPHONE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_HOMEPHONE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_IMADDRESS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_IMADDRESS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_IPPHONE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_IPPHONE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_MANAGER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_MANAGER", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_MOBILEPHONE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_MOBILEPHONE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_PAGERNUMBER {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_PAGERNUMBER", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_POSTALADDRESS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_POSTALADDRESS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CONTACT_PREFERREDLANGUAGE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CONTACT_PREFERREDLANGUAGE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_CREATIONDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_CREATIONDATE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DEFAULTATTRIBUTE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DEFAULTATTRIBUTE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DEFAULTINPUTPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DEFAULTINPUTPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DEFAULTOUTPUTPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DEFAULTOUTPUTPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DEFAULTSEVERITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DEFAULTSEVERITY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DEFAULTUNDIRECTEDPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DEFAULTUNDIRECTEDPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DELIVFORMAT_DELIVCHANNEL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DELIVFORMAT_DELIVCHANNEL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DELIVFORMAT_PROPERTIES {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DELIVFORMAT_PROPERTIES", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_DESCRIPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_DESCRIPTION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_ALLOWELEMENTTOEXTEND {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_ALLOWELEMENTTOEXTEND", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_DEFAULTATTRIBUTE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_DEFAULTATTRIBUTE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_DEFAULTINPUTPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_DEFAULTINPUTPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_DEFAULTOUTPUTPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_DEFAULTOUTPUTPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_DEFAULTUNDIRECTEDPORT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_DEFAULTUNDIRECTEDPORT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_ELEMENTTYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_ELEMENTTYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ELEMTEMPL_INSTANCETYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ELEMTEMPL_INSTANCETYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_END_TIME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_END_TIME", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ENUMERATION_VALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ENUMERATION_VALUE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ERRORS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ERRORS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_EXTENDEDPROP_TYPE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_EXTENDEDPROP_TYPE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_EXTENDEDPROP_VALUE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_EXTENDEDPROP_VALUE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_GENERIC {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_GENERIC", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_IDENTITY {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_IDENTITY", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_IDENTITY_IS_ENABLED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_IDENTITY_IS_ENABLED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_IS_LOCKED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_IS_LOCKED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_ISACKNOWLEDGED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_ISACKNOWLEDGED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_LAYERS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_LAYERS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_MODIFYDATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_MODIFYDATE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NAME", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NEWNAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NEWNAME", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NEWPARENT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NEWPARENT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_CONFIGSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_CONFIGSTRING", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_CONTACT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_CONTACT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_CONTACTID {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_CONTACTID", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_DELIVERYCHANNEL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_DELIVERYCHANNEL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_ESCALATIONTIMEOUT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_ESCALATIONTIMEOUT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_ISINTERNAL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_ISINTERNAL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_MAXIUMRETRIES {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_MAXIUMRETRIES", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_NAME {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_NAME", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_RETRYINTERVAL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_RETRYINTERVAL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFCONTACTTMPL_TYPEOFCONTACT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFCONTACTTMPL_TYPEOFCONTACT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_CONTENTEXAMPLE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_CONTENTEXAMPLE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_CRITERIA {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_CRITERIA", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_DEFAULTDELIVERYFORMATS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_DEFAULTDELIVERYFORMATS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_MULTITRIGGEREVENTOPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_MULTITRIGGEREVENTOPTION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_NONREPETITIONINTERVAL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_NONREPETITIONINTERVAL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_RESENDINTERVAL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_RESENDINTERVAL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULE_STATUS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULE_STATUS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_CONFIGSTRING {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_CONFIGSTRING", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_DELIVERYFORMAT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_DELIVERYFORMAT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_DESCRIPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_DESCRIPTION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_ESCALATIONTIMEOUT {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_ESCALATIONTIMEOUT", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_MAXIMUMRETRIES {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_MAXIMUMRETRIES", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_NOTIFYOPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_NOTIFYOPTION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_RETRYINTERVAL {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_RETRYINTERVAL", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULESUBSCRIBER_TEMPLATE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULESUBSCRIBER_TEMPLATE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULETMPL_CONTENTEXAMPLE {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_CONTENTEXAMPLE", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULETMPL_CREATEDENABLED {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_CREATEDENABLED", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULETMPL_CRITERIA {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_CRITERIA", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULETMPL_DEFAULTDELIVERYFORMATS {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_DEFAULTDELIVERYFORMATS", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULETMPL_DESCRIPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_DESCRIPTION", resourceCulture);
            }
        }

        internal static string CSVCOL_DESC_NOTIFRULETMPL_MULTITRIGGEREVENTOPTION {
            get {
                return ResourceManager.GetString("CSVCOL_DESC_NOTIFRULETMPL_MULTITRIGGEREVENTOPTION", resourceCulture);
            }
        }
    }
}
