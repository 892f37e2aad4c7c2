/*
 * Enumerates digital state tables from name tables. DigitalTableTitles walks a NameTable whose
 * entries map a title to a nested NameTable, and builds each DigitalTable from the channel, the
 * title, and the nested table's value stored under that same title. DigitalTables wraps a sequence
 * of DigitalTable, yields only those whose name appears in a states NameTable, and marshals that
 * entry into the table before returning it. Both pass MoveNext and Reset through to the inner
 * enumerator and dispose it only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
  sealed class DigitalTableTitles : IEnumerator<DigitalTable>
  {
    #region Initialization

    /// <summary>
    /// Each entry's key is the table title and its value must be a NameTable.
    /// </summary>
    private IEnumerator<KeyValuePair<String, Object>> _enumerator;
    private ClientChannel _channel;

    object IEnumerator.Current
    {
      get { return Current; }
    }

    #endregion

    #region Terminalization

    bool _disposed;

    [HandleProcessCorruptedStateExceptions()]
    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        ReleaseResources();
    } // Dispose

    private void ReleaseResources()
    {
      // The flag makes repeated Dispose calls no-ops.
      if (!_disposed)
      {
        if (_enumerator != null)
          _enumerator.Dispose();        
        _disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    } // Dispose

    #endregion

    #region Contruction

    public DigitalTableTitles(ClientChannel channel, NameTable table)
    {
      _enumerator = table.GetEnumerator();
      _channel = channel;
    }

    #endregion

    #region Methods

    public DigitalTable Current
    {
      get
      {
        String title;
        NameTable states;

        KeyValuePair<String, Object> current = _enumerator.Current;
        title = current.Key;
        // The cast throws if an entry's value is not a NameTable.
        states = (NameTable)current.Value;

        // The number is read from the nested table under the same key as the title, so for title
        // "X" it is states["X"] converted to int.
        return new DigitalTable(_channel, title, Convert.ToInt32(states[title]));
      }
    } // Current

    [return: MarshalAs(UnmanagedType.U1)]
    public Boolean MoveNext()
    { // MoveNext
      return _enumerator.MoveNext();
    } // MoveNext

    public void Reset()
    { // Reset
      _enumerator.Reset();
    } // Reset

    #endregion
  } // DigitalTableTitles

  sealed class DigitalTables : IEnumerator<DigitalTable>
  {
    #region Initialization

    IEnumerator<DigitalTable> _titles;
    NameTable _states;

    object IEnumerator.Current
    {
      get { return Current; }
    }

    #endregion 

    #region Terminalization

    bool _disposed;

    [HandleProcessCorruptedStateExceptions()]
    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        ReleaseResources();
    } // Dispose

    private void ReleaseResources()
    {
      if (!_disposed)
      {
        if (_titles != null)
          _titles.Dispose();
        _disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    } // Dispose

    #endregion

    #region Construction

    public DigitalTables(IEnumerable<DigitalTable> titles, NameTable states)
    {
      // The enumerator is taken once here, so the sequence is walked once per instance.
      _titles = titles.GetEnumerator();
      _states = states;
    }

    #endregion

    #region Methods

    public DigitalTable Current
    {
      get 
      {
        NameTable states = null;

        DigitalTable table;

        // Reading Current can advance _titles: with titles A, B, C and only C in _states, reading
        // at A moves to B, then C, and returns C. It returns null on a null table or when the
        // sequence ends.
        while (true)
        {
          table = _titles.Current;
          if (table == null)
            return null;
          else if (_states.TryGetValue(table.Name, out states))
            break;
          else if (!_titles.MoveNext())
            return null;
        } // while (true)
  
        // Marshal runs on every read of Current, not once per table.
        table.Marshal(states);
        return table;
      }
    }

    public void Reset()
    { // Reset
      _titles.Reset();
    } // Reset

    [return: MarshalAs(UnmanagedType.U1)] 
    public Boolean MoveNext()
    { // MoveNext
      return _titles.MoveNext();
    } // MoveNext

    #endregion
  } // DigitalTables
} // OSIsoft.PI.Net
