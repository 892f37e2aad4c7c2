namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementPathHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElementPathHeader : dcElementHeader, IdcPathHeader, IdcObjectHeader {

        private string PathField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }

        string IdcPathHeader.Path {
            get {
                return Path;
            }
            set {
                Path = value;
            }
        }

        AFIdentity IdcPathHeader.Identity {
            get {
                return AFIdentity.Element;
            }
        }
    }
}
