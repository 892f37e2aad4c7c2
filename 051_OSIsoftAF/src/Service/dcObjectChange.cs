using System;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcObjectChange", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcObjectChange : object, System.Runtime.Serialization.IExtensibleDataObject {
            
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private byte ChangeField;
            
            private System.DateTime ChangeDateField;
            
            private System.Guid DatabaseIDField;
            
            private System.Guid IDField;
            
            private System.Guid ParentIDField;
            
            private byte TypeField;
            
            private System.Guid VersionIDField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal byte Change {
                get {
                    return this.ChangeField;
                }
                set {
                    this.ChangeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.DateTime ChangeDate {
                get {
                    return this.ChangeDateField;
                }
                set {
                    this.ChangeDateField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid DatabaseID {
                get {
                    return this.DatabaseIDField;
                }
                set {
                    this.DatabaseIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid ID {
                get {
                    return this.IDField;
                }
                set {
                    this.IDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid ParentID {
                get {
                    return this.ParentIDField;
                }
                set {
                    this.ParentIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal byte Type {
                get {
                    return this.TypeField;
                }
                set {
                    this.TypeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid VersionID {
                get {
                    return this.VersionIDField;
                }
                set {
                    this.VersionIDField = value;
                }
            }

            internal dcObjectChange() {
            }
            
            internal dcObjectChange(AFChangeInfo changeInfo) {
                ID = changeInfo.ID;
                Change = (byte)changeInfo.Action;
                ChangeDate = (DateTime)changeInfo.ChangeTime;
                Type = (byte)AFSerialize.AFIdentityToDCTopObjects(changeInfo.Identity);
                VersionID = changeInfo.VersionID;
            }
            
            // Calculated properties for ease of use
                        
            internal AFChangeInfoAction ChangeAction {
                get {
                    if(IsValueUpdate || IsVersionAdded) {
                        return AFChangeInfoAction.Updated;
                    }
                    else {
                        return (AFChangeInfoAction)Change;
                    }
                }
            }

            internal bool IsValueUpdate {
                get {
                    return (Change == (int)dcChange.ValueUpdate);
                }
            }

            internal bool IsVersionAdded {
                get {
                    return (Change == (int)dcChange.VersionAdd);
                }
            }

            internal AFIdentity Identity {
                get {
                    return AFSerialize.DCTopObjectToAFIdentity(Type);
                }
            }
        }
}
