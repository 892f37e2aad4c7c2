/*
 * Declares a hidden COM interface through which managed code calls a native tree control by vtable
 * slot; ComImport and the Guid bind it to an existing native interface rather than a managed
 * implementation. Each property other than ServerList and SelectedNodes is a get_/set_ method pair
 * sharing one DispId. Every parameter is declared [In, Out] ref, so callers must pass assignable
 * variables and may find them changed on return. Member order is the native slot order, so
 * inserting, removing or reordering members sends every later call to the wrong native entry.
 */
namespace PISDKCtl {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The Guid must equal the native interface's IID, because casting a COM object to this type
    /// queries for it; a mismatch makes the cast throw InvalidCastException.
    /// </summary>
    [ComImport()]
    [Guid("A6B6643D-156D-43C7-95D2-8AA55063BB2B")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface MDBTree___v1 {
        /// <summary>
        /// Never called: the runtime treats a SpecialName method named _VtblGap as a placeholder
        /// for skipped native slots, with the number after Gap giving the count. It lines
        /// ServerList's getter up with its native slot, and removing it shifts every member below.
        /// </summary>
        [SpecialName]
        void _VtblGap7_482();
        
        /// <summary>
        /// Only a getter is declared, so the list is assigned through setServerList, which has its
        /// own DispId.
        /// </summary>
        [DispId(0x680300FD)]
        System.Array ServerList {
            [DispId(0x680300FD)]
            get;
        }
        
        /// <summary>
        /// The array crosses as a SAFEARRAY, and because it is ref the native side may hand back a
        /// different array in the caller's variable.
        /// </summary>
        [DispId(0x600300FE)]
        void setServerList([In()] [Out()] ref Array allServers);
        
        [DispId(0x680300FC)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Images();
        
        [DispId(0x680300FC)]
        void set_Images([In()] [Out()] [MarshalAs(UnmanagedType.IDispatch)] ref object value);
        
        [DispId(0x680300FA)]
        MDBStyles get_ViewStyle();
        
        [DispId(0x680300FA)]
        void set_ViewStyle([In()] [Out()] ref MDBStyles value);
        
        [DispId(0x680300F9)]
        bool get_DisableAutoRefresh();
        
        [DispId(0x680300F9)]
        void set_DisableAutoRefresh([In()] [Out()] ref bool value);
        
        [DispId(0x680300F8)]
        bool get_DisableContextMenus();
        
        [DispId(0x680300F8)]
        void set_DisableContextMenus([In()] [Out()] ref bool value);
        
        [DispId(0x680300F7)]
        bool get_DisableItemInvoke();
        
        [DispId(0x680300F7)]
        void set_DisableItemInvoke([In()] [Out()] ref bool value);
        
        [DispId(0x680300F6)]
        bool get_DisableHeadings();
        
        [DispId(0x680300F6)]
        void set_DisableHeadings([In()] [Out()] ref bool value);
        
        [DispId(0x680300F5)]
        bool get_DisableAliases();
        
        [DispId(0x680300F5)]
        void set_DisableAliases([In()] [Out()] ref bool value);
        
        [DispId(0x680300F4)]
        bool get_DisableProperties();
        
        [DispId(0x680300F4)]
        void set_DisableProperties([In()] [Out()] ref bool value);
        
        [DispId(0x680300F3)]
        bool get_DisableOSIConfig();
        
        [DispId(0x680300F3)]
        void set_DisableOSIConfig([In()] [Out()] ref bool value);
        
        [DispId(0x680300F2)]
        bool get_ShowPIUnitsOnly();
        
        [DispId(0x680300F2)]
        void set_ShowPIUnitsOnly([In()] [Out()] ref bool value);
        
        [DispId(0x680300F1)]
        bool get_AutoExpandData();
        
        [DispId(0x680300F1)]
        void set_AutoExpandData([In()] [Out()] ref bool value);
        
        [DispId(0x680300F0)]
        bool get_ShowDataValues();
        
        [DispId(0x680300F0)]
        void set_ShowDataValues([In()] [Out()] ref bool value);
        
        [DispId(0x680300EE)]
        bool get_ShowCheckBoxes();
        
        [DispId(0x680300EE)]
        void set_ShowCheckBoxes([In()] [Out()] ref bool value);
        
        [DispId(0x680300ED)]
        bool get_HideQueryDate();
        
        [DispId(0x680300ED)]
        void set_HideQueryDate([In()] [Out()] ref bool value);
        
        [DispId(0x680300EC)]
        bool get_MultiSelect();
        
        [DispId(0x680300EC)]
        void set_MultiSelect([In()] [Out()] ref bool value);
        
        [DispId(0x680300EB)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.StdFont get_Font();
        
        /// <summary>
        /// The font travels as a raw interface pointer, so the object passed must implement the
        /// StdFont interface or marshaling fails.
        /// </summary>
        [DispId(0x680300EB)]
        void set_Font([In()] [Out()] [MarshalAs(UnmanagedType.Interface)] ref stdole.StdFont value);
        
        [DispId(0x680300EA)]
        bool get_ShowPathAsToolTip();
        
        [DispId(0x680300EA)]
        void set_ShowPathAsToolTip([In()] [Out()] ref bool value);
        
        [DispId(0x680300E9)]
        bool get_enabled();
        
        [DispId(0x680300E9)]
        void set_enabled([In()] [Out()] ref bool value);
        
        [DispId(0x680300E8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PITimeServer.PITime get_queryDate();
        
        [DispId(0x680300E8)]
        void set_queryDate([In()] [Out()] [MarshalAs(UnmanagedType.Interface)] ref PITimeServer.PITime value);
        
        /// <summary>
        /// DateTime crosses COM as an OLE Automation DATE, a double, so very fine precision may not
        /// survive a round trip.
        /// </summary>
        [DispId(0x680300E7)]
        System.DateTime get_QueryStart();
        
        [DispId(0x680300E7)]
        void set_QueryStart([In()] [Out()] ref System.DateTime value);
        
        /// <summary>
        /// Read-only; the collection comes back as an interface pointer wrapped in a
        /// runtime-callable wrapper.
        /// </summary>
        [DispId(0x680300E6)]
        PISDKCommon.NamedValues SelectedNodes {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(0x680300E6)]
            get;
        }
        
        [DispId(0x600300FF)]
        void refreshTree();
        
        [DispId(0x60030100)]
        void resetTree();
        
        [DispId(0x60030101)]
        void setStyle([In()] [Out()] ref MDBStyles style);
        
        /// <summary>
        /// Without PreserveSig, a failing HRESULT surfaces as a COMException, and the int is the
        /// native method's retval.
        /// </summary>
        [DispId(0x60030102)]
        int setRootModules([In()] [Out()] ref Array fullPaths);
        
        [DispId(0x60030103)]
        int locateModule([In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string FullPath);
        
        [DispId(0x60030104)]
        int setNodeState([In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In()] [Out()] ref bool marked, [In()] [Out()] ref bool updateChildren);
        
        [DispId(0x60030105)]
        int setCheckedState([In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In()] [Out()] ref bool marked, [In()] [Out()] ref bool updateChildren, [In()] [Out()] ref bool makeVisible, [In()] [Out()] ref bool checkLinks);
        
        /// <summary>
        /// Struct marshals the result as a VARIANT, so it arrives as a boxed managed value whose
        /// type depends on what the native side stored.
        /// </summary>
        [DispId(0x60030106)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object setNodeImage([In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In()] [Out()] ref short imageIndex);
        
        /// <summary>
        /// The returned BSTR is copied into a managed string, and the marshaler frees the native
        /// one.
        /// </summary>
        [DispId(0x60030108)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getFullPathName([In()] [Out()] [MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode, [In()] [Out()] ref MDBPathNameStyles pathStyle);
        
        [DispId(0x6003010A)]
        short setMenuEnabledState([In()] [Out()] ref MDBNodeTypes modType, [In()] [Out()] ref bool enabled);
        
        [DispId(0x60030137)]
        void processEvents();
        
        /// <summary>
        /// Same convention as setRootModules: the short is the retval, and failures arrive as
        /// exceptions.
        /// </summary>
        [DispId(0x6003013B)]
        short showTopLevelModules([In()] [Out()] [MarshalAs(UnmanagedType.BStr)] ref string servName);
    }
}
