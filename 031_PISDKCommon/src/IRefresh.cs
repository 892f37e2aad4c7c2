/*
 * IUnknown-based interface with a single Refresh call that takes no arguments; IRefresh2 extends
 * it with RefreshToDepth.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("B8AEB9C1-5227-11D2-BEFA-0060B0290178")]
[InterfaceType((System.Int16)1)]
public interface IRefresh
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Refresh();
}
