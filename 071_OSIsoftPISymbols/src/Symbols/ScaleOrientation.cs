namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Direction a scale runs in: along the x axis, along the y axis or around a dial.
    /// </summary>
    public enum ScaleOrientation
    {
        Horizontal,
        Vertical,
        Radial
    }
}
