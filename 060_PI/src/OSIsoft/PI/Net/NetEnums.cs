using System;

namespace OSIsoft.PI.Net
{
    // The numbers of the enums that cross to the native library follow the contract the PIInterop
    // stand-in documents (stubs/PIInterop/PIInterop.h); the others only need to be distinct.

    /// <summary>
    /// The data type of a point (the "pointtype" attribute).
    /// </summary>
    public enum PointType : byte
    {
        /// <summary>The type is not known yet.</summary>
        Undefined = 0,
        Int16 = 6,
        Int32 = 8,
        Float16 = 11,
        Float32 = 12,
        Float64 = 13,
        Digital = 101,
        Blob = 102,
        Timestamp = 104,
        String = 105,
        /// <summary>The server reported a type this library does not know.</summary>
        Bad = 255,
        /// <summary>The server reported a type this library does not know.</summary>
        Error = Bad
    }

    /// <summary>
    /// The type of the value an event carries; the same codes as <see cref="PointType"/>.
    /// </summary>
    public enum PIValueType
    {
        Null = 0,
        Int16 = 6,
        Int32 = 8,
        Float16 = 11,
        Float32 = 12,
        Float64 = 13,
        Digital = 101,
        Blob = 102,
        Timestamp = 104,
        String = 105
    }

    /// <summary>
    /// The type of the value a native variant holds.
    /// </summary>
    public enum PIVariantType : byte
    {
        Null = 0,
        Bool = 1,
        Int8 = 2,
        UInt8 = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Single = 10,
        Double = 11,
        String = 12,
        Timestamp = 13,
        ByteArray = 14,
        GUID = 15,
        VariantArray = 16,
        VT = 17,
        VTT = 18,
        EventState = 19,
        Status = 20,
        Version = 21,
        Query = 22
    }

    /// <summary>
    /// The summaries a summary query computes; several may be combined.
    /// </summary>
    [Flags]
    public enum SummariesType
    {
        None = 0,
        Total = 1,
        Average = 2,
        Minimum = 4,
        Maximum = 8,
        Range = 16,
        StdDev = 32,
        PopulationStdDev = 64,
        Count = 128,
        PercentGood = 8192,
        // Every summary a query computes; percent good comes with each of them (051 masks requests with this).
        All = Total | Average | Minimum | Maximum | Range | StdDev | PopulationStdDev | Count,
        Stdev = StdDev,
        PopulationStdev = PopulationStdDev
    }

    /// <summary>
    /// One summary of a bulk summary query; the values are those of <see cref="SummariesType"/>.
    /// </summary>
    public enum SummaryType
    {
        Total = SummariesType.Total,
        Average = SummariesType.Average,
        Minimum = SummariesType.Minimum,
        Maximum = SummariesType.Maximum,
        Range = SummariesType.Range,
        StdDev = SummariesType.StdDev,
        PopulationStdDev = SummariesType.PopulationStdDev,
        Count = SummariesType.Count,
        PercentGood = SummariesType.PercentGood
    }

    /// <summary>
    /// How a filtered summary samples the expression.
    /// </summary>
    public enum SampleType
    {
        RecordedValues = 0,
        Interval = 1,
        MinSampleTime = 2
    }

    /// <summary>
    /// How the connection was authenticated.
    /// </summary>
    public enum PIAuthenticationType : ushort
    {
        None = 0,
        LegacyTrust = 1,
        LegacyExplicit = 2,
        Windows = 3
    }

    /// <summary>
    /// A subsystem of the data archive server.
    /// </summary>
    public enum Subsystem
    {
        Unknown = 0,
        Base,
        Archive,
        Snapshot,
        Network,
        Update,
        Message,
        Backup,
        SQL,
        Batch,
        Recalculator,
        Totalizer,
        Buffer,
        License,
        AFLink,
        Alarm
    }

    /// <summary>
    /// What a subsystem information query returns.
    /// </summary>
    [Flags]
    public enum SubsystemQueryOptions
    {
        None = 0,
        StatusIdentifier = 1,
        ArchiveHeader = 2,
        Block = 4,
        BDBValidate = 8,
        BDBMigrateIdentifier = 16
    }

    /// <summary>
    /// What a thread query of a subsystem returns.
    /// </summary>
    public enum ThreadControlAction
    {
        Info = 0,
        History = 1
    }

    /// <summary>
    /// How a point or table entry changed, as an update reports it.
    /// </summary>
    public enum TableUpdateType
    {
        None = 0,
        New = 1,
        Modified = 2,
        Deleted = 3,
        Rename = 4,
        MovedFrom = 5,
        MovedTo = 6
    }

    /// <summary>
    /// The state of an update consumer on the server.
    /// </summary>
    public enum UpdateConsumerState
    {
        Normal = 0,
        Created,
        Destroyed,
        Invalid,
        Disconnected,
        SessionLost,
        ApplyFailureStatus,
        Other
    }

    /// <summary>
    /// Whether the update manager's connection to a producer or consumer is up.
    /// </summary>
    public enum PIUpdateManagerConnectionStatus
    {
        Unknown = 0,
        Connected,
        NotConnected,
        TimedOut
    }

    /// <summary>
    /// Which points a stream search returns attributes for.
    /// </summary>
    public enum StreamSearchDefaultAttributes
    {
        NameAndID = 0,
        StreamProperties,
        AllAttributes
    }

    /// <summary>
    /// The rights of an access control entry; they combine.
    /// </summary>
    [Flags]
    public enum SecurityAccess
    {
        None = 0,
        Read = 1,
        Write = 2
    }

    /// <summary>
    /// Whether an access control entry grants or denies its rights.
    /// </summary>
    public enum SecurityVerb
    {
        Allow = 0,
        Deny = 1
    }

    /// <summary>
    /// How the server reads its registry parameters table.
    /// </summary>
    public enum PIAccessRegistryParametersMode
    {
        Read = 0,
        Change = 1,
        Delete = 2
    }

    /// <summary>
    /// Whether the firewall lets a host in.
    /// </summary>
    public enum PIFirewallAccess
    {
        Unknown = 0,
        Allow,
        Disallow
    }

    /// <summary>
    /// The kind of an identity mapping.
    /// </summary>
    public enum MappingType
    {
        Default = 0,
        Windows = 1
    }

    /// <summary>
    /// The kind of an identity mapping, as the public API names it.
    /// </summary>
    public enum PIIdentityMappingType
    {
        Default = MappingType.Default,
        Windows = MappingType.Windows
    }

    /// <summary>
    /// Which entries of the message log a query reads.
    /// </summary>
    public enum MessageMode
    {
        Message = 0,
        Event = 1
    }

    /// <summary>
    /// The severity of a message log entry.
    /// </summary>
    public enum MessageSeverity
    {
        Debug = 0,
        Informational = 1,
        Warning = 2,
        Error = 3,
        Critical = 4
    }

    /// <summary>
    /// Why an update consumer lost data.
    /// </summary>
    public enum LostUpdateDataReason
    {
        Unknown = 0,
        Failover,
        Overflow
    }

    /// <summary>
    /// Whether an archive stays registered while it is reprocessed.
    /// </summary>
    public enum ReprocessArchiveRegistrationState
    {
        MaintainRegistration = 0,
        Unregister = 1
    }

    /// <summary>
    /// The kind of archive file.
    /// </summary>
    public enum PIArchiveFileInfoType
    {
        Unknown = 0,
        Fixed,
        Dynamic,
        AutoDynamic
    }

    /// <summary>
    /// Whether an archive file is mounted.
    /// </summary>
    public enum PIArchiveFileInfoState
    {
        Unknown = 0,
        Mounted,
        Unmounted
    }

    /// <summary>
    /// A part of a PI System that an operation concerns.
    /// </summary>
    public enum PISystemElement
    {
        PIDataArchive = 0,
        AFServer = 1
    }

    /// <summary>
    /// The update mode a written event carries.
    /// </summary>
    public enum EventUpdateMode
    {
        Replace = 0,
        NoReplace = 1,
        Insert = 2,
        Remove = 3
    }

    /// <summary>
    /// The kind of name a string argument holds.
    /// </summary>
    public enum PINameKind
    {
        ConfigurationName = 0,
        HostName = 1
    }

    /// <summary>
    /// Marks a string argument with the kind of name it holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class PINameKindAttribute : Attribute
    {
        public PINameKindAttribute(PINameKind kind)
        {
            Kind = kind;
        }

        public PINameKind Kind { get; }
    }

    /// <summary>
    /// Status codes the callers test for by name (the server's codes).
    /// </summary>
    public enum PIStatusCode
    {
        Success = 0,

        /// <summary>
        /// The time range or the intervals of a request are not valid.
        /// </summary>
        PI_BadTimeRange = -11049
    }
}
