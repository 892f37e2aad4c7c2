using System;
using System.ComponentModel;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.PI
{
    // The public PI enumerations of the AF SDK. Their display names come from the ENUM_<Type>_<Value>
    // resources through AFEnumConverter, the same way the other public AF enumerations do.

    /// <summary>
    /// The data type of a PI Point. The numbers are those of the PI Data Archive, so a value casts
    /// to and from <see cref="OSIsoft.PI.Net.PointType"/> without a table.
    /// </summary>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum PIPointType : byte
    {
        /// <summary>The point type is not set.</summary>
        Null = 0,
        /// <summary>16-bit integer, 0 to 32767.</summary>
        Int16 = 6,
        /// <summary>32-bit signed integer.</summary>
        Int32 = 8,
        /// <summary>Scaled 16-bit float, stored relative to zero and span.</summary>
        Float16 = 11,
        /// <summary>Single precision float.</summary>
        Float32 = 12,
        /// <summary>Double precision float.</summary>
        Float64 = 13,
        /// <summary>A state of a digital state set.</summary>
        Digital = 101,
        /// <summary>Binary large object.</summary>
        Blob = 102,
        /// <summary>A time stamp.</summary>
        Timestamp = 104,
        /// <summary>A string.</summary>
        String = 105,
    }

    /// <summary>
    /// A feature a PI Data Archive may support; see <see cref="PIServer.Supports(PIServerFeature)"/>.
    /// </summary>
    /// <remarks>
    /// The values are consecutive from zero: <see cref="PIServer"/> keeps one flag per feature in an
    /// array indexed by the numeric value. New features are appended at the end.
    /// </remarks>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum PIServerFeature
    {
        /// <summary>No feature; <see cref="PIServer.Supports(PIServerFeature)"/> rejects it.</summary>
        Unspecified = 0,
        /// <summary>Windows (Kerberos/NTLM) authentication.</summary>
        WindowsSecurity = 1,
        /// <summary>Bulk (list) data calls.</summary>
        BulkDataAccess = 2,
        /// <summary>Bulk summary calls.</summary>
        BulkSummary = 3,
        /// <summary>Data in the future (future archives).</summary>
        FutureData = 4,
        /// <summary>Time-series data pipes.</summary>
        TimeSeriesDataPipe = 5,
        /// <summary>Deleting all events of a time range in one call.</summary>
        DeleteRange = 6,
        /// <summary>Bulk recorded values at a list of times.</summary>
        BulkRecordedValuesAtTimes = 7,
        /// <summary>Replacing all events of a time range in one call (needs range delete).</summary>
        DataArchive_ReplaceRange = 8,
    }

    /// <summary>
    /// The result of a connection attempt to one member of a PI collective.
    /// </summary>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum PIConnectionResult
    {
        /// <summary>The connection succeeded.</summary>
        Success = 0,
        /// <summary>The connection failed.</summary>
        Fail = 1,
        /// <summary>No connection was tried to this member.</summary>
        NotTried = 2,
        /// <summary>The member does not support the connection type.</summary>
        NotSupported = 3,
        /// <summary>The connection was refused by security.</summary>
        NotAllowed = 4,
    }

    /// <summary>
    /// The kind of a <see cref="PIIdentity"/>. The numbers are those of the PI Data Archive
    /// (<see cref="OSIsoft.PI.Net.IdentityType"/>).
    /// </summary>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum PIIdentityType
    {
        /// <summary>A PI identity (the default kind).</summary>
        PIIdentity = 1,
        /// <summary>A PI user (explicit login allowed).</summary>
        PIUser = 2,
        /// <summary>A PI group.</summary>
        PIGroup = 3,
    }

    /// <summary>
    /// What the page size of a <see cref="PIPagingConfiguration"/> counts.
    /// </summary>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum PIPageType
    {
        /// <summary>The page size is a number of PI Points.</summary>
        TagCount = 0,
        /// <summary>The page size is a number of events.</summary>
        EventCount = 1,
    }

    /// <summary>
    /// The health of a PI Buffer Subsystem as reported by <see cref="PIBufferStatus.Health"/>.
    /// </summary>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum PIBufferHealthStatus
    {
        /// <summary>The health could not be determined.</summary>
        Unknown = 0,
        /// <summary>Buffering works.</summary>
        Ok = 1,
        /// <summary>Buffering works but reported a warning.</summary>
        Warning = 2,
        /// <summary>Buffering reported an error.</summary>
        Error = 3,
        /// <summary>Buffering reported a critical error.</summary>
        Critical = 4,
        /// <summary>Buffering is not configured for the server.</summary>
        NotConfigured = 5,
        /// <summary>The buffer subsystem is not running.</summary>
        NotRunning = 6,
        /// <summary>Buffering is disabled.</summary>
        Disabled = 7,
        /// <summary>The buffer subsystem failed to initialize.</summary>
        FailedToInitialize = 8,
    }

    /// <summary>
    /// The value filters of a PI Point search ("Value:", "TimeStamp:", ...), evaluated on the client.
    /// </summary>
    internal enum PIPointValueQueryType
    {
        None = 0,
        EndOfStreamValue,
        EndOfStreamTimeStamp,
        EndOfStreamSubstituted,
        EndOfStreamQuestionable,
        EndOfStreamAnnotated,
        EndOfStreamIsGood,
        Summary,
        FilteredSummary,
        RecordedValue,
        RecordedValues,
        InterpolatedValues,
        AtTime,
    }

    /// <summary>
    /// The server call a group of <see cref="PIPointValueQueryType"/> filters is evaluated with.
    /// </summary>
    internal enum PIPointValueQueryRPCType
    {
        None = 0,
        /// <summary>One end-of-stream (snapshot) call for all points.</summary>
        EndOfStream,
    }
}
