/*
 * Declares how managed code calls a COM object that draws a point-based shape, with a Guid
 * identity and a dual binding. Through it, callers can get and set colors, position, name, time
 * range, multi-state, connector and attachment details. Each member is implemented by the COM
 * server, and the runtime's COM interop routes every call. Early-bound calls use vtable slots,
 * which follow the order in which members are declared here. Late-bound calls use the DispIds
 * instead. Reordering, adding or removing members, or changing any DispId, sends calls to the
 * wrong native entry. Strings cross as BSTRs, object parameters as VARIANTs, and interface results
 * come back wrapped in runtime callable wrappers.
 */
namespace PBSymLib {
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// IDualPolyline_v3_015 Interface
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification="COM Interface")]
    [SuppressMessage("Microsoft.Maintainability", "CA1806:DoNotIgnoreMethodResults", Justification="COM Interface")]
    [SuppressMessage("Microsoft.Maintainability", "CA1901:PInvokeDeclarationsShouldBePortable", Justification="COM Interface")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification="COM Interface")]
    [ComImport()]
    [Guid("9E1168B5-33AD-4C45-98FA-71F054CFD77B")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualPolyline_v3_015 : IDualPolyline_v2_3 {
        
        /// <summary>
        /// Colors cross as plain 32-bit integers. The getter and setter share one DispId because
        /// IDispatch tells a property get from a put by its invoke kind, not by a separate ID.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor {
            [DispId(65537)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(65537)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(65538)]
        int FillColor {
            [DispId(65538)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(65538)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(65539)]
        int LineColor {
            [DispId(65539)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(65539)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Only a getter is declared, so this member cannot be assigned through this interface. The
        /// returned interface pointer is wrapped in a runtime callable wrapper, and the COM object
        /// stays referenced until that wrapper is released or collected.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle {
            [DispId(65540)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65541)]
        IDualApplication Application {
            [DispId(65541)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// This comes back as a raw IDispatch in an untyped object, so callers must cast it to a
        /// COM interface or use late binding. A cast to an interface the object does not support
        /// throws InvalidCastException.
        /// </summary>
        [DispId(65542)]
        object Container {
            [DispId(65542)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// The time comes back as a BSTR, so managed callers get a string. Turning it into a date
        /// is up to the caller.
        /// </summary>
        [DispId(65543)]
        string EndTime {
            [DispId(65543)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(65544)]
        IDualFont Font {
            [DispId(65544)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The name can be set through this property's setter or through SetName below. Both pass
        /// the value as a BSTR, but only SetName gives back a bool result.
        /// </summary>
        [DispId(65545)]
        string Name {
            [DispId(65545)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(65545)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(65546)]
        object Parent {
            [DispId(65546)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Only a getter exists, so the point count can be read but not changed through this
        /// interface.
        /// </summary>
        [DispId(65547)]
        int PtCount {
            [DispId(65547)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(65548)]
        string StartTime {
            [DispId(65548)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(65549)]
        int Type {
            [DispId(65549)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(65550)]
        bool IsMultiState {
            [DispId(65550)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The capability ID is passed through as a 32-bit integer. On COM interface methods the
        /// bool result is marshalled by default as a VARIANT_BOOL, and this holds for every bool
        /// member here.
        /// </summary>
        [DispId(65551)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In()] int lCapabilityID);
        
        [DispId(65552)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In()] int lTagNumber);
        
        /// <summary>
        /// Hidden from type browsers. Date and status go in by value as VARIANTs, so anything the
        /// server writes into them does not come back to the caller. GetValue further down declares
        /// the same pair as out parameters instead.
        /// </summary>
        [DispId(65553)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        [DispId(65554)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// Without PreserveSig, a failing HRESULT from this or any other member is thrown as an
        /// exception. The returned bool is therefore the server's own answer, not the call status.
        /// </summary>
        [DispId(65555)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// These hidden position and size members take 16-bit values, so only -32768 to 32767 can
        /// be passed. Their negative DispIds are used exactly as given and must match the server's.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            [DispId(-2147397625)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397625)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397624)]
        short _xLeft {
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397624)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397623)]
        short _xHeight {
            [DispId(-2147397623)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397623)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397616)]
        short _xWidth {
            [DispId(-2147397616)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [DispId(-2147397616)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397628)]
        bool Selected {
            [DispId(-2147397628)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397628)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// The multi-state getter returns a typed interface. SetMultiState takes and returns raw
        /// IDispatch objects, so its result must be cast before any typed use.
        /// </summary>
        [DispId(65556)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        [DispId(65557)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        [DispId(65558)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        
        [DispId(65559)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The server fills both out arguments as VARIANTs. They arrive as boxed managed values, or
        /// as null when the VARIANT is empty. The return value is also a VARIANT, so it too must be
        /// unboxed or cast by the caller.
        /// </summary>
        [DispId(65560)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Rotation is a 16-bit short like the hidden geometry members, so it is limited to that
        /// range.
        /// </summary>
        [DispId(65561)]
        short Rotation {
            [DispId(65561)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(65561)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// Visible, Enabled and Selected share the negative DispId block used by the hidden
        /// geometry members. Late-bound callers that resolve by ID depend on these exact values.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible {
            [DispId(-2147397626)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397626)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(-2147397627)]
        bool Enabled {
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(-2147397627)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(65562)]
        bool EnableScript {
            [DispId(65562)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [DispId(65562)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }
        
        [DispId(65563)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The flip kind is passed as the pbFlipType enum, which is marshalled as its underlying
        /// integer value.
        /// </summary>
        [DispId(65564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In()] pbFlipType FlipType);
        
        /// <summary>
        /// Endpoints uses DispId 1, unlike the other non-hidden members whose IDs start at 65537.
        /// Lookups by ID depend on this exact value.
        /// </summary>
        [DispId(1)]
        Endpoints Endpoints {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65565)]
        string TypeModifier {
            [DispId(65565)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(65565)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(65566)]
        IDualNamedValues NamedValues {
            [DispId(65566)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65567)]
        IDualLayers Layers {
            [DispId(65567)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints {
            [DispId(65568)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65569)]
        bool IsAttachedToConnector {
            [DispId(65569)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(65570)]
        bool IsConnected {
            [DispId(65570)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Connectors are fetched through a method, not a property, so each call goes to the server
        /// for a new interface result.
        /// </summary>
        [DispId(65571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        
        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments {
            [DispId(65572)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65573)]
        bool IsAttachedToSymbol {
            [DispId(65573)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        [DispId(65574)]
        IDualSymbol AttachedToSymbol {
            [DispId(65574)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(65575)]
        IDualSymbol AttachedToConnector {
            [DispId(65575)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The result is marshalled as a raw IUnknown in an untyped object. Callers must cast it to
        /// the COM interface they expect, and an unsupported cast throws InvalidCastException.
        /// </summary>
        [DispId(65576)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
