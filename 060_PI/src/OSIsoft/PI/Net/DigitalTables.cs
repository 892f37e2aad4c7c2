namespace OSIsoft.PI.Net
{
	using Microsoft.VisualC;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Runtime.Versioning;
	using System.Security;
	
	/// <summary>
	/// Adapts a name table into DigitalTable items, one per entry, each built with the entry name
	/// and the value stored under that same name in the entry's nested table.
	/// </summary>
	internal sealed class DigitalTableTitles : IEnumerator<DigitalTable>
	{
	    /// <summary>
	    /// Owned by this instance and disposed with it.
	    /// </summary>
	    private IEnumerator<KeyValuePair<string, object>> _enumerator;
	    private ClientChannel _channel;
	    private bool _disposed;
	
	    #region IEnumerator
	
	    object IEnumerator.Current
	    {
	        get { return this.Current; }
	    }
	
	    #endregion
	
	    /// <summary>Constructor.</summary>
	    public DigitalTableTitles(ClientChannel channel, NameTable table)
	    {
	        _enumerator = table.GetEnumerator();
	        _channel = channel;
	    }
	
	    #region IEnumerator methods
	
	    /// <summary>Returns the enumerated item at the current enumerator position.</summary>
	    public DigitalTable Current
	    {
	        get
	        {
	            var entry = _enumerator.Current;
	            var name = entry.Key;
	            var states = entry.Value as NameTable;
	            // Each entry value must be a nested name table holding a key equal to the entry's
	            // own name; otherwise the lookup or the integer conversion fails here.
	            return new DigitalTable(_channel, name, Convert.ToInt32(states[name]));
	        }
	    }
	
	    /// <summary>Setup the enumerator to return the next item.</summary>
	    [return: MarshalAs(UnmanagedType.U1)]
	    public bool MoveNext()
	    {
	        // Only advances the wrapped enumerator; the DigitalTable is built fresh on each read
	        // of Current, so two reads give two distinct objects.
	        return _enumerator.MoveNext();
	    }
	
	    /// <summary>Resets the enumerator to return its first item.</summary>
	    public void Reset()
	    {
	        _enumerator.Reset();
	    }
	
	    /// <summary>Dispose method a class's destructor.</summary>
	    /// <param name="disposing">True to indicate this method is called from Dispose method, False to
	    /// indicate that this method is called from destructor.</param>
	    [HandleProcessCorruptedStateExceptions]
	    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
	        // Only the explicit Dispose path releases the wrapped enumerator; the flag makes
	        // repeated calls do nothing.
	        if (disposing)
	        {
	            if (!_disposed)
	            {
	                IDisposable enumerator = _enumerator;
	                if (enumerator != null)
	                {
	                    enumerator.Dispose();
	                }
	
	                _disposed = true;
	            }
	        }
	    }
	
	    #endregion
	
	    #region IDisposable
	
	    public void Dispose()
	    {
	        this.Dispose(true);
	        GC.SuppressFinalize(this);
	    }
	
	    #endregion
	}
	
	/// <summary>
	/// Walks the titles and yields only those whose name has an entry in the states table, after
	/// loading that entry into the title.
	/// </summary>
	internal sealed class DigitalTables : IEnumerator<DigitalTable>
	{
	    private IEnumerator<DigitalTable> _titles;
	    private NameTable _states;
	    private bool _disposed;
	
	    #region IEnumerator
	
	    object IEnumerator.Current
	    {
	        get { return this.Current; }
	    }
	
	    #endregion
	
	    /// <summary>Constructor.</summary>
	    public DigitalTables(IEnumerable<DigitalTable> titles, NameTable states)
	    {
	        _titles = titles.GetEnumerator();
	        _states = states;
	    }
	
	    #region IEnumerator methods
	
	    /// <summary>Returns the enumerated item at the current enumerator position.</summary>
	    public DigitalTable Current
	    {
	        get
	        {
	            DigitalTable title;
	            object info = null;
	
	            // Titles with no state entry are skipped by advancing the shared enumerator from
	            // inside Current, so reading Current can move the position and a later MoveNext
	            // continues after the yielded title.
	            while ((title = _titles.Current) != null)
	            {
	                if (_states.TryGetValue(title.Name, out info))
	                {
	                    title.Marshal(info as NameTable);
	                    return title;
	                }
	
	                // Running out of titles while skipping yields null instead of throwing.
	                if (!_titles.MoveNext())
	                {
	                    return null;
	                }
	            }
	
	            return null;
	        }
	    }
	
	    /// <summary>Resets the enumerator to return its first item.</summary>
	    public void Reset()
	    {
	        _titles.Reset();
	    }
	
	    /// <summary>Setup the enumerator to return the next item.</summary>
	    [return: MarshalAs(UnmanagedType.U1)]
	    public bool MoveNext()
	    {
	        // Does not check for a state entry; filtering happens lazily when Current is read.
	        return _titles.MoveNext();
	    }
	
	    /// <summary>Dispose method a class's destructor.</summary>
	    /// <param name="disposing">True to indicate this method is called from Dispose method, False to
	    /// indicate that this method is called from destructor.</param>
	    [HandleProcessCorruptedStateExceptions]
	    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
	        if (disposing)
	        {
	            if (!_disposed)
	            {
	                // Only the titles enumerator is owned; the states table is left for the
	                // caller.
	                IDisposable titles = _titles;
	                if (titles != null)
	                {
	                    titles.Dispose();
	                }
	
	                _disposed = true;
	            }
	        }
	    }
	
	    #endregion
	
	    #region IDisposable
	
	    public void Dispose()
	    {
	        this.Dispose(true);
	        GC.SuppressFinalize(this);
	    }
	
	    #endregion
	}
}
