/*
 * Hidden (TypeLibType 16) IUnknown-based interface with one Reset method that takes no arguments
 * and returns nothing.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)16)]
[Guid("F6A05E85-DBA5-441D-9788-CE8E75EC3693")]
[InterfaceType((System.Int16)1)]
public interface IPIReset
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Reset();
}
