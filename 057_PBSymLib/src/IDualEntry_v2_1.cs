/*
 * Declares the base COM interface for an entry, with read-only Application, Parent, Type and Label
 * plus the Execute and SetLabel methods; IDualEntry_v2_3 and IDualEntry build on it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3B810F86-F689-11CF-9E3D-00AA003DE8D7")]
	public interface IDualEntry_v2_1
	{
		[DispId(1)]
		IDualApplication Application { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(2)]
		IDualProcBook Parent { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(3)]
		int Type { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(5)]
		string Label { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		/// <summary>
		/// varIsNew is passed as a VARIANT and the bool result is the method's return value. An
		/// error HRESULT is thrown as an exception rather than returned.
		/// </summary>
		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		bool Execute([In][MarshalAs(UnmanagedType.Struct)] object varIsNew);

		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		bool SetLabel([In][MarshalAs(UnmanagedType.BStr)] string lpszLabel);
	}
}
