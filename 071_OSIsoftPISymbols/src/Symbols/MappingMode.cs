namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// How a multi-state maps a value to a state: by the value itself (Absolute) or by its percent of the scale range (Relative).
    /// </summary>
    public enum MappingMode
    {
        Absolute,
        Relative
    }
}
