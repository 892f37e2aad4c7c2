namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAnalysisHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnalysisHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcTransactableHeader, IdcObjectHeader, IdcCheckOutInfoHeader, IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private string AnalysisRuleConfigStringField;
        
        private System.Guid AnalysisRulePlugInIDField;
        
        private string AnalysisRuleVariableMappingField;
        
        private bool AutoCreatedField;
        
        private System.Guid CaseTemplateIDField;
        
        private string CategoriesStringField;
        
        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private System.DateTime CreationDateField;
        
        private System.Guid DatabaseIDField;
        
        private string DescriptionField;
        
        private System.Nullable<short> GroupIDField;
        
        private bool HasChildAnalysisRulesField;
        
        private bool HasModelTargetField;
        
        private System.Guid IDField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsSystemDefinedField;
        
        private int MaxQueueSizeField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;
        
        private System.Guid NotificationIDField;
        
        private string OutputTimeField;
        
        private byte PriorityField;
        
        private bool PublishResultsField;
        
        private int RevisionNumberField;
        
        private int SecurityField;
        
        private System.Int64 SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private byte StatusField;
        
        private System.Guid TargetIDField;
        
        private byte TargetTypeField;
        
        private System.Guid TargetVersionIdField;
        
        private System.Guid TemplateIDField;
        
        private byte[] TimeRuleAdditionalInfoField;
        
        private string TimeRuleConfigStringField;
        
        private bool TimeRuleMergeDuplicateItemsField;
        
        private System.Guid TimeRulePlugInIDField;
        
        private bool UpdateStatusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string AnalysisRuleConfigString {
            get {
                return this.AnalysisRuleConfigStringField;
            }
            set {
                this.AnalysisRuleConfigStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid AnalysisRulePlugInID {
            get {
                return this.AnalysisRulePlugInIDField;
            }
            set {
                this.AnalysisRulePlugInIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string AnalysisRuleVariableMapping {
            get {
                return this.AnalysisRuleVariableMappingField;
            }
            set {
                this.AnalysisRuleVariableMappingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool AutoCreated {
            get {
                return this.AutoCreatedField;
            }
            set {
                this.AutoCreatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid CaseTemplateID {
            get {
                return this.CaseTemplateIDField;
            }
            set {
                this.CaseTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CategoriesString {
            get {
                return this.CategoriesStringField;
            }
            set {
                this.CategoriesStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutMachineName {
            get {
                return this.CheckOutMachineNameField;
            }
            set {
                this.CheckOutMachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CheckOutTime {
            get {
                return this.CheckOutTimeField;
            }
            set {
                this.CheckOutTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutUserName {
            get {
                return this.CheckOutUserNameField;
            }
            set {
                this.CheckOutUserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Nullable<short> GroupID {
            get {
                return this.GroupIDField;
            }
            set {
                this.GroupIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool HasChildAnalysisRules {
            get {
                return this.HasChildAnalysisRulesField;
            }
            set {
                this.HasChildAnalysisRulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool HasModelTarget {
            get {
                return this.HasModelTargetField;
            }
            set {
                this.HasModelTargetField = value;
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
        internal bool IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMeField;
            }
            set {
                this.IsCheckedOutToMeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsSystemDefined {
            get {
                return this.IsSystemDefinedField;
            }
            set {
                this.IsSystemDefinedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int MaxQueueSize {
            get {
                return this.MaxQueueSizeField;
            }
            set {
                this.MaxQueueSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                this.ModifiedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid NotificationID {
            get {
                return this.NotificationIDField;
            }
            set {
                this.NotificationIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string OutputTime {
            get {
                return this.OutputTimeField;
            }
            set {
                this.OutputTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool PublishResults {
            get {
                return this.PublishResultsField;
            }
            set {
                this.PublishResultsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int RevisionNumber {
            get {
                return this.RevisionNumberField;
            }
            set {
                this.RevisionNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Security {
            get {
                return this.SecurityField;
            }
            set {
                this.SecurityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long SecurityDescriptorID {
            get {
                return this.SecurityDescriptorIDField;
            }
            set {
                this.SecurityDescriptorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int SecurityOwner {
            get {
                return this.SecurityOwnerField;
            }
            set {
                this.SecurityOwnerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid TargetID {
            get {
                return this.TargetIDField;
            }
            set {
                this.TargetIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid TargetVersionId {
            get {
                return this.TargetVersionIdField;
            }
            set {
                this.TargetVersionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid TemplateID {
            get {
                return this.TemplateIDField;
            }
            set {
                this.TemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] TimeRuleAdditionalInfo {
            get {
                return this.TimeRuleAdditionalInfoField;
            }
            set {
                this.TimeRuleAdditionalInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string TimeRuleConfigString {
            get {
                return this.TimeRuleConfigStringField;
            }
            set {
                this.TimeRuleConfigStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool TimeRuleMergeDuplicateItems {
            get {
                return this.TimeRuleMergeDuplicateItemsField;
            }
            set {
                this.TimeRuleMergeDuplicateItemsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid TimeRulePlugInID {
            get {
                return this.TimeRulePlugInIDField;
            }
            set {
                this.TimeRulePlugInIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool UpdateStatus {
            get {
                return this.UpdateStatusField;
            }
            set {
                this.UpdateStatusField = value;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Analysis;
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
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMe;
            }
            set {
                this.IsCheckedOutToMe = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutUserName {
            get {
                return this.CheckOutUserName;
            }
            set {
                this.CheckOutUserName = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutMachineName {
            get {
                return this.CheckOutMachineName;
            }
            set {
                this.CheckOutMachineName = value;
            }
        }

        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return this.CheckOutTime;
            }
            set {
                this.CheckOutTime = value;
            }
        }

        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
            get {
                return this.ModifiedDate;
            }
            set {
                this.ModifiedDate = value;
            }
        }

        int IdcCheckOutInfoHeader.RevisionNumber {
            get {
                return this.RevisionNumber;
            }
            set {
                this.RevisionNumber = value;
            }
        }

        System.DateTime IdcTransactableHeader.CreationDate {
            get {
                return this.CreationDate;
            }
            set {
                this.CreationDate = value;
            }
        }

        bool IdcTransactableHeader.IsSystemDefined {
            get {
                return this.IsSystemDefined;
            }
            set {
                this.IsSystemDefined = value;
            }
        }

        dcSecurityRights IdcSecurityHeader.Security {
            get {
                return (dcSecurityRights)(this.Security);
            }
            set {
                this.Security = (int)value;
            }
        }

        long IdcSecurityHeader.SecurityDescriptorID {
            get {
                return this.SecurityDescriptorID;
            }
            set {
                this.SecurityDescriptorID = value;
            }
        }

        string IdcSecurityHeader.AccessControlList {
            get {
                return this.AccessControlList;
            }
            set {
                this.AccessControlList = value;
            }
        }

        int IdcSecurityHeader.SecurityOwnerId {
            get {
                return this.SecurityOwner;
            }
            set {
                this.SecurityOwner = value;
            }
        }

        internal OSIsoft.AF.Analysis.AFStatus AFStatus {
            [System.Diagnostics.DebuggerStepThrough]
            get {
                return (OSIsoft.AF.Analysis.AFStatus)this.Status;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set {
                this.Status = (byte)value;
            }
        }

        internal AFIdentity TargetTypeIdentity {
            [System.Diagnostics.DebuggerStepThrough]
            get {
                return AFSerialize.DCTopObjectToAFIdentity(this.TargetType);
            }
            [System.Diagnostics.DebuggerStepThrough]
            set {
                this.TargetType = (byte)(AFSerialize.AFIdentityToDCTopObjects(value));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCaseHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCaseHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcEventFrameHeader, IdcBaseElementHeader, IdcObjectHeader, IdcTransactableHeader, IdcCheckOutInfoHeader, IdcSecurityHeader, IdcAnnotatedHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private byte[] AdditionalInfoField;
        
        private System.Guid AnalysisIDField;
        
        private bool AnnotatedField;
        
        private bool AreValuesCapturedField;
        
        private string CategoriesStringField;
        
        private System.DateTime CheckInTimeField;
        
        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private System.DateTime CollectElementsTimeField;
        
        private System.DateTime CollectInputsTimeField;
        
        private System.DateTime CollectTransfersTimeField;
        
        private int CountInputsField;
        
        private int CountInputsBadField;
        
        private int CountOutputsField;
        
        private int CountOutputsBadField;
        
        private System.DateTime CreationDateField;
        
        private System.Guid DatabaseIDField;
        
        private System.Guid DefaultAttributeIDField;
        
        private string DescriptionField;
        
        private System.DateTime EndTimeField;
        
        private System.Guid IDField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsLockedField;
        
        private bool IsPublishedField;
        
        private bool IsSystemDefinedField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;
        
        private System.Guid PreviousCaseIDField;
        
        private System.Guid PrimaryTemplateIDField;
        
        private System.DateTime PublishTimeField;
        
        private int RevisionNumberField;
        
        private System.DateTime RunTimeField;
        
        private int SecurityField;
        
        private long SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private System.DateTime StartTimeField;
        
        private string TargetField;
        
        private System.Guid TargetIDField;
        
        private byte TargetTypeField;
        
        private byte TypeOfAnalysisCaseField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] AdditionalInfo {
            get {
                return this.AdditionalInfoField;
            }
            set {
                this.AdditionalInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid AnalysisID {
            get {
                return this.AnalysisIDField;
            }
            set {
                this.AnalysisIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool Annotated {
            get {
                return this.AnnotatedField;
            }
            set {
                this.AnnotatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool AreValuesCaptured {
            get {
                return this.AreValuesCapturedField;
            }
            set {
                this.AreValuesCapturedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CategoriesString {
            get {
                return this.CategoriesStringField;
            }
            set {
                this.CategoriesStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CheckInTime {
            get {
                return this.CheckInTimeField;
            }
            set {
                this.CheckInTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutMachineName {
            get {
                return this.CheckOutMachineNameField;
            }
            set {
                this.CheckOutMachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CheckOutTime {
            get {
                return this.CheckOutTimeField;
            }
            set {
                this.CheckOutTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutUserName {
            get {
                return this.CheckOutUserNameField;
            }
            set {
                this.CheckOutUserNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CollectElementsTime {
            get {
                return this.CollectElementsTimeField;
            }
            set {
                this.CollectElementsTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CollectInputsTime {
            get {
                return this.CollectInputsTimeField;
            }
            set {
                this.CollectInputsTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CollectTransfersTime {
            get {
                return this.CollectTransfersTimeField;
            }
            set {
                this.CollectTransfersTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int CountInputs {
            get {
                return this.CountInputsField;
            }
            set {
                this.CountInputsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int CountInputsBad {
            get {
                return this.CountInputsBadField;
            }
            set {
                this.CountInputsBadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int CountOutputs {
            get {
                return this.CountOutputsField;
            }
            set {
                this.CountOutputsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int CountOutputsBad {
            get {
                return this.CountOutputsBadField;
            }
            set {
                this.CountOutputsBadField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DefaultAttributeID {
            get {
                return this.DefaultAttributeIDField;
            }
            set {
                this.DefaultAttributeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime EndTime {
            get {
                return this.EndTimeField;
            }
            set {
                this.EndTimeField = value;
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
        internal bool IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMeField;
            }
            set {
                this.IsCheckedOutToMeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsLocked {
            get {
                return this.IsLockedField;
            }
            set {
                this.IsLockedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsPublished {
            get {
                return this.IsPublishedField;
            }
            set {
                this.IsPublishedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsSystemDefined {
            get {
                return this.IsSystemDefinedField;
            }
            set {
                this.IsSystemDefinedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                this.ModifiedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid PreviousCaseID {
            get {
                return this.PreviousCaseIDField;
            }
            set {
                this.PreviousCaseIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid PrimaryTemplateID {
            get {
                return this.PrimaryTemplateIDField;
            }
            set {
                this.PrimaryTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime PublishTime {
            get {
                return this.PublishTimeField;
            }
            set {
                this.PublishTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int RevisionNumber {
            get {
                return this.RevisionNumberField;
            }
            set {
                this.RevisionNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime RunTime {
            get {
                return this.RunTimeField;
            }
            set {
                this.RunTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Security {
            get {
                return this.SecurityField;
            }
            set {
                this.SecurityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long SecurityDescriptorID {
            get {
                return this.SecurityDescriptorIDField;
            }
            set {
                this.SecurityDescriptorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int SecurityOwner {
            get {
                return this.SecurityOwnerField;
            }
            set {
                this.SecurityOwnerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Target {
            get {
                return this.TargetField;
            }
            set {
                this.TargetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid TargetID {
            get {
                return this.TargetIDField;
            }
            set {
                this.TargetIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte TypeOfAnalysisCase {
            get {
                return this.TypeOfAnalysisCaseField;
            }
            set {
                this.TypeOfAnalysisCaseField = value;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Case;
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
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        string IdcBaseElementHeader.Description {
            get {
                return this.Description;
            }
            set {
                this.Description = value;
            }
        }

        System.Guid IdcBaseElementHeader.DatabaseID {
            get {
                return this.DatabaseID;
            }
            set {
                this.DatabaseID = value;
            }
        }

        dcBaseElementType IdcBaseElementHeader.TypeOfElement {
            get {
                return OSIsoft.AF.Service.dcBaseElementType.Case;
            }
            set {
            }
        }

        System.Guid IdcBaseElementHeader.PrimaryTemplateID {
            get {
                return this.PrimaryTemplateID;
            }
            set {
                this.PrimaryTemplateID = value;
            }
        }

        string IdcBaseElementHeader.CategoriesString {
            get {
                return this.CategoriesString;
            }
            set {
                this.CategoriesString = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultAttributeID {
            get {
                return this.DefaultAttributeID;
            }
            set {
                this.DefaultAttributeID = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultInputPortID {
            get {
                return System.Guid.Empty;
            }
            set {
            }
        }

        System.Guid IdcBaseElementHeader.DefaultOutputPortID {
            get {
                return System.Guid.Empty;
            }
            set {
            }
        }

        System.Guid IdcBaseElementHeader.DefaultUndirectedPortID {
            get {
                return System.Guid.Empty;
            }
            set {
            }
        }

        System.Guid IdcEventFrameHeader.AnalysisID {
            get {
                return this.AnalysisID;
            }
            set {
                this.AnalysisID = value;
            }
        }

        bool IdcEventFrameHeader.HasChildEventFrames {
            get {
                return false;
            }
            set {
            }
        }

        bool IdcEventFrameHeader.HasChildElements {
            get {
                return false;
            }
            set {
            }
        }

        bool IdcEventFrameHeader.AreValuesCaptured {
            get {
                return this.AreValuesCaptured;
            }
            set {
                this.AreValuesCaptured = value;
            }
        }

        bool IdcEventFrameHeader.IsLocked {
            get {
                return this.IsLocked;
            }
            set {
                this.IsLocked = value;
            }
        }

        bool IdcEventFrameHeader.IsRoot {
            get {
                return false;
            }
            set {
            }
        }

        System.DateTime IdcEventFrameHeader.StartTime {
            get {
                return this.StartTime;
            }
            set {
                this.StartTime = value;
            }
        }

        System.DateTime IdcEventFrameHeader.EndTime {
            get {
                return this.EndTime;
            }
            set {
                this.EndTime = value;
            }
        }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMe;
            }
            set {
                this.IsCheckedOutToMe = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutUserName {
            get {
                return this.CheckOutUserName;
            }
            set {
                this.CheckOutUserName = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutMachineName {
            get {
                return this.CheckOutMachineName;
            }
            set {
                this.CheckOutMachineName = value;
            }
        }

        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return this.CheckOutTime;
            }
            set {
                this.CheckOutTime = value;
            }
        }

        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
            get {
                return this.ModifiedDate;
            }
            set {
                this.ModifiedDate = value;
            }
        }

        int IdcCheckOutInfoHeader.RevisionNumber {
            get {
                return this.RevisionNumber;
            }
            set {
                this.RevisionNumber = value;
            }
        }

        System.DateTime IdcTransactableHeader.CreationDate {
            get {
                return this.CreationDate;
            }
            set {
                this.CreationDate = value;
            }
        }

        bool IdcTransactableHeader.IsSystemDefined {
            get {
                return this.IsSystemDefined;
            }
            set {
                this.IsSystemDefined = value;
            }
        }

        dcSecurityRights IdcSecurityHeader.Security {
            get {
                return (dcSecurityRights)(this.Security);
            }
            set {
                this.Security = (int)value;
            }
        }

        long IdcSecurityHeader.SecurityDescriptorID {
            get {
                return this.SecurityDescriptorID;
            }
            set {
                this.SecurityDescriptorID = value;
            }
        }

        string IdcSecurityHeader.AccessControlList {
            get {
                return this.AccessControlList;
            }
            set {
                this.AccessControlList = value;
            }
        }

        int IdcSecurityHeader.SecurityOwnerId {
            get {
                return this.SecurityOwner;
            }
            set {
                this.SecurityOwner = value;
            }
        }

        internal AFIdentity TargetTypeIdentity {
            [System.Diagnostics.DebuggerStepThrough]
            get {
                return AFSerialize.DCTopObjectToAFIdentity(this.TargetType);
            }
            [System.Diagnostics.DebuggerStepThrough]
            set {
                this.TargetType = (byte)AFSerialize.AFIdentityToDCTopObjects(value);
            }
        }

        public bool IsAnnotated {
            get {
                return this.Annotated;
            }
            set {
                this.Annotated = value;
            }
        }
    }
}
