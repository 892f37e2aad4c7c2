namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcLayerElement", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcLayerElement : DatabaseTable, IdcObjectHeader {

        private System.Guid IDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Element;
            }
        }

        System.Guid IdcObjectHeader.UniqueID {
            get {
                return ID;
            }
            set {
                ID = value;
            }
        }

        string IdcObjectHeader.Name {
            get {
                return string.Empty;
            }
            set {
            }
        }
    }
}
