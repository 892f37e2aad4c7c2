/*
 * Defines the newest COM view of a single entry. It repeats every member of IDualEntry_v2_3 with
 * new, in their declared order, and then adds a readable and writable Options property typed as
 * pbLinkOptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("AA1A6D8F-CFD4-48B5-8C41-F8EC1B2443EF")]
	public interface IDualEntry : PBSymLib.IDualEntry_v2_3
	{
		[DispId(1)]
		new IDualApplication Application { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(2)]
		new IDualProcBook Parent { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(3)]
		new int Type { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] get; }

		/// <summary>
		/// Label sits before Execute even though its DispId is higher. The vtable follows
		/// declaration order while DispIds only matter for IDispatch calls, so this order must
		/// match the base interfaces.
		/// </summary>
		[DispId(5)]
		new string Label { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		new bool Execute([In][MarshalAs(UnmanagedType.Struct)] object varIsNew);

		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		new bool SetLabel([In][MarshalAs(UnmanagedType.BStr)] string lpszLabel);

		[DispId(7)]
		new short Level { [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(8)]
		new string Action { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(9)]
		new string Directory { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
		new void SetLevel([In] short newLevel);

		[DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
		new bool DefineAction([In] int lType, [In][MarshalAs(UnmanagedType.BStr)] string lpszAction, [In][MarshalAs(UnmanagedType.BStr)] string lpszDirectory);

		/// <summary>
		/// This is the only member added at this level. Its getter and setter share DispId 12 and
		/// take the last vtable slots, so any new member would have to go after it.
		/// </summary>
		[DispId(12)]
		pbLinkOptions Options { [DispId(12), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(12), MethodImpl(MethodImplOptions.InternalCall)][param: In] set; }
	}
}
