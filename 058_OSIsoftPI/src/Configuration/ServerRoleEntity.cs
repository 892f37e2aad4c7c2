namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Type of server
    /// </summary>
    public enum ServiceEntityType
    {
        /// <summary>
        /// Standalone server.
        /// </summary>
        Standalone,
        /// <summary>
        /// Collective server.
        /// </summary>
        Collective,
        /// <summary>
        /// A service that stands for one of several servers, bound by priority.
        /// </summary>
        Logical,
        /// <summary>
        /// A data archive server whose kind is not known yet.
        /// </summary>
        ArchiveServer,
        /// <summary>
        /// Standalone server.
        /// </summary>
        Single = Standalone,
        /// <summary>
        /// Standalone server.
        /// </summary>
        Independent = Standalone
    } // ServiceEntityType

    /// <summary>
    /// Type of server role
    /// </summary>
    public enum RoleEntityType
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
        Secondary,
        /// <summary>
        /// A member that is joining or leaving the collective.
        /// </summary>
        Transient,
        /// <summary>
        /// No collective role: the server stands alone.
        /// </summary>
        None = UnSpecified,
        /// <summary>
        /// No collective role: the server stands alone.
        /// </summary>
        Standalone = UnSpecified,
        /// <summary>
        /// No collective role: the server stands alone.
        /// </summary>
        Normal = UnSpecified
    } // RoleEntityType
}
