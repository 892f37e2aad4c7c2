/*
 * Declares a COM interface for transactions: Begin returns a transaction ID as a VARIANT, and
 * Commit, Cancel and Rollback end the work.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PISDKCommon
{
    [Guid("8CEC04CE-F919-4DA3-BC37-685897762575"), ComImport(), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPITransaction
    {

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
		object Begin();

        [MethodImpl(MethodImplOptions.InternalCall)]
		void Commit();

        [MethodImpl(MethodImplOptions.InternalCall)]
		void Cancel();

        /// <summary>
        /// The ID is passed as a VARIANT, the same form Begin returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
		void Rollback([In(), MarshalAs(UnmanagedType.Struct)] object varTransactionID);

        /// <summary>
        /// Read-only flag; no setter is declared.
        /// </summary>
        [DispId(5)]
        bool IsDirty
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }

    }
}
