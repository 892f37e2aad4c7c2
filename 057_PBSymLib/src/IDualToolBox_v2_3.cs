/*
 * Declares, for .NET COM interop, the dual interface of a toolbox symbol, so the runtime binds
 * each call to an existing COM object and none of the members has managed code. It extends
 * IDualSymbol_v2_3. It lists shared symbol members in the 0x10000 DispId block, such as colors,
 * name, time range, position and multi-state, followed by toolbox-specific members from DispId 1
 * upward. Each member carries a DispId so late-bound callers reach the same member by dispatch ID.
 * MarshalAs attributes fix how strings, dispatch objects and variants cross the boundary.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// ComImport with this Guid ties the interface to its COM interface identifier, and the runtime
    /// maps each member to a vtable slot by declaration position, so members must not be reordered,
    /// inserted or removed without matching the COM side.
    /// </summary>
    [ComImport, TypeLibType((short) 0x1050), Guid("5F2D2B79-F625-4A9B-B1F1-04734ED15244")]
    public interface IDualToolBox_v2_3 : IDualSymbol_v2_3
    {
        /// <summary>
        /// Colors cross the boundary as plain 32-bit integers passed by value; [In] on each setter
        /// marks a one-way parameter.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] [param: In] set; }

        [DispId(0x10002)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] [param: In] set; }

        [DispId(0x10003)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] [param: In] set; }

        /// <summary>
        /// This interface-typed getter has no setter, so the line style object can be read but not
        /// replaced through this declaration.
        /// </summary>
        [DispId(0x10004)]
        IDualLineStyle LineStyle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10004)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10005)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10005)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Container and Parent come back marshaled as IDispatch, so the caller receives a
        /// late-bound object whose concrete interface is not fixed here.
        /// </summary>
        [DispId(0x10006)]
        object Container { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10006)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// StartTime and EndTime are read-only BSTR properties; the member shown for changing them
        /// is SetTimeRange, which takes both at once.
        /// </summary>
        [DispId(0x10007)]
        string EndTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10007)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x10008)]
        IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10008)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10009)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x1000a)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000a)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(0x1000b)]
        int PtCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000b)] get; }

        [DispId(0x1000c)]
        string StartTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000c)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x1000d)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000d)] get; }

        [DispId(0x1000e)]
        bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000e)] get; }

        /// <summary>
        /// The capability and tag identifiers are passed as 32-bit integers by value, and nothing
        /// in this declaration limits their range.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden by FHidden; unlike GetValue it takes vrDate and vrStatus as input VARIANTs
        /// instead of filling them through out parameters.
        /// </summary>
        [DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x10013), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Position and size are 16-bit shorts, so only values from -32768 to 32767 can be passed;
        /// these four hidden accessors use negative DispIds outside the 0x10000 block used by the
        /// other symbol members.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625)] [param: In] set; }

        [DispId(-2147397624)]
        short _xLeft { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }

        [DispId(-2147397623)]
        short _xHeight { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397623)] set; }

        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [param: In] [DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] [param: In] set; }

        /// <summary>
        /// GetMultiState returns a typed IDualMultiState, while SetMultiState accepts and returns
        /// plain IDispatch objects, so callers pass the multi-state as object.
        /// </summary>
        [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(0x10016), MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [DispId(0x10017), MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// Returns the value as a VARIANT and fills vrDate and vrStatus as out VARIANTs, so the
        /// caller receives boxed managed values whose types depend on what the COM object returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Rotation is a 16-bit short, so it carries the same -32768 to 32767 range as the position
        /// accessors.
        /// </summary>
        [DispId(0x10019)]
        short Rotation { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] [param: In] set; }

        [DispId(-2147397626)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] get; [DispId(-2147397626), MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        [DispId(-2147397627)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] [param: In] set; }

        [DispId(0x1001a)]
        bool EnableScript { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001a)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001a)] [param: In] set; }

        [DispId(0x1001b), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [DispId(0x1001c), MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Toolbox-specific members begin here with DispIds from 1 upward, below the 0x10000 block,
        /// so their dispatch IDs do not overlap the shared symbol members above.
        /// </summary>
        [DispId(1)]
        pbTBFillStyle FillStyle { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In] set; }

        /// <summary>
        /// TBSymbolName and CategoryFile are hidden read-write BSTR properties, while CategoryName
        /// is visible but read-only.
        /// </summary>
        [DispId(2)]
        string TBSymbolName { [MethodImpl(MethodImplOptions.InternalCall), DispId(2), TypeLibFunc(TypeLibFuncFlags.FHidden)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(2)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(3)]
        string CategoryName { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(4)]
        string CategoryFile { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(4)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The handle is passed as a 32-bit integer by value in both directions.
        /// </summary>
        [DispId(6)]
        int TBHandle { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [param: In] set; }

        /// <summary>
        /// SVGFlip is hidden and read-only and reports a pbFlipType, the same enum that Flip takes
        /// as its argument.
        /// </summary>
        [DispId(7)]
        pbFlipType SVGFlip { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }
    }
}
