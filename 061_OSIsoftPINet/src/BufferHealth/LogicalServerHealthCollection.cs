namespace OSIsoft.PI.Net.BufferHealth
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents logical server buffering related statistics collection.
	/// </summary>
	public class LogicalServerHealthCollection : System.Collections.Generic.IEnumerable<PIStatistic<LogicalServerBufferhHealth>>, IPIStatisticCollection<LogicalServerBufferhHealth>
	{

		/// <summary>
		/// Shared map from reported counter text to the typed counter. Labels are matched
		/// case-insensitively, so they must be unique regardless of case.
		/// </summary>
		static private System.Collections.Generic.Dictionary<string, LogicalServerBufferhHealth> StringToCounter;
		private System.Collections.Generic.Dictionary<LogicalServerBufferhHealth, PIStatistic<LogicalServerBufferhHealth>> _stats;
		private bool _hasUnknownEntries;
		private System.Collections.Generic.List<PIStatistic<LogicalServerBufferhHealth>> _unknownEntries;

		static LogicalServerHealthCollection()
		{
			// Labels must match the reported text exactly apart from case, including spaces,
			// hyphens and the "Queue>" prefix. Any other spelling is not recognised as a known
			// counter.
			StringToCounter = new System.Collections.Generic.Dictionary<string, LogicalServerBufferhHealth>(StringComparer.InvariantCultureIgnoreCase);
			StringToCounter.Add(@"Health", LogicalServerBufferhHealth.Health);
			StringToCounter.Add(@"Total Queue Writes", LogicalServerBufferhHealth.TotalQueueWrites);
			StringToCounter.Add(@"Total Queue Writes Exclusive", LogicalServerBufferhHealth.TotalQueueWritesExclusive);
			StringToCounter.Add(@"Total Events Sent", LogicalServerBufferhHealth.TotalEventsSent);
			StringToCounter.Add(@"Total Snapshot Posts", LogicalServerBufferhHealth.TotalSnapshotPosts);
			StringToCounter.Add(@"Total Queued Events", LogicalServerBufferhHealth.TotalQueuedEvents);
			StringToCounter.Add(@"Points With Post Error", LogicalServerBufferhHealth.PointsWithPostError);
			StringToCounter.Add(@"Events Received", LogicalServerBufferhHealth.EventsReceived);
			StringToCounter.Add(@"Out-Of-Order Events", LogicalServerBufferhHealth.OutOfOrderEvents);
			StringToCounter.Add(@"Compressed Events", LogicalServerBufferhHealth.CompressedEvents);
			StringToCounter.Add(@"Point Count", LogicalServerBufferhHealth.PointCount);
			StringToCounter.Add(@"Point Edits", LogicalServerBufferhHealth.PointEdits);
			StringToCounter.Add(@"Unresolved Cache Points", LogicalServerBufferhHealth.UnresolvedCachePoints);
			StringToCounter.Add(@"Total API Buffered Events", LogicalServerBufferhHealth.TotalApiBufferedEvents);
			// The "Queue>" prefix is part of the reported label and must be kept for matching.
			StringToCounter.Add(@"Queue> Capacity", LogicalServerBufferhHealth.QueueCapacity);
			StringToCounter.Add(@"Queue> Write Errors", LogicalServerBufferhHealth.QueueWriteErrors);
			StringToCounter.Add(@"Queue> File Count", LogicalServerBufferhHealth.QueueFileCount);
			StringToCounter.Add(@"Buffer Sessions Active", LogicalServerBufferhHealth.BufferSessionsActive);
			StringToCounter.Add(@"Buffer Sessions Offline", LogicalServerBufferhHealth.BufferSessionsOffline);
			StringToCounter.Add(@"Buffer Sessions Total", LogicalServerBufferhHealth.BufferSessionsTotal);
			StringToCounter.Add(@"Events In Error", LogicalServerBufferhHealth.EventsInError);
			StringToCounter.Add(@"Events Rejected", LogicalServerBufferhHealth.EventsRejected);
		}

		/// <summary/>
		internal LogicalServerHealthCollection()
		{
			// The collection starts empty. Lookups for counters that were not reported throw
			// rather than return a default.
			_stats = new System.Collections.Generic.Dictionary<LogicalServerBufferhHealth, PIStatistic<LogicalServerBufferhHealth>>();
		}

		/// <summary>
		/// Following are LogicalServerHealthCounter condition testing methods 
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Contains(LogicalServerBufferhHealth item)
		{
			return _stats.ContainsKey(item);
		}

		/// <summary>
		/// Following are Iteration related members 
		/// </summary>
		public virtual System.Collections.Generic.IEnumerator<PIStatistic<LogicalServerBufferhHealth>> GetEnumerator()
		{
			// Only known counters are enumerated. Counters the API does not define are available
			// through UnknownEntries.
			return (System.Collections.Generic.IEnumerator<PIStatistic<LogicalServerBufferhHealth>>)_stats.Values.GetEnumerator();
		}

		/// <summary>
		/// Returns an IEnumerator that iterates through this collection
		/// </summary>
		public virtual System.Collections.IEnumerator GetEnumeratorBase()
		{
			return (System.Collections.IEnumerator)_stats.Values.GetEnumerator();
		}

		/// <summary/>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumeratorBase();
		}

		/// <summary>
		/// Following are attributes/properties 
		/// </summary>
		public virtual PIStatistic<LogicalServerBufferhHealth> this[LogicalServerBufferhHealth index]
		{
			get
			{
				// This throws KeyNotFoundException when the counter was not reported. Use Contains
				// first.
				return _stats[index];
			}
		}

		/// <summary>
		/// Returns count of statistics in this collection
		/// </summary>
		public virtual System.Int32 Count
		{
			get
			{
				return _stats.Count;
			}
		}

		/// <summary>
		/// Returns true if this collection contains statistics not defined by the current version of the managed API.
		/// </summary>
		public virtual bool HasUnknownEntries
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _hasUnknownEntries;
			}
		}

		/// <summary>
		/// Returns all statistics that were unknown by the managed API. The statistic PIFormation and Values are available, but the label will be generic.
		/// </summary>
		public virtual System.Collections.Generic.IEnumerable<PIStatistic<LogicalServerBufferhHealth>> UnknownEntries
		{
			get
			{
				// This may be null when no unknown counters were recorded.
				return _unknownEntries;
			}
		}

		/// <summary>
		/// Following are methods 
		/// </summary>
		public virtual PIStatistic<LogicalServerBufferhHealth> Get(LogicalServerBufferhHealth item)
		{
			// This is the same lookup as the indexer and has the same exception on a missing
			// counter.
			return _stats[item];
		}

	}
}
