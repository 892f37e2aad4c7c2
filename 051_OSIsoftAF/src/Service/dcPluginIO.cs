using System;
using System.ServiceModel;
using System.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcPlugIn", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcPlugIn : DatabaseTable, IdcObjectData, IdcObjectHeader
    {

        private string AccessControlListField;

        private System.Guid AssemblyIDField;

        private string AssemblyNameField;

        private System.DateTime AssemblyTimeField;

        private string AssemblyVersionField;

        private string DescriptionField;

        private string FileNameField;

        private int FlagsField;

        private System.Guid IDField;

        private System.DateTime ModifiedDateField;

        private string NameField;

        private int SDKVersionField;

        private string TypeNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccessControlList
        {
            get
            {
                return this.AccessControlListField;
            }
            set
            {
                this.AccessControlListField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid AssemblyID
        {
            get
            {
                return this.AssemblyIDField;
            }
            set
            {
                this.AssemblyIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AssemblyName
        {
            get
            {
                return this.AssemblyNameField;
            }
            set
            {
                this.AssemblyNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime AssemblyTime
        {
            get
            {
                return this.AssemblyTimeField;
            }
            set
            {
                this.AssemblyTimeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AssemblyVersion
        {
            get
            {
                return this.AssemblyVersionField;
            }
            set
            {
                this.AssemblyVersionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string FileName
        {
            get
            {
                return this.FileNameField;
            }
            set
            {
                this.FileNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Flags
        {
            get
            {
                return this.FlagsField;
            }
            set
            {
                this.FlagsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get
            {
                return this.IDField;
            }
            set
            {
                this.IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime ModifiedDate
        {
            get
            {
                return this.ModifiedDateField;
            }
            set
            {
                this.ModifiedDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int SDKVersion
        {
            get
            {
                return this.SDKVersionField;
            }
            set
            {
                this.SDKVersionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string TypeName
        {
           get
           {
               return this.TypeNameField;
           }
           set
           {
               this.TypeNameField = value;
           }
        }

        IdcObjectHeader IdcObjectData.Header
        {
            get
            {
                return this;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.PlugInDataReference;
            }
        }

        Guid IdcObjectHeader.UniqueID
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
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAnalysisService", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnalysisService : DatabaseTable, IdcObjectHeader
    {
        private string HostField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Host
        {
            get
            {
                return this.HostField;
            }
            set
            {
                this.HostField = value;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.AnalysisService;
            }
        }

        Guid IdcObjectHeader.UniqueID
        {
            get
            {
                return OSIsoft.AF.Analysis.AFAnalysisService.AnalyisServiceId;
            }
            set
            {
                // nothing to do
            }
        }

        string IdcObjectHeader.Name
        {
            get
            {
                return Host;
            }
            set
            {
                Host = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcSystemHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcSystemHeader : DatabaseTable, IdcObjectHeader, IdcSecurityHeader {

        private string ADAccountField;

        private string AccessControlListField;

        private string AuthenticationTypeField;

        private System.Guid DefaultDatabaseIDField;

        private string DescriptionField;

        private string DomainControllerField;

        private string FQDNField;

        private string FileAllowedExtensionsField;

        private int FileMaxLengthField;

        private System.Guid IDField;

        private int IdleTimeoutField;

        private bool ImpersonateUserField;

        private bool IsSQLExpressField;

        private System.DateTime LastModifyDateField;

        private long LastModifyIDField;

        private string NameField;

        private bool ReturnPersonsField;

        private string SQLDatabaseNameField;

        private string SQLInstanceField;

        private int SecurityField;

        private long SecurityDescriptorIDField;

        private int SecurityOwnerField;

        private System.DateTime ServerTimeField;

        private int StreamedPortField;

        private bool SupportsDaylightSavingTimeField;

        private string TimeZoneIdField;

        private bool UseGlobalCatalogField;

        private string UserFolderField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ADAccount
        {
            get
            {
                return this.ADAccountField;
            }
            set
            {
                this.ADAccountField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccessControlList
        {
            get
            {
                return this.AccessControlListField;
            }
            set
            {
                this.AccessControlListField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AuthenticationType
        {
            get
            {
                return this.AuthenticationTypeField;
            }
            set
            {
                this.AuthenticationTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid DefaultDatabaseID
        {
            get
            {
                return this.DefaultDatabaseIDField;
            }
            set
            {
                this.DefaultDatabaseIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string DomainController
        {
            get
            {
                return this.DomainControllerField;
            }
            set
            {
                this.DomainControllerField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string FQDN
        {
            get
            {
                return this.FQDNField;
            }
            set
            {
                this.FQDNField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string FileAllowedExtensions
        {
            get
            {
                return this.FileAllowedExtensionsField;
            }
            set
            {
                this.FileAllowedExtensionsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int FileMaxLength
        {
            get
            {
                return this.FileMaxLengthField;
            }
            set
            {
                this.FileMaxLengthField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get
            {
                return this.IDField;
            }
            set
            {
                this.IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int IdleTimeout
        {
            get
            {
                return this.IdleTimeoutField;
            }
            set
            {
                this.IdleTimeoutField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ImpersonateUser
        {
            get
            {
                return this.ImpersonateUserField;
            }
            set
            {
                this.ImpersonateUserField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsSQLExpress
        {
            get
            {
                return this.IsSQLExpressField;
            }
            set
            {
                this.IsSQLExpressField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime LastModifyDate
        {
            get
            {
                return this.LastModifyDateField;
            }
            set
            {
                this.LastModifyDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long LastModifyID
        {
            get
            {
                return this.LastModifyIDField;
            }
            set
            {
                this.LastModifyIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ReturnPersons
        {
            get
            {
                return this.ReturnPersonsField;
            }
            set
            {
                this.ReturnPersonsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string SQLDatabaseName
        {
            get
            {
                return this.SQLDatabaseNameField;
            }
            set
            {
                this.SQLDatabaseNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string SQLInstance
        {
            get
            {
                return this.SQLInstanceField;
            }
            set
            {
                this.SQLInstanceField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Security
        {
            get
            {
                return this.SecurityField;
            }
            set
            {
                this.SecurityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long SecurityDescriptorID
        {
            get
            {
                return this.SecurityDescriptorIDField;
            }
            set
            {
                this.SecurityDescriptorIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int SecurityOwner
        {
            get
            {
                return this.SecurityOwnerField;
            }
            set
            {
                this.SecurityOwnerField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ServerTime
        {
            get
            {
                return this.ServerTimeField;
            }
            set
            {
                this.ServerTimeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int StreamedPort
        {
            get
            {
                return this.StreamedPortField;
            }
            set
            {
                this.StreamedPortField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool SupportsDaylightSavingTime
        {
            get
            {
                return this.SupportsDaylightSavingTimeField;
            }
            set
            {
                this.SupportsDaylightSavingTimeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string TimeZoneId
        {
            get
            {
                return this.TimeZoneIdField;
            }
            set
            {
                this.TimeZoneIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        internal bool UseGlobalCatalog
        {
            get
            {
                return this.UseGlobalCatalogField;
            }
            set
            {
                this.UseGlobalCatalogField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string UserFolder
        {
            get
            {
                return this.UserFolderField;
            }
            set
            {
                this.UserFolderField = value;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.System;
            }
        }

        Guid IdcObjectHeader.UniqueID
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

        dcSecurityRights IdcSecurityHeader.Security
        {
            get
            {
                return (dcSecurityRights)Security;
            }
            set
            {
                Security = (int)value;
            }
        }

        long IdcSecurityHeader.SecurityDescriptorID
        {
            get
            {
                return SecurityDescriptorID;
            }
            set
            {
                SecurityDescriptorID = value;
            }
        }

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
    }


    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcDatabaseHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcDatabaseHeader : DatabaseTable, IdcObjectHeader, IdcSecurityHeader {

        private string AccessControlListField;

        private string DescriptionField;

        private System.Guid IDField;

        private System.DateTime LastModifyDateField;

        private long LastModifyIDField;

        private string NameField;

        private int SecurityField;

        private long SecurityDescriptorIDField;

        private int SecurityOwnerField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AccessControlList
        {
            get
            {
                return this.AccessControlListField;
            }
            set
            {
                this.AccessControlListField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get
            {
                return this.IDField;
            }
            set
            {
                this.IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime LastModifyDate
        {
            get
            {
                return this.LastModifyDateField;
            }
            set
            {
                this.LastModifyDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long LastModifyID
        {
            get
            {
                return this.LastModifyIDField;
            }
            set
            {
                this.LastModifyIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Security
        {
            get
            {
                return this.SecurityField;
            }
            set
            {
                this.SecurityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal long SecurityDescriptorID
        {
            get
            {
                return this.SecurityDescriptorIDField;
            }
            set
            {
                this.SecurityDescriptorIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int SecurityOwner
        {
            get
            {
                return this.SecurityOwnerField;
            }
            set
            {
                this.SecurityOwnerField = value;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.Database;
            }
        }

        Guid IdcObjectHeader.UniqueID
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

        dcSecurityRights IdcSecurityHeader.Security
        {
            get
            {
                return (dcSecurityRights)Security;
            }
            set
            {
                Security = (int)value;
            }
        }

        long IdcSecurityHeader.SecurityDescriptorID
        {
            get
            {
                return SecurityDescriptorID;
            }
            set
            {
                SecurityDescriptorID = value;
            }
        }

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
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCheckOutInfo", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCheckOutInfo : DatabaseTable, IdcObjectHeader, IdcCheckOutInfoHeader
    {

        private System.DateTime CheckOutDateField;

        private string CheckOutMachineNameField;

        private string CheckOutUserNameField;

        private System.Guid DatabaseIDField;

        private System.Guid IDField;

        private byte IdentityField;

        private bool IsCheckedOutToMeField;

        private string NameField;

        private int RevisionNumberField;

        private System.Guid VersionIDField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CheckOutDate
        {
            get
            {
                return this.CheckOutDateField;
            }
            set
            {
                this.CheckOutDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutMachineName
        {
            get
            {
                return this.CheckOutMachineNameField;
            }
            set
            {
                this.CheckOutMachineNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string CheckOutUserName
        {
            get
            {
                return this.CheckOutUserNameField;
            }
            set
            {
                this.CheckOutUserNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid DatabaseID
        {
            get
            {
                return this.DatabaseIDField;
            }
            set
            {
                this.DatabaseIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get
            {
                return this.IDField;
            }
            set
            {
                this.IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Identity
        {
            get
            {
                return this.IdentityField;
            }
            set
            {
                this.IdentityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsCheckedOutToMe
        {
            get
            {
                return this.IsCheckedOutToMeField;
            }
            set
            {
                this.IsCheckedOutToMeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int RevisionNumber
        {
            get
            {
                return this.RevisionNumberField;
            }
            set
            {
                this.RevisionNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid VersionID
        {
            get
            {
                return this.VersionIDField;
            }
            set
            {
                this.VersionIDField = value;
            }
        }

        public bool IsCheckedOutThisSession { get; set; }

        public int CheckedOutThreadId { get; set; }

        public bool CheckedOutClientOnly { get; set; }

        internal dcCheckOutInfo()
            : base()
        {
        }

        internal dcCheckOutInfo(AFObject item)
            : this()
        {
            IAFTransactable transactable = item as IAFTransactable;
            if (transactable != null)
            {
                AFCheckOutInfo info = item.AFTransactable.GetCheckOutInfo(true);
                if (info != null)
                {
                    this.ID = item.ID;
                    this.Name = item.GetMyName();
                    this.AFIdentity = item.Identity;
                    this.RevisionNumber = transactable.RevisionNumber;
                    this.IsCheckedOutToMe = info.IsCheckedOutToMe;
                    this.IsCheckedOutThisSession = info.IsCheckedOutThisSession;
                    this.CheckedOutThreadId = info.CheckedOutThreadId;
                    this.CheckedOutClientOnly = info.CheckedOutClientOnly;
                    this.CheckOutDate = info.CheckOutTime.UtcTime;
                    this.CheckOutUserName = info.UserName;
                    this.CheckOutMachineName = info.MachineName;
                    this.VersionID = item.AFVersion != null ? item.AFVersion.VersionID : Guid.Empty;
                }
            }
        }

        public AFIdentity AFIdentity
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return AFSerialize.DCTopObjectToAFIdentity(this.Identity);
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this.Identity = (byte)AFSerialize.AFIdentityToDCTopObjects(value);
            }
        }

        Guid IdcObjectHeader.UniqueID
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            { 
                return ID; 
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            { 
                ID = value; 
            }
        }

        string IdcObjectHeader.Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            { 
                return Name; 
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                Name = value; 
            }
        }

        bool IdcCheckOutInfoHeader.IsCheckedOutToMe
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return IsCheckedOutToMe;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                IsCheckedOutToMe = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutUserName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return CheckOutUserName;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                CheckOutUserName = value;
            }
        }

        string IdcCheckOutInfoHeader.CheckOutMachineName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return CheckOutMachineName;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                CheckOutMachineName = value;
            }
        }

        DateTime IdcCheckOutInfoHeader.CheckOutTime
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return CheckOutDate;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                CheckOutDate = value;
            }
        }

        DateTime IdcCheckOutInfoHeader.ModifyDate
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return CheckOutDate;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
            }
        }

        int IdcCheckOutInfoHeader.RevisionNumber
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return RevisionNumber;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                RevisionNumber = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcServerError", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcServerError : System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private int ErrorNumberField;

        private System.Guid IDField;

        private string LockedByUserField;

        private string MessageField;

        private System.DateTime ModifyDateField;

        private string ObjectNameField;

        private dcObjectType ObjectTypeField;

        private int OperationField;

        private System.Guid OtherObjectIDField;

        private string OtherObjectNameField;

        private dcObjectType OtherObjectTypeField;

        private string ProcedureField;

        private long[] SecurityIdField;

        private dcObjectType SubObjectTypeField;

        private int TotalCountField;

        private string UserField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int ErrorNumber
        {
            get
            {
                return this.ErrorNumberField;
            }
            set
            {
                this.ErrorNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ID
        {
            get
            {
                return this.IDField;
            }
            set
            {
                this.IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string LockedByUser
        {
            get
            {
                return this.LockedByUserField;
            }
            set
            {
                this.LockedByUserField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Message
        {
            get
            {
                return this.MessageField;
            }
            set
            {
                this.MessageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ModifyDate
        {
            get
            {
                return this.ModifyDateField;
            }
            set
            {
                this.ModifyDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ObjectName
        {
            get
            {
                return this.ObjectNameField;
            }
            set
            {
                this.ObjectNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcObjectType ObjectType
        {
            get
            {
                return this.ObjectTypeField;
            }
            set
            {
                this.ObjectTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Operation
        {
            get
            {
                return this.OperationField;
            }
            set
            {
                this.OperationField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid OtherObjectID
        {
            get
            {
                return this.OtherObjectIDField;
            }
            set
            {
                this.OtherObjectIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string OtherObjectName
        {
            get
            {
                return this.OtherObjectNameField;
            }
            set
            {
                this.OtherObjectNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcObjectType OtherObjectType
        {
            get
            {
                return this.OtherObjectTypeField;
            }
            set
            {
                this.OtherObjectTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Procedure
        {
            get
            {
                return this.ProcedureField;
            }
            set
            {
                this.ProcedureField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long[] SecurityId
        {
            get
            {
                return this.SecurityIdField;
            }
            set
            {
                this.SecurityIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcObjectType SubObjectType
        {
            get
            {
                return this.SubObjectTypeField;
            }
            set
            {
                this.SubObjectTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int TotalCount
        {
            get
            {
                return this.TotalCountField;
            }
            set
            {
                this.TotalCountField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string User
        {
            get
            {
                return this.UserField;
            }
            set
            {
                this.UserField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcQueryOptions", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcQueryOptions : System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private int NumRequestedField;

        private bool ReturnTotalCountField;

        private byte SortFieldField;

        private byte SortOrderField;

        private int StartIndexField;

        private string StartNameField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int NumRequested
        {
            get
            {
                return this.NumRequestedField;
            }
            set
            {
                this.NumRequestedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ReturnTotalCount
        {
            get
            {
                return this.ReturnTotalCountField;
            }
            set
            {
                this.ReturnTotalCountField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte SortField
        {
            get
            {
                return this.SortFieldField;
            }
            set
            {
                this.SortFieldField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte SortOrder
        {
            get
            {
                return this.SortOrderField;
            }
            set
            {
                this.SortOrderField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int StartIndex
        {
            get
            {
                return this.StartIndexField;
            }
            set
            {
                this.StartIndexField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string StartName
        {
            get
            {
                return this.StartNameField;
            }
            set
            {
                this.StartNameField = value;
            }
        }


        internal dcQueryOptions()
            : this(AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue)
        {
        }

        internal dcQueryOptions(AFSortField sortField, AFSortOrder sortOrder, int maxCount)
            : this(0, sortField, sortOrder, maxCount, false)
        {
        }

        internal dcQueryOptions(int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount)
            : this(null, startIndex, sortField, sortOrder, maxCount, returnTotalCount)
        {
        }

        internal dcQueryOptions(string startName, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount)
        {
            StartName = startName;
            StartIndex = startIndex;
            SortField = (byte)sortField;
            SortOrder = (byte)sortOrder;
            NumRequested = maxCount;
            ReturnTotalCount = returnTotalCount;
        }

        public override string ToString()
        {
            return AFSupport.FormatString("StartName={0}, StartIndex={1}, SortField={2}, SortOrder={3}, NumRequested={4}, ReturnTotalCount={5}",
                this.StartName != null ? this.StartName : "<null>", this.StartIndex, (AFSortField)this.SortField, (AFSortOrder)this.SortOrder, this.NumRequested, this.ReturnTotalCount);
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcTableColumnDef", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTableColumnDef : System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string ColumnNameField;

        private int DateTimeModeField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string ColumnName
        {
            get
            {
                return this.ColumnNameField;
            }
            set
            {
                this.ColumnNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int DateTimeMode
        {
            get
            {
                return this.DateTimeModeField;
            }
            set
            {
                this.DateTimeModeField = value;
            }
        }
    }
}
