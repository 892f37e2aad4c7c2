/*
 * Declares COM interop types for an image object, an image collection and two enums of registry
 * constants. The PBImage and PBImages interfaces name their coclasses, so constructing an
 * interface creates the matching class through COM. The extern class methods have no managed body
 * and are dispatched to the registered COM implementation by DispId. The collection returns
 * PBImage objects from Add and Item.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
namespace PBSymLib
{

[ComImport, CoClass(typeof(PBImageClass))]
[Guid("48463B20-C24C-11D4-8135-00C04F556C75")]
public interface PBImage : IDualImage
{
}

[ComImport, CoClass(typeof(PBImagesClass))]
[Guid("48463B21-C24C-11D4-8135-00C04F556C75")]
public interface PBImages : IDualImages
{
}

[Guid("2BB30D76-234D-43F5-80BD-4CA720F8E544")]
public enum PBpinvRegistryKeyConstants
{
	/// <summary>
	/// These are the Windows predefined registry key handles from 0x80000000 upward, written as
	/// signed 32-bit values so they fit an int-based enum.
	/// </summary>
	PBpinvHKEY_CLASSES_ROOT = -2147483648,
	PBpinvHKEY_CURRENT_USER = -2147483647,
	PBpinvHKEY_LOCAL_MACHINE = -2147483646,
	PBpinvHKEY_USERS = -2147483645,
	PBpinvHKEY_PERFORMANCE_DATA = -2147483644,
	PBpinvHKEY_CURRENT_CONFIG = -2147483643,
	PBpinvHKEY_DYN_DATA = -2147483642
}

[Guid("7DB664AF-484D-4E43-9783-36CF4D6D3616")]
public enum PBpinvRegistryOptions
{
	/// <summary>
	/// The nonzero values are distinct powers of two, so options can be combined with bitwise OR;
	/// for example, 1 | 2 gives 3.
	/// </summary>
	PBpinvNoOptions = 0,
	PBpinvIncludeSubkeys = 1,
	PBpinvDoNotCreate = 2,
	PBpinvKeyMustNotExist = 4
}

[TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
[Guid("48463B20-C24C-11D4-8135-00C04F556C75")]
[ClassInterface(ClassInterfaceType.None)]
[ComImport]
public class PBImageClass : IDualImage, PBImage
{
	/// <summary>
	/// Optional object parameters are marshalled as VARIANTs, and the C# compiler passes
	/// Type.Missing for any argument left out.
	/// </summary>
	[DispId(8)]
	public virtual extern void Load([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Link);
	[DispId(9)]
	public virtual extern void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Format, [In][Optional][MarshalAs(UnmanagedType.Struct)] object OverWrite);
}

[TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
[DefaultMember("Item")]
[Guid("48463B21-C24C-11D4-8135-00C04F556C75")]
[ClassInterface(ClassInterfaceType.None)]
[ComImport]
public class PBImagesClass : IDualImages, PBImages, IEnumerable
{
	[DispId(1)]
	[return: MarshalAs(UnmanagedType.Interface)]
	public virtual extern PBImage Add([In][Optional][MarshalAs(UnmanagedType.Struct)] object Index, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Key, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Picture, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Linked);
	[DispId(2)]
	public virtual extern void Clear();
	[DispId(3)]
	public virtual extern void Remove([In][MarshalAs(UnmanagedType.Struct)] object Selector);
	/// <summary>
	/// DispId 0 makes Item the default member, matching the DefaultMember attribute on the class.
	/// </summary>
	[DispId(0)]
	[return: MarshalAs(UnmanagedType.Interface)]
	public virtual extern PBImage Item([In][MarshalAs(UnmanagedType.Struct)] object Selector);
	/// <summary>
	/// DispId -4 is the standard new-enumerator id, and the custom marshaler wraps the returned COM
	/// enumerator as an IEnumerator so foreach works.
	/// </summary>
	[DispId(-4)]
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public virtual extern IEnumerator GetEnumerator();
}
}
