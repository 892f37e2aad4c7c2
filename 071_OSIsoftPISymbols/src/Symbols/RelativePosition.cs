namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Where a label is placed relative to the value it belongs to.
    /// </summary>
    public enum RelativePosition
    {
        Below,
        Above,
        Left,
        Right,
        Hidden
    }
}
