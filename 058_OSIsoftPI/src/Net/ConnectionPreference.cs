namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Preference used when choosing a server to connect to.
    /// </summary>
    public enum ConnectionPreference
    {
        /// <summary>
        /// Unknown preference.
        /// </summary>
        Unknown,

        /// <summary>
        /// Reconnect.
        /// </summary>
        Reconnect,

        /// <summary>
        /// Next priority.
        /// </summary>
        NextPriority,

        /// <summary>
        /// Highest priority.
        /// </summary>
        HighestPriority,

        /// <summary>
        /// Prefer primary.
        /// </summary>
        PreferPrimary,

        /// <summary>
        /// Require primary.
        /// </summary>
        RequirePrimary
    } // ConnectionPreference
}
