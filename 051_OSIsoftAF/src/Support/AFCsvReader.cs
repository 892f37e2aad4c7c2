/*
 * Reads a delimited text source one cell at a time by wrapping a Visual Basic TextFieldParser
 * whose delimiter is the list separator of the given culture, or of the current culture when none
 * is given. The constructor takes the first record as column headings; Read then moves across the
 * columns of the current row and, once past the last one, loads the next record into a one-row
 * AFRowColumnBuffer. When AFCsvColumn.StringIsVariantOfSelectedX accepts the first heading, only
 * rows whose first cell is "x" in any case are visited.
 */
using System;
using System.Globalization;
using System.IO;
using OSIsoft.AF.Asset;
using Microsoft.VisualBasic.FileIO;

namespace OSIsoft.AF.Support
{
	internal class AFCsvReader
	{
		protected string[] _headings;
		protected bool _isOpen;
		protected AFRowColumnBuffer _rowColumnBuffer;
		protected bool _selectedColPresent;
		protected TextFieldParser _reader;

		internal static AFCsvReader Create(string filePath, CultureInfo culture)
		{
			return new AFCsvReader(new TextFieldParser(filePath), culture);
		}

		internal static AFCsvReader Create(Stream csvStream, CultureInfo culture)
		{
			return new AFCsvReader(new TextFieldParser(csvStream), culture);
		}

		internal static AFCsvReader Create(TextFieldParser txtParser, CultureInfo culture)
		{
			return new AFCsvReader(txtParser, culture);
		}

		/// <summary>
		/// -1 means no data row is loaded yet and a value equal to the heading count means the
		/// cursor is past the row end; Read fetches a new record in both cases.
		/// </summary>
		protected int _currentColumnNdx = -1;
		/// <summary>
		/// Stays -1 when no headings are read, becomes 1 after the heading record, and is raised
		/// before each data record, so the first data record reports LineNumber 2.
		/// </summary>
		protected int _currentRow = -1;

		private AFCsvReader(TextFieldParser txtParser, CultureInfo culture)
		{
			if (txtParser != null)
			{
				_rowColumnBuffer = new AFRowColumnBuffer(1);

				_reader = txtParser;
				if (_reader != null)
				{
					_reader.TextFieldType = FieldType.Delimited;
					if (culture != null)
					{
						// A culture whose list separator is ";" makes the parser split on
						// semicolons rather than commas.
						_reader.SetDelimiters(new string[] { culture.TextInfo.ListSeparator });
					}
					else
					{
						// If the current culture is the invariant culture returns a comma-delimited separator
						// otherwise, returns the value of the current culture's TextInfo::ListSeparator property.
						_reader.SetDelimiters(new string[] { CultureInfo.CurrentCulture.TextInfo.ListSeparator });
					}
					// Quoted fields let a delimiter inside quotes stay part of the value, and
					// spaces around fields are kept as written.
					_reader.HasFieldsEnclosedInQuotes = true;
					_reader.TrimWhiteSpace = false;

					_rowColumnBuffer = new AFRowColumnBuffer(1);
					if (_rowColumnBuffer != null)
					{
						// A null or empty first record leaves _isOpen false, so GetAttribute
						// returns null for every name.
						_headings = _reader.ReadFields();
						if (_headings != null && _headings.GetLength(0) > 0)
						{
							_currentRow = 1;
							_rowColumnBuffer.SetColumnHeadings(_headings);
							_isOpen = true;
							if (AFCsvColumn.StringIsVariantOfSelectedX(_headings[0]))
							{
								_selectedColPresent = true;
							}
						}
					}
				}
			}
			else
			{
				throw new ArgumentNullException("txtParser");
			}
		}

		internal bool HasLineInfo
		{
			get
			{
				// Before the first Read the column index is -1, so LinePosition is 0 and this
				// reports false.
				if (LinePosition <= 0 || LineNumber <= 0)
					return false;
				return true;
			}
		}

		internal bool IsSelectedPresent
		{
			get { return _selectedColPresent; }
		}

		internal int LinePosition
		{
			get { return _currentColumnNdx + 1; }
		}

		internal int LineNumber
		{
			get { return _currentRow; }
		}

		internal string CurrentColName
		{
			get
			{
				// Any index outside the headings yields an empty name.
				if (_currentColumnNdx < 0 || _currentColumnNdx >= _headings.GetLength(0))
					return string.Empty;
				return _headings[_currentColumnNdx];
			}
		}

		internal string CurrentValue
		{
			get
			{
				if (_currentColumnNdx < 0 || _currentColumnNdx >= _headings.GetLength(0))
					return string.Empty;
				return _rowColumnBuffer[0, _currentColumnNdx];
			}
		}

		internal string[] Headings
		{
			get { return _headings; }
		}

		internal bool AtObjectEnd()
		{
			// True on the last column or beyond; with 5 headings it becomes true at index 4.
			return _currentColumnNdx >= _headings.GetLength(0) - 1;
		}

		internal bool Read()
		{
			bool isAdvanced = false;
			if ((_reader != null) && (_rowColumnBuffer != null) && (_headings != null))
			{
				int currentHeaderCnt = _headings.GetLength(0);
				// A new record is fetched only when no row is loaded or the previous row has been
				// fully walked.
				if (_currentColumnNdx < 0 || _currentColumnNdx >= currentHeaderCnt)
				{
					bool readSelectedRow = false;
					while (!readSelectedRow && !_reader.EndOfData)
					{
						_currentRow++;
						string[] values = _reader.ReadFields();
						if (values != null)
						{
							_rowColumnBuffer.SetCurrentRow(values);
							int selectedNdx = _rowColumnBuffer.CurrentRow;

							// With the selection column present, rows whose first cell is not "x"
							// are skipped but still raise _currentRow, so LineNumber keeps
							// counting every record.
							if (!IsSelectedPresent || (IsSelectedPresent && String.Equals(_rowColumnBuffer[selectedNdx, 0], "x", StringComparison.OrdinalIgnoreCase)))
							{
								_currentColumnNdx = 0;
								isAdvanced = true;
								readSelectedRow = true;
							}
						}
						else
						{
							// A null record stops the loop without marking a row as advanced.
							readSelectedRow = true;
						}
					}

					// Signal end of file
					if (_reader.EndOfData && !readSelectedRow)
						_currentColumnNdx = currentHeaderCnt;
				}
				else
				{
					// With 3 headings and the index at 2, the index becomes 3, which is out of
					// range, so the recursive Read loads the next record and resets the index to
					// 0.
					_currentColumnNdx++;
					if (_currentColumnNdx >= 0 && _currentColumnNdx < currentHeaderCnt)
					{
						isAdvanced = true;
					}
					else
					{
						isAdvanced = Read();
					}
				}
			}

			return isAdvanced;
		}

		internal string GetAttribute(string name)
		{
			string value = null;
			if (_isOpen && _rowColumnBuffer != null)
			{
				// Only the listed names are looked up; any other name returns null even when that
				// column exists. The enumeration value name is the AFIdentity.EnumerationValue
				// text with double spaces removed.
				if (String.Equals(name, "ObjectType", StringComparison.OrdinalIgnoreCase) ||
					String.Equals(name, "Parent", StringComparison.OrdinalIgnoreCase) ||
					String.Equals(name, "Name", StringComparison.OrdinalIgnoreCase) ||
					String.Equals(name, "UniqueID", StringComparison.OrdinalIgnoreCase) ||
					String.Equals(name, "ParentUniqueID", StringComparison.OrdinalIgnoreCase) ||
					String.Equals(name, "ReferenceType", StringComparison.OrdinalIgnoreCase) ||
					String.Equals(name, "FromAD", StringComparison.OrdinalIgnoreCase))
				{
					value = _rowColumnBuffer[name];
				}
				else if (String.Equals(name, "tag", StringComparison.OrdinalIgnoreCase) ||
						 String.Equals(name, "pointid", StringComparison.OrdinalIgnoreCase) ||
						 String.Equals(name, "ptclassname", StringComparison.OrdinalIgnoreCase) ||
						 String.Equals(name, AFIdentity.EnumerationValue.ToString().Replace("  ", string.Empty), StringComparison.OrdinalIgnoreCase))
				{
					value = _rowColumnBuffer[name];
				}
			}
			return value;
		}

		internal string GetAttribute(string name, out bool attributeFound)
		{
			// An empty or null value falls back to whether the column exists, so an empty cell in
			// an existing column still reports found.
			attributeFound = true;
			string value = GetAttribute(name);
			if (String.IsNullOrEmpty(value) && _rowColumnBuffer != null)
			{
				attributeFound = _rowColumnBuffer.ContainsColumn(name);
			}
			return value;
		}

		internal void Close()
		{
			if (_reader != null)
				_reader.Close();
		}

		internal void SkipToEndOfLine()
		{
			int count = _headings.GetLength(0);
			// Putting the index at the heading count makes the next Read skip the rest of the row
			// and load the next record.
			_currentColumnNdx = count;
		}
	}
}
