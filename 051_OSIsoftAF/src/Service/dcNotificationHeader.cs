namespace OSIsoft.AF.Service {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationHeader :  System.Runtime.Serialization.IExtensibleDataObject,IdcBaseElementHeader,IdcObjectHeader,IdcTransactableHeader,IdcCheckOutInfoHeader,IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private System.Guid AnalysisIDField;
        
        private string CategoriesStringField;
        
        private bool ChangeOnlyField;

        private byte ChangeOnlyOverridableField;

        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private string ConfigStringField;
        
        private System.DateTime CreationDateField;
        
        private System.Guid DatabaseIDField;
        
        private System.Guid DefaultAttributeIDField;
        
        private string DescriptionField;
        
        private string ErrorMessageField;
        
        private long ExpirationPeriodField;

        private byte FallingBehindOptionField;

        private System.Guid IDField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsSystemDefinedField;
        
        private int MinAcknowledgementsField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;

        private long NonrepititionIntervalField;
        
        private System.Guid PrimaryTemplateIDField;
        
        private byte PriorityField;

        private long ResendIntervalField;
        
        private int RevisionNumberField;
        
        private byte SchemaVersionField;
        
        private int SecurityField;
        
        private long SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private byte StatusField;
        
        private System.Guid TargetIDField;

        private byte TargetTypeField;

        private bool UpdateStatusField;
        

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.Guid AnalysisID {
            get {
                return this.AnalysisIDField;
            }
            set {
                this.AnalysisIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string CategoriesString {
            get {
                return this.CategoriesStringField;
            }
            set {
                this.CategoriesStringField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  bool ChangeOnly {
            get {
                return this.ChangeOnlyField;
            }
            set {
                this.ChangeOnlyField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte ChangeOnlyOverridable {
            get {
                return this.ChangeOnlyOverridableField;
            }
            set {
                this.ChangeOnlyOverridableField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string CheckOutMachineName {
            get {
                return this.CheckOutMachineNameField;
            }
            set {
                this.CheckOutMachineNameField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.DateTime CheckOutTime {
            get {
                return this.CheckOutTimeField;
            }
            set {
                this.CheckOutTimeField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string CheckOutUserName {
            get {
                return this.CheckOutUserNameField;
            }
            set {
                this.CheckOutUserNameField = value;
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
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid DatabaseID {
            get {
                return this.DatabaseIDField;
            }
            set {
                this.DatabaseIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.Guid DefaultAttributeID {
            get {
                return this.DefaultAttributeIDField;
            }
            set {
                this.DefaultAttributeIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  string ErrorMessage {
            get {
                return this.ErrorMessageField;
            }
            set {
                this.ErrorMessageField = value;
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
        internal  byte FallingBehindOption {
            get {
                return this.FallingBehindOptionField;
            }
            set {
                this.FallingBehindOptionField = value;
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
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  bool IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMeField;
            }
            set {
                this.IsCheckedOutToMeField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  bool IsSystemDefined {
            get {
                return this.IsSystemDefinedField;
            }
            set {
                this.IsSystemDefinedField = value;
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
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.DateTime ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                this.ModifiedDateField = value;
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
        internal  long NonrepititionInterval {
            get {
                return this.NonrepititionIntervalField;
            }
            set {
                this.NonrepititionIntervalField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.Guid PrimaryTemplateID {
            get {
                return this.PrimaryTemplateIDField;
            }
            set {
                this.PrimaryTemplateIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  long ResendInterval {
            get {
                return this.ResendIntervalField;
            }
            set {
                this.ResendIntervalField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  int RevisionNumber {
            get {
                return this.RevisionNumberField;
            }
            set {
                this.RevisionNumberField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte SchemaVersion {
            get {
                return this.SchemaVersionField;
            }
            set {
                this.SchemaVersionField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  int Security {
            get {
                return this.SecurityField;
            }
            set {
                this.SecurityField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  long SecurityDescriptorID {
            get {
                return this.SecurityDescriptorIDField;
            }
            set {
                this.SecurityDescriptorIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  int SecurityOwner {
            get {
                return this.SecurityOwnerField;
            }
            set {
                this.SecurityOwnerField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  System.Guid TargetID {
            get {
                return this.TargetIDField;
            }
            set {
                this.TargetIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  byte TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  bool UpdateStatus {
            get {
                return this.UpdateStatusField;
            }
            set {
                this.UpdateStatusField = value;
            }
        }
        
        /// <summary>
        /// AFIdentity.Notification
        /// </summary>
        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.Notification;
            }
        }

        /// <summary>
        /// Unique ID (GUID) of the object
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
        /// the name of the object
        /// </summary>
        string IdcObjectHeader.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        internal OSIsoft.AF.Analysis.AFPriority AFPriority
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return (OSIsoft.AF.Analysis.AFPriority)this.Priority;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                this.Priority = (byte)value;
            }
        }

        internal OSIsoft.AF.Analysis.AFStatus AFStatus
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return (OSIsoft.AF.Analysis.AFStatus)this.Status;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                this.Status = (byte)value;
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        string IdcBaseElementHeader.Description
        {
            get
            {
                return this.Description;
            }
            set
            {
                this.Description = value;
            }
        }

        /// <summary>
        /// primary database unique ID
        /// </summary>
        System.Guid IdcBaseElementHeader.DatabaseID
        {
            get
            {
                return this.DatabaseID;
            }
            set
            {
                this.DatabaseID = value;
            }
        }

        /// <summary>
        /// type of element this is
        /// </summary>
        dcBaseElementType IdcBaseElementHeader.TypeOfElement
        {
            get
            {
                return dcBaseElementType.Notification;
            }
            set
            {
            }
        }

        /// <summary>
        /// primary template ID
        /// </summary>
        System.Guid IdcBaseElementHeader.PrimaryTemplateID
        {
            get
            {
                return this.PrimaryTemplateID;
            }
            set
            {
                this.PrimaryTemplateID = value;
            }
        }

        /// <summary>
        /// list of categories
        /// </summary>
        string IdcBaseElementHeader.CategoriesString
        {
            get
            {
                return this.CategoriesString;
            }
            set
            {
                this.CategoriesString = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultAttributeID
        {
            get
            {
                return this.DefaultAttributeID;
            }
            set
            {
                this.DefaultAttributeID = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultInputPortID
        {
            get
            {
                return System.Guid.Empty;
            }
            set
            {
                ;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultOutputPortID
        {
            get
            {
                return System.Guid.Empty;
            }
            set
            {
                ;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultUndirectedPortID
        {
            get
            {
                return System.Guid.Empty;
            }
            set
            {
                ;
            }
        }

        /// <summary>
        /// is true if the object has been checked out to the connected user
        /// </summary>
        bool IdcCheckOutInfoHeader.IsCheckedOutToMe
        {
            get
            {
                return this.IsCheckedOutToMe;
            }
            set
            {
                this.IsCheckedOutToMe = value;
            }
        }

        /// <summary>
        /// the user name of the user that checked-out the object
        /// </summary>
        string IdcCheckOutInfoHeader.CheckOutUserName
        {
            get
            {
                return this.CheckOutUserName;
            }
            set
            {
                this.CheckOutUserName = value;
            }
        }

        /// <summary>
        /// The machine name of the computer that checked out the object
        /// </summary>
        string IdcCheckOutInfoHeader.CheckOutMachineName
        {
            get
            {
                return this.CheckOutMachineName;
            }
            set
            {
                this.CheckOutMachineName = value;
            }
        }

        /// <summary>
        /// the date and time the element was checked out
        /// </summary>
        System.DateTime IdcCheckOutInfoHeader.CheckOutTime
        {
            get
            {
                return this.CheckOutTime;
            }
            set
            {
                this.CheckOutTime = value;
            }
        }

        /// <summary>
        /// the date and time the object was last modified
        /// </summary>
        System.DateTime IdcCheckOutInfoHeader.ModifyDate
        {
            get
            {
                return this.ModifiedDate;
            }
            set
            {
                this.ModifiedDate = value;
            }
        }

        /// <summary>
        /// the revision number of the object checkout data
        /// </summary>
        int IdcCheckOutInfoHeader.RevisionNumber
        {
            get
            {
                return this.RevisionNumber;
            }
            set
            {
                this.RevisionNumber = value;
            }
        }

        /// <summary>
        /// the date and time the element was created
        /// </summary>
        System.DateTime IdcTransactableHeader.CreationDate
        {
            get
            {
                return this.CreationDate;
            }
            set
            {
                this.CreationDate = value;
            }
        }

        /// <summary>
        /// true if the element is defined by the system, false otherwise
        /// </summary>
        bool IdcTransactableHeader.IsSystemDefined
        {
            get
            {
                return this.IsSystemDefined;
            }
            set
            {
                this.IsSystemDefined = value;
            }
        }

        /// <summary>
        /// security rights for the object
        /// </summary>
        dcSecurityRights IdcSecurityHeader.Security
        {
            get
            {
                return (dcSecurityRights)this.Security;
            }
            set
            {
                this.Security = (int)value;
            }
        }

        /// <summary>
        /// identifies the security entry somewhere in the security table
        /// </summary>
        long IdcSecurityHeader.SecurityDescriptorID
        {
            get
            {
                return this.SecurityDescriptorID;
            }
            set
            {
                this.SecurityDescriptorID = value;
            }
        }

        /// <summary>
        /// the access control list string of the object
        /// </summary>
        string IdcSecurityHeader.AccessControlList
        {
            get
            {
                return AccessControlList;
            }
            set
            {
                AccessControlList = value;
            }
        }

        /// <summary>
        /// id of the owner
        /// </summary>
        int IdcSecurityHeader.SecurityOwnerId
        {
            get
            {
                return SecurityOwner;
            }
            set
            {
                SecurityOwner = value;
            }
        }

        internal dcOverridableBool ChangeOnlyOverridableValue
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return (dcOverridableBool)this.ChangeOnlyOverridable;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                this.ChangeOnlyOverridable = (byte)value;
            }
        }

        internal AFIdentity TargetTypeIdentity
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return AFSerialize.DCTopObjectToAFIdentity(this.TargetType);
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                this.TargetType = (byte)AFSerialize.AFIdentityToDCTopObjects(value);
            }
        }

    }

}
