/*
 * Exposes a font's style through COM. Italic, Strikethrough, Underline, Name, Bold and Size can be
 * read and set, while Application and Parent are read-only.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[ComImport, Guid("3B810F70-F689-11CF-9E3D-00AA003DE8D7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualFont
	{
		[DispId(1)]
		IDualApplication Application { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(2)]
		bool Italic { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

		/// <summary>
		/// Unlike Application, Parent is typed only as an IDispatch object, so callers must cast it
		/// or use late binding to reach its members.
		/// </summary>
		[DispId(3)]
		object Parent { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)] get; }

		[DispId(4)]
		bool Strikethrough { [DispId(4), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(4), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

		[DispId(5)]
		bool Underline { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(5), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

		/// <summary>
		/// The name is marshaled as a BSTR in both directions. Size is a plain 32-bit integer whose
		/// unit the interface does not state.
		/// </summary>
		[DispId(6)]
		string Name { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(6), MethodImpl(MethodImplOptions.InternalCall)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(7)]
		bool Bold { [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(7), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }

		[DispId(8)]
		int Size { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(8), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }
	}
}
