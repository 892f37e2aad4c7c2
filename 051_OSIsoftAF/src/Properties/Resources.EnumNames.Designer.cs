namespace OSIsoft.AF.Properties {
    internal partial class Resources {
        
        internal static string DCERR_UOM_INVALID_REFERENCE_UOM {
            get {
                return ResourceManager.GetString("DCERR_UOM_INVALID_REFERENCE_UOM", resourceCulture);
            }
        }
        
        internal static string DCERR_UOM_REFERENCED_BY_ANOTHER_OBJECT {
            get {
                return ResourceManager.GetString("DCERR_UOM_REFERENCED_BY_ANOTHER_OBJECT", resourceCulture);
            }
        }
        
        internal static string DCERR_UOMCASESENSITIVE_CONFLICT {
            get {
                return ResourceManager.GetString("DCERR_UOMCASESENSITIVE_CONFLICT", resourceCulture);
            }
        }
        
        internal static string DCERR_UOMCASESENSITIVE_REFERENCE {
            get {
                return ResourceManager.GetString("DCERR_UOMCASESENSITIVE_REFERENCE", resourceCulture);
            }
        }
        
        internal static string DCERR_UOMCASESENSITIVE_UPDATEFAILED {
            get {
                return ResourceManager.GetString("DCERR_UOMCASESENSITIVE_UPDATEFAILED", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_ADMIN_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_ADMIN_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_ADMIN_RIGHTS_ON_PISYSTEM {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_ADMIN_RIGHTS_ON_PISYSTEM", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_ANNOTATE_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_ANNOTATE_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_DELETE_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_DELETE_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_EXECUTE_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_EXECUTE_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_READ_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_READ_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_READDATA_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_READDATA_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_WRITE_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_WRITE_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_USER_DOES_NOT_HAVE_WRITEDATA_RIGHTS {
            get {
                return ResourceManager.GetString("DCERR_USER_DOES_NOT_HAVE_WRITEDATA_RIGHTS", resourceCulture);
            }
        }
        
        internal static string DCERR_VALUE_SANDBOX_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("DCERR_VALUE_SANDBOX_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PORT_IN {
            get {
                return ResourceManager.GetString("DEFAULT_PORT_IN", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PORT_IN_DESCRIPTION {
            get {
                return ResourceManager.GetString("DEFAULT_PORT_IN_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PORT_OUT {
            get {
                return ResourceManager.GetString("DEFAULT_PORT_OUT", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PORT_OUT_DESCRIPTION {
            get {
                return ResourceManager.GetString("DEFAULT_PORT_OUT_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PORT_UNDIRECTED {
            get {
                return ResourceManager.GetString("DEFAULT_PORT_UNDIRECTED", resourceCulture);
            }
        }
        
        internal static string DEFAULT_PORT_UNDIRECTED_DESCRIPTION {
            get {
                return ResourceManager.GetString("DEFAULT_PORT_UNDIRECTED_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string DEFAULT_TEMPLATE_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_TEMPLATE_NAME", resourceCulture);
            }
        }
        
        internal static string ENUM_AFAnalysisCalculationType_AutomaticRecalculation {
            get {
                return ResourceManager.GetString("ENUM_AFAnalysisCalculationType_AutomaticRecalculation", resourceCulture);
            }
        }
        
        internal static string ENUM_AFAnalysisCalculationType_ManualRecalculation {
            get {
                return ResourceManager.GetString("ENUM_AFAnalysisCalculationType_ManualRecalculation", resourceCulture);
            }
        }
        
        internal static string ENUM_AFAnalysisCalculationType_Normal {
            get {
                return ResourceManager.GetString("ENUM_AFAnalysisCalculationType_Normal", resourceCulture);
            }
        }
        
        internal static string ENUM_AFAnalysisCalculationType_OnDemand {
            get {
                return ResourceManager.GetString("ENUM_AFAnalysisCalculationType_OnDemand", resourceCulture);
            }
        }
        
        internal static string ENUM_AFBoundaryType_Inside {
            get {
                return ResourceManager.GetString("ENUM_AFBoundaryType_Inside", resourceCulture);
            }
        }
        
        internal static string ENUM_AFBoundaryType_Interpolated {
            get {
                return ResourceManager.GetString("ENUM_AFBoundaryType_Interpolated", resourceCulture);
            }
        }
        
        internal static string ENUM_AFBoundaryType_Outside {
            get {
                return ResourceManager.GetString("ENUM_AFBoundaryType_Outside", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_EventWeighted {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_EventWeighted", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_EventWeightedExcludeEarliestEvent {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_EventWeightedExcludeEarliestEvent", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_EventWeightedExcludeMostRecentEvent {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_EventWeightedExcludeMostRecentEvent", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_EventWeightedIncludeBothEnds {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_EventWeightedIncludeBothEnds", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_TimeWeighted {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_TimeWeighted", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_TimeWeightedContinuous {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_TimeWeightedContinuous", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCalculationBasis_TimeWeightedDiscrete {
            get {
                return ResourceManager.GetString("ENUM_AFCalculationBasis_TimeWeightedDiscrete", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCaseAction_CollectElements {
            get {
                return ResourceManager.GetString("ENUM_AFCaseAction_CollectElements", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCaseAction_CollectInputs {
            get {
                return ResourceManager.GetString("ENUM_AFCaseAction_CollectInputs", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCaseAction_CollectTransfers {
            get {
                return ResourceManager.GetString("ENUM_AFCaseAction_CollectTransfers", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCaseAction_Publish {
            get {
                return ResourceManager.GetString("ENUM_AFCaseAction_Publish", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCaseAction_Run {
            get {
                return ResourceManager.GetString("ENUM_AFCaseAction_Run", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCheckedOutMode_AllObjects {
            get {
                return ResourceManager.GetString("ENUM_AFCheckedOutMode_AllObjects", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCheckedOutMode_ObjectsCheckedOutThisSession {
            get {
                return ResourceManager.GetString("ENUM_AFCheckedOutMode_ObjectsCheckedOutThisSession", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCheckedOutMode_ObjectsCheckedOutThisThread {
            get {
                return ResourceManager.GetString("ENUM_AFCheckedOutMode_ObjectsCheckedOutThisThread", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCheckedOutMode_ObjectsCheckedOutToMe {
            get {
                return ResourceManager.GetString("ENUM_AFCheckedOutMode_ObjectsCheckedOutToMe", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_FailedToConnect {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_FailedToConnect", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_Good {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_Good", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_InvalidCertificate {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_InvalidCertificate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_PrimaryHostMismatch {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_PrimaryHostMismatch", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_Shutdown {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_Shutdown", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_TimedOutOnPrimary {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_TimedOutOnPrimary", resourceCulture);
            }
        }
        
        internal static string ENUM_AFCommunicationStatus_UnknownException {
            get {
                return ResourceManager.GetString("ENUM_AFCommunicationStatus_UnknownException", resourceCulture);
            }
        }
        
        internal static string ENUM_AFConnectionPreference_Any {
            get {
                return ResourceManager.GetString("ENUM_AFConnectionPreference_Any", resourceCulture);
            }
        }
        
        internal static string ENUM_AFConnectionPreference_PreferPrimary {
            get {
                return ResourceManager.GetString("ENUM_AFConnectionPreference_PreferPrimary", resourceCulture);
            }
        }
        
        internal static string ENUM_AFConnectionPreference_RequirePrimary {
            get {
                return ResourceManager.GetString("ENUM_AFConnectionPreference_RequirePrimary", resourceCulture);
            }
        }
        
        internal static string ENUM_AFDirectoryOptions_AutoAdd {
            get {
                return ResourceManager.GetString("ENUM_AFDirectoryOptions_AutoAdd", resourceCulture);
            }
        }
        
        internal static string ENUM_AFDirectoryOptions_CheckIP {
            get {
                return ResourceManager.GetString("ENUM_AFDirectoryOptions_CheckIP", resourceCulture);
            }
        }
        
        internal static string ENUM_AFDirectoryOptions_Default {
            get {
                return ResourceManager.GetString("ENUM_AFDirectoryOptions_Default", resourceCulture);
            }
        }
        
        internal static string ENUM_AFDirectoryOptions_None {
            get {
                return ResourceManager.GetString("ENUM_AFDirectoryOptions_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Any {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Any", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Boundary {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Boundary", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Flow {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Flow", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Measurement {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Measurement", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Node {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Node", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_None {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Other {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Other", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_PIPoint {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_PIPoint", resourceCulture);
            }
        }
        
        internal static string ENUM_AFElementType_Transfer {
            get {
                return ResourceManager.GetString("ENUM_AFElementType_Transfer", resourceCulture);
            }
        }
        
        internal static string ENUM_AFErrorStatus_Error {
            get {
                return ResourceManager.GetString("ENUM_AFErrorStatus_Error", resourceCulture);
            }
        }
        
        internal static string ENUM_AFErrorStatus_None {
            get {
                return ResourceManager.GetString("ENUM_AFErrorStatus_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFErrorStatus_Warning {
            get {
                return ResourceManager.GetString("ENUM_AFErrorStatus_Warning", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_BackwardFromEndTime {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_BackwardFromEndTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_BackwardFromStartTime {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_BackwardFromStartTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_BackwardInProgress {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_BackwardInProgress", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_ForwardFromEndTime {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_ForwardFromEndTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_ForwardFromStartTime {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_ForwardFromStartTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_ForwardInProgress {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_ForwardInProgress", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventFrameSearchMode_None {
            get {
                return ResourceManager.GetString("ENUM_AFEventFrameSearchMode_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventHorizonMode_EndOfStream {
            get {
                return ResourceManager.GetString("ENUM_AFEventHorizonMode_EndOfStream", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventHorizonMode_TimeOffset {
            get {
                return ResourceManager.GetString("ENUM_AFEventHorizonMode_TimeOffset", resourceCulture);
            }
        }
        
        internal static string ENUM_AFEventHorizonMode_TimeOffsetWithOutsideEvent {
            get {
                return ResourceManager.GetString("ENUM_AFEventHorizonMode_TimeOffsetWithOutsideEvent", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Adjustment {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Adjustment", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Adjustments {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Adjustments", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Analyses {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Analyses", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Analysis {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Analysis", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AnalysisRule {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AnalysisRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AnalysisRules {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AnalysisRules", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AnalysisService {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AnalysisService", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AnalysisTemplate {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AnalysisTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AnalysisTemplates {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AnalysisTemplates", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Annotation {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Annotation", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Attribute {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Attribute", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AttributeList {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AttributeList", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Attributes {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Attributes", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AttributeTemplate {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AttributeTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_AttributeTemplates {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_AttributeTemplates", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_BaseElement {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_BaseElement", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_BaseElements {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_BaseElements", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Case {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Case", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoriesAnalysis {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoriesAnalysis", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoriesAttribute {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoriesAttribute", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoriesElement {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoriesElement", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoriesNotificationRule {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoriesNotificationRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoriesReferenceType {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoriesReferenceType", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoriesTable {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoriesTable", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoryAnalysis {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoryAnalysis", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoryAttribute {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoryAttribute", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoryElement {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoryElement", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoryNotificationRule {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoryNotificationRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoryReferenceType {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoryReferenceType", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CategoryTable {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CategoryTable", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CollectionList {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CollectionList", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Collective {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Collective", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CollectiveMember {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CollectiveMember", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_CollectiveMembers {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_CollectiveMembers", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Connection {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Connection", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Connections {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Connections", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Contact {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Contact", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Database {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Database", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Databases {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Databases", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_DataReference {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_DataReference", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_DeliveryChannel {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_DeliveryChannel", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_DeliveryFormat {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_DeliveryFormat", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_DeliveryFormats {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_DeliveryFormats", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Element {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Element", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Elements {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Elements", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_ElementTemplate {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_ElementTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_ElementTemplates {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_ElementTemplates", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_EnumerationSet {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_EnumerationSet", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_EnumerationSets {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_EnumerationSets", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_EnumerationValue {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_EnumerationValue", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_EventFrame {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_EventFrame", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_EventFrames {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_EventFrames", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Layer {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Layer", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Layers {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Layers", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Libraries {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Libraries", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Library {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Library", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Model {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Model", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NamedCollectionList {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NamedCollectionList", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Notification {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Notification", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationContact {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationContact", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationContacts {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationContacts", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationContactTemplate {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationContactTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationContactTemplates {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationContactTemplates", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationContent {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationContent", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationContents {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationContents", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationRule {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationRules {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationRules", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationRuleSubscriber {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationRuleSubscriber", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationRuleSubscribers {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationRuleSubscribers", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationRuleTemplate {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationRuleTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationRuleTemplates {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationRuleTemplates", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Notifications {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_Notifications", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_NotificationTemplate {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_NotificationTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PICollective {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PICollective", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PICollectiveMember {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PICollectiveMember", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PICollectiveMembers {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PICollectiveMembers", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PIIdentity {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PIIdentity", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PIIdentityMapping {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PIIdentityMapping", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PIPoint {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PIPoint", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PIServer {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PIServer", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PIServers {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PIServers", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInAnalysisRule {
            get {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInAnalysisRule", resourceCulture);
            }
        }
    }
}
