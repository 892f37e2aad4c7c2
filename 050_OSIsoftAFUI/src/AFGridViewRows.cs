using System;
using System.Collections;
using OSIsoft.AF.Asset;
using Microsoft.Win32;
using System.Security.Permissions;
using NETCOLLECTIONS = System.Collections;
using NETGENERIC = System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Class to hold all the rows internally and apply sorting.
	/// </summary>
	public class AFGridViewRows : ArrayList
	{
		#region "Class members"

		/// <summary>
		/// -1 means there are no frozen rows.
		/// </summary>
		private int mFrozenRow = -1;
		private bool mUseNumericSort;

		private GridViewRowSort mGridViewSort;

		#endregion

		#region Construction / destruction / finalization

		/// <summary>
		/// Initializes a new instance of the GridViewRows class.
		/// </summary>
		public AFGridViewRows() : base()
		{}

		/// <summary>
		/// Initializes a new instance of the GridViewRows class.
		/// </summary>
		/// <param name="collection">The collection to copy.</param>
		/// <remarks>This constructor copies the contents without cloning anything.</remarks>
		public AFGridViewRows(NETCOLLECTIONS.ICollection collection)
		{
			// Rows are copied by reference. If any element is not an AFGridViewRow, CopyTo throws
			// before anything is added, the exception is swallowed, and the collection ends up
			// empty. Null entries are skipped.
			if (collection != null && collection.Count > 0)
			{
				AFGridViewRow[] tempRowArray = new AFGridViewRow[collection.Count];
				try
				{
					// copy the contents of the collection into an array
					collection.CopyTo(tempRowArray, 0);
					
					// take the contents of the array and put it into our AFGridViewRows collection
					for (int i = 0; i < tempRowArray.Length; i++)
					{
						AFGridViewRow temp = tempRowArray[i];
						if (temp != null)
						{
							this.Add (temp);
						}
					}
				}
				// there may be invalid cast exceptions, so we catch the general exception instead
				catch (Exception)
				{
				}
			}
		}

		#endregion

		#region Implementation

		private GridViewRowSort GridViewSort
		{
			get {return mGridViewSort;}
			set {mGridViewSort = value;}
		}

		/// <summary>
		/// Allows the rows to be sorted using string or numeric comparison.
		/// </summary>
		public bool UseNumericSort
		{
			get {return mUseNumericSort;}
			set {mUseNumericSort = value;}
		}

		/// <summary>
		/// Sort - Content in Column.
		/// </summary>
		/// <param name="columnIndex">First sort column.</param>
		/// <param name="sortOrder">Order by which to sort it.</param>
		/// <param name="secondarySortColumnIndex">Second sort column.</param>
		public void Sort(int columnIndex, System.Windows.Forms.SortOrder sortOrder,
						 int secondarySortColumnIndex)
		{
			// An empty collection returns early and never creates a sorter.
			if (Count <= 0)
			{
				return;
			}

			// The sorter is reused, but every setting, including UseNumericSort, is refreshed on
			// each call.
			if (GridViewSort == null)
			{
				GridViewSort = new GridViewRowSort(columnIndex, sortOrder,
												   secondarySortColumnIndex);
				GridViewSort.UseNumericSort = UseNumericSort;
			}
			else
			{
				GridViewSort.SortColumn = columnIndex;
				GridViewSort.SortOrder = sortOrder;
				GridViewSort.SecondarySortColumn = secondarySortColumnIndex;
				GridViewSort.UseNumericSort = UseNumericSort;
			}

			// sort the visible items - GroupRow items will be moved to the back
			base.Sort(GridViewSort);
		}

		/// <summary>
		/// Add - Content in GridView.
		/// </summary>
		/// <param name="row">GridView row.</param>
		/// <returns>GridView row.</returns>
		public int Add(AFGridViewRow row)
		{
			return base.Add(row);
		}

		/// <summary>
		/// Insert - Content in GridView.
		/// </summary>
		/// <param name="index">The place to insert the row.</param>
		/// <param name="item">The row to insert.</param>
		public void Insert(int index, AFGridViewRow item)
		{
			base.Insert(index, item);
		}

		/// <summary>
		/// Remove.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void Remove(AFGridViewRow item)
		{
			base.Remove(item);
		}

		/// <summary>
		/// Contains.
		/// </summary>
		/// <param name="item">The item to test.</param>
		/// <returns></returns>
		public bool Contains(AFGridViewRow item)
		{
			return base.Contains(item);
		}

		/// <summary>
		/// IndexOf.
		/// </summary>
		/// <param name="item">The item to find.</param>
		/// <returns>The index.</returns>
		public int IndexOf(AFGridViewRow item)
		{
			return base.IndexOf(item);
		}

		/// <summary>
		/// CopyTo.
		/// </summary>
		/// <param name="array">The array to use for the copy.</param>
		/// <param name="index">The index in the target array.</param>
		public void CopyTo(AFGridViewRow[] array, int index)
		{
			base.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the AFGridViewRow at a specific index.
		/// </summary>
		public AFGridViewRow this [int index]
		{
			get
			{
				// Out-of-range indexes return null instead of throwing.
				if (Count <= 0 || index < 0 || index >= Count)
				{
					return null;
				}

				return base[index] as AFGridViewRow;
			}
		}

		/// <summary>
		/// Replaces the row at the given index.
		/// </summary>
		/// <param name="index">The index of the row to replace.</param>
		/// <param name="row">The new row.</param>
		public bool ReplaceAt(int index, AFGridViewRow row)
		{
			// Returns false and changes nothing when the index is out of range.
			if (Count <= 0 || index < 0 || index >= Count)
			{
				return false;
			}
			else
			{
				base[index] = row;
				return true;
			}
		}

		/// <summary>
		/// gets or sets the index of the last frozen row, -1 if no frozen rows.
		/// </summary>
		public int LastFrozenRowIndex
		{
			get {return mFrozenRow;}
			set {mFrozenRow = value;}
		}

		/// <summary>
		/// Gets the index of the first row row that is that has a Tag that is an AFObject and its ID matches the Guid.
		/// </summary>
		/// <param name="guid"></param>
		/// <returns>The index of the first found row with a matching tag or [-1] if no row is found.</returns>
		public int IndexOfTag(Guid guid)
		{
			for (int i = 0; i < this.Count; i++)
			{
				AFGridViewRow row = this[i];

				// Only rows tagged with an AFObject can match; the first match wins.
				if (row != null && row.Tag is AFObject)
				{
					AFObject afObject = row.Tag as AFObject;
					if (afObject != null && object.Equals(afObject.ID, guid))
					{
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets the index of the first row row that is that has a Tag that equals the object passed in.
		/// </summary>
		/// <param name="tag"></param>
		/// <returns>The index of the first found row with a matching tag or [-1] if no row is found.</returns>
		public int IndexOfTag(object tag)
		{
			for (int i = 0; i < this.Count; i++)
			{
				AFGridViewRow row = this[i];

				// Uses object.Equals, so a null tag matches the first row whose Tag is null.
				if (row != null && object.Equals(row.Tag, tag))
				{
					return i;
				}
			}

			return -1;
		}

		#endregion
	}
}
