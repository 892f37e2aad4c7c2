/*
 * Carries the timing and count figures for one completed evaluation request as a WCF data
 * contract: times, lags, write duration, write count, evaluation counts and queue size.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    class ANCompletedEvaluationRequestStatistics : IExtensibleDataObject
    {
        public ANCompletedEvaluationRequestStatistics()
        {
        }

        [DataMember]
        public DateTime ExecutionTime { get; set; }

        [DataMember]
        public DateTime RetrievalTime { get; set; }

        [DataMember]
        public TimeSpan DataToWallClockOffset { get; set; }

        [DataMember]
        public TimeSpan SchedulingLag { get; set; }

        [DataMember]
        public TimeSpan EvaluationLag { get; set; }

        [DataMember]
        public TimeSpan DataWriteDuration { get; set; }

        [DataMember]
        public Int32 DataWriteRequestsCount { get; set; }

        [DataMember]
        public TimeSpan Lag { get; set; }

        [DataMember]
        public ANEvaluationCounts EvaluationCounts { get; set; }

        [DataMember]
        public Int64 NumberOfAnalysesInExecutionQueue { get; set; }

        [DataMember]
        public Int32 TimeClassAnalysisCount { get; set; }

        /// <summary>
        /// This property has no DataMember attribute. The serializer stores members this type
        /// doesn't declare here, so extra fields survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

    }
}
