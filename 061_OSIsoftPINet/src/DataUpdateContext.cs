/*
 * Reads event updates for a set of signed-up stream IDs on top of the generic update context. The
 * stream ID set is shared by reference with the signup and unsignup handlers, which add or remove
 * IDs. Read returns an empty collection without calling the base when that set is empty. Reads run
 * under the read side of a reader-writer lock and stamp their time, which IsTimeout compares with
 * the base Timeout. Disposal releases the lock and then always the base resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    internal class DataUpdateContext : UpdateContext<EventUpdateCollection>
    {
        /// <summary>
        /// The signup handlers fill and drain this set through RegisteredStreamIDs, so its
        /// emptiness decides whether Read does any work.
        /// </summary>
        private HashSet<int> _streamIDs;
        private ReaderWriterLockSlim _lock;
        private int _databaseFlag;
        private ushort _flag;
        /// <summary>
        /// This stays at DateTime's default until the first successful read.
        /// </summary>
        private DateTime _timeOfPreviousCall;
        public DataUpdateContext(ClientChannel channel, int databaseFlag, ushort flag, TimeSpan timeout, IUpdateCollectionDeserializer<EventUpdateCollection> deserializer)
            : base(channel, timeout, deserializer)
        {
            // If building the fields throws, base.Dispose(true) releases what the base constructor
            // acquired before the exception is rethrown. Without it, those resources would leak,
            // because the caller never receives the object.
            try
            {
                _lock = new ReaderWriterLockSlim();
                _databaseFlag = databaseFlag;
                _flag = flag;
                _streamIDs = new HashSet<int>();
            }
            catch (Exception)
            {
                base.Dispose(true);
                throw;
            }
        }
        /// <summary>
        /// The finally block makes base.Dispose(true) run even if disposing the lock throws. Once
        /// _disposed is set, the lock is skipped. Dispose(false) only forwards to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (!_disposed)
                    {
                        IDisposable lockObj = _lock;
                        if (lockObj != null)
                        {
                            lockObj.Dispose();
                        }
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        public override EventUpdateCollection Read(int maxCount)
        {
            // With no stream signed up, Read first waits out any pending reconnection, which can
            // rethrow a stored failure. It then returns an empty collection instead of calling the
            // base read.
            if (_streamIDs.Count == 0)
            {
                WaitForReconnection();
                return new EventUpdateCollection();
            }
            ExecutionTrace.TraceEnterLock(TracingResource.PINet, "DataUpdateContext::Read", "_lock(Read)");
            // The read side lets concurrent Read calls proceed together while excluding any holder
            // of the write side.
            _lock.EnterReadLock();
            try
            {
                // Collect updated event
                EventUpdateCollection updatedEvents = base.Read(maxCount);
                // A null result from the base becomes an empty collection, so callers never
                // receive null.
                if (updatedEvents == null)
                {
                    updatedEvents = new EventUpdateCollection();
                }

                // The time is stamped only after the base read returns; if the base read throws,
                // the previous time stays.
                _timeOfPreviousCall = DateTime.UtcNow;

                //  Return the updated value(s) to the caller
                return updatedEvents;
            }
            finally
            {
                // The lock is released in finally so an exception from the base read cannot leave
                // it held.
                _lock.ExitReadLock();
                ExecutionTrace.TraceExitLock(TracingResource.PINet, "DataUpdateContext::Read", "_lock(Read)");
            }
        }
        public DataUpdateContextType ContextType
        {
            get
            {
                // The producer ID is cast straight to the context type, so the enum values must
                // equal the producer IDs.
                return (DataUpdateContextType)Producer.GetID();
            }
        }
        public ushort ContextFlag
        {
            get
            {
                return _flag;
            }
        }
        public HashSet<int> RegisteredStreamIDs
        {
            get
            {
                return _streamIDs;
            }
        }
        /// <summary>
        /// Returns whatever ReregisterConsumer decides for the failure's status code, which is
        /// false for codes it does not handle. If the reregistration itself throws, the original
        /// failure and the new exception are thrown together in an AggregateException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ReregisterConsumerWhenFailing(PIException failure, uint id)
        {
            bool reregistered = false;
            try
            {
                reregistered = ReregisterConsumer(failure.StatusCode, id);
            }
            catch (Exception ex)
            {
                throw new AggregateException(new Exception[] { failure, ex });
            }
            return reregistered;
        }
        /// <summary>
        /// True once more than Timeout has passed since the last read. For example, with a 30 s
        /// timeout and a last read 31 s ago it is true, and at exactly 30 s it is false. Before any
        /// read, the span from DateTime's default is huge, so it is true.
        /// </summary>
        private bool IsTimeout
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                TimeSpan timeout = Timeout;
                return (DateTime.UtcNow - _timeOfPreviousCall) > timeout;
            }
        }
    }
}
