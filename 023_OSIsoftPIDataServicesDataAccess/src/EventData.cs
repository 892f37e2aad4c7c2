namespace OSIsoft.PIDataServices.DataAccess {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// The two conversions below are meant to round-trip for the four named update types; any other
    /// combination of archive-mask bits reads as ArchiveEdit.
    /// </summary>
    public static class EventUpdateTypeExtensions {
        /// <summary>
        /// Converts the event attributes into an <see cref="OSIsoft.PIDataServices.DataAccess.EventUpdateType"/> enum value.
        /// </summary>
        /// <param name="eventAttributes">Contains event attribute bit flags.</param>
        /// <returns>The corresponding <see cref="OSIsoft.PIDataServices.DataAccess.EventUpdateType"/>.</returns>
        public static EventUpdateType ConvertToUpdateType( this EventAttributes eventAttributes ) {
            // Only the bits in ArchiveMask decide the update type; quality bits such as IsGood or
            // Annotated are ignored here.
            switch( eventAttributes & EventAttributes.ArchiveMask ) {
                case EventAttributes.None:
                    return EventUpdateType.Archive;
                case EventAttributes.Snapshot:
                    return EventUpdateType.Snapshot;
                case EventAttributes.ArchiveNoReplace:
                    return EventUpdateType.ArchiveNoReplace;
                case EventAttributes.ArchiveDelete:
                    return EventUpdateType.ArchiveDelete;
                // Unknown or combined mask values fall through to ArchiveEdit, so two write-mode
                // bits set together read back as an edit.
                default:
                    return EventUpdateType.ArchiveEdit;
            }
        }

        /// <summary>
        /// Converts the event update type to its corresponding event attribute.
        /// </summary>
        /// <param name="updateType">Type of the event update.</param>
        /// <returns>the corresponding value for <see cref="OSIsoft.PIDataServices.DataAccess.EventAttributes"/>.</returns>
        public static EventAttributes ConvertToEventAttributes( this EventUpdateType updateType ) {
            // Archive maps to no bits at all, which is why ConvertToUpdateType treats a cleared
            // mask as Archive.
            switch( updateType ) {
                case EventUpdateType.Archive:
                    return EventAttributes.None;
                case EventUpdateType.Snapshot:
                    return EventAttributes.Snapshot;
                case EventUpdateType.ArchiveNoReplace:
                    return EventAttributes.ArchiveNoReplace;
                case EventUpdateType.ArchiveDelete:
                    return EventAttributes.ArchiveDelete;
                default:
                    return EventAttributes.ArchiveEdit;
            }
        }
    }

    ///<summary>
    /// The class that contains data values for the event.
    ///</summary>
    [Serializable]
    [DebuggerDisplay( "Value = {Value}, StringValue = {StringValue}, Time = {TimeAsDateTime}, Attributes = {Attributes}" )]
    [DataContract]
    public class EventData : IEventData {
        /// <summary>
        /// Create an event object with a given data and time
        /// </summary>
        public EventData() {
        }

        /// <summary>
        ///  Create an event object that has specified value, string value, time and attributes.
        /// </summary>
        /// <param name="value">A data value, as a double precision floating point number</param>
        /// <param name="stringValue">A string value, if it exists</param>
        /// <param name="time">This time is represented as a double precision floating point number,
        /// as the number of seconds since January 1, 1970 UTC.</param>
        /// <param name="isGood">Indicates this event is known to be good</param>
        /// <param name="annotated">Indicates this event is known to be annotated</param>
        /// <param name="substituted">Indicates this event is known to be substituted</param>
        /// <param name="questionable">Indicates this event is known to be questionable</param>
        public EventData( double value, string stringValue, double time, bool isGood, bool annotated, bool substituted, bool questionable ) {
            // The flag setters each OR or clear a single bit of Attributes, which starts at zero,
            // so the order of these assignments does not matter.
            this.Value = value;
            this.Time = time;
            this.StringValue = stringValue;
            this.IsGood = isGood;
            this.Annotated = annotated;
            this.Substituted = substituted;
            this.Questionable = questionable;
        }

        ///<summary>
        /// Create an event object that has specified value, string value, time and attributes.
        ///</summary>
        ///<param name="value">A data value, as a double precision floating point number</param>
        ///<param name="stringValue">A string value, if it exists</param>
        ///<param name="time">This time is represented as a double precision floating point number,
        ///as the number of seconds since January 1, 1970 UTC.</param>
        ///<param name="eventAttributes">Attribute bits</param>
        public EventData( double value, string stringValue, double time, EventAttributes eventAttributes ) {
            this.Value = value;
            this.Time = time;
            this.StringValue = stringValue;
            this.Attributes = eventAttributes;
        }

        ///<summary>
        /// Create an event object that has a new time value, given a base
        /// event.
        ///</summary>
        ///<param name="original">Base event, whose data values and attributes will be used</param>
        ///<param name="newTime">Given time is represented as a double precision floating point number,
        ///as the number of seconds since January 1, 1970 UTC.</param> 
        public EventData( EventData original, double newTime ) {
            // Only the value, string value and attributes are taken from the original; original
            // must not be null.
            this.Value = original.Value;
            this.Time = newTime;
            this.StringValue = original.StringValue;
            this.Attributes = original.Attributes;
        }

        /// <summary>
        /// Numeric representation of the event's value data
        /// </summary>
        [DataMember]
        public double Value { get; set; }

        /// <summary>
        /// The event's string value, which may contain either the
        /// annotation message (if the event is annotated) or the string
        /// value of a digital tag.
        /// </summary>
        [DataMember]
        public string StringValue { get; set; }

        /// <summary>
        /// Time of event, in UTC double seconds. The conversion to local time can be set in the
        /// DataView, but is by default local time for the PI Server.
        /// </summary>
        [DebuggerDisplay( "DateTime = {TimeAsDateTime}, UTCSeconds = {Time}" )]
        [DataMember]
        public double Time { get; set; }

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private DateTime TimeAsDateTime {
            // Debugger aid only: Time is UTC seconds and is shown here in the local time zone of
            // the machine running the debugger.
            get { return TimeZoneInfo.ConvertTime( Utility.ToUtcDateTime( this.Time ), TimeZoneInfo.Local ); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the contents of the event is known to be good.
        /// </summary>
        /// <remarks>
        /// Any bad data means that the item was not collected, because of a configuration problem,
        /// or a lost link, etc. NoData is good data but no event to represent it. This may be because
        /// there is a gap in the archive, or it is snapshot data that does not exist past current time.
        /// </remarks>
        /// <value>If <c>true</c> this instance is know to be good.</value>
        public bool IsGood {
            // Each quality flag getter and setter touches only its own bit, leaving the write-mode
            // bits in ArchiveMask unchanged.
            get { return ( ( this.Attributes & EventAttributes.IsGood ) != 0 ); }
            set { if( value ) this.Attributes |= EventAttributes.IsGood; else this.Attributes &= ~EventAttributes.IsGood; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is annotated.
        /// </summary>
        /// <value><c>true</c> if annotated; a message exists in the StringValue member.</value>
        public bool Annotated {
            get { return ( ( this.Attributes & EventAttributes.Annotated ) != 0 ); }
            set { if( value ) this.Attributes |= EventAttributes.Annotated; else this.Attributes &= ~EventAttributes.Annotated; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is known to have been substituted from a different time or source.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if substituted.
        /// </value>
        public bool Substituted {
            get { return ( ( this.Attributes & EventAttributes.Substituted ) != 0 ); }
            set { if( value ) this.Attributes |= EventAttributes.Substituted; else this.Attributes &= ~EventAttributes.Substituted; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is known to have been questionable.
        /// </summary>
        /// <value><c>true</c> if questionable; otherwise, <c>false</c>.</value>
        public bool Questionable {
            get { return ( ( this.Attributes & EventAttributes.Questionable ) != 0 ); }
            set { if( value ) this.Attributes |= EventAttributes.Questionable; else this.Attributes &= ~EventAttributes.Questionable; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a snapshot value. (Not yet archived)
        /// </summary>
        /// <value><c>true</c> if snapshot; otherwise, <c>false</c>.</value>
        public bool Snapshot {
            // Snapshot is tested on its own bit, so it can read true alongside ArchiveNoReplace or
            // ArchiveDelete, even though UpdateType then reports ArchiveEdit.
            get { return ( ( this.Attributes & EventAttributes.Snapshot ) != 0 ); }
            set { if( value ) this.Attributes |= EventAttributes.Snapshot; else this.Attributes &= ~EventAttributes.Snapshot; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is an archive value (not in Snapshot)
        /// </summary>
        /// <value><c>true</c> if archive; otherwise, <c>false</c>.</value>
        public bool Archive {
            // The getter tests the whole ArchiveMask but the setter only adds or removes the
            // Snapshot bit, so setting Archive to true leaves any other write-mode bits set and
            // the getter can still return false.
            get { return ( ( this.Attributes & EventAttributes.ArchiveMask ) == 0 ); }
            set { if( value ) this.Attributes &= ~EventAttributes.Snapshot; else this.Attributes |= EventAttributes.Snapshot; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this value, for an AddOneEvent type call, may only be added if not overlwriting an existing event.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [archive no replace]; otherwise, <c>false</c>.
        /// </value>
        public bool ArchiveNoReplace {
            get { return ( this.Attributes & EventAttributes.ArchiveNoReplace ) != 0; }
            set { if( value ) this.Attributes |= EventAttributes.ArchiveNoReplace; else this.Attributes &= ~EventAttributes.ArchiveNoReplace; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an existing event at the same time should be deleted and this one added.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [archive delete]; otherwise, <c>false</c>.
        /// </value>
        public bool ArchiveDelete {
            get { return ( this.Attributes & EventAttributes.ArchiveDelete ) != 0; }
            set { if( value ) this.Attributes |= EventAttributes.ArchiveDelete; else this.Attributes &= ~EventAttributes.ArchiveDelete; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [archive edit]. If an event exists it is edited, or a new event is created.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [archive edit]; otherwise, <c>false</c>.
        /// </value>
        public bool ArchiveEdit {
            get { return ( this.Attributes & EventAttributes.ArchiveEdit ) != 0; }
            set { if( value ) this.Attributes |= EventAttributes.ArchiveEdit; else this.Attributes &= ~EventAttributes.ArchiveEdit; }
        }

        /// <summary>
        /// Gets or sets the type of the update.
        /// </summary>
        /// <value>
        /// The type of the update.
        /// </value>
        public EventUpdateType UpdateType {
            get {
                return Attributes.ConvertToUpdateType();
            }

            // The mask must be cleared first; OR-ing in the new bits alone would leave the old
            // write-mode bits combined with the new ones, and that combination reads back as
            // ArchiveEdit.
            set {
                // clear out event type
                this.Attributes &= ~EventAttributes.ArchiveMask;
                // then set it to the corresponding attribute value
                this.Attributes |= value.ConvertToEventAttributes();
            }
        }

        /// <summary>
        /// Gets or sets the event attributes.
        /// </summary>
        /// <value>
        /// A set of bit flags indicating the Event Attributes for this Event.
        /// </value>
        /// <remarks>If this value is included in the DataTable or reader by the caller,
        /// it is an accurate indication of the Event's status as indicated by its individual bit controls.
        /// If this value is not provided in the DataTable or reader, certain status flags will not
        /// be directly accessable by the caller. See the is* controls.
        /// </remarks>
        [DataMember]
        public EventAttributes Attributes { get; set; }

        /// <summary>
        /// Debugger aid: builds the quality letters A, S and Q, for example "AQ" for an annotated,
        /// questionable event, or an empty string for none.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private string ValueAttributes {
            get {
                string valueAttributes = String.Empty;

                if( this.Annotated )
                    valueAttributes += 'A';
                if( this.Substituted )
                    valueAttributes += 'S';
                if( this.Questionable )
                    valueAttributes += 'Q';

                return valueAttributes;
            }
        }

        /// <summary>
        /// Creates a return value representing No Data at the specified time
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        public static EventData NoData( double time ) {
            // NoData is created with attributes None, so IsGood is false and UpdateType is
            // Archive.
            return new EventData( 248d, StringResources.NoDataString, time, EventAttributes.None );
        }

        ///<summary>
        /// Comparison with another event (for testing)
        ///</summary>
        ///<param name="data1">First event object to compare</param>
        ///<param name="data2">Second event object to compare</param>
        ///<returns>True if all data values and attributes equal, otherwise false.</returns>
        public static bool operator ==( EventData data1, EventData data2 ) {
            // ReferenceEquals is used rather than ==, because == here would call this operator
            // again without end.
            if( Object.ReferenceEquals( data1, null ) ) {
                return Object.ReferenceEquals( data2, null );
            }

            if( Object.ReferenceEquals( data2, null ) ) {
                return false;
            }

            // Time and Value are compared exactly, with no tolerance, and NaN never equals NaN, so
            // events holding NaN compare unequal even to themselves.
            if( (data1.Time != data2.Time) ||
                (data1.Value != data2.Value) ||
                (String.Compare( data1.StringValue, data2.StringValue, StringComparison.Ordinal ) != 0) ||
                (data1.Attributes != data2.Attributes) ) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Comparison with another event (for testing)
        /// </summary>
        /// <param name="data1">First event object to compare</param>
        /// <param name="data2">Second event object to compare</param>
        /// <returns>False if all data values and attributes equal, otherwise true.</returns>
        public static bool operator !=( EventData data1, EventData data2 ) {
            return !(data1==data2);
        }

        /// <summary>
        /// Test hash code
        /// </summary>
        /// <returns>A hash code.</returns>
        public override int GetHashCode() {
            // Built from the same four members as operator ==, so equal events always hash alike.
            return Time.GetHashCode() ^ Value.GetHashCode() ^ (StringValue == null ? 0 : StringValue.GetHashCode()) ^ (int)Attributes;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object  is equal to the current
        /// object; otherwise, false.
        /// </returns>
        public override bool Equals( object obj ) {
            // if it can be converted to a data point, check for equality
            EventData p = obj as EventData;
            // A non-null object of another type passes this check with p null, and this == p then
            // returns false because this is not null.
            if( obj == null ) {
                return false;
            } else {
                return this == p;
            }
        }
    } // EventData
}
