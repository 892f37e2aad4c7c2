namespace OSIsoft.AN
{
    /// <summary>
    /// Analysis configuration properties used in the addin parameter collection.
    /// </summary>
    internal static class ANConfigurationProperty
    {
        /// <summary>
        /// This key holds the analysis name in the add-in parameter collection. Like the other
        /// keys, it must match the stored parameter names exactly.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Analysis description
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// A value that specifies the calculation engine group
        /// </summary>
        public const string CalculationGroupID = "CalculationGroupID";

        /// <summary>
        /// How the analysis is assigned to a host
        /// </summary>
        public const string HostAssignment = "HostAssignment";

        /// <summary>
        /// The name of the host this analysis is assigned.
        /// </summary>
        public const string HostName = "HostName";
    }
}
