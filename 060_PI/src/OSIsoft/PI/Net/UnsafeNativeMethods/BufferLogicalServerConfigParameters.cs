using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    /// <summary>
    /// The one entry point returns a native pointer to the name of the logical-server buffered
    /// parameter. It is read as a null-terminated sbyte string. The returned pointer comes from the
    /// native side, so the managed caller should not free it itself.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class BufferLogicalServerConfigParameters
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
        // [API-1281] 1372
        [DllImport("PIInterop", EntryPoint = "BufferLogicalServerConfigParameters_GetIsBufferedName", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        internal static extern unsafe sbyte* GetIsBufferedName();
    }
}
