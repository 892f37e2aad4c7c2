using System;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Represents per event evaluation data.
    /// </summary>
    internal class ANEvaluationData
    {
        /// <summary>
        /// Execution time.
        /// </summary>
        public DateTime ExeTime { get; set; }

        /// <summary>
        /// Elapsed time in milliseconds.
        /// </summary>
        public double ElapsedMilliSeconds { get; set; }

        /// <summary>
        /// LagTime in milliseconds.
        /// </summary>
        public double LagMilliSeconds { get; set; }

        /// <summary>
        /// An event could generate multiple analysis records.
        /// </summary>
        public int AnalysisCount { get; set; }
    }
}
