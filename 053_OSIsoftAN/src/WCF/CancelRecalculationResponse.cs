/*
 * WCF response carrying a cancel job id and a queued job id, either of which may be null.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class CancelRecalculationResponse
    {
        public CancelRecalculationResponse() { }
        [DataMember]
        public Guid? CancelJobId { get; set; }
        [DataMember]
        public Guid? QueuedJobId { get; set; }
    }
}
