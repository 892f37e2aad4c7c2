namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcConnection", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcConnection : DatabaseTable, IdcObjectData, IdcObjectHeader, System.IComparable<dcConnection> {
        
        private System.Guid DestinationIDField;
        
        private System.Guid DestinationPortIDField;
        
        private System.Guid IDField;
        
        private System.Guid SourceIDField;
        
        private System.Guid SourcePortIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DestinationID {
            get {
                return DestinationIDField;
            }
            set {
                DestinationIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DestinationPortID {
            get {
                return DestinationPortIDField;
            }
            set {
                DestinationPortIDField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid SourceID {
            get {
                return SourceIDField;
            }
            set {
                SourceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid SourcePortID {
            get {
                return SourcePortIDField;
            }
            set {
                SourcePortIDField = value;
            }
        }
        
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }
        
        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.Connection;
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
                return string.Empty;
            }
            set {
            }
        }
        
        int System.IComparable<dcConnection>.CompareTo(dcConnection other) {
            if (other == null) {
                return 1;
            }
            return this.ID.CompareTo(other.ID);
        }
    }
}
