namespace OSIsoft.AF;

/// <summary>
/// Provides a way to create instances of objects.
/// </summary>
internal interface IFactory<T>
{
    /// <summary>
    /// Returns an instance of T on each call.
    /// </summary>
    T Create();
}
