#pragma warning disable 1591

namespace OSIsoft.AF.Service {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationContactTemplateHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcNotificationContactTemplateHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private bool AvailableField;
        
        private string CategoryStringField;
        
        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private string ConfigStringField;
        
        private System.Guid ContactIDField;
        
        private System.DateTime CreationDateField;
        
        private System.Guid DeliveryChannelIDField;
        
        private string DescriptionField;
        
        private long EscalationTimeoutField;
        
        private long ExpirationPeriodField;
        
        private bool HasChildContactsField;
        
        private System.Guid IDField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsInternalField;
        
        private bool IsSystemDefinedField;
        
        private int MaximumRetriesField;
        
        private int MinAcknowledgementsField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;
        
        private bool NotifyWhenInstanceEndedField;
        
        private long RetryIntervalField;
        
        private int RevisionNumberField;
        
        private int SecurityField;
        
        private long SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private byte TypeOfContactField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool Available {
            get {
                return this.AvailableField;
            }
            set {
                this.AvailableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CategoryString {
            get {
                return this.CategoryStringField;
            }
            set {
                this.CategoryStringField = value;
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
        internal string ConfigString {
            get {
                return this.ConfigStringField;
            }
            set {
                this.ConfigStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ContactID {
            get {
                return this.ContactIDField;
            }
            set {
                this.ContactIDField = value;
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
        internal System.Guid DeliveryChannelID {
            get {
                return this.DeliveryChannelIDField;
            }
            set {
                this.DeliveryChannelIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long EscalationTimeout {
            get {
                return this.EscalationTimeoutField;
            }
            set {
                this.EscalationTimeoutField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long ExpirationPeriod {
            get {
                return this.ExpirationPeriodField;
            }
            set {
                this.ExpirationPeriodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool HasChildContacts {
            get {
                return this.HasChildContactsField;
            }
            set {
                this.HasChildContactsField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsInternal {
            get {
                return this.IsInternalField;
            }
            set {
                this.IsInternalField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int MaximumRetries {
            get {
                return this.MaximumRetriesField;
            }
            set {
                this.MaximumRetriesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int MinAcknowledgements {
            get {
                return this.MinAcknowledgementsField;
            }
            set {
                this.MinAcknowledgementsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        internal bool NotifyWhenInstanceEnded {
            get {
                return this.NotifyWhenInstanceEndedField;
            }
            set {
                this.NotifyWhenInstanceEndedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long RetryInterval {
            get {
                return this.RetryIntervalField;
            }
            set {
                this.RetryIntervalField = value;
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
        internal byte TypeOfContact {
            get {
                return this.TypeOfContactField;
            }
            set {
                this.TypeOfContactField = value;
            }
        }
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.NotificationContactTemplate;
            }
        }

        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        string IdcObjectHeader.Name {
            get {
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        /// <remarks>
        /// Some Header classes need to do additional conversions or validations during type conversion. To
        /// avoid having to do this when assigning this as primitive type (e.g. byte) this property is defined
        /// This will automatically do the required conversions.
        /// </remarks>
        internal OSIsoft.AF.Notification.AFNotificationContactType NotificationContactType {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            get {
                return (OSIsoft.AF.Notification.AFNotificationContactType)this.TypeOfContact;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            set {
                this.TypeOfContact = (byte)value;
            }
        }
        
        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMe;
            }
            set {
                this.IsCheckedOutToMe = value;
            }
        }
        
        string IdcCheckOutInfoHeader.CheckOutUserName {
            get {
                return this.CheckOutUserName;
            }
            set {
                this.CheckOutUserName = value;
            }
        }
        
        string IdcCheckOutInfoHeader.CheckOutMachineName {
            get {
                return this.CheckOutMachineName;
            }
            set {
                this.CheckOutMachineName = value;
            }
        }
        
        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return this.CheckOutTime;
            }
            set {
                this.CheckOutTime = value;
            }
        }
        
        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
            get {
                return this.ModifiedDate;
            }
            set {
                this.ModifiedDate = value;
            }
        }
        
        int IdcCheckOutInfoHeader.RevisionNumber {
            get {
                return this.RevisionNumber;
            }
            set {
                this.RevisionNumber = value;
            }
        }
        
        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        System.DateTime IdcTransactableHeader.CreationDate {
            get {
                return this.CreationDate;
            }
            set {
                this.CreationDate = value;
            }
        }
        
        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        bool IdcTransactableHeader.IsSystemDefined {
            get {
                return this.IsSystemDefined;
            }
            set {
                this.IsSystemDefined = value;
            }
        }
        
        dcSecurityRights IdcSecurityHeader.Security {
            get {
                return (dcSecurityRights)this.Security;
            }
            set {
                this.Security = (int)value;
            }
        }
        
        long IdcSecurityHeader.SecurityDescriptorID {
            get {
                return this.SecurityDescriptorID;
            }
            set {
                this.SecurityDescriptorID = value;
            }
        }
        
        string IdcSecurityHeader.AccessControlList {
            get {
                return this.AccessControlList;
            }
            set {
                this.AccessControlList = value;
            }
        }
        
        int IdcSecurityHeader.SecurityOwnerId {
            get {
                return this.SecurityOwner;
            }
            set {
                this.SecurityOwner = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationContactTemplateRef", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcNotificationContactTemplateRef : object, System.Runtime.Serialization.IExtensibleDataObject, IdcOrderHeader, IdcObjectHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IDField;
        
        private int OrderField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Order {
            get {
                return this.OrderField;
            }
            set {
                this.OrderField = value;
            }
        }
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.NotificationContactTemplate;
            }
        }

        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string IdcObjectHeader.Name {
            get {
                return string.Empty;
            }
            set {
            }
        }
        
        int IdcOrderHeader.Order {
            get {
                return this.Order;
            }
            set {
                this.Order = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCount", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcCount : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CountField;
        
        private System.Guid IDField;
        
        private byte StatusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int Count {
            get {
                return this.CountField;
            }
            set {
                this.CountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcReferenceType", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcReferenceType : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcGenericReference[] CategoriesReferenceTypeField;
        
        private dcReferenceTypeHeader HeaderField;
        
        private System.Collections.Generic.List<dcGenericReference> _categoriesReferenceTypeList = null;
        private System.Collections.Generic.List<AFCategory> _categoriesStringList = null;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcGenericReference[] CategoriesReferenceType {
            get {
                return this.CategoriesReferenceTypeField;
            }
            set {
                this.CategoriesReferenceTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcReferenceTypeHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header {
            get {
                return this.Header;
            }
        }

        internal System.Collections.Generic.List<dcGenericReference> CategoriesReferenceTypeList {
            get {
                if (_categoriesReferenceTypeList == null) {
                    _categoriesReferenceTypeList = new System.Collections.Generic.List<dcGenericReference>();
                }
                return _categoriesReferenceTypeList;                    
            }                
        }
        
        internal System.Collections.Generic.List<AFCategory> CategoriesStringList {
            get {
                if (_categoriesStringList == null) {
                    _categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return _categoriesStringList;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcReferenceTypeHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcReferenceTypeHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private System.Guid AllowedChildElementTemplateIDField;
        
        private System.Guid AllowedParentElementTemplateIDField;
        
        private string CategoriesStringField;
        
        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private string ChildNameField;
        
        private System.DateTime CreationDateField;
        
        private System.Guid DatabaseIDField;
        
        private System.Guid IDField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsSystemDefinedField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;
        
        private string ParentNameField;
        
        private int RevisionNumberField;
        
        private int SecurityField;
        
        private long SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private byte StrengthField;
        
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
        internal System.Guid AllowedChildElementTemplateID {
            get {
                return this.AllowedChildElementTemplateIDField;
            }
            set {
                this.AllowedChildElementTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid AllowedParentElementTemplateID {
            get {
                return this.AllowedParentElementTemplateIDField;
            }
            set {
                this.AllowedParentElementTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CategoriesString {
            get {
                return this.CategoriesStringField;
            }
            set {
                this.CategoriesStringField = value;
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
        internal string ChildName {
            get {
                return this.ChildNameField;
            }
            set {
                this.ChildNameField = value;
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
        internal string ParentName {
            get {
                return this.ParentNameField;
            }
            set {
                this.ParentNameField = value;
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
        internal byte Strength {
            get {
                return this.StrengthField;
            }
            set {
                this.StrengthField = value;
            }
        }
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.ReferenceType;
            }
        }

        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string IdcObjectHeader.Name {
            get {
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }
        
        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMe;
            }
            set {
                this.IsCheckedOutToMe = value;
            }
        }
        
        string IdcCheckOutInfoHeader.CheckOutUserName {
            get {
                return this.CheckOutUserName;
            }
            set {
                this.CheckOutUserName = value;
            }
        }
        
        string IdcCheckOutInfoHeader.CheckOutMachineName {
            get {
                return this.CheckOutMachineName;
            }
            set {
                this.CheckOutMachineName = value;
            }
        }
        
        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return this.CheckOutTime;
            }
            set {
                this.CheckOutTime = value;
            }
        }
        
        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
            get {
                return this.ModifiedDate;
            }
            set {
                this.ModifiedDate = value;
            }
        }
        
        int IdcCheckOutInfoHeader.RevisionNumber {
            get {
                return this.RevisionNumber;
            }
            set {
                this.RevisionNumber = value;
            }
        }
        
        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        System.DateTime IdcTransactableHeader.CreationDate {
            get {
                return this.CreationDate;
            }
            set {
                this.CreationDate = value;
            }
        }
        
        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        bool IdcTransactableHeader.IsSystemDefined {
            get {
                return this.IsSystemDefined;
            }
            set {
                this.IsSystemDefined = value;
            }
        }
        
        dcSecurityRights IdcSecurityHeader.Security {
            get {
                return (dcSecurityRights)this.Security;
            }
            set {
                this.Security = (int)value;
            }
        }
        
        long IdcSecurityHeader.SecurityDescriptorID {
            get {
                return this.SecurityDescriptorID;
            }
            set {
                this.SecurityDescriptorID = value;
            }
        }
        
        string IdcSecurityHeader.AccessControlList {
            get {
                return this.AccessControlList;
            }
            set {
                this.AccessControlList = value;
            }
        }
        
        int IdcSecurityHeader.SecurityOwnerId {
            get {
                return this.SecurityOwner;
            }
            set {
                this.SecurityOwner = value;
            }
        }

        public OSIsoft.AF.Asset.AFReferenceStrength ReferenceStrength {
            get {
                return (OSIsoft.AF.Asset.AFReferenceStrength)this.Strength;
            }
            set {
                this.Strength = (byte)value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcGenericReference", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcGenericReference : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IDField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Unknown;
            }
        }

        /// <remarks>
        /// Use intermediate property to allow conversion
        /// </remarks>
        System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string IdcObjectHeader.Name {
            get {
                return string.Empty;
            }
            set {
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcSearchOptions", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    class dcSearchOptions : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private long CacheIntervalField;
        
        private long CacheTimeoutField;
        
        private int NumRequestedField;
        
        private System.DateTime QueryDateField;
        
        private int SearchKeyField;
        
        private int StartIndexField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long CacheInterval {
            get {
                return this.CacheIntervalField;
            }
            set {
                this.CacheIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long CacheTimeout {
            get {
                return this.CacheTimeoutField;
            }
            set {
                this.CacheTimeoutField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int NumRequested {
            get {
                return this.NumRequestedField;
            }
            set {
                this.NumRequestedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime QueryDate {
            get {
                return this.QueryDateField;
            }
            set {
                this.QueryDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int SearchKey {
            get {
                return this.SearchKeyField;
            }
            set {
                this.SearchKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int StartIndex {
            get {
                return this.StartIndexField;
            }
            set {
                this.StartIndexField = value;
            }
        }

        internal dcSearchOptions(int searchKey)
            : this(searchKey, System.TimeSpan.Zero, System.TimeSpan.Zero, System.DateTime.MinValue) {
        }

        internal dcSearchOptions(int searchKey, System.TimeSpan cachInterval, System.TimeSpan cacheTimeout, System.DateTime queryDate)
            : this(searchKey, cachInterval, cacheTimeout, 0, 0, queryDate) {
        }

        internal dcSearchOptions(int searchKey, System.TimeSpan cachInterval, System.TimeSpan cacheTimeout, int startIndex, int maxCount, System.DateTime queryDate) {
            this.SearchKey = searchKey;
            this.CacheInterval = cachInterval.Ticks;
            this.CacheTimeout = cacheTimeout.Ticks;
            this.StartIndex = startIndex;
            this.NumRequested = maxCount;
            this.QueryDate = queryDate;
        }

        public override string ToString() {
            return AFSupport.FormatString(
                "SearchKey={0}, CachInterval={1}, CacheTimeout={2}, StartIndex={3}, NumRequested={4}, QueryDate={5}",
                this.SearchKey,
                new System.TimeSpan(this.CacheInterval),
                new System.TimeSpan(this.CacheTimeout),
                this.StartIndex,
                this.NumRequested,
                OSIsoft.AF.Diagnostics.AFETWTrace.FormatArg(this.QueryDate));
        }
    }
}

#pragma warning restore 1591
