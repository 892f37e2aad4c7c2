/*
 * Declares the EEllipse COM dispatch interface and a matching set of ten delegates. ComImport ties
 * the interface to an existing COM type identified by its Guid, so the runtime dispatches calls
 * through IDispatch by DispId. The callbacks report coordinates, allow cancellation by setting a
 * by-reference flag, let the receiver rewrite tooltip text, and pass start and end times as
 * strings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{

	/// <summary>
	/// The flags are combined and cast to Int16 to suit the attribute constructor. This marks the
	/// interface as hidden and dispatchable.
	/// </summary>
	[TypeLibType(((System.Int16)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)))]
	[Guid("A5379D14-45A0-11D1-AAB1-00A0C923693B")]
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface EEllipse
	{

		/// <summary>
		/// The DispId, not the method name or position, is what IDispatch uses to route a call, so
		/// these values must not change.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Click(int lvarX, int lvarY);


		/// <summary>
		/// A ref bool lets the receiver set bCancelDefault and hand its decision back to the
		/// caller.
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
		/// The ref BSTR parameter lets a handler return new tooltip text to the caller.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ToolTipText(
			[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

		/// <summary>
		/// Both times are passed in as BSTR strings and are not parsed here.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void TimeRangeChange(
			[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
			[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
	}

	/// <summary>
	/// The delegates repeat the interface signatures. ComVisible(false) keeps them out of COM
	/// registration.
	/// </summary>
	[ComVisible(false)]
	public delegate void EEllipse_ClickEventHandler(
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EEllipse_BeforeRightClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EEllipse_BeforeDoubleClickEventHandler(
		ref bool bCancelDefault,
		int lvarX, int lvarY);

	[ComVisible(false)]
	public delegate void EEllipse_MoveEventHandler();

	[ComVisible(false)]
	public delegate void EEllipse_BeforeDeleteEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void EEllipse_StateChangedEventHandler(
		ref bool bCancelDefault);

	[ComVisible(false)]
	public delegate void EEllipse_MouseOverEventHandler();

	[ComVisible(false)]
	public delegate void EEllipse_MouseOutEventHandler();

	/// <summary>
	/// The delegate keeps the BSTR marshalling and the by-reference direction of ToolTipText.
	/// </summary>
	[ComVisible(false)]
	public delegate void EEllipse_ToolTipTextEventHandler(
		[MarshalAs(UnmanagedType.BStr)] ref System.String ToolTip);

	[ComVisible(false)]
	public delegate void EEllipse_TimeRangeChangeEventHandler(
		[MarshalAs(UnmanagedType.BStr)] System.String StartTime,
		[MarshalAs(UnmanagedType.BStr)] System.String EndTime);
}
