/*
 * Declares the native version check that asks the interop library whether it accepts a given
 * major, minor and build number.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal partial class PIInterop
    {
        /// <summary>
        /// The bool result uses the default four-byte BOOL marshalling, so any non-zero native
        /// return reads as true.
        /// </summary>
        [DllImport(PIInterop.DLLPath, EntryPoint = "PIInterop_VersionCheck", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool VerifyPIInteropCompatibility(
            int majorVersion,
            int minorVersion,
            int buildVersion);
    }
}
