using System;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace System.Threading
{
   /// <summary>
   /// Reader/writer lock shared between processes by name. A named semaphore counts reader slots up
   /// to maxParallelRead, and a named mutex keeps writers apart and guards reader entry.
   /// </summary>
   public class NamedReaderWriterLock : IDisposable
   {
      private Semaphore _readerLock;
      private Mutex _writerLock;
      /// <summary>
      /// Kept so EnterWriteLock can tell when every reader slot is free.
      /// </summary>
      private int _maxParallelRead;
      /// <summary>
      /// -1 means wait without limit, as WaitOne reads it.
      /// </summary>
      private int _timeout;
      CountdownEvent _lockCount;

      /// <summary>
      /// Constructs a NamedReaderWriterLock
      /// </summary>
      /// <param name="name">Name of the lock</param>
      /// <param name="maxParallelRead">Maximum number of parallel reads</param>
      public NamedReaderWriterLock(string name, int maxParallelRead = Int32.MaxValue)
         : this(name, new SecurityIdentifier(WellKnownSidType.WorldSid, null), -1, maxParallelRead)
      {
      }

      /// <summary>
      /// Constructs a NamedReaderWriterLock
      /// </summary>
      /// <param name="name">Name of the lock</param>
      /// <param name="maxParallelRead">Maximum number of parallel reads</param>
      /// <param name="timeoutMilliseconds">Timeout on requesting a lock (read or write)</param>
      /// <param name="identity">Security identity for the named lock</param>
      public NamedReaderWriterLock(string name, IdentityReference identity, int timeoutMilliseconds = -1, int maxParallelRead = Int32.MaxValue)
      {
         if (string.IsNullOrWhiteSpace(name))
         {
            throw new ArgumentNullException("name");
         }

         // Both handle names derive from name, so every process using the same name opens the same
         // two kernel objects. Example: "cfg" gives "__cfg_read" and "__cfg_write".
         string readerName = string.Format("__{0}_read", name);
         string writerName = string.Format("__{0}_write", name);


         // With no identity the objects are created or opened with default security. Otherwise an
         // existing object is opened first, and only when none exists is one created with an allow
         // rule for identity.
         if (identity == null)
         {
            // The initial count and the maximum count are both maxParallelRead, so all read slots
            // start free.
            _readerLock = new Semaphore(maxParallelRead, maxParallelRead, readerName);
            _writerLock = new Mutex(false, writerName);
         }
         else
         {
            try
            {
               _readerLock = Semaphore.OpenExisting(readerName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
               SemaphoreSecurity semaphoreSecurity = new SemaphoreSecurity();
               SemaphoreAccessRule semaphoreAccessRule = new SemaphoreAccessRule(identity, SemaphoreRights.Modify | SemaphoreRights.Synchronize, AccessControlType.Allow);
               semaphoreSecurity.AddAccessRule(semaphoreAccessRule);
               bool IsNew;
               _readerLock = new Semaphore(maxParallelRead, maxParallelRead, readerName, out IsNew, semaphoreSecurity);
            }

            try
            {
               _writerLock = Mutex.OpenExisting(writerName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
               MutexSecurity mutexSecurity = new MutexSecurity();
               MutexAccessRule mutexAccessRule = new MutexAccessRule(identity, MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow);
               mutexSecurity.AddAccessRule(mutexAccessRule);
               bool IsNew;
               _writerLock = new Mutex(false, writerName, out IsNew, mutexSecurity);
            }
         }


         // Starts at 1 so that the Signal in Dispose brings it to zero only after every Enter has
         // been matched by an Exit. Each Enter adds one and each Exit signals once.
         _lockCount = new CountdownEvent(1);
         _timeout = timeoutMilliseconds;
         _maxParallelRead = maxParallelRead;
      }

      /// <summary>
      /// Gets a reader lock
      /// </summary>
      /// <exception cref="TimeoutException"></exception>
      public void EnterReadLock()
      {
         _lockCount.AddCount();

         // first visit the writer lock to see if there is an active writer lock
         // block at this step if the timeout allows
         if (!_writerLock.WaitOne(_timeout))
         {
            _lockCount.Signal();
            throw new TimeoutException("timeout on acquiring reader lock. The writer lock is held by another thread");
         }

         // now block on acquiring a reader lock if timeout allows
         if (!_readerLock.WaitOne(_timeout))
         {
            _writerLock.ReleaseMutex();
            _lockCount.Signal();
            throw new TimeoutException("timeout on acquiring reader lock. Number of reading threads reaches maximum");
         }

         // A reader holds the mutex only while it takes a slot. A writer keeps the mutex, so new
         // readers block behind it.
         _writerLock.ReleaseMutex();
      }

      /// <summary>
      /// Releases the reader lock.
      /// </summary>
      public void ExitReadLock()
      {
         try
         {
            // A SemaphoreFullException from releasing past maxParallelRead is swallowed instead of
            // thrown.
            _readerLock.Release();
         }
         catch (SemaphoreFullException)
         {
            // timing issue
         }

         _lockCount.Signal();
      }

      /// <summary>
      /// Gets the writer lock.
      /// </summary>
      /// <exception cref="TimeoutException"></exception>
      public void EnterWriteLock()
      {
         _lockCount.AddCount();
         // The writer keeps the mutex until ExitWriteLock, which stops new readers from entering.
         if (!_writerLock.WaitOne(_timeout))
         {
            _lockCount.Signal();
            throw new TimeoutException("timeout on acquiring writer lock. The writer lock is held by another thread");
         }

         if (!_readerLock.WaitOne(_timeout))
         {
            _writerLock.ReleaseMutex();
            _lockCount.Signal();
            throw new TimeoutException("timeout on acquiring writer lock. The reader lock is held by another thread");
         }

         // wait for readers to drain
         int readerCount = _readerLock.Release();
         // Release returns the count before releasing. Having just taken one slot, a value of
         // maxParallelRead - 1 means every slot was free, so no readers remain. Example: with max
         // 4 and one active reader, it returns 2, so polling continues.
         Stopwatch _sw = Stopwatch.StartNew();

         // Polls every 10 ms. With a _timeout of -1 the loop has no time limit.
         while (readerCount != (_maxParallelRead - 1) && (_timeout == -1 || _sw.ElapsedMilliseconds < _timeout))
         {
            // just spin while waiting
            Thread.Sleep(10);
            if (!_readerLock.WaitOne(_timeout))
            {
               _writerLock.ReleaseMutex();
               _lockCount.Signal();
               throw new TimeoutException("timeout on acquiring writer lock. The reader lock is held by another thread");
            }

            readerCount = _readerLock.Release();
         }

         // failed waiting for readers to drain
         if (readerCount != (_maxParallelRead - 1))
         {
            // Readers were still active when the timeout ran out.
            _writerLock.ReleaseMutex();
            _lockCount.Signal();
            throw new TimeoutException("timeout on acquiring writer lock. The reader lock is held by another thread");
         }
      }

      /// <summary>
      /// Release the writer lock.
      /// </summary>
      public void ExitWriteLock()
      {
         try
         {
            // Any exception from ReleaseMutex is ignored, including one raised on a thread that
            // does not own the mutex.
            _writerLock.ReleaseMutex();
         }
         catch (Exception)
         {
         }

         _lockCount.Signal();
      }

      #region IDisposable Members

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Removes the initial count of 1. Wait then blocks until every entered lock has
            // exited, so disposing while locks are held waits for them.
            _lockCount.Signal(); // allow early disposal. we don't need to do the live counter
            _lockCount.Wait();

            _lockCount.Dispose();
            _readerLock.Dispose();
            _writerLock.Dispose();
         }
      }

      /// <summary>
      /// The finalizer passes false, which frees nothing. The handles are released only through
      /// Dispose.
      /// </summary>
      ~NamedReaderWriterLock()
      {
         Dispose(false);
      }

      #endregion
   }
}
