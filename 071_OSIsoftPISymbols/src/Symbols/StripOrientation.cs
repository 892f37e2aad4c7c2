namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Direction a strip is laid out in.
    /// </summary>
    public enum StripOrientation
    {
        Horizontal,
        Vertical
    }
}
