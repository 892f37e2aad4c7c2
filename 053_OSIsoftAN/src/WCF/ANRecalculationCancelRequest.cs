namespace OSIsoft.AN.WCF
{
    using System;

    /// <summary>
    /// Cancel request for recalculation
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    internal class ANRecalculationCancelRequest : System.Runtime.Serialization.IExtensibleDataObject, IEquatable<ANRecalculationCancelRequest>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID of request for cancellation</param>
        /// <param name="startTime">The start of time range of cancellation</param>
        /// <param name="endTime">The end of time range of cancellation</param>
        internal ANRecalculationCancelRequest(Guid id, DateTime startTime, DateTime endTime)
        {
            // Start and end are stored without any check that start comes before end.
            ID = id;
            StartTime = startTime;
            EndTime = endTime;
        }

        /// <summary>
        /// Gets the attribute ID
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid ID { get; private set; }

        /// <summary>
        /// Start Time of the recalculation request
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// End Time of the recalculation request
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        public bool Equals(ANRecalculationCancelRequest other)
        {
            // Times are compared in UTC, so the same instant held as local and as UTC compares
            // equal. A Kind of Unspecified is treated as local by ToUniversalTime.
            if ((other == null) || (ID != other.ID || StartTime.ToUniversalTime() != other.StartTime.ToUniversalTime() || EndTime.ToUniversalTime() != other.EndTime.ToUniversalTime()))
            {
                return false;
            }
            return true;
        }
    }
}
