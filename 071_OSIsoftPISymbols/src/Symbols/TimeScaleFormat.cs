namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// How a time scale labels its ticks: full dates and times, times only, or times relative to the start, an event or now.
    /// </summary>
    public enum TimeScaleFormat
    {
        FullTimeScale,
        PartialTimeScale,
        TimeScaleOnly,
        RelativeTimeScale,
        RelativeStartTimeScale,
        RelativeEventTimeScale
    }
}
