using System.ComponentModel;

namespace OSIsoft.AF
{
    /// <summary>
    /// Defines the security level for the AF client SDK.
    /// </summary>
    [TypeConverter(typeof(AFEnumConverter))]
    public enum AFVerifySignatureLevel
    {
        /// <summary>
        /// No security protection. Everything is relied on the security from AFServer side.
        /// </summary>
        None = 0,

        /// <summary>
        /// Allows unsigned assembly.
        /// </summary>
        AllowUnsigned,

        /// <summary>
        /// Assemblies should be signed. Only the assembly that matches the public key specified 
        /// in the Data Access application configuration file will be loaded by AF SDK.
        /// </summary>
        RequireSigned,

        /// <summary>
        /// Assemblies should be signed and should backtrack to the trusted CA specified 
        /// in the Data Access application configuration file.
        /// </summary>
        RequireSignedTrustedProvider,

        /// <summary>
        /// No level was chosen; plug-ins are then loaded as with <see cref="RequireSigned"/>.
        /// </summary>
        Default = None,
    }
}
