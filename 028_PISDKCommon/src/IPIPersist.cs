/*
 * Declares an IUnknown-based COM interface whose one call returns an object's persisted state as a
 * string.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("BA451DA1-EA7F-11D3-BDC5-00C04F779EB2"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPIPersist
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
		string Persist();
    }
}
