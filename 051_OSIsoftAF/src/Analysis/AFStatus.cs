using System.ComponentModel;

namespace OSIsoft.AF.Analysis;

[TypeConverter(typeof(AFEnumConverter))]
public enum AFStatus : byte
{
    /// <summary>
    /// None is 255, so the states before it start at 0.
    /// </summary>
    None = 255,
    NotReady = 0,
    Disabled = 1,
    Enabled = 2,
    Error = 3,
    /// <summary>
    /// A pasted analysis waits for its configuration to be checked before it runs.
    /// </summary>
    NotConfigured = 4,
    /// <summary>
    /// Stands for every status, where a status is asked for a set of analyses as a whole.
    /// </summary>
    All = 254,
}
