/*
 * Declares a runtime-callable wrapper for a COM point class. Creating PI3PIPointClass with new
 * asks COM to make the object registered under the class GUID. No method here has a managed body,
 * so the runtime forwards each call to that COM object. Strings cross as BSTRs, object parameters
 * as VARIANTs, System.Array results as SAFEARRAYs, and collection arguments as COM interface
 * pointers. The methods read and change the point's attributes and identity, read archived,
 * sampled and summarized values, and write or remove values; several of them take an optional
 * asynchronous status object. The class has no fields, so any state the point has lives in the COM
 * object.
 */
namespace PISDK
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport with this Guid makes new PI3PIPointClass() create the COM object through that
    /// CLSID. FCanCreate marks the class as creatable and FHidden hides it from type browsers.
    /// ClassInterfaceType.None means no class interface is generated, so COM sees only the three
    /// listed interfaces. Because of ComImport, C# requires every method here to be extern.
    /// </summary>
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7450B8E0-B46C-11D2-BF19-0060B0290178")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FHidden)]
    public class PI3PIPointClass : _IGenericPIPoint, PI3PIPoint, _IGenericPIPoint4
    {
        
        /// <summary>
        /// Takes no input, and both results come back through out parameters. The collection
        /// arrives as a COM interface pointer and the class name is converted from a BSTR to a
        /// managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FetchAttributes([MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes, [MarshalAs(UnmanagedType.BStr)] out string className);
        
        /// <summary>
        /// Starts from a name and returns the class name, point type and numeric ID through out
        /// parameters. Init2 also returns the name it found, and InitPt starts from the numeric ID
        /// instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Init([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID);
        
        /// <summary>
        /// vtNew is marshalled as a VARIANT, so any boxed value that the COM side accepts can be
        /// passed. The attribute itself goes across as an interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ChangeAttribute([In()] [MarshalAs(UnmanagedType.Interface)] PointAttribute attrib, [In()] [MarshalAs(UnmanagedType.Struct)] object vtNew);
        
        /// <summary>
        /// Sends a whole NamedValues list in one call and receives a second NamedValues through
        /// nvErrors, so a caller needs to look there as well as catching exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ModifyAttributes([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues attributeList, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvErrors);
        
        /// <summary>
        /// Unlike FetchAttributes, this takes a NamedValues of selected entries as input and does
        /// not return a class name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FetchSelectedAttributes([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nvSelected, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes);
        
        /// <summary>
        /// The single out value is a PointTypeConstants enum, which crosses the boundary as its
        /// underlying integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FetchPointType(out PointTypeConstants ptType);
        
        /// <summary>
        /// Only lID is required. lReserved and bReserved have C# default values, so callers may
        /// omit them and the compiler supplies the defaults at the call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void LocalInit([In()] int lID, [In()] int lReserved=0, [In()] [MarshalAs(UnmanagedType.BStr)] string bReserved="");
        
        /// <summary>
        /// This member and the six after it, through LocalInit, repeat the public members above as
        /// explicit _IGenericPIPoint4 implementations. They have no access modifier and can only be
        /// reached through a _IGenericPIPoint4 reference, in which case the call goes to the COM
        /// object through that interface's own slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.FetchAttributes([MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes, [MarshalAs(UnmanagedType.BStr)] out string className);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.Init([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.ChangeAttribute([In()] [MarshalAs(UnmanagedType.Interface)] PointAttribute attrib, [In()] [MarshalAs(UnmanagedType.Struct)] object vtNew);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.ModifyAttributes([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues attributeList, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvErrors);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.FetchSelectedAttributes([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nvSelected, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.NamedValues nvAttributes);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.FetchPointType(out PointTypeConstants ptType);
        
        /// <summary>
        /// The defaults written here have no effect. An explicit implementation can only be called
        /// through the interface, so C# uses the defaults declared on the _IGenericPIPoint4 member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        extern void _IGenericPIPoint4.LocalInit([In()] int lID, [In()] int lReserved=0, [In()] [MarshalAs(UnmanagedType.BStr)] string bReserved="");
        
        /// <summary>
        /// Returns one PIValue through pvSnap. The retrieval attributes go in as an interface
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetSnapshot([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nvRetrievalAttributes, [MarshalAs(UnmanagedType.Interface)] out PIValue pvSnap);
        
        /// <summary>
        /// Mode is a plain int rather than an enum. Start and end are doubles. The three results
        /// come back as SAFEARRAYs typed only as System.Array, so callers must cast or index them
        /// without a fixed element type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ArcValues([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] int Mode, [In()] double dblStart, [In()] double dblEnd, [In()] BoundaryTypeConstants BoundaryType, [In()] [MarshalAs(UnmanagedType.BStr)] string filterExp, [In()] FilteredViewConstants ShowFiltered, out System.Array saValues, out System.Array saTimes, out System.Array siFlags);
        
        /// <summary>
        /// Takes one timestamp and a RetrievalTypeConstants choice instead of a range, and returns
        /// a single PIValue instead of arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ArcValue([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nvRetrievalAttributes, [In()] double dblTimeStamp, [In()] RetrievalTypeConstants RetrievalType, [MarshalAs(UnmanagedType.Interface)] out PIValue pvArcValue);
        
        /// <summary>
        /// Takes no retrieval attributes. Start and end times, a summary type and a calculation
        /// basis produce one PIValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Summary([In()] double StartTime, [In()] double EndTime, [In()] ArchiveSummaryTypeConstants SummaryType, [In()] CalculationBasisConstants CalcType, [MarshalAs(UnmanagedType.Interface)] out PIValue pvSummary);
        
        /// <summary>
        /// Takes the same inputs as MovingSummary2 but delivers three out arrays, whereas
        /// MovingSummary2 returns one NamedValues.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void MovingSummary([In()] double StartTime, [In()] double EndTime, [In()] ArchiveSummaryTypeConstants SummaryType, [In()] double Period, [In()] double Frequency, [In()] CalculationBasisConstants CalcType, out System.Array saValues, out System.Array saTimes, out System.Array saPercentGoods);
        
        /// <summary>
        /// Works in the opposite direction to Init: it starts from the numeric ID and returns the
        /// tag name, class name and point type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void InitPt([In()] int ptID, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, [MarshalAs(UnmanagedType.BStr)] out string tagname);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void FetchPointClassName([MarshalAs(UnmanagedType.BStr)] out string className);
        
        /// <summary>
        /// Returns nothing. Because COM failures surface as exceptions, a call that completes
        /// without throwing is the only sign of success.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RenameTag([In()] [MarshalAs(UnmanagedType.BStr)] string oldName, [In()] [MarshalAs(UnmanagedType.BStr)] string newName);
        
        /// <summary>
        /// Works like Init but adds a fifth out value, nameFound, which is returned separately from
        /// the Name passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Init2([In()] [MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] out string className, out PointTypeConstants ptType, out int ptID, [MarshalAs(UnmanagedType.BStr)] out string nameFound);
        
        /// <summary>
        /// asynchStatus defaults to null; if it is omitted, a null interface pointer is passed to
        /// COM.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void PlotValues([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] double StartTime, [In()] double EndTime, [In()] int nIntervals, out System.Array saValues, out System.Array saTimes, out System.Array siFlags, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void InvalidateConnection();
        

        /// <summary>
        /// Here asynchStatus has no default, so every caller must pass it explicitly, even when the
        /// value is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RemoveValues([In()] double StartTime, [In()] double EndTime, [In()] DataRemovalConstants Behavior, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus);
        
        /// <summary>
        /// This also requires asynchStatus. Problems with individual values come back through
        /// piErrors as a PIErrors collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UpdateValues([In()] [MarshalAs(UnmanagedType.Interface)] PIValues NewValues, [In()] DataMergeConstants MergeMode, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus, [MarshalAs(UnmanagedType.Interface)] out PISDKCommon.PIErrors piErrors);
        
        /// <summary>
        /// Takes a start time, a count and a direction instead of a start and an end. The third
        /// array is saAddedAttrib rather than the siFlags that ArcValues returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ArcValuesCount([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues pnvRetrievalAttributes, [In()] double dblStart, [In()] int lCount, [In()] DirectionConstants Direction, [In()] BoundaryTypeConstants BoundaryType, [In()] [MarshalAs(UnmanagedType.BStr)] string filterExp, [In()] FilteredViewConstants ShowFiltered, out System.Array savtValues, out System.Array sadblTimes, out System.Array saAddedAttrib);

        /// <summary>
        /// Has the same inputs as PlotValues, but the third out array is saAddedAttrib instead of
        /// siFlags.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void PlotValues2([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] double StartTime, [In()] double EndTime, [In()] int nIntervals, out System.Array saValues, out System.Array saTimes, out System.Array saAddedAttrib, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
        
        /// <summary>
        /// The result is the method's return value, marshalled from the COM retval interface
        /// pointer, rather than out arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues MovingSummary2([In()] double StartTime, [In()] double EndTime, [In()] ArchiveSummaryTypeConstants SummaryType, [In()] double Period, [In()] double Frequency, [In()] CalculationBasisConstants CalcType);

        /// <summary>
        /// Has the same parameter list as ArcValues, except that the third output is saAddedAttrib.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ArcValues2([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] int Mode, [In()] double dblStart, [In()] double dblEnd, [In()] BoundaryTypeConstants BoundaryType, [In()] [MarshalAs(UnmanagedType.BStr)] string filterExp, [In()] FilteredViewConstants ShowFiltered, out System.Array saValues, out System.Array saTimes, out System.Array saAddedAttrib);


        /// <summary>
        /// The times, the duration and the sample interval are VARIANTs and accept any boxed value
        /// the COM object takes. vSummaryDuration has no [In], but a by-value parameter defaults to
        /// [In], so nothing is copied back. siSumTypeMask is a 16-bit short.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues FilteredSummaries([In()] [MarshalAs(UnmanagedType.Struct)] object vStartTime, [In()] [MarshalAs(UnmanagedType.Struct)] object vEndTime, [MarshalAs(UnmanagedType.Struct)] object vSummaryDuration, [In()] [MarshalAs(UnmanagedType.BStr)] string FilterExpression, [In()] short siSumTypeMask, [In()] CalculationBasisConstants cbCalcBasis, [In()] FilterSampleTypeConstants SampleType, [In()] [MarshalAs(UnmanagedType.Struct)] object vSampleInterval);

        /// <summary>
        /// Takes arrays of times and intervals, whereas Summaries takes start and end arrays. Both
        /// arrays cross as SAFEARRAYs, and vbRevTime crosses as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues Summariesq([In()] System.Array saInTimes, [In()] System.Array saIntervals, [In()] bool vbRevTime, [In()] short siSumTypeMask, [In()] CalculationBasisConstants CalcType);

        /// <summary>
        /// The start and end times arrive as two separate SAFEARRAYs. The results come back as a
        /// single NamedValues return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues Summaries([In()] System.Array saStartTimes, [In()] System.Array saEndTimes, [In()] bool vbRevTime, [In()] short siSumTypeMask, [In()] CalculationBasisConstants CalcType);
        

        /// <summary>
        /// Combines a time range, a count and an explicit array of times, saInTimes. vbShowDiscrete
        /// and vbTimeMode are booleans marshalled as VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void TimedValues([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] double dblStart, [In()] double dblEnd, [In()] int lCount, [In()] bool vbShowDiscrete, [In()] System.Array saInTimes, [In()] bool vbTimeMode, [In()] [MarshalAs(UnmanagedType.BStr)] string filterExp, [In()] FilteredViewConstants ShowFiltered, out System.Array saValues, out System.Array saTimes, out System.Array saAddedAttrib);


        /// <summary>
        /// Returns only the numeric ID, an int like the one Init produces and InitPt and LocalInit
        /// take.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetPointIdentifier(out int lID);
        
        
        /// <summary>
        /// RemoveValues works on a time range, whereas this method takes an explicit PIValues list.
        /// It returns PIErrors as its return value, and asynchStatus is optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.PIErrors RemoveSpecifiedValues([In()] [MarshalAs(UnmanagedType.Interface)] PIValues ValueList, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
        
        /// <summary>
        /// The new value comes first and the old value second. Both parameters are PIValue, so
        /// swapping them still compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ReplaceValue([In()] [MarshalAs(UnmanagedType.Interface)] PIValue newValue, [In()] [MarshalAs(UnmanagedType.Interface)] PIValue OldValue, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
        
        /// <summary>
        /// Adds bRevTime and an optional trailing asynchStatus to the ArcValues2 parameters.
        /// bRevTime sits before the out arrays, so positional callers moving from ArcValues2 must
        /// insert it at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ArcValues3([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] int Mode, [In()] double dblStart, [In()] double dblEnd, [In()] BoundaryTypeConstants BoundaryType, [In()] [MarshalAs(UnmanagedType.BStr)] string filterExp, [In()] FilteredViewConstants ShowFiltered, [In()] bool bRevTime, out System.Array saValues, out System.Array saTimes, out System.Array saAddedAttrib, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
        
        /// <summary>
        /// Adds lSumRetrievalAttribMask and an optional asynchStatus to FilteredSummaries. Here
        /// vSummaryDuration carries an explicit [In], which matches the default for a by-value
        /// parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues FilteredSummaries2([In()] [MarshalAs(UnmanagedType.Struct)] object vStartTime, [In()] [MarshalAs(UnmanagedType.Struct)] object vEndTime, [In()] [MarshalAs(UnmanagedType.Struct)] object vSummaryDuration, [In()] [MarshalAs(UnmanagedType.BStr)] string FilterExpression, [In()] short siSumTypeMask, [In()] CalculationBasisConstants cbCalcBasis, [In()] FilterSampleTypeConstants SampleType, [In()] [MarshalAs(UnmanagedType.Struct)] object vSampleInterval, [In()] int lSumRetrievalAttribMask, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
        
        /// <summary>
        /// Takes single VARIANT start, end and duration values, not the arrays that Summaries uses,
        /// and adds the same retrieval mask and optional asynchStatus as FilteredSummaries2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern PISDKCommon.NamedValues Summaries2([In()] [MarshalAs(UnmanagedType.Struct)] object vStartTime, [In()] [MarshalAs(UnmanagedType.Struct)] object vEndTime, [In()] [MarshalAs(UnmanagedType.Struct)] object vSummaryDuration, [In()] short siSumTypeMask, [In()] CalculationBasisConstants CalcType, [In()] int lSumRetrievalAttribMask, [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);

        /// <summary>
        /// Has the TimedValues parameters plus vbRevTime placed before the out arrays, and an
        /// optional asynchStatus at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void TimedValues2([In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.NamedValues nRetrievalAttributes, [In()] double dblStart, [In()] double dblEnd, [In()] int lCount, [In()] bool vbShowDiscrete, [In()] System.Array saInTimes, [In()] bool vbTimeMode, [In()] [MarshalAs(UnmanagedType.BStr)] string filterExp, [In()] FilteredViewConstants ShowFiltered, [In()] bool vbRevTime, out System.Array saValues, out System.Array saTimes, out System.Array saAddedAttrib,  [In()] [MarshalAs(UnmanagedType.Interface)] PISDKCommon.PIAsynchStatus asynchStatus=null);
    }
}
