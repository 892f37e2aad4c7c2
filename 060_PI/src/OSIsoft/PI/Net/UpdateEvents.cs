/*
 * Presents native annotated values and two native ID buffers as a read-only collection of Event
 * items that callers can only enumerate, count or search. The constructor builds one
 * GenericEnumerable over TryGetItem and passes DisposeInternal to it, and GetEnumerator and CopyTo
 * both go through that shared object. DisposeInternal disposes and nulls all three buffers, after
 * which Count throws ObjectDisposedException because _primaryIDs is null. Dispose releases the
 * buffers through ReleaseBuffers, and every mutating member throws NotSupportedException.
 */
namespace OSIsoft.PI.Net
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using OSIsoft.PI.Collections;
	using System.Runtime.InteropServices;
	
	/// <summary>Read-only collection of update events held in native buffers.</summary>
	internal partial class UpdateEvents : ICollection<Event>, IDisposable
	{
	    private PIAnnotatedValues _data;
	    private PIUInt32s _primaryIDs;
	    private PIUInt32s _secondaryIDs;
	    private IEnumerable<Event> _enumerable;
	    private bool _disposed;
	
	    // Constructor.
	    public UpdateEvents(PIAnnotatedValues data, PIUInt32s primaryIDs, PIUInt32s secondaryIDs)
	    {
	        _data = data;
	        _primaryIDs = primaryIDs;
	        _secondaryIDs = secondaryIDs;
	        _disposed = false;
	        _enumerable = new GenericEnumerable<Event>(TryGetItem, null, DisposeInternal);
	    }
	
	    // Releases the native buffers once.
	    private void ReleaseBuffers()
	    {
	        // The flag makes repeated Dispose calls no-ops, so each buffer is disposed at most
	        // once along this path.
	        if (!_disposed)
	        {
	            _data?.Dispose();
	            _primaryIDs?.Dispose();
	            _secondaryIDs?.Dispose();
	            _disposed = true;
	        }
	    }
	
	    // Releases the native buffers when the enumeration is disposed.
	    private void DisposeInternal([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
	        _data?.Dispose();
	        _primaryIDs?.Dispose();
	        _secondaryIDs?.Dispose();
	        _data = null;
	        _primaryIDs = null;
	        _secondaryIDs = null;
	    }
	
	    #region IEnumerable
	
	    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	    {
	        return GetEnumerator();
	    }
	
	    #endregion
	
	    #region ICollection
	
	    // Count.
	    public virtual unsafe int Count
	    {
	        get
	        {
	            // A null _primaryIDs means DisposeInternal has already run, so the native buffers
	            // are gone and cannot be read.
	            if (_primaryIDs == null)
	                throw new ObjectDisposedException("events have been enumerated");
	
	            // The count is read as the first 32-bit integer at the start of the
	            // annotated-value buffer, not counted by enumeration.
	            return *(int*)_data.GetPointer();
	        }
	    }
	
	    // Add.
	    public virtual void Add(Event e)
	    {
	        throw new NotSupportedException();
	    }
	
	    // Clear.
	    public virtual void Clear()
	    {
	        throw new NotSupportedException();
	    }
	
	    // Contains
	    [return: MarshalAs(UnmanagedType.U1)]
	    public virtual bool Contains(Event e)
	    {
	        // Builds a separate GenericEnumerable without DisposeInternal, so searching does not
	        // go through the buffer release wired into the shared enumerable; matching uses the
	        // default equality for Event.
	        return Enumerable.Contains(new GenericEnumerable<Event>(TryGetItem, (ResetHandler)null), e);
	    }
	
	    // IsReadOnly.
	    public virtual bool IsReadOnly
	    {
	        [return: MarshalAs(UnmanagedType.U1)]
	        get { return true; }
	    }
	
	    // CopyTo.
	    public virtual void CopyTo(Event[] arr, int startIndex)
	    {
	        int i = startIndex;
	        // Items are written in enumeration order from startIndex; an array too short for all
	        // items fails with IndexOutOfRangeException partway through.
	        foreach (var v in _enumerable)
	            arr[i++] = v;
	    }
	
	    // GetEnumerator.
	    public virtual IEnumerator<Event> GetEnumerator()
	    {
	        return _enumerable.GetEnumerator();
	    }
	
	    // Remove.
	    [return: MarshalAs(UnmanagedType.U1)]
	    public virtual bool Remove(Event e)
	    {
	        throw new NotSupportedException();
	    }
	
	    #endregion
	
	    #region IDisposable
	
	    // Dispose.
	    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
	        // Only the explicit Dispose path releases the buffers; a call with disposing false
	        // does nothing.
	        if (disposing)
	        {
	            this.ReleaseBuffers();
	        }
	    }
	
	    // Dispose.
	    public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }
	
	    #endregion
	}
}
