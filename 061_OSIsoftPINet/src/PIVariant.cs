/*
 * Holds a private native copy of a variant. The constructor clones the variant it is given and
 * builds a new native PIvariant around the clone, so the caller keeps ownership of the original.
 * The copy is exposed as a pointer or an int address and can be read as a Guid. Dispose destroys
 * and frees the copy.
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
	internal class PIVariant : IDisposable
    {
        unsafe private PIvariant* _variant;

        /// <summary>
        /// The passed variant is cloned, never stored. If new returns null, _variant stays null and
        /// no copy is kept.
        /// </summary>
        unsafe public PIVariant(PIvariant* variant)
        {
            PIvariant* vPtr;
            PIvariant* newPIVariantPtr = (PIvariant*)global::Module1.@new(24u);
            if (newPIVariantPtr != null)
            {
                vPtr = global::Module1.ConstructVariant(newPIVariantPtr, global::Module1.CloneVariant(variant));
            }
            else
            {
                vPtr = null;
            }

            this._variant = vPtr;
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Destroys the variant before freeing its block. Nulling the field makes a repeat release
        /// a no-op.
        /// </summary>
        unsafe void ReleaseNative()
        {
            PIvariant* piVariantRef;
            PIvariant* piVariantPtr = this._variant;
            if (piVariantPtr != null)
            {
                piVariantRef = piVariantPtr;
                global::Module1.DestroyVariant(piVariantRef);
                global::Module1.delete((void*)piVariantRef, 24u);
                this._variant = null;
            }
        }

        /// <summary>
        /// GetVariantGuid returns a nullable Guid. Reading .Value throws InvalidOperationException
        /// when the variant yields no Guid.
        /// </summary>
        unsafe public Guid AsGuid()
        {
            Guid? nullable = global::Module1.GetVariantGuid(this._variant);
            return nullable.Value;
        }

        unsafe public int Pointer
        {
            get
            {
                return (int)this._variant;
            }
        }

        /// <summary>
        /// Returns the raw pointer, which is valid only until Dispose. Afterward it is null.
        /// </summary>
        unsafe public PIvariant* Value
        {
            get
            {
                return this._variant;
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
