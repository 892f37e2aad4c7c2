/*
 * COM interface on IUnknown only (InterfaceType 1, so no late binding) whose Resolve passes a name
 * as a BSTR and returns the result as a VARIANT.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)256)]
[Guid("289040A1-599F-11D2-8118-00A0240B7FDC")]
[InterfaceType((System.Int16)1)]
public interface INameResolver
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public abstract object Resolve([In()][MarshalAs(UnmanagedType.BStr)] string Name);
}
