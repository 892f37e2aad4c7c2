/*
 * Declares PIInterop entry points that build a native credential object through a handle:
 * Construct returns it, Destruct takes it back, and the other calls add trust or SSPI entries or
 * set a legacy or SSPI login. Every call except Construct returns void, so none of them reports
 * success or failure to the caller.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{

    [SuppressUnmanagedCodeSecurityAttribute()]
    internal class Credential
    {
        [DllImport("PIInterop", EntryPoint = "Credential_Construct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern nint Construct();

        [DllImport("PIInterop", EntryPoint = "Credential_Destruct", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destruct([In] nint nativeSpec);

        [DllImport("PIInterop", EntryPoint = "Credential_AddTrust", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddTrust([In] nint nativeSpec);

        [DllImport("PIInterop", EntryPoint = "Credential_AddSSPI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddSSPI([In] nint nativeSpec, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] serverName, [In] int serverNameLength);

        /// <summary>
        /// userName is counted by parameter 2 and password by parameter 4. The password bytes stay
        /// in the caller's managed array after the call, and nothing here clears them.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Credential_SetLegacyExplicitLogin", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetLegacyExplicitLogin([In] nint nativeSpec, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] userName, [In] int userNameLength,
                                                          [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] password, [In] int passwordLength);

        /// <summary>
        /// Four byte arrays, each followed by its length at parameters 2, 4, 6 and 8. Reordering
        /// any pair means updating its SizeParamIndex.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "Credential_SetSSPILogin", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetSSPILogin([In] nint nativeSpec, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] serverName, [In] int serverNameLength,
                                                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] user, [In] int userLength,
                                                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)] byte[] domain, [In] int domainLength,
                                                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 8)] byte[] password, [In] int passwordLength);
    }
}
