/*
 * Holds a read-only, indexable list of PIPointClass objects for one PIServer, filled by Load from
 * the point classes streamed over the server's channel when constructed and again on each Refresh.
 * Reads take a lock on the inner name collection, and lookups work either by position or by name.
 * Every member that would add, remove, clear or replace items throws NotSupportedException, and
 * both IsReadOnly and IsFixedSize report true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
  [DebuggerDisplay("PIPointClasses Count = {Count}")]
  public sealed class PIPointClasses : IList<PIPointClass>, System.Collections.IList, System.Collections.ICollection
  {
    #region Construction

    internal PIPointClasses(PIServer piServer)
    {
      // Server must be assigned before Load runs, because Load reads Server.Channel to fetch the
      // point classes.
      Server = piServer;

      Load(true);
    }

    #endregion

    #region Public Methods

    public int IndexOf(PIPointClass item)
    {
      lock (_nameCollection)
      {
        return _nameCollection.IndexOf(item);
      }
    }

    void IList<PIPointClass>.Insert(int index, PIPointClass item)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    void IList<PIPointClass>.RemoveAt(int index)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    PIPointClass IList<PIPointClass>.this[int index]
    {
      [DebuggerStepThrough]
      get
      {
        lock (_nameCollection)
        {
          // The cast picks the positional indexer of the Collection base type, so an integer index
          // is not taken as a name.
          return ((System.Collections.ObjectModel.Collection<PIPointClass>)_nameCollection)[index];
        }
      }
      set
      {
        throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
      }
    }

    public PIPointClass this[int index]
    {
      [DebuggerStepThrough]
      get
      {
        lock (_nameCollection)
        {
          return ((System.Collections.ObjectModel.Collection<PIPointClass>)_nameCollection)[index];
        }
      }
    }

    public PIPointClass this[string name]
    {
      [DebuggerStepThrough]
      get
      {
        lock (_nameCollection)
        {
          PIPointClass tag;
          // A name that is not present yields null rather than an exception, so callers must check
          // the result.
          if (!_nameCollection.TryGetValue(name, out tag))
          {
            tag = null;
          }
          return tag;
        }
      }
    }

    void ICollection<PIPointClass>.Add(PIPointClass item)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    void ICollection<PIPointClass>.Clear()
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    public bool Contains(PIPointClass item)
    {
      lock (_nameCollection)
      {
        return _nameCollection.Contains(item);
      }
    }

    public void CopyTo(PIPointClass[] array, int index)
    {
      lock (_nameCollection)
      {
        _nameCollection.CopyTo(array, index);
      }
    }

    public int Count
    {
      get
      {
        lock (_nameCollection)
        {
          return _nameCollection.Count;
        }
      }
    }

    bool ICollection<PIPointClass>.IsReadOnly
    {
      get { return true; }
    }

    bool ICollection<PIPointClass>.Remove(PIPointClass item)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    public IEnumerator<PIPointClass> GetEnumerator()
    {
      // The enumerator is returned without taking the lock that the other reads use.
      return _nameCollection.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _nameCollection.GetEnumerator();
    }

    int System.Collections.IList.Add(object value)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    bool System.Collections.IList.Contains(object value)
    {
      // A value of any other type becomes null through the as cast before the typed Contains is
      // called.
      return ((ICollection<PIPointClass>)this).Contains(value as PIPointClass);
    }

    int System.Collections.IList.IndexOf(object value)
    {
      return IndexOf(value as PIPointClass);
    }

    void System.Collections.IList.Insert(int index, object value)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    void System.Collections.IList.Remove(object value)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    void System.Collections.IList.RemoveAt(int index)
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    void System.Collections.IList.Clear()
    {
      throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
    }

    bool System.Collections.IList.IsFixedSize
    {
      get { return true; }
    }

    bool System.Collections.IList.IsReadOnly
    {
      get { return true; }
    }

    object System.Collections.IList.this[int index]
    {
      get
      {
        // Routes through the public positional indexer, so the same lock and cast apply to untyped
        // access.
        return this[index];
      }

      set
      {
        throw new NotSupportedException(Properties.Resources.ERR_COLLECTION_READONLY);
      }
    }

    void System.Collections.ICollection.CopyTo(Array array, int index)
    {
      lock (_nameCollection)
      {
        ((System.Collections.ICollection)_nameCollection).CopyTo(array, index);
      }
    }

    bool System.Collections.ICollection.IsSynchronized
    {
      // Both values come from the inner collection, not from the lock object this class uses.
      get { return ((System.Collections.ICollection)_nameCollection).IsSynchronized; }
    }

    object System.Collections.ICollection.SyncRoot
    {
      get { return ((System.Collections.ICollection)_nameCollection).SyncRoot; }
    }

    public PIServer Server { get; private set; }
    #endregion

    #region Server Helper methods

    [DebuggerStepThrough]
    public void Refresh()
    {
      // Passing true makes Load query the server again even though the collection is already
      // loaded.
      Load(true);
    }

    public bool Contains(string name)
    {
      lock (_nameCollection)
      {
        return _nameCollection.Contains(name);
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Classes whose key is already present are skipped, so a reload only appends new classes and
    /// never removes or replaces existing entries. For example, if the collection holds key A and
    /// the server returns A and B, only B is added and the existing A object is kept.
    /// </summary>
    private void Load(bool force)
    {
      lock (_nameCollection)
      {
        if (force || !_isLoaded)
        {
          // Each item pairs a key, used as the class name, with a value that is handed to the
          // PIPointClass constructor together with this collection as its owner.
          foreach (var ptClassInd in StreamPointClasses.GetPointClasses(Server.Channel))
          {
            var ptClass = new PIPointClass(this, ptClassInd.Key, ptClassInd.Value);
            if (!_nameCollection.Contains(ptClassInd.Key))
            {
              _nameCollection.Add(ptClass);
            }
          }
          // Set after the loop, so an exception while streaming leaves _isLoaded unchanged, and
          // any classes added before the exception stay in the collection.
          _isLoaded = true;
        }
      }
    }

    #endregion

    #region Private Members

    private bool _isLoaded;
    /// <summary>
    /// The field initializer runs before the constructor body, so the collection already exists
    /// when the constructor calls Load and locks on it.
    /// </summary>
    private AFBaseNameCollection<PIPointClass> _nameCollection = new AFBaseNameCollection<PIPointClass>();

    #endregion

  }
}
