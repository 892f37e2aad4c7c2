/*
 * Declares a COM dual interface through which managed code drives a display object held by an
 * unmanaged server. No member has a managed body: the runtime forwards each call through the
 * interface vtable, or through IDispatch using the DispId shown. Properties expose geometry,
 * colour, time strings, file state and child collections as further COM interfaces, and most
 * methods return a bool or nothing. Strings cross as BSTRs, and object-typed values cross as
 * VARIANTs or IDispatch pointers. Member order and attributes must match the server's type
 * library, because early-bound callers depend on slot position and late-bound callers depend on
 * the dispatch ID.
 */
using PBSymLib;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{

    /// <summary>
    /// The GUID is the IID passed to QueryInterface, so casting a runtime callable wrapper to this
    /// type succeeds only if the server implements exactly this interface. FDual and FDispatchable
    /// allow both vtable and IDispatch calls, and FHidden keeps the interface out of type browsers.
    /// </summary>
    [ComImport, Guid("A1A7B171-EA1D-11D3-831A-00C04F396A09"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualDisplay_v2_2 : IDualDisplay_v2_1
    {
        /// <summary>
        /// The server's pointer is marshalled as a typed interface, so the caller gets a wrapper it
        /// can use directly, without a cast from object.
        /// </summary>
        [DispId(1)]
        IDualApplication Application
        {
            // InternalCall with MethodCodeType.Runtime leaves the body to the interop layer. The
            // same pair appears on every accessor and method below.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        int BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
            get;
            // The setter's value is marked In only, so nothing the server changes flows back to
            // the caller.
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)]
            [param: In]
            set;
        }

        /// <summary>
        /// The BSTR returned by the server is copied into a managed string, and the marshaller then
        /// frees it. This property has no setter; SetTimeRange is the only member here that takes
        /// time strings in.
        /// </summary>
        [DispId(3)]
        string EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(4)]
        string StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        IDualEntry Entry
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Height, Left, Top and Width are read-write ints with consecutive DispIds 6 to 9. Each
        /// get or set is a separate cross-boundary call.
        /// </summary>
        [DispId(6)]
        int Height
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)]
            [param: In]
            set;
        }

        [DispId(7)]
        int Left
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)]
            [param: In]
            set;
        }

        [DispId(8)]
        int Top
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
            [param: In]
            set;
        }

        [DispId(9)]
        int Width
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
            [param: In]
            set;
        }

        /// <summary>
        /// Returned as a bare IDispatch, so the managed result is typed object and callers must
        /// cast it or use late binding.
        /// </summary>
        [DispId(12)]
        object Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(12)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The four View properties are read-only. SetViewPort is the writer, and it takes its
        /// arguments in the same top, left, height, width order as DispIds 13 to 16.
        /// </summary>
        [DispId(13)]
        int ViewTop
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(13)]
            get;
        }

        [DispId(14)]
        int ViewLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(14)]
            get;
        }

        [DispId(15)]
        int ViewHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(15)]
            get;
        }

        [DispId(16)]
        int ViewWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(16)]
            get;
        }

        /// <summary>
        /// Both strings are passed as BSTRs. The bool result is marshalled by COM interop's
        /// default, VARIANT_BOOL, where any nonzero value reads as true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(17)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string bsStart, [MarshalAs(UnmanagedType.BStr), In] string bsEnd);
        /// <summary>
        /// Hidden from type browsers and reached at a high DispId. Both arguments are 16-bit, so
        /// values outside -32768 to 32767 cannot be passed.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x6003000E)]
        bool _xScroll([In] short nAmountToScroll, [In] short fyAmountToScroll);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(19)]
        bool Minimize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(20)]
        bool Maximize();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(21)]
        bool Restore();
        /// <summary>
        /// The argument crosses as a VARIANT and is not marked Optional, so callers must supply a
        /// value explicitly, for example Type.Missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(22)]
        void Close([In, MarshalAs(UnmanagedType.Struct)] object vArg);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(23)]
        void Refresh();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(24)]
        bool Copy();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(25)]
        bool Cut();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(26)]
        bool Delete();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(27)]
        void Paste();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(28)]
        bool Revert();
        /// <summary>
        /// The hidden print call takes an optional VARIANT. PrintOut, further down, is the visible
        /// member with no argument.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x60030008)]
        void _xPrintOut([MarshalAs(UnmanagedType.Struct), Optional, In] object varArg);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(30)]
        void PrintPreview();
        /// <summary>
        /// 0x1f is DispId 31. Returns the server's bool result through the same VARIANT_BOOL
        /// conversion as the other methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x1f)]
        bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);

        /// <summary>
        /// IndexerName makes the CLR accessor get__xSymbols. The optional VARIANT key is forwarded
        /// unchanged, and the result arrives as IDispatch typed object.
        /// </summary>
        [IndexerName("_xSymbols"), DispId(0x60030004)]
        object this[[Optional, In, MarshalAs(UnmanagedType.Struct)] object vArg] { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60030004), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; }

        /// <summary>
        /// SpecialName and the get_ prefix present this as a property getter at the COM level,
        /// although C# sees an ordinary method. Like the hidden indexer, it returns IDispatch.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), SpecialName, DispId(0x60030005)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get__xSelectedSymbols([MarshalAs(UnmanagedType.Struct), Optional, In] object vArg);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x22)]
        bool Save();
        /// <summary>
        /// The enum argument is marshalled as its underlying integer. Because it is marked
        /// Optional, a caller may leave it out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x23)]
        bool SaveAs([MarshalAs(UnmanagedType.BStr), In] string szFileName, [In, Optional] pbpdFILEFORMAT vFileFormat);

        [DispId(36)]
        IDualOLEObjects OLEObjects
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(36)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x25)]
        void Activate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x26)]
        void SetScrollBars([In] pbScrollBarStatus Runmode, [In] pbScrollBarStatus BuildMode);
        /// <summary>
        /// Both results come back as plain ints rather than pbScrollBarStatus. A caller that wants
        /// the enum must cast each one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x27)]
        void GetScrollBars(out int Runmode, out int BuildMode);

        /// <summary>
        /// Zoom is a VARIANT in both directions, so any value type the server accepts can be
        /// passed, and the getter may return a different VARIANT type from the one that was set.
        /// </summary>
        [DispId(40)]
        object Zoom
        {
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(40)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(40)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(41)]
        string Path
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(41)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// ReadOnly and Modified cross as VARIANT_BOOL in both directions under COM interop's
        /// default bool marshalling.
        /// </summary>
        [DispId(42)]
        bool ReadOnly
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(42)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(42)]
            [param: In]
            set;
        }

        [DispId(43)]
        bool Modified
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(43)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(43)]
            [param: In]
            set;
        }

        [DispId(44)]
        bool IsPDI
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(44)]
            get;
        }

        /// <summary>
        /// Symbols carries DispId 32 but is declared after DispId 44. Declaration order fixes the
        /// vtable slot and DispId fixes IDispatch routing; the two need not agree, but moving this
        /// declaration would shift its slot.
        /// </summary>
        [DispId(32)]
        IDualSymbols Symbols
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(32)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(33)]
        IDualSelectedSymbols SelectedSymbols
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(33)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(29)]
        void PrintOut();
        /// <summary>
        /// Shares DispId 0x2d (45) with MouseIcon. It is a separate vtable slot that assigns the
        /// picture by value, while the property's set accessor below assigns it by reference.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FBindable), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), SpecialName, DispId(0x2d)]
        void let_MouseIcon([MarshalAs(UnmanagedType.Interface), In, ComAliasName("stdole.IPictureDisp")] stdole.IPictureDisp retval);

        /// <summary>
        /// The property itself has no DispId attribute; both accessors carry 0x2d, so late-bound
        /// calls route through them.
        /// </summary>
        stdole.IPictureDisp MouseIcon
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [return: ComAliasName("stdole.IPictureDisp")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FBindable), DispId(0x2d)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FBindable), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2d)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Interface)]
            [param: ComAliasName("stdole.IPictureDisp")]
            set;
        }

        /// <summary>
        /// Only the getter is marked FBindable. The enum crosses as its underlying integer in both
        /// directions.
        /// </summary>
        [DispId(46)]
        pbMousePointer MousePointer
        {
            [TypeLibFunc(TypeLibFuncFlags.FBindable), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(46)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(46)]
            [param: In]
            set;
        }

        /// <summary>
        /// Datasets is the last declared member and therefore occupies the final vtable slot of
        /// this interface.
        /// </summary>
        [DispId(0x2f)]
        IDualDatasets Datasets
        {
            [DispId(0x2f), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
