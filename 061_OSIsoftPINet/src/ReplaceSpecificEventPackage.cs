/*
 * Holds native arguments for a replace-specific-event call: a stream id scalar, a native event
 * list, and a static mode byte shared by every instance. The getters expose these as int addresses
 * for native calls. Dispose frees only the per-instance memory.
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
	internal class ReplaceSpecificEventPackage : IDisposable
    {
        void Cleanup()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// _streamId guards the event list as well, so the list is destroyed only while the stream
        /// id is still held. The static _mode is never freed here.
        /// </summary>
        unsafe void ReleaseNative()
        {
            int* streamIdPtr = this._streamId;
            if (streamIdPtr != null)
            {
                global::Module1.delete((void*)streamIdPtr, 4u);
                PIeventList_t* piEvents = this._events;
                if (piEvents != null)
                {
                    global::Module1.DestroyEventList(piEvents);
                    global::Module1.delete((void*)piEvents, 36u);
                }
                this._streamId = null;
                this._events = null;
            }
        }

        unsafe public int StreamId
        {
            get
            {
                return (int)this._streamId;
            }
        }

        unsafe public int Events
        {
            get
            {
                return (int)this._events;
            }
        }

        /// <summary>
        /// Returns the address of the static byte, which is the same for all instances and
        /// unaffected by Dispose.
        /// </summary>
        unsafe public int Mode
        {
            get
            {
                return (int)ReplaceSpecificEventPackage._mode;
            }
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

        private unsafe int* _streamId;

        private unsafe PIeventList_t* _events;

		private static unsafe byte* _mode;
    }
}
