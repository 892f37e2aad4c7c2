using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PISDKRegistry
{
    /// <summary>
    /// The registry object's interface, with the members its callers use (030, 070); the class
    /// behind it is the stand-in's (stubs/PISDK/PISDKRegistry).
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FNonExtensible)]
    [global::System.Runtime.InteropServices.ComImport]
    [Guid("502AB484-A7D9-496B-8DB8-436B7FBAA41A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPISDKReg
    {
        /// <summary>
        /// A count that grows with every change to the known servers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRegDirtyStatus(out int eventCount);

        /// <summary>
        /// A value of the library's settings key, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSDKVersionKey([In, MarshalAs(UnmanagedType.BStr)] string keyName);
    }

    [global::System.Runtime.InteropServices.ComImport]
    [Guid("6F42FF85-B6A9-42CF-A245-0F8E7BC30B7D")]
    [CoClass(typeof(PISDKRegClass))]
    public interface PISDKReg : IPISDKReg
    {
    }
}
