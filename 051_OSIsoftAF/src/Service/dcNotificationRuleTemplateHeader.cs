namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;

    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationRuleTemplateHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationRuleTemplateHeader : IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader, System.Runtime.Serialization.IExtensibleDataObject {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private string CategoriesStringField;
        
        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private System.Guid ContentExampleIDField;
        
        private byte ContentExampleTypeField;
        
        private bool CreateEnabledField;
        
        private System.DateTime CreationDateField;
        
        private string CriteriaField;
        
        private System.Guid DatabaseIDField;
        
        private string DescriptionField;
        
        private System.Guid IDField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsSystemDefinedField;
        
        private System.DateTime ModifiedDateField;
        
        private short MultiTriggerEventOptionField;
        
        private string NameField;
        
        private long NonrepetitionIntervalField;
        
        private long ResendIntervalField;
        
        private int RevisionNumberField;
        
        private int SecurityField;
        
        private long SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private System.Guid TargetIDField;
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.NotificationRuleTemplate;
            }
        }
        
        public System.Guid UniqueID {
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
        
        DateTime IdcCheckOutInfoHeader.ModifyDate {
            get {
                return this.ModifiedDate;
            }
            set {
                this.ModifiedDate = value;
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
        
        DateTime IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return this.CheckOutTime;
            }
            set {
                this.CheckOutTime = value;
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
        
        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMe;
            }
            set {
                this.IsCheckedOutToMe = value;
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
        
        DateTime IdcTransactableHeader.CreationDate {
            get {
                return this.CreationDate;
            }
            set {
                this.CreationDate = value;
            }
        }
        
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
                return ((dcSecurityRights)(this.Security));
            }
            set {
                this.Security = ((int)(value));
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
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ContentExampleID {
            get {
                return this.ContentExampleIDField;
            }
            set {
                this.ContentExampleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte ContentExampleType {
            get {
                return this.ContentExampleTypeField;
            }
            set {
                this.ContentExampleTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool CreateEnabled {
            get {
                return this.CreateEnabledField;
            }
            set {
                this.CreateEnabledField = value;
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
        internal string Criteria {
            get {
                return this.CriteriaField;
            }
            set {
                this.CriteriaField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal short MultiTriggerEventOption {
            get {
                return this.MultiTriggerEventOptionField;
            }
            set {
                this.MultiTriggerEventOptionField = value;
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
        internal long NonrepetitionInterval {
            get {
                return this.NonrepetitionIntervalField;
            }
            set {
                this.NonrepetitionIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long ResendInterval {
            get {
                return this.ResendIntervalField;
            }
            set {
                this.ResendIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid TargetID {
            get {
                return this.TargetIDField;
            }
            set {
                this.TargetIDField = value;
            }
        }
    }
}
