namespace OSIsoft.AF.Service
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using OSIsoft.AF;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.UnitsOfMeasure;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcResultValue", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcResultValue : object, System.Runtime.Serialization.IExtensibleDataObject, IdcValue, IdcAFValueValue
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private byte ActualTypeField;
        private System.Guid IDField;
        private int StatusField;
        private System.DateTime TimeStampField;
        private System.Guid UOMIDField;
        private byte[] ValueField;
        private double ValueDoubleField;
        private System.Guid ValueGuidField;
        private long ValueIntField;
        private string ValueStringField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte ActualType
        {
            get { return this.ActualTypeField; }
            set { this.ActualTypeField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get { return this.IDField; }
            set { this.IDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Status
        {
            get { return this.StatusField; }
            set { this.StatusField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime TimeStamp
        {
            get { return this.TimeStampField; }
            set { this.TimeStampField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid UOMID
        {
            get { return this.UOMIDField; }
            set { this.UOMIDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] Value
        {
            get { return this.ValueField; }
            set { this.ValueField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal double ValueDouble
        {
            get { return this.ValueDoubleField; }
            set { this.ValueDoubleField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ValueGuid
        {
            get { return this.ValueGuidField; }
            set { this.ValueGuidField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal long ValueInt
        {
            get { return this.ValueIntField; }
            set { this.ValueIntField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ValueString
        {
            get { return this.ValueStringField; }
            set { this.ValueStringField = value; }
        }


        public dcActualType ActualValueType
        {
            get { return (dcActualType)ActualType; }
            set { ActualType = (byte)value; }
        }

#region IdcAFValueValue Members
        dcActualType IdcAFValueValue.ActualType
        {
            get { return (dcActualType)ActualType; }
            set { ActualType = (byte)value; }
        }
        
        long IdcAFValueValue.ValueInt
        {
            get { return ValueInt; }
            set { ValueInt = value; }
        }
        
        Guid IdcAFValueValue.ValueGuid
        {
            get { return ValueGuid; }
            set { ValueGuid = value; }
        }
        
        double IdcAFValueValue.ValueDouble
        {
            get { return ValueDouble; }
            set { ValueDouble = value; }
        }
        
        string IdcAFValueValue.ValueString
        {
            get { return ValueString; }
            set { ValueString = value; }
        }
        
        byte[] IdcAFValueValue.Value
        {
            get { return Value; }
            set { Value = value; }
        }
#endregion

#region IdcValue Members
        dcValueStatus IdcValue.Status
        {
            get { return (dcValueStatus)Status; }
            set { Status = (int)value; }
        }
        
        DateTime IdcValue.TimeStamp
        {
            get { return TimeStamp; }
            set { TimeStamp = value; }
        }

        Guid IdcValue.UOMID
        {
            get { return UOMID; }
            set { UOMID = value; }
        }
#endregion
    }
}
