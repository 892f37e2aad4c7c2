/*
 * Treats any NT-family Windows with a major version of 6 or higher as Vista or later, and anything
 * else as older.
 */
using System;
using System.ServiceProcess;
using System.Management;

namespace SetupDialogs
{
    public static class OSHelper
    {
        public static bool IsWinVistaOrHigher()
        {
            OperatingSystem OS = System.Environment.OSVersion;

            if (OS.Platform != PlatformID.Win32NT)
            {
                return false;
            }

            // Vista major=6 minor=0
            if (OS.Version.Major < 6)
            {
                return false;
            }

            return true;

        }
    }
}
