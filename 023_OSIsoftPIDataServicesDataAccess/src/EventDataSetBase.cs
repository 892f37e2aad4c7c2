namespace OSIsoft.PIDataServices.DataAccess {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// The definition of an event set that is used to represent events. Each event is represented by an instance
    /// of a class or structure. The definition of this is specified by the type parameter, which must be
    /// a structure or class that implements the <see cref="OSIsoft.PIDataServices.DataAccess.IEventData"/>
    /// interface. 
    /// </summary>
    /// <typeparam name="TEventData">
    /// A structure or class that contains information about the event, but at least the time (and ideally
    /// the string value, but not required) and numeric data value. This structure or class must implement
    /// the IEventData interface.
    /// </typeparam>
    [DebuggerDisplay( "StartTime = {StartTimeAsDateTime}, EndTime = {EndTimeAsDateTime}, CurrentTime = {CurrentTimeAsDateTime}, Count = {Count}" )]
    public abstract class EventDataSetBase<TEventData> : ICollection<TEventData>
        where TEventData : class, IEventData {
        /// <summary>
        /// Gets the delegate column name.
        /// </summary>
        /// <value>The delegate column name.</value>
        public abstract string ColumnName { get; set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <value>The data type.</value>
        public abstract DataType DataType { get; set; }

        /// <summary>
        /// Gets a value indicating whether this stream is stepped and not interpolated.
        /// </summary>
        /// <value><c>true</c> if stepped; otherwise, <c>false</c>.</value>
        public abstract bool Stepped { get; set; }

        ///<summary>
        /// The earliest time in this data set. Double seconds since January 1, 1970 UTC.
        ///</summary>
        [DebuggerDisplay( "DateTime = {StartTimeAsDateTime}, UTCSeconds = {StartTime}" )]
        public abstract double StartTime { get; set; }

        ///<summary>
        /// The end time value for this data set. Double seconds since January 1, 1970 UTC.
        ///  This may be updated by subsequent calls to get an updated data set (when supported by the source.)
        ///</summary>
        [DebuggerDisplay( "DateTime = {EndTimeAsDateTime}, UTCSeconds = {EndTime}" )]
        public abstract double EndTime { get; set; }        

        ///<summary>
        /// The current time value for this pathway. Double seconds since January 1, 1970 UTC.
        ///  This may be updated by subsequent calls to get an updated data set (when supported by the source.)
        ///</summary>
        [DebuggerDisplay( "DateTime = {CurrentTimeAsDateTime}, UTCSeconds = {CurrentTime}" )]
        public abstract double CurrentTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether this data is currently updating.
        /// </summary>
        /// <value><c>true</c> if this instance is updating; otherwise, <c>false</c>.</value>
        public abstract bool IsUpdating { get; set; }

        ///<summary>
        /// This pathway's additional engineering units info; guaranteed to be a single string.
        /// Should be singular, but can contain a slash-separated phrase for digital state sets.
        ///</summary>
        public abstract string EngineeringUnits { get; set; }

        ///<summary>
        /// This pathway's descriptor string.
        ///</summary>
        public abstract string Description { get; set; }

        ///<summary>
        /// Minimum value for this pathway's display limits. If this and the maximum property are set to the same value, the
        /// pathway has no configured limits.
        ///</summary>
        public abstract double Minimum { get; set; }

        ///<summary>
        /// Maximum value for this pathway's display limits. If this and the maximum property are set to the same value, the
        /// pathway has no configured limits.
        ///</summary>
        public abstract double Maximum { get; set; }

        ///<summary>
        /// This pathway's typical value, possibly also useful for display limits.
        ///</summary>
        public abstract double TypicalValue { get; set; }

        ///<summary>
        /// Indicates an access error. If this is non-zero you can access the error string for more
        /// information and recovery attempts.
        ///</summary>
        public abstract int ErrorCode { get; set; }

        ///<summary>
        /// An informative string indicating the cause of a PIErrorCode condition. Please use this to facilitate
        /// correct problem diagnosis and repair.
        ///</summary>
        public abstract string ErrorDescription { get; set; }

        ///<summary>
        /// The number of significant digits after a decimal place that are needed to display all available precision for
        /// this pathway's data range. Usually a minimum of 2 is sufficient for display and analysis.
        ///</summary>
        public abstract int DisplayDigits { get; set; }

        ///<summary>
        /// When set to true, the set EndTime property contains a relative time value instead of an absolute time.
        ///</summary>
        public abstract bool RelativeEndTime { get; set; }

        ///<summary>
        /// When true, the event data for this pathway contains button-clicked events it can be used to label display.
        ///</summary>
        public abstract bool MarkersOn { get; set; }

        ///<summary>
        /// "Full name" preferred path, includes Server Node and Plug-in menu heirarchy.
        ///</summary>
        public abstract string PrimaryPath { get; set; }

        ///<summary>
        /// This pathway's server time zone identifer.
        ///</summary>
        public abstract string ServerTimeZone { get; set; }

        ///<summary>
        /// How merged together, then stepped or interpolated, this pathway should be drawn. For legacy data
        /// with NoPreference this is guaranteed to be "Interpolate".
        ///</summary>
        public abstract MergeType MergeType { get; set; }

        ///<summary>
        /// Pathway creation date, DateTime in UTC format. (PI Points: May be older than the actual point creation date).
        /// This may be 0 for legacy pathways.
        ///</summary>
        [DebuggerDisplay( "DateTime = {CreateDateAsDateTime}, UTCSeconds = {CreationDate}" )]
        public abstract double CreationDate { get; set; }

        ///<summary>
        /// For points of type Blob, the typePI0 numerical type value from the ptdefs table. Use to determine internal
        /// data format, especially for blob-type data (or if you need to match an older type definition.)
        ///</summary>
        public abstract string OriginalTypeName { get; set; }

        ///<summary>
        /// Returns states and colors array of strings.
        ///</summary>
        public abstract State[] States { get; set; }

        /// <summary>
        /// Creates the event data.
        /// </summary>
        /// <param name="value">The value to be stored.</param>
        /// <param name="stringValue">The string value to be stored, such as a digital state or annotation message.</param>
        /// <param name="time">The time in Utc Time Format (converted from local time if applicable).</param>
        /// <param name="eventAttributes">The event attributes.</param>
        /// <returns></returns>
        public abstract TEventData CreateEventData( double value, string stringValue, double time, EventAttributes eventAttributes );

        /// <summary>
        /// Required initialization after data is retrieved from a data source.
        /// </summary>
        /// <param name="columnName">The column name.</param>
        /// <param name="ts">The pathway data, stored in a TraceSet data object</param>
        /// <param name="valueColumn">The value column.</param>
        /// <param name="timeProperty">The time property.</param>
        public abstract void Initialize( string columnName, TraceSet ts, Column valueColumn, int timeProperty );

        #region IList<TEventData> Members

        /// <summary>
        /// Gets or sets the <see cref="OSIsoft.PIDataServices.DataAccess.EventData"/> at the specified indexed location.
        /// </summary>
        /// <value></value>
        public abstract TEventData this[int item] { get; set; }

        /// <summary>
        /// Inserts an item in the <see cref="T:System.Collections.Generic.IList`1"/> at the specified index.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="item">The item.</param>
        public abstract void Insert( int position, TEventData item );
        #endregion
        #region ICollection<TEventData> Members
        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public abstract void Add( TEventData item );

        /// <summary>
        /// Removes all event items from this event set.
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Determines whether this contains the specified event.
        /// </summary>
        /// <param name="item">The event.</param>
        /// <returns></returns>
        public abstract bool Contains( TEventData item );

        /// <summary>
        /// Copy Events from this object to given destination.
        /// </summary>
        /// <param name="array">The destination array for the event items.</param>
        /// <param name="arrayIndex">The array index.</param>
        public abstract void CopyTo( TEventData[] array, int arrayIndex );

        /// <summary>
        /// Gets the number of Event items in this Event Set.
        /// </summary>
        /// <value>The number of Event Items.</value>
        public abstract int Count { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
        public abstract bool IsReadOnly { get; }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public abstract bool Remove( TEventData item );

        #endregion
        #region IEnumerable<TEventData> Members
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public abstract IEnumerator<TEventData> GetEnumerator();

        #endregion
        #region IEnumerable Members

        /// <summary>
        /// The generic enumerator also serves the non-generic interface, so both walk the same
        /// events.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() {
            IEnumerator<TEventData> ie = GetEnumerator();
            return ie;
        }
        #endregion

        /// <summary>
        /// Gets the duration of this set of events, the EndTime minus the StartTime.
        /// </summary>
        /// <value>The duration.</value>
        public double Duration {
            get {
                return this.EndTime - this.StartTime;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this pathway's events contains value limits.
        /// </summary>
        /// <value><c>true</c> if this instance contains limits; otherwise, <c>false</c>.</value>
        public bool IsLimitsSet {
            get {
                // Equal minimum and maximum means no limits configured, as the Minimum and Maximum
                // comments state.
                return this.Minimum != this.Maximum;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the return contained an error condition.
        /// </summary>
        /// <value><c>true</c> if this instance has error; otherwise, <c>false</c>.</value>
        public bool HasError {
            get {
                // Any non-zero code counts as an error, including 1004 set for missing columns.
                return this.ErrorCode != 0;
            }
        }

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        protected DateTime StartTimeAsDateTime {
            get { return TimeZoneInfo.ConvertTime( Utility.ToUtcDateTime( this.StartTime ), TimeZoneInfo.Local ); }
        }

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        protected DateTime EndTimeAsDateTime {
            get { return TimeZoneInfo.ConvertTime( Utility.ToUtcDateTime( this.EndTime ), TimeZoneInfo.Local ); }
        }

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        protected DateTime CurrentTimeAsDateTime {
            get { return TimeZoneInfo.ConvertTime( Utility.ToUtcDateTime( this.CurrentTime ), TimeZoneInfo.Local ); }
        }

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        protected DateTime CreateDateAsDateTime {
            get { return TimeZoneInfo.ConvertTime( Utility.ToUtcDateTime( this.CreationDate ), TimeZoneInfo.Local ); }
        }


        /// <summary>
        /// Create a dummy event at the given time that has no value and
        /// an IsGood status of false.
        /// </summary>
        /// <param name="time">Time as a double based time.</param>
        /// <returns>An event structure (defined by this object's generic type).</returns>
        public virtual TEventData CreateNoDataEvent( double time ) {
            // Attributes None leaves IsGood false, so this marker is always treated as bad data by
            // Interpolate.
            return CreateEventData( 248d, StringResources.NoDataString, time, EventAttributes.None );
        }

        /// <summary>
        /// Creates an interpolated event.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <param name="newTime">The new time.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns></returns>
        public virtual TEventData CreateInterpolationEvent( TEventData original, double newTime, double newValue ) {
            // Only IsGood and Questionable carry over; Annotated, Substituted and the write-mode
            // bits are dropped, yet the original StringValue is kept.
            EventAttributes eventAttributes = original.IsGood ? EventAttributes.IsGood : 0;
            if( original.Questionable )
                eventAttributes |= EventAttributes.Questionable;
            return CreateEventData( newValue, original.StringValue, newTime, eventAttributes );

        }

        /// <summary>
        /// About 15 microseconds in seconds; times closer than this are treated as the same
        /// instant.
        /// </summary>
        public static double TimeTolerance { get { return 1.5e-05; } }

        /// <summary>
        /// Returns the index of the last event at or before time plus tolerance, or -1 when every
        /// event lies after it. The events must be sorted by ascending time.
        /// </summary>
        public int FindEventDataIndex( double time ) {
            /* this method uses the this[index].Time property and assumes the events are sorted
             * by time in ascending order to parse through the events and find the index
             * of the event matching the one with the exact timestamp supplied.. or if not 
             * found will return the index of the event supplied that is placed before that timestamp */
            int lastEventISIndex = this.Count;

            // in case there are no events return -1
            if( lastEventISIndex == 0 ) return -1;

            // store the time of the last event and the first
            double lastEventISTimestamp = time - TimeTolerance;

            // If the target is more than the tolerance past the last event, the last index is the
            // answer without scanning.
            double lastISTimestamp = this[lastEventISIndex - 1].Time;

            // speed up search by checking against the last eventdata. for debugger speed,
            // extract .Time first.
            if( lastEventISTimestamp > lastISTimestamp ) return lastEventISIndex - 1;


            // speed up scan: save getting 0'th time for upper search limit
            double endTime = time + TimeTolerance;
            // A target ending before the first event has nothing at or before it.
            var zeroData = this[0];
            double firstISTimestamp = zeroData.Time;
            if( endTime < firstISTimestamp ) return -1;


            // get a rough estimate of the location in the archive by
            int x;
            // Linear estimate from the time span: with 101 events from 0 to 1000 seconds, time 250
            // gives x = 250 * 100 / 1000 = 25; the scans below correct the guess.
            if( lastISTimestamp > firstISTimestamp )
                x = (int)( ( time - firstISTimestamp ) * ( lastEventISIndex - 1 ) / ( lastISTimestamp - firstISTimestamp ) );
            else
                x = 0; // zero length archive, or only one event

            bool found = false;
            // Walks forward past every event not later than endTime; the first later event stops
            // it.
            while( x < lastEventISIndex ) {
                var data = this[x];
                if( data.Time > endTime ) {
                    break;
                } else {
                    ++x;
                    found = true;
                }
            }
            // At least one step forward means x - 1 is the last event not later than endTime.
            if( found ) {
                return x - 1; // last time is greater than endtime
            }
            // The estimate overshot, so this walks back to the first event earlier than endTime;
            // reaching -1 means none.
            while( x >= 0 ) {
                // element in array at x has greater timestamp than the one we are looking for
                var data = this[x];
                if( data.Time >= endTime ) {
                    --x; // index x-1 will also have a greater time, so decrement x again.
                } else {
                    break; // x is now set to the index of the nearest timestamp smaller than the event we are looking for                    
                }
            }
            // out of archive at the low end
            return x; 
        }

        /// <summary>
        /// Find current event and next event based on the given time
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="eventData">Event before or equal to, within tolerance</param>
        /// <param name="nextEventData">Event after the current event by timestamp, if one exists</param>
        /// <returns>True if the event is found</returns>
        protected bool FindEventData( double time, out TEventData eventData, out TEventData nextEventData ) {
            // Both outputs stay null when false is returned.
            eventData = null;
            nextEventData = null;

            int index = this.FindEventDataIndex( time );
            if( index < 0 ) {
                return false;
            }
            eventData = this[index];
            // Within tolerance counts as exact, so nextEventData stays null even when a later
            // event exists.
            if( Math.Abs( eventData.Time - time ) < TimeTolerance ) {
                return true; // exact time match
            }

            // At this point we know eventData is set to the last event before 'time', if one exists
            if( index >= ( this.Count - 1 ) ) {
                // Last event in the set: there is nothing to interpolate toward, so nextEventData
                // stays null.
                return true;
            }

            nextEventData = this[index + 1];
            return true;
        }

        /// <summary>
        /// Interpolates the date and value between the two events passed
        /// </summary>
        /// <param name="time">Time to be interpolated</param>
        /// <param name="firstEvent">Event 1. Has smaller time stamp of the two events.</param>
        /// <param name="secondEvent">Event 2. Has larger time stamp of the two events.</param>
        /// <returns>Event with the interpolated data</returns>
        /// <remarks>If firstEvent is a non-good value return firstEvent for ImpUpdate2. Developers should take care
        /// when using this method due to this undocumented behavior.</remarks>
        protected TEventData Interpolate( double time, TEventData firstEvent, TEventData secondEvent ) {
            // Stepped data, a bad event, or no next event returns firstEvent itself with its own
            // time, not an event at the requested time.
            if( this.Stepped || !firstEvent.IsGood || secondEvent == null || !secondEvent.IsGood ) {
                // Other point has not been found, or the requested (first) point has bad data
                return firstEvent;
            }
            // Straight-line estimate: events 10 at t=100 and 20 at t=200 give 15 at t=150. The
            // times differ by more than the tolerance, so the divisor is not zero.
            double interpolatedData = firstEvent.Value + ( secondEvent.Value - firstEvent.Value ) * ( time - firstEvent.Time ) / ( secondEvent.Time - firstEvent.Time );

            return CreateInterpolationEvent( firstEvent, time, interpolatedData );
        } // Interpolate

        /// <summary>
        /// Interpolates the specified time.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="interpolationModes">The interpolation modes.</param>
        /// <returns></returns>
        public TEventData Interpolate( double time, InterpolateModes interpolationModes ) {
            // FindEventData supplies the event at or before time and the one after it.
            TEventData eventData, nextEventData;

            if( !this.FindEventData( time, out eventData, out nextEventData ) ) {
                return CreateNoDataEvent( time );
            }
            // A match within tolerance returns the stored event unchanged, keeping its own time.
            if( Math.Abs( eventData.Time - time ) < TimeTolerance ) {
                return eventData; // no interpolation needed
            }
            // The located event may still lie up to the tolerance after the requested time.
            if( eventData.Time > time ) {
                // gap ahead of start time
                return CreateNoDataEvent( time );
            }
            // Without CursorInterpolate, a stepped series or a bad or missing neighbour returns
            // the earlier event unchanged.
            var nextEvent = nextEventData as IEventData;
            if( ( interpolationModes & InterpolateModes.CursorInterpolate ) != 0 ) {
                // Stepped, or either event bad: return the current value instead of interpolating
                if( this.Stepped || !eventData.IsGood || ( nextEvent == null || !nextEvent.IsGood ) ) {
                    // If at end of archive return NoData
                    if( nextEvent == null && time > this.CurrentTime ) {
                        // Past the last event and past CurrentTime, no value is known yet, so
                        // NoData is returned instead of holding the last value.
                        return CreateNoDataEvent( time );
                    }
                    // bad at end of archive, or next event is bad
                    return CreateInterpolationEvent( eventData, time, eventData.Value );
                }
            }
            // Reached with CursorInterpolate only when both events are good and the set is not
            // stepped.
            return Interpolate( time, eventData, nextEventData );
        }
    } // EventDataSet

}
