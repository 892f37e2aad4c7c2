using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// A cache that is refreshed on demand rather than automatically. It acts as an AF data
    /// provider, a data item source and an output sink at once.
    /// </summary>
    internal interface IANManualDataCache :
        IANDataCacheOutputHandler,
        IANDataItemProvider,
        IDisposable,
        IAFDataProvider
    {
        /// <summary>
        /// The query time range.
        /// </summary>
        AFTimeRange QueryTimeRange { get; }

        /// <summary>
        /// Value indicating whether refreshing the cache is completed.
        /// </summary>
        bool IsUpdateCompleted { get; }

        /// <summary>
        /// Statistics for this cache.
        /// </summary>
        ANDataCacheStatistics CacheStatistics { get; }

        /// <summary>
        /// Register the import data cache subscriber.
        /// </summary>
        /// <param name="observer">Import data cache subscriber.</param>
        void Subscribe(IANManualDataCacheObserver observer);

        /// <summary>
        /// Unregister the import data cache subscriber.
        /// </summary>
        /// <param name="observer">Import data cache subscriber.</param>
        void Unsubscribe(IANManualDataCacheObserver observer);

        /// <summary>
        /// Refreshes the stored PI point data.
        /// </summary>
        /// <param name="evaluationHorizon">The evaluation up to time.</param>
        /// <returns>Any errors retrieved while refreshing.</returns>
        AFErrors<AFAttribute> UpdateData(AFTime evaluationHorizon);
    }
}
