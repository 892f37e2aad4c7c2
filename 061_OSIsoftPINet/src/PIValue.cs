/*
 * Owns one native PIvalue, which is constructed along with the instance and destroyed and freed on
 * Dispose. Its address is exposed as an int for native calls, and GetValue reads its current
 * content back as a managed object through ReadValue.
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
	internal class PIValue : IDisposable
    {
        unsafe private PIvalue* _value;

        /// <summary>
        /// If new returns null, _value stays null instead of throwing.
        /// </summary>
        unsafe public PIValue()
        {
            PIvalue* valuePtr;
            PIvalue* newPIValuePtr = (PIvalue*)global::Module1.@new(16u);
            if (newPIValuePtr != null)
            {
                valuePtr = global::Module1.ConstructValue(newPIValuePtr);
            }
            else
            {
                valuePtr = null;
            }

            this._value = valuePtr;
        }

        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Destroys the value before freeing its block. Nulling the field makes a second release a
        /// no-op.
        /// </summary>
        unsafe void ReleaseNative()
        {
            PIvalue* value = this._value;
            if (value != null)
            {
                PIvalue* piValueRef = value;
                global::Module1.DestroyValue(piValueRef);
                global::Module1.delete((void*)piValueRef, 16u);
                this._value = null;
            }
        }

        unsafe public int Pointer
        {
            get
            {
                return (int)this._value;
            }
        }

        /// <summary>
        /// Reads through _value, so it needs an undisposed instance.
        /// </summary>
        unsafe public object GetValue()
        {
            return global::Module1.ReadValue(this._value);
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
