/*
 * Holds a native event set for one or more streams, together with optional status codes and query
 * inputs such as call mode and start time. It frees every native allocation it owns on Dispose or
 * finalization. Some constructors build from existing events, with statuses and either an id
 * vector or a single id. Others allocate empty event and status vectors from a managed stream id
 * array and expose their addresses through the int properties. Count is set by Refresh or directly
 * by a constructor. CreateFromBlobArray makes one instance per successful blob of a bulk read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PI.Net
{
    internal sealed class ReadEvents : IDisposable
    {
        private unsafe PIevents *_events;
        private unsafe PIint32Vector *_errors;
        private unsafe PIint32Vector *_streamIDs;
        /// <summary>
        /// Single stream id kept in its own 4-byte native slot, used when there is no id vector;
        /// ReleaseNative frees it like the other pointers.
        /// </summary>
        private unsafe uint* _streamID;
        /// <summary>
        /// Number of events, or the number of statuses when Refresh finds no events but a non-zero
        /// first status.
        /// </summary>
        private int _count;
        private unsafe int* _maxCount;
        private unsafe int* _callMode;
        private unsafe PIstring* _expression;
        private unsafe PItimestamp* _startTime;
        private unsafe PItimestamp* _endTime;

        public int Count
        {
            get
            {
                return this._count;
            }
        }

        /// <summary>
        /// This and the following int properties return native addresses, not the values stored at
        /// them. MaxCount, CallMode and StreamID give the address of the int slot, or 0 when none
        /// was allocated.
        /// </summary>
        public unsafe int NativeEvents
        {
            get
            {
                return (int) this._events;
            }
        }

        public unsafe int StatusCodes
        {
            get
            {
                return (int) this._errors;
            }
        }

        public unsafe int MaxCount
        {
            get
            {
                return (int) this._maxCount;
            }
        }

        public unsafe int CallMode
        {
            get
            {
                return (int) this._callMode;
            }
        }

        public unsafe int StreamID
        {
            get
            {
                return (int) this._streamID;
            }
        }

        public unsafe int StreamIDList
        {
            get
            {
                return (int) this._streamIDs;
            }
        }

        public unsafe int Expression
        {
            get
            {
                return (int) this._expression;
            }
        }

        /// <summary>
        /// Address of the event at index 0 in the owned event set.
        /// </summary>
        public unsafe int FirstEvent
        {
            get
            {
                return (int) Module1.EventAt(this._events, 0u);
            }
        }

        /// <summary>
        /// Prefers a lookup in the id vector at the index. Otherwise it returns the single id
        /// whatever the index is, and -1 when neither exists. Example: an instance built with
        /// streamID 42 returns 42 for index 0 and for index 5.
        /// </summary>
        private unsafe int GetStreamID(int index)
        {
            PIint32Vector* ptr2 = this._streamIDs;
            if (ptr2 != null)
            {
                return *Module1.Int32At(ptr2, (uint) index);
            }
            uint* streamID = this._streamID;
            if (streamID != null)
            {
                return *(int*) streamID;
            }
            return -1;
        }

        /// <summary>
        /// Each access builds a new Event around the native event pointer at that index, which is
        /// cast to uint.
        /// </summary>
        public unsafe OSIsoft.PI.Net.Core.Event this[int index]
        {
            get
            {
                return new OSIsoft.PI.Net.Core.Event(Module1.EventAt(this._events, (uint) index));
            }
        }

        #region Constructors
        /// <summary>
        /// Allocates its own native event set and status and id vectors, constructed from the
        /// caller's. This instance frees only what it allocated itself. A null allocation leaves
        /// the matching field null.
        /// </summary>
        public unsafe ReadEvents(PIevents* events, PIint32Vector* errors, PIint32Vector* streamIDs)
        {
            PIevents* pPIevents;
            PIint32Vector* pPIstatuses;
            PIint32Vector* pPIstreamIDs;
            PIevents* ptr = (PIevents*) Module1.@new(36u);
            if (ptr != null)
            {
                pPIevents = Module1.PIevents_copy(ptr, Module1.EventsValue(events));
            }
            else
            {
                pPIevents = null;
            }
            this._events = pPIevents;
            PIint32Vector* psourcestatuses = (PIint32Vector*) Module1.@new(36u);
            if (psourcestatuses != null)
            {
                pPIstatuses = Module1.PIint32Vector_construct(psourcestatuses, Module1.Int32VectorValue(errors));
            }
            else
            {
                pPIstatuses = null;
            }
            this._errors = pPIstatuses;
            // The single-id slot stays null because ids come from the vector in this form.
            this._streamID = null;
            PIint32Vector* psourceIDs = (PIint32Vector*) Module1.@new(36u);
            if (psourceIDs != null)
            {
                pPIstreamIDs = Module1.PIint32Vector_construct(psourceIDs, Module1.Int32VectorValue(streamIDs));
            }
            else
            {
                pPIstreamIDs = null;
            }
            this._streamIDs = pPIstreamIDs;
            this._maxCount = null;
            this._callMode = null;
            this._startTime = null;
            this._endTime = null;
            this._expression = null;
            // Refresh must run last, after _events and _errors are assigned, because it reads both
            // to set Count.
            this.Refresh();
        }

        /// <summary>
        /// Single-stream form without statuses. Count is taken straight from the event count, which
        /// is what Refresh would compute when _errors is null.
        /// </summary>
        public unsafe ReadEvents(PIevents* events, int streamID)
        {
            PIevents* pPIevents;
            uint* ptr2;
            PIevents* ptr = (PIevents*) Module1.@new(36u);
            if (ptr != null)
            {
                pPIevents = Module1.PIevents_copy(ptr, Module1.EventsValue(events));
            }
            else
            {
                pPIevents = null;
            }
            this._events = pPIevents;
            this._errors = null;
            // The id is written through an int pointer into a 4-byte native slot, so a negative id
            // keeps its bit pattern and reads back unchanged in GetStreamID.
            uint* pstreamID = (uint*) Module1.@new(4u);
            if (pstreamID != null)
            {
                *(int*) pstreamID = streamID;
                ptr2 = pstreamID;
            }
            else
            {
                ptr2 = null;
            }
            this._streamID = ptr2;
            this._streamIDs = null;
            this._maxCount = null;
            this._callMode = null;
            this._count = (int) Module1.EventCount(this._events);
            this._startTime = null;
            this._endTime = null;
            this._expression = null;
        }

        /// <summary>
        /// Single-stream form with statuses; like the first constructor, it ends with Refresh so a
        /// failed read with no events still reports a Count.
        /// </summary>
        public unsafe ReadEvents(PIevents* events, PIint32Vector* errors, int streamID)
        {
            PIevents* pPIevents;
            PIint32Vector* pPIstatuses;
            uint* ptr;
            PIevents* ptr2 = (PIevents*) Module1.@new(36u);
            if (ptr2 != null)
            {
                pPIevents = Module1.PIevents_copy(ptr2, Module1.EventsValue(events));
            }
            else
            {
                pPIevents = null;
            }
            this._events = pPIevents;
            PIint32Vector* psourcestatuses = (PIint32Vector*) Module1.@new(36u);
            if (psourcestatuses != null)
            {
                pPIstatuses = Module1.PIint32Vector_construct(psourcestatuses, Module1.Int32VectorValue(errors));
            }
            else
            {
                pPIstatuses = null;
            }
            this._errors = pPIstatuses;
            uint* pstreamID = (uint*) Module1.@new(4u);
            if (pstreamID != null)
            {
                *(int*) pstreamID = streamID;
                ptr = pstreamID;
            }
            else
            {
                ptr = null;
            }
            this._streamID = ptr;
            this._streamIDs = null;
            this._maxCount = null;
            this._callMode = null;
            this._startTime = null;
            this._endTime = null;
            this._expression = null;
            this.Refresh();
        }

        /// <summary>
        /// Prepares empty containers for an event query: an event set, a status vector, an id
        /// vector built from streamIDs, the call mode in a native int slot, and the start time
        /// marshalled for event queries. Count starts at 0.
        /// </summary>
        public unsafe ReadEvents(Int32Array streamIDs, DateTime timestamp, int callMode)
        {
            PIevents* pPIevents;
            PItimestamp* pPItimestamp;
            int* numPtr2;
            PIint32Vector* ptr;
            PIint32Vector* pPIstreamIDs;
            PIevents* events = (PIevents*) Module1.@new(36u);
            // Each allocation is paired with a flag that is set only after construction finishes.
            // If construction throws, the finally block deletes the raw allocation and the
            // exception keeps propagating.
            bool eventsCreated = false;
            try
            {
                if (events != null)
                {
                    pPIevents = Module1.PIevents_construct(events, 0u, 8u);
                }
                else
                {
                    pPIevents = null;
                }
                eventsCreated = true;
            }
            finally
            {
                if (!eventsCreated)
                {
                    Module1.delete(events, 36u);
                }
            }
            // Reached only when construction did not throw, so pPIevents has been assigned.
            this._events = pPIevents;
            PIint32Vector* count = (PIint32Vector*) Module1.@new(36u);
            bool errorsCreated = false;
            try
            {
                if (count != null)
                {
                    ptr = Module1.PIint32Vector_construct(count, 0u, 8u);
                }
                else
                {
                    ptr = null;
                }
                errorsCreated = true;
            }
            finally
            {
                if (!errorsCreated)
                {
                    Module1.delete(count, 36u);
                }
            }
            this._errors = ptr;
            this._streamID = null;
            PIint32Vector* psourceIDs = (PIint32Vector*) Module1.@new(36u);
            bool idsCreated = false;
            try
            {
                if (psourceIDs != null)
                {
                    // The native id vector is filled from the managed array's native core.
                    pPIstreamIDs = Module1.PIint32Vector_fromArray(psourceIDs, streamIDs.Core);
                }
                else
                {
                    pPIstreamIDs = null;
                }
                idsCreated = true;
            }
            finally
            {
                if (!idsCreated)
                {
                    Module1.delete(psourceIDs, 36u);
                }
            }
            this._streamIDs = pPIstreamIDs;
            this._count = 0;
            this._maxCount = null;
            int* pcallMode = (int*) Module1.@new(4u);
            if (pcallMode != null)
            {
                *pcallMode = callMode;
                numPtr2 = pcallMode;
            }
            else
            {
                numPtr2 = null;
            }
            this._callMode = numPtr2;
            PItimestamp* ptime = (PItimestamp*) Module1.@new(8u);
            bool timeCreated = false;
            try
            {
                if (ptime != null)
                {
                    // PITimestamp.MarshalForEventQuery fills the allocated slot from timestamp; if
                    // it throws, the finally block frees the slot.
                    pPItimestamp = PITimestamp.MarshalForEventQuery(ptime, timestamp);
                }
                else
                {
                    pPItimestamp = null;
                }
                timeCreated = true;
            }
            finally
            {
                if (!timeCreated)
                {
                    Module1.delete(ptime, 8u);
                }
            }
            this._startTime = pPItimestamp;
            this._endTime = null;
            this._expression = null;
        }

        /// <summary>
        /// Same empty containers as the query constructor, but without a call mode or start time;
        /// Count starts at 0.
        /// </summary>
        public unsafe ReadEvents(Int32Array streamIDs)
        {
            PIint32Vector* pPIstreamIDs;
            PIint32Vector* ptr2;
            PIevents* ptr3;
            PIevents* events = (PIevents*) Module1.@new(36u);
            bool eventsCreated = false;
            try
            {
                if (events != null)
                {
                    ptr3 = Module1.PIevents_construct(events, 0u, 8u);
                }
                else
                {
                    ptr3 = null;
                }
                eventsCreated = true;
            }
            finally
            {
                if (!eventsCreated)
                {
                    Module1.delete(events, 36u);
                }
            }
            this._events = ptr3;
            PIint32Vector* count = (PIint32Vector*) Module1.@new(36u);
            bool errorsCreated = false;
            try
            {
                if (count != null)
                {
                    ptr2 = Module1.PIint32Vector_construct(count, 0u, 8u);
                }
                else
                {
                    ptr2 = null;
                }
                errorsCreated = true;
            }
            finally
            {
                if (!errorsCreated)
                {
                    Module1.delete(count, 36u);
                }
            }
            this._errors = ptr2;
            this._streamID = null;
            PIint32Vector* psourceIDs = (PIint32Vector*) Module1.@new(36u);
            bool idsCreated = false;
            try
            {
                if (psourceIDs != null)
                {
                    pPIstreamIDs = Module1.PIint32Vector_fromArray(psourceIDs, streamIDs.Core);
                }
                else
                {
                    pPIstreamIDs = null;
                }
                idsCreated = true;
            }
            finally
            {
                if (!idsCreated)
                {
                    Module1.delete(psourceIDs, 36u);
                }
            }
            this._streamIDs = pPIstreamIDs;
            this._count = 0;
            this._maxCount = null;
            this._callMode = null;
            this._startTime = null;
            this._endTime = null;
            this._expression = null;
        }
        #endregion

        /// <summary>
        /// Creates one instance per blob whose status is 0 and skips every other blob. The result
        /// can therefore be shorter than blobArray, and its positions no longer line up with
        /// streamIDs. Example: statuses {0, -1, 0} gives two items, built from blobs 0 and 2 with
        /// ids streamIDs[0] and streamIDs[2]. streamIDs and statuses are indexed with the same i,
        /// so each needs at least blobArray.Count entries.
        /// </summary>
        public static unsafe IReadOnlyList<ReadEvents> CreateFromBlobArray(BlobArray blobArray, Int32Array streamIDs, Int32Array statuses)
        {
            List<ReadEvents> list = new List<ReadEvents>(blobArray.Count);
            for (int i = 0; i < blobArray.Count; i++)
            {
                if (statuses[i] == 0)
                {
                    // Uses the single-stream constructor without statuses, so each item's Count is
                    // its event count.
                    ReadEvents item = new ReadEvents(Module1.BlobValue(blobArray[i]), streamIDs[i]);
                    list.Add(item);
                }
            }
            return list;
        }

        #region IDisposable Members
        /// <summary>
        /// The disposing path goes through here, but both Dispose paths end in ReleaseNative.
        /// </summary>
        private void InternalDispose()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Objects are destroyed before being freed, while the plain int and uint slots are only
        /// freed. Every allocation is freed with the size it was allocated with. Each field is
        /// nulled after freeing, so a second call releases nothing.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            PIevents* events = this._events;
            if (events != null)
            {
                PIevents* ptr2 = events;
                Module1.PIevents_destructor(ptr2);
                Module1.delete(ptr2, 36u);
                this._events = null;
            }
            PIint32Vector* errors = this._errors;
            if (errors != null)
            {
                PIint32Vector* ptr3 = errors;
                Module1.PIint32Vector_destructor(ptr3);
                Module1.delete(ptr3, 36u);
                this._errors = null;
            }
            PIint32Vector* ptr4 = this._streamIDs;
            if (ptr4 != null)
            {
                PIint32Vector* ptr5 = ptr4;
                Module1.PIint32Vector_destructor(ptr5);
                Module1.delete(ptr5, 36u);
                this._streamIDs = null;
            }
            int* maxCount = this._maxCount;
            if (maxCount != null)
            {
                Module1.delete(maxCount, 4u);
                this._maxCount = null;
            }
            int* callMode = this._callMode;
            if (callMode != null)
            {
                Module1.delete(callMode, 4u);
                this._callMode = null;
            }
            uint* streamID = this._streamID;
            if (streamID != null)
            {
                Module1.delete(streamID, 4u);
                this._streamID = null;
            }
            PItimestamp* startTime = this._startTime;
            if (startTime != null)
            {
                PItimestamp* ptr7 = startTime;
                Module1.PItimestamp_destructor(ptr7);
                Module1.delete(ptr7, 8u);
                this._startTime = null;
            }
            PItimestamp* endTime = this._endTime;
            if (endTime != null)
            {
                PItimestamp* ptr8 = endTime;
                Module1.PItimestamp_destructor(ptr8);
                Module1.delete(ptr8, 8u);
                this._endTime = null;
            }
            PIstring* expression = this._expression;
            if (expression != null)
            {
                PIstring* ptr9 = expression;
                Module1.PIstring_destructor(ptr9);
                Module1.delete(ptr9, 8u);
                this._expression = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.InternalDispose();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        ~ReadEvents()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Count is normally the event count. When no events came back but the first status is
        /// non-zero, Count becomes the number of statuses so callers can walk the errors. Example:
        /// no events and statuses {s1, s2} with s1 non-zero give Count 2. If s1 is 0, or the status
        /// vector is empty, Count stays 0.
        /// </summary>
        public unsafe void Refresh()
        {
            this._count = (int) Module1.EventCount(this._events);
            PIint32Vector* errors = this._errors;
            if (errors != null)
            {
                int firstStatus = 0;
                if (Module1.Int32Count(errors) > 0u)
                {
                    firstStatus = *Module1.Int32At(this._errors, 0u);
                }
                if ((this._count == 0) && (firstStatus != 0))
                {
                    this._count = (int) Module1.Int32Count(this._errors);
                }
            }
        }

        /// <summary>
        /// Reads the status at the index from _errors and marks it as an event error. It needs a
        /// status vector, which the single-stream constructor without statuses leaves null.
        /// </summary>
        public unsafe PIStatus GetErrorAt(int index)
        {
            PIStatus status1 = new PIStatus(*Module1.Int32At(this._errors, (uint) index));
            status1.ObjectType = PIObjectType.Event;
            return status1;
        }
    }
}
