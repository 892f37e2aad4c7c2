namespace ValbeNex
{
    /// <summary>
    /// Each member is a distinct single bit, so members can be combined with bitwise OR.
    /// </summary>
    public enum SIAccessFlags : uint
    {
        Container = 262144U,
        General = 131072U,
        None = 0U,
        Property = 524288U,
        Specific = 65536U
    }
}
