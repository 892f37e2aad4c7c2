/*
 * Extends the NamedValue COM interface with calls to rename an entry and to detach it, reached
 * through the dual interface by DispIds 100 and 101.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [ComImport(), DefaultMember("Value"), Guid("B5546F21-EF21-11D3-BDC7-00C04F779EB2"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface INamedValue2 : NamedValue
    {

        [MethodImpl(MethodImplOptions.InternalCall), DispId(100)]
		void Rename([In(), MarshalAs(UnmanagedType.BStr)] string NewName);

        [MethodImpl(MethodImplOptions.InternalCall), DispId(101)]
		void Detach();
    }
}
