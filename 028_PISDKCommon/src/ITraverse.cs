/*
 * Declares a hidden COM interface that traverses an object and calls a native callback at each
 * step.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{

    [Guid("DB1D5986-8A3F-11D2-BD40-00C04F779EB2"), ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ITraverse
    {

        /// <summary>
        /// The callback and pass-through values are raw pointers; pPassThru defaults to IntPtr.Zero
        /// and Style to pitrNoOptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Traverse([In()] global::System.IntPtr pCallback, [In()] global::System.IntPtr pPassThru = default(global::System.IntPtr), [In()] PISDKCommon.pitrStyleFlags Style = PISDKCommon.pitrStyleFlags.pitrNoOptions);
    }
}
