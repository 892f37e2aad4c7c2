using System.Linq;

namespace OSIsoft.AN
{
    /// <summary>
    /// Enumeration used to define the behavior of the automatic generation of
    /// time summaries for analysis rules that write to attributes.
    /// </summary>
    public enum ANTimeContext
    {
        /// <summary>
        /// Outputs generated using the analysis trigger time as the timestamp.
        /// </summary>
        TriggerTime,

        /// <summary>
        /// Outputs generated as a summary over an interval (from the previous 
        /// triggered execution to the current triggered execution).
        /// </summary>
        ExecutionTime,

        /// <summary>
        /// Outputs generated as a summary over an interval (from trigger time
        /// to trigger time plus the offset).
        /// </summary>
        FixedPositiveOffset,

        /// <summary>
        /// Outputs generated as a summary over an interval (from trigger time
        /// to trigger time minus the offset).
        /// </summary>
        FixedNegativeOffset,

        /// <summary>
        /// Outputs generated as a summary over an interval (from trigger time
        /// minus one-half the offset to trigger time plus one-half the offset).
        /// </summary>
        FixedOffset,

        /// <summary>
        /// Outputs generated as a summary over an interval (from trigger time
        /// to a period of time after trigger time that is determined using the
        /// attribute). Behaves the same way whether the offset is positive or negative.
        /// </summary>
        VariablePositiveOffset,

        /// <summary>
        /// Outputs generated as a summary over an interval (from a period of 
        /// time before trigger time, and defined by the attribute).
        /// Behaves the same way whether the offset is positive or negative.
        /// </summary>
        VariableNegativeOffset,

        /// <summary>
        /// Outputs generated as a summary over an interval (from a period of
        /// time before trigger time to a period of time after trigger time).
        /// The period before trigger time is determined using the attribute.
        /// The period after trigger time is determined using the attribute.
        /// </summary>
        VariableOffset,

        /// <summary>
        /// Using the value of the attribute as the timestamp.
        /// </summary>
        ValidOtherTime,

        /// <summary>
        /// Invalid (no time context type).
        /// </summary>
        Invalid,

        /// <summary>
        /// Outputs generated as a summary over an interval 
        /// </summary>
        Interval,

        /// <summary>
        /// Outputs are generated over a time that is specified as an attribute of the analysis rule. The time has to be a (non-negative) non-zero time string.
        /// </summary>
        Dynamic
    }
}
