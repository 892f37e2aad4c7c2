namespace OSIsoft.PI.Net.BufferConfiguration
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents PI Buffer Subsystem global configuration parameters Collection
	/// </summary>
	public class GlobalConfigurationParameterCollection : System.Collections.Generic.IEnumerable<PIConfiguration<GlobalBufferConfiguration>>, IPIConfigurationCollection<GlobalBufferConfiguration>
	{

		/// <summary>
		/// Maps each reported text label to its typed parameter. It is shared by every instance and
		/// filled once by the static constructor.
		/// </summary>
		static private System.Collections.Generic.Dictionary<string, GlobalBufferConfiguration> StringToCounter;
		private System.Collections.Generic.Dictionary<GlobalBufferConfiguration, PIConfiguration<GlobalBufferConfiguration>> _stats;
		private bool _hasUnknownEntries;
		private System.Collections.Generic.List<PIConfiguration<GlobalBufferConfiguration>> _unknownEntries;

		/// <summary>
		/// The comparer is case-insensitive, so "flushcycle" and "FlushCycle" resolve to the same
		/// item. Adding a label that differs from an existing one only by case throws during type
		/// initialization.
		/// </summary>
		static GlobalConfigurationParameterCollection()
		{
			StringToCounter = new System.Collections.Generic.Dictionary<string, GlobalBufferConfiguration>(StringComparer.InvariantCultureIgnoreCase);
			// Each label may appear only once. Dictionary.Add throws on a duplicate key, which
			// would make the type unusable.
			StringToCounter.Add(@"Buffering", GlobalBufferConfiguration.IsBuffering);
			StringToCounter.Add(@"APIBuffering", GlobalBufferConfiguration.IsApiBuffering);
			StringToCounter.Add(@"RegCheckInterval", GlobalBufferConfiguration.RegCheckInterval);
			StringToCounter.Add(@"FlushCycle", GlobalBufferConfiguration.FlushCycle);
			StringToCounter.Add(@"PauseRate", GlobalBufferConfiguration.PauseRate);
			StringToCounter.Add(@"StartUpWait", GlobalBufferConfiguration.StartUpWait);
			StringToCounter.Add(@"QueueCapacitySamplePeriod", GlobalBufferConfiguration.QueueCapacitySamplePeriod);
		}

		/// <summary/>
		internal GlobalConfigurationParameterCollection()
		{
			// The collection starts empty, so Count is 0 and Contains is false until entries are
			// added.
			_stats = new System.Collections.Generic.Dictionary<GlobalBufferConfiguration, PIConfiguration<GlobalBufferConfiguration>>();
		}

		/// <summary>
		/// Checks to see if the given configuration item is contained in this collection return true if collection contains this configuration item otherwise false   
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Contains(GlobalBufferConfiguration item)
		{
			return _stats.ContainsKey(item);
		}

		/// <summary>
		/// Following are Iteration related members 
		/// </summary>
		public virtual System.Collections.Generic.IEnumerator<PIConfiguration<GlobalBufferConfiguration>> GetEnumerator()
		{
			// The enumerator yields only known entries, in dictionary order, which is not a
			// guaranteed order. Unknown entries are never included.
			return (System.Collections.Generic.IEnumerator<PIConfiguration<GlobalBufferConfiguration>>)_stats.Values.GetEnumerator();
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
		/// Gets the PIConfiguration object for tht given configuration item or throws an ArgumentException if the configuration item is unknown.
		/// </summary>
		public virtual PIConfiguration<GlobalBufferConfiguration> this[GlobalBufferConfiguration index]
		{
			get
			{
				// The dictionary indexer throws KeyNotFoundException for an item that is not
				// present. Callers should check Contains first.
				return _stats[index];
			}
		}

		/// <summary>
		/// Returns count of Configuration Parameters in this collection
		/// </summary>
		public virtual System.Int32 Count
		{
			get
			{
				return _stats.Count;
			}
		}

		/// <summary>
		/// Returns true if PI returned any configuration items which are not defined as part of the managed API.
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
		/// Returns unknown configuration item entries returned by PI. 
		/// Since we do not define a configuration item we are not able to give out a strong type object and have to create PIConfiguration object directly from the entry from a PI piece.
		/// </summary>
		public virtual System.Collections.Generic.IEnumerable<PIConfiguration<GlobalBufferConfiguration>> UnknownEntries
		{
			get
			{
				// This is null unless the list has been assigned, so callers should check
				// HasUnknownEntries before enumerating.
				return _unknownEntries;
			}
		}

		/// <summary>
		/// Gets the PIConfiguration object for tht given configuration item or throws an ArgumentException if the configuration item is unknown.
		/// </summary>
		public virtual PIConfiguration<GlobalBufferConfiguration> Get(GlobalBufferConfiguration item)
		{
			// This behaves the same as the indexer and throws when the item is absent.
			return _stats[item];
		}

	}
}
