namespace OSIsoft.AN
{
    /// <summary>
    /// Defines the time context to use when getting an attribute value.
    /// </summary>
    public enum ANTimeContext
    {
        /// <summary>
        /// Value is taken from the event that triggered the analysis.
        /// </summary>
        TriggerTime = 0,

        /// <summary>
        /// Value is taken from the time that the analysis was executed.
        /// </summary>
        ExecutionTime = 1,

        /// <summary>
        /// Value is taken from a time indicated by a positive offset to the execution time.
        /// </summary>
        FixedPositiveOffset = 2,

        /// <summary>
        /// Value is taken from a time indicated by a negative offset to the execution time.
        /// </summary>
        FixedNegativeOffset = 3,

        /// <summary>
        /// Value is taken from a time indicated by a fixed offset to the execution time.
        /// </summary>
        FixedOffset = 4,

        /// <summary>
        /// Value is taken from a time indicated by a positive variable offset to the execution time.
        /// </summary>
        VariablePositiveOffset = 5,

        /// <summary>
        /// Value is taken from a time indicated by a negative variable offset to the execution time.
        /// </summary>
        VariableNegativeOffset = 6,

        /// <summary>
        /// Value is taken from a time indicated by a variable offset to the execution time.
        /// </summary>
        VariableOffset = 7,

        /// <summary>
        /// This member has no documented meaning.
        /// </summary>
        ValidOtherTime = 8,

        /// <summary>
        /// No time context.
        /// </summary>
        Invalid = 9,

        /// <summary>
        /// This member has no documented meaning either.
        /// </summary>
        Interval = 10,

        /// <summary>
        /// Value is taken from a time indicated by the output of an attribute during evaluation.
        /// </summary>
        Dynamic = 11,
    }
}
