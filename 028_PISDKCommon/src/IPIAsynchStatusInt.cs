/*
 * Declares an IUnknown-based COM interface with a single call that hands an object, passed as a
 * VARIANT, to an asynchronous status as its result.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("3B60B668-4AAC-489A-BB5F-39B1EEEE7CEA"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FNonExtensible), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPIAsynchStatusInt
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
		void AttachInternalResult([In(), MarshalAs(UnmanagedType.Struct)] object newVal);
    }
}
