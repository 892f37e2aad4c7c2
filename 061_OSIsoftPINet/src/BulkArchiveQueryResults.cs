/*
 * Holds the native results of a bulk archive query along with per-stream ids and status codes, and
 * serves them by index. The count properties, GetStreamIDAt and GetStatusAt all call
 * InitializeResults when the relevant vector is still null. Because of that, counts and ids are
 * filled on first use rather than at construction. IsErrorAt turns each stream's status code into
 * either success or a PIStatus. GetEventsAt reads one stream's events straight from the results
 * object. Dispose destroys and frees the results object and the start and end timestamp sets.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PI.Net
{
    internal sealed partial class BulkArchiveQueryResults : IDisposable
    {
        private unsafe PIArcQueryResults *_results;
        private unsafe PItimestamps* _startTimes;
        private unsafe PItimestamps* _endTimes;
        private unsafe PIint32Vector* _pointIDs;
        private unsafe PIint32Vector *_statuses;
        /// <summary>
        /// Set together with the other counts; read only through the properties, which run
        /// initialization first.
        /// </summary>
        private int _pointCount;
        private int _eventArraysCount;
        private int _functionCount;
        private int _resultCount;


        /// <summary>
        /// All four count properties use _pointIDs being null as the sign that initialization has
        /// not happened yet.
        /// </summary>
        public unsafe int StreamCount
        {
            get
            {
                if (_pointIDs == null)
                {
                    this.InitializeResults();
                }
                return this._pointCount;
            }
        }

        public unsafe int FunctionCount
        {
            get
            {
                if (_pointIDs == null)
                {
                    this.InitializeResults();
                }
                return this._functionCount;
            }
        }

        public unsafe int EventArraysCount
        {
            get
            {
                if (_pointIDs == null)
                {
                    this.InitializeResults();
                }
                return this._eventArraysCount;
            }
        }

        public unsafe int ResultCount
        {
            get
            {
                if (this._pointIDs == null)
                {
                    this.InitializeResults();
                }
                return this._resultCount;
            }
        }

        /// <summary>
        /// Unlike the counts, StreamIDs and StatusCodes return the fields as they stand without
        /// triggering initialization, so they can be null if read first.
        /// </summary>
        public unsafe PIint32Vector* StreamIDs
        {
            get
            {
                return this._pointIDs;
            }
        }

        public unsafe PIint32Vector* StatusCodes
        {
            get
            {
                return this._statuses;
            }
        }

        public unsafe int GetStreamIDAt(int index)
        {
            if (this._pointIDs == null)
            {
                this.InitializeResults();
            }
            // The index is cast to uint, and the element pointer returned by the native lookup is
            // dereferenced.
            return *Module1.Int32At(this._pointIDs, (uint) index);
        }

        /// <summary>
        /// Does no initialization check; it reads events for the index from the streams held in
        /// _results.
        /// </summary>
        public unsafe PIevents* GetEventsAt(int index)
        {
            return Module1.EventsAt(Module1.GetStreams(this._results), (uint) index);
        }

        private unsafe int GetStatusAt(int index)
        {
            // Keys initialization on _statuses, not on _pointIDs as the other accessors do.
            if (this._statuses == null)
            {
                this.InitializeResults();
            }
            return *Module1.Int32At(this._statuses, (uint) index);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsErrorAt(int index, out PIStatus status)
        {
            int s = GetStatusAt(index);
            // The codes -11057, -11059, -11102, -11101, -1 and 0 count as non-errors: status is
            // null and false is returned. For example, 0 gives false. By contrast, -11058 matches
            // none of them, so it yields true with a PIStatus built from -11058.
            if ((s == -11057) || (s == -11059) || ((s >= -11102) && (s <= -11101)) || (s == -1) || (s == 0))
            {
                status = null;
                return false;
            }
            status = new PIStatus(s);
            return true;
        }

        public unsafe PIArcQueryResults* Results
        {
            get
            {
                return this._results;
            }
        }

        /// <summary>
        /// Exposes the native pointer itself as an int, not the timestamps it points to.
        /// </summary>
        public unsafe int StartTimes
        {
            get
            {
                return (int) this._startTimes;
            }
        }

        public unsafe int EndTimes
        {
            get
            {
                return (int) this._endTimes;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Each native object is destroyed, then freed with its allocation size, then nulled. Each
        /// is checked separately, so a partly built instance and a repeated call are both handled.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            PIArcQueryResults* results = this._results;
            if (results != null)
            {
                PIArcQueryResults* ptr2 = results;
                Module1.PIArcQueryResults_destructor(ptr2);
                Module1.delete(ptr2, 32u);
                this._results = null;
            }
            PItimestamps* startTimes = this._startTimes;
            if (startTimes != null)
            {
                PItimestamps* ptr3 = startTimes;
                Module1.PItimestamps_destructor(ptr3);
                Module1.delete(ptr3, 36u);
                this._startTimes = null;
            }
            PItimestamps* endTimes = this._endTimes;
            if (endTimes != null)
            {
                PItimestamps* ptr4 = endTimes;
                Module1.PItimestamps_destructor(ptr4);
                Module1.delete(ptr4, 36u);
                this._endTimes = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        ~BulkArchiveQueryResults()
        {
            Dispose(false);
        }

        /// <summary>
        /// Suppressing finalization prevents a second release pass from the finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
