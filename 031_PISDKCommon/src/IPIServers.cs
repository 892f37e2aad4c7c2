/*
 * IUnknown-based interface whose GetObjServers returns a nullable NamedValues and sets a nullable
 * PIErrors through its out parameter; pnvsContext defaults to null, so callers may omit it.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[InterfaceType((System.Int16)1)]
[Guid("AE71F984-4B6F-4FF4-A429-2EBD6E2F6C99")]
[TypeLibType((System.Int16)256)]
public interface IPIServers
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    NamedValues? GetObjServers([MarshalAs(UnmanagedType.Interface)] out PIErrors? hErrors, [In][MarshalAs(UnmanagedType.Interface)] NamedValues? pnvsContext = null);
}
