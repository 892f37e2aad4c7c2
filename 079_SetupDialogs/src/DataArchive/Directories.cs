using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace SetupDialogs.DataArchive
{
    /// <summary>
    /// Locates PI Server directories from the registry, tuning parameters and piins32.
    /// </summary>
    public static class Directories
    {
        [DllImport("piins32",
            EntryPoint = "GetPrimaryArchiveDirectory", SetLastError = true,
            CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetPrimaryArchiveDirectory(string storefile, StringBuilder path, int sizeOfPath, StringBuilder errorMessage, int sizeOfErrorMessage);

        public struct PrimaryArchiveDirectoryInfo
        {
            public string path;
            public int pi3Status;
            public string errorMessage;
        }

        public struct HistoricalArchiveDirectoryInfo
        {
            public PrimaryArchiveDirectoryInfo primaryArchiveDirectoryInfo;
            public string autoArchiveDirectory;
        }

        public static string GetPIServerDirectoryWithBackSlash()
        {
            // A missing installation path gives just "\" here, not null.
            var noBackSlash = GetPIServerDirectoryNoBackSlash();
            return noBackSlash + Path.DirectorySeparatorChar;
        }


        public static string GetPIServerDirectoryNoBackSlash()
        {
            try
            {
                var registryBaseDir = "HKEY_LOCAL_MACHINE\\SOFTWARE\\PISystem\\PI";
                // On 64-bit Windows the value is read under Wow6432Node, the 32-bit registry view.
                if (Wow.Is64BitOperatingSystem)
                    registryBaseDir = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\PISystem\PI";

                // Get the path from the registry and make sure there is no trailing backslash
                var serverDirectory = ((string)Registry.GetValue(registryBaseDir, "InstallationPath", null))?.TrimEnd('\\');
                // Null only when the key or value is missing.
                if (serverDirectory == null)
                {
                    // To support 2.x installations of PIDAS
                    const string regBaseDir = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\PISystem\PI\3.2";
                    // When this value is missing as well, the method ends in the catch below and
                    // returns null.
                    serverDirectory = ((string)Registry.GetValue(regBaseDir, "InstallationPath", null)).TrimEnd('\\');
                }

                return serverDirectory;
            }
            catch (Exception)
            {
                // Any registry failure is reported as null, the same as "not installed";
                // IsDataArchiveInstalled relies on that.
                return null;
            }
        }

        public static string GetAdmDirectory()
        {
            return Path.Combine(GetPIServerDirectoryWithBackSlash(), "adm");
        }

        public static string GetDatDirectory()
        {
            return Path.Combine(GetPIServerDirectoryWithBackSlash(), "dat");
        }

        /// <summary>
        /// Backward compatible-method that returns the path to where historical archives are created if 
        /// automatic creation of archives is enabled
        /// </summary>
        /// <returns></returns>
        public static string GetHistoricalAutoArchiveDirectoryForExistingInstallation()
        {
            // An unset or blank value means automatic archive creation is off, and an empty string
            // is returned.
            string aafRootPath = TuningParameters.GetTuningParameter("Archive_AutoArchiveFileRoot");
            if (string.IsNullOrWhiteSpace(aafRootPath))
            {
                return string.Empty;
            }

            string dir, name;
            // Keeps only the folder part and adds a trailing backslash, e.g. D:\PI\arc\auto gives
            // D:\PI\arc\.
            PathHelper.SplitFullPath(aafRootPath, out dir, out name);
            dir = PathHelper.GetPathWithBackslash(dir);

            return dir;
        }

        /// <summary>
        /// Returns the locally-installed path of the event queue if defined in the registry. 
        /// Otherwise, it returns the dat directory
        /// </summary>
        /// <returns></returns>
        public static string GetEventQueueDirectoryForExistingInstallation()
        {
            string queuePath = TuningParameters.GetTuningParameter("Snapshot_EventQueuePath");
            // A null, empty or nonexistent path falls back to the dat directory, because
            // Directory.Exists returns false for all of those.
            if (!Directory.Exists(queuePath))
            {
                return GetDatDirectory();
            }

            return queuePath;
        }

        public static PrimaryArchiveDirectoryInfo GetPrimaryArchiveDirectory()
        {
            const int MAX_PATH = 256;

            var sbPath = new StringBuilder(MAX_PATH);
            const int MAX_ERROR_MESSAGE_PATH = 256;
            var sbErrorMessage = new StringBuilder(MAX_ERROR_MESSAGE_PATH);

            var pi3Status = GetPrimaryArchiveDirectory(Archives.GetPathToArchiveRegistryFile(), sbPath, MAX_PATH, sbErrorMessage, MAX_ERROR_MESSAGE_PATH);

            PrimaryArchiveDirectoryInfo output;
            output.pi3Status = pi3Status;
            // Exactly one of path and errorMessage is non-empty, chosen by the status.
            output.path = (pi3Status == 0 ? sbPath.ToString() : "");
            output.errorMessage = (pi3Status == 0? "" : sbErrorMessage.ToString());
            return output;
        }

        public static HistoricalArchiveDirectoryInfo GetHistoricalArchiveDirectoryInfo()
        {
            var output = new HistoricalArchiveDirectoryInfo();

            // aaf path
            output.autoArchiveDirectory = GetHistoricalAutoArchiveDirectoryForExistingInstallation();

            output.primaryArchiveDirectoryInfo = GetPrimaryArchiveDirectory();
            // A failure throws here, unlike GetPrimaryArchiveDirectory, which only reports it in
            // the status.
            if (output.primaryArchiveDirectoryInfo.pi3Status != 0)
            {
                throw new InvalidOperationException($"Failed to get primary archive directory from {Archives.GetPathToArchiveRegistryFile()}. Error {output.primaryArchiveDirectoryInfo.errorMessage}");
            }

            return output;
        }

        /// <summary>
        /// If this function returns null, then the directory at the passed-in path should be deemed usable for PI installation
        /// </summary>
        /// <param name="path">Path to a directory. Should be a fully-qualified (e.g. G:\pihome)</param>
        /// <returns></returns>
        public static string ValidateDirectoryEmptyOrNonExistent(string path)
        {
            try
            {
                // Only files are checked, so a directory holding only subfolders counts as empty.
                if (Directory.EnumerateFiles(path).Any())
                {
                    return $"The directory {path} contains files that may interfere with this installation. This directory must be empty before this installation can continue.";
                }
            }
            catch (DirectoryNotFoundException)
            {
                // Directory not existing is good because we will create it later if it needs to be
                return null;
            }
            catch (IOException ioexception)
            {
                // Other IO failures return a message, marking the path unusable. Exceptions of
                // other types propagate to the caller.
                return $"System.IO.IOException. Error: {ioexception.Message} Path: {path}";
            }

            return null;
        }

        /// <summary>
        /// Gets the full path to the historical archive directory based on the PI installation path
        /// </summary>
        /// <param name="installationPath">PI installation path</param>
        /// <returns></returns>
        public static string GetHistoricalArchivePathFromInstallationPath(string installationPath)
        {
            return Path.Combine(installationPath, @"arc");
        }

        /// <summary>
        /// Gets the full path to the future archive directory based on the PI installation path
        /// </summary>
        /// <param name="installationPath">PI installation path</param>
        /// <returns></returns>
        public static string GetFutureArchivePathFromInstallationPath(string installationPath)
        {
            // Future archives sit inside the historical archive folder, e.g. D:\PI gives
            // D:\PI\arc\future.
            return Path.Combine(installationPath, @"arc\future");
        }

        /// <summary>
        /// Gets the full path to the queue directory based on the PI installation path
        /// </summary>
        /// <param name="installationPath">PI installation path</param>
        /// <returns></returns>
        public static string GetQueuePathFromInstallationPath(string installationPath)
        {
            return Path.Combine(installationPath, @"queue");
        }
    }
}
