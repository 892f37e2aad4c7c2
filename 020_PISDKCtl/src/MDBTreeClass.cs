/*
 * Declares a managed wrapper for a COM control that shows a tree and raises events when its data
 * is changed, an item is double-clicked, a drag starts or ends, or an error occurs. Every member
 * is an extern stub, so the runtime forwards each call to the underlying COM object by dispatch
 * ID. Properties appear as get_/set_ method pairs that share one dispatch ID. Setters take their
 * value by ref with In and Out, so the new value goes to the control and any change the control
 * makes is copied back. Event handlers attach through the source interface named on the class.
 */
namespace PISDKCtl
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with no class interface means the runtime creates the COM object from this GUID,
    /// and every member below is a call into it rather than managed code. ComSourceInterfaces lists
    /// the outgoing interface whose calls become the events declared below; the list is written as
    /// a string ended by two null characters.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("A50024E8-14B9-4C27-97AD-6900744224BD"), TypeLibType(TypeLibTypeFlags.FControl), ComSourceInterfaces("PISDKCtl.__MDBTree\0\0")]
    public class MDBTreeClass : _MDBTree, MDBTree, __MDBTree_Event
    {
        /// <summary>
        /// Adding a handler to any of these five events connects it to the control's source
        /// interface, and removing the handler disconnects it. Handlers run when the COM object
        /// fires the matching callback, not on a managed schedule.
        /// </summary>
        public virtual extern event __MDBTree_dataModifiedEventEventHandler dataModifiedEvent;
        public virtual extern event __MDBTree_dblClickEventEventHandler dblClickEvent;
        public virtual extern event __MDBTree_dragEndEventEventHandler dragEndEvent;
        public virtual extern event __MDBTree_dragStartEventEventHandler dragStartEvent;
        public virtual extern event __MDBTree_errorEventEventHandler errorEvent;
        /// <summary>
        /// The array is passed by ref as a COM safe array, so any change the control makes to it is
        /// visible to the caller after the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x600300FE)]
        public virtual extern void setServerList([In, Out] ref Array allServers);
        /// <summary>
        /// The image collection crosses the boundary as a plain IDispatch pointer, so callers
        /// receive a late-bound object and must cast it themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300FC)][return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object get_Images();
        /// <summary>
        /// Shares its dispatch ID with get_Images, which makes the pair the get and put halves of
        /// one COM property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300FC)]
        public virtual extern void set_Images([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object A_1);
        /// <summary>
        /// Each property's getter and setter share a dispatch ID, and the setter's ref argument can
        /// be changed by the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300FA)]
        public virtual extern MDBStyles get_ViewStyle();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300FA)]
        public virtual extern void set_ViewStyle([In, Out] ref MDBStyles A_1);
        /// <summary>
        /// Each Disable flag is a separate dispatch property with its own ID, so setting one has no
        /// effect on the others at this layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F9)]
        public virtual extern bool get_DisableAutoRefresh();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F9)]
        public virtual extern void set_DisableAutoRefresh([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F8)]
        public virtual extern bool get_DisableContextMenus();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F8)]
        public virtual extern void set_DisableContextMenus([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F7)]
        public virtual extern bool get_DisableItemInvoke();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F7)]
        public virtual extern void set_DisableItemInvoke([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F6)]
        public virtual extern bool get_DisableHeadings();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F6)]
        public virtual extern void set_DisableHeadings([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F5)]
        public virtual extern bool get_DisableAliases();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F5)]
        public virtual extern void set_DisableAliases([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F4)]
        public virtual extern bool get_DisableProperties();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F4)]
        public virtual extern void set_DisableProperties([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F3)]
        public virtual extern bool get_DisableOSIConfig();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F3)]
        public virtual extern void set_DisableOSIConfig([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F2)]
        public virtual extern bool get_ShowPIUnitsOnly();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F2)]
        public virtual extern void set_ShowPIUnitsOnly([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F1)]
        public virtual extern bool get_AutoExpandData();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F1)]
        public virtual extern void set_AutoExpandData([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F0)]
        public virtual extern bool get_ShowDataValues();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300F0)]
        public virtual extern void set_ShowDataValues([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EE)]
        public virtual extern bool get_ShowCheckBoxes();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EE)]
        public virtual extern void set_ShowCheckBoxes([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300ED)]
        public virtual extern bool get_HideQueryDate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300ED)]
        public virtual extern void set_HideQueryDate([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EC)]
        public virtual extern bool get_MultiSelect();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EC)]
        public virtual extern void set_MultiSelect([In, Out] ref bool A_1);
        /// <summary>
        /// The font is marshalled as a COM interface pointer, so the caller and the control share
        /// the same font object rather than a copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EB)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern stdole.StdFont get_Font();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EB)]
        public virtual extern void set_Font([In, Out, MarshalAs(UnmanagedType.Interface)] ref stdole.StdFont A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EA)]
        public virtual extern bool get_ShowPathAsToolTip();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300EA)]
        public virtual extern void set_ShowPathAsToolTip([In, Out] ref bool A_1);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300E9)]
        public virtual extern bool get_enabled();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300E9)]
        public virtual extern void set_enabled([In, Out] ref bool A_1);
        /// <summary>
        /// The value crosses as a COM interface pointer, so the same time object is shared with the
        /// control.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300E8)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PITimeServer.PITime get_queryDate();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300E8)]
        public virtual extern void set_queryDate([In, Out, MarshalAs(UnmanagedType.Interface)] ref PITimeServer.PITime A_1);
        /// <summary>
        /// A DateTime marshals as a COM DATE value, which carries less precision than a .NET
        /// DateTime, so fine ticks can be lost on a round trip.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300E7)]
        public virtual extern DateTime get_QueryStart();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x680300E7)]
        public virtual extern void set_QueryStart([In, Out] ref DateTime A_1);
        /// <summary>
        /// Takes no arguments and returns nothing, so a failure shows up only as a COM exception or
        /// through errorEvent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x600300FF)]
        public virtual extern void refreshTree();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030100)]
        public virtual extern void resetTree();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030101)]
        public virtual extern void setStyle([In, Out] ref MDBStyles style);
        /// <summary>
        /// The paths array is passed by ref like the setServerList argument, and the int result
        /// comes straight from the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030102)]
        public virtual extern int setRootModules([In, Out] ref Array fullPaths);
        /// <summary>
        /// Strings cross as BSTRs, and because the parameter is ref the control may rewrite the
        /// caller's string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030103)]
        public virtual extern int locateModule([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath);
        /// <summary>
        /// All three arguments are ref, so the caller's variables may hold values changed by the
        /// control after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030104)]
        public virtual extern int setNodeState([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref bool marked, [In, Out] ref bool updateChildren);
        /// <summary>
        /// Shares the path-and-flags pattern of setNodeState but adds two more by-ref flags, each
        /// copied back after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030105)]
        public virtual extern int setCheckedState([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref bool marked, [In, Out] ref bool updateChildren, [In, Out] ref bool makeVisible, [In, Out] ref bool checkLinks);
        /// <summary>
        /// The Struct marshalling turns the returned COM VARIANT into a boxed managed object, so
        /// callers must check its runtime type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030106)][return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object setNodeImage([In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, [In, Out] ref short imageIndex);
        /// <summary>
        /// The node crosses as an interface pointer and the style as a by-ref enum, and the
        /// resulting path comes back as a BSTR converted to a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030108)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string getFullPathName([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode, [In, Out] ref MDBPathNameStyles pathStyle);
        /// <summary>
        /// Both the node-type enum and the flag are passed by ref, and the short result is returned
        /// as the control reports it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003010A)]
        public virtual extern short setMenuEnabledState([In, Out] ref MDBNodeTypes modType, [In, Out] ref bool enabled);
        /// <summary>
        /// Has no arguments or result, so any effect shows up only in the control's state or in the
        /// events it fires.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60030137)]
        public virtual extern void processEvents();
        /// <summary>
        /// The server name is passed by ref as a BSTR, and the short result is passed back
        /// unchanged from the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6003013B)]
        public virtual extern short showTopLevelModules([In, Out, MarshalAs(UnmanagedType.BStr)] ref string servName);
    }
}
