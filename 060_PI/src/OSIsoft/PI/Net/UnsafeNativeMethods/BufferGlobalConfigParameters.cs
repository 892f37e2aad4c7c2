/*
 * Binds parameterless PIInterop exports that each return the name of one global buffering
 * parameter as an sbyte* to native characters, which the caller must turn into a managed string.
 * The names follow the out values read by BufferConfiguration.GetGlobalConfigParameters, such as
 * the flush cycle, the pause rate and the queue capacity triggers.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// Managed names here keep the class prefix, and EntryPoint lets a managed name differ from its
    /// export: the two queue capacity trigger methods drop the Get that their exported names
    /// contain. ExactSpelling still requires the EntryPoint string itself to match the export
    /// exactly. The last method is public, but because the class is internal it is still reachable
    /// only inside this assembly. Each method is unsafe only because it returns a raw pointer.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class BufferGlobalConfigParameters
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

        // [API-1268] 1364
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetIsBufferingName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_GetIsBufferingName();

        // [API-1273] 1365
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetApiBufferingName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_GetApiBufferingName();

        // [API-1274] 1366
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetRegCheckIntervalName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_GetRegCheckIntervalName();

        // [API-1275] 1367
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetFlushCycleName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_GetFlushCycleName();

        // [API-1276] 1368
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetQueueCapacitySamplePeriodName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_GetQueueCapacitySamplePeriodName();

        // [API-1277] 1369
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetPauseRateName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_GetPauseRateName();

        // [API-1278] 1370
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetQueueCapacityErrorTriggerName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* BufferGlobalConfigParameters_QueueCapacityErrorTriggerName();

        // [API-1279] 1371
        [DllImport("PIInterop", EntryPoint = "BufferGlobalConfigParameters_GetQueueCapacityWarningTriggerName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern unsafe sbyte* BufferGlobalConfigParameters_QueueCapacityWarningTriggerName();
    }
}
