/*
 * Holds one timed section of a data pipe update as an immutable node with a description, duration,
 * event count and child sections; AFDataPipeContext builds these nodes into a tree.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Data
{
    public sealed class AFDataPipeStatistics
    {
        internal AFDataPipeStatistics(string description, TimeSpan duration, int eventCount)
            : this(description, duration, eventCount, EmptyChildStats)
        {
        }

        internal AFDataPipeStatistics(string description, TimeSpan duration, int eventCount, IReadOnlyList<AFDataPipeStatistics> subsections)
        {
            Description = description;
            Duration = duration;
            EventCount = eventCount;
            Subsections = subsections;
        }

        /// <summary>
        /// One zero-length read-only list shared by every node without children, so leaves allocate
        /// none.
        /// </summary>
        private static readonly IReadOnlyList<AFDataPipeStatistics> EmptyChildStats = (new List<AFDataPipeStatistics>(capacity: 0)).AsReadOnly();

        internal static readonly AFDataPipeStatistics Empty = new AFDataPipeStatistics(string.Empty, TimeSpan.Zero, 0, EmptyChildStats);

        public string Description { get; private set; }
        public TimeSpan Duration { get; private set; }
        public int EventCount { get; private set; }
        public IReadOnlyList<AFDataPipeStatistics> Subsections { get; private set; }
    }
}
