/*
 * Declares a COM interface extending EValueEvents_V3_2; with no InterfaceType attribute it
 * defaults to dual, reachable by vtable as well as IDispatch. COM interop does not carry base
 * interface members into a derived vtable, so each inherited member is redeclared with new, in
 * base order, ahead of anything added; reordering or dropping one shifts every later slot. Its
 * twelve members mirror EValue's, ending with TimeRangeChangeUTC.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
  [Guid("F9C87CCF-B955-4719-8375-1DBAE2B5719D")]
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)]
  public interface EValueEvents : EValueEvents_V3_2
  {
    /// <summary>
    /// Without PreserveSig, a failing HRESULT from these calls is raised as a .NET exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void Click([In] int lvarX, [In] int lvarY);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void BeforeRightClick([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void BeforeDoubleClick([In] [Out] ref bool bCancelDefault, [In] int lvarX, [In] int lvarY);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void Move();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void BeforeDelete([In] [Out] ref bool bCancelDefault);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void StateChanged([In] [Out] ref bool bCancelDefault);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void MouseOver();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void MouseOut();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void ToolTipText([In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string ToolTip);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void TimeRangeChange([In] [MarshalAs(UnmanagedType.BStr)] string StartTime, [In] [MarshalAs(UnmanagedType.BStr)] string EndTime);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void DataUpdate();

    /// <summary>
    /// Sits last so its slot follows the eleven members redeclared from EValueEvents_V3_2.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    new void TimeRangeChangeUTC([In] double StartTime, [In] double EndTime);
  }
}
