/*
 * Decides whether a path in device-name form refers to the file this object was built for. The
 * constructor keeps three forms of that file: its name, its long path, and the long path with the
 * drive replaced by its device name. Compare matches against these forms; for 8.3 short names it
 * maps the device prefix back to a drive and expands the name first. The static drive-to-device
 * map is built once from the installation drives through QueryDosDevice and shared by every
 * instance, so drives that appear later are not in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace SetupDialogs
{
    class ManagedDllToCheck
    {
        /// <summary>
        /// Lower-cased long path whose drive is replaced by its device name; null when the input
        /// was not a valid path.
        /// </summary>
        private string m_DeviceNamePathToCheck;
        /// <summary>
        /// Long form of the path, used to match expanded short names; null means only the name is
        /// compared.
        /// </summary>
        private string m_SecondPathToCheck;
        /// <summary>
        /// The file name for a valid path, or the whole input otherwise. Every match must contain
        /// it.
        /// </summary>
        private string m_InitialPathToCheck;
        /// <summary>
        /// Keys are lower-case drive letters with a colon, such as "c:". Values are lower-case
        /// device names ending in the directory separator. The map is built lazily on first lookup.
        /// </summary>
        private static Dictionary<string, string> m_Drive2DeviceNameMap;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint QueryDosDevice(string lpDeviceName,
                IntPtr lpTargetPath, int ucchMax);

        public ManagedDllToCheck(string filetocheck)
        {
            // Here we allow for directory searches with no drive letter (so we work in non-standard configurations)
            if (PathHelper.IsValidPath(filetocheck))
            {
                // Only the name is the first filter; the full forms are tested later in Compare.
                m_InitialPathToCheck = Path.GetFileName(filetocheck);
                m_SecondPathToCheck = PathHelper.GetLongPathName(filetocheck);
                m_DeviceNamePathToCheck = ConvertToDevicePath(m_SecondPathToCheck);
            }
            else
            {
                m_InitialPathToCheck = filetocheck;
                m_SecondPathToCheck = null;
                m_DeviceNamePathToCheck = null;
            }
        }

        public bool Compare(string DeviceNamePath)
        {
            // All matching is a case-insensitive substring search, so any path that contains the
            // name passes this first test.
            if (DeviceNamePath.IndexOf(m_InitialPathToCheck, StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                // The input was not a valid path, so a name match alone is enough.
                if (m_SecondPathToCheck == null)
                    return true;

                // this is the easy case, just a conversion between device and drive path.
                if (DeviceNamePath.IndexOf(m_DeviceNamePathToCheck, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    return true;

                // In this case, we need to convert to a drive path first
                // This can happen if the OS renamed a file to 8.3 space. We can use GetLongPathName to get the long name
                // regardless of whether or not the file on disk is long or short.
                if (DeviceNamePath.Contains("~"))
                {
                    string findDrive;
                    string findDeviceName;
                    // Takes the first map entry whose device name appears in the path. With no
                    // match, the device name is null and the paths count as different.
                    GetDriveForDeviceNamePath(DeviceNamePath, out findDrive, out findDeviceName);
                    if (findDeviceName == null)
                        return false;

                    // Replaces the device prefix with the drive root; for example, a prefix mapped
                    // to "c:" gives "c:\" plus the rest of the path. This is right only when the
                    // device name starts the path, because Substring removes that many leading
                    // characters.
                    string path = Path.Combine(findDrive, DeviceNamePath.Substring(findDeviceName.Length));
                    string longpath = PathHelper.GetLongPathName(path).ToLowerInvariant();

                    if (!String.IsNullOrWhiteSpace(longpath) && !longpath.Contains("~"))
                    {
                        if (longpath.IndexOf(m_SecondPathToCheck, StringComparison.InvariantCultureIgnoreCase) >= 0)
                            return true;
                    }
                    else
                    {
                        // A short name that cannot be expanded throws instead of counting as a
                        // non-match, so callers of Compare must handle the exception.
                        throw new Exception(String.Format("Error. Could not resolve long path name for devicepathname {0}. Notes: path: {1}, drive: {2}, and devicename: {3}", DeviceNamePath, path, findDrive, findDeviceName));
                    }
                }
            }
            return false;
        }

        // Utility functions
        private static String ConvertToDevicePath(String sPath)
        {
            // A drive missing from the map leaves the path unchanged apart from lower-casing.
            // Otherwise the first three characters, such as "c:\", are replaced by the device
            // name, which already ends in a separator.
            String sDeviceName = GetDeviceNameForPath(sPath);
            if (sDeviceName == null)
            {
                return sPath.ToLowerInvariant(); ;
            }
            else
            {
                return (Path.Combine(sDeviceName, sPath.Substring(3)).Trim().ToLowerInvariant());
            }
        }

        private static String GetDrivePath(String sPath)
        {
            if (!PathHelper.DoesPathContainValidDrive(sPath))
            {
                return (null);  
            }
            else
                return (sPath.Substring(0, 2));
        }

        private static String GetDeviceNameForPath(String sPath)
        {
            if (m_Drive2DeviceNameMap == null)
                InitializeDriveName2DeviceNameMap();

            // Substring(0, 2) requires a path of at least two characters that begins with the
            // drive letter and colon.
            String sDrive = sPath.Substring(0, 2).ToLowerInvariant();
            if (m_Drive2DeviceNameMap.ContainsKey(sDrive))
                return (m_Drive2DeviceNameMap[sDrive]);
            else
                return null;
        }

        private static void GetDriveForDeviceNamePath(String sPath, out String sDrive, out String sDeviceName)
        {
            if (m_Drive2DeviceNameMap == null)
                InitializeDriveName2DeviceNameMap();

            // Dictionary order decides which drive wins if more than one device name appears in
            // the path.
            foreach (KeyValuePair<string, string> kvp in m_Drive2DeviceNameMap)
            {
                if (sPath.IndexOf(kvp.Value, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    sDrive = kvp.Key + Path.DirectorySeparatorChar;
                    sDeviceName = kvp.Value;
                    return;
                }
            }

            sDrive = null;
            sDeviceName = null;
            return;
        }

        /// <summary>
        /// Maps only the drives from GetValidInstallationDrives. Add throws if two of them give the
        /// same lower-cased two-character key.
        /// </summary>
        private static void InitializeDriveName2DeviceNameMap()
        {
            m_Drive2DeviceNameMap = new Dictionary<string, string>();
            Dictionary<String, String> map = m_Drive2DeviceNameMap;

            var drives = PathHelper.GetValidInstallationDrives();

            foreach (var drive in drives)
            {
                var driveToRegister = drive.Substring(0, 2).ToLowerInvariant();
                var deviceName = GetDeviceNameFromDrive(driveToRegister).ToLowerInvariant();
                Logger.LogMessage(String.Format("Drive {0} maps to device {1}", driveToRegister, deviceName));
                // The trailing separator stops a device name from matching the start of a longer
                // one in the substring searches; for example, "volume1\" does not match inside
                // "volume10\".
                map.Add(driveToRegister, deviceName + Path.DirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Asks QueryDosDevice for the device behind a drive such as "c:". While the call reports
        /// ERROR_INSUFFICIENT_BUFFER, the buffer grows fivefold: 100, then 500, then 2500 bytes.
        /// </summary>
        private static String GetDeviceNameFromDrive(String sDrive)
        {
            uint result = 0;
            IntPtr pDevice = (IntPtr)0;
            int bufsize = 100; // initial guess
            int error = 0;

            while (result == 0)
            {
                pDevice = Marshal.AllocHGlobal(bufsize);
                if (pDevice == (IntPtr)0)
                {
                    String sMessage = "Out of memory when allocating space for QueryDosDevice command!";
                    Logger.LogMessage(sMessage);
                    throw new OutOfMemoryException(sMessage);
                }
                try
                {
                    result = QueryDosDevice(sDrive, pDevice, bufsize);
                    if (result != 0) // sucess!
                        return (Marshal.PtrToStringAnsi(pDevice, bufsize).Split((char)0)[0]);
                    else
                    {
                        if (Marshal.GetLastWin32Error() == ERROR_INSUFFICIENT_BUFFER)
                        {
                            bufsize = bufsize * 5; // this is a total sham but realistically we should never hit it!
                            continue;
                        }
                        else
                        {
                            error = Marshal.GetLastWin32Error();
                            // If ThrowExceptionForHR returns without throwing, error is non-zero
                            // and the finally block throws instead.
                            Marshal.ThrowExceptionForHR(error); // If this works, it throws an error, we don't get past here.
                        }
                    }
                }
                finally
                {
                    // Runs on every pass, including the retry through continue and the successful
                    // return, so each buffer is freed before the next one is allocated.
                    Marshal.FreeHGlobal(pDevice);
                    if (error != 0)
                        throw new Exception(String.Format("Fatal error {0} in GetDeviceNameForPath for path {1}", error, sDrive));
                }
            }
            return null;
        }
    }
}
