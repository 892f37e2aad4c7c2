namespace OSIsoft.AF.Service {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationContact", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationContact :  System.Runtime.Serialization.IExtensibleDataObject,IdcObjectData,IdcParentIDHeader,IdcObjectHeader,IdcOrderHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool AvailableField;
        
        private string CategoryStringField;
        
        private string ConfigStringField;
        
        private System.Guid ContactDefinitionIDField;
        
        private System.Guid ContactIDField;
        
        private System.Guid DeliveryChannelIDField;
        
        private string DescriptionField;
        
        private long EscalationTimeoutField;

        private long ExpirationPeriodField;
        
        private System.Guid IDField;
        
        private int MaximumRetriesField;
        
        private int MinAcknowledgementsField;
        
        private string NameField;

        private byte NotifyWhenInstanceEndedField;
        
        private int OrderField;
        
        private System.Guid ParentIDField;
        
        private long RetryIntervalField;
        
        private System.Guid TemplateIDField;

        private byte TypeOfContactField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  bool Available {
            get {
                return this.AvailableField;
            }
            set {
                this.AvailableField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string CategoryString {
            get {
                return this.CategoryStringField;
            }
            set {
                this.CategoryStringField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string ConfigString {
            get {
                return this.ConfigStringField;
            }
            set {
                this.ConfigStringField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid ContactDefinitionID {
            get {
                return this.ContactDefinitionIDField;
            }
            set {
                this.ContactDefinitionIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid ContactID {
            get {
                return this.ContactIDField;
            }
            set {
                this.ContactIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid DeliveryChannelID {
            get {
                return this.DeliveryChannelIDField;
            }
            set {
                this.DeliveryChannelIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  long EscalationTimeout {
            get {
                return this.EscalationTimeoutField;
            }
            set {
                this.EscalationTimeoutField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  long ExpirationPeriod {
            get {
                return this.ExpirationPeriodField;
            }
            set {
                this.ExpirationPeriodField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  int MaximumRetries {
            get {
                return this.MaximumRetriesField;
            }
            set {
                this.MaximumRetriesField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  int MinAcknowledgements {
            get {
                return this.MinAcknowledgementsField;
            }
            set {
                this.MinAcknowledgementsField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte NotifyWhenInstanceEnded {
            get {
                return this.NotifyWhenInstanceEndedField;
            }
            set {
                this.NotifyWhenInstanceEndedField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  int Order {
            get {
                return this.OrderField;
            }
            set {
                this.OrderField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid ParentID {
            get {
                return this.ParentIDField;
            }
            set {
                this.ParentIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  long RetryInterval {
            get {
                return this.RetryIntervalField;
            }
            set {
                this.RetryIntervalField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid TemplateID {
            get {
                return this.TemplateIDField;
            }
            set {
                this.TemplateIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte TypeOfContact {
            get {
                return this.TypeOfContactField;
            }
            set {
                this.TypeOfContactField = value;
            }
        }
        
        /// <summary>
        /// header definition
        /// </summary>
        IdcObjectHeader IdcObjectData.Header
        {
            get
            {
                return this;
            }
        }

        internal OSIsoft.AF.Notification.AFNotificationContactType NotificationContactType
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return (OSIsoft.AF.Notification.AFNotificationContactType)this.TypeOfContact;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                this.TypeOfContact = (byte)value;
            }
        }

        /// <summary>
        /// ID type in .Net API
        /// </summary>
        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.NotificationContact;
            }
        }

        /// <summary>
        /// the database unique ID (GUID)
        /// </summary>
        System.Guid IdcObjectHeader.UniqueID
        {
            get
            {
                return ID;
            }
            set
            {
                ID = value;
            }
        }

        /// <summary>
        /// the object name
        /// </summary>
        string IdcObjectHeader.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        System.Guid IdcParentIDHeader.ParentID
        {
            get
            {
                return ParentID;
            }
            set
            {
                ParentID = value;
            }
        }

        int IdcOrderHeader.Order
        {
            get
            {
                return this.Order;
            }
            set
            {
                this.Order = value;
            }
        }

        internal dcOverridableBool NotifyWhenInstanceEndedValue
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return (dcOverridableBool)this.NotifyWhenInstanceEnded;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                this.NotifyWhenInstanceEnded = (byte)value;
            }
        }
    }

}
