namespace OSIsoft.AF.Service 
{
    using System.Collections.Generic;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAssembly", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAssembly : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcAssemblyHeader HeaderField;
        
        private dcAssemblyPlugIn[] PlugInsField;
        
        private List<dcAssemblyPlugIn> _plugInList;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcAssemblyHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcAssemblyPlugIn[] PlugIns
        {
            get
            {
                return this.PlugInsField;
            }
            set
            {
                this.PlugInsField = value;
            }
        }

        public dcAssembly()
        {
            this.Header = new dcAssemblyHeader();
        }

        public dcAssembly(AFRegisterPlugIn.AssemblyInfo info):this()
        {
            this.Header.ID = (info.AssemblyID == System.Guid.Empty) ? System.Guid.NewGuid() : info.AssemblyID;
            this.Header.Name = info.Name;
            this.Header.Description = info.Description;
            this.Header.Version = info.Version;
            this.Header.FileName = info.FileName;
            this.Header.FileDate = info.FileDate;
            this.Header.DirectoryName = info.DirectoryName;
            this.Header.AssemblyLoadProperties = info.LoadProperties;
            this.Header.Data = info.Data;
            this.Header.SDKVersion = info.CompatibilityVersion;
            AFObject.ValidateString(info.FilePath, "AssemblyName", info.Name, 260, false);
            AFObject.ValidateString(info.FilePath, "AssemblyDescription", info.Description, 1000, false);
            AFObject.ValidateString(info.FilePath, "AssemblyVersion", info.Version, 255, false);
            AFObject.ValidateString(info.FilePath, "AssemblyFileName", info.FileName, 255, false);
        }
        public dcAssembly(AFRegisterPlugIn.AssemblyInfo info, System.Guid parentID):this(info)
        {
            this.Header.ParentID = parentID;
        }
        
        IdcObjectHeader IdcObjectData.Header
        {
            get
            {
                return this.Header;
            }
        }

        internal List<dcAssemblyPlugIn> PlugInList
        {
            get
            {
                if (this._plugInList == null)
                {
                    this._plugInList = new List<dcAssemblyPlugIn>();
                }
                return this._plugInList;
            }
        }
    }
}
