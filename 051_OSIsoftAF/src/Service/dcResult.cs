namespace OSIsoft.AF.Service
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcResult", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcResult : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcObjectHeader
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private dcAdjustment[] AdjustmentsField;
        private System.Guid ElementIDField;
        private System.Guid IDField;
        private bool IsAdjustedField;
        private bool IsOutputField;
        private dcResultValue ValueField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAdjustment[] Adjustments
        {
            get { return this.AdjustmentsField; }
            set { this.AdjustmentsField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ElementID
        {
            get { return this.ElementIDField; }
            set { this.ElementIDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ID
        {
            get { return this.IDField; }
            set { this.IDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsAdjusted
        {
            get { return this.IsAdjustedField; }
            set { this.IsAdjustedField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsOutput
        {
            get { return this.IsOutputField; }
            set { this.IsOutputField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcResultValue Value
        {
            get { return this.ValueField; }
            set { this.ValueField = value; }
        }

#region IdcObjectData, IdcObjectHeader Members
        IdcObjectHeader IdcObjectData.Header
        {
            get { return this; }
        }
        
        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.Result;
            }
        }
        
        Guid IdcObjectHeader.UniqueID
        {
            get { return ID; }
            set { ID = value; }
        }
        
        string IdcObjectHeader.Name
        {
            get { return String.Empty; }
            set { }
        }
#endregion

        private List<dcAdjustment> _adjustmentList;

        internal List<dcAdjustment> AdjustmentList
        {
            get { return _adjustmentList ?? (_adjustmentList = new List<dcAdjustment>()); }
        }
    }
}
