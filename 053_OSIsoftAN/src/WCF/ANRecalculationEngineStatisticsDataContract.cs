namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// ANRecalculationEngineStatisticsDataContract 
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    internal class ANRecalculationEngineStatisticsDataContract : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="autoBackFillCount">Auto BackFill Count</param>
        /// <param name="manualBackFillCount">Manual BackFill Count</param>
        /// <param name="manualRecalculationCount">Manual Recalculation Count</param>
        /// <param name="autoRecalculationCount">Auto Recalculation Count</param>
        /// <param name="queueSize">Queue Size</param>
        /// <param name="maxTimeRange">Max Time Range</param>
        /// <param name="analysisRuleToCount">Analysis Rule To Request Count</param>
        internal ANRecalculationEngineStatisticsDataContract(int autoBackFillCount, int manualBackFillCount, int manualRecalculationCount, int autoRecalculationCount, int queueSize, int maxTimeRange,
            IEnumerable<KeyValuePair<string, int>> analysisRuleToCount)
        {
            // The counts are stored without range checks, so negative values pass through.
            AutoBackfillRequestsProcessed = autoBackFillCount;
            ManualBackfillRequestsProcessed = manualBackFillCount;
            ManualRecalculationRequestsProcessed = manualRecalculationCount;
            AutoRecalculationRequestsProcessed = autoRecalculationCount;
            PendingRequestsCount = queueSize;
            // Holds seconds. For example, a one-hour range is 3600.
            MaxTimeRangeInSeconds = maxTimeRange;
            // Copies the pairs, so later changes to the source do not affect the snapshot. A null
            // argument throws ArgumentNullException.
            AnalysisRuleToRequestCount = new List<KeyValuePair<string, int>>(analysisRuleToCount);
        }

        /// <summary>
        /// No data sentinel value
        /// </summary>
        public static readonly ANRecalculationEngineStatisticsDataContract NoData = new ANRecalculationEngineStatisticsDataContract(0, 0, 0, 0, 0, 0, Enumerable.Empty<KeyValuePair<string, int>>());

        /// <summary>
        /// Gets AnalysisRuleToRequestCount
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ICollection<KeyValuePair<string, int>> AnalysisRuleToRequestCount { get; private set; }

        /// <summary>
        /// Gets AutoBackfillRequestsProcessed
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int AutoBackfillRequestsProcessed { get; private set; }

        /// <summary>
        /// Gets ManualBackfillRequestsProcessed
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int ManualBackfillRequestsProcessed { get; private set; }

        /// <summary>
        /// Gets ManualRecalculationRequestsProcessed
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int ManualRecalculationRequestsProcessed { get; private set; }

        /// <summary>
        /// Gets AutoRecalculationRequestsProcessed
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int AutoRecalculationRequestsProcessed { get; private set; }

        /// <summary>
        /// Gets PendingRequestsCount
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int PendingRequestsCount { get; private set; }

        /// <summary>
        /// Gets MaxTimeRangeInSeconds
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int MaxTimeRangeInSeconds { get; private set; }

        /// <summary>
        /// Gets TotalRequestsProcessed
        /// </summary>
        public long TotalRequestsProcessed
        {
            get
            {
                // The four counts are added as int and only the sum is widened to long. For
                // example, 10 + 5 + 3 + 2 gives 20.
                return AutoBackfillRequestsProcessed + ManualBackfillRequestsProcessed + ManualRecalculationRequestsProcessed + AutoRecalculationRequestsProcessed;
            }
        }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
