/*
 * Builds a native package from a stream id and two event handles, an old one and a new one, and
 * exposes its parts as further handles. Create returns the package handle that Delete and each of
 * the three pointer getters take, so those getters run between Create and Delete.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class ReplaceSpecificEventPackage
    {
        /// <summary>
        /// oldEvent and newEvent are passed as raw handles. This layer keeps no reference to them,
        /// so releasing them stays with the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ReplaceSpecificEventPackage_Create", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern PIHandle Create(int streamId, PIHandle oldEvent, PIHandle newEvent);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ReplaceSpecificEventPackage_Delete", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void Delete(PIHandle packagePointer);

        /// <summary>
        /// The mode, stream id and events getters each return a bare handle rather than a value.
        /// Reading what it points to takes a further native call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ReplaceSpecificEventPackage_GetModePointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern PIHandle GetModePointer(PIHandle packagePointer);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ReplaceSpecificEventPackage_GetStreamIdPointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern PIHandle GetStreamIdPointer(PIHandle packagePointer);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ReplaceSpecificEventPackage_GetEventsPointer", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern PIHandle GetEventsPointer(PIHandle packagePointer);

    }
}
