/*
 * Declares the COM dual interface through which managed code drives one display window. It covers
 * the display's time range, window size and state, edit and clipboard commands, printing and
 * saving, and the collections it exposes, such as Symbols, Layers and Datasets. Nothing here has a
 * managed body: the runtime forwards each call to the COM object, either through a vtable slot or,
 * for late-bound clients, through IDispatch using the DispId on each member. The runtime builds
 * this interface's vtable only from the members declared in it, in declaration order, after the
 * IDispatch slots. Reordering, inserting or removing a member therefore shifts every later slot,
 * and calls then land on the wrong native method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Guid is the interface ID requested from the COM object when a cast to this interface is
    /// made. FDual allows both vtable calls and IDispatch calls, and FHidden keeps the interface
    /// out of type-library browsers.
    /// </summary>
    [ComImport]
    [Guid("3C0C812B-4762-4002-9D4F-CA9764331FF5")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDisplay_v3_5 : IDualDisplay_v3_2
    {
        /// <summary>
        /// The start and end of the range go across as BSTR strings. Like every member here without
        /// PreserveSig, a failing HRESULT from the COM object is thrown as an exception, so a
        /// returned false is the object's own answer and not a failed call.
        /// </summary>
        [DispId(17)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string bsStart, [In, MarshalAs(UnmanagedType.BStr)] string bsEnd);
        /// <summary>
        /// This is a hidden variant of Scroll (DispId 0x12) that takes the two amounts as short,
        /// which limits each one to -32768..32767.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(0x6003000E)]
        bool _xScroll([In] short nAmountToScroll, [In] short fyAmountToScroll);
        [DispId(19)]
        bool Minimize();
        [DispId(20)]
        bool Maximize();
        [DispId(21)]
        bool Restore();
        /// <summary>
        /// vArg is marshaled as a VARIANT and, unlike the argument of _xPrintOut, is not Optional,
        /// so C# callers must pass a value.
        /// </summary>
        [DispId(22)]
        void Close([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(23)]
        void Refresh();
        /// <summary>
        /// DispIds change to hexadecimal from here on. 0x18 through 0x1c are 24 to 28, which
        /// continues the decimal run that ends at Refresh (23).
        /// </summary>
        [DispId(0x18)]
        bool Copy();
        [DispId(0x19)]
        bool Cut();
        [DispId(0x1a)]
        bool Delete();
        [DispId(0x1b)]
        void Paste();
        [DispId(0x1c)]
        bool Revert();
        /// <summary>
        /// varArg is Optional. A C# caller that omits it passes Type.Missing, which reaches COM as
        /// a "parameter not found" VARIANT. PrintOut (DispId 0x1d) is the argument-free public
        /// form.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(0x60030008)]
        void _xPrintOut([In, Optional, MarshalAs(UnmanagedType.Struct)] object varArg);
        [DispId(30)]
        void PrintPreview();
        /// <summary>
        /// The argument order is top, left, height, width. This differs from the order of the Left,
        /// Top, Height and Width properties, so swapping arguments compiles without error but moves
        /// the wrong edges.
        /// </summary>
        [DispId(0x1f)]
        bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);
        /// <summary>
        /// IndexerName makes this C# indexer compile to a hidden property named _xSymbols with
        /// accessor get__xSymbols. The result comes back as a plain IDispatch object, so its
        /// members can only be reached late-bound or by casting.
        /// </summary>
        [IndexerName("_xSymbols")]
        [DispId(0x60030004)]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg]
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(0x60030004)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        /// <summary>
        /// This follows the same hidden pattern as the _xSymbols indexer but is declared as an
        /// ordinary method. Its name already carries the get_ prefix, and the result again arrives
        /// as an untyped IDispatch object.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(0x60030005)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        object get__xSelectedSymbols([In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg);
        [DispId(0x22)]
        bool Save();
        /// <summary>
        /// vFileFormat is Optional without a default value. A C# caller that omits it passes
        /// default(pbpdFILEFORMAT), which is the enum's zero value.
        /// </summary>
        [DispId(0x23)]
        bool SaveAs([In, MarshalAs(UnmanagedType.BStr)] string szFileName, [In, Optional] pbpdFILEFORMAT vFileFormat);

        /// <summary>
        /// Each property repeats its DispId on its accessors. Each getter and each setter occupies
        /// its own vtable slot, in the order written.
        /// </summary>
        [DispId(1)]
        IDualApplication Application
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(2)]
        int BackgroundColor
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        /// <summary>
        /// EndTime and StartTime are read-only BSTR strings: this interface gives them no setter.
        /// </summary>
        [DispId(3)]
        string EndTime
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(4)]
        string StartTime
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(5)]
        IDualEntry Entry
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Height, Left, Top and Width can all be set. ViewTop, ViewLeft, ViewHeight and ViewWidth
        /// further down expose only getters.
        /// </summary>
        [DispId(6)]
        int Height
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(7)]
        int Left
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(8)]
        int Top
        {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(9)]
        int Width
        {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        /// <summary>
        /// Parent is typed only as IDispatch, so callers receive an object whose members must be
        /// reached late-bound or by casting.
        /// </summary>
        [DispId(12)]
        object Parent
        {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        [DispId(13)]
        int ViewTop
        {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(14)]
        int ViewLeft
        {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(15)]
        int ViewHeight
        {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(0x10)]
        int ViewWidth
        {
            [DispId(0x10)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(0x24)]
        IDualOLEObjects OLEObjects
        {
            [DispId(0x24)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x25)]
        void Activate();
        /// <summary>
        /// The two modes are set with the pbScrollBarStatus enum, but GetScrollBars returns them as
        /// plain ints, so compare them after casting back to the enum.
        /// </summary>
        [DispId(0x26)]
        void SetScrollBars([In] pbScrollBarStatus Runmode, [In] pbScrollBarStatus BuildMode);
        [DispId(0x27)]
        void GetScrollBars(out int Runmode, out int BuildMode);
        /// <summary>
        /// Zoom is marshaled as a VARIANT in both directions. The declaration does not fix which
        /// value type the object accepts or returns.
        /// </summary>
        [DispId(40)]
        object Zoom
        {
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(40)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        [DispId(0x29)]
        string Path
        {
            [DispId(0x29)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        [DispId(0x2a)]
        bool ReadOnly
        {
            [DispId(0x2a)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x2a)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(0x2b)]
        bool Modified
        {
            [DispId(0x2b)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x2b)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(0x2c)]
        bool IsPDI
        {
            [DispId(0x2c)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        /// <summary>
        /// Symbols (0x20) and SelectedSymbols (0x21) have low DispIds yet sit late in the vtable,
        /// which shows that DispId numbering and vtable order are independent. Changing one does
        /// not move the other.
        /// </summary>
        [DispId(0x20)]
        IDualSymbols Symbols
        {
            [DispId(0x20)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x21)]
        IDualSelectedSymbols SelectedSymbols
        {
            [DispId(0x21)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x1d)]
        void PrintOut();
        /// <summary>
        /// let_MouseIcon shares DispId 0x2d with the MouseIcon property. Both it and the MouseIcon
        /// setter take an IPictureDisp, and each one is a separate vtable slot.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(0x2d)]
        void let_MouseIcon([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp retval);
        /// <summary>
        /// The property itself has no DispId. Only its accessors carry 0x2d, and both of them are
        /// marked FBindable.
        /// </summary>
        stdole.IPictureDisp MouseIcon
        {
            [TypeLibFunc(TypeLibFuncFlags.FBindable)]
            [DispId(0x2d)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [return: ComAliasName("stdole.IPictureDisp")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FBindable)]
            [DispId(0x2d)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IPictureDisp")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }
        /// <summary>
        /// On MousePointer only the getter is marked FBindable; the setter is not.
        /// </summary>
        [DispId(0x2e)]
        pbMousePointer MousePointer
        {
            [TypeLibFunc(TypeLibFuncFlags.FBindable)]
            [DispId(0x2e)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x2e)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(0x2f)]
        IDualDatasets Datasets
        {
            [DispId(0x2f)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x30)]
        IDualNamedValues NamedValues
        {
            [DispId(0x30)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x31)]
        IDualLayers Layers
        {
            [DispId(0x31)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(50)]
        IDualContextHandlers ContextHandlers
        {
            [DispId(50)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        [DispId(0x33)]
        bool DisplayServerTimeZone
        {
            [DispId(0x33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x33)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(0x34)]
        void RerouteSelectedConnectors();
        [DispId(0x35)]
        pbWindowState WindowState
        {
            [DispId(0x35)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(0x36)]
        bool EnableConnectorAttachments
        {
            [DispId(0x36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x36)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        [DispId(0x37)]
        bool AutoEnableScripting
        {
            [DispId(0x37)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(0x37)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In]
            set;
        }
        /// <summary>
        /// Scroll's DispId 0x12 (18) sits between SetTimeRange (17) and Minimize (19), yet it is
        /// declared near the end, so its vtable slot follows AutoEnableScripting.
        /// </summary>
        [DispId(0x12)]
        bool Scroll([In] int nAmountToScroll, [In] int fyAmountToScroll);
        /// <summary>
        /// UTCStartTime and UTCEndTime are read-only doubles. SetUTCTimeRange takes the same pair
        /// as doubles in one call.
        /// </summary>
        [DispId(0x38)]
        double UTCStartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(0x38)]
            get;
        }
        [DispId(0x39)]
        double UTCEndTime
        {
            [DispId(0x39)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
        [DispId(0x3a)]
        bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);
        [DispId(0x3b)]
        void PrintTo([In, MarshalAs(UnmanagedType.BStr)] string szPrinterName);
        /// <summary>
        /// All five results are out parameters, so the caller must supply variables for each one.
        /// Their names match properties of this interface, but they are independent values filled
        /// by this single call.
        /// </summary>
        [DispId(0x3c)]
        bool DisplayTimeZoneInfo([Out, MarshalAs(UnmanagedType.BStr)] out string ServerName, out double UTCStartTime, out double UTCEndTime, [Out, MarshalAs(UnmanagedType.BStr)] out string StartTime, [Out, MarshalAs(UnmanagedType.BStr)] out string EndTime);
        [DispId(0x3d)]
        void ScrollByTime([In] double dSeconds);
    }
}
