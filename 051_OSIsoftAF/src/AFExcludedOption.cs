namespace OSIsoft.AF;

/// <summary>
/// Specifies how to treat excluded items in a collection.
/// </summary>
internal enum AFExcludedOption
{
    /// <summary>
    /// Excluding items is ignored and the value of the global flag
    /// determines the behavior.
    /// </summary>
    UseGlobalSetting = 0,

    /// <summary>
    /// Items will be included in the collection even
    /// if the global flag is set to omit the excluded items.
    /// </summary>
    FindExcluded = 1,

    /// <summary>
    /// Items will be excluded in the collection even
    /// if the global flag is set to find the excluded items.
    /// </summary>
    OmitExcluded = 2,
}
