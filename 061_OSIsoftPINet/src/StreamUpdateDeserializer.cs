/*
 * Turns data-update messages into typed results: each class reports the producer ID whose updates
 * it handles and builds the matching collection or value. EventUpdateCollectionDeserializer casts
 * its context type straight to a producer ID and hands its update-type callback to every
 * EventUpdateCollection it creates. TimeSeriesEventUpdateCollection can hold one extra native
 * event, _nextEvent, beyond the current one. While that event is pending, the update type is
 * reported as the old half of a specified update. MoveNext and Count both account for that extra
 * event.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    internal class StreamUpdateDeserializer<T> : IUpdateDeserializer<T>
    {
        ClientChannel _channel;
        /// <summary>
        /// Stored only; no shown member of this class calls it.
        /// </summary>
        Func<int, string, TableUpdateType, T> _factory;

        public virtual PIproducers UpdateProducerID
        {
            get
            {
                return PIproducers.PIPROD_DA_TABLES;
            }
        }
        public StreamUpdateDeserializer(ClientChannel channel, Func<int, string, TableUpdateType, T> factory)
        {
            _channel = channel;
            _factory = factory;
        }

        /// <summary>
        /// Always yields default(T), which is null for reference types, so callers get no built
        /// value from this class.
        /// </summary>
        public virtual T Complete()
        {
            return default(T);
        }
    }
    internal class EventUpdateCollectionDeserializer : IUpdateCollectionDeserializer<EventUpdateCollection>
    {
        protected PIproducers _producerID;
        protected Func<int, EventUpdateType> _getUpdateType;

        public EventUpdateCollectionDeserializer(DataUpdateContextType contextType, Func<int, EventUpdateType> getUpdateType)
        {
            // Relies on DataUpdateContextType values matching PIproducers values one for one.
            _producerID = (PIproducers)contextType;
            _getUpdateType = getUpdateType;
        }
        #region IUpdateCollectionDeserializer<EventUpdateCollection> Members

        public virtual PIproducers UpdateProducerID
        {
            get { return _producerID; }
        }

        public virtual EventUpdateCollection Deserialize(PIeventSet1Array data, PIShortArray primaryIDs, PIShortArray secondaryIDs)
        {
            return new EventUpdateCollection(data, primaryIDs, secondaryIDs, _getUpdateType);
        }

        #endregion
    }

    internal partial class TimeSeriesEventUpdateCollection : EventUpdateCollection, IUpdateCollectionDeserializer<EventUpdateCollection>
    {
        private int _count;
        private unsafe PIevent* _nextEvent;
        /// <summary>
        /// Maps the secondary ID, a single flag value, to an update type; 0x80 is handled
        /// separately in GetUpdateType.
        /// </summary>
        private static readonly IDictionary<int, EventUpdateType> _modes = new SortedList<int, EventUpdateType>()
        {
            { 0x00000001, EventUpdateType.TimeSeries_AppendDiscardEOS },
            { 0x00000002, EventUpdateType.TimeSeries_AppendPersistEOS },
            { 0x00000020, EventUpdateType.TimeSeries_Update },
            { 0x00000010, EventUpdateType.TimeSeries_Insert },
            { 0x00000040, EventUpdateType.TimeSeries_Delete },
        };

        private unsafe EventUpdateType GetUpdateType(int secondaryID)
        {
            if (_nextEvent != null)
                return EventUpdateType.TimeSeries_UpdateSpecifiedOld;
            if (secondaryID == 0x00000080)
                return EventUpdateType.TimeSeries_UpdateSpecifiedNew;
            // Any secondary ID that is neither 0x80 nor a key above makes the indexer throw
            // KeyNotFoundException.
            return _modes[secondaryID];
        }

        public TimeSeriesEventUpdateCollection()
            : base()
        {

        }

        private unsafe void FreeNextEvent()
        {
            PIevent* curr;

            curr = _nextEvent;
            if (curr != null)
            {
                Module1.nstd_PIEventDelete(curr);
                Module1.delete(curr);
                // Clearing the pointer keeps a later Dispose or MoveNext from freeing the same
                // event twice.
                _nextEvent = null;
            }
        }

        public override unsafe bool MoveNext()
        {
            if (_nextEvent == null)
            {
                return base.MoveNext();
            }
            else
            {
                // The current event is freed before the pending one replaces it; without this step
                // it would leak, since nothing else still points to it.
                PIevent* curr = _currentEvent;
                if (curr != null)
                {
                    Module1.nstd_PIEventDelete(curr);
                    Module1.delete(curr);
                }
                _currentEvent = _nextEvent;
                _nextEvent = null;
                return true;
            }
        }
       
        public override unsafe int Count
        {
            get
            {
                // Computed once, when _count holds -1. The base count is raised by one for each
                // mode equal to 128, because each such update yields two events. For example,
                // GetCount of 5 with two modes of 128 gives 7.
                if (_count == -1)
                {
                    _count = GetCount();
                    uint index;

                    index = 0;
                    if (0 < Module1.nstd_modesSize( Modes ))
                    {
                        do
                        {
                            if (*Module1.nstd_modesAt(Modes , (ulong)index) == 128)
                            {
                                _count++;
                            }
                            index++;
                        } 
                        while (index < Module1.nstd_modesSize( Modes ));
                    }
                }
                return _count;
            }
        }

        #region IUpdateCollectionDeserializer<EventUpdateCollection> Members

        public virtual PIproducers UpdateProducerID
        {
            get { return PIproducers.PIPROD_TS_EVENTS; }
        }

        public virtual EventUpdateCollection Deserialize(PIeventSet1Array data, PIShortArray primaryIDs, PIShortArray secondaryIDs)
        {
            // Builds a new collection from the arrays rather than filling this one.
            return new TimeSeriesEventUpdateCollection(data, primaryIDs, secondaryIDs);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The finally block lets the base release its own native memory even if freeing the
            // pending event throws.
            try
            {
                FreeNextEvent();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }

}
