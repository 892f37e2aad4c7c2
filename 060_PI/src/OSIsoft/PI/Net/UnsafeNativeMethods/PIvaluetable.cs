/*
 * Declares the three cdecl calls of the native PIInterop library that act on one opaque
 * value-table handle. Construct yields the handle, ToVariantTable reads it into a second handle
 * through its out parameter, and Delete takes it back.
 */
#pragma warning disable 1591

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    using PIHandle = System.IntPtr;

    [System.Security.SuppressUnmanagedCodeSecurity]
    internal class PIvaluetable
    {
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvaluetable_Construct", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern PIHandle Construct();

        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvaluetable_Delete", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern void Delete(PIHandle valuetablePointer);

        /// <summary>
        /// The int result is handed back unchanged, and varianttablePointer is written by the
        /// native side. Callers check that result before using the new handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PIInterop", EntryPoint = "PIvaluetable_ToVariantTable", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        internal static extern int ToVariantTable(PIHandle valuetablePointer, out PIHandle varianttablePointer);
    }
}
