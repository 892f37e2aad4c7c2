namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Represents a source of information for substituting symbols in a string.
    /// </summary>
    internal interface ISubstitutionSource
    {
        /// <summary>
        /// Gets the attribute.
        /// </summary>
        AFAttribute Attribute { get; }

        /// <summary>
        /// Substitutes values into the specified input string.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <param name="context">The context to resolve the attribute with.</param>
        /// <param name="timeContext">The time context to resolve the attribute with.</param>
        /// <returns></returns>
        string Substitute(string inputString, object context, object timeContext);
    }
}
