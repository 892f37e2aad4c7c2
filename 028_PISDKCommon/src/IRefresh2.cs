/*
 * Extends IRefresh with a call that refreshes to a given depth.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("1C0B5B31-E883-48E2-B62F-F8DA1D9ED201"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRefresh2 : IRefresh
    {

        /// <summary>
        /// Refresh is declared again because a .NET COM interface must list its base members itself
        /// to keep the vtable slot order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
		void Refresh();

        [MethodImpl(MethodImplOptions.InternalCall)]
		void RefreshToDepth([In()] int depth);
    }
}
