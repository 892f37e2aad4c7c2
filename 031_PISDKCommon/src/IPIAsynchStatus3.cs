/*
 * Dual COM interface over a call's status, extending _PIAsynchStatus. Callers read
 * ProgressPercent, Status and Result and can call Cancel. The setters of those three properties,
 * along with SetComplete, SetErrors and Reset, are hidden (TypeLibFunc 0x40) but can still be
 * called through this interface.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)4288)]
[Guid("0F59452F-829A-4B99-86E7-941C629EDCA6")]
public interface IPIAsynchStatus3 : _PIAsynchStatus
{
    [DispId(1)]
    double ProgressPercent { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(1)][TypeLibFunc((System.Int16)0x40)] [param: In()] set; }

    /// <summary>
    /// Status is a CallStatusConstants value, so it can hold combined flags such as 6 (Complete 2 +
    /// HasErrors 4); test single bits instead of comparing with one member.
    /// </summary>
    [DispId(2)]
    CallStatusConstants Status { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(2)][TypeLibFunc((System.Int16)0x40)] [param: In()] set; }

    [DispId(3)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Cancel();

    [DispId(5)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetComplete();

    [DispId(6)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetErrors();

    [DispId(7)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Reset();

    /// <summary>
    /// Result is a VARIANT both when read and when set, so it can carry any automation type.
    /// </summary>
    [DispId(8)]
    object Result { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][DispId(8)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)][TypeLibFunc((System.Int16)0x40)][DispId(8)][param: In()][param: MarshalAs(UnmanagedType.Struct)] set; }
}
