using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
	/// <summary>Represents a producer statistic in the Update Manager statistics..</summary>
	public class PIUpdateManagerProducerStatistic : IPIUpdateManagerStatistic
	{
		/// <summary>Gets number of events that could not be sent to the consumer due to previous errors.</summary>
		public uint Remove { get; private set; }

		/// <summary>Gets name of the producer connection.</summary>
		public string Name { get; private set; }

		/// <summary>Gets time of the most recent event received from the producer.</summary>
		public DateTime LastTime { get; private set; }

		/// <summary>Gets status of the update manager producer connection.</summary>
		public PIUpdateManagerConnectionStatus Status { get; private set; }

		/// <summary>Gets number of signups recorded on this producer.</summary>
		public uint Signups { get; private set; }

		/// <summary>Gets number of events pending being sent to the producer.</summary>
		public ulong Pending { get; private set; }

		/// <summary>
		/// The request goes out only on enumeration, and the result and producers tables are
		/// released when enumeration ends or stops.
		/// </summary>
		internal static IEnumerable<PIUpdateManagerProducerStatistic> Get(ClientChannel clientChannel, string filter)
		{
			using (var handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			using (var query = new VariantTable())
			{
				query.Add("ProducerStats", true);
				query.Add("SignupsForProd", filter);

				IVariantTableTable producers = null;
				ServiceOperationFactory.Operations.GetUpdateManagerStatistics(handle, query, out var result);
				try
				{
					if (handle.Error != null)
					{
						throw handle.Error;
					}

					// A missing "ProducerStats" section is treated as corrupted data, not as an
					// empty list.
					if (!result.TryGetValue("ProducerStats", out producers))
					{
						throw new PIException("Unable to retrieve update manager consumer producer details. The returned data is corrupted.");
					}

					foreach (var producer in producers)
					{
						yield return Parse(producer);
					}
				}
				finally
				{
					producers?.Dispose();
					result.Dispose();
				}
			}
		}

		private static PIUpdateManagerProducerStatistic Parse(KeyValuePair<string, IVariantTable> statistics)
		{
			PIUpdateManagerProducerStatistic producerStatistic = new PIUpdateManagerProducerStatistic
			{
				Name = statistics.Key
			};

			// The cast requires the concrete VariantTable type.
			foreach (KeyValuePair<string, object> item in (VariantTable)statistics.Value)
			{
				switch (item.Key)
				{
					case "Last Time":
						producerStatistic.LastTime = (DateTime)item.Value;
						break;
					case "Status":
						// Whitespace is trimmed before the status text is matched, so padded
						// values still map to a known status.
						switch (item.Value.ToString().Trim())
						{
							case "Connected":
								producerStatistic.Status = PIUpdateManagerConnectionStatus.Connected;
								break;
							case "Not-Connected":
								producerStatistic.Status = PIUpdateManagerConnectionStatus.NotConnected;
								break;
							case "Timed-Out":
								producerStatistic.Status = PIUpdateManagerConnectionStatus.TimedOut;
								break;
							default:
								producerStatistic.Status = PIUpdateManagerConnectionStatus.Unknown;
								break;
						}

						break;
					case "Signups":
						producerStatistic.Signups = Convert.ToUInt32(item.Value);
						break;
					case "Pending":
						producerStatistic.Pending = Convert.ToUInt64(item.Value);
						break;
					case "Remove":
						producerStatistic.Remove = Convert.ToUInt32(item.Value);
						break;
					// Unknown attributes are traced and skipped.
					default:
						OSIsoft.PI.Diagnostics.ExecutionTrace.TraceWarning("PIUpdateManagerProducerStatistic Parse", "Unknown PIUpdateManagerProducerStatistic attribute found: " + item.Key);
						break;
				}
			}

			return producerStatistic;
		}
	}
}
