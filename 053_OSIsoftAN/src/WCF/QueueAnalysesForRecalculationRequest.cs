using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Request to execute recalculation
    /// </summary>
    [DataContract]
    internal class QueueAnalysesForRecalculationRequest
    {
        public QueueAnalysesForRecalculationRequest()
        {
            // Defaults to no sets and no job id, so an unfilled request carries nothing to queue.
            Sets = Array<ANValidatedRecalculationSet>.Empty;
            JobId = null;
        }

        /// <summary>
        /// Gets the sets.
        /// </summary>
        /// <value>
        /// The sets.
        /// </value>
        [DataMember]
        public ANValidatedRecalculationSet[] Sets { get; set; }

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
