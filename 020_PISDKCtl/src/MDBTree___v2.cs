/*
 * Declares the COM interface that managed code uses to drive a tree control. Through it, code
 * reads and writes display flags, font, image list, query time and server list, and calls methods
 * that refresh, reset, locate, check or relabel nodes by full path. With no InterfaceType
 * attribute, a ComImport interface is dual, so every call goes through the object's vtable, and
 * member order must match slot order exactly, starting after the reserved gap. Each getter and
 * setter pair shares one DispId and forms a single property. Setters and most methods take
 * arguments by reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PISDKCtl
{
	
	/// <summary>
	/// The Guid is the interface ID that the runtime passes to QueryInterface when a COM object is
	/// cast to this type, so it must match the native interface. FHidden only hides the interface
	/// from type-library browsers.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[Guid("C5B4C4FD-BC99-49E5-9DC2-8F1D2F5DED79")]
	public interface MDBTree___v2
	{
		/// <summary>
		/// Runtime convention: a SpecialName method named _VtblGap reserves as many vtable slots as
		/// the number after its last underscore, here 482. The members below therefore bind to the
		/// slots after those 482. It must stay first, and it cannot be called.
		/// </summary>
		[SpecialName]
		void _VtblGap7_482();

		/// <summary>
		/// Only a getter is declared, so this property cannot be assigned from managed code. Server
		/// changes go through setServerList below.
		/// </summary>
		[DispId(1745027325)]
		Array ServerList
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1745027325)]
			get;
		}

		/// <summary>
		/// The array is passed by reference with In and Out, so the marshaler copies it back after
		/// the call. The caller's variable may then hold whatever the control left in it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809598)]
		void setServerList([In][Out]ref Array allServers);

		/// <summary>
		/// The image object is marshaled as an IDispatch pointer, so any value passed to the setter
		/// must support IDispatch.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027324)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object get_Images();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027324)]
		void set_Images([In][Out][MarshalAs(UnmanagedType.IDispatch)]ref object A_1);

		/// <summary>
		/// Like every setter here, the value goes by reference rather than by value, because the
		/// vtable layout declares these arguments as in/out.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027322)]
		MDBStyles get_ViewStyle();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027322)]
		void set_ViewStyle([In][Out]ref MDBStyles A_1);

		/// <summary>
		/// In COM interop, bool parameters and returns marshal as VARIANT_BOOL by default, where
		/// true is -1 and false is 0. The same applies to every flag pair that follows.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027321)]
		bool get_DisableAutoRefresh();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027321)]
		void set_DisableAutoRefresh([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027320)]
		bool get_DisableContextMenus();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027320)]
		void set_DisableContextMenus([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027319)]
		bool get_DisableItemInvoke();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027319)]
		void set_DisableItemInvoke([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027318)]
		bool get_DisableHeadings();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027318)]
		void set_DisableHeadings([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027317)]
		bool get_DisableAliases();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027317)]
		void set_DisableAliases([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027316)]
		bool get_DisableProperties();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027316)]
		void set_DisableProperties([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027315)]
		bool get_DisableOSIConfig();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027315)]
		void set_DisableOSIConfig([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027314)]
		bool get_ShowPIUnitsOnly();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027314)]
		void set_ShowPIUnitsOnly([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027313)]
		bool get_AutoExpandData();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027313)]
		void set_AutoExpandData([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027312)]
		bool get_ShowDataValues();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027312)]
		void set_ShowDataValues([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027310)]
		bool get_ShowCheckBoxes();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027310)]
		void set_ShowCheckBoxes([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027309)]
		bool get_HideQueryDate();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027309)]
		void set_HideQueryDate([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027308)]
		bool get_MultiSelect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027308)]
		void set_MultiSelect([In][Out]ref bool A_1);

		/// <summary>
		/// The font crosses as a COM interface pointer to the standard font object, not as a
		/// managed font type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027307)]
		[return: MarshalAs(UnmanagedType.Interface)]
		stdole.StdFont get_Font();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027307)]
		void set_Font([In][Out][MarshalAs(UnmanagedType.Interface)]ref stdole.StdFont A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027306)]
		bool get_ShowPathAsToolTip();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027306)]
		void set_ShowPathAsToolTip([In][Out]ref bool A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027305)]
		bool get_enabled();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027305)]
		void set_enabled([In][Out]ref bool A_1);

		/// <summary>
		/// Two query-time members exist. queryDate carries a PITime interface pointer, while
		/// QueryStart below carries a DateTime, which COM interop marshals as an OLE DATE value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027304)]
		[return: MarshalAs(UnmanagedType.Interface)]
		PITimeServer.PITime get_queryDate();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027304)]
		void set_queryDate([In][Out][MarshalAs(UnmanagedType.Interface)]ref PITimeServer.PITime A_1);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027303)]
		DateTime get_QueryStart();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[SpecialName]
		[DispId(1745027303)]
		void set_QueryStart([In][Out]ref DateTime A_1);

		/// <summary>
		/// Read-only here. The selection comes back as a NamedValues interface pointer.
		/// </summary>
		[DispId(1745027302)]
		PISDKCommon.NamedValues SelectedNodes
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1745027302)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809599)]
		void refreshTree();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809600)]
		void resetTree();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809601)]
		void setStyle([In][Out]ref MDBStyles style);

		/// <summary>
		/// Full paths go as an array by reference and may be copied back after the call. The int
		/// result is passed through unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809602)]
		int setRootModules([In][Out]ref Array fullPaths);

		/// <summary>
		/// Strings in these node methods marshal as BSTR by reference, so the callee may hand back
		/// a replacement string in the caller's variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809603)]
		int locateModule([In][Out][MarshalAs(UnmanagedType.BStr)]ref string FullPath);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809604)]
		int setNodeState([In][Out][MarshalAs(UnmanagedType.BStr)]ref string FullPath, [In][Out]ref bool marked, [In][Out]ref bool updateChildren);

		/// <summary>
		/// All five arguments are in/out references, including the three bool options, which cross
		/// as VARIANT_BOOL.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809605)]
		int setCheckedState([In][Out][MarshalAs(UnmanagedType.BStr)]ref string FullPath, [In][Out]ref bool marked, [In][Out]ref bool updateChildren, [In][Out]ref bool makeVisible, [In][Out]ref bool checkLinks);

		/// <summary>
		/// UnmanagedType.Struct on an object return means the result arrives as a VARIANT and is
		/// unpacked to the matching managed type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809606)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object setNodeImage([In][Out][MarshalAs(UnmanagedType.BStr)]ref string FullPath, [In][Out]ref short imageIndex);

		/// <summary>
		/// The node is passed as an interface pointer by reference, together with a path-style
		/// enum, and the path text returns as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809608)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string getFullPathName([In][Out][MarshalAs(UnmanagedType.Interface)]ref MDBNode treeNode, [In][Out]ref MDBPathNameStyles pathStyle);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809610)]
		short setMenuEnabledState([In][Out]ref MDBNodeTypes modType, [In][Out]ref bool enabled);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809655)]
		void processEvents();

		/// <summary>
		/// The server name goes as a BSTR by reference, and the short result is returned as the
		/// control gives it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809659)]
		short showTopLevelModules([In][Out][MarshalAs(UnmanagedType.BStr)]ref string servName);
	}
}
