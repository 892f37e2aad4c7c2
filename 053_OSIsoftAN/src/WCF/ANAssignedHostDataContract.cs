using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Information about host data
    /// </summary>
    [DataContract]
    internal class ANAssignedHostDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// Host
        /// </summary>
        [DataMember]
        public ANRegisteredHostDataContract Host { get; set; }

        /// <summary>
        /// Unknown members from newer peers are kept here for round-tripping.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
