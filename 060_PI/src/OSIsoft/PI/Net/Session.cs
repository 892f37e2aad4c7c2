/*
 * Holds disposal plumbing for License and BroadcastHandle and the callback that relays a broadcast
 * to the session manager. License runs DisposeInternal once on explicit disposal, guarded by
 * _disposed, while the non-disposing path calls it without consulting the flag. OnBroadcast
 * receives a BroadcastHandle as its state object, traces it and passes its code, session id and
 * notification table to _ServiceSessionMgr.Notify.
 */
using System;
using OSIsoft.PI.Net.Base;
using OSIsoft.PI.Net.Interop;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The license object can be used to update the licensing information for a PI server. Notifications to apply modification 
    /// are performed using this API
    /// </summary>
    public partial class License : IDisposable
    {
        #region private fields
        private ClientChannel _channel;
        private Int32 _id;
        private unsafe PIblob* _key;
        private Boolean _disposed;
        #endregion
        
        #region IDisposable implementation
        private void Cleanup()
        {
            if (!this._disposed)
            {
                this.DisposeInternal();
                this._disposed = true;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                if (!this._disposed)
                {
                    this.DisposeInternal();
                    this._disposed = true;
                }
            }
            else
            {
                this.DisposeInternal();
            }
        }

        /// <summary>
        /// Disposes off the license contents.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after Dispose(true) keeps the runtime from finalizing this
            // object later.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Defines the SessionManagerSingletonHelper class.
    /// </summary>
    internal static class SessionManagerSingletonHelper
    {
        public static unsafe void OnBroadcast(Object state)
        {
            // state must be a BroadcastHandle: the as cast yields null otherwise, and the next two
            // lines dereference it.
            BroadcastHandle handle = state as BroadcastHandle;
            OSIsoft.PI.Net.Diagnostics.ExecutionTrace.WriteLine("{2} - Notify Broadcast :: Code = {0} Session = {1}", handle.Code, handle.SessionID, DateTime.Now.TimeOfDay);
            // Code and session id are cast from UInt32 to Int32 unchecked, so values above
            // Int32.MaxValue arrive negative; 0x80000000 becomes -2147483648.
            _ServiceSessionMgr.Notify(_ServiceSessionInstance, (Int32)handle.Code, (Int32)handle.SessionID, handle.GetTable());
        }
    }

    /// <summary>
    /// Defines the BroadcastHandle class.
    /// </summary>
    internal partial class BroadcastHandle : IDisposable
    {
        private Boolean _disposed;
        private unsafe NotificationTable* _table;
        public UInt32 SessionID;
        public UInt32 Code;
        public unsafe NotificationTable* GetTable()
        {
            return _table;
        }

        public unsafe BroadcastHandle(UInt32 sessionID, UInt32 code, NotificationTable* table)
        {
            this.SessionID = sessionID;
            this.Code = code;
            // The handle keeps the pointer that NotificationTable.Clone returns rather than the
            // one passed in, and GetTable hands out that stored pointer.
            _table = NotificationTable.Clone(table);
            this._disposed = false;
        }

        #region IDisposable implementation

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Unlike License, this path neither consults nor sets _disposed; disposing selects
            // optimized_dtor and the other path destructor.
            if (disposing)
            {
                this.optimized_dtor();
            }
            else
            {
                this.destructor();
            }
        }

        /// <summary>
        /// Disposes off the session.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
