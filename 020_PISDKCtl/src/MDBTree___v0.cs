/*
 * Declares the managed side of a hidden COM interface for a tree control that .NET code uses to
 * read and set display options, load servers or root modules, and locate, mark, check or re-image
 * nodes by their full path string. Calls are bound through the native vtable, so the order of
 * members and the slot placeholder at the top must match the native layout exactly. Most options
 * are get_/set_ method pairs that share one dispatch id, and every setter takes its value by ref,
 * so callers must pass a variable rather than a literal.
 */
namespace PISDKCtl
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid makes the runtime request the native interface by this IID, so
    /// changing the Guid makes casts from the control's object fail.
    /// </summary>
    [ComImport, Guid("C9A39322-7F1D-449D-AE9A-653F9855DCBC"), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface MDBTree___v0
    {
        /// <summary>
        /// The runtime treats a _VtblGap method as reserved vtable slots rather than a callable
        /// member, which pushes every later method onto its matching native slot; removing or
        /// moving it would send each call below to the wrong native function.
        /// </summary>
        [SpecialName]
        void _VtblGap7_482();
        /// <summary>
        /// Read-only here; the list is supplied through setServerList, which is a separate method
        /// with its own dispatch id rather than a property setter.
        /// </summary>
        [DispId(0x680300fd)]
        Array ServerList { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300fd)] get; }
        /// <summary>
        /// The array is marshaled in both directions, so after the call the caller's variable may
        /// refer to whatever array the native side hands back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x600300fe)]
        void setServerList([In, Out] ref Array allServers);
        /// <summary>
        /// Images is exposed only as an IDispatch object, so the image list's own type is not
        /// checked on the managed side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x680300fc)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Images();
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x680300fc)]
        void set_Images([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object A_1);
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x680300fa)]
        MDBStyles get_ViewStyle();
        /// <summary>
        /// Setting ViewStyle and calling setStyle are separate entry points with different dispatch
        /// ids, though both take an MDBStyles by ref.
        /// </summary>
        [SpecialName, DispId(0x680300fa), MethodImpl(MethodImplOptions.InternalCall)]
        void set_ViewStyle([In, Out] ref MDBStyles A_1);
        /// <summary>
        /// Each boolean option from here through MultiSelect follows the same pattern: a getter and
        /// a ref setter that share one dispatch id.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300f9)]
        bool get_DisableAutoRefresh();
        [SpecialName, DispId(0x680300f9), MethodImpl(MethodImplOptions.InternalCall)]
        void set_DisableAutoRefresh([In, Out] ref bool A_1);
        [SpecialName, DispId(0x680300f8), MethodImpl(MethodImplOptions.InternalCall)]
        bool get_DisableContextMenus();
        [SpecialName, DispId(0x680300f8), MethodImpl(MethodImplOptions.InternalCall)]
        void set_DisableContextMenus([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300f7), SpecialName]
        bool get_DisableItemInvoke();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300f7), SpecialName]
        void set_DisableItemInvoke([In, Out] ref bool A_1);
        [DispId(0x680300f6), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        bool get_DisableHeadings();
        [SpecialName, DispId(0x680300f6), MethodImpl(MethodImplOptions.InternalCall)]
        void set_DisableHeadings([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300f5), SpecialName]
        bool get_DisableAliases();
        [DispId(0x680300f5), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_DisableAliases([In, Out] ref bool A_1);
        [SpecialName, DispId(0x680300f4), MethodImpl(MethodImplOptions.InternalCall)]
        bool get_DisableProperties();
        [DispId(0x680300f4), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_DisableProperties([In, Out] ref bool A_1);
        [DispId(0x680300f3), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        bool get_DisableOSIConfig();
        [DispId(0x680300f3), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_DisableOSIConfig([In, Out] ref bool A_1);
        [DispId(0x680300f2), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        bool get_ShowPIUnitsOnly();
        [DispId(0x680300f2), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_ShowPIUnitsOnly([In, Out] ref bool A_1);
        [DispId(0x680300f1), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        bool get_AutoExpandData();
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(0x680300f1)]
        void set_AutoExpandData([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300f0), SpecialName]
        bool get_ShowDataValues();
        [DispId(0x680300f0), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_ShowDataValues([In, Out] ref bool A_1);
        [DispId(0x680300ee), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        bool get_ShowCheckBoxes();
        [SpecialName, DispId(0x680300ee), MethodImpl(MethodImplOptions.InternalCall)]
        void set_ShowCheckBoxes([In, Out] ref bool A_1);
        [DispId(0x680300ed), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        bool get_HideQueryDate();
        [DispId(0x680300ed), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_HideQueryDate([In, Out] ref bool A_1);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300ec)]
        bool get_MultiSelect();
        [DispId(0x680300ec), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_MultiSelect([In, Out] ref bool A_1);
        /// <summary>
        /// The font crosses as the OLE standard font interface, so callers need a stdole.StdFont
        /// object rather than a System.Drawing font.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300eb)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.StdFont get_Font();
        [SpecialName, DispId(0x680300eb), MethodImpl(MethodImplOptions.InternalCall)]
        void set_Font([In, Out, MarshalAs(UnmanagedType.Interface)] ref stdole.StdFont A_1);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300ea)]
        bool get_ShowPathAsToolTip();
        [DispId(0x680300ea), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_ShowPathAsToolTip([In, Out] ref bool A_1);
        [DispId(0x680300e9), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        bool get_enabled();
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300e9)]
        void set_enabled([In, Out] ref bool A_1);
        /// <summary>
        /// queryDate is a PITime interface and QueryStart is a DateTime, with distinct dispatch
        /// ids; nothing here shows how the two relate, so setting one should not be assumed to
        /// update the other.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300e8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PITimeServer.PITime get_queryDate();
        [DispId(0x680300e8), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        void set_queryDate([In, Out, MarshalAs(UnmanagedType.Interface)] ref PITimeServer.PITime A_1);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300e7)]
        DateTime get_QueryStart();
        [SpecialName, DispId(0x680300e7), MethodImpl(MethodImplOptions.InternalCall)]
        void set_QueryStart([In, Out] ref DateTime A_1);
        /// <summary>
        /// The selection is returned as a NamedValues collection and has no setter; nodes are
        /// marked through setNodeState or setCheckedState instead.
        /// </summary>
        [DispId(0x680300e6)]
        PISDKCommon.NamedValues SelectedNodes { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300e6)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x600300ff)]
        void refreshTree();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030100)]
        void resetTree();
        [DispId(0x60030101), MethodImpl(MethodImplOptions.InternalCall)]
        void setStyle([In, Out] ref MDBStyles style);
        /// <summary>
        /// Takes full path strings in an array passed both ways and returns an int status whose
        /// meaning is defined by the native control.
        /// </summary>
        [DispId(0x60030102), MethodImpl(MethodImplOptions.InternalCall)]
        int setRootModules([In, Out] ref Array fullPaths);
        [DispId(0x60030103), MethodImpl(MethodImplOptions.InternalCall)]
        int locateModule([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath);
        /// <summary>
        /// Nodes are addressed by a full path string marshaled as a BSTR; updateChildren tells the
        /// control whether the mark should also apply below that node.
        /// </summary>
        [DispId(0x60030104), MethodImpl(MethodImplOptions.InternalCall)]
        int setNodeState([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref bool marked, [In, Out] ref bool updateChildren);
        /// <summary>
        /// This extends setNodeState with two more flags, makeVisible and checkLinks, all passed by
        /// ref in the order shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030105)]
        int setCheckedState([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref bool marked, [In, Out] ref bool updateChildren, [In, Out] ref bool makeVisible, [In, Out] ref bool checkLinks);
        /// <summary>
        /// The result crosses as a VARIANT and arrives as a boxed object, so callers must inspect
        /// its runtime type before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030106)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object setNodeImage([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref short imageIndex);
        /// <summary>
        /// Turns a node object back into a path string, with pathStyle choosing the format of the
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030108)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getFullPathName([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode, [In, Out] ref MDBPathNameStyles pathStyle);
        /// <summary>
        /// The enabled state is set per node type rather than per node, and a short code is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003010a)]
        short setMenuEnabledState([In, Out] ref MDBNodeTypes modType, [In, Out] ref bool enabled);
        /// <summary>
        /// Its name suggests it lets the control handle pending work during long operations, but
        /// the effect is determined by the native control.
        /// </summary>
        [DispId(0x60030137), MethodImpl(MethodImplOptions.InternalCall)]
        void processEvents();
        /// <summary>
        /// The server is named by a BSTR passed by ref, and the short return value comes from the
        /// native control.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003013b)]
        short showTopLevelModules([In, Out, MarshalAs(UnmanagedType.BStr)] ref string servName);
    }
}
