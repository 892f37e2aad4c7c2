namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// A result in a result shaper: its data and its latest value.
    /// </summary>
    public interface IShaperResult
    {
        SymbolEventDataSet EventDataSet { get; set; }

        EventDataVisual LatestValue { get; set; }

        int Index { get; set; }
    }
}
