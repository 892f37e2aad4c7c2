/*
 * Owns one native table, which it allocates with Module1.new and constructs with fixed arguments.
 * Pointer exposes the table's address. Dispose releases it through Cleanup when disposing is true
 * and through ReleaseNative otherwise.
 */
using OSIsoft.PI.Resources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using Microsoft.Win32;

namespace OSIsoft.PI.Net
{
	internal partial class ValueTable : IDisposable
    {
        /// <summary>
        /// The native table address; valid only until Dispose.
        /// </summary>
        unsafe public IntPtr Pointer
        {
            // Returns IntPtr.Zero when allocation returned null.
            get
            {
                return (IntPtr)this._table;
            }
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Cleanup();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag checked in finally frees the raw block if ConstructTable throws. If new returns
        /// null, _table stays null instead of throwing.
        /// </summary>
        unsafe public ValueTable()
        {
            PItable_t* table;
            bool constructed = false;
            PItable_t* piTablePtr = (PItable_t*)(void*)global::Module1.@new(128u);
            try
            {
                if (piTablePtr != null)
                {
                    table = global::Module1.ConstructTable(piTablePtr, 0u, 8u, false);
                }
                else
                {
                    table = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    global::Module1.delete((void*)piTablePtr, 128u);
                }
            }
            this._table = table;
        }

		private unsafe PItable_t* _table;
    }
}
