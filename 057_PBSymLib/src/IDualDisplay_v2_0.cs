/*
 * Declares the COM contract for a display object, so managed code can call into an external COM
 * server through a runtime callable wrapper; no member has a managed body. The interface is dual
 * and ComImport, so each member is reached in two ways: through its vtable slot, which follows
 * declaration order, and by name through IDispatch using its DispId. The signatures are not
 * PreserveSig, so a failing HRESULT from the server surfaces as an exception, and each bool result
 * is the call's return value. IDualDisplay_v2_1 repeats all of these members, in the same order,
 * before adding its own.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// FHidden keeps the interface out of type-library browsers. FDual and FDispatchable mean the
    /// server answers both vtable and IDispatch calls, so both the member order and the DispId
    /// values have to stay as they are.
    /// </summary>
    [TypeLibType((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    [Guid("3B810F7A-F689-11CF-9E3D-00AA003DE8D7")]
    [ComImport]
    public interface IDualDisplay_v2_0
    {
        /// <summary>
        /// Marshalled as an interface pointer, so the returned wrapper is already typed as
        /// IDualApplication and needs no cast.
        /// </summary>
        [DispId(1)]
        IDualApplication Application
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The getter and setter share DispId 2, so IDispatch sees one property with a get and a
        /// put.
        /// </summary>
        [DispId(2)]
        int BackgroundColor
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// There is no setter; SetTimeRange is the only member here that takes start and end
        /// strings. The value arrives as a BSTR and is converted to a managed string.
        /// </summary>
        [DispId(3)]
        string EndTime
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(4)]
        string StartTime
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        IDualEntry Entry
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        int Height
        {
            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(6)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(7)]
        int Left
        {
            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(7)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(8)]
        int Top
        {
            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(8)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(9)]
        int Width
        {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Returned as a bare IDispatch, not as a typed interface, so callers either bind late
        /// (dynamic or InvokeMember) or cast to an interface they expect.
        /// </summary>
        [DispId(12)]
        object Parent
        {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The four View values are read-only; SetViewPort takes them in this same order: top,
        /// left, height, width.
        /// </summary>
        [DispId(13)]
        int ViewTop
        {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(14)]
        int ViewLeft
        {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(15)]
        int ViewHeight
        {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(16)]
        int ViewWidth
        {
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Both strings are sent as BSTRs. A false result comes from the server, while an HRESULT
        /// failure throws instead of returning.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string bsStart, [In][MarshalAs(UnmanagedType.BStr)] string bsEnd);

        /// <summary>
        /// Hidden from browsers, but it still occupies its vtable slot; removing it would shift
        /// every later member.
        /// </summary>
        [DispId(1610809358)]
        [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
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
        /// The VARIANT argument is required here, unlike the one taken by _xPrintOut. A caller with
        /// nothing to pass can give Type.Missing, which marshals as a missing-argument VARIANT.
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
        /// The argument is an optional VARIANT, so C# callers may leave it out.
        /// </summary>
        [DispId(1610809352)]
        [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _xPrintOut([In][Optional][MarshalAs(UnmanagedType.Struct)] object varArg);

        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PrintPreview();

        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);

        /// <summary>
        /// IndexerName exposes this C# indexer under the COM name _xSymbols. C# reads it as
        /// display[arg], and the result is an untyped IDispatch object.
        /// </summary>
        [DispId(1610809348)]
        [IndexerName("_xSymbols")]
        object this[[In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg]
        {
            [DispId(1610809348)]
            [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// SpecialName marks this as a property accessor. Because it is declared as a method, C#
        /// callers invoke it directly, with or without its optional VARIANT.
        /// </summary>
        [DispId(1610809349)]
        [SpecialName]
        [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get__xSelectedSymbols([In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Save();

        /// <summary>
        /// The file name goes as a BSTR, and the format is a pbpdFILEFORMAT enum passed by value
        /// and marked optional.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SaveAs([In][MarshalAs(UnmanagedType.BStr)] string szFileName, [In][Optional] pbpdFILEFORMAT vFileFormat);
    }
}
