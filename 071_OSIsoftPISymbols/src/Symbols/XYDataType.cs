namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Which data a value scale ranges: the y values, or the x values of an XY plot. XType is the
    /// name the scale calculation uses for XData.
    /// </summary>
    public enum XYDataType
    {
        YData,
        XData,
        XType = XData
    }
}
