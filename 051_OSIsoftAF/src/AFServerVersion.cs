namespace OSIsoft.AF;

/// <summary>
/// Server compatibility numbers (as reported by <see cref="PISystem.ServerCompatibilityNumber"/>)
/// at which a feature first appears; each constant is named after its number.
/// </summary>
internal static class AFServerVersion
{
    internal const int Version2600000 = 2600000;
    internal const int Version2800000 = 2800000;
    internal const int Version2800050 = 2800050;
    internal const int Version2900000 = 2900000;
    internal const int Version2900050 = 2900050;
    internal const int Version210000000 = 210000000;
    internal const int Version210000050 = 210000050;
}
