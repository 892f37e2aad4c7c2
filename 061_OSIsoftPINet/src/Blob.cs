/*
 * Owns one natively allocated PIblob and frees it through ReleaseNative, whether the object is
 * disposed or finalized. The blob is either built empty or constructed from an existing native
 * blob. Callers reach it through Data or Pointer, or copy it out with ToByteArray. After release,
 * Data returns null and Pointer returns 0.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PI.Net
{
    internal class Blob : IDisposable
    {
        private unsafe PIblob *_blob;

        /// <summary>
        /// Allocates raw native storage and constructs a blob in it from BlobValue(data). If the
        /// allocation returns null, no construction runs and _blob stays null.
        /// </summary>
        public unsafe Blob(PIblob* data)
        {
            PIblob* pPIblob;
            PIblob* ptr = (PIblob*) Module1.@new(8u);
            if (ptr != null)
            {
                pPIblob = Module1.PIblob_construct(ptr, Module1.BlobValue(data));
            }
            else
            {
                pPIblob = null;
            }
            this._blob = pPIblob;
        }

        /// <summary>
        /// Uses the same allocation pattern as the other constructor, but constructs an empty blob.
        /// </summary>
        public unsafe Blob()
        {
            PIblob* pPIblob;
            PIblob* ptr = (PIblob*) Module1.@new(8u);
            if (ptr != null)
            {
                pPIblob = Module1.PIblob_construct(ptr);
            }
            else
            {
                pPIblob = null;
            }
            this._blob = pPIblob;
        }

        #region IDisposable Members
        /// <summary>
        /// Runs the native destructor first and then frees the storage with the same size used at
        /// allocation. Nulling _blob turns any later call into a no-op, so a repeated Dispose frees
        /// nothing twice.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            PIblob* blob = this._blob;
            if (0 != (int) blob)
            {
                PIblob* ptr2 = blob;
                Module1.PIblob_destructor(ptr2);
                Module1.delete(ptr2, 8u);
                this._blob = null;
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

        ~Blob()
        {
            Dispose(false);
        }

        /// <summary>
        /// Suppressing finalization after the release means the finalizer will not run again for
        /// this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        public unsafe PIblob* Data
        {
            get
            {
                return this._blob;
            }
        }

        public unsafe int Pointer
        {
            get
            {
                return (int) this._blob;
            }
        }

        /// <summary>
        /// Reads from _blob, so call it before Dispose; after Dispose the field is null.
        /// </summary>
        public unsafe byte[] ToByteArray()
        {
            return Module1.ToByteArray(this._blob);
        }
    }
}
