using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
namespace OSIsoft.AF.Service
{
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcTransferHeader", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	[DebuggerStepThrough]
	internal class dcTransferHeader : IExtensibleDataObject, IdcEventFrameHeader, IdcBaseElementHeader, IdcObjectHeader, IdcTransactableHeader, IdcCheckOutInfoHeader, IdcSecurityHeader, IdcAnnotatedHeader
	{
		private ExtensionDataObject extensionDataField;

		private string AccessControlListField;

		private Guid AnalysisIDField;

		private bool AnnotatedField;

		private bool AreValuesCapturedField;

		private string CategoriesStringField;

		private string CheckOutMachineNameField;

		private DateTime CheckOutTimeField;

		private string CheckOutUserNameField;

		private DateTime CreationDateField;

		private Guid DatabaseIDField;

		private Guid DefaultAttributeIDField;

		private Guid DefaultInputPortIDField;

		private Guid DefaultOutputPortIDField;

		private Guid DefaultUndirectedPortIDField;

		private string DescriptionField;

		private Guid DestinationIDField;

		private Guid DestinationPortIDField;

		private DateTime EndTimeField;

		private Guid IDField;

		private bool IsCheckedOutToMeField;

		private bool IsLockedField;

		private bool IsSystemDefinedField;

		private DateTime ModifiedDateField;

		private string NameField;

		private Guid PrimaryTemplateIDField;

		private int RevisionNumberField;

		private int SecurityField;

		private long SecurityDescriptorIDField;

		private int SecurityOwnerField;

		private Guid SourceIDField;

		private Guid SourcePortIDField;

		private DateTime StartTimeField;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMember]
		internal string AccessControlList
		{
			get
			{
				return this.AccessControlListField;
			}
			set
			{
				this.AccessControlListField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid AnalysisID
		{
			get
			{
				return this.AnalysisIDField;
			}
			set
			{
				this.AnalysisIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool Annotated
		{
			get
			{
				return this.AnnotatedField;
			}
			set
			{
				this.AnnotatedField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool AreValuesCaptured
		{
			get
			{
				return this.AreValuesCapturedField;
			}
			set
			{
				this.AreValuesCapturedField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string CategoriesString
		{
			get
			{
				return this.CategoriesStringField;
			}
			set
			{
				this.CategoriesStringField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string CheckOutMachineName
		{
			get
			{
				return this.CheckOutMachineNameField;
			}
			set
			{
				this.CheckOutMachineNameField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal DateTime CheckOutTime
		{
			get
			{
				return this.CheckOutTimeField;
			}
			set
			{
				this.CheckOutTimeField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string CheckOutUserName
		{
			get
			{
				return this.CheckOutUserNameField;
			}
			set
			{
				this.CheckOutUserNameField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal DateTime CreationDate
		{
			get
			{
				return this.CreationDateField;
			}
			set
			{
				this.CreationDateField = value;
			}
		}

		[DataMember]
		internal Guid DatabaseID
		{
			get
			{
				return this.DatabaseIDField;
			}
			set
			{
				this.DatabaseIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DefaultAttributeID
		{
			get
			{
				return this.DefaultAttributeIDField;
			}
			set
			{
				this.DefaultAttributeIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DefaultInputPortID
		{
			get
			{
				return this.DefaultInputPortIDField;
			}
			set
			{
				this.DefaultInputPortIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DefaultOutputPortID
		{
			get
			{
				return this.DefaultOutputPortIDField;
			}
			set
			{
				this.DefaultOutputPortIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DefaultUndirectedPortID
		{
			get
			{
				return this.DefaultUndirectedPortIDField;
			}
			set
			{
				this.DefaultUndirectedPortIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string Description
		{
			get
			{
				return this.DescriptionField;
			}
			set
			{
				this.DescriptionField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DestinationID
		{
			get
			{
				return this.DestinationIDField;
			}
			set
			{
				this.DestinationIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DestinationPortID
		{
			get
			{
				return this.DestinationPortIDField;
			}
			set
			{
				this.DestinationPortIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal DateTime EndTime
		{
			get
			{
				return this.EndTimeField;
			}
			set
			{
				this.EndTimeField = value;
			}
		}

		[DataMember]
		internal Guid ID
		{
			get
			{
				return this.IDField;
			}
			set
			{
				this.IDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool IsCheckedOutToMe
		{
			get
			{
				return this.IsCheckedOutToMeField;
			}
			set
			{
				this.IsCheckedOutToMeField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool IsLocked
		{
			get
			{
				return this.IsLockedField;
			}
			set
			{
				this.IsLockedField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool IsSystemDefined
		{
			get
			{
				return this.IsSystemDefinedField;
			}
			set
			{
				this.IsSystemDefinedField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal DateTime ModifiedDate
		{
			get
			{
				return this.ModifiedDateField;
			}
			set
			{
				this.ModifiedDateField = value;
			}
		}

		[DataMember]
		internal string Name
		{
			get
			{
				return this.NameField;
			}
			set
			{
				this.NameField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid PrimaryTemplateID
		{
			get
			{
				return this.PrimaryTemplateIDField;
			}
			set
			{
				this.PrimaryTemplateIDField = value;
			}
		}

		[DataMember]
		internal int RevisionNumber
		{
			get
			{
				return this.RevisionNumberField;
			}
			set
			{
				this.RevisionNumberField = value;
			}
		}

		[DataMember]
		internal int Security
		{
			get
			{
				return this.SecurityField;
			}
			set
			{
				this.SecurityField = value;
			}
		}

		[DataMember]
		internal long SecurityDescriptorID
		{
			get
			{
				return this.SecurityDescriptorIDField;
			}
			set
			{
				this.SecurityDescriptorIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal int SecurityOwner
		{
			get
			{
				return this.SecurityOwnerField;
			}
			set
			{
				this.SecurityOwnerField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid SourceID
		{
			get
			{
				return this.SourceIDField;
			}
			set
			{
				this.SourceIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid SourcePortID
		{
			get
			{
				return this.SourcePortIDField;
			}
			set
			{
				this.SourcePortIDField = value;
			}
		}

		[DataMember]
		internal DateTime StartTime
		{
			get
			{
				return this.StartTimeField;
			}
			set
			{
				this.StartTimeField = value;
			}
		}

		AFIdentity IdcObjectHeader.AFIdentity
		{
			get
			{
				return AFIdentity.Transfer;
			}
		}

		Guid IdcObjectHeader.UniqueID
		{
			get
			{
				return this.ID;
			}
			set
			{
				this.ID = value;
			}
		}

		string IdcObjectHeader.Name
		{
			get
			{
				return this.Name;
			}
			set
			{
				this.Name = value;
			}
		}

		string IdcBaseElementHeader.Description
		{
			get
			{
				return this.Description;
			}
			set
			{
				this.Description = value;
			}
		}

		Guid IdcBaseElementHeader.DatabaseID
		{
			get
			{
				return this.DatabaseID;
			}
			set
			{
				this.DatabaseID = value;
			}
		}

		dcBaseElementType IdcBaseElementHeader.TypeOfElement
		{
			get
			{
				return dcBaseElementType.Transfer;
			}
			set
			{
			}
		}

		Guid IdcBaseElementHeader.PrimaryTemplateID
		{
			get
			{
				return this.PrimaryTemplateID;
			}
			set
			{
				this.PrimaryTemplateID = value;
			}
		}

		string IdcBaseElementHeader.CategoriesString
		{
			get
			{
				return this.CategoriesString;
			}
			set
			{
				this.CategoriesString = value;
			}
		}

		Guid IdcBaseElementHeader.DefaultAttributeID
		{
			get
			{
				return this.DefaultAttributeID;
			}
			set
			{
				this.DefaultAttributeID = value;
			}
		}

		Guid IdcBaseElementHeader.DefaultInputPortID
		{
			get
			{
				return this.DefaultInputPortID;
			}
			set
			{
				this.DefaultInputPortID = value;
			}
		}

		Guid IdcBaseElementHeader.DefaultOutputPortID
		{
			get
			{
				return this.DefaultOutputPortID;
			}
			set
			{
				this.DefaultOutputPortID = value;
			}
		}

		Guid IdcBaseElementHeader.DefaultUndirectedPortID
		{
			get
			{
				return this.DefaultUndirectedPortID;
			}
			set
			{
				this.DefaultUndirectedPortID = value;
			}
		}

		Guid IdcEventFrameHeader.AnalysisID
		{
			get
			{
				return this.AnalysisID;
			}
			set
			{
				this.AnalysisID = value;
			}
		}

		bool IdcEventFrameHeader.HasChildEventFrames
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		bool IdcEventFrameHeader.HasChildElements
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		bool IdcEventFrameHeader.AreValuesCaptured
		{
			get
			{
				return this.AreValuesCaptured;
			}
			set
			{
				this.AreValuesCaptured = value;
			}
		}

		bool IdcEventFrameHeader.IsLocked
		{
			get
			{
				return this.IsLocked;
			}
			set
			{
				this.IsLocked = value;
			}
		}

		bool IdcEventFrameHeader.IsRoot
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		DateTime IdcEventFrameHeader.StartTime
		{
			get
			{
				return this.StartTime;
			}
			set
			{
				this.StartTime = value;
			}
		}

		DateTime IdcEventFrameHeader.EndTime
		{
			get
			{
				return this.EndTime;
			}
			set
			{
				this.EndTime = value;
			}
		}

		bool IdcCheckOutInfoHeader.IsCheckedOutToMe
		{
			get
			{
				return this.IsCheckedOutToMe;
			}
			set
			{
				this.IsCheckedOutToMe = value;
			}
		}

		string IdcCheckOutInfoHeader.CheckOutUserName
		{
			get
			{
				return this.CheckOutUserName;
			}
			set
			{
				this.CheckOutUserName = value;
			}
		}

		string IdcCheckOutInfoHeader.CheckOutMachineName
		{
			get
			{
				return this.CheckOutMachineName;
			}
			set
			{
				this.CheckOutMachineName = value;
			}
		}

		DateTime IdcCheckOutInfoHeader.CheckOutTime
		{
			get
			{
				return this.CheckOutTime;
			}
			set
			{
				this.CheckOutTime = value;
			}
		}

		DateTime IdcCheckOutInfoHeader.ModifyDate
		{
			get
			{
				return this.ModifiedDate;
			}
			set
			{
				this.ModifiedDate = value;
			}
		}

		int IdcCheckOutInfoHeader.RevisionNumber
		{
			get
			{
				return this.RevisionNumber;
			}
			set
			{
				this.RevisionNumber = value;
			}
		}

		DateTime IdcTransactableHeader.CreationDate
		{
			get
			{
				return this.CreationDate;
			}
			set
			{
				this.CreationDate = value;
			}
		}

		bool IdcTransactableHeader.IsSystemDefined
		{
			get
			{
				return this.IsSystemDefined;
			}
			set
			{
				this.IsSystemDefined = value;
			}
		}

		dcSecurityRights IdcSecurityHeader.Security
		{
			get
			{
				return (dcSecurityRights)this.Security;
			}
			set
			{
				this.Security = (int)value;
			}
		}

		long IdcSecurityHeader.SecurityDescriptorID
		{
			get
			{
				return this.SecurityDescriptorID;
			}
			set
			{
				this.SecurityDescriptorID = value;
			}
		}

		string IdcSecurityHeader.AccessControlList
		{
			get
			{
				return this.AccessControlList;
			}
			set
			{
				this.AccessControlList = value;
			}
		}

		int IdcSecurityHeader.SecurityOwnerId
		{
			get
			{
				return this.SecurityOwner;
			}
			set
			{
				this.SecurityOwner = value;
			}
		}

		public bool IsAnnotated
		{
			get
			{
				return this.Annotated;
			}
			set
			{
				this.Annotated = value;
			}
		}
	}
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcAttributeID", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	[DebuggerStepThrough]
	internal class dcAttributeID : IExtensibleDataObject, IdcObjectHeader
	{
		private ExtensionDataObject extensionDataField;

		private Guid ElementIDField;

		private Guid IDField;

		private bool IsFromTemplateField;

		private byte TypeField;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMember]
		internal Guid ElementID
		{
			get
			{
				return this.ElementIDField;
			}
			set
			{
				this.ElementIDField = value;
			}
		}

		[DataMember]
		internal Guid ID
		{
			get
			{
				return this.IDField;
			}
			set
			{
				this.IDField = value;
			}
		}

		[DataMember]
		internal bool IsFromTemplate
		{
			get
			{
				return this.IsFromTemplateField;
			}
			set
			{
				this.IsFromTemplateField = value;
			}
		}

		[DataMember]
		internal byte Type
		{
			get
			{
				return this.TypeField;
			}
			set
			{
				this.TypeField = value;
			}
		}

		public AFIdentity AFIdentity
		{
			get
			{
				return AFIdentity.Attribute;
			}
		}

		Guid IdcObjectHeader.UniqueID
		{
			get
			{
				return this.ID;
			}
			set
			{
				this.ID = value;
			}
		}

		string IdcObjectHeader.Name
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}
	}
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcUOMDatabase", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	[DebuggerStepThrough]
	internal class dcUOMDatabase : IExtensibleDataObject, IdcObjectData
	{
		private ExtensionDataObject extensionDataField;

		private dcUOMDatabaseHeader HeaderField;

		private dcUOMClass[] UOMClassesField;

		private dcUOMGroup[] UOMGroupsField;

		private dcUOMBaseClass[] UOMbaseClassesField;

		private dcUOM[] UOMsField;

		private List<UOM> _referenceUOMUpdateList;

		private List<dcUOMBaseClass> _uomBaseClassList;

		private Dictionary<Guid, List<IdcParentIDHeader>> _uomBaseClassDict;

		private List<dcUOMGroup> _uomGroupList;

		private List<dcUOMClass> _uomClassList;

		private List<dcUOM> _uomList;

		private Dictionary<Guid, List<IdcParentIDHeader>> _uomDict;

		private Dictionary<Guid, dcUOMClass> _uomClassDict;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMember]
		internal dcUOMDatabaseHeader Header
		{
			get
			{
				return this.HeaderField;
			}
			set
			{
				this.HeaderField = value;
			}
		}

		[DataMember]
		internal dcUOMClass[] UOMClasses
		{
			get
			{
				return this.UOMClassesField;
			}
			set
			{
				this.UOMClassesField = value;
			}
		}

		[DataMember]
		internal dcUOMGroup[] UOMGroups
		{
			get
			{
				return this.UOMGroupsField;
			}
			set
			{
				this.UOMGroupsField = value;
			}
		}

		[DataMember]
		internal dcUOMBaseClass[] UOMbaseClasses
		{
			get
			{
				return this.UOMbaseClassesField;
			}
			set
			{
				this.UOMbaseClassesField = value;
			}
		}

		[DataMember]
		internal dcUOM[] UOMs
		{
			get
			{
				return this.UOMsField;
			}
			set
			{
				this.UOMsField = value;
			}
		}

		IdcObjectHeader IdcObjectData.Header
		{
			get
			{
				return this.Header;
			}
		}

		internal bool HasReferenceUOMUpdateItems
		{
			get
			{
				return this._referenceUOMUpdateList != null;
			}
		}

		internal List<UOM> ReferenceUOMUpdateList
		{
			get
			{
				if (this._referenceUOMUpdateList == null)
				{
					this._referenceUOMUpdateList = new List<UOM>();
				}
				return this._referenceUOMUpdateList;
			}
		}

		internal List<dcUOMBaseClass> UOMBaseClassList
		{
			get
			{
				if (this._uomBaseClassList == null)
				{
					this._uomBaseClassList = new List<dcUOMBaseClass>();
				}
				return this._uomBaseClassList;
			}
		}

		internal IDictionary<Guid, List<IdcParentIDHeader>> UOMBaseClassDict
		{
			get
			{
				if (this._uomBaseClassDict == null)
				{
					this._uomBaseClassDict = new Dictionary<Guid, List<IdcParentIDHeader>>();
				}
				return this._uomBaseClassDict;
			}
		}

		internal List<dcUOMGroup> UOMGroupList
		{
			get
			{
				if (this._uomGroupList == null)
				{
					this._uomGroupList = new List<dcUOMGroup>();
				}
				return this._uomGroupList;
			}
		}

		internal List<dcUOMClass> UOMClassList
		{
			get
			{
				if (this._uomClassList == null)
				{
					this._uomClassList = new List<dcUOMClass>();
				}
				return this._uomClassList;
			}
		}

		internal List<dcUOM> UOMList
		{
			get
			{
				if (this._uomList == null)
				{
					this._uomList = new List<dcUOM>();
				}
				return this._uomList;
			}
		}

		internal IDictionary<Guid, List<IdcParentIDHeader>> UOMDict
		{
			get
			{
				if (this._uomDict == null)
				{
					this._uomDict = new Dictionary<Guid, List<IdcParentIDHeader>>();
				}
				return this._uomDict;
			}
		}

		internal dcUOMClass FindUOMClass(Guid id)
		{
			dcUOMClass result;
			if (this._uomClassDict == null)
			{
				this._uomClassDict = new Dictionary<Guid, dcUOMClass>();
				if (this.UOMClasses != null)
				{
					dcUOMClass[] uomClasses = this.UOMClasses;
					for (int i = 0; i < uomClasses.Length; i++)
					{
						dcUOMClass uomClass = uomClasses[i];
						this._uomClassDict[uomClass.ID] = uomClass;
					}
				}
			}
			this._uomClassDict.TryGetValue(id, out result);
			return result;
		}
	}
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcUOMDatabaseHeader", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	[DebuggerStepThrough]
	internal class dcUOMDatabaseHeader : IExtensibleDataObject, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader
	{
		private ExtensionDataObject extensionDataField;

		private string AccessControlListField;

		private string CheckOutMachineNameField;

		private DateTime CheckOutTimeField;

		private string CheckOutUserNameField;

		private DateTime CreationDateField;

		private Guid DisplayUOMGroupIDField;

		private Guid IDField;

		private bool IsCheckedOutToMeField;

		private DateTime ModifiedDateField;

		private int RevisionNumberField;

		private int SecurityField;

		private long SecurityDescriptorIDField;

		private int SecurityOwnerField;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMember]
		internal string AccessControlList
		{
			get
			{
				return this.AccessControlListField;
			}
			set
			{
				this.AccessControlListField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string CheckOutMachineName
		{
			get
			{
				return this.CheckOutMachineNameField;
			}
			set
			{
				this.CheckOutMachineNameField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal DateTime CheckOutTime
		{
			get
			{
				return this.CheckOutTimeField;
			}
			set
			{
				this.CheckOutTimeField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string CheckOutUserName
		{
			get
			{
				return this.CheckOutUserNameField;
			}
			set
			{
				this.CheckOutUserNameField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal DateTime CreationDate
		{
			get
			{
				return this.CreationDateField;
			}
			set
			{
				this.CreationDateField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid DisplayUOMGroupID
		{
			get
			{
				return this.DisplayUOMGroupIDField;
			}
			set
			{
				this.DisplayUOMGroupIDField = value;
			}
		}

		[DataMember]
		internal Guid ID
		{
			get
			{
				return this.IDField;
			}
			set
			{
				this.IDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool IsCheckedOutToMe
		{
			get
			{
				return this.IsCheckedOutToMeField;
			}
			set
			{
				this.IsCheckedOutToMeField = value;
			}
		}

		[DataMember]
		internal DateTime ModifiedDate
		{
			get
			{
				return this.ModifiedDateField;
			}
			set
			{
				this.ModifiedDateField = value;
			}
		}

		[DataMember]
		internal int RevisionNumber
		{
			get
			{
				return this.RevisionNumberField;
			}
			set
			{
				this.RevisionNumberField = value;
			}
		}

		[DataMember]
		internal int Security
		{
			get
			{
				return this.SecurityField;
			}
			set
			{
				this.SecurityField = value;
			}
		}

		[DataMember]
		internal long SecurityDescriptorID
		{
			get
			{
				return this.SecurityDescriptorIDField;
			}
			set
			{
				this.SecurityDescriptorIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal int SecurityOwner
		{
			get
			{
				return this.SecurityOwnerField;
			}
			set
			{
				this.SecurityOwnerField = value;
			}
		}

		AFIdentity IdcObjectHeader.AFIdentity
		{
			get
			{
				return AFIdentity.UOMDatabase;
			}
		}

		Guid IdcObjectHeader.UniqueID
		{
			get
			{
				return this.ID;
			}
			set
			{
				this.ID = value;
			}
		}

		string IdcObjectHeader.Name
		{
			get
			{
				return "UOMDatabase";
			}
			set
			{
			}
		}

		bool IdcCheckOutInfoHeader.IsCheckedOutToMe
		{
			get
			{
				return this.IsCheckedOutToMe;
			}
			set
			{
				this.IsCheckedOutToMe = value;
			}
		}

		string IdcCheckOutInfoHeader.CheckOutUserName
		{
			get
			{
				return this.CheckOutUserName;
			}
			set
			{
				this.CheckOutUserName = value;
			}
		}

		string IdcCheckOutInfoHeader.CheckOutMachineName
		{
			get
			{
				return this.CheckOutMachineName;
			}
			set
			{
				this.CheckOutMachineName = value;
			}
		}

		DateTime IdcCheckOutInfoHeader.CheckOutTime
		{
			get
			{
				return this.CheckOutTime;
			}
			set
			{
				this.CheckOutTime = value;
			}
		}

		DateTime IdcCheckOutInfoHeader.ModifyDate
		{
			get
			{
				return this.ModifiedDate;
			}
			set
			{
				this.ModifiedDate = value;
			}
		}

		int IdcCheckOutInfoHeader.RevisionNumber
		{
			get
			{
				return this.RevisionNumber;
			}
			set
			{
				this.RevisionNumber = value;
			}
		}

		DateTime IdcTransactableHeader.CreationDate
		{
			get
			{
				return this.CreationDate;
			}
			set
			{
				this.CreationDate = value;
			}
		}

		bool IdcTransactableHeader.IsSystemDefined
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		dcSecurityRights IdcSecurityHeader.Security
		{
			get
			{
				return (dcSecurityRights)this.Security;
			}
			set
			{
				this.Security = (int)value;
			}
		}

		long IdcSecurityHeader.SecurityDescriptorID
		{
			get
			{
				return this.SecurityDescriptorID;
			}
			set
			{
				this.SecurityDescriptorID = value;
			}
		}

		string IdcSecurityHeader.AccessControlList
		{
			get
			{
				return this.AccessControlList;
			}
			set
			{
				this.AccessControlList = value;
			}
		}

		int IdcSecurityHeader.SecurityOwnerId
		{
			get
			{
				return this.SecurityOwner;
			}
			set
			{
				this.SecurityOwner = value;
			}
		}
	}
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcCollective", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	[DebuggerStepThrough]
	internal class dcCollective : IExtensibleDataObject, IdcObjectData
	{
		private ExtensionDataObject extensionDataField;

		private dcCollectiveHeader HeaderField;

		private dcCollectiveMember[] MembersField;

		private List<dcCollectiveMember> _memberList;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMember]
		internal dcCollectiveHeader Header
		{
			get
			{
				return this.HeaderField;
			}
			set
			{
				this.HeaderField = value;
			}
		}

		[DataMember]
		internal dcCollectiveMember[] Members
		{
			get
			{
				return this.MembersField;
			}
			set
			{
				this.MembersField = value;
			}
		}

		IdcObjectHeader IdcObjectData.Header
		{
			get
			{
				return this.Header;
			}
		}

		internal List<dcCollectiveMember> MemberList
		{
			get
			{
				if (this._memberList == null)
				{
					this._memberList = new List<dcCollectiveMember>();
				}
				return this._memberList;
			}
		}
	}
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcCollectiveStatus", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	[DebuggerStepThrough]
	internal class dcCollectiveStatus : IExtensibleDataObject
	{
		private ExtensionDataObject extensionDataField;

		private dcCollectiveStatusDetail PrimaryField;

		private dcCollectiveStatusDetail[] SecondaryField;

		private dcCollectiveStatusDetail SnapshotField;

		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMember]
		internal dcCollectiveStatusDetail Primary
		{
			get
			{
				return this.PrimaryField;
			}
			set
			{
				this.PrimaryField = value;
			}
		}

		[DataMember]
		internal dcCollectiveStatusDetail[] Secondary
		{
			get
			{
				return this.SecondaryField;
			}
			set
			{
				this.SecondaryField = value;
			}
		}

		[DataMember]
		internal dcCollectiveStatusDetail Snapshot
		{
			get
			{
				return this.SnapshotField;
			}
			set
			{
				this.SnapshotField = value;
			}
		}
	}
}
