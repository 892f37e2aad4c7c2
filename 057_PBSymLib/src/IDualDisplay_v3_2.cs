/*
 * Declares how .NET code calls a COM display object. The runtime forwards each member, marked
 * InternalCall, to that object, through its vtable slot when early-bound or by the member's DispId
 * when late-bound. One interface reference reaches window placement, the view region, the time
 * range, clipboard editing, printing, saving, and collections such as symbols, layers and
 * datasets. Most operations report success as a VARIANT_BOOL, which the marshaller turns into a C#
 * bool, and strings cross as BSTRs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using stdole;

namespace PBSymLib {
    /// <summary>
    /// ComImport with this Guid means an instance is obtained by casting a COM object, which issues
    /// QueryInterface for this IID. The Dual and Dispatchable flags allow both vtable and IDispatch
    /// calls. Declaration order fixes vtable slot order, which is why DispIds appear out of
    /// sequence (32 after 44, 29 after 33, 18 last). Reordering or inserting members would shift
    /// every later slot.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [Guid("5D89F585-62E9-4734-8035-AE20377784C5")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDisplay_v3_2 : IDualDisplay_v3_015 {
        IDualApplication Application { [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The getter and setter share DispId 2, as every read-write property here shares one
        /// DispId across its get and put.
        /// </summary>
        int BackgroundColor { [DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; [param: In] [DispId(2)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// StartTime and EndTime are read-only BSTRs, so change them together through SetTimeRange.
        /// </summary>
        string EndTime { [DispId(3)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        string StartTime { [DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        IDualEntry Entry { [DispId(5)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        int Height { [DispId(6)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; [param: In] [DispId(6)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        int Left { [DispId(7)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; [param: In] [DispId(7)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        int Top { [DispId(8)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; [param: In] [DispId(8)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        int Width { [DispId(9)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; [param: In] [DispId(9)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// Parent is marshalled as a bare IDispatch with no typed interface, so callers must cast
        /// it or use late binding.
        /// </summary>
        object Parent { [DispId(12)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// The four View properties are read-only, and SetViewPort changes them in one call, taking
        /// its arguments in the same top, left, height, width order.
        /// </summary>
        int ViewTop { [DispId(13)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }
        int ViewLeft { [DispId(14)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }
        int ViewHeight { [DispId(15)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }
        int ViewWidth { [DispId(16)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }
        /// <summary>
        /// A false return is an ordinary reported result. As with every member here, a failing
        /// HRESULT instead surfaces as a COMException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string bsStart, [In][MarshalAs(UnmanagedType.BStr)] string bsEnd);
        /// <summary>
        /// This hidden member keeps its vtable slot and takes shorts, while Scroll at DispId 18 at
        /// the end of the interface takes ints for the same two arguments.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(1610809358)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool _xScroll([In] short nAmountToScroll, [In] short fyAmountToScroll);

        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Minimize();
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Maximize();
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Restore();
        /// <summary>
        /// Unlike the optional arguments elsewhere, vArg here is required and travels as a VARIANT,
        /// so any boxed value is accepted by the signature.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close([In][MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh();
        /// <summary>
        /// Copy, Cut and Delete report success as a bool, whereas Paste below returns nothing and
        /// signals failure only through an exception.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Copy();
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Cut();
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Delete();
        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Paste();
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Revert();
        /// <summary>
        /// This hidden variant takes an optional VARIANT, and the public PrintOut at DispId 29,
        /// declared further down, takes no arguments.
        /// </summary>
        [DispId(1610809352)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _xPrintOut([In][Optional][MarshalAs(UnmanagedType.Struct)] object varArg);
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintPreview();
        /// <summary>
        /// The call sets all four view edges at once, which is the only path to change the
        /// read-only View properties.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);
        /// <summary>
        /// IndexerName renames the compiled accessor to get__xSymbols, matching the hidden COM
        /// member. The optional vArg is a VARIANT, and the result is an untyped IDispatch, unlike
        /// the typed Symbols property.
        /// </summary>
        [IndexerName("_xSymbols")]
        [DispId(1610809348)]
        object this[[In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg] { [DispId(1610809348)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// C# requires every indexer in a type to share one name, and _xSymbols already holds it,
        /// so this hidden selection accessor is declared as a plain SpecialName method instead of a
        /// second indexer.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [SpecialName]
        [DispId(1610809349)]
        object get__xSelectedSymbols([In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg);
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Save();
        /// <summary>
        /// vFileFormat is marked Optional, so a C# caller that omits it passes the enum's default
        /// value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SaveAs([In][MarshalAs(UnmanagedType.BStr)] string szFileName, [Optional][In] pbpdFILEFORMAT vFileFormat);
        IDualOLEObjects OLEObjects { [DispId(36)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();
        /// <summary>
        /// The setter takes pbScrollBarStatus values, but GetScrollBars returns plain ints, so cast
        /// them back to that enum before comparing.
        /// </summary>
        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetScrollBars([In] pbScrollBarStatus Runmode, [In] pbScrollBarStatus BuildMode);
        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetScrollBars(out int Runmode, out int BuildMode);
        /// <summary>
        /// Zoom travels as a VARIANT, so the signature does not fix the type of the value read or
        /// written.
        /// </summary>
        object Zoom { [DispId(40)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Struct)] get; [param: In][param: MarshalAs(UnmanagedType.Struct)][DispId(40)][MethodImpl(MethodImplOptions.InternalCall)] set; }
        string Path { [DispId(41)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool ReadOnly { [DispId(42)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: In] [DispId(42)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        bool Modified { [DispId(43)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: In] [DispId(43)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        bool IsPDI { [DispId(44)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; }
        /// <summary>
        /// Symbols (DispId 32) and SelectedSymbols (DispId 33) come after DispId 44 because they
        /// sit in later vtable slots. They are the typed counterparts of the hidden _xSymbols
        /// accessors.
        /// </summary>
        IDualSymbols Symbols { [DispId(32)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IDualSelectedSymbols SelectedSymbols { [DispId(33)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintOut();

        /// <summary>
        /// This method shares DispId 45 with MouseIcon. As a let_ SpecialName method it exposes the
        /// by-value put of that property as a separate callable member. FBindable marks the
        /// property as able to raise binding notifications.
        /// </summary>
        [SpecialName]
        [DispId(45)]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void let_MouseIcon([In][MarshalAs(UnmanagedType.Interface)][ComAliasName("stdole.IPictureDisp")] IPictureDisp retval);
        IPictureDisp MouseIcon { [TypeLibFunc(TypeLibFuncFlags.FBindable)][DispId(45)][MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)][return: ComAliasName("stdole.IPictureDisp")] get; [param: In][param: MarshalAs(UnmanagedType.Interface)][param: ComAliasName("stdole.IPictureDisp")][DispId(45)][TypeLibFunc(TypeLibFuncFlags.FBindable)][MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// With no MarshalAs, the pbMousePointer enum crosses as its underlying integer.
        /// </summary>
        pbMousePointer MousePointer { [TypeLibFunc(TypeLibFuncFlags.FBindable)][DispId(46)][MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(46)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        IDualDatasets Datasets { [DispId(47)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IDualNamedValues NamedValues { [DispId(48)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IDualLayers Layers { [DispId(49)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IDualContextHandlers ContextHandlers { [DispId(50)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        bool DisplayServerTimeZone { [DispId(51)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: In] [DispId(51)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RerouteSelectedConnectors();
        /// <summary>
        /// WindowState is read-only, so change it through Minimize, Maximize and Restore.
        /// </summary>
        pbWindowState WindowState { [DispId(53)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        bool EnableConnectorAttachments { [DispId(54)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: In] [DispId(54)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        bool AutoEnableScripting { [DispId(55)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: In] [DispId(55)] [MethodImpl(MethodImplOptions.InternalCall)] set; }
        /// <summary>
        /// The int-parameter scroll sits in the final slot, and its DispId 18 fills the gap between
        /// SetTimeRange (17) and Minimize (19).
        /// </summary>
        [return: MarshalAs(UnmanagedType.VariantBool)]
        [DispId(18)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Scroll([In] int nAmountToScroll, [In] int fyAmountToScroll);
    }
}
