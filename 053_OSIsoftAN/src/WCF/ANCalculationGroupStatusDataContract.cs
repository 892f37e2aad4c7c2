using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Data contract for serializing the health status of a single Calculation Group including its execution state and the most recent execution time.
    /// </summary>
    [DataContract]
    class ANCalculationGroupStatusDataContract : IExtensibleDataObject, IEquatable<ANCalculationGroupStatusDataContract>
    {
        /// <summary>
        /// Only the name is set here; the other members come from deserialization or setters.
        /// </summary>
        public ANCalculationGroupStatusDataContract(string groupName)
        {
            CalculationGroupName = groupName;
        }

        /// <summary>
        /// The name of the calculation group.
        /// </summary>
        [DataMember]
        public string CalculationGroupName { get; private set; }

        /// <summary>
        /// The DateTime of last computation. 
        /// </summary>
        /// <remarks>The timezone is not marshalled but its first 2 bits are used to mark time precision.</remarks>
        [DataMember]
        public DateTime LatestExecutionTime { get; set; }

        /// <summary>
        /// Part of equality, so two statuses with the same execution time but different StatusSince
        /// are not equal.
        /// </summary>
        [DataMember]
        public DateTime StatusSince { get; set; }

        // Name of the host
        // <remarks>Older AN SDK versions do not have this property. </remarks>
        [DataMember]
        public string HostName { get; set; }

        /// <summary>
        /// Keeps unknown members from newer senders so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The group name compares case-insensitively and host names go through AreHostNamesEqual;
        /// the times compare exactly, including Kind. GetHashCode is not overridden.
        /// </summary>
        public bool Equals(ANCalculationGroupStatusDataContract other)
        {
            if (null == other
                || string.Compare(CalculationGroupName, other.CalculationGroupName, true) != 0
                || LatestExecutionTime != other.LatestExecutionTime
                || StatusSince != other.StatusSince
                || ! OSIsoft.AN.Service.ANServiceHelper.AreHostNamesEqual(HostName, other.HostName))
            {
                return false;
            }
            return true;
        }
    }
}
