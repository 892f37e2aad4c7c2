/*
 * Declares a COM interface, dual by default, that extends ESymbolEvents and adds DataUpdate. The
 * first ten members are redeclared with new so the interop layout places them in their inherited
 * slots ahead of the added member, which makes their order and signatures part of the binary
 * contract. FOleAutomation marks the interface as using only automation types, here int, bool and
 * BSTR.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
  [Guid("806156e1-520a-11d1-aab5-00a0c923693b")]
  [ComImport]
  [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FDispatchable)]
  public interface EValueEvents_V3_2 : ESymbolEvents
  {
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

    /// <summary>
    /// Has no new modifier because it is added here rather than redeclared, and it follows the ten
    /// redeclared members so its slot comes after theirs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DataUpdate();
  }
}
