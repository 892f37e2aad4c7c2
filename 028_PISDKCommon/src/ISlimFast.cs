/*
 * Declares an IUnknown-based COM interface with one SlimFast call whose Reserved argument defaults
 * to 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("AE619C61-1793-11D2-80EE-00A0240B7FDC"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISlimFast
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
		void SlimFast([In()] int Reserved = 0);
    }
}
