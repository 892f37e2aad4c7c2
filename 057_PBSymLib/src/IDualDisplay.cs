/*
 * Declares the COM contract through which managed code drives one open display: its window
 * geometry and state, its time range, its symbol and dataset collections, file operations,
 * printing and editing commands. Every member is an InternalCall stub with no managed body, so the
 * runtime forwards each call to the native object behind the runtime-callable wrapper, either
 * through the vtable or through IDispatch using the DispId. Strings cross as BSTRs, child objects
 * as interface or IDispatch pointers, and loosely typed values as VARIANTs. Because the interface
 * is ComImport, member declaration order fixes vtable slots, so members must not be reordered,
 * inserted or removed.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib;

/// <summary>
/// The Guid is the interface identifier used when querying the native object. FDual makes every
/// member reachable both by vtable slot and by IDispatch::Invoke with its DispId, so a DispId
/// change and a position change both break callers.
/// </summary>
[ComImport]
[Guid("8D277557-DFF4-4C50-971B-6B898DAA626E")]
[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface IDualDisplay : IDualDisplay_v3_5
{
    /// <summary>
    /// The native interface pointer is wrapped in a runtime-callable wrapper of IDualApplication.
    /// Calling Marshal.ReleaseComObject on that wrapper releases the reference early.
    /// </summary>
    [DispId(1)]
    IDualApplication Application
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    /// <summary>
    /// Read-write. The setter's In marshals the int into the native call only; nothing is copied
    /// back.
    /// </summary>
    [DispId(2)]
    int BackgroundColor
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [param: In]
        set;
    }

    /// <summary>
    /// EndTime and StartTime are read-only BSTR text. The range is changed through SetTimeRange or
    /// SetUTCTimeRange.
    /// </summary>
    [DispId(3)]
    string EndTime
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    [DispId(4)]
    string StartTime
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    [DispId(5)]
    IDualEntry Entry
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    /// <summary>
    /// Height, Left, Top and Width are plain ints with both accessors, each accessor repeating the
    /// property's DispId so late-bound get and put reach the same member.
    /// </summary>
    [DispId(6)]
    int Height
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        [param: In]
        set;
    }

    [DispId(7)]
    int Left
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        [param: In]
        set;
    }

    [DispId(8)]
    int Top
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        [param: In]
        set;
    }

    [DispId(9)]
    int Width
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        [param: In]
        set;
    }

    /// <summary>
    /// The result is typed only as an IDispatch pointer, so callers cast it to a known interface or
    /// bind to it late.
    /// </summary>
    [DispId(12)]
    object Parent
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }

    /// <summary>
    /// ViewTop, ViewLeft, ViewHeight and ViewWidth have getters only. SetViewPort takes four ints
    /// in the same top, left, height, width order.
    /// </summary>
    [DispId(13)]
    int ViewTop
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        get;
    }

    [DispId(14)]
    int ViewLeft
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        get;
    }

    [DispId(15)]
    int ViewHeight
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        get;
    }

    [DispId(16)]
    int ViewWidth
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        get;
    }

    /// <summary>
    /// Both bounds are passed as BSTR text. The bool return is the native method's own result
    /// rather than an HRESULT, which the runtime turns into an exception on failure.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(17)]
    bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string bsStart, [In] [MarshalAs(UnmanagedType.BStr)] string bsEnd);

    /// <summary>
    /// This hidden variant takes 16-bit shorts, so amounts outside -32768 to 32767 cannot be
    /// passed. Scroll, with DispId 18, takes 32-bit ints.
    /// </summary>
    [DispId(1610809358)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    bool _xScroll([In] short nAmountToScroll, [In] short fyAmountToScroll);

    /// <summary>
    /// Minimize, Maximize and Restore return bool. WindowState is the read-only property that
    /// reports the resulting state.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(19)]
    bool Minimize();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(20)]
    bool Maximize();

    [DispId(21)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool Restore();

    /// <summary>
    /// The VARIANT argument is not marked Optional here, unlike _xPrintOut, so C# callers must
    /// supply a value.
    /// </summary>
    [DispId(22)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Close([In] [MarshalAs(UnmanagedType.Struct)] object vArg);

    [DispId(23)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Refresh();

    /// <summary>
    /// Copy, Cut, Delete and Revert report a bool, while Paste returns nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(24)]
    bool Copy();

    [DispId(25)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool Cut();

    [DispId(26)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool Delete();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(27)]
    void Paste();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(28)]
    bool Revert();

    /// <summary>
    /// This hidden entry takes an Optional VARIANT. When a C# caller omits it, a missing value is
    /// passed instead. The visible PrintOut, DispId 29, takes no argument.
    /// </summary>
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [DispId(1610809352)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void _xPrintOut([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object varArg);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(30)]
    void PrintPreview();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(31)]
    bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);

    /// <summary>
    /// The hidden indexer is renamed _xSymbols by IndexerName and takes an optional VARIANT key. It
    /// returns a raw IDispatch object, whereas the Symbols property returns the typed IDualSymbols.
    /// </summary>
    [DispId(1610809348)]
    [IndexerName("_xSymbols")]
    object this[[In] [Optional] [MarshalAs(UnmanagedType.Struct)] object vArg]
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(1610809348)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }

    /// <summary>
    /// SpecialName marks this as a property getter in a method's form, so it keeps its vtable slot
    /// while being called as an ordinary method.
    /// </summary>
    [DispId(1610809349)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [SpecialName]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object get__xSelectedSymbols([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object vArg);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(34)]
    bool Save();

    /// <summary>
    /// The file name crosses as a BSTR. vFileFormat is an Optional value-type enum, so omitting it
    /// passes the member whose underlying value is zero.
    /// </summary>
    [DispId(35)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool SaveAs([In] [MarshalAs(UnmanagedType.BStr)] string szFileName, [In][Optional] pbpdFILEFORMAT vFileFormat);

    [DispId(36)]
    IDualOLEObjects OLEObjects
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(36)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(37)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Activate();

    /// <summary>
    /// SetScrollBars takes pbScrollBarStatus values, but GetScrollBars hands both back as plain
    /// ints through out parameters, so callers cast them to the enum before comparing.
    /// </summary>
    [DispId(38)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetScrollBars([In] pbScrollBarStatus Runmode, [In] pbScrollBarStatus BuildMode);

    [DispId(39)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetScrollBars(out int Runmode, out int BuildMode);

    /// <summary>
    /// Zoom is marshaled as a VARIANT in both directions, so the boxed type returned depends on the
    /// native side, and any value assigned must be convertible to a VARIANT.
    /// </summary>
    [DispId(40)]
    object Zoom
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(40)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(40)]
        [param: In]
        [param: MarshalAs(UnmanagedType.Struct)]
        set;
    }

    [DispId(41)]
    string Path
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(41)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    /// <summary>
    /// ReadOnly and Modified can both be written as well as read.
    /// </summary>
    [DispId(42)]
    bool ReadOnly
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(42)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(42)]
        [param: In]
        set;
    }

    [DispId(43)]
    bool Modified
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(43)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(43)]
        [param: In]
        set;
    }

    [DispId(44)]
    bool IsPDI
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(44)]
        get;
    }

    /// <summary>
    /// Symbols and SelectedSymbols carry DispIds 32 and 33 but are declared here, after DispId 44,
    /// because position, not DispId, sets the vtable slot.
    /// </summary>
    [DispId(32)]
    IDualSymbols Symbols
    {
        [DispId(32)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(33)]
    IDualSelectedSymbols SelectedSymbols { [DispId(33)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// Declared next to the Symbols properties for the same slot-order reason, despite DispId 29.
    /// </summary>
    [DispId(29)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void PrintOut();

    /// <summary>
    /// let_MouseIcon shares DispId 45 with MouseIcon's accessors and gives a separate assignment
    /// entry taking an IPictureDisp. SpecialName keeps it a distinct vtable method.
    /// </summary>
    [SpecialName]
    [DispId(45)]
    [TypeLibFunc(TypeLibFuncFlags.FBindable)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void let_MouseIcon([In] [MarshalAs(UnmanagedType.Interface)] [ComAliasName("stdole.IPictureDisp")] global::stdole.IPictureDisp retval);

    /// <summary>
    /// The DispId sits on each accessor, with none on the property itself. Both accessors are
    /// bindable and marshal the picture as an interface pointer.
    /// </summary>
    global::stdole.IPictureDisp MouseIcon
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(45)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [return: ComAliasName("stdole.IPictureDisp")]
        get;
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(45)]
        [param: In]
        [param: MarshalAs(UnmanagedType.Interface)]
        [param: ComAliasName("stdole.IPictureDisp")]
        set;
    }

    /// <summary>
    /// Only the getter carries FBindable. The setter passes the enum by value.
    /// </summary>
    [DispId(46)]
    pbMousePointer MousePointer
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(46)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(46)]
        [param: In]
        set;
    }

    [DispId(47)]
    IDualDatasets Datasets
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(47)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(48)]
    IDualNamedValues NamedValues
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(48)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(49)]
    IDualLayers Layers
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(49)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [DispId(50)]
    IDualContextHandlers ContextHandlers
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(50)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    /// <summary>
    /// A read-write flag, distinct from DisplayTimeZoneInfo, which reports zone details through out
    /// parameters.
    /// </summary>
    [DispId(51)]
    bool DisplayServerTimeZone
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(51)]
        [param: In]
        set;
    }

    [DispId(52)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void RerouteSelectedConnectors();

    [DispId(53)]
    pbWindowState WindowState
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(53)]
        get;
    }

    [DispId(54)]
    bool EnableConnectorAttachments
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(54)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(54)]
        [param: In]
        set;
    }

    [DispId(55)]
    bool AutoEnableScripting
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        get;

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        [param: In]
        set;
    }

    /// <summary>
    /// The int counterpart of _xScroll, declared late, at this position despite DispId 18, for
    /// vtable order.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(18)]
    bool Scroll([In] int nAmountToScroll, [In] int fyAmountToScroll);

    /// <summary>
    /// UTCStartTime and UTCEndTime are read-only doubles. SetUTCTimeRange writes them as a pair.
    /// </summary>
    [DispId(56)]
    double UTCStartTime
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(56)]
        get;
    }

    [DispId(57)]
    double UTCEndTime
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(57)]
        get;
    }

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(58)]
    bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

    [DispId(59)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void PrintTo([In] [MarshalAs(UnmanagedType.BStr)] string szPrinterName);

    /// <summary>
    /// All five results come back through out parameters. Each BSTR the callee allocates is
    /// converted to a managed string, and the marshaler then frees the native copy. The bool is the
    /// method's own result.
    /// </summary>
    [DispId(60)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool DisplayTimeZoneInfo([MarshalAs(UnmanagedType.BStr)] out string ServerName, out double UTCStartTime, out double UTCEndTime, [MarshalAs(UnmanagedType.BStr)] out string StartTime, [MarshalAs(UnmanagedType.BStr)] out string EndTime);

    [DispId(61)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ScrollByTime([In] double dSeconds);

    /// <summary>
    /// LastModifiedBy and CreatedBy are read-only BSTR text with no setters on this interface.
    /// </summary>
    [DispId(62)]
    string LastModifiedBy
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(62)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    [DispId(63)]
    string CreatedBy
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(63)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }
}
