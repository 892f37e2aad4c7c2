/*
 * Hidden IUnknown-based interface whose Traverse takes a callback and a pass-through value as raw
 * pointers; pPassThru defaults to IntPtr.Zero and Style to pitrNoOptions.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)16)]
[Guid("DB1D5986-8A3F-11D2-BD40-00C04F779EB2")]
[InterfaceType((System.Int16)1)]
public interface ITraverse
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Traverse([In()] IntPtr pCallback, [In()] IntPtr pPassThru = default, [In()] pitrStyleFlags Style = pitrStyleFlags.pitrNoOptions);
}
