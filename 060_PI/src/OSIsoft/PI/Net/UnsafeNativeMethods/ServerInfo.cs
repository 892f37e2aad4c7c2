/*
 * Reads server and collective details out of a native schema handle, one structure at a time.
 * Get370 and GetServerInfoPointer start from a schema, and GetServerInfo or GetServerInfoPre375
 * read fields from a serverInfo handle. The collective calls go from structure and status handles
 * down to per-member configuration and status. Most readers return a 4-byte BOOL and report text
 * as raw sbyte* pointers that nothing copies, often with an extra out key pointer beside them.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class ServerInfo
    {
        #region GetStructure
        #region GetPI370Structure
        /// <summary>
        /// Get370 takes a schema pointer and has no status output, so the returned IntPtr is its
        /// only result.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_Get370", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern PIHandle Get370(PIHandle schemaPointer);
        #endregion

        #region GetServerInfoPointer
        /// <summary>
        /// With no MarshalAs attribute, the bool return is read as a 4-byte Win32 BOOL, so any
        /// nonzero native int becomes true. entry and key come back as raw pointers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetServerInfoPointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetServerInfoPointer(PIHandle schema, out PIHandle entry, out sbyte* key);
        #endregion

        #region GetServerInfo
        /// <summary>
        /// The out bool parameters use the same 4-byte BOOL marshaling, so isCollectiveMember and
        /// enableWriteValues are converted after the call. The three sbyte* strings are only
        /// pointers; the marshaler neither copies nor releases them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetServerInfo", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetServerInfo(PIHandle serverInfo, out sbyte* serverID, out bool isCollectiveMember, out sbyte* installationPath, out bool enableWriteValues, out sbyte* errorAtKey);

        /// <summary>
        /// The Pre375 reader writes only the server id, the installation path and the error key. A
        /// caller using it has no source for the collective-member and write flags.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetServerInfoPre375", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetServerInfoPre375(PIHandle serverInfo, out sbyte* serverID, out sbyte* installationPath, out sbyte* errorAtKey);
        #endregion
        #endregion

        #region ServerCollectives
        /// <summary>
        /// Both collective entry points read from a schema handle. Judging by the parameter names,
        /// the structure entry goes on to GetCollectiveMemberConfigurations and the status entry to
        /// GetCollectiveMemberStatuses.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveStructure", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetCollectiveStructure(PIHandle schema, out PIHandle entry, out sbyte* key);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveStatus", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetCollectiveStatus(PIHandle schema, out PIHandle entry, out sbyte* key);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveMemberConfigurations", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetCollectiveMemberConfigurations(PIHandle collectiveStructure, out PIHandle entry, out sbyte* key);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveMemberStatuses", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetCollectiveMemberStatuses(PIHandle collectiveStatus, out PIHandle entry, out sbyte* key);

        #region Legacy Support
        /// <summary>
        /// Each of these readers unpacks one item. GetCollectiveConfiguration takes a
        /// collectiveStructure handle, GetCollectiveMemberConfiguration a memberConfig handle, and
        /// GetVersion and GetLoadLevel a memberStatus handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveConfiguration", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetCollectiveConfiguration(PIHandle collectiveStructure, out sbyte* collectiveID, out sbyte* collectiveName, out sbyte* currentRole, out sbyte* key);
        /// <summary>
        /// port and memberRole are copied into managed ints, while the text fields stay native
        /// pointers that the caller must read itself.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveMemberConfiguration", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetCollectiveMemberConfiguration(PIHandle memberConfig, out sbyte* serverID, out sbyte* fqdn, out int port,
            out int memberRole, out sbyte* description, out sbyte* errorAtKey);
        /// <summary>
        /// GetVersion returns the version as text through an sbyte*, unlike the four ints of
        /// PIvariant.GetVersion.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetVersion", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern bool GetVersion(PIHandle memberStatus, out sbyte* version);
        /// <summary>
        /// GetLoadLevel is not marked unsafe because none of its parameters is a pointer type.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetLoadLevel", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern bool GetLoadLevel(PIHandle memberStatus, out int loadLevel);
        #endregion

        /// <summary>
        /// The description pointer is the return value itself, with no bool result or key. The
        /// caller checks it against null before reading through it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetCollectiveDescription", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern sbyte* GetCollectiveDescription(PIHandle collectiveStructurePointer);

        /// <summary>
        /// The change time comes back as a long with an errorAtKey pointer beside it. With no bool
        /// result, that key pointer is the only extra output to check.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ServerInfo_GetLastConfigChangeTime", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static unsafe extern long GetLastConfigChangeTime(PIHandle serverInfo, out sbyte* errorAtKey);
        #endregion
    }
}
