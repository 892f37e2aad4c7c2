namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatabaseTable", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcExtendedProperty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcFile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAttributeOverride))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAttributeValue))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAttribute))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAttributeCategory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcDataReference))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcPort))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcPortCategory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcUOMClass))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcUOMGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcUOMGroupMapping))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcUOMBaseClass))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcUOM))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcCollectiveHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcCollectiveMember))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAuditTrailTable))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAuditTrailDetailTable))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcConnection))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcTypedElementReference))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementPathHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementStringKeyHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcElementGuidKeyHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcLayer))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcLayerElement))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcValue))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcLibrary))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcPlugIn))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcAnalysisService))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcSystemHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcDatabaseHeader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcCheckOutInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(dcCategoryReference))]
    internal class DatabaseTable : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
    }
}
