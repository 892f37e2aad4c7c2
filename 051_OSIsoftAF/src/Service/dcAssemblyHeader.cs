namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAssemblyHeader", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAssemblyHeader : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte[] DataField;
        
        private string DescriptionField;
        
        private string DirectoryNameField;
        
        private System.DateTime FileDateField;
        
        private string FileNameField;
        
        private System.Guid IDField;
        
        private int LoadPropertiesField;
        
        private string NameField;
        
        private System.Guid ParentIDField;
        
        private int SDKVersionField;
        
        private string VersionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string DirectoryName {
            get {
                return this.DirectoryNameField;
            }
            set {
                this.DirectoryNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime FileDate {
            get {
                return this.FileDateField;
            }
            set {
                this.FileDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string FileName {
            get {
                return this.FileNameField;
            }
            set {
                this.FileNameField = value;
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
        internal int LoadProperties {
            get {
                return this.LoadPropertiesField;
            }
            set {
                this.LoadPropertiesField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int SDKVersion {
            get {
                return this.SDKVersionField;
            }
            set {
                this.SDKVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }

        #region IdcObjectHeader Members

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.PlugInDataReference;
            }
        }

        global::System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
            }
        }

        global::System.String IdcObjectHeader.Name {
            get {
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        #endregion

        public AFPlugIn.LoadProperties AssemblyLoadProperties {
            get {
                return (AFPlugIn.LoadProperties) this.LoadProperties;
            }
            set {
                this.LoadProperties = (int) value;
            }
        }
    }
}
