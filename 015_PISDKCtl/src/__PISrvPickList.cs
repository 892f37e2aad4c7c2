/*
 * Declares the managed COM interop surface of a server pick-list ActiveX control. It includes a
 * coclass, two hidden property interfaces, a dual interface, the outgoing dispatch event
 * interface, and one delegate type per event. Calls on the coclass and interfaces go through
 * InternalCall stubs that the runtime binds to the COM object, with strings marshalled as BSTR.
 * The coclass names __PISrvPickList as its source interface. By the interop event convention,
 * subscriptions to its Click and key events are served by __PISrvPickList_EventProvider, which
 * connects __PISrvPickList_SinkHelper objects that implement __PISrvPickList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using PISDK;

namespace PISDKCtl
{
	/// <summary>
	/// Coclass defintion for PISrvPickListClass
	/// </summary>

	[ClassInterface(ClassInterfaceType.None)]
	[Guid("FBB0E3AF-0D46-11D3-81B7-006097DFAC16")]
	[ComSourceInterfaces("PISDKCtl.__PISrvPickList\0\0")]
	[TypeLibType(TypeLibTypeFlags.FControl)]
	[ComImport]
	public class PISrvPickListClass : PISDKCtl._PISrvPickList,  PISDKCtl.PISrvPickList, PISDKCtl.__PISrvPickList_Event
	{
		/// <summary>
		/// The getter and setter carry the same DispId, so through IDispatch they are one property,
		/// SelectedServerName, rather than two members.
		/// </summary>
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string get_SelectedServerName();
		/// <summary>
		/// The value is passed by ref with In and Out, so the COM side may write a string back into
		/// the caller's variable. A C# property setter cannot take its value by ref, which is why
		/// this is declared as a method.
		/// </summary>
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_SelectedServerName([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);

		/// <summary>
		/// ConnectionPreference follows the same get/set pairing under its own shared DispId.
		/// </summary>
		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string get_ConnectionPreference();
		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void set_ConnectionPreference([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);
		/// <summary>
		/// These extern events have no body; adding or removing a handler goes through the event
		/// provider, which connects a sink to the control's connection point.
		/// </summary>
		public virtual extern event __PISrvPickList_ClickEventHandler Click;
		public virtual extern event __PISrvPickList_KeyDownEventHandler KeyDown;
		public virtual extern event __PISrvPickList_KeyPressEventHandler KeyPress;
		public virtual extern event __PISrvPickList_KeyUpEventHandler KeyUp;

	}

	/// <summary>
	/// Hidden interface listing the control's properties; casting the wrapped object to it queries
	/// the COM object for this interface's GUID.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[Guid("D7BC408F-28E6-11D3-81B8-006097DFAC16")]
	[ComImport]
	public interface PISrvPickList___v0
	{
		/// <summary>
		/// Placeholder occupying vtable slots, so the members declared after it are called at their
		/// positions in the native vtable; it is not meant to be called.
		/// </summary>
		void _VtblGap7_482();

		/// <summary>
		/// Read-only, returned as a BSTR.
		/// </summary>
		[DispId(1745027075)]
		string BuildDate
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027075)]
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
		}

		/// <summary>
		/// Boolean read/write property; the setter takes its value in only.
		/// </summary>
		[DispId(1745027074)]
		bool ConnectOnSelect
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027074)]
				get;
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027074)]
				[param: In]
				set;
		}

		/// <summary>
		/// Property holding a PISDK.Server, marshalled as a COM interface pointer in both
		/// directions.
		/// </summary>
		[DispId(1745027073)]
		PISDK.Server SelectedServer
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027073)]
				[return: MarshalAs(UnmanagedType.Interface)]
				get;
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027073)]
				[param: In]
				[param: MarshalAs(UnmanagedType.Interface)]
				set;
		}

		/// <summary>
		/// Read-only string property.
		/// </summary>
		[DispId(1745027072)]
		string version
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027072)]
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
		}

		/// <summary>
		/// Boolean read/write property with its own DispId.
		/// </summary>
		[DispId(1745027077)]
		bool ShowCollectiveMembers
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027077)]
				get;
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027077)]
				[param: In]
				set;
		}

		/// <summary>
		/// The same two method pairs as on the coclass, with the same DispIds, so late-bound calls
		/// through either route resolve to the same members.
		/// </summary>
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		String get_SelectedServerName();
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void set_SelectedServerName([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);

		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		String get_ConnectionPreference();
		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void set_ConnectionPreference([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);

	}

	/// <summary>
	/// Same member list and order as PISrvPickList___v0 but under a different GUID, so a cast to it
	/// asks the COM object for a separate interface ID.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[Guid("02FE7526-37C4-4C45-85E1-762FA11EC29B")]
	[ComImport]
	public interface PISrvPickList___v1
	{
		/// <summary>
		/// Vtable placeholder, as in the other hidden interface, keeping the later members at their
		/// native slots.
		/// </summary>
		void _VtblGap7_482();

		[DispId(1745027075)]
		string BuildDate
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027075)]
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
		}

		[DispId(1745027074)]
		bool ConnectOnSelect
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027074)]
				get;
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027074)]
				[param: In]
				set;
		}

		[DispId(1745027073)]
		PISDK.Server SelectedServer
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027073)]
				[return: MarshalAs(UnmanagedType.Interface)]
				get;
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027073)]
				[param: In]
				[param: MarshalAs(UnmanagedType.Interface)]
				set;
		}

		[DispId(1745027072)]
		string version
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027072)]
				[return: MarshalAs(UnmanagedType.BStr)]
				get;
		}

		[DispId(1745027077)]
		bool ShowCollectiveMembers
		{
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027077)]
				get;
				[MethodImpl(MethodImplOptions.InternalCall)]
				[DispId(1745027077)]
				[param: In]
				set;
		}

		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		String get_SelectedServerName();
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void set_SelectedServerName([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);

		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		String get_ConnectionPreference();
		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void set_ConnectionPreference([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);
	}

	/// <summary>
	/// Dual, dispatchable interface implemented by the coclass; it exposes only the
	/// SelectedServerName and ConnectionPreference method pairs.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	[Guid("6D542B23-8D40-4FE4-B0CA-B942A7452116")]
	[ComImport]
	public interface _PISrvPickList
	{
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		String get_SelectedServerName();
		[DispId(1745027076)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void set_SelectedServerName([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);

		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		String get_ConnectionPreference();
		[DispId(1745027078)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void set_ConnectionPreference([MarshalAs(UnmanagedType.BStr), In, Out] ref string value);
	}

	/// <summary>
	/// Event Interface declaration for PISrvPickList
	/// </summary>
	[InterfaceType( ComInterfaceType.InterfaceIsIDispatch ), TypeLibType( TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable ), Guid("5A22DD9E-83E4-4CBE-B0F8-ADA15EEBE165") ]
	[ComImport]
	public interface __PISrvPickList
	{
		/// <summary>
		/// DispIds 1 to 4 are what IDispatch::Invoke uses to route an incoming event to a method,
		/// so they must match the ids the control raises. PreserveSig keeps the signature as
		/// written, without HRESULT-to-exception translation.
		/// </summary>
		[DispId( 1) ]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Click();

		/// <summary>
		/// KeyCode and Shift are by ref with In and Out, so a handler's changes are passed back to
		/// the control.
		/// </summary>
		[DispId( 2) ]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void KeyDown([In, Out] ref  short  KeyCode,[In, Out] ref  short  Shift);

		/// <summary>
		/// The single key value is by ref, so a handler may replace it before the control
		/// continues.
		/// </summary>
		[DispId( 3) ]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void KeyPress([In, Out] ref  short  KeyAscii);

		/// <summary>
		/// Same by-ref key and shift pair as KeyDown.
		/// </summary>
		[DispId( 4) ]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void KeyUp([In, Out] ref  short  KeyCode,[In, Out] ref  short  Shift);

	}

	/// <summary>
	/// Event EventHandler declaration for PISrvPickList
	/// </summary>
	[ComVisible(false)]	
	public delegate void __PISrvPickList_ClickEventHandler();

	/// <summary>
	/// Event EventHandler declaration for PISrvPickList
	/// </summary>
	[ComVisible(false)]	
	public delegate void __PISrvPickList_KeyDownEventHandler([In, Out] ref  short  KeyCode,[In, Out] ref  short  Shift);

	/// <summary>
	/// Event EventHandler declaration for PISrvPickList
	/// </summary>
	[ComVisible(false)]	
	public delegate void __PISrvPickList_KeyPressEventHandler([In, Out] ref  short  KeyAscii);

	/// <summary>
	/// Event EventHandler declaration for PISrvPickList
	/// </summary>
	[ComVisible(false)]	
	public delegate void __PISrvPickList_KeyUpEventHandler([In, Out] ref  short  KeyCode,[In, Out] ref  short  Shift);

}
