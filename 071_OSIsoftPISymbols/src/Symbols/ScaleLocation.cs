namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Where a gauge draws its scale: not at all, inside or outside its dial.
    /// </summary>
    public enum ScaleLocation
    {
        None,
        Inside,
        Outside
    }
}
