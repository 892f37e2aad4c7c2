namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcUOMGroup", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcUOMGroup : DatabaseTable, IdcObjectData, IdcObjectHeader
    {
        private string DescriptionField;
        private System.Guid IDField;
        private OSIsoft.AF.Service.dcUOMGroupMapping[] MappingsField;
        private string NameField;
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
        internal OSIsoft.AF.Service.dcUOMGroupMapping[] Mappings
        {
            get
            {
                return this.MappingsField;
            }
            set
            {
                this.MappingsField = value;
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

        OSIsoft.AF.Service.IdcObjectHeader OSIsoft.AF.Service.IdcObjectData.Header
        {
            get
            {
                return this;
            }
        }

        OSIsoft.AF.AFIdentity OSIsoft.AF.Service.IdcObjectHeader.AFIdentity
        {
            get
            {
                return OSIsoft.AF.AFIdentity.UOMGroup;
            }
        }

        System.Guid OSIsoft.AF.Service.IdcObjectHeader.UniqueID
        {
            get
            {
                return this.ID;
            }
            set
            {
                this.ID = value;
            }
        }

        string OSIsoft.AF.Service.IdcObjectHeader.Name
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
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcUOMGroupMapping", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcUOMGroupMapping : DatabaseTable
    {
        private System.Guid MappedUOMIDField;
        private System.Guid UOMIDField;
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid MappedUOMID
        {
            get
            {
                return this.MappedUOMIDField;
            }
            set
            {
                this.MappedUOMIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid UOMID
        {
            get
            {
                return this.UOMIDField;
            }
            set
            {
                this.UOMIDField = value;
            }
        }
    }
}
