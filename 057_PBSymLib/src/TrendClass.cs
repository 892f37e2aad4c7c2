/*
 * Exposes a COM trend control to managed code as a creatable class whose members all run inside
 * the COM object. Every method, property accessor and event here is extern and marked
 * InternalCall, so the runtime forwards each call across COM interop and the class itself holds no
 * state. Six versioned IDualTrend interfaces and IDualSymbol_v2_0 each get their own explicit
 * implementation block, so a caller holding any one of those references reaches the same object
 * through that interface's slots. Values cross as COM types: strings as BSTR, loosely typed values
 * as VARIANT, objects as interface, IDispatch or IUnknown pointers, and times as either strings or
 * doubles. Sixteen events at the end carry notifications from the ETrend source interface.
 */
namespace PBSymLib {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this Guid makes new TrendClass() ask COM to create the object registered
    /// under that class id instead of building a managed object, and creation fails at run time if
    /// no such class is registered. ClassInterfaceType.None means no extra class interface is
    /// generated, so callers reach the object only through the listed interfaces. The TypeLibType
    /// flags mark the class as a control that can be created. The ComSourceInterfaces string names
    /// ETrend as the event source; that attribute separates several names with a null character and
    /// ends the list with two.
    /// </summary>
    [ComImport()]
    [Guid("3B810F87-F689-11CF-9E3D-00AA003DE8D7")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType((short)((short)(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)))]
    [ComSourceInterfaces("PBSymLib.ETrend\0\0")]
    public class TrendClass : IDualTrend, Trend, ETrend_Event, IDualTrend_v3_6, IDualTrend_v3_5, IDualTrend_v3_3, IDualTrend_v3_2, IDualTrend_v3_015, IDualTrend_v2_3, IDualSymbol_v2_0 {
        
        /// <summary>
        /// Takes a capability number as a 32-bit integer and answers yes or no; which numbers mean
        /// anything is decided by the COM object, since nothing here checks the value. The bool
        /// result is marshaled as a COM boolean, and the DispId is what a late-bound IDispatch
        /// caller uses to reach this same method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65551)]
        public virtual extern bool GetCapability([In] int lCapabilityID) ;

        /// <summary>
        /// Returns the tag at the given position as a managed string; the runtime converts the BSTR
        /// the object returns and frees the native copy. SetTagName, SetTagNameWithTagInfoType and
        /// GetResolvedTagName take the same int position, so all four address tags by one
        /// numbering, whose starting value the object defines.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(65552)]
        public virtual extern string GetTagName([In] int lTagNumber) ;

        /// <summary>
        /// Hidden from type-library browsers. Both VARIANT arguments are declared input-only, so as
        /// declared nothing the object writes into them comes back to the managed caller; GetValue
        /// declares the same pair as out parameters and is the form that returns a date and status
        /// with the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(65553)]
        public virtual extern object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus) ;

        /// <summary>
        /// Renames through a method that reports the outcome as a bool, while the Name property
        /// setter on each versioned interface takes a BSTR and reports nothing. A null argument is
        /// marshaled as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65554)]
        public virtual extern bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName) ;

        /// <summary>
        /// Start and end go in as two BSTR strings with no parsing on the managed side, so any
        /// format check happens inside the COM object and shows up only in the bool.
        /// SetStartAndEndTime has the same signature under its own DispId, and SetUTCTimeRange
        /// takes the bounds as doubles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65555)]
        public virtual extern bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime) ;

        /// <summary>
        /// Adds one trace for the named point and reports success as a bool. Trace counts and trace
        /// numbers elsewhere in this class are 16-bit shorts, and AddTraceWithTagInfoType is the
        /// form that also passes a pbTagInfoType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern bool AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName) ;

        /// <summary>
        /// Hidden counterpart of GetTraceValue: the index goes in as a 32-bit int, but the time and
        /// status VARIANTs are input-only here, so only the returned VARIANT reaches the managed
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(8)]
        public virtual extern object _xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus) ;

        /// <summary>
        /// The bool argument picks between maximizing and not. IsMaximized, a read-only property on
        /// the versioned interfaces, is the related state that can be read afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern bool Maximize([In] bool bDoMaximize) ;

        /// <summary>
        /// The trace number is a short, matching TraceCount and CurrentTrace, so numbers above
        /// 32767 cannot be passed. The bool is the only report of whether a trace was removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern bool RemoveTrace([In] short nTraceNumber) ;

        /// <summary>
        /// Both limits are VARIANTs, so any boxed value crosses: passing 0.0 and 100.0 sends two
        /// VT_R8 variants, while passing strings would send BSTR variants and leave it to the
        /// object to accept or refuse them. ScaleMin and ScaleMax are the VARIANT-typed read-only
        /// scale properties; CurrentScaleMin and CurrentScaleMax, typed as doubles, appear only in
        /// the IDualTrend_v3_6 block.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern bool SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit) ;

        /// <summary>
        /// Same two-BSTR shape as SetTimeRange but reached by its own DispId, so late-bound scripts
        /// can call either name. Neither has any managed logic, so any difference in behavior
        /// between the two lives in the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern bool SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime) ;

        /// <summary>
        /// Takes nothing and returns nothing, so the effect can be seen only by reading CursorCount
        /// or CurrentCursor afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void AddCursor() ;

        /// <summary>
        /// The cursor number is a short, the width CursorCount and CurrentCursor also use. Unlike
        /// RemoveTrace this returns void, so there is no success flag to check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void RemoveCursor([In] short nCursorNumber) ;

        /// <summary>
        /// Returns the multistate through an interface pointer that the runtime wraps for managed
        /// use; IsMultiState on the versioned interfaces is the related boolean property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65556)]
        public virtual extern IDualMultiState GetMultiState() ;

        /// <summary>
        /// Takes and returns objects marshaled as plain IDispatch instead of IDualMultiState, so
        /// the argument must be a COM-callable object exposing IDispatch and the caller has to cast
        /// the result. GetMultiState and CreateMultiState return the typed interface instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(65557)]
        public virtual extern object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp) ;

        /// <summary>
        /// Takes no arguments; the bool is the only outcome managed code sees.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65558)]
        public virtual extern bool MakeStatic() ;

        /// <summary>
        /// Like MakeStatic, takes nothing and reports only a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65559)]
        public virtual extern bool DefineMSProperties() ;

        /// <summary>
        /// Returns the value as a VARIANT and fills two out VARIANTs for the date and the status,
        /// so a caller must supply both out variables even when it wants only the value. Each
        /// VARIANT becomes the matching managed type, for example a VT_DATE becomes a DateTime and
        /// a VT_R8 a double.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(65560)]
        public virtual extern object GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus) ;

        /// <summary>
        /// Returns the format settings as a TrendFormat interface. SetFormat takes the same
        /// interface type, so an object read here can be handed back there.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(19)]
        public virtual extern TrendFormat GetFormat() ;

        /// <summary>
        /// Sends the object the COM pointer behind the managed TrendFormat reference; a null
        /// reference goes across as a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat) ;

        /// <summary>
        /// The 32-bit index matches the width of TraceValuesCount; the time and status come back
        /// through out VARIANTs. GetUTCTraceValue takes the same index but returns the time as a
        /// plain double.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(21)]
        public virtual extern object GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus) ;

        /// <summary>
        /// Creates a multistate for the given tag name and returns it typed as IDualMultiState,
        /// unlike SetMultiState, which works with untyped IDispatch objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65563)]
        public virtual extern IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName) ;

        /// <summary>
        /// The pbFlipType enum crosses as its underlying integer, so a value cast from an integer
        /// outside the enum's named members still reaches the COM object unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65564)]
        public virtual extern bool Flip([In] pbFlipType FlipType) ;

        /// <summary>
        /// Takes an IDualDataPoint, the type the DataPoint property returns, and answers with a
        /// short, the same width CurrentTrace and RemoveTrace use for traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(25)]
        public virtual extern short GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint) ;

        /// <summary>
        /// Returns the connectors as an IDualConnectors interface; IsConnected and
        /// IsAttachedToConnector on the versioned interfaces are the boolean properties in the same
        /// area.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(65571)]
        public virtual extern IDualConnectors GetConnectors() ;

        /// <summary>
        /// Returns an object marshaled as IUnknown with no declared interface, so the caller casts
        /// it to the interface it expects; that cast performs a QueryInterface and throws
        /// InvalidCastException if the object does not support the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(65576)]
        public virtual extern object GetPIValue() ;

        /// <summary>
        /// Replaces the tag at a numbered position with a new BSTR name and reports a bool;
        /// SetTagNameWithTagInfoType takes the same two arguments plus a pbTagInfoType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(30)]
        public virtual extern bool SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName) ;

        /// <summary>
        /// Like GetPIValue but for one value chosen by a 32-bit index; the result is again a bare
        /// IUnknown object that the caller must cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(31)]
        public virtual extern object GetTracePIValue([In] int lValueIndex) ;

        /// <summary>
        /// AddTrace with an added pbTagInfoType, which crosses as its integer value; the bool is
        /// the only outcome.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(35)]
        public virtual extern bool AddTraceWithTagInfoType([In] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType) ;

        /// <summary>
        /// Three inputs, in order: the tag position, the new name as a BSTR and the tag info type.
        /// TagInfoType and ResolvedTagInfoType are the read-only properties of that same enum type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(36)]
        public virtual extern bool SetTagNameWithTagInfoType([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName, [In] pbTagInfoType lType) ;

        /// <summary>
        /// The time comes back through a plain out double rather than a VARIANT, so there is no
        /// variant type to inspect; the status is still an out VARIANT. SetUTCTimeRange,
        /// UTCStartTime and UTCEndTime use doubles for time as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(37)]
        public virtual extern object GetUTCTraceValue([In] int nValueIndex, out double dTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus) ;

        /// <summary>
        /// Takes the same int tag position as GetTagName and returns a separate string;
        /// ResolvedTagInfoType is the enum property with the matching prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(41)]
        public virtual extern string GetResolvedTagName([In] int lTagNumber) ;

        /// <summary>
        /// Sets the range from two doubles; no ordering check happens here, so an end earlier than
        /// the start is left to the COM object and shows up only in the bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(65579)]
        public virtual extern bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime) ;

        /// <summary>
        /// Returns void, so both results arrive only through the two out integers, which C# assigns
        /// when the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(46)]
        public virtual extern void PixelsInPlotDataRegion(out int x, out int y) ;

        /// <summary>
        /// From here until the IDualTrend_v3_5 members, everything is an explicit implementation of
        /// IDualTrend_v3_6, reachable only through a reference of that interface type, as in
        /// ((IDualTrend_v3_6)trend).BackgroundColor. Each accessor is its own InternalCall extern,
        /// so a get or set is one call to the COM object through that interface. The 32-bit int
        /// passes with no interpretation on the managed side.
        /// </summary>
        extern int IDualTrend_v3_6.BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The In attribute marks the value input-only, which is already the default for a
            // value passed to a setter.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Another 32-bit int read and written straight through; nothing here ties it to
        /// BackgroundColor or LineColor, so each is set by its own call.
        /// </summary>
        extern int IDualTrend_v3_6.FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_6.LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-only: no setter is declared, so the IDualLineStyle reference itself cannot be
        /// replaced through this property.
        /// </summary>
        extern IDualLineStyle IDualTrend_v3_6.LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Returns the application typed as IDualApplication, while Container and Parent come back
        /// as untyped IDispatch objects that the caller must cast.
        /// </summary>
        extern IDualApplication IDualTrend_v3_6.Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Marshaled as IDispatch into a plain object; a cast to a specific interface performs a
        /// QueryInterface and throws InvalidCastException if the object lacks that interface.
        /// </summary>
        extern object IDualTrend_v3_6.Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// EndTime and StartTime are read-only strings; the range is changed through SetTimeRange,
        /// SetStartAndEndTime or SetUTCTimeRange, and UTCEndTime is the double-typed end property.
        /// </summary>
        extern string IDualTrend_v3_6.EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Returns an IDualFont with no setter, so a new font cannot be assigned through this
        /// property.
        /// </summary>
        extern IDualFont IDualTrend_v3_6.Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Has both accessors; the setter sends a BSTR and reports nothing, while SetName on the
        /// same interface returns a bool.
        /// </summary>
        extern string IDualTrend_v3_6.Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Another untyped IDispatch reference, like Container; the two are separate properties and
        /// nothing here says they hold the same object.
        /// </summary>
        extern object IDualTrend_v3_6.Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// A read-only 32-bit count, separate from TraceCount and TraceValuesCount, which have
        /// their own widths.
        /// </summary>
        extern int IDualTrend_v3_6.PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only string start of the range; ConfigStartTime and UTCStartTime are separate
        /// properties, one a string and one a double.
        /// </summary>
        extern string IDualTrend_v3_6.StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// A read-only int whose meaning is defined by the COM object; nothing here maps its
        /// values.
        /// </summary>
        extern int IDualTrend_v3_6.Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only flag alongside GetMultiState, CreateMultiState and SetMultiState.
        /// </summary>
        extern bool IDualTrend_v3_6.IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Explicit counterpart of the public GetCapability with the same signature; the public
        /// member and this one both reach the same COM object, each through its own slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.GetCapability([In] int lCapabilityID);

        /// <summary>
        /// Same BSTR-returning lookup as the public GetTagName, reached through this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_6.GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden like the public _xGetValue, with the same input-only pair of VARIANTs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_6._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        /// <summary>
        /// Same bool-returning rename as the public SetName, reached through this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Same two-BSTR range call as the public SetTimeRange, reached through this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden 16-bit position; the int Top property later in this block is its full-width
        /// sibling. A short holds -32768 to 32767, so a value such as 40000 can go only through
        /// Top.
        /// </summary>
        extern short IDualTrend_v3_6._xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            // The setter is hidden as well as the getter, so browsers show neither accessor of
            // this short form.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_6._xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_6._xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_6._xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        /// <summary>
        /// Read-write bool marshaled as a COM boolean.
        /// </summary>
        extern bool IDualTrend_v3_6.Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// A short, the same width as TraceCount and RemoveTrace's argument, so trace numbers stay
        /// within 32767.
        /// </summary>
        extern short IDualTrend_v3_6.CurrentTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Comes back as a VARIANT, so its managed type follows what the object stores, for example
        /// a double for a VT_R8. There is no setter; SetTraceScale is where limits are passed in.
        /// </summary>
        extern object IDualTrend_v3_6.ScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// The VARIANT-typed partner of ScaleMax; CurrentScaleMin at the end of this block returns
        /// a double instead.
        /// </summary>
        extern object IDualTrend_v3_6.ScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        /// <summary>
        /// Traces are counted in a short while TraceValuesCount below is an int, so trace counts
        /// top out at 32767 and value counts can go far higher.
        /// </summary>
        extern short IDualTrend_v3_6.TraceCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A 32-bit count, the width GetTraceValue, GetUTCTraceValue and GetTracePIValue use for
        /// their value index.
        /// </summary>
        extern int IDualTrend_v3_6.TraceValuesCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-write BSTR string, separate from Name; no code here links the two.
        /// </summary>
        extern string IDualTrend_v3_6.TrendTitle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// The same AddTrace as the public method, reached through this interface's slot by a
        /// caller holding IDualTrend_v3_6.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        /// <summary>
        /// Hidden three-input form, like the public _xGetTraceValue; nothing flows back through its
        /// VARIANTs as declared.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_6._xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.Maximize([In] bool bDoMaximize);

        /// <summary>
        /// Takes a short like the public RemoveTrace and returns its bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.RemoveTrace([In] short nTraceNumber);

        /// <summary>
        /// Two VARIANT limits, as on the public SetTraceScale; a boxed int, double or string each
        /// crosses with its own variant type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// CurrentCursor, CursorCount and RemoveCursor all use shorts, so cursor numbers share the
        /// 16-bit range.
        /// </summary>
        extern short IDualTrend_v3_6.CurrentCursor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Reads and writes the cursor time as a string; CursorUTCTime later in this block is its
        /// double-typed sibling.
        /// </summary>
        extern string IDualTrend_v3_6.CursorTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-only short; AddCursor and RemoveCursor return nothing, so this is where the number
        /// of cursors can be checked afterwards.
        /// </summary>
        extern short IDualTrend_v3_6.CursorCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_6.AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_6.RemoveCursor([In] short nCursorNumber);

        /// <summary>
        /// Read-write bool; setting it is one property put on the COM object, with no other managed
        /// step.
        /// </summary>
        extern bool IDualTrend_v3_6.MultipleScales {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Typed IDualMultiState getter, as on the public GetMultiState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_6.GetMultiState();

        /// <summary>
        /// Untyped IDispatch in and out, as on the public SetMultiState; the result still needs a
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualTrend_v3_6.SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.DefineMSProperties();

        /// <summary>
        /// Same out VARIANT pair as the public GetValue; both out arguments are assigned when the
        /// call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_6.GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern TrendFormat IDualTrend_v3_6.GetFormat();

        /// <summary>
        /// Takes a TrendFormat interface, the type GetFormat on this same interface returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_6.SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_6.GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// A short read-write value; no unit is attached to it in this class.
        /// </summary>
        extern short IDualTrend_v3_6.Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Visible, Enabled and EnableScript are three separate read-write bools; each set is its
        /// own call to the COM object, so changing several is not one atomic step.
        /// </summary>
        extern bool IDualTrend_v3_6.Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_6.Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_6.EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Typed factory by tag name, as on the public CreateMultiState.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_6.CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

        /// <summary>
        /// Enum argument crosses as its integer, as on the public Flip.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Read-write bool; SetTraceScale sends its VARIANT limits unchecked, so how zero or
        /// negative limits combine with this setting is up to the COM object.
        /// </summary>
        extern bool IDualTrend_v3_6.ScaleLogarithmic {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-only bool; Maximize is the method that takes a bool for this.
        /// </summary>
        extern bool IDualTrend_v3_6.IsMaximized {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only IDualDataPoint, the type GetTraceIndex accepts.
        /// </summary>
        extern IDualDataPoint IDualTrend_v3_6.DataPoint {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Same short-returning lookup as the public GetTraceIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern short IDualTrend_v3_6.GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

        /// <summary>
        /// Read-write BSTR string with no managed checks on its contents.
        /// </summary>
        extern string IDualTrend_v3_6.TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-only reference typed as IDualNamedValues; the reference cannot be replaced through
        /// this property.
        /// </summary>
        extern IDualNamedValues IDualTrend_v3_6.NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualTrend_v3_6.Layers {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-only IDualConnectionPoints reference, beside Layers and NamedValues.
        /// </summary>
        extern IDualConnectionPoints IDualTrend_v3_6.ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-only bool; AttachedToConnector is the symbol-typed property with the same suffix.
        /// </summary>
        extern bool IDualTrend_v3_6.IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_6.IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Same typed IDualConnectors getter as the public GetConnectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualTrend_v3_6.GetConnectors();

        /// <summary>
        /// Read-only IDualSymbolAttachments reference, next to the IsAttachedToSymbol and
        /// AttachedToSymbol properties.
        /// </summary>
        extern IDualSymbolAttachments IDualTrend_v3_6.SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_6.IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Returns an IDualSymbol, the same interface type AttachedToConnector returns.
        /// </summary>
        extern IDualSymbol IDualTrend_v3_6.AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Typed as IDualSymbol rather than a connector-specific interface, so callers use the
        /// symbol interface for both attachment kinds.
        /// </summary>
        extern IDualSymbol IDualTrend_v3_6.AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// IUnknown result as on the public GetPIValue; the caller casts it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_6.GetPIValue();

        /// <summary>
        /// Read-write BSTR string; CanonicalNumberFormat later in this block is a second, separate
        /// string property.
        /// </summary>
        extern string IDualTrend_v3_6.ScaleFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-write pbPlotTimeStyle enum, sent and received as its integer value.
        /// </summary>
        extern pbPlotTimeStyle IDualTrend_v3_6.PlotTimeStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-only string, separate from StartTime; no code here keeps the two equal.
        /// </summary>
        extern string IDualTrend_v3_6.ConfigStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Read-only string partner of ConfigStartTime.
        /// </summary>
        extern string IDualTrend_v3_6.ConfigEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Same two-argument tag rename as the public SetTagName.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_6.GetTracePIValue([In] int lValueIndex);

        /// <summary>
        /// Full 32-bit position beside the hidden short _xTop, so values past 32767 fit here.
        /// </summary>
        extern int IDualTrend_v3_6.Top {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_6.Left {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_6.Height {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Int width; _xWidth is the hidden short sibling with the 16-bit limit.
        /// </summary>
        extern int IDualTrend_v3_6.Width {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-write bool marshaled as a COM boolean.
        /// </summary>
        extern bool IDualTrend_v3_6.LinearRegression {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-write pbTrendORIENTATION enum that crosses as an integer, so an unnamed cast value
        /// is passed unchecked.
        /// </summary>
        extern pbTrendORIENTATION IDualTrend_v3_6.Orientation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-write bool marshaled as a COM boolean.
        /// </summary>
        extern bool IDualTrend_v3_6.ShowTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Same enum-taking trace add as the public AddTraceWithTagInfoType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.AddTraceWithTagInfoType([In] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetTagNameWithTagInfoType([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName, [In] pbTagInfoType lType);

        /// <summary>
        /// Same double time output as the public GetUTCTraceValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_6.GetUTCTraceValue([In] int nValueIndex, out double dTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Double-typed cursor time; CursorTime is the string form of the same role.
        /// </summary>
        extern double IDualTrend_v3_6.CursorUTCTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-write BSTR string, separate from ScaleFormat.
        /// </summary>
        extern string IDualTrend_v3_6.CanonicalNumberFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-only pbTagInfoType enum returned as its integer value.
        /// </summary>
        extern pbTagInfoType IDualTrend_v3_6.TagInfoType {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_6.GetResolvedTagName([In] int lTagNumber);

        /// <summary>
        /// Read-only enum beside TagInfoType; GetResolvedTagName is the string method with the same
        /// prefix.
        /// </summary>
        extern pbTagInfoType IDualTrend_v3_6.ResolvedTagInfoType {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only double start; UTCEndTime below is its end partner and SetUTCTimeRange the
        /// setter that takes doubles.
        /// </summary>
        extern double IDualTrend_v3_6.UTCStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern double IDualTrend_v3_6.UTCEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Same double-based range setter as the public SetUTCTimeRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_6.SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

        /// <summary>
        /// Read-only bool beside the Zoom event in the event list.
        /// </summary>
        extern bool IDualTrend_v3_6.Zoomed {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Double-typed scale value, unlike the VARIANT-typed ScaleMax; this pair of properties is
        /// the only difference between the property sets of this block and the IDualTrend_v3_5
        /// block.
        /// </summary>
        extern double IDualTrend_v3_6.CurrentScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Double partner of CurrentScaleMax, read-only like it.
        /// </summary>
        extern double IDualTrend_v3_6.CurrentScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Explicit IDualTrend_v3_5 members start here. Its properties match the IDualTrend_v3_6
        /// block except that CurrentScaleMax and CurrentScaleMin are absent, so a caller holding
        /// only this interface reads scale limits as VARIANTs through ScaleMin and ScaleMax.
        /// </summary>
        extern int IDualTrend_v3_5.BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_5.FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_5.LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern IDualLineStyle IDualTrend_v3_5.LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualTrend_v3_5.Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualTrend_v3_5.Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Read-only string end, reached through the IDualTrend_v3_5 slot.
        /// </summary>
        extern string IDualTrend_v3_5.EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualTrend_v3_5.Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern string IDualTrend_v3_5.Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualTrend_v3_5.Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern int IDualTrend_v3_5.PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_5.StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Read-only int, the same type as the IDualTrend_v3_6 Type property.
        /// </summary>
        extern int IDualTrend_v3_5.Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_5.IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_5.GetTagName([In] int lTagNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_5._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden short position; this block also has the int Top, so callers of this interface
        /// have the full-width form too.
        /// </summary>
        extern short IDualTrend_v3_5._xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_5._xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_5._xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_5._xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern bool IDualTrend_v3_5.Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern short IDualTrend_v3_5.CurrentTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// VARIANT scale limit; with no CurrentScaleMax on this interface, this is its only scale
        /// reading.
        /// </summary>
        extern object IDualTrend_v3_5.ScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern object IDualTrend_v3_5.ScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern short IDualTrend_v3_5.TraceCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// 32-bit count of values, the width of the value index on this interface's value methods.
        /// </summary>
        extern int IDualTrend_v3_5.TraceValuesCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_5.TrendTitle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_5._xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.Maximize([In] bool bDoMaximize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.RemoveTrace([In] short nTraceNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Short cursor number, as in every versioned block here.
        /// </summary>
        extern short IDualTrend_v3_5.CurrentCursor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern string IDualTrend_v3_5.CursorTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern short IDualTrend_v3_5.CursorCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_5.AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_5.RemoveCursor([In] short nCursorNumber);

        extern bool IDualTrend_v3_5.MultipleScales {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_5.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualTrend_v3_5.SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.DefineMSProperties();

        /// <summary>
        /// Out VARIANT date and status, as on the other GetValue forms.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_5.GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern TrendFormat IDualTrend_v3_5.GetFormat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_5.SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_5.GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Short read-write value, no unit attached.
        /// </summary>
        extern short IDualTrend_v3_5.Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_5.Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_5.Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_5.EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_5.CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Read-write bool, passed straight through.
        /// </summary>
        extern bool IDualTrend_v3_5.ScaleLogarithmic {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_5.IsMaximized {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualDataPoint IDualTrend_v3_5.DataPoint {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern short IDualTrend_v3_5.GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

        /// <summary>
        /// Read-write BSTR string, present from the IDualTrend_v3_015 block onward.
        /// </summary>
        extern string IDualTrend_v3_5.TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern IDualNamedValues IDualTrend_v3_5.NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualTrend_v3_5.Layers {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualConnectionPoints IDualTrend_v3_5.ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_5.IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_5.IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualTrend_v3_5.GetConnectors();

        extern IDualSymbolAttachments IDualTrend_v3_5.SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_5.IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualTrend_v3_5.AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualSymbol IDualTrend_v3_5.AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_5.GetPIValue();

        /// <summary>
        /// Read-write BSTR string, as in the IDualTrend_v3_6 block.
        /// </summary>
        extern string IDualTrend_v3_5.ScaleFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern pbPlotTimeStyle IDualTrend_v3_5.PlotTimeStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern string IDualTrend_v3_5.ConfigStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern string IDualTrend_v3_5.ConfigEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_5.GetTracePIValue([In] int lValueIndex);

        /// <summary>
        /// Full-width int position, present in this block and the newer ones.
        /// </summary>
        extern int IDualTrend_v3_5.Top {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_5.Left {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_5.Height {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_5.Width {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_5.LinearRegression {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern pbTrendORIENTATION IDualTrend_v3_5.Orientation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_5.ShowTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.AddTraceWithTagInfoType([In] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetTagNameWithTagInfoType([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName, [In] pbTagInfoType lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_5.GetUTCTraceValue([In] int nValueIndex, out double dTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Double-typed cursor time; the IDualTrend_v3_3 block is the oldest one here with this
        /// property.
        /// </summary>
        extern double IDualTrend_v3_5.CursorUTCTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern string IDualTrend_v3_5.CanonicalNumberFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern pbTagInfoType IDualTrend_v3_5.TagInfoType {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_5.GetResolvedTagName([In] int lTagNumber);

        /// <summary>
        /// Read-only enum, as in the IDualTrend_v3_6 block.
        /// </summary>
        extern pbTagInfoType IDualTrend_v3_5.ResolvedTagInfoType {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern double IDualTrend_v3_5.UTCStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern double IDualTrend_v3_5.UTCEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Double-based range setter through this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_5.SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

        /// <summary>
        /// Read-only bool and the last member of this block; the IDualTrend_v3_3 block has no
        /// Zoomed property.
        /// </summary>
        extern bool IDualTrend_v3_5.Zoomed {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Explicit IDualTrend_v3_3 members start here. Its properties are those of the
        /// IDualTrend_v3_5 block without Zoomed, so a caller holding only this interface gets no
        /// zoom flag.
        /// </summary>
        extern int IDualTrend_v3_3.BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_3.FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_3.LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern IDualLineStyle IDualTrend_v3_3.LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualTrend_v3_3.Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualTrend_v3_3.Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualTrend_v3_3.EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualTrend_v3_3.Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern string IDualTrend_v3_3.Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualTrend_v3_3.Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Read-only 32-bit count, as in the newer blocks.
        /// </summary>
        extern int IDualTrend_v3_3.PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_3.StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualTrend_v3_3.Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_3.IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_3.GetTagName([In] int lTagNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_3._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden short position; Top later in this block gives the int width.
        /// </summary>
        extern short IDualTrend_v3_3._xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_3._xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_3._xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_3._xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern bool IDualTrend_v3_3.Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern short IDualTrend_v3_3.CurrentTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// VARIANT scale maximum, the only scale reading this interface offers.
        /// </summary>
        extern object IDualTrend_v3_3.ScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern object IDualTrend_v3_3.ScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern short IDualTrend_v3_3.TraceCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualTrend_v3_3.TraceValuesCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_3.TrendTitle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_3._xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.Maximize([In] bool bDoMaximize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.RemoveTrace([In] short nTraceNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        extern short IDualTrend_v3_3.CurrentCursor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// String cursor time; CursorUTCTime in this block is the double form.
        /// </summary>
        extern string IDualTrend_v3_3.CursorTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern short IDualTrend_v3_3.CursorCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_3.AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_3.RemoveCursor([In] short nCursorNumber);

        extern bool IDualTrend_v3_3.MultipleScales {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_3.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualTrend_v3_3.SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.DefineMSProperties();

        /// <summary>
        /// Out VARIANT date and status on this interface's GetValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_3.GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern TrendFormat IDualTrend_v3_3.GetFormat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_3.SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_3.GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        extern short IDualTrend_v3_3.Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_3.Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_3.Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_3.EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_3.CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Read-write bool, one property put per set.
        /// </summary>
        extern bool IDualTrend_v3_3.ScaleLogarithmic {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_3.IsMaximized {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualDataPoint IDualTrend_v3_3.DataPoint {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern short IDualTrend_v3_3.GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

        extern string IDualTrend_v3_3.TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern IDualNamedValues IDualTrend_v3_3.NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualTrend_v3_3.Layers {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualConnectionPoints IDualTrend_v3_3.ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_3.IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_3.IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualTrend_v3_3.GetConnectors();

        extern IDualSymbolAttachments IDualTrend_v3_3.SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_3.IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualTrend_v3_3.AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Symbol-typed return, as in the newer blocks.
        /// </summary>
        extern IDualSymbol IDualTrend_v3_3.AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_3.GetPIValue();

        extern string IDualTrend_v3_3.ScaleFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern pbPlotTimeStyle IDualTrend_v3_3.PlotTimeStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Read-only string, separate from StartTime.
        /// </summary>
        extern string IDualTrend_v3_3.ConfigStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern string IDualTrend_v3_3.ConfigEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_3.GetTracePIValue([In] int lValueIndex);

        extern int IDualTrend_v3_3.Top {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_3.Left {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_3.Height {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_3.Width {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_3.LinearRegression {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern pbTrendORIENTATION IDualTrend_v3_3.Orientation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_3.ShowTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Enum-taking trace add; the IDualTrend_v3_2 block has no explicit member of this name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.AddTraceWithTagInfoType([In] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetTagNameWithTagInfoType([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName, [In] pbTagInfoType lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_3.GetUTCTraceValue([In] int nValueIndex, out double dTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        /// <summary>
        /// Double-typed cursor time through this interface.
        /// </summary>
        extern double IDualTrend_v3_3.CursorUTCTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern string IDualTrend_v3_3.CanonicalNumberFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern pbTagInfoType IDualTrend_v3_3.TagInfoType {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// String result for a tag position, as on the public GetResolvedTagName.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_3.GetResolvedTagName([In] int lTagNumber);

        extern pbTagInfoType IDualTrend_v3_3.ResolvedTagInfoType {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only double start; this block is the oldest here with UTC time properties.
        /// </summary>
        extern double IDualTrend_v3_3.UTCStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern double IDualTrend_v3_3.UTCEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Last member of this block: the double-based range setter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_3.SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);

        /// <summary>
        /// Explicit IDualTrend_v3_2 members start here. Its properties stop at ShowTrace, with no
        /// UTCStartTime, UTCEndTime, CursorUTCTime, CanonicalNumberFormat, TagInfoType or
        /// ResolvedTagInfoType, so through this interface the range and cursor times are read only
        /// as strings.
        /// </summary>
        extern int IDualTrend_v3_2.BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_2.FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_2.LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern IDualLineStyle IDualTrend_v3_2.LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualTrend_v3_2.Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualTrend_v3_2.Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualTrend_v3_2.EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualTrend_v3_2.Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-write BSTR name through this interface.
        /// </summary>
        extern string IDualTrend_v3_2.Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualTrend_v3_2.Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern int IDualTrend_v3_2.PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_2.StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualTrend_v3_2.Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_2.IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_2.GetTagName([In] int lTagNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_2._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden 16-bit position; this block also carries the int Top.
        /// </summary>
        extern short IDualTrend_v3_2._xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_2._xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_2._xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_2._xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern bool IDualTrend_v3_2.Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern short IDualTrend_v3_2.CurrentTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// VARIANT scale maximum, as in the newer blocks.
        /// </summary>
        extern object IDualTrend_v3_2.ScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern object IDualTrend_v3_2.ScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern short IDualTrend_v3_2.TraceCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualTrend_v3_2.TraceValuesCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_2.TrendTitle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_2._xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.Maximize([In] bool bDoMaximize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.RemoveTrace([In] short nTraceNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        extern short IDualTrend_v3_2.CurrentCursor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// String cursor time and the only cursor-time property in this block.
        /// </summary>
        extern string IDualTrend_v3_2.CursorTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern short IDualTrend_v3_2.CursorCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_2.AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_2.RemoveCursor([In] short nCursorNumber);

        extern bool IDualTrend_v3_2.MultipleScales {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_2.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualTrend_v3_2.SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.DefineMSProperties();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_2.GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern TrendFormat IDualTrend_v3_2.GetFormat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_2.SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        /// <summary>
        /// Out VARIANT time and status; this block has no explicit UTC form of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_2.GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        extern short IDualTrend_v3_2.Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_2.Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_2.Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_2.EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_2.CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.Flip([In] pbFlipType FlipType);

        extern bool IDualTrend_v3_2.ScaleLogarithmic {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_2.IsMaximized {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only IDualDataPoint, the type GetTraceIndex accepts.
        /// </summary>
        extern IDualDataPoint IDualTrend_v3_2.DataPoint {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern short IDualTrend_v3_2.GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

        extern string IDualTrend_v3_2.TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern IDualNamedValues IDualTrend_v3_2.NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualTrend_v3_2.Layers {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualConnectionPoints IDualTrend_v3_2.ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_2.IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_2.IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualTrend_v3_2.GetConnectors();

        extern IDualSymbolAttachments IDualTrend_v3_2.SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_2.IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualTrend_v3_2.AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualSymbol IDualTrend_v3_2.AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_2.GetPIValue();

        /// <summary>
        /// Read-write BSTR string, also present in the IDualTrend_v3_015 block.
        /// </summary>
        extern string IDualTrend_v3_2.ScaleFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern pbPlotTimeStyle IDualTrend_v3_2.PlotTimeStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern string IDualTrend_v3_2.ConfigStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern string IDualTrend_v3_2.ConfigEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_2.SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_2.GetTracePIValue([In] int lValueIndex);

        /// <summary>
        /// Int position; this is the oldest block here with Top, Left, Height and Width at full
        /// width.
        /// </summary>
        extern int IDualTrend_v3_2.Top {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_2.Left {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_2.Height {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_2.Width {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_2.LinearRegression {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern pbTrendORIENTATION IDualTrend_v3_2.Orientation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Last member of this block, a read-write bool.
        /// </summary>
        extern bool IDualTrend_v3_2.ShowTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Explicit IDualTrend_v3_015 members start here. Its properties lack Top, Left, Height,
        /// Width, LinearRegression, Orientation and ShowTrace, so position and size go only through
        /// the hidden short _xTop, _xLeft, _xHeight and _xWidth; a left edge of 40000 cannot be
        /// expressed through this interface.
        /// </summary>
        extern int IDualTrend_v3_015.BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_015.FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v3_015.LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern IDualLineStyle IDualTrend_v3_015.LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualTrend_v3_015.Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualTrend_v3_015.Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualTrend_v3_015.EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualTrend_v3_015.Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-write BSTR name through this interface.
        /// </summary>
        extern string IDualTrend_v3_015.Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualTrend_v3_015.Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern int IDualTrend_v3_015.PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_015.StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualTrend_v3_015.Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_015.IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v3_015.GetTagName([In] int lTagNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_015._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden short and the only top-position property in this block, limited to -32768 to
        /// 32767.
        /// </summary>
        extern short IDualTrend_v3_015._xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_015._xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_015._xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v3_015._xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern bool IDualTrend_v3_015.Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern short IDualTrend_v3_015.CurrentTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// VARIANT scale maximum, unchanged from the newer blocks.
        /// </summary>
        extern object IDualTrend_v3_015.ScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern object IDualTrend_v3_015.ScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern short IDualTrend_v3_015.TraceCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualTrend_v3_015.TraceValuesCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v3_015.TrendTitle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v3_015._xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.Maximize([In] bool bDoMaximize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.RemoveTrace([In] short nTraceNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        extern short IDualTrend_v3_015.CurrentCursor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// String cursor time, the only form in this block.
        /// </summary>
        extern string IDualTrend_v3_015.CursorTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern short IDualTrend_v3_015.CursorCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_015.AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_015.RemoveCursor([In] short nCursorNumber);

        extern bool IDualTrend_v3_015.MultipleScales {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_015.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualTrend_v3_015.SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.DefineMSProperties();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_015.GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern TrendFormat IDualTrend_v3_015.GetFormat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v3_015.SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        /// <summary>
        /// Out VARIANT time and status, as in the newer blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v3_015.GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        extern short IDualTrend_v3_015.Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_015.Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_015.Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_015.EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v3_015.CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.Flip([In] pbFlipType FlipType);

        extern bool IDualTrend_v3_015.ScaleLogarithmic {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v3_015.IsMaximized {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualDataPoint IDualTrend_v3_015.DataPoint {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern short IDualTrend_v3_015.GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

        /// <summary>
        /// Read-write BSTR string; the IDualTrend_v2_3 block has no such property.
        /// </summary>
        extern string IDualTrend_v3_015.TypeModifier {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern IDualNamedValues IDualTrend_v3_015.NamedValues {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualLayers IDualTrend_v3_015.Layers {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualConnectionPoints IDualTrend_v3_015.ConnectionPoints {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_015.IsAttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v3_015.IsConnected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualConnectors IDualTrend_v3_015.GetConnectors();

        extern IDualSymbolAttachments IDualTrend_v3_015.SymbolAttachments {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern bool IDualTrend_v3_015.IsAttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern IDualSymbol IDualTrend_v3_015.AttachedToSymbol {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Symbol-typed return, as in the newer blocks.
        /// </summary>
        extern IDualSymbol IDualTrend_v3_015.AttachedToConnector {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_015.GetPIValue();

        extern string IDualTrend_v3_015.ScaleFormat {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Read-write enum, present from this block onward.
        /// </summary>
        extern pbPlotTimeStyle IDualTrend_v3_015.PlotTimeStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern string IDualTrend_v3_015.ConfigStartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern string IDualTrend_v3_015.ConfigEndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v3_015.SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName);

        /// <summary>
        /// Last member of this block: the IUnknown value lookup by index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        extern object IDualTrend_v3_015.GetTracePIValue([In] int lValueIndex);

        /// <summary>
        /// Explicit IDualTrend_v2_3 members start here. Its properties stop at DataPoint, with no
        /// TypeModifier, NamedValues, Layers, ConnectionPoints, attachment or connector properties,
        /// ScaleFormat, PlotTimeStyle, ConfigStartTime or ConfigEndTime.
        /// </summary>
        extern int IDualTrend_v2_3.BackgroundColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v2_3.FillColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern int IDualTrend_v2_3.LineColor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern IDualLineStyle IDualTrend_v2_3.LineStyle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern IDualApplication IDualTrend_v2_3.Application {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        extern object IDualTrend_v2_3.Container {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern string IDualTrend_v2_3.EndTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern IDualFont IDualTrend_v2_3.Font {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Read-write BSTR name, a property every versioned trend block here declares.
        /// </summary>
        extern string IDualTrend_v2_3.Name {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern object IDualTrend_v2_3.Parent {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        extern int IDualTrend_v2_3.PtCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v2_3.StartTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        extern int IDualTrend_v2_3.Type {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern bool IDualTrend_v2_3.IsMultiState {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualTrend_v2_3.GetTagName([In] int lTagNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v2_3._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Hidden short position, the only top-position form in this block.
        /// </summary>
        extern short IDualTrend_v2_3._xTop {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v2_3._xLeft {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v2_3._xHeight {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern short IDualTrend_v2_3._xWidth {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            set;
        }

        extern bool IDualTrend_v2_3.Selected {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern short IDualTrend_v2_3.CurrentTrace {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// VARIANT scale maximum, the same type in every versioned block.
        /// </summary>
        extern object IDualTrend_v2_3.ScaleMax {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern object IDualTrend_v2_3.ScaleMin {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        extern short IDualTrend_v2_3.TraceCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern int IDualTrend_v2_3.TraceValuesCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        extern string IDualTrend_v2_3.TrendTitle {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualTrend_v2_3._xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.Maximize([In] bool bDoMaximize);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.RemoveTrace([In] short nTraceNumber);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        extern short IDualTrend_v2_3.CurrentCursor {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// String cursor time, the only cursor-time form in this block.
        /// </summary>
        extern string IDualTrend_v2_3.CursorTime {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        extern short IDualTrend_v2_3.CursorCount {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v2_3.AddCursor();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v2_3.RemoveCursor([In] short nCursorNumber);

        extern bool IDualTrend_v2_3.MultipleScales {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v2_3.GetMultiState();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        extern object IDualTrend_v2_3.SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.MakeStatic();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.DefineMSProperties();

        /// <summary>
        /// Out VARIANT date and status, as in the newer blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v2_3.GetValue([Out] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern TrendFormat IDualTrend_v2_3.GetFormat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern void IDualTrend_v2_3.SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        extern object IDualTrend_v2_3.GetTraceValue([In] int nValueIndex, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [Out] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

        extern short IDualTrend_v2_3.Rotation {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v2_3.Visible {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v2_3.Enabled {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v2_3.EnableScript {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        extern IDualMultiState IDualTrend_v2_3.CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualTrend_v2_3.Flip([In] pbFlipType FlipType);

        /// <summary>
        /// Read-write bool, present in every versioned trend block here.
        /// </summary>
        extern bool IDualTrend_v2_3.ScaleLogarithmic {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        extern bool IDualTrend_v2_3.IsMaximized {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Read-only IDualDataPoint and the last property of this block.
        /// </summary>
        extern IDualDataPoint IDualTrend_v2_3.DataPoint {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// Short-returning trace lookup, the last member of the IDualTrend_v2_3 block.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern short IDualTrend_v2_3.GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

        /// <summary>
        /// Explicit IDualSymbol_v2_0 members start here: five methods whose signatures match the
        /// public GetCapability, GetTagName, _xGetValue, SetName and SetTimeRange, so a caller
        /// holding this symbol-level interface reaches the same object for that subset.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_0.GetCapability([In] int lCapabilityID);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string IDualSymbol_v2_0.GetTagName([In] int lTagNumber);

        /// <summary>
        /// Hidden, with input-only VARIANTs like every other _xGetValue here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern object IDualSymbol_v2_0._xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_0.SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

        /// <summary>
        /// Two BSTR bounds through the symbol-level interface; the doubles-based form is not among
        /// this block's explicit members.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        extern bool IDualSymbol_v2_0.SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

        /// <summary>
        /// Sixteen events follow; they are extern with no bodies, so adding or removing a handler
        /// is done by the runtime's COM event support for ETrend_Event and not by code here. What
        /// raises each event, and when, is decided by the COM object.
        /// </summary>
        public virtual extern event ETrend_ClickEventHandler Click;
        /// <summary>
        /// Raised by the object like every event in this list; this one is the right-click member
        /// of the Before group.
        /// </summary>
        public virtual extern event ETrend_BeforeRightClickEventHandler BeforeRightClick;
        /// <summary>
        /// Double-click counterpart of BeforeRightClick; the class adds no filtering of its own.
        /// </summary>
        public virtual extern event ETrend_BeforeDoubleClickEventHandler BeforeDoubleClick;
        /// <summary>
        /// Same name as no member of this class, so it stands apart from the Top and Left
        /// properties that hold position.
        /// </summary>
        public virtual extern event ETrend_MoveEventHandler Move;
        /// <summary>
        /// The Before prefix is shared with BeforeRightClick and BeforeDoubleClick.
        /// </summary>
        public virtual extern event ETrend_BeforeDeleteEventHandler BeforeDelete;
        /// <summary>
        /// Separate from DataRefresh below; a handler on one does not receive the other.
        /// </summary>
        public virtual extern event ETrend_DataUpdateEventHandler DataUpdate;
        /// <summary>
        /// Its own subscription, independent of DataUpdate.
        /// </summary>
        public virtual extern event ETrend_DataRefreshEventHandler DataRefresh;
        /// <summary>
        /// String-time counterpart of DropCursorUTC, matching the split between CursorTime and
        /// CursorUTCTime.
        /// </summary>
        public virtual extern event ETrend_DropCursorEventHandler DropCursor;
        /// <summary>
        /// Counterpart of TimeRangeChangeUTC, as StartTime and EndTime pair with UTCStartTime and
        /// UTCEndTime.
        /// </summary>
        public virtual extern event ETrend_TimeRangeChangeEventHandler TimeRangeChange;
        /// <summary>
        /// Name shared with the read-only Zoomed property in the IDualTrend_v3_6 and
        /// IDualTrend_v3_5 blocks.
        /// </summary>
        public virtual extern event ETrend_ZoomEventHandler Zoom;
        /// <summary>
        /// Paired with MouseOut below; each needs its own handler.
        /// </summary>
        public virtual extern event ETrend_MouseOverEventHandler MouseOver;
        /// <summary>
        /// Partner of MouseOver, subscribed separately.
        /// </summary>
        public virtual extern event ETrend_MouseOutEventHandler MouseOut;
        /// <summary>
        /// Its own event, independent of the click and mouse events.
        /// </summary>
        public virtual extern event ETrend_ToolTipTextEventHandler ToolTipText;
        /// <summary>
        /// UTC counterpart of DropCursor, matching the double-typed cursor members.
        /// </summary>
        public virtual extern event ETrend_DropCursorUTCEventHandler DropCursorUTC;
        /// <summary>
        /// UTC counterpart of TimeRangeChange, matching the double-typed range members.
        /// </summary>
        public virtual extern event ETrend_TimeRangeChangeUTCEventHandler TimeRangeChangeUTC;
        /// <summary>
        /// Last event in the list; its name lines up with RemoveCursor, which returns nothing to
        /// its caller.
        /// </summary>
        public virtual extern event ETrend_CursorRemovedEventHandler CursorRemoved;
    }
}
