using System;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Internal tool for adding events back to result list.
    /// </summary>
    sealed class ListResultsEventSink<TSource> : AFEventSink<TSource>
    {
        AFListResults<TSource, AFDataPipeEvent> _resultsContainer;

        /// <summary>
        /// Contruct an event sink for a specific event source with results collection.  Some possible derived class can be :
        /// An event sink for transfering the result list and one sink for directing the data flow to observers.
        /// Note that this transfer result sink can let the event flow through to observers so that it can be used to dump the events
        /// into the result list and let the normal observation process to proceed.
        /// An event sink handles operations of creating result list and directing data flow.  The reporting of 
        /// errors are also embedded in here.
        /// </summary>
        public ListResultsEventSink(IAFUnSubscribe observable)
            : base(observable)
        {
        }

        public IDisposable NewResultsCollector(AFListResults<TSource, AFDataPipeEvent> resultsCollection)
        {
            // Locks the collector and makes the results list also serve as the error container, so
            // one object receives both events and errors.
            AttachErrorContainer(resultsCollection);
            _resultsContainer = resultsCollection;
            return this;
        }

        #region Internal smarts for List Result event output

        ///
        // Internal things that could be overridden by subclasses
        ///

        /// <summary>
        /// Publish event to derived event sink for post processing.  Otherwise, push event to the observer.
        /// </summary>
        /// <param name="dataEvent">Event to publish.</param>
        /// <param name="streamInfo">Meta info about where to send the event to.</param>
        protected override void PublishEventInternal(AFDataPipeEvent dataEvent, Object streamInfo)
        {
            // An attached observer takes precedence, and events then do not reach the results
            // container.
            if (HasObserver)
            {
                base.PublishEventInternal(dataEvent, streamInfo);
                return;
            }
            // If it has an observer, then results need to go to the observer.
            // Otherwise, put it into the results container.
            _resultsContainer.AddResult(dataEvent);
        }

        protected override void ClearResultContainer()
        {
            // Only the reference is dropped; the consumer that passed the list keeps its contents.
            _resultsContainer = null;
        }
        #endregion
    }
}
