using System;

namespace OSIsoft.PI.Net.Diagnostics
{
    /// <summary>
    /// The levels of the PINetTrace switch; they are flags, so a setting may combine them.
    /// </summary>
    [Flags]
    public enum PINetTracingLevel
    {
        /// <summary>
        /// Nothing is traced.
        /// </summary>
        None = 0,

        /// <summary>
        /// Calls into the API are traced.
        /// </summary>
        Basic = 1,

        /// <summary>
        /// Internal details (broadcasts, sessions) are traced too.
        /// </summary>
        Additional = 2
    }
}
