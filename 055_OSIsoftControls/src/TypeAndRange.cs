using System;

namespace OSIsoft.Controls
{
    /// <summary>
    /// This class is used for backward compatibility.
    /// </summary>
    public class TypeAndRange
    {   
        /// <summary>
        /// Only code in this assembly can construct this type, so outside callers just read it.
        /// With this constructor Start and End stay at default(DateTime).
        /// </summary>
        internal TypeAndRange(SearchRange range)
        {
            this.Range = range;
        }

        internal TypeAndRange(SearchRange range, DateTime start, DateTime end)
            : this(range)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Gets the search range.
        /// </summary>
        /// <value>
        /// The search range.
        /// </value>
        public SearchRange Range { get; private set; }

        /// <summary>
        /// Gets the start.
        /// </summary>
        /// <value>
        /// The start.
        /// </value>
        public DateTime Start { get; private set; }

        /// <summary>
        /// Gets the end.
        /// </summary>
        /// <value>
        /// The end.
        /// </value>
        public DateTime End { get; private set; }
    }
}
