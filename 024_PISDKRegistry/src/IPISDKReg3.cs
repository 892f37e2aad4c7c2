/*
 * Exposes a second COM interface, matched by GUID, that passes one integer to the COM object
 * through DeferRegUnload.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PISDKRegistry
{
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [global::System.Runtime.InteropServices.ComImport]
    [Guid("10AF2428-8B48-4257-A594-E3B2D59C2B73")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPISDKReg3
    {
        /// <summary>
        /// The [In] marks the int as copied only from caller to COM object, and nothing comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeferRegUnload([In] int deferRegUnloadValue);
    }
}
