using System.Runtime.Serialization;

namespace OSIsoft.AN
{
    /// <summary>
    /// Defines how the values of inputs that were not specified are implied.
    /// </summary>
    public enum ImplicitBehaviorMode
    {
        /// <summary>
        /// Analysis does not support implicit behavior. Valid values must be stored for each variable,
        /// even if a variable value would not impact the analysis result.
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// Pulse behavior expects users to specify only critical value changes and to take advantage
        /// of implict settings for all other variables. A pulse implies that (if needed) a critical value change
        /// will occur before all implict settings after the implicit setting have occurred.
        /// </summary>
        [EnumMember]
        Pulse,

        /// <summary>
        /// Step implicit behavior expects users to specify only critical value changes and to take advantage
        /// of implict settings for all other variables. Step implicit behavior will determine the value of all
        /// nonspecified inputs by using the last prior specified value.
        /// </summary>
        [EnumMember]
        Step,

        /// <summary>
        /// Step implicit behavior expects users to specify only critical value changes and to take advantage
        /// of implict settings for all other variables. Step continuous implict behavior will determine the value of all
        /// nonspecified inputs by using the last prior specified value. If the rule includes the 'recalculation after write'
        /// checkbox then a value change in an upstream config attribute will trigger a downstream recalculation. 
        /// </summary>
        [EnumMember]
        StepContinuous
    }
}
