/*
 * Declares the COM contracts of a tree control so managed code can drive it. _MDBTree carries the
 * control's settings as get_/set_ property pairs, plus commands that refresh or reset the tree and
 * locate, mark, check or re-image nodes addressed by full path. __MDBTree lists the callbacks
 * whose signatures the __MDBTree_*EventHandler delegates copy. Neither interface has a body; the
 * runtime forwards each call to the COM object behind it. Every argument is passed by ref with
 * [In, Out], so callers must supply variables, and the control can write back into them.
 */
namespace PISDKCtl
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// No InterfaceType is given, so this is treated as a dual interface and calls go through
	/// vtable slots assigned in declaration order. Inserting, removing or reordering members shifts
	/// those slots and sends calls to the wrong method.
	/// </summary>
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("42B03428-32EC-4280-9057-68E22AEB82DA")]
	public interface _MDBTree
	{
		/// <summary>
		/// The Array travels as a SAFEARRAY. Because it is passed by ref, the variable passed in
		/// may refer to a different array after the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809598)]
		void setServerList([In, Out] ref Array allServers);

		/// <summary>
		/// A getter and setter sharing one DispId form the get and put halves of a single COM
		/// property. This value crosses as a bare IDispatch pointer rather than a typed interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027324)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object get_Images();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027324)]
		void set_Images([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object A_1);

		/// <summary>
		/// ViewStyle is typed as the MDBStyles enum, the same type setStyle takes further down.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027322)]
		MDBStyles get_ViewStyle();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027322)]
		void set_ViewStyle([In, Out] ref MDBStyles A_1);

		/// <summary>
		/// This and the following boolean properties cross COM as VARIANT_BOOL, which is the
		/// default for bool in COM interface methods. True is therefore sent as -1 rather than 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027321)]
		bool get_DisableAutoRefresh();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027321)]
		void set_DisableAutoRefresh([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027320)]
		bool get_DisableContextMenus();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027320)]
		void set_DisableContextMenus([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027319)]
		bool get_DisableItemInvoke();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027319)]
		void set_DisableItemInvoke([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027318)]
		bool get_DisableHeadings();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027318)]
		void set_DisableHeadings([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027317)]
		bool get_DisableAliases();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027317)]
		void set_DisableAliases([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027316)]
		bool get_DisableProperties();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027316)]
		void set_DisableProperties([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027315)]
		bool get_DisableOSIConfig();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027315)]
		void set_DisableOSIConfig([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027314)]
		bool get_ShowPIUnitsOnly();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027314)]
		void set_ShowPIUnitsOnly([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027313)]
		bool get_AutoExpandData();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027313)]
		void set_AutoExpandData([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027312)]
		bool get_ShowDataValues();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027312)]
		void set_ShowDataValues([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027310)]
		bool get_ShowCheckBoxes();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027310)]
		void set_ShowCheckBoxes([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027309)]
		bool get_HideQueryDate();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027309)]
		void set_HideQueryDate([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027308)]
		bool get_MultiSelect();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027308)]
		void set_MultiSelect([In, Out] ref bool A_1);

		/// <summary>
		/// Font is exchanged as a stdole.StdFont interface pointer rather than a managed font type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027307)]
		[return: MarshalAs(UnmanagedType.Interface)]
		stdole.StdFont get_Font();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027307)]
		void set_Font([In, Out, MarshalAs(UnmanagedType.Interface)] ref stdole.StdFont A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027306)]
		bool get_ShowPathAsToolTip();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027306)]
		void set_ShowPathAsToolTip([In, Out] ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027305)]
		bool get_enabled();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027305)]
		void set_enabled([In, Out] ref bool A_1);

		/// <summary>
		/// queryDate carries its time as a PITimeServer.PITime interface, while QueryStart below
		/// uses a plain DateTime.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027304)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PITimeServer.PITime get_queryDate();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027304)]
		void set_queryDate([In, Out, MarshalAs(UnmanagedType.Interface)] ref PITimeServer.PITime A_1);

		/// <summary>
		/// A DateTime crosses COM as an OLE Automation DATE, a floating-point day count, so it is
		/// converted on the way in and out.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027303)]
		DateTime get_QueryStart();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1745027303)]
		void set_QueryStart([In, Out] ref DateTime A_1);

		/// <summary>
		/// refreshTree and resetTree take no arguments and return nothing. Without PreserveSig, a
		/// failure HRESULT from the control surfaces here as a COMException rather than a return
		/// code.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809599)]
		void refreshTree();
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809600)]
		void resetTree();
		/// <summary>
		/// The style is passed by ref, so a constant enum member must first be copied into a local
		/// variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809601)]
		void setStyle([In, Out] ref MDBStyles style);
		/// <summary>
		/// fullPaths travels as a SAFEARRAY, and the int result is handed back from the control
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809602)]
		int setRootModules([In, Out] ref Array fullPaths);
		/// <summary>
		/// The path string is marshaled as a BSTR. Because it is passed by ref, the control may
		/// hand back a different string in the same variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809603)]
		int locateModule([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath);
		/// <summary>
		/// marked and updateChildren are separate by-ref flags. In C# each needs its own bool
		/// variable, since literals cannot be passed by ref.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809604)]
		int setNodeState([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref bool marked, [In, Out] ref bool updateChildren);
		/// <summary>
		/// This follows the same pattern as setNodeState with two more flags, makeVisible and
		/// checkLinks. All five arguments are by ref and may be written back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809605)]
		int setCheckedState([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref bool marked, [In, Out] ref bool updateChildren, [In, Out] ref bool makeVisible, [In, Out] ref bool checkLinks);
		/// <summary>
		/// UnmanagedType.Struct on an object return means a VARIANT, so the result arrives as
		/// whatever boxed type the control put in it. imageIndex is a 16-bit short, which limits it
		/// to -32768 through 32767.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809606)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object setNodeImage([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref short imageIndex);
		/// <summary>
		/// Takes an MDBNode interface pointer and an MDBPathNameStyles option, both by ref, and
		/// returns a BSTR converted to a managed string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809608)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string getFullPathName([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode, [In, Out] ref MDBPathNameStyles pathStyle);
		/// <summary>
		/// Takes an MDBNodeTypes value and a bool, both by ref, and returns a short straight from
		/// the control.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809610)]
		short setMenuEnabledState([In, Out] ref MDBNodeTypes modType, [In, Out] ref bool enabled);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809655)]
		void processEvents();
		/// <summary>
		/// servName is sent as a BSTR by ref, and the short result is returned from the control as
		/// is.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809659)]
		short showTopLevelModules([In, Out, MarshalAs(UnmanagedType.BStr)] ref string servName);
	}

	/// <summary>
	/// Declared InterfaceIsIDispatch, so members are reached through IDispatch by DispId alone and
	/// declaration order has no effect. mouseClickEvent with DispId 9 sitting before errorEvent
	/// with DispId 8 therefore changes nothing, but altering any DispId breaks the match.
	/// </summary>
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("37A568C3-A117-45EA-B8AB-713FF9E027B1"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface __MDBTree
	{
		/// <summary>
		/// rightClick is a bool flag, selectionType a 16-bit short, and treeNode an MDBNode
		/// interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
		void nodeSelectedEvent([In, Out] ref bool rightClick, [In, Out] ref short selectionType, [In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
		void menuItemSelectedEvent([In, Out, MarshalAs(UnmanagedType.BStr)] ref string menuName, [In, Out, MarshalAs(UnmanagedType.BStr)] ref string itemName, [In, Out] ref short itemIndex, [In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
		void nodeExpandingEvent([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
		void nodeCheckedChangedEvent([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);
		/// <summary>
		/// The source and destination modules arrive as untyped IDispatch objects. srcType and
		/// destType give their MDBNodeTypes next to them.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
		void dataModifiedEvent([In, Out] ref MDBModifyTypes actionType, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object srcModule, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object destModule, [In, Out] ref MDBNodeTypes srcType, [In, Out] ref MDBNodeTypes destType);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
		void dragStartEvent([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);
		/// <summary>
		/// dragEndEvent carries no node argument, only the destination's MDBNodeTypes value and an
		/// IDispatch module object.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
		void dragEndEvent([In, Out] ref MDBNodeTypes dstType, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object dstModule);
		/// <summary>
		/// Button and keyCodeMask are shorts, the position is a pair of floats, and the node comes
		/// as an MDBNode interface pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
		void mouseClickEvent([In, Out] ref short Button, [In, Out] ref float x, [In, Out] ref float y, [In, Out] ref short keyCodeMask, [In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);
		/// <summary>
		/// errMsg arrives as a BSTR converted to a managed string.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
		void errorEvent([In, Out, MarshalAs(UnmanagedType.BStr)] ref string errMsg);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
		void dblClickEvent();
		/// <summary>
		/// handled is the only argument beyond those of nodeSelectedEvent. Because it is [In, Out]
		/// by ref, a value a handler assigns to it is returned to the control.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
		void nodePreSelectEvent([In, Out] ref bool rightClick, [In, Out] ref short selectionType, [In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode, [In, Out] ref short handled);
	}

}
