/*
 * Declares a COM dual interface through which managed code reads and sets properties of a native
 * object and calls its methods, covering colors, angles, position, name, time range, multi-state,
 * connector and symbol attachment. No member has a managed body: the runtime forwards each call to
 * native code, either through the vtable slot fixed by declaration order or, for late-bound
 * callers, through the member's DispId. The marshaling attributes convert values as they cross:
 * strings become BSTRs, object parameters become VARIANTs, and other object values become COM
 * interface pointers. Keeping the declared order of members intact is the one invariant that every
 * call relies on.
 */
namespace PBSymLib {

    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using stdole;

    /// <summary>
    /// The CLR builds this interface's vtable only from the members declared here, in order, after
    /// the seven IUnknown and IDispatch slots. It does not chain the slots of IDualArc_v2_3. Each
    /// getter and setter takes its own slot: BackgroundColor's getter is slot 7, its setter slot 8,
    /// FillColor's getter slot 9, and so on. Inserting, removing or reordering a member shifts
    /// every slot after it, so calls would reach the wrong native function. Casting a COM object to
    /// this type performs a QueryInterface for the Guid above.
    /// </summary>
    [ComImport()]
    [Guid("454A5215-B799-4252-9757-12BA7991C6F8")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualArc_v3_015 : IDualArc_v2_3 {
        /// <summary>
        /// The getter and setter share one DispId, so late-bound clients treat them as the get and
        /// put of a single property. Without PreserveSig, a failing HRESULT from either accessor is
        /// thrown as an exception rather than returned.
        /// </summary>
        [DispId(65537)]
        int BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65537)]
            [param: In()]
            set;
        }

        [DispId(65538)]
        int FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65538)]
            [param: In()]
            set;
        }

        [DispId(65539)]
        int LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65539)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Only a getter is declared, so no put slot exists here and assigning the property does
        /// not compile. The native side returns the object as a COM interface pointer, which the
        /// runtime wraps in a runtime callable wrapper.
        /// </summary>
        [DispId(65540)]
        IDualLineStyle LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65540)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65541)]
        IDualApplication Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65541)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// This is marshaled as IDispatch rather than a typed interface, so the caller gets a plain
        /// object. The caller must cast it or late-bind to use it.
        /// </summary>
        [DispId(65542)]
        object Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65542)]
                [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// The native side returns a BSTR, which the marshaler copies into a managed string and
        /// then frees. An empty BSTR and a null BSTR may both reach managed code.
        /// </summary>
        [DispId(65543)]
        string EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65543)]
                [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(65544)]
        IDualFont Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65544)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65545)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65545)]
                [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65545)]
                [param: In()]
                [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(65546)]
        object Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65546)]
                [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// This is a read-only 32-bit integer with no setter slot, so it can only change through
        /// the native object itself.
        /// </summary>
        [DispId(65547)]
        int PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65547)]
            get;
        }

        [DispId(65548)]
        string StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65548)]
                [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(65549)]
        int Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65549)]
            get;
        }

        [DispId(65550)]
        bool IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65550)]
            get;
        }

        /// <summary>
        /// The bool return carries no MarshalAs attribute, so for a COM interface it is marshaled
        /// as a VARIANT_BOOL. Any nonzero native value reads as true.
        /// </summary>
        [DispId(65551)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([MarshalAs(UnmanagedType.I4), In()] int lCapabilityID);

        [DispId(65552)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([MarshalAs(UnmanagedType.I4), In()] int lTagNumber);

        /// <summary>
        /// Both VARIANTs are passed by value with In only, so nothing the native side writes into
        /// them comes back to the caller. GetValue, further down, declares the same pair as out
        /// parameters. The member is hidden from type-library browsers.
        /// </summary>
        [DispId(65553)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        object _xGetValue(
            [MarshalAs(UnmanagedType.Struct), In()] object vrDate,
            [MarshalAs(UnmanagedType.Struct), In()] object vrStatus);

        /// <summary>
        /// The name is passed as a BSTR, and the bool result reports the native outcome separately
        /// from any HRESULT failure, which is thrown instead.
        /// </summary>
        [DispId(65554)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([MarshalAs(UnmanagedType.BStr), In()] string lpszName);

        /// <summary>
        /// Both times go across as BSTRs exactly as given. The interface does no parsing or
        /// checking, so format and ordering rules are enforced, if at all, on the native side.
        /// </summary>
        [DispId(65555)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange(
            [MarshalAs(UnmanagedType.BStr), In()] string lpszStartTime,
            [MarshalAs(UnmanagedType.BStr), In()] string lpszEndTime);

        /// <summary>
        /// The negative DispIds here and below lie outside the 65537-and-up sequence the other
        /// members use. Late-bound clients must use these exact values. The 16-bit short means
        /// values outside -32768 to 32767 cannot be passed.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397625)]
            [param: In()]
            set;
        }

        [DispId(-2147397624)]
        short _xLeft {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397624)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397624)]
            [param: In()]
            set;
        }

        [DispId(-2147397623)]
        short _xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397623)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397623)]
            [param: In()]
            set;
        }

        [DispId(-2147397616)]
        short _xWidth {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397616)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [DispId(-2147397616)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Each negative DispId in this interface is distinct from every other DispId, so
        /// late-bound lookups by number stay unambiguous.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            [param: In()]
            set;
        }

        /// <summary>
        /// The object comes back as a typed interface pointer. CreateMultiState, below, also yields
        /// this interface type, but it starts from a tag name instead.
        /// </summary>
        [DispId(65556)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();

        /// <summary>
        /// The argument and the result both cross as IDispatch, so any COM object exposing
        /// IDispatch can be passed. The returned object must be cast or late-bound by the caller.
        /// </summary>
        [DispId(65557)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In()] object idisp);

        [DispId(65558)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();

        [DispId(65559)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();

        /// <summary>
        /// The return VARIANT and the two out VARIANTs are all filled by the native call and handed
        /// back as managed objects. Their runtime types depend on what the native side stores, so
        /// callers should test the type before casting.
        /// </summary>
        [DispId(65560)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue(
            [MarshalAs(UnmanagedType.Struct), Out()] out object vrDate,
            [MarshalAs(UnmanagedType.Struct), Out()] out object vrStatus);

        /// <summary>
        /// Rotation is a 16-bit signed value, the same width as StartAngle and EndAngle.
        /// </summary>
        [DispId(65561)]
        short Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65561)]
            [param: In()]
            set;
        }

        [DispId(-2147397626)]
        bool Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            [param: In()]
            set;
        }

        [DispId(-2147397627)]
        bool Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            [param: In()]
            set;
        }

        [DispId(65562)]
        bool EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65562)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65562)]
            [param: In()]
            set;
        }

        /// <summary>
        /// The tag name is sent as a BSTR, and the result arrives as the same interface type that
        /// GetMultiState returns.
        /// </summary>
        [DispId(65563)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState([MarshalAs(UnmanagedType.BStr), In()] string TagName);

        /// <summary>
        /// The pbFlipType enum is marshaled as its underlying integer, so a numeric value outside
        /// the enum's named members still reaches native code unchanged.
        /// </summary>
        [DispId(65564)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In()] pbFlipType FlipType);

        /// <summary>
        /// DispIds 1, 2 and 3 break the 65537-based sequence, yet these members still sit at their
        /// declared positions in the vtable.
        /// </summary>
        [DispId(1)]
        short StartAngle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1)]
            [param: In()]
            set;
        }

        [DispId(2)]
        short EndAngle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(2)]
            [param: In()]
            set;
        }

        /// <summary>
        /// The property's name matches its type name, Endpoints, which C# permits. The result is a
        /// COM interface pointer wrapped by the runtime.
        /// </summary>
        [DispId(3)]
        Endpoints Endpoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(3)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65565)]
        string TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65565)]
                [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65565)]
                [param: In()]
                [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(65566)]
        IDualNamedValues NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65566)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65567)]
        IDualLayers Layers {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65567)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65568)]
        IDualConnectionPoints ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65568)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65569)]
        bool IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65569)]
            get;
        }

        [DispId(65570)]
        bool IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65570)]
            get;
        }

        /// <summary>
        /// This is a method rather than a property, so late-bound callers invoke it instead of
        /// reading it, even though it takes no arguments.
        /// </summary>
        [DispId(65571)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();

        [DispId(65572)]
        IDualSymbolAttachments SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65572)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65573)]
        bool IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(65573)]
            get;
        }

        [DispId(65574)]
        IDualSymbol AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65574)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(65575)]
        IDualSymbol AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
                [DispId(65575)]
                [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The result is marshaled as a bare IUnknown, so the caller receives an untyped object.
        /// The caller must cast it to a specific interface, which triggers a QueryInterface.
        /// </summary>
        [DispId(65576)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
    }
}
