namespace OSIsoft.PI.Net.BufferSession
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents buffer session related statistics of a physical server session
	/// collection. A single physical server session is registered as a buffer
	/// client to buffer server and has an assigned session id.
	/// </summary>
	public class PhysicalServerSessionCollection : System.Collections.Generic.IEnumerable<PIStatistic<PhysicalServerBufferSession>>, IPIStatisticCollection<PhysicalServerBufferSession>
	{

		/// <summary>
		/// Maps session labels to typed counters, matched case-insensitively. The labels are the
		/// compact reported forms, for example "SuccConnections" maps to SuccessfulConnections.
		/// </summary>
		static private System.Collections.Generic.Dictionary<string, PhysicalServerBufferSession> StringToCounter;
		private System.Collections.Generic.Dictionary<PhysicalServerBufferSession, PIStatistic<PhysicalServerBufferSession>> _stats;
		private bool _hasUnknownEntries;
		private System.Collections.Generic.List<PIStatistic<PhysicalServerBufferSession>> _unknownEntries;

		static PhysicalServerSessionCollection()
		{
			// Labels must be distinct ignoring case. Both "StateString" and "State" are distinct
			// keys, so each must stay as a separate entry.
			StringToCounter = new System.Collections.Generic.Dictionary<string, PhysicalServerBufferSession>(StringComparer.InvariantCultureIgnoreCase);
			StringToCounter.Add(@"ServerID", PhysicalServerBufferSession.ServerID);
			StringToCounter.Add(@"StateString", PhysicalServerBufferSession.StateString);
			StringToCounter.Add(@"State", PhysicalServerBufferSession.State);
			StringToCounter.Add(@"TotalEventsSent", PhysicalServerBufferSession.TotalEventsSent);
			StringToCounter.Add(@"QueuedEvents", PhysicalServerBufferSession.QueuedEvents);
			StringToCounter.Add(@"SnapPosts", PhysicalServerBufferSession.SnapshotPosts);
			StringToCounter.Add(@"SuccConnections", PhysicalServerBufferSession.SuccessfulConnections);
			StringToCounter.Add(@"FirstConnection", PhysicalServerBufferSession.FirstConnectionTime);
			StringToCounter.Add(@"LastReg", PhysicalServerBufferSession.LastRegistrationTime);
			StringToCounter.Add(@"RegID", PhysicalServerBufferSession.RegistrationID);
			StringToCounter.Add(@"OSPrincipals", PhysicalServerBufferSession.OSPrincipals);
			StringToCounter.Add(@"PIIdentities", PhysicalServerBufferSession.PIIdentities);
			StringToCounter.Add(@"AuthenType", PhysicalServerBufferSession.AuthenticationType);
			StringToCounter.Add(@"LastSend", PhysicalServerBufferSession.LastSendTime);
		}

		/// <summary/>
		internal PhysicalServerSessionCollection()
		{
			// The collection starts empty. Only counters present in the data for this session can
			// be looked up.
			_stats = new System.Collections.Generic.Dictionary<PhysicalServerBufferSession, PIStatistic<PhysicalServerBufferSession>>();
		}

		/// <summary>
		/// Following are PhysicalServerSessionCounter condition testing methods 
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Contains(PhysicalServerBufferSession item)
		{
			return _stats.ContainsKey(item);
		}

		/// <summary>
		/// Following are Iteration related members 
		/// </summary>
		public virtual System.Collections.Generic.IEnumerator<PIStatistic<PhysicalServerBufferSession>> GetEnumerator()
		{
			// This enumerates known counters only, in unspecified dictionary order.
			return (System.Collections.Generic.IEnumerator<PIStatistic<PhysicalServerBufferSession>>)_stats.Values.GetEnumerator();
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
		public virtual PIStatistic<PhysicalServerBufferSession> this[PhysicalServerBufferSession index]
		{
			get
			{
				// This throws KeyNotFoundException if the session did not report this counter.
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
		public virtual System.Collections.Generic.IEnumerable<PIStatistic<PhysicalServerBufferSession>> UnknownEntries
		{
			get
			{
				// This may be null when nothing unknown was recorded.
				return _unknownEntries;
			}
		}

		/// <summary>
		/// Following are methods 
		/// </summary>
		public virtual PIStatistic<PhysicalServerBufferSession> Get(PhysicalServerBufferSession item)
		{
			// This is the same lookup as the indexer, so check Contains to avoid an exception.
			return _stats[item];
		}

	}
}
