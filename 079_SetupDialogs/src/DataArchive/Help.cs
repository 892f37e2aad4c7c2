/*
 * Supplies the help text shown beside setup dialog fields. Most strings are fixed, but the
 * historical archive path text and the license file text depend on whether the Data Archive is
 * already installed. For the historical archive path, the getter also checks for an auto-archive
 * directory. For existing installations, the license text comes from a static value stored by the
 * setter and shared across the process.
 */
namespace SetupDialogs.DataArchive
{
    public static class Help
    {
        /// <summary>
        /// Starts empty. The getter returns it only when the Data Archive is installed, so an
        /// upgrade shows an empty string until the setter runs.
        /// </summary>
        private static string m_LicenseUpgradeHelpString = string.Empty;

        public static string HelpStringForHistoricalArchivePath
        {
            get
            {
                // IsDataArchiveInstalled throws when the registry installation path and the
                // piarchss service disagree, and that exception escapes this getter.
                if (InstallationState.IsDataArchiveInstalled())
                {
                    // Primary archive directory
                    if (string.IsNullOrWhiteSpace(Directories.GetHistoricalArchiveDirectoryInfo().autoArchiveDirectory))
                    {
                        // Reached when the Archive_AutoArchiveFileRoot tuning parameter is blank.
                        // If the primary archive directory cannot be read,
                        // GetHistoricalArchiveDirectoryInfo throws InvalidOperationException
                        // before this point.
                        return "This is the current location of your primary archive. With your current settings, historical archives are not created automatically, but this can be enabled after installation using the PI SMT Archives Plug-In.";
                    }

                    // Chosen when an auto-archive directory is configured.
                    return "This is this the path where historical archives are automatically created. This path can be changed after the installation using the PI SMT Archives Plug-In.";
                }

                // new installation
                return "This is the path where historical archives will be created. By default, the path corresponds to the drive with the most free space, and historical archives will be created automatically using the settings below.";
            }
        }

        public static string HelpStringForFutureArchivePath
        {
            get
            {
                return "This is the path where future archives will be created automatically when data is received. This path can be changed after installation using the PI SMT Archives Plug-In. Future archives have an initial size of 1 MB and grow dynamically. Each archive covers a time range of 1 calendar month.";
            }
        }

        public static string HelpStringForQueuePath
        {
            get
            {
                return "This is the location where event queue files will be created. The default queue location corresponds to the drive with the second-most free space and at least 5 GB free.";
            }
        }

        public static string HelpStringForInstallationPath
        {
            get
            {
                return "This is the path where the PI Data Archive is installed.";
            }
        }

        public static string HelpStringForOfflineBackupDirectory
        {
            get
            {
                return "The offline backup taken by setup is not a replacement for your regularly scheduled backup. Please backup the PI Data Archive before upgrading.";
            }
        }

        public static string HelpStringForLicenseFilePath {
            get
            {
                // The same install check drives the choice between the stored upgrade text and the
                // fixed new-install text.
                if (InstallationState.IsDataArchiveInstalled())
                {
                    return m_LicenseUpgradeHelpString;
                }

                return "Please browse to a path that has a valid pilicense.dat file. For collectives, the license file is node locked to the primary. If this node is intended to be a secondary, browse to a temporary license.";
            }

            set
            {
                // The stored value affects only installed systems; new installs always get the
                // fixed text above.
                m_LicenseUpgradeHelpString = value;
            }
        }   
    }
}
