/*
 * Writes CSV text one line at a time by staging headings and cell values in an AFRowColumnBuffer
 * and then writing them to a TextWriter. Callers add headings and call FinishHeader once to emit
 * the heading line. Then, for each row, they set values by heading and call FinishCurrentLine,
 * which writes the row and advances the buffer. Fields are joined with the list separator of the
 * given culture, or of the current culture when none is given.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.Support
{
	internal class AFCsvWriter : IDisposable
	{
		#region Factory Methods

		internal static AFCsvWriter Create(StringWriter stream, CultureInfo culture)
		{
			return new AFCsvWriter(stream, culture);
		}

		/// <summary>
		/// Opens the file through a new StreamWriter, which this writer then owns and closes on
		/// Dispose or Close.
		/// </summary>
		internal static AFCsvWriter Create(string fileName, CultureInfo culture)
		{
			return new AFCsvWriter(new StreamWriter(fileName), culture);
		}

		private AFCsvWriter(TextWriter stream, CultureInfo culture)
		{
			if (stream != null)
			{
				_writer = stream;
				_rowColumnBbufffer = new AFRowColumnBuffer();

				if (_rowColumnBbufffer != null)
				{
					// Without this, NextRow would throw after the buffer's last preallocated row,
					// which would limit the output to that many lines.
					_rowColumnBbufffer.ReInitializeAtEnd = true;
				}

				_builder = new StringBuilder();

				if (culture == null)
				{
					_separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
				}
				else
				{
					_separator = culture.TextInfo.ListSeparator;
				}

				_isOpen = true;
			}
			else
			{
				throw new ArgumentNullException("stream");
			}
		}

		~AFCsvWriter()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// The writer is closed only on an explicit dispose, and _isOpen keeps a second Dispose
			// or Close from closing it again.
			if (disposing && this._isOpen)
			{
				if (_writer != null)
				{
					_writer.Close();
					_isOpen = false;
				}
			}
			_writer = null;
		}

		#endregion Factory Methods

		/// <summary>
		/// An empty or null label still takes the next column, while a label already present is
		/// skipped.
		/// </summary>
		internal void AddHeading(string headingLabel)
		{
			if (_rowColumnBbufffer != null)
			{
				_rowColumnBbufffer.AddColumnHeading(headingLabel);
			}
		}

		internal void SetHeading(Int32 position, string headingLabel)
		{
			if (_rowColumnBbufffer != null)
			{
				_rowColumnBbufffer.SetColumnHeading(position, headingLabel);
			}
		}

		internal bool ContainsHeading(string headingLabel)
		{
			bool retValue = false;

			if (_rowColumnBbufffer != null)
			{
				retValue = _rowColumnBbufffer.ContainsColumn(headingLabel);
			}

			return(retValue);
		}

		internal string[] Headings
		{
			get
			{
				if (_rowColumnBbufffer == null)
				{
					return(null);
				}
				else
				{
					return(_rowColumnBbufffer.GetColumnHeadings());
				}
			}
		}

		internal void SetValue(string headingLabel, string value, TypeCode valTypeCode)
		{
			SetValue(headingLabel, value, valTypeCode, 0);
		}

		/// <summary>
		/// The value is stored only if headingLabel names an existing column, because the buffer
		/// ignores unknown headings and does not add them. With spacesToIndent 2 and value "abc"
		/// the cell holds "  abc", and since that starts with a space AppendValue later writes it
		/// quoted.
		/// </summary>
		internal void SetValue(string headingLabel, string value, TypeCode valTypeCode, Int32 spacesToIndent)
		{
			if (_rowColumnBbufffer != null)
			{
				if (spacesToIndent > 0 && this._builder != null)
				{
					this._builder.Length = 0;

					if (spacesToIndent > 0)
					{
						this._builder.Append(' ',spacesToIndent);
					}

					this._builder.Append(value);
					_rowColumnBbufffer.SetValueInfo(headingLabel, _builder.ToString(), valTypeCode);
				}
				else
				{
					_rowColumnBbufffer.SetValueInfo(headingLabel, value, valTypeCode);
				}
			}
		}

		internal Int32 PositionFromHeading(string headingLabel)
		{
			Int32 position = -1;

			if (_rowColumnBbufffer != null)
			{
				position = _rowColumnBbufffer.PositionFromHeading(headingLabel);
			}

			return(position);
		}

		internal void SkipALine()
		{
			if (_rowColumnBbufffer != null) { _rowColumnBbufffer.NextRow(); }
		}

		/// <summary>
		/// Headings are written as they are, without passing through AppendValue, and an empty line
		/// is written when there are none.
		/// </summary>
		internal string[] FinishHeader(out TypeCode[] tcArray)
		{
			string[] retColumnHeadings	= null;
			tcArray						= null;

			if (_rowColumnBbufffer != null)
			{
				retColumnHeadings				= _rowColumnBbufffer.GetColumnHeadings();
				StringBuilder line = new StringBuilder();

				if (retColumnHeadings != null && retColumnHeadings.Length != 0)
				{
					for (int i=0; i < retColumnHeadings.Length; i++)
					{
						if (i != 0) { line.Append(_separator); }

						if (!string.IsNullOrEmpty(retColumnHeadings[i]))
						{
							line.Append(retColumnHeadings[i]);
						}
					}
				}

				_writer.WriteLine(line.ToString());
				tcArray							= _rowColumnBbufffer.GetCurrentRowTypeCodes();
			}

			return(retColumnHeadings);
		}

		/// <summary>
		/// Writes columns 0 through MaxColumnUsed and leaves an empty field for a null or empty
		/// cell, so headings A, B, C with only B set to x give ",x,". The row is copied out before
		/// NextRow moves on, because NextRow may clear the buffer.
		/// </summary>
		internal string[] FinishCurrentLine(out TypeCode[] tcArray)
		{
			string[] retValues = null;
			tcArray = null;

			if (_rowColumnBbufffer != null)
			{
				int currentRow = _rowColumnBbufffer.CurrentRow;
				int maxColumn = _rowColumnBbufffer.MaxColumnUsed;

				StringBuilder line = new StringBuilder();

				for (int i = 0; i <= maxColumn; i++)
				{
					if (i != 0) { line.Append(_separator); }

					string s = _rowColumnBbufffer[currentRow, i];

					if (!string.IsNullOrEmpty(s))
					{
						AppendValue(line, s);
					}
				}

				_writer.WriteLine(line.ToString());
				_rowColumnBbufffer.GetCurrentRowInfo(out retValues, out tcArray);
				_rowColumnBbufffer.NextRow();
			}

			return(retValues);
		}

		private void AppendValue(StringBuilder sb, string value)
		{
			// Quotes a value that holds a double quote, a line break or the separator, or that
			// starts with a space, and doubles any inner quotes. So a"b becomes "a""b", and with a
			// "," separator 1,5 becomes "1,5".
			if (value.IndexOfAny("\"\n\r".ToCharArray()) > -1 ||
				value.IndexOf(_separator, System.StringComparison.Ordinal) > -1 || 
				value.StartsWith(" ", System.StringComparison.Ordinal))
			{
				sb.Append("\"" + value.Replace("\"", "\"\"") + "\"");
			}
			else
				sb.Append(value);
		}

		internal void Close()
		{
			Dispose();
		}

		protected AFRowColumnBuffer	_rowColumnBbufffer;
		protected bool				_isOpen;
		protected string			_separator;
		protected StringBuilder		_builder;
		protected TextWriter		_writer;
	}
}
