namespace OSIsoft.AF;

/// <summary>
/// Transport used to reach the server; members are numbered from zero in declared order.
/// </summary>
public enum AFConnectionProtocol
{
    Tcp,
    NamedPipe,

    /// <summary>The protocol is not known.</summary>
    Unknown,
}
