/*
 * Wraps a native array of 32-bit unsigned values and destroys it on Dispose. The count, the
 * element accessor and the raw pointer all work on the same native array. The indexer reads and
 * writes elements in place through the pointer the native accessor returns.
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
	internal class UInt32Array : IDisposable
    {
        unsafe private uint32Array_t* _core;

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Destroys the array's contents, frees its block, and nulls _core so a second release does
        /// nothing.
        /// </summary>
        unsafe void ReleaseNative()
        {
            uint32Array_t* array = this._core;
            if (array != null)
            {
                uint32Array_t* t = array;
                global::Module1.DestroyUInt32Array(t);
                global::Module1.delete((void*)t, 36u);
                this._core = null;
            }
        }

        unsafe public int Count
        {
            get
            {
                return (int)global::Module1.GetUInt32ArrayCount(this._core);
            }
        }

        /// <summary>
        /// Elements go through an int pointer, which keeps the bit pattern. For example, 4294967295
        /// is stored as -1 and read back as 4294967295. The index is cast to uint with no range
        /// check.
        /// </summary>
        unsafe public uint this[int index]
        {
            get
            {
                return (uint)(*(int*)global::Module1.GetUInt32ArrayElement(this._core, (uint)index));
            }
            set
            {
                *(int*)global::Module1.GetUInt32ArrayElement(this._core, (uint)index) = (int)(value);
            }
        }

        /// <summary>
        /// The raw pointer is valid only until Dispose. Afterward it is null.
        /// </summary>
        unsafe public uint32Array_t* Core
        {
            get
            {
                return this._core;
            }
        }

        unsafe public int Pointer
        {
            get
            {
                return (int)this._core;
            }
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseNative();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        unsafe public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
