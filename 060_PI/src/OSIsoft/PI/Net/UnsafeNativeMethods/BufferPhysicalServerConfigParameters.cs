/*
 * Binds parameterless PIInterop exports that each return, as an sbyte* to native characters, the
 * name of one physical server buffering parameter. The parameters covered include path, port,
 * queue size, timeouts, send and retry rates, auto-tune and the optimization triggers. The set
 * follows the out values of BufferConfiguration.GetPhysicalServerConfigParameters, which reads the
 * matching values from a parameters table. Nothing is cached, so every call goes to native code
 * and returns whatever pointer that code gives. Turning the pointer into a managed string is left
 * to the caller.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// EntryPoint decouples managed names from exports, and some of them differ.
    /// GetMaxQueuePageSizeName binds the export named GetQueuePageSizeName.
    /// GetConfiguredQueuePathName and GetPointErrorIgnoreListName follow their export names rather
    /// than the shorter queuePath and pointErrors outs of the config reader. With ExactSpelling, a
    /// typo in an EntryPoint string is not rescued by trying A or W suffixes and only surfaces as
    /// an EntryPointNotFoundException on the first call. The security attribute skips the per-call
    /// stack walk for unmanaged code permission, and each method is unsafe only because it returns
    /// a raw pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class BufferPhysicalServerConfigParameters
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
        // [API-1283] 1373
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetBufferedName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetBufferedName();

        // [API-1286] 1374
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetPathName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetPathName();

        // [API-1287] 1375
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetPortName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetPortName();

        // [API-1288] 1376
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetAuthenticationOptionsName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetAuthenticationOptionsName();

        // [API-1289] 1377
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetConfiguredQueuePathName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetConfiguredQueuePathName();

        // [API-1290] 1378
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetQueueSizeName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetQueueSizeName();

        // [API-1291] 1379
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetConnectionTimeoutName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetConnectionTimeoutName();

        // [API-1292] 1380
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetRegTimeoutName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetRegTimeoutName();

        // [API-1293] 1381
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetPostTimeoutName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetPostTimeoutName();

        // [API-1294] 1382
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetSendRateName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetSendRateName();

        // [API-1295] 1383
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetRetryRateName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetRetryRateName();

        // [API-1296] 1384
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetAutoTuneName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetAutoTuneName();

        // [API-1297] 1385
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetOptimizationTriggerEventsPendingName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetOptimizationTriggerEventsPendingName();

        // [API-1298] 1386
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetOptimizationTriggerQueueNotEmptyTimeName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetOptimizationTriggerQueueNotEmptyTimeName();

        // [API-1299] 1387
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetEventsPerSendToleranceName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetEventsPerSendToleranceName();

        // [API-1300] 1388
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetPostRateSmoothTimeName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetPostRateSmoothTimeName();

        // [API-1301] 1389
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetQueuePageSizeName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetMaxQueuePageSizeName();

        // [API-1302] 1390
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetMaxPostRateName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetMaxPostRateName();

        // [API-1303] 1391
        [DllImport("PIInterop", EntryPoint = "BufferPhysicalServerConfigParameters_GetPointErrorIgnoreListName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetPointErrorIgnoreListName();
    }
}
