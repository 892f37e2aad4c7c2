namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcUOMBaseClass", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcUOMBaseClass : DatabaseTable, IdcObjectData, IdcParentIDHeader, IdcObjectHeader
    {
        private System.Guid BaseUOMClassIDField;
        private System.Guid IDField;
        private short PowerField;
        private System.Guid UOMClassIDField;
        private dcUOMDatabase data;
        private dcUOMClass baseUOMClass;
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid BaseUOMClassID
        {
            get
            {
                return this.BaseUOMClassIDField;
            }
            set
            {
                this.BaseUOMClassIDField = value;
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
        internal short Power
        {
            get
            {
                return this.PowerField;
            }
            set
            {
                this.PowerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid UOMClassID
        {
            get
            {
                return this.UOMClassIDField;
            }
            set
            {
                this.UOMClassIDField = value;
            }
        }

        internal void SetData(OSIsoft.AF.Service.dcUOMDatabase data)
        {
            if ((data != null) && (this.baseUOMClass == null))
            {
                this.data = data;
                this.baseUOMClass = data.FindUOMClass(this.BaseUOMClassID);
            }
        }

        internal System.Guid RawID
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
                return OSIsoft.AF.AFIdentity.UOMBaseClass;
            }
        }

        System.Guid OSIsoft.AF.Service.IdcObjectHeader.UniqueID
        {
            get
            {
                return this.BaseUOMClassID;
            }
            set
            {
            }
        }

        string OSIsoft.AF.Service.IdcObjectHeader.Name
        {
            get
            {
                if (this.baseUOMClass != null)
                {
                    return this.baseUOMClass.Name;
                }

                return string.Empty;
            }
            set
            {
            }
        }

        System.Guid OSIsoft.AF.Service.IdcParentIDHeader.ParentID
        {
            get
            {
                return this.UOMClassID;
            }
            set
            {
                this.UOMClassID = value;
            }
        }
    }
}
