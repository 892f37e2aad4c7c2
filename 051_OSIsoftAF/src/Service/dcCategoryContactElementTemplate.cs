namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCategory", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCategory : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcCategoryHeader, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string AccessControlListField;
        private string CheckOutMachineNameField;
        private System.DateTime CheckOutTimeField;
        private string CheckOutUserNameField;
        private System.DateTime CreationDateField;
        private System.Guid DatabaseIDField;
        private string DescriptionField;
        private System.Guid IDField;
        private bool IsCheckedOutToMeField;
        private bool IsSystemDefinedField;
        private System.DateTime ModifiedDateField;
        private string NameField;
        private int RevisionNumberField;
        private int SecurityField;
        private long SecurityDescriptorIDField;
        private int SecurityOwnerField;
        private byte TypeOfCategoryField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutMachineName {
            get {
                return this.CheckOutMachineNameField;
            }
            set {
                this.CheckOutMachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CheckOutTime {
            get {
                return this.CheckOutTimeField;
            }
            set {
                this.CheckOutTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutUserName {
            get {
                return this.CheckOutUserNameField;
            }
            set {
                this.CheckOutUserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid DatabaseID {
            get {
                return this.DatabaseIDField;
            }
            set {
                this.DatabaseIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMeField;
            }
            set {
                this.IsCheckedOutToMeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsSystemDefined {
            get {
                return this.IsSystemDefinedField;
            }
            set {
                this.IsSystemDefinedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                this.ModifiedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int RevisionNumber {
            get {
                return this.RevisionNumberField;
            }
            set {
                this.RevisionNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Security {
            get {
                return this.SecurityField;
            }
            set {
                this.SecurityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long SecurityDescriptorID {
            get {
                return this.SecurityDescriptorIDField;
            }
            set {
                this.SecurityDescriptorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int SecurityOwner {
            get {
                return this.SecurityOwnerField;
            }
            set {
                this.SecurityOwnerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte TypeOfCategory {
            get {
                return this.TypeOfCategoryField;
            }
            set {
                this.TypeOfCategoryField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header {
                  get {
                      return this;
                  }
              }
              
              AFIdentity IdcObjectHeader.AFIdentity
              {
                  get { return AFIdentity.CategoryElement; }
              }
              
              System.Guid IdcObjectHeader.UniqueID
              {
                  get { return this.ID; }
                  set { this.ID = value; }
              }
              
              string IdcObjectHeader.Name
              {
                  get { return this.Name; }
                  set { this.Name = value; }
              }

        string IdcCategoryHeader.Description {
                    get { return this.Description; }
                    set { this.Description = value; }
                }

        System.Guid IdcCategoryHeader.DatabaseID {
                    get { return this.DatabaseID; }
                    set { this.DatabaseID = value; }
                }

        dcCategoryType IdcCategoryHeader.TypeOfCategory {
                    get { return this.CategoryType; }
                    set { this.CategoryType = value; }
                }

        internal dcCategoryType CategoryType {
                    get { return (dcCategoryType)TypeOfCategory; }
                    set { TypeOfCategory = (byte)value; }
                }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
                    get { return this.IsCheckedOutToMe; }
                    set { this.IsCheckedOutToMe = value; }
                }

        string IdcCheckOutInfoHeader.CheckOutUserName {
                    get { return this.CheckOutUserName; }
                    set { this.CheckOutUserName = value; }
                }

        string IdcCheckOutInfoHeader.CheckOutMachineName {
                    get { return this.CheckOutMachineName; }
                    set { this.CheckOutMachineName = value; }
                }

        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
                    get { return this.CheckOutTime; }
                    set { this.CheckOutTime = value; }
                }

        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
                    get { return this.ModifiedDate; }
                    set { this.ModifiedDate = value; }
                }

        int IdcCheckOutInfoHeader.RevisionNumber {
                    get { return this.RevisionNumber; }
                    set { this.RevisionNumber = value; }
                }

        System.DateTime IdcTransactableHeader.CreationDate {
                    get { return this.CreationDate; }
                    set { this.CreationDate = value; }
                }

        bool IdcTransactableHeader.IsSystemDefined {
                    get { return this.IsSystemDefined; }
                    set { this.IsSystemDefined = value; }
                }

        dcSecurityRights IdcSecurityHeader.Security {
                    get { return (dcSecurityRights)this.Security; }
                    set { this.Security = (int)value; }
                }

        long IdcSecurityHeader.SecurityDescriptorID {
                    get { return this.SecurityDescriptorID; }
                    set { this.SecurityDescriptorID = value; }
                }

        string IdcSecurityHeader.AccessControlList {
                    get { return this.AccessControlList; }
                    set { this.AccessControlList = value; }
                }

        int IdcSecurityHeader.SecurityOwnerId {
                    get { return this.SecurityOwner; }
                    set { this.SecurityOwner = value; }
                }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcContact", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcContact : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string AccessControlListField;
        private string BusinessPhoneField;
        private string CanonicalNameField;
        private string CheckOutMachineNameField;
        private System.DateTime CheckOutTimeField;
        private string CheckOutUserNameField;
        private byte ContactTypeField;
        private System.DateTime CreationDateField;
        private string DepartmentField;
        private string DescriptionField;
        private string EMailField;
        private string FaxNumberField;
        private bool FromADField;
        private string HomePhoneField;
        private System.Guid IDField;
        private string IMAddressField;
        private string IPPhoneField;
        private bool IsCheckedOutToMeField;
        private bool IsSystemDefinedField;
        private string ManagerField;
        private string MobilePhoneField;
        private System.DateTime ModifiedDateField;
        private string NameField;
        private string PagerNumberField;
        private string PostalAddressField;
        private string PreferredLanguageField;
        private int RevisionNumberField;
        private int SecurityField;
        private long SecurityDescriptorIDField;
        private int SecurityOwnerField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string BusinessPhone {
            get {
                return this.BusinessPhoneField;
            }
            set {
                this.BusinessPhoneField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CanonicalName {
            get {
                return this.CanonicalNameField;
            }
            set {
                this.CanonicalNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutMachineName {
            get {
                return this.CheckOutMachineNameField;
            }
            set {
                this.CheckOutMachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CheckOutTime {
            get {
                return this.CheckOutTimeField;
            }
            set {
                this.CheckOutTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutUserName {
            get {
                return this.CheckOutUserNameField;
            }
            set {
                this.CheckOutUserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ContactType {
            get {
                return this.ContactTypeField;
            }
            set {
                this.ContactTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Department {
            get {
                return this.DepartmentField;
            }
            set {
                this.DepartmentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string EMail {
            get {
                return this.EMailField;
            }
            set {
                this.EMailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string FaxNumber {
            get {
                return this.FaxNumberField;
            }
            set {
                this.FaxNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool FromAD {
            get {
                return this.FromADField;
            }
            set {
                this.FromADField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string HomePhone {
            get {
                return this.HomePhoneField;
            }
            set {
                this.HomePhoneField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string IMAddress {
            get {
                return this.IMAddressField;
            }
            set {
                this.IMAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string IPPhone {
            get {
                return this.IPPhoneField;
            }
            set {
                this.IPPhoneField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMeField;
            }
            set {
                this.IsCheckedOutToMeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsSystemDefined {
            get {
                return this.IsSystemDefinedField;
            }
            set {
                this.IsSystemDefinedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Manager {
            get {
                return this.ManagerField;
            }
            set {
                this.ManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string MobilePhone {
            get {
                return this.MobilePhoneField;
            }
            set {
                this.MobilePhoneField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                this.ModifiedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string PagerNumber {
            get {
                return this.PagerNumberField;
            }
            set {
                this.PagerNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string PostalAddress {
            get {
                return this.PostalAddressField;
            }
            set {
                this.PostalAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string PreferredLanguage {
            get {
                return this.PreferredLanguageField;
            }
            set {
                this.PreferredLanguageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int RevisionNumber {
            get {
                return this.RevisionNumberField;
            }
            set {
                this.RevisionNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Security {
            get {
                return this.SecurityField;
            }
            set {
                this.SecurityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long SecurityDescriptorID {
            get {
                return this.SecurityDescriptorIDField;
            }
            set {
                this.SecurityDescriptorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int SecurityOwner {
            get {
                return this.SecurityOwnerField;
            }
            set {
                this.SecurityOwnerField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header {
                  get {
                      return this;
                  }
              }
              
              AFIdentity IdcObjectHeader.AFIdentity
              {
                  get { return AFIdentity.Contact; }
              }
              
              System.Guid IdcObjectHeader.UniqueID
              {
                  get { return this.ID; }
                  set { this.ID = value; }
              }
              
              string IdcObjectHeader.Name
              {
                  get { return this.Name; }
                  set { this.Name = value; }
              }

        internal AFContactType AFContactType {
                  [System.Diagnostics.DebuggerStepThroughAttribute()]
                  get { return (AFContactType)this.ContactType; }
                  [System.Diagnostics.DebuggerStepThroughAttribute()]
                  set { this.ContactType = (byte)value; }
              }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
                    get { return this.IsCheckedOutToMe; }
                    set { this.IsCheckedOutToMe = value; }
                }

        string IdcCheckOutInfoHeader.CheckOutUserName {
                    get { return this.CheckOutUserName; }
                    set { this.CheckOutUserName = value; }
                }

        string IdcCheckOutInfoHeader.CheckOutMachineName {
                    get { return this.CheckOutMachineName; }
                    set { this.CheckOutMachineName = value; }
                }

        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
                    get { return this.CheckOutTime; }
                    set { this.CheckOutTime = value; }
                }

        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
                    get { return this.ModifiedDate; }
                    set { this.ModifiedDate = value; }
                }

        int IdcCheckOutInfoHeader.RevisionNumber {
                    get { return this.RevisionNumber; }
                    set { this.RevisionNumber = value; }
                }

        System.DateTime IdcTransactableHeader.CreationDate {
                    get { return this.CreationDate; }
                    set { this.CreationDate = value; }
                }

        bool IdcTransactableHeader.IsSystemDefined {
                    get { return this.IsSystemDefined; }
                    set { this.IsSystemDefined = value; }
                }

        dcSecurityRights IdcSecurityHeader.Security {
                    get { return (dcSecurityRights)this.Security; }
                    set { this.Security = (int)value; }
                }

        long IdcSecurityHeader.SecurityDescriptorID {
                    get { return this.SecurityDescriptorID; }
                    set { this.SecurityDescriptorID = value; }
                }

        string IdcSecurityHeader.AccessControlList {
                    get { return this.AccessControlList; }
                    set { this.AccessControlList = value; }
                }

        int IdcSecurityHeader.SecurityOwnerId {
                    get { return this.SecurityOwner; }
                    set { this.SecurityOwner = value; }
                }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementTemplate", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElementTemplate : object, System.Runtime.Serialization.IExtensibleDataObject, IdcNotificationObjectData, IdcObjectData, IdcAFFileData, IdcExtendedProperties {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private dcAttributeTemplate[] AttributeTemplatesField;
        private dcCategoryReference[] CategoriesElementTemplateField;
        private dcExtendedProperty[] ExtendedPropertiesField;
        private dcFile[] FilesField;
        private dcElementTemplateHeader HeaderField;
        private dcNotificationContact[] NotificationContactsField;
        private dcNotificationContent[] NotificationContentsField;
        private dcPort[] PortsField;

        private System.Collections.Generic.Dictionary<System.Guid, dcNotificationContact> _notificationContactLookupDict;
        private System.Collections.Generic.Dictionary<System.Guid, dcFile> _fileDict;
        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;
        private System.Collections.Generic.List<dcCategoryReference> _categoriesElemenTemplatetList;
        private System.Collections.Generic.List<AFCategory> _categoriesStringList;
        private System.Collections.Generic.List<dcAttributeTemplate> _attributeTemplateList;
        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _attributeTemplateDict;
        private System.Collections.Generic.List<dcPort> _portList;
        private System.Collections.Generic.List<dcNotificationContact> _notificationContactList;
        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _notificationContactDict;
        private System.Collections.Generic.List<dcNotificationContent> _notificationContentList;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttributeTemplate[] AttributeTemplates {
            get {
                return this.AttributeTemplatesField;
            }
            set {
                this.AttributeTemplatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcCategoryReference[] CategoriesElementTemplate {
            get {
                return this.CategoriesElementTemplateField;
            }
            set {
                this.CategoriesElementTemplateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcElementTemplateHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcNotificationContact[] NotificationContacts {
            get {
                return this.NotificationContactsField;
            }
            set {
                this.NotificationContactsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcNotificationContent[] NotificationContents {
            get {
                return this.NotificationContentsField;
            }
            set {
                this.NotificationContentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcPort[] Ports {
            get {
                return this.PortsField;
            }
            set {
                this.PortsField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header {
            get {
                return this.Header;
            }
        }

        dcNotificationContact[] IdcNotificationObjectData.NotificationContacts {
            get {
                return this.NotificationContacts;
            }
        }

        System.Collections.Generic.List<dcNotificationContact> IdcNotificationObjectData.NotificationContactList {
            get { return this.NotificationContactList; }
        }
                    
        System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> IdcNotificationObjectData.NotificationContactDict {
            get { return this.NotificationContactDict; }
        }

        dcNotificationContact IdcNotificationObjectData.FindNotificationContact(System.Guid id)
                    {
                        dcNotificationContact notificationContact;
                        if (this._notificationContactLookupDict == null)
                        {
                            this._notificationContactLookupDict = new System.Collections.Generic.Dictionary<System.Guid, dcNotificationContact>();
                            if (NotificationContacts != null)
                            {
                                foreach (dcNotificationContact notificationContactItem in NotificationContacts)
                                {
                                    this._notificationContactLookupDict[notificationContactItem.ID] = notificationContactItem;
                                }
                            }
                        }

                        this._notificationContactLookupDict.TryGetValue(id, out notificationContact);
                        return notificationContact;
                    }

        dcNotificationContent[] IdcNotificationObjectData.NotificationContents {
                    get { return this.NotificationContents; }
                }

        System.Collections.Generic.List<dcNotificationContent> IdcNotificationObjectData.NotificationContentList {
                    get { return this.NotificationContentList; }
                }

        dcFile[] IdcAFFileData.Files
                  {
                    get { return this.Files; }
                    set { this.Files = value; }
                  }
                
        dcFile IdcAFFileData.FindFile(System.Guid id)
                  {
                      return dcAFFileData.FindFile(id, ref this._fileDict, this.Files);
                  }

        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
                    get { return this.ExtendedProperties; }
                    set { this.ExtendedProperties = value; }
                }

        bool IdcExtendedProperties.HasExtendedProperties {
                    get { return this._extendedPropertyList != null; }
                }

        internal System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList {
                    get {
                        if ((this._extendedPropertyList == null)) {
                            this._extendedPropertyList = new System.Collections.Generic.List<dcExtendedProperty>();
                        }
                        return this._extendedPropertyList;
                    }
                }

        System.Collections.Generic.List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
                    [System.Diagnostics.DebuggerStepThroughAttribute()]
                                        get { return this.ExtendedPropertyList; }
                }

        internal System.Collections.Generic.List<dcCategoryReference> CategoriesElemenTemplatetList {
            get {
                if ((this._categoriesElemenTemplatetList == null)) {
                    this._categoriesElemenTemplatetList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesElemenTemplatetList;
            }
        }

        internal System.Collections.Generic.List<AFCategory> CategoriesStringList {
            get {
                if ((this._categoriesStringList == null)) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }

        internal System.Collections.Generic.List<dcAttributeTemplate> AttributeTemplateList {
                    get {
                        if ((this._attributeTemplateList == null)) {
                            this._attributeTemplateList = new System.Collections.Generic.List<dcAttributeTemplate>();
                        }
                        return this._attributeTemplateList;
                    }
                }

        internal System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> AttributeTemplateDict {
                    get {
                        if ((this._attributeTemplateDict == null)) {
                            this._attributeTemplateDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                        }
                        return this._attributeTemplateDict;
                    }
                }

        internal System.Collections.Generic.List<dcPort> PortList {
            get {
                if ((this._portList == null)) {
                    this._portList = new System.Collections.Generic.List<dcPort>();
                }
                return this._portList;
            }
        }

        internal System.Collections.Generic.List<dcNotificationContact> NotificationContactList {
                    get {
                        if ((this._notificationContactList == null)) {
                            this._notificationContactList = new System.Collections.Generic.List<dcNotificationContact>();
                        }
                        return this._notificationContactList;
                    }
                }

        internal System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> NotificationContactDict
                {
                    get
                    {
                        if (this._notificationContactDict == null)
                        {
                            this._notificationContactDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                        }
                        return this._notificationContactDict;
                    }
                }

        internal System.Collections.Generic.List<dcNotificationContent> NotificationContentList {
                    get {
                        if ((this._notificationContentList == null)) {
                            this._notificationContentList = new System.Collections.Generic.List<dcNotificationContent>();
                        }
                        return this._notificationContentList;
                    }
                }
    }
}
