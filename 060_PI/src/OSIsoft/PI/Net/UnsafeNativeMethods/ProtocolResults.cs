/*
 * Reads a native list of protocol results through one handle. GetSize gives the count, and
 * GetResultAt fills one entry's fields for each index from 0 up to that count minus one. Destruct
 * takes the list handle once reading is done.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class ProtocolResults
    {
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ProtocolResults_GetSize", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern uint GetSize(PIHandle protoResults);

        /// <summary>
        /// GetResultAt returns nothing, so its five out values are the whole result.
        /// credentialResult and details arrive as further handles rather than as data.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ProtocolResults_GetResultAt", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void GetResultAt(PIHandle protoResults, uint index, out ushort protocolType, out int piStatus, out byte protocolStatus, out PIHandle credentialResult, out PIHandle details);

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "ProtocolResults_Destruct", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void Destruct(PIHandle protoResults);
    }
}
