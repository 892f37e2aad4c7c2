/*
 * Declares kernel32 entry points for loading a native DLL, resolving an export by name, releasing
 * the DLL, and replacing a standard device handle.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SetupDialogs
{
    public static class NativeDllHelper
    {
        //
        // The following members are from the Win32 API
        //

        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Returns IntPtr.Zero when the export is not found. hModule must come from LoadLibrary and
        /// not yet be freed.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        //Kernel functions
        [DllImport("Kernel32.dll")]
        public static extern int SetStdHandle(int device, IntPtr handle);
    }
}
