using System;
using System.Collections;
using System.Collections.Generic;

using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Provides performance information about the PI update manager.
	/// </summary>
	public class PIUpdateManagerStatistics : IEnumerable<PIStatistic<PIUpdateManagerStatistic>>, IPIStatisticCollection<PIUpdateManagerStatistic>
	{
		#region "Variables"

		/// <summary>
		/// Maps the counter names sent by the server to enum values. Matching ignores case. A name
		/// not in this map goes to UnknownEntries instead of the keyed collection.
		/// </summary>
		private static readonly Dictionary<string, PIUpdateManagerStatistic> StringToCounter;
		private readonly ClientChannel _channel;
		/// <summary>
		/// Stays null until Parse runs. Get and Refresh always call Parse before they return
		/// normally, so the enumerator, Count and the indexer depend on that.
		/// </summary>
		private Dictionary<PIUpdateManagerStatistic, PIStatistic<PIUpdateManagerStatistic>> _stats;
		/// <summary>
		/// Stays null when every name is recognised. HasUnknownEntries checks for null, but
		/// UnknownEntries can return null.
		/// </summary>
		private List<PIStatistic<PIUpdateManagerStatistic>> _unknownEntries;

		#endregion

		static PIUpdateManagerStatistics()
		{
			StringToCounter = new Dictionary<string, PIUpdateManagerStatistic>(StringComparer.InvariantCultureIgnoreCase)
			{
				{ "Number of Consumers", PIUpdateManagerStatistic.NumberOfConsumers },
				{ "Number of Signups", PIUpdateManagerStatistic.NumberOfSignups },
				{ "Updates from Producers", PIUpdateManagerStatistic.UpdatesFromProducers },
				{ "Updates to Consumers", PIUpdateManagerStatistic.UpdatesToConsumers },
				{ "Queued Updates", PIUpdateManagerStatistic.QueuedUpdates },
				{ "Maximum Queued Updates", PIUpdateManagerStatistic.MaximumQueuedUpdates },
				{ "Updates Lost", PIUpdateManagerStatistic.UpdatesLost },
				{ "Consumer Get Events Calls", PIUpdateManagerStatistic.ConsumerGetEventsCalls },
				{ "Number of Producers", PIUpdateManagerStatistic.NumberOfProducers },
				{ "Reauthorize List Count", PIUpdateManagerStatistic.ReauthorizeListCount },
				{ "Global Event Queue in Overflow", PIUpdateManagerStatistic.GlobalEventQueueInOverflow },
				{ "Persistent Consumer Timeout (sec)", PIUpdateManagerStatistic.PersistentConsumerTimeout },
				{ "Get Events Size Threshold (Bytes)", PIUpdateManagerStatistic.GetEventsSizeThreshold },
				{ "Total Update Queue Maximum Count", PIUpdateManagerStatistic.TotalUpdateQueueMaximumCount },
				{ "Global Event Queue Threshold Count", PIUpdateManagerStatistic.GlobalEventQueueThresholdCount },
				{ "Small Consumer Queue Threshold Count", PIUpdateManagerStatistic.SmallConsumerQueueThresholdCount },
				{ "Consumer Queue Maximum Count", PIUpdateManagerStatistic.ConsumerQueueMaximumCount },
				{ "Global In-Memory Event Count", PIUpdateManagerStatistic.GlobalInMemoryEventCount },
				{ "Maximum Event Count", PIUpdateManagerStatistic.MaximumEventCount },
				{ "All-Time Maximum Event Count", PIUpdateManagerStatistic.AllTimeMaximumEventCount }
			};
		}

		private PIUpdateManagerStatistics(ClientChannel clientChannel)
		{
			this._channel = clientChannel;
		}

		/// <summary>
		/// Gets the date the statistics were taken.
		/// </summary>
		public DateTime? TimeOfCallUTC { get; private set; }

		/// <summary>
		/// Gets the statistics which cannot be parsed.
		/// </summary>
		public IReadOnlyCollection<PIStatistic<PIUpdateManagerStatistic>> UnknownEntries => this._unknownEntries;

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An enumerator that can be used to iterate through the collection.</returns>
		public IEnumerator<PIStatistic<PIUpdateManagerStatistic>> GetEnumerator()
			=> this._stats.Values.GetEnumerator();

		/// <summary>
		/// Non-generic enumeration over the same values as the generic enumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
			=> this._stats.Values.GetEnumerator();

		/// <summary>
		/// Gets if the collection has PI update manager statistics that cannot be cast into their appropriate type.
		/// </summary>
		public bool HasUnknownEntries => this._unknownEntries != null && this._unknownEntries.Count > 0;

		/// <summary>
		/// Determines if a specified statistic is present.
		/// </summary>
		/// <param name="item">PI update manager statistic to compare to.</param>
		/// <returns>True if the specified PI update manager statistic is present; False otherwise.</returns>
		public bool Contains(PIUpdateManagerStatistic item)
			=> item == PIUpdateManagerStatistic.Unknown ? this.HasUnknownEntries : this._stats.ContainsKey(item);

		/// <summary>
		/// Gets the number of statistics in the collection.
		/// </summary>
		public int Count => this._stats.Count;

		/// <summary>
		/// Gets a specified statistic of the collection.
		/// </summary>
		/// <param name="item">PI update manager statistic to get.</param>
		/// <returns>A statistic, including the value, description, and name.</returns>
		public PIStatistic<PIUpdateManagerStatistic> Get(PIUpdateManagerStatistic item)
			=> this[item];

		/// <summary>
		/// Gets a specified index of the collection.
		/// </summary>
		/// <param name="index">Index of the statistic to get.</param>
		/// <returns>A statistic, including the value, description, and name.</returns>
		public PIStatistic<PIUpdateManagerStatistic> this[PIUpdateManagerStatistic index]
			=> this._stats[index];

		/// <summary>
		/// Takes the first snapshot. The result and the nested statistics table are disposed in
		/// finally, so they are released on the error path as well.
		/// </summary>
		internal static PIUpdateManagerStatistics Get(ClientChannel clientChannel)
		{
			using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			using (VariantTable query = new VariantTable())
			{
				query.Add("PIUP_DB_Statistics", true);

				IVariantTable result;
				IVariantTable objectResults = null;
				ServiceOperationFactory.Operations.GetUpdateManagerStatistics(handle, query, out result);
				try
				{
					if (handle.Error != null)
					{
						throw handle.Error;
					}

					PIUpdateManagerStatistics stats = new PIUpdateManagerStatistics(clientChannel);

					// A missing QueryTime clears the timestamp rather than keeping an older one.
					if (result.TryGetValue("QueryTime", out DateTime timeOfCallUTC))
					{
						stats.TimeOfCallUTC = timeOfCallUTC;
					}
					else
					{
						stats.TimeOfCallUTC = null;
					}

					// Without the statistics table the snapshot cannot be built, so the call fails
					// rather than returning an empty collection.
					if (result.TryGetValue("PIUP_DB_Statistics", out objectResults))
					{
						stats.Parse(objectResults);
					}
					else
					{
						throw new PIException("Unable to parse update manager statistics.");
					}

					return stats;
				}
				finally
				{
					// objectResults is still null if the lookup failed or an exception came first.
					objectResults?.Dispose();
					result.Dispose();
				}
			}
		}

		/// <summary>
		/// Takes a new snapshot of the PI update manager statistics.
		/// </summary>
		public void Refresh()
		{
			using (OperationHandle handle = new OperationHandle(this._channel, PIObjectType.User, true))
			using (VariantTable query = new VariantTable())
			{
				query.Add("PIUP_DB_Statistics", true);

				IVariantTable result;
				ServiceOperationFactory.Operations.GetUpdateManagerStatistics(handle, query, out result);
				if (handle.Error != null)
				{
					// The result is disposed by hand here because the using block below is not yet
					// in force.
					result.Dispose();
					throw handle.Error;
				}

				using (result)
				{
					if (result.TryGetValue("QueryTime", out DateTime timeOfCallUTC))
					{
						this.TimeOfCallUTC = timeOfCallUTC;
					}
					else
					{
						this.TimeOfCallUTC = null;
					}

					if (result.TryGetValue("PIUP_DB_Statistics", out IVariantTable objectResults))
					{
						this.Parse(objectResults);

						objectResults.Dispose();
					}
					else
					{
						throw new PIException("Unable to parse update manager statistics.");
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds both collections from scratch, so values from a previous snapshot never carry
		/// over. A name repeated in one reply makes Add throw, and that leaves a partly filled
		/// dictionary behind.
		/// </summary>
		private void Parse(IEnumerable<KeyValuePair<string, object>> iVariantTable)
		{
			this._stats = new Dictionary<PIUpdateManagerStatistic, PIStatistic<PIUpdateManagerStatistic>>();
			this._unknownEntries = null;

			foreach (var statPair in iVariantTable)
			{
				PIUpdateManagerStatistic key;
				string stringValue = statPair.Key;
				if (StringToCounter.TryGetValue(stringValue, out key))
				{
					this._stats.Add(
						key,
						new PIStatistic<PIUpdateManagerStatistic>(
							stringValue,
							statPair.Value,
							key));
				}
				else
				{
					if (this._unknownEntries == null)
					{
						this._unknownEntries = new List<PIStatistic<PIUpdateManagerStatistic>>();
					}

					// Unrecognised names keep their raw name and value under the Unknown key, so
					// nothing the server sends is lost.
					this._unknownEntries.Add(
						new PIStatistic<PIUpdateManagerStatistic>(
							stringValue,
							statPair.Value,
							PIUpdateManagerStatistic.Unknown));
				}
			}
		}
	}
}
