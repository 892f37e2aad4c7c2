namespace OSIsoft.AF
{
    /// <summary>
    /// Represents the methods and properties an object must expose to provide category support.
    /// </summary>
    public interface IAFCategories
    {
        /// <summary>
        /// Gets the collection of categories assigned to this object. Categories will only exist
        /// when obtained thru the individual elements collection or via a query against an element
        /// collection.
        /// </summary>
        AFCategories Categories { get; }
    }
}
