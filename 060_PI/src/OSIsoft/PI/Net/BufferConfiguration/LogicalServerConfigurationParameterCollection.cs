using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Provides API-typed access to the collective parameters
	/// </summary>
	public class LogicalServerConfigurationParameterCollection : IReadOnlyCollection<PIStatistic<LogicalServerBufferConfiguration>>, IPIStatisticCollection<LogicalServerBufferConfiguration>
	{
		/// <summary>
		/// Human-readable names
		/// </summary>
		// ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
		private static readonly unsafe Dictionary<LogicalServerBufferConfiguration, string> DisplayNames = new Dictionary<LogicalServerBufferConfiguration, string>
																									{
																										[LogicalServerBufferConfiguration.IsBuffered] = new string(UnsafeNativeMethods.BufferLogicalServerConfigParameters.GetIsBufferedName())
																									};

		/// <summary>
		/// Holds all known and unknown parameters
		/// </summary>
		private readonly PIStatistics<LogicalServerBufferConfiguration> _stats = new PIStatistics<LogicalServerBufferConfiguration>(DisplayNames);

		/// <summary>
		/// Holds all unknown parameters
		/// </summary>
		private readonly IReadOnlyList<PIStatistic<LogicalServerBufferConfiguration>> _unknownEntries;

		/// <summary>
		/// Creates collective parameter collection from a pointer to parameters of the unmanaged API
		/// </summary>
		/// <param name="table">VariantTable representing the collective parameters</param>
		internal LogicalServerConfigurationParameterCollection(VariantTable table)
		{
			// An empty table returns at once, leaving _stats empty and _unknownEntries null, so
			// Count is 0, HasUnknownEntries is false and UnknownEntries returns null rather than
			// an empty list.
			if (table.Count == 0)
			{
				return;
			}

			var param = table.Pointer;
			// The native side reports a flag that was not set as -1, so a missing flag never
			// appears as false.
			UnsafeNativeMethods.BufferConfiguration.GetLogicalServerConfigParameters(param, out var isBuffered, out var unknowns);

			// Only 1 maps to true; any other value except -1, such as 0, is stored as false.
			if (isBuffered != -1)
			{
				_stats.Add(LogicalServerBufferConfiguration.IsBuffered, isBuffered == 1);
			}

			// Parameters the native layer does not name are kept apart from _stats, so enumeration
			// and Count cover only the known parameters.
			_unknownEntries = PIStatistics<LogicalServerBufferConfiguration>.GetUnknownEntries(unknowns);
		}

		/// <summary>
		/// Does this collection contain an item it doesn't recognize?
		/// </summary>
		public bool HasUnknownEntries => _unknownEntries != null && _unknownEntries.Count > 0;

		/// <summary>
		/// The entries which are unknown, namely, they are not part of the API
		/// </summary>
		public IReadOnlyCollection<PIStatistic<LogicalServerBufferConfiguration>> UnknownEntries => _unknownEntries;

		/// <summary>
		/// Does the collection contain this item?
		/// </summary>
		/// <param name="item">The item to search form</param>
		/// <returns>True if the item is found; false otherwise</returns>
		public bool Contains(LogicalServerBufferConfiguration item)
		{
			// Presence varies per table, because a parameter is added only when the native value
			// was not the -1 or null sentinel.
			return _stats.ContainsKey(item);
		}

		/// <summary>
		/// Gets the statistic at the given index
		/// </summary>
		/// <param name="index">Index to look for</param>
		/// <returns>Returns a statistic, if it exists; otherwise throws a KeyNotFoundException</returns>
		public PIStatistic<LogicalServerBufferConfiguration> this[LogicalServerBufferConfiguration index] => _stats[index];

		/// <summary>
		/// Gets the statistic at the given index
		/// </summary>
		/// <param name="item">Index to look for</param>
		/// <returns>Returns a statistic, if it exists; otherwise throws a KeyNotFoundException</returns>
		public PIStatistic<LogicalServerBufferConfiguration> Get(LogicalServerBufferConfiguration item)
		{
			// Like the indexer, this throws KeyNotFoundException for a parameter that was absent,
			// so callers should check Contains first.
			return _stats[item];
		}

		/// <summary>
		/// Gets an enumerator for iterating through the list
		/// </summary>
		/// <returns>An enumerator</returns>
		public IEnumerator<PIStatistic<LogicalServerBufferConfiguration>> GetEnumerator()
		{
			return _stats.Values.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator for iterating through the list
		/// </summary>
		/// <returns>An enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets the count of items in the collection
		/// </summary>
		public int Count => _stats.Count;

		/// <inheritdoc />
		public override string ToString()
		{
			// Only the count is shown, not the values.
			return $"{base.ToString()}. Count: {Count}";
		}
	}
}
