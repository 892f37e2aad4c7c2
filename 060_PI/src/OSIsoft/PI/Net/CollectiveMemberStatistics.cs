/*
 * Turns one collective member's status table into typed statistics. The constructor walks every
 * field name in the static name table. For each name, GetStatistic reads the field from the
 * IVariantTable, resolves its enum type, and converts flag fields to bool and status fields to
 * PIStatus before wrapping the value. Results with a known type go into a map keyed by the enum,
 * while those typed Unknown are held apart. Lookups go through Get, which the indexer reuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    public class CollectiveMemberStatistics : IPIStatisticCollection<CollectiveMemberStatistic>
	{
        #region Static Fields

        /// <summary>
        /// Keys are the field names read from the status table; only names listed here are
        /// requested, so other fields in the table are not picked up.
        /// </summary>
        private static readonly SortedList<string, CollectiveMemberStatistic> _statisticTypes = new SortedList<string, CollectiveMemberStatistic>
        {
            { "CommStatus", CollectiveMemberStatistic.CommunicationStatus },
            { "IsAvailable", CollectiveMemberStatistic.IsAvailable },
            { "IsConnectedToPrimary", CollectiveMemberStatistic.IsConnectedToPrimary },
            { "IsTCPListenerOpen", CollectiveMemberStatistic.IsTCPListenerOpen },
            { "IsCurrentServer", CollectiveMemberStatistic.IsCurrentServer },
            { "LastCommTime", CollectiveMemberStatistic.LastCommunicationTime },
            { "LastSyncRecordID", CollectiveMemberStatistic.LastSynchronizationRecordID },
            { "LastSyncTime", CollectiveMemberStatistic.LastSynchronizationTime },
            { "NumConnections", CollectiveMemberStatistic.ConnectionCount },
            { "SyncFailReason", CollectiveMemberStatistic.SynchronizationFailReason },
            { "SyncStatus", CollectiveMemberStatistic.SynchronizationStatus },
            { "UnavailableReason", CollectiveMemberStatistic.UnavailableReason }
        };

        #endregion

        #region Fields

        /// <summary>
        /// A SortedList keyed by the enum, so stored entries are kept in enum order.
        /// </summary>
        private readonly IDictionary<CollectiveMemberStatistic, PIStatistic<CollectiveMemberStatistic>> _statistics =
            new SortedList<CollectiveMemberStatistic, PIStatistic<CollectiveMemberStatistic>>();

        private readonly List<PIStatistic<CollectiveMemberStatistic>> _unknownStatistics =
            new List<PIStatistic<CollectiveMemberStatistic>>();

        #endregion

		#region Construction

		internal CollectiveMemberStatistics(IVariantTable memberStatus)
		{
            foreach (var statistic in _statisticTypes.Keys.Select(name => GetStatistic(memberStatus, name)))
            {
                if (statistic.StatisticType == CollectiveMemberStatistic.Unknown)
                    _unknownStatistics.Add(statistic);
                else
					_statistics.Add(statistic.StatisticType, statistic);
            }
		}

		#endregion

		#region Public Properties and Methods

		public IReadOnlyCollection<PIStatistic<CollectiveMemberStatistic>> UnknownEntries
        {
            get { return _unknownStatistics; }
        }

	    public bool Contains(CollectiveMemberStatistic item)
	    {
	        // Unknown is a shared tag for any number of entries, so Contains answers whether at
	        // least one such entry exists.
	        if (item == CollectiveMemberStatistic.Unknown)
	            return _unknownStatistics.Count > 0;

	        return _statistics.ContainsKey(item);
	    }
        
        public int Count { get { return _statistics.Count; } }

	    public PIStatistic<CollectiveMemberStatistic> Get(CollectiveMemberStatistic item)
	    {
	        // Unknown cannot name a single entry, so it is refused rather than looked up; any
	        // other type not present throws KeyNotFoundException from the map.
	        if (item == CollectiveMemberStatistic.Unknown)
	            throw new InvalidOperationException();

	        return _statistics[item];
	    }

	    public bool HasUnknownEntries
	    {
	        get { return _unknownStatistics.Count > 0; }
	    }

        public PIStatistic<CollectiveMemberStatistic> this[CollectiveMemberStatistic index]
        {
            get { return Get(index); }
        }

        #endregion

        #region Private methods

        private static PIStatistic<CollectiveMemberStatistic> GetStatistic(IVariantTable memberStatus, string fieldName)
		{
			object value;

			bool valueExists = memberStatus.TryGetValue(fieldName, out value);

	        if (!_statisticTypes.TryGetValue(fieldName, out CollectiveMemberStatistic type))
		        type = CollectiveMemberStatistic.Unknown;

			// Only the boolean flags and the two status codes are converted; the remaining fields,
			// such as times and counts, keep the object type the table returned.
			switch (type)
			{
				case CollectiveMemberStatistic.IsCurrentServer:
				case CollectiveMemberStatistic.IsConnectedToPrimary:
				case CollectiveMemberStatistic.IsTCPListenerOpen:
				case CollectiveMemberStatistic.IsAvailable:
					// Convert.ToBoolean accepts numbers, where nonzero is true, and the strings
					// "True" or "False"; other strings throw FormatException.
					value = Convert.ToBoolean(value);
					break;
				case CollectiveMemberStatistic.CommunicationStatus:
				case CollectiveMemberStatistic.SynchronizationStatus:
					// The raw value is first coerced with Convert.ToInt32, so a numeric string or
					// a boxed long also works, though a value outside the int range throws
					// OverflowException.
					value = new PIStatus(Convert.ToInt32(value), PIObjectType.Unknown);
					break;
			}

			return new PIStatistic<CollectiveMemberStatistic>(fieldName, value, type);
		}

        #endregion
    }
}
