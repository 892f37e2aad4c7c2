using System;
using System.Runtime.Serialization;
using OSIsoft.AF.Service;


namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcEventFrameGuidKeyHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcEventFrameGuidKeyHeader : dcEventFrameHeader {
            
            private Guid KeyField;
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal Guid Key {
                get {
                    return this.KeyField;
                }
                set {
                    this.KeyField = value;
                }
            }
        }
}
