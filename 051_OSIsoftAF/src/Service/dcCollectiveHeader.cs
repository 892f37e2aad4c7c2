namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCollectiveHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCollectiveHeader : DatabaseTable, IdcObjectHeader {
        
        private System.Guid CurrentMemberIDField;
        
        private string DescriptionField;
        
        private System.Guid IDField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;
        
        private byte StatusField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid CurrentMemberID {
            get {
                return CurrentMemberIDField;
            }
            set {
                CurrentMemberIDField = value;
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
        internal System.Guid ID {
            get {
                return IDField;
            }
            set {
                IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime ModifiedDate {
            get {
                return ModifiedDateField;
            }
            set {
                ModifiedDateField = value;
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
        internal byte Status {
            get {
                return StatusField;
            }
            set {
                StatusField = value;
            }
        }
        
        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.Collective;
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
