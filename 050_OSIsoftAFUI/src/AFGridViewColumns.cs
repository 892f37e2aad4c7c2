using System;
using System.Collections;
using NETCOLLECTIONS = System.Collections;
using NETGENERIC = System.Collections.Generic;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Class to hold all the Columns internally and do some operations..
	/// </summary>
	public class AFGridViewColumns : ArrayList
	{
		/// <summary>
		/// The bitmap column.
		/// </summary>
		private int mBitmapColumn = -1;

		/// <summary>
		/// The fixed size column.
		/// </summary>
		protected int mFixedSizedColumn = -1;


		/// <summary>
		/// Initializes a new instance of the GridViewColumns class.
		/// </summary>
		public AFGridViewColumns() : base()
		{}

		#region "Methods"
		/// <summary>
		/// Creates a GridViewCells collection by copying each of the columns in this collection
		/// </summary>
		/// <returns></returns>
		public AFGridViewCells CreateCells()
		{
			// One cell is built per column in the same order, so cell i belongs to column i.
			AFGridViewCells cells = new AFGridViewCells();

			for (int i = 0; i < this.Count; i++)
			{
				AFGridViewCell cell = new AFGridViewCell(this[i]);

				cells.Add(cell);
			}

			return cells;
		}

		/// <summary>
		/// Find - Content in Columns that matches the given name.
		/// </summary>
		/// <param name="name">Text to find.</param>
		/// <returns>The columns matching the name, otherwise null.</returns>
		public AFGridViewColumn FindColumn(string name)
		{
			int index = this.FindColumnIndex(name);

			AFGridViewColumn column = null;

			if (index >= 0)
			{
				column = this[index];
			}

			return column;
		}

		/// <summary>
		/// Find - Content in Columns.
		/// </summary>
		/// <param name="name">Text to find.</param>
		/// <returns>The index of the column matching the name, otherwise -1.</returns>
		public int FindColumnIndex(string name)
		{
			return this.FindColumnIndex(name, 0);
		}

		/// <summary>
		/// FindColumnIndex - Content in Columns.
		/// </summary>
		/// <param name="name">Text to find.</param>
		/// <param name="startingIndex">Initial index to start the search.</param>
		/// <returns>The index of the column matching the name, otherwise -1.</returns>
		public int FindColumnIndex(string name, int startingIndex)
		{
			// A null or empty name always gives -1. A negative start index is treated as 0.
			if (string.IsNullOrEmpty(name))
			{
				return -1;
			}

			if (startingIndex < 0)
			{
				startingIndex = 0;
			}

			int index = -1;

			for (int i = startingIndex; i < Count; i++)
			{
				AFGridViewColumn column = this[i] as AFGridViewColumn;

				// The name match is case-insensitive with the invariant culture; the first match
				// from startingIndex wins.
				if (column != null && string.Compare(column.Name, 
					name, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					index = i;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Returns the index of the column with the matching header text.
		/// </summary>
		/// <param name="headerText">headertext of the column to find.</param>
		/// <returns>The index of the column matching the headerText, otherwise -1.</returns>
		public int FindColumnIndexByHeaderText(string headerText)
		{
			return FindColumnIndexHeaderText(headerText, 0);
		}

		/// <summary>
		/// Returns the index of the column with the matching header text after the starting index.
		/// </summary>
		/// <param name="headerText">headertext of the column to find.</param>
		/// <param name="startingIndex">Initial index to start the search.</param>
		/// <returns>The index of the column matching the headerText, otherwise -1.</returns>
		public int FindColumnIndexHeaderText(string headerText, int startingIndex)
		{
			if (string.IsNullOrEmpty(headerText))
			{
				return -1;
			}

			if (startingIndex < 0)
			{
				startingIndex = 0;
			}

			int index = -1;

			for (int i = startingIndex; i < Count; i++)
			{
				AFGridViewColumn column = this[i] as AFGridViewColumn;

				// Unlike the name search, this is an exact, case-sensitive comparison.
				if (column != null && column.HeaderText == headerText)
				{
					index = i;
					break;
				}
			}

			return index;
		}

		#endregion

		/// <summary>
		/// Add - Content in Columns.
		/// </summary>
		/// <param name="column">GridView column.</param>
		/// <returns>GridView column.</returns>
		public int Add(AFGridViewColumn column)
		{
			return base.Add(column);
		}

		/// <summary>
		/// Insert - Content in Columns.
		/// </summary>
		/// <param name="index">The place to insert the row.</param>
		/// <param name="item">The row to insert.</param>
		public void Insert(int index, AFGridViewColumn item)
		{
			base.Insert(index, item);
		}

		/// <summary>
		/// Remove.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void Remove(AFGridViewColumn item)
		{
			base.Remove(item);
		}

		/// <summary>
		/// Contains.
		/// </summary>
		/// <param name="item">The item to test.</param>
		/// <returns>True if the item is in the collection.</returns>
		public bool Contains(AFGridViewColumn item)
		{
			return base.Contains(item);
		}

		/// <summary>
		/// IndexOf.
		/// </summary>
		/// <param name="item">The item to find.</param>
		/// <returns>The index.</returns>
		public int IndexOf(AFGridViewColumn item)
		{
			return base.IndexOf(item);
		}

		/// <summary>
		/// CopyTo.
		/// </summary>
		/// <param name="array">The array to use for the copy.</param>
		/// <param name="index">The index in the target array.</param>
		public void CopyTo(AFGridViewColumn[] array, int index)
		{
			base.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the AFGridViewColumn at a specific index.
		/// </summary>
		public AFGridViewColumn this [int index]
		{
			get
			{
				// Out-of-range reads return null. Out-of-range writes are ignored, so this indexer
				// cannot append.
				if (index < 0 || index >= base.Count)
				{
					return null;
				}

				return base[index] as AFGridViewColumn;
			}

			set
			{
				if (index >= 0 && index < base.Count)
				{
					base[index] = value;
				}
			}
		}

		/// <summary>
		/// gets or sets the index of the fixed sized column.
		/// </summary>
		public int FixedSizedColumnIndex
		{
			get {return mFixedSizedColumn;}
			set {mFixedSizedColumn = value;}
		}

		/// <summary>
		/// gets or sets the index of the last bitmap column.
		/// </summary>
		public int LastBitmapColumnIndex
		{
			get {return mBitmapColumn;}
			set {mBitmapColumn = value;}
		}
	}
}
