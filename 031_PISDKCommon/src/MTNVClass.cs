/*
 * ComImport coclass: constructing it creates the COM object registered under its Guid, and each
 * member is extern and forwarded by the runtime to that object. ClassInterface None means callers
 * reach it only through the interfaces it lists.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[Guid("720D4195-D484-4140-B2DD-3BB083B34188")]
[ClassInterface(ClassInterfaceType.None)]
public class MTNVClass : _MTNV, MTNV, INamedValue2, IRefresh, ISlimFast
{
    /// <summary>
    /// MTRename and MTDetach use dispatch IDs 204 and 205, which are separate from INamedValue2's
    /// Rename and Detach at 100 and 101 declared below.
    /// </summary>
    [DispId(204)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void MTRename([In()][MarshalAs(UnmanagedType.BStr)] string NewName);

    [DispId(205)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void MTDetach();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Rename([In()][MarshalAs(UnmanagedType.BStr)] string NewName);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Detach();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void Refresh();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    public virtual extern void SlimFast([In()] int Reserved = 0);
}
