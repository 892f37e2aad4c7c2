/*
 * Declares a COM dual interface through which .NET code drives an application object. It reads the
 * active proc book and display, window and redraw state, version and naming strings, last error
 * and logging switch, and calls window, logging, refresh and quit actions. Each member is a
 * runtime-supplied stub, so a call through this type goes from the runtime callable wrapper to a
 * vtable slot on the COM object, while the DispIds serve late-bound IDispatch callers. Vtable
 * slots follow declaration order after the IDispatch methods, so members must stay in this
 * sequence.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The Guid is the interface ID the wrapper requests through QueryInterface. FDual and
    /// FDispatchable mark the interface as reachable both through its vtable and through IDispatch,
    /// and FHidden only hides it from type library browsers.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3B810F66-F689-11CF-9E3D-00AA003DE8D7")]
    public interface IDualApplication_v2_0
    {
        [DispId(1)]
        IDualProcBook ActiveProcBook
        {
            [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2)]
        IDualDisplay ActiveDisplay
        {
            [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Caption is marshaled as a VARIANT in both directions, so the getter may return any
        /// VARIANT-compatible value boxed as object, and the setter accepts one.
        /// </summary>
        [DispId(3)]
        object Caption
        {
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(4)]
        string Version
        {
            [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// bool members without MarshalAs use the COM default, a two-byte VARIANT_BOOL in which
        /// true is -1, not a four-byte Win32 BOOL.
        /// </summary>
        [DispId(5)]
        bool Redraw
        {
            [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(6)]
        IDualApplication Application
        {
            [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(7)]
        IDualApplication Parent
        {
            [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(8)]
        short EnableLogging
        {
            [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(9)]
        int LastErrorCode
        {
            [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(10)]
        string LastErrorMessage
        {
            [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(11)]
        string FullName
        {
            [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(12)]
        string Name
        {
            [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(13)]
        bool Visible
        {
            [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Font returns a bare IDispatch pointer wrapped as object, so its members can only be
        /// reached late-bound, for example through dynamic.
        /// </summary>
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Font([In] int wFont);

        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        bool LogMessage([In] int wSeverity, [In, MarshalAs(UnmanagedType.BStr)] string bsModule, [In, MarshalAs(UnmanagedType.BStr)] string bsLogMessage);

        [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
        bool Maximize();

        [DispId(17), MethodImpl(MethodImplOptions.InternalCall)]
        bool Minimize();

        [DispId(18), MethodImpl(MethodImplOptions.InternalCall)]
        bool Restore();

        [DispId(19), MethodImpl(MethodImplOptions.InternalCall)]
        void Quit();

        [DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
        bool Refresh();

        /// <summary>
        /// COM sees this indexer as the hidden get__xProcBooks accessor. Its VARIANT argument is
        /// marked Optional, so a caller may leave it out.
        /// </summary>
        [IndexerName("_xProcBooks"), DispId(0x60030001)]
        object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg]
        {
            [DispId(0x60030001), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// A C# type can carry only one indexer name, so this second parameterized getter is
        /// written as a plain method with an accessor-style name and SpecialName.
        /// </summary>
        [DispId(0x60030002), MethodImpl(MethodImplOptions.InternalCall), SpecialName, TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object get__xDisplays([In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg);

        [DispId(23)]
        object VBE
        {
            [DispId(23), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
}
