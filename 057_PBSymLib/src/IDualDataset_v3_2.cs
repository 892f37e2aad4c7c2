/*
 * Adds a usage lookup and a second data-update entry point on top of the v2_3 dataset interface.
 * As in v2_3, a derived ComImport interface gets no vtable slots from its bases. Every member of
 * both earlier interfaces is therefore declared again with new, in the same order. UsedBy and
 * PISDKUpdateData follow in the two slots after get_Valid. Code holding this type reaches all
 * members without casting back to an earlier interface. The COM object must still answer
 * QueryInterface for this Guid, or the cast fails.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{

    /// <summary>
    /// This is a distinct interface ID from v2_3. An object that only supports the earlier
    /// interfaces cannot be cast to this type.
    /// </summary>
    [Guid("3B57149E-6697-4ABB-8E10-E75B27AEFD58")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IDualDataset_v3_2 : IDualDataset_v2_3
    {
        /// <summary>
        /// These redeclarations must keep the v2_3 order, DispIds and marshaling exactly. Any
        /// difference moves the slot that UsedBy and PISDKUpdateData occupy.
        /// </summary>
        [DispId((int)131073)]
        new IDualApplication Application
        {
            [DispId(131073)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131074)]
        new IDualDatasets Parent
        {
            [DispId(131074)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131075)]
        new string Name
        {
            [DispId(131075)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            // As in the base interface, only the setter is hidden from type-library browsers, and
            // Name remains writable.
            [DispId(131075)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            set;
        }

        [DispId((int)131076)]
        new string Description
        {
            [DispId(131076)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(131076)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            set;
        }

        [DispId((int)131077)]
        new bool Stepped
        {
            [DispId(131077)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(131077)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId((int)131078)]
        new int RefreshInterval
        {
            [DispId(131078)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(131078)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId((int)131079)]
        new bool Visible
        {
            [DispId(131079)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(131079)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId((int)1)]
        new object DatasetProvider
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)2)]
        new IDualDataPoints DataPoints
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Refresh();

        /// <summary>
        /// UpdateData keeps its ADODB.Recordset parameter here, while PISDKUpdateData below takes
        /// its values as a plain IUnknown instead.
        /// </summary>
        [DispId((int)4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateData([MarshalAs(UnmanagedType.Interface), In] ADODB.Recordset RecordData, [MarshalAs(UnmanagedType.Interface), In] IDualDataPoint DataPoint);

        [DispId((int)131080)]
        new int Type
        {
            [DispId(131080)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131081)]
        new IDualPlaceholders Placeholders
        {
            [DispId(131081)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131082)]
        new IDualColumns Columns
        {
            [DispId(131082)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// The Name parameter and int result match the v2_3 slot. Changing either would misalign
        /// the native stack for this call.
        /// </summary>
        [DispId((int)131083)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new int Copy([MarshalAs(UnmanagedType.BStr), In] string Name);

        /// <summary>
        /// The out BSTR parameter must stay marshaled as in v2_3, because the object writes a
        /// string pointer into it.
        /// </summary>
        [DispId((int)131084)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool get_Valid([MarshalAs(UnmanagedType.BStr)] out string bstrError);

        /// <summary>
        /// The parameter is ref with In and Out. The caller's IDualSymbols goes in, and the object
        /// may write back a different reference. After the call, the variable holds whatever came
        /// back, which can differ from what was passed.
        /// </summary>
        [DispId((int)131085)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UsedBy([MarshalAs(UnmanagedType.Interface), In, Out] ref IDualSymbols UsedBy);

        /// <summary>
        /// values is marshaled as IUnknown and typed object, so any COM object can be passed
        /// without a managed-side type check. DataPoint is passed In as in UpdateData.
        /// </summary>
        [DispId((int)7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PISDKUpdateData([MarshalAs(UnmanagedType.IUnknown), In] object values, [MarshalAs(UnmanagedType.Interface), In] IDualDataPoint DataPoint);
    }
}
