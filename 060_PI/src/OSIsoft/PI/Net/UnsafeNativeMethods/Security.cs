/*
 * Declares native calls that report client identity and build access-control lists from byte
 * buffers. GetClientInformation returns its four parts as raw handles. Both ACL builders take each
 * byte array together with its length and return one handle.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class Security
    {
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "Security_GetClientInformation", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GetClientInformation(out PIHandle domain, out PIHandle user, out PIHandle ipAddress, out PIHandle machine);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "Security_CreateLegacyACL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle CreateLegacyACL(byte[] table, int tableLength, byte[] owner, int onwerLength,
            byte[] group, int groupLength, byte[] access, int accessLength);

        /// <summary>
        /// The managed name CreatACL binds to the native symbol Security_CreateACL through
        /// EntryPoint. Callers use the managed spelling while the exported name stays unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "Security_CreateACL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern PIHandle CreatACL(byte[] table, int tableLength, byte[] acl, int aclLength);

    }
}
