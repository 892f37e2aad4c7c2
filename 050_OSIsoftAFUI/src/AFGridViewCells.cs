using System;
using NETCOLLECTIONS = System.Collections;
using NETGENERIC = System.Collections.Generic;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Class to hold all the Cells internally and do some operations..
	/// </summary>
	public class AFGridViewCells : NETCOLLECTIONS.ArrayList
	{
		/// <summary>
		/// Initializes a new instance of the GridViewCells class.
		/// </summary>
		public AFGridViewCells() : base()
		{}


		#region "Methods"

		/// <summary>
		/// Add - Content in Columns.
		/// </summary>
		/// <param name="cell">GridView column.</param>
		/// <returns>GridView column.</returns>
		public int Add(AFGridViewCell cell)
		{
			// The typed overloads sit beside ArrayList's object overloads, which still accept any
			// type.
			return base.Add(cell);
		}

		/// <summary>
		/// Insert - Content in Columns.
		/// </summary>
		/// <param name="index">The place to insert the row.</param>
		/// <param name="item">The row to insert.</param>
		public void Insert(int index, AFGridViewCell item)
		{
			base.Insert(index, item);
		}

		/// <summary>
		/// Remove.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void Remove(AFGridViewCell item)
		{
			base.Remove(item);
		}

		/// <summary>
		/// Contains.
		/// </summary>
		/// <param name="item">The item to test.</param>
		public bool Contains(AFGridViewCell item)
		{
			return base.Contains(item);
		}

		/// <summary>
		/// IndexOf.
		/// </summary>
		/// <param name="item">The item to find.</param>
		/// <returns>The index.</returns>
		public int IndexOf(AFGridViewCell item)
		{
			return base.IndexOf(item);
		}

		/// <summary>
		/// CopyTo.
		/// </summary>
		/// <param name="array">The array to use for the copy.</param>
		/// <param name="index">The index in the target array.</param>
		public void CopyTo(AFGridViewCell[] array, int index)
		{
			base.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the AFGridViewCell at a specific index.
		/// </summary>
		public AFGridViewCell this [int index]
		{
			get
			{
				// Out-of-range reads return null; out-of-range writes are ignored.
				if (index < 0 || index >= base.Count)
				{
					return null;
				}

				return base[index] as AFGridViewCell;
			}

			set
			{
				if (index >= 0 && index < base.Count)
				{
					base[index] = value;
				}
			}
		}
		#endregion
	}
}
