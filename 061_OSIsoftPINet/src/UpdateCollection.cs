/*
 * Holds a batch of native update data: a data array of entries and two numeric arrays that
 * parallel it, plus scalar settings (consumer id, clear flag, max count, max remove) exposed as
 * int addresses. GetAt reads the same index from all three arrays, so entry i lines up a data
 * block with its primary and secondary ids. _data marks whether the instance is live:
 * ThrowIfDisposed checks it, and ReleaseNative frees everything only when it is non-null.
 */
using OSIsoft.PI.Resources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using Microsoft.Win32;

namespace OSIsoft.PI.Net
{
	internal class UpdateCollection : IDisposable
    {
        unsafe private piData* _data;
        unsafe private PInumArray_t* _primaryIDs;
        unsafe private PInumArray_t* _secondaryIDs;
        unsafe private uint* _consumerID;
        unsafe private bool* _clear;
        unsafe private int* _maxCount;
        unsafe private int* _maxRemove;

        /// <summary>
        /// _data is the only field checked. Once ReleaseNative has nulled it, every guarded
        /// accessor throws ObjectDisposedException.
        /// </summary>
        unsafe private void ThrowIfDisposed()
        {
            piData* piDataRef = this._data;
            if (piDataRef == null)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Every block is freed together under the _data check, each with its allocation size. All
        /// fields are nulled afterward, so a second call does nothing.
        /// </summary>
        unsafe void ReleaseNative()
        {
            piData* piDataPtr = this._data;
            if (piDataPtr != null)
            {
                piData* piDataRef = piDataPtr;
                global::Module1.DestroyDataArray(piDataRef);
                global::Module1.delete((void*)piDataRef, 36u);
                PInumArray_t* piPrimaryPtr = this._primaryIDs;
                if (piPrimaryPtr != null)
                {
                    global::Module1.DestroyNumArray(piPrimaryPtr);
                    global::Module1.delete((void*)piPrimaryPtr, 36u);
                }
                PInumArray_t* piSecondaryPtr = this._secondaryIDs;
                if (null != piSecondaryPtr)
                {
                    global::Module1.DestroyNumArray(piSecondaryPtr);
                    global::Module1.delete((void*)piSecondaryPtr, 36u);
                }
                global::Module1.delete((void*)this._consumerID, 4u);
                global::Module1.delete((void*)this._clear, 1u);
                global::Module1.delete((void*)this._maxCount, 4u);
                global::Module1.delete((void*)this._maxRemove, 4u);
                this._data = null;
                this._primaryIDs = null;
                this._secondaryIDs = null;
                this._consumerID = null;
                this._clear = null;
                this._maxCount = null;
                this._maxRemove = null;
            }
        }

        unsafe public piData* Data
        {
            get
            {
                this.ThrowIfDisposed();
                return this._data;
            }
        }

        unsafe public PInumArray_t* PrimaryIDs
        {
            get
            {
                this.ThrowIfDisposed();
                return this._primaryIDs;
            }
        }

        unsafe public PInumArray_t* SecondaryIDs
        {
            get
            {
                this.ThrowIfDisposed();
                return this._secondaryIDs;
            }
        }

        /// <summary>
        /// This property and the other scalar getters skip the disposal check and return native
        /// addresses as ints. After release they return 0.
        /// </summary>
        unsafe public int ConsumerID
        {
            get
            {
                return (int)this._consumerID;
            }
        }

        unsafe public int Clear
        {
            get
            {
                return (int)this._clear;
            }
        }

        unsafe public int MaxCount
        {
            get
            {
                return (int)this._maxCount;
            }
        }

        unsafe public int MaxRemove
        {
            get
            {
                return (int)this._maxRemove;
            }
        }

        /// <summary>
        /// The count comes from the secondary id array, without a disposal check. The data and
        /// primary arrays are read at the same indexes, so all three must share this length.
        /// </summary>
        unsafe public int Count
        {
            get
            {
                return (int)(global::Module1.GetNumArrayCount(this._secondaryIDs));
            }
        }

        /// <summary>
        /// Returns the element of the secondary id array at index. The index is not checked against
        /// Count.
        /// </summary>
        unsafe public int GetEventUpdateTypeAt(int index)
        {
            this.ThrowIfDisposed();
            return *global::Module1.GetNumArrayElement(this._secondaryIDs, (uint)index);
        }

        /// <summary>
        /// Returns the element of the primary id array at index. The index is not checked against
        /// Count.
        /// </summary>
        unsafe public int GetEventStreamIdAt(int index)
        {
            this.ThrowIfDisposed();
            return *global::Module1.GetNumArrayElement(this._primaryIDs, (uint)index);
        }

        /// <summary>
        /// Reads entry index from all three arrays. ToByteArray turns the native data entry into a
        /// managed byte array, and the disposal check runs before each array access.
        /// </summary>
        unsafe public void GetAt(int index, out int sourceId, out int databaseFlag, out byte[] data)
        {
            this.ThrowIfDisposed();
            int* databaseFlagElement;
            int* sourceIdElement;
            piData* piDataRef = this._data;
            data = global::Module1.ToByteArray(global::Module1.GetDataArrayAt(piDataRef, (uint)index));
            this.ThrowIfDisposed();
            sourceIdElement = global::Module1.GetNumArrayElement(this._primaryIDs, (uint)index);
            sourceId = *sourceIdElement;
            this.ThrowIfDisposed();
            databaseFlagElement = global::Module1.GetNumArrayElement(this._secondaryIDs, (uint)index);
            databaseFlag = *databaseFlagElement;
        }

        /// <summary>
        /// When disposing is true, release goes through Cleanup. When it is false, ReleaseNative is
        /// called directly. Both paths end in the same release.
        /// </summary>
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

        unsafe public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
