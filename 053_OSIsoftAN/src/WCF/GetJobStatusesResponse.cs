using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// The response of a GetJobStatuses request.
    /// </summary>
    [DataContract]
    internal class GetJobStatusesResponse
    {
        public GetJobStatusesResponse()
        {
            // Starts with empty arrays so a reply with no jobs serializes as empty, not null.
            Statuses = Array<JobStatus>.Empty;
            CancellationStauses = Array<CancellationJobStatus>.Empty;
        }

        /// <summary>
        /// Gets the statuses.
        /// </summary>
        /// <value>
        /// The statuses.
        /// </value>
        [DataMember]
        public JobStatus[] Statuses { get; set; }

        /// <summary>
        /// Gets the cancellation status.
        /// </summary>
        /// <value>
        /// The cancellation stauses.
        /// </value>
        [DataMember]
        public CancellationJobStatus[] CancellationStauses { get; set; }
    }
}
