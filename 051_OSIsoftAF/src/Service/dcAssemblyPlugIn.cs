namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAssemblyPlugIn", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    [System.SerializableAttribute()]
    internal partial class dcAssemblyPlugIn : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcObjectHeader {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int FlagsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IDField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte TypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TypeNameField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        internal int Flags {
            get {
                return this.FlagsField;
            }
            set {
                this.FlagsField = value;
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
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string TypeName {
            get {
                return this.TypeNameField;
            }
            set {
                this.TypeNameField = value;
            }
        }
        
        public dcAssemblyPlugIn() {
        }
        
        public dcAssemblyPlugIn(AFRegisterPlugIn.PlugInInfo info) {
            this.Type = ((byte)(info.PlugInType));
            this.ID = info.ID;
            this.Name = info.Name;
            this.Description = info.Description;
            this.TypeName = info.TypeName;
            this.Flags = ((int)(info.Flags));
        }

        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.PlugInDataReference;
            }
        }

        System.Guid IdcObjectHeader.UniqueID {
            get => ID;
            set => ID = value;
        }

        string IdcObjectHeader.Name {
            get => Name;
            set => Name = value;
        }
    }
}
