/*
 * Process-wide, lazily created wrapper around a native buffer-manager singleton, obtained for the
 * managed thread id that first reads Instance. Dispose asks the native side to remove the buffers
 * belonging to the current app domain and thread. The IntPtr passed to FinalizeBuffer and
 * ConvertToString is treated as a PIstring pointer. ConvertToString reads it into a managed
 * string. FinalizeBuffer reports it to the manager, then destroys and frees it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Native;

namespace OSIsoft.PI.Net
{
    internal class BufferManager : IDisposable
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory uses thread-safe execution-and-publication mode, so
        /// CreateInstance runs at most once even when several threads reach Instance together.
        /// </summary>
        private static Lazy<BufferManager> _manager;
        private unsafe BufferManagerSingleton* _singleton;

        static BufferManager()
        {
            _manager = new Lazy<BufferManager>(CreateInstance);
        }

        private static BufferManager CreateInstance()
        {
            return new BufferManager();
        }

        private unsafe BufferManager()
        {
            // The native singleton is requested with the id of whichever thread first triggers
            // Instance.
            this._singleton = Module1.BufferManagerSingleton_Instance(Thread.CurrentThread.ManagedThreadId);
            ExecutionTrace.TraceCreateBufferManager();
        }

        #region IDisposable Members
        private unsafe void ReleaseNative()
        {
            BufferManagerSingleton* singleton = this._singleton;
            if (singleton != null)
            {
                // Removal uses the app domain and thread ids of the thread running Dispose or the
                // finalizer. That thread need not be the one that created the instance.
                Module1.BufferManagerSingleton_RemoveBuffers(AppDomain.CurrentDomain.Id, Thread.CurrentThread.ManagedThreadId);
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

        ~BufferManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public static BufferManager Instance
        {
            get
            {
                return _manager.Value;
            }
        }

        /// <summary>
        /// The order matters: the manager is told about the buffer before the string is destroyed
        /// and freed. Once this returns, the pointer must not be used again, including by
        /// ConvertToString.
        /// </summary>
        public static unsafe void FinalizeBuffer(IntPtr bufferID)
        {
            PIstring* rhs = (PIstring*)((void*) bufferID);
            Module1.BufferManagerSingleton_FinalizeBuffer(rhs, System.Threading.Thread.CurrentThread.ManagedThreadId);
            if (rhs != null)
            {
                PIstring* ptr2 = rhs;
                Module1.PIstring_destructor(ptr2);
                Module1.delete(ptr2, 8u);
            }
        }

        /// <summary>
        /// Reads the string without releasing it; releasing is left to FinalizeBuffer.
        /// </summary>
        public unsafe string ConvertToString(IntPtr bufferID)
        {
            return Module1.ToManagedString((PIstring*) ((void*) bufferID));
        }
    }
}
