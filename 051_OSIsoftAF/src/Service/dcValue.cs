namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcValue", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcValue : DatabaseTable, IdcValue, IdcAFValueValue {

        public static dcValue Empty = new dcValue();

        private byte ActualTypeField;

        private System.Guid AttributeIDField;

        private int StatusField;

        private System.DateTime TimeStampField;

        private System.Guid UOMIDField;

        private byte[] ValueField;

        private double ValueDoubleField;

        private System.Guid ValueGuidField;

        private long ValueIntField;

        private string ValueStringField;

        private System.Guid VersionIDField;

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
        internal System.Guid AttributeID {
            get {
                return this.AttributeIDField;
            }
            set {
                this.AttributeIDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Status  {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime TimeStamp {
            get {
                return this.TimeStampField;
            }
            set {
                this.TimeStampField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid UOMID {
            get {
                return this.UOMIDField;
            }
            set {
                this.UOMIDField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid VersionID {
            get {
                return this.VersionIDField;
            }
            set {
                this.VersionIDField = value;
            }
        }

        public dcActualType ActualValueType {
            get {
                return ((dcActualType)(ActualType));
            }
            set {
                ActualType = (byte)value;
            }
        }

        dcActualType IdcAFValueValue.ActualType {
            get {
                return ((dcActualType)(ActualType));
            }
            set {
                ActualType = ((byte)(value));
            }
        }

        long IdcAFValueValue.ValueInt {
            get {
                return ValueInt;
            }
            set {
                ValueInt = value;
            }
        }

        System.Guid IdcAFValueValue.ValueGuid {
            get {
                return ValueGuid;
            }
            set {
                ValueGuid = value;
            }
        }

        double IdcAFValueValue.ValueDouble {
            get {
                return ValueDouble;
            }
            set {
                ValueDouble = value;
            }
        }

        string IdcAFValueValue.ValueString {
            get {
                return ValueString;
            }
            set {
                ValueString = value;
            }
        }

        System.Byte[] IdcAFValueValue.Value {
            get {
                return Value;
            }
            set {
                Value = value;
            }
        }

        dcValueStatus IdcValue.Status {
            get {
                return ((dcValueStatus)(Status));
            }
            set {
                Status = ((int)(value));
            }
        }

        System.DateTime IdcValue.TimeStamp {
            get {
                return TimeStamp;
            }
            set {
                TimeStamp = value;
            }
        }

        System.Guid IdcValue.UOMID {
            get {
                return UOMID;
            }
            set {
                UOMID = value;
            }
        }
    }
}
