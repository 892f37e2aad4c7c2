/*
 * Exposes a read-only collection of Event values over buffers held by this partial class. Items
 * come from TryGetItem through a GenericEnumerable that also receives DisposeEnumerator; once the
 * buffers are released and _piEvents is null, Count throws ObjectDisposedException. Adding,
 * clearing and removing are not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 
using System.Runtime.CompilerServices;
using System.Security;


using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    internal sealed partial class ReadEvents : ICollection<Event>, IDisposable
    {
        private IEnumerable<Event> _enumerable;

        internal ByteArray _piEvents;
        internal IntArray _errors;
        internal IntArray _streamIds;

        IEnumerator IEnumerable.GetEnumerator() 
        { 
            return GetEnumerator(); 
        }

        internal ReadEvents()
        {
            _piEvents = new ByteArray();

            // Only the event buffer is allocated here; _errors and _streamIds start as null and
            // are guarded by the null checks in DisposeEnumerator.
            _enumerable = new GenericEnumerable<Event>(TryGetItem, null, DisposeEnumerator);
        }

        private void DisposeEnumerator(bool disposing)
        {
            if (disposing)
            {
                // Each buffer is disposed and then set to null, so a repeated call skips it
                // instead of disposing it twice.
                if (_piEvents != null)
                {
                    _piEvents.Dispose();
                    _piEvents = null;
                }

                if (_errors != null)
                {
                    _errors.Dispose();
                    _errors = null;
                }

                if (_streamIds != null)
                {
                    _streamIds.Dispose();
                    _streamIds = null;
                }
            }
        }

        #region ICollection<Event> Members

        public int Count
        {
            get
            {
                unsafe
                {
                    if (_piEvents == null) throw new ObjectDisposedException("all events have been enumerated", "ICollection<Event>");

                    // The element count is the 32-bit integer stored in the first four bytes of
                    // the event buffer.
                    return *(int*)_piEvents.GetPointer();
                }
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Add(Event e)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(Event e)
        {
            // A separate enumerable is built without the DisposeEnumerator callback that
            // _enumerable carries; matching uses default Event equality.
            return new GenericEnumerable<Event>(TryGetItem, null).Contains<Event>(e);
        }

        public void CopyTo(Event[] arr, int arrayIndex)
        {
            // No bounds check is made: an array with too little room after arrayIndex throws
            // IndexOutOfRangeException partway, leaving earlier slots written.
            foreach (Event e in _enumerable)
            {
                arr[arrayIndex] = e;
                ++arrayIndex;
            }
        }

        public IEnumerator<Event> GetEnumerator()
        {
            return _enumerable.GetEnumerator();
        }

        public bool Remove(Event e)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDisposable Members

        private void ReleaseResources()
        {
            DisposeEnumerator(true);
        }

        protected void Dispose(bool disposing)
        {
            // With disposing false nothing is released.
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
