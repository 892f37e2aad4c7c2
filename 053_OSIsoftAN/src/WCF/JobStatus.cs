using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Represents the status of a job.
    /// </summary>
    [DataContract]
    internal class JobStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JobStatus"/> class.
        /// </summary>
        public JobStatus()
        {
            // Starts empty so a job with no recorded outcomes still has a usable dictionary;
            // TotalCount is kept separately.
            Counts = new Dictionary<ANRecalculationStatus, int>();
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets the total count.
        /// </summary>
        /// <value>
        /// The total count.
        /// </value>
        [DataMember]
        public int TotalCount { get; set; }

        /// <summary>
        /// Gets the counts.
        /// </summary>
        /// <value>
        /// The counts.
        /// </value>
        [DataMember]
        public Dictionary<ANRecalculationStatus, int> Counts { get; set; }

        /// <summary>
        /// Gets the requested by.
        /// </summary>
        /// <value>
        /// The requested by.
        /// </value>
        [DataMember]
        public string RequestedBy { get; set; }

        /// <summary>
        /// Gets the submit time.
        /// </summary>
        /// <value>
        /// The submit time.
        /// </value>
        [DataMember]
        public DateTime? SubmitTime { get; set; }

        /// <summary>
        /// Gets the job type.
        /// </summary>
        /// <value>
        /// The job type.
        /// </value>
        [DataMember]
        public ANJobTypeEnum JobType { get; set; }
    }
}
