/*
 * Declares a COM interface that returns an object's servers as a NamedValues collection, with
 * errors handed back through an out parameter.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [ComImport(), Guid("AE71F984-4B6F-4FF4-A429-2EBD6E2F6C99"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPIServers
    {

        /// <summary>
        /// pnvsContext is optional and defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
		NamedValues GetObjServers([MarshalAs(UnmanagedType.Interface)] out PIErrors hErrors, [In(), MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext = null);
    }
}
