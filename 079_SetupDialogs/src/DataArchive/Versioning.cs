using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace SetupDialogs.DataArchive
{
    public static class Versioning
    {
        [DllImport("piins32", CallingConvention = CallingConvention.Cdecl)]
        static extern void GetSetupKitVersion(StringBuilder versionString, int sizeOfVersionString);

        public static Version GetSetupKitVersion()
        {
            // The same size is passed to the native call so it knows how many characters the
            // buffer can hold.
            int bufSize = 512;
            StringBuilder messagebuffer = new StringBuilder(bufSize);

            GetSetupKitVersion(messagebuffer, bufSize);
            // Text in the buffer that is not a valid version string makes the Version constructor
            // throw here, before the minimum check runs.
            Version setupKitVersion = new Version(messagebuffer.ToString());

            // Older versions (such as 3.4.370.6) of piins32.dll do not throw an exception, 
            // or even populate their input version string when they are not currently initialized.
            // In such a case, SetupKitVersion will be either 0 or 3.4.370.0 (since 3.4.370.0 is 
            // probably the earliest copy of those files in existence).
            Version minimalVersionSupported = new Version("3.4.395.0");
            if (setupKitVersion < minimalVersionSupported)
                throw new InvalidOperationException(string.Format("The setup kit version {0} is less than the minimum allowed setup kit version {1}", setupKitVersion.ToString(), minimalVersionSupported.ToString()));

            return setupKitVersion;
        }

        public static Version GetPIServerVersion()
        {
            // This fallback is returned on every failure path below, so callers can test for
            // 0.0.0.0.
            Version serverVersion = new Version("0.0.0.0");
            
            //SERVER_EXECUTABLE_PATH_REGKEY
            string serverExecutableKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI";
            // On a 64-bit OS the path is switched to the Wow6432Node key, where 32-bit entries are
            // stored.
            if (Wow.Is64BitOperatingSystem)
                serverExecutableKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\PISystem\PI";

            try
            {
                // A value stored under a non-string registry type fails this cast, and the catch
                // below handles it.
                string buildNumberString = (string)Registry.GetValue(serverExecutableKey, "BuildNumber", null);
                string serverVersionString = (string)Registry.GetValue(serverExecutableKey, "CurrentVersion", null);

                if (buildNumberString == null || serverVersionString == null)
                {
                    Logger.LogMessage("Error: could not determine BuildNumber and/or CurrentVersion from registry location {0}", serverExecutableKey);
                    return serverVersion;
                }

                // The two strings are joined with a dot: CurrentVersion "3.4" and BuildNumber
                // "380" give 3.4.380. Text that does not parse throws into the catch.
                return new Version(serverVersionString + "." + buildNumberString);
            }
            catch(Exception ex)
            {
                Logger.LogException(ex, "Error: could not determine BuildNumber and/or CurrentVersion from registry location {0}", serverExecutableKey);    
                return serverVersion;
            }
        }
    }
}
