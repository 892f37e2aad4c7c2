/*
 * Extends the application interface under a new interface ID, adding full-screen, run-mode and
 * status-bar switches plus accessors for add-ins, datasets, proc books and displays. COM interop
 * does not place a base interface's members into a derived interface's vtable, so every inherited
 * member is redeclared with new, in the base order, to fill the leading slots, and the added
 * members follow. A reference of this type therefore reaches all members through one vtable. Each
 * redeclaration keeps its base DispId, so late-bound calls resolve to the same member.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Only objects that answer QueryInterface for this Guid can be cast to the interface. Casting
    /// an object that exposes just the base interface throws InvalidCastException.
    /// </summary>
    [ComImport, Guid("45652685-0D09-11D3-9F2A-0008C7BC74A0"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualApplication_v2_1 : IDualApplication_v2_0
    {
        #region IDualApplication Members

        /// <summary>
        /// This redeclared block must mirror the base interface member for member. Dropping, adding
        /// or reordering one shifts every later slot, including the 2.1 additions, so calls would
        /// land on the wrong native function.
        /// </summary>
        [DispId(1)]
        new IDualProcBook ActiveProcBook
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        new IDualDisplay ActiveDisplay
        {
            [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Each property takes one slot per accessor, getter first as declared. Caption therefore
        /// fills two slots, and removing its setter would also shift the layout.
        /// </summary>
        [DispId(3)]
        new object Caption
        {
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(4)]
        new string Version
        {
            [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        new bool Redraw
        {
            [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(6)]
        new IDualApplication Application
        {
            [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(7)]
        new IDualApplication Parent
        {
            [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        new short EnableLogging
        {
            [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(9)]
        new int LastErrorCode
        {
            [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(10)]
        new string LastErrorMessage
        {
            [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(11)]
        new string FullName
        {
            [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(12)]
        new string Name
        {
            [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(13)]
        new bool Visible
        {
            [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Methods redeclared with new hide the base versions. Through a v2_1 reference the
        /// compiler binds to these, which keep the base DispIds and relative positions.
        /// </summary>
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        new object Font([In] int wFont);

        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        new bool LogMessage([In] int wSeverity, [In, MarshalAs(UnmanagedType.BStr)] string bsModule, [In, MarshalAs(UnmanagedType.BStr)] string bsLogMessage);

        [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Maximize();

        [DispId(17), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Minimize();

        [DispId(18), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Restore();

        [DispId(19), MethodImpl(MethodImplOptions.InternalCall)]
        new void Quit();

        [DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
        new bool Refresh();

        /// <summary>
        /// Redeclaring the indexer with the same _xProcBooks name keeps its accessor mapped to the
        /// hidden get__xProcBooks entry and its slot.
        /// </summary>
        [IndexerName("_xProcBooks"), DispId(0x60030001)]
        new object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg]
        {
            [DispId(0x60030001), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(0x60030002), MethodImpl(MethodImplOptions.InternalCall), SpecialName, TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        new object get__xDisplays([In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg);

        [DispId(23)]
        new object VBE
        {
            [DispId(23), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Slots from here on are new in 2.1 and sit after every inherited slot; new members may
        /// only be appended after Displays, never inserted before it. DispIds switch to hex here
        /// but carry on the decimal series: 0x18 is 24, right after VBE at 23, and 0x1c is 28.
        /// </summary>
        [DispId(0x18)]
        bool FullScreen
        {
            // FullScreen, Runmode and StatusBar are read-write VARIANT_BOOL properties, each
            // taking a getter slot followed by a setter slot.
            [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(0x18), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(0x19)]
        bool Runmode
        {
            [DispId(0x19), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(0x19), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(0x1a)]
        bool StatusBar
        {
            [DispId(0x1a), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(0x1a), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Addins comes back as a bare IDispatch object, unlike Datasets, ProcBooks and Displays,
        /// which return typed interfaces callable early-bound.
        /// </summary>
        [DispId(0x1b)]
        object Addins
        {
            [DispId(0x1b), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Datasets is marshaled as a typed interface pointer, so the returned wrapper is cast to
        /// IDualDatasets and its calls go through that interface's vtable.
        /// </summary>
        [DispId(0x1c)]
        IDualDatasets Datasets
        {
            [DispId(0x1c), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// DispIds 21 and 22 come after 0x18 to 0x1c; the slot order in the interface, not the
        /// DispId order, fixes the vtable layout.
        /// </summary>
        [DispId(21)]
        IDualProcBooks ProcBooks
        {
            [DispId(21), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// ProcBooks and Displays return typed collections, while the hidden _xProcBooks indexer
        /// and get__xDisplays hand back untyped IDispatch objects.
        /// </summary>
        [DispId(22)]
        IDualDisplays Displays
        {
            [DispId(22), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        #endregion


    }
}
