namespace OSIsoft.AF.UI.Properties
{
	internal partial class Resources
	{
		internal static string MENU_DisplayDigits
		{
			get
			{
				return ResourceManager.GetString("MENU_DisplayDigits", resourceCulture);
			}
		}

		
		internal static string MENU_DisplayNextPage
		{
			get
			{
				return ResourceManager.GetString("MENU_DisplayNextPage", resourceCulture);
			}
		}

		
		internal static string MENU_DisplayPreviousPage
		{
			get
			{
				return ResourceManager.GetString("MENU_DisplayPreviousPage", resourceCulture);
			}
		}

		
		internal static string MENU_EditSecurity
		{
			get
			{
				return ResourceManager.GetString("MENU_EditSecurity", resourceCulture);
			}
		}

		
		internal static string MENU_EditSecurityDatabase
		{
			get
			{
				return ResourceManager.GetString("MENU_EditSecurityDatabase", resourceCulture);
			}
		}

		
		internal static string MENU_ElementTemplateDerivedElements
		{
			get
			{
				return ResourceManager.GetString("MENU_ElementTemplateDerivedElements", resourceCulture);
			}
		}

		
		internal static string MENU_Enabled
		{
			get
			{
				return ResourceManager.GetString("MENU_Enabled", resourceCulture);
			}
		}

		
		internal static string MENU_EndTime
		{
			get
			{
				return ResourceManager.GetString("MENU_EndTime", resourceCulture);
			}
		}

		
		internal static string MENU_ENUM_SortBy
		{
			get
			{
				return ResourceManager.GetString("MENU_ENUM_SortBy", resourceCulture);
			}
		}

		
		internal static string MENU_ENUM_SortByName
		{
			get
			{
				return ResourceManager.GetString("MENU_ENUM_SortByName", resourceCulture);
			}
		}

		
		internal static string MENU_ENUM_SortByValue
		{
			get
			{
				return ResourceManager.GetString("MENU_ENUM_SortByValue", resourceCulture);
			}
		}

		
		internal static string MENU_EnumerationSets
		{
			get
			{
				return ResourceManager.GetString("MENU_EnumerationSets", resourceCulture);
			}
		}

		
		internal static string MENU_EventFrameDuration
		{
			get
			{
				return ResourceManager.GetString("MENU_EventFrameDuration", resourceCulture);
			}
		}

		
		internal static string MENU_ExpandAll
		{
			get
			{
				return ResourceManager.GetString("MENU_ExpandAll", resourceCulture);
			}
		}

		
		internal static string MENU_Export
		{
			get
			{
				return ResourceManager.GetString("MENU_Export", resourceCulture);
			}
		}

		
		internal static string MENU_ExternalPersist
		{
			get
			{
				return ResourceManager.GetString("MENU_ExternalPersist", resourceCulture);
			}
		}

		
		internal static string MENU_Find
		{
			get
			{
				return ResourceManager.GetString("MENU_Find", resourceCulture);
			}
		}

		
		internal static string MENU_FindAllDerivedElements
		{
			get
			{
				return ResourceManager.GetString("MENU_FindAllDerivedElements", resourceCulture);
			}
		}

		
		internal static string MENU_FindAnalyses
		{
			get
			{
				return ResourceManager.GetString("MENU_FindAnalyses", resourceCulture);
			}
		}

		
		internal static string MENU_FindChildReferencedTemplates
		{
			get
			{
				return ResourceManager.GetString("MENU_FindChildReferencedTemplates", resourceCulture);
			}
		}

		
		internal static string MENU_FindChildren
		{
			get
			{
				return ResourceManager.GetString("MENU_FindChildren", resourceCulture);
			}
		}

		
		internal static string MENU_FindConnections
		{
			get
			{
				return ResourceManager.GetString("MENU_FindConnections", resourceCulture);
			}
		}

		
		internal static string MENU_FindDerivedTemplates
		{
			get
			{
				return ResourceManager.GetString("MENU_FindDerivedTemplates", resourceCulture);
			}
		}

		
		internal static string MENU_FindEventFrames
		{
			get
			{
				return ResourceManager.GetString("MENU_FindEventFrames", resourceCulture);
			}
		}

		
		internal static string MENU_FindInstantiatedElements
		{
			get
			{
				return ResourceManager.GetString("MENU_FindInstantiatedElements", resourceCulture);
			}
		}

		
		internal static string MENU_FindLayers
		{
			get
			{
				return ResourceManager.GetString("MENU_FindLayers", resourceCulture);
			}
		}

		
		internal static string MENU_FindModelAnalysis
		{
			get
			{
				return ResourceManager.GetString("MENU_FindModelAnalysis", resourceCulture);
			}
		}

		
		internal static string MENU_FindModels
		{
			get
			{
				return ResourceManager.GetString("MENU_FindModels", resourceCulture);
			}
		}

		
		internal static string MENU_FindNotifications
		{
			get
			{
				return ResourceManager.GetString("MENU_FindNotifications", resourceCulture);
			}
		}

		
		internal static string MENU_FindParentReferencedTemplates
		{
			get
			{
				return ResourceManager.GetString("MENU_FindParentReferencedTemplates", resourceCulture);
			}
		}

		
		internal static string MENU_FindParents
		{
			get
			{
				return ResourceManager.GetString("MENU_FindParents", resourceCulture);
			}
		}

		
		internal static string MENU_Forecasts
		{
			get
			{
				return ResourceManager.GetString("MENU_Forecasts", resourceCulture);
			}
		}

		
		internal static string MENU_Gantt
		{
			get
			{
				return ResourceManager.GetString("MENU_Gantt", resourceCulture);
			}
		}

		
		internal static string MENU_GetEventFrameSearchCriteria
		{
			get
			{
				return ResourceManager.GetString("MENU_GetEventFrameSearchCriteria", resourceCulture);
			}
		}

		
		internal static string MENU_GetTransferSearchCriteria
		{
			get
			{
				return ResourceManager.GetString("MENU_GetTransferSearchCriteria", resourceCulture);
			}
		}

		
		internal static string MENU_GoToAnalysis
		{
			get
			{
				return ResourceManager.GetString("MENU_GoToAnalysis", resourceCulture);
			}
		}

		
		internal static string MENU_GoToAnalysisTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_GoToAnalysisTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_Health
		{
			get
			{
				return ResourceManager.GetString("MENU_Health", resourceCulture);
			}
		}

		
		internal static string MENU_HealthOfElement
		{
			get
			{
				return ResourceManager.GetString("MENU_HealthOfElement", resourceCulture);
			}
		}

		
		internal static string MENU_HealthOfElementTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_HealthOfElementTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_HealthOfModel
		{
			get
			{
				return ResourceManager.GetString("MENU_HealthOfModel", resourceCulture);
			}
		}

		
		internal static string MENU_HealthOfModelTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_HealthOfModelTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_HiddenIndicator
		{
			get
			{
				return ResourceManager.GetString("MENU_HiddenIndicator", resourceCulture);
			}
		}

		
		internal static string MENU_HideExcludedAttributes
		{
			get
			{
				return ResourceManager.GetString("MENU_HideExcludedAttributes", resourceCulture);
			}
		}

		
		internal static string MENU_HideFullPaths
		{
			get
			{
				return ResourceManager.GetString("MENU_HideFullPaths", resourceCulture);
			}
		}

		
		internal static string MENU_Host
		{
			get
			{
				return ResourceManager.GetString("MENU_Host", resourceCulture);
			}
		}

		
		internal static string MENU_ID
		{
			get
			{
				return ResourceManager.GetString("MENU_ID", resourceCulture);
			}
		}

		
		internal static string MENU_Identity
		{
			get
			{
				return ResourceManager.GetString("MENU_Identity", resourceCulture);
			}
		}

		
		internal static string MENU_IdentityType
		{
			get
			{
				return ResourceManager.GetString("MENU_IdentityType", resourceCulture);
			}
		}

		
		internal static string MENU_Import
		{
			get
			{
				return ResourceManager.GetString("MENU_Import", resourceCulture);
			}
		}

		
		internal static string MENU_ImportFromEnumSet
		{
			get
			{
				return ResourceManager.GetString("MENU_ImportFromEnumSet", resourceCulture);
			}
		}

		
		internal static string MENU_IncludeDescriptionInSearch
		{
			get
			{
				return ResourceManager.GetString("MENU_IncludeDescriptionInSearch", resourceCulture);
			}
		}

		
		internal static string MENU_IndexedValue
		{
			get
			{
				return ResourceManager.GetString("MENU_IndexedValue", resourceCulture);
			}
		}

		
		internal static string MENU_IndexedValueBitmapQualifier
		{
			get
			{
				return ResourceManager.GetString("MENU_IndexedValueBitmapQualifier", resourceCulture);
			}
		}

		
		internal static string MENU_IsAnnotated
		{
			get
			{
				return ResourceManager.GetString("MENU_IsAnnotated", resourceCulture);
			}
		}

		
		internal static string MENU_IsAnnotatedBitmapQualifier
		{
			get
			{
				return ResourceManager.GetString("MENU_IsAnnotatedBitmapQualifier", resourceCulture);
			}
		}

		
		internal static string MENU_IsLocked
		{
			get
			{
				return ResourceManager.GetString("MENU_IsLocked", resourceCulture);
			}
		}

		
		internal static string MENU_IsLockedBitmapQualifier
		{
			get
			{
				return ResourceManager.GetString("MENU_IsLockedBitmapQualifier", resourceCulture);
			}
		}

		
		internal static string MENU_IsNotAcknowledgedBitmapQualifier
		{
			get
			{
				return ResourceManager.GetString("MENU_IsNotAcknowledgedBitmapQualifier", resourceCulture);
			}
		}

		
		internal static string MENU_Limits
		{
			get
			{
				return ResourceManager.GetString("MENU_Limits", resourceCulture);
			}
		}

		
		internal static string MENU_LoadedVersion
		{
			get
			{
				return ResourceManager.GetString("MENU_LoadedVersion", resourceCulture);
			}
		}

		
		internal static string MENU_LoadLibrary
		{
			get
			{
				return ResourceManager.GetString("MENU_LoadLibrary", resourceCulture);
			}
		}

		
		internal static string MENU_Location
		{
			get
			{
				return ResourceManager.GetString("MENU_Location", resourceCulture);
			}
		}

		
		internal static string MENU_LocationOfElement
		{
			get
			{
				return ResourceManager.GetString("MENU_LocationOfElement", resourceCulture);
			}
		}

		
		internal static string MENU_LocationOfElementTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_LocationOfElementTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_LocationOfEventFrame
		{
			get
			{
				return ResourceManager.GetString("MENU_LocationOfEventFrame", resourceCulture);
			}
		}

		
		internal static string MENU_LocationOfEventFrameTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_LocationOfEventFrameTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_LocationOfModel
		{
			get
			{
				return ResourceManager.GetString("MENU_LocationOfModel", resourceCulture);
			}
		}

		
		internal static string MENU_LocationOfModelTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_LocationOfModelTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_LockEventFrame
		{
			get
			{
				return ResourceManager.GetString("MENU_LockEventFrame", resourceCulture);
			}
		}

		
		internal static string MENU_MakeConnection
		{
			get
			{
				return ResourceManager.GetString("MENU_MakeConnection", resourceCulture);
			}
		}

		
		internal static string MENU_MakeRootNode
		{
			get
			{
				return ResourceManager.GetString("MENU_MakeRootNode", resourceCulture);
			}
		}

		
		internal static string MENU_ManualDataEntry
		{
			get
			{
				return ResourceManager.GetString("MENU_ManualDataEntry", resourceCulture);
			}
		}

		
		internal static string MENU_Mapping
		{
			get
			{
				return ResourceManager.GetString("MENU_Mapping", resourceCulture);
			}
		}

		
		internal static string MENU_MappingType
		{
			get
			{
				return ResourceManager.GetString("MENU_MappingType", resourceCulture);
			}
		}

		
		internal static string MENU_MaximumConnections
		{
			get
			{
				return ResourceManager.GetString("MENU_MaximumConnections", resourceCulture);
			}
		}

		
		internal static string MENU_Modifier
		{
			get
			{
				return ResourceManager.GetString("MENU_Modifier", resourceCulture);
			}
		}

		
		internal static string MENU_ModifyDate
		{
			get
			{
				return ResourceManager.GetString("MENU_ModifyDate", resourceCulture);
			}
		}

		
		internal static string MENU_Name
		{
			get
			{
				return ResourceManager.GetString("MENU_Name", resourceCulture);
			}
		}

		
		internal static string MENU_New
		{
			get
			{
				return ResourceManager.GetString("MENU_New", resourceCulture);
			}
		}

		
		internal static string MENU_NewAdjustment
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAdjustment", resourceCulture);
			}
		}

		
		internal static string MENU_NewAnalysis
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAnalysis", resourceCulture);
			}
		}

		
		internal static string MENU_NewAnalysisRule
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAnalysisRule", resourceCulture);
			}
		}

		
		internal static string MENU_NewAnalysisTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAnalysisTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewAnnotation
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAnnotation", resourceCulture);
			}
		}

		
		internal static string MENU_NewAttribute
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAttribute", resourceCulture);
			}
		}

		
		internal static string MENU_NewAttributeSearch
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAttributeSearch", resourceCulture);
			}
		}

		
		internal static string MENU_NewAttributeTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewAttributeTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewBatch
		{
			get
			{
				return ResourceManager.GetString("MENU_NewBatch", resourceCulture);
			}
		}

		
		internal static string MENU_NewCampaign
		{
			get
			{
				return ResourceManager.GetString("MENU_NewCampaign", resourceCulture);
			}
		}

		
		internal static string MENU_NewCase
		{
			get
			{
				return ResourceManager.GetString("MENU_NewCase", resourceCulture);
			}
		}

		
		internal static string MENU_NewCategory
		{
			get
			{
				return ResourceManager.GetString("MENU_NewCategory", resourceCulture);
			}
		}

		
		internal static string MENU_NewChildAttribute
		{
			get
			{
				return ResourceManager.GetString("MENU_NewChildAttribute", resourceCulture);
			}
		}

		
		internal static string MENU_NewChildAttributeTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewChildAttributeTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewChildElement
		{
			get
			{
				return ResourceManager.GetString("MENU_NewChildElement", resourceCulture);
			}
		}

		
		internal static string MENU_NewChildEnumerationValue
		{
			get
			{
				return ResourceManager.GetString("MENU_NewChildEnumerationValue", resourceCulture);
			}
		}

		
		internal static string MENU_NewChildEventFrame
		{
			get
			{
				return ResourceManager.GetString("MENU_NewChildEventFrame", resourceCulture);
			}
		}

		
		internal static string MENU_NewConnection
		{
			get
			{
				return ResourceManager.GetString("MENU_NewConnection", resourceCulture);
			}
		}

		
		internal static string MENU_NewDatabase
		{
			get
			{
				return ResourceManager.GetString("MENU_NewDatabase", resourceCulture);
			}
		}

		
		internal static string MENU_NewDerivedElementTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewDerivedElementTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewElement
		{
			get
			{
				return ResourceManager.GetString("MENU_NewElement", resourceCulture);
			}
		}

		
		internal static string MENU_NewElementTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewElementTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewEnumerationSet
		{
			get
			{
				return ResourceManager.GetString("MENU_NewEnumerationSet", resourceCulture);
			}
		}

		
		internal static string MENU_NewEnumerationValue
		{
			get
			{
				return ResourceManager.GetString("MENU_NewEnumerationValue", resourceCulture);
			}
		}

		
		internal static string MENU_NewEventFrame
		{
			get
			{
				return ResourceManager.GetString("MENU_NewEventFrame", resourceCulture);
			}
		}

		
		internal static string MENU_NewExtendedProperty
		{
			get
			{
				return ResourceManager.GetString("MENU_NewExtendedProperty", resourceCulture);
			}
		}

		
		internal static string MENU_NewForecast
		{
			get
			{
				return ResourceManager.GetString("MENU_NewForecast", resourceCulture);
			}
		}

		
		internal static string MENU_NewLayer
		{
			get
			{
				return ResourceManager.GetString("MENU_NewLayer", resourceCulture);
			}
		}

		
		internal static string MENU_NewMember
		{
			get
			{
				return ResourceManager.GetString("MENU_NewMember", resourceCulture);
			}
		}

		
		internal static string MENU_NewModel
		{
			get
			{
				return ResourceManager.GetString("MENU_NewModel", resourceCulture);
			}
		}

		
		internal static string MENU_NewModelAnalysis
		{
			get
			{
				return ResourceManager.GetString("MENU_NewModelAnalysis", resourceCulture);
			}
		}

		
		internal static string MENU_NewModelAnalysisTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewModelAnalysisTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewNotification
		{
			get
			{
				return ResourceManager.GetString("MENU_NewNotification", resourceCulture);
			}
		}

		
		internal static string MENU_NewNotificationTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewNotificationTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewPIServer
		{
			get
			{
				return ResourceManager.GetString("MENU_NewPIServer", resourceCulture);
			}
		}

		
		internal static string MENU_NewPISystem
		{
			get
			{
				return ResourceManager.GetString("MENU_NewPISystem", resourceCulture);
			}
		}

		
		internal static string MENU_NewPort
		{
			get
			{
				return ResourceManager.GetString("MENU_NewPort", resourceCulture);
			}
		}

		
		internal static string MENU_NewReferencedElementTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewReferencedElementTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewReferenceType
		{
			get
			{
				return ResourceManager.GetString("MENU_NewReferenceType", resourceCulture);
			}
		}

		
		internal static string MENU_NewResult
		{
			get
			{
				return ResourceManager.GetString("MENU_NewResult", resourceCulture);
			}
		}

		
		internal static string MENU_NewSearch
		{
			get
			{
				return ResourceManager.GetString("MENU_NewSearch", resourceCulture);
			}
		}

		
		internal static string MENU_NewSecurityIdentity
		{
			get
			{
				return ResourceManager.GetString("MENU_NewSecurityIdentity", resourceCulture);
			}
		}

		
		internal static string MENU_NewSecurityMapping
		{
			get
			{
				return ResourceManager.GetString("MENU_NewSecurityMapping", resourceCulture);
			}
		}

		
		internal static string MENU_NewSubBatch
		{
			get
			{
				return ResourceManager.GetString("MENU_NewSubBatch", resourceCulture);
			}
		}

		
		internal static string MENU_NewTable
		{
			get
			{
				return ResourceManager.GetString("MENU_NewTable", resourceCulture);
			}
		}

		
		internal static string MENU_NewTableConnection
		{
			get
			{
				return ResourceManager.GetString("MENU_NewTableConnection", resourceCulture);
			}
		}

		
		internal static string MENU_NewTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_NewTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_NewTransfer
		{
			get
			{
				return ResourceManager.GetString("MENU_NewTransfer", resourceCulture);
			}
		}

		
		internal static string MENU_NewTransferSearch
		{
			get
			{
				return ResourceManager.GetString("MENU_NewTransferSearch", resourceCulture);
			}
		}

		
		internal static string MENU_NewUnit
		{
			get
			{
				return ResourceManager.GetString("MENU_NewUnit", resourceCulture);
			}
		}

		
		internal static string MENU_NewUnitBatch
		{
			get
			{
				return ResourceManager.GetString("MENU_NewUnitBatch", resourceCulture);
			}
		}

		
		internal static string MENU_NewUOM
		{
			get
			{
				return ResourceManager.GetString("MENU_NewUOM", resourceCulture);
			}
		}

		
		internal static string MENU_NewUOMBaseClass
		{
			get
			{
				return ResourceManager.GetString("MENU_NewUOMBaseClass", resourceCulture);
			}
		}

		
		internal static string MENU_NewUOMClass
		{
			get
			{
				return ResourceManager.GetString("MENU_NewUOMClass", resourceCulture);
			}
		}

		
		internal static string MENU_NewUOMGroup
		{
			get
			{
				return ResourceManager.GetString("MENU_NewUOMGroup", resourceCulture);
			}
		}

		
		internal static string MENU_NewView
		{
			get
			{
				return ResourceManager.GetString("MENU_NewView", resourceCulture);
			}
		}

		
		internal static string MENU_NextPage
		{
			get
			{
				return ResourceManager.GetString("MENU_NextPage", resourceCulture);
			}
		}

		
		internal static string MENU_NotificationsMigration
		{
			get
			{
				return ResourceManager.GetString("MENU_NotificationsMigration", resourceCulture);
			}
		}

		
		internal static string MENU_NotVisible
		{
			get
			{
				return ResourceManager.GetString("MENU_NotVisible", resourceCulture);
			}
		}

		
		internal static string MENU_Objects
		{
			get
			{
				return ResourceManager.GetString("MENU_Objects", resourceCulture);
			}
		}

		
		internal static string MENU_Order
		{
			get
			{
				return ResourceManager.GetString("MENU_Order", resourceCulture);
			}
		}

		
		internal static string MENU_Origin
		{
			get
			{
				return ResourceManager.GetString("MENU_Origin", resourceCulture);
			}
		}

		
		internal static string MENU_OtherAttributes
		{
			get
			{
				return ResourceManager.GetString("MENU_OtherAttributes", resourceCulture);
			}
		}

		
		internal static string MENU_ParentName
		{
			get
			{
				return ResourceManager.GetString("MENU_ParentName", resourceCulture);
			}
		}

		
		internal static string MENU_Paste
		{
			get
			{
				return ResourceManager.GetString("MENU_Paste", resourceCulture);
			}
		}

		
		internal static string MENU_PasteReference
		{
			get
			{
				return ResourceManager.GetString("MENU_PasteReference", resourceCulture);
			}
		}

		
		internal static string MENU_Path
		{
			get
			{
				return ResourceManager.GetString("MENU_Path", resourceCulture);
			}
		}

		
		internal static string MENU_Port
		{
			get
			{
				return ResourceManager.GetString("MENU_Port", resourceCulture);
			}
		}

		
		internal static string MENU_PortType
		{
			get
			{
				return ResourceManager.GetString("MENU_PortType", resourceCulture);
			}
		}

		
		internal static string MENU_PreviousPage
		{
			get
			{
				return ResourceManager.GetString("MENU_PreviousPage", resourceCulture);
			}
		}

		
		internal static string MENU_PreviousValue
		{
			get
			{
				return ResourceManager.GetString("MENU_PreviousValue", resourceCulture);
			}
		}

		
		internal static string MENU_PrimaryReferenceElement
		{
			get
			{
				return ResourceManager.GetString("MENU_PrimaryReferenceElement", resourceCulture);
			}
		}

		
		internal static string MENU_Properties
		{
			get
			{
				return ResourceManager.GetString("MENU_Properties", resourceCulture);
			}
		}

		
		internal static string MENU_QualityIndicator
		{
			get
			{
				return ResourceManager.GetString("MENU_QualityIndicator", resourceCulture);
			}
		}

		
		internal static string MENU_Query
		{
			get
			{
				return ResourceManager.GetString("MENU_Query", resourceCulture);
			}
		}

		
		internal static string MENU_Reason
		{
			get
			{
				return ResourceManager.GetString("MENU_Reason", resourceCulture);
			}
		}

		
		internal static string MENU_ReasonForEventFrame
		{
			get
			{
				return ResourceManager.GetString("MENU_ReasonForEventFrame", resourceCulture);
			}
		}

		
		internal static string MENU_ReasonForEventFrameTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_ReasonForEventFrameTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_ReasonForTransfer
		{
			get
			{
				return ResourceManager.GetString("MENU_ReasonForTransfer", resourceCulture);
			}
		}

		
		internal static string MENU_ReasonForTransferTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_ReasonForTransferTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_RecaptureValues
		{
			get
			{
				return ResourceManager.GetString("MENU_RecaptureValues", resourceCulture);
			}
		}

		
		internal static string MENU_ReevaluateNamingPattern
		{
			get
			{
				return ResourceManager.GetString("MENU_ReevaluateNamingPattern", resourceCulture);
			}
		}

		
		internal static string MENU_ReferenceUOM
		{
			get
			{
				return ResourceManager.GetString("MENU_ReferenceUOM", resourceCulture);
			}
		}

		
		internal static string MENU_Refresh
		{
			get
			{
				return ResourceManager.GetString("MENU_Refresh", resourceCulture);
			}
		}

		
		internal static string MENU_ReImportTable
		{
			get
			{
				return ResourceManager.GetString("MENU_ReImportTable", resourceCulture);
			}
		}

		
		internal static string MENU_ReinitializeMember
		{
			get
			{
				return ResourceManager.GetString("MENU_ReinitializeMember", resourceCulture);
			}
		}

		
		internal static string MENU_Remove
		{
			get
			{
				return ResourceManager.GetString("MENU_Remove", resourceCulture);
			}
		}

		
		internal static string MENU_RemoveFromCase
		{
			get
			{
				return ResourceManager.GetString("MENU_RemoveFromCase", resourceCulture);
			}
		}

		
		internal static string MENU_Rename
		{
			get
			{
				return ResourceManager.GetString("MENU_Rename", resourceCulture);
			}
		}

		
		internal static string MENU_RenumberEnumerationValues
		{
			get
			{
				return ResourceManager.GetString("MENU_RenumberEnumerationValues", resourceCulture);
			}
		}

		
		internal static string MENU_ResetAllResults
		{
			get
			{
				return ResourceManager.GetString("MENU_ResetAllResults", resourceCulture);
			}
		}

		
		internal static string MENU_ResetInputs
		{
			get
			{
				return ResourceManager.GetString("MENU_ResetInputs", resourceCulture);
			}
		}

		
		internal static string MENU_ResetOutputs
		{
			get
			{
				return ResourceManager.GetString("MENU_ResetOutputs", resourceCulture);
			}
		}

		
		internal static string MENU_ResetResult
		{
			get
			{
				return ResourceManager.GetString("MENU_ResetResult", resourceCulture);
			}
		}

		
		internal static string MENU_ResetRootNode
		{
			get
			{
				return ResourceManager.GetString("MENU_ResetRootNode", resourceCulture);
			}
		}

		
		internal static string MENU_RestoreAttributeFromTemplate
		{
			get
			{
				return ResourceManager.GetString("MENU_RestoreAttributeFromTemplate", resourceCulture);
			}
		}

		
		internal static string MENU_RestoreDefaultValue
		{
			get
			{
				return ResourceManager.GetString("MENU_RestoreDefaultValue", resourceCulture);
			}
		}

		
		internal static string MENU_RestoreOriginalColumns
		{
			get
			{
				return ResourceManager.GetString("MENU_RestoreOriginalColumns", resourceCulture);
			}
		}

		
		internal static string MENU_Save
		{
			get
			{
				return ResourceManager.GetString("MENU_Save", resourceCulture);
			}
		}

		
		internal static string MENU_SaveAsLibrary
		{
			get
			{
				return ResourceManager.GetString("MENU_SaveAsLibrary", resourceCulture);
			}
		}

		
		internal static string MENU_SearchCopy
		{
			get
			{
				return ResourceManager.GetString("MENU_SearchCopy", resourceCulture);
			}
		}

		
		internal static string MENU_SearchPaste
		{
			get
			{
				return ResourceManager.GetString("MENU_SearchPaste", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Analyses
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Analyses", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_AnalysisTemplates
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_AnalysisTemplates", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_CategoriesCollection
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_CategoriesCollection", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Contacts
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Contacts", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Database
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Database", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Databases
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Databases", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Elements
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Elements", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_ElementTemplates
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_ElementTemplates", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_EnumerationSets
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_EnumerationSets", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_EventFrames
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_EventFrames", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_NotificationContactTemplates
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_NotificationContactTemplates", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Notifications
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Notifications", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_ReferenceTypes
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_ReferenceTypes", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_SecurityIdentities
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_SecurityIdentities", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_SecurityMappings
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_SecurityMappings", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_System
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_System", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_TableConnections
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_TableConnections", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Tables
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Tables", resourceCulture);
			}
		}

		
		internal static string MENU_SECURITY_Transfers
		{
			get
			{
				return ResourceManager.GetString("MENU_SECURITY_Transfers", resourceCulture);
			}
		}

		
		internal static string MENU_Separator_Health
		{
			get
			{
				return ResourceManager.GetString("MENU_Separator_Health", resourceCulture);
			}
		}

		
		internal static string MENU_Separator_Limits
		{
			get
			{
				return ResourceManager.GetString("MENU_Separator_Limits", resourceCulture);
			}
		}

		
		internal static string MENU_Separator_Location
		{
			get
			{
				return ResourceManager.GetString("MENU_Separator_Location", resourceCulture);
			}
		}

		
		internal static string MENU_Separator_OtherTraits
		{
			get
			{
				return ResourceManager.GetString("MENU_Separator_OtherTraits", resourceCulture);
			}
		}

		
		internal static string MENU_SetAsDefault
		{
			get
			{
				return ResourceManager.GetString("MENU_SetAsDefault", resourceCulture);
			}
		}

		
		internal static string MENU_SetAsDefaultAttribute
		{
			get
			{
				return ResourceManager.GetString("MENU_SetAsDefaultAttribute", resourceCulture);
			}
		}

		
		internal static string MENU_SetAsDefaultDatabase
		{
			get
			{
				return ResourceManager.GetString("MENU_SetAsDefaultDatabase", resourceCulture);
			}
		}

		
		internal static string MENU_SetAsDefaultPIServer
		{
			get
			{
				return ResourceManager.GetString("MENU_SetAsDefaultPIServer", resourceCulture);
			}
		}

		
		internal static string MENU_SetAsDefaultPISystem
		{
			get
			{
				return ResourceManager.GetString("MENU_SetAsDefaultPISystem", resourceCulture);
			}
		}

		
		internal static string MENU_SetAsDefaultPort
		{
			get
			{
				return ResourceManager.GetString("MENU_SetAsDefaultPort", resourceCulture);
			}
		}
	}
}
