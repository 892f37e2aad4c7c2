namespace PISDKCommon
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass wrapper for a COM object. The Guid is the class ID used to create the object, so it
    /// must match the registered coclass. FCanCreate lets clients create it directly with new.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("A95A7C8E-E3A8-4FF9-97D0-434467B715FD"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class MTNVSClass : _MTNVS, MTNVS, INamedValues2, INameResolver, IRefresh, ISlimFast, ITraverse
    {
        /// <summary>
        /// The DispIds on the MT members must match the COM type library, because late-bound
        /// callers dispatch by these numbers, not by name. This group uses 202 and up.
        /// </summary>
        [DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MTNV MTAdd([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        [DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MTNV MTCopy([In, MarshalAs(UnmanagedType.Interface)] MTNV pmtnvSource, [In] bool ReplaceDuplicates = true);
        [DispId(0xcc)]
        public virtual extern void MTMerge([In, MarshalAs(UnmanagedType.Interface)] MTNVS pmtnvSource, [In] bool ReplaceDuplicates = true);
        /// <summary>
        /// FHidden only hides the member from type library browsers. It stays callable.
        /// </summary>
        [DispId(0xd1), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void MTSetSize([In] int NewSize);
        [DispId(210)]
        public virtual extern void MTLoadFromString([In, MarshalAs(UnmanagedType.BStr)] string str);
        [DispId(0xd3)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string MTDumpToString();
        [DispId(0xd5), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void MTFreeze();
        /// <summary>
        /// The registry key and options enums go to the COM side unchanged.
        /// </summary>
        [DispId(0xd6)]
        public virtual extern void MTLoadFromRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [DispId(0xd7), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void MTDumpToRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [DispId(0xda)]
        public virtual extern void MTRename([In, MarshalAs(UnmanagedType.BStr)] string OldName, [In, MarshalAs(UnmanagedType.BStr)] string NewName);
        [DispId(0xdb)]
        public virtual extern void MTRemove([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(220)]
        public virtual extern void MTClear();
        [DispId(0xdd)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern MTNVS MTClone();
        [DispId(0xde)]
        public virtual extern void MTInsert([In, MarshalAs(UnmanagedType.Interface)] MTNV toInsert);
        /// <summary>
        /// The custom marshaler wraps the COM IEnumVARIANT in a .NET IEnumerator, which is what
        /// lets foreach walk the collection.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// These members carry no DispId and are reached through the interfaces this class
        /// implements. They mirror the MT members above, but return NamedValue and NamedValues
        /// types instead of MTNV and MTNVS.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern NamedValue Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern NamedValue Copy([In, MarshalAs(UnmanagedType.Interface)] NamedValue pnvSource, [In] bool ReplaceDuplicates = true);
        public virtual extern void Merge([In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In] bool ReplaceDuplicates = true);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void SetSize([In] int NewSize);
        public virtual extern void LoadFromString([In, MarshalAs(UnmanagedType.BStr)] string str);
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string DumpToString();
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Freeze();
        public virtual extern void LoadFromRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void DumpToRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        public virtual extern void Rename([In, MarshalAs(UnmanagedType.BStr)] string OldName, [In, MarshalAs(UnmanagedType.BStr)] string NewName);
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);
        public virtual extern void Clear();
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern INamedValues2 Clone();
        public virtual extern void Insert([In, MarshalAs(UnmanagedType.Interface)] NamedValue toInsert);
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Resolve([In, MarshalAs(UnmanagedType.BStr)] string Name);
        public virtual extern void Refresh();
        public virtual extern void SlimFast([In] int Reserved = 0);
        /// <summary>
        /// pCallback and pPassThru are raw native pointers handed to the COM side as they are. The
        /// callback must stay valid for the whole call.
        /// </summary>
        public virtual extern void Traverse([In] IntPtr pCallback, [In] IntPtr pPassThru = default(IntPtr), [In] pitrStyleFlags Style = pitrStyleFlags.pitrNoOptions);
    }

    /// <summary>
    /// DefaultMember("Value") marks Value as the default member for late-bound and indexer-style
    /// access. This class has no FCanCreate flag, so instances are expected to come back from
    /// collection calls rather than from new.
    /// </summary>
    [ComImport, Guid("A6CCC641-5F6C-11D4-BDF9-00C04F779EB2"), ClassInterface(ClassInterfaceType.None), DefaultMember("Value")]
    public class NamedValue2Class : INamedValue2, NamedValue2, IRefresh, ISlimFast
    {
        [DispId(0)]
        public virtual extern object Value { [return: MarshalAs(UnmanagedType.Struct)] get; [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        [DispId(1)]
        public virtual extern string Name { [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(100)]
        public virtual extern void Rename([In, MarshalAs(UnmanagedType.BStr)] string NewName);
        /// <summary>
        /// Detach uses DispId 0x65, next to Rename at 100. Both numbers must stay in line with the
        /// type library.
        /// </summary>
        [DispId(0x65)]
        public virtual extern void Detach();
        public virtual extern void Refresh();
        public virtual extern void SlimFast([In] int Reserved = 0);
    }

#if !PISDK_STANDIN // the stand-in's NamedValuesClass (stubs/PISDK) is built in place of this [ComImport] shell
    /// <summary>
    /// Collection coclass with its own class ID. Its DispIds start at 2, separate from the MT
    /// numbering used in MTNVSClass.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("010F0971-5A49-11D1-8088-00A0240B7FDC")]
    public class NamedValuesClass : _NamedValues, NamedValues, INamedValues2, INameResolver, IRefresh, ISlimFast, ITraverse, IEnumerable
    {
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM. COM clients find the enumerator through this number, so For
        /// Each in late-bound code depends on it.
        /// </summary>
        [DispId(-4), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern NamedValue Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern NamedValue Copy([In, MarshalAs(UnmanagedType.Interface)] NamedValue pnvSource, [In] bool ReplaceDuplicates = true);
        [DispId(4)]
        public virtual extern void Merge([In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In] bool ReplaceDuplicates = true);
        [DispId(9), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void SetSize([In] int NewSize);
        [DispId(10)]
        public virtual extern void LoadFromString([In, MarshalAs(UnmanagedType.BStr)] string str);
        [DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string DumpToString();
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(13)]
        public virtual extern void Freeze();
        [DispId(14)]
        public virtual extern void LoadFromRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(15)]
        public virtual extern void DumpToRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        /// <summary>
        /// These explicit INamedValues2 implementations give that interface its own vtable entries,
        /// separate from the public members above. Calls made through INamedValues2 arrive here.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        extern IEnumerator INamedValues2.GetEnumerator();
        [return: MarshalAs(UnmanagedType.Interface)]
        extern NamedValue INamedValues2.Add([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        [return: MarshalAs(UnmanagedType.Interface)]
        extern NamedValue INamedValues2.Copy([In, MarshalAs(UnmanagedType.Interface)] NamedValue pnvSource, [In] bool ReplaceDuplicates = true);
        extern void INamedValues2.Merge([In, MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In] bool ReplaceDuplicates = true);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern void INamedValues2.SetSize([In] int NewSize);
        extern void INamedValues2.LoadFromString([In, MarshalAs(UnmanagedType.BStr)] string str);
        [return: MarshalAs(UnmanagedType.BStr)]
        extern string INamedValues2.DumpToString();
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern void INamedValues2.Freeze();
        extern void INamedValues2.LoadFromRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        extern void INamedValues2.DumpToRegistry([In] pinvRegistryKeyConstants RootKey, [In, MarshalAs(UnmanagedType.BStr)] string SubKey, [In] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);
        public virtual extern void Rename([In, MarshalAs(UnmanagedType.BStr)] string OldName, [In, MarshalAs(UnmanagedType.BStr)] string NewName);
        public virtual extern void Remove([In, MarshalAs(UnmanagedType.BStr)] string Name);
        public virtual extern void Clear();
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern INamedValues2 Clone();
        public virtual extern void Insert([In, MarshalAs(UnmanagedType.Interface)] NamedValue toInsert);
        /// <summary>
        /// Resolve returns a VARIANT marshalled to object, so callers must check its runtime type.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Resolve([In, MarshalAs(UnmanagedType.BStr)] string Name);
        public virtual extern void Refresh();
        public virtual extern void SlimFast([In] int Reserved = 0);
        public virtual extern void Traverse([In] IntPtr pCallback, [In] IntPtr pPassThru = default(IntPtr), [In] pitrStyleFlags Style = pitrStyleFlags.pitrNoOptions);
    }
#endif
}
