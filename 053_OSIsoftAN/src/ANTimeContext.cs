namespace OSIsoft.AN
{
    /// <summary>
    /// Describes how an analysis specifies an output time.
    /// </summary>
    public enum ANTimeContext
    {
        /// <summary>
        /// The trigger time.
        /// </summary>
        TriggerTime,

        /// <summary>
        /// The execution time.
        /// </summary>
        ExecutionTime,

        /// <summary>
        /// The fixed positive offset.
        /// </summary>
        FixedPositiveOffset,

        /// <summary>
        /// The fixed negative offset.
        /// </summary>
        FixedNegativeOffset,

        /// <summary>
        /// The fixed offset.
        /// </summary>
        FixedOffset,

        /// <summary>
        /// The variable positive offset.
        /// </summary>
        VariablePositiveOffset,

        /// <summary>
        /// The variable negative offset.
        /// </summary>
        VariableNegativeOffset,

        /// <summary>
        /// The variable offset.
        /// </summary>
        VariableOffset,

        /// <summary>
        /// The valid other time.
        /// </summary>
        ValidOtherTime,

        /// <summary>
        /// Unspecified or invalid time context.
        /// </summary>
        Invalid,

        /// <summary>
        /// Interval
        /// </summary>
        Interval,

        /// <summary>
        /// Dynamic
        /// </summary>
        Dynamic,
    }
}
