/*
 * Exposes a COM interface that the runtime matches by its GUID, so managed code can cast a COM
 * object to it and call Unload.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PISDKRegistry
{
    [global::System.Runtime.InteropServices.Guid("FEC814BF-D9A1-4064-B744-63C3D7F08B62")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPISDKReg2
    {
        /// <summary>
        /// Because the interface derives from IUnknown, this method takes the first vtable slot
        /// after the three IUnknown slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unload();
    }
}
