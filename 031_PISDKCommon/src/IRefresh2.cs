/*
 * Extends IRefresh with RefreshToDepth, which takes an int depth.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("1C0B5B31-E883-48E2-B62F-F8DA1D9ED201")]
[InterfaceType((System.Int16)1)]
public interface IRefresh2 : IRefresh
{
    /// <summary>
    /// Redeclared with new because a .NET COM interface does not inherit its base's vtable slots;
    /// keep it before RefreshToDepth, since declaration order sets the vtable order.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void Refresh();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void RefreshToDepth([In()] int depth);
}
