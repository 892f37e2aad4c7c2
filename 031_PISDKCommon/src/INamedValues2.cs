/*
 * Dual COM interface extending the _NamedValues collection with Rename, Remove, Clear, Clone and
 * Insert at dispatch IDs 100 to 104. Members it shares with the base are redeclared with new,
 * which hides the base declarations. Members flagged TypeLibFunc 0x40 are hidden in type-library
 * browsers but can still be called.
 */
namespace PISDKCommon;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

[ComImport()]
[TypeLibType((System.Int16)4288)]
[Guid("B5546F22-EF21-11D3-BDC7-00C04F779EB2")]
public interface INamedValues2 : _NamedValues
{
    /// <summary>
    /// Dispatch ID -4 is the standard new-enum ID; the custom marshaler wraps the COM enumerator as
    /// an IEnumerator, so foreach works over the collection.
    /// </summary>
    [DispId(-4)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    new System.Collections.IEnumerator GetEnumerator();

    /// <summary>
    /// Value is passed by reference as a VARIANT, and a NamedValue interface is returned.
    /// </summary>
    [DispId(2)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new NamedValue Add([In()][MarshalAs(UnmanagedType.BStr)] string Name, [In()][MarshalAs(UnmanagedType.Struct)] ref object Value);

    /// <summary>
    /// ReplaceDuplicates defaults to true when the caller leaves it out.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new NamedValue Copy([In()][MarshalAs(UnmanagedType.Interface)] NamedValue pnvSource, [In()] bool ReplaceDuplicates = true);

    /// <summary>
    /// Takes a whole NamedValues collection rather than one entry; ReplaceDuplicates again defaults
    /// to true.
    /// </summary>
    [DispId(4)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Merge([In()][MarshalAs(UnmanagedType.Interface)] NamedValues pnvSource, [In()] bool ReplaceDuplicates = true);

    [DispId(9)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetSize([In()] int NewSize);

    [DispId(10)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void LoadFromString([In()][MarshalAs(UnmanagedType.BStr)] string str);

    [DispId(11)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string DumpToString();

    [DispId(13)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Freeze();

    /// <summary>
    /// RootKey and SubKey pick the registry location, and Opt defaults to pinvNoOptions;
    /// DumpToRegistry below takes the same three arguments but is hidden.
    /// </summary>
    [DispId(14)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void LoadFromRegistry([In()] pinvRegistryKeyConstants RootKey, [In()][MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);

    [DispId(15)]
    [TypeLibFunc((System.Int16)0x40)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void DumpToRegistry([In()] pinvRegistryKeyConstants RootKey, [In()][MarshalAs(UnmanagedType.BStr)] string SubKey, [In()] pinvRegistryOptions Opt = pinvRegistryOptions.pinvNoOptions);

    [DispId(100)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Rename([In()][MarshalAs(UnmanagedType.BStr)] string OldName, [In()][MarshalAs(UnmanagedType.BStr)] string NewName);

    [DispId(101)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Remove([In()][MarshalAs(UnmanagedType.BStr)] string Name);

    [DispId(102)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Clear();

    /// <summary>
    /// Returns INamedValues2 rather than the base collection type, so the clone exposes these
    /// members without a cast.
    /// </summary>
    [DispId(103)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INamedValues2 Clone();

    /// <summary>
    /// Takes an existing NamedValue object, unlike Add, which takes a name and a value.
    /// </summary>
    [DispId(104)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Insert([In()][MarshalAs(UnmanagedType.Interface)] NamedValue toInsert);
}
