using System.Runtime.InteropServices;
using System.Security;
using System;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// The unmanaged-code check is skipped for every call here. Get and the server getters hand
    /// back IntPtr and sbyte* outputs that point into native storage tied to the input table.
    /// CreateQuery and GetServers return an int status, and the query or server pointer should only
    /// be used when that status signals success. Names go in as byte arrays with explicit lengths,
    /// so the array and its length must agree, and the length must not exceed the array size.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class BufferedServerInfo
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
          // [API-153] 936
          [DllImport("PIInterop", EntryPoint = "BufferedServerInfo_Get", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
          internal static extern void Get(IntPtr table, out IntPtr bsls, out IntPtr failedToInitializeBufferServers, out IntPtr defaultLogicalServerParameters, out IntPtr defaultPhysicalServerParameters, out IntPtr bufferedServers);

          // [API-154] 937
          [DllImport("PIInterop", EntryPoint = "BufferedServerInfo_GetLogicalServer", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
          internal static unsafe extern void GetLogicalServer(IntPtr table, out sbyte* collectiveId, out sbyte* filePath, out IntPtr members, out IntPtr parameters, out IntPtr defaultPhysicalServerParameters, out Int64 lastCollectiveChangeTimeInTicks, out Int64 lastUpdateTimeInTicks);

          // [API-155] 938
          [DllImport("PIInterop", EntryPoint = "BufferedServerInfo_GetPhysicalServer", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
          internal static unsafe extern void GetPhysicalServer(IntPtr table, out sbyte* serverName, out sbyte* serverId, out sbyte* serverFqdn, out IntPtr guid, out sbyte* queuePath, out IntPtr ipAddresses, out IntPtr bsls, out IntPtr parameters, out sbyte* path, out sbyte* version);

          // [API-196] 1948
          [DllImport("PIInterop", EntryPoint = "BufferedServerInfo_CreateQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
          public static extern int CreateQuery(byte[] logicalServerName, int logicalServerNameLength, byte[] physicalServerName, int pysicalServerNameLength, int includeAllValues, int localeId, out IntPtr query);

          // [API-198] 1949
          [DllImport("PIInterop", EntryPoint = "BufferedServerInfo_GetServers", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
          public static extern int GetServers(IntPtr pointer, out IntPtr servers);
    }
}
