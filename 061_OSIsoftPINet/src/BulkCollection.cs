/*
 * Wraps a native bulk-read result as a read-only, disposable collection of ReadEvents. Enumeration
 * is delegated to a GenericEnumerable built in the constructor around TryGetItem and
 * DisposeEnumerator, while Count is queried from the native result on every call. Disposing,
 * either explicitly or through DisposeEnumerator, releases the result and clears the field.
 */
namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;

    sealed internal partial class BulkCollection : IReadOnlyCollection<ReadEvents>, IDisposable
    {
        private ee _results;
        private OSIsoft.PI.Collections.GenericEnumerable<ReadEvents> _enumerable;

        public unsafe int Count
        {
            get
            {
                // The value is not cached. After disposal _results is null, so this line throws
                // NullReferenceException.
                return (int)Module1.fid((Module1.fic(_results.GetPointer())));
            }
        }

        public BulkCollection(ee results)
        {
            _results = results; 
            _enumerable = new OSIsoft.PI.Collections.GenericEnumerable<ReadEvents>(TryGetItem, null, DisposeEnumerator);
        }

        ~BulkCollection()
        {
            Dispose(false);
        }

        public System.Collections.Generic.IEnumerator<ReadEvents> GetEnumerator()
        {
            return _enumerable.GetEnumerator();
        }

        public void DisposeEnumerator([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                IDisposable resultsDisposable = _results as IDisposable;
                if (resultsDisposable != null)
                {
                    resultsDisposable.Dispose();
                }
                // Cleared so a second call skips the dispose step. When disposing is false, as on
                // the finalizer path, _results is left untouched.
                _results = null;
            }
            return;
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeEnumerator(true);
            }
            else
            {
                DisposeEnumerator(false);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            // The result was already released, and the finalizer path releases nothing, so the
            // finalizer need not run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
