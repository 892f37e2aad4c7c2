namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Type of server
    /// </summary>
    public enum PIServerServiceEntityType
    {
        /// <summary>
        /// Standalone server.
        /// </summary>
        Standalone,
        /// <summary>
        /// Collective server.
        /// </summary>
        Collective
    } // PIServerServiceEntityType

    /// <summary>
    /// Type of server role
    /// </summary>
    public enum PIServerRoleEntityType
    {
        /// <summary>
        /// Role is unspecified during pimgmt role entity creation.
        /// </summary>
        UnSpecified,
        /// <summary>
        /// Primary server.
        /// </summary>
        Primary,
        /// <summary>
        /// Secondary server.
        /// </summary>
        Secondary

    } // PIServerRoleEntityType
}
