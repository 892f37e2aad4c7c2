namespace OSIsoft.AF
{
    /// <summary>
    /// Represents the methods and properties an object must expose to simplify setting and return an object's description.
    /// </summary>
    public interface IAFObjectDescription
    {
        /// <summary>
        /// Gets text describing the object
        /// </summary>
        string Description { get; }
    }
}
