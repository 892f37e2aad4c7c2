namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Responsible for substituting symbols in a string.
    /// </summary>
    internal interface ISubstituter
    {
        /// <summary>
        /// Substitutes the specified input string.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        /// <returns></returns>
        string Substitute(string inputString);
    }
}
