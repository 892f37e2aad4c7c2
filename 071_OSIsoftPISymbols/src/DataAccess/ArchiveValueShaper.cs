namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The results a value symbol (such as a gauge) shows; it shows the first.
    /// </summary>
    public class ArchiveValueShaper : ResultShaper
    {
    }
}
