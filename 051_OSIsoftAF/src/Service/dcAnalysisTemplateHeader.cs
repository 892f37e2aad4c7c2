namespace OSIsoft.AF.Service
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System;
	[DebuggerStepThrough()]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "dcAnalysisTemplateHeader", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	internal class dcAnalysisTemplateHeader : object, IExtensibleDataObject, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader
	{
		#pragma warning disable 162		// disable unreachable code warning and potential "expression always evaluates to true" warning
		#pragma warning disable 1718	// disable comparison made to same variable warning
		#pragma warning disable 0219

		private ExtensionDataObject extensionDataField;

		private string AccessControlListField;

		private string AnalysisRuleConfigStringField;

		private Guid AnalysisRulePlugInIDField;

		private string AnalysisRuleVariableMappingField;

		private Guid CaseTemplateIDField;

		private string CategoriesStringField;

		private string CheckOutMachineNameField;

		private DateTime CheckOutTimeField;

		private string CheckOutUserNameField;

		private bool CreateEnabledField;

		private DateTime CreationDateField;

		private Guid DatabaseIDField;

		private string DescriptionField;

		private short GroupIDField;

		private bool HasChildAnalysisRulesField;

		private Guid IDField;

		private bool IsCheckedOutToMeField;

		private bool IsSystemDefinedField;

		private DateTime ModifiedDateField;

		private string NameField;

		private Guid NotificationTemplateIDField;

		private string OutputTimeField;

		private int RevisionNumberField;

		private int SecurityField;

		private long SecurityDescriptorIDField;

		private int SecurityOwnerField;

		private Guid TargetIDField;

		private byte[] TimeRuleAdditionalInfoField;

		private string TimeRuleConfigStringField;

		private bool TimeRuleMergeDuplicateItemsField;

		private Guid TimeRulePlugInIDField;
		#pragma warning restore 162
		#pragma warning restore 1718
		#pragma warning restore 0219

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

		[DataMember(EmitDefaultValue = false)]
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
		internal string AnalysisRuleConfigString
		{
			get
			{
				return this.AnalysisRuleConfigStringField;
			}
			set
			{
				this.AnalysisRuleConfigStringField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid AnalysisRulePlugInID
		{
			get
			{
				return this.AnalysisRulePlugInIDField;
			}
			set
			{
				this.AnalysisRulePlugInIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string AnalysisRuleVariableMapping
		{
			get
			{
				return this.AnalysisRuleVariableMappingField;
			}
			set
			{
				this.AnalysisRuleVariableMappingField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid CaseTemplateID
		{
			get
			{
				return this.CaseTemplateIDField;
			}
			set
			{
				this.CaseTemplateIDField = value;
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

		[DataMember()]
		internal bool CreateEnabled
		{
			get
			{
				return this.CreateEnabledField;
			}
			set
			{
				this.CreateEnabledField = value;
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

		[DataMember()]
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
		internal short GroupID
		{
			get
			{
				return this.GroupIDField;
			}
			set
			{
				this.GroupIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool HasChildAnalysisRules
		{
			get
			{
				return this.HasChildAnalysisRulesField;
			}
			set
			{
				this.HasChildAnalysisRulesField = value;
			}
		}

		[DataMember()]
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

		[DataMember()]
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
		internal Guid NotificationTemplateID
		{
			get
			{
				return this.NotificationTemplateIDField;
			}
			set
			{
				this.NotificationTemplateIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string OutputTime
		{
			get
			{
				return this.OutputTimeField;
			}
			set
			{
				this.OutputTimeField = value;
			}
		}

		[DataMember()]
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

		[DataMember()]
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

		[DataMember()]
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
		internal Guid TargetID
		{
			get
			{
				return this.TargetIDField;
			}
			set
			{
				this.TargetIDField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal byte[] TimeRuleAdditionalInfo
		{
			get
			{
				return this.TimeRuleAdditionalInfoField;
			}
			set
			{
				this.TimeRuleAdditionalInfoField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal string TimeRuleConfigString
		{
			get
			{
				return this.TimeRuleConfigStringField;
			}
			set
			{
				this.TimeRuleConfigStringField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal bool TimeRuleMergeDuplicateItems
		{
			get
			{
				return this.TimeRuleMergeDuplicateItemsField;
			}
			set
			{
				this.TimeRuleMergeDuplicateItemsField = value;
			}
		}

		[DataMember(EmitDefaultValue = false)]
		internal Guid TimeRulePlugInID
		{
			get
			{
				return this.TimeRulePlugInIDField;
			}
			set
			{
				this.TimeRulePlugInIDField = value;
			}
		}

		AFIdentity IdcObjectHeader.AFIdentity
		{
			get
			{
				return AFIdentity.AnalysisTemplate;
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
	}
}
