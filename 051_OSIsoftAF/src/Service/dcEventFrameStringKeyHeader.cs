using System.Runtime.Serialization;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;


namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcEventFrameStringKeyHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcEventFrameStringKeyHeader : dcEventFrameHeader {
            
            private string KeyField;
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string Key {
                get {
                    return this.KeyField;
                }
                set {
                    this.KeyField = value;
                }
            }
        }
}
