/*
 * Holds a fixed lookup from Subsystem values to process names and a thread-safe pool of reusable T
 * instances. The pool hands out stored items or fresh ones; after disposal it refuses returned
 * items but still hands out objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ServiceModel;

namespace OSIsoft.PI.Net
{
    internal class SubsystemNames
    {
        /// <summary>
        /// Filled once by the static constructor before any GetName call; only the eleven listed
        /// subsystems have entries.
        /// </summary>
        private static Dictionary<Subsystem, string> _names = new Dictionary<Subsystem, string>();

        static SubsystemNames()
        {
            _names.Add(Subsystem.Base, "pibasess");
            _names.Add(Subsystem.Archive, "piarchss");
            _names.Add(Subsystem.Snapshot, "pisnapss");
            _names.Add(Subsystem.Network, "pinetmgr");
            _names.Add(Subsystem.Update, "piupdmgr");
            _names.Add(Subsystem.Message, "pimsgss");
            _names.Add(Subsystem.Backup, "pibackup");
            _names.Add(Subsystem.SQL, "pisqlss");
            _names.Add(Subsystem.Batch, "pibatch");
            _names.Add(Subsystem.Recalculator, "pirecalc");
            _names.Add(Subsystem.Totalizer, "pitotal");
        }

        public static string GetName(Subsystem subsystem)
        {
            // The indexer throws KeyNotFoundException for a Subsystem value not added above.
            return _names[subsystem];
        }
    }
    internal class ObjectPool<T> : IDisposable
    {
    #region Private Members

        private System.Collections.Concurrent.ConcurrentBag<T> _objects;

        private bool _disposed;

        #endregion

        internal ObjectPool()
        {
            _objects = new System.Collections.Concurrent.ConcurrentBag<T>();
            _disposed = false;
        }

        private void MarkDisposed()
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        private void ReleaseObjects()
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        internal T GetObject()
        {
            T item;
            if (_objects.TryTake(out item)) return item;
            // With the bag empty a new instance is created, which needs T to have a public
            // parameterless constructor; Activator throws MissingMethodException otherwise.
            return Activator.CreateInstance<T>();
        }

        internal bool PutObject(T item)
        {
            try
            {
                // Once disposed, returned items are not stored and false is returned; items
                // already in the bag are neither removed nor disposed.
                if (!_disposed)
                {
                    _objects.Add(item);
                    return true;

                }

                return false;

            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

    #region IDisposable Implementation

        protected virtual void Dispose(bool dispose)
        {
            // Both branches only set _disposed; the pool's items are left as they are.
            if (dispose)
            {
                if (!_disposed)
                {
                    _disposed = true;
                }
            }
            else
            {
                ReleaseObjects();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

    #endregion
    }
}
