namespace OSIsoft.AF.Service {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementTemplateHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElementTemplateHeader : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcTransactableHeader, OSIsoft.AF.Service.IdcObjectHeader, OSIsoft.AF.Service.IdcCheckOutInfoHeader, OSIsoft.AF.Service.IdcSecurityHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccessControlListField;
        
        private bool AllowElementToExtendField;
        
        private System.Guid AnalysisTemplateIDField;
        
        private byte AutoCreateField;
        
        private System.Guid BaseTemplateIDField;
        
        private bool BaseTemplateOnlyField;
        
        private bool CanBeAcknowledgedField;
        
        private string CategoriesStringField;
        
        private bool ChangeOnlyField;
        
        private string CheckOutMachineNameField;
        
        private System.DateTime CheckOutTimeField;
        
        private string CheckOutUserNameField;
        
        private System.DateTime CreationDateField;
        
        private System.Guid DatabaseIDField;
        
        private System.Guid DefaultAttributeIDField;
        
        private System.Guid DefaultInputPortIDField;
        
        private System.Guid DefaultOutputPortIDField;
        
        private System.Guid DefaultUndirectedPortIDField;
        
        private string DescriptionField;
        
        private int ElementTypeField;
        
        private long ExpirationPeriodField;
        
        private byte FallingBehindOptionField;
        
        private bool HasAnalysesField;
        
        private bool HasNotificationsField;
        
        private System.Guid IDField;
        
        private byte InstanceTypeField;
        
        private bool IsCheckedOutToMeField;
        
        private bool IsSystemDefinedField;
        
        private int MinAcknowledgementsField;
        
        private System.DateTime ModifiedDateField;
        
        private string NameField;
        
        private string NamingPatternField;
        
        private long NonrepititionIntervalField;
        
        private byte PriorityField;
        
        private long ResendIntervalField;
        
        private int RevisionNumberField;
        
        private int SecurityField;
        
        private long SecurityDescriptorIDField;
        
        private int SecurityOwnerField;
        
        private byte SeverityField;
        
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
        internal bool AllowElementToExtend {
            get {
                return this.AllowElementToExtendField;
            }
            set {
                this.AllowElementToExtendField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid AnalysisTemplateID {
            get {
                return this.AnalysisTemplateIDField;
            }
            set {
                this.AnalysisTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte AutoCreate {
            get {
                return this.AutoCreateField;
            }
            set {
                this.AutoCreateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid BaseTemplateID {
            get {
                return this.BaseTemplateIDField;
            }
            set {
                this.BaseTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool BaseTemplateOnly {
            get {
                return this.BaseTemplateOnlyField;
            }
            set {
                this.BaseTemplateOnlyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool CanBeAcknowledged {
            get {
                return this.CanBeAcknowledgedField;
            }
            set {
                this.CanBeAcknowledgedField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ChangeOnly {
            get {
                return this.ChangeOnlyField;
            }
            set {
                this.ChangeOnlyField = value;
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
        internal System.Guid DefaultAttributeID {
            get {
                return this.DefaultAttributeIDField;
            }
            set {
                this.DefaultAttributeIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DefaultInputPortID {
            get {
                return this.DefaultInputPortIDField;
            }
            set {
                this.DefaultInputPortIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DefaultOutputPortID {
            get {
                return this.DefaultOutputPortIDField;
            }
            set {
                this.DefaultOutputPortIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DefaultUndirectedPortID {
            get {
                return this.DefaultUndirectedPortIDField;
            }
            set {
                this.DefaultUndirectedPortIDField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int ElementType {
            get {
                return this.ElementTypeField;
            }
            set {
                this.ElementTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long ExpirationPeriod {
            get {
                return this.ExpirationPeriodField;
            }
            set {
                this.ExpirationPeriodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte FallingBehindOption {
            get {
                return this.FallingBehindOptionField;
            }
            set {
                this.FallingBehindOptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool HasAnalyses {
            get {
                return this.HasAnalysesField;
            }
            set {
                this.HasAnalysesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool HasNotifications {
            get {
                return this.HasNotificationsField;
            }
            set {
                this.HasNotificationsField = value;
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
        internal byte InstanceType {
            get {
                return this.InstanceTypeField;
            }
            set {
                this.InstanceTypeField = value;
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
        internal int MinAcknowledgements {
            get {
                return this.MinAcknowledgementsField;
            }
            set {
                this.MinAcknowledgementsField = value;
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
        internal string NamingPattern {
            get {
                return this.NamingPatternField;
            }
            set {
                this.NamingPatternField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long NonrepititionInterval {
            get {
                return this.NonrepititionIntervalField;
            }
            set {
                this.NonrepititionIntervalField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long ResendInterval {
            get {
                return this.ResendIntervalField;
            }
            set {
                this.ResendIntervalField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte Severity {
            get {
                return this.SeverityField;
            }
            set {
                this.SeverityField = value;
            }
        }
        
        OSIsoft.AF.AFIdentity OSIsoft.AF.Service.IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.ElementTemplate;
            }
        }
        
        System.Guid OSIsoft.AF.Service.IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcObjectHeader.Name {
            get {
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }
        
        public OSIsoft.AF.Service.dcBaseElementType InstanceElementType {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((OSIsoft.AF.Service.dcBaseElementType)(this.InstanceType));
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set {
                this.InstanceType = ((byte)(value));
            }
        }
        
        internal OSIsoft.AF.Asset.AFElementType AFElementType {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((OSIsoft.AF.Asset.AFElementType)(this.ElementType));
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set {
                this.ElementType = ((int)(value));
            }
        }
        
        internal OSIsoft.AF.EventFrame.AFSeverity AFSeverity {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((OSIsoft.AF.EventFrame.AFSeverity)(this.Severity));
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set {
                this.Severity = ((byte)(value));
            }
        }
        
        internal OSIsoft.AF.Notification.AFNotificationTemplate.AutoCreateOption AutoCreateNotification {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((OSIsoft.AF.Notification.AFNotificationTemplate.AutoCreateOption)(this.AutoCreate));
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set {
                this.AutoCreate = ((byte)(value));
            }
        }
        
        internal OSIsoft.AF.Analysis.AFPriority AFPriority {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((OSIsoft.AF.Analysis.AFPriority)(this.Priority));
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set {
                this.Priority = ((byte)(value));
            }
        }
        
        bool OSIsoft.AF.Service.IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return this.IsCheckedOutToMe;
            }
            set {
                this.IsCheckedOutToMe = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcCheckOutInfoHeader.CheckOutUserName {
            get {
                return this.CheckOutUserName;
            }
            set {
                this.CheckOutUserName = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcCheckOutInfoHeader.CheckOutMachineName {
            get {
                return this.CheckOutMachineName;
            }
            set {
                this.CheckOutMachineName = value;
            }
        }
        
        System.DateTime OSIsoft.AF.Service.IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return this.CheckOutTime;
            }
            set {
                this.CheckOutTime = value;
            }
        }
        
        System.DateTime OSIsoft.AF.Service.IdcCheckOutInfoHeader.ModifyDate {
            get {
                return this.ModifiedDate;
            }
            set {
                this.ModifiedDate = value;
            }
        }
        
        int OSIsoft.AF.Service.IdcCheckOutInfoHeader.RevisionNumber {
            get {
                return this.RevisionNumber;
            }
            set {
                this.RevisionNumber = value;
            }
        }
        
        System.DateTime OSIsoft.AF.Service.IdcTransactableHeader.CreationDate {
            get {
                return this.CreationDate;
            }
            set {
                this.CreationDate = value;
            }
        }
        
        bool OSIsoft.AF.Service.IdcTransactableHeader.IsSystemDefined {
            get {
                return this.IsSystemDefined;
            }
            set {
                this.IsSystemDefined = value;
            }
        }
        
        OSIsoft.AF.Service.dcSecurityRights OSIsoft.AF.Service.IdcSecurityHeader.Security {
            get {
                return ((OSIsoft.AF.Service.dcSecurityRights)(this.Security));
            }
            set {
                this.Security = ((int)(value));
            }
        }
        
        long OSIsoft.AF.Service.IdcSecurityHeader.SecurityDescriptorID {
            get {
                return this.SecurityDescriptorID;
            }
            set {
                this.SecurityDescriptorID = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcSecurityHeader.AccessControlList {
            get {
                return this.AccessControlList;
            }
            set {
                this.AccessControlList = value;
            }
        }
        
        int OSIsoft.AF.Service.IdcSecurityHeader.SecurityOwnerId {
            get {
                return this.SecurityOwner;
            }
            set {
                this.SecurityOwner = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeTemplate", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeTemplate : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcObjectData, OSIsoft.AF.Service.IdcParentIDHeader, OSIsoft.AF.Service.IdcObjectHeader, OSIsoft.AF.Service.IdcAFValueValue {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte ActualTypeField;
        
        private OSIsoft.AF.Service.dcAttributeTemplateCategory[] AttributeCategoriesField;
        
        private string ConfigStringField;
        
        private System.Guid DataReferenceIDField;
        
        private System.Guid DefaultUOMIDField;
        
        private string DescriptionField;
        
        private System.Nullable<int> DisplayDigitsField;
        
        private System.Guid IDField;
        
        private bool IsConfigurationItemField;
        
        private bool IsExcludedField;
        
        private bool IsHiddenField;
        
        private bool IsIndexedField;
        
        private bool IsManualDataEntryField;
        
        private string NameField;
        
        private System.Guid ParentIDField;
        
        private byte TraitField;
        
        private byte[] ValueField;
        
        private double ValueDoubleField;
        
        private System.Guid ValueGuidField;
        
        private long ValueIntField;
        
        private string ValueStringField;
        
        private byte[] ValueTypeField;
        
        private byte[] ValueTypeQualifierField;
        
        private System.Collections.Generic.List<OSIsoft.AF.Service.dcAttributeTemplateCategory> _attributeCategoryList;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ActualType {
            get {
                return this.ActualTypeField;
            }
            set {
                this.ActualTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttributeTemplateCategory[] AttributeCategories {
            get {
                return this.AttributeCategoriesField;
            }
            set {
                this.AttributeCategoriesField = value;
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
        internal System.Guid DataReferenceID {
            get {
                return this.DataReferenceIDField;
            }
            set {
                this.DataReferenceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DefaultUOMID {
            get {
                return this.DefaultUOMIDField;
            }
            set {
                this.DefaultUOMIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Nullable<int> DisplayDigits {
            get {
                return this.DisplayDigitsField;
            }
            set {
                this.DisplayDigitsField = value;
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
        internal bool IsConfigurationItem {
            get {
                return this.IsConfigurationItemField;
            }
            set {
                this.IsConfigurationItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsExcluded {
            get {
                return this.IsExcludedField;
            }
            set {
                this.IsExcludedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsHidden {
            get {
                return this.IsHiddenField;
            }
            set {
                this.IsHiddenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsIndexed {
            get {
                return this.IsIndexedField;
            }
            set {
                this.IsIndexedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsManualDataEntry {
            get {
                return this.IsManualDataEntryField;
            }
            set {
                this.IsManualDataEntryField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ParentID {
            get {
                return this.ParentIDField;
            }
            set {
                this.ParentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte Trait {
            get {
                return this.TraitField;
            }
            set {
                this.TraitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal double ValueDouble {
            get {
                return this.ValueDoubleField;
            }
            set {
                this.ValueDoubleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ValueGuid {
            get {
                return this.ValueGuidField;
            }
            set {
                this.ValueGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long ValueInt {
            get {
                return this.ValueIntField;
            }
            set {
                this.ValueIntField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ValueString {
            get {
                return this.ValueStringField;
            }
            set {
                this.ValueStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] ValueType {
            get {
                return this.ValueTypeField;
            }
            set {
                this.ValueTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] ValueTypeQualifier {
            get {
                return this.ValueTypeQualifierField;
            }
            set {
                this.ValueTypeQualifierField = value;
            }
        }
        
        OSIsoft.AF.Service.IdcObjectHeader OSIsoft.AF.Service.IdcObjectData.Header {
            get {
                return this;
            }
        }
        
        OSIsoft.AF.AFIdentity OSIsoft.AF.Service.IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.AttributeTemplate;
            }
        }
        
        System.Guid OSIsoft.AF.Service.IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcObjectHeader.Name {
            get {
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }
        
        System.Guid OSIsoft.AF.Service.IdcParentIDHeader.ParentID {
            get {
                return this.ParentID;
            }
            set {
                this.ParentID = value;
            }
        }
        
        OSIsoft.AF.Service.dcActualType OSIsoft.AF.Service.IdcAFValueValue.ActualType {
            get {
                return ((OSIsoft.AF.Service.dcActualType)(this.ActualType));
            }
            set {
                this.ActualType = ((byte)(value));
            }
        }
        
        long OSIsoft.AF.Service.IdcAFValueValue.ValueInt {
            get {
                return this.ValueInt;
            }
            set {
                this.ValueInt = value;
            }
        }
        
        System.Guid OSIsoft.AF.Service.IdcAFValueValue.ValueGuid {
            get {
                return this.ValueGuid;
            }
            set {
                this.ValueGuid = value;
            }
        }
        
        double OSIsoft.AF.Service.IdcAFValueValue.ValueDouble {
            get {
                return this.ValueDouble;
            }
            set {
                this.ValueDouble = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcAFValueValue.ValueString {
            get {
                return this.ValueString;
            }
            set {
                this.ValueString = value;
            }
        }
        
        byte[] OSIsoft.AF.Service.IdcAFValueValue.Value {
            get {
                return this.Value;
            }
            set {
                this.Value = value;
            }
        }
        
        public OSIsoft.AF.Service.dcAttributeTrait TraitID {
            get {
                return ((OSIsoft.AF.Service.dcAttributeTrait)(this.Trait));
            }
            set {
                this.Trait = ((byte)(value));
            }
        }
        
        internal System.Collections.Generic.List<OSIsoft.AF.Service.dcAttributeTemplateCategory> AttributeCategoryList {
            get {
                if ((this._attributeCategoryList == null)) {
                    this._attributeCategoryList = new System.Collections.Generic.List<OSIsoft.AF.Service.dcAttributeTemplateCategory>();
                }
                return this._attributeCategoryList;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeTemplateCategory", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeTemplateCategory : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcObjectHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IDField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        
        OSIsoft.AF.AFIdentity OSIsoft.AF.Service.IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.CategoryAttribute;
            }
        }
        
        System.Guid OSIsoft.AF.Service.IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }
        
        string OSIsoft.AF.Service.IdcObjectHeader.Name {
            get {
                return string.Empty;
            }
            set {
                // no use;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcEnumerationSet", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcEnumerationSet : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcObjectData {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private OSIsoft.AF.Service.dcEnumerationValue[] EnumerationValuesField;
        private OSIsoft.AF.Service.dcEnumerationSetHeader HeaderField;
        private System.Collections.Generic.List<OSIsoft.AF.Service.dcEnumerationValue> _enumerationValueList;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcEnumerationValue[] EnumerationValues {
            get {
                return this.EnumerationValuesField;
            }
            set {
                this.EnumerationValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcEnumerationSetHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        OSIsoft.AF.Service.IdcObjectHeader OSIsoft.AF.Service.IdcObjectData.Header {
            get {
                return this.Header;
            }
        }
        
        internal System.Collections.Generic.List<OSIsoft.AF.Service.dcEnumerationValue> EnumerationValueList {
            get {
                if ((this._enumerationValueList == null)) {
                    this._enumerationValueList = new System.Collections.Generic.List<OSIsoft.AF.Service.dcEnumerationValue>();
                }
                return this._enumerationValueList;
            }
        }
    }
}
