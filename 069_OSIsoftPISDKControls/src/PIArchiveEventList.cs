namespace OSIsoft.PISDK.Controls
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The PIArchiveEventList class holds a list of PIArchiveEvents.
    /// events can be retrieved or appended to the list.  This is a 0 based list.
    /// </summary>
    [ComVisible(false)]
    public class PIArchiveEventList : IEnumerable
    {
        /// <summary>
        /// Untyped store. Only addEvent and the indexer setter write to it, so each element is a
        /// PIArchEventData or null. The enumerator reads it directly.
        /// </summary>
        private ArrayList eventArray;

        /// <summary>
        /// A default constructor
        /// </summary>
        public PIArchiveEventList()
        {
            eventArray = new ArrayList();
        }

        /// <summary>
        /// Adds an event to the end of the list
        /// </summary>
        /// <param name="evData">The event to add to the list.</param>
        public void addEvent(PIArchEventData evData)
        {
            eventArray.Add(evData);
        }

        /// <summary>
        /// Get/Set events at specific index locations.
        /// </summary>
        /// <returns>The event at the specified index</returns>
        public PIArchEventData this[int index]
        {
            get
            {
                // An out-of-range index returns null instead of throwing, so callers cannot tell a
                // missing index from a stored null entry.
                if ((index < 0) || (index >= eventArray.Count))
                    return null;

                return (PIArchEventData)eventArray[index];
            }
            set
            {
                // An out-of-range index is silently ignored. The setter only replaces existing
                // entries and never appends; use addEvent to grow the list.
                if ((index < 0) || (index >= eventArray.Count))
                    return;

                eventArray[index] = value;
            }
        }

        /// <summary>
        /// Gets the number of events in the list of events.
        /// </summary>
        /// <returns>The number of events</returns>
        public int eventCount
        {
            get 
            {
                return eventArray.Count;
            }
        }

        /// <summary>
        /// Returns an enumurator for the list of events.
        /// </summary>
        /// <returns>An enumerator</returns>
        public PIArchEventsEnum GetEnumerator()
        {
            return new PIArchEventsEnum(this);
        }

        System.Collections.IEnumerator
          System.Collections.IEnumerable.GetEnumerator()
        {
            // The public GetEnumerator returns the typed enumerator, so foreach gets a typed
            // Current. This explicit form serves callers that hold only IEnumerable.
            return GetEnumerator();
        }

        /// <summary>
        /// A class to support enumeration over an PIArchiveEventList.
        /// </summary>
        public class PIArchEventsEnum : IEnumerator
        {
            private int nIndex;
            private PIArchiveEventList collection;
            /// <summary>
            /// A default constructor.
            /// </summary>
            /// <param name="coll">The event list of which to enumerate.</param>
            public PIArchEventsEnum(PIArchiveEventList coll)
            {
                collection = coll;
                // Starts before the first element, so MoveNext must be called before Current.
                nIndex = -1;
            }

            /// <summary>
            /// Resets the enumerator to the beginning of the list.
            /// </summary>
            public void Reset() 
            {
                nIndex = -1;
            }

            /// <summary>
            /// Moves the enumerator to the next event in the list.
            /// </summary>
            /// <returns></returns>
            public bool MoveNext() 
            {
                // The count is reread on every call, so events added during enumeration are
                // included.
                nIndex++;
                return (nIndex < collection.eventCount);
            }

            /// <summary>
            /// Returns the current event.
            /// </summary>
            public PIArchEventData Current 
            {
                get 
                {
                    // Reads the ArrayList directly rather than the indexer, so reading before
                    // MoveNext or past the end throws instead of returning null.
                    return ((PIArchEventData)(collection.eventArray[nIndex]));
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return(Current);
                }
            }
        }
    }
}
