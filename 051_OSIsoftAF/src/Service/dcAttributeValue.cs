namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeValue", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeValue : DatabaseTable, IdcValue, IdcAFValueValue
    {
        private byte ActualTypeField;
        private bool IsNotConfigurationField;
        private int StatusField;
        private System.DateTime TimeStampField;
        private System.Guid UOMIDField;
        private System.Guid UniqueIDField;
        private byte[] ValueField;
        private double ValueDoubleField;
        private System.Guid ValueGuidField;
        private long ValueIntField;
        private string ValueStringField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ActualType
        {
            get
            {
                return this.ActualTypeField;
            }
            set
            {
                this.ActualTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsNotConfiguration
        {
            get
            {
                return this.IsNotConfigurationField;
            }
            set
            {
                this.IsNotConfigurationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime TimeStamp
        {
            get
            {
                return this.TimeStampField;
            }
            set
            {
                this.TimeStampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] Value
        {
            get
            {
                return this.ValueField;
            }
            set
            {
                this.ValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal double ValueDouble
        {
            get
            {
                return this.ValueDoubleField;
            }
            set
            {
                this.ValueDoubleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ValueGuid
        {
            get
            {
                return this.ValueGuidField;
            }
            set
            {
                this.ValueGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long ValueInt
        {
            get
            {
                return this.ValueIntField;
            }
            set
            {
                this.ValueIntField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ValueString
        {
            get
            {
                return this.ValueStringField;
            }
            set
            {
                this.ValueStringField = value;
            }
        }

        public OSIsoft.AF.Service.dcActualType ActualValueType
        {
            get
            {
                return ((OSIsoft.AF.Service.dcActualType)(this.ActualType));
            }
            set
            {
                this.ActualType = ((byte)(value));
            }
        }

        OSIsoft.AF.Service.dcActualType OSIsoft.AF.Service.IdcAFValueValue.ActualType
        {
            get
            {
                return ((OSIsoft.AF.Service.dcActualType)(this.ActualType));
            }
            set
            {
                this.ActualType = ((byte)(value));
            }
        }

        long OSIsoft.AF.Service.IdcAFValueValue.ValueInt
        {
            get
            {
                return this.ValueInt;
            }
            set
            {
                this.ValueInt = value;
            }
        }

        System.Guid OSIsoft.AF.Service.IdcAFValueValue.ValueGuid
        {
            get
            {
                return this.ValueGuid;
            }
            set
            {
                this.ValueGuid = value;
            }
        }

        double OSIsoft.AF.Service.IdcAFValueValue.ValueDouble
        {
            get
            {
                return this.ValueDouble;
            }
            set
            {
                this.ValueDouble = value;
            }
        }

        string OSIsoft.AF.Service.IdcAFValueValue.ValueString
        {
            get
            {
                return this.ValueString;
            }
            set
            {
                this.ValueString = value;
            }
        }

        byte[] OSIsoft.AF.Service.IdcAFValueValue.Value
        {
            get
            {
                return this.Value;
            }
            set
            {
                this.Value = value;
            }
        }

        OSIsoft.AF.Service.dcValueStatus OSIsoft.AF.Service.IdcValue.Status
        {
            get
            {
                return ((OSIsoft.AF.Service.dcValueStatus)(this.Status));
            }
            set
            {
                this.Status = ((int)(value));
            }
        }

        System.DateTime OSIsoft.AF.Service.IdcValue.TimeStamp
        {
            get
            {
                return this.TimeStamp;
            }
            set
            {
                this.TimeStamp = value;
            }
        }

        System.Guid OSIsoft.AF.Service.IdcValue.UOMID
        {
            get
            {
                return this.UOMID;
            }
            set
            {
                this.UOMID = value;
            }
        }
    }
}
