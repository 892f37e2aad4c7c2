using System;
using Microsoft.Win32;
using System.IO;

namespace SetupDialogs
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Gets HKLM\SOFTWARE\PISystem -> PIHOME with a trailing back slash
        /// Returns null if anything goes wrong (including it's pointless in 32 bit OS)
        /// </summary>
        public static string GetPIHOME64WithBackSlash()
        {
            string piHome64 = GetPIHOME64NoBackSlash();
            if (piHome64 == null)
                return null;
            // Path.DirectorySeparatorChar is a backslash on Windows, so this restores exactly one
            // trailing separator.
            return piHome64 + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Gets HKLM\SOFTWARE\PISystem -> PIHOME without back slash
        /// Returns null if anything goes wrong (including it's pointless in 32 bit OS)
        /// </summary>
        public static string GetPIHOME64NoBackSlash()
        {
            try
            {
                if (Wow.Is64BitOperatingSystem == false)
                    return null;
                // A missing key or value gives null here, so the TrimEnd below throws and the
                // catch turns that into a null result.
                string piHome64 = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem", "PIHOME", null);
                // Only backslashes are trimmed, so "C:\PIPC\\" and "C:\PIPC" both become
                // "C:\PIPC".
                piHome64 = piHome64.TrimEnd(new char[1] { '\\' } );
                return piHome64;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Detects whether the PI SDK 1.0 registry key already exists
        /// (looked up under Wow6432Node on 64-bit OSs).
        /// It returns false if something goes wrong...including failing to detect
        /// </summary>
        public static bool DoesPISDK10KeyAlreadyExist()
        {
            try
            {
                string pisdk10RegistryKey = @"SOFTWARE\PISystem\PI-SDK\1.0";
                // On a 64-bit OS the 32-bit SDK key sits under the Wow6432Node redirection path.
                if (Wow.Is64BitOperatingSystem == true)
                    pisdk10RegistryKey = @"SOFTWARE\Wow6432Node\PISystem\PI-SDK\1.0";
                if (Registry.LocalMachine.OpenSubKey(pisdk10RegistryKey) == null)
                    return false;
                return true;
            }
            catch (Exception)
            {
                // Any failure, such as denied registry access, reads as "not registered".
                return false;
            }
        }

    }  // public static class RegistryHelper

}  // namespace SetupDialogs
