namespace OSIsoft.AF.Service
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using OSIsoft.AF;
    

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElementReference", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElementReference : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectHeader, IComparable<dcElementReference>
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private System.Guid IDField;
        private System.Guid RowIDField;
        private byte TypeField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID
        {
            get { return this.IDField; }
            set { this.IDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid RowID
        {
            get { return this.RowIDField; }
            set { this.RowIDField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Type
        {
            get { return this.TypeField; }
            set { this.TypeField = value; }
        }

#region IdcObjectHeader Members
        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.Element;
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

        public dcBaseElementType ElementType
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (dcBaseElementType)Type; }
        }
        
        int IComparable<dcElementReference>.CompareTo(dcElementReference other)
        {
            if (other == null)
                return 1;

            return ID.CompareTo(other.ID);
        }
    }
}
