using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// JobId is nullable and stays null until the service sets it.
    /// </summary>
    [DataContract]
    internal class QueueAnalysesForRecalculationResponse
    {
        public QueueAnalysesForRecalculationResponse()
        {
        }

        /// <summary>
        /// Gets the job id.
        /// </summary>
        /// <value>
        /// The job id.
        /// </value>
        [DataMember]
        public Guid? JobId { get; set; }
    }
}
