/*
 * Wraps a ReaderWriterLockSlim so that a delegate runs under either a shared read lock or an
 * exclusive write lock. Void and value-returning overloads share one enter, invoke and exit path.
 * The lock is released in a finally block, even when the delegate throws. After Dispose, the lock
 * object is gone and further calls fail with ObjectDisposedException.
 */
using System;
using System.Threading;

namespace OSIsoft.AN.Library
{
    internal class ReadWriteSynchonizationContext : IDisposable
    {
        /// <summary>
        /// Constructed with the default no-recursion policy, so a delegate that re-enters this
        /// context on the same thread throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim _readerWriterLock = new ReaderWriterLockSlim();

        public void ExecuteWithRead(Action action)
        {
            InvokeAction(AccessType.Read, action);
        }

        public void ExecuteWithWrite(Action action)
        {
            InvokeAction(AccessType.Write, action);
        }

        public T ExecuteWithRead<T>(Func<T> func)
        {
            return InvokeFunction(AccessType.Read, func);
        }

        public T ExecuteWithWrite<T>(Func<T> func)
        {
            return InvokeFunction(AccessType.Write, func);
        }

        public void Dispose()
        {
            _readerWriterLock.Dispose();
        }

        private void InvokeAction(AccessType accessType, Action action)
        {
            // The lock is entered before the try, so a failed enter is never followed by an
            // unmatched exit.
            EnterLock(accessType);

            try
            {
                action.Invoke();
            }
            finally
            {
                ExitLock(accessType);
            }
        }

        private T InvokeFunction<T>(AccessType accessType, Func<T> function)
        {
            EnterLock(accessType);

            try
            {
                return function.Invoke();
            }
            finally
            {
                ExitLock(accessType);
            }
        }

        private void EnterLock(AccessType accessType)
        {
            if (accessType == AccessType.Read)
            {
                _readerWriterLock.EnterReadLock();
            }
            else if (accessType == AccessType.Write)
            {
                _readerWriterLock.EnterWriteLock();
            }
        }

        private void ExitLock(AccessType type)
        {
            if (type == AccessType.Read)
            {
                _readerWriterLock.ExitReadLock();
            }
            else if (type == AccessType.Write)
            {
                _readerWriterLock.ExitWriteLock();
            }
        }

        private enum AccessType
        {
            Read = 0,
            Write = 1,
        }
    }
}
