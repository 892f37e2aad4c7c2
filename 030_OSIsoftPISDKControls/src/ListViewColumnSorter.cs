using System;
using System.Collections;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
	/// <summary>
	/// This class is an implementation of the 'IComparer' interface.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// Specifies the column to be sorted
		/// </summary>
		private int _columnToSort;
		/// <summary>
		/// Specifies the order in which to sort (i.e. 'Ascending').
		/// </summary>
		private SortOrder soOrderOfSort;
		/// <summary>
		/// Case insensitive comparer object
		/// </summary>
		private CaseInsensitiveComparer cicObjectCompare;
        /// <summary>
        /// Store a list of data types for each column being sorted.
        /// </summary>
        private ArrayList alColumnTypes;

		/// <summary>
		/// Class constructor.  Initializes various elements
		/// </summary>
		public ListViewColumnSorter()
		{
			// Initialize the column to '0'
			_columnToSort = 0;
			// Initialize the sort order to 'none'
			soOrderOfSort = SortOrder.None;

			// Initialize the CaseInsensitiveComparer object
			cicObjectCompare = new CaseInsensitiveComparer();

            // Initlaize the ArrayList
            alColumnTypes = new ArrayList();
		}

        /// <summary>
        /// Class constructor.  Initializes the sorter with a list of column
        /// types.
        /// </summary>
        /// <param name="alTypes">ArrayList containing the column types.  Must be the
        /// same size as the number of columns.</param>
        public ListViewColumnSorter(ArrayList alTypes)
        {
            // Initialize the column to '0'
            _columnToSort = 0;
            // Initialize the sort order to 'none'
            soOrderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            cicObjectCompare = new CaseInsensitiveComparer();

            // Initlaize the ArrayList
            alColumnTypes = alTypes; 
        }


		/// <summary>
		/// This method is inherited from the IComparer interface.  It compares the two objects
		/// passed using a case insensitive comparison.
		/// </summary>
		public int Compare(Object x, Object y)
		{
            int compResult = 0;

			//Cast the objects to be compared to ListViewItem objects
			ListViewItem itemX = (ListViewItem)x;
			ListViewItem itemY = (ListViewItem)y;
			// _columnToSort counts visible columns only; it is mapped to an index among all
			// columns so hidden subitems are skipped.
			int colToSortIndex = _columnToSort;
            ListViewWithColumnContextMenu lv = null;

            // Either item may be detached, so the owning list view is taken from whichever item
            // has one.
            if (itemX.ListView != null && itemX.ListView.GetType() == typeof(ListViewWithColumnContextMenu))
            {
                lv = (ListViewWithColumnContextMenu)itemX.ListView;
            }
            else if (itemY.ListView != null && itemY.ListView.GetType() == typeof(ListViewWithColumnContextMenu))
            {
                lv = (ListViewWithColumnContextMenu)itemY.ListView;
            }

            if (lv != null)
            {
                ColumnHeaderCollectionEx columns = lv.Columns;
                if (columns.ColumnCount != 0)
                {
                    // We need to figure out which column we're actually
                    // sorting instead of the very first column which isn't visible.
                    // We'll figure out the index of the columns "before" the column
                    // we're sorting and work around that.  Useful if we've hidden
                    // columns.
                    int visibleColumnNumber = -1;
                    colToSortIndex = -1;
                    for (int i = 0; i < columns.ColumnCount; i++)
                    {
                        if (columns[i].Visible)
                        {
                            visibleColumnNumber++;
                        }

                        // Example: with columns A (hidden), B and C and _columnToSort 1,
                        // visibleColumnNumber reaches 1 at C, so index 2 is used.
                        if (visibleColumnNumber == _columnToSort)
                        {
                            colToSortIndex = i;
                            break;
                        }
                    }

                    if (colToSortIndex == -1)
                    {
                        // Didn't exist?  Can't find the visible column we want to sort by.
                        colToSortIndex = columns.ColumnCount - 1;
                    }
                }
                
            }

			//Calculate the result of the comparison

            if (itemX.ListView != null && itemX.ListView.Enabled == true)
            {
                try
                {
                    // With no type list, or an index past its end, the column is compared as
                    // case-insensitive text.
                    if (alColumnTypes.Count == 0 || colToSortIndex > alColumnTypes.Count-1)
                    {
                        compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                    }
                    else if (alColumnTypes[colToSortIndex].Equals(ColumnTypes.Numeric))
                    {
                        if (IsNumeric(itemX.SubItems[colToSortIndex].Text))
                        {
                            if (IsNumeric(itemY.SubItems[colToSortIndex].Text))
                            {
                                // Yes, we can sort this row by its numeric values.  Do it.
                                double dValX = Convert.ToDouble(itemX.SubItems[colToSortIndex].Text);
                                double dValY = Convert.ToDouble(itemY.SubItems[colToSortIndex].Text);
                                // Sorts numerically only when both cells parse; otherwise text
                                // order is used, so numbers and text may interleave.
                                compResult = cicObjectCompare.Compare(dValX, dValY);
                            }
                            else
                            {
                                compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                            }
                        }
                        else
                        {
                            compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                        }

                    }
                    else if (alColumnTypes[colToSortIndex].Equals(ColumnTypes.DateTime))
                    {
                        if (IsDate(itemX.SubItems[colToSortIndex].Text))
                        {
                            if (IsDate(itemY.SubItems[colToSortIndex].Text))
                            {
                                DateTime dtX = Convert.ToDateTime(itemX.SubItems[colToSortIndex].Text);
                                DateTime dtY = Convert.ToDateTime(itemY.SubItems[colToSortIndex].Text);

                                compResult = cicObjectCompare.Compare(dtX, dtY);
                            }
                            else
                            {
                                compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                            }
                        }
                        else
                        {
                            compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                        }
                    }
                    else if (alColumnTypes[colToSortIndex].Equals(ColumnTypes.Version))
                    {
                        // Expected format: #.#.#.#

                        string[] strAX = itemX.SubItems[colToSortIndex].Text.Split('.');
                        string[] strAY = itemY.SubItems[colToSortIndex].Text.Split('.');

                        // Compares up to four dot-separated parts, and missing parts count as 0,
                        // so 1.2 equals 1.2.0.0. A part that is not an integer throws, and the
                        // catch treats the pair as equal.
                        for (int j = 0; j < 4; j++)
                        {
                            int partX;
                            int partY;

                            if (strAX.GetUpperBound(0) < j)
                            {
                                partX = 0;
                            }
                            else
                            {
                                partX = Convert.ToInt32(strAX[j]);
                            }

                            if (strAY.GetUpperBound(0) < j)
                            {
                                partY = 0;
                            }
                            else
                            {
                                partY = Convert.ToInt32(strAY[j]);
                            }

                            if (partX > partY)
                            {
                                compResult = 1;
                                break;
                            }
                            else if (partX < partY)
                            {
                                compResult = -1;
                                break;
                            }

                        }
                    }
                    else if (alColumnTypes[colToSortIndex].Equals(ColumnTypes.PercentageString))
                    {
                        String ValueX = itemX.SubItems[colToSortIndex].Text;
                        String ValueY = itemY.SubItems[colToSortIndex].Text;

                        if (IsPercentageString(ValueX))
                        {
                            if (IsPercentageString(ValueY))
                            {
                                // Same pattern as IsPercentageString; group 1 holds the number
                                // without the percent sign, so 12.5% compares as 12.5.
                                System.Text.RegularExpressions.Regex rgColTest = new System.Text.RegularExpressions.Regex(@"^([0-9]+[\.]?[0-9]*)%$", System.Text.RegularExpressions.RegexOptions.Compiled);
                                System.Text.RegularExpressions.Match mc1 = rgColTest.Match(ValueX);
                                System.Text.RegularExpressions.Match mc2 = rgColTest.Match(ValueY);
                                double dVal1 = Convert.ToDouble(mc1.Groups[1].Value);
                                double dVal2 = Convert.ToDouble(mc2.Groups[1].Value);

                                compResult = cicObjectCompare.Compare(dVal1, dVal2);
                            }
                            else
                            {
                                compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                            }
                        }
                        else
                        {
                            compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                        }
                    }
                    else if (alColumnTypes[colToSortIndex].Equals(ColumnTypes.FileSize))
                    {
                        String ValueX = itemX.SubItems[colToSortIndex].Text;
                        String ValueY = itemY.SubItems[colToSortIndex].Text;

                        if (IsFileSize(ValueX) && IsFileSize(ValueY))
                        {
                            int iX = 0;
                            int iY = 0;
                            double dValX = 0;
                            double dValY = 0;

                            // The suffix "bytes" is checked before the two-letter units and is
                            // stripped by its five characters.
                            if (ValueX.EndsWith("bytes", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iX = 0;
                                dValX = Double.Parse(ValueX.Substring(0, ValueX.Length - 5).Trim());
                            }
                            else if (ValueX.EndsWith("kb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iX = 1;
                                dValX = Double.Parse(ValueX.Substring(0, ValueX.Length - 2).Trim());
                            }
                            else if (ValueX.EndsWith("mb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iX = 2;
                                dValX = Double.Parse(ValueX.Substring(0, ValueX.Length - 2).Trim());
                            }
                            else if (ValueX.EndsWith("gb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iX = 3;
                                dValX = Double.Parse(ValueX.Substring(0, ValueX.Length - 2).Trim());
                            }
                            else if (ValueX.EndsWith("tb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iX = 4;
                                dValX = Double.Parse(ValueX.Substring(0, ValueX.Length - 2).Trim());
                            }

                            if (ValueY.EndsWith("bytes", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iY = 0;
                                dValY = Double.Parse(ValueY.Substring(0, ValueY.Length - 5).Trim());
                            }
                            else if (ValueY.EndsWith("kb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iY = 1;
                                dValY = Double.Parse(ValueY.Substring(0, ValueY.Length - 2).Trim());
                            }
                            else if (ValueY.EndsWith("mb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iY = 2;
                                dValY = Double.Parse(ValueY.Substring(0, ValueY.Length - 2).Trim());
                            }
                            else if (ValueY.EndsWith("gb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iY = 3;
                                dValY = Double.Parse(ValueY.Substring(0, ValueY.Length - 2).Trim());
                            }
                            else if (ValueY.EndsWith("tb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                iY = 4;
                                dValY = Double.Parse(ValueY.Substring(0, ValueY.Length - 2).Trim());
                            }

                            // Each unit is a power of 1024: 2 kb becomes 2048 and 1 mb becomes
                            // 1048576, so 2 kb sorts below 1 mb.
                            compResult = cicObjectCompare.Compare(dValX * (iX == 0 ? 1 : Math.Pow(1024.0, (double)iX)),
                                dValY * (iY == 0 ? 1 : Math.Pow(1024.0, (double)iY)));
                        }
                        else
                        {
                            compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                        }
                    }
                    else
                    {
                        compResult = cicObjectCompare.Compare(itemX.SubItems[colToSortIndex].Text, itemY.SubItems[colToSortIndex].Text);
                    }
                }
                catch
                {
                    // Any parse or index failure makes the pair compare as equal instead of
                    // interrupting the sort.
                    compResult = 0;
                }

    			//Return the result - Check to see in which direction we are sorting
    			if(soOrderOfSort == SortOrder.Ascending)
    			{
    				//Ascending sort is selected, return normal result of compare operation
    				return compResult;
    			}
    			else if (soOrderOfSort == SortOrder.Descending)
    			{
    				//Descending sort is selected, return negative result of compare operation
    				return (-compResult);
    			}
                else
                {
                    // With SortOrder.None every pair compares as equal.
                    return 0;
                }

            }
            else
            {
                // Items in a disabled or detached list view are not reordered.
                return 0;
            }

		}

        /// <summary>
        /// Used by the application to determine whether a file size is valid.  File sizes
        /// must be expressed as #bytes, #kb, #mb, #gb, or #tb
        /// </summary>
        /// <param name="value">File Size as string</param>
        /// <returns>Whether or not it was valid</returns>
        private bool IsFileSize(string value)
        {
            // Checks only the suffix; a value such as "xkb" passes here and its number fails to
            // parse later, landing in the catch.
            return (value.EndsWith("bytes", StringComparison.InvariantCultureIgnoreCase) ||
                value.EndsWith("kb", StringComparison.InvariantCultureIgnoreCase) ||
                value.EndsWith("mb", StringComparison.InvariantCultureIgnoreCase) ||
                value.EndsWith("gb", StringComparison.InvariantCultureIgnoreCase) ||
                value.EndsWith("tb", StringComparison.InvariantCultureIgnoreCase));
        }
       
        /// <summary>
        /// Used by the application to determine whether a string is a number
        /// </summary>
        /// <param name="value">String to evaluate</param>
        /// <returns>Whether or not it was a number</returns>
        private bool IsNumeric(string value)
        {
            Double result;
            return Double.TryParse(value, out result);
        }

        /// <summary>
        /// Used by the application to determine whether a string is a valid date
        /// </summary>
        /// <param name="value">String to evaluate</param>
        /// <returns>Whether or not it was a valid date</returns>
        private bool IsDate(string value)
        {
            DateTime result;
            return DateTime.TryParse(value, out result);
        }

        /// <summary>
        /// Used by the application to determine whether something is a
        /// percentage, output as X%, where X is any number of 0 or larger.
        /// Decimals are OK.
        /// </summary>
        /// <param name="strString">String to evaluate</param>
        /// <returns>Whether or not it is a percentage</returns>
        private bool IsPercentageString(string strString)
        {
            // Accepts digits with an optional decimal point and a trailing %, such as "5%" or
            // "12.5%"; a leading sign or a space fails.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^([0-9]+[\.]?[0-9]*)%$", System.Text.RegularExpressions.RegexOptions.Compiled);
            System.Text.RegularExpressions.Match m = r.Match(strString);
            return m.Success;
        }

		/// <summary>
		/// This is a position among visible columns, which Compare maps to the actual subitem
		/// index.
		/// </summary>
		public int SortColumn
		{
			set
			{
				_columnToSort = value;
			}
			get
			{
				return _columnToSort;
			}
		}

		public System.Windows.Forms.SortOrder Order
		{
			set
			{
				soOrderOfSort = value;
			}
			get
			{
				return soOrderOfSort;
			}
		}
	}
}
