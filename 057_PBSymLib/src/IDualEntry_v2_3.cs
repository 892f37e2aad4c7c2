/*
 * Extends the entry interface with Level, Action and Directory plus SetLevel and DefineAction. It
 * first repeats every IDualEntry_v2_1 member with new so their vtable slots stay in front.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	[ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("2CB883B6-C492-11D4-8241-00C04F54000C")]
	public interface IDualEntry_v2_3 : PBSymLib.IDualEntry_v2_1
	{
		[DispId(1)]
		new IDualApplication Application { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(2)]
		new IDualProcBook Parent { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(3)]
		new int Type { [DispId(3), MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(5)]
		new string Label { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
		new bool Execute([In][MarshalAs(UnmanagedType.Struct)] object varIsNew);

		[DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
		new bool SetLabel([In][MarshalAs(UnmanagedType.BStr)] string lpszLabel);

		/// <summary>
		/// Level is read-only here and changes through SetLevel, which takes a 16-bit value
		/// matching this short getter.
		/// </summary>
		[DispId(7)]
		short Level { [DispId(7), MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(8)]
		string Action { [DispId(8), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(9)]
		string Directory { [DispId(9), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
		void SetLevel([In] short newLevel);

		/// <summary>
		/// Action and Directory are get-only in this interface, and this call takes new values for
		/// both along with lType in a single step. Both strings travel as BSTRs.
		/// </summary>
		[DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
		bool DefineAction([In] int lType, [In][MarshalAs(UnmanagedType.BStr)] string lpszAction, [In][MarshalAs(UnmanagedType.BStr)] string lpszDirectory);
	}
}
