/*
 * Gives managed code a typed view of one COM dual interface: none of its members has a managed
 * body, and each call is forwarded by the runtime's COM wrapper to the object. Early-bound calls
 * use the vtable slot given by the declaration order, while late-bound callers go through
 * IDispatch using the DispId on each member. Values cross the boundary under the MarshalAs rules
 * written beside them. Strings travel as BSTR, object arguments as VARIANT, IDispatch or IUnknown,
 * and interface-typed members as COM interface pointers. Because the layout is fixed by the COM
 * object, members can't be reordered, inserted or retyped here without breaking calls.
 */
namespace PBSymLib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with the Guid below makes this interface stand for an existing COM interface with
    /// that IID, so casting a COM object to it performs a QueryInterface for that IID and throws
    /// InvalidCastException if the object refuses. With no InterfaceType attribute the runtime
    /// treats the interface as dual by default, which agrees with the FDual flag; TypeLibType
    /// itself only records type-library flags. ComImport interfaces take their vtable layout only
    /// from the members declared in the interface itself, not from the base interface, so every
    /// slot must appear below in the object's order.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.GuidAttribute("03690A9D-4199-4DFF-BD5A-EB04F8100733")]
    public interface IDualTrend_v3_015 : IDualTrend_v2_3 {
        
        /// <summary>
        /// The property and both accessors carry the same DispId because IDispatch tells a get from
        /// a put by the invoke flag, not by a separate id. The value is a plain 32-bit int, and
        /// nothing in this declaration limits its range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65537)]
        int BackgroundColor {
            [System.Runtime.InteropServices.DispIdAttribute(65537)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65537)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// FillColor follows the same read-write int pattern and DispId rule as BackgroundColor.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65538)]
        int FillColor {
            [System.Runtime.InteropServices.DispIdAttribute(65538)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65538)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// LineColor is also a read-write int, with its own DispId 65539 shared by both accessors.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65539)]
        int LineColor {
            [System.Runtime.InteropServices.DispIdAttribute(65539)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65539)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// LineStyle is get-only, so this interface can read the line-style object but not replace
        /// it. Each returned interface pointer is wrapped in a runtime callable wrapper that holds
        /// a COM reference until the wrapper is collected or released with
        /// Marshal.ReleaseComObject.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65540)]
        IDualLineStyle LineStyle {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65540)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Application comes back typed as IDualApplication. Container and Parent below come back
        /// as IDispatch objects instead, which callers must use late-bound or cast, and each cast
        /// performs a QueryInterface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65541)]
        IDualApplication Application {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65541)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65542)]
        object Container {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.InteropServices.DispIdAttribute(65542)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// EndTime is a read-only BSTR. The only members here that accept an end time are
        /// SetTimeRange and SetStartAndEndTime, each of which takes the start and the end together
        /// in one call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65543)]
        string EndTime {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(65543)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65544)]
        IDualFont Font {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65544)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Name can be changed two ways: through this setter or through SetName with DispId 65554.
        /// The setter reports failure only by exception, while SetName also returns a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65545)]
        string Name {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(65545)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65545)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65546)]
        object Parent {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            [System.Runtime.InteropServices.DispIdAttribute(65546)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// PtCount is a read-only int with no matching index parameter anywhere in this interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65547)]
        int PtCount {
            [System.Runtime.InteropServices.DispIdAttribute(65547)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65548)]
        string StartTime {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(65548)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Type is a read-only int with no enum attached. TypeModifier further down is a separate
        /// read-write BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65549)]
        int Type {
            [System.Runtime.InteropServices.DispIdAttribute(65549)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsMultiState is read-only. The members that deal with the multi-state object are
        /// GetMultiState, SetMultiState and CreateMultiState.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65550)]
        bool IsMultiState {
            [System.Runtime.InteropServices.DispIdAttribute(65550)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Because PreserveSig isn't set, the declared bool is the COM retval, and a failing
        /// HRESULT is raised as an exception instead of being returned. The bool marshals as
        /// VARIANT_BOOL by default, so the COM value -1 arrives as true.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65551)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool GetCapability([System.Runtime.InteropServices.In()] int lCapabilityID);
        
        /// <summary>
        /// Tag numbers are ints here and in SetTagName (DispId 30), so the same number selects the
        /// same slot for reading and writing.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65552)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetTagName([System.Runtime.InteropServices.In()] int lTagNumber);
        
        /// <summary>
        /// This hidden variant passes the date and status VARIANTs in only, so nothing the COM side
        /// writes to them reaches the caller; GetValue (DispId 65560) returns both through out
        /// parameters. The result VARIANT is converted to a managed object by its type: VT_R8
        /// becomes double, VT_BSTR becomes string, and VT_EMPTY becomes null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65553)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetValue([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrDate, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Returns the COM retval as a bool. A null string marshals as a null BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65554)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetName([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszName);
        
        /// <summary>
        /// SetTimeRange (65555) and SetStartAndEndTime (12) have the same signature under different
        /// DispIds, each taking the start first and the end second. No date parsing happens on the
        /// managed side, and the strings travel verbatim as BSTRs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65555)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTimeRange([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// _xTop and the three properties after it are 16-bit, and only their accessors carry
        /// FHidden. A caller that narrows a larger number unchecked wraps it: (short)40000 is 40000
        /// − 65536 = −25536. In a checked context the same cast throws OverflowException before any
        /// COM call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
        short _xTop {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397625)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// _xLeft uses the same short range and hidden-accessor pattern as _xTop.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
        short _xLeft {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397624)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// _xHeight has its own DispId; the negative ids are not consecutive across these four
        /// properties, so each one has to be copied exactly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
        short _xHeight {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397623)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// _xWidth completes the four hidden short position and size properties; each is get and
        /// set independently, so there is no single call that moves and resizes together.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
        short _xWidth {
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147397616)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Selected is a read-write bool with a negative DispId, like Visible and Enabled further
        /// down.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
        bool Selected {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397628)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Trace indexes are short throughout: CurrentTrace, TraceCount, RemoveTrace and
        /// GetTraceIndex all use it. Value indexes, as in TraceValuesCount, GetTraceValue and
        /// GetTracePIValue, are int. Keep the two kinds apart when passing numbers between them.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        short CurrentTrace {
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// ScaleMax and ScaleMin are read-only VARIANTs whose managed type depends on the variant
        /// type the COM side returns, so test the runtime type before casting. The only member here
        /// that sets scale limits is SetTraceScale.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        object ScaleMax {
            [System.Runtime.InteropServices.DispIdAttribute(2)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        object ScaleMin {
            [System.Runtime.InteropServices.DispIdAttribute(3)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// TraceCount is a read-only short, the same type as the trace indexes it counts.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        short TraceCount {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// TraceValuesCount is an int, the same type that GetTraceValue and GetTracePIValue take as
        /// their index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        int TraceValuesCount {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// TrendTitle is a read-write BSTR, with the DispId repeated on both accessors.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        string TrendTitle {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Adds by point name and returns only a bool, so the new trace's index isn't returned.
        /// TraceCount and GetTraceIndex are the members that report trace numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool AddTrace([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszPointName);
        
        /// <summary>
        /// The hidden counterpart of GetTraceValue (DispId 21). Its time and status VARIANTs are
        /// in-only, so it can't hand either back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object _xGetTraceValue([System.Runtime.InteropServices.In()] int nValueIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrTimeOfValue, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrStatus);
        
        /// <summary>
        /// Takes the requested state as a bool and returns a bool result. IsMaximized (DispId 23)
        /// is the read-only property for that state.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Maximize([System.Runtime.InteropServices.In()] bool bDoMaximize);
        
        /// <summary>
        /// The trace is chosen by a short number, the same type as CurrentTrace and TraceCount.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool RemoveTrace([System.Runtime.InteropServices.In()] short nTraceNumber);
        
        /// <summary>
        /// Lower limit first, upper second; swapping the arguments passes them swapped. Each
        /// managed object becomes a VARIANT by its runtime type, so a double arrives as VT_R8, an
        /// int as VT_I4 and a string as VT_BSTR. The COM side therefore sees different variant
        /// types depending on what the caller passes.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTraceScale([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrLowerLimit, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vrUpperLimit);
        
        /// <summary>
        /// Same argument order and BSTR marshaling as SetTimeRange, under DispId 12.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetStartAndEndTime([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszStartTime, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string lpszEndTime);
        
        /// <summary>
        /// Cursors are indexed by short, like traces: CurrentCursor, CursorCount and RemoveCursor
        /// share that type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        short CurrentCursor {
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(13)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// CursorTime is a read-write BSTR, so a time is passed and returned as text, not as a
        /// DateTime.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        string CursorTime {
            [System.Runtime.InteropServices.DispIdAttribute(14)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(14)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// CursorCount is read-only. AddCursor and RemoveCursor are the members here that take part
        /// in adding and removing cursors.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        short CursorCount {
            [System.Runtime.InteropServices.DispIdAttribute(15)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Returns void, so the only sign of failure is an exception raised from a failing HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AddCursor();
        
        /// <summary>
        /// Removes the cursor chosen by a short number and, like AddCursor, reports failure only by
        /// exception.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveCursor([System.Runtime.InteropServices.In()] short nCursorNumber);
        
        /// <summary>
        /// MultipleScales is a read-write bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        bool MultipleScales {
            [System.Runtime.InteropServices.DispIdAttribute(18)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(18)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// DispIds jump from 18 back to 65556 here and return to 19 after GetValue. This shows that
        /// declaration order, which fixes the vtable slot, and DispId numbering are independent,
        /// and both must stay as they are.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65556)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IDualMultiState GetMultiState();
        
        /// <summary>
        /// Takes and returns plain IDispatch objects rather than IDualMultiState. A typed result
        /// needs a cast, which performs a QueryInterface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65557)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object SetMultiState([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] object idisp);
        
        /// <summary>
        /// Takes no arguments and returns the COM retval as a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65558)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool MakeStatic();
        
        /// <summary>
        /// DefineMSProperties has the same shape as MakeStatic: no arguments and a bool retval.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65559)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        
        /// <summary>
        /// The date and status come back through out VARIANTs converted by type; for example, a
        /// VT_DATE arrives as DateTime. The method's own result is a third VARIANT converted the
        /// same way.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65560)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetValue([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrDate, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// GetFormat and SetFormat exchange a TrendFormat interface pointer in both directions.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        TrendFormat GetFormat();
        
        /// <summary>
        /// The new format is passed as an interface pointer, so the COM side receives a reference
        /// to the caller's object, not a separate marshaled value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetFormat([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] TrendFormat newFormat);
        
        /// <summary>
        /// nValueIndex is an int, matching TraceValuesCount. The time and status of the value come
        /// back through out VARIANTs, unlike the hidden _xGetTraceValue.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetTraceValue([System.Runtime.InteropServices.In()] int nValueIndex, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrTimeOfValue, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object vrStatus);
        
        /// <summary>
        /// Rotation is a read-write short, with one DispId on both accessors.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65561)]
        short Rotation {
            [System.Runtime.InteropServices.DispIdAttribute(65561)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65561)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Visible uses a negative DispId like Enabled and Selected, and is read-write.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
        bool Visible {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397626)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Enabled is a read-write bool, with the same DispId on the property and both accessors.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
        bool Enabled {
            [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(-2147397627)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// EnableScript is a read-write bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65562)]
        bool EnableScript {
            [System.Runtime.InteropServices.DispIdAttribute(65562)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65562)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// Takes a tag name as a BSTR and returns a typed IDualMultiState pointer, unlike
        /// SetMultiState, which works with IDispatch.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65563)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IDualMultiState CreateMultiState([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string TagName);
        
        /// <summary>
        /// The pbFlipType enum marshals as its underlying integer, so any value of that type, named
        /// or not, is passed through unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65564)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Flip([System.Runtime.InteropServices.In()] pbFlipType FlipType);
        
        /// <summary>
        /// ScaleLogarithmic is a read-write bool with DispId 22.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        bool ScaleLogarithmic {
            [System.Runtime.InteropServices.DispIdAttribute(22)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(22)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// IsMaximized is read-only; Maximize is the member that takes the requested state.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        bool IsMaximized {
            [System.Runtime.InteropServices.DispIdAttribute(23)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// DataPoint returns an IDualDataPoint pointer. GetTraceIndex below is the member here that
        /// takes such a pointer and returns a short trace index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        IDualDataPoint DataPoint {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(24)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Passes the data point as an interface pointer and gets back a short, the trace index
        /// type used throughout.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        short GetTraceIndex([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);
        
        /// <summary>
        /// TypeModifier is a read-write BSTR, separate from the read-only int Type.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65565)]
        string TypeModifier {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(65565)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(65565)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// NamedValues is get-only and returns an interface pointer; this interface has no way to
        /// replace that object.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65566)]
        IDualNamedValues NamedValues {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65566)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Layers is get-only and returns an IDualLayers interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65567)]
        IDualLayers Layers {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65567)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ConnectionPoints is get-only and returns an IDualConnectionPoints interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65568)]
        IDualConnectionPoints ConnectionPoints {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65568)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsAttachedToConnector is a read-only bool. AttachedToConnector further down returns an
        /// IDualSymbol.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65569)]
        bool IsAttachedToConnector {
            [System.Runtime.InteropServices.DispIdAttribute(65569)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsConnected is a read-only bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65570)]
        bool IsConnected {
            [System.Runtime.InteropServices.DispIdAttribute(65570)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Connectors are reached through a method, not a property. It takes no arguments and
        /// returns an IDualConnectors interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65571)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IDualConnectors GetConnectors();
        
        /// <summary>
        /// SymbolAttachments is get-only and returns an IDualSymbolAttachments interface pointer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65572)]
        IDualSymbolAttachments SymbolAttachments {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65572)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// IsAttachedToSymbol is a read-only bool. AttachedToSymbol below returns an IDualSymbol.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65573)]
        bool IsAttachedToSymbol {
            [System.Runtime.InteropServices.DispIdAttribute(65573)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Both AttachedToSymbol and AttachedToConnector return an IDualSymbol, so the type alone
        /// doesn't tell which kind of attachment produced the value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65574)]
        IDualSymbol AttachedToSymbol {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65574)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(65575)]
        IDualSymbol AttachedToConnector {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.InteropServices.DispIdAttribute(65575)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// The result is marshaled as a bare IUnknown, so callers must cast it to the interface
        /// they need; each cast runs a QueryInterface and throws InvalidCastException if refused.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(65576)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetPIValue();
        
        /// <summary>
        /// ScaleFormat is a read-write BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        string ScaleFormat {
            [System.Runtime.InteropServices.DispIdAttribute(26)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(26)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// PlotTimeStyle is read-write, typed by the pbPlotTimeStyle enum, which marshals as its
        /// underlying integer.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        pbPlotTimeStyle PlotTimeStyle {
            [System.Runtime.InteropServices.DispIdAttribute(27)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(27)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            set;
        }
        
        /// <summary>
        /// ConfigStartTime (DispId 28) is a separate read-only BSTR from StartTime (65548); the two
        /// are distinct members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        string ConfigStartTime {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(28)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// ConfigEndTime (DispId 29) is likewise separate from EndTime (65543).
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        string ConfigEndTime {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(29)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Uses the same int tag number as GetTagName and returns a bool retval. A failing HRESULT
        /// throws instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool SetTagName([System.Runtime.InteropServices.In()] int lTagNumber, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string NewTagName);
        
        /// <summary>
        /// Takes an int value index, like GetTraceValue, and returns a bare IUnknown that must be
        /// cast to a concrete interface, as with GetPIValue.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        object GetTracePIValue([System.Runtime.InteropServices.In()] int lValueIndex);
    }
}
