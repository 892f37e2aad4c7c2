using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// An object (or interface) that returns a type to use as the default 
    /// type for output attributes.
    /// </summary>
    /// <remarks>It's suggested to implement this interface on a singleton-style
    /// class, so that the effect of your logic propagates between all
    /// uses of PEBuilder/PE Editor.</remarks>
    internal interface IDefaultAttributeTypeProvider
    {
        /// <summary>
        /// Gets an existing attribute type for use as the main output type, possibly
        /// creating it if necessary.  
        /// </summary>
        /// <returns>An AF type which should be used as the default type.  
        /// This can be an existing type (if one matching the expected
        /// description can be located) or otherwise a new type (or null to indicate
        /// that the default type has not and cannot be loaded).</returns>
        AFType GetOrCreateDefaultAttributeType { get; }

        /// <summary>
        /// Text describing the PI point type used for default output attributes; it can be set
        /// alongside the default type.
        /// </summary>
        string DefaultAttributePIPointTypeInfo { get; set; }
    }
}
