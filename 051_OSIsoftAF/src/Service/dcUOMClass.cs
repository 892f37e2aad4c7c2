namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcUOMClass", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcUOMClass : DatabaseTable, IdcObjectData, IdcObjectHeader
    {
        private System.Guid CanonicalUOMIDField;
        private string DescriptionField;
        private System.Guid IDField;
        private string NameField;
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid CanonicalUOMID
        {
            get
            {
                return this.CanonicalUOMIDField;
            }
            set
            {
                this.CanonicalUOMIDField = value;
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
                return OSIsoft.AF.AFIdentity.UOMClass;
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
}
