/*
 * Declares a COM dispatch interface named EButton and ten .NET delegates that match its ten
 * callbacks one for one. ComImport means the interface is only a binding to an existing COM type,
 * found by its Guid, and has no implementation here. The callbacks carry click coordinates, cancel
 * flags passed by reference, a tooltip string that can be rewritten, and a pair of time strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{

	/// <summary>
	/// The flag combination is cast to Int16 because the attribute constructor takes a short.
	/// FHidden keeps the interface out of type-library browsers.
	/// </summary>
	[TypeLibType(((System.Int16)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)))]
	[Guid("A5379D13-45A0-11D1-AAB1-00A0C923693B")]
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]

	public interface EButton
	{

		/// <summary>
		/// Callers reach each method through IDispatch by its DispId, so these numbers must match
		/// the COM type library. Declaration order does not matter.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Click(int lvarX, int lvarY);


		/// <summary>
		/// The flag is passed by reference, so a handler can set it and the caller sees the new
		/// value once the call returns.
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
		/// The BSTR is passed by reference, so a handler may supply new text that is marshalled
		/// back to the caller.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ToolTipText(
			[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

		/// <summary>
		/// Both times arrive as plain BSTR strings, and nothing here parses or checks their format.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void TimeRangeChange(
			[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
			[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
	}

	/// <summary>
	/// Each delegate repeats the parameter list of the interface method with the same name.
	/// ComVisible(false) hides these delegates from COM.
	/// </summary>
	[ComVisible(false)]
	public delegate void EButton_ClickEventHandler(
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EButton_BeforeRightClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EButton_BeforeDoubleClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EButton_MoveEventHandler();

	[ComVisible(false)]
	public delegate void EButton_BeforeDeleteEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void EButton_StateChangedEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void EButton_MouseOverEventHandler();

	[ComVisible(false)]
	public delegate void EButton_MouseOutEventHandler();

	[ComVisible(false)]
	public delegate void EButton_ToolTipTextEventHandler(
		[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

	/// <summary>
	/// This delegate keeps the same BSTR marshalling as TimeRangeChange, so the two times stay
	/// strings.
	/// </summary>
	[ComVisible(false)]
	public delegate void EButton_TimeRangeChangeEventHandler(
		[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
		[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
}
