namespace OSIsoft.AF;

/// <summary>
/// Extension methods for <see cref="PISystem"/>.
/// </summary>
public static class PISystemExtensions
{
    /// <summary>
    /// Whether the PI System supports the feature; false for no PI System.
    /// </summary>
    public static bool Supports(this PISystem system, PISystemFeatures feature)
    {
        return system != null && system.Supports(feature);
    }
}
