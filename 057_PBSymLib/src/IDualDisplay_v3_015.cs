/*
 * Declares the dual COM interface through which managed code drives a display object: its window
 * geometry, time range, symbol and dataset collections, editing commands, saving and printing.
 * Each member has a DispId for late-bound IDispatch calls. Because the interface is imported with
 * ComImport, early-bound calls use vtable slots taken from the order the members are declared, not
 * from their DispIds. No member uses PreserveSig, so a failing HRESULT from the server surfaces as
 * a COMException rather than as a return value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using stdole;

namespace PBSymLib {
    /// <summary>
    /// The GUID must match the interface identifier the COM server registers, since the runtime
    /// asks the object for the interface by this value. FDual and FDispatchable declare that vtable
    /// calls and IDispatch calls are both valid. FHidden keeps the interface out of type browsers.
    /// Because it inherits IDualDisplay_v2_3, a reference of this type can be used wherever the
    /// earlier interface is expected.
    /// </summary>
    [ComImport]
    [Guid("D3C2BF11-8F53-4CBA-876A-D394913EAC77")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDisplay_v3_015 : IDualDisplay_v2_3 {
        /// <summary>
        /// Application is marshaled as a typed interface, so calls on it bind early, unlike Parent
        /// below, which comes back as a bare IDispatch.
        /// </summary>
        [DispId(1)]
        IDualApplication Application {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The setter is marked In only, so the int is passed by value and nothing is written back;
        /// how the color is encoded in the int is up to the server.
        /// </summary>
        [DispId(2)]
        int BackgroundColor {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        /// <summary>
        /// EndTime and StartTime are read-only BSTR strings; SetTimeRange is the member here that
        /// takes a start and an end value together.
        /// </summary>
        [DispId(3)]
        string EndTime {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(4)]
        string StartTime {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(5)]
        IDualEntry Entry {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Height, Left, Top and Width are each set by a separate cross-boundary call.
        /// </summary>
        [DispId(6)]
        int Height {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(7)]
        int Left {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(8)]
        int Top {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(9)]
        int Width {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        /// <summary>
        /// Parent is marshaled as a raw IDispatch, so managed callers get a plain object and must
        /// cast it to a known interface or call it through dynamic late binding.
        /// </summary>
        [DispId(12)]
        object Parent {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// ViewTop, ViewLeft, ViewHeight and ViewWidth have getters only; this interface offers no
        /// property setter for them.
        /// </summary>
        [DispId(13)]
        int ViewTop {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(14)]
        int ViewLeft {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(15)]
        int ViewHeight {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(16)]
        int ViewWidth {
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Both arguments cross as BSTR strings that the server interprets. The bool is the
        /// server's retval result, separate from the HRESULT, so a failure can arrive either as
        /// false or as an exception.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string bsStart, [In][MarshalAs(UnmanagedType.BStr)] string bsEnd);
        
        /// <summary>
        /// Hidden members such as this one have large DispIds outside the small sequential range of
        /// the public ones. They must stay declared in place so that every member after them keeps
        /// its vtable slot.
        /// </summary>
        [DispId(1610809358)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        bool _xScroll([In] short nAmountToScroll, [In] short fyAmountToScroll);
        
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Minimize();
        
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Maximize();
        
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Restore();
        
        /// <summary>
        /// vArg is a VARIANT with no Optional marker, so C# callers must pass something, for
        /// example Type.Missing to send an empty argument.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close([In][MarshalAs(UnmanagedType.Struct)] object vArg);
        
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh();
        
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Copy();
        
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Cut();
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Delete();
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Paste();
        
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Revert();
        
        /// <summary>
        /// The VARIANT argument is marked Optional, so callers may leave it out.
        /// </summary>
        [DispId(1610809352)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        void _xPrintOut([In][Optional][MarshalAs(UnmanagedType.Struct)] object varArg);
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintPreview();
        
        /// <summary>
        /// The arguments go top, left, height, width, which differs from the Left-then-Top order of
        /// the properties above. Swapped arguments still compile but set the wrong edges.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);
        
        /// <summary>
        /// IndexerName lets C# read this hidden parameterized property as an indexer, written
        /// display[key]. The key is a VARIANT and the result is an untyped IDispatch object, unlike
        /// the typed Symbols collection.
        /// </summary>
        [IndexerName("_xSymbols")]
        [DispId(1610809348)]
        object this[[In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg] {
            [DispId(1610809348)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// C# cannot declare a second named indexed property, so this hidden parameterized getter
        /// appears as an ordinary method marked SpecialName. Like the indexer, it returns an
        /// untyped IDispatch object.
        /// </summary>
        [DispId(1610809349)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [SpecialName]
        object get__xSelectedSymbols([In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg);
        
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Save();
        
        /// <summary>
        /// szFileName crosses as a BSTR; vFileFormat is an enum passed by value and marked
        /// Optional.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SaveAs([In][MarshalAs(UnmanagedType.BStr)] string szFileName, [In][Optional] pbpdFILEFORMAT vFileFormat);
        
        [DispId(36)]
        IDualOLEObjects OLEObjects {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();
        
        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetScrollBars([In] pbScrollBarStatus Runmode, [In] pbScrollBarStatus BuildMode);
        
        /// <summary>
        /// GetScrollBars hands back plain ints through out parameters, while SetScrollBars takes
        /// pbScrollBarStatus values. Callers cast the ints to the enum to compare them with what
        /// was set.
        /// </summary>
        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetScrollBars([Out] out int Runmode, [Out] out int BuildMode);
        
        /// <summary>
        /// Zoom is a VARIANT in both directions, so the managed value can be any type the marshaler
        /// converts to a VARIANT; the server decides which of those types it accepts.
        /// </summary>
        [DispId(40)]
        object Zoom {
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        [DispId(41)]
        string Path {
            [DispId(41)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(42)]
        bool ReadOnly {
            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(43)]
        bool Modified {
            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(44)]
        bool IsPDI {
            [DispId(44)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Symbols (32) and SelectedSymbols (33) are declared after DispId 44, and PrintOut (29)
        /// follows them. Declaration order, not DispId order, fixes their vtable slots, so
        /// reordering these members would misroute early-bound calls.
        /// </summary>
        [DispId(32)]
        IDualSymbols Symbols {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(33)]
        IDualSelectedSymbols SelectedSymbols {
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintOut();
        
        /// <summary>
        /// let_MouseIcon and the MouseIcon setter both target DispId 45, which gives two ways to
        /// assign the same property. The method is declared first because its vtable slot comes
        /// first. FBindable marks the property as one that supports change notification for data
        /// binding.
        /// </summary>
        [DispId(45)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [SpecialName]
        void let_MouseIcon([In][MarshalAs(UnmanagedType.Interface)][ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp retval);
        
        stdole.IPictureDisp MouseIcon {
            [DispId(45)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FBindable)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [return: ComAliasName("stdole.IPictureDisp")]
            get;
            [DispId(45)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FBindable)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IPictureDisp")]
            set;
        }
        
        /// <summary>
        /// Only the getter carries FBindable here, unlike MouseIcon, where both accessors have it.
        /// </summary>
        [DispId(46)]
        pbMousePointer MousePointer {
            [DispId(46)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FBindable)]
            get;
            [DispId(46)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(47)]
        IDualDatasets Datasets {
            [DispId(47)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(48)]
        IDualNamedValues NamedValues {
            [DispId(48)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(49)]
        IDualLayers Layers {
            [DispId(49)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(50)]
        IDualContextHandlers ContextHandlers {
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Each of these bool properties is read from and written to the server object directly,
        /// with no managed copy, so every get goes back to the server.
        /// </summary>
        [DispId(51)]
        bool DisplayServerTimeZone {
            [DispId(51)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(51)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RerouteSelectedConnectors();
        
        /// <summary>
        /// WindowState has a getter only; Minimize, Maximize and Restore are the window-state calls
        /// this interface offers.
        /// </summary>
        [DispId(53)]
        pbWindowState WindowState {
            [DispId(53)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(54)]
        bool EnableConnectorAttachments {
            [DispId(54)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(54)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
        
        [DispId(55)]
        bool AutoEnableScripting {
            [DispId(55)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(55)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }
    }
}
