namespace OSIsoft.AF.Service {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationRuleSubscriber", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationRuleSubscriber : IdcObjectData, IdcParentIDHeader, IdcObjectHeader, IdcOrderHeader, System.Runtime.Serialization.IExtensibleDataObject {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ConfigStringField;
        
        private System.Guid ContactTemplateIDField;
        
        private System.Guid DeliveryFormatField;
        
        private long EscalationTimeoutField;
        
        private System.Guid IDField;
        
        private int MaximumRetriesField;
        
        private short NotifyOptionField;
        
        private int OrderField;
        
        private System.Guid ParentSubscriberIDField;
        
        private long RetryIntervalField;
        
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }
        
        System.Guid IdcParentIDHeader.ParentID {
            get {
                return this.ParentSubscriberID;
            }
            set {
                this.ParentSubscriberID = value;
            }
        }
        
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.NotificationRuleSubscriber;
            }
        }
        
        System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string IdcObjectHeader.Name {
            get {
                return string.Empty;
            }
            set {
                ; ;
            }
        }
        
        int IdcOrderHeader.Order { 
            get {
                return this.Order;
            }
            set {
                this.Order = value;
            }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ConfigString {
            get {
                return this.ConfigStringField;
            }
            set {
                this.ConfigStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ContactTemplateID {
            get {
                return this.ContactTemplateIDField;
            }
            set {
                this.ContactTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DeliveryFormat {
            get {
                return this.DeliveryFormatField;
            }
            set {
                this.DeliveryFormatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long EscalationTimeout {
            get {
                return this.EscalationTimeoutField;
            }
            set {
                this.EscalationTimeoutField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int MaximumRetries {
            get {
                return this.MaximumRetriesField;
            }
            set {
                this.MaximumRetriesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal short NotifyOption {
            get {
                return this.NotifyOptionField;
            }
            set {
                this.NotifyOptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int Order {
            get {
                return this.OrderField;
            }
            set {
                this.OrderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ParentSubscriberID {
            get {
                return this.ParentSubscriberIDField;
            }
            set {
                this.ParentSubscriberIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long RetryInterval {
            get {
                return this.RetryIntervalField;
            }
            set {
                this.RetryIntervalField = value;
            }
        }
    }
}
