/*
 * Declares P/Invoke bindings into PIInterop for querying and reloading buffering configuration.
 * Four Create* functions build native queries or requests, each returning an int and handing the
 * object back through an out IntPtr. CreateQuery also takes a verbose flag and logical and
 * physical server names as byte arrays with explicit lengths. The Get* functions read a native
 * table pointer into out values, and several of them hand back further table pointers, such as
 * globalConfig, serverConfig or parameters. Those pointers have the same IntPtr shape that the
 * more detailed Get* functions accept, down to the *ConfigParameters functions, which yield ints,
 * Int64 values and native strings.
 */
using System.Security;
using System.Runtime.InteropServices;
using System;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// Every out argument is written by native code by position, so the order and width here must
    /// match the header. The timeouts, rates and sizes are 8-byte Int64 slots, while isBuffered,
    /// port and autoTune are 4-byte ints; changing one Int64 to int would leave native code writing
    /// 8 bytes into a 4-byte slot. GetParameter returns minValue, maxValue and defaultValue as bare
    /// IntPtr values, so nothing here says how to read them. Its byte outs configTarget, location
    /// and valueType carry raw codes with no enum. The security attribute skips the per-call stack
    /// walk for unmanaged code permission, and Cdecl with ExactSpelling fixes the exact export
    /// names.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class BufferConfiguration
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
        
        // [API-1203] 1231
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_CreateQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern int CreateQuery(int verbose, 
                                               byte[] logicalServerName, 
                                               int logicalServerNameLength,
                                               byte[] physicalServerName, 
                                               int physicalServerNameLength, 
                                               out IntPtr query);

        // [API-1220] 1234
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_CreateReloadConfigurationRequest", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern int CreateReloadConfigurationRequest(out IntPtr query);

        // [API-1221] 1235
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_CreateConfigurationDetailsQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern int CreateConfigurationDetailsQuery(out IntPtr query);

        // [API-1222] 1236
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_CreateConfigurationLoadTimeQuery", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern int CreateConfigurationLoadTimeQuery(out IntPtr query);

        // [API-1223] 1237
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_Get", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern void Get(IntPtr table,
                                        out int configStatusCode,
                                        out IntPtr bufferedServerList,
                                        out IntPtr globalConfig,
                                        out IntPtr serverConfig,
                                        out IntPtr errors,
                                        out IntPtr errorMessages);

        // [API-1224] 1238
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetParameter", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe void GetParameter(IntPtr table, 
                                                    out sbyte* description,
                                                    out sbyte* iniSection,
                                                    out byte configTarget,
                                                    out byte location,
                                                    out byte valueType,
                                                    out sbyte* unit,
                                                    out IntPtr minValue,
                                                    out IntPtr maxValue,
                                                    out IntPtr defaultValue);

        // [API-1226] 1240
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetGlobalConfig", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern void GetGlobalConfig(IntPtr table, 
                                                    out int apiBuffering, 
                                                    out int rpcBuffering,
                                                    out IntPtr parameters,
                                                    out IntPtr defaultLogicalServerParameters,
                                                    out IntPtr defaultPhysicalServerParameters);

        // [API-1299] 1242
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetLogicalServerConfig", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe void GetLogicalServerConfig(IntPtr table,
                                                                  out sbyte* collectiveId,
                                                                  out IntPtr members,
                                                                  out IntPtr parameters,
                                                                  out IntPtr defaultPhysicalServerParameters);

        // [API-1300] 1243
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetPhysicalServerConfig", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe void GetPhysicalServerConfig(IntPtr table,
                                                            out sbyte* serverId,
                                                            out IntPtr bsls,
                                                            out IntPtr parameters);

        // [API-1228] 1244
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetGlobalConfigParameters", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern void GetGlobalConfigParameters(IntPtr table,
                                                        out int isBuffering,
                                                        out int apiBuffering,
                                                        out Int64 regCheckInterval,
                                                        out Int64 flushCycle,
                                                        out Int64 queueCapacitySamplePeriod,
                                                        out Int64 pauseRate,
                                                        out Int64 queueCapacityWarnings,
                                                        out Int64 queueCapacityErrors,
                                                        out IntPtr unknowns);

        // [API-1285] 1245
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetLogicalServerConfigParameters", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern void GetLogicalServerConfigParameters(IntPtr table,
                                                               out int buffered,
                                                               out IntPtr unknowns);

        // [API-1284] 1246
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetPhysicalServerConfigParameters", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe void GetPhysicalServerConfigParameters(IntPtr table, 
                                                                      out int isBuffered,
                                                                      out Int64 connectionTimeoutInSec,
                                                                      out Int64 registrationTimeoutInSec,
                                                                      out Int64 postTimeoutInSec,
                                                                      out Int64 retryRate,
                                                                      out Int64 sendRate,
                                                                      out Int64 maxPostRate,
                                                                      out Int64 postRateSmoothTimeInSec,
                                                                      out int autoTune,
                                                                      out Int64 optimizationTriggerQueueNotEmptyTimeInSec,
                                                                      out Int64 optimizationTriggerEventsPending,
                                                                      out Int64 eventsPerSendTolerance,
                                                                      out sbyte* path,
                                                                      out int port,
                                                                      out sbyte* authenticationOptions,
                                                                      out sbyte* queuePath,
                                                                      out Int64 queueSize,
                                                                      out Int64 queuePageSize,
                                                                      out sbyte* pointErrors,
                                                                      out IntPtr unknowns);

        // [API-1231] 1247
        [DllImport("PIInterop", EntryPoint = "BufferConfiguration_GetDetails", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern void GetDetails(IntPtr table, out IntPtr details);
     }
}
