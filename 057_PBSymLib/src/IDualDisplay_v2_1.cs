/*
 * Extends the display contract with OLE objects, activation, scroll-bar settings, zoom, file state
 * and typed symbol collections. COM interop does not carry base members into a derived ComImport
 * interface's vtable. Every IDualDisplay_v2_0 member is therefore declared again with new, in the
 * same order and with the same DispIds, ahead of the added members. Casting queries for this
 * interface's own IID, separate from the base's, so an object that offers only the older contract
 * fails the cast. The added members follow the repeated ones, and their slot order comes from
 * declaration position, not from their DispId numbers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Uses the same flags as the base; the distinct Guid is the IID queried when code casts to
    /// this version.
    /// </summary>
    [TypeLibType((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    [Guid("45652686-0D09-11D3-9F2A-0008C7BC74A0")]
    [ComImport]
    public interface IDualDisplay_v2_1 : IDualDisplay_v2_0
    {
        /// <summary>
        /// The new keyword hides the base member from C# callers of this type. It is the
        /// redeclaration that gives the member a slot in this interface's vtable, so it has to stay
        /// first and keep DispId 1.
        /// </summary>
        [DispId(1)]
        new IDualApplication Application
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        new int BackgroundColor
        {
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(2)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(3)]
        new string EndTime
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(4)]
        new string StartTime
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        new IDualEntry Entry
        {
            [DispId(5)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(6)]
        new int Height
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
        new int Left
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
        new int Top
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
        new int Width
        {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(12)]
        new object Parent
        {
            [DispId(12)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(13)]
        new int ViewTop
        {
            [DispId(13)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(14)]
        new int ViewLeft
        {
            [DispId(14)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(15)]
        new int ViewHeight
        {
            [DispId(15)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(16)]
        new int ViewWidth
        {
            [DispId(16)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Kept at the same position as in the base, so the server's slot for it still lines up.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string bsStart, [In][MarshalAs(UnmanagedType.BStr)] string bsEnd);

        /// <summary>
        /// Stays hidden and in its base slot, because every later slot, including those of the
        /// added members, is counted from the first member.
        /// </summary>
        [DispId(1610809358)]
        [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool _xScroll([In] short nAmountToScroll, [In] short fyAmountToScroll);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Minimize();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Maximize();

        [DispId(21)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Restore();

        /// <summary>
        /// Repeats the required VARIANT argument exactly as in the base; changing its marshalling
        /// here would break the call through this interface only.
        /// </summary>
        [DispId(22)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Close([In][MarshalAs(UnmanagedType.Struct)] object vArg);

        [DispId(23)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Refresh();

        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Copy();

        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Cut();

        [DispId(26)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Delete();

        [DispId(27)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Paste();

        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Revert();

        [DispId(1610809352)]
        [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void _xPrintOut([In][Optional][MarshalAs(UnmanagedType.Struct)] object varArg);

        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void PrintPreview();

        /// <summary>
        /// The argument order top, left, height, width matches the ViewTop, ViewLeft, ViewHeight
        /// and ViewWidth getters above.
        /// </summary>
        [DispId(31)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool SetViewPort([In] int nTop, [In] int nLeft, [In] int nHeight, [In] int nWidth);

        /// <summary>
        /// The hidden _xSymbols indexer is repeated in its base position; the typed Symbols
        /// property appears only at the end.
        /// </summary>
        [DispId(1610809348)]
        [IndexerName("_xSymbols")]
        new object this[[In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg]
        {
            [DispId(1610809348)]
            [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(1610809349)]
        [SpecialName]
        [TypeLibFunc((short)TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        new object get__xSelectedSymbols([In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool Save();

        /// <summary>
        /// This is the last of the repeated base members; everything after it exists only in this
        /// version.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool SaveAs([In][MarshalAs(UnmanagedType.BStr)] string szFileName, [In][Optional] pbpdFILEFORMAT vFileFormat);

        /// <summary>
        /// The first added member. Its slot comes right after SaveAs, so inserting anything before
        /// it would move every slot the server expects.
        /// </summary>
        [DispId(36)]
        IDualOLEObjects OLEObjects
        {
            [DispId(36)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returns nothing; a failing HRESULT throws, which is the only failure signal this call
        /// gives.
        /// </summary>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();

        /// <summary>
        /// Takes one pbScrollBarStatus for run mode and one for build mode, in that order.
        /// </summary>
        [DispId(38)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetScrollBars([In] pbScrollBarStatus Runmode, [In] pbScrollBarStatus BuildMode);

        /// <summary>
        /// Returns the two settings through out parameters as plain int rather than
        /// pbScrollBarStatus, so comparing them with SetScrollBars arguments needs a cast.
        /// </summary>
        [DispId(39)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetScrollBars(out int Runmode, out int BuildMode);

        /// <summary>
        /// Carried as a VARIANT in both directions, and the interface fixes no type. The getter
        /// returns whatever variant type the server gives, and the setter sends whatever the boxed
        /// object marshals to.
        /// </summary>
        [DispId(40)]
        object Zoom
        {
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

        /// <summary>
        /// Read-only; the value arrives as a BSTR.
        /// </summary>
        [DispId(41)]
        string Path
        {
            [DispId(41)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(42)]
        bool ReadOnly
        {
            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(42)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The getter and setter both use DispId 43, so late-bound callers reach the same property
        /// either way.
        /// </summary>
        [DispId(43)]
        bool Modified
        {
            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Read-only; like the other bool members it is returned as the call's result, and a
        /// failing HRESULT throws.
        /// </summary>
        [DispId(44)]
        bool IsPDI
        {
            [DispId(44)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// DispId 32 is lower than those of the members just before it. Slot order follows
        /// declaration position, so this stays second to last. It returns IDualSymbols as an
        /// interface pointer, where the hidden indexer returns an untyped IDispatch.
        /// </summary>
        [DispId(32)]
        IDualSymbols Symbols
        {
            [DispId(32)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Occupies the last slot. Unlike get__xSelectedSymbols, it takes no argument and returns
        /// IDualSelectedSymbols as an interface pointer.
        /// </summary>
        [DispId(33)]
        IDualSelectedSymbols SelectedSymbols
        {
            [DispId(33)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
