namespace OSIsoft.PINotifications.UI
{
    using System;

    /// <summary>
    /// Default setting for a format.  If the rule is properly set, it will
    /// show which formats are the defaults that are being inherited from the
    /// rule setup in the second form.
    /// </summary>
    [Flags]
    public enum FormatDefaultStates
    {
        /// <summary>
        /// Nothing is selected, not default for anybody
        /// </summary>
        None = 0,       // no defaults

        /// <summary>
        /// Rule Level has been explicitly set to this value.
        /// </summary>
        Explicit = 0x01,

        /// <summary>
        /// Rule Level is not set, but channel default has been inheriting this value.
        /// </summary>
        Inherited = 0x02,
    }
}
