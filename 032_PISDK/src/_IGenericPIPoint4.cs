/*
 * Describes a native COM interface on a point object to the .NET runtime, so that managed code can
 * call it through the runtime's COM wrapper without a managed implementation. Each call marshals
 * its arguments across the COM boundary. Strings go as BSTRs, object parameters marked Struct go
 * as VARIANTs, and interface parameters go as interface pointers. No member sets PreserveSig, so a
 * failing HRESULT from the native side is raised as an exception rather than returned. The
 * interface holds no managed state: every attribute, value and error these methods read or change
 * lives in the native object behind the wrapper.
 */
namespace PISDK
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using PISDKCommon;
    
    
    /// <summary>
    /// QueryInterface uses the GUID when a COM object is cast to this type, so changing it makes
    /// the cast fail. InterfaceIsIUnknown lays the vtable out as the three IUnknown slots followed
    /// by the members in the order written below. Reordering, inserting or removing a member
    /// therefore sends every later call to the wrong native slot.
    /// </summary>
    [ComImport]
    [Guid("7A489EC3-15FA-42CB-AB6D-BB9A7B90E514")]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IGenericPIPoint4 : _IGenericPIPoint3
    {
        /// <summary>
        /// InternalCall marks each member as having no managed body: the runtime routes the call
        /// through the COM wrapper. The BSTR returned in className is converted to a managed
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FetchAttributes([MarshalAs(UnmanagedType.Interface)] out NamedValues nvAttributes, [MarshalAs(UnmanagedType.BStr)] out string className);
        /// <summary>
        /// The class name, point type and numeric id all come back as out parameters of one call.
        /// If the native call fails, an exception is thrown and the out values cannot be relied on.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init([In, MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID);
        /// <summary>
        /// vtNew is packed into a VARIANT, so the C# signature accepts any boxed value or null.
        /// Whether the attribute accepts that value is decided by the native object, and a refusal
        /// surfaces as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ChangeAttribute([In, MarshalAs(UnmanagedType.Interface)] PointAttribute attrib, [In, MarshalAs(UnmanagedType.Struct)] object vtNew);
        /// <summary>
        /// The call takes one NamedValues list in and hands a second NamedValues back through
        /// nvErrors. That second list is a separate result from any exception the call may raise.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ModifyAttributes([In, MarshalAs(UnmanagedType.Interface)] NamedValues attributeList, [MarshalAs(UnmanagedType.Interface)] out NamedValues nvErrors);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FetchSelectedAttributes([In, MarshalAs(UnmanagedType.Interface)] NamedValues nvSelected, [MarshalAs(UnmanagedType.Interface)] out NamedValues nvAttributes);
        /// <summary>
        /// The point type is returned through an out parameter instead of a return value, so
        /// callers need a local variable to receive it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FetchPointType(out PointTypeConstants ptType);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LocalInit([In] int lID, [In] int lReserved = 0, [In, MarshalAs(UnmanagedType.BStr)] string bReserved = "");
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSnapshot([In, MarshalAs(UnmanagedType.Interface)] NamedValues nvRetrievalAttributes, [MarshalAs(UnmanagedType.Interface)] out PIValue pvSnap);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ArcValues([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] int Mode, [In] double dblStart, [In] double dblEnd, [In] BoundaryTypeConstants BoundaryType, [In, MarshalAs(UnmanagedType.BStr)] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array saValues, out Array saTimes, out Array siFlags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ArcValue([In, MarshalAs(UnmanagedType.Interface)] NamedValues nvRetrievalAttributes, [In] double dblTimeStamp, [In] RetrievalTypeConstants RetrievalType, [MarshalAs(UnmanagedType.Interface)] out PIValue pvArcValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Summary([In] double StartTime, [In] double EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] CalculationBasisConstants CalcType, [MarshalAs(UnmanagedType.Interface)] out PIValue pvSummary);
        /// <summary>
        /// Period and Frequency are doubles in the same units as the other time arguments the
        /// caller passes. All three results come back as separate out arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void MovingSummary([In] double StartTime, [In] double EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] double Period, [In] double Frequency, [In] CalculationBasisConstants CalcType, out Array saValues, out Array saTimes, out Array saPercentGoods);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitPt([In] int ptID, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, [MarshalAs(UnmanagedType.BStr)] out string tagname);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FetchPointClassName([MarshalAs(UnmanagedType.BStr)] out string className);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RenameTag([In, MarshalAs(UnmanagedType.BStr)] string oldName, [In, MarshalAs(UnmanagedType.BStr)] string newName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init2([In, MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID, [MarshalAs(UnmanagedType.BStr)] out string nameFound);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PlotValues([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] double StartTime, [In] double EndTime, [In] int nIntervals, out Array saValues, out Array saTimes, out Array siFlags, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InvalidateConnection();
        /// <summary>
        /// asynchStatus has no default here, unlike PlotValues, so every caller must pass it
        /// explicitly, even as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveValues([In] double StartTime, [In] double EndTime, [In] DataRemovalConstants Behavior, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus);
        /// <summary>
        /// Values are passed in as a PIValues interface, and any errors come back through the
        /// piErrors out parameter. A failing HRESULT still throws as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateValues([In, MarshalAs(UnmanagedType.Interface)] PIValues NewValues, [In] DataMergeConstants MergeMode, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus, [MarshalAs(UnmanagedType.Interface)] out PIErrors piErrors);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ArcValuesCount([In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvRetrievalAttributes, [In] double dblStart, [In] int lCount, [In] DirectionConstants Direction, [In] BoundaryTypeConstants BoundaryType, [In, MarshalAs(UnmanagedType.BStr)] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array savtValues, out Array sadblTimes, out Array saAddedAttrib);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PlotValues2([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] double StartTime, [In] double EndTime, [In] int nIntervals, out Array saValues, out Array saTimes, out Array saAddedAttrib, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        /// <summary>
        /// On the COM side the managed return value maps to a trailing out/retval parameter. This
        /// method therefore reaches its slot the same way the void methods with out parameters do.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues MovingSummary2([In] double StartTime, [In] double EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] double Period, [In] double Frequency, [In] CalculationBasisConstants CalcType);
        /// <summary>
        /// The parameters match ArcValues except that the third out array is named saAddedAttrib.
        /// Arguments are positional, so their order must stay as declared.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ArcValues2([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] int Mode, [In] double dblStart, [In] double dblEnd, [In] BoundaryTypeConstants BoundaryType, [In, MarshalAs(UnmanagedType.BStr)] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array saValues, out Array saTimes, out Array saAddedAttrib);
        /// <summary>
        /// Each object parameter is marshalled as a VARIANT, so the start time, end time, duration
        /// and sample interval can be passed as any type the native side will convert.
        /// siSumTypeMask is a 16-bit short.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues FilteredSummaries([In, MarshalAs(UnmanagedType.Struct)] object vStartTime, [In, MarshalAs(UnmanagedType.Struct)] object vEndTime, [MarshalAs(UnmanagedType.Struct)] object vSummaryDuration,
            [In, MarshalAs(UnmanagedType.BStr)] string FilterExpression, [In] short siSumTypeMask, [In] CalculationBasisConstants cbCalcBasis, [In] FilterSampleTypeConstants SampleType, [In, MarshalAs(UnmanagedType.Struct)] object vSampleInterval);
        /// <summary>
        /// The start times and intervals arrive as two separate arrays, and the results return in a
        /// single NamedValues.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues Summariesq([In] Array saInTimes, [In] Array saIntervals, [In] bool vbRevTime, [In] short siSumTypeMask, [In] CalculationBasisConstants CalcType);
        /// <summary>
        /// The same shape as Summariesq, except that the two input arrays are named start times and
        /// end times. siSumTypeMask is passed as a short, so mask values above short.MaxValue need
        /// an explicit cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues Summaries([In] Array saStartTimes, [In] Array saEndTimes, [In] bool vbRevTime, [In] short siSumTypeMask, [In] CalculationBasisConstants CalcType);
        /// <summary>
        /// The signature carries both a start, end and count and an explicit saInTimes array, along
        /// with vbTimeMode. Any combination of these must still be passed in this exact positional
        /// order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimedValues([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] double dblStart, [In] double dblEnd, [In] int lCount, [In] bool vbShowDiscrete, [In] Array saInTimes, [In] bool vbTimeMode, 
            [In, MarshalAs(UnmanagedType.BStr)] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array saValues, out Array saTimes, out Array saAddedAttrib);
        /// <summary>
        /// The numeric identifier is returned through an out int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPointIdentifier(out int lID);
        /// <summary>
        /// The error collection is the return value, which on the COM side is the retval parameter.
        /// asynchStatus is optional and defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PIErrors RemoveSpecifiedValues([In, MarshalAs(UnmanagedType.Interface)] PIValues ValueList, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        /// <summary>
        /// Both the new and the old value are passed as PIValue interfaces, with newValue first.
        /// Swapping the two arguments still type-checks, because both have the same type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReplaceValue([In, MarshalAs(UnmanagedType.Interface)] PIValue newValue, [In, MarshalAs(UnmanagedType.Interface)] PIValue OldValue, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        /// <summary>
        /// bRevTime sits between ShowFiltered and the out arrays. A call written against the
        /// ArcValues2 argument order therefore does not match this method's signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ArcValues3([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] int Mode, [In] double dblStart, [In] double dblEnd, [In] BoundaryTypeConstants BoundaryType, [In, MarshalAs(UnmanagedType.BStr)] string filterExp, [In] FilteredViewConstants ShowFiltered, [In] bool bRevTime, out Array saValues, out Array saTimes, out Array saAddedAttrib, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        /// <summary>
        /// lSumRetrievalAttribMask follows vSampleInterval, and the optional asynchStatus comes
        /// last. Omitting asynchStatus passes a null interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues FilteredSummaries2([In, MarshalAs(UnmanagedType.Struct)] object vStartTime, [In, MarshalAs(UnmanagedType.Struct)] object vEndTime, [In, MarshalAs(UnmanagedType.Struct)] object vSummaryDuration, 
            [In, MarshalAs(UnmanagedType.BStr)] string FilterExpression, [In] short siSumTypeMask, [In] CalculationBasisConstants cbCalcBasis, [In] FilterSampleTypeConstants SampleType, [In, MarshalAs(UnmanagedType.Struct)] object vSampleInterval, [In] int lSumRetrievalAttribMask, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        /// <summary>
        /// The time arguments are VARIANTs, as in FilteredSummaries2, but this method takes no
        /// filter expression or sample arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NamedValues Summaries2([In, MarshalAs(UnmanagedType.Struct)] object vStartTime, [In, MarshalAs(UnmanagedType.Struct)] object vEndTime, [In, MarshalAs(UnmanagedType.Struct)] object vSummaryDuration, [In] short siSumTypeMask, 
            [In] CalculationBasisConstants CalcType, [In] int lSumRetrievalAttribMask, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        /// <summary>
        /// This is the last vtable slot of the interface, so a member added below it takes the next
        /// slot after this one. vbRevTime comes just before the three out arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TimedValues2([In, MarshalAs(UnmanagedType.Interface)] NamedValues nRetrievalAttributes, [In] double dblStart, [In] double dblEnd, [In] int lCount, [In] bool vbShowDiscrete, [In] Array saInTimes, [In] bool vbTimeMode, 
            [In, MarshalAs(UnmanagedType.BStr)] string filterExp, [In] FilteredViewConstants ShowFiltered, [In] bool vbRevTime, out Array saValues, out Array saTimes, out Array saAddedAttrib, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
    }
}
