/*
 * IUnknown-based interface with two calls, each taking a persistenceData string and a context
 * collection that may be null. RestoreObject returns a raw IUnknown that may itself be null.
 * RestoreServers returns nothing, so any result must come back through the PIErrors and
 * NamedValues objects the caller passes in.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("BA451DA2-EA7F-11D3-BDC5-00C04F779EB2")]
[InterfaceType((System.Int16)1)]
public interface IPIRestorer
{
    /// <summary>
    /// pnvsContext is nullable here and in RestoreServers, while pErrors and pServers below are
    /// not.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    object? RestoreObject([In][MarshalAs(UnmanagedType.BStr)] string persistenceData, [In][MarshalAs(UnmanagedType.Interface)] NamedValues? pnvsContext);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void RestoreServers(
        [In][MarshalAs(UnmanagedType.BStr)] string persistenceData,
        [In][MarshalAs(UnmanagedType.Interface)] PIErrors pErrors,
        [In][MarshalAs(UnmanagedType.Interface)] NamedValues? pnvsContext,
        [In][MarshalAs(UnmanagedType.Interface)] NamedValues pServers);
}
