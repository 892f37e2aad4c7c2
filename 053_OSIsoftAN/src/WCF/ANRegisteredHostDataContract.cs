using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Contains the information written in the Service Config regarding a registered machine.
    /// </summary>
    [DataContract]
    internal class ANRegisteredHostDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// Name of PI AN Calculation or PI AN Recalculation Host Machine
        /// </summary>
        [DataMember]
        public string HostName { get; set; }

        /// <summary>
        /// Compatibility with interface
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
