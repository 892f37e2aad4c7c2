/*
 * Declares P/Invoke bindings into the native PIInterop library for buffering. Some functions build
 * native query or request objects, and others read fields out of a native table pointer into out
 * parameters. Each Create* function returns an int and also hands back its object through an out
 * IntPtr, so one call yields both a code and a handle; the meaning of the code is not defined
 * here. Text going in is passed as a byte array plus a separate length, and text coming out
 * arrives as sbyte* pointers to native characters. ConstructBufferDataParameters returns the same
 * IntPtr shape that DestructBufferDataParameters accepts.
 */
using System.Security;
using System.Runtime.InteropServices;
using System;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// The security attribute skips the per-call stack walk for unmanaged code permission, and
    /// Cdecl with ExactSpelling ties each import to an exact export name. A byte[] reaches native
    /// code only as a pointer to its first element, so the matching length argument is the only
    /// size the native side sees. That length must not exceed the array length; for example, a
    /// 12-byte server name goes with a length of 12. Arguments are matched by position, so userName
    /// and logicalServerName, or the logical and physical names, must not be swapped. The command
    /// argument of CreateSetControlStateRequest is a raw int with no enum here.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class Buffer
    {
    	//###########################################
        //# The argument types in the PInvoke calls #
        //# must match the types in the header file #
        //# exactly, as that is how the data will   #
        //# be marshaled.  Adapters will need to be #
        //# built in instances where the correct    #
        //# PInvoke types do not match the native   #
        //# ones.                                   #
        //###########################################

        // [API-1242] 1351
        [DllImport("PIInterop", EntryPoint = "Buffer_GetVersion", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern int GetVersion(IntPtr table, out int major, out int minor, out int build, out int revision);

        // [API-1244] 1352
        [DllImport("PIInterop", EntryPoint = "Buffer_CreateGetClientsQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CreateGetClientsQuery(out IntPtr query);

        // [API-1245] 1353
        [DllImport("PIInterop", EntryPoint = "Buffer_GetRegisteredClients", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void GetRegisteredClients(IntPtr table, out IntPtr clients);

        // [API-1246] 1354
        [DllImport("PIInterop", EntryPoint = "Buffer_GetClient", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern unsafe void GetClient(IntPtr table, out sbyte* processName, out int processId, out sbyte* domainIdentity, out sbyte* targetServer, out sbyte* bufferMode);
       
        // [API-1249] 1355
        [DllImport("PIInterop", EntryPoint = "Buffer_GetInactiveClients", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void GetInactiveClients(IntPtr table, out IntPtr clients);

        // [API-1253] 1357
        [DllImport("PIInterop", EntryPoint = "Buffer_GetLastLoadTime", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int GetLastLoadTime(IntPtr pointer, out Int64 loadTimeInTicks);

        // [API-1255] 1358
        [DllImport("PIInterop", EntryPoint = "Buffer_CreateRemoveBufferedServerRequest", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CreateRemoveBufferedServerRequest(byte[] userName,
                                                                    int userNameLength,
                                                                    byte[] logicalServerName,
                                                                    int logicalServerLength,
                                                                    out IntPtr request);
        // [API-1262] 1361
        [DllImport("PIInterop", EntryPoint = "Buffer_CreateSetControlStateRequest", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CreateSetControlStateRequest(byte[] logicalServerName,
                                                              int logicalServerLength,
                                                              byte[] physicalServerName,
                                                              int physicalServerLength,
                                                              int command,
                                                              out IntPtr request);

        // [API-1234] 1349
        [DllImport("PIInterop", EntryPoint = "Buffer_GetBufferConfigQueryMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int GetBufferConfigQueryMode();

        // [API-1235] 1350
        [DllImport("PIInterop", EntryPoint = "Buffer_GetBufferConfigSetMode", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int GetBufferConfigSetMode();

        // [API-1237] 1346
        [DllImport("PIInterop", EntryPoint = "Buffer_DestructBufferDataParameters", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void DestructBufferDataParameters(IntPtr pointer);

        // [API-1239] 1347
        [DllImport("PIInterop", EntryPoint = "Buffer_ConstructBufferDataParameters", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr ConstructBufferDataParameters(IntPtr bufferKey, int callType);

    }
}
