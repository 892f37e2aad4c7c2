using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SetupDialogs.DataArchive
{
    /// <summary>
    /// Thin wrappers over piins32 exports for archive sizing and archive paths.
    /// </summary>
    public static class Archives
    {
        /// <summary>
        /// Returns the supported maximum number of points in a primary archive, based on the total available physical memory and the size of the archive.
        /// </summary>
        [DllImport("piins32",
            EntryPoint = "GetMaximumPointCount",
            CallingConvention = CallingConvention.Cdecl)]
        static extern int GetMaximumPointCount(int ArchiveSizeInMb);

        [DllImport("piins32",
            EntryPoint = "GetAutoArchiveName",
            CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAutoArchiveName(string root, StringBuilder name, int sizeOfName);

        /// <summary>
        /// The native result is returned as is, with no range check.
        /// </summary>
        public static int GetMaximumPointCountForArchive(int ArchiveSizeInMb)
        {
            return GetMaximumPointCount(ArchiveSizeInMb);
        }

        /// <summary>
        /// Always the dat folder under the installation path, e.g. D:\PI gives
        /// D:\PI\dat\piarstat.dat.
        /// </summary>
        public static string GetPathToArchiveRegistryFile()
        {
            //
            // Do not call pilib's GetPiDatPath because that will return the path from the customersetup key
            // if it exists
            //
            return Path.Combine(Directories.GetDatDirectory(), @"piarstat.dat");
        }

        /// <summary>
        /// Both the Historic and Future archive directories are terms that are applicable only to 
        /// installations of PI Server version 3.4.395.0 or later.
        /// </summary>
        /// <returns></returns>
        public static bool AreBothFutureAndHistoricalArchiveDirectoriesDefined()
        {
            // check if the PI Data Archive is installed
            if (!InstallationState.IsDataArchiveInstalled())
            {
                // With no Data Archive installed there is no directory of either kind to report.
                return false;
            }

            // check if PI Server is 3.4.395.0 or later
            var installedPIServerVersion = Versioning.GetPIServerVersion();
            var requiredPIServerVersion = new Version("3.4.395.0");
            if (installedPIServerVersion < requiredPIServerVersion)
            {
                return false;
            }

            return true;
        }

    }
}
