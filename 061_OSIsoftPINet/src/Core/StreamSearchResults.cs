/*
 * Extends VariantTableTable with two natively allocated scalars, a block size and an
 * all-attributes flag, whose addresses are exposed as ints for native calls. The constructor
 * allocates each scalar and writes the caller's value into it. Dispose frees both scalars and then
 * always calls the base Dispose, even if freeing throws.
 */
using OSIsoft.PI.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using Microsoft.Win32;

namespace OSIsoft.PI.Net.Core
{
    [System.Reflection.DefaultMember("Item")]
    internal sealed class StreamSearchResults : VariantTableTable
    {
        unsafe private bool* _allAttributes;
        unsafe private int* _blockSize;

        /// <summary>
        /// When new returns null for either scalar, its field is left null instead of throwing. If
        /// anything throws before the constructor completes, the finally block calls
        /// base.Dispose(true) to release the base table's resources.
        /// </summary>
        unsafe public StreamSearchResults(int blockSize, [MarshalAs(UnmanagedType.U1)] bool allAttributes)
        {
            bool constructed = false;
            try
            {
                int* blockSizePointer = (int*)global::Module1.@new(4u);
                int* blockSizePtr;
                if (blockSizePointer != null)
                {
                    *blockSizePointer = blockSize;
                    blockSizePtr = blockSizePointer;
                }
                else
                {
                    blockSizePtr = null;
                }

                this._blockSize = blockSizePtr;
                bool* allAttributesPointer = (bool*)global::Module1.@new(1u);
                bool* allAttributesPtr;
                if (allAttributesPointer != null)
                {
                    *allAttributesPointer = allAttributes;
                    allAttributesPtr = allAttributesPointer;
                }
                else
                {
                    allAttributesPtr = null;
                }

                this._allAttributes = allAttributesPtr;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Returns the address of the native block size, not the value. BlockSize dereferences the
        /// same pointer, so it needs a successful allocation and an undisposed instance.
        /// </summary>
        unsafe public int BlockSizePointer
        {
            get
            {
                return (int)this._blockSize;
            }
        }

        /// <summary>
        /// Returns the address of the native flag as an int, for passing to native code.
        /// </summary>
        unsafe public int AllAttributes
        {
            get
            {
                return (int)this._allAttributes;
            }
        }

        unsafe public int BlockSize
        {
            get
            {
                return *this._blockSize;
            }
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Frees each scalar with the size it was allocated with and nulls its field, so repeated
        /// calls skip anything already freed.
        /// </summary>
        unsafe void ReleaseNative()
        {
            int* freePtr;
            bool* allAttributesPtr = this._allAttributes;
            if (allAttributesPtr != null)
            {
                global::Module1.delete((void*)allAttributesPtr, 1u);
                this._allAttributes = null;
            }

            freePtr = this._blockSize;
            if (freePtr != null)
            {
                global::Module1.delete((void*)freePtr, 4u);
                this._blockSize = null;
            }
        }

        /// <summary>
        /// The try/finally makes sure base disposal runs even if releasing the scalars throws, and
        /// it passes the same disposing flag on to the base class.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Cleanup();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.ReleaseNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
