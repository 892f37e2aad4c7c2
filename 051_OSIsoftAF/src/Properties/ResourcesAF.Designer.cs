namespace OSIsoft.AF.Properties
{
    /// <summary>Strongly typed resource class. This is used to look up localized strings, etc.</summary>
    internal partial class Resources
    {
        internal static string ENUM_AFIdentity_PlugInDataReference
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInDataReference", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInDeliveryChannel
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInDeliveryChannel", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInsAnalysisRule
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInsAnalysisRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInsDataReference
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInsDataReference", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInsDeliveryChannel
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInsDeliveryChannel", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInsTimeRule
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInsTimeRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_PlugInTimeRule
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_PlugInTimeRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Port
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Port", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Ports
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Ports", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_ReferenceType
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_ReferenceType", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_ReferenceTypes
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_ReferenceTypes", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Result
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Result", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Results
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Results", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_SecurityIdentities
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_SecurityIdentities", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_SecurityIdentity
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_SecurityIdentity", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_SecurityMapping
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_SecurityMapping", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_SecurityMappings
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_SecurityMappings", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_System
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_System", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Systems
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Systems", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Table
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Table", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_TableConnection
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_TableConnection", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_TableConnections
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_TableConnections", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Tables
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Tables", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_TimeRule
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_TimeRule", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_TimeRules
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_TimeRules", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Transfer
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Transfer", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_Unknown
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_Unknown", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOM
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOM", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMBaseClass
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMBaseClass", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMBaseClasses
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMBaseClasses", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMClass
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMClass", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMClasses
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMClasses", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMDatabase
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMDatabase", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMGroup
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMGroup", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMGroups
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMGroups", resourceCulture);
            }
        }
        
        internal static string ENUM_AFIdentity_UOMs
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFIdentity_UOMs", resourceCulture);
            }
        }
        
        internal static string ENUM_AFMultiTriggerEventOption_Any
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFMultiTriggerEventOption_Any", resourceCulture);
            }
        }
        
        internal static string ENUM_AFMultiTriggerEventOption_HigherSeverity
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFMultiTriggerEventOption_HigherSeverity", resourceCulture);
            }
        }
        
        internal static string ENUM_AFMultiTriggerEventOption_HighestSeverity
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFMultiTriggerEventOption_HighestSeverity", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Analysis
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Analysis", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_AnalysisID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_AnalysisID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Attribute
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Attribute", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_AttributeID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_AttributeID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_AttributeValue
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_AttributeValue", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Database
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Database", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_DatabaseID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_DatabaseID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Description
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Description", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Destination
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Destination", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Duration
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Duration", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Element
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Element", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ElementDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ElementDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ElementID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ElementID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ElementPath
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ElementPath", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_EndTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_EndTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_EventFrame
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_EventFrame", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_EventFrameDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_EventFrameDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_EventFrameID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_EventFrameID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_EventFramePath
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_EventFramePath", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Model
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Model", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ModelID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ModelID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Name
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Name", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_None
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentAttribute
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentAttribute", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentAttributeDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentAttributeDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentAttributeID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentAttributeID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentElement
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentElement", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentElementDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentElementDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentElementID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentElementID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentElementPath
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentElementPath", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentEventFrame
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentEventFrame", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentEventFrameDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentEventFrameDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentEventFrameID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentEventFrameID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentEventFramePath
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentEventFramePath", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_ParentTemplate
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_ParentTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootAttribute
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootAttribute", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootAttributeDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootAttributeDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootAttributeID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootAttributeID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootElement
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootElement", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootElementDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootElementDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootElementID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootElementID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootEventFrame
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootEventFrame", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootEventFrameDescription
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootEventFrameDescription", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootEventFrameID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootEventFrameID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_RootTemplate
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_RootTemplate", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Server
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Server", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Source
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Source", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_StartTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_StartTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_System
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_System", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_SystemID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_SystemID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Template
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Template", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Time
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Time", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_Transfer
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_Transfer", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_TransferID
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_TransferID", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_UtcEndTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_UtcEndTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_UtcStartTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_UtcStartTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNameSubstitutionType_UtcTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNameSubstitutionType_UtcTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNotificationContactType_Escalation
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNotificationContactType_Escalation", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNotificationContactType_Group
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNotificationContactType_Group", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNotificationContactType_Individual
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNotificationContactType_Individual", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNotifyOption_EventEnd
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNotifyOption_EventEnd", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNotifyOption_EventStart
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNotifyOption_EventStart", resourceCulture);
            }
        }
        
        internal static string ENUM_AFNotifyOption_EventStartAndEnd
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFNotifyOption_EventStartAndEnd", resourceCulture);
            }
        }
        
        internal static string ENUM_AFOperation_Delete
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFOperation_Delete", resourceCulture);
            }
        }
        
        internal static string ENUM_AFOperation_Insert
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFOperation_Insert", resourceCulture);
            }
        }
        
        internal static string ENUM_AFOperation_None
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFOperation_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFOperation_Update
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFOperation_Update", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPortType_Input
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPortType_Input", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPortType_Output
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPortType_Output", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPortType_Undirected
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPortType_Undirected", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPriority_AboveNormal
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPriority_AboveNormal", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPriority_BelowNormal
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPriority_BelowNormal", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPriority_High
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPriority_High", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPriority_Low
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPriority_Low", resourceCulture);
            }
        }
        
        internal static string ENUM_AFPriority_Normal
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFPriority_Normal", resourceCulture);
            }
        }
        
        internal static string ENUM_AFQueryMode_After
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFQueryMode_After", resourceCulture);
            }
        }
        
        internal static string ENUM_AFQueryMode_AtOrAfter
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFQueryMode_AtOrAfter", resourceCulture);
            }
        }
        
        internal static string ENUM_AFQueryMode_AtOrBefore
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFQueryMode_AtOrBefore", resourceCulture);
            }
        }
        
        internal static string ENUM_AFQueryMode_Before
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFQueryMode_Before", resourceCulture);
            }
        }
        
        internal static string ENUM_AFQueryMode_None
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFQueryMode_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReferenceStrength_Composition
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReferenceStrength_Composition", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReferenceStrength_Strong
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReferenceStrength_Strong", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReferenceStrength_Weak
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReferenceStrength_Weak", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_Failed
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_Failed", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_Idle
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_Idle", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_InProgress
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_InProgress", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_Retrying
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_Retrying", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_Started
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_Started", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_Succeeded
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_Succeeded", resourceCulture);
            }
        }
        
        internal static string ENUM_AFReplicationStatus_Unknown
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFReplicationStatus_Unknown", resourceCulture);
            }
        }
        
        internal static string ENUM_AFRetrievalMode_After
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFRetrievalMode_After", resourceCulture);
            }
        }
        
        internal static string ENUM_AFRetrievalMode_AtOrAfter
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFRetrievalMode_AtOrAfter", resourceCulture);
            }
        }
        
        internal static string ENUM_AFRetrievalMode_AtOrBefore
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFRetrievalMode_AtOrBefore", resourceCulture);
            }
        }
        
        internal static string ENUM_AFRetrievalMode_Auto
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFRetrievalMode_Auto", resourceCulture);
            }
        }
        
        internal static string ENUM_AFRetrievalMode_Before
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFRetrievalMode_Before", resourceCulture);
            }
        }
        
        internal static string ENUM_AFRetrievalMode_Exact
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFRetrievalMode_Exact", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSampleType_ExpressionRecordedValues
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSampleType_ExpressionRecordedValues", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSampleType_Interval
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSampleType_Interval", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchField_Categories
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchField_Categories", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchField_Department
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchField_Department", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchField_Description
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchField_Description", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchField_EMail
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchField_EMail", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchField_Name
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchField_Name", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchField_Template
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchField_Template", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchMode_EndInclusive
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchMode_EndInclusive", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchMode_Inclusive
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchMode_Inclusive", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchMode_InProgress
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchMode_InProgress", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchMode_None
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchMode_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchMode_Overlapped
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchMode_Overlapped", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchMode_StartInclusive
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchMode_StartInclusive", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_Equal
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_Equal", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_GreaterThan
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_GreaterThan", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_GreaterThanOrEqual
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_GreaterThanOrEqual", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_In
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_In", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_LessThan
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_LessThan", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_LessThanOrEqual
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_LessThanOrEqual", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchOperator_NotEqual
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchOperator_NotEqual", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchTextOption_Contains
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchTextOption_Contains", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchTextOption_EndsWith
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchTextOption_EndsWith", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchTextOption_ExactMatch
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchTextOption_ExactMatch", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSearchTextOption_StartsWith
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSearchTextOption_StartsWith", resourceCulture);
            }
        }
        
        internal static string ENUM_AFServerRole_None
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFServerRole_None", resourceCulture);
            }
        }
        
        internal static string ENUM_AFServerRole_Primary
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFServerRole_Primary", resourceCulture);
            }
        }
        
        internal static string ENUM_AFServerRole_Secondary
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFServerRole_Secondary", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSessionSortField_AuthenticationType
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSessionSortField_AuthenticationType", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSessionSortField_ClientHost
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSessionSortField_ClientHost", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSessionSortField_ClientPort
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSessionSortField_ClientPort", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSessionSortField_EndTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSessionSortField_EndTime", resourceCulture);
            }
        }
        
        internal static string ENUM_AFSessionSortField_StartTime
        {
            get
            {
                return ResourceManager.GetString("ENUM_AFSessionSortField_StartTime", resourceCulture);
            }
        }
    }
}
