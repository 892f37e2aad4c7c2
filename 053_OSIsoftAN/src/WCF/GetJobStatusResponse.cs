/*
 * Serializable WCF reply carrying one job's status. Status stays null until it is assigned.
 */
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class GetJobStatusResponse
    {
        public GetJobStatusResponse()
        {
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        [DataMember]
        public JobStatus Status { get; set; }
    }
}
