namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// How a scale places its range: on round values, or flush with the start or end of the data.
    /// </summary>
    public enum ScaleAlignment
    {
        AlignValue,
        AlignStart,
        AlignEnd
    }
}
