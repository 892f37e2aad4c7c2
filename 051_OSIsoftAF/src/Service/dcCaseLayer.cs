namespace OSIsoft.AF.Service
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using OSIsoft.AF;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "dcCaseLayer", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCaseLayer : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcObjectHeader
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private System.Guid IDField;
        private dcLayerElement[] LayerElementsField;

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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcLayerElement[] LayerElements
        {
            get { return this.LayerElementsField; }
            set { this.LayerElementsField = value; }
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
                return AFIdentity.Layer; 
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
