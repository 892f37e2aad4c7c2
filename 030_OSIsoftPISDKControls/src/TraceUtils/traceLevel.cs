namespace TraceUtils
{
    /// <summary>
    /// The trace levels TraceSection writes into its entry and exit lines.
    /// </summary>
    internal static class traceLevel
    {
        internal const int LEVEL_1 = 1;
    }
}
