namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttribute", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttribute : DatabaseTable, IdcObjectData, IdcParentIDHeader, IdcObjectHeader
    {
        
        private OSIsoft.AF.Service.dcAttributeCategory[] AttributeCategoriesField;
        
        private System.Guid DefaultUOMIDField;
        
        private string DescriptionField;
        
        private System.Nullable<int> DisplayDigitsField;
        
        private System.Guid IDField;
        
        private bool IsConfigurationItemField;
        
        private bool IsHiddenField;
        
        private bool IsManualDataEntryField;
        
        private string NameField;
        
        private System.Guid ParentIDField;
        
        private byte TraitField;
        
        private byte[] ValueTypeField;
        
        private byte[] ValueTypeQualifierField;
        
        private System.Collections.Generic.List<OSIsoft.AF.Service.dcAttributeCategory> _attributeCategoryList;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttributeCategory[] AttributeCategories
        {
            get
            {
                return this.AttributeCategoriesField;
            }
            set
            {
                this.AttributeCategoriesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DefaultUOMID
        {
            get
            {
                return this.DefaultUOMIDField;
            }
            set
            {
                this.DefaultUOMIDField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Nullable<int> DisplayDigits
        {
            get
            {
                return this.DisplayDigitsField;
            }
            set
            {
                this.DisplayDigitsField = value;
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
        internal bool IsConfigurationItem
        {
            get
            {
                return this.IsConfigurationItemField;
            }
            set
            {
                this.IsConfigurationItemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsHidden
        {
            get
            {
                return this.IsHiddenField;
            }
            set
            {
                this.IsHiddenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsManualDataEntry
        {
            get
            {
                return this.IsManualDataEntryField;
            }
            set
            {
                this.IsManualDataEntryField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ParentID
        {
            get
            {
                return this.ParentIDField;
            }
            set
            {
                this.ParentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte Trait
        {
            get
            {
                return this.TraitField;
            }
            set
            {
                this.TraitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] ValueType
        {
            get
            {
                return this.ValueTypeField;
            }
            set
            {
                this.ValueTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] ValueTypeQualifier
        {
            get
            {
                return this.ValueTypeQualifierField;
            }
            set
            {
                this.ValueTypeQualifierField = value;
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
                return OSIsoft.AF.AFIdentity.Attribute;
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

        System.Guid OSIsoft.AF.Service.IdcParentIDHeader.ParentID
        {
            get
            {
                return this.ParentID;
            }
            set
            {
                this.ParentID = value;
            }
        }

        public OSIsoft.AF.Service.dcAttributeTrait TraitID
        {
            get
            {
                return ((OSIsoft.AF.Service.dcAttributeTrait)(this.Trait));
            }
            set
            {
                this.Trait = ((byte)(value));
            }
        }

        internal System.Collections.Generic.List<OSIsoft.AF.Service.dcAttributeCategory> AttributeCategoryList
        {
            get
            {
                if ((this._attributeCategoryList == null))
                {
                    this._attributeCategoryList = new System.Collections.Generic.List<OSIsoft.AF.Service.dcAttributeCategory>();
                }

                return this._attributeCategoryList;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeCategory", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeCategory : DatabaseTable, IdcObjectHeader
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
                return OSIsoft.AF.AFIdentity.CategoryAttribute;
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

    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcDataReference", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcDataReference : DatabaseTable
    {
        
        private string ConfigStringField;
        
        private System.Guid DataReferenceIDField;
        
        private System.Guid UniqueIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ConfigString
        {
            get
            {
                return this.ConfigStringField;
            }
            set
            {
                this.ConfigStringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid DataReferenceID
        {
            get
            {
                return this.DataReferenceIDField;
            }
            set
            {
                this.DataReferenceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid UniqueID
        {
            get
            {
                return this.UniqueIDField;
            }
            set
            {
                this.UniqueIDField = value;
            }
        }
    }
}
