/*
 * Declares a managed view of a dual COM interface, so .NET code holding a runtime callable wrapper
 * can call the native trend object directly. No member has a managed body, and every call is
 * marshaled to the COM object. The members cover colors, position and size, traces, cursors,
 * scale, time range, format and the attachment and connection links the object reports. Values
 * cross the boundary as BSTR strings, VARIANTs boxed in object, interface pointers and
 * VARIANT_BOOL flags. The attributes on each member describe the native signature and must stay in
 * step with it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib {
/// <summary>
/// ComImport with this Guid makes the runtime find the interface by IID on the native object
/// instead of building a managed type. TypeLibType 4176 is the sum of FDispatchable, FDual and
/// FHidden (0x1000 + 0x40 + 0x10). Early-bound calls go through the vtable, so the order in which
/// members are declared sets their slot numbers. Inserting, removing or reordering members shifts
/// every later call onto the wrong native function.
/// </summary>
[Guid("9178AC42-F7E9-4AD3-9FC8-71AC0BC5D987"), ComImport, TypeLibType(4176)]
public interface IDualTrend_v3_2 : IDualTrend_v3_015
{
    /// <summary>
    /// Each property accessor takes its own vtable slot, getter before setter, and both carry the
    /// same DispId so late-bound IDispatch callers reach the same property. The int color passes
    /// through unchanged, with no conversion on this side.
    /// </summary>
    [DispId(65537)]
    int BackgroundColor
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65537)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65537)] [param: In]
        set;
    }

    [DispId(65538)]
    int FillColor
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65538)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65538)] [param: In]
        set;
    }

    [DispId(65539)]
    int LineColor
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65539)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65539)] [param: In]
        set;
    }

    /// <summary>
    /// Read-only: only a getter is declared, returning an interface pointer wrapped as
    /// IDualLineStyle, so assigning this property from C# does not compile.
    /// </summary>
    [DispId(65540)]
    IDualLineStyle LineStyle
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65540)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    [DispId(65541)]
    IDualApplication Application
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65541)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    /// <summary>
    /// Marshaled as IDispatch and typed object, so callers get a late-bound wrapper and must cast
    /// it or use dynamic to reach its members. Parent below works the same way.
    /// </summary>
    [DispId(65542)]
    object Container
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65542)] [return: MarshalAs(UnmanagedType.IDispatch)] get;
    }

    /// <summary>
    /// BStr marshaling turns the native BSTR into a managed string. No setter is declared, so this
    /// value can only be read here.
    /// </summary>
    [DispId(65543)]
    string EndTime
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65543)] [return: MarshalAs(UnmanagedType.BStr)] get;
    }

    [DispId(65544)]
    IDualFont Font
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65544)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    [DispId(65545)]
    string Name
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65545)] [return: MarshalAs(UnmanagedType.BStr)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65545)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
    }

    [DispId(65546)]
    object Parent
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65546)] [return: MarshalAs(UnmanagedType.IDispatch)] get;
    }

    [DispId(65547)]
    int PtCount
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65547)] get;
    }

    [DispId(65548)]
    string StartTime
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65548)] [return: MarshalAs(UnmanagedType.BStr)] get;
    }

    [DispId(65549)]
    int Type
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65549)] get;
    }

    [DispId(65550)]
    bool IsMultiState
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65550)] get;
    }

    /// <summary>
    /// The bool result uses the COM interface default, a two-byte VARIANT_BOOL. The meaning of each
    /// capability ID is defined by the native object, not here.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(65551)]
    bool GetCapability([In] int lCapabilityID);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(65552)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetTagName([In] int lTagNumber);

    /// <summary>
    /// Hidden by TypeLibFunc 0x40 (FHidden). Both VARIANT arguments are [In] by value, so the
    /// caller gets no date or status back through them. GetValue at DispId 65560 declares the same
    /// pair as out parameters and is the member that returns them.
    /// </summary>
    [TypeLibFunc(0x40), DispId(65553), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object _xGetValue([In, MarshalAs(UnmanagedType.Struct)] object vrDate, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

    /// <summary>
    /// The success flag is a return value, not a failure HRESULT, so a false result raises no
    /// exception and the caller has to check it.
    /// </summary>
    [DispId(65554), MethodImpl(MethodImplOptions.InternalCall)]
    bool SetName([In, MarshalAs(UnmanagedType.BStr)] string lpszName);

    [DispId(65555), MethodImpl(MethodImplOptions.InternalCall)]
    bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

    /// <summary>
    /// The hidden _x position properties use short, so only values from -32768 to 32767 fit. Top,
    /// Left, Height and Width further down take int under different negative DispIds.
    /// </summary>
    [DispId(-2147397625)]
    short _xTop
    {
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397625)] get;
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397625)] [param: In] set;
    }

    [DispId(-2147397624)]
    short _xLeft
    {
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624)] get;
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397624)] [param: In] set;
    }

    [DispId(-2147397623)]
    short _xHeight
    {
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623)] get;
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397623)] [param: In] set;
    }

    [DispId(-2147397616)]
    short _xWidth
    {
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616)] get;
        [TypeLibFunc(0x40), MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397616)] [param: In] set;
    }

    [DispId(-2147397628)]
    bool Selected
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397628)] [param: In] set;
    }

    /// <summary>
    /// CurrentTrace is short, like TraceCount and RemoveTrace's argument, so trace numbers here are
    /// limited to the short range.
    /// </summary>
    [DispId(1)]
    short CurrentTrace
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [param: In] set;
    }

    /// <summary>
    /// A read-only VARIANT returned as object. Its runtime type depends on what the native side
    /// stores, so test the type before converting.
    /// </summary>
    [DispId(2)]
    object ScaleMax
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [return: MarshalAs(UnmanagedType.Struct)] get;
    }

    [DispId(3)]
    object ScaleMin
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] [return: MarshalAs(UnmanagedType.Struct)] get;
    }

    [DispId(4)]
    short TraceCount
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get;
    }

    [DispId(5)]
    int TraceValuesCount
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get;
    }

    [DispId(6)]
    string TrendTitle
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [return: MarshalAs(UnmanagedType.BStr)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
    }

    /// <summary>
    /// Takes the point name as a BSTR and reports success as a bool. A false return does not throw,
    /// so check it.
    /// </summary>
    [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
    bool AddTrace([In, MarshalAs(UnmanagedType.BStr)] string lpszPointName);

    /// <summary>
    /// Hidden counterpart of GetTraceValue: the time and status VARIANTs are [In] only, so only the
    /// returned value is usable. GetTraceValue at DispId 21 takes the same index and returns time
    /// and status through out parameters.
    /// </summary>
    [TypeLibFunc(0x40), DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object _xGetTraceValue([In] int nValueIndex, [In, MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

    /// <summary>
    /// The bool argument and the bool result both marshal as VARIANT_BOOL. The result is the native
    /// method's own flag and must be checked by the caller.
    /// </summary>
    [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
    bool Maximize([In] bool bDoMaximize);

    [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
    bool RemoveTrace([In] short nTraceNumber);

    /// <summary>
    /// Both limits are VARIANTs boxed in object, so a double, int or string can be passed. Which
    /// VARIANT types are accepted is up to the native object.
    /// </summary>
    [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
    bool SetTraceScale([In, MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In, MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);

    [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
    bool SetStartAndEndTime([In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

    [DispId(13)]
    short CurrentCursor
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)] [param: In] set;
    }

    [DispId(14)]
    string CursorTime
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
    }

    [DispId(15)]
    short CursorCount
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] get;
    }

    /// <summary>
    /// AddCursor and RemoveCursor return void, so unlike the trace methods they give no success
    /// flag. A failure shows up only as an exception thrown for a failing HRESULT.
    /// </summary>
    [DispId(16), MethodImpl(MethodImplOptions.InternalCall)]
    void AddCursor();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
    void RemoveCursor([In] short nCursorNumber);

    [DispId(18)]
    bool MultipleScales
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)] [param: In] set;
    }

    [DispId(65556), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IDualMultiState GetMultiState();

    /// <summary>
    /// Takes and returns IDispatch pointers typed as object, so the result is late-bound and has to
    /// be cast or used through dynamic.
    /// </summary>
    [DispId(65557), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object SetMultiState([In, MarshalAs(UnmanagedType.IDispatch)] object idisp);

    [DispId(65558), MethodImpl(MethodImplOptions.InternalCall)]
    bool MakeStatic();

    [DispId(65559), MethodImpl(MethodImplOptions.InternalCall)]
    bool DefineMSProperties();

    /// <summary>
    /// The out VARIANTs are filled by the native side and arrive as boxed managed values once the
    /// call returns; for example, a VT_DATE arrives as a DateTime. Callers must declare both out
    /// variables even if they only want the result.
    /// </summary>
    [DispId(65560), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

    /// <summary>
    /// GetFormat and SetFormat exchange the same TrendFormat type, marshaled as an interface
    /// pointer in both directions.
    /// </summary>
    [DispId(19), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TrendFormat GetFormat();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
    void SetFormat([In, MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);

    /// <summary>
    /// Same pattern as GetValue, for one trace value picked by nValueIndex, with time and status
    /// returned through the out VARIANTs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(21)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetTraceValue([In] int nValueIndex, [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

    [DispId(65561)]
    short Rotation
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65561)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65561)] [param: In] set;
    }

    /// <summary>
    /// Visible and Enabled use negative DispIds, like the position properties, apart from the
    /// positive ranges the trend-specific members use.
    /// </summary>
    [DispId(-2147397626)]
    bool Visible
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397626)] [param: In] set;
    }

    [DispId(-2147397627)]
    bool Enabled
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397627)] [param: In] set;
    }

    [DispId(65562)]
    bool EnableScript
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65562)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65562)] [param: In] set;
    }

    [DispId(65563), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IDualMultiState CreateMultiState([In, MarshalAs(UnmanagedType.BStr)] string TagName);

    /// <summary>
    /// The enum argument is marshaled as its underlying integer, so pass only values that
    /// pbFlipType defines. The bool result is the native success flag.
    /// </summary>
    [DispId(65564), MethodImpl(MethodImplOptions.InternalCall)]
    bool Flip([In] pbFlipType FlipType);

    [DispId(22)]
    bool ScaleLogarithmic
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(22)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(22)] [param: In] set;
    }

    [DispId(23)]
    bool IsMaximized
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(23)] get;
    }

    [DispId(24)]
    IDualDataPoint DataPoint
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(24)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    /// <summary>
    /// Takes an IDualDataPoint interface pointer, the same type DataPoint returns, and gives back a
    /// short.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(25)]
    short GetTraceIndex([In, MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);

    [DispId(65565)]
    string TypeModifier
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65565)] [return: MarshalAs(UnmanagedType.BStr)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65565)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
    }

    [DispId(65566)]
    IDualNamedValues NamedValues
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65566)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    [DispId(65567)]
    IDualLayers Layers
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65567)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    [DispId(65568)]
    IDualConnectionPoints ConnectionPoints
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65568)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    /// <summary>
    /// IsAttachedToConnector, IsConnected, IsAttachedToSymbol and the AttachedTo properties are all
    /// read-only. AttachedToSymbol and AttachedToConnector are both typed IDualSymbol.
    /// </summary>
    [DispId(65569)]
    bool IsAttachedToConnector
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65569)] get;
    }

    [DispId(65570)]
    bool IsConnected
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65570)] get;
    }

    [DispId(65571), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IDualConnectors GetConnectors();

    [DispId(65572)]
    IDualSymbolAttachments SymbolAttachments
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65572)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    [DispId(65573)]
    bool IsAttachedToSymbol
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65573)] get;
    }

    [DispId(65574)]
    IDualSymbol AttachedToSymbol
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65574)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    [DispId(65575)]
    IDualSymbol AttachedToConnector
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(65575)] [return: MarshalAs(UnmanagedType.Interface)] get;
    }

    /// <summary>
    /// Returned as a raw IUnknown wrapped in object, with no typed interface. Callers must cast it
    /// to the interface they expect; the cast runs QueryInterface and throws InvalidCastException
    /// if the interface is not supported.
    /// </summary>
    [DispId(65576), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    object GetPIValue();

    [DispId(26)]
    string ScaleFormat
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(26)] [return: MarshalAs(UnmanagedType.BStr)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(26)] [param: In, MarshalAs(UnmanagedType.BStr)] set;
    }

    [DispId(27)]
    pbPlotTimeStyle PlotTimeStyle
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(27)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(27)] [param: In] set;
    }

    [DispId(28)]
    string ConfigStartTime
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(28)] [return: MarshalAs(UnmanagedType.BStr)] get;
    }

    [DispId(29)]
    string ConfigEndTime
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(29)] [return: MarshalAs(UnmanagedType.BStr)] get;
    }

    [DispId(30), MethodImpl(MethodImplOptions.InternalCall)]
    bool SetTagName([In] int lTagNumber, [In, MarshalAs(UnmanagedType.BStr)] string NewTagName);

    /// <summary>
    /// Same IUnknown return as GetPIValue, with the value chosen by an int index.
    /// </summary>
    [DispId(31), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IUnknown)]
    object GetTracePIValue([In] int lValueIndex);

    /// <summary>
    /// Int versions of the position properties. Their slots and DispIds are separate from the
    /// hidden short _xTop family, so each family is read and written through its own calls.
    /// </summary>
    [DispId(-2147397632)]
    int Top
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397632)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397632)] [param: In] set;
    }

    [DispId(-2147397631)]
    int Left
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397631)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397631)] [param: In] set;
    }

    [DispId(-2147397630)]
    int Height
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397630)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397630)] [param: In] set;
    }

    [DispId(-2147397629)]
    int Width
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397629)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-2147397629)] [param: In] set;
    }

    [DispId(32)]
    bool LinearRegression
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(32)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(32)] [param: In] set;
    }

    /// <summary>
    /// The getter and setter marshal pbTrendORIENTATION as its integer value. These last members
    /// must keep their place at the end so their vtable slots stay after all earlier ones.
    /// </summary>
    [DispId(33)]
    pbTrendORIENTATION Orientation
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(33)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(33)] [param: In] set;
    }

    [DispId(34)]
    bool ShowTrace
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(34)] get;
        [MethodImpl(MethodImplOptions.InternalCall), DispId(34)] [param: In] set;
    }
}
}
