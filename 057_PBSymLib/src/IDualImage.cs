/*
 * Loads an image from a file and saves it under a file name through COM, with the extra arguments
 * passed as optional VARIANTs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("6A8B2F20-B4C5-11D4-812F-00C04F556C75")]
	public interface IDualImage
	{
		[DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
		void Load([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][MarshalAs(UnmanagedType.Struct), Optional] object Link);

		/// <summary>
		/// Format and OverWrite are optional, so C# callers may omit them and leave their handling
		/// to the COM side.
		/// </summary>
		[DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
		void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string FileName, [In][MarshalAs(UnmanagedType.Struct), Optional] object Format, [In][MarshalAs(UnmanagedType.Struct), Optional] object OverWrite);
	}
}
