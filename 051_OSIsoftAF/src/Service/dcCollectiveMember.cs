namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCollectiveMember", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCollectiveMember : DatabaseTable, IdcObjectData, IdcObjectHeader {
        
        private string AccountNameField;
        
        private byte[] CertificateField;
        
        private byte[] CertificatePasswordField;
        
        private int CommunicationStatusField;
        
        private int CommunicationsGracePeriodField;
        
        private int CommunicationsPeriodField;
        
        private string CredentialsAccountField;
        
        private byte[] CredentialsPasswordField;
        
        private string DatabaseInstanceField;
        
        private string DatabaseNameField;
        
        private string DatabaseVersionField;
        
        private string DescriptionField;
        
        private string FQDNField;
        
        private System.Guid IDField;
        
        private bool IsAvailableField;
        
        private bool IsConnectedToPrimaryField;
        
        private System.DateTime LastCommTimeField;
        
        private System.DateTime LastSyncTimeField;
        
        private string NameField;
        
        private int PortField;
        
        private string ProtocolField;
        
        private byte ServerRoleField;
        
        private string ServerVersionField;
        
        private int StreamedPortField;
        
        private int SyncStatusField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccountName {
            get {
                return AccountNameField;
            }
            set {
                AccountNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] Certificate {
            get {
                return CertificateField;
            }
            set {
                CertificateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] CertificatePassword {
            get {
                return CertificatePasswordField;
            }
            set {
                CertificatePasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int CommunicationStatus {
            get {
                return CommunicationStatusField;
            }
            set {
                CommunicationStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int CommunicationsGracePeriod {
            get {
                return CommunicationsGracePeriodField;
            }
            set {
                CommunicationsGracePeriodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int CommunicationsPeriod {
            get {
                return CommunicationsPeriodField;
            }
            set {
                CommunicationsPeriodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string CredentialsAccount {
            get {
                return CredentialsAccountField;
            }
            set {
                CredentialsAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] CredentialsPassword {
            get {
                return CredentialsPasswordField;
            }
            set {
                CredentialsPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string DatabaseInstance {
            get {
                return DatabaseInstanceField;
            }
            set {
                DatabaseInstanceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string DatabaseName {
            get {
                return DatabaseNameField;
            }
            set {
                DatabaseNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string DatabaseVersion {
            get {
                return DatabaseVersionField;
            }
            set {
                DatabaseVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Description {
            get {
                return DescriptionField;
            }
            set {
                DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string FQDN {
            get {
                return FQDNField;
            }
            set {
                FQDNField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return IDField;
            }
            set {
                IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsAvailable {
            get {
                return IsAvailableField;
            }
            set {
                IsAvailableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsConnectedToPrimary {
            get {
                return IsConnectedToPrimaryField;
            }
            set {
                IsConnectedToPrimaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime LastCommTime {
            get {
                return LastCommTimeField;
            }
            set {
                LastCommTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime LastSyncTime {
            get {
                return LastSyncTimeField;
            }
            set {
                LastSyncTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return NameField;
            }
            set {
                NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Port {
            get {
                return PortField;
            }
            set {
                PortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Protocol {
            get {
                return ProtocolField;
            }
            set {
                ProtocolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ServerRole {
            get {
                return ServerRoleField;
            }
            set {
                ServerRoleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ServerVersion {
            get {
                return ServerVersionField;
            }
            set {
                ServerVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int StreamedPort {
            get {
                return StreamedPortField;
            }
            set {
                StreamedPortField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int SyncStatus {
            get {
                return SyncStatusField;
            }
            set {
                SyncStatusField = value;
            }
        }
        
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }
        
        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.CollectiveMember;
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
    }
}
