#pragma warning disable 1591

namespace   OSIsoft.AF.Service
{	
    using System;
    using System.Runtime.Serialization;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="dcDurationQuery", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
	internal class dcDurationQuery : object, System.Runtime.Serialization.IExtensibleDataObject
	{
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private System.TimeSpan DurationField;

        private byte OperatorField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.TimeSpan Duration
        {
            get { return this.DurationField; }
            set { this.DurationField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte Operator
        {
            get { return this.OperatorField; }
            set { this.OperatorField = value; }
        }
	}
}

#pragma warning restore 1591
