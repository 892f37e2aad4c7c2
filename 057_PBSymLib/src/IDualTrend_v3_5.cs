/*
 * Declares a dual COM interface that .NET interop uses to drive a native object. Managed code
 * supplies no bodies: each accessor and method forwards to the native side, by vtable slot when
 * called through this type or by dispatch ID when called late-bound through IDispatch. A caller
 * gets the interface by casting a COM object's runtime-callable wrapper to this type, which makes
 * the runtime query the object for the GUID below. The members cover several areas: adding,
 * removing and selecting traces and cursors, reading values with time and status, setting time
 * ranges as strings or as doubles, scaling, layout and position, and attachment to other symbols.
 * Strings cross as BSTRs, loosely typed values as VARIANTs, and objects as interface pointers.
 */
namespace PBSymLib {
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with the Guid makes that GUID the interface ID. Casting a COM object to this type
    /// succeeds only if the object answers QueryInterface for that ID, and otherwise throws
    /// InvalidCastException, so the GUID must not change. FDual and FDispatchable mark the
    /// interface as reachable both by vtable and through IDispatch, and FHidden hides it from
    /// type-library browsers.
    /// </summary>
    [ComImport()]
    [Guid("D8FAA393-E46F-4308-A53D-A6F9BED43563")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDualTrend_v3_5 : IDualTrend_v3_3 {
        
        /// <summary>
        /// Declaration order here is the vtable order. Because the interface is dual, its slots
        /// follow the three IUnknown and four IDispatch slots, and each get or set accessor takes
        /// its own slot in the order written. The runtime builds those slots from the members
        /// declared in this interface, not from those of IDualTrend_v3_3. Moving, inserting or
        /// removing any member shifts every later slot, and early-bound calls would then reach the
        /// wrong native function.
        /// </summary>
        [DispId(0x00010001)]
        int BackgroundColor {
            // The getter and setter repeat the property's dispatch ID because IDispatch tells a
            // read from a write by its invoke flag, not by ID. InternalCall means the body comes
            // from the runtime's COM call path rather than from managed IL.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010001)]
            get;
            // [param: In] marshals the new value to the native side only; nothing is copied back
            // after the call.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(0x00010001)]
            set;
        }
        
        [DispId(0x00010002)]
        int FillColor {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010002)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(0x00010002)]
            set;
        }
        
        [DispId(0x00010003)]
        int LineColor {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010003)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(0x00010003)]
            set;
        }
        
        /// <summary>
        /// The native pointer comes back wrapped in a runtime-callable wrapper and cast to
        /// IDualLineStyle, which queries the object for that interface. The wrapper holds a COM
        /// reference until it is collected or released with Marshal.ReleaseComObject. The property
        /// is get-only, so it has no setter slot.
        /// </summary>
        [DispId(0x00010004)]
        IDualLineStyle LineStyle {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010004)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        [DispId(0x00010005)]
        IDualApplication Application {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010005)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// IDispatch marshaling returns a plain object. Callers either bind late or cast it to a
        /// specific interface, and that cast performs a QueryInterface.
        /// </summary>
        [DispId(0x00010006)]
        object Container {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010006)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// The native side allocates the BSTR, and the marshaler copies it into a managed string
        /// and frees the BSTR. This property is read-only; the range is changed through
        /// SetTimeRange, SetStartAndEndTime or SetUTCTimeRange.
        /// </summary>
        [DispId(0x00010007)]
        string EndTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010007)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(0x00010008)]
        IDualFont Font {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010008)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Both this setter and SetName send a BSTR. SetName also reports a bool, while the
        /// setter's only outcome is the HRESULT.
        /// </summary>
        [DispId(0x00010009)]
        string Name {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010009)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x00010009)]
            set;
        }
        
        [DispId(0x0001000A)]
        object Parent {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001000A)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Read-only int; the count is computed entirely on the native side.
        /// </summary>
        [DispId(0x0001000B)]
        int PtCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001000B)]
            get;
        }
        
        [DispId(0x0001000C)]
        string StartTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001000C)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// The int crosses unchanged, and its meaning is defined by the native object.
        /// </summary>
        [DispId(0x0001000D)]
        int Type {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001000D)]
            get;
        }
        
        /// <summary>
        /// Read-only flag. The multi-state object itself is reached through GetMultiState,
        /// SetMultiState and CreateMultiState.
        /// </summary>
        [DispId(0x0001000E)]
        bool IsMultiState {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001000E)]
            get;
        }
        
        /// <summary>
        /// No member sets PreserveSig. Each native call therefore returns an HRESULT, and the
        /// declared result travels as a trailing retval parameter. A failing HRESULT becomes an
        /// exception such as COMException rather than a return value. A bool result crosses as a
        /// VARIANT_BOOL, so false is an ordinary answer distinct from a failure.
        /// </summary>
        [DispId(0x0001000F)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetCapability([In()] int lCapabilityID);
        
        /// <summary>
        /// lTagNumber is an int, while CurrentTrace, RemoveTrace and TraceCount use short. Any
        /// index above 32767 fits here but cannot be carried by those members.
        /// </summary>
        [DispId(0x00010010)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTagName([In()] int lTagNumber);
        
        /// <summary>
        /// Hidden from type-library browsers. vrDate and vrStatus go in by value as VARIANTs, so
        /// anything the callee writes into them does not come back. GetValue receives the same two
        /// values as out parameters.
        /// </summary>
        [DispId(0x00010011)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetValue(
                    [In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, 
                    [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// The name goes in as a BSTR, and the bool is the native object's verdict on the change.
        /// </summary>
        [DispId(0x00010012)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetName(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// Both limits travel in one call, so the native side gets the pair together.
        /// SetStartAndEndTime has the same parameter shape under another dispatch ID, and
        /// SetUTCTimeRange takes doubles instead of strings.
        /// </summary>
        [DispId(0x00010013)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTimeRange(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, 
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// The hidden short position members have dispatch IDs separate from the int Top, Left,
        /// Height and Width declared later. A short limits each value to -32768 through 32767.
        /// </summary>
        [DispId(-2147397625)]
        short _xTop {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397625)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397625)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            set;
        }
        
        /// <summary>
        /// Hidden short counterpart of Left, under its own dispatch ID.
        /// </summary>
        [DispId(-2147397624)]
        short _xLeft {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397624)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397624)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            set;
        }
        
        /// <summary>
        /// Hidden short counterpart of Height; the same short range applies.
        /// </summary>
        [DispId(-2147397623)]
        short _xHeight {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397623)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397623)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            set;
        }
        
        /// <summary>
        /// Hidden short counterpart of Width; its dispatch ID is separate from the int Width.
        /// </summary>
        [DispId(-2147397616)]
        short _xWidth {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397616)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397616)]
            [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
            set;
        }
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(-2147397628)]
        bool Selected {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397628)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397628)]
            set;
        }
        
        /// <summary>
        /// Any range check on the trace number happens on the native side. This declaration does
        /// none, so an unsuitable value shows up only as a failing HRESULT, if the native side
        /// rejects it.
        /// </summary>
        [DispId(1)]
        short CurrentTrace {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(1)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(1)]
            set;
        }
        
        /// <summary>
        /// Struct marshals the result as a VARIANT, so the boxed type depends on what the native
        /// side returns, and an empty VARIANT arrives as null. Test the type before unboxing.
        /// </summary>
        [DispId(2)]
        object ScaleMax {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        /// <summary>
        /// Same VARIANT handling as ScaleMax. Both limits are read-only here and are set together
        /// through SetTraceScale.
        /// </summary>
        [DispId(3)]
        object ScaleMin {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(3)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        /// <summary>
        /// A short count, matching the short trace numbers used by CurrentTrace and RemoveTrace.
        /// </summary>
        [DispId(4)]
        short TraceCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(4)]
            get;
        }
        
        /// <summary>
        /// An int count, matching the int value index taken by GetTraceValue, GetUTCTraceValue and
        /// GetTracePIValue.
        /// </summary>
        [DispId(5)]
        int TraceValuesCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(5)]
            get;
        }
        
        /// <summary>
        /// Read and written as a BSTR; a null managed string crosses as a null BSTR.
        /// </summary>
        [DispId(6)]
        string TrendTitle {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(6)]
            set;
        }
        
        /// <summary>
        /// Sends only the point name. AddTraceWithTagInfoType sends the name plus a pbTagInfoType.
        /// </summary>
        [DispId(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool AddTrace(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);
        
        /// <summary>
        /// Hidden. As with _xGetValue, the time and status VARIANTs go in by value, so
        /// GetTraceValue is the member that returns them through out parameters.
        /// </summary>
        [DispId(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object _xGetTraceValue(
                    [In()] int nValueIndex, 
                    [In()] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, 
                    [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// bDoMaximize crosses as a VARIANT_BOOL, and IsMaximized reads the resulting state.
        /// </summary>
        [DispId(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Maximize(
                    [In()] bool bDoMaximize);
        
        /// <summary>
        /// The trace number is a short, the same type as CurrentTrace and the result of
        /// GetTraceIndex.
        /// </summary>
        [DispId(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool RemoveTrace(
                    [In()] short nTraceNumber);
        
        /// <summary>
        /// Both limits are VARIANTs, so a boxed double goes across as a double VARIANT and a string
        /// as a BSTR VARIANT. ScaleMin and ScaleMax read the limits back.
        /// </summary>
        [DispId(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTraceScale(
                    [In()] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, 
                    [In()] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);
        
        /// <summary>
        /// Same parameter shape as SetTimeRange, but dispatched under a separate ID.
        /// </summary>
        [DispId(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetStartAndEndTime(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, 
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// The cursor number is a short, like CursorCount and RemoveCursor's parameter.
        /// </summary>
        [DispId(13)]
        short CurrentCursor {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(13)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(13)]
            set;
        }
        
        /// <summary>
        /// The cursor time as a BSTR. CursorUTCTime exposes a separate numeric form as a double.
        /// </summary>
        [DispId(14)]
        string CursorTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(14)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(14)]
            set;
        }
        
        [DispId(15)]
        short CursorCount {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(15)]
            get;
        }
        
        /// <summary>
        /// A void member with no PreserveSig: the only outcome is the HRESULT, so a failure throws
        /// and success returns nothing.
        /// </summary>
        [DispId(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddCursor();
        
        /// <summary>
        /// Takes a short cursor number and, like AddCursor, reports failure only by throwing.
        /// </summary>
        [DispId(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveCursor([In()] short nCursorNumber);
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(18)]
        bool MultipleScales {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(18)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(18)]
            set;
        }
        
        /// <summary>
        /// Returns an interface pointer wrapped as IDualMultiState; it is a COM reference held by
        /// the wrapper.
        /// </summary>
        [DispId(0x00010014)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// idisp goes out as an IDispatch pointer and the result comes back as one, so both sides
        /// are late-bound objects that a caller casts before early-bound use.
        /// </summary>
        [DispId(0x00010015)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        
        /// <summary>
        /// Takes no arguments, and the bool is its only result apart from the HRESULT.
        /// </summary>
        [DispId(0x00010016)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool MakeStatic();
        
        /// <summary>
        /// Takes no arguments; as elsewhere, false is a normal result and a failing HRESULT throws.
        /// </summary>
        [DispId(0x00010017)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The native side fills vrDate and vrStatus, and the marshaler converts both VARIANTs to
        /// objects after the call, alongside the returned value. For example, GetValue(out var
        /// date, out var status) yields three objects whose types depend on the VARIANT types sent
        /// back.
        /// </summary>
        [DispId(0x00010018)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue(
                    [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrDate, 
                    [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// The format object comes back as an interface pointer typed TrendFormat.
        /// </summary>
        [DispId(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        TrendFormat GetFormat();
        
        /// <summary>
        /// Passes an interface pointer in. Handing back the object obtained from GetFormat sends
        /// the same COM object to the native side.
        /// </summary>
        [DispId(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFormat([In()] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

        /// <summary>
        /// Like GetValue, but for the value at nValueIndex. The time and status arrive through out
        /// VARIANTs, so the time is whatever type the native side puts in that VARIANT.
        /// </summary>
        [DispId(21)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetTraceValue(
                    [In()] int nValueIndex, 
                    [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, 
                    [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// A short, so the value is limited to -32768 through 32767.
        /// </summary>
        [DispId(0x00010019)]
        short Rotation {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010019)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(0x00010019)]
            set;
        }
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(-2147397626)]
        bool Visible {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397626)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397626)]
            set;
        }
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(-2147397627)]
        bool Enabled {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397627)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397627)]
            set;
        }
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(0x0001001A)]
        bool EnableScript {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001001A)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(0x0001001A)]
            set;
        }
        
        /// <summary>
        /// The tag name goes in as a BSTR, and the new multi-state object returns as an
        /// IDualMultiState wrapper.
        /// </summary>
        [DispId(0x0001001B)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualMultiState CreateMultiState(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The enum crosses as its underlying integer, so the native side receives the numeric
        /// value of the pbFlipType member.
        /// </summary>
        [DispId(0x0001001C)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Flip(
                    [In()] pbFlipType FlipType);
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(22)]
        bool ScaleLogarithmic {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(22)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(22)]
            set;
        }
        
        /// <summary>
        /// Read-only counterpart of the state set through Maximize.
        /// </summary>
        [DispId(23)]
        bool IsMaximized {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(23)]
            get;
        }
        
        /// <summary>
        /// Returns an IDualDataPoint wrapper, which can be passed to GetTraceIndex.
        /// </summary>
        [DispId(24)]
        IDualDataPoint DataPoint {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(24)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Returns a short, the same type as CurrentTrace and RemoveTrace's parameter, so the
        /// result can be passed to them directly.
        /// </summary>
        [DispId(25)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        short GetTraceIndex(
                    [In()] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);
        
        /// <summary>
        /// Read and written as a BSTR.
        /// </summary>
        [DispId(0x0001001D)]
        string TypeModifier {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001001D)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x0001001D)]
            set;
        }
        
        /// <summary>
        /// The collection returns as an interface wrapper that holds a COM reference.
        /// </summary>
        [DispId(0x0001001E)]
        IDualNamedValues NamedValues {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001001E)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The collection returns as an interface wrapper that holds a COM reference.
        /// </summary>
        [DispId(0x0001001F)]
        IDualLayers Layers {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001001F)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// The collection returns as an interface wrapper that holds a COM reference.
        /// </summary>
        [DispId(0x00010020)]
        IDualConnectionPoints ConnectionPoints {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010020)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only VARIANT_BOOL. AttachedToConnector gives the object itself.
        /// </summary>
        [DispId(0x00010021)]
        bool IsAttachedToConnector {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010021)]
            get;
        }
        
        /// <summary>
        /// Read-only VARIANT_BOOL.
        /// </summary>
        [DispId(0x00010022)]
        bool IsConnected {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010022)]
            get;
        }
        
        /// <summary>
        /// A method rather than a property, so each call fetches the collection from the native
        /// side again.
        /// </summary>
        [DispId(0x00010023)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        
        /// <summary>
        /// Returns an interface wrapper for the attachments collection.
        /// </summary>
        [DispId(0x00010024)]
        IDualSymbolAttachments SymbolAttachments {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010024)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Read-only VARIANT_BOOL. AttachedToSymbol gives the object itself.
        /// </summary>
        [DispId(0x00010025)]
        bool IsAttachedToSymbol {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010025)]
            get;
        }
        
        /// <summary>
        /// A null interface pointer from the native side arrives as null, so check the result
        /// before use.
        /// </summary>
        [DispId(0x00010026)]
        IDualSymbol AttachedToSymbol {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010026)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Typed IDualSymbol, like AttachedToSymbol; a null pointer likewise arrives as null.
        /// </summary>
        [DispId(0x00010027)]
        IDualSymbol AttachedToConnector {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010027)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// IUnknown marshaling returns a bare object. Using it early-bound requires casting it to a
        /// specific interface, which queries the native object.
        /// </summary>
        [DispId(0x00010028)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPIValue();
        
        /// <summary>
        /// Read and written as a BSTR.
        /// </summary>
        [DispId(26)]
        string ScaleFormat {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(26)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(26)]
            set;
        }
        
        /// <summary>
        /// The enum crosses as its underlying integer in both directions.
        /// </summary>
        [DispId(27)]
        pbPlotTimeStyle PlotTimeStyle {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(27)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(27)]
            set;
        }
        
        /// <summary>
        /// A read-only BSTR, exposed separately from StartTime.
        /// </summary>
        [DispId(28)]
        string ConfigStartTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(28)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// A read-only BSTR, exposed separately from EndTime.
        /// </summary>
        [DispId(29)]
        string ConfigEndTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(29)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Takes an int tag number, unlike the short trace numbers, together with the new name as a
        /// BSTR.
        /// </summary>
        [DispId(30)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTagName(
                    [In()] int lTagNumber, 
                    [In()] [MarshalAs(UnmanagedType.BStr)] string NewTagName);
        
        /// <summary>
        /// Takes an int value index and returns an IUnknown that is cast like the result of
        /// GetPIValue.
        /// </summary>
        [DispId(31)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetTracePIValue(
                    [In()] int lValueIndex);
        
        /// <summary>
        /// The int position members have their own dispatch IDs, apart from the hidden short _xTop,
        /// _xLeft, _xHeight and _xWidth.
        /// </summary>
        [DispId(-2147397632)]
        int Top {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397632)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397632)]
            set;
        }
        
        /// <summary>
        /// An int, so it can hold values beyond the short range of _xLeft.
        /// </summary>
        [DispId(-2147397631)]
        int Left {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397631)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397631)]
            set;
        }
        
        /// <summary>
        /// An int, so it can hold values beyond the short range of _xHeight.
        /// </summary>
        [DispId(-2147397630)]
        int Height {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397630)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397630)]
            set;
        }
        
        /// <summary>
        /// An int, so it can hold values beyond the short range of _xWidth.
        /// </summary>
        [DispId(-2147397629)]
        int Width {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(-2147397629)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(-2147397629)]
            set;
        }
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(32)]
        bool LinearRegression {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(32)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(32)]
            set;
        }
        
        /// <summary>
        /// The enum crosses as its underlying integer.
        /// </summary>
        [DispId(33)]
        pbTrendORIENTATION Orientation {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(33)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(33)]
            set;
        }
        
        /// <summary>
        /// Read and written as a VARIANT_BOOL.
        /// </summary>
        [DispId(34)]
        bool ShowTrace {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(34)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(34)]
            set;
        }
        
        /// <summary>
        /// Like AddTrace, but with the name's pbTagInfoType passed as its underlying integer.
        /// </summary>
        [DispId(35)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool AddTraceWithTagInfoType(
                    [In()] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, 
                    [In()] pbTagInfoType lType);
        
        /// <summary>
        /// Like SetTagName, with an added pbTagInfoType for the new name.
        /// </summary>
        [DispId(36)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTagNameWithTagInfoType(
                    [In()] int lTagNumber, 
                    [In()] [MarshalAs(UnmanagedType.BStr)] string NewTagName, 
                    [In()] pbTagInfoType lType);
        
        /// <summary>
        /// The time arrives as a plain double through a pointer, so it needs no MarshalAs, unlike
        /// the time VARIANT of GetTraceValue. Only the status still comes back as a VARIANT.
        /// </summary>
        [DispId(37)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetUTCTraceValue(
                    [In()] int nValueIndex, 
                    out double dTimeOfValue, 
                    [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// A double read and written alongside the BSTR CursorTime.
        /// </summary>
        [DispId(38)]
        double CursorUTCTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(38)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [DispId(38)]
            set;
        }
        
        /// <summary>
        /// Read and written as a BSTR.
        /// </summary>
        [DispId(39)]
        string CanonicalNumberFormat {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(39)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            [DispId(39)]
            set;
        }
        
        /// <summary>
        /// A read-only enum, returned as its underlying integer and cast back by the marshaler.
        /// </summary>
        [DispId(40)]
        pbTagInfoType TagInfoType {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(40)]
            get;
        }
        
        /// <summary>
        /// Takes the same int tag number as GetTagName, but under its own dispatch ID.
        /// </summary>
        [DispId(41)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetResolvedTagName([In()] int lTagNumber);
        
        /// <summary>
        /// A read-only enum, alongside TagInfoType.
        /// </summary>
        [DispId(42)]
        pbTagInfoType ResolvedTagInfoType {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(42)]
            get;
        }
        
        /// <summary>
        /// A read-only double, alongside the BSTR StartTime.
        /// </summary>
        [DispId(0x00010029)]
        double UTCStartTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x00010029)]
            get;
        }
        
        /// <summary>
        /// A read-only double, alongside the BSTR EndTime.
        /// </summary>
        [DispId(0x0001002A)]
        double UTCEndTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(0x0001002A)]
            get;
        }
        
        /// <summary>
        /// Both limits go in together as doubles. UTCStartTime and UTCEndTime read them back.
        /// </summary>
        [DispId(0x0001002B)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetUTCTimeRange(
                    [In()] double dStartTime, 
                    [In()] double dEndTime);
        
        /// <summary>
        /// Read-only VARIANT_BOOL; this interface has no setter for it.
        /// </summary>
        [DispId(43)]
        bool Zoomed {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispId(43)]
            get;
        }
    }
}
