using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Receives cache refreshes: values per attribute, followed by a completion call with the event
    /// horizon.
    /// </summary>
    internal interface IANManualDataCacheObserver
    {
        /// <summary>
        /// Retrieves any events associated with a set of attributes
        /// </summary>
        /// <returns>Collection of events.</returns>
        IEnumerable<AFTime> GetEvents();

        /// <summary>
        /// Provides the next set of import data cache.
        /// </summary>
        /// <param name="attribute">Attribute associated with the data cache.</param>
        /// <param name="values">The newly retrieved PI point data.</param>
        void OnNext(AFAttribute attribute, IEnumerable<AFValue> values);

        /// <summary>
        /// Notifies the observer that the provider has finished sending cache notifications.
        /// </summary>
        /// <param name="eventHorizon">BEyond this time we should not be getting any major data.</param>
        void OnCompleted(AFTime eventHorizon);
    }
}
