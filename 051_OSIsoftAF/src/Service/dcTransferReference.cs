namespace OSIsoft.AF.Service
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using OSIsoft.AF.Asset;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "dcTransferReference", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTransferReference : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private System.Guid IDField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [DataMember]
        internal System.Guid ID
        {
            get { return IDField; }
            set { IDField = value; }
        }
    }
}
