/*
 * Wraps a native variant array that it releases on Dispose. It exposes the array's address, its
 * element count, and each element converted to a managed object through VariantToObject.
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
	internal class PIvariantArray : IDisposable
    {
        unsafe private PIvariantarray_t* _array;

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
            PIvariantarray_t* array = this._array;
            if (array != null)
            {
                PIvariantarray_t* t = array;
                global::Module1.DestroyVariantArray(t);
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
        /// The index is cast to uint with no range check against Count. For example, -1 becomes
        /// 4294967295, so callers must keep it within 0..Count-1.
        /// </summary>
        unsafe public object this[int index]
        {
            get
            {
                return global::Module1.VariantToObject(global::Module1.GetVariantArrayAt(this._array, (uint)index));
            }
        }

        unsafe public int Count
        {
            get
            {
                return (int)global::Module1.GetVariantArrayCount(this._array);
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
