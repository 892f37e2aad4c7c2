/*
 * Declares managed views of COM types so .NET code can drive a COM tree control and related
 * objects through runtime-callable wrappers. MDBTree___v3 lays out its members in vtable order: a
 * reserved gap first, then get/set accessor pairs for flags, font, images and query time, then
 * methods that address nodes by full path string. ModuleItemClass and ModulesCollectionClass are
 * COM classes identified by their Guid, exposing keys, items and counts. _DaDObject exposes
 * clipboard queries that return arrays. Every member is implemented in unmanaged COM code, so
 * argument marshalling and member order here must match the registered type library.
 */
namespace PISDKCtl {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using stdole;
    using PITimeServer;
    using PISDKCommon;
    
    
    /// <summary>
    /// The Guid is the interface ID requested from the COM object. No InterfaceType attribute is
    /// given, so the runtime treats the interface as dual and calls it through the vtable. The
    /// order of the members below therefore fixes which slot each call reaches, and inserting,
    /// removing or reordering one redirects calls to other methods.
    /// </summary>
    [ComImport]
    [TypeLibType(((short)(16)))]
    [Guid("A9485204-5446-4363-BBC9-CBE82C61418A")]
    public interface MDBTree___v3 {
        
        /// <summary>
        /// Placeholder that fills the vtable slots before ServerList, so the first real member
        /// lands at the offset the COM object expects. It must stay first.
        /// </summary>
        [SpecialName]
        void _VtblGap7_482();
        /// <summary>
        /// Only a getter is declared, and replacing the list goes through setServerList, which has
        /// its own DispId. The System.Array is a marshalled SAFEARRAY whose element type this
        /// declaration does not fix.
        /// </summary>
        [DispId(1745027325)]
        System.Array ServerList {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1745027325)]
            get;
        }
        
        /// <summary>
        /// The array is passed [In, Out] by ref, so the COM side may return a different array,
        /// which overwrites the caller's variable after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809598)]
        void setServerList(
                    [In, Out] ref System.Array allServers);
        
        /// <summary>
        /// The get and set of one property share a DispId, as COM property accessors do. The value
        /// crosses as an IDispatch pointer, so it must be a COM object or an object the runtime can
        /// expose through IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027324)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get_Images();
        
        /// <summary>
        /// Every setter takes its value by ref with [In, Out], so callers must pass a variable
        /// rather than a literal, and that variable may hold a different value when the call
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027324)]
        void set_Images(
                    [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object value);
        
        /// <summary>
        /// MDBStyles crosses as its underlying integer. setStyle further down takes the same type
        /// under a different DispId and slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027322)]
        MDBStyles get_ViewStyle();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027322)]
        void set_ViewStyle(
                    [In, Out] ref MDBStyles value);
        
        /// <summary>
        /// From here through set_MultiSelect, each setting is a bool getter/setter pair sharing one
        /// DispId. The two members of a pair must keep adjacent slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027321)]
        bool get_DisableAutoRefresh();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027321)]
        void set_DisableAutoRefresh(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027320)]
        bool get_DisableContextMenus();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027320)]
        void set_DisableContextMenus(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027319)]
        bool get_DisableItemInvoke();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027319)]
        void set_DisableItemInvoke(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027318)]
        bool get_DisableHeadings();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027318)]
        void set_DisableHeadings(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027317)]
        bool get_DisableAliases();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027317)]
        void set_DisableAliases(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027316)]
        bool get_DisableProperties();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027316)]
        void set_DisableProperties(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027315)]
        bool get_DisableOSIConfig();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027315)]
        void set_DisableOSIConfig(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027314)]
        bool get_ShowPIUnitsOnly();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027314)]
        void set_ShowPIUnitsOnly(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027313)]
        bool get_AutoExpandData();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027313)]
        void set_AutoExpandData(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027312)]
        bool get_ShowDataValues();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027312)]
        void set_ShowDataValues(
                    [In, Out] ref bool value);
        
        /// <summary>
        /// The DispId here is not one below ShowDataValues' DispId, so ids follow the type library,
        /// not position. Both the slot and the DispId of a new member must match it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027310)]
        bool get_ShowCheckBoxes();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027310)]
        void set_ShowCheckBoxes(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027309)]
        bool get_HideQueryDate();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027309)]
        void set_HideQueryDate(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027308)]
        bool get_MultiSelect();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027308)]
        void set_MultiSelect(
                    [In, Out] ref bool value);
        
        /// <summary>
        /// The font crosses as a COM interface pointer of the stdole font type, not as a managed
        /// font object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027307)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.StdFont get_Font();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027307)]
        void set_Font(
                    [In, Out, MarshalAs(UnmanagedType.Interface)] ref stdole.StdFont value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027306)]
        bool get_ShowPathAsToolTip();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027306)]
        void set_ShowPathAsToolTip(
                    [In, Out] ref bool value);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027305)]
        bool get_enabled();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027305)]
        void set_enabled(
                    [In, Out] ref bool value);
        
        /// <summary>
        /// PITime comes from the PITimeServer library and crosses as an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027304)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PITime get_queryDate();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027304)]
        void set_queryDate(
                    [In, Out, MarshalAs(UnmanagedType.Interface)] ref PITime value);
        
        /// <summary>
        /// In a COM signature, System.DateTime is marshalled as an OLE Automation DATE.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027303)]
        System.DateTime get_QueryStart();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(1745027303)]
        void set_QueryStart(
                    [In, Out] ref System.DateTime value);
        
        /// <summary>
        /// Get-only property that returns a PISDKCommon NamedValues collection as an interface
        /// pointer.
        /// </summary>
        [DispId(1745027302)]
        NamedValues SelectedNodes {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1745027302)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// No member declares PreserveSig, so a failing HRESULT from any call is thrown as an
        /// exception. The int and short results below are the methods' own return values, not
        /// HRESULTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809599)]
        void refreshTree();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809600)]
        void resetTree();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809601)]
        void setStyle(
                    [In, Out] ref MDBStyles style);
        
        /// <summary>
        /// From here on, nodes are addressed by full path strings. getFullPathName goes the other
        /// way, turning a node object into such a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809602)]
        int setRootModules(
                    [In, Out] ref System.Array fullPaths);
        
        /// <summary>
        /// The path is a BSTR passed by ref, so a string variable is required, and the COM side may
        /// replace its contents before the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809603)]
        int locateModule(
                    [In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath);
        
        /// <summary>
        /// The path and both bool flags are [In, Out], so each variable passed may come back
        /// changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809604)]
        int setNodeState(
                    [In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, 
                    [In, Out] ref bool marked, 
                    [In, Out] ref bool updateChildren);
        
        /// <summary>
        /// Four bool flags follow the path, all by reference, so literals cannot be passed for any
        /// of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809605)]
        int setCheckedState(
                    [In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, 
                    [In, Out] ref bool marked, 
                    [In, Out] ref bool updateChildren, 
                    [In, Out] ref bool makeVisible, 
                    [In, Out] ref bool checkLinks);
        
        /// <summary>
        /// UnmanagedType.Struct on an object return marshals it as a VARIANT, so the result arrives
        /// as the managed type that variant maps to. imageIndex is a 16-bit value passed by
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809606)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object setNodeImage(
                    [In, Out, MarshalAs(UnmanagedType.BStr)] ref string FullPath, 
                    [In, Out] ref short imageIndex);
        
        /// <summary>
        /// treeNode crosses as an MDBNode interface pointer by ref, and pathStyle chooses the
        /// format of the returned BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809608)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string getFullPathName(
                    [In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode, 
                    [In, Out] ref MDBPathNameStyles pathStyle);
        
        /// <summary>
        /// Like every parameter in this interface, both arguments are [In, Out] by ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809610)]
        short setMenuEnabledState(
                    [In, Out] ref MDBNodeTypes modType, 
                    [In, Out] ref bool enabled);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809655)]
        void processEvents();
        
        /// <summary>
        /// servName is a BSTR by ref, and the result is a 16-bit value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809659)]
        short showTopLevelModules(
                    [In, Out, MarshalAs(UnmanagedType.BStr)] ref string servName);
    }

    /// <summary>
    /// Because the class is ComImport with a Guid, creating it with new asks COM for an object with
    /// that CLSID, which requires the class to be registered. ClassInterface None adds no generated
    /// class interface, so callers reach the object through the listed interfaces and the externs
    /// below.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("493300F7-6675-4A4E-897A-CA10D9BE69BA")]
    public class ModuleItemClass : _ModuleItem, ModuleItem {

        /// <summary>
        /// These extern virtual methods have no managed body. The runtime routes each one to the
        /// COM object's member with the matching signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809358)]
        public virtual extern short getKeyCount();
        
        /// <summary>
        /// idx is a 16-bit value passed by reference, the same type as getKeyCount's result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809359)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string getKey(
                    [In, Out] ref short idx);
    }
    
    /// <summary>
    /// The flag value combines the dual, dispatchable, nonextensible and hidden type flags. The
    /// interface can therefore be called through IDispatch, but managed calls still use the vtable,
    /// so the order of its four methods matters.
    /// </summary>
    [ComImport]
    [TypeLibType(((short)(4304)))]
    [Guid("63FD5BE7-0CA2-4E00-AB8A-229C2C7EF146")]
    public interface _DaDObject {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809366)]
        bool IsPathNamesOnClipboard();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809367)]
        bool IsPersistenceOnClipboard();
        
        /// <summary>
        /// Both Get methods return SAFEARRAYs marshalled as System.Array, and the element type is
        /// not fixed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809370)]
        System.Array GetPathNamesFromClipboard();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809371)]
        System.Array GetPersistenceStringsFromClipboard();
    }

    /// <summary>
    /// Created the same way as ModuleItemClass. getItem hands back the ModuleItem interface, which
    /// ModuleItemClass implements.
    /// </summary>
    [ComImport]
    [Guid("93FF6128-B0E0-4F08-ACC3-F4DF9FA79530")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ModulesCollectionClass : _ModulesCollection, ModulesCollection {

        /// <summary>
        /// The key is a BSTR passed by ref, so callers must supply a string variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809349)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern ModuleItem getItem(
                    [In, Out, MarshalAs(UnmanagedType.BStr)] ref string key);
        
        /// <summary>
        /// The item count is a 32-bit int, while ModuleItemClass reports its key count as a short.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809350)]
        public virtual extern int getItemCount();
    }
}
