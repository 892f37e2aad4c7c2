/*
 * Extends the base dataset interface with members for a type code, placeholders, columns, copying
 * and a validity check. COM interop does not give a derived ComImport interface the vtable slots
 * of its base. For that reason, every inherited member is declared again with new, in the same
 * order and with the same DispIds, before the added ones. The added members therefore take the
 * slots after UpdateData. Inserting or reordering anything above them shifts every later slot and
 * routes calls to the wrong native function.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace PBSymLib
{

    /// <summary>
    /// This is a separate interface ID, so casting to this type works only on objects that answer
    /// QueryInterface for it. An object that only supports the base interface fails the cast.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("1C3F4407-68FF-4B65-B680-B95CC622187B")]
    [ComImport()]
    public interface IDualDataset_v2_3 : IDualDataset_v2_1
    {
        /// <summary>
        /// The new keyword hides the base declaration. The DispId, return marshaling and accessor
        /// set must stay identical to the base, so early-bound and late-bound calls reach the same
        /// member.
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

        /// <summary>
        /// Refresh is redeclared with no arguments, matching the base slot. A mismatched signature
        /// here would misalign the native call.
        /// </summary>
        [DispId((int)3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Refresh();

        [DispId((int)4)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void UpdateData([MarshalAs(UnmanagedType.Interface), In] ADODB.Recordset RecordData, [MarshalAs(UnmanagedType.Interface), In] IDualDataPoint DataPoint);

        /// <summary>
        /// Type is read-only, and the int comes back from the object unchanged. Nothing in this
        /// interface restricts its range.
        /// </summary>
        [DispId((int)131080)]
        int Type
        {
            [DispId(131080)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Placeholders and Columns are read-only properties that return interface pointers. Each
        /// read makes a fresh call into the object.
        /// </summary>
        [DispId((int)131081)]
        IDualPlaceholders Placeholders
        {
            [DispId(131081)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        [DispId((int)131082)]
        IDualColumns Columns
        {
            [DispId(131082)]
            [return: MarshalAs(UnmanagedType.Interface)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Name is passed In as a BSTR. The int result is whatever the object returns, and a
        /// failing HRESULT becomes an exception rather than a return value.
        /// </summary>
        [DispId((int)131083)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Copy([MarshalAs(UnmanagedType.BStr), In] string Name);

        /// <summary>
        /// This is declared as an ordinary method rather than a property. One call returns the bool
        /// and fills bstrError through an out BSTR, which the marshaler turns into a managed string
        /// and frees.
        /// </summary>
        [DispId((int)131084)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool get_Valid([MarshalAs(UnmanagedType.BStr)] out string bstrError);
    }
}
