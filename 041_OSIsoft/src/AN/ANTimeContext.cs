namespace OSIsoft.AN
{
    /// <summary>
    /// This enumeration defines the set of enumeration values that can be used
    /// a time occurrence. The value of a given time context is derived from the 
    /// context to which it makes reference.
    /// </summary>
    public enum ANTimeContext : int
    {
        /// <summary>
        /// This enumeration value is supplied to mean the event notification
        /// time of an <c>AFEventFrameRule</c>.
        /// </summary>
        TriggerTime = 0,
        /// <summary>
        /// This enumeration value is supplied to mean the current time during
        /// execution of an <c>AFEventFrameRule</c>.
        /// </summary>
        ExecutionTime = 1,
        /// <summary>
        /// The offset members come in threes, positive, negative and unsigned, for a fixed and then
        /// a variable offset; ValidOtherTime must keep the value that follows them.
        /// </summary>
        FixedPositiveOffset = 2,
        FixedNegativeOffset = 3,
        FixedOffset = 4,
        VariablePositiveOffset = 5,
        VariableNegativeOffset = 6,
        /// <summary>
        /// Invalid sits after these and is not zero, so a default-initialized value reads as
        /// TriggerTime rather than Invalid.
        /// </summary>
        VariableOffset = 7,
        /// <summary>
        /// This enumeration value is supplied to mean an absolute time
        /// represented by <c>GetValueAsDateTime()</c>.
        /// </summary>
        ValidOtherTime = 8,
        /// <summary>
        /// This enumeration value is supplied to indicate an invalid or
        /// uninitialize value.
        /// </summary>
        Invalid = 9,
        /// <summary>
        /// This enumeration value is supplied to mean the <c>Interval()</c>
        /// as defined in <c>AFEventFrameRule.GetCirularLimits(out TimeSpan)</c>.
        /// </summary>
        Interval = 10,
        /// <summary>
        /// This enumeration value is supplied to indicate a time value that 
        /// is a specific timestamp, and which time value may change dynamically 
        /// from one execution to the next.
        /// </summary>
        Dynamic = 11
    }
}
