using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;


namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcEventFramePathHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcEventFramePathHeader : dcEventFrameHeader, OSIsoft.AF.Service.IdcPathHeader {
            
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
            
            string OSIsoft.AF.Service.IdcPathHeader.Path {
                get {
                    return Path;
                }
                set {
                    Path = value;
                }
            }
            
            AFIdentity OSIsoft.AF.Service.IdcPathHeader.Identity {
                get {
                    return AFIdentity.EventFrame;
                }
            }
        }
}
