namespace OSIsoft.AN.Service
{
    /// <summary>
    /// A representation of a performance counter
    /// </summary>
    internal interface IANPerformanceCounter
    {
        /// <summary>
        /// Gets the counter data.
        /// </summary>
        ANPerformanceCounterData CounterData { get; }

        /// <summary>
        /// Sets the raw value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetRawValue(long value);
    }
}
