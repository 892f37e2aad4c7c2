/*
 * Dual COM interface extending NamedValue with Rename and Detach at dispatch IDs 100 and 101;
 * DefaultMember makes Value the member that late-bound callers get when they name none.
 */
namespace PISDKCommon;

using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)4288)]
[DefaultMember("Value")]
[Guid("B5546F21-EF21-11D3-BDC7-00C04F779EB2")]
public interface INamedValue2 : NamedValue
{
    [DispId(100)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Rename([In()][MarshalAs(UnmanagedType.BStr)] string NewName);

    [DispId(101)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Detach();
}
