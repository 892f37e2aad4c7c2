/*
 * IUnknown-based interface with one method, AttachInternalResult, which hands a VARIANT to the
 * implementing object and returns nothing.
 */
namespace PISDKCommon;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[InterfaceType((System.Int16)1)]
[Guid("3B60B668-4AAC-489A-BB5F-39B1EEEE7CEA")]
[TypeLibType((System.Int16)384)]
public interface IPIAsynchStatusInt
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void AttachInternalResult([In()][MarshalAs(UnmanagedType.Struct)] object newVal);
}
