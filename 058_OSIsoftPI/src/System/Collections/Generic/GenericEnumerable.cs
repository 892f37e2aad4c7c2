using System.Collections;
using System.Collections.Generic;
using System;
using OSIsoft.PI.Collections;

namespace System.Collections.Generic
{
   /// <summary>
   /// Provides a wrapper to support enumerable types.
   /// </summary>
   public class GenericEnumerable<T> : IEnumerable<T>
   {
      /// <summary>
      /// Enumerator driven by callbacks. _position starts at -1. The handler gets it by ref and may
      /// change it, and it is advanced here by one only after the handler reports an item.
      /// </summary>
      private sealed class Enumerator<S> : IEnumerator<S>
      {
         private int _position = -1;
         private GetItemHandler<S> _getItemHandler;
         private ResetHandler _resetHandler;
         private DisposeHandler _disposeHandler;
         private S _currentItem;
         private bool _disposed;

         /// <summary>
         /// Provides a class that can enumerate items in a collection.
         /// </summary>
         /// <param name="getItemHandler">The <see cref="GetItemHandler">delegate</see> use to retrieve the next item in the collection.</param>
         /// <param name="resetHandler">The <see cref="ResetHandler">delegate</see> used to reset position in the collection.</param>
         /// <param name="disposeHandler">The <see cref="DisposeHandler">delegate</see> called when the enumerator is disposed.</param>
         public Enumerator(GetItemHandler<S> getItemHandler, ResetHandler resetHandler, DisposeHandler disposeHandler)
         {
            this._getItemHandler = getItemHandler;
            this._resetHandler = resetHandler;
            this._disposeHandler = disposeHandler;
         }

         #region IEnumerator<S> Members

         public S Current
         {
            get { return _currentItem; }
         }

         public void Dispose()
         {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
         }

         /// <summary>
         /// Runs the dispose handler at most once. disposing is false when called from the
         /// finalizer, where the handler should not touch other managed objects.
         /// </summary>
         void Dispose(bool disposing)
         {
            if (!_disposed)
            {
               if (_disposeHandler != null)
               {
                  _disposeHandler(disposing);
               }
               _disposed = true;
            }
         }

         // This destructor will run only if the Dispose method 
         // does not get called.
         ~Enumerator()
         {
            Dispose(false);
         }

         #endregion

         #region IEnumerator Members

         object System.Collections.IEnumerator.Current
         {
            get { return this.Current; }
         }

         /// <summary>
         /// The first call passes position -1 to the handler. When the handler returns false,
         /// Current keeps whatever the handler wrote to the out parameter.
         /// </summary>
         public bool MoveNext()
         {
            if (_getItemHandler(ref _position, out _currentItem))
            {
               _position++;
               return true;
            }
            else
            {
               return false;
            }
         }

         /// <summary>
         /// Without a reset handler Reset throws NotSupportedException, which IEnumerator allows.
         /// </summary>
         public void Reset()
         {
            if (_resetHandler == null)
            {
               throw new NotSupportedException();
            }
            _position = -1;
            _resetHandler();
         }

         #endregion
      }

      /// <summary>
      /// One enumerator instance is shared. Every GetEnumerator call returns this same object, so a
      /// second foreach continues from the current position unless Reset is called, and a foreach
      /// that disposes it affects later passes.
      /// </summary>
      private IEnumerator<T> _enumerator;

      /// <summary>
      /// Provides an enumerable wrapper of the specified enumerator.
      /// </summary>
      /// <param name="enumerator">The enumerator to wrap.</param>
      public GenericEnumerable(IEnumerator<T> enumerator)
      {
         this._enumerator = enumerator;
      }

      /// <summary>
      /// Provides an enumerable wrapper for the specified items.
      /// </summary>
      /// <param name="getItemHandler">When moveing to next positon in collection, this delegate is called with the position of the item to retrieve. The next position advance is incremented externally.</param>
      public GenericEnumerable(GetItemHandler<T> getItemHandler)
         : this(getItemHandler, null, null)
      {
      }

      /// <summary>
      /// Provides an enumerable wrapper for the specified items.
      /// </summary>
      /// <param name="getItemHandler">When moveing to next positon in collection, this delegate is called with the position of the item to retrieve. The next position advance is incremented externally.</param>
      /// <param name="resetHandler">When resetting the enumerator position, this delegate is called.</param>
      public GenericEnumerable(GetItemHandler<T> getItemHandler, ResetHandler resetHandler)
         : this(getItemHandler, resetHandler, null)
      {
      }

      /// <summary>
      /// Provides an enumerable wrapper for the specified items.
      /// </summary>
      /// <param name="getItemHandler">When moveing to next positon in collection, this delegate is called with the position of the item to retrieve. The next position advance is incremented externally.</param>
      /// <param name="resetHandler">When resetting the enumerator position, this delegate is called.</param>
      /// <param name="disposeHandler">When disposing of the enumerator, this delegate is called.</param>
      public GenericEnumerable(GetItemHandler<T> getItemHandler, ResetHandler resetHandler, DisposeHandler disposeHandler)
         : this(new Enumerator<T>(getItemHandler, resetHandler, disposeHandler))
      {
      }

      #region IEnumerable<T> Members

      public IEnumerator<T> GetEnumerator()
      {
         return this._enumerator;
      }

      #endregion

      #region IEnumerable Members

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return this.GetEnumerator();
      }

      #endregion
   }
}
