namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcTypedElementReference", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTypedElementReference : DatabaseTable, IdcObjectHeader {
        
        private byte ChangeStateField;
        
        private System.Guid IDField;
        
        private string NameField;
        
        private byte ReferenceStrengthField;
        
        private System.Guid ReferenceTypeIDField;
        
        private System.Guid RowIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ChangeState {
            get {
                return ChangeStateField;
            }
            set {
                ChangeStateField = value;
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
        internal string Name {
            get {
                return NameField;
            }
            set {
                NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ReferenceStrength {
            get {
                return ReferenceStrengthField;
            }
            set {
                ReferenceStrengthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ReferenceTypeID {
            get {
                return ReferenceTypeIDField;
            }
            set {
                ReferenceTypeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid RowID {
            get {
                return RowIDField;
            }
            set {
                RowIDField = value;
            }
        }

        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.Element;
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
                if (ElementReference != null)
                    return ElementReference.Name;
                else
                    return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        public OSIsoft.AF.Asset.AFElement ElementReference { get; set; }

        public OSIsoft.AF.Asset.AFReferenceStrength AFReferenceStrength { get { return (OSIsoft.AF.Asset.AFReferenceStrength)ReferenceStrength; } set { this.ReferenceStrength = (byte)value; } }

        public dcChangeType ChangeRowState { get { return (dcChangeType)ChangeState; } set { this.ChangeState = (byte)value; } }
    }
}
