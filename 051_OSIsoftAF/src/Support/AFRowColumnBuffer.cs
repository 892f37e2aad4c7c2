/*
 * Holds a grid of string cells with a parallel grid of TypeCode values, addressed by row and
 * column index or by a column heading. Each row is preallocated with room for 1024 columns, but
 * only columns up to MaxColumnUsed count as valid. Headings map to indexes both ways, and label
 * lookup ignores case. A current-row cursor serves the heading-only accessors, and NextRow
 * advances it. AutoAddColumns and IgnoreMissingColumns decide whether an unknown heading creates a
 * column, is ignored, or throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OSIsoft.AF.Support
{
	// Provides performance-sensitive support for handling of spreadsheet and CSV data.
	internal class AFRowColumnBuffer
	{
		protected const int defaultNumRows = 100;

		protected const int maxColumns = 1024;

		internal AFRowColumnBuffer() : this(defaultNumRows)
		{
		}

		/// <summary>
		/// numRows must be positive, and every row is allocated at once, so 100 rows cost 100
		/// string arrays and 100 TypeCode arrays of 1024 entries each. Unknown headings are ignored
		/// by default, and AutoAddColumns starts false.
		/// </summary>
		internal AFRowColumnBuffer(Int32 numRows)
		{
			Initialize(numRows);
			IgnoreMissingColumns = true;
		}

		/// <summary>
		/// Appends a column after the highest one used. An empty or null heading takes a column
		/// with an empty label but gets no name entry, so it cannot be found by name. A heading
		/// already present, in any letter case, adds nothing.
		/// </summary>
		internal void AddColumnHeading(string columnHeading)
		{
			if (string.IsNullOrEmpty(columnHeading))
			{
				_maxColumnUsed++;
				_columnIndexToLabel[_maxColumnUsed] = string.Empty;
			}
			else if (!_columnLabelToIndex.ContainsKey(columnHeading))
			{
				_maxColumnUsed++;
				_columnLabelToIndex[columnHeading]	= _maxColumnUsed;
				_columnIndexToLabel[_maxColumnUsed]	= columnHeading;
			}
		}

		/// <summary>
		/// The column must be in 0 to 1023. Setting column 5 on an empty buffer makes MaxColumnUsed
		/// 5, so columns 0 to 4 also become valid, with empty labels.
		/// </summary>
		internal void SetColumnHeading(int column, string columnHeading)
		{
			if (column >= 0 && column < maxColumns)
			{
				if (column > _maxColumnUsed)
				{
					_maxColumnUsed = column;
				}

				_columnIndexToLabel[column]			= columnHeading;
				_columnLabelToIndex[columnHeading]	= column;
			}
			else
			{
				throw new ArgumentOutOfRangeException("column");
			}
		}

		internal string GetColumnHeading(int column)
		{
			if (column >= 0 && column < maxColumns)
			{
				if (_columnIndexToLabel.ContainsKey(column))
				{
					return(_columnIndexToLabel[column]);
				}
				else
				{
					return(String.Empty);
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("column");
			}
		}

		/// <summary>
		/// Returns one label per column from 0 to MaxColumnUsed, empty for an unlabelled column, or
		/// null when no column exists.
		/// </summary>
		internal string[] GetColumnHeadings()
		{
			if (_maxColumnUsed >= 0)
			{
				string[] columnHeadings = new string[_maxColumnUsed + 1];

				if (columnHeadings != null)
				{
					for (int i = 0; i <= _maxColumnUsed; i++)
					{
						columnHeadings[i] = GetColumnHeading(i);
					}
					return columnHeadings;
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Clears headings and contents first, then places headings[i] at column i.
		/// </summary>
		internal void SetColumnHeadings(string[] headings)
		{
			ClearAll();

			if (headings != null)
			{
				int len = headings.GetLength(0);

				for (int i = 0; i < len; i++)
				{
					SetColumnHeading(i, headings[i]);
				}
			}
		}

		internal void SetCurrentRow(string[] rowContents)
		{
			SetRow(_currentRow, rowContents);
		}

		/// <summary>
		/// Copies at most MaxColumnUsed + 1 entries, so values beyond the known columns are
		/// dropped. A shorter array fills only the first cells and leaves the rest as they were.
		/// </summary>
		internal void SetRow(int row, string[] rowContents)
		{
			if (row >= 0 && row < _rowList.Count)
			{
				int len = rowContents.GetLength(0);

				if (len > MaxColumnUsed + 1)
				{
					len = MaxColumnUsed + 1;
				}

				Array.ConstrainedCopy(rowContents, 0, _rowList[row], 0, len);
			}
			else
			{
				throw new ArgumentOutOfRangeException(row.ToString(CultureInfo.CurrentCulture));
			}
		}

		internal Int32 PositionFromHeading(string headingLabel)
		{
			Int32 retValue = -1;

			if (_columnLabelToIndex != null)
			{
				if (_columnLabelToIndex.TryGetValue(headingLabel, out int value))
				{
					retValue = value;
				}
			}
			return retValue;
		}

		internal TypeCode[] GetCurrentRowTypeCodes()
		{
			return (internalGetRowTypeCodes(_currentRow));
		}

		internal TypeCode[] GetRowTypeCodes(int row)
		{
			return (internalGetRowTypeCodes(row));
		}

		internal string[] GetCurrentRowValues()
		{
			return (internalGetRowValues(_currentRow));
		}

		internal string[] GetRowValues(int row)
		{
			return (internalGetRowValues(row));
		}

		/// <summary>
		/// With 100 rows and the cursor at 99, NextRow either resets the cursor to 0 with every
		/// cell empty or throws, depending on ReInitializeAtEnd.
		/// </summary>
		internal void NextRow()
		{
			if (_currentRow + 1 < _rowList.Count)
			{
				++_currentRow;
			}
			else
			{
				if (ReInitializeAtEnd)
				{
					ClearContents();
				}
				else
				{
					throw new ArgumentOutOfRangeException("row");
				}
			}
		}

		/// <summary>
		/// Rebuilds the row and type code lists with the same row count and resets the cursor,
		/// while headings and MaxColumnUsed are kept.
		/// </summary>
		internal void ClearContents()
		{
			if (_rowList != null && _typeCodeList != null)
			{
				int origRowCnt = _rowList.Count;

				_rowList.Clear();
				_rowList = null;
				_typeCodeList.Clear();
				_typeCodeList = null;
				InitializeContents(origRowCnt);
			}
		}

		/// <summary>
		/// Also drops all headings, so MaxColumnUsed returns to -1.
		/// </summary>
		internal void ClearAll()
		{
			if (_rowList != null && _columnIndexToLabel != null	&&	_columnLabelToIndex != null)
			{
				int origRowCnt = _rowList.Count;

				_columnIndexToLabel.Clear();
				_columnIndexToLabel = null;

				_columnLabelToIndex.Clear();
				_columnLabelToIndex = null;

				_rowList.Clear();
				_rowList = null;

				_typeCodeList.Clear();
				_typeCodeList = null;

				Initialize(origRowCnt);
			}
		}

		internal bool AutoAddColumns
		{
			get{return _autoAddColumns;}
			set{_autoAddColumns = value;}
		}

		internal bool IgnoreMissingColumns
		{
			get{return _ignoreMissingColumns;}
			set{_ignoreMissingColumns = value;}
		}

		internal bool ReInitializeAtEnd
		{
			get { return _reInitializeAtEnd; }
			set { _reInitializeAtEnd = value; }
		}

		internal Int32 MaxColumnUsed
		{
			get{return _maxColumnUsed;}
		}

		internal Int32 CurrentRow
		{
			get{return _currentRow;}
		}

		/// <summary>
		/// Returns TypeCode.Empty for an unknown heading when missing columns are ignored.
		/// </summary>
		internal TypeCode GetTypeCode(string columnHeading)
		{
			if (_columnLabelToIndex.ContainsKey(columnHeading))
			{
				return(this.GetTypeCode(_currentRow, _columnLabelToIndex[columnHeading]));
			}
			else
			{
				if (IgnoreMissingColumns)
				{
					return(TypeCode.Empty);
				}
				else
				{
					throw new ArgumentOutOfRangeException("columnHeading");
				}
			}
		}

		internal TypeCode GetTypeCode(Int32 row, string columnHeading)
		{
			if (_columnLabelToIndex.ContainsKey(columnHeading))
			{
				return(this.GetTypeCode(row, _columnLabelToIndex[columnHeading]));
			}
			else
			{
				if (IgnoreMissingColumns)
				{
					return(TypeCode.Empty);
				}
				else
				{
					throw new ArgumentOutOfRangeException("columnHeading");
				}
			}
		}

		internal TypeCode GetTypeCode(Int32 row, Int32 column)
		{
			if (this.indicesAreValid(row, column))
			{
				TypeCode[] rowOfTypeCodes = _typeCodeList[row];

				if (rowOfTypeCodes != null)
				{
					return(((TypeCode)rowOfTypeCodes.GetValue(column)));
				}
				else
				{
					return(TypeCode.Empty);
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("row");
			}
		}

		/// <summary>
		/// With AutoAddColumns on, an unknown heading gets a new column at the end, with an empty
		/// cell, before its type code is set. With both options off it throws; otherwise the call
		/// does nothing.
		/// </summary>
		internal void SetTypeCode(string columnHeading, TypeCode tc)
		{
			if (_columnLabelToIndex.ContainsKey(columnHeading))
			{
				SetTypeCode(_currentRow, _columnLabelToIndex[columnHeading], tc);
			}
			else
			{
				if (AutoAddColumns)
				{
					_maxColumnUsed++;
					_columnLabelToIndex[columnHeading]	= _maxColumnUsed;
					_columnIndexToLabel[_maxColumnUsed]	= columnHeading;
					this[_currentRow, _maxColumnUsed]	= string.Empty;
					SetTypeCode(_currentRow, _maxColumnUsed, tc);
				}
				else if (!IgnoreMissingColumns)
				{
					throw new ArgumentOutOfRangeException("columnHeading");
				}
			}
		}

		internal void SetTypeCode(Int32 row, string columnHeading, TypeCode tc)
		{
			if (_columnLabelToIndex.ContainsKey(columnHeading))
			{
				SetTypeCode(row, _columnLabelToIndex[columnHeading], tc);
			}
			else
			{
				if (AutoAddColumns)
				{
					_maxColumnUsed++;
					_columnLabelToIndex[columnHeading]	= _maxColumnUsed;
					_columnIndexToLabel[_maxColumnUsed]	= columnHeading;
					this[row, _maxColumnUsed]			= string.Empty;
					SetTypeCode(row, _maxColumnUsed, tc);
				}
				else if (!IgnoreMissingColumns)
				{
					throw new ArgumentOutOfRangeException("columnHeading");
				}
			}
		}

		internal void SetTypeCode(Int32 row, Int32 column, TypeCode tc)
		{
			if (this.indicesAreValid(row, column))
			{
				TypeCode[] rowOfTypeCodes = _typeCodeList[row];

				if (rowOfTypeCodes != null)
				{
					rowOfTypeCodes[column] = tc;
				}
				else
				{
					throw new ArgumentOutOfRangeException("row");
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("row");
			}
		}

		internal void GetCurrentRowInfo(out string[] rowContents, out TypeCode[] rowTypeCodes)
		{
			rowContents		= GetCurrentRowValues();
			rowTypeCodes	= GetCurrentRowTypeCodes();
		}

		/// <summary>
		/// The value is stored before the type code, so a column created by the value with
		/// AutoAddColumns on is then found by SetTypeCode.
		/// </summary>
		internal void SetValueInfo(string columnHeading, string value, TypeCode valTypeCode)
		{
			this[columnHeading] = value;
			SetTypeCode(columnHeading, valTypeCode);
		}

		internal bool ContainsColumn(string columnHeading)
		{
			return (_columnLabelToIndex.ContainsKey(columnHeading));
		}

		/// <summary>
		/// Reads and writes the current row; an unknown heading reads as null or throws, depending
		/// on IgnoreMissingColumns.
		/// </summary>
		internal string this[string columnHeading]
		{
			get
			{
				if (_columnLabelToIndex.ContainsKey(columnHeading))
				{
					return(this[_currentRow, _columnLabelToIndex[columnHeading]]);
				}
				else
				{
					if (IgnoreMissingColumns)
					{
						return(null);
					}
					else
					{
						throw new ArgumentOutOfRangeException("columnHeading");
					}
				}
			}
			set
			{
				if (_columnLabelToIndex.ContainsKey(columnHeading))
				{
					this[_currentRow, _columnLabelToIndex[columnHeading]] = value;
				}
				else
				{
					if (AutoAddColumns)
					{
						_maxColumnUsed++;
						_columnLabelToIndex[columnHeading]= _maxColumnUsed;
						_columnIndexToLabel[_maxColumnUsed]= columnHeading;
						this[_currentRow, _maxColumnUsed]= value;
						SetTypeCode(_currentRow, _maxColumnUsed, TypeCode.Empty);
					}
					else if (!IgnoreMissingColumns)
					{
						throw new ArgumentOutOfRangeException("columnHeading");
					}
				}
			}
		}

		internal string this[Int32 row, string columnHeading]
		{
			get
			{
				if (_columnLabelToIndex.ContainsKey(columnHeading))
				{
					return(this[row, _columnLabelToIndex[columnHeading]]);
				}
				else
				{
					if (IgnoreMissingColumns)
					{
						return(null);
					}
					else
					{
						throw new ArgumentOutOfRangeException("columnHeading");
					}
				}
			}
			set
			{
				if (_columnLabelToIndex.ContainsKey(columnHeading))
				{
					this[row, _columnLabelToIndex[columnHeading]] = value;
				}
				else
				{
					if (AutoAddColumns)
					{
						_maxColumnUsed++;
						_columnLabelToIndex[columnHeading]= _maxColumnUsed;
						_columnIndexToLabel[_maxColumnUsed]= columnHeading;
						this[row, _maxColumnUsed]= value;
						SetTypeCode(_currentRow, _maxColumnUsed, TypeCode.Empty);
					}
					else if (!IgnoreMissingColumns)
					{
						throw new ArgumentOutOfRangeException("columnHeading");
					}
				}
			}
		}

		/// <summary>
		/// Indexes are checked against the row count and MaxColumnUsed rather than the 1024
		/// allocated slots, so a cell beyond the last column in use cannot be read or written.
		/// </summary>
		internal string this[Int32 row, Int32 column]
		{
			get
			{
				if (this.indicesAreValid(row, column))
				{
					string[] rowOfStrings = _rowList[row];

					if (rowOfStrings != null)
					{
						return(rowOfStrings.GetValue(column) as string);
					}
					else
					{
						return(null);
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException("row");
				}
			}
			set
			{
				if (this.indicesAreValid(row, column))
				{
					string[] rowOfStrings = _rowList[row];

					if (rowOfStrings != null)
					{
						rowOfStrings[column] = string.Copy(value);
					}
					else
					{
						throw new ArgumentOutOfRangeException("row");
					}
				}
				else
				{
					throw new ArgumentOutOfRangeException("row");
				}
			}
		}

		/// <summary>
		/// Sets MaxColumnUsed to -1, so a new buffer has no valid columns until headings are added.
		/// </summary>
		protected void Initialize(Int32 numRows)
		{
			if (numRows > 0)
			{
				_columnIndexToLabel	= new SortedDictionary<int, String>();
				_columnLabelToIndex	= new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
				_currentRow			= 0;
				_maxColumnUsed		= -1;
				_rowList			= new List<string[]>();
				_typeCodeList		= new List<TypeCode[]>();

				if (_rowList != null && _typeCodeList != null)
				{
					for (int index = 0; index < numRows; ++index)
					{
						string[] newRow	= new string[maxColumns];
						_rowList.Add(newRow);

						TypeCode[] tcRow = new TypeCode[maxColumns];
						_typeCodeList.Add(tcRow);
					}
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("numRows");
			}
		}

		protected void InitializeContents(Int32 numRows)
		{
			_currentRow = 0;
			_rowList = new List<string[]>();
			_typeCodeList = new List<TypeCode[]>();

			if (_rowList != null && _typeCodeList != null)
			{
				for (int index = 0; index < numRows; ++index)
				{
					string[] newRow = new string[maxColumns];
					_rowList.Add(newRow);

					TypeCode[] tcRow = new TypeCode[maxColumns];
					_typeCodeList.Add(tcRow);
				}
			}
		}

		protected bool indicesAreValid(Int32 row, Int32 column)
		{
			return(	(row >= 0 && row < _rowList.Count)			&&
				(column >= 0 && (column <= _maxColumnUsed)));
		}

		/// <summary>
		/// Returns a copy of the first MaxColumnUsed + 1 type codes, so changing the result leaves
		/// the buffer unchanged; returns null when no columns exist.
		/// </summary>
		protected TypeCode[] internalGetRowTypeCodes(Int32 row)
		{
			if (row >= 0 && row < _rowList.Count)
			{
				if (_maxColumnUsed >= 0)
				{
					TypeCode[] rowValues = new TypeCode[_maxColumnUsed+1];
					Array.ConstrainedCopy(_typeCodeList[row], 0, rowValues, 0, (_maxColumnUsed + 1));
					return rowValues;
				}
				else
				{
					return null;
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("row");
			}
		}

		/// <summary>
		/// Returns a copy of the first MaxColumnUsed + 1 cells in the same way, or null when no
		/// columns exist.
		/// </summary>
		protected string[] internalGetRowValues(Int32 row)
		{
			if (row >= 0 && row < _rowList.Count)
			{
				if (_maxColumnUsed >= 0)
				{
					string[] rowValues = new string[_maxColumnUsed+1];
					Array.ConstrainedCopy(_rowList[row], 0, rowValues, 0, (_maxColumnUsed + 1));
					return rowValues;
				}
				else
				{
					return(null);
				}
			}
			else
			{
				throw new ArgumentOutOfRangeException("row");
			}
		}

		protected bool _autoAddColumns;
		protected bool _ignoreMissingColumns;
		protected Boolean _reInitializeAtEnd;
		/// <summary>
		/// Case-insensitive map from heading to column index; columns with empty headings have no
		/// entry here.
		/// </summary>
		protected Dictionary<string, Int32> _columnLabelToIndex;
		protected SortedDictionary<Int32, string> _columnIndexToLabel;
		protected Int32 _currentRow;
		protected Int32 _maxColumnUsed;
		/// <summary>
		/// One string array per preallocated row, each 1024 entries long, with the same row count
		/// as _typeCodeList.
		/// </summary>
		protected List<string[]> _rowList;
		protected List<TypeCode[]> _typeCodeList;
	}
}
