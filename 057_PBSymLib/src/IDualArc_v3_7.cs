/*
 * Declares the early- and late-bound COM view of an arc symbol. A .NET caller gets a runtime
 * callable wrapper for the object behind the GUID below, and each member becomes either a vtable
 * call or an IDispatch::Invoke on its DispId. Properties cover colours, geometry, angles, name,
 * time range and attachment state, while methods query capabilities, tag names and values and
 * manage multi-state and connectors. Because the interface is dual, a member's position and its
 * DispId must both stay in step with the COM type library.
 */
namespace PBSymLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ComImport the runtime builds the vtable only from the members declared here, in source
    /// order, after the IUnknown and IDispatch slots. The base interface adds no slots here, so
    /// inserting, removing or reordering a member shifts every later slot and misroutes early-bound
    /// calls.
    /// </summary>
    [ComImport, Guid("C16A7C75-3FA0-485B-B3C9-DE0F21B74EFE"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualArc_v3_7 : IDualArc_v3_015
    {
        /// <summary>
        /// Late-bound and scripting callers reach members by DispId alone, so each must be unique
        /// within the interface. Changing one breaks those callers while vtable calls keep working.
        /// </summary>
        [DispId(0x10001)]
        int BackgroundColor { get; set; }
        [DispId(0x10002)]
        int FillColor { get; set; }
        [DispId(0x10003)]
        int LineColor { get; set; }
        [DispId(0x10004)]
        IDualLineStyle LineStyle { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10005)]
        IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10006)]
        object Container { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// Getters returning strings receive a BSTR from the COM object, which the marshaller turns
        /// into a managed string.
        /// </summary>
        [DispId(0x10007)]
        string EndTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x10008)]
        IDualFont Font { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10009)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)]set; }
        [DispId(0x1000a)]
        object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x1000b)]
        int PtCount { get; }
        [DispId(0x1000c)]
        string StartTime { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x1000d)]
        int Type { get; }
        [DispId(0x1000e)]
        bool IsMultiState { get; }
        /// <summary>
        /// No method sets PreserveSig, so a failing HRESULT from the COM object is raised as a
        /// managed exception. The declared bool is the out-retval value, not the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1000f)]
        bool GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// TypeLibFunc 0x40 marks this method as hidden in the type library. It passes the date and
        /// status VARIANTs in by value, whereas GetValue at DispId 0x10018 returns them through out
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
        /// These hidden short-typed position and size properties use DispIds separate from the int
        /// Top, Left, Height and Width at the end of the interface, so each pair is a distinct COM
        /// member.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop { [TypeLibFunc((short) 0x40)] get; [TypeLibFunc((short) 0x40)] set; }
        [DispId(-2147397624)]
        short _xLeft { [TypeLibFunc((short) 0x40)] get; [TypeLibFunc((short) 0x40)] set; }
        [DispId(-2147397623)]
        short _xHeight { [TypeLibFunc((short) 0x40)] get; [TypeLibFunc((short) 0x40)] set; }
        [DispId(-2147397616)]
        short _xWidth { [TypeLibFunc((short) 0x40)] get; [TypeLibFunc((short) 0x40)] set; }
        [DispId(-2147397628)]
        bool Selected { get; set; }
        [DispId(0x10014), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        [DispId(0x10015), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10016)]
        bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10017)]
        bool DefineMSProperties();
        /// <summary>
        /// Both out parameters and the return value are VARIANTs, so callers receive boxed values
        /// whose runtime type is chosen by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(0x10019)]
        short Rotation { get; set; }
        [DispId(-2147397626)]
        bool Visible { get; set; }
        [DispId(-2147397627)]
        bool Enabled { get; set; }
        [DispId(0x1001a)]
        bool EnableScript { get; set; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType value travels across COM as its underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1001c)]
        bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// StartAngle, EndAngle and Endpoints use the low DispIds 1 to 3, outside the 0x10000 range
        /// of the shared members, and must not collide with them.
        /// </summary>
        [DispId(1)]
        short StartAngle { get; set; }
        [DispId(2)]
        short EndAngle { get; set; }
        [DispId(3)]
        Endpoints Endpoints { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x1001d)]
        string TypeModifier { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)]set; }
        [DispId(0x1001e)]
        IDualNamedValues NamedValues { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x1001f)]
        IDualLayers Layers { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10020)]
        IDualConnectionPoints ConnectionPoints { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10021)]
        bool IsAttachedToConnector { get; }
        [DispId(0x10022)]
        bool IsConnected { get; }
        [DispId(0x10023), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        [DispId(0x10024)]
        IDualSymbolAttachments SymbolAttachments { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10025)]
        bool IsAttachedToSymbol { get; }
        [DispId(0x10026)]
        IDualSymbol AttachedToSymbol { [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x10027)]
        IDualSymbol AttachedToConnector { [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The result arrives as a raw IUnknown wrapped in an object, so callers must cast it to
        /// the interface they expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x10028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
        [DispId(-2147397632)]
        int Top { get; set; }
        [DispId(-2147397631)]
        int Left { get; set; }
        [DispId(-2147397630)]
        int Height { get; set; }
        [DispId(-2147397629)]
        int Width { get; set; }
    }
}
