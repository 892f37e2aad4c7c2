using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a list of PI Data Archive collective configuration property enumeration values.
    /// </summary>
    public enum CollectiveMemberProperty
    {
        /// <summary>
        /// Unknown collective configuration property.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The description of the collective member.
        /// </summary>
        Description = 1,

        /// <summary>
        /// The ID of the collective member.
        /// </summary>
        ServerID = 2,

        /// <summary>
        /// The physical network path to this collective member.
        /// </summary>
        NetworkPath = 3,

        /// <summary>
        /// The time period for managing communications.
        /// </summary>
        CommPeriod = 4,

        /// <summary>
        /// The time period for managing synchronization.
        /// </summary>
        SyncPeriod = 5,

        /// <summary>
        /// The certificate that will be presented to the public during authencitation.
        /// </summary>
        PublicCertificate = 6,
    }

    /// <summary>
    /// Defines a list of PI Data Archive collective statistic enumeration values.
    /// </summary>
    public enum CollectiveMemberStatistic
    {
        /// <summary>
        /// Unknown collective statistic.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The number of current client connections.
        /// </summary>
        ConnectionCount = 1,

        /// <summary>
        /// A value indicating whether the member is currently connected to the primary.
        /// </summary>
        IsConnectedToPrimary = 2,

        /// <summary>
        /// A value indicating whether the member's port is open.
        /// </summary>
        IsTCPListenerOpen = 3,

        /// <summary>
        /// A value indicating whether the member is available.
        /// </summary>
        IsAvailable = 4,

        /// <summary>
        /// A value indicating whether the member is current in the collective.
        /// </summary>
        IsCurrentServer = 5,

        /// <summary>
        /// The reason why the member is not available to be part of the collective.
        /// </summary>
        UnavailableReason = 6,

        /// <summary>
        /// The communication status with other members of the collective.
        /// </summary>
        CommunicationStatus = 7,

        /// <summary>
        /// The local time when the last communication was sent.
        /// </summary>
        LastCommunicationTime = 8,

        /// <summary>
        /// The status of the synchronization to the primary member.
        /// </summary>
        SynchronizationStatus = 9,

        /// <summary>
        /// The local time when the last sychronization occurred.
        /// </summary>
        LastSynchronizationTime = 10,

        /// <summary>
        /// The transaction ID (ARCID) of the last synchronization.
        /// </summary>
        LastSynchronizationRecordID = 11,

        /// <summary>
        /// The reason why the synchronization failed.
        /// </summary>
        SynchronizationFailReason = 12,

        /// <summary>
        /// The name the buffering manager uses for <see cref="LastSynchronizationRecordID"/> (the
        /// name the server reports the statistic under).
        /// </summary>
        LastSyncRecordID = LastSynchronizationRecordID
    }

    /// <summary>
    /// Defines the kind of license report to retrieve.
    /// </summary>
    internal enum LicenseReportType
    {
        /// <summary>
        /// Zero is the "no report" value. The other values name the report sections that can be
        /// requested.
        /// </summary>
        None = 0,
        Local = 1,
        User = 2,
        ByLic = 3,
        LicDef = 4,
        AllowedApps = 5,
        Usage = 6,
        Management = 7,
        SubList = 8,
        Full = 9
    }
}
