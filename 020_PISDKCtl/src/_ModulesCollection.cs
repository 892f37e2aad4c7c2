/*
 * Declares the COM interface of a module collection: getItem finds a ModuleItem by string key, and
 * getItemCount reports how many items it holds.
 */
namespace PISDKCtl
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	[ComImport, Guid("A41CCDDF-A370-4E79-ACE6-4C72FD80FB91"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
	public interface _ModulesCollection
	{
		/// <summary>
		/// The key is sent as a BSTR by ref, and the result arrives as a ModuleItem interface
		/// pointer. The count below is a 32-bit int, unlike the short key count of _ModuleItem.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809349)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ModuleItem getItem([In, Out, MarshalAs(UnmanagedType.BStr)] ref string key);
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1610809350)]
		int getItemCount();
	}

}
