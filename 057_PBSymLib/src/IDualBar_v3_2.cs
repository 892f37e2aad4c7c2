/*
 * Describes, for COM interop, an unmanaged drawable object with position, size, colors, naming,
 * tag binding, multistate settings, attachments and value reads, so managed code can drive it
 * through a runtime-callable wrapper. Every member is an InternalCall stub with no managed body;
 * the COM runtime routes each call to the unmanaged implementation. DispId gives the identifier
 * used by late-bound callers, and MarshalAs fixes how values cross the boundary: strings as BSTR,
 * object values as VARIANT, and object references as interface, IDispatch or IUnknown pointers.
 * Some settings can be reached two ways, for example a property setter next to a Set method that
 * returns a bool.
 */
namespace PBSymLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid means instances are never constructed in managed code; they come
    /// from casting a COM object, which queries for this IID and throws InvalidCastException if the
    /// object lacks it. FDual and FDispatchable allow both early-bound vtable calls and IDispatch
    /// calls by DispId. For early binding, the order in which members are declared here sets the
    /// vtable slots, so reordering or inserting members would send calls to the wrong unmanaged
    /// entry.
    /// </summary>
    [ComImport, TypeLibType((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)), Guid("9967B045-C4ED-4635-BA3E-261DF0C0AF5A")]
    public interface IDualBar_v3_2 : IDualBar_v3_015
    {
        /// <summary>
        /// The int is passed through unchanged in both directions; nothing in this interface
        /// defines how a color is encoded in it.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10001)][param: In] set; }

        [DispId(0x10002)]
        int FillColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10002)][param: In] set; }

        [DispId(0x10003)]
        int LineColor { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10003)][param: In] set; }

        /// <summary>
        /// There is no setter, so any style change has to go through the returned IDualLineStyle
        /// object instead of replacing it.
        /// </summary>
        [DispId(0x10004)]
        IDualLineStyle LineStyle { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10004)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10005)]
        IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10005)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Returned as an IDispatch pointer typed object, so callers must cast to a known interface
        /// or use late binding; the same applies to Parent.
        /// </summary>
        [DispId(0x10006)]
        object Container { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10006)][return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// Read-only, like StartTime; within this interface the pair can be changed only together
        /// through SetTimeRange.
        /// </summary>
        [DispId(0x10007)]
        string EndTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10007)][return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x10008)]
        IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10008)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Same value that SetName writes, but the setter reports nothing, while SetName returns a
        /// bool.
        /// </summary>
        [DispId(0x10009)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10009)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x1000a)]
        object Parent { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000a)][return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(0x1000b)]
        int PtCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000b)] get; }

        [DispId(0x1000c)]
        string StartTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000c)][return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x1000d)]
        int Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000d)] get; }

        [DispId(0x1000e)]
        bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000e)] get; }

        /// <summary>
        /// The capability IDs are plain ints with no enum or range check on the managed side;
        /// whatever is passed goes straight to the implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden variant of GetValue: here the date and status VARIANTs are inputs, whereas
        /// GetValue returns them through out parameters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall)]
        object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);
        [DispId(0x10012), MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([MarshalAs(UnmanagedType.BStr), In] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        bool SetTimeRange([MarshalAs(UnmanagedType.BStr), In] string lpszStartTime, [MarshalAs(UnmanagedType.BStr), In] string lpszEndTime);

        /// <summary>
        /// Short-typed hidden position and size properties, separate from the int Top, Left, Height
        /// and Width near the end of the interface. Each has its own DispId, so late-bound callers
        /// reach the two sets independently.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397625)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397625)][param: In] set; }

        [DispId(-2147397624)]
        short _xLeft { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397624)][param: In] set; }

        [DispId(-2147397623)]
        short _xHeight { [TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397623), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(-2147397616)]
        short _xWidth { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-2147397616)][param: In] set; }

        [DispId(-2147397628)]
        bool Selected { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] get; [DispId(-2147397628), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        /// <summary>
        /// Marshaled as a VARIANT, so any boxed value is accepted. For example, assigning 10.5
        /// sends a double (VT_R8) VARIANT, and reading back yields whatever type the implementation
        /// stored, which callers must check before unboxing. Start and Upper behave the same way.
        /// </summary>
        [DispId(1)]
        object Lower { [return: MarshalAs(UnmanagedType.Struct)][DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(1), MethodImpl(MethodImplOptions.InternalCall)][param: MarshalAs(UnmanagedType.Struct), In] set; }

        [DispId(2)]
        int Orientation { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)][param: In] set; }

        [DispId(3)]
        object Start { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)][param: MarshalAs(UnmanagedType.Struct), In] set; }

        [DispId(4)]
        object Upper { [return: MarshalAs(UnmanagedType.Struct)][MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [DispId(4), MethodImpl(MethodImplOptions.InternalCall)][param: MarshalAs(UnmanagedType.Struct), In] set; }

        /// <summary>
        /// Takes the tag as a BSTR and returns a bool; reading a tag uses GetTagName with an
        /// integer tag number instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        bool SetTagName([MarshalAs(UnmanagedType.BStr), In] string lpcstrTagName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Both the argument and the result are raw IDispatch objects, unlike GetMultiState and
        /// CreateMultiState, which return the typed IDualMultiState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// The runtime fills both out parameters from VARIANTs the implementation writes, so a
        /// single call yields three values: the returned value plus its date and status.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct), Out] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Typed short, unlike the int geometry properties, so values outside -32768..32767 cannot
        /// be passed.
        /// </summary>
        [DispId(0x10019)]
        short Rotation { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10019)] get; [DispId(0x10019), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(-2147397626)]
        bool Visible { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] get; [DispId(-2147397626), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(-2147397627)]
        bool Enabled { [DispId(-2147397627), MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)][param: In] set; }

        [DispId(0x1001a)]
        bool EnableScript { [DispId(0x1001a), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(0x1001a), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
        IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In] string TagName);
        /// <summary>
        /// The enum crosses the boundary as its underlying integer value, so the pbFlipType
        /// numbering must match what the implementation expects.
        /// </summary>
        [DispId(0x1001c), MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);

        [DispId(6)]
        IDualDataPoint DataPoint { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x1001d)]
        string TypeModifier { [DispId(0x1001d), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001d)][param: MarshalAs(UnmanagedType.BStr), In] set; }

        [DispId(0x1001e)]
        IDualNamedValues NamedValues { [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001e)] get; }

        [DispId(0x1001f)]
        IDualLayers Layers { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001f)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10020)]
        IDualConnectionPoints ConnectionPoints { [return: MarshalAs(UnmanagedType.Interface)][DispId(0x10020), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// IsConnected and IsAttachedToConnector are separate read-only flags; neither changes
        /// connections, which are reached through GetConnectors and ConnectionPoints.
        /// </summary>
        [DispId(0x10021)]
        bool IsAttachedToConnector { [DispId(0x10021), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x10022)]
        bool IsConnected { [DispId(0x10022), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x10023), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        [DispId(0x10024)]
        IDualSymbolAttachments SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10024)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10025)]
        bool IsAttachedToSymbol { [DispId(0x10025), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// Returned as IDualSymbol, as is AttachedToConnector, so callers need a further cast to
        /// reach type-specific members.
        /// </summary>
        [DispId(0x10026)]
        IDualSymbol AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10026)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10027)]
        IDualSymbol AttachedToConnector { [DispId(0x10027), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// Returned as a bare IUnknown pointer typed object; casting it to a ComImport interface
        /// triggers a QueryInterface, which throws InvalidCastException if the object does not
        /// support that interface.
        /// </summary>
        [DispId(0x10028), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();

        /// <summary>
        /// Int-typed geometry with its own DispIds, distinct from the hidden short _xTop group;
        /// Left, Height and Width follow the same pattern.
        /// </summary>
        [DispId(-2147397632)]
        int Top { [DispId(-2147397632), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(-2147397632), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

        [DispId(-2147397631)]
        int Left { [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397631)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397631)][param: In] set; }

        [DispId(-2147397630)]
        int Height { [DispId(-2147397630), MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397630)][param: In] set; }

        [DispId(-2147397629)]
        int Width { [DispId(-2147397629), MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397629)][param: In] set; }
    }
}
