/*
 * Declares a COM interface so that .NET code can call into an existing unmanaged component through
 * the runtime's COM interop layer. Each member is a slot in the COM vtable, so the runtime
 * dispatches calls by position, not by name. Strings cross the boundary as BSTRs, `object`
 * parameters as VARIANTs, `Array` parameters as SAFEARRAYs, and interface-typed parameters as COM
 * interface pointers. No member sets PreserveSig, so a failing HRESULT from the component reaches
 * the caller as a .NET exception, and the trailing out or return value becomes the COM retval.
 */
namespace PISDK
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The GUID must match the interface ID that the unmanaged component registers, or the cast to
    /// this interface fails at runtime. InterfaceIsIUnknown means calls go straight through the
    /// vtable with no IDispatch lookup, so the order of the members below fixes their slot numbers.
    /// Reordering, inserting or removing a member shifts every later slot and sends calls to the
    /// wrong native method.
    /// </summary>
    [ComImport, Guid("911C1D4B-D117-4F11-BB59-B0928D4BF847"), TypeLibType(TypeLibTypeFlags.FOleAutomation | TypeLibTypeFlags.FNonExtensible), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface _IGenericPIPoint5 : _IGenericPIPoint4
    {
        /// <summary>
        /// Both results are out parameters, so the component allocates them and the caller receives
        /// a COM-backed NamedValues object and a managed string copied from the returned BSTR.
        /// </summary>
        void FetchAttributes([MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes, [MarshalAs(UnmanagedType.BStr)] out string className);
        /// <summary>
        /// Name goes in as a BSTR, and the component fills in the class name, point type and
        /// integer ID through the out parameters. Init2, further down, has the same shape plus a
        /// fifth out string.
        /// </summary>
        void Init([MarshalAs(UnmanagedType.BStr), In] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID);
        /// <summary>
        /// The new value is marshalled as a VARIANT, so any value that COM interop can convert to a
        /// VARIANT is accepted here.
        /// </summary>
        void ChangeAttribute([MarshalAs(UnmanagedType.Interface), In] PointAttribute attrib, [MarshalAs(UnmanagedType.Struct), In] object vtNew);
        void ModifyAttributes([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues attributeList, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvErrors);
        void FetchSelectedAttributes([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nvSelected, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes);
        void FetchPointType(out PointTypeConstants ptType);
        /// <summary>
        /// C# callers may omit the last two arguments. The compiler then supplies 0 and an empty
        /// string from DefaultParameterValue, so only lID has to be given.
        /// </summary>
        void LocalInit([In] int lID, [In, Optional, DefaultParameterValue(0)] int lReserved, [In, MarshalAs(UnmanagedType.BStr), Optional, DefaultParameterValue("")] string bReserved);
        void GetSnapshot([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nvRetrievalAttributes, [MarshalAs(UnmanagedType.Interface)] out PIValue pvSnap);
        /// <summary>
        /// The three out Arrays come back as SAFEARRAYs that the component allocates. Their element
        /// types are fixed by the native side, not by this declaration, so callers must cast each
        /// element.
        /// </summary>
        void ArcValues([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] int Mode, [In] double dblStart, [In] double dblEnd, [In] BoundaryTypeConstants BoundaryType, [MarshalAs(UnmanagedType.BStr), In] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array saValues, out Array saTimes, out Array siFlags);
        void ArcValue([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nvRetrievalAttributes, [In] double dblTimeStamp, [In] RetrievalTypeConstants RetrievalType, [MarshalAs(UnmanagedType.Interface)] out PIValue pvArcValue);
        /// <summary>
        /// The start and end times are passed as doubles, not as DateTime, so the caller must
        /// convert to whatever numeric time scale the component expects.
        /// </summary>
        void Summary([In] double StartTime, [In] double EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] CalculationBasisConstants CalcType, [MarshalAs(UnmanagedType.Interface)] out PIValue pvSummary);
        /// <summary>
        /// Returns three out arrays. MovingSummary2, declared later, takes the same inputs but
        /// hands back a single NamedValues as its return value.
        /// </summary>
        void MovingSummary([In] double StartTime, [In] double EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] double Period, [In] double Frequency, [In] CalculationBasisConstants CalcType, out Array saValues, out Array saTimes, out Array saPercentGoods);
        void InitPt([In] int ptID, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, [MarshalAs(UnmanagedType.BStr)] out string tagname);
        void FetchPointClassName([MarshalAs(UnmanagedType.BStr)] out string className);
        void RenameTag([MarshalAs(UnmanagedType.BStr), In] string oldName, [MarshalAs(UnmanagedType.BStr), In] string newName);
        void Init2([MarshalAs(UnmanagedType.BStr), In] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID, [MarshalAs(UnmanagedType.BStr)] out string nameFound);
        /// <summary>
        /// asynchStatus is optional and defaults to null, so omitting it passes a null interface
        /// pointer to the component.
        /// </summary>
        void PlotValues([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] double StartTime, [In] double EndTime, [In] int nIntervals, out Array saValues, out Array saTimes, out Array siFlags, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        void InvalidateConnection();
        /// <summary>
        /// Unlike PlotValues, asynchStatus here has no default value, so every caller must pass it,
        /// even if only as null.
        /// </summary>
        void RemoveValues([In] double StartTime, [In] double EndTime, [In] DataRemovalConstants Behavior, [MarshalAs(UnmanagedType.Interface), In] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// NewValues is an input collection interface, and any per-value errors come back through
        /// the piErrors out parameter rather than as one exception.
        /// </summary>
        void UpdateValues([MarshalAs(UnmanagedType.Interface), In] PIValues NewValues, [In] DataMergeConstants MergeMode, [MarshalAs(UnmanagedType.Interface), In] PISDKCommon.PIAsynchStatus asynchStatus, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.PIErrors piErrors);
        void ArcValuesCount([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues pnvRetrievalAttributes, [In] double dblStart, [In] int lCount, [In] DirectionConstants Direction, [In] BoundaryTypeConstants BoundaryType, [MarshalAs(UnmanagedType.BStr), In] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array savtValues, out Array sadblTimes, out Array saAddedAttrib);
        void PlotValues2([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] double StartTime, [In] double EndTime, [In] int nIntervals, out Array saValues, out Array saTimes, out Array saAddedAttrib, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// The return attribute marshals the returned COM object as an interface pointer, which the
        /// runtime wraps for managed use.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues MovingSummary2([In] double StartTime, [In] double EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] double Period, [In] double Frequency, [In] CalculationBasisConstants CalcType);
        void ArcValues2([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] int Mode, [In] double dblStart, [In] double dblEnd, [In] BoundaryTypeConstants BoundaryType, [MarshalAs(UnmanagedType.BStr), In] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array saValues, out Array saTimes, out Array saAddedAttrib);
        /// <summary>
        /// Times, duration and sample interval are VARIANTs, so each can be passed as any
        /// VARIANT-compatible value. siSumTypeMask is a 16-bit mask that is passed straight through
        /// to the component.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues FilteredSummaries([MarshalAs(UnmanagedType.Struct), In] object vStartTime, [MarshalAs(UnmanagedType.Struct), In] object vEndTime, [MarshalAs(UnmanagedType.Struct)] object vSummaryDuration, [MarshalAs(UnmanagedType.BStr), In] string FilterExpression, [In] short siSumTypeMask, [In] CalculationBasisConstants cbCalcBasis, [In] FilterSampleTypeConstants SampleType, [MarshalAs(UnmanagedType.Struct), In] object vSampleInterval);
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues Summariesq([In] Array saInTimes, [In] Array saIntervals, [In] bool vbRevTime, [In] short siSumTypeMask, [In] CalculationBasisConstants CalcType);
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues Summaries([In] Array saStartTimes, [In] Array saEndTimes, [In] bool vbRevTime, [In] short siSumTypeMask, [In] CalculationBasisConstants CalcType);
        /// <summary>
        /// Takes both a start/end/count range and an input time array saInTimes, and the two flags
        /// choose how the component treats them. Results come back as three SAFEARRAYs, as in
        /// ArcValues.
        /// </summary>
        void TimedValues([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] double dblStart, [In] double dblEnd, [In] int lCount, [In] bool vbShowDiscrete, [In] Array saInTimes, [In] bool vbTimeMode, [MarshalAs(UnmanagedType.BStr), In] string filterExp, [In] FilteredViewConstants ShowFiltered, out Array saValues, out Array saTimes, out Array saAddedAttrib);
        void GetPointIdentifier(out int lID);
        /// <summary>
        /// Returns the error collection as the retval rather than through an out parameter, so a C#
        /// caller gets it as the method's result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.PIErrors RemoveSpecifiedValues([MarshalAs(UnmanagedType.Interface), In] PIValues ValueList, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// The two PIValue arguments carry the replacement value and the existing value, in that
        /// order; swapping them changes which value the component matches.
        /// </summary>
        void ReplaceValue([MarshalAs(UnmanagedType.Interface), In] PIValue newValue, [MarshalAs(UnmanagedType.Interface), In] PIValue OldValue, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// Extends the ArcValues2 signature with a bRevTime flag and an optional trailing
        /// asynchStatus. Those extra parameters are the only difference in shape.
        /// </summary>
        void ArcValues3([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] int Mode, [In] double dblStart, [In] double dblEnd, [In] BoundaryTypeConstants BoundaryType, [MarshalAs(UnmanagedType.BStr), In] string filterExp, [In] FilteredViewConstants ShowFiltered, [In] bool bRevTime, out Array saValues, out Array saTimes, out Array saAddedAttrib, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues FilteredSummaries2([MarshalAs(UnmanagedType.Struct), In] object vStartTime, [MarshalAs(UnmanagedType.Struct), In] object vEndTime, [MarshalAs(UnmanagedType.Struct), In] object vSummaryDuration, [MarshalAs(UnmanagedType.BStr), In] string FilterExpression, [In] short siSumTypeMask, [In] CalculationBasisConstants cbCalcBasis, [In] FilterSampleTypeConstants SampleType, [MarshalAs(UnmanagedType.Struct), In] object vSampleInterval, [In] int lSumRetrievalAttribMask, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        [return: MarshalAs(UnmanagedType.Interface)]
        PISDKCommon.NamedValues Summaries2([MarshalAs(UnmanagedType.Struct), In] object vStartTime, [MarshalAs(UnmanagedType.Struct), In] object vEndTime, [MarshalAs(UnmanagedType.Struct), In] object vSummaryDuration, [In] short siSumTypeMask, [In] CalculationBasisConstants CalcType, [In] int lSumRetrievalAttribMask, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        void TimedValues2([MarshalAs(UnmanagedType.Interface), In] PISDKCommon.NamedValues nRetrievalAttributes, [In] double dblStart, [In] double dblEnd, [In] int lCount, [In] bool vbShowDiscrete, [In] Array saInTimes, [In] bool vbTimeMode, [MarshalAs(UnmanagedType.BStr), In] string filterExp, [In] FilteredViewConstants ShowFiltered, [In] bool vbRevTime, out Array saValues, out Array saTimes, out Array saAddedAttrib, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
        /// <summary>
        /// newValue and TimeStamp are passed by reference as VARIANT pointers. Because they are
        /// marked [In], the marshaller is only told to copy their values inward.
        /// </summary>
        void UpdateValue([MarshalAs(UnmanagedType.Struct), In] ref object newValue, [MarshalAs(UnmanagedType.Struct), In] ref object TimeStamp, [In] DataMergeConstants MergeType, [MarshalAs(UnmanagedType.Interface), In, Optional, DefaultParameterValue(null)] PISDKCommon.PIAsynchStatus asynchStatus);
    }
}
