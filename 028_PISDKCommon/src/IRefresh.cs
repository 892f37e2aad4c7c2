/*
 * Declares an IUnknown-based COM interface with a single parameterless Refresh call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("B8AEB9C1-5227-11D2-BEFA-0060B0290178"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRefresh
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
		void Refresh();
    }
}
