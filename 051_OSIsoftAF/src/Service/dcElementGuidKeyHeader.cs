namespace OSIsoft.AF.Service {    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementGuidKeyHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElementGuidKeyHeader : dcElementHeader {
        
        private System.Guid keyField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
    }
}
