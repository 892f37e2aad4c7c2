namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcObjectIdentity", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcObjectIdentity : object, System.Runtime.Serialization.IExtensibleDataObject {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private System.Guid DatabaseIDField;

        private System.Guid IDField;

        private string NameField;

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
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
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

        public OSIsoft.AF.AFIdentity AFIdentity
        {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            get { return AFSerialize.DCTopObjectToAFIdentity((int)this.Type); }
        }

        internal dcObjectIdentity()
            : base() {
        }

        internal dcObjectIdentity(OSIsoft.AF.AFObject item)
            : this() {
            this.DatabaseID = ((item.MyDatabase != null) ? item.MyDatabase.ID : System.Guid.Empty);
            this.Type = (byte)AFSerialize.AFIdentityToDCTopObjects(item.Identity);
            OSIsoft.AF.Asset.AFReferenceType asRef = item as OSIsoft.AF.Asset.AFReferenceType;

            this.ID = ((asRef != null) ? asRef.RawID : item.ID);
            this.Name = item.GetMyName(); 

            if (item.AFVersion != null)
            {
                VersionID = item.AFVersion.VersionID;
            }
        }

        internal dcObjectIdentity(OSIsoft.AF.AFIdentity identity, System.Guid id) 
            : this(identity, id, string.Empty)
        { }

        internal dcObjectIdentity(OSIsoft.AF.AFIdentity identity, System.Guid id, string name) 
            : this(identity, id, name, System.Guid.Empty)
        { }
    
        internal dcObjectIdentity(OSIsoft.AF.AFIdentity identity, System.Guid id, string name, System.Guid versionID)
            : this(Guid.Empty, identity, id, name, versionID)
        { }

        internal dcObjectIdentity(System.Guid databaseID, OSIsoft.AF.AFIdentity identity, System.Guid id, string name, System.Guid versionID)
            : this(databaseID, AFSerialize.AFIdentityToDCTopObjects(identity), id, name, versionID)
        { }

        internal dcObjectIdentity(dcTopObjects type, System.Guid id) 
                : this(type, id, string.Empty)
        { }

        internal dcObjectIdentity(dcTopObjects type, System.Guid id, string name) 
            : this(System.Guid.Empty, type, id, name)
        { }
    
        internal dcObjectIdentity(System.Guid databaseID, dcTopObjects type, System.Guid id, string name)
            : this(databaseID, type, id, name, Guid.Empty)
        { }

        internal dcObjectIdentity(dcTopObjects type, System.Guid id, string name, System.Guid versionID)
            : this(Guid.Empty, type, id, name, versionID)
        { }

        internal dcObjectIdentity(System.Guid databaseID, dcTopObjects type, System.Guid id, string name, System.Guid versionID) : base() {
            this.DatabaseID = databaseID;
            this.Type = (byte)type;
            this.ID = id;
            this.Name = name;
            this.VersionID = versionID;
        }
    }

    /// <summary> Represents a table. </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcTable", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTable : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcObjectData, OSIsoft.AF.Service.IdcAFFileData, OSIsoft.AF.Service.IdcExtendedProperties {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private OSIsoft.AF.Service.dcCategoryReference[] CategoriesTableField;

        private OSIsoft.AF.Service.dcExtendedProperty[] ExtendedPropertiesField;

        private OSIsoft.AF.Service.dcFile[] FilesField;

        private OSIsoft.AF.Service.dcTableHeader HeaderField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary> Collection of categories. </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcCategoryReference[] CategoriesTable {
            get {
                return this.CategoriesTableField;
            }
            set {
                this.CategoriesTableField = value;
            }
        }

        /// <summary> Collection of extended properties. </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcTableHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header
        {
            get { return Header; }
        }

        dcFile[] IdcAFFileData.Files
        {
            get { return Files; }
            set { Files = value; }
        }

        dcFile IdcAFFileData.FindFile(Guid id)
        {
            return dcAFFileData.FindFile(id, ref _fileDict, Files);
        }
        
        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties
        {
            get { return ExtendedProperties; }
            set { ExtendedProperties = value; }
        }

        bool IdcExtendedProperties.HasExtendedProperties
        {
            get { return _extendedPropertyList != null; }
        }

        #region Helpers

        /// <summary>
        /// Gets the extended properties as a list.
        /// </summary>
        /// <value>The extended properties as a list.</value>
        internal System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList
        {
            get
            {
                if (_extendedPropertyList == null)
                {
                    _extendedPropertyList = new System.Collections.Generic.List<dcExtendedProperty>();
                }
                return _extendedPropertyList;
            }
        }

        System.Collections.Generic.List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList
        {
            [System.Diagnostics.DebuggerStepThroughAttribute()]
            get { return ExtendedPropertyList; }
        }


        /// <summary>
        /// Gets the categories as a list of references.
        /// </summary>
        /// <value>The categories as a list of references.</value>
        internal System.Collections.Generic.List<dcCategoryReference> CategoriesTableList
        {
            get
            {
                if (_categoriesTableList == null)
                {
                    _categoriesTableList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return _categoriesTableList;
            }
        }

        /// <summary>
        /// Gets the categories as a list of category objects.
        /// </summary>
        /// <value>The categories as a list of category objects.</value>
        internal System.Collections.Generic.List<OSIsoft.AF.AFCategory> CategoriesStringList
        {
            get
            {
                if (_categoriesStringList == null)
                {
                    _categoriesStringList = new System.Collections.Generic.List<OSIsoft.AF.AFCategory>();
                }
                return _categoriesStringList;
            }
        }

        #endregion

        #region Private fields

        private System.Collections.Generic.Dictionary<Guid, dcFile> _fileDict;
        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;
        private System.Collections.Generic.List<dcCategoryReference> _categoriesTableList;
        private System.Collections.Generic.List<OSIsoft.AF.AFCategory> _categoriesStringList;

        #endregion
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcTableHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTableHeader : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcTransactableHeader, OSIsoft.AF.Service.IdcObjectHeader, OSIsoft.AF.Service.IdcCheckOutInfoHeader, OSIsoft.AF.Service.IdcVersionHeader, OSIsoft.AF.Service.IdcSecurityHeader {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string AccessControlListField;

        private long CacheIntervalField;

        private string CategoriesStringField;

        private string CheckOutMachineNameField;

        private System.DateTime CheckOutTimeField;

        private string CheckOutUserNameField;

        private string CommandField;

        private string CommentField;

        private string ConnectionField;

        private bool ConvertToLocalTimeField;

        private System.DateTime CreationDateField;

        private string CreatorField;

        private string DataAdapterNameField;

        private string DataTableField;

        private System.Guid DatabaseIDField;

        private string DescriptionField;

        private System.DateTime EffectiveDateField;

        private bool ExternallyPersistedField;

        private bool HasMultipleVersionsField;

        private System.Guid IDField;

        private bool ImpersonateUserField;

        private System.DateTime IneffectiveDateField;

        private bool IsCheckedOutToMeField;

        private bool IsSystemDefinedField;

        private System.DateTime ModifiedDateField;

        private string ModifierField;

        private string NameField;

        private System.DateTime ObsoleteDateField;

        private System.Guid OwnerIDField;

        private byte[] PasswordField;

        private int RevisionNumberField;

        private string SchemaField;

        private int SecurityField;

        private long SecurityDescriptorIDField;

        private int SecurityOwnerField;

        private string TimeZoneNameField;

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
        internal string AccessControlList {
            get {
                return this.AccessControlListField;
            }
            set {
                this.AccessControlListField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long CacheInterval {
            get {
                return this.CacheIntervalField;
            }
            set {
                this.CacheIntervalField = value;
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
        internal string Command {
            get {
                return this.CommandField;
            }
            set {
                this.CommandField = value;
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
        internal string Connection {
            get {
                return this.ConnectionField;
            }
            set {
                this.ConnectionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ConvertToLocalTime {
            get {
                return this.ConvertToLocalTimeField;
            }
            set {
                this.ConvertToLocalTimeField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string DataAdapterName {
            get {
                return this.DataAdapterNameField;
            }
            set {
                this.DataAdapterNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string DataTable {
            get {
                return this.DataTableField;
            }
            set {
                this.DataTableField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EffectiveDate {
            get {
                return this.EffectiveDateField;
            }
            set {
                this.EffectiveDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ExternallyPersisted {
            get {
                return this.ExternallyPersistedField;
            }
            set {
                this.ExternallyPersistedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool HasMultipleVersions {
            get {
                return this.HasMultipleVersionsField;
            }
            set {
                this.HasMultipleVersionsField = value;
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
        internal bool ImpersonateUser {
            get {
                return this.ImpersonateUserField;
            }
            set {
                this.ImpersonateUserField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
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

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        internal System.DateTime ObsoleteDate {
            get {
                return this.ObsoleteDateField;
            }
            set {
                this.ObsoleteDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid OwnerID {
            get {
                return this.OwnerIDField;
            }
            set {
                this.OwnerIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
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
        internal string Schema {
            get {
                return this.SchemaField;
            }
            set {
                this.SchemaField = value;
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
        internal string TimeZoneName {
            get {
                return this.TimeZoneNameField;
            }
            set {
                this.TimeZoneNameField = value;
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

        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity
        {
            get { return OSIsoft.AF.AFIdentity.Table; }
        }
        System.Guid IdcObjectHeader.UniqueID
        {
            get { return ID; }
            set { ID = value; }
        }
        string IdcObjectHeader.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe
        {
            get { return IsCheckedOutToMe; }
            set { IsCheckedOutToMe = value; }
        }
        string IdcCheckOutInfoHeader.CheckOutUserName
        {
            get { return CheckOutUserName; }
            set { CheckOutUserName = value; }
        }
        string IdcCheckOutInfoHeader.CheckOutMachineName
        {
            get { return CheckOutMachineName; }
            set { CheckOutMachineName = value; }
        }
        System.DateTime IdcCheckOutInfoHeader.CheckOutTime
        {
            get { return CheckOutTime; }
            set { CheckOutTime = value; }
        }
        System.DateTime IdcCheckOutInfoHeader.ModifyDate
        {
            get { return ModifiedDate; }
            set { ModifiedDate = value; }
        }
        int IdcCheckOutInfoHeader.RevisionNumber
        {
            get { return RevisionNumber; }
            set { RevisionNumber = value; }
        }

        DateTime IdcTransactableHeader.CreationDate
        {
            get { return CreationDate; }
            set { CreationDate = value; }
        }
        bool IdcTransactableHeader.IsSystemDefined
        {
            get { return IsSystemDefined; }
            set { IsSystemDefined = value; }
        }

        Guid IdcVersionHeader.VersionID
        {
            get { return VersionID; }
            set { VersionID = value; }
        }
        String IdcVersionHeader.Comment
        {
            get { return Comment; }
            set { Comment = value; }
        }
        String IdcVersionHeader.Creator
        {
            get { return Creator; }
            set { Creator = value; }
        }
        DateTime IdcVersionHeader.CreationDate
        {
            get { return CreationDate; }
            set { CreationDate = value; }
        }
        String IdcVersionHeader.Modifier
        {
            get { return Modifier; }
            set { Modifier = value; }
        }
        DateTime IdcVersionHeader.EffectiveDate
        {
            get { return EffectiveDate; }
            set { EffectiveDate = value; }
        }
        DateTime IdcVersionHeader.ObsoleteDate
        {
            get { return ObsoleteDate; }
            set { ObsoleteDate = value; }
        }
        DateTime IdcVersionHeader.IneffectiveDate
        {
            get { return IneffectiveDate; }
            set { IneffectiveDate = value; }
        }
        bool IdcVersionHeader.HasMultipleVersions
        {
            get { return HasMultipleVersions; }
            set { HasMultipleVersions = value; }
        }

        dcSecurityRights IdcSecurityHeader.Security
        {
            get { return (dcSecurityRights)Security; }
            set { Security = (int)value; }
        }

        Int64 IdcSecurityHeader.SecurityDescriptorID
        {
            get { return SecurityDescriptorID; }
            set { SecurityDescriptorID = value; }
        }

        string IdcSecurityHeader.AccessControlList
        {
            get { return AccessControlList; }
            set { AccessControlList = value; }
        }

        Int32 IdcSecurityHeader.SecurityOwnerId
        {
            get { return SecurityOwner; }
            set { SecurityOwner = value; }
        }

    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCategoryReference", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCategoryReference : OSIsoft.AF.Service.DatabaseTable, OSIsoft.AF.Service.IdcObjectHeader {
        private System.Guid IDField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }

        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity
        {
            get { return OSIsoft.AF.AFIdentity.CategoryElement; }
        }
        System.Guid IdcObjectHeader.UniqueID
        {
            get { return ID; }
            set { ID = value; }
        }
        string IdcObjectHeader.Name
        {
            get { return string.Empty; }
            set {}
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcExtendedProperty", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcExtendedProperty : OSIsoft.AF.Service.DatabaseTable, OSIsoft.AF.Service.IdcObjectData, OSIsoft.AF.Service.IdcObjectHeader, OSIsoft.AF.Service.IdcAFValueValue {
        private byte ActualTypeField;

        private System.Guid DefaultUOMIDField;

        private System.Guid IDField;

        private string NameField;

        private byte[] ValueField;

        private double ValueDoubleField;

        private System.Guid ValueGuidField;

        private long ValueIntField;

        private string ValueStringField;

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
        internal System.Guid DefaultUOMID {
            get {
                return this.DefaultUOMIDField;
            }
            set {
                this.DefaultUOMIDField = value;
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
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal double ValueDouble {
            get {
                return this.ValueDoubleField;
            }
            set {
                this.ValueDoubleField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ValueGuid {
            get {
                return this.ValueGuidField;
            }
            set {
                this.ValueGuidField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long ValueInt {
            get {
                return this.ValueIntField;
            }
            set {
                this.ValueIntField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ValueString {
            get {
                return this.ValueStringField;
            }
            set {
                this.ValueStringField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header
        {
            get { return this; }
        }

        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity
        {
            get { return OSIsoft.AF.AFIdentity.Unknown; }
        }
        System.Guid IdcObjectHeader.UniqueID
        {
            get { return ID; }
            set { ID = value; }
        }
        string IdcObjectHeader.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        dcActualType IdcAFValueValue.ActualType
        {
            get { return (dcActualType)ActualType; }
            set { ActualType = (byte)value; }
        }
        Int64 IdcAFValueValue.ValueInt
        {
            get { return ValueInt; }
            set { ValueInt = value; }
        }
        System.Guid IdcAFValueValue.ValueGuid
        {
            get { return ValueGuid; }
            set { ValueGuid = value; }
        }
        double IdcAFValueValue.ValueDouble
        {
            get { return ValueDouble; }
            set { ValueDouble = value; }
        }
        string IdcAFValueValue.ValueString
        {
            get { return ValueString; }
            set { ValueString = value; }
        }
        byte[] IdcAFValueValue.Value
        {
            get { return Value; }
            set { Value = value; }
        }

    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcFile", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcFile : OSIsoft.AF.Service.DatabaseTable, OSIsoft.AF.Service.IdcObjectHeader, OSIsoft.AF.Service.IdcObjectData, System.IEquatable<dcFile> {
        private string AuthorField;

        private System.DateTime ChangeDateField;

        private System.Guid DatabaseIDField;

        private string DescriptionField;

        private byte[] FileDataField;

        private int FileSizeField;

        private System.Guid IDField;
        private System.DateTime ModifiedDateField;

        private string NameField;

        private System.Guid OwnerIDField;

        private byte OwnerIdentityField;

        private byte OwnerSecurityCheckField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Author {
            get {
                return this.AuthorField;
            }
            set {
                this.AuthorField = value;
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
        internal byte[] FileData {
            get {
                return this.FileDataField;
            }
            set {
                this.FileDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int FileSize {
            get {
                return this.FileSizeField;
            }
            set {
                this.FileSizeField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid OwnerID {
            get {
                return this.OwnerIDField;
            }
            set {
                this.OwnerIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte OwnerIdentity {
            get {
                return this.OwnerIdentityField;
            }
            set {
                this.OwnerIdentityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte OwnerSecurityCheck {
            get {
                return this.OwnerSecurityCheckField;
            }
            set {
                this.OwnerSecurityCheckField = value;
            }
        }

        public OSIsoft.AF.AFIdentity OwnerAFIdentity
        {
            get { return AFSerialize.DCTopObjectToAFIdentity((int)this.OwnerIdentity); }
            set { this.OwnerIdentity = (byte)AFSerialize.AFIdentityToDCTopObjects(value); }
        }

        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity
        {
            get { return OSIsoft.AF.AFIdentity.Unknown; }
        }
        System.Guid IdcObjectHeader.UniqueID
        {
            get { return ID; }
            set { ID = value; }
        }
        string IdcObjectHeader.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        IdcObjectHeader IdcObjectData.Header
        {
            get { return this; }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as dcFile);
        }

        public bool Equals(dcFile other)
        {
            if (other == null) return false;
            if ((object)this == (object)other) return true;
            if (ID != other.ID) return false;
            return string.Equals(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
