/*
 * Data contract describing a cancellation job's state. It adds two computed display properties
 * that are not serialized: a localized operation name and a progress value derived from
 * IsComplete.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class CancellationJobStatus
    {
        [DataMember]
        public Guid CancelJobId { get; set; }

        [DataMember]
        public Guid QueuedJobId { get; set; }

        [DataMember]
        public bool IsComplete { get; set; }

        [DataMember]
        public int CancellationCount { get; set; }

        [DataMember]
        public string RequestedBy { get; set; }

        [DataMember]
        public DateTime? SubmitTime { get; set; }

        public string OperationName
        {
            get
            {
                // Once complete, the localized text is formatted with CancellationCount; before
                // that a fixed localized text is shown.
                return IsComplete ? string.Format(LocalizedResources.N_CancelledRecalculation, CancellationCount)
                                  : LocalizedResources.N_CancellingRecalculation;               
            }
        }

        public double Progress
        {
            get
            {
                // Progress is all-or-nothing: 100 when complete, otherwise 0.
                return IsComplete ? 100.0 : 0.0;
            }
        }
    }
}
