/*
 * Wraps a native PIblobArray constructed from a caller-supplied one, and frees it on Dispose or
 * finalization. Count and the indexer forward to Module1 on the owned array. The indexer returns
 * raw PIblob pointers, which ReadEvents.CreateFromBlobArray turns into per-stream event sets.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PI.Net
{
    internal class BlobArray : IDisposable
    {
        private unsafe PIblobArray *_core;

        /// <summary>
        /// Allocates native storage and constructs the array from BlobArrayValue(data). A null
        /// allocation leaves _core null.
        /// </summary>
        public unsafe BlobArray(PIblobArray* data)
        {
            PIblobArray* pPIblobArray;
            PIblobArray* ptr = (PIblobArray*) Module1.@new(36u);
            if (ptr != null)
            {
                pPIblobArray = Module1.PIblobArray_construct(ptr, Module1.BlobArrayValue(data));
            }
            else
            {
                pPIblobArray = null;
            }
            this._core = pPIblobArray;
        }

        #region IDisposable Members
        /// <summary>
        /// Destroys the array, frees it with its allocation size, and nulls the field so a second
        /// release does nothing.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            PIblobArray* pcore = this._core;
            if (pcore != null)
            {
                PIblobArray* ptr2 = pcore;
                Module1.PIblobArray_destructor(ptr2);
                Module1.delete(ptr2, 36u);
                this._core = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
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

        ~BlobArray()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        public unsafe PIblobArray* Core
        {
            get
            {
                return this._core;
            }
        }

        public unsafe int Pointer
        {
            get
            {
                return (int) this._core;
            }
        }

        /// <summary>
        /// The index is cast to uint before the native lookup, so a negative index becomes a large
        /// unsigned value. Keep indexes within 0..Count-1.
        /// </summary>
        public unsafe PIblob* this[int index]
        {
            get
            {
                return Module1.BlobAt(this._core, (uint) index);
            }
        }

        /// <summary>
        /// The native element count is narrowed to int for managed loops.
        /// </summary>
        public unsafe int Count
        {
            get
            {
                return (int) Module1.BlobCount(this._core);
            }
        }
    }
}
