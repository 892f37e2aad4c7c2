/*
 * Presents a list of result pages as one sequence, reading each page in list order and moving to
 * the next page when the current one runs out. The enumerator holds one enumerator over the page
 * list and one over the current page. When disposed, it also disposes every page that implements
 * IDisposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.AF.PI
{
    internal class PIMultiPageEnumerable<TResult> : IEnumerable<TResult>
    {
        private IList<IEnumerable<TResult>> _pages;

        internal PIMultiPageEnumerable(IList<IEnumerable<TResult>> pages)
        {
            _pages = pages;
        }

        public IEnumerator<TResult> GetEnumerator()
        {
            // Each call makes a new enumerator over the same list, so an empty list fails here,
            // not when this object is constructed.
            return new PIMultiPageEnumerator<TResult>(_pages);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal class PIMultiPageEnumerator<TEnumResult> : IEnumerator<TEnumResult>
        {
            IList<IEnumerable<TEnumResult>> _pages;
            IEnumerator<IEnumerable<TEnumResult>> _pageEnumerator;
            IEnumerator<TEnumResult> _currentEnumerator;

            internal PIMultiPageEnumerator(IList<IEnumerable<TEnumResult>> pages)
            {
                _pages = pages;
                _pageEnumerator = _pages.GetEnumerator();
                
                // Opens the first page up front so that MoveNext always has a current page
                // enumerator to call.
                if ( !_pageEnumerator.MoveNext() )
                {
                    throw new ArgumentException( Properties.Resources.ERR_ONE_OR_MORE_PAGES_REQUIRED, "pages" );
                }

                _currentEnumerator = _pageEnumerator.Current.GetEnumerator();
            }

            #region IEnumerator<TResult> Members

            public TEnumResult Current
            {
                get 
                {
                    return _currentEnumerator.Current;
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                _currentEnumerator.Dispose();

                // We're responsible for disposing of the pages.
                foreach ( IEnumerable<TEnumResult> page in _pages )
                {
                    IDisposable disposablePage = page as IDisposable;
                    if ( disposablePage != null )
                    {
                        disposablePage.Dispose();
                    }
                }
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get 
                {
                    return _currentEnumerator.Current;
                }
            }

            public bool MoveNext()
            {
                bool moveNext = _currentEnumerator.MoveNext();

                // Loops to skip empty pages. Example with pages [a, b], [], [c]: after b the first
                // page ends, the empty second page also fails, and the third page yields c, so
                // this call returns true.
                while ( !moveNext && _pageEnumerator.MoveNext() )
                {
                    _currentEnumerator.Dispose();
                    _currentEnumerator = _pageEnumerator.Current.GetEnumerator();

                    moveNext = _currentEnumerator.MoveNext();
                }

                return moveNext;
            }

            public void Reset()
            {
                throw new NotSupportedException( Properties.Resources.ERR_ENUMERATOR_CANNOT_BE_RESET );
            }

            #endregion
        }
    }
}
