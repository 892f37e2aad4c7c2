using System;
using System.ComponentModel;
using System.Data;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Represents a log of messages written to <see cref="AFCase"/> or debugging events.
	/// </summary>
	[Browsable(false)]
	[Obsolete("Use AFTrace instead of AFCaseLog.")]
	public sealed class AFCaseLog : IDisposable
	{
		#region Internal Fields

		internal const string TimeColName = "Time";
		internal const string SeverityColName = "Severity";
		internal const string ElementColName = "Element";
		internal const string AttributeColName = "Attribute";
		internal const string MessageColName = "Message";

		#endregion

		#region Private Fields

		private DataTable _logData;
		private int _errorCount;
		private int _warningCount;
		private AFCaseLogTraceListener _logTraceListener;
		private bool _isDisposed;
		/// <summary>
		/// Negative means no limit and zero turns logging off; when the limit is lowered, extra
		/// rows are removed on the next write.
		/// </summary>
		private int _maxRows = -1;		// default is to hold unlimited entries up to memory limits

		#endregion

		#region Constructors

		/// <summary>
		/// Create an <see cref="AFCaseLog"/> instance.
		/// </summary>
		public AFCaseLog()
		{
			_logData = new DataTable();
			// The invariant culture keeps table formatting and comparisons independent of the
			// current thread culture.
			_logData.Locale = System.Globalization.CultureInfo.InvariantCulture;
			AddColumn(_logData, TimeColName, typeof(DateTime));
			AddColumn(_logData, SeverityColName, typeof(string));
			AddColumn(_logData, ElementColName, typeof(string));
			AddColumn(_logData, AttributeColName, typeof(string));
			AddColumn(_logData, MessageColName, typeof(string));
		}

		/// <summary>
		/// An existing column with the same name is reused rather than added twice, which would
		/// throw.
		/// </summary>
		private static DataColumn AddColumn(DataTable table, string columnName, Type columnType)
		{
			DataColumn column = table.Columns[columnName];
			if (column == null)
			{
				column = table.Columns.Add(columnName, columnType);
			}
			return column;
		}

		#endregion

		#region Public Properties and Methods

		/// <summary>
		/// Gets a value indicating whether a log is being collected via a trace listener.
		/// </summary>
		public bool HasTraceListener
		{
			get { return (_logTraceListener != null); }
		}

		/// <summary>
		/// Start log collection via trace listeners.
		/// </summary>
		public void AddTraceListener()
		{
			// A second call replaces the listener without disposing the earlier one.
			_logTraceListener = new AFCaseLogTraceListener(this);
		}

		/// <summary>
		/// Stop log collection via trace listeners.
		/// </summary>
		public void RemoveTraceListener()
		{
			if (_logTraceListener != null)
			{
				_logTraceListener.Dispose();
				_logTraceListener = null;
			}
		}

		/// <summary>
		/// Gets a DataTable for each log entry. There is a DataRow for each log entry and DataColumns for Time, Severity, Element, Attribute, and Message.
		/// </summary>
		public DataTable Table
		{
			get { return _logData; }
		}

		/// <summary>
		/// Changes the maximum number of entries collected in the log.
		/// Negative value means unlimited. Zero value means no logging at all (for performance improvement).
		/// </summary>
		public int MaxRows
		{
			get
			{
				return _maxRows;
			}
			set
			{
				_maxRows = value;
			}
		}

		/// <summary>
		/// Clears
		/// </summary>
		public void Clear()
		{
			// Counts are reset under the same lock as the rows so they stay consistent; the event
			// is raised after the lock is released.
			lock (_logData)
			{
				_logData.Clear();
				_errorCount = 0;
				_warningCount = 0;
			}
			RaiseChanged();
		}

		/// <summary>
		/// Writes the specified string to the log.
		/// </summary>
		/// <param name="severity">The importance of the entry. If not 'Information', then this severity is noted in the log.</param>
		/// <param name="element">The element responsible for the log entry, or null for 'no specific element'.</param>
		/// <param name="attribute">The attribute responsible for the log entry, or null for 'no specific attribute'.</param>
		/// <param name="message">The message text to be written to the log.  Specify string.Empty to create an empty line in the log.</param>
		public void WriteLine(AFLogSeverity severity, AFBaseElement element, AFAttribute attribute, string message)
		{
			lock (_logData)
			{
				if (_maxRows == 0)
				{
					// configured to not log anything
					return;
				}
				// Oldest rows are removed first. With a limit of 3 and 3 rows, one is removed so
				// that after the add the table holds 3 again.
				if (_maxRows > 0)
				{
					// only keep from 1 to _maxRows entries
					while (_logData.Rows.Count >= _maxRows)
					{
						_logData.Rows.RemoveAt(0);
					}
				}
				DataRow newRow = _logData.NewRow();
				newRow[TimeColName] = DateTime.Now;
				// Information rows leave Severity as DBNull. Counts only ever grow here, even when
				// the row they belong to is later trimmed.
				if (severity != AFLogSeverity.Information)
				{
					newRow[SeverityColName] = severity.ToString();
					if (severity == AFLogSeverity.Warning)
					{
						++_warningCount;
					}
					else if (severity == AFLogSeverity.Error)
					{
						++_errorCount;
					}
				}
				if (element != null)
				{
					newRow[ElementColName] = element.Name;
				}
				if (attribute != null)
				{
					newRow[AttributeColName] = attribute.Name;
				}
				// A null message leaves the cell as DBNull, while an empty string gives a blank
				// line.
				if (message != null)
				{
					newRow[MessageColName] = message;
				}
				_logData.Rows.Add(newRow);
			}
			// Handlers run outside the lock, so they can read the table without deadlocking.
			RaiseChanged();
		}

		/// <summary>
		/// Writes the specified string to the log.
		/// </summary>
		/// <param name="severity">The importance of the entry. If not 'Information', then this severity is noted in the log.</param>
		/// <param name="attribute">The attribute responsible for the log entry, or null for 'no specific attribute'.</param>
		/// <param name="message">The message text to be written to the log.  Specify string.Empty to create an empty line in the log.</param>
		public void WriteLine(AFLogSeverity severity, AFAttribute attribute, string message)
		{
			AFBaseElement element = attribute == null ? null : attribute.Element;
			WriteLine(severity, element, attribute, message);
		}

		/// <summary>
		/// Writes the specified string to the log.
		/// </summary>
		/// <param name="severity">The importance of the entry. If not 'Information', then this severity is noted in the log.</param>
		/// <param name="message">The message text to be written to the log.  Specify string.Empty to create an empty line in the log.</param>
		public void WriteLine(AFLogSeverity severity, string message)
		{
			WriteLine(severity, null, null, message);
		}

		/// <summary>
		/// Writes the specified string to the log.
		/// </summary>
		/// <param name="message">The message text to be written to the log.  Specify string.Empty to create an empty line in the log.</param>
		public void WriteLine(string message)
		{
			WriteLine(AFLogSeverity.Information, null, null, message);
		}

		#endregion

		#region Semi-Public Members

		/// <summary>
		/// Gets the number of rows in the table.
		/// </summary>
		public int RowCount
		{
			get { return Table.Rows.Count; }
		}

		/// <summary>
		/// Gets the column names as strings.
		/// </summary>
		/// <returns>An array of column names.</returns>
		public string[] GetColumnNames()
		{
			DataColumnCollection columns = Table.Columns;
			string[] names = new string[columns.Count];
			for (int i = 0; i < columns.Count; ++i)
			{
				names[i] = columns[i].ColumnName;
			}
			return names;
		}

		/// <summary>
		/// Gets row values as an array of objects.
		/// </summary>
		/// <param name="index">Index of the row to get the values for.</param>
		/// <returns>An array of row values.</returns>
		public object[] GetRowValues(int index)
		{
			DataRow row = Table.Rows[index];
			int columnCount = Table.Columns.Count;
			object[] rowValues = new object[columnCount];
			for (int c = 0; c < columnCount; ++c)
			{
				rowValues[c] = row[c];
			}
			return rowValues;
		}

		/// <summary>
		/// Gets the number of errors written to the log.
		/// </summary>
		public int ErrorCount
		{
			get { return _errorCount; }
		}

		/// <summary>
		/// Gets the number of warnings written to the log.
		/// </summary>
		public int WarningCount
		{
			get { return _warningCount; }
		}

		#endregion

		#region Finalization and cleanup

		/// <summary>
		/// Destruct an <see cref="AFCaseLog"/> instance.
		/// </summary>
		~AFCaseLog()
		{
			CleanUp(false);
		}

		/// <summary>
		/// Dispose an <see cref="AFCaseLog"/> instance.
		/// </summary>
		public void Dispose()
		{
			CleanUp(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// From the finalizer only the listener is removed; the table is managed, so it is disposed
		/// only on an explicit Dispose. The flag makes repeat calls do nothing.
		/// </summary>
		private void CleanUp(bool disposing)
		{
			if (!_isDisposed)
			{
				_isDisposed = true;
				RemoveTraceListener();
				if (disposing && _logData != null)
				{
					_logData.Dispose();
					_logData = null;
				}
			}
		}

		#endregion

		#region Event Definitions

		/// <summary>
		/// Raised when information has been added or the log has been cleared.
		/// </summary>
		public event EventHandler Changed;

		internal void RaiseChanged()
		{
			// Copying the delegate first avoids a race with a handler being removed between the
			// null check and the call.
			EventHandler handler = Changed;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
