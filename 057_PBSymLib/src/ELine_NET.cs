/*
 * Imports the COM dispatch interface ELine by its Guid and declares ten delegates with the same
 * signatures as its ten callbacks. Every call reaches the COM side through IDispatch by DispId.
 * Four callbacks carry a by-reference cancel flag, and ToolTipText carries a by-reference string.
 * TimeRangeChange receives two time strings by value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{

	/// <summary>
	/// The short cast matches the attribute constructor. FHidden and FDispatchable hide the
	/// interface from browsers and expose it through IDispatch.
	/// </summary>
	[TypeLibType(((System.Int16)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)))]
	[Guid("A5379D15-45A0-11D1-AAB1-00A0C923693B")]
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]

	public interface ELine
	{

		/// <summary>
		/// Calls are routed by DispId, so these numbers must match the COM type library whatever
		/// order the methods are listed in.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Click(int lvarX, int lvarY);


		/// <summary>
		/// The caller reads bCancelDefault back after the handler returns, so a handler can change
		/// it.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void BeforeRightClick(
			ref bool bCancelDefault,
			int lvarX, int lvarY);


		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void BeforeDoubleClick(
			ref bool bCancelDefault,
			int lvarX, int lvarY);


		[DispId(4)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Move();


		[DispId(5)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void BeforeDelete(
			ref bool bCancelDefault);


		[DispId(7)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void StateChanged(
			ref bool bCancelDefault);


		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void MouseOver();


		[DispId(9)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void MouseOut();


		/// <summary>
		/// The string is passed by reference as a BSTR, so a handler can replace the text.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ToolTipText(
			[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void TimeRangeChange(
			[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
			[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
	}

	/// <summary>
	/// Each delegate matches the interface method with the same name. ComVisible(false) hides it
	/// from COM.
	/// </summary>
	[ComVisible(false)]
	public delegate void ELine_ClickEventHandler(
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void ELine_BeforeRightClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void ELine_BeforeDoubleClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void ELine_MoveEventHandler();

	[ComVisible(false)]
	public delegate void ELine_BeforeDeleteEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void ELine_StateChangedEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void ELine_MouseOverEventHandler();

	[ComVisible(false)]
	public delegate void ELine_MouseOutEventHandler();

	[ComVisible(false)]
	public delegate void ELine_ToolTipTextEventHandler(
		[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

	/// <summary>
	/// The delegate keeps BSTR marshalling for both time strings, as TimeRangeChange does.
	/// </summary>
	[ComVisible(false)]
	public delegate void ELine_TimeRangeChangeEventHandler(
		[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
		[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
}
