/*
 * Declares a managed wrapper through which .NET code creates a COM control with new and calls it.
 * Every member is extern with MethodImplOptions.InternalCall, so the runtime forwards each call to
 * the underlying COM object and converts arguments and results as the MarshalAs attributes say.
 * The same operations are declared several times: once as public methods with dispatch
 * identifiers, and again as explicit implementations of IDualSymControl_v3_015,
 * IDualSymControl_v2_3 and IDualSymbol_v2_3. Which declaration runs depends on the static type of
 * the caller's reference. No state is kept in managed code, because every value read or written
 * lives in the COM object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// Because of ComImport, the C# compiler rejects any member with a body on this class, so added
    /// behavior has to go in a separate helper or extension method rather than here.
    /// </summary>
    [ComImport]
    [ComSourceInterfaces("PBSymLib.ESymControl\0\0")]
    [Guid("AC4BC481-A7CA-11D0-BB2C-00AA00BFB45A")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    public class PBControlClass : IDualSymControl, PBControl, ESymControl_Event, IDualSymControl_v3_015, IDualSymControl_v2_3, IDualSymbol_v2_3
    {
        /// <summary>
        /// The DispId is used for late-bound calls through IDispatch, such as dynamic or
        /// InvokeMember, and must match the server's type information; a failing HRESULT from any
        /// member here surfaces as a COMException rather than a false return.
        /// </summary>
        [DispId(65551)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool GetCapability([In] int lCapabilityID);

        /// <summary>
        /// The BSTR returned by the server is copied into a managed string and freed by the
        /// marshaller, so the caller has no native memory to release.
        /// </summary>
        [DispId(65552)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden from type-library browsers; unlike GetValue, it takes the two VARIANT arguments
        /// as inputs and returns only one VARIANT result.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object _xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// The marshaller allocates a BSTR from lpszName for the duration of the call and frees it
        /// afterward; a null string is passed as a null BSTR.
        /// </summary>
        [DispId(65554)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Both times cross as plain strings with no parsing on the managed side, so any format
        /// check or rejection happens inside the COM object and shows up in the bool or as an
        /// exception.
        /// </summary>
        [DispId(65555)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// A null interface pointer from the server arrives as null, so callers must check before
        /// using the result.
        /// </summary>
        [DispId(65556)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState GetMultiState();

        /// <summary>
        /// The argument must be a COM-visible object that exposes IDispatch; the returned dispatch
        /// pointer comes back typed only as object.
        /// </summary>
        [DispId(65557)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

        /// <summary>
        /// Takes no arguments and reports its outcome through the bool the server returns.
        /// </summary>
        [DispId(65558)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool MakeStatic();

        [DispId(65559)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool DefineMSProperties();

        /// <summary>
        /// The two VARIANT outputs and the VARIANT result are converted to managed objects after
        /// the call, for example a VT_EMPTY becomes null and a VT_DATE becomes a DateTime, so
        /// callers must test the runtime type before casting.
        /// </summary>
        [DispId(65560)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// The tag name is marshalled as a BSTR; the new object comes back through its interface,
        /// or as null if the server returns a null pointer.
        /// </summary>
        [DispId(65563)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualMultiState CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// The enum value crosses as its underlying integer, so a value outside pbFlipType's
        /// defined members is passed through unchanged to the server.
        /// </summary>
        [DispId(65564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern bool Flip([In] pbFlipType FlipType);

        [DispId(65571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IDualConnectors GetConnectors();

        /// <summary>
        /// The result is typed only as object; casting it to a COM interface triggers a
        /// QueryInterface, which throws InvalidCastException if the object does not support that
        /// interface.
        /// </summary>
        [DispId(65576)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetPIValue();

        /// <summary>
        /// No public property is declared on the class, so this and the other properties can only
        /// be reached after casting the instance to IDualSymControl_v3_015 or IDualSymControl_v2_3.
        /// </summary>
        extern int IDualSymControl_v3_015.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Like BackgroundColor, this crosses as a plain int with no conversion on the managed
        /// side.
        /// </summary>
        extern int IDualSymControl_v3_015.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualSymControl_v3_015.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Read-only here, but the returned object is live, so changes through its members apply to
        /// the control's line style rather than to a copy.
        /// </summary>
        extern IDualLineStyle IDualSymControl_v3_015.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualSymControl_v3_015.Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returned as an IDispatch-based object; without a typed interface to cast to, callers can
        /// only reach its members late-bound, for example through dynamic.
        /// </summary>
        extern object IDualSymControl_v3_015.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// This property has no setter; of the members declared here, SetTimeRange is the one that
        /// accepts start and end time strings.
        /// </summary>
        extern string IDualSymControl_v3_015.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualSymControl_v3_015.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// This setter and SetName both accept a name string; they are separate entries in the
        /// interface and each reports its outcome differently, the setter by exception and SetName
        /// also by its bool.
        /// </summary>
        extern string IDualSymControl_v3_015.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualSymControl_v3_015.Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Read-only int; it can only be read after casting to one of the two control interfaces.
        /// </summary>
        extern int IDualSymControl_v3_015.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualSymControl_v3_015.StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualSymControl_v3_015.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualSymControl_v3_015.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Explicit members carry no DispId; early-bound calls reach the slot fixed by the
        /// interface's own declaration order, independent of the public method of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v3_015.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymControl_v3_015.GetTagName([In] int lTagNumber);

        /// <summary>
        /// The hidden input-only variant of GetValue, reachable through this interface after a
        /// cast.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymControl_v3_015._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v3_015.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v3_015.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden from browsers and typed as short, so values must fit -32768 to 32767; an
        /// unchecked cast of 40000 yields 40000 - 65536 = -25536 before it ever reaches the server.
        /// </summary>
        extern short IDualSymControl_v3_015._xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        /// <summary>
        /// Same 16-bit range as _xTop, so convert larger coordinates with care before assigning.
        /// </summary>
        extern short IDualSymControl_v3_015._xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        extern short IDualSymControl_v3_015._xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        extern short IDualSymControl_v3_015._xWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        /// <summary>
        /// Both the getter and the setter go straight to the COM object, so a value read back
        /// reflects the server's state, not a managed cache.
        /// </summary>
        extern bool IDualSymControl_v3_015.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymControl_v3_015.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymControl_v3_015.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v3_015.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v3_015.DefineMSProperties();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymControl_v3_015.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Also a 16-bit short; any conversion from a wider integer must stay in range or it wraps
        /// before the call.
        /// </summary>
        extern short IDualSymControl_v3_015.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool IDualSymControl_v3_015.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool IDualSymControl_v3_015.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// A plain bool toggle forwarded to the server on each get or set.
        /// </summary>
        extern bool IDualSymControl_v3_015.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Same marshalling as the public CreateMultiState, but it goes through this interface's
        /// own slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymControl_v3_015.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v3_015.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Returns the object through IDispatch, so callers reach its members late-bound or by
        /// casting to an interface it supports.
        /// </summary>
        extern object IDualSymControl_v3_015.Object
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// From here through GetPIValue, the members exist only on IDualSymControl_v3_015 and not
        /// on IDualSymControl_v2_3, so code holding a v2_3 reference must cast to v3_015, which
        /// throws InvalidCastException if the COM object lacks that interface.
        /// </summary>
        extern string IDualSymControl_v3_015.TypeModifier
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Returns a live collection interface, so changes made through it land directly on the COM
        /// object.
        /// </summary>
        extern IDualNamedValues IDualSymControl_v3_015.NamedValues
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualSymControl_v3_015.Layers
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-only reference to the object's connection point collection; it is not the same
        /// thing as the ComSourceInterfaces event hookup declared on the class.
        /// </summary>
        extern IDualConnectionPoints IDualSymControl_v3_015.ConnectionPoints
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-only flag evaluated by the server on each access, so it can change between reads.
        /// </summary>
        extern bool IDualSymControl_v3_015.IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualSymControl_v3_015.IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Declared separately from the public GetConnectors; both forward to the server but
        /// through different interface slots.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualSymControl_v3_015.GetConnectors();

        extern IDualSymbolAttachments IDualSymControl_v3_015.SymbolAttachments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualSymControl_v3_015.IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Typed as IDualSymbol; a null pointer from the server arrives as null, so check before
        /// use.
        /// </summary>
        extern IDualSymbol IDualSymControl_v3_015.AttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Also typed as IDualSymbol, the same as AttachedToSymbol, so callers receive a symbol
        /// interface here and not a connector interface.
        /// </summary>
        extern IDualSymbol IDualSymControl_v3_015.AttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Same IUnknown-as-object result as the public GetPIValue; it is cast-only and must be
        /// checked with as or is before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualSymControl_v3_015.GetPIValue();

        /// <summary>
        /// The IDualSymControl_v2_3 members repeat the v3_015 members from BackgroundColor through
        /// Object, with the same marshalling, and are reached only through a v2_3 reference.
        /// </summary>
        extern int IDualSymControl_v2_3.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualSymControl_v2_3.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualSymControl_v2_3.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern IDualLineStyle IDualSymControl_v2_3.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualSymControl_v2_3.Application
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualSymControl_v2_3.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualSymControl_v2_3.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualSymControl_v2_3.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Has the same get and set pair as the v3_015 Name, but is dispatched through the v2_3
        /// interface.
        /// </summary>
        extern string IDualSymControl_v2_3.Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualSymControl_v2_3.Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern int IDualSymControl_v2_3.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualSymControl_v2_3.StartTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualSymControl_v2_3.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualSymControl_v2_3.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The v2_3 copy of GetCapability, declared without a DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v2_3.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymControl_v2_3.GetTagName([In] int lTagNumber);

        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymControl_v2_3._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v2_3.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v2_3.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Same 16-bit hidden coordinate as the v3_015 _xTop, so the same range limit applies.
        /// </summary>
        extern short IDualSymControl_v2_3._xTop
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        extern short IDualSymControl_v2_3._xLeft
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        extern short IDualSymControl_v2_3._xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        extern short IDualSymControl_v2_3._xWidth
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            set;
        }

        extern bool IDualSymControl_v2_3.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymControl_v2_3.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymControl_v2_3.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v2_3.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v2_3.DefineMSProperties();

        /// <summary>
        /// Same VARIANT out-parameter conversion as the public GetValue, through the v2_3 slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymControl_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// A short, so the same wrap-on-overflow caution as _xTop applies.
        /// </summary>
        extern short IDualSymControl_v2_3.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool IDualSymControl_v2_3.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool IDualSymControl_v2_3.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern bool IDualSymControl_v2_3.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymControl_v2_3.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymControl_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// This is the last v2_3 member; anything declared after it in the v3_015 section is
        /// unreachable through this interface.
        /// </summary>
        extern object IDualSymControl_v2_3.Object
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// IDualSymbol_v2_3 declares only methods, from GetCapability through Flip, and no
        /// properties, so code holding this interface must cast to a control interface to read or
        /// set any property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymbol_v2_3.GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden input-only value call, mirrored on this third interface.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3._xGetValue([In][MarshalAs(UnmanagedType.Struct)] object vrDate, [In][MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetName([In][MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.SetTimeRange([In][MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In][MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualSymbol_v2_3.SetMultiState([In][MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.DefineMSProperties();

        /// <summary>
        /// Returns the value and the two out VARIANTs converted to managed objects, the same as the
        /// other GetValue declarations.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualSymbol_v2_3.GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualSymbol_v2_3.CreateMultiState([In][MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// The final Flip declaration; its enum crosses as an integer, just as in the other three
        /// copies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_3.Flip([In] pbFlipType FlipType);
    }
}
