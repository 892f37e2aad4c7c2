namespace OSIsoft.AF.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcSecurityDescriptor", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcSecurityDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private long IDField;
        
        private int OwnerRightsField;
        
        private string SecurityDescriptorField;
        
        public AFSecurityRights OwnerSecurityRights {
            get { return (AFSecurityRights)OwnerRights; }
            set { OwnerRights = (int)value; }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int OwnerRights {
            get {
                return this.OwnerRightsField;
            }
            set {
                this.OwnerRightsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string SecurityDescriptor {
            get {
                return this.SecurityDescriptorField;
            }
            set {
                this.SecurityDescriptorField = value;
            }
        }
    }
}
