/*
 * Wraps a native array of 16-bit values and destroys it on Dispose. The count, the element
 * accessor and the raw pointer all read the same native array. The indexer's setter writes
 * straight into native memory, so changes are visible to any native code holding Core or Pointer.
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
	internal class UInt16Array : IDisposable
    {
        unsafe private uint16Array_t* _core;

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
            uint16Array_t* array = this._core;
            if (array != null)
            {
                uint16Array_t* t = array;
                global::Module1.DestroyUInt16Array(t);
                global::Module1.delete((void*)t, 36u);
                this._core = null;
            }
        }

        unsafe public int Count
        {
            get
            {
                return (int)global::Module1.GetUInt16ArrayCount(this._core);
            }
        }

        /// <summary>
        /// Both get and set work through the element pointer returned by the native accessor. The
        /// index is cast to uint without a range check, so callers must keep it below Count.
        /// </summary>
        unsafe public ushort this[int index]
        {
            get
            {
                return *global::Module1.GetUInt16ArrayElement(this._core, (uint)index);
            }
            set
            {
                *global::Module1.GetUInt16ArrayElement(this._core, (uint)index) = value;
            }
        }

        /// <summary>
        /// The raw pointer is valid only until Dispose. Afterward it is null.
        /// </summary>
        unsafe public uint16Array_t* Core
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
