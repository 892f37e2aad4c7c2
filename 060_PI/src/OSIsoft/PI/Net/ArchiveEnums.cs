using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Flags that control an archive retrieval.
    /// </summary>
    [Flags]
    internal enum ArchiveFlag
    {
        /// <summary>
        /// Each flag is a distinct power of two so flags can be OR-combined, for example All | Time
        /// = 5.
        /// </summary>
        All = 1,
        Number = 2,
        Time = 4,
        Even = 8,
        Filter = 16,
        Mark = 32,
        Compressed = 64,
        Expanded = 128
    }

    /// <summary>
    /// Defines how an archive value is retrieved relative to a time.
    /// </summary>
    public enum ArchiveMode
    {
        /// <summary>
        /// The sign gives the direction: negative values look back from the time, positive ones
        /// look ahead, and 0 interpolates. Previous and Next sit at magnitude 3 while Before and
        /// After sit at 1.
        /// </summary>
        Previous = -3,
        Auto = -2,
        Before = -1,
        Interpolated = 0,
        After = 1,
        Next = 3
    }

    /// <summary>
    /// Defines the archive statistics reported by the server.
    /// </summary>
    public enum ArchiveStatistic
    {
        /// <summary>
        /// Not a valid value
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The values are fixed numeric codes, so existing members must keep their numbers when
        /// others are added.
        /// </summary>
        Events = 1,
        OutOfOrderEvents = 2,
        EventCascades = 3,
        EventsRead = 4,
        Reads = 5,
        CacheRecords = 6,
        CacheRecordsCreated = 7,
        CacheRecordMemoryReads = 8,
        CacheCleans = 9,
        ArchiveRecordDiskReads = 10,
        ArchiveRecordDiskWrites = 11,
        UnflushedEvents = 12,
        UnflushedPoints = 13,
        PointFlushes = 14,
        PrimaryArchive = 15,
        ArchiveShiftPrediction = 16,
        Archiving = 17,
        ArchiveBackup = 18,
        FlushedEvents = 19,
        ShiftOrSystemBackup = 20,
        FailedArchiveShift = 21,
        OverflowIndexRecords = 22,
        OverflowDataRecords = 23,
        ArchiveLoaded = 24
    }

    /// <summary>
    /// Defines which kinds of archive updates are reported.
    /// </summary>
    [Flags]
    public enum ArchiveUpdateFilter
    {
        /// <summary>
        /// None = 0 is the only value that tests true with HasFlag against any other value, so
        /// check it with equality instead.
        /// </summary>
        None = 0,
        NoReplace = 1,
        Replace = 2,
        Append = 4,
        Remove = 8,
        /// <summary>
        /// StoreRecord is bit 12, outside Default. All = 32767 sets bits 0 to 14.
        /// </summary>
        StoreRecord = 4096,
        /// <summary>
        /// Default = 15 combines NoReplace, Replace, Append and Remove (1 + 2 + 4 + 8).
        /// </summary>
        Default = 15,
        All = 32767
    }
}
