/*
 * Extends the named-value collection COM interface with adding, copying, merging, renaming,
 * removing, cloning and inserting entries. It can also load the collection from a string or a
 * registry key and dump it back to either. All calls go to the COM object through the dual
 * interface by their DispIds. Members flagged FHidden stay callable from .NET but are kept out of
 * type-library browsers.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [ComImport(), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("B5546F22-EF21-11D3-BDC7-00C04F779EB2")]
    public interface INamedValues2 : _NamedValues
    {

        /// <summary>
        /// DispId -4 is the standard COM enumerator slot; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, so the collection works with foreach.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		IEnumerator GetEnumerator();

        /// <summary>
        /// Value is passed by ref as a VARIANT, so the caller must hold it in an object variable;
        /// the added entry comes back as a NamedValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
		NamedValue Add([In(), MarshalAs(UnmanagedType.BStr)] string Name, [In(), MarshalAs(UnmanagedType.Struct)] ref object Value);

        /// <summary>
        /// ReplaceDuplicates defaults to true when the caller omits it; the same default applies to
        /// Merge.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
		NamedValue Copy([In(), MarshalAs(UnmanagedType.Interface)] NamedValue pnvSource, [In()] bool ReplaceDuplicates = true);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
		void Merge([In(), MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In()] bool ReplaceDuplicates = true);

        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(9)]
		void SetSize([In()] int NewSize);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
		void LoadFromString([In(), MarshalAs(UnmanagedType.BStr)] string str);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
		string DumpToString();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(13), TypeLibFunc(TypeLibFuncFlags.FHidden)]
		void Freeze();

        /// <summary>
        /// RootKey picks a registry hive from the SDK's enum, and Opt defaults to pinvNoOptions
        /// when left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
		void LoadFromRegistry([In()] pinvRegistryKeyConstants RootKey, [In(), MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);

        /// <summary>
        /// Hidden counterpart of LoadFromRegistry, taking the same key and option arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(15)]
		void DumpToRegistry([In()] pinvRegistryKeyConstants RootKey, [In(), MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
		void Rename([In(), MarshalAs(UnmanagedType.BStr)] string OldName, [In(), MarshalAs(UnmanagedType.BStr)] string NewName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
		void Remove([In(), MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(102)]
		void Clear();

        /// <summary>
        /// Returns a new collection typed as this extended interface, so the copy keeps all the
        /// calls declared here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(103)]
        [return: MarshalAs(UnmanagedType.Interface)]
		INamedValues2 Clone();

        [MethodImpl(MethodImplOptions.InternalCall), DispId(104)]
		void Insert([In(), MarshalAs(UnmanagedType.Interface)] NamedValue toInsert);
    }
}
