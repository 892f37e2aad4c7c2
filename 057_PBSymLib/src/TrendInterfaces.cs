/*
 * Declares the COM interop interfaces through which managed code drives trend objects: the current
 * trend interface, an older revision of it, a format interface of display switches, and an
 * enumerable collection of trend elements. Each is a ComImport interface, so every call is
 * forwarded to the underlying COM object. Because no member sets PreserveSig, a failing HRESULT is
 * raised as an exception and the declared return type is the method's retval. Strings cross as
 * BSTRs and object parameters as VARIANTs. GetFormat and SetFormat exchange a TrendFormat, and the
 * format interface's Elements property yields a TrendElements collection.
 */
using System;
using PBSymLib;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    using ADODB;

    /// <summary>
    /// Collection of trend elements that can be reached by selector or by enumeration.
    /// DefaultMember together with DispId(0) makes Item the default member, so late-bound callers
    /// can index the collection directly.
    /// </summary>
    [DefaultMember("Item")]
    [Guid("B0102B4A-2264-11D3-9F2A-0008C7BC74A0")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDualTrendElements : IEnumerable
    {
        /// <summary>
        /// Looks up one element by a pbTrendELEMENT selector and returns the COM interface pointer
        /// the object hands back, wrapped as a TrendElement.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        TrendElement Item([In] pbTrendELEMENT vSelector);
        /// <summary>
        /// DispId -4 is the standard enumerator slot. The custom marshaler wraps the IEnumVARIANT
        /// the object returns as an IEnumerator so foreach works. The new modifier hides the
        /// inherited IEnumerable declaration with this marshaled one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Format interface: a read-only element collection plus boolean display switches, each a
    /// get/set property under its own DispId for late-bound access.
    /// </summary>
    [Guid("B0102B4B-2264-11D3-9F2A-0008C7BC74A0")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDualTrendFormat_v30
    {
        /// <summary>
        /// Only a getter is declared, so callers cannot replace the collection instance; it always
        /// comes from the COM object.
        /// </summary>
        [DispId(1)]
        TrendElements Elements { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)][DispId(1)] get; }
        /// <summary>
        /// Boolean properties cross as COM VARIANT_BOOL by default, so true is -1 on the native
        /// side and not 1.
        /// </summary>
        [DispId(2)]
        bool ShowTagName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] [param: In] set; }
        [DispId(3)]
        bool ShowDescription { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] [param: In] set; }
        [DispId(4)]
        bool ShowValue { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(4)] [param: In] set; }
        [DispId(5)]
        bool ShowEngUnits { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(5)] [param: In] set; }
        [DispId(6)]
        bool ShowTitle { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(6)] [param: In] set; }
        [DispId(7)]
        bool ShowGrids { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(7)] [param: In] set; }
        [DispId(8)]
        bool ShowTraceMarkers { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(8)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(8)] [param: In] set; }
        [DispId(9)]
        bool DisplayScaleInside { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(9)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(9)] [param: In] set; }
    }

    /// <summary>
    /// Current trend interface. It extends IDualTrend_v3_6, but its first thirteen members repeat
    /// those of IDualTrend_v2_0 in the same order and with the same DispIds. A ComImport
    /// interface's vtable holds only its own declared methods in declaration order, so inserting or
    /// reordering any member would shift the later slots and misroute early-bound calls.
    /// </summary>
    [Guid("ABD115DD-B4F6-4EA6-9F2A-BC155CE5392F")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDualTrend : IDualTrend_v3_6
    {
        /// <summary>
        /// Asks whether the object supports the capability with the given numeric ID. The bool is
        /// the retval and is separate from the call's HRESULT.
        /// </summary>
        [DispId(0x0001000F)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        /// <summary>
        /// Tag numbers are ints, while RemoveTrace takes a short trace number. The name comes back
        /// as a BSTR and is converted to a managed string.
        /// </summary>
        [DispId(0x00010010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTagName([In] int lTagNumber);
        /// <summary>
        /// Hidden variant that takes date and status by value as VARIANTs, so nothing is written
        /// back to them. GetValue further down returns both through out parameters.
        /// </summary>
        [DispId(0x00010011)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(0x00010012)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x00010013)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);
        /// <summary>
        /// Hidden counterpart of GetTraceValue with the same by-value pattern: the time and status
        /// VARIANTs are inputs only.
        /// </summary>
        [DispId(8)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object _xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Maximize([In] bool bDoMaximize);
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool RemoveTrace([In] short nTraceNumber);
        /// <summary>
        /// Both limits are VARIANTs, so a caller may pass any value COM can wrap in one.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddCursor();
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveCursor([In] short nCursorNumber);
        /// <summary>
        /// Returns an existing multi-state object as a typed interface. CreateMultiState builds one
        /// from a tag name instead.
        /// </summary>
        [DispId(0x00010014)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState GetMultiState();
        /// <summary>
        /// Passes and returns the object as a raw IDispatch, so the caller has to cast the result
        /// itself.
        /// </summary>
        [DispId(0x00010015)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
        [DispId(0x00010016)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool MakeStatic();
        [DispId(0x00010017)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool DefineMSProperties();
        /// <summary>
        /// Reads the value together with its date and status, which arrive as VARIANTs through out
        /// parameters, unlike the hidden _xGetValue.
        /// </summary>
        [DispId(0x00010018)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        /// <summary>
        /// GetFormat and SetFormat exchange a TrendFormat as a COM interface pointer, so a format
        /// read here can be handed back through SetFormat.
        /// </summary>
        [DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        TrendFormat GetFormat();
        [DispId(20)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFormat([In] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);
        /// <summary>
        /// Indexed read of a trace value, with its time and status returned through out VARIANTs.
        /// GetUTCTraceValue is the form that gives the time as a double.
        /// </summary>
        [DispId(21)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetTraceValue([In] int nValueIndex, [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(0x0001001B)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);
        [DispId(0x0001001C)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Flip([In] pbFlipType FlipType);
        [DispId(25)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        short GetTraceIndex([In] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);
        [DispId(0x00010023)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        IDualConnectors GetConnectors();
        /// <summary>
        /// The result is a bare IUnknown, so it has to be cast to a known interface before use.
        /// </summary>
        [DispId(0x00010028)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetPIValue();
        [DispId(30)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagName([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName);
        [DispId(31)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetTracePIValue([In] int lValueIndex);
        /// <summary>
        /// Same job as AddTrace, with a pbTagInfoType argument passed along with the tag name.
        /// </summary>
        [DispId(35)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool AddTraceWithTagInfoType([In] [MarshalAs(UnmanagedType.BStr)] string lpszTagName, [In] pbTagInfoType lType);
        [DispId(36)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTagNameWithTagInfoType([In] int lTagNumber, [In] [MarshalAs(UnmanagedType.BStr)] string NewTagName, [In] pbTagInfoType lType);
        /// <summary>
        /// Returns the time as a double through an out parameter instead of a VARIANT, matching the
        /// doubles that SetUTCTimeRange takes.
        /// </summary>
        [DispId(37)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object GetUTCTraceValue([In] int nValueIndex, out double dTimeOfValue, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
        [DispId(41)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetResolvedTagName([In] int lTagNumber);
        /// <summary>
        /// Sets the time range as two doubles, rather than the two strings that SetTimeRange and
        /// SetStartAndEndTime take.
        /// </summary>
        [DispId(0x0001002B)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetUTCTimeRange([In] double dStartTime, [In] double dEndTime);
        /// <summary>
        /// Fills x and y through out parameters. With no retval, only a failing HRESULT, raised as
        /// an exception, signals an error.
        /// </summary>
        [DispId(46)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PixelsInPlotDataRegion(out int x, out int y);
    }

    /// <summary>
    /// Older revision built on IDualSymbol_v2_0. IDualTrend repeats all thirteen of its members in
    /// the same order and with the same DispIds, so the two lists must stay aligned.
    /// </summary>
    [Guid("3B810F88-F689-11CF-9E3D-00AA003DE8D7")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IDualTrend_v2_0 : IDualSymbol_v2_0
    {
        [DispId(0x0001000F)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCapability([In] int lCapabilityID);
        [DispId(0x00010010)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetTagName([In] int lTagNumber);
        [DispId(0x00010011)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(0x00010012)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);
        [DispId(0x00010013)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool AddTrace([In] [MarshalAs(UnmanagedType.BStr)] string lpszPointName);
        /// <summary>
        /// Same hidden by-value form as in IDualTrend. This revision declares no out-parameter
        /// GetTraceValue.
        /// </summary>
        [DispId(8)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object _xGetTraceValue([In] int nValueIndex, [In] [MarshalAs(UnmanagedType.Struct)] object vrTimeOfValue, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool Maximize([In] bool bDoMaximize);
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool RemoveTrace([In] short nTraceNumber);
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetTraceScale([In] [MarshalAs(UnmanagedType.Struct)] object vrLowerLimit, [In] [MarshalAs(UnmanagedType.Struct)] object vrUpperLimit);
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetStartAndEndTime([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddCursor();
        /// <summary>
        /// Last slot of this revision. AddCursor takes no argument, while removing a cursor needs
        /// its short cursor number.
        /// </summary>
        [DispId(17)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveCursor([In] short nCursorNumber);
    }
}
