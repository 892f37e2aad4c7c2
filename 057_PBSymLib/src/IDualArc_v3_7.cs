namespace PBSymLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dual COM interface: clients may bind through the vtable or through IDispatch, so member
    /// order and DispIds must both match the registered type library or calls land on the wrong
    /// member.
    /// </summary>
    [ComImport, Guid("C16A7C75-3FA0-485B-B3C9-DE0F21B74EFE"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualArc_v3_7 : IDualArc_v3_015
    {
        /// <summary>
        /// Colours are carried as 32-bit integers; the encoding is decided by the COM server, not
        /// by this declaration.
        /// </summary>
        [DispId(0x10001), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int BackgroundColor { get; set; }
        [DispId(0x10002), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int FillColor { get; set; }
        [DispId(0x10003), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int LineColor { get; set; }
        [DispId(0x10004), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        IDualLineStyle LineStyle { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10005), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10006), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x10007), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string EndTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x10008), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        IDualFont Font { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Name can be set here or through SetName; SetName additionally reports success as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10009)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)]set; }
        [DispId(0x1000a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x1000b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int PtCount { get; }
        [DispId(0x1000c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string StartTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x1000d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Type { get; }
        [DispId(0x1000e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsMultiState { get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// TypeLibFunc 0x40 marks the member hidden, so browsers and script completion omit it; it
        /// takes the date and status by value, unlike GetValue, which returns them as out
        /// parameters.
        /// </summary>
        [DispId(0x10011), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc((short) 0x40)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10012)]
        bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10013)]
        bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Negative DispIds are fixed values shared with the container's standard extender
        /// properties; changing them breaks late-bound callers that look members up by these
        /// numbers.
        /// </summary>
        [DispId(-2147397625), TypeLibFunc((short) 0x40), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short _xTop { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc((short) 0x40), DispId(-2147397624)]
        short _xLeft { get; set; }
        [DispId(-2147397623), TypeLibFunc((short) 0x40), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short _xHeight { get; set; }
        [TypeLibFunc((short) 0x40), DispId(-2147397616), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short _xWidth { get; set; }
        [DispId(-2147397628), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Selected { get; set; }
        [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Takes and returns untyped IDispatch, so the argument's type is checked only by the
        /// server at call time.
        /// </summary>
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// The result and both out values are marshalled as VARIANTs, so callers must check each
        /// object's runtime type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(0x10019), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short Rotation { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147397626)]
        bool Visible { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147397627)]
        bool Enabled { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001a)]
        bool EnableScript { get; set; }
        /// <summary>
        /// Makes a multi-state object bound to the named tag; GetMultiState reads the one already
        /// in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// Angles are 16-bit, so values must fit between -32768 and 32767.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        short StartAngle { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        short EndAngle { get; set; }
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        Endpoints Endpoints { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001d)]
        string TypeModifier { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)]set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001e)]
        IDualNamedValues NamedValues { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001f)]
        IDualLayers Layers { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10020)]
        IDualConnectionPoints ConnectionPoints { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10021)]
        bool IsAttachedToConnector { get; }
        [DispId(0x10022), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsConnected { get; }
        [DispId(0x10023), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10024)]
        IDualSymbolAttachments SymbolAttachments { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10025), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsAttachedToSymbol { get; }
        [DispId(0x10026), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        IDualSymbol AttachedToSymbol { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10027), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        IDualSymbol AttachedToConnector { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Returned as raw IUnknown, so the caller must query for a concrete interface before using
        /// the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
        /// <summary>
        /// Declared last so the vtable slots of all earlier members keep their positions; inserting
        /// members above this point shifts every later slot.
        /// </summary>
        [DispId(-2147397632), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Top { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147397631)]
        int Left { get; set; }
        [DispId(-2147397630), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Height { get; set; }
        [DispId(-2147397629), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Width { get; set; }
    }
}
