/*
 * Wraps a COM polygon symbol so .NET code can drive it. Every member is extern with InternalCall,
 * so the runtime forwards each call to the underlying COM object and converts arguments and
 * results: strings become BSTRs, objects become VARIANTs, and typed results come back as interface
 * pointers. A small set of methods is public and virtual, while all properties and the versioned
 * copies of the methods exist only as explicit implementations of IDualPolygon_v3_015,
 * IDualPolygon_v2_3 and IDualSymbol_v2_3. Callers must therefore cast to one of those interfaces
 * to reach a property. The class declares no fields, so every bit of state lives in the COM
 * object.
 */
namespace PBSymLib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// ComImport makes the runtime create and call a registered COM object identified by the Guid
    /// instead of running .NET code, so the Guid must match the server's registration exactly or
    /// creation fails. ClassInterface None keeps the runtime from generating a class interface,
    /// leaving only the listed interfaces as ways in. The ComSourceInterfaces string lists event
    /// source interfaces separated and ended by null characters, which is why it ends in two of
    /// them.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), Guid("03A60692-885D-11D1-BC25-00AA00BFB45A"), ComSourceInterfaces("PBSymLib.EPolygon\0\0"), ClassInterface(ClassInterfaceType.None)]
    public class PolygonClass : IDualPolygon, Polygon, EPolygon_Event, IDualPolygon_v3_015, IDualPolygon_v2_3, IDualSymbol_v2_3 {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1000f)]
        public virtual extern bool GetCapability([In] int lCapabilityID);
        /// <summary>
        /// The COM object decides which values of lTagNumber are valid. The tag name comes back as
        /// a BSTR that the marshaller turns into a .NET string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTagName([In] int lTagNumber);
        /// <summary>
        /// FHidden only hides this member from type-library browsers; it can still be called.
        /// Unlike GetValue below, both VARIANT arguments are inputs passed by value, so nothing is
        /// written back to the caller's variables.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x10011)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        /// <summary>
        /// The bool result comes straight from the COM object. A false result is returned as is,
        /// whereas a failing HRESULT surfaces as an exception through interop.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10012)]
        public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        /// <summary>
        /// Both times cross as BSTRs, and any parsing or validation of their text happens inside
        /// the COM object. The StartTime and EndTime properties are read-only, so this call is the
        /// only member here that takes time values as input.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10013)]
        public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        /// <summary>
        /// Returns a typed IDualMultiState interface pointer. SetMultiState below takes and returns
        /// a plain IDispatch instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState GetMultiState();
        /// <summary>
        /// Any IDispatch-capable object can be passed in. The returned object is also late-bound,
        /// so the caller must cast or use dispatch to work with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        /// <summary>
        /// As with the other bool methods, the success flag is the COM object's own answer and is
        /// not checked here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10016)]
        public virtual extern bool MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10017)]
        public virtual extern bool DefineMSProperties();
        /// <summary>
        /// Both VARIANT out parameters are filled by the marshaller on return, as C# out semantics
        /// require. Callers get the value as the result and the two extra VARIANTs through vrDate
        /// and vrStatus.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// TagName is marshalled as a BSTR, and the new multi-state comes back as a typed
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001b)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The pbFlipType argument crosses as its underlying integer value, so only values the COM
        /// object understands have an effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1001c)]
        public virtual extern bool Flip([In] pbFlipType FlipType);
        /// <summary>
        /// This public method and GetPIValue appear here and on IDualPolygon_v3_015, but not on
        /// IDualPolygon_v2_3 or IDualSymbol_v2_3.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10023)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();
        /// <summary>
        /// The result is marshalled as a bare IUnknown and typed as object, so a caller must cast
        /// it to a specific interface before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();

        // Properties
        extern int IDualPolygon_v3_015.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Every property is implemented only explicitly, so reading FillColor requires a cast such
        /// as ((IDualPolygon_v3_015)polygon).FillColor. The colors travel as 32-bit ints with no
        /// conversion on the .NET side.
        /// </summary>
        extern int IDualPolygon_v3_015.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualPolygon_v3_015.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// LineStyle, Font and Application have getters only. Changing a style means changing it
        /// through the returned interface rather than assigning a new one.
        /// </summary>
        extern IDualLineStyle IDualPolygon_v3_015.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualPolygon_v3_015.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Container and Parent come back as IDispatch typed as object, so they are late-bound
        /// unless cast to a known interface.
        /// </summary>
        extern object IDualPolygon_v3_015.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualPolygon_v3_015.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualPolygon_v3_015.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern string IDualPolygon_v3_015.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualPolygon_v3_015.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        /// <summary>
        /// PtCount is read-only here, and no member in this class adds or removes points.
        /// </summary>
        extern int IDualPolygon_v3_015.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualPolygon_v3_015.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualPolygon_v3_015.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualPolygon_v3_015.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v3_015.GetCapability([In] int lCapabilityID);
        /// <summary>
        /// These explicit copies repeat the public methods under the versioned interface, and each
        /// one is a separate extern forwarded through that interface. A signature change to a
        /// public method must therefore be mirrored here, in the IDualPolygon_v2_3 copies and in
        /// the IDualSymbol_v2_3 copies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualPolygon_v3_015.GetTagName([In] int lTagNumber);
        /// <summary>
        /// This is the hidden by-value variant again, now reached through IDualPolygon_v3_015.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualPolygon_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        // Properties
        extern short IDualPolygon_v3_015._xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        /// <summary>
        /// The hidden position and size properties are 16-bit shorts, so they can only hold -32768
        /// to 32767. A larger coordinate cannot be passed through them at all.
        /// </summary>
        extern short IDualPolygon_v3_015._xLeft { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualPolygon_v3_015._xHeight { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualPolygon_v3_015._xWidth { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        /// <summary>
        /// Selected is read/write, so setting it goes straight to the COM object rather than to any
        /// .NET-side state.
        /// </summary>
        extern bool IDualPolygon_v3_015.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualPolygon_v3_015.GetMultiState();
        /// <summary>
        /// As with the public SetMultiState, the argument and the result are both late-bound
        /// IDispatch objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualPolygon_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v3_015.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v3_015.DefineMSProperties();
        /// <summary>
        /// This out-parameter GetValue is the versioned twin of the public one, with the same
        /// VARIANT marshalling for vrDate and vrStatus.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualPolygon_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        // Properties
        extern short IDualPolygon_v3_015.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// Visible, Enabled and EnableScript are plain read/write bools forwarded to the COM
        /// object.
        /// </summary>
        extern bool IDualPolygon_v3_015.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualPolygon_v3_015.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualPolygon_v3_015.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualPolygon_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// The enum argument crosses as its integer value, the same as the public Flip.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v3_015.Flip([In] pbFlipType FlipType);

        // Properties
        extern Endpoints IDualPolygon_v3_015.Endpoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// TypeModifier is the only string property in this interface that can be both read and
        /// written besides Name. Both directions marshal as BSTR.
        /// </summary>
        extern string IDualPolygon_v3_015.TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// NamedValues, Layers and ConnectionPoints return typed collection interfaces and have no
        /// setters, so changes go through the returned objects.
        /// </summary>
        extern IDualNamedValues IDualPolygon_v3_015.NamedValues { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualLayers IDualPolygon_v3_015.Layers { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualConnectionPoints IDualPolygon_v3_015.ConnectionPoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// These two flags are read-only, so connection state can only be queried here and not
        /// changed through them.
        /// </summary>
        extern bool IDualPolygon_v3_015.IsAttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualPolygon_v3_015.IsConnected { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualPolygon_v3_015.GetConnectors();

        // Properties
        extern IDualSymbolAttachments IDualPolygon_v3_015.SymbolAttachments { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// AttachedToSymbol and AttachedToConnector both return IDualSymbol, so a connector is
        /// handed back through the general symbol interface.
        /// </summary>
        extern bool IDualPolygon_v3_015.IsAttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern IDualSymbol IDualPolygon_v3_015.AttachedToSymbol { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualSymbol IDualPolygon_v3_015.AttachedToConnector { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualPolygon_v3_015.GetPIValue();

        // Properties
        extern int IDualPolygon_v2_3.BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// IDualPolygon_v2_3 repeats the IDualPolygon_v3_015 members up to Endpoints. It lacks
        /// TypeModifier, NamedValues, Layers, the connection and attachment members, GetConnectors
        /// and GetPIValue, so code holding only this interface cannot reach them.
        /// </summary>
        extern int IDualPolygon_v2_3.FillColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern int IDualPolygon_v2_3.LineColor { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern IDualLineStyle IDualPolygon_v2_3.LineStyle { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern IDualApplication IDualPolygon_v2_3.Application { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        extern object IDualPolygon_v2_3.Container { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern string IDualPolygon_v2_3.EndTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern IDualFont IDualPolygon_v2_3.Font { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Name is writable here as well as through SetName, and each route is forwarded separately
        /// to the COM object.
        /// </summary>
        extern string IDualPolygon_v2_3.Name { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        extern object IDualPolygon_v2_3.Parent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        extern int IDualPolygon_v2_3.PtCount { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern string IDualPolygon_v2_3.StartTime { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        extern int IDualPolygon_v2_3.Type { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        extern bool IDualPolygon_v2_3.IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualPolygon_v2_3.GetTagName([In] int lTagNumber);
        /// <summary>
        /// This is the hidden by-value _xGetValue again, now exposed on the v2_3 interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualPolygon_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        // Properties
        extern short IDualPolygon_v2_3._xTop { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        /// <summary>
        /// The v2_3 layout members are also 16-bit and hidden, with the same -32768 to 32767 limit.
        /// </summary>
        extern short IDualPolygon_v2_3._xLeft { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualPolygon_v2_3._xHeight { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern short IDualPolygon_v2_3._xWidth { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)] [param: In] set; }
        extern bool IDualPolygon_v2_3.Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualPolygon_v2_3.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualPolygon_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v2_3.DefineMSProperties();
        /// <summary>
        /// This is the same out-parameter value read, exposed for code bound to the v2_3 interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualPolygon_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        // Properties
        extern short IDualPolygon_v2_3.Rotation { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        /// <summary>
        /// These are the same read/write visibility and scripting flags as in v3_015, forwarded
        /// through the v2_3 interface.
        /// </summary>
        extern bool IDualPolygon_v2_3.Visible { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualPolygon_v2_3.Enabled { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
        extern bool IDualPolygon_v2_3.EnableScript { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        // Methods
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualPolygon_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// Endpoints is the last member the v2_3 interface carries in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualPolygon_v2_3.Flip([In] pbFlipType FlipType);

        // Properties
        extern Endpoints IDualPolygon_v2_3.Endpoints { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Only methods are implemented explicitly for IDualSymbol_v2_3, with no properties. Code
        /// holding that interface can therefore call these methods but must cast to a polygon
        /// interface for colors, position or name as a property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.GetMultiState();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymbol_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.MakeStatic();
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.DefineMSProperties();
        /// <summary>
        /// The two VARIANT out parameters are filled on return exactly as in the public GetValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);
        /// <summary>
        /// Flip is the last explicit symbol member; GetConnectors and GetPIValue are not among
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// The events come from EPolygon_Event and are extern like everything else. Subscribing
        /// relies on the event source interface named in ComSourceInterfaces rather than on any
        /// .NET-side list of handlers.
        /// </summary>
        public virtual extern event EPolygon_ClickEventHandler Click;
        public virtual extern event EPolygon_BeforeRightClickEventHandler BeforeRightClick;
        /// <summary>
        /// The Before events here and below are separate events from Click and are exposed through
        /// their own delegate types.
        /// </summary>
        public virtual extern event EPolygon_BeforeDoubleClickEventHandler BeforeDoubleClick;
        public virtual extern event EPolygon_MoveEventHandler Move;
        public virtual extern event EPolygon_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// StateChanged is a separate event with its own handler type,
        /// EPolygon_StateChangedEventHandler.
        /// </summary>
        public virtual extern event EPolygon_StateChangedEventHandler StateChanged;
        public virtual extern event EPolygon_MouseOverEventHandler MouseOver;
        public virtual extern event EPolygon_MouseOutEventHandler MouseOut;
        /// <summary>
        /// ToolTipText is declared as an event with its own handler type, alongside the mouse
        /// events above.
        /// </summary>
        public virtual extern event EPolygon_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange is a separate event. Nothing in this class links it to SetTimeRange, so
        /// any firing order is up to the COM object.
        /// </summary>
        public virtual extern event EPolygon_TimeRangeChangeEventHandler TimeRangeChange;
    }
}
