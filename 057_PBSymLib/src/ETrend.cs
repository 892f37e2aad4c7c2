/*
 * Declares a dispatch-only COM interface of sixteen void callbacks for a trend symbol. It shares
 * the click, right-click, double-click, move, delete, hover and tooltip members with EText and
 * EValue under the same DispIds, has no StateChanged, and adds eight trend members numbered 102 to
 * 109: per-trace data update, refresh, zoom, cursor drop and removal, and time range changes in
 * string and double form. Binding is by DispId, so the number matters, not the position;
 * TimeRangeChange, for example, is 104 here but 11 in EText.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
  [Guid("1cf55643-25f6-11d1-bdf1-00a0c9236939")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
  public interface ETrend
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

    /// <summary>
    /// ntrace is a 16-bit short, so a trace index above 32767 cannot be passed through this call.
    /// </summary>
    [DispId(106)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DataUpdate([In] short ntrace);

    [DispId(102)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DataRefresh();

    /// <summary>
    /// bCancel returns to the caller after the handler runs, and NewTime arrives as a BSTR string,
    /// whereas DropCursorUTC at 107 carries it as a double.
    /// </summary>
    [DispId(103)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DropCursor([In] [Out] ref bool bCancel, [In] short nCursor, [In] [MarshalAs(UnmanagedType.BStr)] string NewTime);

    [DispId(104)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TimeRangeChange([In] [MarshalAs(UnmanagedType.BStr)] string StartTime, [In] [MarshalAs(UnmanagedType.BStr)] string EndTime);

    [DispId(105)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Zoom();

    [DispId(8)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void MouseOver();

    [DispId(9)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void MouseOut();

    [DispId(10)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void ToolTipText([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string ToolTip);

    [DispId(107)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DropCursorUTC([In] [Out] ref bool bCancel, [In] short nCursor, [In] double NewTime);

    /// <summary>
    /// Carries the same start and end as TimeRangeChange but as doubles, under its own DispId 108
    /// instead of 104.
    /// </summary>
    [DispId(108)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void TimeRangeChangeUTC([In] double StartTime, [In] double EndTime);

    /// <summary>
    /// bCancel is in-out like DropCursor's, so the handler's value returns to the caller.
    /// </summary>
    [DispId(109)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void CursorRemoved([In] [Out] ref bool bCancel, [In] short nCursor);
  }
}
