/*
 * Declares one native call that takes uint IDs with their count, returns an int, and hands back a
 * handle through an out parameter.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{

    [SuppressUnmanagedCodeSecurityAttribute()]
    internal class DataArchiveIncident
    {
        [DllImport("PIInterop", EntryPoint = "DataArchiveIncident_CreateClearCommand", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateClearCommand([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] uint[] ids, [In] int idsLength, [Out] out nint intPtr);
    }
}
