/*
 * Binds to a COM dispatch interface named EConnector and pairs it with ten managed delegates, one
 * for each of its callbacks. The interface is imported by Guid and dispatched through IDispatch,
 * so calls are matched by DispId numbers and not by method position. Four of the callbacks pass a
 * boolean by reference that the receiver may change. ToolTipText lets the receiver rewrite a
 * string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{

	/// <summary>
	/// The Int16 cast fits the short parameter of the attribute. FDispatchable marks the interface
	/// as callable through IDispatch.
	/// </summary>
	[TypeLibType(((System.Int16)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)))]
	[Guid("306B906D-A78B-449C-BB04-0D5572D0FE69")]
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]

	public interface EConnector
	{

		/// <summary>
		/// DispIds here follow the same numbering as the other interfaces in this namespace.
		/// Changing one breaks the match with the COM type library.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Click(int lvarX, int lvarY);


		/// <summary>
		/// bCancelDefault is a ref parameter, so whatever value the handler leaves is what the
		/// caller reads after the call.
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
		/// The ref string lets a handler replace the tooltip text. The replacement is marshalled
		/// back as a BSTR.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ToolTipText(
			[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

		/// <summary>
		/// Start and end times are passed by value as BSTR strings, so a handler cannot change
		/// them.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void TimeRangeChange(
			[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
			[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
	}

	/// <summary>
	/// These delegates copy the interface signatures exactly. They are marked ComVisible(false),
	/// which keeps them out of the COM view.
	/// </summary>
	[ComVisible(false)]
	public delegate void EConnector_ClickEventHandler(
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EConnector_BeforeRightClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EConnector_BeforeDoubleClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EConnector_MoveEventHandler();

	[ComVisible(false)]
	public delegate void EConnector_BeforeDeleteEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void EConnector_StateChangedEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void EConnector_MouseOverEventHandler();

	[ComVisible(false)]
	public delegate void EConnector_MouseOutEventHandler();

	/// <summary>
	/// The ref string keeps the same meaning it has in the interface method.
	/// </summary>
	[ComVisible(false)]
	public delegate void EConnector_ToolTipTextEventHandler(
		[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

	[ComVisible(false)]
	public delegate void EConnector_TimeRangeChangeEventHandler(
		[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
		[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
}
