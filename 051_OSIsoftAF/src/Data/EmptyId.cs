namespace OSIsoft.AF.Data
{
    /// <summary>
    /// The result type of a walk over the inputs of attributes that reads no data, such as the
    /// collection of an attribute's dependencies: it carries nothing.
    /// </summary>
    internal struct EmptyId
    {
    }
}
