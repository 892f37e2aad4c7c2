/*
 * Declares the COM dual interface for an enumerable collection of values, with each call
 * dispatched by DispId to the native implementation. Besides enumeration, it lets callers build
 * the collection with Add, Insert, Load, Copy and Merge, derive a filtered collection, and compute
 * counts, durations and summaries over a condition or a time range. Several calls take a
 * PIAsynchStatus that may be omitted.
 */
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Runtime.CompilerServices;
    using PISDKCommon;

    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), ComImport, Guid("F293A83A-D998-11D3-853F-00C04F45D1DA")]
    public interface _PIValues : IEnumerable
    {
        /// <summary>
        /// The custom marshaler converts the COM enumerator for DispId -4 into a .NET IEnumerator
        /// so the collection works with foreach.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4), TypeLibFunc((short) 1)]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// Read as a property (SpecialName); the record set comes back as a raw IUnknown, and the
        /// status object may be left out.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(4)]
        object get_RecordSet([In, Optional, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        PIValue Add([In, MarshalAs(UnmanagedType.Struct)] object TimeStamp, [In, MarshalAs(UnmanagedType.Struct)] object Value, [In, MarshalAs(UnmanagedType.Interface)] NamedValues nvAttrs);
        /// <summary>
        /// Returns a PIValues object; when omitted, Duplicates is dcDupsOK and asynchStatus is
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        PIValues ApplyFilter([In] ConditionalConstants condition, [In, MarshalAs(UnmanagedType.Struct)] object Value, [In] SampleTypeConstants SampleType, [In] FilteredViewConstants FilterFlag, [In] DuplicateConstants Duplicates = DuplicateConstants.dcDupsOK, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        PIValue Copy([In, MarshalAs(UnmanagedType.Interface)] PIValue pvSource, [In] bool bReplaceDuplicates);
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        int CountInCondition([In, MarshalAs(UnmanagedType.Struct)] object Value, [In] ConditionalConstants ccCond, [In, Optional, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        int Find([In, MarshalAs(UnmanagedType.Struct)] object OnOrAfter);
        /// <summary>
        /// ReplaceDuplicates is true when the caller does not pass it.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        void Merge([In, MarshalAs(UnmanagedType.Interface)] PIValues pvsSource, [In] bool ReplaceDuplicates = true);
        /// <summary>
        /// When CalcType is omitted the summary uses cbTimeWeighted, and asynchStatus is null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        PIValue Summary([In, MarshalAs(UnmanagedType.Struct)] object StartTime, [In, MarshalAs(UnmanagedType.Struct)] object EndTime, [In] ArchiveSummaryTypeConstants SummaryType, [In] CalculationBasisConstants CalcType = CalculationBasisConstants.cbTimeWeighted, [In, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus = null);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        double TimeInCondition([In] ConditionalConstants condition, [In, MarshalAs(UnmanagedType.Struct)] object Value, [In] SampleTypeConstants SampleType, [In, Optional, MarshalAs(UnmanagedType.Interface)] PIAsynchStatus asynchStatus);
        /// <summary>
        /// The three arrays are passed by reference, so the native call can hand back different
        /// array objects in them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void Load([In] int Count, [In] ref Array Values, [In] ref Array Times, [In] ref Array nvAttribs);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void Insert([In, MarshalAs(UnmanagedType.Interface)] PIValue newValue);
    }
}
