using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
	/// <summary>Represents a consumer statistic in the Update Manager statistics.</summary>
	public class PIUpdateManagerConsumerStatistic : IPIUpdateManagerStatistic
	{
		private PIUpdateManagerConsumerStatistic()
		{
		}

		/// <summary>Gets the identifier of the associated consumer.</summary>
		public int ConnectionId { get; private set; }

		/// <summary>Gets persistence mode of update manager statistics.</summary>
		public PIUpdateManagerConsumerPersistence PersistTo { get; private set; }

		/// <summary>Gets number of events in the cache.</summary>
		public int Changes { get; private set; }

		/// <summary>Gets name of the consumer connection.</summary>
		public string Name { get; private set; }

		/// <summary>Gets time of the last event sent to the consumer.</summary>
		public DateTime LastTime { get; private set; }

		/// <summary>Gets status of the update manager consumer connection.</summary>
		public PIUpdateManagerConnectionStatus Status { get; private set; }

		/// <summary>Gets number of signups recorded on this consumer.</summary>
		public uint Signups { get; private set; }

		/// <summary>Gets number of events pending being sent to the consumer.</summary>
		public ulong Pending { get; private set; }

		/// <summary>
		/// As an iterator, this method sends no request until the caller enumerates, and each new
		/// enumeration sends a fresh one.
		/// </summary>
		internal static IEnumerable<PIUpdateManagerConsumerStatistic> Get(ClientChannel clientChannel, string filter)
		{
			using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			using (var query = new VariantTable())
			{
				// Asks for consumer statistics and limits the signups to consumers whose names
				// match the filter.
				query.Add("ConsumerStats", true);
				query.Add("SignupsForCons", filter);

				IVariantTableTable consumers = null;
				// The result is obtained before the try block, so it is disposed in the finally
				// block even when the handle reports an error.
				ServiceOperationFactory.Operations.GetUpdateManagerStatistics(handle, query, out var result);
				try
				{
					if (handle.Error != null)
					{
						throw handle.Error;
					}

					// A missing "ConsumerStats" section is treated as corrupted data, not as an
					// empty list.
					if (!result.TryGetValue("ConsumerStats", out consumers))
					{
						throw new PIException(
							"Unable to retrieve update manager consumer statistics details. The returned data is corrupted.");
					}

					foreach (var consumer in consumers)
					{
						yield return Parse(consumer);
					}
				}
				finally
				{
					consumers?.Dispose();
					result.Dispose();
				}
			}
		}

		/// <summary>
		/// The table key is the consumer name, and each attribute is matched by its exact server
		/// key.
		/// </summary>
		private static PIUpdateManagerConsumerStatistic Parse(KeyValuePair<string, IVariantTable> statistics)
		{
			PIUpdateManagerConsumerStatistic consumerStatistic = new PIUpdateManagerConsumerStatistic
			{
				Name = statistics.Key
			};

			// This cast throws an InvalidCastException if the server returns some other
			// IVariantTable implementation.
			foreach (KeyValuePair<string, object> item in (VariantTable)statistics.Value)
			{
				switch (item.Key)
				{
					case "ConnectID":
						consumerStatistic.ConnectionId = Convert.ToInt32(item.Value);
						break;
					case "Last Time":
						consumerStatistic.LastTime = (DateTime)item.Value;
						break;
					case "Status":
						// Like the producer parser, this comparison trims the status text before
						// matching it.
						switch (item.Value.ToString().Trim())
						{
							case "Connected":
								consumerStatistic.Status = PIUpdateManagerConnectionStatus.Connected;
								break;
							case "Not-Connected":
								consumerStatistic.Status = PIUpdateManagerConnectionStatus.NotConnected;
								break;
							case "Timed-Out":
								consumerStatistic.Status = PIUpdateManagerConnectionStatus.TimedOut;
								break;
							default:
								consumerStatistic.Status = PIUpdateManagerConnectionStatus.Unknown;
								break;
						}

						break;
					case "Persist":
						// Unrecognized persistence text maps to None.
						switch (item.Value.ToString())
						{
							case "MMQ":
								consumerStatistic.PersistTo = PIUpdateManagerConsumerPersistence.EventsInMemoryMappedFileQueue;
								break;
							case "Signups":
								consumerStatistic.PersistTo = PIUpdateManagerConsumerPersistence.Signups;
								break;
							case "Events":
								consumerStatistic.PersistTo = PIUpdateManagerConsumerPersistence.EventsOnShutdown;
								break;
							default:
								consumerStatistic.PersistTo = PIUpdateManagerConsumerPersistence.None;
								break;
						}

						break;
					case "Changes":
						consumerStatistic.Changes = Convert.ToInt32(item.Value);
						break;
					case "Signups":
						consumerStatistic.Signups = Convert.ToUInt32(item.Value);
						break;
					case "Pending":
						consumerStatistic.Pending = Convert.ToUInt64(item.Value);
						break;
					// Unknown attributes are traced and skipped, so new server fields do not break
					// parsing.
					default:
						OSIsoft.PI.Diagnostics.ExecutionTrace.TraceWarning("PIUpdateManagerConsumerStatistic Parse", "Unknown PIUpdateManagerConsumerStatistic attribute found: " + item.Key);
						break;
				}
			}

			return consumerStatistic;
		}
	}
}
