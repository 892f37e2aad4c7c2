namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The results a trend plots, one a trace.
    /// </summary>
    public class TrendDataShaper : ResultShaper
    {
    }
}
