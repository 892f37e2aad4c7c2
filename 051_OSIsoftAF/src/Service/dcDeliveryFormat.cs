namespace OSIsoft.AF.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcDeliveryFormat", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcDeliveryFormat : IdcObjectHeader, IdcObjectData, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid DeliveryChannelIDField;
        
        private System.Guid IDField;
        
        private string NameField;
        
        private byte[] PropertiesField;

        public IdcObjectHeader Header
        {
            get { return this; }
        }

        AFIdentity IdcObjectHeader.AFIdentity
        {
            get { return AFIdentity.DeliveryFormat; }
        }

        public System.Guid UniqueID
        {
            get { return this.ID; }
            set { this.ID = value; }
        }

        string IdcObjectHeader.Name
        {
            get { return this.Name; }
            set { this.Name = value; }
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
        internal System.Guid DeliveryChannelID {
            get {
                return this.DeliveryChannelIDField;
            }
            set {
                this.DeliveryChannelIDField = value;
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
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] Properties {
            get {
                return this.PropertiesField;
            }
            set {
                this.PropertiesField = value;
            }
        }
    }
}
