/*
 * Wraps a native COM value object so managed code can drive it. The runtime's COM interop layer
 * supplies the body of every method, property and event; the class has no managed fields, so all
 * state lives in the native object. Public members serve callers holding a ValueClass reference.
 * Three versioned views (v3_2, v3_015, v2_3) are implemented explicitly, so their members are
 * reachable only after casting to that interface. Each call marshals arguments to BSTRs, VARIANTs
 * or interface pointers, crosses into the native object, and converts the result back; handlers
 * subscribed to the events are attached through the EValue source interface.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PBSymLib
{
    /// <summary>
    /// ComImport makes constructing this class activate the native COM class registered under the
    /// Guid below, and routes its extern members into that object; changing the Guid breaks
    /// activation. FCanCreate marks the type as creatable and FControl marks it as a control in the
    /// type library. ClassInterfaceType.None generates no extra class interface, so callers reach
    /// members through the listed interfaces. ComSourceInterfaces takes a null-separated list of
    /// event interface names ended by an extra null; here that list holds just EValue.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [Guid("3B810F89-F689-11CF-9E3D-00AA003DE8D7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("PBSymLib.EValue\0\0")]
    public class ValueClass : IDualValue, Value, EValue_Event, IDualValue_v3_2, IDualValue_v3_015, IDualValue_v2_3
    {
        /// <summary>
        /// Extern with InternalCall means there is no managed body: the interop layer forwards the
        /// call to the native object. The DispId is the dispatch identifier that late-bound
        /// IDispatch callers use, so it must match the native type library; renumbering it breaks
        /// those callers without a compile error. The int argument is passed through unchecked, so
        /// which capability IDs mean anything is decided entirely by the native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        public virtual extern bool GetCapability([In] int lCapabilityID);

        /// <summary>
        /// The tag number is passed as a plain int with no managed range check, so any validation
        /// happens natively. The result arrives as a BSTR and is returned as a managed string. A
        /// failing HRESULT from the native side surfaces as an exception here rather than as a
        /// special return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(65552)]
        public virtual extern string GetTagName([In] int lTagNumber);

        /// <summary>
        /// FHidden keeps this member out of type-library browsers, but it stays callable. Unlike
        /// GetValue, both arguments are [In] VARIANTs, so anything the native side writes into them
        /// never reaches the caller's variables; only the returned VARIANT carries data back.
        /// Passing null for either argument sends an empty VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(65553)]
        public virtual extern object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// The name travels as a BSTR; a null string marshals as a null BSTR, and how that is
        /// treated is up to the native object. The returned bool is the only feedback, so callers
        /// that need to know whether the name took effect must check it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        public virtual extern bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Both times are sent as BSTR text, so parsing and format rules belong to the native
        /// object and nothing here checks that the start precedes the end. SetUTCTimeRange further
        /// down takes the same kind of range as two doubles instead of strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        public virtual extern bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// This method carries a small DispId, unlike the large values on most of its neighbours.
        /// Late-bound callers dispatch by that exact number, so it must stay as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern bool SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName);

        /// <summary>
        /// The returned interface pointer is wrapped in a runtime callable wrapper; a null pointer
        /// from the native side comes back as null, so check before use. Marshal.ReleaseComObject
        /// can release the wrapper early when the native reference must not wait for garbage
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65556)]
        public virtual extern IDualMultiState GetMultiState();

        /// <summary>
        /// Both the argument and the result are marshaled as bare IDispatch and typed as object.
        /// Casting the result to a specific interface makes the runtime call QueryInterface, and an
        /// unsupported interface throws InvalidCastException. Passing an object that cannot be
        /// exposed as IDispatch fails during marshaling, before the native call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(65557)]
        public virtual extern object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

        /// <summary>
        /// Takes no arguments and returns only a bool, so any change it makes lives in the native
        /// object's state and can be seen only through other members afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        public virtual extern bool MakeStatic();

        /// <summary>
        /// Also argument-free with a bool result. Call order relative to the multi-state members is
        /// not enforced here; any ordering rule is kept by the native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        public virtual extern bool DefineMSProperties();

        /// <summary>
        /// Three VARIANTs come back: the value as the return and the date and status through the
        /// out parameters. [Out] means the callee writes them, so whatever the caller held before
        /// is discarded. The runtime picks each managed type from the VARIANT's contents, so
        /// inspect it before casting; for example, var v = obj.GetValue(out var d, out var s); then
        /// test d and s with is-patterns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(65560)]
        public virtual extern object GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Unlike GetMultiState, this takes a tag name as a BSTR and returns an IDualMultiState
        /// wrapper for it. A null result comes back as null rather than throwing, unless the native
        /// call returns a failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65563)]
        public virtual extern IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// The pbFlipType enum is marshaled as its underlying integer. A cast value that is not a
        /// defined member still compiles and reaches the native object unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        public virtual extern bool Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Returns an IDualConnectors wrapper. The same method is also declared on the v3_2 and
        /// v3_015 views but not on v2_3, so code written against v2_3 cannot reach it without a
        /// different cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65571)]
        public virtual extern IDualConnectors GetConnectors();

        /// <summary>
        /// The result is marshaled as raw IUnknown and typed object. The caller must cast it to a
        /// known interface before use, which triggers QueryInterface and throws
        /// InvalidCastException if the interface is not supported.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(65576)]
        public virtual extern object GetPIValue();

        /// <summary>
        /// Like SetTagName, but with an extra pbTagInfoType selector passed as its underlying
        /// integer. It appears only as a public member, not on any of the three explicit views, so
        /// it is reachable through a ValueClass reference or another listed interface that declares
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern bool SetTagNameWithTagInfoType([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType);

        /// <summary>
        /// Shares GetTagName's int-indexed shape. Like SetTagNameWithTagInfoType, it is missing
        /// from all three versioned views.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(11)]
        public virtual extern string GetResolvedTagName([In] int lTagNumber);

        /// <summary>
        /// The range is given as two doubles, so no text parsing is involved, but nothing here
        /// checks their order or magnitude. It is absent from the explicit views, which offer only
        /// the string-based SetTimeRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65579)]
        public virtual extern bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

        /// <summary>
        /// An explicit implementation: BackgroundColor is visible only after casting to
        /// IDualValue_v3_2, not on a ValueClass variable. The colour is a 32-bit int whose encoding
        /// is defined natively. [param: In] marks the setter's value as input only, and both
        /// accessors go through InternalCall.
        /// </summary>
        extern int IDualValue_v3_2.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// Same explicit get/set pattern as BackgroundColor; the int is passed through to the
        /// native object unchanged.
        /// </summary>
        extern int IDualValue_v3_2.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern int IDualValue_v3_2.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Only a getter is declared, so assigning LineStyle through this view does not compile;
        /// changes go through the returned IDualLineStyle wrapper.
        /// </summary>
        extern IDualLineStyle IDualValue_v3_2.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returns a typed IDualApplication wrapper, whereas Container and Parent below return bare
        /// IDispatch objects that need a cast before typed use.
        /// </summary>
        extern IDualApplication IDualValue_v3_2.Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern object IDualValue_v3_2.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// EndTime and StartTime are read-only strings here. They can only be changed through
        /// SetTimeRange on this view.
        /// </summary>
        extern string IDualValue_v3_2.EndTime
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualFont IDualValue_v3_2.Font
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Name has both a get/set property and a SetName method on this same view. Both pass the
        /// value as a BSTR.
        /// </summary>
        extern string IDualValue_v3_2.Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualValue_v3_2.Parent
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// PtCount is read-only and returns an int computed by the native object; nothing in
        /// managed code caches it, so each read crosses into native code.
        /// </summary>
        extern int IDualValue_v3_2.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualValue_v3_2.StartTime
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Type is a read-only int, distinct from the string TypeModifier declared later on this
        /// view.
        /// </summary>
        extern int IDualValue_v3_2.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_2.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A re-declaration for the v3_2 view. Unlike the public GetCapability it carries no DispId
        /// attribute. A call through a ValueClass reference and a call through an IDualValue_v3_2
        /// reference bind to different members of this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualValue_v3_2.GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden like the public _xGetValue, with the same [In] VARIANT arguments, so values
        /// written into them by the native side are not copied back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualValue_v3_2._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// The short-typed position is hidden from browsers and limited to -32768..32767, while
        /// this view also offers an int Top further down. For example, 40000 fits Top, but
        /// (short)40000 wraps to -25536 before it ever reaches _xTop.
        /// </summary>
        extern short IDualValue_v3_2._xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Same short range limit as _xTop; the int Left on this view covers larger values.
        /// </summary>
        extern short IDualValue_v3_2._xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Hidden short height, limited to 32767 at most; use the int Height on this view for
        /// larger values.
        /// </summary>
        extern short IDualValue_v3_2._xHeight
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        /// <summary>
        /// Hidden short width with the same range as the other _x members; the int Width property
        /// is its wider counterpart on this view.
        /// </summary>
        extern short IDualValue_v3_2._xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// A plain bool get/set pair passed straight to the native object with no managed side
        /// effects.
        /// </summary>
        extern bool IDualValue_v3_2.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// NumberFormat is passed as BSTR text in both directions, so its syntax is interpreted
        /// only by the native object.
        /// </summary>
        extern string IDualValue_v3_2.NumberFormat
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// DisplayPointName is typed short rather than bool, so any short value can be written;
        /// which values the native object accepts is not checked here.
        /// </summary>
        extern short IDualValue_v3_2.DisplayPointName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Short-typed like DisplayPointName, with no managed validation of the written value.
        /// </summary>
        extern short IDualValue_v3_2.DisplayTimeStamp
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The v3_2 copy of SetTagName; it has no DispId attribute, unlike the public one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualValue_v3_2.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualValue_v3_2.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.DefineMSProperties();

        /// <summary>
        /// Same three-VARIANT contract as the public GetValue: the out arguments are written by the
        /// callee and any earlier contents are lost.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualValue_v3_2.GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Rotation is a short, limited to -32768..32767; values are not normalised or
        /// range-checked in managed code.
        /// </summary>
        extern short IDualValue_v3_2.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Visible, Enabled and EnableScript below are independent bool get/set pairs, each
        /// forwarded directly to the native object.
        /// </summary>
        extern bool IDualValue_v3_2.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v3_2.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v3_2.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The explicit v3_2 copy; its argument and result marshal exactly like the public
        /// CreateMultiState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualValue_v3_2.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_2.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Read-only; returns an IDualDataPoint wrapper, or null if the native side returns no
        /// object.
        /// </summary>
        extern IDualDataPoint IDualValue_v3_2.DataPoint
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// TypeModifier exists on the v3_2 and v3_015 views but not on v2_3; it is a BSTR get/set
        /// pair.
        /// </summary>
        extern string IDualValue_v3_2.TypeModifier
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// NamedValues, Layers and ConnectionPoints are getter-only wrappers. Modifications, if
        /// any, go through the returned objects, not through assignment here.
        /// </summary>
        extern IDualNamedValues IDualValue_v3_2.NamedValues
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualLayers IDualValue_v3_2.Layers
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualConnectionPoints IDualValue_v3_2.ConnectionPoints
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A read-only bool; IsConnected below is a separate native query, and neither is cached in
        /// managed code.
        /// </summary>
        extern bool IDualValue_v3_2.IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_2.IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The explicit v3_2 copy of GetConnectors, marshaled as an interface pointer like the
        /// public version.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualValue_v3_2.GetConnectors();

        /// <summary>
        /// Getter-only IDualSymbolAttachments wrapper; also on v3_015 but not on v2_3.
        /// </summary>
        extern IDualSymbolAttachments IDualValue_v3_2.SymbolAttachments
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_2.IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// AttachedToSymbol and AttachedToConnector are both typed IDualSymbol, so the type alone
        /// does not tell which relationship produced a returned object.
        /// </summary>
        extern IDualSymbol IDualValue_v3_2.AttachedToSymbol
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualValue_v3_2.AttachedToConnector
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The same raw IUnknown contract as the public GetPIValue; the caller must cast the result
        /// before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualValue_v3_2.GetPIValue();

        /// <summary>
        /// ShowUOM is a bool get/set pair present on v3_2 and v3_015 only.
        /// </summary>
        extern bool IDualValue_v3_2.ShowUOM
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The int counterpart of _xTop, found only on the v3_2 view. It avoids the short range
        /// limit, so values like 40000 pass through intact.
        /// </summary>
        extern int IDualValue_v3_2.Top
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The int-range Left; like Top it is absent from v3_015 and v2_3.
        /// </summary>
        extern int IDualValue_v3_2.Left
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Int-typed Height, exclusive to this view among the three explicit interfaces.
        /// </summary>
        extern int IDualValue_v3_2.Height
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Int-typed Width, the last of the four wide geometry properties that only v3_2 declares.
        /// </summary>
        extern int IDualValue_v3_2.Width
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// HorizontalAlignment uses the pbValueAlignment enum, marshaled as its underlying integer,
        /// and is declared only on the v3_2 view.
        /// </summary>
        extern pbValueAlignment IDualValue_v3_2.HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// The v3_015 view starts here. It repeats the v3_2 members except the int Top, Left,
        /// Height, Width and HorizontalAlignment. A caller holding IDualValue_v3_015 reaches these
        /// declarations, not the v3_2 ones.
        /// </summary>
        extern int IDualValue_v3_015.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualValue_v3_015.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern int IDualValue_v3_015.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Getter-only here as well, so line style cannot be assigned through this view.
        /// </summary>
        extern IDualLineStyle IDualValue_v3_015.LineStyle
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualValue_v3_015.Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern object IDualValue_v3_015.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualValue_v3_015.EndTime
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualFont IDualValue_v3_015.Font
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Same BSTR get/set Name as the v3_2 view, declared separately for this interface.
        /// </summary>
        extern string IDualValue_v3_015.Name
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern object IDualValue_v3_015.Parent
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualValue_v3_015.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualValue_v3_015.StartTime
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualValue_v3_015.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_015.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualValue_v3_015.GetTagName([In] int lTagNumber);

        /// <summary>
        /// The hidden [In]-only value read again for this view; changes made natively to the
        /// arguments do not flow back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualValue_v3_015._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// On this view the short _xTop is the only top position available, so the -32768..32767
        /// limit applies to any caller using v3_015.
        /// </summary>
        extern short IDualValue_v3_015._xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v3_015._xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v3_015._xHeight
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// With no int Width on this view, widths above 32767 cannot be expressed through it.
        /// </summary>
        extern short IDualValue_v3_015._xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v3_015.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern string IDualValue_v3_015.NumberFormat
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v3_015.DisplayPointName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v3_015.DisplayTimeStamp
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualValue_v3_015.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualValue_v3_015.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.DefineMSProperties();

        /// <summary>
        /// The [Out] date and status behave as in the public GetValue: earlier contents of the
        /// caller's variables are replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualValue_v3_015.GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        extern short IDualValue_v3_015.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v3_015.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v3_015.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v3_015.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualValue_v3_015.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v3_015.Flip([In] pbFlipType FlipType);

        extern IDualDataPoint IDualValue_v3_015.DataPoint
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Declared on this view and on v3_2, but not on v2_3.
        /// </summary>
        extern string IDualValue_v3_015.TypeModifier
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern IDualNamedValues IDualValue_v3_015.NamedValues
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualLayers IDualValue_v3_015.Layers
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualConnectionPoints IDualValue_v3_015.ConnectionPoints
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_015.IsAttachedToConnector
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_015.IsConnected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Returns an IDualConnectors wrapper, matching the public and v3_2 versions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualValue_v3_015.GetConnectors();

        extern IDualSymbolAttachments IDualValue_v3_015.SymbolAttachments
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v3_015.IsAttachedToSymbol
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualValue_v3_015.AttachedToSymbol
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualValue_v3_015.AttachedToConnector
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The attribute order differs from the v3_2 copy, which has no effect on marshaling; the
        /// result is still raw IUnknown.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern object IDualValue_v3_015.GetPIValue();

        /// <summary>
        /// The last member of the v3_015 view; unlike v3_2, no int geometry or alignment members
        /// follow.
        /// </summary>
        extern bool IDualValue_v3_015.ShowUOM
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// The v2_3 view starts here. It stops at DataPoint and lacks TypeModifier, NamedValues,
        /// Layers, ConnectionPoints, the connector and symbol members, GetConnectors, GetPIValue
        /// and ShowUOM. Code typed against IDualValue_v2_3 therefore cannot reach those without a
        /// different cast.
        /// </summary>
        extern int IDualValue_v2_3.BackgroundColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualValue_v2_3.FillColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern int IDualValue_v2_3.LineColor
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// Getter-only, so line style is changed through the returned IDualLineStyle.
        /// </summary>
        extern IDualLineStyle IDualValue_v2_3.LineStyle
        {

            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualApplication IDualValue_v2_3.Application
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern object IDualValue_v2_3.Container
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualValue_v2_3.EndTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualValue_v2_3.Font
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Name is a BSTR get/set pair on this view too, alongside the SetName method.
        /// </summary>
        extern string IDualValue_v2_3.Name
        {

            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualValue_v2_3.Parent
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualValue_v2_3.PtCount
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualValue_v2_3.StartTime
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualValue_v2_3.Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualValue_v2_3.IsMultiState
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualValue_v2_3.GetTagName([In] int lTagNumber);

        /// <summary>
        /// The hidden value read for v2_3, with the same one-way [In] VARIANT arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualValue_v2_3._xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// On v2_3 the short _x members are the only position and size properties, so all geometry
        /// is limited to -32768..32767; for example, a top of 40000 cannot be set through this
        /// view.
        /// </summary>
        extern short IDualValue_v2_3._xTop
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v2_3._xLeft
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v2_3._xHeight
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v2_3._xWidth
        {
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v2_3.Selected
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        extern string IDualValue_v2_3.NumberFormat
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v2_3.DisplayPointName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern short IDualValue_v2_3.DisplayTimeStamp
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.SetTagName([In, MarshalAs(UnmanagedType.BStr)] string lpszTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualValue_v2_3.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualValue_v2_3.SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.DefineMSProperties();

        /// <summary>
        /// Same out-parameter contract as the other GetValue declarations.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualValue_v2_3.GetValue([Out, MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out, MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        extern short IDualValue_v2_3.Rotation
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v2_3.Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v2_3.Enabled
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        extern bool IDualValue_v2_3.EnableScript
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualValue_v2_3.CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// pbFlipType is marshaled as its integer value, the same as in the public Flip.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualValue_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// DataPoint is the final member of the v2_3 view.
        /// </summary>
        extern IDualDataPoint IDualValue_v2_3.DataPoint
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Each event is extern: adding a handler makes the interop layer attach to the native
        /// object's EValue source, and removing the same delegate detaches it. Keep the delegate
        /// reference to unsubscribe; handlers run only when the native object fires.
        /// </summary>
        public virtual extern event EValue_ClickEventHandler Click;
        public virtual extern event EValue_BeforeRightClickEventHandler BeforeRightClick;
        public virtual extern event EValue_BeforeDoubleClickEventHandler BeforeDoubleClick;
        public virtual extern event EValue_MoveEventHandler Move;
        public virtual extern event EValue_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// StateChanged uses its own delegate type, so handler signatures must match
        /// EValue_StateChangedEventHandler exactly.
        /// </summary>
        public virtual extern event EValue_StateChangedEventHandler StateChanged;
        public virtual extern event EValue_MouseOverEventHandler MouseOver;
        public virtual extern event EValue_MouseOutEventHandler MouseOut;
        /// <summary>
        /// ToolTipText follows the same subscription path; its delegate type decides what arguments
        /// the handler receives from the native side.
        /// </summary>
        public virtual extern event EValue_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// TimeRangeChange and TimeRangeChangeUTC below are separate events with distinct delegate
        /// types; subscribing to one does not subscribe to the other.
        /// </summary>
        public virtual extern event EValue_TimeRangeChangeEventHandler TimeRangeChange;
        public virtual extern event EValue_DataUpdateEventHandler DataUpdate;
        public virtual extern event EValue_TimeRangeChangeUTCEventHandler TimeRangeChangeUTC;
    }
}
