using System;
using Microsoft.Win32;

namespace SetupDialogs.DataArchive
{
    /// <summary>
    /// Reads this node's collective role from the registry.
    /// </summary>
    public static class HA
    {
        /// <summary>
        /// Checks whether current instance is Primary.
        /// </summary>
        /// <returns></returns>
        public static bool IsPrimary()
        {
            string serverRole = GetServerRole();

            // Exact text compare: "1" is primary and "2" secondary. Any other value, or none,
            // makes both checks false.
            return (serverRole != null && serverRole.Equals("1"));
        }
        /// <summary>
        /// Checks whether current instance is Secondary.
        /// </summary>
        /// <returns></returns>
        public static bool IsSecondary()
        {
            string serverRole = GetServerRole();

            return (serverRole != null && serverRole.Equals("2"));
        }
        /// <summary>
        /// Gets the current server node role.
        /// </summary>
        /// <returns></returns>
        public static string GetServerRole()
        {
            var registry = new PIregistry(Microsoft.Win32.RegistryHive.LocalMachine);
            // Read from the 64-bit view, unlike the installation path, which is read from the
            // 32-bit view on 64-bit Windows.
            object role = registry.GetStringValue(RegistryView.Registry64, @"SOFTWARE\PISystem\PI", "ServerRole", null);
            return (string)role;
        }

    }
}
