/*
 * Adapts either a ready enumerator or a set of callbacks into an IEnumerable. The callback
 * constructors wrap the handlers in the nested Enumerator, which keeps a position starting at -1
 * and asks the item handler for each next item. An optional reset handler enables Reset, and an
 * optional dispose handler runs at most once, on disposal or finalization. GetEnumerator hands
 * back the one enumerator stored at construction, so every foreach over the same instance shares
 * its position.
 */
namespace OSIsoft.PI.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class GenericEnumerable<T> : IEnumerable<T>
    {
        public GenericEnumerable(IEnumerator<T> enumerator)
        {
            _enumerator = enumerator;
        }

        public GenericEnumerable(GetItemHandler<T> getItemHandler)
            : this(getItemHandler, null, null)
        { }

        public GenericEnumerable(GetItemHandler<T> getItemHandler, ResetHandler resetHandler)
            : this(getItemHandler, resetHandler, null)
        { }

        public GenericEnumerable(GetItemHandler<T> getItemHandler, ResetHandler resetHandler, DisposeHandler disposeHandler)
            : this(new Enumerator<T>(getItemHandler, resetHandler, disposeHandler))
        { }

        public IEnumerator<T> GetEnumerator()
        {
            return _enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerator<T> _enumerator;

        private sealed class Enumerator<S> : IEnumerator<S>
        {
            public Enumerator(GetItemHandler<S> getItemHandler, ResetHandler resetHandler, DisposeHandler disposeHandler)
            {
                _getItemHandler = getItemHandler;
                _resetHandler = resetHandler;
                _disposeHandler = disposeHandler;
            }

            public S Current
            {
                get
                {
                    return _currentItem;
                }
            }

            public void Dispose()
            {
                Dispose(true);
                // Keeps the finalizer from calling Dispose(false) after an explicit dispose has
                // already run the handler.
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                // This guard makes the dispose handler run at most once, whether it is reached
                // from Dispose with true or from the finalizer with false.
                if (_disposed)
                    return;

                if (_disposeHandler != null)
                    _disposeHandler(disposing);

                _disposed = true;
            }

            ~Enumerator()
            {
                Dispose(false);
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public bool MoveNext()
            {
                // The handler gets _position by ref, which is -1 before the first item, and may
                // change it. On true the position is then advanced by one, so a handler that
                // leaves it alone sees -1, 0, 1 and so on. The out item overwrites Current even
                // when false is returned.
                if (_getItemHandler(ref _position, out _currentItem))
                {
                    _position++;
                    return true;
                }

                return false;
            }

            public void Reset()
            {
                // Without a reset handler Reset is unsupported. With one, the position goes back
                // to -1 before the handler runs, so the next MoveNext passes -1 again.
                if (_resetHandler == null)
                    throw new NotSupportedException();

                _position = -1;
                _resetHandler();
            }

            private GetItemHandler<S> _getItemHandler;
            private ResetHandler _resetHandler;
            private DisposeHandler _disposeHandler;
            private int _position = -1;
            private S _currentItem;
            private bool _disposed;
        }
    }
}
