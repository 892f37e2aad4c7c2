using System;
using System.Runtime.Serialization;

namespace OSIsoft.AF.Service
{
    // Data contracts of the asset server's operations that no other file holds. Each carries the
    // members the client reads or sets; what else the server sends is kept in ExtensionData.

    // A data contract itself (with no members), so that the DataContractSerializer accepts the
    // contracts derived from it.
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal abstract class dcExtensibleData : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }

    [DataContract(Name = "dcTableConnection", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTableConnection : dcExtensibleData, IdcObjectData
    {
        [DataMember]
        internal dcTableConnectionHeader Header { get; set; }

        IdcObjectHeader IdcObjectData.Header
        {
            get { return Header; }
        }
    }

    /// <summary>The element references of one element or event frame version.</summary>
    [DataContract(Name = "dcReferenceInformation", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcReferenceInformation : dcExtensibleData
    {
        [DataMember]
        internal Guid VersionID { get; set; }

        [DataMember(EmitDefaultValue = false)]
        internal dcTypedElementReference[] ElementReferences { get; set; }
    }

    [DataContract(Name = "dcUser", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcUser : dcExtensibleData
    {
        [DataMember]
        internal int Id { get; set; }

        [DataMember]
        internal string UserName { get; set; }

        [DataMember]
        internal Guid DisplayUOMGroupID { get; set; }
    }

    /// <summary>How many objects of one kind (a dcTopObjects code) the server holds.</summary>
    [DataContract(Name = "dcObjectCount", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcObjectCount : dcExtensibleData
    {
        [DataMember]
        internal byte Type { get; set; }

        [DataMember]
        internal long Count { get; set; }

        internal AFIdentity Identity
        {
            get { return AFSerialize.DCTopObjectToAFIdentity(Type); }
        }
    }

    [DataContract(Name = "dcSystemDiagnostic", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcSystemDiagnostic : dcExtensibleData
    {
    }

    [DataContract(Name = "dcPasswordEncryptionPublicKey", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcPasswordEncryptionPublicKey : dcExtensibleData
    {
    }

    [DataContract(Name = "dcTableParameter", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTableParameter : dcExtensibleData
    {
        /// <summary>The parameter as the select command names it, with its '@'.</summary>
        [DataMember]
        internal string Name { get; set; }

        /// <summary>The value as invariant text (times in ISO 8601), or null.</summary>
        [DataMember(EmitDefaultValue = false)]
        internal string Value { get; set; }
    }

    [DataContract(Name = "dcAnalysisTarget", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnalysisTarget : dcExtensibleData
    {
    }

    /// <summary>A named server feature setting.</summary>
    [DataContract(Name = "dcSystemFeature", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcSystemFeature : dcExtensibleData
    {
        [DataMember]
        internal string Name { get; set; }

        [DataMember]
        internal int Value { get; set; }
    }

    /// <summary>An attribute of an element whose value is asked for.</summary>
    [DataContract(Name = "dcAttributeValueQueryID", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeValueQueryID : dcExtensibleData
    {
        [DataMember]
        internal Guid AttributeID { get; set; }

        [DataMember]
        internal Guid ElementID { get; set; }
    }

    /// <summary>One value a search compares with, in the field its type uses.</summary>
    [DataContract(Name = "dcQueryValue", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcQueryValue : dcExtensibleData
    {
        [DataMember]
        internal long ValueInt { get; set; }

        [DataMember]
        internal double ValueDouble { get; set; }

        [DataMember(EmitDefaultValue = false)]
        internal string ValueString { get; set; }
    }

    /// <summary>A field that a search returns for each object found (Field is an AFObjectField code).</summary>
    [DataContract(Name = "dcObjectFieldToken", Namespace = "http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcObjectFieldToken : dcExtensibleData
    {
        [DataMember]
        internal int Field { get; set; }

        [DataMember(EmitDefaultValue = false)]
        internal string FieldPath { get; set; }

        internal OSIsoft.AF.Search.AFObjectField AFObjectField
        {
            get { return (OSIsoft.AF.Search.AFObjectField)Field; }
            set { Field = (int)value; }
        }
    }

    /// <summary>The change codes of a dcObjectChange beyond the AFChangeInfoAction ones (0 to 2).</summary>
    internal enum dcChange : byte
    {
        ValueUpdate = 3,
        VersionAdd = 4,
    }

    /// <summary>The step of the server that reported an error (dcServerError.Operation).</summary>
    internal static class dcOperation
    {
        internal const int CHECKIN = 1;
    }

    /// <summary>The security item of an object itself (AFSecurityItem.Default).</summary>
    internal enum dcSecurityItem : byte
    {
        Security = 0,
    }
}
