namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="dcTableConnectionHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTableConnectionHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string AccessControlListField;

        private string CheckOutMachineNameField;

        private System.DateTime CheckOutTimeField;

        private string CheckOutUserNameField;

        private string ConnectionField;

        private System.DateTime CreationDateField;

        private string CreatorField;

        private string DataAdapterNameField;

        private System.Guid DatabaseIDField;

        private string DescriptionField;

        private System.Guid IDField;

        private bool ImpersonateUserField;

        private bool IsCheckedOutToMeField;

        private bool IsSystemDefinedField;

        private System.DateTime ModifiedDateField;

        private string ModifierField;

        private string NameField;

        private System.Guid OwnerIDField;

        private byte[] PasswordField;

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
        internal string Connection {
            get {
                return this.ConnectionField;
            }
            set {
                this.ConnectionField = value;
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
        internal string Creator {
            get {
                return this.CreatorField;
            }
            set {
                this.CreatorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string DataAdapterName {
            get {
                return this.DataAdapterNameField;
            }
            set {
                this.DataAdapterNameField = value;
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
        internal bool ImpersonateUser {
            get {
                return this.ImpersonateUserField;
            }
            set {
                this.ImpersonateUserField = value;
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
        internal string Modifier {
            get {
                return this.ModifierField;
            }
            set {
                this.ModifierField = value;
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
        internal System.Guid OwnerID {
            get {
                return this.OwnerIDField;
            }
            set {
                this.OwnerIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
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

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.TableConnection;
            }
        }
        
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
        
        System.DateTime IdcTransactableHeader.CreationDate {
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
    }
}
