// Helpers of the wizard host that the pages call (paths, services, processes, files in use):
// only the members called.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;

namespace SetupDialogs
{
    /// <summary>
    /// Builds, checks and compares file-system paths for the wizard pages. Comparisons are
    /// case-insensitive, and long-name expansion runs first so differently written paths to the
    /// same place compare equal.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>The folder of the wizard (and of SetupWizardXml.xml).</summary>
        public static string GetWizardPath()
        {
            // BaseDirectory is the folder the running wizard loaded from.
            // SetupWizardXml.GetFileName joins it with the xml file name, so the configuration
            // must sit beside the wizard.
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetProgramDataPath()
        {
            // CommonApplicationData is the machine-wide application data folder, the same for
            // every user, unlike the per-user folders.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        /// <summary>The folder the setup logs go to.</summary>
        public static string GetOSIsoftSetupLogFilePath()
        {
            // GetTempPath follows the current user's temp settings, so two users running setup
            // write logs to different folders.
            return Path.Combine(Path.GetTempPath(), "OSIsoftSetupLogs");
        }

        public static string GetBufferingManagerPath()
        {
            // Path.Combine adds separators only where they are missing. A PIHOME such as "D:\PI\"
            // gives "D:\PI\bin\BufferingManager.exe" whether or not it ends in a backslash.
            return Path.Combine(SetupIniHelper.GetPIHOMEWithBackSlash(), "bin", "BufferingManager.exe");
        }

        public static bool IsValidPath(string path)
        {
            // The null or blank check runs first so IndexOfAny never sees null. "PI\bin" fails
            // because it is not rooted, and "C:\PI" passes.
            return !string.IsNullOrWhiteSpace(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0 && Path.IsPathRooted(path);
        }

        /// <summary>A rooted path on a drive that can be installed to.</summary>
        public static bool IsValidPathForInstallation(string path)
        {
            // A UNC path such as "\\server\share\PI" is rooted, but its root "\\server\share"
            // matches no drive root, so it is rejected for installation.
            return IsValidPath(path) && DoesPathContainValidDrive(path);
        }

        public static bool DoesPathContainValidDrive(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            // For "c:\pi\x" the root is "c:\", which matches the drive root "C:\" because the
            // comparison ignores case. A bare "C:" has root "C:", which matches no drive root and
            // is rejected.
            string root = GetRootDirectoryPath(path);
            return GetValidInstallationDrives().Any(d => string.Equals(d, root, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The fixed drives that are ready.</summary>
        public static List<string> GetValidInstallationDrives()
        {
            // Drives are listed anew on every call. Removable, network and optical drives are left
            // out, as are fixed drives that are not ready.
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady).Select(d => d.RootDirectory.FullName).ToList();
        }

        public static string GetRootDirectoryPath(string path)
        {
            return Path.GetPathRoot(path);
        }

        /// <summary>
        /// The method returns true whenever it returns at all. Problems surface as exceptions from
        /// DriveInfo instead, for example on a UNC directory or a drive that is not ready.
        /// </summary>
        public static bool GetDiskFreeSpaceEx(string directory, out ulong freeBytesAvailable, out ulong totalNumberOfBytes, out ulong totalNumberOfFreeBytes)
        {
            var drive = new DriveInfo(directory);
            freeBytesAvailable = (ulong)drive.AvailableFreeSpace;
            totalNumberOfBytes = (ulong)drive.TotalSize;
            totalNumberOfFreeBytes = (ulong)drive.TotalFreeSpace;
            return true;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetLongPathNameW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint NativeGetLongPathName(string shortPath, StringBuilder longPath, uint bufferLength);

        /// <summary>The full form of the path, 8.3 short names expanded where the file exists (without a trailing separator).</summary>
        public static string GetLongPathName(string path)
        {
            // Relative paths are resolved against the current directory first, so the native call
            // always receives an absolute path.
            string fullPath = Path.GetFullPath(path);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // 32767 characters is the longest path Windows accepts, so a buffer of that
                // capacity can hold any result.
                var longPath = new StringBuilder(32767);
                uint length = NativeGetLongPathName(fullPath, longPath, (uint)longPath.Capacity);
                // A zero result (such as when the path does not exist) or a result of at least the
                // capacity (a buffer too small) leaves the full path unexpanded rather than
                // failing.
                if (length > 0 && length < longPath.Capacity)
                {
                    fullPath = longPath.ToString();
                }
            }
            // Trimming makes "C:\PI\" and "C:\PI" compare equal. A drive root such as "C:\"
            // becomes "C:".
            return fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static bool ArePathsIdentical(string path1, string path2)
        {
            // After expansion, "C:\PROGRA~1\PI" equals "c:\program files\pi\" as long as the short
            // name exists on disk. Otherwise the two strings are compared as written.
            return string.Equals(GetLongPathName(path1), GetLongPathName(path2), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the two directories are the same or one lies inside the other.</summary>
        public static bool DoDirectoryPathsConflict(string path1, string path2)
        {
            // The separator is re-added after trimming so that prefix tests respect folder
            // boundaries. "c:\pi\" is a prefix of "c:\pi\bin\" (a conflict) but not of "c:\pi2\"
            // (no conflict).
            string a = GetPathWithBackslash(GetLongPathName(path1));
            string b = GetPathWithBackslash(GetLongPathName(path2));
            return a.StartsWith(b, StringComparison.OrdinalIgnoreCase) || b.StartsWith(a, StringComparison.OrdinalIgnoreCase);
        }

        public static string GetPathWithBackslash(string path)
        {
            // Only DirectorySeparatorChar counts here, so a path ending in '/' still gets a
            // backslash appended.
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        public static void SplitFullPath(string fullPath, out string directory, out string name)
        {
            // For "C:\PI\bin\", trimming gives "C:\PI\bin", so directory is "C:\PI" and name is
            // "bin". For "setup.msi", index is -1, so directory is empty and name is the whole
            // string.
            string trimmed = fullPath.TrimEnd('\\', '/');
            int index = trimmed.LastIndexOfAny(new[] { '\\', '/' });
            directory = index >= 0 ? trimmed.Substring(0, index) : string.Empty;
            name = trimmed.Substring(index + 1);
        }

        public static List<string> ExpandEnvironmentVariablesAndConvertToPath(List<string> paths)
        {
            // ExpandEnvironmentVariables leaves any variable it does not know unchanged, so such
            // an entry keeps its percent signs.
            return paths.Select(p => Environment.ExpandEnvironmentVariables(p)).ToList();
        }

        /// <summary>Lower-cases the entries; a folder entry gets its trailing separator.</summary>
        public static List<string> EnsureNamesIncludeDirectoryCharacterSeparatorAndLowerCase(List<string> paths)
        {
            // Directory.Exists is checked before lower-casing. A file, or a folder that does not
            // exist yet, gets no trailing separator.
            return paths.Select(p => (Directory.Exists(p) ? GetPathWithBackslash(p) : p).ToLowerInvariant()).ToList();
        }
    }

    public static class Wow
    {
        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public static string ProgramFiles()
        {
            // In a 32-bit process on a 64-bit system, SpecialFolder.ProgramFiles gives the x86
            // folder. ProgramW6432 gives the 64-bit folder instead, and the folder lookup is used
            // only when that variable is absent.
            return Environment.Is64BitOperatingSystem
                ? Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)
                : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        public static string ProgramFilesx86()
        {
            // A 32-bit system has only one Program Files folder, so both methods return the same
            // path there.
            return Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles);
        }
    }

    public static class ServicesHelper
    {
        public static bool ServiceExists(string serviceName)
        {
            // Each call lists every service on the machine again, so the answer reflects the
            // moment of the call.
            return TryGetService(serviceName) != null;
        }

        public static ServiceController GetService(string serviceName)
        {
            var service = TryGetService(serviceName);
            if (service == null)
            {
                // Throws instead of returning null, so callers that require the service need no
                // null check of their own.
                throw new InvalidOperationException(string.Format("Service {0} does not exist", serviceName));
            }
            return service;
        }

        /// <summary>The service of that name, or null.</summary>
        public static ServiceController TryGetService(string serviceName)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                return null;
            }
            // Matches on ServiceName, the key name, not the display name, ignoring case. An empty
            // name returns null without listing any services.
            return ServiceController.GetServices().FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsServiceAutomatic(string serviceName)
        {
            // Any StartMode other than "Auto", and a service that does not exist (null), gives
            // false.
            return string.Equals(QueryService("StartMode", "Name", serviceName) as string, "Auto", StringComparison.OrdinalIgnoreCase);
        }

        public static int GetPIDForService(ServiceController service)
        {
            // If no match is found, the null becomes 0. A stopped service also reports a ProcessId
            // of 0 through WMI.
            return Convert.ToInt32(QueryService("ProcessId", "Name", service.ServiceName) ?? 0);
        }

        public static string GetServiceNameByPID(int pid)
        {
            // When several services share one process, only the first one WMI returns is reported.
            // If no service has that process id, the result is null.
            return QueryService("Name", "ProcessId", pid.ToString()) as string;
        }

        public static void LogServiceList(List<ServiceController> services, string listName)
        {
            Logger.LogMessage("{0}: {1}", listName, string.Join(", ", services.Select(s => s.ServiceName)));
        }

        private static object QueryService(string property, string keyProperty, string key)
        {
            // The query returns the requested property of the first matching Win32_Service
            // instance, and null when nothing matches. Disposing the searcher releases the WMI
            // resources.
            using (var searcher = new ManagementObjectSearcher(string.Format("SELECT {0} FROM Win32_Service WHERE {1} = '{2}'", property, keyProperty, key)))
            {
                foreach (ManagementObject service in searcher.Get())
                {
                    return service[property];
                }
            }
            return null;
        }
    }

    public static class ProcessHelper
    {
        public static bool IsProcessRunning(int pid)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, and that
                // case counts as not running.
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }

    /// <summary>Finds the processes that have one of the files loaded.</summary>
    public static class ManagedInUseHelper
    {
        /// <summary>
        /// Each process is scanned module by module. The first module matching any check records
        /// that process with that file, and the process is then left. Keying by process id stores
        /// each process only once, and an empty checklist yields an empty dictionary.
        /// </summary>
        public static void GetListOfProcessesHoldingFilesInUse(List<string> checklist, out IDictionary<int, FileInUseInfo> processes)
        {
            var checks = checklist.Select(c => new ManagedDllToCheck(c)).ToList();
            processes = new Dictionary<int, FileInUseInfo>();
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    foreach (ProcessModule module in process.Modules)
                    {
                        if (checks.Any(c => c.Compare(module.FileName)))
                        {
                            processes[process.Id] = new FileInUseInfo(process, module.FileName);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // A process this user cannot open holds nothing we can see.
                }
            }
        }
    }

    /// <summary>The choices of the dialogs that the wizard keeps for the install.</summary>
    public static class PersistedDialogData
    {
        /// <summary>
        /// Being static, the choice is shared by every page for the life of the process. It starts
        /// at the enum's default value.
        /// </summary>
        public static FileInUseActionEnum FileInUseAction { get; set; }
    }

    /// <summary>A WPF window as the owner of a Windows Forms dialog.</summary>
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(Window window)
        {
            // A null window gives IntPtr.Zero, meaning no owner. WindowInteropHelper also reports
            // zero for a window whose native handle does not exist yet.
            Handle = window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; private set; }
    }

    /// <summary>Shows the wait cursor while it lives.</summary>
    public class CursorHelper : IDisposable
    {
        private readonly Cursor m_Previous;

        public CursorHelper(WizardViewModel wizard)
        {
            // The previous override, possibly null for none, is captured before the switch so
            // Dispose can put it back. Nested helpers restore correctly when disposed in reverse
            // order, as with nested using blocks.
            m_Previous = Mouse.OverrideCursor;
            wizard.RunOnUIThread(() => Mouse.OverrideCursor = Cursors.Wait);
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = m_Previous;
        }
    }

    /// <summary>Reads the PI registry keys in a given registry view.</summary>
    public class PIregistry
    {
        private readonly RegistryHive m_Hive;

        /// <summary>
        /// The hive is fixed per instance while the view is chosen per call, so one instance can
        /// read both the 32-bit and 64-bit views.
        /// </summary>
        public PIregistry(RegistryHive hive)
        {
            m_Hive = hive;
        }

        public object GetStringValue(RegistryView view, string keyPath, string valueName, object defaultValue)
        {
            // The base key and subkey are opened read-only and disposed on every call. A missing
            // key or missing value yields defaultValue, and a non-string value comes back in its
            // own type despite the method's name.
            using (var baseKey = RegistryKey.OpenBaseKey(m_Hive, view))
            using (var key = baseKey.OpenSubKey(keyPath))
            {
                return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
            }
        }
    }
}
