namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// How much a scale item is worth keeping when items overlap: the lowest go first. Flags, so
    /// a set of priorities can be asked for at once.
    /// </summary>
    [System.Flags]
    public enum Priorities
    {
        PriorityLowest = 1,
        PriorityLow = 2,
        PriorityNormal = 4,
        PriorityHigh = 8,
        PriorityHighest = 16
    }
}
