using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCollectiveStatusDetail", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcCollectiveStatusDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
            
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private string CommentField;
            
            private string ErrorCodeField;
            
            private string ErrorMessageField;
            
            private int NumDeliveredCommandsField;
            
            private int NumUndeliveredCommandsField;
            
            private int ReplicationStatusField;
            
            private System.Guid ServerIDField;
            
            private System.DateTime TimestampField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string Comment {
                get {
                    return this.CommentField;
                }
                set {
                    this.CommentField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string ErrorCode {
                get {
                    return this.ErrorCodeField;
                }
                set {
                    this.ErrorCodeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string ErrorMessage {
                get {
                    return this.ErrorMessageField;
                }
                set {
                    this.ErrorMessageField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal int NumDeliveredCommands {
                get {
                    return this.NumDeliveredCommandsField;
                }
                set {
                    this.NumDeliveredCommandsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal int NumUndeliveredCommands {
                get {
                    return this.NumUndeliveredCommandsField;
                }
                set {
                    this.NumUndeliveredCommandsField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal int ReplicationStatus {
                get {
                    return this.ReplicationStatusField;
                }
                set {
                    this.ReplicationStatusField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Guid ServerID {
                get {
                    return this.ServerIDField;
                }
                set {
                    this.ServerIDField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.DateTime Timestamp {
                get {
                    return this.TimestampField;
                }
                set {
                    this.TimestampField = value;
                }
            }
        }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAuditTrail", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcAuditTrail : object, System.Runtime.Serialization.IExtensibleDataObject {
            
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private dcAuditTrailTable[] atTableField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal dcAuditTrailTable[] atTable {
                get {
                    return this.atTableField;
                }
                set {
                    this.atTableField = value;
                }
            }
        }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAuditTrailDetail", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcAuditTrailDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
            
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private System.DateTime EventTimeField;
            
            private string ObjectIdField;
            
            private string ObjectNameField;
            
            private string ObjectTypeField;
            
            private int OperationTypeField;
            
            private OSIsoft.AF.Service.dcAuditTrailDetailTable[] atTableField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.DateTime EventTime {
                get {
                    return this.EventTimeField;
                }
                set {
                    this.EventTimeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string ObjectId {
                get {
                    return this.ObjectIdField;
                }
                set {
                    this.ObjectIdField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string ObjectName {
                get {
                    return this.ObjectNameField;
                }
                set {
                    this.ObjectNameField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string ObjectType {
                get {
                    return this.ObjectTypeField;
                }
                set {
                    this.ObjectTypeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal int OperationType {
                get {
                    return this.OperationTypeField;
                }
                set {
                    this.OperationTypeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal OSIsoft.AF.Service.dcAuditTrailDetailTable[] atTable {
                get {
                    return this.atTableField;
                }
                set {
                    this.atTableField = value;
                }
            }
        }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAFSessionInfo", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
        internal class dcAFSessionInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
            
            private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
            
            private string AuthenticationTypeField;
            
            private string ClientHostField;
            
            private System.Nullable<int> ClientPortField;
            
            private System.Nullable<System.DateTime> EndTimeField;
            
            private System.Nullable<bool> GracefulTerminationField;
            
            private System.Nullable<long> RidField;
            
            private System.DateTime StartTimeField;
            
            private string UserNameField;
            
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
                get {
                    return this.extensionDataField;
                }
                set {
                    this.extensionDataField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string AuthenticationType {
                get {
                    return this.AuthenticationTypeField;
                }
                set {
                    this.AuthenticationTypeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string ClientHost {
                get {
                    return this.ClientHostField;
                }
                set {
                    this.ClientHostField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Nullable<int> ClientPort {
                get {
                    return this.ClientPortField;
                }
                set {
                    this.ClientPortField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Nullable<System.DateTime> EndTime {
                get {
                    return this.EndTimeField;
                }
                set {
                    this.EndTimeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Nullable<bool> GracefulTermination {
                get {
                    return this.GracefulTerminationField;
                }
                set {
                    this.GracefulTerminationField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.Nullable<long> Rid {
                get {
                    return this.RidField;
                }
                set {
                    this.RidField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal System.DateTime StartTime {
                get {
                    return this.StartTimeField;
                }
                set {
                    this.StartTimeField = value;
                }
            }
            
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string UserName {
                get {
                    return this.UserNameField;
                }
                set {
                    this.UserNameField = value;
                }
            }
        }
}
