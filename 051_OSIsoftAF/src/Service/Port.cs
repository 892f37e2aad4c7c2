namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcPort", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcPort : DatabaseTable, IdcObjectData, IdcObjectHeader
    {
        private OSIsoft.AF.Service.dcPortCategory[] AllowedElementCategoriesField;
        private System.Guid AllowedElementTemplateIDField;
        private int AllowedElementTypesField;
        private string DescriptionField;
        private System.Guid IDField;
        private int MaxConnectionsField;
        private string NameField;
        private System.Guid PortTemplateIDField;
        private byte TypeField;
        private System.Collections.Generic.List<OSIsoft.AF.Service.dcPortCategory> _allowedElementCategoryList;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcPortCategory[] AllowedElementCategories
        {
            get
            {
                return this.AllowedElementCategoriesField;
            }
            set
            {
                this.AllowedElementCategoriesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid AllowedElementTemplateID
        {
            get
            {
                return this.AllowedElementTemplateIDField;
            }
            set
            {
                this.AllowedElementTemplateIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal int AllowedElementTypes
        {
            get
            {
                return this.AllowedElementTypesField;
            }
            set
            {
                this.AllowedElementTypesField = value;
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
        internal int MaxConnections
        {
            get
            {
                return this.MaxConnectionsField;
            }
            set
            {
                this.MaxConnectionsField = value;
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
        internal System.Guid PortTemplateID
        {
            get
            {
                return this.PortTemplateIDField;
            }
            set
            {
                this.PortTemplateIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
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
                return OSIsoft.AF.AFIdentity.Port;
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

        internal System.Collections.Generic.List<OSIsoft.AF.Service.dcPortCategory> AllowedElementCategoryList
        {
            get
            {
                if ((this._allowedElementCategoryList == null))
                {
                    this._allowedElementCategoryList = new System.Collections.Generic.List<OSIsoft.AF.Service.dcPortCategory>();
                }

                return this._allowedElementCategoryList;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcPortCategory", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcPortCategory : DatabaseTable, IdcObjectHeader
    {
        private System.Guid IDField;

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

        OSIsoft.AF.AFIdentity OSIsoft.AF.Service.IdcObjectHeader.AFIdentity
        {
            get
            {
                return OSIsoft.AF.AFIdentity.CategoryElement;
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
                return string.Empty;
            }
            set
            {
            }
        }
    }
}
