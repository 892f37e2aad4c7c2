namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;
    using OSIsoft.AF.Search;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeValueQuery", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeValueQuery : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid AttributeTemplateIDField;
        
        private byte DataTypeField;
        
        private byte OperatorField;
        
        private dcQueryValue[] ValuesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid AttributeTemplateID {
            get {
                return this.AttributeTemplateIDField;
            }
            set {
                this.AttributeTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte DataType {
            get {
                return this.DataTypeField;
            }
            set {
                this.DataTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Operator {
            get {
                return this.OperatorField;
            }
            set {
                this.OperatorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcQueryValue[] Values {
            get {
                return this.ValuesField;
            }
            set {
                this.ValuesField = value;
            }
        }

        public dcActualType ActualDataType {
            get { return (dcActualType) this.DataType; }
            set { DataType = (byte) value; }
        }

        public OSIsoft.AF.Search.AFSearchOperator AFSearchOperator
        {
            get { return (OSIsoft.AF.Search.AFSearchOperator) this.Operator; }
            set { Operator = (byte)value; }
        }

        public dcSearchOperator     SearchOperator
        {
            get	{ return (dcSearchOperator) this.Operator; }
            set	{ this.Operator = (byte) value;	}
        }   }
}
