namespace OSIsoft.AF.Service
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using OSIsoft.AF;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAdjustment", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAdjustment : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcObjectHeader
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private byte[] AdjustedValueField;
        private string CommentField;
        private System.DateTime CreationDateField;
        private string CreatorField;
        private System.Guid IDField;
        private byte[] PreviousValueField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] AdjustedValue
        {
            get { return this.AdjustedValueField; }
            set { this.AdjustedValueField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Comment
        {
            get { return this.CommentField; }
            set { this.CommentField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime CreationDate
        {
            get { return this.CreationDateField; }
            set { this.CreationDateField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Creator
        {
            get { return this.CreatorField; }
            set { this.CreatorField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get { return this.IDField; }
            set { this.IDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] PreviousValue
        {
            get { return this.PreviousValueField; }
            set { this.PreviousValueField = value; }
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
                return AFIdentity.Adjustment;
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
    }
}
