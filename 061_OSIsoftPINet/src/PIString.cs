/*
 * Owns one native PIstring that is constructed with the instance and destroyed on Dispose. Callers
 * can pass its address as an int or pointer, or convert its content to a managed string. ToIntPtr
 * hands ownership to the caller, who must then free the string with the static Destroy, because
 * this instance no longer releases it.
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
	internal class PIString : IDisposable
    {
        unsafe private PIstring* _string;

        /// <summary>
        /// If new returns null, _string stays null instead of throwing.
        /// </summary>
        unsafe public PIString()
        {
            PIstring* stringPtr;
            PIstring* newStringPtr = (PIstring*)global::Module1.@new(8u);
            if (newStringPtr != null)
            {
                stringPtr = global::Module1.ConstructString(newStringPtr);
            }
            else
            {
                stringPtr = null;
            }

            this._string = stringPtr;
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Destroys the string before freeing its block with the allocation size. Nulling the field
        /// makes repeat calls no-ops.
        /// </summary>
        unsafe void ReleaseNative()
        {
            PIstring* s = this._string;
            if (s != null)
            {
                PIstring* piStringRef = s;
                global::Module1.DestroyString(piStringRef);
                global::Module1.delete((void*)piStringRef, 8u);
                this._string = null;
            }
        }

        unsafe public int Pointer
        {
            get
            {
                return (int)this._string;
            }
        }

        unsafe public PIstring* Value
        {
            get
            {
                return this._string;
            }
        }

        /// <summary>
        /// Converts whatever the native string holds at the time of the call. It requires a
        /// non-null _string, so it must not be used after ToIntPtr or Dispose.
        /// </summary>
        unsafe public override string ToString()
        {
            return global::Module1.ToManagedString(this._string);
        }

        /// <summary>
        /// Clears the field before returning the pointer, so this instance's Dispose will not
        /// destroy a string the caller now owns.
        /// </summary>
        unsafe public IntPtr ToIntPtr()
        {
            void* ptr = this._string;
            this._string = null;
            return new IntPtr(ptr);
        }

        /// <summary>
        /// Static release for a pointer obtained from ToIntPtr. It uses the same destroy-then-free
        /// order as ReleaseNative, and IntPtr.Zero is ignored.
        /// </summary>
        unsafe public static void Destroy(IntPtr stringPtr)
        {
            PIstring* s = (PIstring*)(void*)stringPtr;
            if (s != null)
            {
                PIstring* piStringRef = s;
                global::Module1.DestroyString(piStringRef);
                global::Module1.delete((void*)piStringRef, 8u);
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
