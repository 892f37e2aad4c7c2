/*
 * Declares a dispatch-only COM interface of twelve void callbacks for a value symbol, bound by
 * DispIds one through twelve. It holds EText's ten members under the same numbers and adds
 * DataUpdate at 3 and TimeRangeChangeUTC at 12, the double form of TimeRangeChange. Members are
 * listed out of numeric order, which IDispatch binding ignores, so a new member needs an unused
 * DispId rather than simply the next position.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
  /// <summary>
  /// This GUID differs from those of EValueEvents and EValueEvents_V3_2, so the three are separate
  /// COM interfaces even though they share member names.
  /// </summary>
  [Guid("bcfe6270-a52c-11d0-8fd0-00aa00422a4a")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
  public interface EValue
  {
    [DispId(6)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Click([In] int lvarX, [In] int lvarY);

    [DispId(1)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void BeforeRightClick([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [DispId(2)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void BeforeDoubleClick([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Move();

    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void BeforeDelete([In] [Out] ref bool bCancelDefault);

    [DispId(7)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void StateChanged([In] [Out] ref bool bCancelDefault);

    [DispId(8)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void MouseOver();

    [DispId(9)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void MouseOut();

    [DispId(10)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void ToolTipText([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string ToolTip);

    [DispId(11)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TimeRangeChange([In] [MarshalAs(UnmanagedType.BStr)] string StartTime, [In] [MarshalAs(UnmanagedType.BStr)] string EndTime);

    /// <summary>
    /// Takes no arguments, unlike ETrend's DataUpdate, which passes a short ntrace under DispId
    /// 106.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DataUpdate();

    /// <summary>
    /// StartTime and EndTime are doubles here, while TimeRangeChange at DispId 11 passes them as
    /// BSTR strings.
    /// </summary>
    [DispId(12)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TimeRangeChangeUTC([In] double StartTime, [In] double EndTime);
  }
}
