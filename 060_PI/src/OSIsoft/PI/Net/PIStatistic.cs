using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A class which encapsulates a statistic that is returned from the PI Data Archive.
    /// </summary>
    public class PIStatistic<TEnum> where TEnum : struct, IConvertible, IComparable, IFormattable
	{
        /// <summary>
        /// Create a statistic
        /// </summary>
        /// <param name="name">The name of the statistic</param>
        /// <param name="value">The value of the statistic</param>
        /// <param name="statisticType">A strongly typed enumeration of the statistic type</param>
        internal PIStatistic(string name, object value, TEnum statisticType)
        {
            Name = name;
            Value = value;
            StatisticType = statisticType;
        }

        /// <summary>
        /// The name of the statistic
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The value of the statistic
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// A strongly typed enumeration of the statistic type.
        /// </summary>
        public TEnum StatisticType { get; }

        /// <summary>
        /// Renders as "Name(StatisticType): Value". A null Value leaves nothing after the colon.
        /// For the unknown entries built below, StatisticType shows the enum's default member.
        /// </summary>
        public override string ToString()
	    {
            return $"{Name}({StatisticType}): {Value}";
	    }
	}

    /// <summary>
    /// A collection of PIStatistic objects.
    /// </summary>
    internal class PIStatistics<TEnum> : IReadOnlyDictionary<TEnum, PIStatistic<TEnum>> where TEnum : struct, 
                                                                        IConvertible, IComparable, IFormattable
    {
        /// <summary>
        /// Maps each enum key to the name stored in the statistic. Add looks every key up here, so
        /// it must cover every key that will be added.
        /// </summary>
        private readonly IReadOnlyDictionary<TEnum, string> _displayNames;
        private readonly Dictionary<TEnum, PIStatistic<TEnum>> _stats = new Dictionary<TEnum, PIStatistic<TEnum>>();

        /// <summary>
        /// Create a collection of statistics with the specified displayNames for components in the statistics.
        /// Other statistics can be added to this collection calling the Add function.
        /// </summary>
        public PIStatistics(IReadOnlyDictionary<TEnum, string> displayNames)
        {
            // The dictionary is kept as given, not copied. A null argument only fails later, on
            // the first call to Add.
            _displayNames = displayNames;
        }

        /// <summary>
        /// Add an entry to this collection of PIStatistics.
        /// </summary>
        /// <param name="key">The key of the entry to be added.</param>
        /// <param name="value">The value of the statistic, this can be null.</param>
        public void Add(TEnum key, object value)
        {
            // Throws KeyNotFoundException if the key has no display name. In that case nothing is
            // added.
            var stat = new PIStatistic<TEnum>(_displayNames[key], value, key);

            // Throws ArgumentException if the same key is added twice, because each enum value
            // holds at most one statistic.
            _stats.Add(key, stat);
        }

        /// <summary>
        /// Builds statistics from a native table of entries that have no enum member. Each keeps
        /// its native name, and StatisticType is default(TEnum), so these are told apart by Name
        /// rather than by type. The result is not stored in any collection.
        /// </summary>
        public static IReadOnlyList<PIStatistic<TEnum>> GetUnknownEntries(IntPtr unknowns)
        {
            // A zero pointer gives null, not an empty list, so callers must check for null.
            if (unknowns == IntPtr.Zero)
            {
                return null;
            }

            // The table is disposed when the block ends, so its items must be fully read before
            // then.
            using (var variantTable = new VariantTable(unknowns, true))
            {
                // ToList forces the lazy Select to run inside the using block. Without it, the
                // table would be enumerated after disposal.
                return variantTable.Select(item => new PIStatistic<TEnum>(item.Key, item.Value, default(TEnum)))
                    .ToList();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Enumeration order is whatever Dictionary gives. Callers should not rely on it matching
        /// the order of Add calls or the enum order.
        /// </summary>
        public IEnumerator<KeyValuePair<TEnum, PIStatistic<TEnum>>> GetEnumerator()
        {
            return _stats.GetEnumerator();
        }

        #region IReadOnlyDictionary Implementation
        public int Count => _stats.Count;

        public bool ContainsKey(TEnum key)
        {
            return _stats.ContainsKey(key);
        }

        public bool TryGetValue(TEnum key, out PIStatistic<TEnum> value)
        {
            return _stats.TryGetValue(key, out value);
        }

        public PIStatistic<TEnum> this[TEnum key]
        {
            get
            {
                // Throws KeyNotFoundException for a key that was never added. Use TryGetValue when
                // presence is uncertain.
                return _stats[key];
            }
        }

        public IEnumerable<TEnum> Keys => _stats.Keys;

        public IEnumerable<PIStatistic<TEnum>> Values => _stats.Values;
        #endregion
        
    }
}
