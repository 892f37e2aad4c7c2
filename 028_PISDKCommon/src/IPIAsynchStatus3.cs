/*
 * Extends the asynchronous-status COM interface with progress, status, result and control calls.
 * Callers read ProgressPercent, Status and Result and can call Cancel. The hidden setters and the
 * SetComplete, SetErrors and Reset calls change the same state from the producer side. Status
 * holds CallStatusConstants flags, so a reader must test bits rather than compare for one value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{
    [Guid("0F59452F-829A-4B99-86E7-941C629EDCA6"), ComImport(), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IPIAsynchStatus3 : _PIAsynchStatus
    {
        [DispId(1)]
        double ProgressPercent
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
            get;
            // The setter is hidden from type-library browsers, but .NET code can still call it.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(1), TypeLibFunc(TypeLibFuncFlags.FHidden)]
            [param: In()]
            set;

        }

        /// <summary>
        /// Values combine flags, e.g. 5 is in progress (1) plus errors (4); test with a bitwise
        /// AND.
        /// </summary>
        [DispId(2)]
        PISDKCommon.CallStatusConstants Status
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(2)]
            [param: In()]
            set;

        }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
		void Cancel();

        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(5)]
		void SetComplete();

        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(6)]
		void SetErrors();

        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(7)]
		void Reset();

        /// <summary>
        /// The result is passed both ways as a VARIANT, so any COM-compatible value can be stored
        /// and read back as object.
        /// </summary>
        [DispId(8)]
        object Result
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(8)]
            [param: In(), MarshalAs(UnmanagedType.Struct)]
            set;

        }

    }
}
