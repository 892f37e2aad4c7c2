/*
 * Declares a dispatch-only COM interface of ten void callbacks for a text symbol: clicks with
 * coordinates, cancelable right-click and double-click, delete and state-change notices, move,
 * hover in and out, tooltip text, and a time range given as strings. Calls go through IDispatch by
 * DispId, so each number, not the member's position, ties a method to the COM side.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
  /// <summary>
  /// ComImport declares this GUID as an interface that already exists in COM, so the GUID must stay
  /// as it is for binding to succeed.
  /// </summary>
  [Guid("a5379d16-45a0-11d1-aab1-00a0c923693b")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
  public interface EText
  {
    [DispId(6)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Click([In] int lvarX, [In] int lvarY);

    /// <summary>
    /// bCancelDefault is passed in and out, so a value the handler sets is what the caller reads
    /// after the call returns.
    /// </summary>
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

    /// <summary>
    /// ToolTip is a BSTR passed by reference, so a handler can replace the text and the caller
    /// receives the new string.
    /// </summary>
    [DispId(10)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void ToolTipText([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string ToolTip);

    [DispId(11)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TimeRangeChange([In] [MarshalAs(UnmanagedType.BStr)] string StartTime, [In] [MarshalAs(UnmanagedType.BStr)] string EndTime);
  }
}
