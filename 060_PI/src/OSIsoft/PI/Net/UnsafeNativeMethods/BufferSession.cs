/*
 * Declares the PIInterop native entry points for reading buffer-session information, each bound by
 * its exact export name with the C calling convention. CreateQuery takes two length-paired
 * byte-array server names and a locale ID, returns an int, and hands back a query handle through
 * its out parameter. Get, GetLogicalServer and GetPhysicalServer each take a table handle and
 * return data or further handles through out parameters. The remaining functions take no arguments
 * and return raw native char pointers, so their callers need an unsafe context.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{

    [SuppressUnmanagedCodeSecurityAttribute()]
    internal class BufferSession
    {
        /// <summary>
        /// SizeParamIndex is zero-based: logicalServerName is counted by parameter 1 and
        /// physcialServerName by parameter 3. Native code receives only a pointer for each array,
        /// so the count beside it is its sole bound; a 6-byte name is passed with length 6.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BufferSession_CreateQuery", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateQuery([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] logicalServerName, [In] int logicalServerNameLength, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] physcialServerName, [In] int physicalServerNameLength, [In] int localeId, [Out] out nint query);

        /// <summary>
        /// Returns nothing directly. collectiveID arrives as a raw char pointer that the marshaler
        /// neither copies nor frees, and members arrives as an opaque handle.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BufferSession_GetLogicalServer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void GetLogicalServer([In] nint table, out SByte* collectiveID, [Out] out nint members);

        /// <summary>
        /// Like every parameterless ...Name function here, this returns a raw sbyte pointer rather
        /// than a string, so no string marshaling or freeing takes place and reading it is left to
        /// the caller.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BufferSession_GetServerIDName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetServerIDName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetStateStringName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetStateStringName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetStateCodeName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetStateCodeName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetStateName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetStateName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetTotalEventsSentName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetTotalEventsSentName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetQueuedEventsName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetQueuedEventsName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetSnapshotPostsName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetSnapshotPostsName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetSuccessfulConnectionsName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetSuccessfulConnectionsName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetFirstConnectionTimeName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetFirstConnectionTimeName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetLastRegistrationTimeName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetLastRegistrationTimeName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetRegistrationIDName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetRegistrationIDName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetOSPrincipalsName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetOSPrincipalsName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetPIIdentitiesName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetPIIdentitiesName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetAuthenticationTypeName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetAuthenticationTypeName();

        [DllImport("PIInterop", EntryPoint = "BufferSession_GetLastSendTimeName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern SByte* GetLastSendTimeName();

        /// <summary>
        /// All seventeen arguments are matched by position, so their order and widths must mirror
        /// the native signature exactly. state is one byte, the counters are 32-bit unsigned, the
        /// time and registrationID fields are 64-bit, and the text fields come back as raw char
        /// pointers.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BufferSession_GetPhysicalServer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void GetPhysicalServer([In] nint table, out SByte* serverID, out SByte* stateString, out byte state, out Int32 stateCode, out uint totalEventsSent, out uint queuedEvents, out uint snapshotPosts, out uint successfulConnections, out long firstConnectionTime,
                                                            out long lastRegistrationTime, out long registrationID, out SByte* osPrincipals, out SByte* piIdentities, out SByte* authenticationType, out long lastSendTime, [Out] out nint unknowns);

        /// <summary>
        /// The int result comes back directly, and the sessions handle only through the out
        /// parameter.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "BufferSession_Get", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Get([In] nint table, [Out] out nint sessions);
    }
}
