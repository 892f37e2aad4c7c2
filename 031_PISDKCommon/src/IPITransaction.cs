/*
 * IUnknown-based interface with transaction calls. Begin returns a VARIANT, Rollback takes a
 * VARIANT named varTransactionID, and Commit and Cancel take no arguments. IsDirty is read-only
 * because it declares only a getter.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("8CEC04CE-F919-4DA3-BC37-685897762575")]
[InterfaceType((System.Int16)1)]
public interface IPITransaction
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object Begin();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Commit();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Cancel();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Rollback([In()][MarshalAs(UnmanagedType.Struct)] object varTransactionID);

    [DispId(5)]
    bool IsDirty { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]get; }
}
