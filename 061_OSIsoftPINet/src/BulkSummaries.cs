/*
 * Owns native start and end event sets plus two timestamp vectors for bulk summary results, and
 * frees them on Dispose or finalization. TryGetSummaryError checks one result at an index. A start
 * event whose value is not good is reported as an error, with that event's status and the start
 * and end times of the interval.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PI.Net
{
    internal sealed class BulkSummaries : IDisposable
    {
        private unsafe PIevents *_startEvents;
        private unsafe PIevents *_endEvents;
        private unsafe PItimestampVector *_minmaxTimes;
        private unsafe PItimestampVector *_rangeTimes;
        private SummariesType _type;
        private int _count;

        #region IDisposable Members
        /// <summary>
        /// The end event set is released only inside the start-events branch, so its release
        /// depends on _startEvents being non-null. Both pointers are nulled together.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            PIevents* startEvents = this._startEvents;
            if (0 != (int) startEvents)
            {
                PIevents* ptr2 = startEvents;
                Module1.PIevents_destructor(ptr2);
                Module1.delete(ptr2, 36u);
                PIevents* endEvents = this._endEvents;
                if (endEvents != null)
                {
                    PIevents* ptr3 = endEvents;
                    Module1.PIevents_destructor(ptr3);
                    Module1.delete(ptr3, 36u);
                }
                this._startEvents = null;
                this._endEvents = null;
            }
            // Each timestamp vector is destroyed, freed and nulled on its own, so a repeated call
            // skips it.
            PItimestampVector* minmaxTimes = this._minmaxTimes;
            if (0 != (int) minmaxTimes)
            {
                PItimestampVector* vectorptr = minmaxTimes;
                Module1.PItimestampVector_destructor(vectorptr);
                Module1.delete(vectorptr, 36u);
                this._minmaxTimes = null;
            }
            PItimestampVector* rangeTimes = this._rangeTimes;
            if (0 != (int) rangeTimes)
            {
                PItimestampVector* vectorptr2 = rangeTimes;
                Module1.PItimestampVector_destructor(vectorptr2);
                Module1.delete(vectorptr2, 36u);
                this._rangeTimes = null;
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

        ~BulkSummaries()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool TryGetSummaryError(int resultIndex, out DateTime startTime, out DateTime endTime, out PIStatus status)
        {
            // resultIndex is cast to uint and used for both event sets, so the start and end
            // events of one interval share an index.
            PIevent* startEvent = Module1.EventAt(this._startEvents, (uint) resultIndex);
            if (!Module1.IsValueGood((PIvalue*) startEvent))
            {
                PIevent* endEvent = Module1.EventAt(this._endEvents, (uint) resultIndex);
                // The timestamp is read from a fixed 16-byte offset into each native event, which
                // ties this code to the native event layout.
                startTime = Module1.ToDateTime((PItimestamp*) ((byte*) startEvent + 16));
                endTime = Module1.ToDateTime((PItimestamp*) ((byte*) endEvent + 16));
                // The status comes from the start event only; the end event contributes just its
                // time.
                int s = (int) Module1.GetStatus((PIvalue*) startEvent);
                status = new PIStatus(s);
                return true;
            }
            // The non-error path still has to assign every out parameter, so both times get
            // default DateTime and status gets null.
            DateTime time1 = new DateTime();
            startTime = time1;
            DateTime time = new DateTime();
            endTime = time;
            status = null;
            return false;
        }

        public int Count
        {
            get
            {
                return this._count;
            }
        }
    }
}
