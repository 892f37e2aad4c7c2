namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// Where a gauge's bar starts: at the scale's minimum (Absolute) or at zero, growing either way (Relative).
    /// </summary>
    public enum GaugeStartType
    {
        Absolute,
        Relative
    }
}
