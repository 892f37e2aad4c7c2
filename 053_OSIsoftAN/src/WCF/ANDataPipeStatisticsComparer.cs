using OSIsoft.AN.WCF;
using System.Collections.Generic;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Compare two ANDataPipeStatistics contracts
    /// </summary>
    class ANDataPipeStatisticsComparer : IComparer<ANDataPipeStatistics>
    {
        /// <summary>
        /// Allows System.Collections,Sort function
        /// </summary>
        /// <param name="pipe1"></param>
        /// <param name="pipe2"></param>
        /// <returns>Returns descending order of ANDataPipeStatistics by duration, nulls last</returns>
        public int Compare(ANDataPipeStatistics pipe1, ANDataPipeStatistics pipe2)
        {
            // Nulls sort after all non-null entries; two nulls compare equal.
            if(pipe1 == null)
            {
                return pipe2 == null ? 0 : 1;
            }

            if (pipe2 == null)
            {
                return -1;
            }

            // Negated so longer durations come first, e.g. durations 5s and 2s give -1, placing
            // the 5s entry first.
            return -pipe1.Duration.CompareTo(pipe2.Duration);
        }
    }
}
