/*
 * Declares a COM interface that rebuilds objects and server collections from persisted strings.
 * Both calls take a NamedValues context collection. RestoreServers also reports into a PIErrors
 * collection and fills a servers collection.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("BA451DA2-EA7F-11D3-BDC5-00C04F779EB2"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPIRestorer
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
		object RestoreObject([In(), MarshalAs(UnmanagedType.BStr)] string persistenceData, [In(), MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext);

        /// <summary>
        /// Results are written into the supplied pErrors and pServers collections rather than
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
		void RestoreServers([In(), MarshalAs(UnmanagedType.BStr)] string persistenceData, [In(), MarshalAs(UnmanagedType.Interface)] PIErrors pErrors, [In(), MarshalAs(UnmanagedType.Interface)] NamedValues pnvsContext, [In(), MarshalAs(UnmanagedType.Interface)] NamedValues pServers);
    }
}
