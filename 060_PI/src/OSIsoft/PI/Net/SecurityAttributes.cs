using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The "Flags" of a mapping as the server stores them; bit 0 set means disabled.
    /// </summary>
    [Flags]
    internal enum MappingSecurityAttributes
    {
        IsDisabled = 1
    }

    /// <summary>
    /// The "Flags" of a trust as the server stores them; bit 0 set means disabled.
    /// </summary>
    [Flags]
    internal enum TrustSecurityAttributes
    {
        IsDisabled = 1
    }

    /// <summary>
    /// The health of a PI AF Link module database, as the server's code.
    /// </summary>
    public enum PIAFLinkModuleDatabaseHealthStatus
    {
    }

    /// <summary>
    /// The migration state of a PI AF Link module database, as the server's code.
    /// </summary>
    public enum PIAFLinkModuleDatabaseMigrationStatus
    {
    }

    /// <summary>
    /// How often an archive (set) shifts, as the server's code; each frequency needs its shift
    /// parameter set on the server.
    /// </summary>
    public enum ScheduleFrequency
    {
    }
}
