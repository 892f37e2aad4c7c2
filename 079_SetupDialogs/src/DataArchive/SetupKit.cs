/*
 * Holds the fixed kit name and upgrade code of this setup kit, and checks case-insensitively
 * whether the setup INI file names this kit.
 */
using System;
using System.Security.Permissions;
using System.Windows;

namespace SetupDialogs.DataArchive
{
    public static class SetupKit
    {
        public static string SetupKitName { get { return "PIServer"; } }
        public static string UpgradeCode { get { return "{FFB43E28-15AA-4A82-8E79-A52DBC197F1B}"; } }
        /// <summary>
        /// Returns the same value as UpgradeCode.
        /// </summary>
        public static string ModuleId { get { return UpgradeCode; } }
        
        public static bool DoesSetupIniCorrespondToPiDataArchiveKit()
        {
            return (String.Compare(SetupIniHelper.GetSetupKitName(), SetupKit.SetupKitName, StringComparison.OrdinalIgnoreCase) == 0);
        }
    }
}
