namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// What a member of a service is: its role in the collective and its installation.
    /// </summary>
    public partial class RoleEntity
    {
        public RoleEntityType Type { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// False for members that only read (secondaries that do not take writes); null while not known.
        /// </summary>
        public bool? EnableWriteValues { get; set; }

        /// <summary>
        /// Where the server is installed on its host.
        /// </summary>
        public string InstallationPath { get; set; }

        /// <summary>
        /// The default data path of the server.
        /// </summary>
        public string DefaultPath { get; set; }

        /// <summary>
        /// How heavily the member is loaded, as the server reports it.
        /// </summary>
        public int? LoadLevel { get; set; }
    }
}
