/*
 * Declares the base COM dual interface for a dataset, so managed code can reach an object
 * implemented outside .NET either through its vtable or through IDispatch. Every member is marked
 * InternalCall, so the runtime supplies each call. Arguments and results cross the boundary under
 * the marshaling rules given on each member. The declaration order fixes the vtable slot each
 * member uses, and the dataset interfaces that extend this one repeat these members in the same
 * order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{

    /// <summary>
    /// This Guid is the interface ID requested through QueryInterface when a COM object is cast to
    /// this type. If the object does not answer to it, the cast throws.
    /// </summary>
    [Guid("A9B387F1-120B-11D3-B094-00104B2D6CEE")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IDualDataset_v2_1
    {
        /// <summary>
        /// The getter and setter share this DispId, which is how IDispatch pairs the get and put of
        /// one property.
        /// </summary>
        [DispId((int)131073)]
        IDualApplication Application
        {
            [DispId(131073)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131074)]
        IDualDatasets Parent
        {
            [DispId(131074)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131075)]
        string Name
        {
            [DispId(131075)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            // Only the setter carries FHidden, so browsers of the type library omit it while still
            // listing the getter. Callers can still assign Name.
            [DispId(131075)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            set;
        }

        [DispId((int)131076)]
        string Description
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

        /// <summary>
        /// With no MarshalAs, a bool in a COM interface marshals as VARIANT_BOOL.
        /// </summary>
        [DispId((int)131077)]
        bool Stepped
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
        int RefreshInterval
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
        bool Visible
        {
            [DispId(131079)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;

            [DispId(131079)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        /// <summary>
        /// It is marshaled as IDispatch and typed as object, so callers get a late-bound reference
        /// and must cast it or use dynamic to reach its members.
        /// </summary>
        [DispId((int)1)]
        object DatasetProvider
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)2)]
        IDualDataPoints DataPoints
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// A failing HRESULT returned by the object surfaces as a managed exception, because this
        /// method does not preserve signatures.
        /// </summary>
        [DispId((int)3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Refresh();

        /// <summary>
        /// Both arguments are In-only interface pointers, and the first is an ADODB.Recordset, so
        /// the project needs the ADO interop types.
        /// </summary>
        [DispId((int)4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdateData([MarshalAs(UnmanagedType.Interface), In] ADODB.Recordset RecordData, [MarshalAs(UnmanagedType.Interface), In] IDualDataPoint DataPoint);
    }
}
