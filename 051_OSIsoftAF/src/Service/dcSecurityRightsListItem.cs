namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcSecurityRightsListItem", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    [System.SerializableAttribute()]
    internal partial class dcSecurityRightsListItem : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long SecurityDescriptorIDField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte SecurityItemField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SecurityRightsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte SecurityItem {
            get {
                return this.SecurityItemField;
            }
            set {
                this.SecurityItemField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int SecurityRights {
            get {
                return this.SecurityRightsField;
            }
            set {
                this.SecurityRightsField = value;
            }
        }
        
        internal AFSecurityItem AFSecurityItem {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((AFSecurityItem)(this.SecurityItem));
            }
        }

        internal AFSecurityRights AFSecurityRights {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((AFSecurityRights)(this.SecurityRights));
            }
        }
    }
}
