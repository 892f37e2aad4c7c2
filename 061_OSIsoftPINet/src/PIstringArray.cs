/*
 * Wraps a native string array that it releases on Dispose. It exposes the array's address, its
 * element count, and each element converted to a managed string through Module1.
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
    internal class PIstringArray : IDisposable
    {
        unsafe private PIstringArray_t* _array;

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Destroys the array's contents, frees its block, and nulls the field so later calls do
        /// nothing.
        /// </summary>
        unsafe void ReleaseNative()
        {
            PIstringArray_t* array = this._array;
            if (array != null)
            {
                PIstringArray_t* t = array;
                global::Module1.DestroyStringArray(t);
                global::Module1.delete((void*)t, 36u);
                this._array = null;
            }
        }

        unsafe public int Pointer
        {
            get
            {
                return (int)this._array;
            }
        }

        /// <summary>
        /// Asks the native array for its count on every read, with no caching.
        /// </summary>
        unsafe public int Count
        {
            get
            {
                return (int)global::Module1.GetStringArrayCount(this._array);
            }
        }

        /// <summary>
        /// The index is cast to uint and passed to the native accessor without a check against
        /// Count, so callers must keep it within 0..Count-1. A negative index becomes a large
        /// unsigned value.
        /// </summary>
        unsafe public string this[int index]
        {
            get
            {
                return global::Module1.ToManagedString(global::Module1.GetStringArrayAt(this._array, (uint)index));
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
