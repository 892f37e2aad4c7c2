using System;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Holds tab-separated text pasted from a spreadsheet as a rectangular grid. Each entry in Rows
	/// is a StringList of cells.
	/// </summary>
	internal class ExcelClipboard
	{
		protected System.Collections.ArrayList mRows = new System.Collections.ArrayList();

		public ExcelClipboard()
		{}

		///  Get the string contained in clipboard.
		protected string GetClipboardData()
		{
			string clipboard = String.Empty;
			if (System.Windows.Forms.Clipboard.ContainsData(System.Windows.Forms.DataFormats.Text))
			{
				clipboard = System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.Text) as string;
			}
			else if (System.Windows.Forms.Clipboard.ContainsData(System.Windows.Forms.DataFormats.UnicodeText))
			{
				clipboard = System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.UnicodeText) as string;
			}
			else if (System.Windows.Forms.Clipboard.ContainsData(System.Windows.Forms.DataFormats.StringFormat))
			{
				clipboard = System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.StringFormat) as string;
			}
			return clipboard;
		}


		///  Separate clipboard data to multiple lines.
		protected StringList GetLines()
		{
			StringList list = new StringList();

			string str = GetClipboardData();
			if(!String.IsNullOrEmpty(str))
			{
				// Remove carriage returns
				str = str.Replace( "\r", string.Empty );

				// Extract lines from clipboard string
				string[] tokens = str.Split( '\n' );
				if (null != tokens && tokens.Length != 0)
				{
					for (int i = 0; i < tokens.Length; i++)
					{ 
						string token = tokens[i];
						// Skips blank lines, including the empty line after the trailing newline
						// that spreadsheets usually add.
						if (!string.IsNullOrEmpty(token))
							list.Add(token);
					}
				}
			}

			return list;
		}


		/// <summary>
		/// Initilize this.Rows and fill in with clipboard data from excel.
		/// </summary>
		protected void ResetRows()
		{
			this.Rows.Clear();
			StringList strArray = GetLines();
			if (null != strArray && strArray.Count > 0)
			{
				for(int i = 0; i < strArray.Count; i++)
				{ 
					string line = strArray[i];

					if (!string.IsNullOrEmpty(line))
					{
						// Extract column in single line
						string[] tokens = line.Split('\t');

						if (null != tokens && tokens.Length != 0)
						{
							StringList lineArray = new StringList();
							for (int j = 0; j < tokens.Length; j++)
							{ 
								string token = tokens[j];

								// Keeps empty cells as empty strings so that columns stay aligned.
								// For example, "a\t\tb" gives three cells.
								if (!string.IsNullOrEmpty(token))
									lineArray.Add(token);
								else
									lineArray.Add(string.Empty);
							}
							this.Rows.Add(lineArray);
						}
						else
						{
							this.Rows.Add(new StringList());
						}
					}
				}
			}
		}
	

		///  Reset excel data by reading clipboard.
		public void GetClipboard()
		{
			try
			{
				// Fill up Rows with clipboard data.
				ResetRows();

				// Verify every row is non-empty and has the same number of columns
				bool valid = true;
				int nColumn = -1;
				for (int i = 0; i < this.Rows.Count; i++)
				{
					StringList row = this.Rows[i] as StringList;

					if (row == null || row.Count <= 0)
					{
						valid = false;
						break;
					}

					if (nColumn < 0)  
					{  // First row of the clipboard.  Initialize the column
						nColumn = row.Count;
					}
					else
					{
						if (nColumn != row.Count)
						{  // The other row have different column.  Terminate
							valid = false;
							break;
						}
					}
				}

				if (!valid)
					Rows.Clear();
			}
			catch(Exception) {}
		}

		/// <summary>
		/// This.Rows of the clipboard data
		/// </summary>
		protected System.Collections.ArrayList Rows
		{
			get 
			{ 
				return mRows; 
			}
			set 
			{ 
				mRows = value; 
			}
		}

		/// <summary>
		/// return # of row of excel.
		/// </summary>
		public int RowCount
		{
			get
			{
				int rowCount = 0;
				if (null != this.Rows)
				{
					rowCount = this.Rows.Count;
				}
				return rowCount;
			}
		}

		/// <summary>
		/// return # of column of excel.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				int columnCount = 0;
				if (this.RowCount > 0)
				{
					columnCount = (this.Rows[0] as StringList).Count;
				}
				return columnCount;
			}
		}

		protected bool ValidRow(int row)
		{
			return (row >= 0 && row < RowCount);
		}

		protected bool ValidColumn(int column)
		{
			return (column >= 0 && column < ColumnCount);
		}

		///  Read one value inside the excel.
		public string this[int row, int column]
		{
			get
			{
				if (!ValidRow(row) || column < 0)
					return string.Empty;

				StringList list = Rows[row] as StringList;

				string str = string.Empty;
				if (column < list.Count)
					str = list[column];

				return str;
			}
		}
	}
}
