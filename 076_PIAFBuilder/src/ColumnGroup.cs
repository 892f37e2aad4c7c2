/*
 * Holds one named group of CSV columns, along with flags for how the group is shown and selected.
 * The column collection starts null and is created on the first add. An optional name-to-flag
 * dictionary records checked columns, but only when the group is set to use one.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;

namespace PIAFBuilder
{
	class ColumnGroup
	{
		#region Constructors

		/// <summary>
		/// Selected by default and nothing else set, so CheckedColumns returns null for a group
		/// made this way.
		/// </summary>
		public ColumnGroup()
			: this(null, null, null, true, false, false, false)
		{}

		public ColumnGroup(string displayName, string invariantName, string desc, bool selectedByDefault, bool nameIsInItalic, bool internalCheckedColumns, bool groupAlwaysShown)
		{
			this.DisplayName = displayName;
			this.InvariantName = invariantName;
			this.Description = desc;
			this.IsSelectedByDefault = selectedByDefault;
			this.NameIsInItalic = nameIsInItalic;
			this.UseInternalCheckedColumns = internalCheckedColumns;
			this.IsAlwaysShown = groupAlwaysShown;
		}
		#endregion Constructors

		#region Properties

		public AFCsvColumns Columns
		{
			get { return this._columns; }
			set { this._columns = value; }
		}

		public IDictionary<string, bool> CheckedColumns
		{
			get
			{
				// When the flag is false this returns null, even if a dictionary was built
				// earlier.
				if (this.UseInternalCheckedColumns)
				{
					if (_checkedColumns == null)
					{
						// Keys ignore case, so "Tag" and "tag" share one entry.
						_checkedColumns =  new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
					}
					return _checkedColumns;
				}
				return null;
			}
		}

		public bool IsAlwaysShown { get; set; }

		public bool IsSelectedByDefault { get; set; }

		public bool NameIsInItalic { get; set; }

		public bool UseInternalCheckedColumns { get; set; }

		public string DisplayName { get; set; }

		public string InvariantName { get; set; }

		public string Description { get; set; }
		#endregion Properties

		#region Operations

		/// <summary>
		/// Add a single column
		/// </summary>
		/// <param name="colToAdd"></param>
		public void AddColumn(AFCsvColumn colToAdd)
		{
			if (null != colToAdd)
			{
				if (null == this._columns)
				{
					this._columns = new AFCsvColumns();
				}

				// A column already in the group is skipped.
				if (!Columns.Contains(colToAdd))
				{
					Columns.Add(colToAdd);
				}
			}
		}

		public void AddColumnRange(AFCsvColumns columnsToAdd)
		{
			if (null != columnsToAdd)
			{
				if (null == this._columns)
				{
					this._columns = new AFCsvColumns();
				}
				// Unlike AddColumn, this adds every column, including duplicates.
				this._columns.AddRange(columnsToAdd);
			}
		}
		#endregion Operations

		#region Fields
		AFCsvColumns _columns;

		Dictionary<string, bool> _checkedColumns;
		#endregion Fields
	}
}
