namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAuditTrailDetailTable", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAuditTrailDetailTable : DatabaseTable {
        
        private string PropertyNameField;
        
        private string PropertyValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string PropertyName {
            get {
                return PropertyNameField;
            }
            set {
                PropertyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string PropertyValue {
            get {
                return PropertyValueField;
            }
            set {
                PropertyValueField = value;
            }
        }
    }
}
