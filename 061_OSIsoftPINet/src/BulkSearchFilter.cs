using System;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Holds structured information related to a filter resource to be applied to a search of PIAF objects..
	/// </summary>
	public class BulkSearchFilter
	{
		private FilterField _attributeName;
		private string _overrideAttributeName;
		private object _filter;
		private PIRelationalOperator _comparisonType;

		#region Constructors
		/// <summary>
		/// An object used to help specify a filter during a search.
		/// </summary>
		/// <param name="overrideAttributeName">An unstructured query, to be added to the query string.</param>
		/// <param name="filter">The value to be filtered against.</param>
		/// <param name="comparisonType">The comparison to apply when filtering.</param>
		public BulkSearchFilter(string overrideAttributeName, object filter, PIRelationalOperator comparisonType)
		{
			if (overrideAttributeName == null) { throw new ArgumentNullException("overrideAttributeName"); }
			if (filter == null) { throw new ArgumentNullException("filter"); }
			_attributeName = FilterField.Unknown;
			_overrideAttributeName = overrideAttributeName;
			_filter = filter;
			_comparisonType = comparisonType;
		}

		/// <summary>
		/// An object used to help specify a filter during a search.
		/// </summary>
		/// <param name="attributeName">The field to be used during filtering.</param>
		/// <param name="filter">The value to be filtered against.</param>
		/// <param name="comparisonType">The comparison to apply when filtering.</param>
		public BulkSearchFilter(FilterField attributeName, object filter, PIRelationalOperator comparisonType)
		{
			if (attributeName == FilterField.Unknown) { throw new ArgumentOutOfRangeException("attributeName", "Unknown is not a valid FilterField."); }
			if (filter == null) { throw new ArgumentNullException("filter"); }
			_attributeName = attributeName;
			_filter = filter;
			_comparisonType = comparisonType;
		}

		/// <summary>
		/// Allows construction without argument checks; every field is left at its default.
		/// </summary>
		private BulkSearchFilter()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the field used to filter the search.
		/// </summary>
		public FilterField AttributeName
		{
			get
			{
				return _attributeName;
			}
		}

		/// <summary>
		/// Gets an unknown filter type that can be added to the query string.
		/// </summary>
		public string OverrideAttributeName
		{
			get
			{
				return _overrideAttributeName;
			}
		}

		/// <summary>
		/// Gets the value to be filtered against.
		/// </summary>
		public object Filter
		{
			get
			{
				return _filter;
			}
		}

		/// <summary>
		/// Gets the method by which the filter is applied.
		/// </summary>
		public PIRelationalOperator ComparisonType
		{
			get
			{
				return _comparisonType;
			}
		}
		#endregion
	}
}
