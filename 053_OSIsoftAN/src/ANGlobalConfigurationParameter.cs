using System;

namespace OSIsoft.AN
{
    /// <summary>
    /// Analysis global configuration property.
    /// </summary>
    internal static class ANGlobalConfigurationParameter
    {
        /// <summary>
        /// This key holds the service configuration among the global parameters.
        /// </summary>
        internal const String ServiceConfiguration = "ServiceConfiguration";
    }
}
