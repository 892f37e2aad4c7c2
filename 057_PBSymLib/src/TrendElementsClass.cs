/*
 * Wraps a COM collection of trend elements: the runtime forwards each extern call to the COM
 * object, Item selects one element by a pbTrendELEMENT value, and GetEnumerator lets foreach walk
 * the collection.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
    /// <summary>
    /// The Guid is the COM class identifier used to create the object, so it must match the
    /// registered class.
    /// </summary>
    [Guid("B0102B4E-2264-11D3-9F2A-0008C7BC74A0")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [DefaultMember("Item")]
    [ComImport]
    public class TrendElementsClass : IDualTrendElements, TrendElements, System.Collections.IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        public virtual extern TrendElement Item([In] pbTrendELEMENT vSelector);

        /// <summary>
        /// DispId -4 is the standard COM enumerator slot; the custom marshaler turns the returned
        /// IEnumVARIANT into an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
}
