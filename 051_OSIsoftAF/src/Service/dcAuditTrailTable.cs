namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAuditTrailTable", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAuditTrailTable : DatabaseTable {
        
        private string ChangedByNameField;
        
        private string ChildIdField;
        
        private string ChildNameField;
        
        private string ChildTypeField;
        
        private System.DateTime EventTimeField;
        
        private string MyAFDatabaseField;
        
        private int OperationTypeField;
        
        private string ParentPathField;
        
        private byte[] SeqValField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ChangedByName {
            get {
                return ChangedByNameField;
            }
            set {
                ChangedByNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ChildId {
            get {
                return ChildIdField;
            }
            set {
                ChildIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ChildName {
            get {
                return ChildNameField;
            }
            set {
                ChildNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ChildType {
            get {
                return ChildTypeField;
            }
            set {
                ChildTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EventTime {
            get {
                return EventTimeField;
            }
            set {
                EventTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string MyAFDatabase {
            get {
                return MyAFDatabaseField;
            }
            set {
                MyAFDatabaseField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int OperationType {
            get {
                return OperationTypeField;
            }
            set {
                OperationTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ParentPath {
            get {
                return ParentPathField;
            }
            set {
                ParentPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] SeqVal {
            get {
                return SeqValField;
            }
            set {
                SeqValField = value;
            }
        }
    }
}
