namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementPathHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementStringKeyHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementGuidKeyHeader))]
    internal class dcElementHeader : DatabaseTable, IdcBaseElementHeader, IdcObjectHeader, IdcTransactableHeader, IdcCheckOutInfoHeader, IdcVersionHeader, IdcSecurityHeader, IdcAnnotatedHeader {

        private string AccessControlListField;

        private bool AnalysesCreatedField;

        private bool AnnotatedField;

        private string CategoriesStringField;

        private string CheckOutMachineNameField;

        private System.DateTime CheckOutTimeField;

        private string CheckOutUserNameField;

        private bool CheckedOutClientOnlyField;

        private string CommentField;

        private System.DateTime CreationDateField;

        private string CreatorField;

        private System.Guid DatabaseIDField;

        private System.Guid DatabaseReferenceTypeIDField;

        private System.Guid DefaultAttributeIDField;

        private System.Guid DefaultInputPortIDField;

        private System.Guid DefaultOutputPortIDField;

        private System.Guid DefaultUndirectedPortIDField;

        private string DescriptionField;

        private System.DateTime EffectiveDateField;

        private bool HasAnalysesField;

        private bool HasChildElementsField;

        private bool HasDataReferenceField;

        private bool HasMultipleVersionsField;

        private bool HasNotificationsField;

        private System.Guid IDField;

        private System.DateTime IneffectiveDateField;

        private bool IsCheckedOutToMeField;

        private bool IsSystemDefinedField;

        private System.DateTime ModifiedDateField;

        private string ModifierField;

        private string NameField;

        private bool NotificationRulesCreatedField;

        private System.DateTime ObsoleteDateField;

        private System.Guid OwnerIDField;

        private bool OwnerSetBySDKField;

        private byte OwnerStrengthField;

        private System.Guid PrimaryTemplateIDField;

        private int RevisionNumberField;

        private int SecurityField;

        private long SecurityDescriptorIDField;

        private int SecurityOwnerField;

        private byte TypeOfElementField;

        private System.Guid VersionIDField;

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
        internal bool AnalysesCreated {
            get {
                return this.AnalysesCreatedField;
            }
            set {
                this.AnalysesCreatedField = value;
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
        internal bool CheckedOutClientOnly {
            get {
                return this.CheckedOutClientOnlyField;
            }
            set {
                this.CheckedOutClientOnlyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Comment {
            get {
                return this.CommentField;
            }
            set {
                this.CommentField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Creator {
            get {
                return this.CreatorField;
            }
            set {
                this.CreatorField = value;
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
        internal System.Guid DatabaseReferenceTypeID {
            get {
                return this.DatabaseReferenceTypeIDField;
            }
            set {
                this.DatabaseReferenceTypeIDField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime EffectiveDate {
            get {
                return this.EffectiveDateField;
            }
            set {
                this.EffectiveDateField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool HasChildElements {
            get {
                return this.HasChildElementsField;
            }
            set {
                this.HasChildElementsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool HasDataReference {
            get {
                return this.HasDataReferenceField;
            }
            set {
                this.HasDataReferenceField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool HasMultipleVersions {
            get {
                return this.HasMultipleVersionsField;
            }
            set {
                this.HasMultipleVersionsField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime IneffectiveDate {
            get {
                return this.IneffectiveDateField;
            }
            set {
                this.IneffectiveDateField = value;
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
        internal System.DateTime ModifiedDate {
            get {
                return this.ModifiedDateField;
            }
            set {
                this.ModifiedDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Modifier {
            get {
                return this.ModifierField;
            }
            set {
                this.ModifierField = value;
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
        internal bool NotificationRulesCreated {
            get {
                return this.NotificationRulesCreatedField;
            }
            set {
                this.NotificationRulesCreatedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ObsoleteDate {
            get {
                return this.ObsoleteDateField;
            }
            set {
                this.ObsoleteDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid OwnerID {
            get {
                return this.OwnerIDField;
            }
            set {
                this.OwnerIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool OwnerSetBySDK {
            get {
                return this.OwnerSetBySDKField;
            }
            set {
                this.OwnerSetBySDKField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte OwnerStrength {
            get {
                return this.OwnerStrengthField;
            }
            set {
                this.OwnerStrengthField = value;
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
        internal byte TypeOfElement {
            get {
                return this.TypeOfElementField;
            }
            set {
                this.TypeOfElementField = value;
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

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Element;
            }
        }

        System.Guid IdcObjectHeader.UniqueID {
            get {
                return ID;
            }
            set {
                ID = value;
            }
        }

        string IdcObjectHeader.Name {
            get {
                return Name;
            }
            set {
                Name = value;
            }
        }

        public dcBaseElementType ElementType {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return ((dcBaseElementType)(this.TypeOfElement));
            }
        }

        public OSIsoft.AF.Asset.AFReferenceStrength OwnerReferenceStrength {
            get {
                return ((OSIsoft.AF.Asset.AFReferenceStrength)(OwnerStrength));
            }
            set {
                OwnerStrength = (byte)value;
            }
        }

        string IdcBaseElementHeader.Description {
            get {
                return Description;
            }
            set {
                Description = value;
            }
        }

        System.Guid IdcBaseElementHeader.DatabaseID {
            get {
                return DatabaseID;
            }
            set {
                DatabaseID = value;
            }
        }

        dcBaseElementType IdcBaseElementHeader.TypeOfElement {
            get {
                return ((dcBaseElementType)(TypeOfElement));
            }
            set {
                TypeOfElement = (byte)value;
            }
        }

        System.Guid IdcBaseElementHeader.PrimaryTemplateID {
            get {
                return PrimaryTemplateID;
            }
            set {
                PrimaryTemplateID = value;
            }
        }

        string IdcBaseElementHeader.CategoriesString {
            get {
                return CategoriesString;
            }
            set {
                CategoriesString = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultAttributeID {
            get {
                return DefaultAttributeID;
            }
            set {
                DefaultAttributeID = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultInputPortID {
            get {
                return DefaultInputPortID;
            }
            set {
                DefaultInputPortID = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultOutputPortID {
            get {
                return DefaultOutputPortID;
            }
            set {
                DefaultOutputPortID = value;
            }
        }

        System.Guid IdcBaseElementHeader.DefaultUndirectedPortID {
            get {
                return DefaultUndirectedPortID;
            }
            set {
                DefaultUndirectedPortID = value;
            }
        }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe {
            get {
                return IsCheckedOutToMe;
            }
            set {
                IsCheckedOutToMe = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutUserName {
            get {
                return CheckOutUserName;
            }
            set {
                CheckOutUserName = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutMachineName {
            get {
                return CheckOutMachineName;
            }
            set {
                CheckOutMachineName = value;
            }
        }

        System.DateTime IdcCheckOutInfoHeader.CheckOutTime {
            get {
                return CheckOutTime;
            }
            set {
                CheckOutTime = value;
            }
        }

        System.DateTime IdcCheckOutInfoHeader.ModifyDate {
            get {
                return ModifiedDate;
            }
            set {
                ModifiedDate = value;
            }
        }

        int IdcCheckOutInfoHeader.RevisionNumber {
            get {
                return RevisionNumber;
            }
            set {
                RevisionNumber = value;
            }
        }

        System.DateTime IdcTransactableHeader.CreationDate {
            get {
                return CreationDate;
            }
            set {
                CreationDate = value;
            }
        }

        bool IdcTransactableHeader.IsSystemDefined {
            get {
                return IsSystemDefined;
            }
            set {
                IsSystemDefined = value;
            }
        }

        System.Guid IdcVersionHeader.VersionID {
            get {
                return VersionID;
            }
            set {
                VersionID = value;
            }
        }

        string IdcVersionHeader.Comment {
            get {
                return Comment;
            }
            set {
                Comment = value;
            }
        }

        string IdcVersionHeader.Creator {
            get {
                return Creator;
            }
            set {
                Creator = value;
            }
        }

        System.DateTime IdcVersionHeader.CreationDate {
            get {
                return CreationDate;
            }
            set {
                CreationDate = value;
            }
        }

        string IdcVersionHeader.Modifier {
            get {
                return Modifier;
            }
            set {
                Modifier = value;
            }
        }

        System.DateTime IdcVersionHeader.EffectiveDate {
            get {
                return EffectiveDate;
            }
            set {
                EffectiveDate = value;
            }
        }

        System.DateTime IdcVersionHeader.ObsoleteDate {
            get {
                return ObsoleteDate;
            }
            set {
                ObsoleteDate = value;
            }
        }

        System.DateTime IdcVersionHeader.IneffectiveDate {
            get {
                return IneffectiveDate;
            }
            set {
                IneffectiveDate = value;
            }
        }

        bool IdcVersionHeader.HasMultipleVersions {
            get {
                return HasMultipleVersions;
            }
            set {
                HasMultipleVersions = value;
            }
        }

        dcSecurityRights IdcSecurityHeader.Security {
            get {
                return ((dcSecurityRights)(Security));
            }
            set {
                Security = (int)value;
            }
        }

        long IdcSecurityHeader.SecurityDescriptorID {
            get {
                return SecurityDescriptorID;
            }
            set {
                SecurityDescriptorID = value;
            }
        }

        string IdcSecurityHeader.AccessControlList {
            get {
                return AccessControlList;
            }
            set {
                AccessControlList = value;
            }
        }

        int IdcSecurityHeader.SecurityOwnerId {
            get {
                return SecurityOwner;
            }
            set {
                SecurityOwner = value;
            }
        }

        public bool IsAnnotated {
            get {
                return Annotated;
            }
            set {
                Annotated = value;
            }
        }
    }
}
