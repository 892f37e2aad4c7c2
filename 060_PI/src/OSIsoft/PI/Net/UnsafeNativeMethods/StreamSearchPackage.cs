/*
 * Declares native bindings for a stream search package built from a block size and an
 * all-attributes flag. Create returns the pointer that the other three methods take, and Delete
 * ends its life.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net.UnsafeNativeMethods
{
    [SuppressUnmanagedCodeSecurity]
    internal class StreamSearchPackage
    {
        [DllImport("PIInterop", EntryPoint = "StreamSearchPackage_Create", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Create([In]Int32 blockSize, [In]Boolean allAttributes);
        [DllImport("PIInterop", EntryPoint = "StreamSearchPackage_Delete", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Delete(IntPtr packagePointer);
        /// <summary>
        /// The managed name drops the Pointer suffix of the entry point; the result is an address
        /// into the package that the caller must read through, not the block size value itself.
        /// </summary>
        [DllImport("PIInterop", EntryPoint = "StreamSearchPackage_GetBlockSizePointer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr GetBlockSize(IntPtr packagePointer);
        [DllImport("PIInterop", EntryPoint = "StreamSearchPackage_GetAllAttributesPointer", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr GetAllAttributes(IntPtr packagePointer);
    }
}
