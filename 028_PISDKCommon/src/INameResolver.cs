/*
 * Declares a COM interface, bound by its GUID, with one call that turns a name string into a
 * result of any type, returned as a VARIANT and surfaced as object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("289040A1-599F-11D2-8118-00A0240B7FDC"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INameResolver
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
		object Resolve([In(), MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
