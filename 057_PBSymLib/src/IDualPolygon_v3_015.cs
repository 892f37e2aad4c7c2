/*
 * Declares, for the .NET runtime, the COM view of a polygon symbol. No code runs here: each call
 * on a wrapped object goes to the COM server, either through the vtable slot given by the member's
 * place in this declaration or, for late-bound callers, by its DispId. A ComImport interface does
 * not carry its base's slots into its own vtable, so the base members must be declared again, in
 * order, ahead of the new ones. Moving, adding or deleting a member shifts every later slot and
 * sends early-bound calls to the wrong server method.
 */
namespace PBSymLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The v2_3 polygon members again, in the same slots, followed by the members that v3_015
    /// adds to every symbol (TypeModifier to GetPIValue), as on IDualPolyline_v3_015. The type
    /// library's identifier of this interface is not in these files; this GUID is new.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport, Guid("256A4A96-293E-4B79-86AB-04E30A6CC95E")]
    public interface IDualPolygon_v3_015 : IDualPolygon_v2_3
    {
        /// <summary>
        /// Colors travel as plain 32-bit ints. This declaration applies no conversion, so the value
        /// read back is whatever the server holds.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] set; }

        [DispId(0x10002)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] set; }

        [DispId(0x10003)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] set; }

        /// <summary>
        /// No setter is declared, so the style object cannot be replaced through this property. The
        /// result is marshaled as a COM interface pointer.
        /// </summary>
        [DispId(0x10004)]
        IDualLineStyle LineStyle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10004)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10005)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10005)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Container and Parent come back as bare IDispatch objects typed object. A caller must
        /// cast them to a declared interface or call them late-bound.
        /// </summary>
        [DispId(0x10006)]
        object Container { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10006)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// StartTime and EndTime have no setters. The only way this interface writes them is
        /// SetTimeRange, which takes both as a pair of BSTR strings.
        /// </summary>
        [DispId(0x10007)]
        string EndTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10007)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x10008)]
        IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10008)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Name can be set here or through SetName. The setter yields no result, while SetName
        /// returns a bool from the server.
        /// </summary>
        [DispId(0x10009)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)] [param: MarshalAs(UnmanagedType.BStr)] set; }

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
        /// No member sets PreserveSig, so the runtime throws a failing HRESULT from the server as
        /// an exception. The bool is the method's returned value, not its HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden in the type library, so object browsers don't list it. Its date and status
        /// VARIANTs are in-only, so unlike GetValue it writes nothing back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10011), TypeLibFunc(TypeLibFuncFlags.FHidden)] [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// The four hidden _x geometry members are shorts, so each value is limited to -32768
        /// through 32767. An int assigned to them needs a cast, which wraps outside that range
        /// unless checked. Their negative DispIds lie outside the 0x100xx block of the other
        /// members and must match the server exactly for late binding.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625)] set; }

        [DispId(-2147397624)]
        short _xLeft { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397624)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397624)] set; }

        /// <summary>
        /// The attributes here are listed in a different order from those on _xTop. Attribute order
        /// carries no meaning; only the values count.
        /// </summary>
        [DispId(-2147397623)]
        short _xHeight { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397623)] set; }

        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397616)] set; }

        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Takes and returns plain IDispatch objects rather than IDualMultiState. The argument is
        /// therefore passed untyped, and the caller must cast the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// Both arguments are out VARIANTs that the server fills, and the method's own VARIANT is
        /// returned as object. The caller must test each of the three for its runtime type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// A short, so a rotation outside -32768 through 32767 cannot be expressed.
        /// </summary>
        [DispId(0x10019)]
        short Rotation { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] set; }

        [DispId(-2147397626)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] set; }

        [DispId(-2147397627)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] set; }

        [DispId(0x1001a)]
        bool EnableScript { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001a)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001a)] set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType value crosses to the server as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Endpoints has DispId 1, out of step with the 0x1001c and 0x1001d values around it.
        /// Late-bound callers find it by that value, while its vtable slot still follows Flip.
        /// </summary>
        [DispId(1)]
        Endpoints Endpoints { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// From here to GetPIValue, the DispIds run from 0x1001d to 0x10028 without gaps, one per
        /// member in declaration order.
        /// </summary>
        [DispId(0x1001d)]
        string TypeModifier { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001d)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001d)] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x1001e)]
        IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001e)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x1001f)]
        IDualLayers Layers { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001f)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10020)]
        IDualConnectionPoints ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10020)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10021)]
        bool IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10021)] get; }

        [DispId(0x10022)]
        bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10022)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)] [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();

        [DispId(0x10024)]
        IDualSymbolAttachments SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10024)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10025)]
        bool IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10025)] get; }

        [DispId(0x10026)]
        IDualSymbol AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10026)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10027)]
        IDualSymbol AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10027)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Returned as a bare IUnknown inside an object. The caller must cast it to an interface
        /// the object supports, and the runtime performs the QueryInterface for that cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10028)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
