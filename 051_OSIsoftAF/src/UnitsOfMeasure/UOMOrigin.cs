namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Where a unit of measure comes from: shipped with the system, defined by a user, or a system
    /// unit that a user changed or replaced. The server sends it as a byte (dcUOM.Origin).
    /// </summary>
    public enum UOMOrigin
    {
        Unknown = 0,
        SystemDefined = 1,
        UserDefined = 2,
        SystemModified = 3,
        SystemReplaced = 4
    }
}
