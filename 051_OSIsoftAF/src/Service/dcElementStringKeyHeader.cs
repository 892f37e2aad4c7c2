namespace OSIsoft.AF.Service {    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementStringKeyHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElementStringKeyHeader : dcElementHeader {
        
        private string keyField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
}
