namespace OSIsoft.PI.Net
{
   using System;
   using System.Collections.Generic;
   using System.Reflection.Emit;
   using System.Linq.Expressions;
   using OSIsoft.PI.Net.Interop;
   using OSIsoft.PI.Net.Base;

    /// <summary>
    /// Retrieves the archived events that lie within a time range.
    /// </summary>
    public class TimeRangeEventsBehavior : EventsBehavior
    {
        private int _count;
        private DateTime _startTime;
        private DateTime _endTime;
        private bool _oneEventOutsideBoundary;

        /// <summary>
        /// Gets or sets the start of the time range.
        /// </summary>
        public DateTime StartTime
        {
            get { return this._startTime; }
            set { this._startTime = value; }
        }

        /// <summary>
        /// Gets or sets the end of the time range.
        /// </summary>
        public DateTime EndTime
        {
            get { return this._endTime; }
            set { this._endTime = value; }
        }

        /// <summary>
        /// Gets or sets whether one event outside the boundary is returned.
        /// </summary>
        public bool OneEventOutsideBoundary
        {
            get { return this._oneEventOutsideBoundary; }
            set { this._oneEventOutsideBoundary = value; }
        }

        /// <summary>
        /// Gets the mode of the archive call.
        /// </summary>
        public override int CallMode
        {
            get
            {
                // Gives 64 without the outside-boundary event and 65 with it, so bit 0 is the
                // outside-boundary flag.
                return GetCallMode(this._oneEventOutsideBoundary);
            }
        }

        /// <summary>
        /// Gets or sets the number of events to return
        /// </summary>
        public override int Count
        {
            get { return this._count; }
            set { this._count = value; }
        }

        /// <summary>
        /// Shared with EventsByCountBehavior, so both behaviours encode the boundary flag the same
        /// way.
        /// </summary>
        internal static int GetCallMode(bool outside)
        {
            if (!outside)
            {
                return 64;
            }
            return 65;
        }

        internal static int MaxCount = 0;
    }

    /// <summary>
    /// Retrieves a number of archived events from a start time.
    /// </summary>
    public class EventsByCountBehavior : EventsBehavior
    {
        private int _count;
        private DateTime _startTime;
        private bool _oneEventOutsideBoundary;
        private bool _reverseOrder;

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime
        {
            get { return this._startTime; }
            set { this._startTime = value; }
        }

        /// <summary>
        /// Gets or sets whether one event outside the boundary is returned.
        /// </summary>
        public bool OneEventOutsideBoundary
        {
            get { return this._oneEventOutsideBoundary; }
            set { this._oneEventOutsideBoundary = value; }
        }

        /// <summary>
        /// Gets or sets whether the events are read in reverse order.
        /// </summary>
        public bool ReverseOrder
        {
            get { return this._reverseOrder; }
            set { this._reverseOrder = value; }
        }

        /// <summary>
        /// Gets the mode of the archive call.
        /// </summary>
        public override int CallMode
        {
            get
            {
                // Uses the time-range mode values, so a by-count read sends the same 64 or 65 as a
                // time-range read; ReverseOrder does not change the mode here.
                return TimeRangeEventsBehavior.GetCallMode(this._oneEventOutsideBoundary);
            }
        }

        /// <summary>
        /// Gets or sets the number of events to return
        /// </summary>
        public override int Count
        {
            get { return this._count; }
            set { this._count = value; }
        }

        internal override bool HasArtificialEvent
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Retrieves the archived events at given timestamps.
    /// </summary>
    public class TimedEventsBehavior : EventsBehavior
    {
        private IList<DateTime> _timestamps;

        /// <summary>
        /// Gets or sets the timestamps to read events at.
        /// </summary>
        public IList<DateTime> Timestamps
        {
            get { return this._timestamps; }
            set { this._timestamps = value; }
        }

        /// <summary>
        /// Gets the mode of the archive call.
        /// </summary>
        public override int CallMode
        {
            get
            {
                // Mode 4 has none of the 64 or 16 and 32 bits used by the other behaviours.
                return 4;
            }
        }

        /// <summary>
        /// Gets the number of timestamps; cannot be set.
        /// </summary>
        public override int Count
        {
            get
            {
                // Throws if Timestamps has not been set, because the list is read without a null
                // check.
                return this._timestamps.Count;
            }
            set
            {
                // The count always comes from the timestamp list, so setting it is refused.
                throw new InvalidOperationException();
            }
        }

        internal override ReadEvents GetReadEvents()
        {
            return new ReadEvents(this._timestamps);
        }
    }

    /// <summary>
    /// Retrieves interpolated events within a time range.
    /// </summary>
    public class InterpolatedEventsBehavior : TimeRangeEventsBehavior
    {
        /// <summary>
        /// Gets the mode of the archive call.
        /// </summary>
        public override int CallMode
        {
            get
            {
                // Replaces the inherited 64 or 65, so OneEventOutsideBoundary has no effect on the
                // mode of an interpolated read.
                return 8;
            }
        }
    }

    /// <summary>
    /// Applies a filter to the events retrieved by an inner behavior.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Filter<T> : EventsBehavior where T : EventsBehavior, new()
    {
        /// <summary>
        /// Never assigned in the code shown, so every member that forwards to it needs it set
        /// first.
        /// </summary>
        private T _behavior;
        private bool _returnFilteredEvents;

        /// <summary>
        /// Gets or sets whether filtered events are returned.
        /// </summary>
        public bool ReturnFilteredEvents
        {
            get { return this._returnFilteredEvents; }
            set { this._returnFilteredEvents = value; }
        }

        /// <summary>
        /// Gets the inner behavior.
        /// </summary>
        public T Behavior
        {
            get { return this._behavior; }
        }

        /// <summary>
        /// Gets the mode of the archive call.
        /// </summary>
        public override int CallMode
        {
            get
            {
                int behaviorMode = this._behavior.CallMode;
                int filterMode;
                if (!this._returnFilteredEvents)
                {
                    filterMode = 16;
                }
                else
                {
                    filterMode = 32;
                }
                // The filter bit is ORed onto the inner mode. For example, a time range with the
                // outside-boundary event plus filtered events returned gives 32 | 65 = 97.
                return filterMode | behaviorMode;
            }
        }

        /// <summary>
        /// Gets or sets the number of events to return
        /// </summary>
        public override int Count
        {
            get { return this._behavior.Count; }
            set { this._behavior.Count = value; }
        }

        internal override bool HasArtificialEvent
        {
            get
            {
                return this._behavior.HasArtificialEvent;
            }
        }

        internal override unsafe PItimestamp* GetStartTime(PItimestamp* result)
        {
            // The inner behaviour fills in the caller's buffer, and that same pointer is returned.
            this._behavior.GetStartTime(result);
            return result;
        }

        internal override unsafe PItimestamp* GetEndTime(PItimestamp* result)
        {
            this._behavior.GetEndTime(result);
            return result;
        }

        internal override ReadEvents GetReadEvents()
        {
            return this._behavior.GetReadEvents();
        }
    }
}
