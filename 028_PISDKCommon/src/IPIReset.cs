/*
 * Declares a hidden, IUnknown-based COM interface with one parameterless Reset call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("F6A05E85-DBA5-441D-9788-CE8E75EC3693"), ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface IPIReset
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
    }
}
